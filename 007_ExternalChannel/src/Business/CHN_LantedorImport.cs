/*
 * Imports reservations from the Lantedor channel and reports the result of each booking back to
 * it. BookingRetrieveCommunication posts an OTA_ReadRQ through the base HTTPPost, and
 * DeserializeObject reads the reply as an OTA_ResRetrieveRS. CreateReservationList walks that
 * reply: it expands each Commit and Modify booking into room records through
 * CreateChannelReservationInformation and turns each Cancel into one record. All records go into
 * the shared ListRese list, and ListReseIndex maps each booking's first position there to its
 * record count. BuildBookingConfirmationObject reads one such pair to build an OTA_NotifReportRQ,
 * which SendBookingConfirmation posts, so the list must be built before confirming.
 */
namespace ExternalChannel.Business {
    using System;
    using System.IO;
    using System.Xml;
    using System.Web;
    using System.Text;
    using System.Linq;
    using System.Xml.Serialization;
    using System.Collections.Generic;
    using ExternalChannelsCommon;


    /// <summary>
    /// Channel-specific import that gives the base class its credentials, endpoints, serializers
    /// and code tables for this channel, and converts the channel's OTA-style reservations into
    /// Data.ChannelReservationInformation records.
    /// </summary>
    public class CHN_LantedorImport : ChannelImportBase {

        #region Consts

        // Confirm numbers
        protected const string CrsConfirmNumber = "CrsConfirmNumber";
        /// <summary>
        /// Values written into the ID_Context of the UniqueID and the ResID_SourceContext of each
        /// HotelReservationID in the confirmation message built by BuildBookingConfirmationObject.
        /// </summary>
        protected const string PmsConfirmNumber = "PmsConfirmNumber";

        // Hotel confirmation number types
        protected const string LANTEDOROURCETYPE = "5";
        /// <summary>
        /// ResID_Type values matched against HotelReservationIDs. The LANTEDOROURCETYPE entry
        /// supplies the channel reservation code and date. The ORIGINSOURCETYPE entry supplies the
        /// origin source and its reference, and ORIGINSOURCETYPE is also the type written for each
        /// PMS code sent back in the confirmation.
        /// </summary>
        protected const string ORIGINSOURCETYPE = "10";
        protected const string SYSTEMID = "ALMEVO";

        // CompanyProfile or TravelAgency
        private const string COMPANYPROFILE = "4";
        private const string TRAVELAGENCY = "5";

        #endregion

        #region Local properties

        /// <summary>
        /// Endpoint used by BookingRetrieveCommunication and ImportReservationsFromFile. The
        /// constructor takes it from the hotel's specific URL when that is present and non-empty,
        /// and otherwise from the default configuration.
        /// </summary>
        protected string UrlLantedorGetReservations { get; set; }
        /// <summary>
        /// Endpoint that SendBookingConfirmation posts the OTA_NotifReportRQ to; it is resolved
        /// with the same hotel-then-default rule as the retrieval URL.
        /// </summary>
        protected string UrlLantedorReservationResponse { get; set; }
        /// <summary>
        /// The credentials come only from the default configuration. The two overrides below return
        /// them, and they are placed in the RequestorID of both the retrieval request and the
        /// confirmation.
        /// </summary>
        protected string FixUserComunication { get; set; }
        protected string FixPasswordComunication { get; set; }
        /// <summary>
        /// Timeout passed to HTTPPost when sending confirmations; the hotel's own value is used
        /// whenever it is not null.
        /// </summary>
        protected int ConfirmationReservationsTimeOut { get; set; }
        /// <summary>
        /// Timeout passed to HTTPPost for the retrieval request, chosen with the same
        /// hotel-then-default rule.
        /// </summary>
        protected int ReservationsTimeOut { get; set; }

        #endregion

        #region Overrides

        /// <summary>
        /// These overrides let the base class obtain the configured credentials; the same values
        /// are also written into the outgoing XML messages.
        /// </summary>
        protected override string GetComunicationUser() {
            return FixUserComunication;
        }

        protected override string GetComunicationPassword() {
            return FixPasswordComunication;
        }

        /// <summary>
        /// Constant creator identifier reported to the base class for reservations imported through
        /// this channel.
        /// </summary>
        protected override string GetCrsCreatorId() {
            return "Lantedor";
        }

        /// <summary>
        /// Type written into the UniqueID of every confirmation. Because it is a protected instance
        /// field rather than a constant, a subclass can reassign it.
        /// </summary>
        protected string UNIQUEIDTYPE = "14";

        #endregion

        /// <summary>
        /// Resolves endpoints and timeouts once per hotel. A specific URL from hotel.SpecificUrls
        /// is used only when the dictionary holds a non-empty value for its key. Each timeout falls
        /// back to the default when the hotel's nullable value is null.
        /// </summary>
        public CHN_LantedorImport(Data.HotelChannel hotel, Data.ChannelConfigurationDefault defaultConfigurations, DateTime dateTimeNow, string lblVersion, string version)
            : base(hotel, dateTimeNow, lblVersion, version) {

            // Both start empty so that, when SpecificUrls is null or empty, the IsNullOrEmpty
            // checks below select the defaults.
            var urlReservations = string.Empty;
            var urlConfirmation = string.Empty;

            if (hotel.SpecificUrls != null && hotel.SpecificUrls.Any()) {
                // TryGetValue sets the out variable to null when the key is missing. The checks
                // below treat that like an empty string and fall back to the defaults.
                hotel.SpecificUrls.TryGetValue(ExternalChannelsCommon.EUrlType.GetPullReservations, out urlReservations);
                hotel.SpecificUrls.TryGetValue(ExternalChannelsCommon.EUrlType.ConfirmNewReservationsPull, out urlConfirmation);
            }

            UrlLantedorGetReservations = !string.IsNullOrEmpty(urlReservations) ? urlReservations : defaultConfigurations.UrlGetReservations;
            UrlLantedorReservationResponse = !string.IsNullOrEmpty(urlConfirmation) ? urlConfirmation : defaultConfigurations.UrlReservationsConfirmation;
            FixUserComunication = defaultConfigurations.FixUserComunication;
            FixPasswordComunication = defaultConfigurations.FixPasswordComunication;
            // For example, a hotel with a null TimeOutConfirmationReservations uses
            // defaultConfigurations.TimeOutConfirmationReservations, while any hotel value, zero
            // included, is used as it is.
            ConfirmationReservationsTimeOut = hotel.TimeOutConfirmationReservations ?? defaultConfigurations.TimeOutConfirmationReservations;
            ReservationsTimeOut = hotel.PullReservationsTimeOut ?? defaultConfigurations.TimeOutPullReservations;
        }

        /// <summary>
        /// Builds an OTA_ReadRQ asking for this hotel's reservations and posts it to the retrieval
        /// URL. Success is reported only by whether HTTPPost produced a non-null response object;
        /// the boolean HTTPPost returns is not consulted.
        /// </summary>
        protected override bool BookingRetrieveCommunication(out dynamic retrievalResponse, out string error, out ECode errorCode) {

            // The outs are given defined values first, even though HTTPPost overwrites them below.
            errorCode = ECode.None;
            retrievalResponse = null;

            // New resevations request generation
            ElriRio.OTA_ReadRQ reservationsRequest = new ElriRio.OTA_ReadRQ();
            // TimeStamp takes the current local clock at call time, not the DateTimeNow given to
            // the constructor.
            reservationsRequest.TimeStampSpecified = true;
            reservationsRequest.TimeStamp = DateTime.Now;
            reservationsRequest.POS = new ElriRio.SourceType[1];
            reservationsRequest.POS[0] = new ElriRio.SourceType();
            reservationsRequest.POS[0].RequestorID = new ElriRio.SourceTypeRequestorID();
            reservationsRequest.POS[0].RequestorID.ID = GetComunicationUser();
            reservationsRequest.POS[0].RequestorID.MessagePassword = GetComunicationPassword();
            // The requestor block carries the configured user and password with RequestorID.Type
            // "10"; the confirmation message sets the same three values inside TPA_Extensions.
            reservationsRequest.POS[0].RequestorID.Type = "10";
            reservationsRequest.Version = (decimal)1.0;
            reservationsRequest.ReadRequests = new ElriRio.OTA_ReadRQReadRequests();
            ElriRio.OTA_ReadRQReadRequestsHotelReadRequest hotelReadRQ = new ElriRio.OTA_ReadRQReadRequestsHotelReadRequest();
            // The hotel is identified by its channel hotel code, and SelectionType Item2 is sent
            // as the selection criterion with its Specified flag set so the serializer writes it.
            hotelReadRQ.HotelCode = _hotel.ChannelHotelCode;
            hotelReadRQ.SelectionCriteria = new ElriRio.OTA_ReadRQReadRequestsHotelReadRequestSelectionCriteria();
            hotelReadRQ.SelectionCriteria.SelectionTypeSpecified = true;
            hotelReadRQ.SelectionCriteria.SelectionType = ElriRio.OTA_ReadRQReadRequestsHotelReadRequestSelectionCriteriaSelectionType.Item2;
            // Items is an object array, so the hotel read request is wrapped in it as the only
            // element.
            reservationsRequest.ReadRequests.Items = new object[] { hotelReadRQ };

            // Post retrieval
            var result = HTTPPost(UrlLantedorGetReservations, ReservationsTimeOut, reservationsRequest, ChannelComunicationBase.EPostType.BookingRetrievalRQ, out retrievalResponse, out error, out errorCode);

            return retrievalResponse != null;
        }

        /// <summary>
        /// Replays a previously saved exchange. HttpPostFromFile reads the export file for the
        /// retrieval post type with the retrieval URL, and its boolean is returned; the response
        /// object and error text are discarded here.
        /// </summary>
        public override bool ImportReservationsFromFile(string exportFile) {

            // Returns reservations from file already posted for previous request
            dynamic reservationFileResponse = null;
            string error;
            return HttpPostFromFile(exportFile, UrlLantedorGetReservations, ChannelComunicationBase.EPostType.BookingRetrievalRQ, out reservationFileResponse, out error);
        }

        /// <summary>
        /// Finds the named payload inside a SOAP reply. Only a root element named exactly
        /// SOAP-ENV:Envelope is searched, and only its first SOAP-ENV:Body child. The first direct
        /// child of that body whose qualified name equals elementName is returned, and null is
        /// returned when the envelope, body or element is absent.
        /// </summary>
        protected override XmlNode GetBodyElement(string elementName, XmlDocument doc) {
            XmlNode element = null;

            // The XmlDocument indexer matches the qualified name, prefix included, so a reply that
            // uses another prefix for the envelope yields null here.
            XmlNode envelopeNode = doc["SOAP-ENV:Envelope"];

            if (envelopeNode != null) {
                foreach (XmlNode node in envelopeNode.ChildNodes) {
                    if (node.Name == "SOAP-ENV:Body") {
                        foreach (XmlNode bodyElement in node.ChildNodes)
                            if (bodyElement.Name == elementName) {
                                element = bodyElement;
                                break;
                            }

                        // The search stops after the first Body, whether or not the element was
                        // found in it.
                        break;
                    }
                }
            }

            return element;
        }

        /// <summary>
        /// Turns a response string into the type for the post type: OTA_ResRetrieveRS for the
        /// retrieval and MessageAcknowledgementType for the confirmation. Any other post type, or a
        /// null or empty string, returns null without parsing. Malformed XML makes
        /// XmlSerializer.Deserialize throw to the caller.
        /// </summary>
        protected override dynamic DeserializeObject(string responseObj, ExternalChannel.Business.ChannelComunicationBase.EPostType postType) {

            dynamic obj = null;
            XmlSerializer xmlSerializer = null;

            if (postType == ExternalChannel.Business.ChannelComunicationBase.EPostType.BookingRetrievalRQ) {
                xmlSerializer = new XmlSerializer(typeof(ElriRio.OTA_ResRetrieveRS));
            }
            else if (postType == ExternalChannel.Business.ChannelComunicationBase.EPostType.NewBookingRQ) {
                xmlSerializer = new XmlSerializer(typeof(ElriRio.MessageAcknowledgementType));
            }

            UTF8Encoding utfEncoding = new System.Text.UTF8Encoding();

            if (xmlSerializer != null && !string.IsNullOrEmpty(responseObj)) {

                // The string is re-encoded as UTF-8 bytes so the serializer can read it as a
                // stream.
                MemoryStream memStream = new MemoryStream(utfEncoding.GetBytes(responseObj));
                obj = xmlSerializer.Deserialize(memStream);
            }
            return obj;
        }

        /// <summary>
        /// Serializes the outgoing request and returns only the root element's outer XML, which
        /// drops the XML declaration the serializer writes. OTA_ReadRQ is used for retrieval and
        /// OTA_NotifReportRQ for confirmations. Other post types, or a root element whose name
        /// differs from the expected tag, give an empty string.
        /// </summary>
        protected override string SerializeObject(dynamic requestObj, ExternalChannel.Business.ChannelComunicationBase.EPostType postType) {

            string objectTag = string.Empty, xmlObj = string.Empty;
            XmlSerializer xmlSerializer = null;
            XmlDocument reqDoc = new XmlDocument();
            XmlNode reqElementNode = null;

            if (postType == ExternalChannel.Business.ChannelComunicationBase.EPostType.BookingRetrievalRQ) {
                xmlSerializer = new XmlSerializer(typeof(ElriRio.OTA_ReadRQ));
                objectTag = "OTA_ReadRQ";
            }
            else if (postType == ExternalChannel.Business.ChannelComunicationBase.EPostType.NewBookingRQ) {
                xmlSerializer = new XmlSerializer(typeof(ElriRio.OTA_NotifReportRQ));
                objectTag = "OTA_NotifReportRQ";
            }

            if (xmlSerializer != null) {
                System.IO.MemoryStream memStream = new System.IO.MemoryStream();
                // The request is written to memory and loaded into an XmlDocument so the root
                // element can be picked out by name.
                xmlSerializer.Serialize(memStream, requestObj);
                memStream.Position = 0;
                StreamReader reader = new StreamReader(memStream);
                string str = reader.ReadToEnd();
                reqDoc.LoadXml(str);

                // Both branches do the same lookup with the tag chosen above. For any other post
                // type the serializer is null and this block is not reached.
                if (postType == ExternalChannel.Business.ChannelComunicationBase.EPostType.BookingRetrievalRQ)
                    reqElementNode = reqDoc[objectTag];
                else if (postType == ExternalChannel.Business.ChannelComunicationBase.EPostType.NewBookingRQ)
                    reqElementNode = reqDoc[objectTag];

                if (reqElementNode != null) {
                    xmlObj = reqElementNode.OuterXml;
                }
            }
            return xmlObj;
        }

        /// <summary>
        /// Returns an XmlSerializer over the program's own Data.ChannelReservationInformation
        /// record type for the base class to use.
        /// </summary>
        public override XmlSerializer CreateSerializer() {
            return new XmlSerializer(typeof(Data.ChannelReservationInformation));
        }

        /// <summary>
        /// Turns the retrieved channel response back into XML text, always as OTA_ResRetrieveRS, so
        /// the object passed in must be of that type. Unlike SerializeObject, the result keeps the
        /// XML declaration.
        /// </summary>
        protected override string CreateChannelResponseSerializer(dynamic responseObj) {

            XmlSerializer xmlserializer = null;
            xmlserializer = new XmlSerializer(typeof(ElriRio.OTA_ResRetrieveRS));
            MemoryStream stream = new MemoryStream();
            xmlserializer.Serialize(stream, responseObj);
            stream.Position = 0;
            StreamReader reader = new StreamReader(stream);
            string str = reader.ReadToEnd();
            return str;
        }

        /// <summary>
        /// Runs the base conversion checks, then the channel-specific ones in a set order: guest
        /// type, market source, credit card, room services and general services. Each step runs
        /// only while ErrorCode is still None, so the first failing check decides the reported
        /// error and the later ones are skipped.
        /// </summary>
        protected override void CheckReservationConversions(ExternalChannel.Data.ChannelReservationInformation reseObj) {
            base.CheckReservationConversions(reseObj);
            if (reseObj.ErrorCode == Data.ChannelReservationInformation.EError.None) CheckGuestTypeConversion(reseObj);
            if (reseObj.ErrorCode == Data.ChannelReservationInformation.EError.None) CheckMarketSourceConversion(reseObj);
            if (reseObj.ErrorCode == Data.ChannelReservationInformation.EError.None) CheckCreditCardConversion(reseObj);
            if (reseObj.ErrorCode == Data.ChannelReservationInformation.EError.None) CheckServicesConversion(reseObj, reseObj.Services);
            if (reseObj.ErrorCode == Data.ChannelReservationInformation.EError.None) CheckServicesConversion(reseObj, reseObj.GeneralServices);
        }

        #region Channel Import functions

        /// <summary>
        /// Formats one loyalty entry as ProgramID =&gt; MembershipID, or as the membership ID alone
        /// when the program is empty. For example, ProgramID P1 with MembershipID 77 gives "P1
        /// =&gt; 77", and both empty give an empty string.
        /// </summary>
        private string GetLoyaltyInfo(ElriRio.CustomerTypeCustLoyalty loyalty) {

            string loyaltyInfo = string.Empty;

            if (!string.IsNullOrEmpty(loyalty.ProgramID) || !string.IsNullOrEmpty(loyalty.MembershipID))
                loyaltyInfo = (!string.IsNullOrEmpty(loyalty.ProgramID) ? loyalty.ProgramID + " => " : string.Empty) + loyalty.MembershipID;

            return loyaltyInfo;
        }

        #region Code list

        /// <summary>
        /// Age qualifying codes compared with GuestCount.AgeQualifyingCode. BuildService uses
        /// AdultCode and ChildCode for its guest summary, and the base class receives all three
        /// through these overrides.
        /// </summary>
        protected override string AdultCode {
            get {
                return "1";
            }
        }

        protected override string ChildCode {
            get {
                return "5";
            }
        }

        protected override string BabieCode {
            get {
                return "3";
            }
        }

        /// <summary>
        /// Converts one channel service into a ServiceInformation: RPH, code, inclusion flag,
        /// prices scaled by the decimal places, and a comment string that gathers the channel
        /// comments, quantity, pricing type and guest counts. Any exception sets error to
        /// ChannelReservationInvalidServiceInformation and returns null, which
        /// CreateChannelReservationInformation turns into a rejected reservation.
        /// </summary>
        private ExternalChannel.Data.ServiceInformation BuildService(ElriRio.ServiceType channelService, out ExternalChannel.Data.ChannelReservationInformation.EError error) {

            ExternalChannel.Data.ServiceInformation service = new ExternalChannel.Data.ServiceInformation();
            double powValue = 0;
            error = Data.ChannelReservationInformation.EError.None;

            try {

                // Inventory code
                service.RPH = !string.IsNullOrEmpty(channelService.ServiceRPH) ? channelService.ServiceRPH : string.Empty;
                // The channel's service ID becomes ChannelServiceCode. An empty RPH is normalised
                // to an empty string so the caller can fall back to a running counter as the
                // dictionary key.
                service.ChannelServiceCode = channelService.ID;
                // Inclusive counts only when the serializer marked it as specified; a missing
                // attribute means the service is charged separately.
                service.IncludedOnRate = channelService.InclusiveSpecified && channelService.Inclusive;

                // Service price
                if (channelService.Price != null && channelService.Price.Any()) {
                    // Only the first Price entry is read. Amounts arrive as integers scaled by
                    // DecimalPlaces, so with DecimalPlaces "2" an AmountAfterTax of 1250 becomes
                    // 12.50. When DecimalPlaces is empty, GetPowValue returns 1 and the amount is
                    // used unchanged.
                    powValue = GetPowValue(channelService.Price[0].Total.DecimalPlaces);

                    if (channelService.Price[0].Total.AmountBeforeTaxSpecified)
                        service.PriceBeforeTax = channelService.Price[0].Total.AmountBeforeTax / (decimal)powValue;
                    if (channelService.Price[0].Total.AmountAfterTaxSpecified)
                        service.PriceAfterTax = channelService.Price[0].Total.AmountAfterTax / (decimal)powValue;

                    // DecimalPlaces is kept for later rounding of derived prices and defaults to 2
                    // when empty. A non-numeric value makes int.Parse throw, and the catch turns
                    // that into the invalid service error.
                    service.DecimalPlaces = !string.IsNullOrEmpty(channelService.Price[0].Total.DecimalPlaces) ? int.Parse(channelService.Price[0].Total.DecimalPlaces) : 2;
                }
                else service.PriceAfterTax = 0;

                // Inicialice auxiliar variables
                string serviceComments = string.Empty,
                        serviceInfo = string.Empty,
                        datesComments = string.Empty,
                        serviceDescription = string.Empty,
                        strQuantity = string.Empty;

                // Service quantity
                strQuantity = !string.IsNullOrEmpty(channelService.Quantity) ? channelService.Quantity : "1";
                // The numeric quantity is set to 1 whatever the channel sends. The channel's
                // Quantity, or "1" when it is missing, survives only as the Quantity text in the
                // comments.
                service.Quantity = 1;

                // Service build information
                serviceDescription = channelService.ServicePricingTypeSpecified ? channelService.ServicePricingType.ToString() : string.Empty;

                // Service comments
                if (channelService.ServiceDetails != null) {
                    // DaysCount is set to 1 here only when ServiceDetails exists.
                    // CreateChannelReservationInformation later sets it to 1 for every service it
                    // places.
                    service.DaysCount = 1;

                    if (channelService.ServiceDetails.GuestCounts != null &&
                        channelService.ServiceDetails.GuestCounts.GuestCount != null &&
                        channelService.ServiceDetails.GuestCounts.GuestCount.Any()) {
                        // Builds a text such as "(2Adults 1Childs )" from the guest counts. A
                        // count whose code is neither the adult nor the child code adds only its
                        // number.
                        serviceInfo = "(";
                        foreach (var guest in channelService.ServiceDetails.GuestCounts.GuestCount) {
                            serviceInfo += guest.Count;
                            if (guest.AgeQualifyingCode == AdultCode)
                                serviceInfo += "Adults ";
                            else if (guest.AgeQualifyingCode == ChildCode)
                                serviceInfo += "Childs ";
                        }
                        serviceInfo += ")";
                    }

                    if (channelService.ServiceDetails.Comments != null && channelService.ServiceDetails.Comments.Any()) {
                        var comList = new List<string>();

                        // Only comments that carry items are read. Each one becomes the
                        // space-joined text of its formatted-text items.
                        foreach (var cmt in channelService.ServiceDetails.Comments.Where(x => x.Items != null && x.Items.Any())) {
                            comList.Add(GetServiceComment(cmt));
                        }
                        serviceComments = string.Join(" ", comList.Where(x => !string.IsNullOrEmpty(x)).Select(x => x.Trim()));
                    }
                }

                // Parts are added in a set order and empty ones are dropped. For example, a
                // service with comment X, no quantity and pricing type value P gives "X Quantity:
                // 1 Apply: P".
                var infoComments = new List<string>();

                infoComments.Add(serviceComments);
                infoComments.Add(!string.IsNullOrEmpty(strQuantity) ? "Quantity: " + strQuantity : string.Empty);
                infoComments.Add(!string.IsNullOrEmpty(serviceDescription) ? "Apply: " + serviceDescription : string.Empty);
                infoComments.Add(!string.IsNullOrEmpty(datesComments) ? "Dates: " + datesComments : string.Empty);
                infoComments.Add(!string.IsNullOrEmpty(serviceInfo) ? "Guests: " + serviceInfo : string.Empty);

                service.Comments = string.Join(" ", infoComments.Where(x => !string.IsNullOrEmpty(x)).Select(x => x.Trim()));

            }
            catch (Exception) {
                // Setting the service to null together with the error lets the caller check either
                // one.
                error = Data.ChannelReservationInformation.EError.ChannelReservationInvalidServiceInformation;
                service = null;
            }
            return service;
        }

        /// <summary>
        /// Joins the trimmed values of the comment's formatted-text items with single spaces,
        /// skipping other item types and empty values. comment.Items must not be null, which the
        /// one caller in this class ensures with its Where filter.
        /// </summary>
        private string GetServiceComment(ElriRio.CommentTypeComment comment) {

            string serviceComment = string.Join(" ", comment.Items.Where(x => x is ElriRio.FormattedTextTextType &&
            !string.IsNullOrEmpty(((ElriRio.FormattedTextTextType)x).Value)).Select(x => ((ElriRio.FormattedTextTextType)x).Value.Trim()));

            return serviceComment;
        }

        /// <summary>
        /// Flattens a company profile into one line of text: all address lines, then the City,
        /// Postal Code, State and Country labels, then Phone, CellPhone, Fax and Email. For each
        /// phone kind the last non-empty number wins, and all e-mail values are appended, each
        /// followed by a space.
        /// </summary>
        protected string GetCompanyInformation(ElriRio.CompanyInfoType companyInfo) {

            string addressInfo = string.Empty,
                telephone = string.Empty,
                cellPhone = string.Empty,
                fax = string.Empty,
                email = string.Empty;

            if (companyInfo.TelephoneInfo != null) {
                foreach (ElriRio.CompanyInfoTypeTelephoneInfo t in companyInfo.TelephoneInfo) {

                    // The first character of PhoneTechType is compared with the char value of an
                    // EPhoneTechType member, so a PhoneTechType of "3" is taken as a fax number.
                    // Any other kind is ignored.
                    if (t.PhoneTechType != null && t.PhoneTechType[0] == (char)EPhoneTechType.Mobile)
                    {
                        if (!string.IsNullOrEmpty(t.PhoneNumber))
                            cellPhone = t.PhoneNumber;
                    }
                    else if (t.PhoneTechType != null && t.PhoneTechType[0] == (char)EPhoneTechType.Voice)
                    {
                        if (!string.IsNullOrEmpty(t.PhoneNumber))
                            telephone = t.PhoneNumber;
                    }
                    else if (t.PhoneTechType != null && t.PhoneTechType[0] == (char)EPhoneTechType.Fax)
                    {
                        if (!string.IsNullOrEmpty(t.PhoneNumber))
                            fax = t.PhoneNumber;
                    }
                    // If there are other Phone types, they are not considered
                }
            }

            if (companyInfo.Email != null)
            {
                foreach (ElriRio.CompanyInfoTypeEmail e in companyInfo.Email)
                    email = email + e.Value + " ";
            }

            if (companyInfo.AddressInfo != null) {
                foreach (ElriRio.CompanyInfoTypeAddressInfo c in companyInfo.AddressInfo) {
                    if (c.AddressLine != null) {
                        foreach (string txtAddress in c.AddressLine) addressInfo = addressInfo + txtAddress + " ";
                    }
                    if (!string.IsNullOrEmpty(c.CityName)) addressInfo = addressInfo + " City: " + c.CityName;
                    if (!string.IsNullOrEmpty(c.PostalCode)) addressInfo = addressInfo + " Postal Code: " + c.PostalCode;
                    // State is written only when StateCode is present, as the code followed by the
                    // state name.
                    if (c.StateProv != null && !string.IsNullOrEmpty(c.StateProv.StateCode)) addressInfo = addressInfo + " State: " + c.StateProv.StateCode + " " + c.StateProv.Value;
                    if (c.CountryName != null && !string.IsNullOrEmpty(c.CountryName.Code)) {
                        addressInfo = addressInfo + " Country: " + c.CountryName.Code;
                    }
                }
            }

            // Contact details are appended after all addresses, each with its label, and only when
            // non-empty.
            addressInfo = addressInfo
                + (!string.IsNullOrEmpty(telephone) ? " Phone: " + telephone : string.Empty)
                + (!string.IsNullOrEmpty(cellPhone) ? " CellPhone: " + cellPhone : string.Empty)
                + (!string.IsNullOrEmpty(fax) ? " Fax: " + fax : string.Empty)
                + (!string.IsNullOrEmpty(email) ? " Email: " + email : string.Empty);

            return addressInfo;
        }

        /// <summary>
        /// Builds a CustomerInformation from one profile. It returns null, with guestError left at
        /// None, when the profile or customer is missing or when no usable name can be found.
        /// Callers must therefore treat null as "no guest" rather than as an error.
        /// </summary>
        protected ExternalChannel.Data.CustomerInformation BuildGuestInformation(ElriRio.ProfilesTypeProfileInfo resGuest, out Data.ChannelReservationInformation.EError guestError) {

            ExternalChannel.Data.CustomerInformation guest = null;
            guestError = Data.ChannelReservationInformation.EError.None;

            string guestTelephones = string.Empty;
            string guestLoyalty = string.Empty;
            string guestAddresses = string.Empty;
            string guestComments = string.Empty;

            if (resGuest.Profile != null) {
                if (resGuest.Profile.Customer != null) {

                    // Build customer info
                    guest = new ExternalChannel.Data.CustomerInformation();

                    // Build defalt information
                    if (!string.IsNullOrEmpty(resGuest.Profile.RPH))
                        guest.GuestRPH = resGuest.Profile.RPH;

                    #region Nombre

                    // Only the first PersonName is read.
                    if (resGuest.Profile.Customer.PersonName != null && resGuest.Profile.Customer.PersonName[0] != null) {

                        // All non-empty given names are trimmed and joined with spaces, so given
                        // names A and B give "A B".
                        if (resGuest.Profile.Customer.PersonName[0].GivenName != null && resGuest.Profile.Customer.PersonName[0].GivenName.Any(x => !string.IsNullOrEmpty(x)))
                            guest.GuestName = string.Join(" ", resGuest.Profile.Customer.PersonName[0].GivenName.Where(x => !string.IsNullOrEmpty(x)).Select(x => x.Trim()));

                        // Each name falls back on the other. With only a surname S, both GuestName
                        // and GuestLastName become S; with only given names, the last name repeats
                        // them. This is why the null check at the end fires only when neither is
                        // present.
                        guest.GuestLastName = !string.IsNullOrEmpty(resGuest.Profile.Customer.PersonName[0].Surname) ? resGuest.Profile.Customer.PersonName[0].Surname : guest.GuestName;

                        if (string.IsNullOrEmpty(guest.GuestName))
                            guest.GuestName = guest.GuestLastName;

                        // Only the first NamePrefix is kept; an absent or empty array leaves an
                        // empty prefix.
                        guest.ChannelNamePrefix = resGuest.Profile.Customer.PersonName[0].NamePrefix != null && resGuest.Profile.Customer.PersonName[0].NamePrefix.Length > 0 ? resGuest.Profile.Customer.PersonName[0].NamePrefix[0] : string.Empty;
                    }

                    #endregion

                    // Genero
                    if (resGuest.Profile.Customer.GenderSpecified && resGuest.Profile.Customer.Gender != ElriRio.DocumentTypeGender.Unknown)
                    {
                        // Female and FTM map to Female, and Male and MTF to Male. Any other
                        // specified value leaves Gender untouched.
                        switch (resGuest.Profile.Customer.Gender)
                        {
                            case ElriRio.DocumentTypeGender.Female:
                            case ElriRio.DocumentTypeGender.FTM:
                                guest.Gender = Data.eGender.Female;
                                break;
                            case ElriRio.DocumentTypeGender.Male:
                            case ElriRio.DocumentTypeGender.MTF:
                                guest.Gender = Data.eGender.Male;
                                break;
                        }
                    }

                    #region Telephone

                    // Only the first telephone with a number is kept; the other numbers are
                    // dropped.
                    if (resGuest.Profile.Customer.Telephone != null && resGuest.Profile.Customer.Telephone.Any(x => !string.IsNullOrEmpty(x.PhoneNumber)))
                        guest.Telephone = resGuest.Profile.Customer.Telephone.Where(x => !string.IsNullOrEmpty(x.PhoneNumber)).First().PhoneNumber;

                    #endregion

                    #region Email

                    // All non-empty e-mail values are trimmed and joined with semicolons.
                    if (resGuest.Profile.Customer.Email != null && resGuest.Profile.Customer.Email.Any(x => !string.IsNullOrEmpty(x.Value)))
                        guest.Email =
                        string.Join(";", resGuest.Profile.Customer.Email.Where(x => !string.IsNullOrEmpty(x.Value)).Select(x => x.Value.Trim()));

                    #endregion

                    #region Direccion

                    if (resGuest.Profile.Customer.Address != null) {
                        // With several addresses, Company, PostalCode, Location and the country
                        // codes come from the last address that supplies them. AddressLine text is
                        // appended from all of them, each followed by a space.
                        foreach (ElriRio.CustomerTypeAddress c in resGuest.Profile.Customer.Address) {

                            // Check for Company Information
                            if (c.CompanyName != null) guest.Company = c.CompanyName.Value;

                            if (c.AddressLine != null) {
                                foreach (string txtAddress in c.AddressLine) guest.Address = guest.Address + txtAddress + " ";
                            }

                            // Location is set from the city, then overwritten below whenever a
                            // city or state is present, giving the city followed by the state name
                            // and code. For example, city C with StateProv value N and code K
                            // gives "C N K".
                            if (!string.IsNullOrEmpty(c.CityName)) guest.Location = c.CityName;
                            if (!string.IsNullOrEmpty(c.PostalCode)) guest.PostalCode = c.PostalCode;

                            if (!string.IsNullOrEmpty(c.CityName) || c.StateProv != null) {
                                var resLocation = new List<string>();
                                resLocation.Add(c.CityName);
                                if (c.StateProv != null) resLocation.Add(string.Join(" ", new string[] { c.StateProv.Value, c.StateProv.StateCode }));
                                guest.Location = string.Join(" ", resLocation.Where(x => !string.IsNullOrEmpty(x)).Select(x => x.Trim()));
                            }

                            // CountryName.Value is kept as the channel country and
                            // CountryName.Code as NhCountryCode. The room loop later copies
                            // NhCountryCode to guests that have none.
                            if (c.CountryName != null) {
                                guest.ChannelCountryCode = c.CountryName.Value;
                                guest.NhCountryCode = c.CountryName.Code;
                            }
                        }
                    }
                    #endregion

                    #region Loyalty

                    // Each loyalty entry adds a leading space plus its text. So any CustLoyalty
                    // entry makes guestLoyalty non-empty and triggers the bracketed note below,
                    // even when the entry itself is blank.
                    if (resGuest.Profile.Customer.CustLoyalty != null) {
                        foreach (ElriRio.CustomerTypeCustLoyalty cust in resGuest.Profile.Customer.CustLoyalty)
                            guestLoyalty = guestLoyalty + " " + GetLoyaltyInfo(cust);
                    }

                    #endregion

                    // If dont has enough information, dont deserialize
                    if (string.IsNullOrEmpty(guest.GuestName) || string.IsNullOrEmpty(guest.GuestLastName)) {
                        // Reached only when both name fields are still empty after the fallbacks
                        // above.
                        guest = null;
                    }
                }
            }

            if (guest != null) {
                // The note appended to Comments has the form "(GivenName LastName  Loyalty
                // information: ...; ) " and is added after whatever Comments already holds.
                if (!string.IsNullOrEmpty(guestTelephones) || !string.IsNullOrEmpty(guestLoyalty) || !string.IsNullOrEmpty(guestComments) || !string.IsNullOrEmpty(guestAddresses))
                    guest.Comments = guest.Comments + "(" + guest.GuestName + " " + guest.GuestLastName + " " +
                    (!string.IsNullOrEmpty(guestTelephones) ? guestTelephones + "; " : string.Empty) +
                    (!string.IsNullOrEmpty(guestLoyalty) ? " Loyalty information: " + guestLoyalty + "; " : string.Empty) +
                    ") ";
            }
            return guest;
        }

        /// <summary>
        /// Sets the reservation's guarantee code from the accepted guarantees, checking in the
        /// order bank account, cash, voucher, then payment card. The first type found in that order
        /// wins, even if another type comes earlier in the array. Card details are copied only for
        /// a payment card with a number, and only when the hotel's card integration type is not
        /// None.
        /// </summary>
        protected void GetGuaranteeInformation(ElriRio.GuaranteeType channelGuarantee, Data.ChannelReservationInformation rese) {

            if (channelGuarantee.GuaranteesAccepted != null) {

                if (channelGuarantee.GuaranteesAccepted.Any(x => x.Item != null && x.Item is ElriRio.BankAcctType))
                    rese.ChannelGuaranteeCode = "BankAcct";
                else if (channelGuarantee.GuaranteesAccepted.Any(x => x.Item != null && x.Item is ElriRio.PaymentFormTypeCash))
                    rese.ChannelGuaranteeCode = "Cash";
                else if (channelGuarantee.GuaranteesAccepted.Any(x => x.Item != null && x.Item is ElriRio.PaymentFormTypeVoucher))
                    rese.ChannelGuaranteeCode = "Voucher";
                else {
                    try {
                        if (channelGuarantee.GuaranteesAccepted != null && channelGuarantee.GuaranteesAccepted.Any(x => x.Item != null && x.Item is ElriRio.PaymentCardType)) {
                            rese.ChannelGuaranteeCode = "PaymentCard";
                            var paymentCardInfo = (ElriRio.PaymentCardType)channelGuarantee.GuaranteesAccepted.FirstOrDefault(x => x.Item != null && x.Item is ElriRio.PaymentCardType).Item;
                            if (!string.IsNullOrEmpty(paymentCardInfo.CardNumber) && _hotel.CreditCardIntegrationType != ExternalChannelsCommon.EBookingCreditCardIntegrationType.None) {
                                rese.CreditCardInformation = new Data.CreditCardInformation();
                                rese.CreditCardInformation.ChannelCreditCardCode = paymentCardInfo.CardCode;
                                rese.CreditCardInformation.CreditCardNumber = paymentCardInfo.CardNumber;
                                rese.CreditCardInformation.CreditCardName = paymentCardInfo.CardHolderName;
                                rese.CreditCardInformation.CreditCardCvc = paymentCardInfo.SeriesCode;

                                // Expiration dates formats
                                var mont = int.Parse(paymentCardInfo.ExpireDate.Substring(0, 2));
                                // ExpireDate is read as MMYY. For example, 0725 gives month 7 and
                                // year 2000 + 25. A string shorter than four characters or
                                // containing non-digits throws and is handled by the catch below.
                                var year = 2000 + int.Parse(paymentCardInfo.ExpireDate.Substring(2, 2));
                                // Starting on the first of the month, adding a month and then
                                // subtracting a day gives the last day of the expiry month,
                                // whatever its length.
                                var expirationDate = new DateTime(year, mont, 1);
                                expirationDate = expirationDate.AddMonths(1);
                                expirationDate = expirationDate.AddDays(-1);
                                rese.CreditCardInformation.CreditCardExpirationDate = expirationDate.Date;
                            }
                        }
                    }
                    catch (Exception ex) {
                        // The error is recorded on the reservation before rethrowing.
                        // CreateChannelReservationInformation's outer catch replaces ErrorCode
                        // only when it is still None, so this code is the one reported.
                        rese.ErrorCode = Data.ChannelReservationInformation.EError.ChannelReservationInvalidCreditCardInformation;
                        rese.ErrorMsg = ex.Message;
                        throw ex;
                    }
                }
            }
        }

        /// <summary>
        /// Classifies the reservation's prices as after-tax, before-tax or both, and stores the
        /// result in GeneralPriceType, which CreateChannelReservationInformation reads when it
        /// derives service prices. A room stay whose type differs from the first one found, a rate
        /// whose type differs from its room stay, or a service whose type differs from the general
        /// type stops it with an error code and message in the out parameters. It does not throw;
        /// it returns the type found so far.
        /// </summary>
        private EPriceType CheckInformedPrices(ElriRio.HotelReservationType hotelReservation, out Data.ChannelReservationInformation.EError error, out string errorDescription) {

            error = Data.ChannelReservationInformation.EError.None;
            errorDescription = string.Empty;
            bool generalPriceChecked = false;

            // Reset to Both so that a reservation without room stay totals does not keep the type
            // left by a previous reservation.
            GeneralPriceType = EPriceType.Both;
            try {
                var resPriceType = EPriceType.Both;
                var resServPriceType = EPriceType.Both;

                if (hotelReservation.RoomStays != null) {
                    foreach (var roomStay in hotelReservation.RoomStays.Where(x => x.RoomRates != null && x.RoomRates.RoomRate != null)) {

                        if (roomStay.Total != null) {
                            if (!roomStay.Total.AmountAfterTaxSpecified && !roomStay.Total.AmountBeforeTaxSpecified) {
                                error = Data.ChannelReservationInformation.EError.ChannelReservationInvalidPriceInformation;
                                throw new Exception("RoomStay price not informed");
                            }

                            resPriceType = EPriceType.Both;
                            // Check to get room stay type information
                            if (roomStay.Total.AmountAfterTaxSpecified && !roomStay.Total.AmountBeforeTaxSpecified || roomStay.Total.AmountAfterTaxSpecified && roomStay.Total.AmountBeforeTaxSpecified && roomStay.Total.AmountAfterTax == roomStay.Total.AmountBeforeTax)
                                resPriceType = EPriceType.AfterTax;
                            else {
                                // After-tax only, or both amounts equal, counts as AfterTax;
                                // before-tax only counts as BeforeTax; two different amounts stay
                                // Both. For example, AmountAfterTax 110 with AmountBeforeTax 100
                                // gives Both, which skips the consistency check below.
                                if (!roomStay.Total.AmountAfterTaxSpecified && roomStay.Total.AmountBeforeTaxSpecified) resPriceType = EPriceType.BeforeTax;
                            }

                            // The first room stay with a definite type sets GeneralPriceType, and
                            // each later one must match it.
                            if (resPriceType != EPriceType.Both) {
                                if (!generalPriceChecked) {
                                    GeneralPriceType = resPriceType;
                                    generalPriceChecked = true;
                                }

                                if (GeneralPriceType != EPriceType.Both && resPriceType != GeneralPriceType) {
                                    error = Data.ChannelReservationInformation.EError.ChannelReservationInvalidPriceInformation;
                                    throw new Exception("General price not math with RoomStay price");
                                }
                            }

                            // Every rate needs a Base total. GetRatePriceType throws when Base has
                            // neither amount specified, and the exception lands in the catch below
                            // with the error it set.
                            foreach (var rate in roomStay.RoomRates.RoomRate.Where(x => x.Rates != null)) {
                                foreach (var rateTotal in rate.Rates) {
                                    if (rateTotal.Base != null)
                                        resServPriceType = GetRatePriceType(rateTotal.Base, out error);
                                    else {
                                        error = Data.ChannelReservationInformation.EError.ChannelInvalidRatePriceInformation;
                                        throw new Exception("Invalid Rate price information");
                                    }

                                    // A rate of type Both is accepted under any room stay type;
                                    // otherwise it must match its room stay.
                                    if (resServPriceType != EPriceType.Both && resServPriceType != resPriceType) {
                                        error = Data.ChannelReservationInformation.EError.ChannelInvalidRatePriceInformation;
                                        throw new Exception("Invalid Rate price information");
                                    }

                                }
                            }
                        }
                    }

                    // Setea el price type
                    if (resPriceType != EPriceType.Both) GeneralPriceType = resPriceType;

                    // Services are checked only when a definite general type was found.
                    if (GeneralPriceType != EPriceType.Both) {

                        // Check if where services
                        if (hotelReservation != null && hotelReservation.Services != null && hotelReservation.Services.Any()) {
                            foreach (var service in hotelReservation.Services.Where(x => x.Price != null && x.Price.Any() && x.Price[0].Total != null)) {
                                // A service total with neither amount specified is rejected before
                                // GetRatePriceType is asked for its type.
                                if (!service.Price[0].Total.AmountAfterTaxSpecified && !service.Price[0].Total.AmountBeforeTaxSpecified) {
                                    error = Data.ChannelReservationInformation.EError.ChannelReservationInvalidPriceInformation;
                                    throw new Exception("Service price not informed");
                                }

                                resServPriceType = GetRatePriceType(service.Price[0].Total, out error);

                                if (GeneralPriceType != EPriceType.Both && resServPriceType != GeneralPriceType) {
                                    error = Data.ChannelReservationInformation.EError.ChannelReservationInvalidPriceInformation;
                                    throw new Exception("General price not math with service price");
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex) {
                // An error already chosen at the throw point is kept. Anything else, such as a
                // null reference, is reported as ChannelReservationCheckPriceInformation.
                if (error == ExternalChannel.Data.ChannelReservationInformation.EError.None)
                    error = ExternalChannel.Data.ChannelReservationInformation.EError.ChannelReservationCheckPriceInformation;
                errorDescription = ex.Message;
            }
            return GeneralPriceType;
        }

        /// <summary>
        /// Applies the same classification as for room stay totals to a single TotalType: after-tax
        /// only or equal amounts give AfterTax, before-tax only gives BeforeTax, and different
        /// amounts give Both. It throws, after setting error, when neither amount is specified.
        /// </summary>
        private EPriceType GetRatePriceType(ElriRio.TotalType totalType, out ExternalChannel.Data.ChannelReservationInformation.EError error) {

            error = Data.ChannelReservationInformation.EError.None;
            var resPriceType = EPriceType.Both;

            if (!totalType.AmountAfterTaxSpecified && !totalType.AmountBeforeTaxSpecified) {
                error = Data.ChannelReservationInformation.EError.ChannelReservationInvalidPriceInformation;
                throw new Exception("RoomStay price not informed");
            }

            resPriceType = EPriceType.Both;

            // Check to get room stay type information
            if (totalType.AmountAfterTaxSpecified && !totalType.AmountBeforeTaxSpecified || totalType.AmountAfterTaxSpecified && totalType.AmountBeforeTaxSpecified && totalType.AmountAfterTax == totalType.AmountBeforeTax)
                resPriceType = EPriceType.AfterTax;
            else {
                if (!totalType.AmountAfterTaxSpecified && totalType.AmountBeforeTaxSpecified) resPriceType = EPriceType.BeforeTax;
            }
            return resPriceType;
        }

        /// <summary>
        /// Returns a rate's after-tax price in currency units. An after-tax amount is simply scaled
        /// by its decimal places. Otherwise the before-tax amount is converted with the
        /// reservation's overall ratio and rounded: with totals of 220 after and 200 before tax, a
        /// rate of 50 before tax gives 220 * 50 / 200 = 55. It returns null when neither route
        /// applies, which the caller treats as a missing rate total.
        /// </summary>
        private decimal? GetRateAfterTax(ElriRio.TotalType priceInformation, decimal? roomStayAfterTax, decimal? roomStayBeforeTax) {

            decimal? rateAfterTax = null;
            decimal? rateBeforeTax = null;

            double powValue = 1;
            // Rounding uses 2 places when DecimalPlaces is empty, while the scaling below then
            // uses a factor of 1.
            int decimalplaces = !string.IsNullOrEmpty(priceInformation.DecimalPlaces) ? int.Parse(priceInformation.DecimalPlaces) : 2;

            powValue = GetPowValue(priceInformation.DecimalPlaces);

            if (priceInformation.AmountBeforeTaxSpecified) {
                rateBeforeTax = priceInformation.AmountBeforeTax / (decimal)powValue;
            }

            if (priceInformation.AmountAfterTaxSpecified)
                rateAfterTax = priceInformation.AmountAfterTax / (decimal)powValue;
            else {
                // The caller passes the reservation-wide totals grlTax and grlBeforeTax here, not
                // the room stay's own totals.
                if (rateBeforeTax.HasValue && roomStayAfterTax.HasValue && roomStayBeforeTax.HasValue)
                    rateAfterTax = decimal.Round(roomStayAfterTax.Value * rateBeforeTax.Value / roomStayBeforeTax.Value, decimalplaces);
            }

            return rateAfterTax;
        }

        /// <summary>
        /// Maps the channel meal plan to a PMS rate plan. It applies only when MealPlanIndicator is
        /// specified and true and at least one code is present. Only the first code is consulted,
        /// and any code not listed in the branches below returns null, so no meal plan is reported.
        /// </summary>
        private Data.PMSRatePlans? GetRateMealPlanFromLanteDorMealPlan(ElriRio.RatePlanTypeMealsIncluded channelMealPlan) {

            Data.PMSRatePlans? ratePlanAux = null;
            if (channelMealPlan != null && channelMealPlan.MealPlanIndicatorSpecified && channelMealPlan.MealPlanIndicator && channelMealPlan.MealPlanCodes != null && channelMealPlan.MealPlanCodes.Any()) {
                if (channelMealPlan.MealPlanCodes[0] == "1") ratePlanAux = Data.PMSRatePlans.AllInclusive;
                else if (channelMealPlan.MealPlanCodes[0] == "3" || channelMealPlan.MealPlanCodes[0] == "4" || channelMealPlan.MealPlanCodes[0] == "5" || channelMealPlan.MealPlanCodes[0] == "6" || channelMealPlan.MealPlanCodes[0] == "7" || channelMealPlan.MealPlanCodes[0] == "11") ratePlanAux = Data.PMSRatePlans.BedBreakfast;
                else if (channelMealPlan.MealPlanCodes[0] == "14") ratePlanAux = Data.PMSRatePlans.RoomOnly;
                else if (channelMealPlan.MealPlanCodes[0] == "12" || channelMealPlan.MealPlanCodes[0] == "17") ratePlanAux = Data.PMSRatePlans.HalfBoard;
                else if (channelMealPlan.MealPlanCodes[0] == "2" || channelMealPlan.MealPlanCodes[0] == "10" || channelMealPlan.MealPlanCodes[0] == "18") ratePlanAux = Data.PMSRatePlans.FullBoard;
            }

            return ratePlanAux;
        }

        /// <summary>
        /// Returns 10 raised to the given number of decimal places, or 1 when the string is null or
        /// empty; for example, "2" gives 100 and "3" gives 1000. If the string does not parse,
        /// TryParse sets aux to 0 and the result is 10^0 = 1, so amounts are used unscaled.
        /// </summary>
        private double GetPowValue(string strDecimalPlaces) {
            double powValue = 1, aux = 1;

            if (!string.IsNullOrEmpty(strDecimalPlaces)) {
                double.TryParse(strDecimalPlaces, out aux);
                powValue = Math.Pow(10, (double)aux);
            }

            return powValue;
        }

        /// <summary>
        /// Copies a payment card into a CreditCardInformation and works out its expiry date. It
        /// throws when the card number is empty or the MMYY expiry cannot be parsed;
        /// BuildReservationPayments catches either case.
        /// </summary>
        protected ExternalChannel.Data.CreditCardInformation BuildCreditCardInformation(ElriRio.PaymentCardType channelCreditCardInformation) {

            ExternalChannel.Data.CreditCardInformation creditCardInformation = new Data.CreditCardInformation();

            creditCardInformation.ChannelCreditCardCode = channelCreditCardInformation.CardCode;
            creditCardInformation.CreditCardNumber = channelCreditCardInformation.CardNumber;
            if (string.IsNullOrEmpty(channelCreditCardInformation.CardNumber)) throw new Exception("Invalid credit card information");

            creditCardInformation.CreditCardName = channelCreditCardInformation.CardHolderName;
            creditCardInformation.CreditCardCvc = channelCreditCardInformation.SeriesCode;

            // Expiration dates formats
            var mont = int.Parse(channelCreditCardInformation.ExpireDate.Substring(0, 2));
            // Uses the same MMYY rule and last-day-of-month result as GetGuaranteeInformation.
            var year = 2000 + int.Parse(channelCreditCardInformation.ExpireDate.Substring(2, 2));
            var expirationDate = new DateTime(year, mont, 1);
            expirationDate = expirationDate.AddMonths(1);
            expirationDate = expirationDate.AddDays(-1);
            creditCardInformation.CreditCardExpirationDate = expirationDate.Date;

            return creditCardInformation;
        }

        /// <summary>
        /// Builds one ReservationPayment for each deposit whose AmountPercent has a positive
        /// specified amount. The payment type is chosen from the accepted payments in the order
        /// bank account, cash, voucher, direct bill, payment card. Any exception makes it return
        /// null with a ChannelReservationInvalidServiceInformation error; with no qualifying
        /// deposits it returns an empty list.
        /// </summary>
        protected virtual List<ExternalChannel.Data.ReservationPayment> BuildReservationPayments(ElriRio.RequiredPaymentsTypeGuaranteePayment[] depositPayments, string decimalPlaces, string currency, out Data.ChannelReservationInformation.EError paymentError) {

            double powValue = 1;
            paymentError = Data.ChannelReservationInformation.EError.None;

            ExternalChannel.Data.ReservationPayment payment = null;
            List<ExternalChannel.Data.ReservationPayment> payments = new List<Data.ReservationPayment>();

            try {
                if (depositPayments != null && depositPayments.Any(x => x.AmountPercent != null && x.AmountPercent.AmountSpecified && x.AmountPercent.Amount > 0)) {
                    foreach (var deposit in depositPayments.Where(x => x.AmountPercent != null && x.AmountPercent.AmountSpecified && x.AmountPercent.Amount > 0)) {
                        payment = new ExternalChannel.Data.ReservationPayment();
                        // The payment is added before its fields are filled. So a deposit without
                        // any accepted payment item still yields an entry, with type, reference,
                        // value and currency left at their defaults.
                        payments.Add(payment);
                        if (deposit.AcceptedPayments != null && deposit.AcceptedPayments.Any(x => x.Item != null)) {
                            // Building payment
                            if (deposit.AcceptedPayments.Any(x => x.Item != null && x.Item is ElriRio.BankAcctType)) {
                                payment.ChannelPaymentType = "BankAcct";
                                payment.PaymentType = ExternalChannelsCommon.EPaymentType.BankAcct;
                                payment.ChannelPaymentReference = ((ElriRio.BankAcctType)deposit.AcceptedPayments.FirstOrDefault(x => x.Item != null && x.Item is ElriRio.BankAcctType).Item).BankAcctName;
                            }
                            else if (deposit.AcceptedPayments.Any(x => x.Item != null && x.Item is ElriRio.PaymentFormTypeCash)) {
                                payment.ChannelPaymentType = "Cash";
                                payment.PaymentType = ExternalChannelsCommon.EPaymentType.Cash;
                            }
                            else if (deposit.AcceptedPayments.Any(x => x.Item != null && x.Item is ElriRio.PaymentFormTypeVoucher)) {
                                payment.ChannelPaymentType = "Voucher";
                                payment.PaymentType = ExternalChannelsCommon.EPaymentType.Voucher;
                                payment.ChannelPaymentReference = ((ElriRio.PaymentFormTypeVoucher)deposit.AcceptedPayments.FirstOrDefault(x => x.Item != null && x.Item is ElriRio.PaymentFormTypeVoucher).Item).SeriesCode;
                            }
                            else if (deposit.AcceptedPayments.Any(x => x.Item != null && x.Item is ElriRio.DirectBillType)) {
                                payment.ChannelPaymentType = "DirectBill";
                                payment.PaymentType = ExternalChannelsCommon.EPaymentType.DirectBill;
                                payment.ChannelPaymentReference = ((ElriRio.DirectBillType)deposit.AcceptedPayments.FirstOrDefault(x => x.Item != null && x.Item is ElriRio.DirectBillType).Item).DirectBill_ID;
                            }
                            else if (deposit.AcceptedPayments.Any(x => x.Item != null && x.Item is ElriRio.PaymentCardType)) {
                                payment.ChannelPaymentType = "PaymentCard";
                                payment.PaymentType = ExternalChannelsCommon.EPaymentType.PaymentCard;
                                ElriRio.PaymentCardType cardType = (ElriRio.PaymentCardType)deposit.AcceptedPayments.FirstOrDefault(x => x.Item != null && x.Item is ElriRio.PaymentCardType).Item;
                                // BuildCreditCardInformation throws on a card without a number.
                                // That sends the whole method to the catch and discards every
                                // payment.
                                payment.CreditCardInformation = BuildCreditCardInformation(cardType);
                            }

                            powValue = GetPowValue(decimalPlaces);
                            // For example, Amount 5000 with decimalPlaces "2" gives a payment of
                            // 50.00. The deposit's own currency is used when given, and otherwise
                            // the reservation total's currency.
                            payment.PaymentValue = deposit.AmountPercent.Amount / (decimal)powValue;
                            payment.ChannelCurrency = !string.IsNullOrEmpty(deposit.AmountPercent.CurrencyCode) ? deposit.AmountPercent.CurrencyCode : currency;
                        }
                    }
                }

            }
            catch (Exception) {
                paymentError = Data.ChannelReservationInformation.EError.ChannelReservationInvalidServiceInformation;
                payments = null;
            }

            return payments;
        }

        /// <summary>
        /// Converts one channel hotel reservation into room records, one for each room type in each
        /// room stay. The steps run in order: reservation codes, guests by RPH, primary guest,
        /// services by RPH, transport comments, status, global totals and payments. Then each room
        /// stay gets its guests, rate plans, services and nightly prices, and finally the summed
        /// prices are checked against the reservation total. Any failure is caught at the end, and
        /// a list holding only the base record with its error is returned.
        /// </summary>
        private List<ExternalChannel.Data.ChannelReservationInformation> CreateChannelReservationInformation(ElriRio.HotelReservationType hotelReservation) {

            double powValue = 1;
            // Recreated for every room stay and keyed by room type code. Two room types with the
            // same code in one room stay make Add throw, and the reservation is rejected as
            // invalid data.
            Dictionary<string, BuildRateInformation> roomTypeandInventory = null;
            // Holds the rate plan name and meal plan for each rate plan code. It is rebuilt for
            // every room stay and read when a RatesInformation is first created.
            Dictionary<string, AuxRateData> ratePlanAuxData = null;
            AuxRateData ratePlan = null;
            DateTime ciTime, coTime, effDate, expDate;
            List<ExternalChannel.Data.ChannelReservationInformation> roomStaysReseList = new List<ExternalChannel.Data.ChannelReservationInformation>();
            // The base record holds everything shared by all rooms. Room stays and room types work
            // on clones of it, and on failure it is the single record returned.
            ExternalChannel.Data.ChannelReservationInformation reseInfo = new Data.ChannelReservationInformation(_hotel);
            reseInfo.ErrorCode = Data.ChannelReservationInformation.EError.None;
            reseInfo.ChannelHotelCode = _hotel.ChannelHotelCode;
            reseInfo.ChannelHotelName = _hotel.ChannelHotelName;

            BuildRateInformation roomStayInformation = null;
            List<ExternalChannel.Data.ReservationPayment> paymentInformation = null;
            ExternalChannel.Data.ChannelReservationInformation.EError paymentError = Data.ChannelReservationInformation.EError.None;

            string strAux;
            try {

                strAux = string.Empty;
                if (hotelReservation.ResGlobalInfo != null) {

                    if (hotelReservation.ResGlobalInfo.HotelReservationIDs != null && hotelReservation.ResGlobalInfo.HotelReservationIDs.Any()) {
                        // Only the first ID of each type is used. The LANTEDOROURCETYPE ID is the
                        // channel reservation code, which is required below and which the
                        // confirmation sends back.
                        var channelSpecificCode = hotelReservation.ResGlobalInfo.HotelReservationIDs.FirstOrDefault(x => x.ResID_Type == LANTEDOROURCETYPE);
                        if (channelSpecificCode != null) {
                            reseInfo.ChannelReseCode = channelSpecificCode.ResID_Value;
                            if (channelSpecificCode.ResID_DateSpecified)
                                reseInfo.ChannelReseDateTime = channelSpecificCode.ResID_Date;
                        }

                        // The ORIGINSOURCETYPE ID names the originating source and its reference.
                        // These become the market origin, the extranet data and an ORG comment,
                        // and, depending on the hotel's voucher setting, the PMS voucher.
                        var primaryCodes = hotelReservation.ResGlobalInfo.HotelReservationIDs.FirstOrDefault(x => x.ResID_Type == ORIGINSOURCETYPE);
                        if (primaryCodes != null) {
                            reseInfo.ChannelPrimaryCode = primaryCodes.ResID_Source;
                            reseInfo.ChannelMarketOriginCode = primaryCodes.ResID_Source;
                            reseInfo.ExtranetName = primaryCodes.ResID_Source;
                            reseInfo.ExtranetID = primaryCodes.ResID_Value;

                            // For example, value V with source S gives PMSVoucher V and
                            // description "V S". Only the OriginalCode and
                            // OriginalCodeAndPromotion voucher types take it.
                            if (!string.IsNullOrEmpty(primaryCodes.ResID_Value) && (_hotel.BookingVoucherType == ExternalChannelsCommon.EBookingVoucherType.OriginalCode || _hotel.BookingVoucherType == ExternalChannelsCommon.EBookingVoucherType.OriginalCodeAndPromotion)) {
                                reseInfo.PMSVoucher = primaryCodes.ResID_Value;
                                reseInfo.PMSVoucherDescription = primaryCodes.ResID_Value + (string.IsNullOrEmpty(primaryCodes.ResID_Source) ? string.Empty : " " + primaryCodes.ResID_Source);
                            }

                            reseInfo.AddGenericComments("ORG", string.Join(" ", new string[] { "ORG", reseInfo.ExtranetName, reseInfo.ExtranetID, "\n" }));
                        }
                    }
                }

                // El code es obligatorio
                if (string.IsNullOrEmpty(reseInfo.ChannelReseCode)) {
                    // BuildBookingConfirmationObject sends the channel code back as the UniqueID,
                    // and the reservation is rejected here, before any other parsing, when the
                    // code is missing.
                    reseInfo.ErrorCode = ExternalChannel.Data.ChannelReservationInformation.EError.ChannelReservationsInvalidReservationCode;
                    throw new Exception("Invalid channel reservation code");
                }

                //Inicializa
                reseInfo.InformedTaxes = ExternalChannelsCommon.TaxesValueType.TaxesNotIncluded;

                // Contiene a todos los guest que se recibieron en la reserva
                Dictionary<string, ExternalChannel.Data.CustomerInformation> allGuests = new Dictionary<string, Data.CustomerInformation>();
                ExternalChannel.Data.CustomerInformation guest = null;
                ExternalChannel.Data.ChannelReservationInformation.EError syxErr = ExternalChannel.Data.ChannelReservationInformation.EError.None;

                // Lee los guest de la reserva
                if (hotelReservation.ResGlobalInfo != null && hotelReservation.ResGlobalInfo.Profiles != null && hotelReservation.ResGlobalInfo.Profiles.Any(x => !string.IsNullOrEmpty(x.Profile.RPH))) {
                    // Profiles with an RPH are room guests stored by key; the profile without one
                    // is handled below as the primary customer. guestCounter advances for every
                    // profile with an RPH and serves as the key only when the built guest has an
                    // empty GuestRPH.
                    int guestCounter = 1;
                    foreach (ElriRio.ProfilesTypeProfileInfo resGuest in hotelReservation.ResGlobalInfo.Profiles.Where(x => !string.IsNullOrEmpty(x.Profile.RPH))) {

                        // Build guest
                        guest = BuildGuestInformation(resGuest, out syxErr);
                        // A null guest is not an error. It is simply not stored, so rooms that
                        // refer to its RPH find no guest.
                        if (syxErr != ExternalChannel.Data.ChannelReservationInformation.EError.None) {
                            reseInfo.ErrorCode = syxErr;
                            throw new Exception("Invalid guest information");
                        }

                        if (guest != null) {

                            // Verify if the guest has a RPH associated, else ads a numr
                            // Necesary to make a reference with the guest from the rooms
                            strAux = !string.IsNullOrEmpty(guest.GuestRPH) ? guest.GuestRPH : guestCounter.ToString();
                            try {
                                // A repeated key makes Dictionary.Add throw ArgumentException,
                                // which is reported as ChannelReservationInvalidGuestRPH.
                                allGuests.Add(strAux, guest);
                            }
                            catch (Exception ex) {
                                reseInfo.ErrorCode = Data.ChannelReservationInformation.EError.ChannelReservationInvalidGuestRPH;
                                reseInfo.ErrorMsg = ex.Message;
                                throw ex;
                            }
                        }

                        // Count the loop
                        guestCounter++;
                    }
                }

                if (hotelReservation.ResGlobalInfo != null && hotelReservation.ResGlobalInfo.Profiles != null) {

                    // Only the first profile without an RPH becomes the primary customer, and it
                    // is flagged with PrimaryIndicator.
                    var primaryGuest = hotelReservation.ResGlobalInfo.Profiles.FirstOrDefault(x => string.IsNullOrEmpty(x.Profile.RPH));

                    if (primaryGuest != null) {
                        // Build primary guest
                        reseInfo.PrimaryCustomer = BuildGuestInformation(primaryGuest, out syxErr);
                        reseInfo.PrimaryCustomer.PrimaryIndicator = true;
                        if (syxErr != ExternalChannel.Data.ChannelReservationInformation.EError.None) {
                            reseInfo.ErrorCode = syxErr;
                            throw new Exception("Invalid guest information");
                        }
                    }
                }

                Dictionary<string, ExternalChannel.Data.ServiceInformation> allServices = new Dictionary<string, Data.ServiceInformation>();
                ExternalChannel.Data.ServiceInformation service = null;
                ExternalChannel.Data.ChannelReservationInformation.EError error = ExternalChannel.Data.ChannelReservationInformation.EError.None;

                // Lee los servicios de la reserva
                if (hotelReservation.Services != null) {
                    // Services are keyed by RPH, or by their position counted from 1 when the RPH
                    // is empty, so that room stays can claim them through ServiceRPHs. Whatever is
                    // left unclaimed becomes general services of the first room record.
                    int srvCounter = 1;
                    foreach (var channelService in hotelReservation.Services) {
                        // Build service
                        service = BuildService(channelService, out error);
                        if (error != ExternalChannel.Data.ChannelReservationInformation.EError.None) {
                            reseInfo.ErrorCode = error;
                            throw new Exception("Invalid service information");
                        }

                        // A charged service must carry at least one price; an included service may
                        // have none.
                        if (!service.IncludedOnRate && !service.PriceAfterTax.HasValue && !service.PriceBeforeTax.HasValue) {
                            reseInfo.ErrorCode = Data.ChannelReservationInformation.EError.ChannelReservationInvalidServicePrice;
                            throw new Exception("Invalid service price");
                        }

                        // Verify if the guest has a RPH associated, else ads a numr
                        // Necesary to make a reference with the guest from the rooms
                        strAux = !string.IsNullOrEmpty(service.RPH) ? service.RPH : srvCounter.ToString();
                        try {
                            // A repeated key throws and is reported as
                            // ChannelReservationInvalidServiceRPH. This includes an RPH equal to
                            // the counter value used for an earlier service that had no RPH.
                            allServices.Add(strAux, service);
                        }
                        catch (Exception ex) {
                            reseInfo.ErrorCode = Data.ChannelReservationInformation.EError.ChannelReservationInvalidServiceRPH;
                            reseInfo.ErrorMsg = ex.Message;
                            throw ex;
                        }

                        // Count the loop
                        srvCounter++;
                    }
                }

                // Pasa la fecha para que se registre 
                reseInfo.DateUpdate = DateTimeNow;

                // Transport Comments
                if (hotelReservation.ResGuests != null && hotelReservation.ResGuests.Any()) {

                    // When several guests give times, the last one's arrival and departure times
                    // win. Times equal to DateTime.MinValue are ignored, and only the time of day
                    // is shown, formatted with the current culture.
                    string aTransportComment = string.Empty,
                        dTransportComment = string.Empty;

                    foreach (var resGuest in hotelReservation.ResGuests.Where(x => x.ArrivalTimeSpecified || x.DepartureTimeSpecified)) {
                        if (resGuest.ArrivalTimeSpecified && resGuest.ArrivalTime != DateTime.MinValue) {
                            aTransportComment = "Arrival transport: " + resGuest.ArrivalTime.ToShortTimeString();
                        }
                        if (resGuest.DepartureTimeSpecified && resGuest.DepartureTime != DateTime.MinValue) {
                            dTransportComment = "Departure transport: " + resGuest.DepartureTime.ToShortTimeString();
                        }
                    }

                    // Both parts are joined even when empty, so the text may be a single space or
                    // have a leading or trailing space.
                    reseInfo.AddGralTransportComments(string.Join(" ", new string[] { aTransportComment, dTransportComment }));
                }

                // Managemnt of the reservations Status
                if (hotelReservation.ResStatus == ElriRio.HotelResStatusType.Commit)
                    reseInfo.ChannelReseType = ExternalChannelsCommon.EReseType.New;
                else
                    reseInfo.ChannelReseType = ExternalChannelsCommon.EReseType.Modified;

                // Commit becomes New, and every other status, Modify included, becomes Modified.
                // BuildBookingConfirmationObject reads ChannelReseTypeInformedByChannel to choose
                // the status it reports.
                reseInfo.ChannelReseTypeInformedByChannel = reseInfo.ChannelReseType;

                //Variables auxiliar para validar el total de la reserva sea igual a la calculada
                decimal? grlBeforeTax = null;
                decimal? grlTax = null;
                // grlPrice starts at the reservation's after-tax total. Each room copy's nightly
                // total and charged services are subtracted from it, and what remains at the end
                // is the mismatch handled by the adjustment block. priceRoomStay and priceService
                // add up the nightly and service totals used when a difference is distributed.
                decimal priceRoomStay = 0, priceService = 0, grlPrice = 0;

                // Read global information
                if (hotelReservation.ResGlobalInfo != null) {
                    // Read total and tax information
                    try {
                        // The global Total is required: a null Total throws inside this try and is
                        // reported as invalid price information. For example, AmountAfterTax 30000
                        // with DecimalPlaces "2" gives 300.00.
                        powValue = GetPowValue(hotelReservation.ResGlobalInfo.Total.DecimalPlaces);
                        reseInfo.ChannelGroupTotalPriceAfterTax = (decimal)hotelReservation.ResGlobalInfo.Total.AmountAfterTax / (decimal)powValue;
                        reseInfo.ChannelGroupCurrencyCode = hotelReservation.ResGlobalInfo.Total.CurrencyCode;
                        reseInfo.ChannelCurrencyCode = reseInfo.ChannelGroupCurrencyCode;

                        // Prepares for global validations
                        grlTax = reseInfo.ChannelGroupTotalPriceAfterTax;
                        // grlTax holds the after-tax total. Together with grlBeforeTax it gives
                        // the after/before ratio used to derive missing after-tax prices.
                        grlPrice = reseInfo.ChannelGroupTotalPriceAfterTax;
                        if (hotelReservation.ResGlobalInfo.Total.AmountBeforeTaxSpecified)
                            grlBeforeTax = hotelReservation.ResGlobalInfo.Total.AmountBeforeTax / (decimal)powValue;
                    }
                    catch (Exception ex) {
                        reseInfo.ErrorCode = Data.ChannelReservationInformation.EError.ChannelReservationInvalidPriceInformation;
                        reseInfo.ErrorMsg = ex.Message;
                        throw ex;
                    }

                    // Comments
                    if (hotelReservation.ResGlobalInfo.Comments != null) {
                        // Only formatted-text items are joined, and the result replaces any
                        // comment text the record already had.
                        reseInfo.Comments = string.Join(" ",
                            hotelReservation.ResGlobalInfo.Comments.Where(x => x.Items != null && x.Items.Any(y => y is ElriRio.FormattedTextTextType)).SelectMany(x => x.Items.Where(y => y is ElriRio.FormattedTextTextType)).Select(x => ((ElriRio.FormattedTextTextType)x).Value));
                    }

                    // Guarantee information
                    if (hotelReservation.ResGlobalInfo.Guarantee != null) {
                        // Card parse failures inside GetGuaranteeInformation rethrow with the
                        // error already set on reseInfo.
                        GetGuaranteeInformation(hotelReservation.ResGlobalInfo.Guarantee, reseInfo);
                    }

                    // Deposit payments
                    if (hotelReservation.ResGlobalInfo.DepositPayments != null) {

                        // Every deposit uses the decimal places and currency of the global total.
                        // Total is known to be present here, since reading it above would
                        // otherwise have thrown.
                        if (hotelReservation.ResGlobalInfo.DepositPayments.Any(x => x.AmountPercent != null && x.AmountPercent.AmountSpecified)) {
                            paymentInformation = BuildReservationPayments(hotelReservation.ResGlobalInfo.DepositPayments,
                                hotelReservation.ResGlobalInfo.Total.DecimalPlaces, hotelReservation.ResGlobalInfo.Total.CurrencyCode,
                                out paymentError);

                            if (paymentError != Data.ChannelReservationInformation.EError.None) {
                                reseInfo.ErrorCode = paymentError;
                                throw new Exception("Invalid payment information");
                            }
                        }
                    }
                }

                if (hotelReservation.RoomStays != null && hotelReservation.RoomStays.Any()) {

                    // srvIsAssigned makes a room stay's ServiceRPHs be attached only once, with
                    // the first room rate that has a Total, even when the room stay has several
                    // rates.
                    bool srvIsAssigned = false;
                    decimal? rateAfterTax = null;

                    // Read all room stay information
                    foreach (var reseRoomStay in hotelReservation.RoomStays) {

                        srvIsAssigned = false;

                        // Rse Code
                        reseInfo.ChannelRoomReseCode = "-1";

                        // Clone reservatinos
                        ExternalChannel.Data.ChannelReservationInformation aux = reseInfo.CloneChannelReservationInformation();

                        // Comentarios
                        if (reseRoomStay.Comments != null) {
                            // Room stay comments are appended, each with a leading space, to the
                            // clone's comments, which start from the global comments.
                            ElriRio.FormattedTextTextType txt = null;
                            foreach (ElriRio.CommentTypeComment c in reseRoomStay.Comments) {
                                if (c.Items != null) {
                                    foreach (object o in c.Items) {
                                        txt = o as ElriRio.FormattedTextTextType;
                                        if (txt != null) aux.Comments = aux.Comments + " " + txt.Value;
                                    }
                                }
                            }
                        }

                        // Build guest information
                        aux.Customers = new List<Data.CustomerInformation>();
                        // Guests are linked through ResGuestRPHs, and unknown RPHs are skipped. A
                        // room guest without a country takes the primary customer's NhCountryCode.
                        // The guest objects are shared, so this change is seen wherever the same
                        // guest is referenced.
                        if (allGuests != null && allGuests.Any() && reseRoomStay.ResGuestRPHs != null && reseRoomStay.ResGuestRPHs.Any()) {
                            foreach (var rph in reseRoomStay.ResGuestRPHs) {
                                Data.CustomerInformation auxCust = null;
                                allGuests.TryGetValue(rph.RPH, out auxCust);
                                if (auxCust != null) {
                                    aux.Customers.Add(auxCust);
                                    if (string.IsNullOrEmpty(auxCust.NhCountryCode) && aux.PrimaryCustomer != null && !string.IsNullOrEmpty(aux.PrimaryCustomer.NhCountryCode)) auxCust.NhCountryCode = aux.PrimaryCustomer.NhCountryCode;
                                }
                            }
                        }

                        // When no guest RPH matched, the room falls back to the primary customer,
                        // if there is one.
                        if (!aux.Customers.Any() && reseInfo.PrimaryCustomer != null) aux.Customers.Add(reseInfo.PrimaryCustomer);

                        // After the fallback above, this fails only when no RPH matched and there
                        // is no primary customer.
                        if (!aux.Customers.Any() && aux.PrimaryCustomer == null) {
                            reseInfo.ErrorCode = ExternalChannel.Data.ChannelReservationInformation.EError.ChannelReservationNoGuestInformation;
                            throw new Exception("No guest information");
                        }

                        // Leads room guarantee
                        if (reseRoomStay.Guarantee != null && reseRoomStay.Guarantee.Length > 0) {
                            // Only the first room guarantee is applied, to the room clone, after
                            // the global guarantee was already applied to the base record.
                            GetGuaranteeInformation(reseRoomStay.Guarantee[0], aux);
                        }

                        // Special Requested
                        if (reseRoomStay.SpecialRequests != null && reseRoomStay.SpecialRequests.Length > 0) {
                            foreach (ElriRio.SpecialRequestTypeSpecialRequest req in reseRoomStay.SpecialRequests) {
                                ExternalChannel.Data.SpecialRequestInformation r = new Data.SpecialRequestInformation();
                                r.ChannelRequestCode = req.RequestCode;
                                r.ChannelRequestName = req.Name;
                                aux.SpecialRequests.Add(r);
                            }
                        }

                        // GuestCount
                        try {

                            if (reseRoomStay.GuestCounts != null && reseRoomStay.GuestCounts.GuestCount != null) {
                                foreach (ElriRio.GuestCountTypeGuestCount c in reseRoomStay.GuestCounts.GuestCount) {
                                    // Counts for the same age qualifying code are summed; for
                                    // example, two entries of code X with counts 2 and 1 give 3. A
                                    // non-numeric Count throws and is reported as invalid guest
                                    // count information.
                                    if (aux.GuestCount.ContainsKey(c.AgeQualifyingCode)) {
                                        int num = aux.GuestCount[c.AgeQualifyingCode];
                                        aux.GuestCount[c.AgeQualifyingCode] = num + int.Parse(c.Count);
                                    }
                                    else aux.GuestCount.Add(c.AgeQualifyingCode, int.Parse(c.Count));
                                }
                            }
                        }
                        catch (Exception ex) {
                            reseInfo.ErrorCode = Data.ChannelReservationInformation.EError.ChannelReservationInvalidGuestCountInformation;
                            reseInfo.ErrorMsg = ex.Message;
                            throw ex;
                        }

                        // Read room types information
                        roomTypeandInventory = new Dictionary<string, BuildRateInformation>();

                        // A room stay without RoomTypes is rejected. Each room type gets its own
                        // clone of the room stay record, with RoomCount 1.
                        if (reseRoomStay.RoomTypes != null) {

                            // Rate plan
                            foreach (var roomType in reseRoomStay.RoomTypes) {

                                // Clone reservatinos for each
                                ExternalChannel.Data.ChannelReservationInformation roomTypeReseInfo = aux.CloneChannelReservationInformation();

                                if (reseRoomStay.RatePlans != null) {
                                    // The first rate plan with an ID supplies the promotion
                                    // voucher when the hotel's voucher type is PromoCode or
                                    // OriginalCodeAndPromotion. It overrides any origin voucher
                                    // set on the base record.
                                    var rtpName = reseRoomStay.RatePlans.FirstOrDefault(x => !string.IsNullOrEmpty(x.RatePlanID));
                                    if (rtpName != null &&
                                        (_hotel.BookingVoucherType == ExternalChannelsCommon.EBookingVoucherType.PromoCode ||
                                      _hotel.BookingVoucherType == ExternalChannelsCommon.EBookingVoucherType.OriginalCodeAndPromotion)) {
                                        roomTypeReseInfo.PMSVoucher = rtpName.RatePlanID;
                                        roomTypeReseInfo.PMSVoucherDescription = rtpName.RatePlanName;
                                    }
                                }

                                if (!string.IsNullOrEmpty(roomType.InvBlockCode)) {
                                    roomTypeReseInfo.Comments += "Group reservation: " + roomType.InvBlockCode + " " + roomTypeReseInfo.Comments;
                                }

                                if (roomType.RoomDescription != null && !string.IsNullOrEmpty(roomType.RoomDescription.Name))
                                    roomTypeReseInfo.ChannelRoomTypeName = roomType.RoomDescription.Name;

                                roomTypeReseInfo.ChannelRoomTypeCode = roomType.RoomTypeCode;

                                roomStayInformation = new BuildRateInformation();
                                roomStayInformation.Rese = roomTypeReseInfo;
                                roomStayInformation.RoomCount = 1;

                                // Later lookups use roomTypeandInventory.Values.FirstOrDefault(),
                                // so all rates and services of a room stay go to the entry the
                                // dictionary returns first.
                                roomTypeandInventory.Add(roomType.RoomTypeCode, roomStayInformation);
                            }
                        }
                        else {
                            reseInfo.ErrorCode = Data.ChannelReservationInformation.EError.ChannelInvalidRoomTypeInformation;
                            reseInfo.ErrorMsg = "RoomStay/RoomType tag not found";
                            throw new Exception("RoomStay/RoomType tag not found");
                        }

                        // Datos auxiliares de las tarifas, la descriocion y si contienen regimen
                        ratePlanAuxData = new Dictionary<string, AuxRateData>();

                        if (reseRoomStay.RatePlans != null) {

                            // Rate plan
                            foreach (var rtp in reseRoomStay.RatePlans.Where(x => !string.IsNullOrEmpty(x.RatePlanCode))) {

                                // The first definition of each rate plan code wins, and later
                                // duplicates are ignored.
                                if (!ratePlanAuxData.ContainsKey(rtp.RatePlanCode)) {
                                    ratePlanAuxData.Add(rtp.RatePlanCode, new AuxRateData() { RateDescription = rtp.RatePlanName, MealPlanInformed = GetRateMealPlanFromLanteDorMealPlan(rtp.MealsIncluded) });
                                }
                            }
                        }

                        // Read Rates information
                        if (reseRoomStay.RoomRates != null) {
                            int roomCounter = 1;
                            if (reseRoomStay.RoomRates.RoomRate != null && reseRoomStay.RoomRates.RoomRate.Any()) {

                                List<string> rateInclude = new List<string>();

                                // The discount reasons of all rates are gathered as include
                                // comments on the first room type record. Empty reasons are
                                // dropped, and the rest are trimmed, de-duplicated and joined with
                                // commas.
                                foreach (var roomRate in reseRoomStay.RoomRates.RoomRate.Where(x => x.Rates != null && x.Rates.Any(y => y.Discount != null))) {
                                    foreach (var rateInc in roomRate.Rates.Where(x => x.Discount != null && x.Discount.Any())) {
                                        string discComment = string.Empty;
                                        var discDesc = (ElriRio.FormattedTextTextType)rateInc.Discount[0].DiscountReason.Items.FirstOrDefault(x => x is ElriRio.FormattedTextTextType);
                                        if (discDesc != null) discComment = discDesc.Value;
                                        rateInclude.Add(discComment);
                                    }
                                }

                                if (rateInclude.Any()) {
                                    roomStayInformation = roomTypeandInventory.Values.FirstOrDefault();
                                    roomStayInformation.Rese.AddIncludeComments(string.Join(", ", rateInclude.Where(x => !string.IsNullOrEmpty(x)).Select(x => x.Trim()).Distinct()));
                                }

                                foreach (var roomRate in reseRoomStay.RoomRates.RoomRate.Where(x => x.Rates != null && x.Rates.Any(y => y.Total != null))) {
                                    // Very if the number of rooms is greater than 1
                                    roomCounter = 1;
                                    // NumberOfUnits defaults to 1, and a non-numeric value makes
                                    // TryParse set 0, which the check below rejects. Because
                                    // RoomCount is 1 for each room type, any value other than 1 is
                                    // then rejected as invalid data.
                                    if (!string.IsNullOrEmpty(roomRate.NumberOfUnits)) int.TryParse(roomRate.NumberOfUnits, out roomCounter);
                                    if (roomCounter < 1) {
                                        reseInfo.ErrorCode = Data.ChannelReservationInformation.EError.ChannelReservationsInvalidNumberOfUnits;
                                        throw new Exception("Invalid room rate number of units");
                                    }

                                    // Get a reference to manage de inventary
                                    roomStayInformation = roomTypeandInventory.Values.FirstOrDefault();
                                    // A room stay whose RoomTypes array is empty reaches here with
                                    // no entry and is rejected.
                                    if (roomStayInformation == null) {
                                        reseInfo.ErrorCode = Data.ChannelReservationInformation.EError.ChannelReservationsInvalidData;
                                        throw new Exception("Invalid room rate data");
                                    }

                                    // If there are several reservations for inventory
                                    if (roomCounter != roomStayInformation.RoomCount) {

                                        reseInfo.ErrorCode = Data.ChannelReservationInformation.EError.ChannelReservationsInvalidData;
                                        throw new Exception("Invalid room rate data");
                                    }

                                    // Service information
                                    if (!srvIsAssigned && reseRoomStay.ServiceRPHs != null) {
                                        // Every ServiceRPH must name a service still in
                                        // allServices. A service already taken by another room
                                        // stay has been removed, so a second claim fails with
                                        // ChannelReservationInvalidServiceRPH.
                                        foreach (var rph in reseRoomStay.ServiceRPHs) {
                                            service = null;
                                            allServices.TryGetValue(rph.RPH, out service);
                                            if (service == null) {
                                                reseInfo.ErrorCode = Data.ChannelReservationInformation.EError.ChannelReservationInvalidServiceRPH;
                                                throw new Exception("Invalid RPH service");
                                            }

                                            // Service Price calculation
                                            if (!service.IncludedOnRate && !service.PriceAfterTax.HasValue) {
                                                // Missing after-tax prices of charged services are
                                                // derived. They are copied from the before-tax price
                                                // when the general price type is BeforeTax, and
                                                // otherwise scaled by the reservation's after/before
                                                // ratio; for example, totals 220 and 200 with a
                                                // before-tax price of 10 give 11.00. Without both
                                                // totals the reservation is rejected.
                                                if (GeneralPriceType == EPriceType.BeforeTax)
                                                    service.PriceAfterTax = service.PriceBeforeTax;
                                                else if (!service.PriceAfterTax.HasValue && service.PriceBeforeTax.HasValue && grlTax.HasValue && grlBeforeTax.HasValue)
                                                    service.PriceAfterTax = decimal.Round(grlTax.Value * service.PriceBeforeTax.Value / grlBeforeTax.Value, service.DecimalPlaces);
                                                else {
                                                    reseInfo.ErrorCode = Data.ChannelReservationInformation.EError.ChannelReservationInvalidServicePrice;
                                                    reseInfo.ErrorMsg = "Can´t obtain after tax service price";
                                                    throw new Exception("Can´t obtain after tax service price");
                                                }
                                            }

                                            service.Date = roomStayInformation.Rese.CheckIn.Date;
                                            // No maneja el qty
                                            service.DaysCount = 1;

                                            // Services claimed by a room are counted in
                                            // priceService here. Their price is taken from
                                            // grlPrice later, once for each room copy, and only
                                            // when the service is not included in the rate.
                                            roomStayInformation.Rese.Services.Add(service);

                                            // Save the total asigned
                                            priceService += service.PriceAfterTax.GetValueOrDefault();

                                            // Remove the service from the diccionaty (not used in other ocurrence)
                                            allServices.Remove(rph.RPH);
                                        }

                                        // Que asigna una vez en cada reserva
                                        srvIsAssigned = true;
                                    }

                                    // Get rate plan
                                    if (string.IsNullOrEmpty(roomRate.RatePlanCode)) {
                                        // Each room rate needs a rate plan code, which is the key
                                        // of the record's Rates dictionary.
                                        reseInfo.ErrorCode = Data.ChannelReservationInformation.EError.ChannelInvalidRatePlanInformation;
                                        throw new Exception("Invalid rate plan information");
                                    }

                                    // Neceita iniciar uno por cada room rate en la reserva, para no generar el banco de precios varias veces
                                    ExternalChannel.Data.RatesInformation ratesInfo = null;

                                    // Get rate plan reference
                                    roomStayInformation.Rese.Rates.TryGetValue(roomRate.RatePlanCode, out ratesInfo);
                                    // Room rates with the same plan share one RatesInformation.
                                    // Its name and meal plan are set only when it is first
                                    // created, while prices from each rate keep being added.
                                    if (ratesInfo == null) {
                                        // Build rates information objetct
                                        ratesInfo = new ExternalChannel.Data.RatesInformation();
                                        roomStayInformation.Rese.Rates.Add(roomRate.RatePlanCode, ratesInfo);

                                        // Ads the rate code
                                        ratesInfo.ChannelRatePlanCode = roomRate.RatePlanCode;

                                        // Get information from the auxiliar data
                                        ratePlanAuxData.TryGetValue(ratesInfo.ChannelRatePlanCode, out ratePlan);
                                        // A rate plan not listed in RatePlans gets an empty name
                                        // and no meal plan.
                                        ratesInfo.ChannelRatePlanName = ratePlan != null ? ratePlan.RateDescription : string.Empty;
                                        if (ratePlan != null && ratePlan.MealPlanInformed.HasValue)
                                            ratesInfo.NHRatePlanInformedByChannel = ratePlan.MealPlanInformed;
                                    }

                                    // Adds the prices
                                    foreach (var rate in roomRate.Rates.Where(x => x.Total != null)) {

                                        // Serialize dates
                                        try {
                                            // EffectiveDate and ExpireDate are both inclusive
                                            // nights, so a rate from day 1 to day 3 prices the
                                            // nights of days 1, 2 and 3.
                                            effDate = rate.EffectiveDate.Date;
                                            expDate = rate.ExpireDate.Date;
                                            ciTime = rate.EffectiveDate.Date;
                                            coTime = rate.ExpireDate.Date;
                                        }
                                        catch (Exception ex) {
                                            reseInfo.ErrorCode = Data.ChannelReservationInformation.EError.ChannelReservationInvalidReservationDate;
                                            reseInfo.ErrorMsg = ex.Message;
                                            throw ex;
                                        }

                                        // Update the checkin si required
                                        if (effDate.Date < roomStayInformation.MinDate)
                                            roomStayInformation.MinDate = effDate;

                                        // Update the chekout if required
                                        if (expDate.Date > roomStayInformation.MaxDate)
                                            roomStayInformation.MaxDate = expDate;

                                        // Check if the CheckOut is lower than check in
                                        if (coTime < ciTime) {
                                            // An expire date earlier than the effective date is
                                            // rejected.
                                            reseInfo.ErrorCode = Data.ChannelReservationInformation.EError.ChannelReservationInvalidRateDate;
                                            throw new Exception("Invalid rate date");
                                        }

                                        // Adds the price information
                                        try {

                                            rateAfterTax = null;

                                            try {
                                                // If no after-tax price can be obtained, the inner
                                                // catch records invalid price information and
                                                // rethrows. The enclosing catch then sets
                                                // ChannelReservationsInvalidData and keeps the same
                                                // message.
                                                if (rate.Total != null)
                                                    rateAfterTax = GetRateAfterTax(rate.Total, grlTax, grlBeforeTax);
                                                if (!rateAfterTax.HasValue) throw new Exception("Rate total not found");
                                            }
                                            catch (Exception ex) {
                                                if (reseInfo.ErrorCode == Data.ChannelReservationInformation.EError.None) {
                                                    reseInfo.ErrorCode = Data.ChannelReservationInformation.EError.ChannelReservationInvalidPriceInformation;
                                                    reseInfo.ErrorMsg = ex.Message;
                                                }

                                                throw ex;
                                            }

                                            // One price is stored for each night from the
                                            // effective date to the expire date inclusive. The
                                            // same after-tax price goes to each night and is added
                                            // to the room's total and to priceRoomStay.
                                            for (DateTime date = ciTime; date <= coTime; date = date.AddDays(1)) {
                                                // Update room information
                                                try {
                                                    // ChannelRoomPriceDate is keyed by date, so two
                                                    // rates covering the same night make Add throw. The
                                                    // message names the day in dd/MM/yyyy form, and the
                                                    // enclosing catch stores it with
                                                    // ChannelReservationsInvalidData.
                                                    roomStayInformation.Rese.ChannelRoomPriceDate.Add(date, rateAfterTax.GetValueOrDefault());
                                                }
                                                catch (Exception) {
                                                    reseInfo.ErrorCode = Data.ChannelReservationInformation.EError.ChannelDuplicatePriceDayInformation;
                                                    reseInfo.ErrorMsg = string.Format("Duplicate price for day {0}", date.Date.ToString("dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture));
                                                    throw new Exception(reseInfo.ErrorMsg);
                                                }

                                                roomStayInformation.Rese.ResePriceValue += rateAfterTax.GetValueOrDefault();

                                                // Prepares the price to validate the reservation total amount
                                                priceRoomStay += rateAfterTax.GetValueOrDefault();
                                            }
                                        }
                                        catch (Exception ex) {
                                            reseInfo.ErrorCode = Data.ChannelReservationInformation.EError.ChannelReservationsInvalidData;
                                            reseInfo.ErrorMsg = ex.Message;
                                            throw ex;
                                        }

                                        // Adds the price week for week
                                        var priceDay = new ExternalChannel.Data.PriceDate();
                                        // The rate's whole period is also stored as one PriceDate
                                        // range on the RatesInformation.
                                        priceDay.FromDate = ciTime;
                                        priceDay.ToDate = coTime;
                                        priceDay.Price = rateAfterTax.GetValueOrDefault();
                                        ratesInfo.Prices.Add(priceDay);
                                    }
                                }
                            }
                            else {
                                // A RoomRates element without any RoomRate is rejected. A room
                                // stay with no RoomRates at all is not rejected here and gets no
                                // nightly prices.
                                reseInfo.ErrorCode = Data.ChannelReservationInformation.EError.ChannelReservationsInvalidData;
                                throw new Exception("Invalid room rate data");
                            }
                        }

                        foreach (KeyValuePair<string, BuildRateInformation> ch in roomTypeandInventory) {
                            // Check-in is the earliest effective date and check-out the day after
                            // the latest expire date. For example, rates covering days 1 to 3 give
                            // check-in day 1 and check-out day 4.
                            ch.Value.Rese.CheckIn = ch.Value.MinDate;
                            ch.Value.Rese.CheckOut = ch.Value.MaxDate.AddDays(1 );

                            // Validates room prices
                            var daysReseCounter = ch.Value.Rese.CheckOut.Date.Equals(ch.Value.Rese.CheckIn.Date)
                                ? 1
                                : (int)(ch.Value.Rese.CheckOut.Date - ch.Value.Rese.CheckIn.Date).Days;

                            // The night count must equal the number of priced days, so gaps
                            // between rates are rejected. For example, rates for days 1 and 3 only
                            // span 3 nights but give just 2 prices.
                            if (daysReseCounter != ch.Value.Rese.ChannelRoomPriceDate.Count) {
                                reseInfo.ErrorCode = Data.ChannelReservationInformation.EError.ChannelReservationInvalidPriceInformation;
                                throw new Exception("Invalid room rate data");
                            }

                            // RoomCount is 1, so each room type yields one record. Its
                            // ChannelRoomReseCode is its 1-based position across the whole
                            // reservation, so two room stays give 1 and 2.
                            for (int j = 0; j < ch.Value.RoomCount; j++) {
                                // Clona los datos generales de de la reserva para no perderlos al sewrializar y se repitan por cada una de las reservas
                                ExternalChannel.Data.ChannelReservationInformation reserv = ch.Value.Rese.CloneChannelReservationInformation();
                                // The clone receives the room's Services list itself. Each copy's
                                // charged services and nightly total are then subtracted from
                                // grlPrice.
                                reserv.Services = ch.Value.Rese.Services;
                                foreach (Data.ServiceInformation s in reserv.Services.Where(x => x.IncludedOnRate == false)) {
                                    grlPrice -= s.PriceAfterTax.GetValueOrDefault();
                                }

                                grlPrice -= reserv.ResePriceValue;
                                reserv.ChannelRoomReseCode = (roomStaysReseList.Count + 1).ToString();
                                roomStaysReseList.Add(reserv);
                            }
                        }
                    }

                    // Add general charges
                    if (paymentInformation != null && paymentInformation.Any()) {
                        // Deposit payments are attached to the first room record only.
                        roomStaysReseList[0].GeneralReservationPayments = paymentInformation;
                    }

                    // if there are services not informed into the RoomStay (default Rate), adds the othe services
                    if (allServices.Count > 0) {
                        bool sesServesAsigned = false;
                        // Unclaimed services are attached to the first room record as general
                        // services and dated on its check-in with one day. They are added to
                        // priceService and, when charged, taken from grlPrice.
                        roomStaysReseList[0].GeneralServices.AddRange(allServices.Values);

                        foreach (Data.ServiceInformation s in allServices.Values) {
                            priceService += s.PriceAfterTax.GetValueOrDefault();
                            if (!s.IncludedOnRate) grlPrice -= s.PriceAfterTax.GetValueOrDefault();
                            s.Date = roomStaysReseList[0].CheckIn.Date;
                            s.DaysCount = 1;

                            if (s.Date == DateTime.MinValue) {
                                s.Date = roomStaysReseList[0].CheckIn.Date;
                                if (s.DaysCount == 0) {
                                    s.DaysCount = 1;
                                }
                            }

                            sesServesAsigned = false;

                            // A general service must fall within at least one room record: both
                            // its date and its date plus DaysCount must lie between that record's
                            // check-in and check-out. For example, a one-day service on check-in
                            // day 1 of a stay that checks out on day 4 ends on day 2 and fits.
                            DateTime final = s.Date.Date.AddDays(s.DaysCount);
                            foreach (ExternalChannel.Data.ChannelReservationInformation rm in roomStaysReseList) {
                                if (s.Date.Date >= rm.CheckIn.Date && s.Date.Date <= rm.CheckOut.Date && final.Date >= rm.CheckIn.Date && final.Date <= rm.CheckOut.Date)
                                    sesServesAsigned = true;

                                if (sesServesAsigned) break;
                            }

                            if (!sesServesAsigned) {
                                reseInfo.ErrorCode = Data.ChannelReservationInformation.EError.ChannelReservationInvalidServiceDate;
                                throw new Exception("Invalid service date");
                            }
                        }
                    }

                    // Be sure once again that the date was assiged to all services
                    foreach (ExternalChannel.Data.ChannelReservationInformation rm in roomStaysReseList) {
                        // Services that still have no date take their room's check-in, and a
                        // DaysCount of zero becomes 1.
                        if (rm.Services != null) {
                            foreach (Data.ServiceInformation s in rm.Services) {
                                if (s.Date == DateTime.MinValue) {
                                    s.Date = rm.CheckIn;
                                    if (s.DaysCount == 0) {
                                        s.DaysCount = 1;
                                    }
                                }
                            }
                        }
                    }
                }
                else {
                    // A reservation without room stays is rejected, since there is nothing to
                    // price.
                    reseInfo.ErrorCode = Data.ChannelReservationInformation.EError.ChannelReservationsInvalidRoomStay;
                    reseInfo.ErrorMsg = "Reservation without RoomStay";
                    throw new Exception("Reservation without RoomStay");
                }

                // Adjust prices with adjust attached to the last reservations
                ExternalChannel.Data.ChannelReservationInformation lastRese = null;

                if (grlPrice != 0) {
                    // A difference of at most 0.01 either way is handed to
                    // AdjustLastDayOfReservation for the last room record. For example, a 300.00
                    // total against 299.99 of summed prices passes 0.01. That record also gets a
                    // comment and a warning, which the confirmation later reports.
                    if (Math.Abs(grlPrice) <= 0.01M) {
                        lastRese = roomStaysReseList[roomStaysReseList.Count - 1];
                        AdjustLastDayOfReservation(lastRese, grlPrice);
                        lastRese.AddDailyAdjustComments("Daily prices adjusted by integration service");
                        lastRese.AddWarning(new Data.IntegrationWarning() { Code = ExternalChannel.Data.ChannelReservationInformation.EError.DailyPricesAdjustedByIntegrationService });
                    }
                    else if (_hotel.ActionWhenPriceReservationError == ExternalChannelsCommon.EActionWhenPriceError.DistributeDifference) {
                        // We must adjust the price if not it will be set as error
                        var auxPricesAdjusted = 0.0M;
                        decimal auxPriceAsign;
                        // Only consider reservations with prices

                        var cDates = roomStaysReseList.Where(x => x.ChannelRoomPriceDate != null).Select(x => x.ChannelRoomPriceDate.Count).Sum();

                        // With DistributeDifference, every night is repriced in proportion to its
                        // share of the priced total: new price = total * night price /
                        // (priceRoomStay + priceService), rounded to 2 places. For example, a
                        // 330.00 total over three nights of 100.00 with no services gives 110.00
                        // each. When no night had a price, the total is split evenly over all
                        // priced dates.
                        foreach (var rm in roomStaysReseList) {
                            rm.ResePriceValue = 0.0M;
                            // ToArray takes a snapshot, so the dictionary can be written while its
                            // entries are walked.
                            foreach (var dr in rm.ChannelRoomPriceDate.ToArray()) {
                                if (priceRoomStay == 0)
                                    auxPriceAsign = decimal.Round((decimal)(grlTax.GetValueOrDefault() / (decimal)cDates), 2);
                                else
                                    auxPriceAsign = decimal.Round((decimal)(grlTax.GetValueOrDefault() * (decimal)dr.Value / (decimal)(priceRoomStay + priceService)), 2);

                                auxPricesAdjusted += auxPriceAsign;
                                rm.ChannelRoomPriceDate[dr.Key] = auxPriceAsign;
                                rm.ResePriceValue += auxPriceAsign;
                            }

                            rm.AddDailyAdjustComments("Daily prices adjusted by integration service");
                            rm.AddWarning(new Data.IntegrationWarning() { Code = ExternalChannel.Data.ChannelReservationInformation.EError.DailyPricesAdjustedByIntegrationService });
                        }

                        // Rounding can leave a remainder, which goes to the last day of the last
                        // record. For example, 100.00 spread over three equal nights gives 33.33
                        // each, leaving 0.01.
                        if (auxPricesAdjusted + priceService != grlTax.GetValueOrDefault()) {
                            grlPrice = grlTax.GetValueOrDefault() - (auxPricesAdjusted + priceService);
                            lastRese = roomStaysReseList[roomStaysReseList.Count - 1];
                            AdjustLastDayOfReservation(lastRese, grlPrice);
                            lastRese.AddDailyAdjustComments("Daily prices adjusted by integration service");
                            lastRese.AddWarning(new Data.IntegrationWarning() { Code = ExternalChannel.Data.ChannelReservationInformation.EError.DailyPricesAdjustedByIntegrationService });
                        }
                    }
                    else {
                        // Any larger difference, when the hotel is not set to
                        // DistributeDifference, rejects the reservation.
                        reseInfo.ErrorCode = ExternalChannel.Data.ChannelReservationInformation.EError.ChannelInvalidRoomStayPriceInformation;
                        throw new Exception("Invalid room stay total price information");
                    }
                }
            }
            catch (Exception ex) {
                // An error set at the throw point is kept; otherwise the exception becomes
                // ChannelReservationsInvalidData with its message.
                if (reseInfo.ErrorCode == Data.ChannelReservationInformation.EError.None) {
                    reseInfo.ErrorCode = Data.ChannelReservationInformation.EError.ChannelReservationsInvalidData;
                    reseInfo.ErrorMsg = ex.Message;
                }

                // The partly built room records are discarded and only the base record, carrying
                // the error, is returned, so one confirmation covers the whole failed reservation.
                roomStaysReseList.Clear();
                roomStaysReseList.Add(reseInfo);
            }

            return roomStaysReseList;
        }

        #endregion

        #endregion

        #region Internal Erros

        /// <summary>
        /// Returns the text for the two internal codes this channel knows; any other code gives an
        /// empty string.
        /// </summary>
        protected override string GetInternalErrorMessage(int errorCode) {

            switch (errorCode) {
                case 1001:
                    return "Share-With Reservations";
                case 1002:
                    return "Invalid date format";
            }

            return "";
        }

        #endregion

        /// <summary>
        /// Rebuilds ListRese and ListReseIndex from a retrieval response. Commit and Modify
        /// bookings expand into their room records, each Cancel becomes one cancellation record,
        /// and other statuses are skipped. Each ListReseIndex entry maps the position of a
        /// booking's first record to its record count; for example, a two-room booking followed by
        /// a cancellation gives {0: 2, 2: 1}.
        /// </summary>
        protected override void CreateReservationList(dynamic retrieval) {

            // per Customer
            ElriRio.OTA_ResRetrieveRS resrs = (ElriRio.OTA_ResRetrieveRS)retrieval;

            // Both collections are replaced, so records from an earlier retrieval are dropped.
            ListRese = new List<Data.ChannelReservationInformation>();
            ListReseIndex = new Dictionary<int, int>();

            // Get the Reservations
            if (resrs.Items != null) {

                // Items mixes several element types, so only reservation lists, and within them
                // only hotel reservations, are read.
                foreach (ElriRio.OTA_ResRetrieveRSReservationsList list in resrs.Items.Where(x => x is ElriRio.OTA_ResRetrieveRSReservationsList)) {
                    if (list.Items != null) {
                        foreach (ElriRio.HotelReservationType hotelRes in list.Items.Where(x => x is ElriRio.HotelReservationType)) {

                            // The key is the current length of ListRese, taken before the new
                            // records are appended, so it points at the booking's first record.
                            if (hotelRes.ResStatus == ElriRio.HotelResStatusType.Commit || hotelRes.ResStatus == ElriRio.HotelResStatusType.Modify) {
                                // Crea la lista con las reservas recibidas por el noteboking separadas por habitacion
                                List<ExternalChannel.Data.ChannelReservationInformation> baseReserList = CreateChannelReservationInformation(hotelRes);

                                // Agrega la lista a la record
                                ListReseIndex.Add(ListRese.Count, baseReserList.Count);
                                ListRese.AddRange(baseReserList);
                            }
                            else if (hotelRes.ResStatus == ElriRio.HotelResStatusType.Cancel) {

                                ExternalChannel.Data.ChannelReservationInformation canceledRese = new Data.ChannelReservationInformation(_hotel);

                                canceledRese.ChannelReseType = ExternalChannelsCommon.EReseType.Cancelled;
                                canceledRese.ChannelReseTypeInformedByChannel = canceledRese.ChannelReseType;

                                canceledRese.ChannelHotelCode = _hotel.ChannelHotelCode;
                                canceledRese.ChannelHotelName = _hotel.ChannelHotelCode;
                                canceledRese.ChannelRoomReseCode = "-1";
                                canceledRese.DateUpdate = DateTimeNow;

                                // The first non-empty ResID_Value, of any type, is taken as the
                                // cancelled booking's code.
                                if (hotelRes.ResGlobalInfo.HotelReservationIDs != null && hotelRes.ResGlobalInfo.HotelReservationIDs.Length > 0) {

                                    foreach (var resId in hotelRes.ResGlobalInfo.HotelReservationIDs) {
                                        if (!string.IsNullOrEmpty(resId.ResID_Value)) {
                                            canceledRese.ChannelReseCode = resId.ResID_Value;
                                            break;
                                        }
                                    }
                                }

                                // A cancellation without a code is still added, marked with
                                // ChannelReservationsInvalidData, so an error can be sent back for
                                // it.
                                if (string.IsNullOrEmpty(canceledRese.ChannelReseCode)) {
                                    canceledRese.ErrorCode = ExternalChannel.Data.ChannelReservationInformation.EError.ChannelReservationsInvalidData;
                                    canceledRese.ErrorMsg = "Invalid reservation ID";
                                }

                                // Add to list
                                ListReseIndex.Add(ListRese.Count, 1);
                                ListRese.Add(canceledRese);
                            }
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Builds the OTA_NotifReportRQ for one booking, given as a pair of first position in
        /// ListRese and record count. The first record decides the outcome: if it has an error, the
        /// error of every record in the range is returned. Otherwise the message carries success,
        /// the first record's warnings and one PMS code per room record. The first record's channel
        /// reservation code is sent back as the UniqueID in either case.
        /// </summary>
        protected override dynamic BuildBookingConfirmationObject(KeyValuePair<int, int> index) {

            // Lista de respuestas de cada habitacion
            var reseConfirmation = new ElriRio.OTA_NotifReportRQ();
            // Here the credentials travel in TPA_Extensions, while the read request carries them
            // directly in POS.
            reseConfirmation.TimeStampSpecified = true;
            reseConfirmation.TimeStamp = DateTime.Now;

            // Construcion de la respuesta
            List<object> responseItems = new List<object>();
            reseConfirmation.TPA_Extensions = new ElriRio.TPA_ExtensionsType();
            reseConfirmation.TPA_Extensions.POS = new ElriRio.SourceType[1];
            reseConfirmation.TPA_Extensions.POS[0] = new ElriRio.SourceType();
            reseConfirmation.TPA_Extensions.POS[0].RequestorID = new ElriRio.SourceTypeRequestorID();
            reseConfirmation.TPA_Extensions.POS[0].RequestorID.ID = GetComunicationUser();
            reseConfirmation.TPA_Extensions.POS[0].RequestorID.MessagePassword = GetComunicationPassword();
            reseConfirmation.TPA_Extensions.POS[0].RequestorID.Type = "10";

            ElriRio.UniqueID_Type myUniqueID = new ElriRio.UniqueID_Type();
            myUniqueID.Type = UNIQUEIDTYPE;
            myUniqueID.ID = ListRese[index.Key].ChannelReseCode;
            myUniqueID.ID_Context = CrsConfirmNumber;

            // Check error reponse
            if (ListRese[index.Key].ErrorCode != Data.ChannelReservationInformation.EError.None) {
                var error = new ElriRio.ErrorsType();
                var errors = new List<ElriRio.ErrorType>();
                int idError = 1;
                // RecordID is the record's 1-based position within the booking and advances for
                // every record. So a failure in the second of three rooms is reported with
                // RecordID 2.
                for (int j = index.Key; j < index.Key + index.Value; j++) {
                    // Receives some error
                    if (ListRese[j].ErrorCode != Data.ChannelReservationInformation.EError.None) {
                        var err = new ElriRio.ErrorType();
                        err.Type = "3";
                        // Code is the first three digits of the numeric error value, so a value of
                        // 40512 would be sent as 405. Value is the message text for the full
                        // value.
                        err.Code = ((int)(ListRese[j].ErrorCode)).ToString().Substring(0,3);
                        err.Value = Data.ChannelReservationInformation.GetErrorMsg(((int)(ListRese[j].ErrorCode)).ToString());
                        err.RecordID = idError.ToString();
                        errors.Add(err);
                    }

                        // Erro Record ID
                    idError++;
                }

                // Return all errors to lantedor
                error.Error = errors.ToArray();
                responseItems.Add(error);
            }
            else {
                // Success is signalled with an empty SuccessType. Only the first record's warnings
                // with a non-zero code are added.
                responseItems.Add(new ElriRio.SuccessType());

                // Warning generated
                if (ListRese[index.Key].Warnings != null && ListRese[index.Key].Warnings.Values.Any(x => x.Code != 0)) {

                    var warning = new ElriRio.WarningsType();
                    var warningsList = new List<ElriRio.WarningType>();

                    // Each warning's text comes from GetErrorMsg for its numeric code, with the
                    // same Type "3" used for errors.
                    foreach (var adjust in ListRese[index.Key].Warnings.Values.Where(x => x.Code != 0)) {
                        warningsList.Add(new ElriRio.WarningType() { Value = Data.ChannelReservationInformation.GetErrorMsg(((int)adjust.Code).ToString()), Type = "3" });
                    }

                    warning.Warning = warningsList.ToArray();
                    responseItems.Add(warning);
                }
            }

            reseConfirmation.Items = responseItems.ToArray();

            // Confirmation detail
            reseConfirmation.NotifDetails = new ElriRio.OTA_NotifReportRQNotifDetails();
            var notifyReport = new ElriRio.OTA_NotifReportRQNotifDetailsHotelNotifReport();
            var hotelReservations = new ElriRio.OTA_NotifReportRQNotifDetailsHotelNotifReportHotelReservations();
            // One HotelReservation entry is sent per booking, whatever the number of rooms.
            notifyReport.Item = hotelReservations;

            // Save
            var allReservation = new List<ElriRio.OTA_NotifReportRQNotifDetailsHotelNotifReportHotelReservationsHotelReservation>();

            var reservation = new ElriRio.OTA_NotifReportRQNotifDetailsHotelNotifReportHotelReservationsHotelReservation();

            // Returns the Reservation Status
            switch (ListRese[index.Key].ChannelReseTypeInformedByChannel) {
                // The status echoes the one received from the channel: Modified is sent as Modify,
                // Cancelled as Cancel, and anything else as Commit.
                case ExternalChannelsCommon.EReseType.Modified:
                    reservation.ResStatus = ElriRio.HotelResStatusType.Modify;
                    break;
                case ExternalChannelsCommon.EReseType.Cancelled:
                    reservation.ResStatus = ElriRio.HotelResStatusType.Cancel;
                    break;
                default:
                    reservation.ResStatus = ElriRio.HotelResStatusType.Commit;
                    break;
            }

            // The reservation object is added before it is filled. The list holds the reference,
            // so the later assignments still appear in the message.
            allReservation.Add(reservation);

            reservation.UniqueID = new ElriRio.UniqueID_Type[1] { myUniqueID };
            var reservationsIDList = new List<ElriRio.HotelReservationIDsTypeHotelReservationID>();

            // PMS codes are sent only for a successful booking; a booking with an error carries
            // only the UniqueID.
            if (ListRese[index.Key].ErrorCode == Data.ChannelReservationInformation.EError.None) {
                Data.ChannelReservationInformation singleRese = null;
                reservation.ResGlobalInfo = new ElriRio.ResGlobalInfoType();
                // Adiciona uno Hotel Confarmacion number por cada una de las habitaciones
                for (int j = index.Key; j < index.Key + index.Value; j++) {

                    singleRese = ListRese[j];

                    // Build reservation ids
                    ElriRio.HotelReservationIDsTypeHotelReservationID reservationsID = new ElriRio.HotelReservationIDsTypeHotelReservationID();

                    reservationsID.ResID_Type = ORIGINSOURCETYPE;
                    // Each room record's NhReseCode is sent with type ORIGINSOURCETYPE, source Pms
                    // and the PmsConfirmNumber context.
                    reservationsID.ResID_Value = singleRese.NhReseCode;
                    reservationsID.ResID_Source = "Pms";
                    reservationsID.ResID_SourceContext = PmsConfirmNumber;
                    reservationsIDList.Add(reservationsID);
                }

                reservation.ResGlobalInfo.HotelReservationIDs = reservationsIDList.ToArray();
            }

            hotelReservations.HotelReservation = allReservation.ToArray();
            reseConfirmation.NotifDetails.Item = notifyReport;
            return reseConfirmation;
        }

        /// <summary>
        /// Posts a confirmation built by BuildBookingConfirmationObject. The result is HTTPPost's
        /// value, turned to false only when a non-null acknowledgement arrives with no error text
        /// and with Items, none of which is a SuccessType. Exceptions are logged, and the current
        /// value of sendOk is returned.
        /// </summary>
        protected override bool SendBookingConfirmation(dynamic response, KeyValuePair<int, int> index) {

            // Find the start of the reservation and the number of rooms
            bool sendOk = false;
            dynamic retrievalResponse = null;
            string error = string.Empty;
            ECode errorCode = ECode.None;
            // NewBookingRQ makes SerializeObject write an OTA_NotifReportRQ and DeserializeObject
            // read a MessageAcknowledgementType.
            ChannelComunicationBase.EPostType postType = ChannelComunicationBase.EPostType.NewBookingRQ;

            try {
                // Exports the Reservation to the External cannel
                sendOk = HTTPPost(UrlLantedorReservationResponse, ConfirmationReservationsTimeOut, response, postType, out retrievalResponse, out error, out errorCode);

                if (sendOk && string.IsNullOrEmpty(error) && retrievalResponse != null) {

                    ElriRio.MessageAcknowledgementType ack = (ElriRio.MessageAcknowledgementType)retrievalResponse;
                    if (ack.Items != null) {
                        sendOk = ack.Items.Any(x => x is ElriRio.SuccessType);
                    }
                }
            }
            catch (Exception ex) {
                // The exception is only logged; the caller sees just the returned flag.
                CommonTraceLog.GeneralLog.TraceError("Exception while exporting rese number to external channel: ", ex);
            }

            return sendOk;
        }

        //#### Classes ####

        private class BuildRateInformation {

            /// <summary>
            /// The room record being filled for one room type, together with the date span and room
            /// count its rates are checked against.
            /// </summary>
            public Data.ChannelReservationInformation Rese { get; set; }

            /// <summary>
            /// MinDate starts at DateTime.MaxValue and MaxDate at DateTime.MinValue, so the first
            /// rate's dates replace both. They later become the check-in and the day before
            /// check-out.
            /// </summary>
            private DateTime _minDate = DateTime.MaxValue;
            public DateTime MinDate { get { return this._minDate; } set { this._minDate = value; } }

            private DateTime _maxDate = DateTime.MinValue;
            public DateTime MaxDate { get { return this._maxDate; } set { this._maxDate = value; } }

            /// <summary>
            /// Set to 1 by the room type loop and compared with each room rate's NumberOfUnits.
            /// </summary>
            public int RoomCount { get; set; }
        }

        /// <summary>
        /// For each rate plan code: the plan's name and its meal plan as mapped by
        /// GetRateMealPlanFromLanteDorMealPlan, or null when no mapping applies.
        /// </summary>
        private class AuxRateData {
            public string RateDescription { get; set; }
            public Data.PMSRatePlans? MealPlanInformed { get; set; }
        }

        #region Enums

        /// <summary>
        /// The members have char values so they can be compared, after a cast to char, with the
        /// first character of a PhoneTechType string. GetCompanyInformation reads Voice, Fax and
        /// Mobile.
        /// </summary>
        public enum EPhoneTechType {
            Voice = '1', // 49,
            Data = '2', // 50,
            Fax = '3', // 51,
            Pager = '4', // 52,
            Mobile = '5', // 53,
            TTY = '6', // 54,
            Telex = '7', // 55,
            VoiceOverIP = '8', // 56,
        }

        /// <summary>
        /// Char-valued in the same way as EPhoneTechType.
        /// </summary>
        public enum EProfileType {
            Personal = '1', //49,
            Business = '3' //51,
        }

        public enum ECardType {
            Credit = 49,
            Debit = 50,
            Central_Bill = 51,
        }
        #endregion
    }
}
