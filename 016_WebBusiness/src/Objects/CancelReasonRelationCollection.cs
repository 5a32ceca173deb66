using System;
using System.Collections;
using System.Collections.Generic;
using BririRo;
using ExternalChannelsCommon;
using WebBusiness.Bussines;

namespace WebBusiness.Objects
{
    /// <summary>
    /// This is a generic class. 
    /// The original intention is for a clasiffiers page where you have to 
    /// relate some things that you can do for classifier like specials, maritial status, race, etc
    /// </summary>
    public class CancelReasonRelation : BaseObject
    {
        public Guid HotelChannelId { get; set; }
        public string PMSCancelReasonCode { get; set; }
        public string PMSCancelReasonName { get; set; }
        public string ChannelCancelReasonCode { get; set; }
        public string ChannelCancelReasonName { get; set; }

        public IEnumerable PMSCancelReasonsList { get; set; }
        public IEnumerable ChannelCancelReasonsList { get; set; }
    }

    public class CancelReasonRelationCollection : BaseCollection<CancelReasonRelation>
    {
        public CancelReasonRelationCollection(Session session) : base(session) { }

        /// <summary>
        /// Replaces the collection's contents with the relations of that hotel channel.
        /// </summary>
        public void LoadFromHotelChannel(Guid hotelChannelId) { LoadByProperty("HotelChannelId", hotelChannelId); }
    }
}
