// Stand-in for the AlmeVo framework library (not available): a small working replacement with
// only what WSCloudSupport calls.
using System;

namespace AlmeVo.DataAnnotations
{
    /// <summary>
    /// An error of the PMS services with its code, title, message and resource text.
    /// </summary>
    public class AlmeVoException : Exception
    {
        public long Code { get; set; }

        public string Title { get; set; }

        public new string Message { get; set; }

        public string ResourceString { get; set; }

        public override string ToString()
        {
            return string.Format("{0} ({1}): {2} {3}", Title, Code, Message, ResourceString);
        }
    }
}
