/*
 * Builds availability, rate, inventory, rate-plan, read, reservation and profile messages with
 * several channels' classes, writes each with RoundTrip, then checks the written XML and the copy
 * read back from it. A few tests instead read hand-written reply XML with Read. The XML checks
 * walk the tree with element names built by O in the OTA namespace, and attribute values are
 * compared as plain strings. Each optional enum, bool or number that a test asserts is set
 * together with its ...Specified flag, since under the XmlSerializer naming convention a false
 * flag leaves the value out of the XML.
 */
using System.Linq;
using System.Xml.Linq;
using Xunit;
using static ChannelMessages.Tests.Xml;

namespace ChannelMessages.Tests
{
    /// <summary>Availability, rate and classifier messages written to or read from the channels.</summary>
    public class ExportAndClassifierMessageTests
    {
        /// <summary>
        /// Sends one availability status for a room type inside the hotel's AvailStatusMessages.
        /// The checks walk the written tree one Element call at a time, so a renamed or misplaced
        /// wrapper ends in a null reference at the first missing element rather than in a failed
        /// assertion.
        /// </summary>
        [Fact]
        public void GenericOta2012A_AvailNotifIsWrittenWithOtaNames()
        {
            // Status is an enum, so StatusSpecified must be true for Close to reach the
            // RestrictionStatus attribute checked below.
            var status = new GenericOTAMessages2012A.AvailStatusMessageType
            {
                StatusApplicationControl = new GenericOTAMessages2012A.StatusApplicationControlType { Start = "2024-05-01", End = "2024-05-02", InvCode = "DBL" },
                RestrictionStatus = new GenericOTAMessages2012A.AvailStatusMessageTypeRestrictionStatus { Status = GenericOTAMessages2012A.AvailabilityStatusType.Close, StatusSpecified = true }
            };
            var rq = new GenericOTAMessages2012A.OTA_HotelAvailNotifRQ
            {
                EchoToken = "E",
                AvailStatusMessages = new GenericOTAMessages2012A.OTA_HotelAvailNotifRQAvailStatusMessages { HotelCode = "H1", AvailStatusMessage = new[] { status } }
            };

            var back = RoundTrip(rq, out XDocument doc);

            XElement sac = doc.Root.Element(O("AvailStatusMessages")).Element(O("AvailStatusMessage")).Element(O("StatusApplicationControl"));
            Assert.Equal("DBL", (string)sac.Attribute("InvCode"));
            // sac.Parent steps back to AvailStatusMessage, where RestrictionStatus is a sibling of
            // StatusApplicationControl; the enum member Close is expected as its name.
            Assert.Equal("Close", (string)sac.Parent.Element(O("RestrictionStatus")).Attribute("Status"));
            // HotelCode sits on the AvailStatusMessages wrapper rather than on each status, so
            // reading it back checks that the wrapper maps in both directions.
            Assert.Equal("H1", back.AvailStatusMessages.HotelCode);
        }

        /// <summary>
        /// Reads a reply rather than writing a request. Success and HotelRoomLists are siblings
        /// under the root and the class keeps them in one mixed Items array, so the list is picked
        /// out with OfType and Single, which also fails if the part appears zero times or twice.
        /// </summary>
        [Fact]
        public void Egds2012A_RoomListReplyIsRead()
        {
            string xml = "<OTA_HotelRoomListRS TransactionIdentifier='T1' xmlns='" + Ota + "'><Success/><HotelRoomLists><HotelRoomList HotelCode='E1'>" +
                         "<RoomStays><RoomStay><RoomTypes><RoomType RoomID='R1'/></RoomTypes></RoomStay></RoomStays></HotelRoomList></HotelRoomLists></OTA_HotelRoomListRS>";

            var rs = Read<OTA_EGDSMessages.OTA_2012A.OTA_HotelRoomListRS>(xml);

            var list = rs.Items.OfType<OTA_EGDSMessages.OTA_2012A.OTA_HotelRoomListRSHotelRoomLists>().Single().HotelRoomList.Single();
            // RoomStays and RoomTypes are indexed as arrays, so R1 only arrives if every nesting
            // level between the list and the room type maps.
            Assert.Equal("R1", list.RoomStays[0].RoomTypes[0].RoomID);
            Assert.Equal("T1", rs.TransactionIdentifier);
        }

        /// <summary>
        /// Writes a rate amount notification through classes whose item types carry ArrayOf...
        /// names, and checks that those types still give the plain element nesting.
        /// </summary>
        [Fact]
        public void Omnibees2014B_RateAmountNotifUsesTheServiceArrayTypes()
        {
            var rate = new OmnibeesMessages2014B.com.omnibees.pmscert.ArrayOfRateRate
            {
                CurrencyCode = "EUR",
                BaseByGuestAmts = new[] { new OmnibeesMessages2014B.com.omnibees.pmscert.ArrayOfBaseByGuestAmtBaseByGuestAmt { AmountAfterTax = 80m, AmountAfterTaxSpecified = true } }
            };
            var rq = new OmnibeesMessages2014B.com.omnibees.pmscert.OTA_HotelRateAmountNotifRQ
            {
                RateAmountMessages = new OmnibeesMessages2014B.com.omnibees.pmscert.OTA_HotelRateAmountNotifRQRateAmountMessages
                {
                    HotelCode = "OB",
                    RateAmountMessage = new[] { new OmnibeesMessages2014B.com.omnibees.pmscert.RateAmountMessageType { Rates = new[] { rate } } }
                }
            };

            var back = RoundTrip(rq, out XDocument doc);

            // Descendants finds the single BaseByGuestAmt wherever it lands; its three ancestors
            // are then BaseByGuestAmts, Rate and Rates, and the assert requires the third to be
            // Rates.
            XElement amt = doc.Descendants(O("BaseByGuestAmt")).Single();
            Assert.Equal("Rates", amt.Parent.Parent.Parent.Name.LocalName);
            // 80m has no decimal places, so it is written as "80"; the read-back compares
            // decimals, where a difference in scale would not matter.
            Assert.Equal("80", (string)amt.Attribute("AmountAfterTax"));
            Assert.Equal(80m, back.RateAmountMessages.RateAmountMessage[0].Rates[0].BaseByGuestAmts[0].AmountAfterTax);
        }

        [Fact]
        public void TravelClick_InvCountNotifIsWritten()
        {
            // Target is an enum on the root and needs TargetSpecified; CountType and Count are
            // strings in this namespace, so they are written exactly as given.
            var rq = new TravelClickMessages.OTA_HotelInvCountNotifRQ
            {
                Target = TravelClickMessages.OTA_HotelInvCountNotifRQTarget.Production,
                TargetSpecified = true,
                Inventories = new TravelClickMessages.InvCountType
                {
                    HotelCode = "TC",
                    Inventory = new[] { new TravelClickMessages.BaseInvCountType { InvCounts = new[] { new TravelClickMessages.BaseInvCountTypeInvCount { CountType = "2", Count = "5" } } } }
                }
            };

            var back = RoundTrip(rq, out XDocument doc);

            // Single also fails if more than one InvCount is written for the one count that was
            // built.
            Assert.Equal("5", (string)doc.Descendants(O("InvCount")).Single().Attribute("Count"));
            Assert.Equal("Production", (string)doc.Root.Attribute("Target"));
            Assert.Equal("TC", back.Inventories.HotelCode);
        }

        [Fact]
        public void TravelClickGms_RateAmountNotifIsWritten()
        {
            // The rate plan and room type codes live on StatusApplicationControl inside the only
            // RateAmountMessage; one is checked in the XML and the other after reading back.
            var rq = new TravelClickGMSMessages.OTA_HotelRateAmountNotifRQ
            {
                Target = TravelClickGMSMessages.MessageAcknowledgementTypeTarget.Production,
                TargetSpecified = true,
                RateAmountMessages = new TravelClickGMSMessages.OTA_HotelRateAmountNotifRQRateAmountMessages
                {
                    HotelCode = "G1",
                    RateAmountMessage = new[] { new TravelClickGMSMessages.RateAmountMessageType { StatusApplicationControl = new TravelClickGMSMessages.StatusApplicationControlType { RatePlanCode = "BAR", InvTypeCode = "DBL" } } }
                }
            };

            var back = RoundTrip(rq, out XDocument doc);

            Assert.Equal("BAR", (string)doc.Descendants(O("StatusApplicationControl")).Single().Attribute("RatePlanCode"));
            Assert.Equal("DBL", back.RateAmountMessages.RateAmountMessage[0].StatusApplicationControl.InvTypeCode);
        }

        [Fact]
        public void RateGain_RatePlanNotifIsWritten()
        {
            // Combines an enum attribute on RatePlan with a boolean day flag on its Rate; XML
            // booleans are written in lower case, so Mon is expected as "true".
            var rq = new RateGainMessages.OTA_HotelRatePlanNotifRQ
            {
                RatePlans = new RateGainMessages.OTA_HotelRatePlanNotifRQRatePlans
                {
                    HotelCode = "RG",
                    RatePlan = new[] { new RateGainMessages.HotelRatePlanType { RatePlanCode = "BAR", RatePlanNotifType = RateGainMessages.HotelRatePlanTypeRatePlanNotifType.Overlay, RatePlanNotifTypeSpecified = true, Rates = new[] { new RateGainMessages.HotelRatePlanTypeRate { CurrencyCode = "EUR", Mon = true, MonSpecified = true } } } }
                }
            };

            var back = RoundTrip(rq, out XDocument doc);

            XElement plan = doc.Root.Element(O("RatePlans")).Element(O("RatePlan"));
            Assert.Equal("Overlay", (string)plan.Attribute("RatePlanNotifType"));
            Assert.Equal("true", (string)plan.Element(O("Rates")).Element(O("Rate")).Attribute("Mon"));
            Assert.Equal("BAR", back.RatePlans.RatePlan[0].RatePlanCode);
        }

        [Fact]
        public void Fastbooking_AvailRequestForTheHotelsRoomsIsWritten()
        {
            var segment = new FastbookingMessages.AvailRequestSegmentsTypeAvailRequestSegment
            {
                AvailReqType = FastbookingMessages.AvailRequestSegmentsTypeAvailRequestSegmentAvailReqType.Room,
                AvailReqTypeSpecified = true,
                HotelSearchCriteria = new FastbookingMessages.AvailRequestSegmentsTypeAvailRequestSegmentHotelSearchCriteria
                {
                    Criterion = new[] { new FastbookingMessages.HotelSearchCriteriaTypeCriterion { HotelRef = new[] { new FastbookingMessages.ItemSearchCriterionTypeHotelRef { HotelCode = "FB" } } } }
                }
            };
            // AvailRatesOnly is set to false together with its Specified flag, so the attribute is
            // written even though false is also the bool default.
            var rq = new FastbookingMessages.OTA_HotelAvailRQ { AvailRatesOnly = false, AvailRatesOnlySpecified = true, AvailRequestSegments = new FastbookingMessages.OTA_HotelAvailRQAvailRequestSegments { AvailRequestSegment = new[] { segment } } };

            var back = RoundTrip(rq, out XDocument doc);

            Assert.Equal("FB", (string)doc.Descendants(O("HotelRef")).Single().Attribute("HotelCode"));
            // The segment's AvailReqType enum member Room is expected by name on the
            // AvailRequestSegment element.
            Assert.Equal("Room", (string)doc.Descendants(O("AvailRequestSegment")).Single().Attribute("AvailReqType"));
            Assert.False(back.AvailRatesOnly);
        }

        [Fact]
        public void Pegasus_ReadRequestIsWritten()
        {
            var read = new PegasusMessages.OTA_ReadRQReadRequestsHotelReadRequest
            {
                HotelCode = "PG",
                SelectionCriteria = new PegasusMessages.OTA_ReadRQReadRequestsHotelReadRequestSelectionCriteria { SelectionType = PegasusMessages.OTA_ReadRQReadRequestsHotelReadRequestSelectionCriteriaSelectionType.Undelivered, SelectionTypeSpecified = true }
            };
            // ReadRequests holds its requests in an object array Items; the XML check expects a
            // HotelReadRequest element for this item, and the read-back item has to be cast to the
            // concrete request type.
            var rq = new PegasusMessages.OTA_ReadRQ { ReadRequests = new PegasusMessages.OTA_ReadRQReadRequests { Items = new object[] { read } } };

            var back = RoundTrip(rq, out XDocument doc);

            XElement hrr = doc.Root.Element(O("ReadRequests")).Element(O("HotelReadRequest"));
            Assert.Equal("Undelivered", (string)hrr.Element(O("SelectionCriteria")).Attribute("SelectionType"));
            Assert.Equal("PG", ((PegasusMessages.OTA_ReadRQReadRequestsHotelReadRequest)back.ReadRequests.Items[0]).HotelCode);
        }

        [Fact]
        public void Iberostar_RoomListRequestIsWritten()
        {
            // TransactionStatusCode is an enum on the root with its Specified flag; HotelRoomLists
            // is an array on the root, expected as a HotelRoomLists wrapper holding one
            // HotelRoomList element per item.
            var rq = new IberostarMessages.OTA_HotelRoomListRQ
            {
                TransactionStatusCode = IberostarMessages.MessageAcknowledgementTypeTransactionStatusCode.Start,
                TransactionStatusCodeSpecified = true,
                HotelRoomLists = new[] { new IberostarMessages.HotelRoomListType { HotelCode = "IB" } }
            };

            var back = RoundTrip(rq, out XDocument doc);

            Assert.Equal("IB", (string)doc.Root.Element(O("HotelRoomLists")).Element(O("HotelRoomList")).Attribute("HotelCode"));
            Assert.Equal("Start", (string)doc.Root.Attribute("TransactionStatusCode"));
            Assert.Equal("IB", back.HotelRoomLists[0].HotelCode);
        }

        [Fact]
        public void WebBooking_ConfirmationNotificationIsWritten()
        {
            // Version is a string in this namespace, so "1" goes out as given; the hotel code
            // travels inside TPA_Extensions rather than on the reservation.
            var rq = new WebBookingMessages.OTA_HotelResNotifRQ
            {
                Version = "1",
                HotelReservations = new[] { new WebBookingMessages.HotelReservation { UniqueID = new WebBookingMessages.UniqueID { Type = "14", ID = "W1" }, TPA_Extensions = new WebBookingMessages.TPA_Extensions { BasicPropertyInfo = new WebBookingMessages.BasicPropertyInfoType { HotelCode = "WB" } } } }
            };

            var back = RoundTrip(rq, out XDocument doc);

            XElement res = doc.Root.Element(O("HotelReservations")).Element(O("HotelReservation"));
            Assert.Equal("W1", (string)res.Element(O("UniqueID")).Attribute("ID"));
            Assert.Equal("WB", (string)res.Element(O("TPA_Extensions")).Element(O("BasicPropertyInfo")).Attribute("HotelCode"));
            Assert.Equal("1", back.Version);
        }

        [Fact]
        public void SynXisProfile_CreateRequestCarriesTheCompanyContext()
        {
            // The UniqueID carries two enum contexts: ID_Context set with its Specified flag, and
            // CompanyName's CodeContext, set with no Specified flag yet still expected in the XML
            // as HOTEL.
            var id = new SynXisProfileMessages.CompanyProfile.UniqueID_Type
            {
                Type = "4",
                ID = "ENT1",
                ID_Context = SynXisProfileMessages.CompanyProfile.UniqueID_TypeID_Context.DevelopmentCorporation,
                ID_ContextSpecified = true,
                CompanyName = new SynXisProfileMessages.CompanyProfile.UniqueID_TypeCompanyName { Code = "CH", CodeContext = SynXisProfileMessages.CompanyProfile.UniqueID_TypeCompanyNameCodeContext.HOTEL }
            };
            // Version is a decimal on this message; CompanyInfo is an empty object, and the last
            // check only requires that it comes back non-null after the round trip.
            var rq = new SynXisProfileMessages.CompanyProfile.OTA_ProfileCreateRQ { Version = 1m, UniqueID = new[] { id }, Profile = new SynXisProfileMessages.CompanyProfile.ProfileType { CompanyInfo = new SynXisProfileMessages.CompanyProfile.CompanyInfoType() } };

            var back = RoundTrip(rq, out XDocument doc);

            XElement uid = doc.Root.Element(O("UniqueID"));
            Assert.Equal("DevelopmentCorporation", (string)uid.Attribute("ID_Context"));
            Assert.Equal("HOTEL", (string)uid.Element(O("CompanyName")).Attribute("CodeContext"));
            Assert.NotNull(back.Profile.CompanyInfo);
        }

        [Fact]
        public void GuestCentric_OffersReplyListsRooms()
        {
            // isRoom='1' is read into a numeric property, as the comparison with 1 shows; the
            // RoomTypes part is picked out of the reply's Items by its type.
            string xml = "<NH_OffersListRS xmlns='" + Ota + "'><Success/><RoomTypes><RoomType RoomCode='GC1' RoomName='Suite' isRoom='1'/></RoomTypes></NH_OffersListRS>";

            var rs = Read<GuestCentricMessages.NH_OffersListRS>(xml);

            var room = rs.Items.OfType<GuestCentricMessages.RoomTypesType>().Single().RoomType.Single();
            Assert.Equal("Suite", room.RoomName);
            Assert.Equal(1, room.isRoom);
        }

        [Fact]
        public void Booking_RoomRatesReplyIsRead()
        {
            // This reply has no namespace and uses lower-case names, so the sample is written
            // without Ota; with no fault element, fault stays null, and pricing type Occupancy
            // becomes the BookingPricingType member of that name.
            string xml = "<roomrates><room id='10' room_name='Double'><rates><rate id='7' rate_name='Standard' read_only='0'><pricing type='Occupancy' price1='1'/></rate></rates></room></roomrates>";

            var rs = Read<BookingMessages.RoomRates>(xml);

            Assert.Null(rs.fault);
            Assert.Equal("Double", rs.Rooms[0].room_name);
            Assert.Equal(BookingMessages.BookingPricingType.Occupancy, rs.Rooms[0].Rates[0].pricing.type);
        }
    }
}
