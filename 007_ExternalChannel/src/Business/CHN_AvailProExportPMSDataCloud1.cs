/*
 * Supplies the cloud-backed variant of the channel export by overriding two hooks of
 * CHN_AvailProExportPMSData1. Data gathering is sent to FindCloudDataToExport. Guest counts are
 * built as the GuestCountType of the cloud web-service namespace. A per-room price yields a single
 * IsPerRoom flag. Other prices yield one adult-count entry per occupancy in the item's adult
 * range, or null when there is nothing to send.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ExternalChannel.Data;
using WSCloudSupport.WSAlmeVoCloud;
using ExternalChannelsCommon;

namespace ExternalChannel.Business
{
    /// <summary>
    /// Export cloud-stored data to channel
    /// </summary>
    public class CHN_AvailProExportPMSDataCloud1 : CHN_AvailProExportPMSData1
    {
        public CHN_AvailProExportPMSDataCloud1(HotelChannel hotel, ChannelConfigurationDefault defaultConfigurations, DateTime dateTimeNow, ExportRequestInProcess exportRequest, string lblVersion, string version) : base(hotel, defaultConfigurations, dateTimeNow, exportRequest, lblVersion, version)
        {
        }

        /// <summary>
        /// The data lookup for this exporter comes from the cloud source rather than the base
        /// implementation.
        /// </summary>
        protected override void FindPMSDataToExport()
        {
            FindCloudDataToExport();
        }

        protected override object ParticularGetGuestCount(PMSData pmsData)
        {
            GuestCountType guestCountType = null;

            // GetValueOrDefault makes a missing price type compare as the enum's default value.
            if (pmsData.ChannelRatePriceType.GetValueOrDefault() == ERatePriceType.PricePerRoom)
            {
                guestCountType = new GuestCountType();
                // The Specified flag has to be set alongside IsPerRoom, or the XML serializer
                // leaves the attribute out.
                guestCountType.IsPerRoomSpecified= true;
                guestCountType.IsPerRoom = true;
            }
            else
            {
                if (pmsData.HasExportPriceRequirements)
                {
                    List<GuestCountTypeGuestCount> guestCounts = new List<GuestCountTypeGuestCount>();

                    if (pmsData.MaxAdults != null)
                    {
                        // The counter is declared outside the loop so that its final value can be
                        // reused for the extra-adult entry.
                        int i;
                        // With MinAdults null and MaxAdults 3, this adds counts 1, 2 and 3. If
                        // MinAdults is greater than MaxAdults, nothing is added.
                        for (i = pmsData.MinAdults ?? 1; i <= pmsData.MaxAdults; i++)
                        {
                            guestCounts.Add(new GuestCountTypeGuestCount
                            {
                                AgeQualifyingCode = "10",
                                Count = i
                            });
                        }

                        // After the loop, i is MaxAdults + 1, so a maximum of 3 gives an extra
                        // entry of 4. If the loop never ran, i still holds MinAdults.
                        if (pmsData.ExtraAdults == true)
                            guestCounts.Add(new GuestCountTypeGuestCount
                            {
                                AgeQualifyingCode = "10",
                                Count = i
                            });
                    }

                    // An empty list leaves the result null instead of an empty GuestCountType.
                    if (guestCounts.Any())
                    {
                        guestCountType = new GuestCountType
                        {
                            GuestCount = guestCounts.ToArray()
                        };
                    }
                }
            }

            return guestCountType;
        }
    }
}
