/*
 * Holds Expedia channel classes for reservation import and classifier import. The two reservation
 * importers differ only in how each reservation is created, cloud or HTML5. The cloud importer
 * adds a special-requests conversion check after the base checks pass. The classifier importer
 * sends a ProductAvailRateRetrievalRQ with fixed credentials and the hotel id, then turns the
 * response into room-type and rate-plan dropdown lists. Its serialization hooks act only for the
 * ChannelRoomRateRQ post type. Any other post type gets an empty string or null.
 */
using DataObjects;
using ExpediaMessages2015;
using ExpediaMessages2015.PAR;
using ExternalChannel.CHNExceptions;
using ExternalChannel.Data;
using ExternalChannelsCommon;
using NewCentralApiClient;
using OTA_EGDSMessages;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Web.Services.Protocols;
using System.Xml;
using System.Xml.Serialization;
using WebBusiness;
using WSCloudSupport;
using Newtonsoft.Json;

namespace ExternalChannel.Business
{
    /// <summary>
    /// Expedia reservation importer for the cloud path; the HTML5 importer below also inherits from
    /// it.
    /// </summary>
    public class CHN_ExpediaImportReservationsCloud : CHN_ExpediaImportReservations
    {
        public CHN_ExpediaImportReservationsCloud(HotelChannel hotel, ChannelConfigurationDefault defaultConfigurations, DateTime dateTimeNow, string lblVersion, string version)
            : base(hotel, defaultConfigurations, dateTimeNow, lblVersion, version)
        {
            
        }

        protected override void MakeIndividualReservations(KeyValuePair<int, int> index)
        {
            // Each index pair is handed to the cloud creation routine instead of the base
            // behaviour.
            MakeIndividualReservationsInCloud(index);
        }

        protected override void CheckReservationConversions(ChannelReservationInformation reseObj)
        {
            base.CheckReservationConversions(reseObj);
            // Special requests are checked only when the base conversions left no error, so a
            // reservation already flagged keeps its first error code.
            if (reseObj.ErrorCode == ChannelReservationInformation.EError.None) CheckSpecialRequestsConversion(reseObj);
        }
    }

    /// <summary>
    /// Inherits the cloud conversion checks, special requests included, but creates reservations
    /// through the HTML5 routine.
    /// </summary>
    public class CHN_ExpediaImportReservationsHTML5 : CHN_ExpediaImportReservationsCloud
    {
        public CHN_ExpediaImportReservationsHTML5(HotelChannel hotel, ChannelConfigurationDefault defaultConfigurations, DateTime dateTimeNow, string lblVersion, string version)
            : base(hotel, defaultConfigurations, dateTimeNow, lblVersion, version)
        {
            
        }

        protected override void MakeIndividualReservations(KeyValuePair<int, int> index)
        {
            MakeIndividualReservationsInHTML5(index);
        }
    }

    public class CHN_ExpediaImportClassifiers : ChannelImportClassifiersBase
    {
        protected string FixUserComunication { get; set; }
        protected string FixPasswordComunication { get; set; }
        protected string UrlExpediaGetClassifiers { get; set; }
        protected int TimeOutGetClassifiers { get; set; }

        public CHN_ExpediaImportClassifiers(string channelUser, string channelPassword, string channelHotelCode, string externalEndPoint, Dictionary<EUrlType, string> specificUrls, ChannelConfigurationDefault defaultConfigurations, int? timeout)
            : base(channelUser, channelPassword, channelHotelCode, externalEndPoint)
        {
            string classifiersExpediaUrl = string.Empty;
            if (specificUrls != null && specificUrls.Any())
            {
                // Only the AskExternalRoomRate entry is read as the classifier URL; any other
                // entries are ignored.
                if (specificUrls.TryGetValue(EUrlType.AskExternalRoomRate, out string value)) classifiersExpediaUrl = value;
            }
            // An explicit timeout wins over the default, including a value of 0.
            TimeOutGetClassifiers = timeout ?? defaultConfigurations.TimeOutGetClassifiers;
            // A missing or empty AskExternalRoomRate URL falls back to the default
            // UrlGetClassifiers.
            UrlExpediaGetClassifiers = !string.IsNullOrEmpty(classifiersExpediaUrl) ? classifiersExpediaUrl : defaultConfigurations.UrlGetClassifiers;
            FixUserComunication = defaultConfigurations.FixUserComunication;
            FixPasswordComunication = defaultConfigurations.FixPasswordComunication;
        }

        protected override void AddCustomRequest(HttpWebRequest requestObj, ChannelComunicationBase.EPostType postType)
        {
            // Every request is marked text/xml, whatever the post type.
            requestObj.ContentType = "text/xml";
        }

        protected override bool ClassifiersRetrieveCommunication(out object retrievalResponse, ChannelComunicationBase.EPostType postType)
        {
            retrievalResponse = null;

            ProductAvailRateRetrievalRQ requestModel = new ProductAvailRateRetrievalRQ();
            requestModel.Authentication = new ProductAvailRateRetrievalRQAuthentication();
            requestModel.Authentication.username = FixUserComunication;
            requestModel.Authentication.password = FixPasswordComunication;
            // ChannelHotelCode must be numeric, e.g. "12345" becomes 12345; anything else makes
            // int.Parse throw, which ClassifiersRetrieveInformation logs and wraps as
            // ChannelCommunicationException.
            requestModel.Hotel = new ProductAvailRateRetrievalRQHotel { id = int.Parse(ChannelHotelCode) };

            // Options returned
            requestModel.ParamSet = new ProductAvailRateRetrievalRQParamSet();
            // Asks only for active products and for rate links on them.
            ProductAvailRateRetrievalRQParamSetProductRetrieval paramsSetOptions = new ProductAvailRateRetrievalRQParamSetProductRetrieval
            {
                productStatusSpecified = true,
                productStatus = ProductAvailRateRetrievalRQParamSetProductRetrievalProductStatus.Active,
                returnRateLinkSpecified = true,
                returnRateLink = true
            };
            requestModel.ParamSet.Item = paramsSetOptions;

            string xmlSent;
            ECode eCode = ECode.None;

            bool responseOK = HTTPPost(UrlExpediaGetClassifiers, TimeOutGetClassifiers, requestModel, postType, out retrievalResponse, out xmlSent, out eCode);

            // Success is judged only by whether a response object came back.
            if (retrievalResponse != null) return true;
            return false;
        }

        protected override object DeserializeObject(string responseObj, ChannelComunicationBase.EPostType postType)
        {
            XmlDocument xmlDoc = new XmlDocument();
            object responseModel = null;
            XmlSerializer responseSerializer = null;
            // Only ChannelRoomRateRQ has a response type; for any other post type, or an empty
            // response body, null is returned.
            if (postType == ChannelComunicationBase.EPostType.ChannelRoomRateRQ)
            {
                responseSerializer = new XmlSerializer(typeof(ProductAvailRateRetrievalRS));
            }
            UTF8Encoding utfEncoding = new UTF8Encoding();
            if (responseSerializer != null && !string.IsNullOrEmpty(responseObj))
            {
                // The response text is encoded to UTF-8 bytes and read back by the serializer from
                // a memory stream.
                byte[] buffer = utfEncoding.GetBytes(responseObj);
                MemoryStream stream = new MemoryStream(buffer);
                XmlTextWriter writer = new XmlTextWriter(stream, System.Text.Encoding.UTF8);
                responseModel = responseSerializer.Deserialize(stream);
            }
            return responseModel;
        }

        protected override string SerializeObject(object requestObj, ChannelComunicationBase.EPostType postType)
        {
            string xmlSent = string.Empty;
            XmlSerializer serializerXML = null;
            XmlDocument xmlDoc = new XmlDocument();
            XmlNode annotationsXmlNode = null;
            // Only ChannelRoomRateRQ gets a serializer; for other post types the method returns an
            // empty string.
            if (postType == ChannelComunicationBase.EPostType.ChannelRoomRateRQ) serializerXML = new XmlSerializer(typeof(ProductAvailRateRetrievalRQ));
            if (serializerXML != null)
            {
                MemoryStream stream;
                stream = new MemoryStream();
                serializerXML.Serialize(stream, requestObj);
                // The stream is rewound so the reader gets the whole serialized document instead
                // of nothing.
                stream.Position = 0;
                StreamReader reader = new StreamReader(stream);
                xmlSent = reader.ReadToEnd();
            }
            return xmlSent;
        }

        /// <summary>
        /// Turns a ProductAvailRateRetrievalRS back into XML text so ClassifiersRetrieveInformation
        /// can show the raw channel answer.
        /// </summary>
        protected virtual string CreateChannelResponseSerializer(object responseObj)
        {
            XmlSerializer serializer = null;
            serializer = new XmlSerializer(typeof(ProductAvailRateRetrievalRS));
            MemoryStream stream;
            stream = new MemoryStream();
            serializer.Serialize(stream, responseObj);
            stream.Position = 0;
            StreamReader reader = new StreamReader(stream);
            string xmlresponse = reader.ReadToEnd();
            return xmlresponse;
        }

        protected override bool ProcessChannelResponse(object retrievalResponse, ChannelComunicationBase.EPostType postType)
        {
            bool thereAreValues = false;
            var availResponse = (ProductAvailRateRetrievalRS)retrievalResponse;
            // Any error item makes the whole response rejected: the method returns false and the
            // lists stay untouched.
            if (availResponse != null && availResponse.Items != null && !availResponse.Items.Any(x => x is ProductAvailRateRetrievalRSError))
            {
                thereAreValues = true;
                // Only product lists that have room types are walked; a room appearing in several
                // product lists is added once per list.
                foreach (ProductAvailRateRetrievalRSProductList product in availResponse.Items.Where(x => x is ProductAvailRateRetrievalRSProductList && ((ProductAvailRateRetrievalRSProductList)x).RoomType != null && ((ProductAvailRateRetrievalRSProductList)x).RoomType.Any()))
                {
                    // Rooms without rate plans are skipped, so every listed room has at least one
                    // rate child.
                    foreach (var room in product.RoomType.Where(x => x.RatePlan != null && x.RatePlan.Any()))
                    {
                        ((List<DropDownElement>)ChannelRoomTypeList).Add(new DropDownElement()
                        {
                            Key = room.id,
                            Value = room.name+" ("+room.id+")"
                        });
                        // Each rate is linked to its room by ParentKey and labelled with its
                        // acquisition type, e.g. a Direct rate "Standard" with id 200 becomes "(D)
                        // Standard (200)", LAR gets "(L) ", any other type gets no prefix.
                        foreach (var rate in room.RatePlan)
                        {
                            ((List<DropDownChild>)ChannelPriceRateList).Add(new DropDownChild
                            {
                                ParentKey = room.id,
                                Key = rate.id,
                                Value = (rate.rateAcquisitionType == ProductAvailRateRetrievalRSProductListRoomTypeRatePlanRateAcquisitionType.Direct ? "(D) " : rate.rateAcquisitionType == ProductAvailRateRetrievalRSProductListRoomTypeRatePlanRateAcquisitionType.LAR ? "(L) " : string.Empty) + rate.name + " (" + rate.id+ ")"
                            });
                        }
                    }
                }
            }
            // True whenever the response had items and no error, even if no room passed the
            // filters.
            return thereAreValues;
        }

        /// <summary>
        /// Returns the channel response as readable XML for inspection rather than filling the
        /// lists. A failed call is logged and rethrown as ChannelCommunicationException. A missing
        /// response yields "No external communication".
        /// </summary>
        public virtual string ClassifiersRetrieveInformation(ChannelComunicationBase.EPostType postType)
        {
            string responseInformation = string.Empty;
            object channelResponse = null;
            bool responseOK = false;
            try
            {
                responseOK = ClassifiersRetrieveCommunication(out channelResponse, postType);
            }
            catch (Exception Ex)
            {
                CommonTraceLog.GeneralLog.TraceError("Exception while 'ClassifiersRetrieveCommunication' from ExternalChannel: ", Ex);
                throw new ChannelCommunicationException(Ex.ToString(), Ex);
            }

            if (responseOK)
            {
                try
                {
                    // The text is the header line, then the re-serialized XML, then a blank line.
                    responseInformation += "Channel response \n";
                    responseInformation += "\n" + CreateChannelResponseSerializer(channelResponse);
                    responseInformation += "\n\n";
                }
                catch (Exception exc)
                {
                    CommonTraceLog.GeneralLog.TraceError("Unexpected error: ", exc);
                    throw exc;
                }
            }
            else responseInformation += "No external communication";
            return responseInformation;
        }
    }
}
