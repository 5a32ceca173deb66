/*
 * Three Session-bound collections of ReservationSpecificFixedTax that differ only in the property
 * they load by: SubChannelId, HotelChannelId or RoomTypeId. Each passes that property name and the
 * given id to the inherited LoadByProperty, matching the three nullable owner ids on
 * ReservationSpecificFixedTax.
 */
using BririRo;
using System;

namespace WebBusiness.Objects
{
    public class SubChannelReservationSpecificFixedTaxCollection : BaseCollection<ReservationSpecificFixedTax>
    {
        public SubChannelReservationSpecificFixedTaxCollection(Session session) :
            base(session)
        {
        }
        public void LoadFromSubChannel(Guid subchannelId)
        {
            LoadByProperty("SubChannelId",
                           subchannelId);
        }
    }

    public class ChannelReservationSpecificFixedTaxCollection : BaseCollection<ReservationSpecificFixedTax>
    {
        public ChannelReservationSpecificFixedTaxCollection(Session session) :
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

    public class RoomTypeReservationSpecificFixedTaxCollection : BaseCollection<ReservationSpecificFixedTax>
    {
        public RoomTypeReservationSpecificFixedTaxCollection(Session session) :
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
