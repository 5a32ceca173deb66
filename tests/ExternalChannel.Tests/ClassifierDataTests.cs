/*
 * Checks how GetRoomTypeData gathers a hotel's classifier lists from the PMS and the channel. A
 * local listener answers with canned replies: SOAP envelopes for the PMS's hotel data and
 * entities, and a product list for the channel's product URL. RoomTypes makes the call with the
 * hotel's codes, and Items flattens each returned list to 'key=value' strings for comparison. The
 * tests cover a full answer, a channel that gives no reply, and a cloud PMS hotel read through its
 * nomenclatures.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ExternalChannel.Business;
using ExternalChannel.Tests.Support;
using ExternalChannelsCommon;
using WNHCommon.Objects;
using Xunit;

namespace ExternalChannel.Tests
{
    /// <summary>
    /// The back office reads a hotel's classifiers from the PMS and the channel (the Get*Data
    /// family, through GetRoomTypeData).
    /// </summary>
    public class ClassifierDataTests
    {
        /// <summary>
        /// Wraps a body in a SOAP 1.1 envelope, the xmlsoap envelope namespace.
        /// </summary>
        static string Soap(string body)
        {
            return "<?xml version='1.0' encoding='utf-8'?><soap:Envelope xmlns:soap='http://schemas.xmlsoap.org/soap/envelope/'><soap:Body>" + body + "</soap:Body></soap:Envelope>";
        }

        /// <summary>
        /// One price rate and two room types. The expected 'DBL=Double room' shows that the code
        /// becomes the Key and the description becomes the Value.
        /// </summary>
        const string PmsData = "<GetHotelsCompleteDataResponse xmlns='http://www.AlmeVo.com/'><GetHotelsCompleteDataResult><StatusCode>0</StatusCode><HotelsSuccessfully><ResponseCompleteData>"
            + "<PriceRatesList><PriceRate><PriceRateCode>BAR</PriceRateCode><PriceRateDescription>Best rate</PriceRateDescription></PriceRate></PriceRatesList>"
            + "<RoomTypesList><RoomType><RoomTypeCode>DBL</RoomTypeCode><RoomTypeDescription>Double room</RoomTypeDescription></RoomType>"
            + "<RoomType><RoomTypeCode>SUI</RoomTypeCode><RoomTypeDescription>Suite</RoomTypeDescription></RoomType></RoomTypesList>"
            + "</ResponseCompleteData></HotelsSuccessfully></GetHotelsCompleteDataResult></GetHotelsCompleteDataResponse>";

        /// <summary>
        /// The single entity expected back in EntityList as 'TO1=Tour operator'.
        /// </summary>
        const string PmsEntities = "<FindEntitiesResponse xmlns='http://www.AlmeVo.com/'><FindEntitiesResult><StatusCode>0</StatusCode><Entities>"
            + "<ResponseEntity><EntityCode>TO1</EntityCode><EntityDescription>Tour operator</EntityDescription></ResponseEntity>"
            + "</Entities></FindEntitiesResult></FindEntitiesResponse>";

        /// <summary>
        /// Room type 2002 has no rate plans and is absent from the expected ChannelRoomTypeList, so
        /// a channel room type without rate plans is left out. Channel names get their id appended,
        /// as 'Standard (3001)'.
        /// </summary>
        const string ChannelProducts = "<?xml version='1.0' encoding='UTF-8'?><ProductAvailRateRetrievalRS xmlns='http://www.expediaconnect.com/EQC/PAR/2013/07'><ProductList>"
            + "<RoomType id='2001' name='Double'><RatePlan id='3001' name='Standard' rateAcquisitionType='SellRate'/><RatePlan id='3002' name='Flexible' rateAcquisitionType='SellRate'/></RoomType>"
            + "<RoomType id='2002' name='Closed'/>"
            + "</ProductList></ProductAvailRateRetrievalRS>";

        static RoomTypeGetData RoomTypes(ExternalChannelCommunication echn, PublicCallHotel hotel, string channelUrl, EDataType dataType)
        {
            // Only the AskExternalRoomRate URL is given, and the channel's product list is fetched
            // from it.
            var urls = new Dictionary<EUrlType, string> { { EUrlType.AskExternalRoomRate, channelUrl } };
            // The group code fills two positional slots, with the channel hotel user, a fixed
            // password, the hotel and channel hotel codes and the hotel id. dataType selects PMS
            // lists only or all lists.
            return echn.GetRoomTypeData(EChannelType.Expedia, EHotelType.AlmeVoPMS, null, hotel.Group.Code, hotel.Group.Code, hotel.Channel.ChannelHotelUser, "pass",
                hotel.Hotel.HotelCode, hotel.Channel.ChannelHotelCode, null, null, null, hotel.Id, null, EFastbookingExportType.None, urls, EParityRateChannelType.TwoWayDistribution, 30000, null, dataType);
        }

        static string[] Items(System.Collections.IEnumerable list)
        {
            // Cast throws if any element is not a DropDownElement, and a null list throws
            // ArgumentNullException, so only tests expecting a list call this.
            return list.Cast<DropDownElement>().Select(x => x.Key + "=" + x.Value).ToArray();
        }

        [Fact]
        public void TheRoomTypesOfTheSoapPmsAndOfTheChannelComeBackForTheMappingScreen()
        {
            using (var listener = new ChannelListener())
            using (var hotel = new PublicCallHotel(EChannelType.Expedia, EHotelType.AlmeVoPMS, listener.BaseUrl, c => c.ChannelHotelCode = new Random().Next(100000, 999999).ToString()))
            {
                // Keys match the SOAP action name for PMS calls and the last path segment of the
                // channel URL passed to RoomTypes.
                listener.Replies["GetHotelsCompleteData"] = Soap(PmsData);
                listener.Replies["FindEntities"] = Soap(PmsEntities);
                listener.Replies["parr"] = ChannelProducts;

                RoomTypeGetData data = RoomTypes(Echn.Create(listener.BaseUrl), hotel, listener.BaseUrl + "parr", EDataType.All);

                Assert.Equal(new[] { "DBL=Double room", "SUI=Suite" }, Items(data.RoomTypeList));
                Assert.Equal(new[] { "BAR=Best rate" }, Items(data.PriceRateList));
                Assert.Equal(new[] { "TO1=Tour operator" }, Items(data.EntityList));
                Assert.Equal(new[] { "2001=Double (2001)" }, Items(data.ChannelRoomTypeList));
                Assert.Equal(new[] { "3001=Standard (3001)", "3002=Flexible (3002)" }, Items(data.ChannelPriceRateList));
                // 0 here goes with the channel lists having been read.
                Assert.Equal(0, data.GettingChannelDataStatus);
                // Exactly one GetHotelsCompleteData call is expected, and its body must carry the
                // hotel code.
                var pms = listener.Requests.Single(r => r.SoapAction.EndsWith("/GetHotelsCompleteData")).Body;
                Assert.Contains(hotel.Hotel.HotelCode, pms);
                // The random channel hotel code must appear as id="…" in the body sent to the
                // channel URL, so that code reaches the channel.
                Assert.Contains("id=\"" + hotel.Channel.ChannelHotelCode + "\"", listener.Requests.Single(r => r.Path.EndsWith("/parr")).Body);
            }
        }
            /// <summary>
            /// No 'parr' reply is set, so the channel call fails. The PMS lists still come back,
            /// ChannelRoomTypeList stays null and GettingChannelDataStatus is 1.
            /// </summary>
            [Fact]
        public void AChannelThatDoesNotAnswerLeavesThePmsListsAndMarksTheChannelData()
        {
            using (var listener = new ChannelListener())
            using (var hotel = new PublicCallHotel(EChannelType.Expedia, EHotelType.AlmeVoPMS, listener.BaseUrl, c => c.ChannelHotelCode = new Random().Next(100000, 999999).ToString()))
            {
                listener.Replies["GetHotelsCompleteData"] = Soap(PmsData);
                listener.Replies["FindEntities"] = Soap(PmsEntities);
                var echn = Echn.Create(listener.BaseUrl);

                RoomTypeGetData data = RoomTypes(echn, hotel, listener.BaseUrl + "parr", EDataType.All);
                // EDataType.PMS asks for PMS lists only, so across both calls the channel URL is
                // requested once, by the All call.
                RoomTypeGetData pmsOnly = RoomTypes(echn, hotel, listener.BaseUrl + "parr", EDataType.PMS);

                Assert.Equal(new[] { "DBL=Double room", "SUI=Suite" }, Items(data.RoomTypeList));
                Assert.Null(data.ChannelRoomTypeList);
                Assert.Equal(1, data.GettingChannelDataStatus);
                Assert.Equal(new[] { "DBL=Double room", "SUI=Suite" }, Items(pmsOnly.RoomTypeList));
                Assert.Single(listener.Requests, r => r.Path.EndsWith("/parr"));
            }
        }
            /// <summary>
            /// For a cloud PMS hotel the room types and rates come from one GetNomenclatures reply
            /// sent to the group's cloud endpoint. RatePlanList holds five fixed meal plans, keyed
            /// 1 to 5, although the reply carries no such list.
            /// </summary>
            [Fact]
        public void ForACloudPmsHotelTheListsComeFromItsNomenclaturesWithTheMealPlansTheExportsReadBack()
        {
            using (var listener = new ChannelListener())
            using (var hotel = new PublicCallHotel(EChannelType.Expedia, EHotelType.AlmeVoCloudPMS, listener.BaseUrl + "cloud"))
            {
                // The namespace the nomenclature reply must use to be read.
                const string Svc = "https://AlmeVo/Web/Services/";
                listener.Replies["GetNomenclatures"] = Soap("<NomenclatureRequest xmlns='" + Svc + "'><Nomenclatures>"
                    + "<KeyValueIDCollectionResponseOfNomenclatureID><ID>RoomTypes</ID><Items><KeyValueResponseOfNomenclatureID><Key>DBL</Key><Value>Double room</Value></KeyValueResponseOfNomenclatureID></Items></KeyValueIDCollectionResponseOfNomenclatureID>"
                    + "<KeyValueIDCollectionResponseOfNomenclatureID><ID>PriceRate</ID><Items><KeyValueResponseOfNomenclatureID><Key>BAR</Key><Value>Best rate</Value></KeyValueResponseOfNomenclatureID></Items></KeyValueIDCollectionResponseOfNomenclatureID>"
                    + "</Nomenclatures><Errors /></NomenclatureRequest>");

                // The group's cloud endpoint and the 'cu'/'cp' credentials are passed, with no URL
                // dictionary. EDataType.PMS keeps the channel out.
                RoomTypeGetData data = Echn.Create(listener.BaseUrl).GetRoomTypeData(EChannelType.Expedia, EHotelType.AlmeVoCloudPMS, hotel.Group.CloudEndPoint, "cu", "cp", "user", "pass",
                    hotel.Hotel.HotelCode, hotel.Channel.ChannelHotelCode, null, null, null, hotel.Id, null, EFastbookingExportType.None, null, EParityRateChannelType.TwoWayDistribution, 30000, null, EDataType.PMS);

                Assert.Equal(new[] { "DBL=Double room" }, Items(data.RoomTypeList));
                Assert.Equal(new[] { "BAR=Best rate" }, Items(data.PriceRateList));
                Assert.Equal(new[] { "1=RoomOnly", "2=BedBreakfast", "3=HalfBoard", "4=FullBoard", "5=AllInclusive" }, Items(data.RatePlanList));
                // Every request goes to the cloud path and names the hotel code in HotelId.
                Assert.All(listener.Requests, call => Assert.EndsWith("/cloud", call.Path));
                Assert.All(listener.Requests, call => Assert.Contains("<HotelId>" + hotel.Hotel.HotelCode + "</HotelId>", call.Body));
            }
        }
    }
}
