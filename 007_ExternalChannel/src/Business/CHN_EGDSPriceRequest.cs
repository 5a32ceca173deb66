/*
 * Sends a hotel rate plan price request to one external channel as an OTA SOAP call and turns the
 * reply into this system's own OTA_HotelRatePlanRS. ChannelPriceRequest rebuilds the incoming
 * request with the channel's hotel code and passes it to the base class's HTTPPost as
 * EPostType.BookingRetrievalRQ. SerializeObject and DeserializeObject convert between OTA objects
 * and SOAP text. CreateResponse maps a successful reply back to the local hotel code and tags
 * every rate plan with the channel type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using OTA_EGDSMessages.OTA_2012A;
using System.IO;
using System.Xml.Serialization;
using ExternalChannel.Data;
using ExternalChannelsCommon;

namespace ExternalChannel.Business
{
    public class CHN_EGDSPriceRequest : ChannelPriceRequestBase
    {
        /// <summary>
        /// Default endpoint shared by all instances; the constructor reads it once, so setting
        /// UrlEGDSPriceRequest affects only instances created afterwards.
        /// </summary>
        private static string _urlEGDSPriceRequest = "https://democm.e-gds.com/WebService/EgdsAvailService.asmx?op=OTA_HotelRatePlan";
        private readonly string _urlPriceRequest;

        public CHN_EGDSPriceRequest(HotelChannel hotel)
            : base(hotel)
        {
            // A hotel with its own endpoint overrides the URL for this request only.
            _urlPriceRequest = !string.IsNullOrEmpty(hotel.ExternalTwoWayEndPoint) ? (hotel.ExternalTwoWayEndPoint + "?op=OTA_HotelRatePlan") : UrlEGDSPriceRequest;
        }

        public static string UrlEGDSPriceRequest { get => _urlEGDSPriceRequest; set => _urlEGDSPriceRequest = value; }

        /// <summary>
        /// Loads the whole SOAP text, takes out the OTA_HotelRatePlanRS element found by
        /// GetBodyElement, re-encodes its outer XML as UTF-8 bytes and deserializes that. It
        /// returns null when the element is not found, and LoadXml throws on text that is not
        /// well-formed XML.
        /// </summary>
        protected override Object DeserializeObject(string responseObj, EPostType postType)
        {
            XmlDocument xmlObj = new XmlDocument();
            xmlObj.LoadXml(responseObj);
            Object obj = null;
            XmlSerializer serializer = new XmlSerializer(typeof(OTA_HotelRatePlanRS));
            XmlNode xnodeSoapBody = GetBodyElement("OTA_HotelRatePlanRS", xmlObj);
            UTF8Encoding encoding = new UTF8Encoding();
            if (serializer != null && xnodeSoapBody != null)
            {
                MemoryStream memStr = new MemoryStream(encoding.GetBytes(xnodeSoapBody.OuterXml));
                XmlTextWriter writer = new XmlTextWriter(memStr, Encoding.UTF8);
                obj = serializer.Deserialize(memStr);
            }
            return obj;
        }

        /// <summary>
        /// Wraps the serialized request in a SOAP envelope whose header carries the communication
        /// credentials.
        /// </summary>
        protected override string SerializeObject(Object requestObj, EPostType postType)
        {
            string requestBody = string.Empty;
            XmlSerializer serializer = new XmlSerializer(typeof(OTA_HotelRatePlanRQ));
            XmlDocument doc = new XmlDocument();
            XmlNode node = null;
            if (serializer != null)
            {
                MemoryStream memStr = new MemoryStream();
                serializer.Serialize(memStr, requestObj);
                memStr.Position = 0;
                StreamReader sr = new StreamReader(memStr);
                var str = sr.ReadToEnd();
                doc.LoadXml(str);
                // Only BookingRetrievalRQ selects the root node, so any other post type leaves
                // node null and yields an empty string.
                if (postType == EPostType.BookingRetrievalRQ)
                    node = doc["OTA_HotelRatePlanRQ"];
                if (node != null)
                {
                    // The credentials are escaped so that markup characters cannot break the
                    // envelope; a password of a&b is sent as a&amp;b.
                    requestBody = "<?xml version='1.0' encoding='utf-8'?> " +
                        "  <soap:Envelope xmlns:xsi='http://www.w3.org/2001/XMLSchema-instance' " +
                        " xmlns:xsd='http://www.w3.org/2001/XMLSchema' " +
                        " xmlns:soap='http://schemas.xmlsoap.org/soap/envelope/'>" +
                        "     <soap:Header>" +
                        "       <UserCredentials xmlns='http://www.opentravel.org/OTA/2003/05'>" +
                        "         <Username>" + System.Security.SecurityElement.Escape(GetComunicationUser()) + "</Username>" +
                        "         <Password>" + System.Security.SecurityElement.Escape(GetComunicationPassword()) + "</Password>" +
                        "       </UserCredentials>" +
                        "     </soap:Header>" +
                        "     <soap:Body>" + node.OuterXml +
                        "     </soap:Body>" +
                        "   </soap:Envelope>";
                }
            }
            return requestBody;
        }

        /// <summary>
        /// Sends a copy of the request rather than the caller's object, so the caller's rate plans
        /// keep their own hotel references and extension lists.
        /// </summary>
        protected override bool ChannelPriceRequest(OTA_HotelRatePlanRQ channelPriceRQ, out Object retrievalResponse, out string error, out ECode errorCode)
        {
            retrievalResponse = null;
            error = string.Empty;
            errorCode = ECode.None;

            OTA_HotelRatePlanRQ reservation = new OTA_HotelRatePlanRQ();
            reservation.Version = 1.0M;
            reservation.TimeStamp = DateTime.Now;
            // A new GUID is appended to the caller's identifier, so two calls with the same
            // incoming identifier still send different ones.
            reservation.TransactionIdentifier = channelPriceRQ.TransactionIdentifier + Guid.NewGuid().ToString();

            if (channelPriceRQ.RatePlans != null && channelPriceRQ.RatePlans.Length > 0)
            {
                List<OTA_HotelRatePlanRQRatePlan> lRatePlans = new List<OTA_HotelRatePlanRQRatePlan>();

                OTA_HotelRatePlanRQRatePlan eRatePlan = null;
                List<Object> lTPA_Extensions = null;

                foreach (OTA_HotelRatePlanRQRatePlan oRRatePlan in channelPriceRQ.RatePlans)
                {
                    eRatePlan = new OTA_HotelRatePlanRQRatePlan();
                    eRatePlan.DateRange = oRRatePlan.DateRange;
                    // The hotel reference is replaced with the channel's own code for this hotel;
                    // any hotel reference on the incoming plan is dropped.
                    eRatePlan.HotelRef = new OTA_HotelRatePlanRQRatePlanHotelRef() { HotelCode = _hotel.ChannelHotelCode };
                    eRatePlan.RatePlanCandidates = oRRatePlan.RatePlanCandidates;

                    eRatePlan.TPA_Extensions = new TPA_ExtensionsType();
                    lTPA_Extensions = new List<Object>();

                    // Extensions are kept in this order: room type candidates, then guest counts,
                    // then mappings, and every other kind is dropped. Each incoming rate plan
                    // needs a non-null TPA_Extensions with its Items.
                    foreach (var item in oRRatePlan.TPA_Extensions.Items.Where(x => x is OTA_HotelRatePlanRQRoomTypeCandidatesType))
                        lTPA_Extensions.Add(item);
                    foreach (var item in oRRatePlan.TPA_Extensions.Items.Where(x => x is GuestCountType))
                        lTPA_Extensions.Add(item);
                    foreach (var item in oRRatePlan.TPA_Extensions.Items.Where(x => x is TPAMapping))
                        lTPA_Extensions.Add(item);

                    eRatePlan.TPA_Extensions.Items = lTPA_Extensions.ToArray();

                    lRatePlans.Add(eRatePlan);
                }

                reservation.RatePlans = lRatePlans.ToArray();
            }

            bool bSend = HTTPPost(_urlPriceRequest, reservation, EPostType.BookingRetrievalRQ, out retrievalResponse, out error, out errorCode);
            // Success is decided by whether a response object came back, not by the value HTTPPost
            // returns.
            return retrievalResponse != null;
        }

        protected override OTA_HotelRatePlanRS CreateResponse(object retrieval)
        {
            OTA_HotelRatePlanRS egdsRes = (OTA_HotelRatePlanRS)retrieval;

            OTA_HotelRatePlanRS channelRS = new OTA_HotelRatePlanRS();
            channelRS.Version = 1;
            channelRS.TimeStampSpecified = egdsRes.TimeStampSpecified;
            channelRS.TimeStamp = egdsRes.TimeStamp;
            // The reply carries the base class's _transactionIdentifier, not the identifier with
            // the GUID that was sent to the channel.
            channelRS.TransactionIdentifier = _transactionIdentifier;

            // Rate plans are rewritten only when the reply contains a SuccessType item; otherwise
            // the items, such as errors, pass through unchanged.
            if (egdsRes != null && egdsRes.Items != null && egdsRes.Items.FirstOrDefault(x => x is SuccessType) != null)
            {
                List<Object> lExtensionItems = null;

                foreach (OTA_HotelRatePlanRSRatePlans item in egdsRes.Items.Where(x => x is OTA_HotelRatePlanRSRatePlans))
                {
                    // The channel's hotel code is cleared at the RatePlans level, and each plan
                    // then gets the local HotelCode instead.
                    item.HotelCode = null;

                    foreach (HotelRatePlanType ratePlan in item.RatePlan)
                    {
                        ratePlan.HotelRef = new HotelRatePlanTypeHotelRef() { HotelCode = _hotel.HotelCode };

                        // Each rate plan needs a non-null TPA_Extensions with Items here; the
                        // channel type marker is appended after the existing items.
                        lExtensionItems = ratePlan.TPA_Extensions.Items.ToList<Object>();
                        lExtensionItems.Add(new TPAChannelType() { ChannelType = ExternalChannelsCommon.EChannelType.EGDS });
                        ratePlan.TPA_Extensions.Items = lExtensionItems.ToArray();
                    }
                }
            }

            // These are the same items modified in place above, so the rewritten plans are what
            // the caller receives.
            channelRS.Items = egdsRes.Items;

            return channelRS;
        }
    }
}
