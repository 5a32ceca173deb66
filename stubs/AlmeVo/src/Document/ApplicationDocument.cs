// Stand-in for the AlmeVo framework library (not available): a small working replacement with
// only what WSCloudSupport calls.
namespace AlmeVo.Document
{
    public class ApplicationDocument
    {
        private readonly ApplicationResources _applicationResources = new ApplicationResources();

        public ApplicationResources ApplicationResources
        {
            get { return _applicationResources; }
        }
    }
}
