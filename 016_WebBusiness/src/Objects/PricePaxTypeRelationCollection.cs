/*
 * Session-bound collection of PricePaxTypeRelation. LoadFromHotelChannel passes the property name
 * HotelChannelId and the given id to the inherited LoadByProperty.
 */
using BririRo;
using System;

namespace WebBusiness.Objects
{
    public class PricePaxTypeRelationCollection : BaseCollection<PricePaxTypeRelation>
    {
        public PricePaxTypeRelationCollection(Session session) :
            base(session)
        {
        }
        public void LoadFromHotelChannel(Guid hotelChannelId)
        {
            LoadByProperty("HotelChannelId",
                           hotelChannelId);
        }
    }
}
