/*
 * Stores per-hotel-channel URLs, each tagged with an EUrlType, so one channel can hold several
 * addresses of different kinds. ChannelSpecificUrlCollection loads all URLs for a HotelChannelId
 * through LoadByProperty.
 */
using System;
using BririRo;
using BririRo.IO;
using BririRo.Mapping;
using ExternalChannelsCommon;

namespace WebBusiness.Objects
{
    public class ChannelSpecificUrl : BaseObject
    {
        public System.Guid HotelChannelId
        {
            get;
            set;
        }
        public string Url
        {
            get;
            set;
        }
        public EUrlType UrlType
        {
            get;
            set;
        }
    }

    public class ChannelSpecificUrlCollection : BaseCollection<ChannelSpecificUrl>
    {
        public ChannelSpecificUrlCollection(Session session)
            : base(session)
        {
        }

        public void LoadFromHotelChannel(Guid hotelChannelId)
        {
            LoadByProperty("HotelChannelId", hotelChannelId);
        }
    }
}
