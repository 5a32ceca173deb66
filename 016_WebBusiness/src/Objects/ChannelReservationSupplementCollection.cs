/*
 * Session-bound collection of ChannelReservationSupplement objects. LoadFromHotelChannel fills it,
 * through the base LoadByProperty, with every supplement whose HotelChannelId equals the given
 * identifier.
 */
using System;
using BririRo;
using BririRo.IO;
using BririRo.Mapping;
using ExternalChannelsCommon;
namespace WebBusiness.Objects
{
    public class ChannelReservationSupplementCollection : BaseCollection<ChannelReservationSupplement>
    {
        public ChannelReservationSupplementCollection(Session session)
            : base(session)
        {
        }

        public void LoadFromHotelChannel(Guid hotelChannelId)
        {
            LoadByProperty("HotelChannelId", hotelChannelId);
        }

    }
}
