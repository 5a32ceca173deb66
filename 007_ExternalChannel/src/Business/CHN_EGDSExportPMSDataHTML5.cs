/*
 * Plugs the HTML5 variant into the same export base. Its constructor forwards all arguments, and
 * its two overrides send the data search and guest counting to base helpers meant for HTML5.
 */
using ExternalChannel.Data;
using System;

namespace ExternalChannel.Business
{
    public class CHN_EGDSExportPMSDataHTML5 : CHN_EGDSExportPMSData
    {
        public CHN_EGDSExportPMSDataHTML5(Data.HotelChannel hotel, Data.ChannelConfigurationDefault defaultConfigurations, DateTime dateTimeNow, Data.ExportRequestInProcess exportRequest, string lblVersion, string version)
            : base(hotel, defaultConfigurations, dateTimeNow, exportRequest, lblVersion, version)
        { }

        protected override void FindPMSDataToExport()
        {
            // we look for an html5 url  chain filled
            FindHTML5DataToExport();
        }

        // particular methods for price..
        protected override object ParticularGetGuestCount(PMSData pmsData)
        {
            // Nothing is added or converted here. Whatever the HTML5 helper returns, including
            // null, goes straight back to the base as object.
            return this.ParticularGetGuestHTML5ByPricePersonsRequirements(pmsData);
        }
    }
}
