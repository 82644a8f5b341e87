using System.Collections.Generic;
using System.Data;
using NPOI.SS.UserModel;
using NPOI.SS.Util;

namespace WPFExcelReport
{
    /// <summary>
    /// Base of the screens' reports: the data to print and the Excel agent that prints it.
    /// </summary>
    public class BaseReport
    {
        public DataSet dsSource;
        public ExcelAgent exAgent;

        public BaseReport()
        {
        }

        // The report reads its own keys from the dictionary; the base needs none of them.
        public BaseReport(Dictionary<string, object> dicParamater)
        {
        }

        // The last iLength characters of strValue.
        public string Right(string strValue, int iLength)
        {
            return strValue.Length <= iLength ? strValue : strValue.Substring(strValue.Length - iLength);
        }

        // Hides each row of the sheet being filled that holds named cells, all of them still
        // empty: the template rows that no data reached.
        public void HideNullRow()
        {
            ISheet sheet = exAgent.Sheet;
            Dictionary<int, bool> rowEmpty = new Dictionary<int, bool>();
            for (int i = 0; i < exAgent.Workbook.NumberOfNames; i++)
            {
                CellReference reference = new CellReference(exAgent.Workbook.GetNameAt(i).RefersToFormula);
                if (reference.SheetName != sheet.SheetName) { continue; }
                ICell cell = sheet.GetRow(reference.Row)?.GetCell(reference.Col);
                bool blEmpty = cell == null || cell.ToString() == "";
                rowEmpty[reference.Row] = blEmpty && (!rowEmpty.ContainsKey(reference.Row) || rowEmpty[reference.Row]);
            }
            foreach (KeyValuePair<int, bool> row in rowEmpty)
            {
                if (row.Value)
                {
                    (sheet.GetRow(row.Key) ?? sheet.CreateRow(row.Key)).ZeroHeight = true;
                }
            }
        }
    }
}
