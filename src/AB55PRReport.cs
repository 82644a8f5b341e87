/*
 * Fills an Excel template with one order position and its pieces, then saves the workbook. The
 * constructor reads the order key, company code and template path from the shared dictionary, so
 * those keys must be present. The caller sets dsSource and exAgent before calling GetReport.
 * GetReport opens the template, creates a named sheet and writes the print date and page number.
 * FillInOrderPos then writes the ABPOS fields and FillInWBBST the numbered piece cells, all by
 * cell name. Each fill step logs its own errors, so later steps still run, and the workbook is
 * closed in the finally block.
 */
using System;
using System.Data;
using System.Linq;
using System.Data.OracleClient;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using ReflectionStudio.Core.Events;

namespace WPFExcelReport
{
    partial class AB55PRReport : BaseReport
    {
        public OracleConnection OracleDB;
        public IntexReptServBLClient proxy;

        Dictionary<string, object> dicParamater;
        public DataSet dsResult;  //用于承接查询后得到的数据结果
        /// <summary>
        /// The trimmed key parts of the order position; GetReport uses them to name the output file
        /// and the sheet.
        /// </summary>
        string ABPAUFKRS;
        string ABPAUFLFD;
        string ABPAUFPOS;
        string DocType;
        string strCompany;
        string strExcelFile;
        public OracleCommand orlReadCommand = new OracleCommand();
        public DataSet setUI = new DataSet();
        //---------用户资料对应Excel位置--------
        private String CellName = "";
        /// <summary>
        /// Scratch values shared by every fill step: CellName holds a named cell of the template
        /// and CellValue the text written into it.
        /// </summary>
        private String CellValue = "";
        //-------------构造函数-------------------
        public AB55PRReport() { }
        /// <summary>
        /// Every key read here must be in the dictionary: a missing key throws KeyNotFoundException
        /// and a null value throws on ToString, so construction fails.
        /// </summary>
        public AB55PRReport(Dictionary<string, object> dicParamater) : base(dicParamater)
        {
            ABPAUFKRS = dicParamater["ABPAUFKRS"].ToString().Trim();
            ABPAUFLFD = dicParamater["ABPAUFLFD"].ToString().Trim();
            ABPAUFPOS = dicParamater["ABPAUFPOS"].ToString().Trim();
            DocType = dicParamater["DocType"].ToString().Trim();
            strCompany = dicParamater["Company"].ToString().Trim();
            strExcelFile = dicParamater["ExcelFile"].ToString().Trim();
        }
        //--------------用户数据写入EXCEL------------
        private void FillInOrderPos(DataTable dtSource)
        {
            try
            {
                //--------
                foreach (DataRow dw in dtSource.Rows)
                {
                    // PBORDER and DIORDER come from the query already formatted as key parts
                    // joined by '-'.
                    CellName = "PBORDER";
                    CellValue = dw["PBORDER"].ToString();
                    exAgent.SetCellValue(CellName, CellValue, true);

                    CellName = "DIORDER";
                    CellValue = dw["DIORDER"].ToString().Trim();
                    exAgent.SetCellValue(CellName, CellValue, true);

                    CellName = "MACHINE";
                    CellValue = dw["MACHINE"].ToString();
                    exAgent.SetCellValue(CellName, CellValue, true);

                    CellName = "ARTICLE";
                    // ARTICLE joins the trimmed ABPART, ABPFARBE and ABPVAR with '-', e.g. 'X1',
                    // 'R5' and '02' give 'X1-R5-02'.
                    CellValue = dw["ABPART"].ToString().Trim()+"-"+dw["ABPFARBE"].ToString().Trim()+"-"+dw["ABPVAR"].ToString().Trim();
                    exAgent.SetCellValue(CellName, CellValue, true);

                    CellName = "WIDTH";
                    CellValue = dw["WIDTH"].ToString();
                    exAgent.SetCellValue(CellName, CellValue, true);

                    CellName = "GRAMWEI";
                    // Several template cells take columns with other names: GRAMWEI takes
                    // WARGRLFD, REED takes WAEINZNR, PLANTOT takes WEI and PLANQTY takes
                    // ABPANZSTK.
                    CellValue = dw["WARGRLFD"].ToString();
                    exAgent.SetCellValue(CellName, CellValue, true);

                    CellName = "REED";
                    CellValue = dw["WAEINZNR"].ToString();
                    exAgent.SetCellValue(CellName, CellValue, true);

                    CellName = "EPI";
                    CellValue = dw["EPI"].ToString();
                    exAgent.SetCellValue(CellName, CellValue, true);

                    CellName = "PLANTOT";
                    CellValue = dw["WEI"].ToString();
                    exAgent.SetCellValue(CellName, CellValue, true);           

                    CellName = "PLANQTY";
                    CellValue = dw["ABPANZSTK"].ToString();
                    exAgent.SetCellValue(CellName, CellValue, true);

                    CellName = "PLANMTR";
                    CellValue = dw["PLANMTR"].ToString();
                    exAgent.SetCellValue(CellName, CellValue, true);

                    CellName = "STARTDATE";
                    CellValue = dw["ABPSTARTDAT"].ToString().Trim();
                    exAgent.SetCellValue(CellName, CellValue, true);

                    CellName = "ENDDATE";
                    CellValue = dw["ABPENDDAT"].ToString().Trim();
                    exAgent.SetCellValue(CellName, CellValue, true);

                    CellName = "STAFF";
                    CellValue = dw["HRNNAME"].ToString().Trim();
                    exAgent.SetCellValue(CellName, CellValue, true);

                    CellName = "WARPNO";
                    // WARPNO, WARPMTR and BATCH hold what GetBEAM put into the row. When the beam
                    // query returns an empty table, the two lists are empty strings and the metre
                    // total is 0.
                    CellValue = dw["BEAMNO"].ToString();
                    exAgent.SetCellValue(CellName, CellValue, true);

                    CellName = "WARPMTR";
                    CellValue = dw["BEAMMTR"].ToString();
                    exAgent.SetCellValue(CellName, CellValue, true);

                    CellName = "BATCH";
                    CellValue = dw["BATCHNO"].ToString();
                    exAgent.SetCellValue(CellName, CellValue, true);

                    CellName = "REMARK";
                    //特殊格式改进，将特殊编码取消
                    CellValue = dw["REMARK"].ToString().Replace("      ", "");
                    exAgent.SetCellValue(CellName, CellValue, true);
                }   
              
            }
            catch (Exception ex)
            {
                Tracer.Error(ex.StackTrace, ex);
            }

          }
        //--------------------用户资料对应Excel位置---------------
        private void FillInWBBST(DataTable dtSource)
        {
            try
            {
                string strPIECE = "PIECE";   //组件定义要与Excel单元格定义统一
                string strPMTR = "PMTR";
                // iRow counts from 1, so the first piece is written to PIECE01 and PMTR001.
                int iRow = 0;
                string strSeqNo = "00";
                string strSeqNo3 = "000";
                //--------
                foreach (DataRow dw in dtSource.Rows)
                {
                    iRow = iRow + 1;
                    // Piece cells use at least a two-digit suffix (PIECE01, PIECE100) and metre
                    // cells a three-digit one (PMTR001).
                    strSeqNo = iRow.ToString("00");
                    // For row 7, iRow.ToString("00") gives '07' for PIECE07, and '000' + '7' is
                    // '0007', whose last three characters name PMTR007.
                    strSeqNo3 = Right("000" + iRow.ToString(), 3);

                    CellName = strPIECE + strSeqNo;
                    // WBBSTKNR holds the piece number; STDMTR is WBBSSTKLG divided by 1000 in the
                    // query.
                    CellValue = dw["WBBSTKNR"].ToString();
                    exAgent.SetCellValue(CellName, CellValue, true);
                    
                    CellName = strPMTR + strSeqNo3;
                    CellValue = dw["STDMTR"].ToString().Trim();
                    exAgent.SetCellValue(CellName, CellValue, true);

                }
            }
            catch (Exception ex)
            {
                Tracer.Error(ex.StackTrace, ex);
            }
        }
      
     //------------------------WPF 格式 多组件-------------------------
        public void GetReport(string fileType)
        {
           //----将资料取出来转移到报表上------

            var dwABPOS = from dw in dsSource.Tables["ABPOS"].AsEnumerable()
                             select dw;
            try
            {
                string strValue = "";
                string strExcelFilePath = "";
                string strFileName = "";
                // Sheet name handed to CreateNewSheet together with the output path and the
                // display file name.
                string strSheetName = "PBOrder";

                // Only "EXCEL" has a case. Any other value skips opening and filling but still
                // reaches Save and Close below.
                switch (fileType)
                {
                case "EXCEL":                       
                       // The template path from the dictionary is opened first; the same variable
                       // is then reused for the output path.
                       strExcelFilePath = strExcelFile;
                       //----------------------
                       exAgent.Open(strExcelFilePath);                      
                       exAgent.Company = strCompany;
                       exAgent.strExcelFile = strExcelFile;
                       //---------
                       strExcelFilePath = "C:\\intex.w\\Report\\" +ABPAUFKRS+ABPAUFLFD+ABPAUFPOS+".xls"; 
                       // The output file name joins the key parts with no separator, while the
                       // name given to CreateNewSheet joins them with '_', e.g. key A, 12, 3 gives
                       // A123.xls and A_12_3.
                       strFileName = ABPAUFKRS+"_"+ABPAUFLFD+"_"+ABPAUFPOS;
                       exAgent.CreateNewSheet(strExcelFilePath, strSheetName, strFileName);
                       //-----

                       //PrintDate
                       CellName = "PrintDate"; //对应Excel中单元格
                       // ToShortDateString follows the current culture, so the printed date format
                       // depends on the machine's regional settings.
                       strValue = DateTime.Today.ToShortDateString();   // 取得系统日期
                       exAgent.SetCellValue(CellName, strValue, true);
                       //PageNum
                        CellName = "PageNum";
                       // The page number is always written as 1.
                       strValue = "1";
                       exAgent.SetCellValue(CellName, strValue, true);
                       
                       // FillInOrderPos runs before FillInWBBST. Each catches its own exceptions,
                       // so a failure while writing the position fields still lets the piece list
                       // be written.
                       FillInOrderPos(dsSource.Tables["ABPOS"]);
                       // If dsSource has no WBBST table, the null table causes an exception
                       // inside FillInWBBST, which is caught and logged; the sheet is still saved.
                       FillInWBBST(dsSource.Tables["WBBST"]);
                    break;
                } 

                if (exAgent != null)
                {
                    // HideNullRow is called only when the company code equals this one value; for
                    // every other company the sheet is saved without that step.
                    if (strCompany == "ZENVAREL") //取消未清除的单元格
                    {
                        HideNullRow();
                    }
                    else{}

                    // Save runs after all filling, also when a fill step has logged an error.
                    exAgent.Save(""); //默认保存档名
                }
            }
            catch (Exception ex)
            {
                Tracer.Error(ex.StackTrace, ex);
            }
            finally
            {
                // The workbook is closed even when opening, filling or saving failed.
                if (exAgent != null)
                {
                    exAgent.Close();
                }
            }
        }
    }
}
