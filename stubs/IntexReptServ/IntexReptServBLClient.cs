// Stand-in for the ERP's report service (IntexReptServ) and its client, which run the screens'
// queries on the ERP's Oracle database. Neither can be had here: this one runs the same SQL on
// PostgreSQL (schema intex.sql, started by stubs/intexdb) and hands back the DataSet.
using System.Collections.Generic;
using System.Data;
using Npgsql;

namespace WPFExcelReport
{
    public class IntexReptServBLClient
    {
        private readonly string strConnection;

        public IntexReptServBLClient(string strConnection)
        {
            this.strConnection = strConnection;
        }

        /// <summary>
        /// Runs the query with its parameters (Npgsql takes the :NAME placeholders as they are) and
        /// returns its rows, column names in upper case as Oracle gives them.
        /// </summary>
        public DataSet ExecuteQuery(string strSQL, Dictionary<string, object> parameters)
        {
            DataSet dsResult = new DataSet();
            using (NpgsqlConnection conn = new NpgsqlConnection(strConnection))
            using (NpgsqlCommand cmd = new NpgsqlCommand(strSQL, conn))
            {
                foreach (KeyValuePair<string, object> parameter in parameters)
                {
                    cmd.Parameters.AddWithValue(parameter.Key, parameter.Value);
                }
                new NpgsqlDataAdapter(cmd).Fill(dsResult);
            }
            foreach (DataTable dtResult in dsResult.Tables)
            {
                foreach (DataColumn column in dtResult.Columns)
                {
                    column.ColumnName = column.ColumnName.ToUpperInvariant();
                }
            }
            return dsResult;
        }
    }
}
