/*
 * Plugs the Cloud variant into the shared export base. The constructor passes every argument
 * unchanged to the base, and the two overrides only route the base's data lookup and guest count
 * to helpers chosen for this variant.
 */
using ExternalChannel.Data;
using System;

namespace ExternalChannel.Business
{
    public class CHN_EGDSExportPMSDataCloud : CHN_EGDSExportPMSData
    {
        public CHN_EGDSExportPMSDataCloud(Data.HotelChannel hotel, Data.ChannelConfigurationDefault defaultConfigurations, DateTime dateTimeNow, Data.ExportRequestInProcess exportRequest, string lblVersion, string version)
            : base(hotel, defaultConfigurations, dateTimeNow, exportRequest, lblVersion, version)
        { }

        protected override void FindPMSDataToExport()
        {
            // we look for a data cloud with SURL and Key filled.
            FindCloudDataToExport();
        }

        // particular for price initially.. 
        protected override object ParticularGetGuestCount(PMSData pmsData)
        {
            // The helper's result is returned untouched, typed as object, so the base gets exactly
            // what the helper produced.
            return this.ParticularGetGuestCountCloudByPricePersonsRequirements(pmsData);
        }
    }
}
