/*
 * One reservation identifier with its type, value, source, id and cancel originator code, all
 * strings.
 */
namespace WSHTML5Support.Models
{
    public partial class HotelReservationIDsTypeHotelReservationID
    {
        public string ResID_Type { get; set; }

        public string ResID_Value { get; set; }

        public string ResID_Source { get; set; }

        public string ResID { get; set; }

        public string CancelOriginatorCode { get; set; }
    }
}
