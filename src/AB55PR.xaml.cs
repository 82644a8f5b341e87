/*
 * Hosts a view that lists order positions, lets the user pick one and exports it as an Excel
 * report. SetUp must run before the Loaded handler: it keeps the shared parameter dictionary,
 * connection and proxy, and creates the m_Data helper that Window_Loaded uses to fill setUI, the
 * view's DataContext. Selecting a grid row stores it in dwABPOS and shows its three key parts. The
 * query button then rebuilds report data for that row, copies the key into the shared dictionary
 * and hands both to AB55PRReport, which fills and saves the workbook.
 */
using System;
using System.Data;
using System.Data.OracleClient;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

using ReflectionStudio.Core.Events;

namespace WPFExcelReport
{
    public partial class AB55PR : ReflectionStudio.Components.UserControls.DocumentBase
    {
        public OracleConnection OracleDB;
        public IntexReptServBLClient proxy;

        Dictionary<string, object> dicParamater;
        public DataSet dsResult;  //用于承接查询后得到的数据结果
        private AB55PRData m_Data;
        private AB55PRData m_DataX;
        public OracleCommand orlReadCommand = new OracleCommand();
        public DataSet dsParamaters;
        public DataSet setUI = new DataSet();
        public DataRow dwABPOS;

        //---------------------------------------------------------------
        public AB55PR()
        {
            InitializeComponent();

            Name = "机台生产单";
        }

        public override void SetUp(Dictionary<string, object> dicParamater)
        {
            // Both entries are written into the caller's dictionary before base.SetUp receives it;
            // AB55PRReport later reads DocType from this same dictionary.
            dicParamater["blBuildCellMastrix"] = true;
            dicParamater["DocType"] = "PBORDER";
            base.SetUp(dicParamater);

            // Only the reference is kept, so the key values that btnQuery_Click writes into it
            // also appear in the caller's dictionary.
            this.dicParamater = dicParamater;
            OracleDB = (OracleConnection)dicParamater["OracleDB"];
            dsParamaters = (DataSet)dicParamater["dsParamaters"];
            proxy = (IntexReptServBLClient)dicParamater["proxy"];
            orlReadCommand = OracleDB.CreateCommand();
            orlReadCommand.Parameters.Add("OrdNum", OracleType.NVarChar).Value = "";

            // Built with the parameterless constructor, so only the connection and proxy are set
            // on it; it serves the list load, the remark lookup and the report data.
            m_Data = new AB55PRData();
            m_Data.OracleDB = OracleDB;
            m_Data.proxy = proxy;
        }

        //---------------------------------------------------------------
        private void InitDataBinding()
        {

        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                InitDataBinding();

                // LoadData logs its own errors and then returns an empty data set, so a failed
                // load merges nothing and the grid stays empty instead of throwing here.
                setUI.Merge(m_Data.LoadData());

                DataContext = setUI;
            }
            catch (Exception ex)
            {
                Tracer.Error(ex.StackTrace, ex);
            }
        }

        private void MainDataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // A deselection raises the event with no added items; returning early keeps the
                // previous dwABPOS, so the query button still works on it.
                if (e.AddedItems.Count == 0) { return; }
                DataRowView item = e.AddedItems[0] as DataRowView;
                dwABPOS = item.Row;
                txtABPAUFKRS.Text = dwABPOS["ABPAUFKRS"].ToString();
                txtABPAUFLFD.Text = dwABPOS["ABPAUFLFD"].ToString();
                txtABPAUFPOS.Text = dwABPOS["ABPAUFPOS"].ToString();
                // The remark key is the three key columns joined with no separator, e.g. 'A', '12'
                // and '3' give 'A123'; GetABPOS builds the same key for the report.
                string strKEY = dwABPOS["ABPAUFKRS"].ToString() + dwABPOS["ABPAUFLFD"].ToString() + dwABPOS["ABPAUFPOS"].ToString();
                //--------加写备注栏------------
                dwABPOS["REMARK"] = m_Data.GetCommentsFromTXTIND("ABP", strKEY);
            }
            catch (Exception ex)
            {
                Tracer.Error(ex.StackTrace, ex);
            }
        }

        //-----------------------------------------------------------------------------------
        private void btnQuery_Click(object sender, EventArgs e)
        {
            // Nothing is exported until a grid row has been selected.
            if (dwABPOS == null) { return; }
            //-------
            //-----转移资料到报表------
            //-------
            DataSet setReport = new DataSet();
            // The report rows are read again from the database for the selected key instead of
            // being taken from the grid row; the result holds the ABPOS table with its machine and
            // beam columns plus the WBBST piece table.
            setReport = m_Data.BuildAB55PRData(setReport, dwABPOS);
            dicParamater["ABPAUFKRS"] = dwABPOS["ABPAUFKRS"].ToString();
            dicParamater["ABPAUFLFD"] = dwABPOS["ABPAUFLFD"].ToString();
            dicParamater["ABPAUFPOS"] = dwABPOS["ABPAUFPOS"].ToString();
            // A second helper is built from the dictionary that now holds the key, and the report
            // uses its exAgent. The report also gets this dictionary for the key, the company code
            // and the template file.
            m_DataX = new AB55PRData(dicParamater);
            m_DataX.OracleDB = OracleDB;
            m_DataX.proxy = proxy;
            AB55PRReport myReport = new AB55PRReport(dicParamater);
            //-------
            myReport.dsSource = setReport;
            myReport.exAgent = m_DataX.exAgent;
            // "EXCEL" selects the only branch in GetReport that opens the template and fills the
            // sheet.
            myReport.GetReport("EXCEL");
        }
    }
}
