/*
 * Holds one channel identifier string, unchecked.
 */
namespace WSHTML5Support.Models
{
    public partial class TPAChannelType
    {
        public string ChannelIdentifier { get; set; }
    }
}
