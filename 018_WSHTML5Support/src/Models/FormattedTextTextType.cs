/*
 * Wraps formatted text as a single string Value.
 */
namespace WSHTML5Support.Models
{
    public partial class FormattedTextTextType
    {
        public string Value { get; set; }
    }
}
