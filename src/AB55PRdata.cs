/*
 * Reads order position data through the service proxy, both for the view's list and for the Excel
 * report. LoadData returns the grid list as a table named ABPOS. BuildAB55PRData assembles the
 * report data for one selected row. GetABPOS reads the full position and, for each row, calls
 * GetBEAM and GetMACHINE, which fill the beam, batch and machine columns in that row; it also
 * looks up the remark text. GetWBBST then adds the piece table. Each query method creates a new
 * command in the orlReadCommand member, stores its result in dsResult, logs its own errors and
 * returns the target data set, which is only partly filled if a step failed.
 */
using System;
using System.Data;
using System.Data.OracleClient;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using ReflectionStudio.Core.Events;

namespace WPFExcelReport
{
    /// <summary>
    /// Derives from BaseFunction, which provides the OracleDB, proxy, orlReadCommand and dsResult
    /// members and the Connect2Proxy, ImportDataTable and GetCommentsFromTXTIND methods used below.
    /// </summary>
    public class AB55PRData : BaseFunction
    {
        /// <summary>
        /// Leaves OracleDB and proxy for the caller to set, as AB55PR does right after
        /// construction.
        /// </summary>
        public AB55PRData()
        {
            
        }

        /// <summary>
        /// Passes the global dictionary to BaseFunction; AB55PR uses this form when it needs the
        /// helper's exAgent for the report.
        /// </summary>
        public AB55PRData(Dictionary<string, object> DicGlobalPara)
            : base(DicGlobalPara)
        {

        }

        //--------------------------------------------------------------------
        // 读取LoadData,核对单号
        public DataSet LoadData()
        {
            DataSet dsResultALL = new DataSet();
            DataSet dsResultTmp = new DataSet();
            try
            {
                orlReadCommand = OracleDB.CreateCommand();
                // Only positions with ABPAUFART 'PR', ABPERLKZ not 'J' and an ABAUFM row with
                // ABAAPOS '0001' are listed. WEI is ABPSOLLMENGE1 divided by 100 and REMARK is an
                // empty placeholder that AB55PR fills on selection. DIORDER joins the ABAUFM key
                // parts with '-' after TO_NUMBER drops their leading zeros, e.g. 'D1', '000123'
                // and '010' give 'D1-123-10'.
                orlReadCommand.CommandText = "SELECT Distinct "
                                           + "B.LSNAME1,"
                                           + "A.ABPAUFKRS,"
                                           + "A.ABPAUFLFD,"
                                           + "A.ABPAUFPOS,"
                                           + "A.ABPART,"
                                           + "A.ABPVAR,"
                                           + "A.ABPFARBE,"
                                           + "A.ABPSTARTDAT,"
                                           + "A.ABPENDDAT,"
                                           + "A.ABPSOLLMENGE1/100 AS WEI, "
                                           + "'' AS REMARK, " 
                                           + "C.ABADIAUFKRS||'-'||TO_NUMBER(C.ABADIAUFLFD)||'-'||TO_NUMBER(C.ABADIAUFPOS) AS DIORDER "  
                                           + "FROM ABPOS A,LIEFDAT B,ABAUFM C " 
                                           + "WHERE A.ABPMANDANT = B.LSMANDANT AND A.ABPLIEFNR = B.LSLIEFNR "
                                           + "AND A.ABPMANDANT = C.ABAMANDANT AND A.ABPAUFKRS = C.ABAAUFKRS "  
                                           + "AND A.ABPAUFLFD = C.ABAAUFLFD AND A.ABPAUFPOS = C.ABAAUFPOS "
                                           + "AND A.ABPAUFART='PR'  AND A.ABPERLKZ <>'J' AND C.ABAAPOS='0001' " ;

                // Connect2Proxy runs the command and returns the rows as a DataSet; only the table
                // count is checked before the first table is used.
                dsResultTmp = Connect2Proxy(orlReadCommand);

                if (dsResultTmp.Tables.Count > 0)
                {
                    DataTable dtTmp = dsResultTmp.Tables[0];
                    // Merge into setUI keeps this name, so the view finds its positions under
                    // ABPOS.
                    dtTmp.TableName = "ABPOS";                    
                    byte[] copy;
                    string gb2312Text;

                    foreach(DataRow dw in dtTmp.Rows){
                        //--------------LSNAME1转换单独处理-------------------
                       // LSNAME1 arrives as GB2312 bytes read as ISO-8859-1 characters. Turning
                       // the text back into those raw bytes and decoding them as GB2312 restores
                       // the Chinese name, because ISO-8859-1 maps each byte to exactly one char.
                       copy =System.Text.Encoding.GetEncoding("ISO-8859-1").GetBytes(dw["LSNAME1"].ToString().Trim());                      
                       gb2312Text= System.Text.Encoding.GetEncoding("gb2312").GetString(copy);
                      // A null LSNAME1 gives an empty string from ToString, so such rows end up
                      // with an empty name instead of DBNull.
                      dw["LSNAME1"] =gb2312Text;
                      //-------------------------------------------
                    }
                }

                // Merging into a fresh data set means the method returns an empty set, never null,
                // when the query gave no tables.
                dsResultALL.Merge(dsResultTmp);
            }
            catch (Exception ex)
            {
                Tracer.Error(ex.StackTrace, ex);
            }
            return dsResultALL;
        }
        //--------------------------------------
        public DataSet GetWBBST(DataSet dsTarget, DataRow dwABPOS)
        {
            string dstName = "WBBST";
            try
            {
                orlReadCommand = OracleDB.CreateCommand();
                // STDMTR divides WBBSSTKLG by 1000, e.g. 52000 becomes 52. WBBMANDANT is fixed to
                // '00' in the text, while the three key parts are bound parameters.
                orlReadCommand.CommandText = "SELECT WBBSTKNR,WBBSSTKLG/1000 AS STDMTR "
                                  + " FROM WBBST WHERE WBBMANDANT = '00' "
                                  + " AND WBBAUFKRS = :WBBAUFKRS AND WBBAUFLFD = :WBBAUFLFD AND WBBAUFPOS = :WBBAUFPOS ";
                // The bound values come from the ABP key columns of the selected row and are
                // matched to the :WBB placeholders by name.
                orlReadCommand.Parameters.Add("WBBAUFKRS", OracleType.NVarChar).Value = dwABPOS["ABPAUFKRS"].ToString();
                orlReadCommand.Parameters.Add("WBBAUFLFD", OracleType.NVarChar).Value = dwABPOS["ABPAUFLFD"].ToString();
                orlReadCommand.Parameters.Add("WBBAUFPOS", OracleType.NVarChar).Value = dwABPOS["ABPAUFPOS"].ToString();

                dsResult = Connect2Proxy(orlReadCommand); //直接执行

                if (dsResult.Tables.Count > 0)
                {
                    dsResult.Tables[0].TableName = dstName;
                }

                // Clearing an existing WBBST table first removes rows left by an earlier build
                // before the new rows are imported; ImportDataTable returns the set to keep.
                foreach (DataTable dtResult in dsResult.Tables)
                {
                    if (dsTarget.Tables.Contains(dstName))
                    {
                        dsTarget.Tables[dstName].Clear();
                    }
                    dsTarget = ImportDataTable(dsTarget, dtResult);
                }
                // AcceptChanges marks every row in the target as unchanged after the import.
                dsTarget.AcceptChanges();
            }
            catch (Exception ex)
            {
                Tracer.Error(ex.StackTrace, ex);
            }
            return dsTarget;
        }

      //--------------------------------------
        public DataSet GetABPOS(DataSet dsTarget, DataRow dwABPOS)
        {
            string dstName = "ABPOS";
            try
            {
                orlReadCommand = OracleDB.CreateCommand();
                // Uses the same filters as LoadData and adds inner joins to WASTAMM on article and
                // trimmed variant and to HRSTAMM on ABPNEUBEN, so a position without those matches
                // yields no row. PBORDER formats the position key like DIORDER. PLANMTR divides
                // WARSTDLG by 1000 and WIDTH divides WARWBRT by 10. EPI joins WARFDDIK/100 and
                // WARFDDIS/100 with '/', e.g. 2800 and 2400 give '28/24'. BEAMNO, BEAMMTR, BATCHNO
                // and MACHINE start as empty placeholders that GetBEAM and GetMACHINE fill later.
                orlReadCommand.CommandText = "SELECT Distinct " 
                                           + "trim(B.LSNAME1) AS FACTORY,"   
                                           + "A.ABPAUFKRS ,"
                                           + "A.ABPAUFLFD,"
                                           + "A.ABPAUFPOS,"
                                           + "A.ABPART,"
                                           + "A.ABPVAR, "
                                           + "A.ABPFARBE,"
                                           + "A.ABPSOLLMENGE1/100 AS WEI, "
                                           + "A.ABPSTARTDAT,"
                                           + "A.ABPENDDAT," 
                                           + "'' AS REMARK, " 
                                           + " C.ABADIAUFKRS||'-'||TO_NUMBER(C.ABADIAUFLFD)||'-'||TO_NUMBER(C.ABADIAUFPOS) AS DIORDER, " 
                                           + " A.ABPAUFKRS||'-'||TO_NUMBER(A.ABPAUFLFD)||'-'||TO_NUMBER(A.ABPAUFPOS) AS PBORDER, " 
                                           + " D.WARSTDLG/1000 AS PLANMTR,"
                                           + "D.WARWBRT/10 AS WIDTH,"
                                           + "D.WARGRLFD,"
                                           + "A.ABPANZSTK, " 
                                           + " D.WARFDDIK/100||'/'||D.WARFDDIS/100 AS EPI,"
                                           + "D.WAEINZNR,"
                                           + "E.HRNNAME,"
                                           + "'' AS BEAMNO," 
                                           + "  '' AS BEAMMTR,"
                                           + "'' AS BATCHNO,"
                                           + "'' AS MACHINE " 
                                           + " FROM ABPOS A,LIEFDAT B,ABAUFM C,WASTAMM D,HRSTAMM E " 
                                           + " WHERE A.ABPMANDANT = B.LSMANDANT AND A.ABPLIEFNR = B.LSLIEFNR " 
                                           + " AND A.ABPMANDANT = C.ABAMANDANT AND A.ABPAUFKRS = C.ABAAUFKRS " 
                                           + " AND A.ABPAUFLFD = C.ABAAUFLFD AND A.ABPAUFPOS = C.ABAAUFPOS " 
                                           + " AND A.ABPMANDANT = D.WAMANDANT AND A.ABPART = D.WAART "  
                                           + " AND TRIM(A.ABPVAR) = D.WAVAR AND A.ABPMANDANT = E.HRMANDANT " 
                                           + " AND A.ABPNEUBEN = E.HRBENID " 
                                           + " AND A.ABPAUFART='PR'  AND A.ABPERLKZ <>'J' AND C.ABAAPOS='0001' "
                                           + "AND ABPAUFKRS = :ABPAUFKRS AND ABPAUFLFD=:ABPAUFLFD AND ABPAUFPOS = :ABPAUFPOS ";
                // The key parts come from the grid row; Oracle binds them by the names that follow
                // the colons.
                orlReadCommand.Parameters.Add("ABPAUFKRS", OracleType.NVarChar).Value = dwABPOS["ABPAUFKRS"].ToString();
                orlReadCommand.Parameters.Add("ABPAUFLFD", OracleType.NVarChar).Value = dwABPOS["ABPAUFLFD"].ToString();
                orlReadCommand.Parameters.Add("ABPAUFPOS", OracleType.NVarChar).Value = dwABPOS["ABPAUFPOS"].ToString();

                dsResult = Connect2Proxy(orlReadCommand); //直接执行

                byte[] copy;
                string gb2312Text;
                //-------------------------------
                if (dsResult.Tables.Count > 0)
                {
                    dsResult.Tables[0].TableName = dstName;
                    // FACTORY and HRNNAME get the same byte-level GB2312 decoding as LSNAME1 in
                    // LoadData, and a null value likewise becomes an empty string.
                    foreach (DataRow dw in dsResult.Tables[dstName].Rows) 
                    {
                        //厂名
                        copy = System.Text.Encoding.GetEncoding("ISO-8859-1").GetBytes(dw["FACTORY"].ToString().Trim());
                        gb2312Text = System.Text.Encoding.GetEncoding("gb2312").GetString(copy);
                        dw["FACTORY"] = gb2312Text;
                        //业务
                       copy = System.Text.Encoding.GetEncoding("ISO-8859-1").GetBytes(dw["HRNNAME"].ToString().Trim());
                       gb2312Text = System.Text.Encoding.GetEncoding("gb2312").GetString(copy);
                       dw["HRNNAME"] = gb2312Text;
                    }                     
                } 
                //--------------------------------------
                foreach (DataTable dtResult in dsResult.Tables)
                {
                    // GetBEAM and GetMACHINE replace the dsResult member with their own results
                    // during this loop; the rows enriched here are the ones in dsSource.
                    DataSet dsSource = new DataSet(); 
                    dsSource = ImportDataTable(dsSource, dtResult);

                    // The lookup relies on the imported table still being named ABPOS; if it is
                    // not there, dtABPOS is null and the loop throws into the catch below.
                    DataTable dtABPOS = dsSource.Tables["ABPOS"];
                    //-----------------------------
                    foreach (DataRow dwPos in dtABPOS.Rows)
                    {
                        // Both calls write into dwPos itself and return dsSource as received, so
                        // reassigning dsSource keeps the same set.
                        dsSource = GetBEAM(dsSource, dwPos); //带出经纱信息
                        dsSource = GetMACHINE(dsSource, dwPos); //带出生产顺序                       
                        //源数据加入备注数据
                        string strKEY = dwPos["ABPAUFKRS"].ToString() + dwPos["ABPAUFLFD"].ToString() + dwPos["ABPAUFPOS"].ToString();
                        // The key matches the one AB55PR builds on selection, so the report and
                        // the screen look up the same remark.
                        dwPos["REMARK"] = GetCommentsFromTXTIND("ABP", strKEY);
                    }
                    //------------------------------
                    if (dsTarget.Tables.Contains(dstName))
                    {
                        // As in GetWBBST, an existing ABPOS table is cleared so rows from an
                        // earlier build do not remain.
                        dsTarget.Tables[dstName].Clear();
                    } 
                    // Only the enriched ABPOS table is imported. When the query returns no tables,
                    // this loop does not run and dsTarget is left without an ABPOS table.
                    dsTarget = ImportDataTable(dsTarget, dsSource.Tables["ABPOS"]);
                }
                //-------------------------
                dsTarget.AcceptChanges();
            }
            catch (Exception ex)
            {
                Tracer.Error(ex.StackTrace, ex);
            }
            return dsTarget;
        }

       //------机台单-------加载经纱编号数据----------------
    
        public DataSet GetBEAM(DataSet dsTarget, DataRow dwABPOS)
        {
            string dstName = "BEAM";
            try
            {
                orlReadCommand = OracleDB.CreateCommand();
                // Only BABEW rows with BBBS '61' for this position are read. BEAMNO joins
                // BBBAUMKRS and the numeric BBBAUMLFD with a space, e.g. 'K1' and '0042' give 'K1
                // 42'. MTR divides BBMTR by 10.
                orlReadCommand.CommandText = "SELECT distinct "
                                           + "A.BBBAUMKRS||' '||to_number(A.BBBAUMLFD) AS BEAMNO,"
                                           + "A.BBMTR/10 AS MTR, " 
                                           + " B.BMBEM "
                                           + "FROM BABEW A,BABST B "
                                           + "WHERE A.BBMANDANT = B.BMMANDANT "  
                                           + "  AND A.BBBAUMKRS = B.BMBAUMKRS AND A.BBBAUMLFD = B.BMBAUMLFD "
                                           + " AND A.BBBS = '61' "
                                           + " AND A.BBAUFKRS = :BBAUFKRS AND A.BBAUFLFD = :BBAUFLFD AND A.BBAUFPOS =:BBAUFPOS ";
                orlReadCommand.Parameters.Add("BBAUFKRS", OracleType.NVarChar).Value = dwABPOS["ABPAUFKRS"].ToString();
                orlReadCommand.Parameters.Add("BBAUFLFD", OracleType.NVarChar).Value = dwABPOS["ABPAUFLFD"].ToString();
                orlReadCommand.Parameters.Add("BBAUFPOS", OracleType.NVarChar).Value = dwABPOS["ABPAUFPOS"].ToString();

                dsResult = Connect2Proxy(orlReadCommand); //直接执行

                if (dsResult.Tables.Count > 0)
                {
                    dsResult.Tables[0].TableName = dstName;
                    //-------
                    string strWarpNo = "";
                    double dMtr = 0;
                    string strBatch = "";
                    //--------
                    foreach (DataRow dw in dsResult.Tables[dstName].Rows)
                    {
                        strWarpNo = strWarpNo + dw["BEAMNO"].ToString()+";";
                        dMtr = dMtr + Convert.ToDouble(dw["MTR"].ToString());
                        strBatch = strBatch + dw["BMBEM"].ToString() + ";";
                    }
                    //-------
                    dwABPOS["BEAMNO"] = strWarpNo;
                    dwABPOS["BEAMMTR"] = dMtr;
                    dwABPOS["BATCHNO"] = strBatch;
                }
            }
            catch (Exception ex)
            {
                Tracer.Error(ex.StackTrace, ex);
            }
            return dsTarget;
        }
   //------机台单-------加载机台数据-----------------------
        public DataSet GetMACHINE(DataSet dsTarget, DataRow dwABPOS)
        {
            string dstName = "MACHINE";
            try
            {
                orlReadCommand = OracleDB.CreateCommand();
                // MACHINE formats ABFMNRKRS, ABFMLFDNR and ABFMPOS like the order keys, with the
                // numeric parts stripped of leading zeros. Only rows with ABFMANUELKZ 'N' are
                // read, and with no ORDER BY the joined list follows the order in which the rows
                // arrive.
                orlReadCommand.CommandText = "SELECT ABFMNRKRS||'-'||TO_NUMBER(ABFMLFDNR)||'-'||TO_NUMBER(ABFMPOS) AS MACHINE "
                                           + " FROM ABFOLGE WHERE ABFMANUELKZ ='N' "
                                           + " AND ABFAUFKRS = :ABFAUFKRS "
                                           + " AND ABFAUFLFD = :ABFAUFLFD AND ABFAUFPOS = :ABFAUFPOS ";
                orlReadCommand.Parameters.Add("ABFAUFKRS", OracleType.NVarChar).Value = dwABPOS["ABPAUFKRS"].ToString();
                orlReadCommand.Parameters.Add("ABFAUFLFD", OracleType.NVarChar).Value = dwABPOS["ABPAUFLFD"].ToString();
                orlReadCommand.Parameters.Add("ABFAUFPOS", OracleType.NVarChar).Value = dwABPOS["ABPAUFPOS"].ToString();

                dsResult = Connect2Proxy(orlReadCommand);
                if (dsResult.Tables.Count > 0)
                {
                    dsResult.Tables[0].TableName = dstName;
                    //-------
                    string strMachine = "";
                    //--------
                    foreach (DataRow dw in dsResult.Tables[dstName].Rows)
                    {
                        // Machine codes are separated by ";", e.g. "WM-5-1;WM-6-1".
                        strMachine = strMachine + (strMachine == "" ? "" : ";") + dw["MACHINE"].ToString();                       
                    }
                    //-------
                    dwABPOS["MACHINE"] = strMachine;                  
                }
             }
            catch (Exception ex)
            {
                Tracer.Error(ex.StackTrace, ex);
            }
            return dsTarget;
        }
       
        //------------------------------------------------
       //---------这个极不严谨---------------
       public DataSet BuildAB55PRData(DataSet dsTarget, DataRow dwABPOS)
       {
           try
           {
               dsTarget = GetABPOS(dsTarget, dwABPOS);
               dsTarget = GetWBBST(dsTarget, dwABPOS);
           }
           catch (Exception ex)
           {
               Tracer.Error(ex.StackTrace, ex);
           }
           return dsTarget;
       }
    }
}
