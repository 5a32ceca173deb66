/*
 * Pairs a PMS special request code and name with a channel's code and name for one hotel channel.
 * The collection loads every such pair for a given HotelChannelId through LoadByProperty. The two
 * IEnumerable properties sit beside the codes and are not filled by this collection.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using BririRo;

namespace WebBusiness.Objects
{
    public class SpecialRequestRelation : BaseObject
    {
        public Guid HotelChannelId { get; set; }
        public string PMSSpecialRequestCode { get; set; }
        public string PMSSpecialRequestName { get; set; }
        public string ChannelSpecialRequestCode { get; set; }
        public string ChannelSpecialRequestName { get; set; }
        public IEnumerable PMSSpecialRequestsList { get; set; }
        public IEnumerable ChannelSpecialRequestsList { get; set; }
    }

    public class SpecialRequestRelationCollection : BaseCollection<SpecialRequestRelation>
    {
        public SpecialRequestRelationCollection(Session session) : base(session) { }

        public void LoadFromHotelChannel(Guid hotelChannelId)
        {
            LoadByProperty("HotelChannelId", hotelChannelId);
        }
    }
}
