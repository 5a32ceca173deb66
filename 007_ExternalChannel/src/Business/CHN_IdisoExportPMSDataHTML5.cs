/*
 * Adapts the shared export logic in CHN_IdisoExportPMSData to the HTML5 setup: the constructor
 * passes every argument unchanged to the base, and both overrides hand their step to an inherited
 * HTML5-specific helper.
 */
using System;
using ExternalChannel.Data;
using WSHTML5Support;

namespace ExternalChannel.Business
{
    public class CHN_IdisoExportPMSDataHTML5 : CHN_IdisoExportPMSData
    {
        #region constructors
        public CHN_IdisoExportPMSDataHTML5( HotelChannel hotel, ChannelConfigurationDefault defaultConfigurations, DateTime dateTimeNow, ExportRequestInProcess exportRequest, string lblVersion, string version) : base(hotel, defaultConfigurations, dateTimeNow, exportRequest, lblVersion, version)
        {}
        #endregion
        #region methods
        /// <summary>
        /// Adds no logic of its own; the lookup step is handed entirely to the inherited HTML5
        /// routine.
        /// </summary>
        protected override void FindPMSDataToExport()
        {
            FindHTML5DataToExport();
        }
        #endregion
        #region Particular
        /// <summary>
        /// The same record goes to the HTML5 helper, and its object result is returned unchanged.
        /// </summary>
        protected override object ParticularGetGuestCount(PMSData pmsData)
        {
            return ParticularGetGuestHTML5ByPricePersonsRequirements(pmsData);
        }
        #endregion
    }
}
