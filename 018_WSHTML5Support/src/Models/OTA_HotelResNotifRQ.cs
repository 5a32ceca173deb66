/*
 * Carries reservations with echo token, timestamp and decimal Version (default 0); ResStatus
 * defaults to Book, with ResStatusSpecified set separately.
 */
namespace WSHTML5Support.Models
{
    public partial class OTA_HotelResNotifRQ
    {
        public HotelReservationsType HotelReservations { get; set; }

        public string EchoToken { get; set; }

        public System.DateTime TimeStamp { get; set; }

        public decimal Version { get; set; }

        public TransactionActionType ResStatus { get; set; }

        public bool ResStatusSpecified { get; set; }
    }
}
