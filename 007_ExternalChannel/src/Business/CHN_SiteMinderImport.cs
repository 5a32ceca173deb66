/*
 * Imports reservations from an OTA-style SOAP booking channel. BookingRetrieveCommunication posts
 * an OTA_ReadRQ, DeserializeObject takes the OTA_ResRetrieveRS out of the SOAP body, and
 * CreateReservationList turns each HotelReservation into ChannelReservationInformation entries:
 * one per room, or a single cancellation or error entry. CreateChannelReservationInformation
 * drives that conversion through the Build helpers. It calls CheckInformedPrices first, because
 * service and rate prices are read against the GeneralPriceType that method sets. ListRese and
 * ListReseIndex must be filled before BuildBookingConfirmationObject and SendBookingConfirmation
 * report each group back in an OTA_NotifReportRQ.
 */
#region using

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;
using ExternalChannel.Business;
using ExternalChannel.Data;
using ExternalChannelsCommon;
using GalreNex;
using SiteMinderMessages;

#endregion using

namespace ExternalChannel.Business
{
    /// <summary>
    /// Derives from ChannelImportBase, which supplies _hotel, DateTimeNow, GeneralPriceType,
    /// ListRese, ListReseIndex and HTTPPost. The overrides here give the base class this channel's
    /// message formats, credentials and parsing. GeneralPriceType is per-instance state that is
    /// rewritten for each reservation, so conversions of different reservations must not interleave
    /// on one instance.
    /// </summary>
    public class CHN_SiteMinderImport : ChannelImportBase
    {
        #region Variables Declaration

        /// <summary>
        /// Sent as the RequestorID ID in the POS of every OTA_ReadRQ, with SOURCEREQUESTORIDTYPE as
        /// its Type.
        /// </summary>
        protected const string SOURCEREQUESTORIDID = "ALMEVO";
        /// <summary>
        /// ID_Context value that, together with UniqueID Type MESSAGECONFIRMNUMBER_UNIQUEIDTYPE,
        /// marks the ID stored as ChannelMessageConfirmNumber. BuildBookingConfirmationObject sends
        /// that ID back in the confirmation's UniqueID.
        /// </summary>
        protected const string CrsMessageConfirmNumber = "MESSAGE_UNIQUE_ID";
        protected const string PmsConfirmNumber = "PmsConfirmNumber";
        /// <summary>
        /// UniqueID Type whose ID becomes ChannelReseCode on import. The confirmation reuses it as
        /// ResID_Type for the hotel-side reservation codes.
        /// </summary>
        protected string MESSAGENUMBER_UNIQUEIDTYPE = "14";
        /// <summary>
        /// UniqueID Type of the message confirmation number, used both when reading a reservation
        /// and when writing the confirmation's UniqueID.
        /// </summary>
        protected string MESSAGECONFIRMNUMBER_UNIQUEIDTYPE = "16";
        protected string SOURCEREQUESTORIDTYPE = "22";
        /// <summary>
        /// Compared with UniqueID[0].Type of non-personal guest profiles in BuildGuestInformation,
        /// to recognise a company or a travel agency profile.
        /// </summary>
        private const string COMPANYPROFILE = "4";
        private const string TRAVELAGENCY = "5";
        /// <summary>
        /// ProfileType values matched by string equality. CUSTOMERPROFILETYPE selects guest and
        /// booker profiles; TRAVELAGENCYPROFILETYPE and COMPANYPROFILETYPE select the agency and
        /// company profiles in ResGlobalInfo.
        /// </summary>
        protected const string CUSTOMERPROFILETYPE = "1";
        protected const string COMPANYPROFILETYPE = "3";
        protected const string TRAVELAGENCYPROFILETYPE = "4";
        /// <summary>
        /// ID_Context values for agency and company codes. BuildTravelAgencyGroupInformation takes
        /// an IATA entry when one exists and otherwise the first CHANNEL entry.
        /// </summary>
        protected const string IDCONTEXTIATA = "IATA";
        protected const string IDCONTEXTCHANNEL = "CHANNEL";
        /// <summary>
        /// ResID_Type of the HotelReservationID that carries the extranet name and ID.
        /// </summary>
        protected const string RESIDTYPEEXTERNAL = "14";
        /// <summary>
        /// ResStatus strings. They are read to choose new, modified or cancelled handling, and
        /// written back unchanged in the confirmation.
        /// </summary>
        protected const string HotelResStatusTypeBook = "Book";
        protected const string HotelResStatusTypeModify = "Modify";
        protected const string HotelResStatusTypeCancel = "Cancel";
        /// <summary>
        /// Credentials put into the WS-Security UsernameToken of every SOAP envelope through
        /// GetComunicationUser and GetComunicationPassword. The constructor fills them only from
        /// the default configuration, never from hotel settings.
        /// </summary>
        protected string FixUserComunication { get; set; }
        protected string FixPasswordComunication { get; set; }
        /// <summary>
        /// URL SiteMinder Get Reservations 
        /// </summary>
        protected string UrlSiteMinderGetHotelReservations { get; set; }
        /// <summary>
        /// Endpoint for OTA_NotifReportRQ confirmations in SendBookingConfirmation. It may come
        /// from the hotel's own URL list.
        /// </summary>
        protected string UrlSiteMinderHotelReservationResponse { get; set; }
        /// <summary>
        /// ExternalTimeOut bounds the confirmation post and ReservationsTimeOut the reservation
        /// pull. Both are passed to HTTPPost unchanged, in whatever unit it expects.
        /// </summary>
        protected int ExternalTimeOut { get; set; }
        protected int ReservationsTimeOut { get; set; }
        #endregion Variables Declaration

        #region Constructor

        /// <summary>
        /// Resolves every endpoint and timeout from the hotel's own setting first and the default
        /// configuration second, so a hotel needs entries only for the values it overrides.
        /// </summary>
        public CHN_SiteMinderImport(HotelChannel hotel, ChannelConfigurationDefault defaultConfigurations, DateTime dateTimeNow, string lblVersion, string version)
            : base(hotel,dateTimeNow,lblVersion,version)
        {
            string specificUrlSiteMinderGetHotelReservations = string.Empty;
            string specificUrlSiteMinderHotelReservationResponse = string.Empty;

            // TryGetValue leaves the out string null when a key is missing, and the IsNullOrEmpty
            // tests below then fall back to the defaults. An empty URL in the hotel list is
            // treated the same way.
            if (hotel.SpecificUrls != null && hotel.SpecificUrls.Any())
            {
                hotel.SpecificUrls.TryGetValue(EUrlType.GetPullReservations, out specificUrlSiteMinderGetHotelReservations);
                hotel.SpecificUrls.TryGetValue(EUrlType.ConfirmNewReservationsPull, out specificUrlSiteMinderHotelReservationResponse);
            }

            UrlSiteMinderGetHotelReservations = !string.IsNullOrEmpty(specificUrlSiteMinderGetHotelReservations) ? specificUrlSiteMinderGetHotelReservations : defaultConfigurations.UrlGetReservations;
            UrlSiteMinderHotelReservationResponse = !string.IsNullOrEmpty(specificUrlSiteMinderHotelReservationResponse) ? specificUrlSiteMinderHotelReservationResponse : defaultConfigurations.UrlReservationsConfirmation;
            FixUserComunication = defaultConfigurations.FixUserComunication;
            FixPasswordComunication = defaultConfigurations.FixPasswordComunication;
            // A hotel timeout of null uses the default. Any value set on the hotel wins, including
            // zero.
            ExternalTimeOut = hotel.TimeOutConfirmationReservations != null ? hotel.TimeOutConfirmationReservations.GetValueOrDefault() : defaultConfigurations.TimeOutConfirmationReservations;
            ReservationsTimeOut = hotel.PullReservationsTimeOut != null ? hotel.PullReservationsTimeOut.GetValueOrDefault() : defaultConfigurations.TimeOutPullReservations;
        }
        #endregion Constructor

        #region Procedures

        /// <summary>
        /// Fixed identifier reported to the base class as the creator of imported reservations.
        /// </summary>
        protected override string GetCrsCreatorId()
        {
            return "SiteMinder";
        }

        /// <summary>
        /// Builds an OTA_ReadRQ for this hotel's ChannelHotelCode and posts it to
        /// UrlSiteMinderGetHotelReservations. The deserialized OTA_ResRetrieveRS comes back in
        /// retrievalResponse for CreateReservationList.
        /// </summary>
        protected override bool BookingRetrieveCommunication(out object retrievalResponse, out string error, out ECode errorCode)
        {
            errorCode = ECode.None;
            retrievalResponse = null;
            SiteMinderMessages.WSSiteMinder.OTA_ReadRQ request = new SiteMinderMessages.WSSiteMinder.OTA_ReadRQ();
            request.Version = (decimal)1.0;
            // The echo token is derived from a new GUID on every call, through GuidExt.ToHex.
            request.EchoToken = GalreNex.GuidExt.ToHex(Guid.NewGuid());
            request.TimeStampSpecified = true;
            // SpecifyKind only relabels the local clock reading as UTC; it does not convert the
            // value.
            request.TimeStamp = DateTime.SpecifyKind(DateTime.Now, DateTimeKind.Utc);
            request.POS = new SiteMinderMessages.WSSiteMinder.SourceType[] { new SiteMinderMessages.WSSiteMinder.SourceType() { RequestorID = new SiteMinderMessages.WSSiteMinder.SourceTypeRequestorID() { Type = SOURCEREQUESTORIDTYPE, ID = SOURCEREQUESTORIDID } } };
            request.ReadRequests = new SiteMinderMessages.WSSiteMinder.OTA_ReadRQReadRequests();
            SiteMinderMessages.WSSiteMinder.OTA_ReadRQReadRequestsHotelReadRequest hotelReadRequest = new SiteMinderMessages.WSSiteMinder.OTA_ReadRQReadRequestsHotelReadRequest();
            hotelReadRequest.HotelCode = _hotel.ChannelHotelCode;
            hotelReadRequest.SelectionCriteria = new SiteMinderMessages.WSSiteMinder.OTA_ReadRQReadRequestsHotelReadRequestSelectionCriteria();
            hotelReadRequest.SelectionCriteria.SelectionTypeSpecified = true;
            // The request selects reservations with SelectionType Name and sets no other criteria,
            // so the channel decides which reservations to return.
            hotelReadRequest.SelectionCriteria.SelectionType = SiteMinderMessages.WSSiteMinder.OTA_ReadRQReadRequestsHotelReadRequestSelectionCriteriaSelectionType.Name;
            request.ReadRequests.Items = new object[] { hotelReadRequest };
          
            // BookingRetrievalRQ is the post type that SerializeObject and DeserializeObject
            // switch on for OTA_ReadRQ and OTA_ResRetrieveRS. Success is reported as whether a
            // response object came back; error and errorCode keep the values HTTPPost set.
            bool result = HTTPPost(UrlSiteMinderGetHotelReservations, ReservationsTimeOut, request, ChannelComunicationBase.EPostType.BookingRetrievalRQ, out retrievalResponse, out error, out errorCode);
            return (retrievalResponse != null);
        }

        protected override void AddCustomRequest(System.Net.HttpWebRequest requestObj, ChannelComunicationBase.EPostType postType)
        {
            // ServicePointManager.ServerCertificateValidationCallback is static, so from this
            // point the lambda applies to every HTTPS request in the process. A server certificate
            // passes only when validation found no SSL policy errors.
            System.Net.ServicePointManager.ServerCertificateValidationCallback = (s, certificate, chain, sslPolicyErrors) => sslPolicyErrors == System.Net.Security.SslPolicyErrors.None;
        }
        /// <summary>
        /// Test procedure
        /// </summary>
        public override bool ImportReservationsFromFile(string exportFile)
        {
            object responseObj = null;
            string errMsg;
            // Feeds a saved file through the same retrieval post type. The response object and
            // error text are dropped, and only the boolean result is returned.
            return (HttpPostFromFile(exportFile, this.UrlSiteMinderGetHotelReservations, ChannelComunicationBase.EPostType.BookingRetrievalRQ, out responseObj, out errMsg));
        }

        /// <summary>
        /// Finds the named element among the children of the SOAP body. Names are compared exactly
        /// as written, including the SOAP-ENV prefix, so an envelope that uses another prefix
        /// returns null. Only the first Body element is searched, and the first match inside it is
        /// returned.
        /// </summary>
        protected override XmlNode GetBodyElement(string elementName, XmlDocument doc)
        {
            XmlNode node, bodyElement = null;
            node = doc["SOAP-ENV:Envelope"];
            if (node != null)
            {
                foreach (XmlNode childNode in node.ChildNodes)
                {
                    if (childNode.Name == "SOAP-ENV:Body")
                    {
                        foreach (XmlNode bodyChildNode in childNode.ChildNodes)
                            if (bodyChildNode.Name == elementName)
                            {
                                bodyElement = bodyChildNode;
                                break;
                            }
                        break;
                    }
                }
            }
            return (bodyElement);
        }

        protected override object DeserializeObject(string responseObj, ChannelComunicationBase.EPostType postType)
        {
            XmlDocument xmlObj = new XmlDocument();
            // LoadXml throws on text that is not well-formed XML. Nothing here catches it, so the
            // exception goes to the caller.
            xmlObj.LoadXml(responseObj);
            XmlNode xmlNode = null;
            object result = null;
            System.Xml.Serialization.XmlSerializer serializer = null;
            string body = string.Empty;
            MemoryStream ms = null;
            
            // Only the retrieval and confirmation post types are understood. Any other type leaves
            // the serializer null, and the method returns null.
            if (postType == ChannelComunicationBase.EPostType.BookingRetrievalRQ)
            {
                serializer = new System.Xml.Serialization.XmlSerializer(typeof(SiteMinderMessages.WSSiteMinder.OTA_ResRetrieveRS));
                xmlNode = this.GetBodyElement("OTA_ResRetrieveRS", xmlObj);
                body = xmlNode != null ? xmlNode.OuterXml : string.Empty;
            }
            else if (postType == ChannelComunicationBase.EPostType.NewBookingRQ)
            {
                serializer = new System.Xml.Serialization.XmlSerializer(typeof(SiteMinderMessages.WSSiteMinder.OTA_NotifReportRS));
                xmlNode = this.GetBodyElement("OTA_NotifReportRS", xmlObj);
                body = xmlNode != null ? xmlNode.OuterXml : string.Empty;
            }

            UTF8Encoding enc = new UTF8Encoding();
            // Deserialization runs only when the expected element was found. A response whose body
            // lacks that element yields null rather than an exception.
            if (serializer != null && xmlNode != null)
            {
                ms = new MemoryStream(enc.GetBytes(body));
                System.Xml.XmlTextWriter xtwxml = new System.Xml.XmlTextWriter(ms, System.Text.Encoding.UTF8);
                result = serializer.Deserialize(ms);
            }

            return (result);
        }

        protected override string GetComunicationUser()
        {
            return FixUserComunication;
        }

        protected override string GetComunicationPassword()
        {
            return FixPasswordComunication;
        }

        /// <summary>
        /// Serializes the request object, takes its root element and wraps it in a SOAP envelope
        /// whose header holds a WS-Security UsernameToken with a plain-text password. Returns an
        /// empty string for post types other than retrieval and confirmation, or when the root
        /// element has another name.
        /// </summary>
        protected override string SerializeObject(object requestObj, ChannelComunicationBase.EPostType postType)
        {
            string auxXmlBase = string.Empty;
            System.Xml.Serialization.XmlSerializer serializer = null;
            XmlDocument xmlObj = new XmlDocument();
            XmlNode xmlNode = null;
            
            if (postType == ChannelComunicationBase.EPostType.BookingRetrievalRQ)
            {
                serializer = new System.Xml.Serialization.XmlSerializer(typeof(SiteMinderMessages.WSSiteMinder.OTA_ReadRQ));
            }
            else if (postType == ChannelComunicationBase.EPostType.NewBookingRQ)
            {
                serializer = new System.Xml.Serialization.XmlSerializer(typeof(SiteMinderMessages.WSSiteMinder.OTA_NotifReportRQ));
            }

            if (serializer != null)
            {
                MemoryStream memoryStream = new MemoryStream();
                serializer.Serialize(memoryStream, requestObj);
                // Rewinds the stream so ReadToEnd sees the whole serialized document; otherwise
                // the reader would start at the end and return nothing.
                memoryStream.Position = 0;
                StreamReader xmlReader = new StreamReader(memoryStream);
                string xml = xmlReader.ReadToEnd();
                // Loading into an XmlDocument lets the root element be taken by name, so its
                // OuterXml carries no XML declaration into the envelope body.
                xmlObj.LoadXml(xml);

                if (postType == ChannelComunicationBase.EPostType.BookingRetrievalRQ)
                    xmlNode = xmlObj["OTA_ReadRQ"];
                else
                    if (postType == ChannelComunicationBase.EPostType.NewBookingRQ)
                    xmlNode = xmlObj["OTA_NotifReportRQ"];

                if (xmlNode != null)
                {
                    // SecurityElement.Escape replaces XML special characters in the user and
                    // password, so a password containing < or & still yields a well-formed
                    // envelope.
                    auxXmlBase = @"<SOAP-ENV:Envelope xmlns:SOAP-ENV='http://schemas.xmlsoap.org/soap/envelope/'> <SOAP-ENV:Header>" +
                   @"   <wsse:Security xmlns:wsse='http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd' xmlns:soapenv='http://schemas.xmlsoap.org/soap/envelope/' soapenv:mustUnderstand='1'>" +
                   @"     <wsse:UsernameToken>" +
                   @"       <wsse:Username>" + System.Security.SecurityElement.Escape(GetComunicationUser()) + "</wsse:Username>" +
                   @"      <wsse:Password Type='http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-username-token-profile-1.0#PasswordText'>" + System.Security.SecurityElement.Escape(GetComunicationPassword()) + "</wsse:Password>" +
                   @"     </wsse:UsernameToken>" +
                   @"   </wsse:Security></SOAP-ENV:Header><SOAP-ENV:Body>" +
                   xmlNode.OuterXml +
                   "</SOAP-ENV:Body></SOAP-ENV:Envelope>";
                }
            }
            
            return (auxXmlBase);
        }

        protected override void CheckReservationConversions(ChannelReservationInformation reseObj)
        {
            // The base checks run first. Each local check below runs only while ErrorCode is still
            // None, so the first failing conversion decides the error and the later checks are
            // skipped.
            base.CheckReservationConversions(reseObj);

            if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)
                this.CheckGuestTypeConversion(reseObj);

            if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)
                this.CheckMarketSegmentConversion(reseObj);

            if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)
                this.CheckMarketSourceConversion(reseObj);

            if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)
                this.CheckCreditCardConversion(reseObj);

            if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)
                this.CheckServicesConversion(reseObj, reseObj.Services);

            if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)
                this.CheckServicesConversion(reseObj, reseObj.GeneralServices);

            // Payment conversion runs only when the reservation carries general payments.
            // CreateChannelReservationInformation attaches those to the first room only.
            if (reseObj.ErrorCode == ChannelReservationInformation.EError.None && reseObj.GeneralReservationPayments != null &&
                reseObj.GeneralReservationPayments.Any())
                this.CheckPaymentConversion(reseObj, reseObj.GeneralReservationPayments);
        }

        /// <summary>
        /// Joins program and membership as "program =&gt; membership". ProgramID "GOLD" with
        /// MembershipID "123" gives "GOLD =&gt; 123"; without a program the result is just "123";
        /// with both missing it is empty.
        /// </summary>
        private string GetLoyaltyInfo(SiteMinderMessages.WSSiteMinder.CustomerTypeCustLoyalty loyalty)
        {
            string result = string.Empty;

            if (!string.IsNullOrEmpty(loyalty.ProgramID) || !string.IsNullOrEmpty(loyalty.MembershipID))
                result = (!string.IsNullOrEmpty(loyalty.ProgramID) ? loyalty.ProgramID + " => " : string.Empty) + loyalty.MembershipID;

            return (result);
        }

        /// <summary>
        /// Builds one line of transport text, or an empty string unless there is both an ID and a
        /// time other than DateTime.MinValue. The short date and the short time are joined with no
        /// space between them.
        /// </summary>
        private string GetTransportInfo(string type, SiteMinderMessages.WSSiteMinder.TransportInfoTypeTransportInfo transportInfo)
        {
            string result = string.Empty;

            if (!string.IsNullOrEmpty(transportInfo.ID) && transportInfo.Time != DateTime.MinValue)
                result = type + " " + transportInfo.Type + " " + transportInfo.ID + " " +
                    transportInfo.Time.ToShortDateString() + transportInfo.Time.ToShortTimeString();

            return (result);
        }
        /// <summary>
        /// Converts one channel service into ServiceInformation, reading only the first Price
        /// entry. Returns null with ChannelReservationInvalidServiceInformation on any failure. A
        /// service without Price gets no price, and the caller then rejects it unless it is
        /// included on the rate.
        /// </summary>
        private ServiceInformation BuildService(SiteMinderMessages.WSSiteMinder.ServiceType channelService, out ChannelReservationInformation.EError error)
        {
            ServiceInformation result = new ServiceInformation();
            error = ChannelReservationInformation.EError.None;
            EPriceType servicePriceType = EPriceType.Both;

            try
            {
                string comments = string.Empty;

                // The RPH is kept as given, or empty. When keying the service, the caller
                // substitutes a running counter for an empty RPH.
                result.RPH = (!string.IsNullOrEmpty(channelService.ServiceRPH) ? channelService.ServiceRPH : string.Empty);
                result.ChannelServiceCode = channelService.ServiceInventoryCode;

                if (channelService.Price != null && channelService.Price.Length > 0)
                {
                    // A price with neither amount flagged as specified cannot be used and stops
                    // the conversion.
                    if (!channelService.Price[0].Total.AmountAfterTaxSpecified && !channelService.Price[0].Total.AmountBeforeTaxSpecified)
                    {
                        error = ChannelReservationInformation.EError.ChannelReservationInvalidPriceInformation;
                        throw (new Exception("RoomStay price not informed"));
                    }

                    // A price carrying only one amount fixes its type. With both amounts the type
                    // stays Both, which is compatible with any general type.
                    if ((channelService.Price[0].Total.AmountAfterTaxSpecified && !channelService.Price[0].Total.AmountBeforeTaxSpecified))
                        servicePriceType = EPriceType.AfterTax;
                    else
                        if ((!channelService.Price[0].Total.AmountAfterTaxSpecified && channelService.Price[0].Total.AmountBeforeTaxSpecified))
                        servicePriceType = EPriceType.BeforeTax;

                    if (servicePriceType != EPriceType.Both)
                    {
                        // Example: GeneralPriceType AfterTax and a service price with only
                        // AmountBeforeTax give BeforeTax here, which conflicts and throws.
                        if (GeneralPriceType != EPriceType.Both && (servicePriceType != this.GeneralPriceType))
                        {
                            error = ChannelReservationInformation.EError.ChannelReservationInvalidPriceInformation;
                            throw (new Exception("General price not math with RoomStay price"));
                        }
                    }

                    // Under a before-tax general type only the before-tax amount is copied.
                    // Otherwise each amount the channel flagged as specified is copied.
                    if (this.GeneralPriceType == EPriceType.BeforeTax)
                        result.PriceBeforeTax = channelService.Price[0].Total.AmountBeforeTax;
                    else
                    {
                        if (channelService.Price[0].Total.AmountAfterTaxSpecified)
                            result.PriceAfterTax = channelService.Price[0].Total.AmountAfterTax;

                        if (channelService.Price[0].Total.AmountBeforeTaxSpecified)
                            result.PriceBeforeTax = channelService.Price[0].Total.AmountBeforeTax;
                    }
                    // DecimalPlaces defaults to 2 when missing. A non-numeric value makes
                    // int.Parse throw, and the catch turns that into an invalid-service error.
                    result.DecimalPlaces = !string.IsNullOrEmpty(channelService.Price[0].Total.DecimalPlaces) ? int.Parse(channelService.Price[0].Total.DecimalPlaces) : 2;
                    comments = GetServiceComment(channelService.Price[0].RateDescription);
                }

                // Quantity is always 1. The comment text starts with the quantity unless the
                // service is marked included on rate; the date range and the rate description are
                // appended after it.
                result.Quantity = 1;
                result.Comments = string.Empty;

                if (!result.IncludedOnRate)
                    result.Comments = "Quantity: " + result.Quantity.ToString();

                if (channelService.ServiceDetails != null && channelService.ServiceDetails.TimeSpan != null)
                    result.Comments += "Apply: " + channelService.ServiceDetails.TimeSpan.Start + " to " + channelService.ServiceDetails.TimeSpan.End;

                result.Comments += (!string.IsNullOrEmpty(comments) ? " " + comments : string.Empty);
            }
            catch (Exception excp)
            {
                // Every exception ends here, including the price errors thrown above. The error
                // code set before those throws is replaced, so the caller always sees
                // ChannelReservationInvalidServiceInformation together with a null service.
                error = ChannelReservationInformation.EError.ChannelReservationInvalidServiceInformation;
                result = null;
            }

            return (result);
        }

        /// <summary>
        /// Collects every plain text item of the paragraph, each with a leading space, and prefixes
        /// the result: items "Breakfast" and "daily" give "Description: Breakfast daily". A null
        /// paragraph, or one with no non-empty text, yields an empty string.
        /// </summary>
        private string GetServiceComment(SiteMinderMessages.WSSiteMinder.ParagraphType comment)
        {
            string result = string.Empty;
            if (comment != null)
            {
                foreach (SiteMinderMessages.WSSiteMinder.FormattedTextTextType auxType in comment.Items.Where(x => x is SiteMinderMessages.WSSiteMinder.FormattedTextTextType))
                    result += (!string.IsNullOrEmpty(auxType.Value) ? " " + auxType.Value : string.Empty);
            }

            result = !string.IsNullOrEmpty(result) ? "Description:" + result : string.Empty;
            return (result);
        }

        /// <summary>
        /// Flattens a company profile into one line: address lines, city, postal code, state and
        /// country, then phone, mobile, fax and e-mails. Only the first character of PhoneTechType
        /// is read, with '1' for voice, '3' for fax and '5' for mobile, as in EPhoneTechType. For
        /// each kind, the last matching number wins.
        /// </summary>
        protected string GetCompanyInformation(SiteMinderMessages.WSSiteMinder.CompanyInfoType companyInfo)
        {
            string result = string.Empty;
            string phone = string.Empty;
            string mobilePhone = string.Empty;
            string fax = string.Empty;
            string email = string.Empty;

            if (companyInfo.TelephoneInfo != null)
            {
                foreach (SiteMinderMessages.WSSiteMinder.CompanyInfoTypeTelephoneInfo infoType in companyInfo.TelephoneInfo)
                {
                    if (infoType.PhoneTechType != null && infoType.PhoneTechType[0] == '5' && !string.IsNullOrEmpty(infoType.PhoneNumber))
                    {
                        mobilePhone = infoType.PhoneNumber;
                        continue;
                    }
                    if (infoType.PhoneTechType != null && infoType.PhoneTechType[0] == '1' && !string.IsNullOrEmpty(infoType.PhoneNumber))
                    {
                        phone = infoType.PhoneNumber;
                        continue;
                    }
                    if (infoType.PhoneTechType != null && infoType.PhoneTechType[0] == '3' && !string.IsNullOrEmpty(infoType.PhoneNumber))
                    {
                        fax = infoType.PhoneNumber;
                        continue;
                    }
                }
            }

            if (companyInfo.Email != null)
            {
                foreach (SiteMinderMessages.WSSiteMinder.CompanyInfoTypeEmail emailType in companyInfo.Email)
                {
                    // Every e-mail is appended with a trailing space, so two addresses a and b
                    // give "a b " including the final space.
                    email = email + emailType.Value + " ";
                }
            }

            if (companyInfo.AddressInfo != null)
            {
                foreach (SiteMinderMessages.WSSiteMinder.CompanyInfoTypeAddressInfo addressInfo in companyInfo.AddressInfo)
                {
                    if (addressInfo.AddressLine != null)
                        foreach (string textAddress in addressInfo.AddressLine)
                            result = result + textAddress + " ";

                    if (!String.IsNullOrEmpty(addressInfo.CityName))
                        result = result + " City: " + addressInfo.CityName;
                    if (!String.IsNullOrEmpty(addressInfo.PostalCode))
                        result = result + " Postal Code: " + addressInfo.PostalCode;
                    if (addressInfo.StateProv != null && !String.IsNullOrEmpty(addressInfo.StateProv.StateCode))
                        result = result + " State: " + addressInfo.StateProv.StateCode + " " + addressInfo.StateProv.Value;
                    if (addressInfo.CountryName != null && !String.IsNullOrEmpty(addressInfo.CountryName.Code))
                    {
                        result = result + " Country: " + addressInfo.CountryName.Code;
                    }
                }
            }

            // Contact parts are appended after all address text, each with its own label and only
            // when found.
            result = result + (!string.IsNullOrEmpty(phone) ? " Phone: " + phone : string.Empty) +
                (!string.IsNullOrEmpty(mobilePhone) ? " CellPhone: " + mobilePhone : string.Empty) +
                (!string.IsNullOrEmpty(fax) ? " Fax: " + fax : string.Empty) +
                (!string.IsNullOrEmpty(email) ? " Email: " + email : string.Empty);

            return (result);
        }

        /// <summary>
        /// Builds the reservation contact from a customer profile in ResGlobalInfo. Returns null
        /// when profileInfo is null, and null with ChannelReservationInvalidGuestData when no
        /// usable name is left after the fallbacks.
        /// </summary>
        protected CustomerInformation BuildBookerInformation(SiteMinderMessages.WSSiteMinder.ProfilesTypeProfileInfo profileInfo, out ChannelReservationInformation.EError guestError)
        {
            CustomerInformation result = null;
            guestError = ChannelReservationInformation.EError.None;

            if (profileInfo != null)
            {
                result = new CustomerInformation();
                if (profileInfo.Profile.Customer.PersonName != null)
                {
                    if (profileInfo.Profile.Customer.PersonName[0] != null)
                    {
                        // Given names are concatenated with a trailing space each, so ["Ana",
                        // "Maria"] becomes "Ana Maria ". Only the first PersonName is read.
                        if (profileInfo.Profile.Customer.PersonName[0].GivenName != null)
                            foreach (string guestFirstName in profileInfo.Profile.Customer.PersonName[0].GivenName)
                                result.GuestName = result.GuestName + guestFirstName + " ";

                        // A missing surname falls back to the given names, and missing given names
                        // then fall back to the surname, so either one alone fills both fields
                        // with the same text.
                        result.GuestLastName = !string.IsNullOrEmpty(profileInfo.Profile.Customer.PersonName[0].Surname) ?
                            profileInfo.Profile.Customer.PersonName[0].Surname : result.GuestName;

                        if (string.IsNullOrEmpty(result.GuestName))
                            result.GuestName = result.GuestLastName;

                        // Only the first name prefix is kept.
                        result.ChannelNamePrefix = (profileInfo.Profile.Customer.PersonName[0].NamePrefix != null &&
                            profileInfo.Profile.Customer.PersonName[0].NamePrefix.Length > 0) ? profileInfo.Profile.Customer.PersonName[0].NamePrefix[0] : string.Empty;
                    }
                }

                // An unknown or unspecified gender leaves Gender untouched; only Female and Male
                // are mapped.
                if (profileInfo.Profile.Customer.GenderSpecified && profileInfo.Profile.Customer.Gender != SiteMinderMessages.WSSiteMinder.DocumentTypeGender.Unknown)
                {
                    switch (profileInfo.Profile.Customer.Gender)
                    {
                        case SiteMinderMessages.WSSiteMinder.DocumentTypeGender.Female:
                            result.Gender = eGender.Female;
                            break;
                        case SiteMinderMessages.WSSiteMinder.DocumentTypeGender.Male:
                            result.Gender = eGender.Male;
                            break;
                    }
                }

                if (profileInfo.Profile.Customer.Telephone != null)
                {
                    // The loop stops after the first telephone, whatever its type. The e-mail loop
                    // below stops after the first address in the same way.
                    foreach (SiteMinderMessages.WSSiteMinder.CustomerTypeTelephone phone in profileInfo.Profile.Customer.Telephone)
                    {
                        result.Telephone = phone.PhoneNumber;
                        break;
                    }
                }

                if (profileInfo.Profile.Customer.Email != null)
                {
                    foreach (SiteMinderMessages.WSSiteMinder.CustomerTypeEmail email in profileInfo.Profile.Customer.Email)
                    {
                        result.Email = result.Email + email.Value + " ";
                        break;
                    }
                }

                // With several addresses, AddressLine text accumulates across all of them. The
                // single-valued fields keep the value from the last address that has one.
                if (profileInfo.Profile.Customer.Address != null)
                {
                    foreach (SiteMinderMessages.WSSiteMinder.CustomerTypeAddress address in profileInfo.Profile.Customer.Address)
                    {
                        if (address.CompanyName != null)
                            result.Company = address.CompanyName.Value;

                        if (address.AddressLine != null)
                            foreach (string textAddress in address.AddressLine)
                                result.Address = result.Address + textAddress + " ";
                        if (!String.IsNullOrEmpty(address.CityName))
                            result.Location = address.CityName;
                        if (!String.IsNullOrEmpty(address.PostalCode))
                            result.PostalCode = address.PostalCode;
                        if (address.StateProv != null && !String.IsNullOrEmpty(address.StateProv.StateCode))
                            result.State = address.StateProv.StateCode + " " + address.StateProv.Value;
                        if (address.CountryName != null)
                        {
                            result.ChannelCountryCode = address.CountryName.Value;
                            result.NhCountryCode = address.CountryName.Code;
                        }
                    }
                }

                // Both names must be non-empty at the end. When either is empty, the caller keeps
                // no contact at all.
                if (String.IsNullOrEmpty(result.GuestName) || String.IsNullOrEmpty(result.GuestLastName))
                {
                    guestError = ChannelReservationInformation.EError.ChannelReservationInvalidGuestData;
                    result = null;
                }
            }

            return (result);
        }

        /// <summary>
        /// Builds agency or company data from a ResGlobalInfo profile: a code with its context, the
        /// first address, the first non-empty phone and all non-empty e-mails. Any exception sets
        /// the result to null but leaves guestError at None, so the caller's error check passes and
        /// it stores null.
        /// </summary>
        protected CompanyInformation BuildTravelAgencyGroupInformation(SiteMinderMessages.WSSiteMinder.ProfilesTypeProfileInfo profileInfo, out ChannelReservationInformation.EError guestError)
        {
            CompanyInformation result = new CompanyInformation();
            guestError = ChannelReservationInformation.EError.None;
            //IDContext
            try
            {
                if (profileInfo.UniqueID != null && profileInfo.UniqueID.Any())
                {
                    SiteMinderMessages.WSSiteMinder.UniqueID_Type uniqueIDType = null; 
                    
                    // When UniqueIDs are present but none has IATA or CHANNEL context, First
                    // throws. That lands in the catch, and the method returns null.
                    if (profileInfo.UniqueID.Any(x => x.ID_Context == IDCONTEXTIATA))
                        uniqueIDType = profileInfo.UniqueID.First(x => x.ID_Context == IDCONTEXTIATA);
                    else
                        uniqueIDType = profileInfo.UniqueID.First(x => x.ID_Context == IDCONTEXTCHANNEL);

                    if (uniqueIDType != null)
                    {
                        result.Code = uniqueIDType.ID;
                        result.CodeContext = uniqueIDType.ID_Context;
                    }
                }

                if (profileInfo.Profile != null && profileInfo.Profile.Customer != null)
                {
                    if (profileInfo.Profile.Customer.Address != null && profileInfo.Profile.Customer.Address.Any())
                    {
                        // Only the first address is used.
                        SiteMinderMessages.WSSiteMinder.CustomerTypeAddress address = profileInfo.Profile.Customer.Address.FirstOrDefault();
                        if (address.CompanyName != null && !string.IsNullOrEmpty(address.CompanyName.Value))
                        {
                            result.Name = address.CompanyName.Value;
                        }

                        if (address.AddressLine != null && address.AddressLine.Any())
                        {
                            List<string> strAddress = new List<string>(address.AddressLine);
                            // Empty address lines are dropped and the rest are trimmed and joined
                            // with single spaces: ["Line A ", "", " Line B"] becomes "Line A Line
                            // B".
                            result.Address = string.Join(" ", strAddress.Where(x => !string.IsNullOrEmpty(x)).Select(x => x.Trim()));
                        }
                        result.City = (!string.IsNullOrEmpty(address.CityName) ? address.CityName.Trim() : null);
                        result.PostalCode = (!string.IsNullOrEmpty(address.PostalCode) ? address.PostalCode.Trim() : null);
                        if (address.StateProv != null)
                            result.State = (!string.IsNullOrEmpty(address.StateProv.StateCode) ? address.StateProv.StateCode.Trim() : null);
                        if (address.CountryName != null)
                        {
                            // Country takes the code when present and otherwise the name. The same
                            // value goes to both the channel and the hotel-side country fields.
                            if (!string.IsNullOrEmpty(address.CountryName.Code))
                            {
                                result.ChannelCountryCode = address.CountryName.Code;
                                result.NhCountryCode = address.CountryName.Code;
                            }
                            else
                            {
                                result.ChannelCountryCode = address.CountryName.Value;
                                result.NhCountryCode = address.CountryName.Value;
                            }
                        }
                    }

                    if (profileInfo.Profile.Customer.Telephone != null && profileInfo.Profile.Customer.Telephone.Any(x => !string.IsNullOrEmpty(x.PhoneNumber)))
                    {
                        result.Telephone = profileInfo.Profile.Customer.Telephone.First(x => !string.IsNullOrEmpty(x.PhoneNumber)).PhoneNumber;
                    }

                    if (profileInfo.Profile.Customer.Email != null && profileInfo.Profile.Customer.Email.Any(x => !string.IsNullOrEmpty(x.Value)))
                    {
                        // Non-empty e-mails are trimmed and joined with semicolons.
                        result.Email = string.Join(";", profileInfo.Profile.Customer.Email.Where(x => !string.IsNullOrEmpty(x.Value)).Select(x => x.Value.Trim()));
                    }
                }
            }
            catch (Exception excp)
            {
                result = null;
            }

            return (result);
        }

        /// <summary>
        /// Converts one ResGuest into a CustomerInformation. The personal profile, whose
        /// ProfileType starts with '1', supplies the customer. Company and travel-agency profiles
        /// only add text to that customer's Comments, together with transport and loyalty data. If
        /// several personal profiles exist, each one replaces the customer built from the previous
        /// one.
        /// </summary>
        protected CustomerInformation BuildGuestInformation(SiteMinderMessages.WSSiteMinder.ResGuestType resGuest, out ChannelReservationInformation.EError guestError)
        {
            CustomerInformation result = null;
            guestError = ChannelReservationInformation.EError.None;
            string transports = string.Empty;
            string moreProfileData = string.Empty;
            string company = string.Empty;
            string agency = string.Empty;

            if (resGuest.ArrivalTransport != null)
            {
                // Departure text is appended to arrival text. Each part stays empty unless its
                // transport has both an ID and a time.
                transports = GetTransportInfo(" Arrival transport:", resGuest.ArrivalTransport.TransportInfo);
            }
            if (resGuest.DepartureTransport != null)
            {
                transports = transports + GetTransportInfo(" Departure transport:", resGuest.DepartureTransport.TransportInfo);
            }

            if (resGuest.Profiles != null)
            {
                foreach (SiteMinderMessages.WSSiteMinder.ProfilesTypeProfileInfo profileInfo in resGuest.Profiles)
                {
                    if (profileInfo.Profile != null)
                    {
                        // (char)EProfileType.Personal is '1', so only the first character of
                        // ProfileType is compared here.
                        if (profileInfo.Profile.Customer != null && profileInfo.Profile.ProfileType1[0] == (char)EProfileType.Personal)
                        {
                            //Primary guest
                            result = new CustomerInformation();
                            if (profileInfo.Profile.Customer.PersonName != null)
                            {
                                if (profileInfo.Profile.Customer.PersonName[0] != null)
                                {
                                    if (profileInfo.Profile.Customer.PersonName[0].GivenName != null)
                                        foreach (string guestFirstName in profileInfo.Profile.Customer.PersonName[0].GivenName)
                                            result.GuestName = result.GuestName + guestFirstName + " ";

                                    result.GuestLastName = !string.IsNullOrEmpty(profileInfo.Profile.Customer.PersonName[0].Surname) ?
                                        profileInfo.Profile.Customer.PersonName[0].Surname : result.GuestName;

                                    if (string.IsNullOrEmpty(result.GuestName))
                                        result.GuestName = result.GuestLastName;

                                    result.ChannelNamePrefix = (profileInfo.Profile.Customer.PersonName[0].NamePrefix != null &&
                                        profileInfo.Profile.Customer.PersonName[0].NamePrefix.Length > 0) ? profileInfo.Profile.Customer.PersonName[0].NamePrefix[0] : string.Empty;
                                }
                            }

                            if (profileInfo.Profile.Customer.GenderSpecified && profileInfo.Profile.Customer.Gender != SiteMinderMessages.WSSiteMinder.DocumentTypeGender.Unknown)
                            {
                                switch (profileInfo.Profile.Customer.Gender)
                                {
                                    case SiteMinderMessages.WSSiteMinder.DocumentTypeGender.Female:
                                        result.Gender = eGender.Female;
                                        break;
                                    case SiteMinderMessages.WSSiteMinder.DocumentTypeGender.Male:
                                        result.Gender = eGender.Male;
                                        break;
                                }
                            }

                            if (profileInfo.Profile.Customer.Telephone != null)
                            {
                                SiteMinderMessages.WSSiteMinder.CustomerTypeTelephone phone;
                                // Phones are chosen by the first character of PhoneTechType. The
                                // first mobile ('5') and the first fax ('3') with a number are
                                // kept; for the main phone, the first number typed voice ('1') or
                                // left untyped is kept.
                                phone = profileInfo.Profile.Customer.Telephone.FirstOrDefault(x => !string.IsNullOrEmpty(x.PhoneNumber) && !string.IsNullOrEmpty(x.PhoneTechType) && x.PhoneTechType[0] == (char)EPhoneTechType.Mobile);
                                if (phone != null)
                                    result.CellPhone = phone.PhoneNumber;

                                phone = profileInfo.Profile.Customer.Telephone.FirstOrDefault(x => !string.IsNullOrEmpty(x.PhoneNumber) && !string.IsNullOrEmpty(x.PhoneTechType) && x.PhoneTechType[0] == (char)EPhoneTechType.Fax);
                                if (phone != null)
                                    result.Fax = phone.PhoneNumber;

                                phone = profileInfo.Profile.Customer.Telephone.FirstOrDefault(x => !string.IsNullOrEmpty(x.PhoneNumber) && (string.IsNullOrEmpty(x.PhoneTechType) || (!string.IsNullOrEmpty(x.PhoneTechType) && x.PhoneTechType[0] == (char)EPhoneTechType.Voice)));
                                if (phone != null)
                                    result.Telephone = phone.PhoneNumber;
                            }
                            // All non-empty e-mails are trimmed and joined with semicolons.
                            if (profileInfo.Profile.Customer.Email != null)
                                result.Email = string.Join(";", profileInfo.Profile.Customer.Email.Where(x => !string.IsNullOrEmpty(x.Value)).Select(x => x.Value.Trim()));

                            if (profileInfo.Profile.Customer.Address != null)
                            {
                                foreach (SiteMinderMessages.WSSiteMinder.CustomerTypeAddress address in profileInfo.Profile.Customer.Address)
                                {
                                    if (address.CompanyName != null)
                                        result.Company = address.CompanyName.Value;

                                    if (address.AddressLine != null)
                                        foreach (string textAddress in address.AddressLine)
                                            result.Address = result.Address + textAddress + " ";
                                    if (!String.IsNullOrEmpty(address.CityName))
                                        result.Location = address.CityName;
                                    if (!String.IsNullOrEmpty(address.PostalCode))
                                        result.PostalCode = address.PostalCode;
                                    if (address.StateProv != null && !String.IsNullOrEmpty(address.StateProv.StateCode))
                                        result.State = address.StateProv.StateCode + " " + address.StateProv.Value;
                                    if (address.CountryName != null)
                                    {
                                        // Unlike the booker and company builders, both country
                                        // fields here take CountryName.Value, the name text, not
                                        // the code.
                                        result.ChannelCountryCode = address.CountryName.Value;
                                        result.NhCountryCode = address.CountryName.Value;
                                    }
                                }
                            }

                            // Each loyalty entry adds a space and its text, so two entries give "
                            // A => 1 B => 2".
                            if (profileInfo.Profile.Customer.CustLoyalty != null)
                            {
                                foreach (SiteMinderMessages.WSSiteMinder.CustomerTypeCustLoyalty loyalty in profileInfo.Profile.Customer.CustLoyalty)
                                    moreProfileData = moreProfileData + " " + GetLoyaltyInfo(loyalty);
                            }

                            // PrimaryIndicator is copied only when the channel flagged it as
                            // specified. CreateChannelReservationInformation uses it to pick the
                            // primary customer.
                            if (resGuest.PrimaryIndicatorSpecified)
                                result.PrimaryIndicator = resGuest.PrimaryIndicator;

                            // A personal profile with no usable name turns the whole guest into an
                            // error, and the caller then fails the reservation with this code.
                            if (String.IsNullOrEmpty(result.GuestName) || String.IsNullOrEmpty(result.GuestLastName))
                            {
                                guestError = ChannelReservationInformation.EError.ChannelReservationInvalidGuestData;
                                result = null;
                            }
                        }
                        else
                        {
                            // Only the first UniqueID decides whether the profile is a company
                            // ("4") or a travel agency ("5"). Other non-personal profiles are
                            // ignored.
                            if (profileInfo.UniqueID != null && profileInfo.UniqueID.Length > 0 && (profileInfo.UniqueID[0].Type == COMPANYPROFILE || profileInfo.UniqueID[0].Type == TRAVELAGENCY))
                            {
                                string companyData = string.Empty;
                                if (profileInfo.Profile.CompanyInfo != null)
                                    companyData = GetCompanyInformation(profileInfo.Profile.CompanyInfo);

                                // A company is recorded only when company details were found. A
                                // travel agency is recorded even without details, under its
                                // UniqueID CompanyName.
                                if (profileInfo.UniqueID[0].Type == COMPANYPROFILE && !string.IsNullOrEmpty(companyData))
                                {
                                    company = "Company: " + (!string.IsNullOrEmpty(profileInfo.UniqueID[0].ID) ? profileInfo.UniqueID[0].ID : string.Empty) +
                                        " " + companyData;

                                }
                                else
                                    if (profileInfo.UniqueID[0].Type == TRAVELAGENCY)
                                {
                                    agency = "Travel Agency: " + (!string.IsNullOrEmpty(profileInfo.UniqueID[0].CompanyName.Value) ? profileInfo.UniqueID[0].CompanyName.Value : string.Empty) +
                                        (!string.IsNullOrEmpty(companyData) ? " " + companyData : string.Empty);
                                }
                            }
                        }
                    }
                }
            }
            // The extra text is wrapped as "(Name Surname transports; Loyalty information: ...;
            // company; agency; ) " and appended to any existing comments. It is added only when a
            // customer was built and at least one part is non-empty.
            if (result != null && (!String.IsNullOrEmpty(transports) || !String.IsNullOrEmpty(moreProfileData) || !string.IsNullOrEmpty(company) || !string.IsNullOrEmpty(agency)))
                    result.Comments = result.Comments + "(" + result.GuestName + " " + result.GuestLastName + " " + (!String.IsNullOrEmpty(transports) ? transports + "; " : string.Empty) +
                        (!String.IsNullOrEmpty(moreProfileData) ? " Loyalty information: " + moreProfileData + "; " : string.Empty) +
                        (!string.IsNullOrEmpty(company) ? company + "; " : string.Empty) +
                        (!string.IsNullOrEmpty(agency) ? agency + "; " : string.Empty) + ") ";

            return (result);
        }

        /// <summary>
        /// Copies the guarantee code and text onto the reservation. When the hotel has credit card
        /// integration, it also copies the first payment card among the accepted guarantees. A card
        /// sets ChannelGuaranteeCode to "PaymentCard", replacing the code read from the channel.
        /// </summary>
        protected void GetGuaranteeInformation(SiteMinderMessages.WSSiteMinder.GuaranteeType channelGuarantee, ChannelReservationInformation rese)
        {
            if (!string.IsNullOrEmpty(channelGuarantee.GuaranteeCode))
                rese.ChannelGuaranteeCode = channelGuarantee.GuaranteeCode;

            if (channelGuarantee.GuaranteeDescription != null)
            {
                // Only the first non-null description paragraph, and only its first plain text
                // item, are read.
                SiteMinderMessages.WSSiteMinder.ParagraphType textInformation = channelGuarantee.GuaranteeDescription.FirstOrDefault(x => x != null);
                if (textInformation != null)
                {
                    SiteMinderMessages.WSSiteMinder.FormattedTextTextType value = (SiteMinderMessages.WSSiteMinder.FormattedTextTextType)textInformation.Items.FirstOrDefault(x => x is SiteMinderMessages.WSSiteMinder.FormattedTextTextType);
                    if (value != null && !string.IsNullOrEmpty(value.Value))
                        rese.ChannelGuaranteeName = value.Value;
                }
            }

            try
            {
                // With EBookingCreditCardIntegrationType.None, no card data is copied from the
                // guarantee.
                if (channelGuarantee.GuaranteesAccepted != null && this._hotel.CreditCardIntegrationType != EBookingCreditCardIntegrationType.None)
                {
                    SiteMinderMessages.WSSiteMinder.PaymentCardType cardInformation = null;
                    foreach (SiteMinderMessages.WSSiteMinder.GuaranteeTypeGuaranteeAccepted accepted in channelGuarantee.GuaranteesAccepted)
                    {
                        if (accepted.Item != null)
                        {
                            cardInformation = accepted.Item as SiteMinderMessages.WSSiteMinder.PaymentCardType;
                            if (cardInformation != null)
                            {
                                rese.CreditCardInformation = new CreditCardInformation();
                                rese.CreditCardInformation.ChannelCreditCardCode = cardInformation.CardCode;
                                rese.CreditCardInformation.CreditCardNumber = cardInformation.CardNumber;
                                rese.CreditCardInformation.CreditCardName = cardInformation.CardHolderName;
                                rese.CreditCardInformation.CreditCardCvc = cardInformation.SeriesCode;
                                rese.ChannelGuaranteeCode = "PaymentCard";
                                
                                if (!string.IsNullOrEmpty(cardInformation.ExpireDate))
                                {
                                    try
                                    {
                                        // ExpireDate is read as MMYY after left-padding to four
                                        // digits, and the date becomes the last day of that month.
                                        // "725" becomes "0725", which is month 7 of year 2000 +
                                        // 25; adding one month and then subtracting one day gives
                                        // the 31st of July. Unparsable text or an invalid month
                                        // leaves the expiry null instead of failing.
                                        string aux = cardInformation.ExpireDate.PadLeft(4, '0');
                                        int month = Int32.Parse(aux.Substring(0, 2));
                                        int year = 2000 + Int32.Parse(aux.Substring(2, 2));
                                        DateTime exp = new DateTime(year, month, 1);
                                        exp = exp.AddMonths(1);
                                        exp = exp.AddDays(-1);
                                        rese.CreditCardInformation.CreditCardExpirationDate = exp.Date;
                                    }
                                    catch (Exception)
                                    {
                                        rese.CreditCardInformation.CreditCardExpirationDate = null;
                                    }
                                }
                                break;
                            }
                        }
                    }
                }

            }
            catch (Exception excp)
            {
                // Any other failure in card handling marks the reservation with an invalid credit
                // card error and message, then rethrows. The outer catch in
                // CreateChannelReservationInformation keeps this code, because it is no longer
                // None.
                rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidCreditCardInformation;
                rese.ErrorMsg = excp.Message;
                throw (excp);
            }
        }

        /// <summary>
        /// Works out which tax basis the reservation prices use and checks that room stays and
        /// rates agree with it. GeneralPriceType comes from ResGlobalInfo.Total: after-tax only
        /// gives AfterTax, before-tax only gives BeforeTax, and both or neither give Both. Failures
        /// are caught here and reported through error and errorDescription; the current
        /// GeneralPriceType is returned either way.
        /// </summary>
        private ChannelImportBase.EPriceType CheckInformedPrices(SiteMinderMessages.WSSiteMinder.HotelReservationType hotelReservation, 
            out ChannelReservationInformation.EError error,
            out string errorDescription)
        {
            error = ChannelReservationInformation.EError.None;
            errorDescription = string.Empty;
            // Reset on every call, because the property is shared instance state and would
            // otherwise carry over from the previous reservation.
            this.GeneralPriceType = ChannelImportBase.EPriceType.Both;

            try
            {
                if (hotelReservation.ResGlobalInfo != null && hotelReservation.ResGlobalInfo.Total != null)
                {
                    if (hotelReservation.ResGlobalInfo.Total.AmountAfterTaxSpecified && !hotelReservation.ResGlobalInfo.Total.AmountBeforeTaxSpecified)
                        GeneralPriceType = EPriceType.AfterTax;
                    else
                        if (!hotelReservation.ResGlobalInfo.Total.AmountAfterTaxSpecified && hotelReservation.ResGlobalInfo.Total.AmountBeforeTaxSpecified)
                        GeneralPriceType = EPriceType.BeforeTax;
                }
                else
                {
                    // A reservation without a global Total fails before any room stay is looked
                    // at.
                    error = ChannelReservationInformation.EError.ChannelReservationGeneralPriceNotInformed;
                    throw (new Exception("Invalid reservation total price information"));
                }

                EPriceType resePriceType = EPriceType.Both;
                EPriceType rateType = EPriceType.Both;

                if (hotelReservation.RoomStays != null)
                {
                    // Only room stays with rates are checked, and each of those must have its own
                    // Total.
                    foreach (SiteMinderMessages.WSSiteMinder.RoomStaysTypeRoomStay roomStay in hotelReservation.RoomStays.Where(x => x.RoomRates != null && x.RoomRates.RoomRate != null))
                    {
                        // resePriceType is reset for each room stay but read after the loop, so
                        // only the last checked room stay can narrow GeneralPriceType.
                        resePriceType = EPriceType.Both;
                        if (roomStay.Total != null)
                        {
                            if (roomStay.Total.AmountAfterTaxSpecified && !roomStay.Total.AmountBeforeTaxSpecified)
                                resePriceType = EPriceType.AfterTax;
                            else
                                if (!roomStay.Total.AmountAfterTaxSpecified && roomStay.Total.AmountBeforeTaxSpecified)
                                resePriceType = EPriceType.BeforeTax;
                        }
                        else
                        {
                            error = ChannelReservationInformation.EError.ChannelReservationRoomStayPriceNotInformed;
                            throw (new Exception("Invalid room stay total price information"));
                        }

                        if (resePriceType != EPriceType.Both)
                        {
                            if (GeneralPriceType != EPriceType.Both && (resePriceType != GeneralPriceType))
                            {
                                error = ChannelReservationInformation.EError.ChannelReservationsInvalidInformedTax;
                                throw (new Exception("General price not match with RoomStay price"));
                            }
                        }
                        

                        // A rate carrying neither Total nor Base is rejected before any rate is
                        // classified.
                        if (roomStay.RoomRates.RoomRate.Any(x => x.Rates != null && x.Rates.Any(y => y.Total == null && y.Base == null)))
                        {
                            error = ChannelReservationInformation.EError.ChannelReservationsRateInvalidInformedTax;
                            throw (new Exception("Rate price tax informed not match with RoomStay tax informed"));
                        }

                        foreach (SiteMinderMessages.WSSiteMinder.RoomStayTypeRoomRatesRoomRate roomRate in roomStay.RoomRates.RoomRate.Where(x => x.Rates != null && x.Rates.Any(y =>y.Total != null || y.Base != null)))
                        {
                            foreach (SiteMinderMessages.WSSiteMinder.RateTypeRate ratePrice in roomRate.Rates)
                            {
                                // Total takes precedence over Base. GetRatePriceType also sets
                                // error to None; at this point it is None anyway, since any
                                // earlier error threw.
                                if (ratePrice.Total != null)
                                    rateType = GetRatePriceType(ratePrice.Total, out error);
                                else
                                    if (ratePrice.Base != null)
                                    rateType = GetRatePriceType(ratePrice.Base, out error);
                               else
                                {
                                    error = ChannelReservationInformation.EError.ChannelReservationRateNotInformed;
                                    throw (new Exception("Rate price not informed"));
                                }

                                // A rate of type Both, or a room stay of type Both, is compatible
                                // with anything; only two definite types that differ throw.
                                // Example: a BeforeTax room stay with a rate Total holding only
                                // AmountAfterTax throws here.
                                if (rateType != EPriceType.Both && resePriceType != EPriceType.Both && (rateType != resePriceType))
                                {
                                    error = ChannelReservationInformation.EError.ChannelReservationsRateInvalidInformedTax;
                                    throw (new Exception("Rate price tax informed not match with RoomStay tax informed"));
                                }
                            }
                        }

                        if (resePriceType != EPriceType.Both)
                        {
                            if (GeneralPriceType != EPriceType.Both && (resePriceType != GeneralPriceType))
                            {
                                error = ChannelReservationInformation.EError.ChannelReservationsRoomStayRateInvalidInformedTax;
                                throw (new Exception("General price not match with RoomStay/Rate price"));
                            }
                        }
                    }

                    // When the general Total carried both amounts, a definite room-stay type
                    // becomes the general type. If the general type was already definite, it
                    // equals resePriceType, since a mismatch would have thrown.
                    if (resePriceType != EPriceType.Both)
                        GeneralPriceType = resePriceType;
                }
            }
            catch (Exception excp)
            {
                // Errors without their own code, such as unexpected exceptions, get
                // ChannelReservationCheckPriceInformation. The exception message becomes the
                // description.
                if (error == ChannelReservationInformation.EError.None)
                    error = ChannelReservationInformation.EError.ChannelReservationCheckPriceInformation;
                errorDescription = excp.Message;
            }

            return (GeneralPriceType);
        }

        /// <summary>
        /// Applies the same rule as the other price checks: after-tax only gives AfterTax,
        /// before-tax only gives BeforeTax, and both or neither give Both. error is always set to
        /// None.
        /// </summary>
        private EPriceType GetRatePriceType(SiteMinderMessages.WSSiteMinder.TotalType totalType,
            out ChannelReservationInformation.EError error)
        {
            error = ChannelReservationInformation.EError.None;
            EPriceType ratePriceType = EPriceType.Both;

            if (totalType.AmountAfterTaxSpecified && !totalType.AmountBeforeTaxSpecified)
                ratePriceType = EPriceType.AfterTax;
            else
                if (!totalType.AmountAfterTaxSpecified && totalType.AmountBeforeTaxSpecified)
                ratePriceType = EPriceType.BeforeTax;

            return (ratePriceType);
        }

        /// <summary>
        /// Parses a full SOAP response text straight into OTA_ResRetrieveRS, the same way
        /// DeserializeObject does for the retrieval post type. Returns null when the body has no
        /// such element.
        /// </summary>
        public override object GetReservationsXMLObject(string responseObj)
        {
            XmlDocument xmlObj = new XmlDocument();
            xmlObj.LoadXml(responseObj);
            object auxObj = null;
            XmlSerializer serializer = new XmlSerializer(typeof(SiteMinderMessages.WSSiteMinder.OTA_ResRetrieveRS));
            XmlNode retrieveXml = this.GetBodyElement("OTA_ResRetrieveRS", xmlObj);
            UTF8Encoding enc = new UTF8Encoding();
            if (retrieveXml != null)
            {
                MemoryStream ms = new MemoryStream(enc.GetBytes(retrieveXml.OuterXml));
                System.Xml.XmlTextWriter xtwxml = new System.Xml.XmlTextWriter(ms, System.Text.Encoding.UTF8);
                auxObj = serializer.Deserialize(ms);
            }

            return (auxObj);
        }

        /// <summary>
        /// Turns ResGlobalInfo deposit payments into ReservationPayment entries, one for each
        /// deposit with a positive specified amount. Each entry gets the first payment card among
        /// its accepted payments when there is one. Each entry stores its value and currency from
        /// the deposit's own AmountPercent.
        /// </summary>
        protected virtual List<ReservationPayment> BuildReservationPayments(SiteMinderMessages.WSSiteMinder.RequiredPaymentsTypeGuaranteePayment[] depositPayments, string decimalPlaces
            ,string currency,out ChannelReservationInformation.EError paymentError)
        {
            paymentError = ChannelReservationInformation.EError.None;

            ReservationPayment auxPayment = null;
            List<ReservationPayment> payments = new List<ReservationPayment>();
            SiteMinderMessages.WSSiteMinder.PaymentCardType cardInformation;
            int month, year;

            try
            {
                // Deposits whose amount is unspecified, zero or negative are skipped. If none
                // qualify, the list comes back empty, not null.
                if (depositPayments != null && depositPayments.Any(x => x.AmountPercent != null && x.AmountPercent.AmountSpecified && x.AmountPercent.Amount > Decimal.Zero))
                {
                    //Anticipated deposit
                    foreach (SiteMinderMessages.WSSiteMinder.RequiredPaymentsTypeGuaranteePayment depositPayment
                        in depositPayments.Where(x => x.AmountPercent != null && x.AmountPercent.AmountSpecified && x.AmountPercent.Amount > Decimal.Zero))
                    {
                        auxPayment = new ReservationPayment();
                        payments.Add(auxPayment);

                        // A deposit whose accepted payments are all non-card gets no payment type
                        // label. Only card payments and deposits without accepted payments are
                        // labelled.
                        if (depositPayment.AcceptedPayments != null && depositPayment.AcceptedPayments.Any(x => x.Item != null))
                        {
                            if (depositPayment.AcceptedPayments.Any(x => x.Item != null && x.Item is SiteMinderMessages.WSSiteMinder.PaymentCardType))
                            {
                                auxPayment.ChannelPaymentType = "PaymentCard";
                                auxPayment.PaymentType = EPaymentType.PaymentCard;
                                cardInformation = (SiteMinderMessages.WSSiteMinder.PaymentCardType)depositPayment.AcceptedPayments.FirstOrDefault(x => x.Item != null && x.Item is SiteMinderMessages.WSSiteMinder.PaymentCardType).Item;
                                // Card data is stored only when both the card code and the card
                                // number are present.
                                if (!string.IsNullOrEmpty(cardInformation.CardCode) && !string.IsNullOrEmpty(cardInformation.CardNumber))
                                {
                                    auxPayment.CreditCardInformation = new CreditCardInformation();
                                    auxPayment.CreditCardInformation.ChannelCreditCardCode = cardInformation.CardCode;
                                    auxPayment.CreditCardInformation.CreditCardNumber = cardInformation.CardNumber;
                                    auxPayment.CreditCardInformation.CreditCardName = cardInformation.CardHolderName;
                                    auxPayment.CreditCardInformation.CreditCardCvc = cardInformation.SeriesCode;
                                    if (!string.IsNullOrEmpty(cardInformation.ExpireDate))
                                    {
                                        try
                                        {
                                            // ExpireDate is not padded here, so it must already be
                                            // four MMYY digits. "0725" gives the last day of July
                                            // of year 2000 + 25. "725" is too short for the second
                                            // two-digit slice, which fails and leaves the expiry
                                            // null.
                                            month = Int32.Parse(cardInformation.ExpireDate.Substring(0, 2));
                                            year = 2000 + Int32.Parse(cardInformation.ExpireDate.Substring(2, 2));
                                            DateTime exp = new DateTime(year, month, 1);
                                            exp = exp.AddMonths(1);
                                            exp = exp.AddDays(-1);
                                            auxPayment.CreditCardInformation.CreditCardExpirationDate = exp.Date;
                                        }
                                        catch
                                        {
                                            auxPayment.CreditCardInformation.CreditCardExpirationDate = null;
                                        }
                                    }
                                }
                            }
                        }
                        else
                            auxPayment.ChannelPaymentType = "Deposit";

                        // The payment value and currency come from the deposit amount, whatever
                        // labels were set above. A deposit with no accepted payments is labelled
                        // "Deposit".
                        auxPayment.PaymentValue = depositPayment.AmountPercent.Amount;
                        auxPayment.ChannelCurrency = depositPayment.AmountPercent.CurrencyCode;
                    }
                }
            }
            catch (Exception excp)
            {
                // Any failure discards all payments built so far and returns null with an error
                // code, which makes the caller reject the reservation.
                paymentError = ChannelReservationInformation.EError.ChannelReservationInvalidServiceInformation;
                payments = null;
            }

            return (payments);
        }
        
        /// <summary>
        /// Converts one HotelReservation into one ChannelReservationInformation per booked room, in
        /// room stay order, numbered "1", "2" and so on in ChannelRoomReseCode. The header rese
        /// collects codes, prices, profiles, guarantee and payments, and each room is cloned from
        /// it. On any failure the list is cleared and holds only rese with its error code.
        /// </summary>
        private List<ChannelReservationInformation> CreateChannelReservationInformation(SiteMinderMessages.WSSiteMinder.HotelReservationType hotelReservation)
        {
            Dictionary<string, BuildRateInformation> rateControl = null;
            DateTime minDate, maxDate, fromDate, toDate;
            int daysDifference;
            List<ChannelReservationInformation> channelReservationLst = new List<ChannelReservationInformation>();
            List<ChannelReservationInformation> auxChannelReservationLst = null;

            // rese is the reservation-level template. Every field set on it before a room stay's
            // clone is taken appears on that room.
            ChannelReservationInformation rese = new ChannelReservationInformation(_hotel);
            rese.ErrorCode = ChannelReservationInformation.EError.None;
            rese.ChannelHotelCode = _hotel.ChannelHotelCode;
            rese.ChannelHotelName = _hotel.ChannelHotelName;
            BuildRateInformation buildRateRese = null;
            decimal? resePrice = null;
            decimal? reseTax = null;
            //Total reservation
            decimal? channelReservationTotalPriceAfterTax = null;
            //Check amounts for rounded values
            decimal? totalAmountValueToPost = null;
            decimal? roomStayAmountValueToPost = null;
            decimal totalPriceChecked = Decimal.Zero;
            decimal roomStayMountChecked = Decimal.Zero;
            // totalInformedPrice starts at each room stay's informed total and has each room's
            // rate total subtracted; what remains drives the adjustment step. totalPriceChecked
            // sums rates, adjustments and charged services over the whole reservation, and is then
            // compared with the channel's grand total.
            decimal totalInformedPrice = 0;
            decimal roomTotalInformedPriceAfterTax = 0;
            SiteMinderMessages.WSSiteMinder.ProfilesTypeProfileInfo auxObj;
            ExternalChannel.Data.ChannelReservationInformation.EError manageProfileError = ChannelReservationInformation.EError.None;

            List<ReservationPayment> generalPayments = null;
            ChannelReservationInformation.EError paymentError = ChannelReservationInformation.EError.None;

            try
            {
                //Message Number
                string aux_key = String.Empty;
                //Id Context ("MESSAGE_UNIQUE_ID", value same as server request)
                //Type="16"
                if (hotelReservation.UniqueID != null)
                {
                    // The confirmation number needs both ID_Context MESSAGE_UNIQUE_ID and Type
                    // "16", while the reservation code needs only Type "14". With several matches,
                    // the last one wins.
                    foreach (SiteMinderMessages.WSSiteMinder.UniqueID_Type uID in hotelReservation.UniqueID)
                    {
                        if (!string.IsNullOrEmpty(uID.ID_Context) && uID.ID_Context == CrsMessageConfirmNumber &&
                            uID.Type == MESSAGECONFIRMNUMBER_UNIQUEIDTYPE)
                        {
                            rese.ChannelMessageConfirmNumber = uID.ID;
                        }

                        if (uID.Type == MESSAGENUMBER_UNIQUEIDTYPE)
                        {
                            rese.ChannelReseCode = uID.ID;
                        }
                    }
                }

                // A reservation without its code fails at once.
                if (string.IsNullOrEmpty(rese.ChannelReseCode))
                {
                    rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationsInvalidReservationCode;
                    throw new Exception("Invalid channel reservation code");
                }

                ChannelReservationInformation.EError priceError = ChannelReservationInformation.EError.None;
                string priceErrorDescription = string.Empty;
                // Room stays without a Total either fail the reservation, or, depending on the
                // hotel setting, add a no-prices comment and warning and let the conversion
                // continue.
                if (hotelReservation.RoomStays != null && hotelReservation.RoomStays.Any(x => x.Total == null))
                {
                    if (_hotel.ActionWhenNoPricesInformed == ExternalChannelsCommon.EActionWhenNoPricesInformed.NotifyError)
                    {
                        rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationRoomStayPriceNotInformed;
                        priceErrorDescription = "Invalid room stay total price information";
                        rese.ErrorMsg = priceErrorDescription;
                        throw new Exception(priceErrorDescription);
                    }
                    else
                    {
                        rese.AddNoPricesComments("Reservation prices not informed by channel");
                        rese.AddWarning(new IntegrationWarning() { Code = ChannelReservationInformation.EError.ReservationPricesNotInformedByChannel });
                    }
                }

                // Sets GeneralPriceType before any service is built, since BuildService compares
                // against it. VerifyCheckInformedPricesResponse then acts on the price error for
                // rese.
                this.GeneralPriceType = CheckInformedPrices(hotelReservation, out priceError, out priceErrorDescription);
                this.VerifyCheckInformedPricesResponse(rese, priceError, GeneralPriceType);

                Dictionary<string, CustomerInformation> guestInformation = new Dictionary<string, CustomerInformation>();
                CustomerInformation channelCustomer = null;

                ChannelReservationInformation.EError guestError = ChannelReservationInformation.EError.None;
                if (hotelReservation.ResGuests != null)
                {
                    int guestRPH = 1;
                    // Only guests with a personal profile that has customer data are converted.
                    // Others, such as pure company profiles, are skipped.
                    foreach (SiteMinderMessages.WSSiteMinder.ResGuestType resGuestType in hotelReservation.ResGuests.Where(x => x.Profiles != null && x.Profiles.Any(y => y.Profile != null && y.Profile.ProfileType1 == CUSTOMERPROFILETYPE && y.Profile.Customer != null)))
                    {
                        //Build customer information
                        channelCustomer = BuildGuestInformation(resGuestType, out guestError);
                        if (guestError != ChannelReservationInformation.EError.None)
                        {
                            rese.ErrorCode = guestError;
                            throw (new Exception("Invalid guest information"));
                        }

                        // Guests are keyed by GuestRPH when it is set, and otherwise by a 1-based
                        // counter. Room stays' ResGuestRPHs must use the same keys, for example
                        // "1" for the first converted guest.
                        aux_key = (!string.IsNullOrEmpty(channelCustomer.GuestRPH) ? channelCustomer.GuestRPH : guestRPH.ToString());

                        try
                        {
                            // A repeated key makes Dictionary.Add throw ArgumentException, which
                            // is reported as an invalid guest RPH.
                            guestInformation.Add(aux_key, channelCustomer);
                        }
                        catch (Exception excp)
                        {
                            rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidGuestRPH;
                            rese.ErrorMsg = excp.Message;
                            throw (excp);
                        }

                        guestRPH++;
                    }
                }

                Dictionary<string, ServiceInformation> servicesInformation = new Dictionary<string, ServiceInformation>();
                List<ServiceInformation> resGeneralServices = new List<ServiceInformation>();
                ServiceInformation serviceInformation = null;
                ChannelReservationInformation.EError serviceError = ChannelReservationInformation.EError.None;
                if (hotelReservation.Services != null)
                {
                    int servicesRPH = 1;
                    foreach (SiteMinderMessages.WSSiteMinder.ServiceType service in hotelReservation.Services)
                    {
                        //Build service information
                        serviceInformation = BuildService(service, out serviceError);
                        if (serviceError != ChannelReservationInformation.EError.None)
                        {
                            rese.ErrorCode = serviceError;
                            throw (new Exception("Invalid service information"));
                        }

                        // A service that is neither included on the rate nor priced in either form
                        // is rejected before it is keyed.
                        if (!serviceInformation.IncludedOnRate && !serviceInformation.PriceAfterTax.HasValue && !serviceInformation.PriceBeforeTax.HasValue)
                        {
                            rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidServicePrice;
                            throw (new Exception("Invalid service price"));
                        }
                        // Services are keyed by ServiceRPH or by the 1-based counter, and rates
                        // and room stays later claim them by these keys. A duplicate key fails as
                        // an invalid service RPH.
                        aux_key = !string.IsNullOrEmpty(serviceInformation.RPH) ? serviceInformation.RPH : servicesRPH.ToString();

                        try
                        {
                            servicesInformation.Add(aux_key, serviceInformation);
                        }
                        catch (Exception excp)
                        {
                            rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidServiceRPH;
                            rese.ErrorMsg = excp.Message;
                            throw (excp);
                        }
                        servicesRPH++;
                    }
                }

                rese.DateUpdate = DateTimeNow;
                rese.ChannelReseDateTime = hotelReservation.CreateDateTime;

                // Any status other than Book is treated as a modification; CreateReservationList
                // sends only Book and Modify here. The channel's own type is kept separately for
                // the confirmation.
                if (hotelReservation.ResStatus == HotelResStatusTypeBook)
                    rese.ChannelReseType = ExternalChannelsCommon.EReseType.New;
                else
                    rese.ChannelReseType = ExternalChannelsCommon.EReseType.Modified;
                rese.ChannelReseTypeInformedByChannel = rese.ChannelReseType;

                if (hotelReservation.POS != null && hotelReservation.POS.Any())
                {
                    // Only a POS entry flagged Primary with a company code counts. Its code
                    // becomes both the primary code and the market origin.
                    SiteMinderMessages.WSSiteMinder.SourceType posInformation =
                        hotelReservation.POS.FirstOrDefault(x => x.BookingChannel != null && x.BookingChannel.PrimarySpecified && x.BookingChannel.Primary && x.BookingChannel.CompanyName != null && !string.IsNullOrEmpty(x.BookingChannel.CompanyName.Code));
                    if (posInformation != null)
                    { 
                        rese.ChannelPrimaryCode = posInformation.BookingChannel.CompanyName.Code;
                        rese.ChannelMarketOriginCode = posInformation.BookingChannel.CompanyName.Code;
                    }
                }

                if (hotelReservation.ResGlobalInfo != null)
                {
                    //Check total price conversion
                    
                    try
                    {
                        // The group total takes AmountBeforeTax when InformedTaxes is
                        // TaxesIncluded. Otherwise it takes the after-tax amount when specified,
                        // and the before-tax amount when not.
                        if (hotelReservation.ResGlobalInfo.Total != null)
                        {
                            if (rese.InformedTaxes == ExternalChannelsCommon.TaxesValueType.TaxesIncluded)
                                rese.ChannelGroupTotalPriceAfterTax = hotelReservation.ResGlobalInfo.Total.AmountBeforeTax;
                            else
                                if (rese.InformedTaxes == ExternalChannelsCommon.TaxesValueType.TaxesIncluded)
                                rese.ChannelGroupTotalPriceAfterTax = hotelReservation.ResGlobalInfo.Total.AmountAfterTax;
                            else
                                if (hotelReservation.ResGlobalInfo.Total.AmountAfterTaxSpecified)
                                rese.ChannelGroupTotalPriceAfterTax = hotelReservation.ResGlobalInfo.Total.AmountAfterTax;
                            else
                                rese.ChannelGroupTotalPriceAfterTax = hotelReservation.ResGlobalInfo.Total.AmountBeforeTax;
                            
                            // resePrice holds AmountBeforeTax and reseTax holds AmountAfterTax.
                            // Each stays null when the channel did not flag its amount, and both
                            // feed the per-room split below.
                            if (hotelReservation.ResGlobalInfo.Total.AmountBeforeTaxSpecified)
                                resePrice = hotelReservation.ResGlobalInfo.Total.AmountBeforeTax;
                            
                            if (hotelReservation.ResGlobalInfo.Total.AmountAfterTaxSpecified)
                                reseTax = hotelReservation.ResGlobalInfo.Total.AmountAfterTax;

                            rese.ChannelGroupCurrencyCode = hotelReservation.ResGlobalInfo.Total.CurrencyCode;
                            rese.ChannelCurrencyCode = rese.ChannelGroupCurrencyCode;
                        }
                    }
                    catch (Exception excp)
                    {
                        rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidPriceInformation;
                        rese.ErrorMsg = excp.Message;
                        throw (excp);
                    }

                    // The first travel agency profile becomes ChannelAgency. An error reported by
                    // the builder fails the reservation.
                    if (hotelReservation.ResGlobalInfo.Profiles != null && hotelReservation.ResGlobalInfo.Profiles.Any(x => x.Profile != null && x.Profile.ProfileType1 == TRAVELAGENCYPROFILETYPE))
                    {
                        auxObj = hotelReservation.ResGlobalInfo.Profiles.First(y => y.Profile != null && y.Profile.ProfileType1 == TRAVELAGENCYPROFILETYPE);
                        manageProfileError = ChannelReservationInformation.EError.None;
                        CompanyInformation travelAgencyInformation = this.BuildTravelAgencyGroupInformation(auxObj, out manageProfileError);
                        if (manageProfileError != ChannelReservationInformation.EError.None)
                        {
                            rese.ErrorCode = manageProfileError;
                            throw (new Exception("Invalid travel agency information"));
                        }
                        rese.ChannelAgency = travelAgencyInformation;
                    }

                    if (hotelReservation.ResGlobalInfo.Profiles != null && hotelReservation.ResGlobalInfo.Profiles.Any(x => x.Profile != null && x.Profile.ProfileType1 == CUSTOMERPROFILETYPE))
                    {
                        //Reservation Contact information
                        auxObj = hotelReservation.ResGlobalInfo.Profiles.First(y => y.Profile != null && y.Profile.ProfileType1 == CUSTOMERPROFILETYPE);
                        manageProfileError = ChannelReservationInformation.EError.None;
                        // Unlike agency and company data, a booker with an unusable name is
                        // dropped silently, and the reservation continues without a contact.
                        CustomerInformation bookerInformation = this.BuildBookerInformation(auxObj, out manageProfileError);
                        if (manageProfileError == ChannelReservationInformation.EError.None)
                            rese.ReservationContact = bookerInformation;
                    }

                    if (hotelReservation.ResGlobalInfo.Profiles != null && hotelReservation.ResGlobalInfo.Profiles.Any(x => x.Profile != null && x.Profile.ProfileType1 == COMPANYPROFILETYPE))
                    {
                        auxObj = hotelReservation.ResGlobalInfo.Profiles.First(y => y.Profile != null && y.Profile.ProfileType1 == COMPANYPROFILETYPE);
                        manageProfileError = ChannelReservationInformation.EError.None;
                        CompanyInformation travelCompanyInformation = this.BuildTravelAgencyGroupInformation(auxObj, out manageProfileError);
                        if (manageProfileError != ChannelReservationInformation.EError.None)
                        {
                            rese.ErrorCode = manageProfileError;
                            throw (new Exception("Invalid company information"));
                        }
                        rese.ChannelCompany = travelCompanyInformation;
                    }

                    SiteMinderMessages.WSSiteMinder.FormattedTextTextType fText = null;
                    // The plain text items of all global comments are appended, each after a
                    // space.
                    if (hotelReservation.ResGlobalInfo.Comments != null)
                    {
                        foreach (SiteMinderMessages.WSSiteMinder.CommentTypeComment comment in hotelReservation.ResGlobalInfo.Comments)
                            if (comment.Items != null)
                                foreach (object oComment in comment.Items)
                                {
                                    fText = (oComment as SiteMinderMessages.WSSiteMinder.FormattedTextTextType);
                                    if (fText != null)
                                        rese.Comments = rese.Comments + " " + fText.Value;
                                }
                    }

                    if (hotelReservation.ResGlobalInfo.Guarantee != null)
                    {
                        // Guarantee handling may set card data and ChannelGuaranteeCode. A deposit
                        // or gateway payment found below overwrites that code.
                        GetGuaranteeInformation(hotelReservation.ResGlobalInfo.Guarantee, rese);
                    }

                    // Deposits take precedence over gateway data: when any deposit has a specified
                    // amount, the gateway branch is not checked.
                    if (hotelReservation.ResGlobalInfo.DepositPayments != null &&
                        hotelReservation.ResGlobalInfo.DepositPayments.Any(x => x.AmountPercent != null && x.AmountPercent.AmountSpecified))
                    {
                        //Anticipated deposit
                        generalPayments = this.BuildReservationPayments(hotelReservation.ResGlobalInfo.DepositPayments, hotelReservation.ResGlobalInfo.Total.DecimalPlaces,
                            hotelReservation.ResGlobalInfo.Total.CurrencyCode, out paymentError);
                        if (paymentError != ChannelReservationInformation.EError.None)
                        {
                            rese.ErrorCode = paymentError;
                            throw (new Exception("Invalid payment information"));
                        }
                        rese.ChannelGuaranteeCode = "Deposit";
                    }
                    else
                        if (hotelReservation.ResGlobalInfo.Guarantee != null && hotelReservation.ResGlobalInfo.Guarantee.Comments != null &&
                        hotelReservation.ResGlobalInfo.Guarantee.Comments.Any(x => x.Name == "PaymentGatewayName") &&
                        hotelReservation.ResGlobalInfo.Guarantee.Comments.Any(x => x.Name == "PaymentGatewayAuthCode") &&
                        hotelReservation.ResGlobalInfo.Guarantee.Comments.Any(x => x.Name == "PaymentReferenceId"))
                    {
                        //Gateway payments
                        ReservationPayment reserPayment = new ReservationPayment();
                        // Gateway payments need all three named guarantee comments. The auth code
                        // and the reference come from the first non-empty text of the first
                        // comment with that name, and the amount is the whole group total.
                        reserPayment.ChannelPaymentType = "Gateway";
                        rese.ChannelGuaranteeCode = "Gateway";

                        fText =
                            (SiteMinderMessages.WSSiteMinder.FormattedTextTextType)hotelReservation.ResGlobalInfo.Guarantee.Comments.First(x => x.Name == "PaymentGatewayAuthCode").Items.
                            FirstOrDefault(x => x is SiteMinderMessages.WSSiteMinder.FormattedTextTextType && !string.IsNullOrEmpty(((SiteMinderMessages.WSSiteMinder.FormattedTextTextType)(x)).Value));
                        if (fText != null)
                            reserPayment.ChannelPaymentIdentifier = fText.Value;

                        fText =
                            (SiteMinderMessages.WSSiteMinder.FormattedTextTextType)hotelReservation.ResGlobalInfo.Guarantee.Comments.First(x => x.Name == "PaymentReferenceId").Items.
                            FirstOrDefault(x => x is SiteMinderMessages.WSSiteMinder.FormattedTextTextType && !string.IsNullOrEmpty(((SiteMinderMessages.WSSiteMinder.FormattedTextTextType)(x)).Value));
                        if (fText != null)
                            reserPayment.ChannelPaymentReference = fText.Value;

                        reserPayment.PaymentValue = rese.ChannelGroupTotalPriceAfterTax;
                        reserPayment.ChannelCurrency = rese.ChannelCurrencyCode;

                        if (generalPayments == null)
                            generalPayments = new List<ReservationPayment>();

                        generalPayments.Add(reserPayment);
                    }

                    // The external reservation ID gives the extranet name and value. The value
                    // doubles as the voucher when the hotel uses vouchers.
                    if (hotelReservation.ResGlobalInfo.HotelReservationIDs != null &&
                        hotelReservation.ResGlobalInfo.HotelReservationIDs.Any(x => x.ResID_Type == RESIDTYPEEXTERNAL))
                    {
                        SiteMinderMessages.WSSiteMinder.HotelReservationIDsTypeHotelReservationID extrenalID =
                            hotelReservation.ResGlobalInfo.HotelReservationIDs.FirstOrDefault(x => x.ResID_Type == RESIDTYPEEXTERNAL);
                        if (extrenalID != null)
                        {
                            rese.ExtranetName = extrenalID.ResID_Source;
                            rese.ExtranetID = extrenalID.ResID_Value;
                            
                            if (_hotel.BookingVoucherType != EBookingVoucherType.None)
                            {
                                rese.PMSVoucher = extrenalID.ResID_Value;
                            }
                        }
                    }
                }

                // Everything below runs once per room stay. A reservation without room stays
                // fails.
                if (hotelReservation.RoomStays != null && hotelReservation.RoomStays.Length > 0)
                {
                    //Check the services info associated by the roomStay
                    bool noMoreServices = false;
                    decimal? roomTotalAfterTax = null;
                    decimal? roomTotalBeforeTax = null;
                    int roomTotalNumberDecimalPlaces;
                    decimal totalReseAfterTax = 0;
                    decimal totalReseBeforeTax = 0;
                    RoomStayPrice auxRoomPrice = null;
                    List<RoomStayPrice> roomsPrice = null;
                    // With ReservationGeneralTotal, the room stay totals are not used as given.
                    // The global before-tax and after-tax totals are split over the room stays in
                    // proportion to their own totals, and the last room stay takes whatever
                    // remains.
                    if (_hotel.ActionWhenReservationTotalPriceError == ExternalChannelsCommon.EActionWhenTotalPriceError.ReservationGeneralTotal)
                    {
                        roomsPrice = new List<RoomStayPrice>();
                        foreach (SiteMinderMessages.WSSiteMinder.RoomStaysTypeRoomStay roomStay in hotelReservation.RoomStays)
                        {
                            auxRoomPrice = new RoomStayPrice();
                            if (roomStay.Total != null)
                            {
                                if (roomStay.Total.AmountBeforeTaxSpecified)
                                    auxRoomPrice.RoomStayBeforeTax = roomStay.Total.AmountBeforeTax;

                                if (roomStay.Total.AmountAfterTaxSpecified)
                                    auxRoomPrice.RoomStayAfterTax = roomStay.Total.AmountAfterTax;
                            }
                            roomsPrice.Add(auxRoomPrice);
                        }


                        // Room stays without an amount count as zero in these sums.
                        totalReseAfterTax = roomsPrice.Sum(x => x.RoomStayAfterTax.GetValueOrDefault());
                        totalReseBeforeTax = roomsPrice.Sum(x => x.RoomStayBeforeTax.GetValueOrDefault());
                        // The remainders start at the global amounts: totalAmountValueToPost at
                        // the before-tax total and roomStayAmountValueToPost at the after-tax
                        // total.
                        totalAmountValueToPost = resePrice;
                        roomStayAmountValueToPost = reseTax;
                    }

                    int roomStayIndex = 0;
                    foreach (SiteMinderMessages.WSSiteMinder.RoomStaysTypeRoomStay roomStay in hotelReservation.RoomStays)
                    {
                        auxChannelReservationLst = new List<ChannelReservationInformation>();

                        if (!string.IsNullOrEmpty(roomStay.MarketCode))
                            rese.ChannelMarketSegmentCode = roomStay.MarketCode;

                        // Market and promotion codes are set on the template rese, so a room stay
                        // without them keeps the values from an earlier room stay.
                        if (!string.IsNullOrEmpty(roomStay.PromotionCode))
                            rese.PMSReservationOffer = roomStay.PromotionCode;

                        noMoreServices = false;
                        roomTotalAfterTax = null;
                        roomTotalBeforeTax = null;

                        if (roomStay.Total != null)
                        {
                            // Decimal places default to 2. Non-numeric text makes Int32.Parse
                            // throw, which fails the reservation as invalid data.
                            roomTotalNumberDecimalPlaces = (!string.IsNullOrEmpty(roomStay.Total.DecimalPlaces)) ? Int32.Parse(roomStay.Total.DecimalPlaces) : 2;

                            // Each room stay's currency overwrites the one taken from the global
                            // total, so rese keeps the currency of the latest priced room stay.
                            rese.ChannelGroupCurrencyCode = roomStay.Total.CurrencyCode;
                            rese.ChannelCurrencyCode = rese.ChannelGroupCurrencyCode;

                            if (_hotel.ActionWhenReservationTotalPriceError == ExternalChannelsCommon.EActionWhenTotalPriceError.ReservationGeneralTotal)
                            {
                                // roomsPrice was filled in the same RoomStays order, so
                                // roomStayIndex pairs each room stay with its own amounts.
                                auxRoomPrice = roomsPrice[roomStayIndex];
                                
                                // The last room stay takes the remainders instead of a share, so
                                // the shares add up to the global totals despite rounding. With a
                                // before-tax total of 300 and a first share of 120.00, the last
                                // room stay gets 180.
                                if (roomStayIndex == (hotelReservation.RoomStays.Length - 1))
                                {
                                    roomTotalAfterTax = totalAmountValueToPost;
                                    roomTotalBeforeTax = roomStayAmountValueToPost;
                                }
                                else
                                {
                                    if (auxRoomPrice.RoomStayBeforeTax != null)
                                    {
                                        // This is the proportional share for a room stay that is
                                        // not the last one, rounded to the room's decimal places,
                                        // and it is then taken off the remainder. With
                                        // RoomStayBeforeTax 100, resePrice 300 and
                                        // totalReseBeforeTax 250, the share is 100 * 300 / 250 =
                                        // 120.00. A totalReseBeforeTax of zero throws
                                        // DivideByZeroException, and the outer catch turns that
                                        // into ChannelReservationsInvalidData.
                                        roomTotalAfterTax = Math.Round((Decimal)auxRoomPrice.RoomStayBeforeTax * resePrice.GetValueOrDefault() / totalReseBeforeTax, roomTotalNumberDecimalPlaces);
                                        totalAmountValueToPost = totalAmountValueToPost - roomTotalAfterTax;
                                    }
                                    if (auxRoomPrice.RoomStayAfterTax != null)
                                    {
                                        // Applies the same proportional split to the after-tax
                                        // totals and stores the result in roomTotalBeforeTax. A
                                        // zero after-tax sum fails the same way as the before-tax
                                        // one.
                                        roomTotalBeforeTax = Math.Round((Decimal)auxRoomPrice.RoomStayAfterTax * reseTax.GetValueOrDefault() / totalReseAfterTax, roomTotalNumberDecimalPlaces);
                                        roomStayAmountValueToPost = roomStayAmountValueToPost - roomTotalBeforeTax;
                                    }
                                }
                            }
                            else
                            {
                                // Without ReservationGeneralTotal, roomTotalAfterTax takes the
                                // room stay's AmountBeforeTax and roomTotalBeforeTax takes its
                                // AmountAfterTax. This matches the split branch above, which
                                // stores the before-tax share in roomTotalAfterTax.
                                if (roomStay.Total.AmountBeforeTaxSpecified)
                                    roomTotalAfterTax = roomStay.Total.AmountBeforeTax;

                                if (roomStay.Total.AmountAfterTaxSpecified)
                                    roomTotalBeforeTax = roomStay.Total.AmountAfterTax;
                            }
                        }

                        // When InformedTaxes is TaxesIncluded, roomTotalAfterTax is used.
                        // Otherwise roomTotalBeforeTax is used when set, and roomTotalAfterTax
                        // when not. A room stay with neither value counts as 0.
                        if (rese.InformedTaxes == ExternalChannelsCommon.TaxesValueType.TaxesIncluded)
                            roomTotalInformedPriceAfterTax = roomTotalAfterTax ?? 0;
                        else
                            if (rese.InformedTaxes == ExternalChannelsCommon.TaxesValueType.TaxesIncluded)
                            roomTotalInformedPriceAfterTax = roomTotalBeforeTax ?? 0;
                        else
                            if (roomTotalBeforeTax != null) roomTotalInformedPriceAfterTax = roomTotalBeforeTax ?? 0;
                        else
                            roomTotalInformedPriceAfterTax = roomTotalAfterTax ?? 0;

                        totalInformedPrice = roomTotalInformedPriceAfterTax;
                        roomStayMountChecked = Decimal.Zero;

                        // The clone starts with "-1". Its final 1-based code is set only when the
                        // room is added to the result list.
                        rese.ChannelRoomReseCode = "-1";
                        ChannelReservationInformation auxChannelRese = rese.CloneChannelReservationInformation();

                        if (roomStay.TimeSpan != null)
                        {
                            // Dates must be exactly yyyy-MM-dd. Any other form throws
                            // FormatException, which fails the reservation as invalid data.
                            auxChannelRese.CheckIn = DateTime.ParseExact(roomStay.TimeSpan.Start, "yyyy-MM-dd", null);
                            auxChannelRese.CheckOut = DateTime.ParseExact(roomStay.TimeSpan.End, "yyyy-MM-dd", null);
                        }
                        else
                        {
                            rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidReservationDate;
                            rese.ErrorMsg = "Invalid room stay date information";
                            throw (new Exception(rese.ErrorMsg));
                        }

                        //Reservation comments
                        if (roomStay.Comments != null)
                        {
                            // Room stay comments are added only to this room stay's clone, after
                            // the global comments it inherited.
                            SiteMinderMessages.WSSiteMinder.FormattedTextTextType fText = null;
                            foreach (SiteMinderMessages.WSSiteMinder.CommentTypeComment comment in roomStay.Comments)
                                if (comment.Items != null)
                                    foreach (object oComment in comment.Items)
                                    {
                                        fText = (oComment as SiteMinderMessages.WSSiteMinder.FormattedTextTextType);
                                        if (fText != null)
                                            auxChannelRese.Comments = auxChannelRese.Comments + " " + fText.Value;
                                    }
                        }

                        auxChannelRese.Customers = new List<CustomerInformation>();

                        auxChannelRese.PrimaryCustomer = null;
                        if (guestInformation != null && guestInformation.Any())
                        {
                            // The primary customer is the first converted guest flagged
                            // PrimaryIndicator, even when that guest is not listed for this room
                            // stay.
                            auxChannelRese.PrimaryCustomer = guestInformation.Values.FirstOrDefault(x => x.PrimaryIndicator);

                            // Every listed guest RPH must resolve, so one unknown RPH fails the
                            // reservation. Without a list, every converted guest goes into each
                            // room stay.
                            if (roomStay.ResGuestRPHs != null && roomStay.ResGuestRPHs.Any())
                            {
                                foreach (SiteMinderMessages.WSSiteMinder.ResGuestRPHsTypeResGuestRPH guestRph in roomStay.ResGuestRPHs)
                                {
                                    channelCustomer = null;
                                    guestInformation.TryGetValue(guestRph.RPH, out channelCustomer);
                                    if (channelCustomer == null)
                                    {
                                        rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidGuestRPH;
                                        throw (new Exception("Invalid guest RPH"));
                                    }
                                    else
                                        auxChannelRese.Customers.Add(channelCustomer);
                                }
                            }
                            else
                            {
                                auxChannelRese.Customers.AddRange(guestInformation.Values);
                            }
                        }

                        // When no guest was found, the booker becomes the only customer. A room
                        // stay with neither fails.
                        if (auxChannelRese.Customers.Count < 1 && auxChannelRese.ReservationContact != null)
                            auxChannelRese.Customers.Add(auxChannelRese.ReservationContact);

                        // Without a flagged primary guest, the first customer in the room's list
                        // becomes primary.
                        if (auxChannelRese.PrimaryCustomer == null && auxChannelRese.Customers.Any())
                            auxChannelRese.PrimaryCustomer = auxChannelRese.Customers[0];

                        if (auxChannelRese.Customers.Count < 1)
                        {
                            rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationNoGuestInformation;
                            throw (new Exception("No guest information"));
                        }

                        try
                        {
                            if (roomStay.GuestCounts != null && roomStay.GuestCounts.GuestCount != null)
                            {
                                // Counts are added under their AgeQualifyingCode. A non-integer
                                // Count, or an Add that fails, is reported as invalid guest
                                // counts.
                                foreach (SiteMinderMessages.WSSiteMinder.GuestCountTypeGuestCount guestCount in roomStay.GuestCounts.GuestCount)
                                    auxChannelRese.GuestCount.Add(guestCount.AgeQualifyingCode, Int32.Parse(guestCount.Count));
                            }
                        }
                        catch (Exception excp)
                        {
                            rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidGuestCountInformation;
                            rese.ErrorMsg = excp.Message;
                            throw (excp);
                        }

                        // rateControl maps each room type code to the clone that collects that
                        // room's rates. It is rebuilt for every room stay.
                        rateControl = new Dictionary<string, BuildRateInformation>();
                        //Process Rateplans Data (Price?, Additionals)
                        if (roomStay.RatePlans != null)
                        {
                            foreach (SiteMinderMessages.WSSiteMinder.RatePlanType ratePlan in roomStay.RatePlans)
                            {
                                // Rate plan additional details become services included on the
                                // rate, with no price. Only details with a description or code are
                                // kept. Errors here are swallowed, so a malformed detail never
                                // fails the reservation.
                                if (ratePlan.AdditionalDetails != null && ratePlan.AdditionalDetails.Any())
                                {
                                    try
                                    {
                                        foreach (SiteMinderMessages.WSSiteMinder.AdditionalDetailType additional in ratePlan.AdditionalDetails)
                                        {
                                            serviceInformation = new ServiceInformation();

                                            serviceInformation.ChannelServiceCode = additional.Code;
                                            serviceInformation.Quantity = 1;
                                            serviceInformation.IncludedOnRate = true;
                                            serviceInformation.PriceAfterTax = null;
                                            serviceInformation.PriceBeforeTax = null;
                                            serviceInformation.DaysCount = 1;

                                            if (additional.DetailDescription != null && additional.DetailDescription.Items != null)
                                            {
                                                SiteMinderMessages.WSSiteMinder.FormattedTextTextType description =
                                                    (SiteMinderMessages.WSSiteMinder.FormattedTextTextType)additional.DetailDescription.Items.FirstOrDefault(x => x is SiteMinderMessages.WSSiteMinder.FormattedTextTextType);
                                                if (description != null && !string.IsNullOrEmpty(description.Value))
                                                    serviceInformation.Comments = "Description: " + description.Value;
                                            }
                                            else
                                            {
                                                if(!string.IsNullOrEmpty(additional.Code))
                                                    serviceInformation.Comments = "Description: " + additional.Code;
                                            }

                                            if (!string.IsNullOrEmpty(serviceInformation.Comments))
                                                resGeneralServices.Add(serviceInformation);
                                        }
                                    }
                                    catch
                                    {
                                    }
                                }
                            }
                        }

                        //Process Room Data (Additionals)
                        if (roomStay.RoomTypes != null)
                        {
                            foreach (SiteMinderMessages.WSSiteMinder.RoomTypeType roomType in roomStay.RoomTypes)
                            {
                                // Each room type gets its own clone. A group code, when present,
                                // is put in front of that clone's comments.
                                ChannelReservationInformation auxRateChannelRese = auxChannelRese.CloneChannelReservationInformation();
                                if (!string.IsNullOrEmpty(roomType.InvBlockCode))
                                    auxRateChannelRese.Comments = "Group reservation: " + roomType.InvBlockCode + " " + auxRateChannelRese.Comments;

                                if (roomType.RoomDescription != null && !string.IsNullOrEmpty(roomType.RoomDescription.Name))
                                    auxRateChannelRese.ChannelRoomTypeName = roomType.RoomDescription.Name;
                                auxRateChannelRese.ChannelRoomTypeCode = roomType.RoomTypeCode;

                                buildRateRese = new BuildRateInformation();
                                buildRateRese.Rese = auxRateChannelRese;
                                buildRateRese.RoomCount = 1;

                                // Two room types with the same code make Add throw, which fails
                                // the reservation as invalid data.
                                rateControl.Add(roomType.RoomTypeCode, buildRateRese);

                                if (roomType.AdditionalDetails != null && roomType.AdditionalDetails.Any())
                                {
                                    try
                                    {
                                        foreach (SiteMinderMessages.WSSiteMinder.AdditionalDetailType additional in roomType.AdditionalDetails)
                                        {
                                            serviceInformation = new ServiceInformation();

                                            serviceInformation.ChannelServiceCode = additional.Code;
                                            serviceInformation.Quantity = 1;
                                            serviceInformation.IncludedOnRate = true;
                                            serviceInformation.PriceAfterTax = null;
                                            serviceInformation.PriceBeforeTax = null;
                                            serviceInformation.DaysCount = 1;

                                            // Unlike rate plan details, every room type detail
                                            // that is reached is kept, with or without a
                                            // description. An exception ends this room type's
                                            // detail loop without failing the reservation.
                                            SiteMinderMessages.WSSiteMinder.FormattedTextTextType description =
                                                (SiteMinderMessages.WSSiteMinder.FormattedTextTextType)additional.DetailDescription.Items.FirstOrDefault(x => x is SiteMinderMessages.WSSiteMinder.FormattedTextTextType);
                                            if (description != null && !string.IsNullOrEmpty(description.Value))
                                                serviceInformation.Comments = "Description: " + description.Value;

                                            resGeneralServices.Add(serviceInformation);
                                        }
                                    }
                                    catch
                                    {
                                    }
                                }
                                // AdditionalsIncluded receives the resGeneralServices list itself,
                                // not a copy. That list is shared by all room types and room stays
                                // of this reservation, so the list this clone sees grows as later
                                // details are added.
                                auxRateChannelRese.AdditionalsIncluded = resGeneralServices;
                            }
                        }

                        //Process Rate Data (Prices, Services)
                        if (roomStay.RoomRates != null)
                        {
                            if (roomStay.RoomRates.RoomRate != null && roomStay.RoomRates.RoomRate.Length > 0)
                            {
                                // Without RoomTypes, one room clone is created for each distinct
                                // RoomTypeCode found in the rates.
                                if (!rateControl.Any())
                                {
                                    //Create default room type
                                    foreach (string roomType in
                                        roomStay.RoomRates.RoomRate.Select(x => x.RoomTypeCode).Distinct())
                                    {
                                        ChannelReservationInformation tmp = auxChannelRese.CloneChannelReservationInformation();
                                        tmp.ChannelRoomTypeCode = roomType;
                                        buildRateRese = new BuildRateInformation();
                                        buildRateRese.Rese = tmp;
                                        buildRateRese.RoomCount = 1;
                                        rateControl.Add(roomType, buildRateRese);
                                    }
                                }

                                foreach (SiteMinderMessages.WSSiteMinder.RoomStayTypeRoomRatesRoomRate roomRate in roomStay.RoomRates.RoomRate)
                                {
                                    // A rate for a room type that has no clone fails the
                                    // reservation. TryGetValue leaves buildRateRese null on a
                                    // miss, which is checked next.
                                    rateControl.TryGetValue(roomRate.RoomTypeCode, out buildRateRese);
                                    if (buildRateRese == null)
                                    {
                                        rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationsInvalidData;
                                        throw (new Exception("Invalid room rate data"));
                                    }

                                    if (String.IsNullOrEmpty(roomRate.RatePlanCode))
                                    {
                                        rese.ErrorCode = ChannelReservationInformation.EError.ChannelInvalidRatePlanInformation;
                                        throw (new Exception("Invalid rate plan information"));
                                    }
                                    RatesInformation ratePlan = null;

                                    // Rates of the same plan for the same room accumulate in one
                                    // RatesInformation, keyed by plan code.
                                    buildRateRese.Rese.Rates.TryGetValue(roomRate.RatePlanCode, out ratePlan);
                                    if (ratePlan == null)
                                    {
                                        ratePlan = new RatesInformation();
                                        buildRateRese.Rese.Rates.Add(roomRate.RatePlanCode, ratePlan);
                                        ratePlan.ChannelRatePlanCode = roomRate.RatePlanCode;
                                    }

                                    // Declared once per room rate, so once any of its rates has a
                                    // Total, the later rates of the same room rate are also
                                    // treated as including services.
                                    bool priceWasIncluded = false;

                                    foreach (SiteMinderMessages.WSSiteMinder.RateTypeRate rate in roomRate.Rates)
                                    {
                                        try
                                        {
                                            // ExpireDate is exclusive: effective day D and expire
                                            // day D+3 cover the nights D, D+1 and D+2. Failures in
                                            // date handling are reported as invalid reservation
                                            // dates.
                                            minDate = rate.EffectiveDate.Date;
                                            maxDate = rate.ExpireDate.Date.AddDays(-1);
                                            fromDate = rate.EffectiveDate.Date;
                                            toDate = rate.ExpireDate.Date.AddDays(-1);
                                        }
                                        catch (Exception excp)
                                        {
                                            rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidReservationDate;
                                            rese.ErrorMsg = excp.Message;
                                            throw (excp);
                                        }

                                        //Check if the rate is greater than current min/max date
                                        if (minDate.Date < buildRateRese.MinDate)
                                            buildRateRese.MinDate = minDate;
                                        if (maxDate.Date > buildRateRese.MaxDate)
                                            buildRateRese.MaxDate = maxDate;

                                        // Each rate range must lie within the room's check-in and
                                        // check-out and must not be reversed. An expire day equal
                                        // to the effective day gives an empty range, which fails
                                        // here.
                                        if ((toDate < fromDate) ||
                                            ((fromDate < buildRateRese.Rese.CheckIn || fromDate > buildRateRese.Rese.CheckOut || toDate > buildRateRese.Rese.CheckOut || toDate < buildRateRese.Rese.CheckIn)))
                                        {
                                            rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidRateDate;
                                            throw (new Exception("Invalid rate date"));
                                        }

                                        try
                                        {
                                            channelReservationTotalPriceAfterTax = null;
                                            if (rate.Total != null)
                                            {
                                                // Total is used before Base, and only a Total counts
                                                // as a price that includes services. The last two
                                                // arguments land in GetRateAfterTax's
                                                // roomStayAfterTax and roomStayBeforeTax parameters,
                                                // in that order.
                                                channelReservationTotalPriceAfterTax = this.GetRateAfterTax(rese, rate.Total, roomTotalBeforeTax, roomTotalAfterTax);
                                                priceWasIncluded = true;
                                                
                                            }
                                            else
                                                if (rate.Base != null)
                                                channelReservationTotalPriceAfterTax = this.GetRateAfterTax(rese, rate.Base, roomTotalBeforeTax, roomTotalAfterTax);

                                            // Every night of the range gets the full rate amount,
                                            // so the rate is treated as a per-night price. A night
                                            // already priced for this room makes Add throw, which
                                            // is reported as invalid data.
                                            for (DateTime auxDate = fromDate; auxDate <= toDate; auxDate = auxDate.AddDays(1))
                                            {
                                                buildRateRese.Rese.ChannelRoomPriceDate.Add(auxDate, channelReservationTotalPriceAfterTax ?? 0);
                                                buildRateRese.Rese.ResePriceValue += (channelReservationTotalPriceAfterTax ?? 0);
                                            }
                                        }
                                        catch (Exception excp)
                                        {
                                            rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationsInvalidData;
                                            rese.ErrorMsg = excp.Message;
                                            throw (excp);
                                        }
                                        // The price range is also recorded on the rate plan, with
                                        // the same per-night amount.
                                        PriceDate priceDate = new PriceDate();
                                        priceDate.FromDate = fromDate;
                                        priceDate.ToDate = toDate;
                                        priceDate.Price = (channelReservationTotalPriceAfterTax ?? 0);
                                        ratePlan.Prices.Add(priceDate);

                                        //Check additional information
                                        if (!priceWasIncluded && roomRate.ServiceRPHs != null && roomRate.ServiceRPHs.Any() && (servicesInformation != null && servicesInformation.Any()))
                                        {
                                            foreach (SiteMinderMessages.WSSiteMinder.ServiceRPHsTypeServiceRPH serviceRPH in roomRate.ServiceRPHs)
                                            {
                                                // Services named by a rate without a Total are
                                                // attached to this room with an after-tax price.
                                                // They are then removed from the pool, so they are
                                                // not also added as general services.
                                                serviceInformation = AssociateReservationService(buildRateRese.Rese, servicesInformation, serviceRPH.RPH, roomTotalBeforeTax, roomTotalAfterTax);
                                                servicesInformation.Remove(serviceRPH.RPH);
                                            }
                                        }
                                        else
                                        {
                                            if (priceWasIncluded && roomRate.ServiceRPHs != null && roomRate.ServiceRPHs.Any() && (servicesInformation != null && servicesInformation.Any()))
                                            {
                                                foreach (SiteMinderMessages.WSSiteMinder.ServiceRPHsTypeServiceRPH serviceRPH in roomRate.ServiceRPHs)
                                                {
                                                    // When the rate Total already includes them, the
                                                    // named services are only removed from the pool and
                                                    // never charged separately.
                                                    servicesInformation.Remove(serviceRPH.RPH);
                                                }
                                            }
                                        }

                                        // Room-stay-level services are handled once per room stay,
                                        // on the first rate that reaches this point, with the same
                                        // attach-or-drop rule.
                                        if (!noMoreServices && (roomStay.ServiceRPHs != null && servicesInformation != null && servicesInformation.Any()))
                                        {
                                            if (!priceWasIncluded)
                                            {
                                                foreach (SiteMinderMessages.WSSiteMinder.ServiceRPHsTypeServiceRPH serviceRPH in roomStay.ServiceRPHs)
                                                {
                                                    AssociateReservationService(buildRateRese.Rese, servicesInformation, serviceRPH.RPH, roomTotalBeforeTax, roomTotalAfterTax);
                                                    servicesInformation.Remove(serviceRPH.RPH);
                                                }
                                            }
                                            else
                                            {
                                                foreach (SiteMinderMessages.WSSiteMinder.ServiceRPHsTypeServiceRPH serviceRPH in roomStay.ServiceRPHs)
                                                {
                                                    servicesInformation.Remove(serviceRPH.RPH);
                                                }
                                            }
                                            //associate only once a roomstay and services
                                            noMoreServices = true;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationsInvalidData;
                                throw (new Exception("Invalid room rate data"));
                            }
                        }

                        foreach (KeyValuePair<string, BuildRateInformation> roomRates in rateControl)
                        {
                            minDate = roomRates.Value.MinDate;
                            // Counts the nights between check-in and check-out, with a same-day
                            // stay counted as one. The room must have exactly one priced date per
                            // night, so a stay from day D to D+3 needs three.
                            daysDifference = ((roomRates.Value.Rese.CheckOut.Date.Equals(roomRates.Value.Rese.CheckIn.Date))
                                ? 1 : (roomRates.Value.Rese.CheckOut.Date - roomRates.Value.Rese.CheckIn.Date).Days);

                            if (daysDifference != roomRates.Value.Rese.ChannelRoomPriceDate.Count)
                            {
                                rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidPriceInformation;
                                throw (new Exception("Invalid room rate data"));
                            }

                            // RoomCount is 1 for every room built in this method, so each room
                            // type yields one entry.
                            for (int i = 0; i < roomRates.Value.RoomCount; i++)
                            {
                                auxChannelRese = roomRates.Value.Rese.CloneChannelReservationInformation();
                                // The services list is shared by reference with the room's
                                // template clone.
                                auxChannelRese.Services = roomRates.Value.Rese.Services;

                                // Charged services count towards both the room stay's and the
                                // reservation's checked totals.
                                foreach (ServiceInformation service in auxChannelRese.Services)
                                {
                                    if (!service.IncludedOnRate)
                                    {
                                        roomStayMountChecked += (service.PriceAfterTax ?? 0);
                                        totalPriceChecked += (service.PriceAfterTax ?? 0);
                                    }
                                }

                                // Only rate prices are taken off the informed room stay total, not
                                // services.
                                totalInformedPrice -= auxChannelRese.ResePriceValue;
                                totalPriceChecked += auxChannelRese.ResePriceValue;

                                // Codes run 1, 2, 3 and so on across all room stays of the
                                // reservation.
                                auxChannelRese.ChannelRoomReseCode = (channelReservationLst.Count + 1).ToString();
                                channelReservationLst.Add(auxChannelRese);
                                auxChannelReservationLst.Add(auxChannelRese);
                            }
                        }

                        //Room stay price adjustment (tax included/ tax not included)
                        ChannelReservationInformation dailyPriceAdjustment = null;
                         // A non-zero remainder means the room rates do not add up to the informed
                         // room stay total.
                         if(totalInformedPrice != decimal.Zero)
                         {
                             Dictionary<DateTime, decimal> distribution = null;

                             // A difference of at most 0.01, in either direction, goes onto the
                             // last day of the last room of this room stay. An informed total of
                             // 300.00 with rates summing to 299.99 leaves 0.01 for
                             // AdjustLastDayOfReservation.
                             if (Math.Abs(totalInformedPrice) <= new Decimal(0.01))
                             {
                                 dailyPriceAdjustment = auxChannelReservationLst[auxChannelReservationLst.Count - 1];

                                 AdjustLastDayOfReservation(dailyPriceAdjustment, totalInformedPrice);

                                 dailyPriceAdjustment.AddDailyAdjustComments("Prices adjusted by integration service");
                                 dailyPriceAdjustment.AddWarning(new IntegrationWarning() { Code = ChannelReservationInformation.EError.DailyPricesAdjustedByIntegrationService });
                                 totalPriceChecked += totalInformedPrice;
                             }
                             else
                                 if (_hotel.ActionWhenPriceReservationError == ExternalChannelsCommon.EActionWhenPriceError.DistributeDifference && roomTotalInformedPriceAfterTax != decimal.Zero)
                             {
                                 // With DistributeDifference, each room's nightly prices are
                                 // rescaled so they add up to the room stay's informed total,
                                 // rounded to 2 places. Nights keep their proportions, and a room
                                 // whose prices sum to zero is split evenly.
                                 decimal checkValue;
                                 decimal auxCheckValue = Decimal.Zero;
                                 foreach (ChannelReservationInformation channelRese in auxChannelReservationLst)
                                 {
                                     distribution = new Dictionary<DateTime, decimal>();
                                     decimal auxResePriceValue = channelRese.ResePriceValue;
                                     channelRese.ResePriceValue = Decimal.Zero;
                                     foreach (KeyValuePair<DateTime, decimal> reseDatePrice in channelRese.ChannelRoomPriceDate)
                                     {
                                         // Example: an informed total of 100 with nightly prices
                                         // 30 and 60 (sum 90) gives 33.33 and 66.67. With a zero
                                         // sum and three nights, each night gets 33.33.
                                         if (auxResePriceValue == Decimal.Zero)
                                             checkValue = Decimal.Round(roomTotalInformedPriceAfterTax / channelRese.ChannelRoomPriceDate.Count, 2);
                                         else
                                             checkValue = Decimal.Round((roomTotalInformedPriceAfterTax * reseDatePrice.Value) / auxResePriceValue, 2);

                                         auxCheckValue += checkValue;
                                         distribution.Add(reseDatePrice.Key, checkValue);
                                         channelRese.ResePriceValue += checkValue;
                                         // totalPriceChecked grows by the change for each night,
                                         // the new price minus the old one.
                                         checkValue -= reseDatePrice.Value;
                                         totalPriceChecked += (checkValue);
                                     }
                                     channelRese.ChannelRoomPriceDate = distribution;
                                     channelRese.AddDailyAdjustComments("Prices adjusted by integration service");
                                     channelRese.AddWarning(new IntegrationWarning() { Code = ChannelReservationInformation.EError.DailyPricesAdjustedByIntegrationService });
                                 }

                                 //Check adjust rouding division problems
                                 if (auxCheckValue != roomTotalInformedPriceAfterTax)
                                 {
                                     // When the rounded nights do not add up to the informed
                                     // total, the remainder, minus the room stay's charged
                                     // services, goes onto the last day of the last room. Three
                                     // nights of 33.33 against a total of 100 leave 0.01.
                                     totalInformedPrice = roomTotalInformedPriceAfterTax - (auxCheckValue + roomStayMountChecked);
                                     dailyPriceAdjustment = auxChannelReservationLst[auxChannelReservationLst.Count - 1];
                                     AdjustLastDayOfReservation(dailyPriceAdjustment, totalInformedPrice);
                                     dailyPriceAdjustment.AddDailyAdjustComments("Prices adjusted by integration service");
                                     dailyPriceAdjustment.AddWarning(new IntegrationWarning() { Code = ChannelReservationInformation.EError.DailyPricesAdjustedByIntegrationService });
                                     totalPriceChecked += totalInformedPrice;
                                 }
                             }
                             else
                             {
                                 // Larger differences fail the reservation when the hotel does not
                                 // use DistributeDifference, or when the informed total is zero.
                                 rese.ErrorCode = ChannelReservationInformation.EError.ChannelInvalidRoomStayPriceInformation;
                                 throw (new Exception("Invalid room stay total price information"));
                             }
                         }

                        roomStayIndex++;
                    }

                    //SET GENERAL RESERVATION PAYMENTS
                    if (generalPayments != null && generalPayments.Any())
                    {
                        // General payments are attached to the first room only, where
                        // CheckReservationConversions later checks them.
                        channelReservationLst[0].GeneralReservationPayments = generalPayments;
                    }

                    // Services that no rate or room stay claimed are charged at reservation level
                    // on the first room. They are dated at its check-in when they carry no date.
                    if (servicesInformation.Count > 0)
                    {
                        //Set service date equal the checkin date and add services that was not includes on room
                        foreach (ServiceInformation aService in servicesInformation.Values)
                        {
                            if (aService.Date == DateTime.MinValue)
                            {
                                aService.Date = channelReservationLst[0].CheckIn.Date;

                                if (aService.DaysCount == 0)
                                {
                                    aService.DaysCount = 1;
                                }
                            }

                            // Uses the same after-tax rule as AssociateReservationService. A
                            // before-tax general type copies the before-tax price; otherwise the
                            // after-tax price is kept, or falls back to the before-tax one.
                            if (this.GeneralPriceType == EPriceType.BeforeTax)
                                aService.PriceAfterTax = aService.PriceBeforeTax;
                            else
                            {
                                if (aService.PriceAfterTax != null)
                                    aService.PriceAfterTax = aService.PriceAfterTax;
                                else
                                    aService.PriceAfterTax = aService.PriceBeforeTax;
                            }

                            if (!aService.IncludedOnRate && !aService.PriceAfterTax.HasValue)
                            {
                                rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidServicePrice;
                                rese.ErrorMsg = "Can´t obtain after tax service price";
                                throw (new Exception("Can´t obtain after tax service price"));
                            }

                            // Only charged services count towards the checked total.
                            if (!aService.IncludedOnRate)
                            {
                                totalPriceChecked += (aService.PriceAfterTax ?? 0);
                            }
                        }
                        channelReservationLst[0].GeneralServices.AddRange(servicesInformation.Values);
                    }

                    //Total amount checks for multiple RoomStays
                    if (rese.ChannelGroupTotalPriceAfterTax != totalPriceChecked &&
                        _hotel.ActionWhenReservationTotalPriceError == ExternalChannelsCommon.EActionWhenTotalPriceError.NotifyError)
                    {
                        // With NotifyError, any difference between the channel's grand total and
                        // the checked total fails the reservation. Otherwise the checked total
                        // replaces the channel's total below.
                        rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidPriceInformation;
                        rese.ErrorMsg = "Invalid total price information";
                        throw (new Exception("Invalid total price information"));
                    }

                    foreach (ChannelReservationInformation reservationInformation in channelReservationLst)
                    {
                        // Every room carries the checked total. When the channel total differs,
                        // each room also gets a comment and a warning.
                        reservationInformation.ChannelGroupTotalPriceAfterTax = totalPriceChecked;
                        if (rese.ChannelGroupTotalPriceAfterTax != totalPriceChecked)
                        {
                            reservationInformation.AddTotalAdjustComments("Total price adjusted by integration service ");
                            reservationInformation.AddWarning(new IntegrationWarning() { Code = ChannelReservationInformation.EError.TotalPriceAdjustedByIntegrationService });
                        }
                            
                    }
                }
                else
                {
                    rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationsInvalidRoomStay;
                    rese.ErrorMsg = "Reservation without RoomStay";
                    throw (new Exception("Reservation without RoomStay"));
                }
            }
            catch (Exception excp)
            {
                // Errors thrown with a code already set keep that code. Only uncoded exceptions
                // become ChannelReservationsInvalidData, with their message.
                if (rese.ErrorCode == ChannelReservationInformation.EError.None)
                {
                    rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationsInvalidData;
                    rese.ErrorMsg = excp.Message;
                }
                // Rooms built before the failure are discarded, so a reservation is either
                // imported whole or reported as a single failed entry.
                channelReservationLst.Clear();
                channelReservationLst.Add(rese);
            }

            return (channelReservationLst);
        }

        /// <summary>
        /// Takes a service from the pool by RPH, gives it an after-tax price, dates it at check-in
        /// when it has no date, and adds it to the room's services. An unknown RPH, or a charged
        /// service without a usable price, sets the error on the room and throws. The caller
        /// removes the RPH from the pool afterwards.
        /// </summary>
        private ServiceInformation AssociateReservationService(ChannelReservationInformation rese, Dictionary<string, ServiceInformation> servicesList, string serviceRPH, decimal? roomStayAfterTax, decimal? roomStayBeforeTax)
        {
            ServiceInformation result = null;

            servicesList.TryGetValue(serviceRPH, out result);
            if (result == null)
            {
                rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidServiceRPH;
                throw (new Exception("Invalid RPH service"));
            }

            // A before-tax general type copies the before-tax price into PriceAfterTax. Otherwise
            // the after-tax price is kept, and a missing one takes the before-tax price.
            if (this.GeneralPriceType == EPriceType.BeforeTax)
                result.PriceAfterTax = result.PriceBeforeTax;
            else
            {
                if (result.PriceAfterTax != null)
                    result.PriceAfterTax = result.PriceAfterTax;
                else
                    result.PriceAfterTax = result.PriceBeforeTax;
            }

            if (!result.PriceAfterTax.HasValue)
            {
                if (result.PriceBeforeTax.HasValue && roomStayAfterTax.HasValue && roomStayBeforeTax.HasValue)
                    result.PriceAfterTax = Math.Round((Decimal)roomStayAfterTax * (Decimal)result.PriceBeforeTax / (Decimal)roomStayBeforeTax, result.DecimalPlaces);
            }

            if (!result.IncludedOnRate && !result.PriceAfterTax.HasValue)
            {
                rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidServicePrice;
                rese.ErrorMsg = "Can´t obtain after tax service price";
                throw (new Exception("Can´t obtain after tax service price"));
            }

            // DateTime.MinValue means no date was set. The service then starts on check-in day and
            // lasts at least one day.
            if (result.Date == DateTime.MinValue)
            {
                result.Date = rese.CheckIn.Date;

                if (result.DaysCount == 0)
                {
                    result.DaysCount = 1;
                }
            }

            rese.Services.Add(result);

            return (result);
        }
        /// <summary>
        /// Picks a nightly amount from a rate price. Under TaxesIncluded the before-tax amount is
        /// preferred. Otherwise it uses the after-tax amount; failing that, the before-tax amount
        /// scaled by the room stay's after-tax to before-tax ratio; failing that, the plain
        /// before-tax amount. It returns null when neither amount is specified.
        /// </summary>
        private decimal? GetRateAfterTax(ChannelReservationInformation channelReservationInformation, SiteMinderMessages.WSSiteMinder.TotalType priceInformation, decimal? roomStayAfterTax, decimal? roomStayBeforeTax)
        {
            decimal? result = null;
            // DecimalPlaces defaults to 2 and is used only by the scaled case below.
            int decimalPlaces = (!string.IsNullOrEmpty(priceInformation.DecimalPlaces)) ? Int32.Parse(priceInformation.DecimalPlaces) : 2;

            if (channelReservationInformation.InformedTaxes == ExternalChannelsCommon.TaxesValueType.TaxesIncluded && priceInformation.AmountBeforeTaxSpecified)
                return priceInformation.AmountBeforeTax;
            else
                if (channelReservationInformation.InformedTaxes == ExternalChannelsCommon.TaxesValueType.TaxesIncluded && priceInformation.AmountAfterTaxSpecified)
                return priceInformation.AmountAfterTax;
            else
                    if (priceInformation.AmountAfterTaxSpecified)
                return priceInformation.AmountAfterTax;
            else
                if (priceInformation.AmountBeforeTaxSpecified && roomStayAfterTax.HasValue && roomStayBeforeTax.HasValue)
            {
                // Example: roomStayAfterTax 110, roomStayBeforeTax 100 and AmountBeforeTax 50 give
                // 50 × 110 / 100 = 55.00 at two decimal places. A roomStayBeforeTax of 0 throws,
                // and the caller reports that as invalid data.
                result = Math.Round((Decimal)roomStayAfterTax * priceInformation.AmountBeforeTax / (Decimal)roomStayBeforeTax, decimalPlaces);
                return (result);
            }
            else
                if (priceInformation.AmountBeforeTaxSpecified)
                return priceInformation.AmountBeforeTax;
            else
                return (result);
        }

        #region ExternalChannelWeb

        /// <summary>
        /// Maps the two internal codes to fixed text; any other code gives an empty string.
        /// </summary>
        protected override string GetInternalErrorMessage(Int32 errorCode)
        {
            //Internal
            switch (errorCode)
            {
                case 1001:
                    return "Share-With Reservations";
                case 1002:
                    return "Invalid date format";
                default:
                    return "";
            }
        }

        #endregion ExternalChannelWeb

        /// <summary>
        /// Fills ListRese with every converted entry, and ListReseIndex with the start position and
        /// entry count of each channel reservation. A two-room booking followed by a cancellation
        /// gives three entries in ListRese and a ListReseIndex of {0: 2, 2: 1}. Reservations with
        /// any other status are skipped.
        /// </summary>
        protected override void CreateReservationList(object retrieval)
        {
            // The cast throws InvalidCastException when retrieval is not an OTA_ResRetrieveRS.
            SiteMinderMessages.WSSiteMinder.OTA_ResRetrieveRS reservations = (SiteMinderMessages.WSSiteMinder.OTA_ResRetrieveRS)retrieval;

            // Both collections are recreated on every call, so earlier results are dropped.
            ListRese = new List<ChannelReservationInformation>();
            ListReseIndex = new Dictionary<int, int>();
            List<ChannelReservationInformation> reseList;

            if (reservations.Items != null)
            {
                foreach (SiteMinderMessages.WSSiteMinder.OTA_ResRetrieveRSReservationsList item in reservations.Items.Where(x => x is SiteMinderMessages.WSSiteMinder.OTA_ResRetrieveRSReservationsList))
                {
                    if (item.Items != null)
                    {
                        foreach (SiteMinderMessages.WSSiteMinder.HotelReservationType auxObj in item.Items.Where(x => x is SiteMinderMessages.WSSiteMinder.HotelReservationType))
                        {
                            if (auxObj.ResStatus == HotelResStatusTypeBook || auxObj.ResStatus == HotelResStatusTypeModify)
                            {
                                reseList = CreateChannelReservationInformation(auxObj);
                                // The key is taken before AddRange, so it is the position of this
                                // group's first entry.
                                ListReseIndex.Add(ListRese.Count, reseList.Count);
                                ListRese.AddRange(reseList);
                            }
                            else
                                if (auxObj.ResStatus == HotelResStatusTypeCancel)
                            {
                                // Cancellations are not converted further; only the reservation
                                // code and the confirmation code are read.
                                ChannelReservationInformation rese = new ChannelReservationInformation(_hotel);
                                rese.ChannelReseType = ExternalChannelsCommon.EReseType.Cancelled;
                                rese.ChannelReseTypeInformedByChannel = rese.ChannelReseType;
                                rese.ChannelHotelCode = _hotel.ChannelHotelCode;
                                rese.ChannelHotelName = _hotel.ChannelHotelCode;
                                rese.ChannelRoomReseCode = "-1";
                                rese.DateUpdate = this.DateTimeNow;
                                
                                //Message Number
                                if (auxObj.UniqueID != null)
                                {
                                    foreach (SiteMinderMessages.WSSiteMinder.UniqueID_Type uID in auxObj.UniqueID)
                                    {
                                        if (!string.IsNullOrEmpty(uID.ID_Context) && uID.ID_Context == CrsMessageConfirmNumber &&
                                            uID.Type == MESSAGECONFIRMNUMBER_UNIQUEIDTYPE)
                                        {
                                            rese.ChannelMessageConfirmNumber = uID.ID;
                                        }

                                        if (uID.Type == MESSAGENUMBER_UNIQUEIDTYPE)
                                        {
                                            rese.ChannelReseCode = uID.ID;
                                        }
                                    }
                                }

                                // A cancellation without a code throws out of
                                // CreateReservationList, since nothing here catches it.
                                if (string.IsNullOrEmpty(rese.ChannelReseCode))
                                {
                                    rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationsInvalidReservationCode;
                                    throw new Exception("Invalid channel reservation code");
                                }

                                ListReseIndex.Add(ListRese.Count, 1);
                                ListRese.Add(rese);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds the OTA_NotifReportRQ for one group of ListRese entries, as stored in
        /// ListReseIndex: index.Key is the first entry and index.Value the count. The group's
        /// outcome is read from its first entry, which is the only entry when conversion failed.
        /// </summary>
        protected override object BuildBookingConfirmationObject(KeyValuePair<int, int> index)
        {
            SiteMinderMessages.WSSiteMinder.OTA_NotifReportRQ requestObj = new SiteMinderMessages.WSSiteMinder.OTA_NotifReportRQ();

            requestObj.EchoToken = GalreNex.GuidExt.ToHex(Guid.NewGuid());
            requestObj.TimeStampSpecified = true;
            requestObj.TimeStamp = DateTime.SpecifyKind(DateTime.Now, DateTimeKind.Utc);

            List<object> listObj = new List<object>();
            SiteMinderMessages.WSSiteMinder.UniqueID_Type messageConfirmNumber = new SiteMinderMessages.WSSiteMinder.UniqueID_Type();
            messageConfirmNumber.Type = MESSAGECONFIRMNUMBER_UNIQUEIDTYPE;
            // The confirmation echoes the channel's message confirmation number, taken from the
            // first entry.
            messageConfirmNumber.ID = ListRese[index.Key].ChannelMessageConfirmNumber;

            if (ListRese[index.Key].ErrorCode != ChannelReservationInformation.EError.None)
            {
                SiteMinderMessages.WSSiteMinder.ErrorsType errorsLst = new SiteMinderMessages.WSSiteMinder.ErrorsType();
                List<SiteMinderMessages.WSSiteMinder.ErrorType> errorObjLst = new List<SiteMinderMessages.WSSiteMinder.ErrorType>();

                int currentError = 1;
                // Every entry of the group is visited and currentError counts positions, so
                // RecordID is the 1-based position of a failing entry. With only the second of
                // three entries failing, RecordID is "2".
                for (int j = index.Key; j < index.Key + index.Value; j++)
                {
                    if (ListRese[j].ErrorCode != ChannelReservationInformation.EError.None)
                    {
                        SiteMinderMessages.WSSiteMinder.ErrorType errorObj = new SiteMinderMessages.WSSiteMinder.ErrorType();
                        //3 - technical
                        //4 - business
                        errorObj.Type = "3";
                        // The error code is sent as its numeric enum value, and GetErrorMsg
                        // supplies the text.
                        errorObj.Code = ((int)ListRese[j].ErrorCode).ToString();
                        errorObj.Value = ChannelReservationInformation.GetErrorMsg(((int)ListRese[j].ErrorCode).ToString());
                        errorObj.RecordID = currentError.ToString();
                        errorObjLst.Add(errorObj);
                    }
                    currentError++;
                }

                errorsLst.Error = errorObjLst.ToArray();
                listObj.Add(errorsLst);
            }
            else
            {
                listObj.Add(new SiteMinderMessages.WSSiteMinder.SuccessType());
                
                // Warnings are taken from the first entry only, leaving out any warning whose code
                // is None.
                if (ListRese[index.Key].Warnings != null && ListRese[index.Key].Warnings.Values.Any(x => x.Code != ChannelReservationInformation.EError.None))
                {
                    SiteMinderMessages.WSSiteMinder.WarningsType warningsLst = new SiteMinderMessages.WSSiteMinder.WarningsType();
                    List<SiteMinderMessages.WSSiteMinder.WarningType> warningObjLst = new List<SiteMinderMessages.WSSiteMinder.WarningType>();

                    foreach (var warning in ListRese[index.Key].Warnings.Values.Where(x => x.Code != ChannelReservationInformation.EError.None))
                    {
                        warningObjLst.Add(new SiteMinderMessages.WSSiteMinder.WarningType()
                        {
                            Value = ChannelReservationInformation.GetErrorMsg(((int)warning.Code).ToString()),
                        });
                    }
                    warningsLst.Warning = warningObjLst.ToArray();
                    listObj.Add(warningsLst);
                }
            }
            
            requestObj.Items = listObj.ToArray();
            
            requestObj.NotifDetails = new SiteMinderMessages.WSSiteMinder.OTA_NotifReportRQNotifDetails();
            requestObj.NotifDetails.HotelNotifReport = new SiteMinderMessages.WSSiteMinder.OTA_NotifReportRQNotifDetailsHotelNotifReport();
            SiteMinderMessages.WSSiteMinder.OTA_NotifReportRQNotifDetailsHotelNotifReportHotelReservations hotelReservations =
                new SiteMinderMessages.WSSiteMinder.OTA_NotifReportRQNotifDetailsHotelNotifReportHotelReservations();
            List<SiteMinderMessages.WSSiteMinder.OTA_NotifReportRQNotifDetailsHotelNotifReportHotelReservationsHotelReservation> reseList = 
                new List<SiteMinderMessages.WSSiteMinder.OTA_NotifReportRQNotifDetailsHotelNotifReportHotelReservationsHotelReservation>();
            
            SiteMinderMessages.WSSiteMinder.OTA_NotifReportRQNotifDetailsHotelNotifReportHotelReservationsHotelReservation aux =
                new SiteMinderMessages.WSSiteMinder.OTA_NotifReportRQNotifDetailsHotelNotifReportHotelReservationsHotelReservation();

            // The status echoes ChannelReseTypeInformedByChannel, the type read from the channel.
            // Anything other than modified or cancelled is sent as Book.
            switch (ListRese[index.Key].ChannelReseTypeInformedByChannel)
            {
                case ExternalChannelsCommon.EReseType.Modified:
                    aux.ResStatus = HotelResStatusTypeModify;
                    break;
                case ExternalChannelsCommon.EReseType.Cancelled:
                    aux.ResStatus = HotelResStatusTypeCancel;
                    break;
                default:
                    aux.ResStatus = HotelResStatusTypeBook;
                    break;
            }
            if (ListRese[index.Key].ChannelReseDateTime != null)
            {
                aux.CreateDateTimeSpecified = true;
                aux.CreateDateTime = ListRese[index.Key].ChannelReseDateTime.Value;
            }

            reseList.Add(aux);

            //ResGlobalInfo - only on success
            aux.UniqueID = new SiteMinderMessages.WSSiteMinder.UniqueID_Type[] { messageConfirmNumber };
            List<SiteMinderMessages.WSSiteMinder.HotelReservationIDsTypeHotelReservationID> ncodeID =
                new List<SiteMinderMessages.WSSiteMinder.HotelReservationIDsTypeHotelReservationID>();

            // Hotel-side reservation codes are listed only on success, one per room in group
            // order, each typed "14".
            if (ListRese[index.Key].ErrorCode == ChannelReservationInformation.EError.None)
            {
                ChannelReservationInformation channelRese = null;
                aux.ResGlobalInfo = new SiteMinderMessages.WSSiteMinder.ResGlobalInfoType();

                for (int j = index.Key; j < index.Key + index.Value; j++)
                {
                    channelRese = ListRese[j];
                    SiteMinderMessages.WSSiteMinder.HotelReservationIDsTypeHotelReservationID nGuestCode = new SiteMinderMessages.WSSiteMinder.HotelReservationIDsTypeHotelReservationID();
                    nGuestCode.ResID_Type = MESSAGENUMBER_UNIQUEIDTYPE;
                    nGuestCode.ResID_Value = channelRese.NhReseCode;
                    ncodeID.Add(nGuestCode);
                }
                aux.ResGlobalInfo.HotelReservationIDs = ncodeID.ToArray();
            }

            hotelReservations.HotelReservation = reseList.ToArray();

            requestObj.NotifDetails.HotelNotifReport.Item = hotelReservations;

            return (requestObj);
        }

        /// <summary>
        /// Posts the confirmation built by BuildBookingConfirmationObject. The returned flag starts
        /// as HTTPPost's result. When that is true, with no error text and a reply object, it is
        /// replaced by whether the reply contains a SuccessType item. Exceptions are logged, and
        /// the flag keeps the value it had at that point.
        /// </summary>
        protected override bool SendBookingConfirmation(object response, KeyValuePair<int, int> index)
        {
            bool error = false;
            object confirmationResp = null;
            string errMsg = string.Empty;
            ECode errCode = ECode.None;
            ChannelComunicationBase.EPostType postType = ChannelComunicationBase.EPostType.NewBookingRQ;
            SiteMinderMessages.WSSiteMinder.OTA_NotifReportRS reply;
            try
            {
                error = this.HTTPPost(this.UrlSiteMinderHotelReservationResponse, this.ExternalTimeOut, response, postType, out confirmationResp, out errMsg, out errCode);
                if (error)
                {
                    if (string.IsNullOrEmpty(errMsg) && confirmationResp != null)
                    {
                        reply = (SiteMinderMessages.WSSiteMinder.OTA_NotifReportRS)confirmationResp;
                        if (reply.Items != null)
                        {
                            error = reply.Items.Any(x => x is SiteMinderMessages.WSSiteMinder.SuccessType);
                        }
                    }
                }
            }
            catch (Exception excp)
            {
                CommonTraceLog.GeneralLog.TraceError("Exception while exporting rese number to external channel: ", excp);
            }

            return (error);
        }

        #endregion Procedures

        /// <summary>
        /// Collects one room clone while its rates are read. MinDate and MaxDate track the earliest
        /// and latest night seen.
        /// </summary>
        private class BuildRateInformation
        {
            public ChannelReservationInformation Rese { get; set; }
            /// <summary>
            /// Because both start at the extremes, the first rate's dates always replace them.
            /// </summary>
            private DateTime _minDate = DateTime.MaxValue;
            public DateTime MinDate { get { return _minDate; } set { _minDate = value; } }
            private DateTime _maxDate = DateTime.MinValue;
            public DateTime MaxDate { get { return _maxDate; } set { _maxDate = value; } }
            public int RoomCount { get; set; }
        }

        /// <summary>
        /// Holds the before-tax and after-tax totals of one room stay for the proportional split.
        /// Null means the channel did not flag that amount.
        /// </summary>
        private class RoomStayPrice
        {
            public decimal? RoomStayAfterTax { get; set; }
            public decimal? RoomStayBeforeTax { get; set; }
        }

        /// <summary>
        /// The values are the character codes compared with ProfileType's first character: 49 is
        /// '1' and 51 is '3'.
        /// </summary>
        public enum EProfileType
        {
            Personal = 49, //'1' - Personal
            Business = 51 // '3' - Business
        }

        /// <summary>
        /// Character codes '1' to '3', stored as their numeric values.
        /// </summary>
        public enum ECardType
        {
            Credit = '1',
            Debit = '2',
            Central_Bill = '3'
        }

        /// <summary>
        /// Voice is '1', and each later member is one more: Data '2', Fax '3', Pager '4', Mobile
        /// '5', TTY '6', Telex '7', VoiceOverIP '8'. The code compares these with the first
        /// character of PhoneTechType.
        /// </summary>
        public enum EPhoneTechType
        {
            Voice = '1',
            Data,
            Fax,
            Pager,
            Mobile,
            TTY,
            Telex,
            VoiceOverIP
        }

        /// <summary>
        /// Serializer for converted reservations, not for channel messages.
        /// </summary>
        public override XmlSerializer CreateSerializer()
        {
            return (new XmlSerializer(typeof(ChannelReservationInformation)));
        }

        /// <summary>
        /// Turns an OTA_ResRetrieveRS back into XML text without the SOAP envelope. The stream is
        /// rewound before reading, for the same reason as in SerializeObject.
        /// </summary>
        protected override string CreateChannelResponseSerializer(object responseObj)
        {
            XmlSerializer serializer = null;
            serializer = new XmlSerializer(typeof(SiteMinderMessages.WSSiteMinder.OTA_ResRetrieveRS));
            MemoryStream memoryStream = new MemoryStream();
            serializer.Serialize(memoryStream, responseObj);
            memoryStream.Position = 0;
            StreamReader xmlReader = new StreamReader(memoryStream);
            string xml = xmlReader.ReadToEnd();
            return (xml);
        }
    }
}
