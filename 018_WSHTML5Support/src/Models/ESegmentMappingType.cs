/*
 * Segment mapping kinds numbered 0 to 3, with None as 0.
 */
namespace WSHTML5Support.Models
{
    public enum ESegmentMappingType { None, ChannelSegment, ChannelOrigin, ChannelRoomType }
}
