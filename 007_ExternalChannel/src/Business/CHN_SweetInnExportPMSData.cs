using System;
using ExternalChannel.Data;

namespace ExternalChannel.Business
{
    /// <summary>
    /// Availability, restrictions and prices export to SweetInn, which takes the SynXis HTNG
    /// messages: the HTNG export with the URLs, actions and limits of the SweetInn channel
    /// configuration (the hotel's own values win, as in the HTNG export).
    /// </summary>
    public class CHN_SweetInnExportPMSData : SynxisHTNG.CHN_SynxisHTNGExportData
    {
        public CHN_SweetInnExportPMSData(HotelChannel hotel, DateTime dateTimeNow, ExportRequestInProcess exportRequest, string lblVersion, string version)
            : base(hotel, ChannelConfigurationDefault.GetConfigurationByChannelType(hotel.ChannelType), dateTimeNow, exportRequest, lblVersion, version)
        {
        }
    }
}
