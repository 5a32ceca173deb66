using System;
using System.Linq;
using ExternalChannel.Data;
using ExternalChannelsCommon;

namespace ExternalChannel.Business
{
    /// <summary>
    /// Availability and prices export to ParityRate. The messages and their sending are those of
    /// the RateGain export, which the ParityRate channel follows; what differs is the
    /// configuration: like the ParityRate reservations, the hotel's provider (2WD or RoomCloud)
    /// picks the default URL and credentials, and the ParityRate settings give the timeouts and
    /// message sizes a hotel does not set.
    /// </summary>
    public class CHN_ParityRateExportPMSData : CHN_RateGainExportPMSData
    {
        #region Configuration

        public static string FixUserComunication2WD { get; set; }
        public static string FixUserComunicationRoomCloud { get; set; }
        public static string FixPasswordComunication2WD { get; set; }
        public static string FixPasswordComunicationRoomCloud { get; set; }
        /// <summary>
        /// One URL takes both availability and prices.
        /// </summary>
        public static string UrlParityRateExportDataDefault2WD { get; set; }
        public static string UrlParityRateExportDataDefaultRoomCloud { get; set; }
        public static int ExternalAvailabilityTimeOutDefault { get; set; }
        public static int MaxParityRateMessageAvailabilityElementCount { get; set; }
        public static int ExternalPricesTimeOutDefault { get; set; }
        public static int MaxParityRateMessagePriceElementCount { get; set; }

        #endregion

        /// <summary>
        /// The hotel's specific URLs, timeouts and message sizes win over the ParityRate defaults.
        /// </summary>
        public CHN_ParityRateExportPMSData(HotelChannel hotel, DateTime dateTimeNow, ExportRequestInProcess exportRequest, string lblVersion, string version)
            : base(hotel, ChannelConfigurationDefault.GetConfigurationByChannelType(hotel.ChannelType), dateTimeNow, exportRequest, lblVersion, version)
        {
            bool provider2WD = hotel.ParityRateChannelType == EParityRateChannelType.TwoWayDistribution;

            string urlAvailability = string.Empty;
            string urlPrices = string.Empty;
            if (hotel.SpecificUrls != null && hotel.SpecificUrls.Any())
            {
                hotel.SpecificUrls.TryGetValue(EUrlType.SendAvailability, out urlAvailability);
                hotel.SpecificUrls.TryGetValue(EUrlType.SendPrices, out urlPrices);
            }
            string urlDefault = provider2WD ? UrlParityRateExportDataDefault2WD : UrlParityRateExportDataDefaultRoomCloud;
            UrlExportHotelAvailability = !string.IsNullOrEmpty(urlAvailability) ? urlAvailability : urlDefault;
            UrlExportHotelPrices = !string.IsNullOrEmpty(urlPrices) ? urlPrices : urlDefault;

            FixUserComunication = provider2WD ? FixUserComunication2WD : FixUserComunicationRoomCloud;
            FixPasswordComunication = provider2WD ? FixPasswordComunication2WD : FixPasswordComunicationRoomCloud;

            AvailabilityTimeOut = hotel.AvailabilityTimeOut ?? ExternalAvailabilityTimeOutDefault;
            PricesTimeOut = hotel.PriceTimeOut ?? ExternalPricesTimeOutDefault;
            MaxMessageAvailabilityElementCount = hotel.MaxAvailElementCount ?? MaxParityRateMessageAvailabilityElementCount;
            MaxMessagePriceElementCount = hotel.MaxPriceElementCount ?? MaxParityRateMessagePriceElementCount;
        }
    }
}
