// Stand-in for the AlmeVo framework library (not available): a small working replacement with
// only what WSCloudSupport calls.
using System.Linq;
using AlmeVo.DataAnnotations;

namespace AlmeVo
{
    public static class WebBase
    {
        /// <summary>
        /// The text shown for a result code, followed by the details the service gave.
        /// </summary>
        public static string ExceptionResources(string locale, bool html, ResultValue result, params object[] details)
        {
            string text = result.ToString();
            if (details != null && details.Length > 0)
                text += ": " + string.Join(";", details.Select(x => x == null ? string.Empty : x.ToString()));
            return text;
        }
    }
}
