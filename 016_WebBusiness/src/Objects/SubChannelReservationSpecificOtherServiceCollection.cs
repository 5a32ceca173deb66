/*
 * Three Session-bound collections of ReservationSpecificOtherService that differ only in the
 * property they load by: SubChannelId, HotelChannelId or RoomTypeId. Each passes that property
 * name and the given id to the inherited LoadByProperty, matching the three nullable owner ids on
 * ReservationSpecificOtherService.
 */
using BririRo;
using System;

namespace WebBusiness.Objects
{
    public class SubChannelReservationSpecificOtherServiceCollection : BaseCollection<ReservationSpecificOtherService>
    {
        public SubChannelReservationSpecificOtherServiceCollection(Session session) :
            base(session)
        {
        }
        public void LoadFromSubChannel(Guid subchannelId)
        {
            LoadByProperty("SubChannelId",
                           subchannelId);
        }
    }

    public class ChannelReservationSpecificOtherServiceCollection : BaseCollection<ReservationSpecificOtherService>
    {
        public ChannelReservationSpecificOtherServiceCollection(Session session) :
            base(session)
        {
        }
        /// <summary>
        /// The parameter is named channelId but is matched against the HotelChannelId property.
        /// </summary>
        public void LoadFromChannel(Guid channelId)
        {
            LoadByProperty("HotelChannelId",
                           channelId);
        }
    }

    public class RoomTypeReservationSpecificOtherServiceCollection : BaseCollection<ReservationSpecificOtherService>
    {
        public RoomTypeReservationSpecificOtherServiceCollection(Session session) :
            base(session)
        {
        }
        public void LoadFromRoomType(Guid roomTypeId)
        {
            LoadByProperty("RoomTypeId",
                           roomTypeId);
        }
    }
}
