/*
 * Session-bound collection of RoomRateReservationSupplement. LoadFromRoomRate takes a room type id
 * and loads by the RoomTypeId property through the inherited LoadByProperty.
 */
using BririRo;
using System;

namespace WebBusiness.Objects
{
    public class RoomRateReservationSupplementCollection: BaseCollection<RoomRateReservationSupplement>
    {
        public RoomRateReservationSupplementCollection (Session session) :
            base(session)
        {
        }
        public void LoadFromRoomRate(Guid roomTypeId)
        {
            LoadByProperty("RoomTypeId",
                           roomTypeId);
        }
    }
}
