/*
 * Holds a numeric error code as a 64-bit long.
 */
namespace WSHTML5Support.Models
{
    public partial class ErrorIdResponse
    {
        public long Code { get; set; }
    }
}
