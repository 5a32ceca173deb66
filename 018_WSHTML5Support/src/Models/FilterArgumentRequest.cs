/*
 * HTML5.AddFilter builds one with tien_pk, Equal and the ChannelType key.
 */
namespace WSHTML5Support.Models
{
    public partial class FilterArgumentRequest
    {
        public string FilterName { get; set; }

        public FilterTypes FilterType { get; set; }

        public string FilterValue { get; set; }
    }
}
