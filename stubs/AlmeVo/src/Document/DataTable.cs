// Stand-in for the AlmeVo framework library (not available): a small working replacement with
// only what WSCloudSupport calls.
namespace AlmeVo.Document
{
    /// <summary>
    /// A data table that names the document data set it belongs to before it is added to it.
    /// </summary>
    public class DataTable : System.Data.DataTable
    {
        private DataSet _dataSet;

        public DataTable()
        {
        }

        public DataTable(string tableName) : base(tableName)
        {
        }

        public new DataSet DataSet
        {
            get { return _dataSet ?? base.DataSet as DataSet; }
            set { _dataSet = value; }
        }
    }
}
