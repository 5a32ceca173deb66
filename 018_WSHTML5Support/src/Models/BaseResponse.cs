/*
 * A reply carrying service errors; HTML5.Post returns it without checking Errors.
 */
namespace WSHTML5Support.Models
{
    public partial class BaseResponse
    {
        public ErrorResponse[] Errors { get; set; }
    }
}
