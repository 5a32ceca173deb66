/*
 * One service error: a code object and a message text.
 */
namespace WSHTML5Support.Models
{
    public partial class ErrorResponse
    {
        public ErrorIdResponse ID { get; set; }

        public string Message { get; set; }
    }
}
