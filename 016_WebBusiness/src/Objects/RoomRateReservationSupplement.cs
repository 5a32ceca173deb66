/*
 * Pairs a room type id with the code of a service supplement.
 */
using BririRo;
using System;

namespace WebBusiness.Objects
{
    public class RoomRateReservationSupplement : BaseObject
    {
        public Guid RoomTypeId { get; set; }
        public string ServiceSupplementCode { get; set; }
    }
}
