/*
 * Groups availability status messages under one hotel code string.
 */
namespace WSHTML5Support.Models
{
    public partial class OTA_HotelAvailGetRSAvailStatusMessages
    {
        public AvailStatusMessageType[] AvailStatusMessage { get; set; }

        public string HotelCode { get; set; }
    }
}
