/*
 * One length-of-stay entry: a min-or-max kind, its set flag, and Time kept as an unparsed string.
 */
namespace WSHTML5Support.Models
{
    public partial class LengthsOfStayTypeLengthOfStay
    {
        public LengthsOfStayTypeLengthOfStayMinMaxMessageType MinMaxMessageType { get; set; }

        public bool MinMaxMessageTypeSpecified { get; set; }

        public string Time { get; set; }
    }
}
