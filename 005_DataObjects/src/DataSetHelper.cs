using System.Data;
using System.Data.OracleClient;

namespace DataObjects
{
    /// <summary>
    /// Fills data tables from commands.
    /// </summary>
    public static class DataSetHelper
    {
        /// <summary>
        /// Runs the command into the table and returns the rows it added.
        /// </summary>
        public static DataRow[] FillDataTable(OracleCommand cmd, DataTable dt)
        {
            int before = dt.Rows.Count;
            using (OracleDataAdapter da = new OracleDataAdapter(cmd))
                da.Fill(dt);
            DataRow[] rows = new DataRow[dt.Rows.Count - before];
            for (int i = 0; i < rows.Length; i++)
                rows[i] = dt.Rows[before + i];
            return rows;
        }
    }
}
