/*
 * Tests PMSSynchronizeMappings against a ChannelListener that answers as the SOAP PMS.
 * StoreMappings writes three mappings for a hotel channel: one that exports prices, one that
 * exports availability and one that only imports. The call sends the exporting ones, and the
 * StatusCode in the canned reply decides the result. One test checks the sent body with a status 0
 * reply; the other checks a status 3 reply and a channel with no export setting. Each test deletes
 * its mappings in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ExternalChannel.Data;
using ExternalChannel.Tests.Support;
using ExternalChannelsCommon;
using Xunit;

namespace ExternalChannel.Tests
{
    /// <summary>Synchronize a hotel channel's PMS mappings (PMSSynchronizeMappings).</summary>
    public class MappingSyncTests
    {
        /// <summary>
        /// string.Format fills {0} with the StatusCode the PMS returns; in these tests 0 leads to
        /// Exported and 3 to Fail.
        /// </summary>
        const string PmsOk = "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>"
            + "<UpdateChannelMappingsResponse xmlns=\"http://www.AlmeVo.com/\"><UpdateChannelMappingsResult><StatusCode>{0}</StatusCode></UpdateChannelMappingsResult></UpdateChannelMappingsResponse>"
            + "</soap:Body></soap:Envelope>";

        static void StoreMappings(Guid hotelChannelId)
        {
            // All three use price rate BAR and channel rate plan P1; only DBL has a PMSRatePlan,
            // "2".
            new ManagePMSRoomTypeRatePlans().InsertMappingsRoomTypeRatePlan(new List<MappingRoomTypeRatePlan>
            {
                new MappingRoomTypeRatePlan { HotelChannelCode = hotelChannelId, PMSRoomTypeCode = "DBL", PMSPriceRateCode = "BAR", PMSRatePlan = "2", ChannelRoomTypeCode = "R1", ChannelRatePlan = "P1", ExportPrices = true },
                new MappingRoomTypeRatePlan { HotelChannelCode = hotelChannelId, PMSRoomTypeCode = "SGL", PMSPriceRateCode = "BAR", ChannelRoomTypeCode = "R2", ChannelRatePlan = "P1", ExportAvailability = true },
                new MappingRoomTypeRatePlan { HotelChannelCode = hotelChannelId, PMSRoomTypeCode = "TPL", PMSPriceRateCode = "BAR", ChannelRoomTypeCode = "R3", ChannelRatePlan = "P1", ImportReservations = true },
            });
        }

        /// <summary>
        /// The fixture channel exports prices. The test expects exactly one call whose SOAP action
        /// ends in UpdateChannelMappings and which carries the hotel code, the channel Id in "N"
        /// format (32 hex digits, no dashes) and the channel type.
        /// </summary>
        [Fact]
        public void StoredMappingsThatExportGoToTheSoapPmsWithTheirExportFlags()
        {
            using (var listener = new ChannelListener())
            using (var hotel = new PublicCallHotel(EChannelType.Booking, EHotelType.AlmeVoPMS, listener.BaseUrl, c => c.ExportPrices = true))
            {
                var echn = Echn.Create(listener.BaseUrl);
                listener.Replies["UpdateChannelMappings"] = string.Format(PmsOk, 0);
                try
                {
                    StoreMappings(hotel.Id);

                    bool done = echn.PMSSynchronizeMappings(hotel.Id, out EErrorGlobal error, out EExportRequestStatus status);

                    Assert.True(done);
                    Assert.Equal(EExportRequestStatus.Exported, status);
                    Assert.Equal(EErrorGlobal.None, error);
                    var call = Assert.Single(listener.Requests);
                    Assert.EndsWith("/UpdateChannelMappings", call.SoapAction);
                    // Elements are looked up by the PMS namespace, so the prefixes used in the
                    // sent XML don't matter.
                    var body = System.Xml.Linq.XDocument.Parse(call.Body);
                    System.Xml.Linq.XNamespace ns = "http://www.AlmeVo.com/";
                    var rq = body.Descendants(ns + "updateChannelMappingsRQ").Single();
                    Assert.Equal(hotel.Hotel.HotelCode, (string)rq.Element(ns + "HotelCode"));
                    Assert.Equal(hotel.Id.ToString("N"), (string)rq.Element(ns + "HotelChannelId"));
                    Assert.Equal("Booking", (string)rq.Element(ns + "ChannelType"));
                    // Only mappings that export something go to the PMS (TPL only imports).
                    var maps = rq.Element(ns + "ChannelMappings").Elements().ToDictionary(m => (string)m.Element(ns + "RoomTypeCode"));
                    Assert.Equal(new[] { "DBL", "SGL" }, maps.Keys.OrderBy(k => k).ToArray());
                    Assert.Equal("BAR", (string)maps["DBL"].Element(ns + "PriceRateCode"));
                    // DBL, stored with PMSRatePlan "2", is expected as BedBreakfast, and SGL,
                    // stored with none, as RoomOnly.
                    Assert.Equal("BedBreakfast", (string)maps["DBL"].Element(ns + "RatePlanCode"));
                    Assert.Equal("RoomOnly", (string)maps["SGL"].Element(ns + "RatePlanCode"));
                    // The flags are sent as "true"/"false" text and follow each stored mapping:
                    // SGL sends ExportAvailability true, although the fixture channel itself
                    // exports prices.
                    Assert.Equal(new[] { "true", "false" }, new[] { (string)maps["DBL"].Element(ns + "ExportPrices"), (string)maps["DBL"].Element(ns + "ExportAvailability") });
                    Assert.Equal(new[] { "false", "true" }, new[] { (string)maps["SGL"].Element(ns + "ExportPrices"), (string)maps["SGL"].Element(ns + "ExportAvailability") });
                }
                finally
                {
                    new ManagePMSRoomTypeRatePlans().DeleteAllMappingRoomTypeRatePlan(hotel.Id);
                }
            }
        }
            /// <summary>
            /// The silent channel has no export setting, so its call returns false with status None
            /// and sends nothing. It runs first so the empty request list is its own. The exporting
            /// channel then gets the status 3 reply and must return false with status Fail after
            /// exactly one call.
            /// </summary>
            [Fact]
        public void APmsErrorStatusIsAFailAndAChannelThatExportsNothingIsNotSynchronized()
        {
            using (var listener = new ChannelListener())
            using (var exporting = new PublicCallHotel(EChannelType.Expedia, EHotelType.AlmeVoPMS, listener.BaseUrl, c => c.ExportAvailability = EExportAvailabilityType.Availability))
            using (var silent = new PublicCallHotel(EChannelType.Expedia, EHotelType.AlmeVoPMS, listener.BaseUrl))
            {
                var echn = Echn.Create(listener.BaseUrl);
                listener.Replies["UpdateChannelMappings"] = string.Format(PmsOk, 3);
                try
                {
                    StoreMappings(exporting.Id);
                    StoreMappings(silent.Id);

                    Assert.False(echn.PMSSynchronizeMappings(silent.Id, out EErrorGlobal silentError, out EExportRequestStatus silentStatus));
                    Assert.Equal(EExportRequestStatus.None, silentStatus);
                    Assert.Empty(listener.Requests);

                    Assert.False(echn.PMSSynchronizeMappings(exporting.Id, out EErrorGlobal error, out EExportRequestStatus status));
                    Assert.Equal(EExportRequestStatus.Fail, status);
                    Assert.Single(listener.Requests);
                }
                finally
                {
                    new ManagePMSRoomTypeRatePlans().DeleteAllMappingRoomTypeRatePlan(exporting.Id);
                    new ManagePMSRoomTypeRatePlans().DeleteAllMappingRoomTypeRatePlan(silent.Id);
                }
            }
        }
    }
}
