/*
 * One special request: a code string and a name string.
 */
namespace WSHTML5Support.Models
{
    public partial class SpecialRequestTypeSpecialRequest
    {
        public string RequestCode { get; set; }

        public string Name { get; set; }
    }
}
