/*
 * Adapts the SiteMinder PMS export to the cloud back end. It builds guest counts with the cloud
 * service proxy types and routes the search for data to export to the base class's cloud lookup.
 */
using ExternalChannel.Data;
using WSCloudSupport.WSAlmeVoCloud;
using System;
using System.Data.SqlTypes;

namespace ExternalChannel.Business
{
    public class CHN_SiteMinderExportPMSDataCloud2: CHN_SiteMinderExportPMSData2
    {
        public CHN_SiteMinderExportPMSDataCloud2(HotelChannel hotel, ChannelConfigurationDefault defaultConfigurations, DateTime dateTimeNow, ExportRequestInProcess exportRequest, string lblVersion, string version) :base(hotel, defaultConfigurations, dateTimeNow, exportRequest, lblVersion, version)
        { }

        protected override object ParticularGetGuestCount(PMSData pmsData)
        {
            GuestCountType gcTE = new GuestCountType();
            // With per-guest pricing, one adult guest count is sent and the per-room flag is left
            // unspecified. Any other price type marks the price as per room and leaves GuestCount
            // unset.
            if (_hotel.ExportPriceType == ExternalChannelsCommon.EExpediaExportPriceType.PerGuest)
            {
                gcTE.IsPerRoomSpecified = false;
                gcTE.GuestCount =  new GuestCountTypeGuestCount[]{ new GuestCountTypeGuestCount(){ AgeQualifyingCode = ADULTCODE, Count = 1 } };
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
            // Replaces the base search with the cloud query, so export data comes from the cloud
            // PMS.
            FindCloudDataToExport();
        }
    }
}
