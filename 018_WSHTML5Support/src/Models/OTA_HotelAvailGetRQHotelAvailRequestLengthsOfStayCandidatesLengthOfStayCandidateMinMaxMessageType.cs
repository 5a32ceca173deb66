/*
 * Holds only 0 and 1; the six later names alias them, so ToString may print any name sharing a
 * value.
 */
namespace WSHTML5Support.Models
{
    public enum OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType
    {
        MinLOS,
        MaxLOS,
        MINLOS = MinLOS,
        MAXLOS = MaxLOS,
        Item10 = MinLOS,
        Item11 = MaxLOS,
        Items10_2010 = MinLOS,
        Items11_2010 = MaxLOS
    }
}
