namespace ExternalChannel.Business
{
    using System;

    using ExternalChannel.Data;

    using ExternalChannelsCommon;
    
    /// <summary>
    /// The chn_ generic ota export pms data html5.
    /// </summary>
    public class CHN_GenericOTAExportPMSDataHTML5 : CHN_GenericOTAExportPMSData1
    {
        /// <summary>
        /// Web edition of the generic OTA export; only the PMS data source and the guest count rule
        /// differ from the base export.
        /// </summary>
        public CHN_GenericOTAExportPMSDataHTML5(ExternalChannel.Data.HotelChannel hotel, ExternalChannel.Data.ChannelConfigurationDefault defaultConfigurations, DateTime dateTimeNow, ExternalChannel.Data.ExportRequestInProcess exportRequest, string lblVersion, string version)
            : base(hotel, defaultConfigurations, dateTimeNow, exportRequest, lblVersion, version)
        {
        }
        
        protected override void FindPMSDataToExport()
        {
            // Reads the data to export from the web edition instead of the base class source.
            this.FindHTML5DataToExport();
        }
        
        /// <summary>
        /// The particular_ get guest count.
        /// </summary>
        /// <param name="pmsData">
        /// The pms data.
        /// </param>
        /// <returns>
        /// The System.Object.
        /// </returns>
        protected override object ParticularGetGuestCount(PMSData pmsData)
        {
            // Guest counts come from the web edition price's person requirements.
            return ParticularGetGuestHTML5ByPricePersonsRequirements(pmsData);
        }
    }
}
