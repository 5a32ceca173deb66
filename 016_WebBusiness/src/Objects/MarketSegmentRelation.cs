/*
 * Maps a PMS market segment to a channel segment for one hotel channel, with two untyped lists
 * stored alongside the codes and names; the collection loads every relation whose HotelChannelId
 * equals the given id.
 */
using System;
using System.Collections.Generic;
using BririRo;

namespace WebBusiness.Objects
{
    public class MarketSegmentRelation : BaseObject
    {
        public System.Guid HotelChannelId { get; set; }
        public string PMSMarketSegmentCode { get; set; }
        public string PMSMarketSegmentName { get; set; }
        public string ChannelSegmentCode { get; set; }
        public string ChannelSegmentName { get; set; }

        public System.Collections.IEnumerable PMSMarketSegmentsList { get; set; }
        public System.Collections.IEnumerable ChannelSegmentList { get; set; }
    }

    public class MarketSegmentRelationCollection : BaseCollection<MarketSegmentRelation>
    {
        public MarketSegmentRelationCollection(Session session) : base(session) { }

        /// <summary>
        /// The filter names the property by string, so renaming HotelChannelId also requires
        /// changing this literal.
        /// </summary>
        public void LoadFromHotelChannel(Guid hotelChannelId) {
            LoadByProperty("HotelChannelId", hotelChannelId);
        }
    }

}
