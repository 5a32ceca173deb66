/*
 * Carries one outbound message with its position label, post type, identifier and an optional
 * result error code.
 */
using ExternalChannelsCommon;

namespace ExternalChannel.Business
{
    public class ExternalRequest
    {
        public string MessagePossition { get; set; }
        public ChannelComunicationBase.EPostType PostType { get; set; }
        public string Identifier { get; set; }
        public object RequestMessage { get; set; }
        public ECode? ErrorCode { get; set; }
    }
}
