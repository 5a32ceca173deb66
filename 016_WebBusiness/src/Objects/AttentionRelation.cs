/*
 * Pairs a PMS attention code and name with a channel element code and name for one hotel channel,
 * together with the lists each side can be chosen from. The collection loads all relations of one
 * hotel channel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BririRo;
using ExternalChannelsCommon;
using WebBusiness.Bussines;

namespace WebBusiness.Objects
{
    public class AttentionRelation : BaseObject
    {
        public Guid HotelChannelId { get; set; }
        public string PMSAttentionCode { get; set; }
        public string PMSAttentionName { get; set; }
        public string ChannelElementCode { get; set; }
        public string ChannelElementName { get; set; }

        public IEnumerable PMSSpecialsList { get; set; }
        public IEnumerable ChannelElementList { get; set; }
    }

    public class AttentionRelationCollection : BaseCollection<AttentionRelation>
    {
        public AttentionRelationCollection(Session session) : base(session) { }

        /// <summary>
        /// Loading by HotelChannelId also records that filter, so a later SaveAll deletes this
        /// hotel channel's rows whose Id is no longer held.
        /// </summary>
        public void LoadFromHotelChannel(Guid hotelChannelId) { LoadByProperty("HotelChannelId", hotelChannelId); }
    }
}
