/*
 * Adapts the CHN_IdisoExportPMSData1 export to two data sources by overriding two steps: which
 * inherited routine gathers PMS data to export, and which computes a record's guest count.
 * Constructors only forward their arguments to the base, so both variants share its state and
 * workflow.
 */
using ExternalChannel.Data;
using System;

namespace ExternalChannel.Business
{
    public class CHN_IdisoExportPMSDataCloud1 : CHN_IdisoExportPMSData1
    {
        public CHN_IdisoExportPMSDataCloud1(HotelChannel hotel, ChannelConfigurationDefault defaultConfigurations, DateTime dateTimeNow,  
                                                        ExportRequestInProcess exportRequest, string lblVersion, string version)
            : base(hotel, defaultConfigurations, dateTimeNow, exportRequest, lblVersion, version)
        { }

        #region FindPMSDataToExport
        /// <summary>
        /// Selects the Cloud data-gathering routine, where the sibling class below selects the
        /// HTML5 one.
        /// </summary>
        protected override void FindPMSDataToExport()
        {
            FindCloudDataToExport();
        }
        #endregion

        #region ParticularGetGuestCount
        /// <summary>
        /// Guest count comes from the Cloud variant of the price-persons-requirements calculation,
        /// returned untyped as Object.
        /// </summary>
        protected override Object ParticularGetGuestCount(PMSData pmsData)
        {
            return ParticularGetGuestCountCloudByPricePersonsRequirements(pmsData);
        }
        #endregion

    }

    public class CHN_IdisoExportPMSDataHTML51 : CHN_IdisoExportPMSData1
    {
        public CHN_IdisoExportPMSDataHTML51(HotelChannel hotel, ChannelConfigurationDefault defaultConfigurations, DateTime dateTimeNow,
                                                        ExportRequestInProcess exportRequest, string lblVersion, string version)
            : base(hotel, defaultConfigurations, dateTimeNow, exportRequest, lblVersion, version)
        { }

        #region FindPMSDataToExport
        /// <summary>
        /// Same step as the Cloud class, but gathering HTML5 data.
        /// </summary>
        protected override void FindPMSDataToExport()
        {
            FindHTML5DataToExport();
        }
        #endregion

        #region ParticularGetGuestCount
        /// <summary>
        /// Uses the HTML5 variant of the price-persons-requirements guest count.
        /// </summary>
        protected override Object ParticularGetGuestCount(PMSData pmsData)
        {
            return ParticularGetGuestHTML5ByPricePersonsRequirements(pmsData);
        }
        #endregion

    }
}
