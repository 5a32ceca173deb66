/*
 * Pulls reservations from the Cubilis channel as OTA XML over HTTP, turns each into
 * ChannelReservationInformation records, and posts a notification report back for each imported
 * reservation. The overrides here supply the channel-specific steps. BookingRetrieveCommunication
 * builds and sends the pull request. SerializeObject and DeserializeObject convert the XML for the
 * pull and confirmation post types. CreateReservationList fills ListRese and ListReseIndex.
 * ChannelResponse walks those groups to build the summary email, confirm to the channel and save
 * the export result. CreateChannelReservationInformation does most of the work: it clones a base
 * record per room type of each room stay, spreads rate plan amounts over the nights and reconciles
 * the sums with the channel's totals. ListRese and ListReseIndex are the shared state, and each
 * index entry maps a start position in ListRese to the number of records that came from one
 * channel reservation.
 */
#region Using

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.IO;
using System.Xml.Serialization;

using ExternalChannelsCommon;
using ExternalChannel.Data;

using CommonTraceLog;

using DataObjects;
using CubilisMessages;
using ExternalChannel.DralaTec;
using SourceType = CubilisMessages.SourceType;
using SourceTypeRequestorID = CubilisMessages.SourceTypeRequestorID;
using GuestCountTypeGuestCount = CubilisMessages.GuestCountTypeGuestCount;
using CreditCardInformation = ExternalChannel.Data.CreditCardInformation;

using GalreNex;

using CommonCulture;

#endregion

namespace ExternalChannel.Business
{
    /// <summary>
    /// Cubilis reservations importation with Cubilis messages.
    /// </summary>
    public class CHN_CubilisImport1 : ChannelImportBase
    {
        /// <summary>
        /// Values of ResStatus on incoming reservations. CreateReservationList imports "new" and
        /// "modified" ones and turns "deleted" and "cancelled" ones into cancellation records. Any
        /// other status, including "pending", is passed over.
        /// </summary>
        protected const string RESSTATUSNEW = "new";
        protected const string RESSTATUSCANCELED = "cancelled";
        protected const string RESSTATUSMODIFIED = "modified";
        protected const string RESSTATUSDELETED = "deleted";
        protected const string RESSTATUSPENDING = "pending";

        /// <summary>
        /// UniqueID type whose ID becomes both the market origin code and the primary code of a
        /// reservation; only the first UniqueID of this type is used.
        /// </summary>
        protected const string UNIQUEIDTYPE = "PAR";

        /// <summary>
        /// RequestorID types, and the fixed PMS requestor ID, sent as the two POS sources of both
        /// the pull request and the confirmation report.
        /// </summary>
        private const string HOTELSOURCEID = "1";
        private const string PMSSOURCEID = "2";
        private const string PMSREQUESTORID = "30";
        
        protected const string SYSTEMID = "systemID";

        protected const string HotelResStatusTypeBook = "Book";
        protected const string HotelResStatusTypeModify = "Modify";
        protected const string HotelResStatusTypeCancel = "Cancel";

        /// <summary>
        /// Url to pull the Cubilis reservations.
        /// </summary>
        protected string UrlCubilisGetHotelReservations { get; set; }
        /// <summary>
        /// Url to confirm the reception of the data pulled from Cubilis.
        /// </summary>
        protected string UrlCubilisGetHotelReservationResponse { get; set; }

        /// <summary>
        /// Timeout value to retrieve the Cubilis reservations
        /// </summary>
        protected int TimeoutGetReservations { get; set; }

        /// <summary>
        /// Timeout value to confirm the retrieval of the Cubilis reservations
        /// </summary>
        protected int TimeoutGetReservationsResponse { get; set; }
        /// <summary>
        /// Returns the Cubilis channel name.
        /// </summary>
        /// <returns></returns>
        protected override string GetCrsCreatorId()
        {
            return "Cubilis";
        }

        protected string MESSAGENUMBER_UNIQUEIDTYPE = "14";
        protected string MESSAGECONFIRMNUMBER_UNIQUEIDTYPE = "16";

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="hotel"></param>
        /// <param name="defaultConfigurations"></param>
        /// <param name="dateTimeNow"></param>
        /// <param name="lblVersion"></param>
        /// <param name="version"></param>
        public CHN_CubilisImport1(HotelChannel hotel, ChannelConfigurationDefault defaultConfigurations, DateTime dateTimeNow, string lblVersion, string version)
            : base(hotel, dateTimeNow, lblVersion, version)
        {
            // TryGetValue leaves these null when a key is missing, so the IsNullOrEmpty checks
            // below fall back to the default configuration both for missing and for empty
            // hotel-specific URLs.
            string url = string.Empty;
            string urlConfirmation = string.Empty;
            // Specific URLs -------------------------
            if (hotel.SpecificUrls != null && hotel.SpecificUrls.Any())
            {
                hotel.SpecificUrls.TryGetValue(EUrlType.GetPullReservations, out url);
                hotel.SpecificUrls.TryGetValue(EUrlType.ConfirmNewReservationsPull, out urlConfirmation);
            }
            this.UrlCubilisGetHotelReservations = !string.IsNullOrEmpty(url) ? url : defaultConfigurations.UrlGetReservations;

            // Both timeouts come from the hotel's pull timeout, or from the default pull timeout
            // when the hotel has none; the confirmation post has no setting of its own.
            this.TimeoutGetReservations = hotel.PullReservationsTimeOut ?? defaultConfigurations.TimeOutPullReservations;

            this.UrlCubilisGetHotelReservationResponse = !string.IsNullOrEmpty(urlConfirmation) ? urlConfirmation : defaultConfigurations.UrlReservationsConfirmation;
            this.TimeoutGetReservationsResponse = hotel.PullReservationsTimeOut ?? defaultConfigurations.TimeOutPullReservations;
        }

        /// <summary>
        /// Builds an OTA hotel reservation request carrying the hotel's credentials and posts it to
        /// the pull URL. The result is true whenever a response object came back, whatever success
        /// flag HTTPPost returns. error and errorCode are passed on as HTTPPost reports them.
        /// </summary>
        protected override bool BookingRetrieveCommunication(out object retrievalResponse, out string error, out ECode errorCode)
        {
            retrievalResponse = null;
            errorCode = ECode.None;

            HotelResRequestType dataRequest = new HotelResRequestType();
            dataRequest.Version = (decimal)2.01;

            List<SourceType> pos = new List<SourceType>();
            SourceType posSource = null;

            // First POS source: the hotel's communication user and password, with requestor type
            // HOTELSOURCEID.
            posSource = new SourceType();
            posSource.RequestorID = new SourceTypeRequestorID();
            posSource.RequestorID.Type = HOTELSOURCEID;
            posSource.RequestorID.ID = _hotel.CommunicationUser;
            posSource.RequestorID.MessagePassword = _hotel.CommunicationPassword;

            pos.Add(posSource);

            // Second POS source: the fixed PMS requestor, sent without a password.
            posSource = new SourceType();
            posSource.RequestorID = new SourceTypeRequestorID();
            posSource.RequestorID.Type = PMSSOURCEID;
            posSource.RequestorID.ID = PMSREQUESTORID;

            pos.Add(posSource);

            dataRequest.POS = pos.ToArray();
            // The request carries one empty HotelReservation element and no filter values.
            dataRequest.HotelReservations = new HotelReservationsType();
            dataRequest.HotelReservations.HotelReservation = new HotelReservationType[1];
            dataRequest.HotelReservations.HotelReservation[0] = new HotelReservationType();

            // BookingRetrievalRQ is the post type that SerializeObject writes as
            // HotelResRequestType and DeserializeObject reads as HotelResResponseType.
            bool success = base.HTTPPost(this.UrlCubilisGetHotelReservations, this.TimeoutGetReservations, dataRequest, ChannelComunicationBase.EPostType.BookingRetrievalRQ,
               out retrievalResponse, out error, out errorCode);

            return retrievalResponse != null;
        }

        /// <summary>
        /// Imports the information from an XML file.
        /// </summary>
        /// <param name="exportFile"></param>
        /// <returns></returns>
        public override bool ImportReservationsFromFile(string exportFile)
        {
            // Hands exportFile to the base HttpPostFromFile with the pull URL and pull post type.
            // The response object and error text are dropped, and only the returned flag is passed
            // on.
            object response = null;
            string error;

            return this.HttpPostFromFile(exportFile, this.UrlCubilisGetHotelReservations, ChannelComunicationBase.EPostType.BookingRetrievalRQ, out response, out error);
        }

        /// <summary>
        /// Builds the reservations object from the request string.
        /// </summary>
        /// <param name="responseObj"></param>
        /// <returns></returns>
        public override object GetReservationsXMLObject(string responseObj)
        {
            // Parses the text, takes the OTA_HotelResRS element at document level and deserializes
            // it into HotelResResponseType. When the document element has another name, the result
            // is null. Malformed XML makes LoadXml throw, and that exception is not caught here.
            XmlDocument responseXML = new XmlDocument();
            // With no resolver, external resources that the document references are not fetched
            // while it loads.
            responseXML.XmlResolver = null;
            responseXML.LoadXml(responseObj);
         
            Object retrieval = null;
            
            XmlSerializer serializer = new XmlSerializer(typeof(HotelResResponseType));
            
            // The indexer returns the document's first child element with this name, which can
            // only be the root element.
            XmlNode otaHotelResHotelResponseType = responseXML["OTA_HotelResRS"];

            UTF8Encoding encoding = new UTF8Encoding();
            
            if (otaHotelResHotelResponseType != null)
            {
                // The element's OuterXml is re-encoded as UTF-8 bytes, so the serializer reads
                // just this element and nothing else of the document.
                System.IO.MemoryStream memStream = new System.IO.MemoryStream(encoding.GetBytes(otaHotelResHotelResponseType.OuterXml));

                retrieval = serializer.Deserialize(memStream);
            }

            return retrieval;
        }

        /// <summary>
        /// Deserialize the string data received from Cubilis, depending of the type of data.
        /// </summary>
        /// <param name="responseObj"></param>
        /// <param name="postType"></param>
        /// <returns></returns>
        protected override object DeserializeObject(string responseObj, ChannelComunicationBase.EPostType postType)
        {
            // Turns a channel answer into an object according to the post type. For NewBookingRQ
            // the text is not read at all, and a new empty OTA_NotifReportRS is returned. For
            // BookingRetrievalRQ the text is parsed as in GetReservationsXMLObject. Any other post
            // type yields null.
            XmlDocument responseXML = new XmlDocument();
            responseXML.XmlResolver = null;
            XmlNode otaHotelResHotelResponseType = null;
            Object retrieval = null;
            XmlSerializer serializer = null;

            if (postType == ChannelComunicationBase.EPostType.NewBookingRQ)
            {
                retrieval = new OTA_NotifReportRS();
            }
            else if (postType == ChannelComunicationBase.EPostType.BookingRetrievalRQ)
            {
                // Only this branch parses the text, so an unparsable answer to a confirmation
                // cannot throw here.
                responseXML.LoadXml(responseObj);

                serializer = new XmlSerializer(typeof(HotelResResponseType));

                otaHotelResHotelResponseType = responseXML["OTA_HotelResRS"];
            }

            UTF8Encoding encoding = new UTF8Encoding();

            // Both must be set: for BookingRetrievalRQ, a document whose root is not
            // OTA_HotelResRS leaves retrieval null.
            if (serializer != null && otaHotelResHotelResponseType != null)
            {
                MemoryStream memStream = new System.IO.MemoryStream(encoding.GetBytes(otaHotelResHotelResponseType.OuterXml));

                retrieval = serializer.Deserialize(memStream);
            }

            return retrieval;
        }

        /// <summary>
        /// Serializes the XML object depending of the request type.
        /// </summary>
        /// <param name="requestObj"></param>
        /// <param name="postType"></param>
        /// <returns></returns>
        protected override string SerializeObject(object requestObj, ChannelComunicationBase.EPostType postType)
        {
            // Writes requestObj as XML with the serializer that matches the post type:
            // HotelResRequestType for the pull, OTA_NotifReportRQ for the confirmation. Any other
            // post type gives an empty string. A requestObj of the wrong type makes Serialize
            // throw InvalidOperationException.
            string retObj = string.Empty;
            XmlSerializer serializer = null;

            if (postType == ChannelComunicationBase.EPostType.BookingRetrievalRQ)
                serializer = new XmlSerializer(typeof(HotelResRequestType));
            else if (postType == ChannelComunicationBase.EPostType.NewBookingRQ)
                serializer = new XmlSerializer(typeof(OTA_NotifReportRQ));

            if (serializer != null)
            {
                MemoryStream memStream = new MemoryStream();
                serializer.Serialize(memStream, requestObj);
                // Rewinds the stream so the reader starts at the first byte written; without this,
                // ReadToEnd would return an empty string.
                memStream.Position = 0;

                // The reader's default UTF-8 decoding matches the UTF-8 that XmlSerializer writes
                // to a stream by default.
                StreamReader stmReader = new StreamReader(memStream);
                string fileXML = stmReader.ReadToEnd();

                retObj = fileXML;
            }

            return retObj;
        }

        /// <summary>
        /// Checks the channel reservation's data retrieved from the channel is correct to be imported.
        /// </summary>
        /// <param name="reseObj"></param>
        protected override void CheckReservationConversions(ChannelReservationInformation reseObj)
        {
            // Runs the base checks, then the channel-specific conversions in a fixed order. Each
            // step runs only while ErrorCode is still None, so the first failure stops the rest
            // and its code is the one kept. Room services are checked before the general services
            // that CreateChannelReservationInformation attaches to the first record.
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
        }

        /// <summary>
        /// Returns the adult guest type code for this version.
        /// </summary>
        protected override string AdultCode
        {
            // Guest type codes returned by this version: 1 for adults, 2 for children and 3 for
            // babies.
            get
            {
                return "1";
            }
        }
        /// <summary>
        /// Returns the child guest type code for this version.
        /// </summary>
        protected override string ChildCode
        {
            get
            {
                return "2";
            }
        }
        /// <summary>
        /// Returns the babie guest type code for this version.
        /// </summary>
        protected override string BabieCode
        {
            get
            {
                return "3";
            }
        }

        /// <summary>
        /// Returns the string with the format: Program Id => Membership Id
        /// </summary>
        /// <param name="loyalty"></param>
        /// <returns></returns>
        private string GetLoyaltyInfo(CustomerTypeCustLoyalty loyalty)
        {
            // Program and membership IDs must both be present, or the result is empty. Program P1
            // with member 42 gives "P1 => 42".
            string loyaltyInfo = string.Empty;

            if (!string.IsNullOrEmpty(loyalty.ProgramID) && !string.IsNullOrEmpty(loyalty.MembershipID))
                loyaltyInfo = loyalty.ProgramID + " => " + loyalty.MembershipID;

            return loyaltyInfo;
        }

        /// <summary>
        /// Returns the string with the transport information: type (arrival/departure) + transport type + id + date.
        /// </summary>
        /// <param name="type"></param>
        /// <param name="transportInfo"></param>
        /// <returns></returns>
        private string GetTransportInfo(string type, TransportInfoTypeTransportInfo transportInfo)
        {
            // Needs an ID and a time other than DateTime.MinValue, or the result is empty. Parts
            // are joined by single spaces, except that the short date and short time are written
            // with nothing between them. Both use the current culture's format.
            string transInfo = string.Empty;

            if (!string.IsNullOrEmpty(transportInfo.ID) && transportInfo.Time != DateTime.MinValue)
                transInfo = type + " " + transportInfo.Type + " " + transportInfo.ID + " " + transportInfo.Time.ToShortDateString() + transportInfo.Time.ToShortTimeString();

            return transInfo;
        }

        /// <summary>
        /// Builds a ServiceInformation object with the value retrieved from the channel. Returns the error code.
        /// </summary>
        /// <param name="channelService"></param>
        /// <param name="error"></param>
        /// <returns></returns>
        private ServiceInformation BuildService(ServicesTypeService channelService, out ChannelReservationInformation.EError error)
        {
            // Maps one channel service to a ServiceInformation with quantity 1. Only the after-tax
            // amount is read, and only when AmountAfterTaxSpecified is set; PriceBeforeTax is not
            // filled here, so the caller's price check depends on that flag. Any exception while
            // reading the service yields null together with
            // ChannelReservationInvalidServiceInformation.
            ServiceInformation service = new ServiceInformation();
            error = ChannelReservationInformation.EError.None;
            string aux;
            try
            {
                // A missing RPH is stored as empty, so the caller can substitute a position
                // number.
                service.RPH = !string.IsNullOrEmpty(channelService.ServiceRPH) ? channelService.ServiceRPH : string.Empty;
                service.ChannelServiceCode = channelService.ServiceInventoryCode;
                service.Quantity = 1;
                service.Comments = string.Empty;
                if (channelService.ServiceDetails != null)
                {
                    if (channelService.ServiceDetails.Comments != null && channelService.ServiceDetails.Comments.Length > 0)
                    {
                        aux = string.Empty;
                        // Only comments named Description, Title or Category are kept, in their
                        // order in the message, each with a leading space. A comment with no
                        // usable text adds nothing.
                        foreach (CommentTypeComment comment in channelService.ServiceDetails.Comments.Where(x => x.Name == "Description" || x.Name == "Title" || x.Name == "Category"))
                        {
                            aux = this.GetServiceComment(comment);
                            service.Comments += !string.IsNullOrEmpty(aux) ? " " + aux : string.Empty;
                        }
                    }

                    if (channelService.ServiceDetails.Total != null)
                    {
                        if (channelService.ServiceDetails.Total.AmountAfterTaxSpecified)
                            service.PriceAfterTax = channelService.ServiceDetails.Total.AmountAfterTax;
                        // Two decimal places are set whenever a Total element exists, even when it
                        // carries no after-tax amount.
                        service.DecimalPlaces = 2;
                    }
                }
            }
            catch (Exception)
            {
                error = ChannelReservationInformation.EError.ChannelReservationInvalidServiceInformation;
                service = null;
            }

            return service;
        }
        /// <summary>
        /// Process the comments tag from the channel. Returns a string with the the comments.
        /// </summary>
        /// <param name="comment"></param>
        /// <returns></returns>
        private string GetServiceComment(CommentTypeComment comment)
        {
            // Joins the non-empty formatted text items with spaces and puts the comment name and a
            // colon in front. A comment named Title with texts Spa and Menu gives "Title: Spa
            // Menu". With no usable text, the result is empty. A null Items array makes Where
            // throw, and BuildService turns that into an invalid service error.
            string comm = string.Empty;
            foreach (FormattedTextTextType fText in comment.Items.Where(x => x is FormattedTextTextType))
                comm += !string.IsNullOrEmpty(fText.Value) ? " " + fText.Value : string.Empty;
            comm = !string.IsNullOrEmpty(comm) ? comment.Name + ":" + comm : string.Empty;

            return comm;
        }
        /// <summary>
        /// Check the data related to the guest is correct to be imported.
        /// </summary>
        /// <param name="resGuest"></param>
        /// <param name="guestError"></param>
        /// <returns></returns>
        protected CustomerInformation BuildGuestInformation(ProfilesTypeProfileInfo resGuest, out ChannelReservationInformation.EError guestError)
        {
            // Builds a CustomerInformation from one profile or returns null. A missing profile or
            // customer gives null while guestError stays None. When both names end up empty, the
            // result is null with ChannelReservationInvalidGuestData. GuestRPH is not set here.
            CustomerInformation guest = null;
            guestError = ChannelReservationInformation.EError.None;
            if (resGuest.Profile != null && resGuest.Profile.Customer != null)
            {
                guest = new CustomerInformation();
                // Only the first PersonName entry is read.
                if (resGuest.Profile.Customer.PersonName != null && resGuest.Profile.Customer.PersonName[0] != null)
                {
                    if (resGuest.Profile.Customer.PersonName[0].GivenName!=null)
                    {
                        // Given names are joined by single spaces, skipping empty ones.
                        foreach (string each in resGuest.Profile.Customer.PersonName[0].GivenName)
                            if (!string.IsNullOrEmpty(each))
                                guest.GuestName += !string.IsNullOrEmpty(guest.GuestName) ? " " + each : each;
                    }

                    // Each name falls back to the other. Two given names and no surname fill both
                    // fields with the two given names joined by a space. A surname alone fills
                    // both fields with the surname.
                    guest.GuestLastName = !string.IsNullOrEmpty(resGuest.Profile.Customer.PersonName[0].Surname) ? resGuest.Profile.Customer.PersonName[0].Surname : guest.GuestName;
                    if (string.IsNullOrEmpty(guest.GuestName))
                        guest.GuestName = guest.GuestLastName;
                }

                if (resGuest.Profile.Customer.Telephone != null)
                {
                    // Only the first telephone entry is taken, even when its number is empty.
                    foreach (CustomerTypeTelephone telephone in resGuest.Profile.Customer.Telephone)
                    {
                        guest.Telephone = telephone.PhoneNumber;
                        break;
                    }
                }
                
                if (resGuest.Profile.Customer.Email != null)
                {
                    // The first email with a non-empty value wins; when none has a value, the
                    // field is set to empty.
                    EmailType email = resGuest.Profile.Customer.Email.FirstOrDefault(x => !string.IsNullOrEmpty(x.Value));

                    guest.Email = email != null ? email.Value : string.Empty;
                } 
                
                if (resGuest.Profile.Customer.Address != null)
                {
                    // All addresses are merged: every line of every address is appended, followed
                    // by a space. A later address can overwrite the postal code and country that
                    // an earlier one set.
                    foreach (CustomerTypeAddress address in resGuest.Profile.Customer.Address)
                    {
                        if (address.AddressLine != null)
                        {
                            foreach (string addressLine in address.AddressLine)
                                guest.Address += addressLine + " ";
                        }

                        if (!string.IsNullOrEmpty(address.CityName) || !string.IsNullOrEmpty(address.PostalCode))
                        {
                            guest.PostalCode = !string.IsNullOrEmpty(address.PostalCode) ? address.PostalCode : string.Empty; 
                            guest.PostalCode += !string.IsNullOrEmpty(guest.PostalCode) && !string.IsNullOrEmpty(address.PostalCode) ? " " : (!string.IsNullOrEmpty(address.PostalCode) ? address.PostalCode : string.Empty);
                        }

                        if (address.CountryName != null)
                        {
                            // The channel's country value is copied unchanged into the internal
                            // country code.
                            guest.ChannelCountryCode = address.CountryName.Value;
                            guest.NhCountryCode = guest.ChannelCountryCode;
                        }
                    }
                }

                if (string.IsNullOrEmpty(guest.GuestName) || string.IsNullOrEmpty(guest.GuestLastName))
                {
                    guestError = ChannelReservationInformation.EError.ChannelReservationInvalidGuestData;
                    guest = null;
                }
            }

            return guest;
        }
        /// <summary>
        /// Get the guarantee information (code, guarantee value, credit card information).
        /// </summary>
        /// <param name="channelGuarantee"></param>
        /// <param name="rese"></param>
        /// <returns></returns>
        protected void GetGuaranteeInformation(GuaranteeType channelGuarantee, ChannelReservationInformation rese)
        {
            // Copies onto rese the guarantee code, a display name and, when the hotel has credit
            // card integration, the first payment card. A card failure sets
            // ChannelReservationInvalidCreditCardInformation and the exception message, then
            // rethrows, so the caller's catch keeps that code.
            if (!string.IsNullOrEmpty(channelGuarantee.GuaranteeCode))
                rese.ChannelGuaranteeCode = channelGuarantee.GuaranteeCode;

            if (channelGuarantee.GuaranteeDescription != null)
            {
                // The name comes from the first formatted text item of the first non-null
                // description paragraph; an empty text leaves ChannelGuaranteeName as it was.
                ParagraphType paragraphType = channelGuarantee.GuaranteeDescription.FirstOrDefault(x => x != null);
        
                if (paragraphType != null)
                {
                    FormattedTextTextType textType = (FormattedTextTextType)paragraphType.Items.FirstOrDefault(x => x is FormattedTextTextType);
                    if (textType != null && !string.IsNullOrEmpty(textType.Value))
                        rese.ChannelGuaranteeName = textType.Value;
                }
            }
            try
            {
                if (channelGuarantee.GuaranteesAccepted != null)
                {
                    PaymentCardType paymentInfo = null;

                    foreach (GuaranteeTypeGuaranteeAccepted guarantee in channelGuarantee.GuaranteesAccepted)
                    {
                        if (guarantee.Item != null)
                        {
                            paymentInfo = guarantee.Item as PaymentCardType;
                            // Card data is taken only when credit card integration is enabled;
                            // with integration set to None, the guarantee carries no card and
                            // raises no error.
                            if (paymentInfo != null && _hotel.CreditCardIntegrationType != EBookingCreditCardIntegrationType.None)
                            {
                                rese.CreditCardInformation = new CreditCardInformation();
                                rese.CreditCardInformation.ChannelCreditCardCode = paymentInfo.CardCode;
                                rese.CreditCardInformation.CreditCardNumber = paymentInfo.CardNumber;

                                // The number is checked after it has been stored, so on failure
                                // rese keeps a CreditCardInformation with the empty number
                                // alongside the error code.
                                if (string.IsNullOrEmpty(paymentInfo.CardNumber))
                                    throw new Exception("Invalid credit card information");
                                
                                rese.CreditCardInformation.CreditCardName = paymentInfo.CardHolderName;
                                rese.CreditCardInformation.CreditCardCvc = paymentInfo.SeriesCode;

                                // ExpireDate is read as MMYY. A shorter or non-numeric value, or a
                                // month outside 1 to 12, throws and becomes a card error. Month 02
                                // with year digits 28 gives the first of month 2 of year 2028,
                                // plus one month, minus one day: the 29th, the last day of that
                                // leap-year February.
                                int eMonth = int.Parse(paymentInfo.ExpireDate.Substring(0, 2));
                                int eYear = 2000 + int.Parse(paymentInfo.ExpireDate.Substring(2, 2));

                                DateTime expirationDate = new DateTime(eYear, eMonth, 1);
                                expirationDate = expirationDate.AddMonths(1);
                                expirationDate = expirationDate.AddDays(-1);

                                rese.CreditCardInformation.CreditCardExpirationDate = expirationDate.Date;

                                // Only the first payment card found is used.
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidCreditCardInformation;
                rese.ErrorMsg = exc.Message;
                throw exc;
            }
        }

        /// <summary>
        /// Inserts the date-price pair in the rates information
        /// </summary>
        /// <param name="initialDate"></param>
        /// <param name="finalDate"></param>
        /// <param name="price"></param>
        /// <param name="ratesInformation"></param>
        private void InsertPrices(DateTime initialDate, DateTime finalDate, decimal price, BuildRateInformation ratesInformation)
        {
            // Spreads price evenly over each day from initialDate to finalDate inclusive, in the
            // room's ChannelRoomPriceDate, and adds the whole price to ResePriceValue. Each day
            // gets price divided by the day count, rounded to cents with halves going to even, and
            // the rounding remainder goes onto the final day. For 100 over three days, each day
            // gets 33.33, tPrice ends at 0.01 and the final day becomes 33.34.
            DateTime tempDate = initialDate.Date;

            decimal tPrice = price;
            decimal lPrice = Decimal.Round(price / ((finalDate.Date.Date - initialDate.Date.Date).Days + 1), 2);

            for (; tempDate <= finalDate; tempDate = tempDate.AddDays(1))
            {
                // Add throws if a date already has a price, and the caller's catch turns that into
                // an error record.
                ratesInformation.Rese.ChannelRoomPriceDate.Add(tempDate, lPrice);
                tPrice -= lPrice;
            }

            if (tPrice != 0)
                ratesInformation.Rese.ChannelRoomPriceDate[finalDate] = lPrice + tPrice;

            ratesInformation.Rese.ResePriceValue += price;
        }

        /// <summary>
        /// Gets the decimal value from a float number
        /// </summary>
        /// <param name="numberValue"></param>
        /// <returns></returns>
        private decimal GetDecimalValue(float numberValue)
        {
            // Converts a float to decimal and returns 0 when the conversion throws, as it does for
            // NaN, infinities and values outside the decimal range. A zero from here raises no
            // error of its own, so such a rate enters the stay with no price.
            decimal aux = 0;
            try
            {
                aux = new decimal(numberValue);
            }
            catch (Exception)
            {
                aux = 0;
            }
            return aux;
        }

        /// <summary>
        /// Builds the reservation from the hotel reservation value retrieved from the channel
        /// </summary>
        /// <param name="hotelReservation"></param>
        /// <returns></returns>
        private List<ChannelReservationInformation> CreateChannelReservationInformation(HotelReservationType hotelReservation)
        {
            // Turns one channel reservation into one record per room type of each room stay, all
            // cloned from a base record that holds the shared data. Rate plan amounts become day
            // prices, services are taken off the room stay totals, and the sums are reconciled
            // with the room stay and overall totals according to the hotel's price settings. On
            // any failure, the partial list is dropped and the base record comes back alone with
            // an error code.
            Dictionary<string, BuildRateInformation> daysInformation = null;
            List<ChannelReservationInformation> reservations = new List<ChannelReservationInformation>();
            List<ChannelReservationInformation> tempReservations = null;
            // Base record: fields set on it before a room stay's clone is made are copied into
            // every record of that room stay.
            ChannelReservationInformation rese = new ChannelReservationInformation(this._hotel);
            rese.ErrorCode = ChannelReservationInformation.EError.None;
            rese.ChannelHotelCode = this._hotel.ChannelHotelCode;
            rese.ChannelHotelName = this._hotel.ChannelHotelName;

            BuildRateInformation tempRateInformation = null;

            // Guests keyed by RPH; the same guests are attached to the records of every room stay.
            Dictionary<string, CustomerInformation> guestInformation = new Dictionary<string, CustomerInformation>();

            // Running total of everything the records end up charging, room days and services
            // alike; at the end it is compared with the channel's overall total.
            decimal servicesPriceInformation = 0;
            try
            {
                // The first non-empty reservation ID becomes the channel code; without one, the
                // whole reservation fails.
                if (hotelReservation.ResGlobalInfo != null && hotelReservation.ResGlobalInfo.HotelReservationIDs != null && hotelReservation.ResGlobalInfo.HotelReservationIDs.Length > 0)
                {
                    foreach (HotelReservationIDsTypeHotelReservationID channelRCId in hotelReservation.ResGlobalInfo.HotelReservationIDs)
                    {
                        if (!string.IsNullOrEmpty(channelRCId.ResID_Value))
                        {
                            rese.ChannelReseCode = channelRCId.ResID_Value;
                            break;
                        }
                    }
                }
                if (string.IsNullOrEmpty(rese.ChannelReseCode))
                {
                    rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationsInvalidReservationCode;
                    throw new Exception("Invalid channel reservation code");
                }

                string sRPH = string.Empty;
                Dictionary<string, ServiceInformation> servicesInformation = new Dictionary<string, ServiceInformation>();
                ServiceInformation tempService = null;

                ChannelReservationInformation.EError serviceError = ChannelReservationInformation.EError.None;

                // Reservation-level services are keyed by RPH or, without one, by their 1-based
                // position. The position counter advances for every service, so a service without
                // RPH in second place gets key 2 and clashes with a service whose RPH is 2. The
                // duplicate key fails the reservation with ChannelReservationInvalidServiceRPH.
                if (hotelReservation.Services != null)
                {
                    int sRPHCount = 1;
                    foreach (ServicesTypeService channelService in hotelReservation.Services)
                    {
                        tempService = BuildService(channelService, out serviceError);

                        if (serviceError != ChannelReservationInformation.EError.None)
                        {
                            rese.ErrorCode = serviceError;
                            throw new Exception("Invalid service information");
                        }

                        // A service must carry a price; BuildService only fills PriceAfterTax, so
                        // this requires AmountAfterTaxSpecified in the message.
                        if (!tempService.PriceAfterTax.HasValue && !tempService.PriceBeforeTax.HasValue)
                        {
                            rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidServicePrice;
                            throw new Exception("Invalid service price");
                        }

                        sRPH = !string.IsNullOrEmpty(tempService.RPH) ? tempService.RPH : sRPHCount.ToString();

                        try
                        {
                            servicesInformation.Add(sRPH, tempService);
                        }
                        catch (Exception excAdd)
                        {
                            rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidServiceRPH;
                            rese.ErrorMsg = excAdd.Message;
                            throw excAdd;
                        }
                        sRPHCount++;
                    }
                }

                rese.DateUpdate = DateTimeNow;

                // The first UniqueID of type PAR supplies both the market origin code and the
                // primary code; other types are ignored.
                if (hotelReservation.UniqueID != null)
                {
                    foreach (UniqueID_Type uniqueIDType in hotelReservation.UniqueID)
                    {
                        if (uniqueIDType.Type == UNIQUEIDTYPE)
                        {
                            rese.ChannelMarketOriginCode = uniqueIDType.ID;
                            rese.ChannelPrimaryCode = uniqueIDType.ID;
                            break;
                        }
                    }
                }

                rese.ChannelReseDateTime = hotelReservation.CreateDateTime;

                // Only "new" maps to New. CreateReservationList passes just new and modified
                // reservations here, so any other value means Modified.
                if (hotelReservation.ResStatus == RESSTATUSNEW)
                    rese.ChannelReseType = EReseType.New;
                else
                    rese.ChannelReseType = EReseType.Modified;

                rese.ChannelReseTypeInformedByChannel = rese.ChannelReseType;

                if (hotelReservation.ResGlobalInfo != null)
                {
                    // The overall total becomes the reference for the final check. Its currency is
                    // set here, but the room stay currency below replaces it.
                    if (hotelReservation.ResGlobalInfo.Total != null)
                    {
                        try
                        {
                            rese.ChannelGroupTotalPriceAfterTax = hotelReservation.ResGlobalInfo.Total.AmountAfterTax;
                            rese.ChannelGroupCurrencyCode = hotelReservation.ResGlobalInfo.Total.CurrencyCode;
                            rese.ChannelCurrencyCode = rese.ChannelGroupCurrencyCode;
                        }
                        catch (Exception excPrice)
                        {
                            rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidPriceInformation;
                            rese.ErrorMsg = excPrice.Message;
                            throw excPrice;
                        }
                    }

                    FormattedTextTextType tempText = null;

                    if (hotelReservation.ResGlobalInfo.Comments != null)
                    {
                        // Every formatted text item of every global comment is appended with a
                        // leading space; other item kinds are skipped.
                        foreach (CommentTypeComment comment in hotelReservation.ResGlobalInfo.Comments)
                        {
                            if (comment.Items != null)
                            {
                                foreach (object commentProp in comment.Items)
                                {
                                    tempText = commentProp as FormattedTextTextType;
                                    if (tempText != null)
                                        rese.Comments = rese.Comments + " " + tempText.Value;
                                }
                            }
                        }
                    }

                    if (hotelReservation.ResGlobalInfo.Guarantee != null)
                    {
                        // Card errors thrown from here keep the credit card error code set inside
                        // GetGuaranteeInformation.
                        GetGuaranteeInformation(hotelReservation.ResGlobalInfo.Guarantee, rese);                    
                    }

                    CustomerInformation tempGuest = null;

                    ChannelReservationInformation.EError guestError = ChannelReservationInformation.EError.None;

                    if (hotelReservation.ResGlobalInfo.Profiles != null && hotelReservation.ResGlobalInfo.Profiles.Length > 0)
                    {
                        int rphGuest = 1;
                        // Guests are keyed by GuestRPH when set, or else by their 1-based
                        // position. A profile that BuildGuestInformation rejects fails the
                        // reservation with its guest error.
                        foreach (ProfilesTypeProfileInfo resGuest in hotelReservation.ResGlobalInfo.Profiles)
                        {
                            tempGuest = this.BuildGuestInformation(resGuest, out guestError);
                            if (guestError != ChannelReservationInformation.EError.None)
                            {
                                rese.ErrorCode = guestError;
                                throw new Exception("Invalid guest information");
                            }

                            sRPH = !string.IsNullOrEmpty(tempGuest.GuestRPH) ? tempGuest.GuestRPH : rphGuest.ToString();

                            try
                            {
                                guestInformation.Add(sRPH, tempGuest);
                            }
                            catch (Exception excAdd)
                            {
                                rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidGuestRPH;
                                rese.ErrorMsg = excAdd.Message;
                                throw excAdd;
                            }
                            rphGuest++;
                        }
                    }

                    // A stay period is required; its start and end become check-in and check-out
                    // for every record cloned below.
                    if (hotelReservation.ResGlobalInfo.TimeSpan != null)
                    {
                        rese.CheckIn = hotelReservation.ResGlobalInfo.TimeSpan.Start;
                        rese.CheckOut = hotelReservation.ResGlobalInfo.TimeSpan.End;
                    }
                    else
                    {
                        rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidReservationDate;
                        rese.ErrorMsg = "Invalid room stay date information";
                        throw new Exception(rese.ErrorMsg);
                    }
                }
                // A reservation without room stays fails as a whole.
                if (hotelReservation.RoomStays != null && hotelReservation.RoomStays.Length > 0)
                {
                    decimal? rStayTotal = null;

                    decimal hStayPrice = 0;
                    decimal hStayServPrice = 0;

                    ChannelReservationInformation aux;
                    ChannelReservationInformation af;
                    ChannelReservationInformation mf;
                    
                    List<AuxRatePlanPrice> sortRates;
                    int i;
                    RatesInformation ratesInfo;
                    PriceDate priceDate;
                    // Each room stay is reconciled on its own. hStayPrice starts at the room
                    // stay's after-tax total, and every price given to its records is taken off
                    // it, so what remains is the gap to close at the end of the stay.
                    foreach (RoomStaysTypeRoomStay roomStay in hotelReservation.RoomStays)
                    {
                        rStayTotal = null;
                        tempReservations = new List<ChannelReservationInformation>();

                        //Price total
                        if (roomStay.Total != null)
                        {
                            rStayTotal = roomStay.Total.AmountAfterTax;
                            // This room stay's records carry its currency, because the base record
                            // is cloned after this assignment.
                            rese.ChannelGroupCurrencyCode = roomStay.Total.CurrencyCode;
                            rese.ChannelCurrencyCode = rese.ChannelGroupCurrencyCode;
                        }

                        if (!rStayTotal.HasValue)
                        {
                            rese.ErrorCode = ChannelReservationInformation.EError.ChannelInvalidRoomStayPriceInformation;
                            rese.ErrorMsg = "Invalid room stay total price information";
                            throw new Exception("Invalid room stay total price information");
                        }

                        hStayPrice = rStayTotal.GetValueOrDefault();
                        
                        hStayServPrice = 0;

                        // Placeholder room code on the base record; each kept record gets its own
                        // number further down, so only an error record keeps -1.
                        rese.ChannelRoomReseCode = "-1";

                        //Customer information
                        aux = rese.CloneChannelReservationInformation();
                        // aux is this room stay's template: the base record plus all guests and
                        // this stay's guest counts.
                        aux.Customers = new List<CustomerInformation>();
                        aux.Customers.AddRange(guestInformation.Values);

                        // The first guest becomes primary when the clone has none; a room stay
                        // with no guests fails the reservation.
                        if (aux.PrimaryCustomer == null && aux.Customers.Count > 0)
                            aux.PrimaryCustomer = aux.Customers[0];

                        if (aux.Customers.Count < 1)
                        {
                            rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationNoGuestInformation;
                            throw new Exception("No guest information");
                        }

                        //Guest count
                        try
                        {
                            if (roomStay.GuestCounts != null && roomStay.GuestCounts.GuestCount != null)
                            {
                                // Guest counts are keyed by age qualifying code. A repeated code,
                                // or a count that is not an integer, fails the reservation with
                                // the guest count error.
                                foreach (GuestCountTypeGuestCount guestCount in roomStay.GuestCounts.GuestCount)
                                    aux.GuestCount.Add(guestCount.AgeQualifyingCode, int.Parse(guestCount.Count));
                            }
                        }
                        catch (Exception ex)
                        {
                            rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidGuestCountInformation;
                            rese.ErrorMsg = ex.Message;
                            throw ex;
                        }

                        daysInformation = new Dictionary<string, BuildRateInformation>();

                        //Room type information
                        if (roomStay.RoomTypes != null)
                        {
                            // Each room type gets its own clone with one room, keyed by RoomID. A
                            // repeated RoomID makes Add throw, which ends in the generic invalid
                            // data error.
                            foreach (RoomTypeType roomType in roomStay.RoomTypes)
                            {
                                af = aux.CloneChannelReservationInformation();

                                if (!string.IsNullOrEmpty(roomType.PromotionCode))
                                    af.Comments += "Promotion code: " + roomType.PromotionCode + " " + af.Comments;
                                
                                if (roomType.RoomDescription != null && !string.IsNullOrEmpty(roomType.RoomDescription.Name))
                                    af.ChannelRoomTypeName = roomType.RoomDescription.Name;

                                af.ChannelRoomTypeCode = roomType.RoomID;

                                tempRateInformation = new BuildRateInformation();
                                tempRateInformation.Rese = af;
                                tempRateInformation.RoomCount = 1;

                                daysInformation.Add(roomType.RoomID, tempRateInformation);
                            }
                        }
                        else
                        {
                            rese.ErrorCode = ChannelReservationInformation.EError.ChannelInvalidRoomTypeInformation;
                            rese.ErrorMsg = "RoomStay/RoomType tag not found";
                            throw new Exception("RoomStay/RoomType tag not found");
                        }

                        //Rate plan information
                        if (daysInformation.Count > 0 && roomStay.RatePlans != null && roomStay.RatePlans.Length > 0)
                        {
                            // Every rate plan of the room stay is applied to every room type of
                            // that stay. Plans with the same RatePlanID share one RatesInformation
                            // and add one PriceDate each, dated at the plan's effective date.
                            foreach (BuildRateInformation roomInfo in daysInformation.Values)
                            {
                                sortRates = new List<AuxRatePlanPrice>();
                                foreach (RatePlanType ratePlan in roomStay.RatePlans)
                                {
                                    if (string.IsNullOrEmpty(ratePlan.RatePlanID))
                                    {
                                        rese.ErrorCode = ChannelReservationInformation.EError.ChannelInvalidRatePlanInformation;
                                        throw new Exception("Invalid rate plan information");
                                    }

                                    ratesInfo = null;
                                    roomInfo.Rese.Rates.TryGetValue(ratePlan.RatePlanID, out ratesInfo);

                                    if (ratesInfo == null)
                                    {
                                        ratesInfo = new RatesInformation();

                                        roomInfo.Rese.Rates.Add(ratePlan.RatePlanID, ratesInfo);
                                        ratesInfo.ChannelRatePlanCode = ratePlan.RatePlanID;
                                    }

                                    priceDate = new PriceDate();
                                    priceDate.FromDate = ratePlan.EffectiveDate;
                                    priceDate.ToDate = ratePlan.EffectiveDate;

                                    if (ratePlan.AdditionalDetails != null && ratePlan.AdditionalDetails.Length > 0)
                                    {
                                        // Only the first additional detail's amount is read. It
                                        // stands for the whole span the plan covers, not for one
                                        // night, because InsertPrices divides it over that span.
                                        priceDate.Price = this.GetDecimalValue(ratePlan.AdditionalDetails[0].Amount);                                        
                                    }
                                    else
                                    {
                                        rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidPriceInformation;
                                        rese.ErrorMsg = "Rate total not found";
                                        throw new Exception("Rate total not found");
                                    }

                                    ratesInfo.Prices.Add(priceDate);
                                    sortRates.Add(new AuxRatePlanPrice() { ChannelPrice = priceDate.Price, Date = priceDate.FromDate, RatesInformation = roomInfo, PriceDate = priceDate });
                                }

                                // Sorting by effective date lets each plan run until the day
                                // before the next one starts. The earliest plan must not start
                                // after check-in, or the first nights would have no price.
                                sortRates.Sort();

                                if (sortRates[0].Date.Date > rese.CheckIn.Date)
                                {
                                    rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidPriceInformation;
                                    rese.ErrorMsg = "Days without price";
                                    throw new Exception("Days without price");
                                }

                                // Example: check-in on day 1, check-out on day 4, one plan dated
                                // day 1 with amount 100 and one dated day 3 with amount 50. The
                                // loop gives days 1 and 2 a price of 50 each and ends the first
                                // PriceDate on day 2. The call after the loop gives day 3 the 50,
                                // so three nights are priced and the room total is 150.
                                for (i = 0; i <= sortRates.Count - 2; i++)
                                {
                                    InsertPrices(sortRates[i].Date, sortRates[i + 1].Date.AddDays(-1), sortRates[i].ChannelPrice, sortRates[i].RatesInformation);
                                    priceDate = sortRates[i].PriceDate;
                                    priceDate.ToDate = sortRates[i + 1].Date.AddDays(-1);
                                }

                                // After the loop, i is the last index, or 0 with a single plan.
                                // The last plan runs to the night before check-out.
                                InsertPrices(sortRates[i].Date, rese.CheckOut.Date.AddDays(-1), sortRates[i].ChannelPrice, sortRates[i].RatesInformation);

                                priceDate = sortRates[i].PriceDate;
                                priceDate.ToDate = rese.CheckOut.Date.AddDays(-1);
                            }
                        }
                        else
                        {
                            rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationsInvalidData;
                            rese.ErrorMsg = "Invalid RoomTypes/RatePlans data";
                            throw new Exception("Invalid RoomTypes/RatePlans data");
                        }

                        foreach (KeyValuePair<string, BuildRateInformation> pair in daysInformation)
                        {
                            // The number of priced days must equal the nights between check-in and
                            // check-out, a same-day stay counting as one. A gap, or a day priced
                            // after the stay, fails the reservation.
                            int difDays = !pair.Value.Rese.CheckOut.Date.Equals(pair.Value.Rese.CheckIn.Date) ? (pair.Value.Rese.CheckOut.Date - pair.Value.Rese.CheckIn.Date).Days : 1;

                            if (difDays != pair.Value.Rese.ChannelRoomPriceDate.Count)
                            {
                                rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidPriceInformation;
                                throw new Exception("Invalid room rate data");
                            }

                            // RoomCount is set to 1 where each entry is built, so each room type
                            // yields one record.
                            for (int num = 0; num < pair.Value.RoomCount; num++)
                            {
                                ChannelReservationInformation mdc = pair.Value.Rese.CloneChannelReservationInformation();

                                // Only the first copy of a room carries its services. Their
                                // after-tax prices move from the room stay balance to the service
                                // share of the stay.
                                if (num == 0)
                                {
                                    mdc.Services = pair.Value.Rese.Services;

                                    foreach (ServiceInformation service in mdc.Services)
                                    {
                                        hStayPrice -= service.PriceAfterTax.GetValueOrDefault();
                                        hStayServPrice += service.PriceAfterTax.GetValueOrDefault();
                                        servicesPriceInformation += service.PriceAfterTax.GetValueOrDefault();
                                    }
                                }

                                // The room's price is taken off the stay balance and added to the
                                // running total.
                                hStayPrice -= mdc.ResePriceValue;
                                servicesPriceInformation += mdc.ResePriceValue;

                                // Room numbers run 1, 2, 3 across all room stays of the
                                // reservation, because each one is counted from the records
                                // already kept.
                                mdc.ChannelRoomReseCode = (reservations.Count + 1).ToString();

                                reservations.Add(mdc);
                                tempReservations.Add(mdc);
                            }
                        }

                        //Adjust prices
                        mf = null;
                        // A nonzero balance means rooms and services do not add up to the room
                        // stay total. Up to one cent either way goes onto the last day of the
                        // stay's last record through AdjustLastDayOfReservation. Larger gaps are
                        // spread over the days only when the hotel is set to distribute the
                        // difference and the total is not zero; otherwise the reservation fails.
                        if (hStayPrice != 0)
                        {
                            Dictionary<DateTime, decimal> nDatePrice = null;

                            if (Math.Abs(hStayPrice) <= 0.01m)
                            {
                                // The last record of this room stay takes the cent.
                                mf = tempReservations[tempReservations.Count - 1];
                                this.AdjustLastDayOfReservation(mf, hStayPrice);
                                mf.Comments = "Prices adjusted by integration service " + mf.Comments;
                                // The running total follows the adjustment, so the final
                                // comparison sees the adjusted amounts.
                                servicesPriceInformation += hStayPrice;
                            }
                            else if (_hotel.ActionWhenPriceReservationError == EActionWhenPriceError.DistributeDifference && rStayTotal != 0)
                            {
                                decimal price;
                                decimal almeVoTotalPriceCalc;

                                almeVoTotalPriceCalc = 0;
                                // Sums over all records of this room stay, used as the base for
                                // the shares computed below.
                                decimal roomStayPrice = tempReservations.Sum(x => x.ResePriceValue);
                                int roomStayDays = tempReservations.Sum(x => x.ChannelRoomPriceDate.Count);

                                foreach (ChannelReservationInformation add in tempReservations)
                                {
                                    // Each record gets a fresh day-price map with the same dates,
                                    // and its price is rebuilt from the new day prices.
                                    nDatePrice = new Dictionary<DateTime, decimal>();

                                    decimal hotelPriceProcess = add.ResePriceValue;

                                    add.ResePriceValue = 0;

                                    foreach (KeyValuePair<DateTime, decimal> pair in add.ChannelRoomPriceDate)
                                    {
                                        // Each day gets a share of the stay total in proportion to
                                        // its old price. If no room had a price, the total is
                                        // split evenly by the day count of all rooms. Example: a total of 90 with
                                        // old days of 20 and 40 (sum 60) gives 30 and 60.
                                        if (roomStayPrice == 0)
                                            price = Math.Round(rStayTotal.GetValueOrDefault() / roomStayDays, 2);
                                        else
                                            price = Math.Round(rStayTotal.GetValueOrDefault() * pair.Value / roomStayPrice, 2);

                                        almeVoTotalPriceCalc += price;

                                        nDatePrice.Add(pair.Key, price);
                                        add.ResePriceValue += price;

                                        // Only the change from the old day price is added to the
                                        // running total, which already holds the old price.
                                        price -= pair.Value;

                                        servicesPriceInformation += price;
                                    }

                                    add.ChannelRoomPriceDate = nDatePrice;
                                    add.Comments = "Prices adjusted by integration service " + add.Comments;
                                }

                                // Rounding the shares can leave a remainder against the room stay
                                // total, services included; that remainder goes onto the last
                                // record's last day.
                                if (almeVoTotalPriceCalc + hStayServPrice != rStayTotal.GetValueOrDefault())
                                {
                                    hStayPrice = rStayTotal.GetValueOrDefault() - (almeVoTotalPriceCalc + hStayServPrice);
                                    mf = tempReservations[tempReservations.Count - 1];
                                    this.AdjustLastDayOfReservation(mf, hStayPrice);
                                    mf.Comments = "Prices adjusted by integration service " + mf.Comments;
                                    servicesPriceInformation += hStayPrice;
                                }
                            }
                            else
                            {
                                rese.ErrorCode = ChannelReservationInformation.EError.ChannelInvalidRoomStayPriceInformation;
                                throw new Exception("Invalid room stay total price information");
                            }
                        }
                    }

                    // Reservation-level services are all attached to the first record, dated at
                    // its check-in for one day, and their prices join the running total.
                    if (servicesInformation.Count > 0)
                    {
                        DateTime sDatePrice;
                        foreach (ServiceInformation service in servicesInformation.Values)
                        {
                            sDatePrice = reservations[0].CheckIn;
                            service.Date = sDatePrice.Date;
                            service.DaysCount = 1;
                            servicesPriceInformation += service.PriceAfterTax.GetValueOrDefault();
                        }

                        reservations[0].GeneralServices.AddRange(servicesInformation.Values);
                    }

                    // Final check against the channel's overall total. A mismatch fails the
                    // reservation only when the hotel is set to NotifyError. Otherwise every
                    // record takes the computed total, and, when the totals differ, a note is
                    // added to its comments.
                    if (rese.ChannelGroupTotalPriceAfterTax != servicesPriceInformation && _hotel.ActionWhenReservationTotalPriceError == EActionWhenTotalPriceError.NotifyError)
                    {
                        rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidPriceInformation;
                        rese.ErrorMsg = "Invalid total price information";
                        throw new Exception("Invalid total price information");
                    }
                    else
                    {
                        foreach (ChannelReservationInformation resTmp in reservations)
                        {
                            resTmp.ChannelGroupTotalPriceAfterTax = servicesPriceInformation;
                            if (rese.ChannelGroupTotalPriceAfterTax != servicesPriceInformation)
                                resTmp.Comments = "Total price adjusted by integration service " + resTmp.Comments;
                        }
                    }
                }
                else
                {
                    rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationsInvalidRoomStay;
                    rese.ErrorMsg = "Reservation without RoomStay";
                    throw new Exception("Reservation without RoomStay");
                }
            }
            catch (Exception exec)
            {
                // Error codes set before a throw are kept. Any other exception, such as a failed
                // dictionary Add, gets the generic invalid data code and its message. The list is
                // cleared so that a failing reservation is reported as one error record.
                if (rese.ErrorCode == ChannelReservationInformation.EError.None)
                {
                    rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationsInvalidData;
                    rese.ErrorMsg = exec.Message;
                }
                reservations.Clear();
                reservations.Add(rese);
            }
            return reservations;
        }

        /// <summary>
        /// Gets the Individual service information with the data retrieved from the channel and the hotel information.
        /// </summary>
        /// <param name="index"></param>
        /// <param name="clientInformationList"></param>
        /// <returns></returns>
        protected RqIndividualReservation GetIndividualReservation(KeyValuePair<int, int> index, List<ClientInformationData> clientInformationList)
        {
            ChannelReservationInformation rese = this.ListRese[index.Key];

            RqIndividualReservation wsIndiRes = new RqIndividualReservation();
            wsIndiRes.HotelCode = rese.WnhHotel.HotelCode.ToString();
            wsIndiRes.Operation = rese.ChannelReseType == EReseType.New ? "I" : "A";

            if (rese.ChannelReseDateTime.HasValue)
                wsIndiRes.CreationDate = rese.ChannelReseDateTime.Value.Date;

            wsIndiRes.MarketOriginCode = rese.NhMarketOriginCode;
            wsIndiRes.MarketSegmentCode = rese.NhMarketSegmentCode;

            wsIndiRes.RoomReservation = this.GetRoomInformation(rese);

            if (clientInformationList.Count == 1)
                wsIndiRes.ClientInformation = clientInformationList[0];
            else if (clientInformationList.Count > 1)
                wsIndiRes.RoomReservation.GuestList = clientInformationList.ToArray();

            return wsIndiRes;
        }

        /// <summary>
        /// Gets the internal error message code related with the channel error code passed as parameter.
        /// </summary>
        /// <param name="errorCode"></param>
        /// <returns></returns>
        protected override string GetInternalErrorMessage(int errorCode)
        {
            // Maps the two channel error codes known here to text; any other code gives an empty
            // string.
            switch (errorCode)
            {
                case 1001:
                    return "Share-With Reservations";
                case 1002:
                    return "Invalid date format";
            }

            return "";
        }

        /// <summary>
        /// Create the reservation list with the object retrieved from the channel
        /// </summary>
        /// <param name="retrieval"></param>
        protected override void CreateReservationList(object retrieval)
        {
            // Rebuilds ListRese and ListReseIndex from the pull answer. Each channel reservation
            // adds a run of consecutive records and one index entry from the run's start position
            // to its length. Two rooms followed by a cancellation give the entries 0 to 2 and 2 to
            // 1. retrieval must be a HotelResResponseType: any other type makes the cast throw,
            // and a null fails at the Items access below.
            HotelResResponseType channelRese = (HotelResResponseType)retrieval;
   
            this.ListRese = new List<ChannelReservationInformation>();
            this.ListReseIndex = new Dictionary<int, int>(); 

            if (channelRese.Items != null)
            {
                List<ChannelReservationInformation> channelReseInformation;
                // Only HotelReservationsType items are read; other items of the answer are
                // skipped.
                foreach (HotelReservationsType channelReservations in channelRese.Items.Where(x => x is HotelReservationsType))
                {
                    if (channelReservations.HotelReservation != null)
                    {
                        foreach (HotelReservationType channelReservation in channelReservations.HotelReservation)
                        {
                            // Statuses are compared exactly, so a differently cased value or
                            // "pending" adds no record and no index entry.
                            if (channelReservation.ResStatus == RESSTATUSNEW || channelReservation.ResStatus == RESSTATUSMODIFIED)
                            {
                                // A failed reservation still takes one slot, since
                                // CreateChannelReservationInformation then returns only the error
                                // record.
                                channelReseInformation = this.CreateChannelReservationInformation(channelReservation);
                                this.ListReseIndex.Add(this.ListRese.Count, channelReseInformation.Count);
                                this.ListRese.AddRange(channelReseInformation);
                            }
                            else if (channelReservation.ResStatus == RESSTATUSDELETED || channelReservation.ResStatus == RESSTATUSCANCELED)
                            {
                                // A cancellation is recorded only with its channel reservation
                                // code, without rooms or prices. A missing code leaves the record
                                // with an invalid data error rather than dropping it.
                                ChannelReservationInformation rese = new ChannelReservationInformation(this._hotel);
                                rese.ChannelReseType = EReseType.Cancelled;
                                rese.ChannelReseTypeInformedByChannel = rese.ChannelReseType;
                                rese.ChannelHotelCode = this._hotel.ChannelHotelCode;
                                rese.ChannelHotelName = this._hotel.ChannelHotelName;
                                rese.ChannelRoomReseCode = "-1";
                                rese.DateUpdate = DateTimeNow;


                                if (channelReservation.ResGlobalInfo != null && channelReservation.ResGlobalInfo.HotelReservationIDs != null && channelReservation.ResGlobalInfo.HotelReservationIDs.Length > 0)
                                {
                                    foreach (HotelReservationIDsTypeHotelReservationID channelRCId in channelReservation.ResGlobalInfo.HotelReservationIDs)
                                    {
                                        if (!string.IsNullOrEmpty(channelRCId.ResID_Value))
                                        {
                                            rese.ChannelReseCode = channelRCId.ResID_Value;
                                            break;
                                        }
                                    }
                                }

                                if (string.IsNullOrEmpty(rese.ChannelReseCode))
                                {
                                    rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationsInvalidData;
                                    rese.ErrorMsg = "Invalid reservation ID";
                                }

                                // The cancellation forms its own group of one record.
                                this.ListReseIndex.Add(this.ListRese.Count, 1);
                                this.ListRese.Add(rese);
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Builds the reservation confirmation object
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        protected override object BuildBookingConfirmationObject(KeyValuePair<int, int> index)
        {
            // Builds the OTA_NotifReportRQ that confirms one group to the channel. It logs the
            // error and warnings of each record in the group, then reports a single hotel
            // reservation with the same two POS sources as the pull request and the channel code
            // of the group's first record.
            OTA_NotifReportRQ notifReport = new OTA_NotifReportRQ();

            // A fresh GUID in hex serves as the echo token, so each report gets a different one.
            notifReport.EchoToken = GuidExt.ToHex(Guid.NewGuid());
            notifReport.TimeStampSpecified = true;
            notifReport.TimeStamp = DateTime.SpecifyKind(DateTime.Now, DateTimeKind.Utc);

            List<Object> objects = new List<Object>();

            // Walks the whole group to log each record's error and its warnings whose code is not
            // None.
            for (int i = index.Key; i < index.Key + index.Value; i++)
            {
                if (ListRese[i].ErrorCode != ChannelReservationInformation.EError.None)
                {
                    // Log lines use the group's first channel code, which every record cloned from
                    // one channel reservation shares.
                    GeneralLog.TraceInfo("Reservation [{0}] has the following error: [{1}]", new object[] { ListRese[index.Key].ChannelReseCode, ChannelReservationInformation.GetErrorMsg(((int)ListRese[i].ErrorCode).ToString()) });
                }
                if (ListRese[i].Warnings != null && ListRese[i].Warnings.Values.Any(x => x.Code != ChannelReservationInformation.EError.None))
                {
                    foreach (IntegrationWarning warning in ListRese[i].Warnings.Values.Where(x => x.Code != ChannelReservationInformation.EError.None))
                    {
                        GeneralLog.TraceInfo("Reservation [{0}] has the following warning: [{1}]", new object[] { ListRese[index.Key].ChannelReseCode, ChannelReservationInformation.GetErrorMsg(((int)warning.Code).ToString()) });
                    }
                }
            }
            notifReport.Items = objects.ToArray();

            notifReport.NotifDetails = new OTA_NotifReportRQNotifDetails();
            notifReport.NotifDetails.HotelNotifReport = new OTA_NotifReportRQNotifDetailsHotelNotifReport();

            List<OTA_NotifReportRQNotifDetailsHotelNotifReportHotelReservationsHotelReservation> hotelReservationsRQ = new List<OTA_NotifReportRQNotifDetailsHotelNotifReportHotelReservationsHotelReservation>();
            OTA_NotifReportRQNotifDetailsHotelNotifReportHotelReservations hotelReservations = new OTA_NotifReportRQNotifDetailsHotelNotifReportHotelReservations();

            OTA_NotifReportRQNotifDetailsHotelNotifReportHotelReservationsHotelReservation items = new OTA_NotifReportRQNotifDetailsHotelNotifReportHotelReservationsHotelReservation();

            List<SourceType> pos = new List<SourceType>();
            SourceType posSource = null;

            posSource = new SourceType();
            posSource.RequestorID = new SourceTypeRequestorID();
            posSource.RequestorID.Type = HOTELSOURCEID;
            posSource.RequestorID.ID = _hotel.CommunicationUser;
            posSource.RequestorID.MessagePassword = _hotel.CommunicationPassword;

            pos.Add(posSource);

            posSource = new SourceType();
            posSource.RequestorID = new SourceTypeRequestorID();
            posSource.RequestorID.Type = PMSSOURCEID;
            posSource.RequestorID.ID = PMSREQUESTORID;

            pos.Add(posSource);

            items.POS = pos.ToArray();

            if (ListRese[index.Key].ChannelReseDateTime.HasValue)
            {
                items.CreateDateTimeSpecified = false;
                items.CreateDateTime = ListRese[index.Key].ChannelReseDateTime.Value;
            }
         
            hotelReservationsRQ.Add(items);

            List<HotelReservationIDsTypeHotelReservationID> hotelReservationIds = new List<HotelReservationIDsTypeHotelReservationID>();
            ChannelReservationInformation rese = null;

            items.ResGlobalInfo = new ResGlobalInfoType();

            // Only the first record of the group is used, since all of its records come from one
            // channel reservation.
            rese = ListRese[index.Key];

            HotelReservationIDsTypeHotelReservationID reservationID = new HotelReservationIDsTypeHotelReservationID();
            reservationID.ResID_Value = rese.ChannelReseCode;
            hotelReservationIds.Add(reservationID);

            items.ResGlobalInfo.HotelReservationIDs = hotelReservationIds.ToArray();

            hotelReservations.HotelReservation = hotelReservationsRQ.ToArray();
            notifReport.NotifDetails.HotelNotifReport.Item = hotelReservations;
            return notifReport;
        }

        /// <summary>
        /// Builds the result notification, sends the confirmation of each reservation to the channel and updates its export state.
        /// </summary>
        protected override void ChannelResponse()
        {
            // For each group in ListReseIndex, adds a Result block to the email body, choosing the
            // OK or error block by the group's first record. It then sends the confirmation and
            // saves the export result of every record in the group. A failed send first marks the
            // group through UpdateReservationState. The email is sent only when the body is not
            // empty.
            string strBody = string.Empty;

            foreach (KeyValuePair<int, int> index in ListReseIndex)
            {
                strBody += Html.CreateRowTableInit();
                strBody += Html.CreateRowTable1col("Result");

                if (ListRese[index.Key].ErrorCode == ChannelReservationInformation.EError.None)
                    strBody += ResponseReservationOK(index);
                else
                    strBody += ResponseReservationError(index);

                strBody += Html.CreateRowTableEnd();

                object confirmation = BuildBookingConfirmationObject(index);
                // The confirmation is built and sent for groups with errors too, so each indexed
                // channel reservation is answered.
                bool sent = SendBookingConfirmation(confirmation, index);

                if (!sent)
                {
                    UpdateReservationState(index);
                }

                // The export result is saved for every record of the group after each send
                // attempt, whether it succeeded or not.
                List<ChannelReservationInformation> extrnalData = new List<ChannelReservationInformation>();

                for (int i = index.Key; i < index.Key + index.Value; i++)
                    extrnalData.Add(ListRese[i]);

                Reservation.UpdateExportNHRCToIdsResult(extrnalData, DateTimeNow);
            }

            if (!string.IsNullOrEmpty(strBody))
                SendReservationEmailNotification(strBody);
        }

        /// <summary>
        /// Sends the reservation confirmation to Cubilis
        /// </summary>
        /// <param name="response"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        protected override bool SendBookingConfirmation(object response, KeyValuePair<int, int> index)
        {
            // Posts the report to the confirmation URL with NewBookingRQ, the post type that
            // SerializeObject writes as OTA_NotifReportRQ and that DeserializeObject answers with
            // an empty OTA_NotifReportRS without reading the reply. An exception is logged and
            // gives false, like a failed post.
            bool success = false;
            object responseObj = null;
            string error = string.Empty;
            ECode eCode = ECode.None;
            ChannelComunicationBase.EPostType postType = ChannelComunicationBase.EPostType.NewBookingRQ;

            try
            {
                success = HTTPPost(this.UrlCubilisGetHotelReservationResponse, this.TimeoutGetReservationsResponse, response, postType, out responseObj, out error, out eCode);
            }
            catch (Exception exc)
            {
                GeneralLog.TraceError("Exception while exporting rese number to external channel: ", exc);
            };

            return success;
        }

        /// <summary>
        /// Gets the HTML block to be added on the notification mail to notify the new prices
        /// </summary>
        /// <param name="rese"></param>
        /// <param name="strDateFormat"></param>
        /// <returns></returns>
        protected override string PriceDetailsResponseInformation(ChannelReservationInformation rese, string strDateFormat)
        {
            // Lists each rate plan of the record with its channel code, then one row per PriceDate
            // showing the start date, marked by an asterisk, and the price.
            string strBody = string.Empty;
          
            foreach (RatesInformation rate in rese.Rates.Values)
            {
                strBody += Html.CreateRowTableEmpty();
                strBody += Html.CreateRowTable2col("Price rate code (Channel)", rate.ChannelRatePlanCode);

                foreach (PriceDate price in rate.Prices)
                {

                    string fromDate = string.Empty;
                    
                    // A format string that ToString rejects is replaced by MailDateFormat. Since
                    // strDateFormat is overwritten, every later date in this call uses the mail
                    // format without trying the first format again.
                    try
                    {
                        fromDate = price.FromDate.ToString(strDateFormat);
                    }
                    catch
                    {
                        strDateFormat = MailDateFormat;
                        fromDate = price.FromDate.ToString(strDateFormat);
                    }
                                        
                    strBody += Html.CreateRowTable2col(fromDate + "*", price.Price.ToString());
                }
            }

            return strBody;
        }

        /// <summary>
        /// Updates the reservation state in the channel if the integration process fails.
        /// </summary>
        /// <param name="index"></param>
        protected override void UpdateReservationState(KeyValuePair<int, int> index)
        {
            // Marks every record of the group with the ExportNHReseCodeToIdsFailed notification
            // and the Send confirmation state, then saves the records through
            // UpdateExportNHRCToIdsResult with the run time.
            ChannelReservationInformation rese = null;

            for (int i = index.Key; i < index.Key + index.Value; i++)
            {
                rese = ListRese[i];
                
                rese.ChannelNotification = ChannelReservationInformation.EError.ExportNHReseCodeToIdsFailed;
                rese.ChannelConfirmationSend = ChannelReservationInformation.EReservationChannelNotification.Send;
            }

            List<ChannelReservationInformation> extrnalData = new List<ChannelReservationInformation>();

            for (int i = index.Key; i < index.Key + index.Value; i++)
                extrnalData.Add(ListRese[i]);

            Reservation.UpdateExportNHRCToIdsResult(extrnalData, DateTimeNow);
        }

        #region BuildRateInformation class

        /// <summary>
        /// Class to facilitate the integration process
        /// </summary>
        private class BuildRateInformation
        {
            private DateTime _minDate = DateTime.MaxValue;
            private DateTime _maxDate = DateTime.MinValue;

            /// <summary>
            /// Working data per room type: the cloned record whose rates and day prices are filled
            /// in, and the room count. Entries sit in a dictionary keyed by RoomID for one room
            /// stay, and AuxRatePlanPrice entries point back at them.
            /// </summary>
            public ChannelReservationInformation Rese { get; set; }
            public DateTime MinDate
            {
                get
                {
                    return _minDate;
                }
                set
                {
                    _minDate = value;
                }
            }            
            public DateTime MaxDate
            {
                get
                {
                    return _maxDate;
                }
                set
                {
                    _maxDate = value;
                }
            }            
            public int RoomCount { get; set; }
        }
        #endregion

        #region AuxRatePlanPrice

        /// <summary>
        /// Class to build de ratecode information list
        /// </summary>
        private class AuxRatePlanPrice : IComparable<AuxRatePlanPrice>
        {
            /// <summary>
            /// One rate plan entry for one room type. It lets entries be sorted by effective date
            /// while still pointing at the room and at the PriceDate whose end date is filled in
            /// after sorting.
            /// </summary>
            public DateTime Date { get; set; }
            public decimal ChannelPrice { get; set; }
            public BuildRateInformation RatesInformation { get; set; }
            public PriceDate PriceDate { get; set; }

            /// <summary>
            /// Compares by date only. List.Sort is not stable, so entries with the same date can
            /// come out in any order.
            /// </summary>
            public int CompareTo(AuxRatePlanPrice other)
            {
                int comparer = this.Date.CompareTo(other.Date);
                return comparer;
            }
        }

        #endregion

    }
}
