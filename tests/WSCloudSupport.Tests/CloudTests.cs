/*
 * Tests the Cloud helpers against a LocalListener, which answers each request with the reply that
 * a given function builds from the request body and records each request's SOAP action and body.
 * One test reads a booking channel reply and converts each of its fields through Cloud's mapping
 * methods. Another requires that an Errors block in the reply surfaces as a ServicesException. The
 * two nomenclature tests require that Entities and Agencies are each asked for in a request of
 * their own, and that the answers are merged back into one response in the order they were asked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ExternalChannelsCommon;
using WSCloudSupport.WSAlmeVoCloud;
using Xunit;

namespace WSCloudSupport.Tests
{
    public class CloudTests
    {
        /// <summary>
        /// Namespace of the SOAP replies and prefix of the expected SOAPAction; the reply XML must
        /// carry it for its elements to be read.
        /// </summary>
        private const string Svc = "https://AlmeVo/Web/Services/";

        [Fact]
        public void BookingChannelAnswerIsReadAndConvertedThroughCloud()
        {
            // The reply ignores the request body and gives one value for every field that the
            // assertions below convert.
            using (var listener = new LocalListener(body =>
                "<GetBookingChannelResult xmlns=\"" + Svc + "\">" +
                "<BookingServiceType>Booking</BookingServiceType>" +
                "<AccountType>Extra2</AccountType>" +
                "<InvoiceInstruction>Client</InvoiceInstruction>" +
                "<CheckPriceAction>RefuseReservation</CheckPriceAction>" +
                "<ExportMode>Inventory</ExportMode>" +
                "<MealTypeAdditional>Lunch</MealTypeAdditional>" +
                "<BookingVoucherType>PromoCode</BookingVoucherType>" +
                "</GetBookingChannelResult>"))
            {
                Guid channelId = Guid.NewGuid();
                BookingChannelResponse response = Cloud.GetBookingChannelData(channelId, listener.Url, 5000, "key", "user", "secret", "H1");

                // The action is compared with its surrounding quotes, so the listener records the
                // header as sent.
                Assert.Equal("\"https://AlmeVo/Web/Services/GetBookingChannel\"", listener.Actions.Single());
                Assert.Contains("<Username>user</Username>", listener.Bodies.Single());
                // The channel id sent in the request must appear in its body, together with the
                // user name.
                Assert.Contains(channelId.ToString(), listener.Bodies.Single());

                Assert.Equal(WSAlmeVoCloud.BookingServiceType.Booking, response.BookingServiceType);
                // The expected mappings are AccountType Extra2 to "3", InvoiceInstruction Client
                // to "2" and MealTypeAdditional Lunch to "3".
                Assert.Equal("3", Cloud.GetAccountType(response.AccountType));
                Assert.Equal("2", Cloud.GetInvoiceInstruction(response.InvoiceInstruction));
                Assert.Equal(EPMSInvalidCheckPriceAction.RefuseReservation, Cloud.GetCheckPriceActionType(response.CheckPriceAction));
                // ExportMode is read through Value, so the reply above must set it for this line
                // not to throw.
                Assert.Equal(EExportAvailabilityType.Inventory, Cloud.GetAvailabilityType(response.ExportMode.Value));
                Assert.Equal("3", Cloud.GetRatePlanAdditional(response.MealTypeAdditional));
                Assert.Equal(EBookingVoucherType.PromoCode, Cloud.GetBookingVoucherType(response.BookingVoucherType));
            }
        }

        [Fact]
        public void BookingChannelAnswerWithErrorsThrowsServicesException()
        {
            // The reply holds only an Errors block with code 17 and message "Unknown channel", and
            // no channel data.
            using (var listener = new LocalListener(body =>
                "<GetBookingChannelResult xmlns=\"" + Svc + "\"><Errors><ErrorResponse><ID><Code>17</Code></ID>" +
                "<Message>Unknown channel</Message></ErrorResponse></Errors></GetBookingChannelResult>"))
            {
                var ex = Assert.Throws<ServicesException>(() =>
                    Cloud.GetBookingChannelData(Guid.NewGuid(), listener.Url, 5000, "key", "user", "secret", "H1"));

                // The exception is expected to carry -1 rather than the code 17 from the reply,
                // while its message keeps the reply's text.
                Assert.Equal(-1, ex.Code);
                Assert.Contains("Unknown channel", ex.Message);
            }
        }

        [Fact]
        public void EntitiesAreAskedApartWithTheirFilterAndMergedIntoTheAnswer()
        {
            // A request that names the Company nomenclature gets the entity list; every other
            // request gets the credit card list.
            using (var listener = new LocalListener(body => body.Contains("<NomenclatureID>Company</NomenclatureID>")
                ? "<NomenclatureRequest xmlns=\"" + Svc + "\"><Nomenclatures><KeyValueIDCollectionResponseOfNomenclatureID><ID>Company</ID><Items>" +
                  "<KeyValueResponseOfNomenclatureID><Key>E1</Key><Value>Entity one</Value></KeyValueResponseOfNomenclatureID></Items>" +
                  "</KeyValueIDCollectionResponseOfNomenclatureID></Nomenclatures><Errors /></NomenclatureRequest>"
                : "<NomenclatureRequest xmlns=\"" + Svc + "\"><Nomenclatures><KeyValueIDCollectionResponseOfNomenclatureID><ID>CreditCardTypes</ID><Items>" +
                  "<KeyValueResponseOfNomenclatureID><Key>VI</Key><Value>Visa</Value></KeyValueResponseOfNomenclatureID></Items>" +
                  "</KeyValueIDCollectionResponseOfNomenclatureID></Nomenclatures><Errors /></NomenclatureRequest>"))
            {
                // The Category filter holds Company's enum number as text, and the ChannelType
                // filter holds the entity key "E1".
                var entityFilters = new Dictionary<EEntityFilterType, List<string>>
                {
                    { EEntityFilterType.Category, new List<string> { ((int)ECategoryFilterType.Company).ToString() } },
                    { EEntityFilterType.ChannelType, new List<string> { "E1" } },
                };

                NomenclatureResponse response = Cloud.GetCloudData(listener.Url, 5000, "key", "user", "secret", "H1",
                    entityFilters, null, NomenclatureID.CreditCardTypes, NomenclatureID.Entities);

                // Two requests are expected: one for CreditCardTypes and one for the entities,
                // which are asked for under Company with a tien_pk filter whose value is E1.
                Assert.Equal(2, listener.Bodies.Count);
                string entityRequest = listener.Bodies.Single(x => x.Contains("<NomenclatureID>Company</NomenclatureID>"));
                Assert.Contains("<FilterName>tien_pk</FilterName>", entityRequest);
                Assert.Contains("<FilterValue>E1</FilterValue>", entityRequest);
                // No request may name Entities itself.
                Assert.DoesNotContain("<NomenclatureID>Entities</NomenclatureID>", string.Concat(listener.Bodies));

                // The response keeps the order of the asked IDs and files the Company answer under
                // Entities.
                Assert.Equal(new[] { NomenclatureID.CreditCardTypes, NomenclatureID.Entities }, response.Nomenclatures.Select(x => x.ID).ToArray());
                Assert.Equal("Entity one", response.Nomenclatures[1].Items.Single().Value);
            }
        }

        [Fact]
        public void AgenciesWithoutFiltersAreAskedApartAsAgenciesAndMergedIntoTheAnswer()
        {
            // A request that names Agencies gets the agency list; every other request gets the
            // credit card list.
            using (var listener = new LocalListener(body => body.Contains("<NomenclatureID>Agencies</NomenclatureID>")
                ? "<NomenclatureRequest xmlns=\"" + Svc + "\"><Nomenclatures><KeyValueIDCollectionResponseOfNomenclatureID><ID>Agencies</ID><Items>" +
                  "<KeyValueResponseOfNomenclatureID><Key>A1</Key><Value>Agency one</Value></KeyValueResponseOfNomenclatureID></Items>" +
                  "</KeyValueIDCollectionResponseOfNomenclatureID></Nomenclatures><Errors /></NomenclatureRequest>"
                : "<NomenclatureRequest xmlns=\"" + Svc + "\"><Nomenclatures><KeyValueIDCollectionResponseOfNomenclatureID><ID>CreditCardTypes</ID><Items>" +
                  "<KeyValueResponseOfNomenclatureID><Key>VI</Key><Value>Visa</Value></KeyValueResponseOfNomenclatureID></Items>" +
                  "</KeyValueIDCollectionResponseOfNomenclatureID></Nomenclatures><Errors /></NomenclatureRequest>"))
            {
                // With no filters passed, Agencies is still asked for apart from the other IDs.
                NomenclatureResponse response = Cloud.GetCloudData(listener.Url, 5000, "key", "user", "secret", "H1",
                    null, null, NomenclatureID.CreditCardTypes, NomenclatureID.Agencies);

                Assert.Equal(2, listener.Bodies.Count);
                Assert.Single(listener.Bodies, x => x.Contains("<NomenclatureID>Agencies</NomenclatureID>"));
                // Asking for Agencies must not produce a request for Entities.
                Assert.DoesNotContain("<NomenclatureID>Entities</NomenclatureID>", string.Concat(listener.Bodies));

                // The Agencies answer is merged in second, after CreditCardTypes, in the order the
                // IDs were passed.
                Assert.Equal(new[] { NomenclatureID.CreditCardTypes, NomenclatureID.Agencies }, response.Nomenclatures.Select(x => x.ID).ToArray());
                Assert.Equal("Agency one", response.Nomenclatures[1].Items.Single().Value);
            }
        }
    }
}
