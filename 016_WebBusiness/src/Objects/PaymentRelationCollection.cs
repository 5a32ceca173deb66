/*
 * Session-bound collection of PaymentRelation. LoadFromHotelChannel loads the relations of one
 * hotel channel by passing the property name HotelChannelId and the id to the inherited
 * LoadByProperty.
 */
using BririRo;
using System;

namespace WebBusiness.Objects
{
    public class PaymentRelationCollection : BaseCollection<PaymentRelation>
    {
        public PaymentRelationCollection(Session session) :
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
