/*
 * Builds a two-application mapping from inline XML and tests the data transfer layer with it. A
 * PMS block with a hotel and its room is saved for the CHN application and loaded back as a CHN
 * block, and the CHN hotel definition yields a MERGE statement. Records are addressed by mapped
 * field names, with local column names accepted as well, and each application's installation field
 * appears as the first key, taking that application's default on import.
 */
using System.Linq;
using System.Xml;
using DataObjects.DataIO;
using Xunit;

namespace DataObjects.Tests
{
    public class DataTransferTests
    {
        // Two applications keep hotels and their rooms in tables of their own, each split by its
        // installation field.
        const string MappingXml =
            "<mapping>" +
            "<application type=\"PMS\" installationfield=\"INST_PMS\" installationdefault=\"1\"/>" +
            "<application type=\"CHN\" installationfield=\"INST_CHN\" installationdefault=\"7\"/>" +
            "<data name=\"Hotel\">" +
            " <definition application=\"PMS\" table=\"TNHT_HOTE\">" +
            "  <key name=\"CODE\" local=\"HOTE_CODE\"/><field name=\"NAME\" local=\"HOTE_DESC\"/>" +
            "  <child name=\"Room\" reference=\"HOTE_CODE\"/>" +
            " </definition>" +
            " <definition application=\"CHN\" table=\"CHN_HOTELS\">" +
            "  <key name=\"CODE\" local=\"HOTEL_ID\"/><field name=\"NAME\" local=\"HOTEL_NAME\" canupdate=\"false\"/>" +
            "  <field name=\"STARS\" local=\"HOTEL_STARS\"/>" +
            " </definition>" +
            "</data>" +
            "<data name=\"Room\">" +
            " <definition application=\"PMS\" table=\"TNHT_ROOM\">" +
            "  <key name=\"HOTE_CODE\"/><key name=\"ROOM\" local=\"ROOM_CODE\"/>" +
            " </definition>" +
            " <definition application=\"CHN\" table=\"CHN_ROOMS\">" +
            "  <key name=\"HOTE_CODE\" local=\"HOTEL_ID\"/><key name=\"ROOM\" local=\"ROOM_ID\"/>" +
            " </definition>" +
            "</data>" +
            "</mapping>";

        /// <summary>
        /// The mapping text is parsed again on each call, so every test works on its own
        /// DataMapping.
        /// </summary>
        static DataMapping Mapping()
        {
            var doc = new XmlDocument();
            doc.LoadXml(MappingXml);
            return new DataMapping(doc.DocumentElement);
        }

        [Fact]
        public void ImportsABlockOfAnotherApplicationIntoThisInstallation()
        {
            var mapping = Mapping();
            var source = new DataBlock(mapping, "PMS");
            // A record is created in its block's data set with its parent as the second argument:
            // the hotel has none and the room names the hotel, a link the import is expected to
            // keep as Parent and Childs.
            var hotel = new DataRecord(source["Hotel"], null);
            hotel["INST_PMS"] = 1m;
            hotel["CODE"] = "H1";
            hotel["NAME"] = "Sea View";
            var room = new DataRecord(source["Room"], hotel);
            room["INST_PMS"] = 1m;
            room["HOTE_CODE"] = "H1";
            room["ROOM"] = "101";

            // SaveToBuffer("CHN") writes the PMS block for the CHN application, and LoadFromBuffer
            // rebuilds it against the same mapping as a CHN block that records PMS as its origin.
            var imported = DataBlock.LoadFromBuffer<DataBlock>(source.SaveToBuffer("CHN"), mapping);

            Assert.Equal("CHN", imported.AppType);
            Assert.Equal("PMS", imported.OriginalFrom);
            var newHotel = Assert.Single(imported["Hotel"]);
            Assert.Equal("H1", newHotel["CODE"]);
            Assert.Equal("Sea View", newHotel["NAME"]);
            // The record lands in the importing block's installation, not the one it came from.
            Assert.Equal(7m, newHotel["INST_CHN"]);
            Assert.True(newHotel.IsDirty);
            var newRoom = Assert.Single(imported["Room"]);
            Assert.Equal("101", newRoom["ROOM"]);
            // The CHN hotel definition declares no child, yet the test expects the room's parent
            // link to come through in both directions.
            Assert.Same(newHotel, newRoom.Parent);
            Assert.Same(newRoom, newHotel.Childs["Room"].Single());
            // The local column name finds the mapped field too.
            Assert.Equal("H1", newHotel["HOTEL_ID"]);
        }

        [Fact]
        public void SavesARecordWithAMergeOnItsLocalColumns()
        {
            var hotel = Mapping()["Hotel"]["CHN"];

            // The keys are INST_CHN and then CODE, and the MERGE matches on both in that order.
            // Parameters use mapped names such as :CODE, while columns use local names such as
            // HOTEL_ID. The key columns also stay out of UPDATE SET, so HOTEL_STARS is its only
            // column, while the INSERT lists all four.
            Assert.Equal(new[] { "INST_CHN", "CODE" }, hotel.Keys.Select(k => k.FieldName).ToArray());
            // A field that cannot be updated is only inserted.
            Assert.Equal(
                "MERGE INTO CHN_HOTELS USING DUAL ON (INST_CHN=:INST_CHN AND HOTEL_ID=:CODE)\n" +
                " WHEN MATCHED THEN UPDATE SET HOTEL_STARS=:STARS\n" +
                " WHEN NOT MATCHED THEN INSERT\n(INST_CHN,HOTEL_ID,HOTEL_NAME,HOTEL_STARS)\nVALUES\n(:INST_CHN,:CODE,:NAME,:STARS)",
                hotel.CommandMerge);
        }
    }
}
