/*
 * One specific service code tied by nullable ids to a hotel channel, a subchannel or a room type,
 * any of which may be empty.
 */
using BririRo;
using System;

namespace WebBusiness.Objects
{
    public class ReservationSpecificOtherService : BaseObject
    {
        public Guid? HotelChannelId { get; set; }
        public Guid? SubChannelId { get; set; }
        public Guid? RoomTypeId { get; set; }
        public string SpecificService { get; set; }
    }
}
