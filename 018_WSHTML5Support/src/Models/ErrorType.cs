/*
 * An error with Code and ShortText, the code kept as a string.
 */
namespace WSHTML5Support.Models
{
    public partial class ErrorType
    {
        public string Code { get; set; }

        public string ShortText { get; set; }
    }
}
