/*
 * Prints the first listed order into the Excel template the way the screen's query button does,
 * then reopens the saved workbook and reads its named cells back. Print fills the database, builds
 * the report data and hands the report an Excel agent; Cell finds a named cell.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using Xunit;

namespace WPFExcelReport.Tests
{
    public class AB55PRReportTests
    {
        // Prints the picked order as AB55PR.btnQuery_Click does and opens the saved workbook.
        static HSSFWorkbook Print(string strCompany)
        {
            TestDatabase.Fill();
            // The keys that AB55PRReport reads, as App.Main and AB55PR.SetUp set them.
            Dictionary<string, object> dicParamater = new Dictionary<string, object>();
            dicParamater["Company"] = strCompany;
            dicParamater["ExcelFile"] = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Report", "AB55PR.xls");
            dicParamater["DocType"] = "PBORDER";
            AB55PRData m_Data = TestDatabase.NewData();
            DataRow dwABPOS = m_Data.LoadData().Tables["ABPOS"].Rows[0];

            // BuildAB55PRData fills the report's DataSet from the picked row; the dictionary-built
            // data class only supplies the Excel agent.
            DataSet setReport = m_Data.BuildAB55PRData(new DataSet(), dwABPOS);
            dicParamater["ABPAUFKRS"] = dwABPOS["ABPAUFKRS"].ToString();
            dicParamater["ABPAUFLFD"] = dwABPOS["ABPAUFLFD"].ToString();
            dicParamater["ABPAUFPOS"] = dwABPOS["ABPAUFPOS"].ToString();
            AB55PRData m_DataX = new AB55PRData(dicParamater);
            AB55PRReport myReport = new AB55PRReport(dicParamater);
            myReport.dsSource = setReport;
            myReport.exAgent = m_DataX.exAgent;
            myReport.GetReport("EXCEL");

            // The report saves under the order key PR000012001, so the test reads that file.
            using (FileStream stream = File.OpenRead("C:\\intex.w\\Report\\PR000012001.xls"))
            {
                return new HSSFWorkbook(stream);
            }
        }

        static ICell Cell(IWorkbook book, string cellName)
        {
            CellReference reference = new CellReference(book.GetName(cellName).RefersToFormula);
            // Throws if the named row was never created, so such a cell fails here.
            return book.GetSheet(reference.SheetName).GetRow(reference.Row).GetCell(reference.Col);
        }

        [Fact]
        public void PrintWritesTheOrderIntoTheTemplateAndHidesEmptyRowsForZenvarel()
        {
            HSSFWorkbook book = Print("ZENVAREL");

            // The sheet takes the order's three key parts joined with underscores.
            Assert.Equal("PR_000012_001", book.GetSheetAt(0).SheetName);
            Assert.Equal(DateTime.Today.ToShortDateString(), Cell(book, "PrintDate").StringCellValue);
            Assert.Equal("PR-12-1", Cell(book, "PBORDER").StringCellValue);
            Assert.Equal("DI-20-3", Cell(book, "DIORDER").StringCellValue);
            Assert.Equal("WM-5-1", Cell(book, "MACHINE").StringCellValue);
            Assert.Equal("ART1-RED-1", Cell(book, "ARTICLE").StringCellValue);
            // The expected numbers follow the fixture: WASTAMM's 1600 shows as 160, and its 12050
            // and 8000 as 120.5/80.
            Assert.Equal("160", Cell(book, "WIDTH").StringCellValue);
            Assert.Equal("120.5/80", Cell(book, "EPI").StringCellValue);
            Assert.Equal("1500", Cell(book, "PLANTOT").StringCellValue);
            Assert.Equal("1000", Cell(book, "PLANMTR").StringCellValue);
            Assert.Equal("张三", Cell(book, "STAFF").StringCellValue);
            // Of the three BABEW rows only the two of kind 61 are expected, and their 5000 and
            // 4500 sum to 9500, shown as 950.
            Assert.Equal("KB 12;KB 13;", Cell(book, "WARPNO").StringCellValue);
            Assert.Equal("950", Cell(book, "WARPMTR").StringCellValue);
            Assert.Equal("第一行第二行", Cell(book, "REMARK").StringCellValue);
            Assert.Equal("P001", Cell(book, "PIECE01").StringCellValue);
            // WBBST's 52500 and 48000 show as 52.5 and 48; the fixture has no third piece, so
            // PIECE03 stays empty.
            Assert.Equal("52.5", Cell(book, "PMTR001").StringCellValue);
            Assert.Equal("48", Cell(book, "PMTR002").StringCellValue);
            Assert.Equal("", Cell(book, "PIECE03").StringCellValue);
            // For ZENVAREL the empty piece rows are hidden.
            Assert.False(Cell(book, "PIECE02").Row.ZeroHeight);
            // HideNullRow hides a row only when all its named cells are empty, so PIECE03's row is
            // expected hidden and PIECE02's is not.
            Assert.True(Cell(book, "PIECE03").Row.ZeroHeight);
        }

        [Fact]
        public void EmptyPieceRowsStayVisibleForOtherCompanies()
        {
            HSSFWorkbook book = Print("OTHER");

            // With any other company the empty piece rows are expected to keep their height.
            Assert.False(Cell(book, "PIECE02").Row.ZeroHeight);
            Assert.False(Cell(book, "PIECE03").Row.ZeroHeight);
        }
    }
}
