/*
 * Adapts the Fastbooking PMS export to the cloud web-service model. It sends data selection to the
 * base class's cloud lookup and builds guest counts as cloud GuestCountType objects. The base
 * class receives these as plain objects. Per-room pricing yields only a per-room marker. Other
 * pricing yields one entry per adult count and one per child count across the configured occupancy
 * ranges.
 */
using ExternalChannel.CHNExceptions;
using ExternalChannel.Data;
using ExternalChannelsCommon;
using GalreNex;
using System;
using System.Collections.Generic;
using System.Linq;
using WSCloud = WSCloudSupport.WSAlmeVoCloud;

namespace ExternalChannel.Business
{
    public class CHN_FastbookingExportPMSDataCloud1 : CHN_FastbookingExportPMSData1
    {
        #region Business Methods      
        public CHN_FastbookingExportPMSDataCloud1(HotelChannel hotel, ChannelConfigurationDefault defaultConfigurations, DateTime dateTimeNow, ExportRequestInProcess exportRequest, string lblVersion, string version)
            : base(hotel, defaultConfigurations, dateTimeNow, exportRequest, lblVersion, version)
        {
        }

        protected override void FindPMSDataToExport()
        {
            // This step runs in place of the base lookup, so the rows to export come from the base
            // class's cloud query.
            base.FindCloudDataToExport();
        }

        protected override object ParticularGetGuestCount(PMSData pmsData)
        {
            WSCloud.GuestCountType guestCountTypeLocal = null;

            // A null price type is compared as the enum's zero value through GetValueOrDefault, so
            // it reaches this branch only if that value is PricePerRoom.
            if (pmsData.ChannelRatePriceType.GetValueOrDefault() == ERatePriceType.PricePerRoom)
            {
                guestCountTypeLocal = new WSCloud.GuestCountType();
                guestCountTypeLocal.IsPerRoomSpecified = true;
                guestCountTypeLocal.IsPerRoom = true;
            }
            else
            {
                if (pmsData.HasExportPriceRequirements)
                {
                    List<WSCloud.GuestCountTypeGuestCount> guestCounts = new List<WSCloud.GuestCountTypeGuestCount>();

                    // Without MaxAdults, nothing is built and null is returned, even if child
                    // limits are set. Example: MinAdults null and MaxAdults 3 produce adult counts
                    // 1, 2 and 3. A null MaxChilds makes the child loop's lifted comparison false,
                    // so no child entries are added.
                    if (pmsData.MaxAdults != null)
                    {
                        //Generate adults
                        for (int i = pmsData.MinAdults ?? 1; i <= pmsData.MaxAdults; i++)
                        {
                            guestCounts.Add(new WSCloud.GuestCountTypeGuestCount { AgeQualifyingCode = "10", Count = i });
                        }

                        //Generate childs
                        for (int i = pmsData.MinChilds ?? 1; i <= pmsData.MaxChilds; i++)
                        {
                            guestCounts.Add(new WSCloud.GuestCountTypeGuestCount { AgeQualifyingCode = "8", Count = i });
                        }

                        // If MinAdults exceeds MaxAdults and the child range is also empty, the
                        // method returns null instead of an empty GuestCount array.
                        if (guestCounts.Any())
                        {
                            guestCountTypeLocal = new WSCloud.GuestCountType();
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
