using System.Collections.Generic;
using System.Windows.Controls;

namespace ReflectionStudio.Components.UserControls
{
    /// <summary>
    /// Base of every report screen: the host creates the screen and hands it its parameters
    /// through SetUp.
    /// </summary>
    public class DocumentBase : UserControl
    {
        // The screens read their own keys in their override; the base needs none of them.
        public virtual void SetUp(Dictionary<string, object> dicParamater)
        {
        }
    }
}
