/*
 * Adapts the SiteMinder PMS export to the HTML5 back end. It builds guest counts with the HTML5
 * model types and routes the search for data to export to the base class's HTML5 lookup.
 */
using System;
using ExternalChannel.Data;
using System.Data.SqlTypes;
using WSHTML5Support.Models;

namespace ExternalChannel.Business
{
    public class CHN_SiteMinderExportPMSDataHTML5: CHN_SiteMinderExportPMSData2
    {
        public CHN_SiteMinderExportPMSDataHTML5(HotelChannel hotel, ChannelConfigurationDefault defaultConfigurations, DateTime dateTimeNow, ExportRequestInProcess exportRequest, string lblVersion, string version) :base(hotel, defaultConfigurations, dateTimeNow, exportRequest, lblVersion, version)
        { }

        protected override object ParticularGetGuestCount(PMSData pmsData)
        {
            GuestCountType gcTE = new GuestCountType();
            // Per-guest pricing sends a single adult with Count 1 and IsPerRoomSpecified false.
            // Every other price type sends IsPerRoom true and no GuestCount array.
            if (_hotel.ExportPriceType == ExternalChannelsCommon.EExpediaExportPriceType.PerGuest)
            {
                gcTE.IsPerRoomSpecified = false;
                gcTE.GuestCount = new GuestCountTypeGuestCount[] { new GuestCountTypeGuestCount() { AgeQualifyingCode = ADULTCODE, Count = 1 } };
            }
            else
            {
                gcTE.IsPerRoomSpecified = true;
                gcTE.IsPerRoom = true;
            }
            return gcTE;
        }

        protected override void FindPMSDataToExport()
        {
            // Export data is read through the HTML5 query instead of the base search.
            FindHTML5DataToExport();
        }
    }
}
