/*
 * Wraps an array of ErrorType entries under the name Error.
 */
namespace WSHTML5Support.Models
{
    public partial class ErrorsType
    {
        public ErrorType[] Error { get; set; }
    }
}
