/*
 * A plain settings holder with no base type and no behaviour: version, group, a flag, paging and
 * date-format values for the bookings and services views, an alert interval, and limits for
 * deleting old reservations.
 */
using System;


namespace WebBusiness.Objects
{
    public class Parameters
    {
        public int Id { get; set; }
        public string Version { get; set; }
        public System.Guid GroupId { get; set; }
        public bool UpdateWSAlmeVo { get; set; }
        /// <summary>
        /// The short paging fields hold at most 32767.
        /// </summary>
        public short ViewBookingsRecordsByPage { get; set; }
        public short ViewBookingsPages { get; set; }
        public string ViewBookingsDateFormat { get; set; }
        public string ViewBookingsFullDateFormat { get; set; }
        public short ViewServicesRecordsByPage { get; set; }
        public short ViewServicesPages { get; set; }
        public string ViewServicesIntervalFormat { get; set; }
        public int ViewServicesIntervalToAlert { get; set; }
        public int DeleteReservationsFromThePastDays { get; set; }
        public int RecordsToRetrieveInDeleteOldReservations { get; set; }
    }
}
