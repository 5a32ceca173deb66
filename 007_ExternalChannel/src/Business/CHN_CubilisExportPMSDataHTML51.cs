/*
 * Same pattern as the cloud exporter, but routed to the HTML5 PMS. It extends
 * CHN_CubilisExportPMSData1 and overrides two base hooks. Data gathering goes through
 * FindHTML5DataToExport, and guest counting goes through the HTML5 price-persons helper.
 */
using System;
using ExternalChannel.Business;
using ExternalChannel.Data;
using ExternalChannel.DralaTec;
using ExternalChannelsCommon;
using WSCloudSupport;
using WSHTML5Support;

namespace ExternalChannel.Business
{
    public class CHN_CubilisExportPMSDataHTML51 : CHN_CubilisExportPMSData1
    {
        public CHN_CubilisExportPMSDataHTML51(ExternalChannel.Data.HotelChannel hotel,
            ExternalChannel.Data.ChannelConfigurationDefault defaultConfigurations,
            DateTime dateTimeNow, ExportRequestInProcess exportRequest, string lblVersion, string version)
            : base(hotel, defaultConfigurations, dateTimeNow, exportRequest, lblVersion, version)
        {
        }

        /// <summary>
        /// Everything after this hook in the inherited export flow runs on the HTML5-sourced data.
        /// </summary>
        protected override void FindPMSDataToExport()
        {
            FindHTML5DataToExport();
        }

        /// <summary>
        /// Delegates per-record guest counting to the HTML5 helper; the base class consumes the
        /// returned object.
        /// </summary>
        protected override object ParticularGetGuestCount(PMSData pmsData)
        {
            return ParticularGetGuestHTML5ByPricePersonsRequirements(pmsData);
        }
    }
}
