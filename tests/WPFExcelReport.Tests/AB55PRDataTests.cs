/*
 * Checks the data class on the test database: which orders LoadData lists, how an order's TXTIND
 * lines come back, and what a failing query gives.
 */
using System;
using System.Data;
using System.IO;
using Xunit;

namespace WPFExcelReport.Tests
{
    public class AB55PRDataTests
    {
        public AB55PRDataTests()
        {
            TestDatabase.Fill();
        }

        [Fact]
        public void LoadDataListsOnlyOpenPROrdersWithDecodedSupplier()
        {
            DataTable dtABPOS = TestDatabase.NewData().LoadData().Tables["ABPOS"];

            Assert.Equal(1, dtABPOS.Rows.Count);
            DataRow dw = dtABPOS.Rows[0];
            // Of the three orders filled, only PR-000012-001 is open and of kind PR; its key parts
            // join to PR000012001.
            Assert.Equal("PR000012001", dw["ABPAUFKRS"].ToString() + dw["ABPAUFLFD"] + dw["ABPAUFPOS"]);
            Assert.Equal("华纺", dw["LSNAME1"]);
            Assert.Equal("DI-20-3", dw["DIORDER"]);
        }

        [Fact]
        public void PickedOrderGetsItsCommentLinesInOrder()
        {
            AB55PRData m_Data = TestDatabase.NewData();
            DataRow dwABPOS = m_Data.LoadData().Tables["ABPOS"].Rows[0];
            string strKEY = dwABPOS["ABPAUFKRS"].ToString() + dwABPOS["ABPAUFLFD"].ToString() + dwABPOS["ABPAUFPOS"].ToString();

            dwABPOS["REMARK"] = m_Data.GetCommentsFromTXTIND("ABP", strKEY);

            Assert.Equal("第一行第二行", dwABPOS["REMARK"]);
            Assert.Equal("", m_Data.GetCommentsFromTXTIND("ABP", "PR000013001"));
        }

        [Fact]
        public void FailingQueryGivesEmptyDataSetAndLogs()
        {
            TextWriter stderr = Console.Error;
            StringWriter log = new StringWriter();
            Console.SetError(log);
            try
            {
                // Naming a database that does not exist makes the query fail; the error is
                // expected in Console.Error, not thrown.
                DataSet dsResult = TestDatabase.NewData(TestDatabase.Connection.Replace("Database=intex", "Database=nosuchdb")).LoadData();

                Assert.Empty(dsResult.Tables);
                Assert.Contains("nosuchdb", log.ToString());
            }
            finally
            {
                // Restores the real error writer for later tests.
                Console.SetError(stderr);
            }
        }
    }
}
