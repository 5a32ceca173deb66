/*
 * Lists reservation IDs with one status; ResStatus defaults to Book (0), and ResStatusSpecified
 * starts false.
 */
namespace WSHTML5Support.Models
{
    public partial class HotelReservationsIDsType
    {
        public HotelReservationIDsTypeHotelReservationID[] HotelReservationID { get; set; }

        public TransactionActionType ResStatus { get; set; }

        public bool ResStatusSpecified { get; set; }
    }
}
