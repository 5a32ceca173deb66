/*
 * Adapts the shared export logic in CHN_IdisoExportPMSData to the cloud setup: the constructor
 * passes every argument unchanged to the base, and both overrides hand their step to an inherited
 * cloud-specific helper.
 */
using System;
using ExternalChannel.Data;
using WSCloudSupport;

namespace ExternalChannel.Business
{
    public class CHN_IdisoExportPMSDataCloud : CHN_IdisoExportPMSData
    {
        #region constructors
        public CHN_IdisoExportPMSDataCloud(HotelChannel hotel, ChannelConfigurationDefault defaultConfigurations, DateTime dateTimeNow, ExportRequestInProcess exportRequest, string lblVersion, string version) : base( hotel, defaultConfigurations, dateTimeNow, exportRequest, lblVersion, version)
        {}
        #endregion
        #region methods
        /// <summary>
        /// Adds no logic of its own; the lookup step is handed entirely to the inherited cloud
        /// routine.
        /// </summary>
        protected override void FindPMSDataToExport()
        {
            FindCloudDataToExport();
        }
        #endregion
        #region Particular
        /// <summary>
        /// The same record goes to the cloud helper, and its object result is returned unchanged.
        /// </summary>
        protected override object ParticularGetGuestCount(PMSData pmsData)
        {
            return ParticularGetGuestCountCloudByPricePersonsRequirements( pmsData);
        }
        #endregion
    }
}
