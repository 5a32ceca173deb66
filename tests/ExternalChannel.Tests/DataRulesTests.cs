/*
 * Checks rules of the ExternalChannel data types. It covers the order List.Sort gives
 * OccupancyPrice and ReviewExpressRequest, and that two status enums agree on the numbers they
 * share. Against the test database, through Echn and PublicCallHotel, it also checks that a
 * hotel's details survive a save and reload, and that a document type mapping is found by PMS
 * code, by hotel and by channel code.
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
    public class DataRulesTests
    {
        [Fact]
        public void OccupancyPricesSortByGuestTypeThenCountThenPrice()
        {
            // Listed out of order on purpose. The expected result puts guest type first (Adult,
            // Child, ExtraAdult), then guest count, then price, so Adult1@100 and Adult1@120 come
            // before Adult2@80 even though 80 is the lowest adult price.
            var prices = new List<OccupancyPrice>
            {
                new OccupancyPrice(1, EOcupancyType.Child, 50m, 45m, 5m),
                new OccupancyPrice(2, EOcupancyType.Adult, 80m, 72m, 8m),
                new OccupancyPrice(1, EOcupancyType.ExtraAdult, 30m, 27m, 3m),
                new OccupancyPrice(1, EOcupancyType.Adult, 120m, 108m, 12m),
                new OccupancyPrice(1, EOcupancyType.Adult, 100m, 90m, 10m),
            };

            prices.Sort();

            // Each price becomes a label such as "Adult1@100"; the "0" format drops the decimals
            // of the price.
            Assert.Equal(new[] { "Adult1@100", "Adult1@120", "Adult2@80", "Child1@50", "ExtraAdult1@30" },
                prices.Select(p => p.OcupancyType + "" + p.OcupancyCount + "@" + p.Price.ToString("0")).ToArray());
        }

        [Fact]
        public void ReviewExpressRequestsSortByChannelThenInsertModifyDelete()
        {
            Guid channel = Guid.NewGuid();
            // The request with no hotel channel is expected ahead of those with one; within the
            // channel the expected order is Insert, Modify, Delete, whatever the list order.
            var requests = new List<ReviewExpressRequest>
            {
                new ReviewExpressRequest { HotelChannelId = channel, Action = EReviewExpressAction.Delete, RequestId = "d" },
                new ReviewExpressRequest { HotelChannelId = channel, Action = EReviewExpressAction.Insert, RequestId = "i" },
                new ReviewExpressRequest { HotelChannelId = null, Action = EReviewExpressAction.Delete, RequestId = "none" },
                new ReviewExpressRequest { HotelChannelId = channel, Action = EReviewExpressAction.Modify, RequestId = "m" },
            };

            requests.Sort();

            Assert.Equal(new[] { "none", "i", "m", "d" }, requests.Select(r => r.RequestId).ToArray());
            // None of the requests sets RequestStatus, so each must start out Pending.
            Assert.All(requests, r => Assert.Equal(EReviewExpressStatus.Pending, r.RequestStatus));
        }

        [Fact]
        public void ClassifierDetailStatusesReadTheNumbersTheExportWrites()
        {
            // twnh_cexd.cexd_stat is written with EExportRequestStatus and summed by
            // EExportDetailRequestStatus in CWNHExportedClassifiers.
            Assert.Equal((int)EExportRequestStatus.NoValue, (int)EExportDetailRequestStatus.NoValue);
            Assert.Equal((int)EExportRequestStatus.CancelOnInsert, (int)EExportDetailRequestStatus.CancelOnInsert);
            // The member names differ between the two enums here and on the next line; only their
            // numbers have to match.
            Assert.Equal((int)EExportRequestStatus.CancelledByUser, (int)EExportDetailRequestStatus.CancelByUser);
            Assert.Equal((int)EExportRequestStatus.PendingAll, (int)EExportDetailRequestStatus.NoValueAll);
        }

        [Fact]
        public void AnActiveHotelSavedAndLoadedAgainStaysActive()
        {
            // Points the data classes at the test database before the hotel is created and read.
            GeneralConfiguration.WNHOracleConnectionString = Echn.ConnectionString;
            using (var hotel = new PublicCallHotel(EChannelType.Booking, EHotelType.AlmeVoPMS, null))
            {
                HotelDetails details = HotelDetails.GetByCode(hotel.Hotel.HotelCode, hotel.Group.Id);
                Assert.True(details.Active);
                // Save reports its failure through the out string, which becomes the assertion
                // message.
                Assert.True(details.Save(out string error), error);
                Assert.True(HotelDetails.GetByCode(hotel.Hotel.HotelCode, hotel.Group.Id).Active);
            }
        }

        [Fact]
        public void ADocumentTypeIsFoundByTheHotelSystemsCodeOfItsMapping()
        {
            GeneralConfiguration.WNHOracleConnectionString = Echn.ConnectionString;
            using (var hotel = new PublicCallHotel(EChannelType.Booking, EHotelType.AlmeVoPMS, null))
            {
                // Maps the hotel's PMS document code "P" to the channel code "PAS" for this hotel
                // channel.
                Echn.BackOffice().HotelsChannels.DocumentTypes.SaveObject(new WebBusiness.Objects.DocumentTypeRelation
                    { HotelChannelId = hotel.Id, PMSDocumentTypeCode = "P", PMSDocumentTypeName = "Passport", ChannelDocumentTypeCode = "PAS", ChannelDocumentTypeName = "Passport" });
                try
                {
                    DocumentType found = new CWNHDocumentTypes().GetDocumentTypeByPMSCode(hotel.Id, "P");
                    Assert.Equal("P|Passport|PAS", found.AlmeVoDocumentTypeCode + "|" + found.AlmeVoDocumentTypeName + "|" + found.ChannelDocumentTypeCode);
                    Assert.Equal("PAS", new CWNHDocumentTypes().GetDocumentTypeByHotelCode(hotel.Id)["P"].ChannelDocumentTypeCode);
                    // The lookup by channel code takes the hotel channel id as a hex string, made
                    // with GalreNex.GuidExt.ToHex.
                    Assert.Equal("P", new CWNHDocumentTypes().GetDocumentTypeByChannelCode(GalreNex.GuidExt.ToHex(hotel.Id), "PAS").AlmeVoDocumentTypeCode);
                }
                finally
                {
                    // Runs even when an assertion fails, so the mapping rows of this hotel channel
                    // are deleted before the hotel is disposed.
                    Echn.Execute("delete from twnh_ecdo where echh_id = :id", hotel.IdParameter());
                }
            }
        }
    }
}
