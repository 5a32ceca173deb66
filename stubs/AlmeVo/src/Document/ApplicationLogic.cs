// Stand-in for the AlmeVo framework library (not available): a small working replacement with
// only what WSCloudSupport calls.
namespace AlmeVo.Document
{
    public static class ApplicationLogic
    {
        private static readonly ApplicationDocument _activeDocument = new ApplicationDocument();

        public static ApplicationDocument ActiveDocument
        {
            get { return _activeDocument; }
        }
    }
}
