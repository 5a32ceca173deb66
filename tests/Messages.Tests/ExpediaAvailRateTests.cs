/*
 * Checks the Expedia availability-and-rates classes in both directions. The first test builds an
 * update request with one date range, one room type, one rate plan, a per-occupancy rate and a
 * minimum stay. It serializes the request and reads it back with LINQ to XML under the request
 * namespace. The second test deserializes a response that holds an error and a success with a
 * warning.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Xml.Serialization;
using ExpediaMessages2015.AR;
using Xunit;

namespace Messages.Tests
{
    public class ExpediaAvailRateTests
    {
        /// <summary>
        /// Namespace of the update request; every element is looked up under it, so a plain name
        /// would not match.
        /// </summary>
        static readonly XNamespace AR = "http://www.expediaconnect.com/EQC/AR/2011/06";

        [Fact]
        public void WritesAnAvailRateUpdateWithInventoryRatesAndRestrictions()
        {
            // closedSpecified must be true or XmlSerializer leaves closed out; false is a real
            // value here, not an absent one.
            var ratePlan = new RoomTypeTypeRatePlan { id = "200A", closedSpecified = true, closed = false };
            ratePlan.Rate = new[] { new RatePlanTypeRate { currency = "EUR", Items = new object[] { new RatePlanTypeRatePerOccupancy { occupancy = "2", rate = 95.5m } } } };
            // The same Specified pattern applies to minLOS and to flexibleAllocation below.
            ratePlan.Restrictions = new RatePlanTypeRestrictions { minLOSSpecified = true, minLOS = 2 };
            var update = new AvailRateUpdateRQAvailRateUpdate
            {
                DateRange = new[] { new DateRangeType { from = new DateTime(2024, 5, 1), to = new DateTime(2024, 5, 3) } },
                RoomType = new[] { new RoomTypeType { id = "200", Inventory = new RoomTypeTypeInventory { flexibleAllocationSpecified = true, flexibleAllocation = 7 }, RatePlan = new[] { ratePlan } } },
            };
            var request = new AvailRateUpdateRQ
            {
                Authentication = new AvailRateUpdateRQAuthentication { username = "user", password = "secret" },
                Hotel = new AvailRateUpdateRQHotel { id = 1234 },
                Items = new[] { update },
            };

            var writer = new StringWriter();
            new XmlSerializer(typeof(AvailRateUpdateRQ)).Serialize(writer, request);
            var root = XDocument.Parse(writer.ToString()).Root;

            Assert.Equal(AR + "AvailRateUpdateRQ", root.Name);
            Assert.Equal("user", (string)root.Element(AR + "Authentication").Attribute("username"));
            Assert.Equal("1234", (string)root.Element(AR + "Hotel").Attribute("id"));
            var room = root.Element(AR + "AvailRateUpdate").Element(AR + "RoomType");
            // Range boundaries are written in date-only form, with no time part.
            Assert.Equal("2024-05-01", (string)room.Parent.Element(AR + "DateRange").Attribute("from"));
            Assert.Equal("7", (string)room.Element(AR + "Inventory").Attribute("flexibleAllocation"));
            var plan = room.Element(AR + "RatePlan");
            Assert.Equal("false", (string)plan.Attribute("closed"));
            var perOccupancy = plan.Element(AR + "Rate").Element(AR + "PerOccupancy");
            // 95.5m has one decimal place, so it is written as 95.5 with no trailing zero.
            Assert.Equal("95.5", (string)perOccupancy.Attribute("rate"));
            Assert.Equal("2", (string)perOccupancy.Attribute("occupancy"));
            Assert.Equal("2", (string)plan.Element(AR + "Restrictions").Attribute("minLOS"));
            // Restrictions not marked as specified stay out of the message.
            Assert.Null(plan.Element(AR + "Restrictions").Attribute("maxLOS"));
        }

        [Fact]
        public void ReadsTheErrorsAndWarningsOfAnAvailRateUpdateResponse()
        {
            const string xml =
                "<AvailRateUpdateRS xmlns=\"http://www.expediaconnect.com/EQC/AR/2007/02\">" +
                "<Error code=\"3202\">Rate plan 200A is not active</Error>" +
                "<Success><Warning code=\"4000\">Availability capped</Warning></Success>" +
                "</AvailRateUpdateRS>";

            var response = (AvailRateUpdateRS)new XmlSerializer(typeof(AvailRateUpdateRS)).Deserialize(new StringReader(xml));

            // Error and Success come through one choice array and are picked apart by type; the
            // code attribute is parsed to a number, while the element text lands in Value.
            var error = Assert.Single(response.Items.OfType<AvailRateUpdateRSError>());
            Assert.Equal(3202, error.code);
            Assert.Equal("Rate plan 200A is not active", error.Value);
            var warning = Assert.Single(response.Items.OfType<AvailRateUpdateRSSuccess>().Single().Warning);
            Assert.Equal(4000, warning.code);
        }
    }
}
