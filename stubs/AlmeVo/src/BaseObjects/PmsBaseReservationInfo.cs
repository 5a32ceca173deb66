// Stand-in for the AlmeVo framework library (not available): a small working replacement with
// only what WSCloudSupport calls.
using System;

namespace AlmeVo.BaseDataProvider.BaseObjects
{
    /// <summary>
    /// One room the kiosk asks to book.
    /// </summary>
    public class PmsBaseReservationInfo
    {
        public Guid RoomTypeId { get; set; }

        public DateTime ArrivalDate { get; set; }

        public DateTime DepartureDate { get; set; }

        public short Adults { get; set; }

        public short Children { get; set; }
    }
}
