namespace ExternalChannel.Business
{
    using System;

    using ExternalChannel.Data;

    using ExternalChannelsCommon;
    
    /// <summary>
    /// The chn_ generic ota export pms data cloud 1.
    /// </summary>
    public class CHN_GenericOTAExportPMSDataCloud1 : CHN_GenericOTAExportPMSData1
    {
        /// <summary>
        /// Cloud edition of the generic OTA export; it only changes where PMS data is read from and
        /// how guest counts are built, everything else comes from the base export.
        /// </summary>
        public CHN_GenericOTAExportPMSDataCloud1(ExternalChannel.Data.HotelChannel hotel, ExternalChannel.Data.ChannelConfigurationDefault defaultConfigurations, DateTime dateTimeNow, ExternalChannel.Data.ExportRequestInProcess exportRequest, string lblVersion, string version)
            : base(hotel, defaultConfigurations, dateTimeNow, exportRequest, lblVersion, version)
        {
        }
        
        protected override void FindPMSDataToExport()
        {
            // Reads the data to export from the cloud edition instead of the base class source.
            this.FindCloudDataToExport();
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
            // Guest counts come from the cloud price's person requirements.
            return this.ParticularGetGuestCountCloudByPricePersonsRequirements(pmsData);
        }
    }
}
