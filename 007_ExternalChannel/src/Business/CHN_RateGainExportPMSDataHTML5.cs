/*
 * Runs the CHN_RateGainExportPMSData export unchanged apart from two hooks, which both call the
 * base class's HTML5 variants: one to find the PMS data to export and one to get the guest count.
 */
using System;
using ExternalChannelsCommon;
using ExternalChannel.Data;
//HTML5



namespace ExternalChannel.Business
{
    public class CHN_RateGainExportPMSDataHTML5 : CHN_RateGainExportPMSData
    {
        public CHN_RateGainExportPMSDataHTML5(HotelChannel hotel, ChannelConfigurationDefault defaultConfigurations, DateTime dateTimeNow, ExportRequestInProcess exportRequest, string lblVersion, string version)
            : base(hotel, defaultConfigurations, dateTimeNow, exportRequest, lblVersion, version)
        {
        }


        protected override void FindPMSDataToExport()
        {
            FindHTML5DataToExport();
        }

        /// <summary>
        /// The guest count comes from the HTML5 price-persons requirements of the given PMSData.
        /// </summary>
        protected override object ParticularGetGuestCount(PMSData pmsData)
        {
            return ParticularGetGuestHTML5ByPricePersonsRequirements(pmsData);
        }
    }
}
