/*
 * Runs the CHN_RateGainExportPMSData export unchanged apart from two hooks, which both call the
 * base class's cloud variants: one to find the PMS data to export and one to get the guest count.
 */
using System;
using ExternalChannelsCommon;
using ExternalChannel.Data;



namespace ExternalChannel.Business
{
    public class CHN_RateGainExportPMSDataCloud : CHN_RateGainExportPMSData
    {
        public CHN_RateGainExportPMSDataCloud(HotelChannel hotel, ChannelConfigurationDefault defaultConfigurations, DateTime dateTimeNow, ExportRequestInProcess exportRequest, string lblVersion, string version)
            : base(hotel, defaultConfigurations, dateTimeNow, exportRequest, lblVersion, version)
        {
        }


        protected override void FindPMSDataToExport()
        {
            FindCloudDataToExport();
        }

        /// <summary>
        /// The guest count comes from the cloud price-persons requirements of the given PMSData.
        /// </summary>
        protected override object ParticularGetGuestCount(PMSData pmsData)
        {
            return ParticularGetGuestCountCloudByPricePersonsRequirements(pmsData);
        }
    }
}
