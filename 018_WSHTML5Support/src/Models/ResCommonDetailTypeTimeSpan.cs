/*
 * Start and End dates; no order check between them.
 */
namespace WSHTML5Support.Models
{
    public partial class ResCommonDetailTypeTimeSpan
    {
        public System.DateTime Start { get; set; }

        public System.DateTime End { get; set; }
    }
}
