/*
 * Supplies the HTML5-backed variant of the channel export, with data gathered by
 * FindHTML5DataToExport. Guest counts use the GuestCountType model of the HTML5 support library.
 * Per-room prices get only an IsPerRoom flag. Other prices list every adult occupancy from
 * MinAdults (default 1) to MaxAdults, plus one more when ExtraAdults is true. Null is returned
 * when price requirements are absent or no occupancy was produced.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ExternalChannel.Data;
using ExternalChannelsCommon;
using WSHTML5Support.Models;

namespace ExternalChannel.Business
{
    /// <summary>
    /// Export HTML5 data to channel
    /// </summary>
    public class CHN_AvailProExportPMSDataHTML51 : CHN_AvailProExportPMSData1
    {
        public CHN_AvailProExportPMSDataHTML51(HotelChannel hotel, ChannelConfigurationDefault defaultConfigurations, DateTime dateTimeNow, ExportRequestInProcess exportRequest, string lblVersion, string version) : base(hotel, defaultConfigurations, dateTimeNow, exportRequest, lblVersion, version)
        {
        }

        /// <summary>
        /// The base data-gathering hook is replaced so that data comes from the HTML5 lookup.
        /// </summary>
        protected override void FindPMSDataToExport()
        {
            FindHTML5DataToExport();
        }

        protected override object ParticularGetGuestCount( PMSData pmsData)
        {
            GuestCountType guestCountType = null;

            // A null ChannelRatePriceType is read as the enum's default value before the
            // comparison.
            if (pmsData.ChannelRatePriceType.GetValueOrDefault() == ERatePriceType.PricePerRoom)
            {
                guestCountType = new GuestCountType();
                // IsPerRoomSpecified follows the serializer pattern and must be true for IsPerRoom
                // to be written.
                guestCountType.IsPerRoomSpecified = true;
                guestCountType.IsPerRoom = true;
            }
            else
            {
                if (pmsData.HasExportPriceRequirements)
                {
                    List<GuestCountTypeGuestCount> guestCounts = new List<GuestCountTypeGuestCount>();

                    if (pmsData.MaxAdults != null)
                    {
                        // i outlives the loop because the extra-adult entry below uses its final
                        // value.
                        int i;
                        // For example, MinAdults 2 and MaxAdults 4 give counts 2, 3 and 4. A null
                        // MinAdults starts the range at 1.
                        for (i = pmsData.MinAdults ?? 1; i <= pmsData.MaxAdults; i++)
                        {
                            guestCounts.Add(new GuestCountTypeGuestCount
                            {
                                AgeQualifyingCode = "10",
                                Count = i
                            });
                        }

                        // This entry takes the value one past MaxAdults, e.g. 5 for a maximum of
                        // 4. If MinAdults exceeded MaxAdults, it takes MinAdults instead.
                        if (pmsData.ExtraAdults == true)
                            guestCounts.Add(new GuestCountTypeGuestCount
                            {
                                AgeQualifyingCode = "10",
                                Count = i
                            });
                    }

                    // With no entries the method returns null rather than an empty element.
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
