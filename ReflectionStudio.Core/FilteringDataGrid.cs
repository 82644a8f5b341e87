using System.Windows.Controls;

namespace Labs.Filtering
{
    /// <summary>
    /// The data grid that the report screens list their rows in.
    /// </summary>
    public class FilteringDataGrid : DataGrid
    {
    }
}
