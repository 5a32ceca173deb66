/*
 * Plugs cloud-backed PMS data into the Cubilis export pipeline inherited from
 * CHN_CubilisExportPMSData1. The class overrides two base hooks: it gathers export data through
 * FindCloudDataToExport and computes guest counts through the cloud variant of the price-persons
 * rule.
 */
using System;
using ExternalChannel.Data;
using ExternalChannel.DralaTec;
using ExternalChannelsCommon;
using WSCloudSupport;

namespace ExternalChannel.Business
{
    public class CHN_CubilisExportPMSDataCloud1 : CHN_CubilisExportPMSData1
    {
        public CHN_CubilisExportPMSDataCloud1(ExternalChannel.Data.HotelChannel hotel,
            ExternalChannel.Data.ChannelConfigurationDefault defaultConfigurations,
            DateTime dateTimeNow, ExportRequestInProcess exportRequest, string lblVersion, string version)
            : base(hotel, defaultConfigurations, dateTimeNow, exportRequest, lblVersion, version)
        {
        }

        /// <summary>
        /// Replaces the base lookup, so the rest of the inherited export steps work on whatever
        /// FindCloudDataToExport gathers.
        /// </summary>
        protected override void FindPMSDataToExport()
        {
            FindCloudDataToExport();
        }

        /// <summary>
        /// The object returned here is whatever the cloud price-persons helper yields for this PMS
        /// record.
        /// </summary>
        protected override object ParticularGetGuestCount(PMSData pmsData)
        {
            return ParticularGetGuestCountCloudByPricePersonsRequirements(pmsData);
        }

    }
}
