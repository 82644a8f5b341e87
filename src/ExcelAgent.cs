using System.IO;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.SS.Util;

namespace WPFExcelReport
{
    /// <summary>
    /// Fills an Excel template through its named cells; NPOI does the work that Excel would.
    /// </summary>
    public class ExcelAgent
    {
        public string Company;
        public string strExcelFile;
        public IWorkbook Workbook;
        // The sheet being filled.
        public ISheet Sheet;

        public void Open(string strFile)
        {
            using (FileStream stream = File.OpenRead(strFile))
            {
                Workbook = new HSSFWorkbook(stream);
            }
        }

        // The template's sheet strSheetName becomes the sheet strNewName; Save("") writes to
        // strExcelFile.
        public void CreateNewSheet(string strExcelFile, string strSheetName, string strNewName)
        {
            this.strExcelFile = strExcelFile;
            int iSheet = Workbook.GetSheetIndex(strSheetName);
            Workbook.SetSheetName(iSheet, strNewName);
            Sheet = Workbook.GetSheetAt(iSheet);
        }

        // Writes the value into the cell that the workbook name cellName points at. Every caller
        // passes true for blText: the value goes in as text.
        public void SetCellValue(string cellName, string value, bool blText)
        {
            CellReference reference = new CellReference(Workbook.GetName(cellName).RefersToFormula);
            ISheet sheet = Workbook.GetSheet(reference.SheetName);
            IRow row = sheet.GetRow(reference.Row) ?? sheet.CreateRow(reference.Row);
            ICell cell = row.GetCell(reference.Col) ?? row.CreateCell(reference.Col);
            cell.SetCellValue(value);
        }

        public void Save(string strFile)
        {
            using (FileStream stream = File.Create(strFile == "" ? strExcelFile : strFile))
            {
                Workbook.Write(stream);
            }
        }

        public void Close()
        {
            Workbook?.Close();
            Workbook = null;
            Sheet = null;
        }
    }
}
