// Stand-in for the AlmeVo framework library (not available): a small working replacement with
// only what WSCloudSupport calls.
using System.Collections.Generic;

namespace AlmeVo.Document
{
    /// <summary>
    /// Resource texts by resource set and key; an unknown key comes back as the key itself.
    /// </summary>
    public class ApplicationResources
    {
        private readonly Dictionary<string, string> _texts = new Dictionary<string, string>
        {
            { "AlmeVoException|ClientAPIException.Title", "Client API error" },
            { "AlmeVoException|ClientAPIException.Message", "The PMS service could not complete the request." },
        };

        public string GetResourceString(string resourceSet, string key)
        {
            string text;
            return _texts.TryGetValue(resourceSet + "|" + key, out text) ? text : key;
        }
    }
}
