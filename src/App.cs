using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.OracleClient;
using System.Windows;

namespace WPFExcelReport
{
    /// <summary>
    /// The start: fills the parameter dictionary from App.config, sets up the machine production
    /// sheet and shows it in a window.
    /// </summary>
    public class App : Application
    {
        [STAThread]
        public static void Main()
        {
            Dictionary<string, object> dicParamater = new Dictionary<string, object>();
            dicParamater["OracleDB"] = new OracleConnection(ConfigurationManager.ConnectionStrings["OracleDB"].ConnectionString);
            dicParamater["proxy"] = new IntexReptServBLClient(ConfigurationManager.ConnectionStrings["IntexReptServ"].ConnectionString);
            dicParamater["dsParamaters"] = new DataSet();
            dicParamater["Company"] = ConfigurationManager.AppSettings["Company"];
            dicParamater["ExcelFile"] = ConfigurationManager.AppSettings["ExcelFile"];

            AB55PR screen = new AB55PR();
            screen.SetUp(dicParamater);
            new App().Run(new Window { Title = screen.Name, Content = screen });
        }
    }
}
