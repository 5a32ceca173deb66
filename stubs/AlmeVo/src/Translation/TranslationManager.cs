// Stand-in for the AlmeVo framework library (not available): a small working replacement with
// only what WSCloudSupport calls.
using System.Linq;

namespace AlmeVo.Translation
{
    public static class TranslationManager
    {
        /// <summary>
        /// The translation key followed by its arguments.
        /// </summary>
        public static string Format(string resourceSet, string key, params object[] args)
        {
            if (args == null || args.Length == 0)
                return key;
            return key + ": " + string.Join(";", args.Select(x => x == null ? string.Empty : x.ToString()));
        }
    }
}
