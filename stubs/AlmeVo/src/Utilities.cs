// Stand-in for the AlmeVo framework library (not available): a small working replacement with
// only what WSCloudSupport calls.
using System.Globalization;

namespace AlmeVo
{
    public static class Utilities
    {
        public static string Locale
        {
            get { return CultureInfo.CurrentUICulture.Name; }
        }
    }
}
