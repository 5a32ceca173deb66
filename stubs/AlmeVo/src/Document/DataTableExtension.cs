// Stand-in for the AlmeVo framework library (not available): a small working replacement with
// only what WSCloudSupport calls.
using System.Data;
using System.Globalization;

namespace AlmeVo.Document
{
    public static class DataTableExtension
    {
        /// <summary>
        /// Loads every row of the reader into a new table that formats with the current culture.
        /// </summary>
        public static DataTable CurrentCultureDataTableFromDataReader(IDataReader reader)
        {
            DataTable table = new DataTable();
            table.Locale = CultureInfo.CurrentCulture;
            table.Load(reader);
            return table;
        }
    }
}
