// Stand-in for the AlmeVo framework library (not available): a small working replacement with
// only what WSCloudSupport calls.
namespace AlmeVo.Document
{
    public class DataSet : System.Data.DataSet
    {
        public string GetXmlString()
        {
            return GetXml();
        }
    }
}
