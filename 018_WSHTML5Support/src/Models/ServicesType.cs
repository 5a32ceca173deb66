/*
 * Wraps the service array of a reservation; starts null.
 */
namespace WSHTML5Support.Models
{
    public partial class ServicesType
    {
        public ServiceType[] Service { get; set; }
    }
}
