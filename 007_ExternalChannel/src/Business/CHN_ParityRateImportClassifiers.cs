using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using CommonTraceLog;
using ExternalChannel.CHNExceptions;
using ExternalChannelsCommon;

namespace ExternalChannel.Business
{
    /// <summary>
    /// Reads the room types and rate plans of a ParityRate hotel with an OTA_HotelRoomListRQ, sent
    /// in the same SOAP envelope as the ParityRate reservations (provider user, password and API
    /// key in the header). Like the reservations, the provider (2WD or RoomCloud) picks the default
    /// URL, credentials and key. The room list carries no sources, so a sources request reads
    /// nothing.
    /// </summary>
    public class CHN_ParityRateImportClassifiers : ChannelImportClassifiersBase
    {
        #region Configuration

        public static string UrlParityRateGetClassifiersDefault2WD { get; set; }
        public static string UrlParityRateGetClassifiersDefaultRoomCloud { get; set; }
        public static string FixUserComunication2WD { get; set; }
        public static string FixUserComunicationRoomCloud { get; set; }
        public static string FixPasswordComunication2WD { get; set; }
        public static string FixPasswordComunicationRoomCloud { get; set; }
        public static string ApiKeyDefault2WD { get; set; }
        public static string ApiKeyDefaultRoomCloud { get; set; }

        #endregion

        #region Properties

        protected EParityRateChannelType ParityRateChannelType { get; set; }
        protected string UrlParityRateGetClassifiers { get; set; }
        protected string ApiKey { get; set; }

        protected override string ChannelUserCommunication
        {
            get { return ParityRateChannelType == EParityRateChannelType.TwoWayDistribution ? FixUserComunication2WD : FixUserComunicationRoomCloud; }
        }

        protected override string ChannelPassCommunication
        {
            get { return ParityRateChannelType == EParityRateChannelType.TwoWayDistribution ? FixPasswordComunication2WD : FixPasswordComunicationRoomCloud; }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// The hotel's end point and key win over the provider's defaults.
        /// </summary>
        public CHN_ParityRateImportClassifiers(string channelUser, string channelPassword, string channelHotelCode, string externalEndPoint, string channelKey, EParityRateChannelType parityRateChannelType)
            : base(channelUser, channelPassword, channelHotelCode, externalEndPoint)
        {
            ParityRateChannelType = parityRateChannelType;
            UrlParityRateGetClassifiers = !string.IsNullOrEmpty(externalEndPoint) ? externalEndPoint : parityRateChannelType == EParityRateChannelType.TwoWayDistribution ? UrlParityRateGetClassifiersDefault2WD : UrlParityRateGetClassifiersDefaultRoomCloud;
            ApiKey = !string.IsNullOrEmpty(channelKey) ? channelKey : parityRateChannelType == EParityRateChannelType.TwoWayDistribution ? ApiKeyDefault2WD : ApiKeyDefaultRoomCloud;
        }

        #endregion

        #region Communication

        /// <summary>
        /// Room types and rates come from one room list request; any other post type asks
        /// nothing and reports no answer.
        /// </summary>
        protected override bool ClassifiersRetrieveCommunication(out object retrievalResponse, EPostType postType)
        {
            retrievalResponse = null;
            if (postType != EPostType.ChannelRoomRateRQ)
                return false;

            GenericOTAMessages2012A.OTA_HotelRoomListRQ request = new GenericOTAMessages2012A.OTA_HotelRoomListRQ()
            {
                TimeStamp = DateTime.Now,
                Version = 1.0m,
                HotelRoomLists = new GenericOTAMessages2012A.HotelRoomListType[] { new GenericOTAMessages2012A.HotelRoomListType() { HotelCode = ChannelHotelCode } }
            };

            string error;
            ECode errorCode = ECode.None;
            HTTPPost(UrlParityRateGetClassifiers, request, postType, out retrievalResponse, out error, out errorCode);
            if (!string.IsNullOrEmpty(error))
                GeneralLog.TraceError(error, (Exception)null);

            return retrievalResponse != null;
        }

        protected override void AddCustomRequest(System.Net.HttpWebRequest requestObj, EPostType postType)
        {
            requestObj.ContentType = "text/xml;charset=UTF-8";
        }

        protected override string SerializeObject(object requestObj, EPostType postType)
        {
            string envelope = string.Empty;
            XmlSerializer serializer = new XmlSerializer(typeof(GenericOTAMessages2012A.OTA_HotelRoomListRQ));
            XmlDocument doc = new XmlDocument();

            using (MemoryStream memoryStream = new MemoryStream())
            {
                serializer.Serialize(memoryStream, requestObj);
                memoryStream.Position = 0;
                doc.LoadXml(new StreamReader(memoryStream).ReadToEnd());
            }

            // Only the message element goes into the body, without the serializer's declaration.
            XmlNode body = doc["OTA_HotelRoomListRQ"];
            if (body != null)
                envelope = "<soapenv:Envelope xmlns:soapenv=\"http://schemas.xmlsoap.org/soap/envelope/\" > <soapenv:Header>     <UserCredentials xmlns=\"http://www.opentravel.org/OTA/2003/05\"> <Username>" + System.Security.SecurityElement.Escape(ChannelUserCommunication) + "</Username><Password>" + System.Security.SecurityElement.Escape(ChannelPassCommunication) + "</Password><API_KEY>" + ApiKey + "</API_KEY>    </UserCredentials> </soapenv:Header> <soapenv:Body> " + body.OuterXml + "</soapenv:Body>  </soapenv:Envelope> ";

            return envelope;
        }

        /// <summary>
        /// An answer without success throws its errors as a ChannelResponseException; an answer
        /// without a room list body gives null.
        /// </summary>
        protected override object DeserializeObject(string responseObj, EPostType postType)
        {
            XmlDocument doc = new XmlDocument();
            // With no resolver, the answer cannot make the parser fetch external entities.
            doc.XmlResolver = null;
            doc.LoadXml(responseObj);

            XmlNode body = GetBodyElement("OTA_HotelRoomListRS", doc);
            if (body == null)
                return null;

            GenericOTAMessages2012A.OTA_HotelRoomListRS response;
            using (MemoryStream memoryStream = new MemoryStream(Encoding.UTF8.GetBytes(body.OuterXml)))
                response = (GenericOTAMessages2012A.OTA_HotelRoomListRS)new XmlSerializer(typeof(GenericOTAMessages2012A.OTA_HotelRoomListRS)).Deserialize(memoryStream);

            if (response != null && (response.Items == null || !response.Items.Any(x => x is GenericOTAMessages2012A.SuccessType)))
            {
                GenericOTAMessages2012A.ErrorsType errors = response.Items == null ? null : (GenericOTAMessages2012A.ErrorsType)response.Items.FirstOrDefault(x => x is GenericOTAMessages2012A.ErrorsType);
                string errorText = errors != null && errors.Error != null ? string.Join(", ", errors.Error.Select(x => x.ShortText)) : "Not found SuccessType element on OTA_HotelRoomListRS message";
                throw new ChannelResponseException(errorText);
            }

            return response;
        }

        #endregion

        #region Response

        /// <summary>
        /// Each room type becomes one room entry and, for every rate plan of its room stay, one
        /// rate entry under it, both shown as "name (code)". A room type or rate plan listed twice
        /// for the same room is added once.
        /// </summary>
        protected override bool ProcessChannelResponse(object retrievalResponse, EPostType postType)
        {
            GenericOTAMessages2012A.OTA_HotelRoomListRS response = (GenericOTAMessages2012A.OTA_HotelRoomListRS)retrievalResponse;
            if (postType != EPostType.ChannelRoomRateRQ || response == null || response.Items == null)
                return false;

            GenericOTAMessages2012A.OTA_HotelRoomListRSHotelRoomLists roomLists = (GenericOTAMessages2012A.OTA_HotelRoomListRSHotelRoomLists)response.Items.FirstOrDefault(x => x is GenericOTAMessages2012A.OTA_HotelRoomListRSHotelRoomLists);
            if (roomLists == null || roomLists.HotelRoomList == null)
                return true;

            List<DropDownElement> rooms = (List<DropDownElement>)ChannelRoomTypeList;
            List<DropDownChild> rates = (List<DropDownChild>)ChannelPriceRateList;

            foreach (GenericOTAMessages2012A.HotelRoomListType hotelRoomList in roomLists.HotelRoomList.Where(x => x.RoomStays != null))
            {
                foreach (GenericOTAMessages2012A.HotelRoomListTypeRoomStay roomStay in hotelRoomList.RoomStays.Where(x => x.RoomTypes != null))
                {
                    foreach (GenericOTAMessages2012A.RoomTypeType roomType in roomStay.RoomTypes)
                    {
                        if (!rooms.Any(x => x.Key == roomType.RoomID))
                            rooms.Add(new DropDownElement() { Key = roomType.RoomID, Value = FormatName(roomType.RoomDescription != null ? roomType.RoomDescription.Name : null, roomType.RoomID) });

                        if (roomStay.RatePlans == null)
                            continue;

                        foreach (GenericOTAMessages2012A.RatePlanType ratePlan in roomStay.RatePlans)
                        {
                            if (!rates.Any(x => x.ParentKey == roomType.RoomID && x.Key == ratePlan.RatePlanCode))
                                rates.Add(new DropDownChild() { ParentKey = roomType.RoomID, Key = ratePlan.RatePlanCode, Value = FormatName(ratePlan.RatePlanName, ratePlan.RatePlanCode) });
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// "Double (DBL)"; a missing name leaves the code alone.
        /// </summary>
        protected static string FormatName(string name, string code)
        {
            return string.IsNullOrEmpty(name) ? code : name + " (" + code + ")";
        }

        #endregion
    }
}
