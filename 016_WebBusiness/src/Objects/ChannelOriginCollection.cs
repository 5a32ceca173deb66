/*
 * Data carriers for external-channel origins: a ChannelOrigin belongs to one channel type, and a
 * ChannelSubOrigin points to its parent by Guid, which ChannelSubOriginCollection uses to fill the
 * ChannelOrigin reference after loading.
 */
using System;
using BririRo;

namespace WebBusiness.Objects
{
    public class ChannelOrigin : BaseObject
    {
        public string ChannelOriginCode { get; set; }
        public string ChannelOriginName { get; set; }
        public System.Int64 ChannelOriginId { get; set; }
        public ExternalChannelsCommon.EChannelType ChannelType { get; set; }
    }

    public class ChannelSubOrigin : BaseObject
    {
        public string ChannelSubOriginCode { get; set; }
        public string ChanenlSubOriginName { get; set; }
        public Guid ChannelOriginId { get; set; }
        public ChannelOrigin ChannelOrigin { get; set; }
        public System.Int64 ChannelSubOriginId { get; set; }
    }

}
