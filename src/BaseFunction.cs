using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OracleClient;

using ReflectionStudio.Core.Events;

namespace WPFExcelReport
{
    /// <summary>
    /// Base of the screens' data classes: runs their commands through the report service.
    /// </summary>
    public class BaseFunction
    {
        public OracleConnection OracleDB;
        public IntexReptServBLClient proxy;
        public OracleCommand orlReadCommand = new OracleCommand();
        public DataSet dsResult = new DataSet();  //用于承接查询后得到的数据结果
        public ExcelAgent exAgent;

        public BaseFunction()
        {
        }

        // Built from the parameter dictionary when the data class is to print: sets up exAgent.
        public BaseFunction(Dictionary<string, object> DicGlobalPara)
        {
            exAgent = new ExcelAgent();
        }

        // Hands the command's text and its parameters to the report service.
        public DataSet Connect2Proxy(OracleCommand orlCommand)
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            foreach (OracleParameter parameter in orlCommand.Parameters)
            {
                parameters[parameter.ParameterName] = parameter.Value;
            }
            return proxy.ExecuteQuery(orlCommand.CommandText, parameters);
        }

        // Puts the table's rows into dsTarget under the table's name, appending where it is there.
        public DataSet ImportDataTable(DataSet dsTarget, DataTable dtSource)
        {
            dsTarget.Merge(dtSource);
            return dsTarget;
        }

        //--------------------------------------
        // The text lines of TXTIND for that kind and key, in line order, joined; "" where there
        // are none. The database gives the text as GB2312 bytes read as ISO-8859-1.
        public string GetCommentsFromTXTIND(string strKind, string strKey)
        {
            string strComments = "";
            try
            {
                OracleCommand orlCommand = OracleDB.CreateCommand();
                orlCommand.CommandText = "SELECT TXTITXT FROM TXTIND "
                                       + "WHERE TXTIPIND = :TXTIPIND AND TXTIKEY = :TXTIKEY ORDER BY TXTILFD ";
                orlCommand.Parameters.Add("TXTIPIND", OracleType.NVarChar).Value = strKind;
                orlCommand.Parameters.Add("TXTIKEY", OracleType.NVarChar).Value = strKey;
                DataSet dsComments = Connect2Proxy(orlCommand);
                if (dsComments.Tables.Count > 0)
                {
                    foreach (DataRow dw in dsComments.Tables[0].Rows)
                    {
                        strComments = strComments + dw["TXTITXT"].ToString();
                    }
                }
                byte[] copy = System.Text.Encoding.GetEncoding("ISO-8859-1").GetBytes(strComments);
                strComments = System.Text.Encoding.GetEncoding("gb2312").GetString(copy);
            }
            catch (Exception ex)
            {
                Tracer.Error(ex.StackTrace, ex);
            }
            return strComments;
        }
    }
}
