/*
 * Links a subchannel to a service supplement code. The collection loads all links for one
 * subchannel by matching SubChannelId, and SubchannelCollection uses it for
 * GetSubChannelReservationSupplements.
 */
using System;
using BririRo;

namespace WebBusiness.Objects
{
    public class SubChannelReservationSupplement : BaseObject
    {
        public Guid SubChannelId { get; set; }
        public string ServiceSupplementCode { get; set; }
    }

    public class SubChannelReservationSupplementCollection : BaseCollection<SubChannelReservationSupplement>
    {
        public SubChannelReservationSupplementCollection(Session session) : base(session) { }

        public void LoadFromSubChannel(Guid subchannelId)
        {
            LoadByProperty("SubChannelId", subchannelId);
        }
    }
}
