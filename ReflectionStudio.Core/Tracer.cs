using System;

namespace ReflectionStudio.Core.Events
{
    /// <summary>
    /// Logs the errors that the screens catch.
    /// </summary>
    public static class Tracer
    {
        public static void Error(string strMessage, Exception ex)
        {
            Console.Error.WriteLine(strMessage);
            Console.Error.WriteLine(ex);
        }
    }
}
