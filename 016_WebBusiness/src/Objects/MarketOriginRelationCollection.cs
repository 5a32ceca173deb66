/*
 * Defines the mapping between PMS market origins and channel origins for a hotel channel, plus the
 * collections that load channel origins and sub-origins. Market-origin relations and channel
 * origins load by a single property value. Sub-origins are read with a join filtered on the
 * channel type, and each then gets its parent ChannelOrigin fetched by Guid.
 * HotelChannelCollection uses all three collections as child collections that it creates on first
 * use.
 */
using System;
using System.Collections.Generic;
using BririRo;
using System.Linq;

namespace WebBusiness.Objects
{
    public class MarketOriginRelation : BaseObject
    {
        public System.Guid HotelChannelId { get; set; }
        public string PMSMarketOriginCode { get; set; }
        public string PMSMarketOriginName { get; set; }
        public string ChannelOriginCode { get; set; }
        public string ChannelOriginName { get; set; }

        public System.Collections.IEnumerable PMSMarketOriginsList { get; set; }
        public System.Collections.IEnumerable ChannelOriginList { get; set; }
    }

    public class MarketOriginRelationCollection : BaseCollection<MarketOriginRelation>
    {
        public MarketOriginRelationCollection(Session session) : base(session) { }

        public void LoadFromHotelChannel(Guid hotelChannelId) {
            LoadByProperty("HotelChannelId", hotelChannelId);
        }
    }

    public class ChannelOriginRelationCollection : BaseCollection<ChannelOrigin>
    {
        public ChannelOriginRelationCollection(Session session) : base(session) { }

        public void LoadFromChannelType(ExternalChannelsCommon.EChannelType channelType) {
            LoadByProperty("ChannelType", channelType);
        }
    }

    public class ChannelSubOriginCollection : BaseCollection<ChannelSubOrigin>
    {
        public ChannelSubOriginCollection(Session session) : base(session) { }

        public void LoadFromChannelType(ExternalChannelsCommon.EChannelType channelType)
        {
            // Cleared first, so repeated loads on the same instance replace the earlier rows
            // rather than adding to them.
            this.Clear();
            string strQuery = "select * from twnh_schn schn, twnh_cori cori\n" +
                              "where cori.cori_pk = schn.cori_pk\n" +
                              "and cori.echn_code = :echn_code";
            var parameters = ParameterCollection.Set("ECHN_CODE", (int)channelType);
            foreach (var sco in Session.Browse<ChannelSubOrigin>(strQuery, parameters))
            {
                // Each row with a non-empty parent Guid costs one extra Session.Get; rows with
                // Guid.Empty are still added, with ChannelOrigin left null.
                if (sco.ChannelOriginId != Guid.Empty)
                {
                    sco.ChannelOrigin = Session.Get<ChannelOrigin>(sco.ChannelOriginId);
                }
                this.Add(sco);
            }
        }
    }
}
