/*
 * Links a PMS price pax type of one hotel channel to a channel element code. It keeps the
 * channel's initial and end ages as strings, an optional PMS pax type, and the two lists that feed
 * each side's picker.
 */
using ExternalChannelsCommon;
using BririRo;
using System;
using System.Collections;

namespace WebBusiness.Objects
{
    public class PricePaxTypeRelation : BaseObject
    {
        public Guid HotelChannelId { get; set; }
        public string PMSPricePaxTypeCode { get; set; }
        public string PMSPricePaxTypeName { get; set; }
        public string ChannelElementCode { get; set; }
        public string ChannelElementName { get; set; }
        public string ChannelInitialAge { get; set; }
        public string ChannelEndAge { get; set; }
        public EPMSPaxType? PMSPaxType { get; set; }

        public IEnumerable PMSPricesPaxTypesList { get; set; }
        public IEnumerable ChannelElementList { get; set; }
    }
}
