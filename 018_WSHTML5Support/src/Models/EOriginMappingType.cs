/*
 * Origin mapping kinds: None 0, ChannelOrigin 1, ChannelMarketOrigin 2.
 */
namespace WSHTML5Support.Models
{
    public enum EOriginMappingType { None, ChannelOrigin, ChannelMarketOrigin }
}
