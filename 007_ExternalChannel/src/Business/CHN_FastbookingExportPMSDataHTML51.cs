/*
 * Adapts the Fastbooking PMS export to the HTML5 hotel-admin request models. The data lookup step
 * is routed to the base class's HTML5 query. Guest counts are returned as untyped HTML5
 * GuestCountType objects for the base class to place in the request. The guest-count rules match
 * the cloud variant: a per-room marker for per-room pricing, and otherwise one entry for each
 * adult count and each child count in the configured ranges.
 */
using ExternalChannel.CHNExceptions;
using ExternalChannel.Data;
using ExternalChannelsCommon;
using GalreNex;
using System;
using System.Collections.Generic;
using System.Linq;
using WSHTML5HotelAdminRQModels = WSHTML5Support.Models;

namespace ExternalChannel.Business
{
    public class CHN_FastbookingExportPMSDataHTML51 : CHN_FastbookingExportPMSData1
    {
        #region Business Methods  
        public CHN_FastbookingExportPMSDataHTML51(HotelChannel hotel, ChannelConfigurationDefault defaultConfigurations, DateTime dateTimeNow, ExportRequestInProcess exportRequest, string lblVersion, string version)
            : base(hotel, defaultConfigurations, dateTimeNow, exportRequest, lblVersion, version)
        {
        }

        protected override void FindPMSDataToExport()
        {
            // Overriding this step makes the export read its rows from the base class's HTML5
            // query instead of the default lookup.
            base.FindHTML5DataToExport();
        }

        protected override object ParticularGetGuestCount(PMSData pmsData)
        {
            WSHTML5HotelAdminRQModels.GuestCountType guestCountTypeLocal = null;

            // GetValueOrDefault turns a null price type into the enum's zero value before the
            // comparison. A missing value therefore takes this branch only when that zero value is
            // PricePerRoom.
            if (pmsData.ChannelRatePriceType.GetValueOrDefault() == ERatePriceType.PricePerRoom)
            {
                guestCountTypeLocal = new WSHTML5HotelAdminRQModels.GuestCountType();
                guestCountTypeLocal.IsPerRoomSpecified = true;
                guestCountTypeLocal.IsPerRoom = true;
            }
            else
            {
                if (pmsData.HasExportPriceRequirements)
                {
                    List<WSHTML5HotelAdminRQModels.GuestCountTypeGuestCount> guestCounts = new List<WSHTML5HotelAdminRQModels.GuestCountTypeGuestCount>();

                    // MaxAdults gates both loops, so child limits alone produce nothing and null
                    // is returned. Example: MinAdults 2 and MaxAdults 2 give one adult entry with
                    // Count 2. MinChilds null and MaxChilds 2 give child entries with counts 1 and
                    // 2.
                    if (pmsData.MaxAdults != null)
                    {
                        //Generate adults
                        for (int i = pmsData.MinAdults ?? 1; i <= pmsData.MaxAdults; i++)
                        {
                            guestCounts.Add(new WSHTML5HotelAdminRQModels.GuestCountTypeGuestCount { AgeQualifyingCode = "10", Count = i });
                        }

                        //Generate childs
                        for (int i = pmsData.MinChilds ?? 1; i <= pmsData.MaxChilds; i++)
                        {
                            guestCounts.Add(new WSHTML5HotelAdminRQModels.GuestCountTypeGuestCount { AgeQualifyingCode = "8", Count = i });
                        }

                        // An empty range, such as MinAdults 4 with MaxAdults 2 and no children,
                        // leaves the list empty. The result is then null, not a GuestCountType
                        // with an empty array.
                        if (guestCounts.Any())
                        {
                            guestCountTypeLocal = new WSHTML5HotelAdminRQModels.GuestCountType();
                            guestCountTypeLocal.GuestCount = guestCounts.ToArray();
                        }
                    }
                }
            }

            return guestCountTypeLocal;
        }
        #endregion
    }
}
