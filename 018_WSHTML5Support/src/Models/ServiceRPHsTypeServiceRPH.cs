/*
 * Holds one RPH string that RoomStayType lists in ServiceRPHs.
 */
namespace WSHTML5Support.Models
{
    public partial class ServiceRPHsTypeServiceRPH
    {
        public string RPH { get; set; }
    }
}
