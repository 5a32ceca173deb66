/*
 * Converts reservation messages from an OTA-style XML channel into ChannelReservationInformation
 * records and answers the channel for each booking. BookingRetrievalCommunication posts one
 * OTA_HotelGetMsgRQ for the hotel, and DeserializeObject turns the SOAP reply into message
 * objects, raising an exception when the reply carries errors. CreateReservationList walks new
 * bookings, modifications and cancellations; each booking goes through
 * CreateChannelReservationInformation, which yields one record per physical room. It also stores
 * in ListReseIndex, for each booking, where that booking's records start and how many there are.
 * The Check*Conversion methods then flag unmapped codes on each record.
 * BuildBookingConfirmationObject and SendBookingConfirmation read those same index pairs to build
 * and post one confirmation per booking.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

using ExternalChannelsCommon;
using ExternalChannel.Data;
using ExternalChannel.CHNExceptions;
using OTA_EGDSMessages;
using MarketSegment = OTA_EGDSMessages.MarketSegment;

namespace ExternalChannel.Business
{
    /// <summary>
    /// Channel importer built on ChannelImportBase. The overrides supply endpoint URLs, timeouts,
    /// the SOAP serialization of requests and replies, and the mapping checks. The private builders
    /// read OTA elements and TPA mapping extensions into the shared reservation, customer, service
    /// and payment models. Per-hotel settings come from _hotel, held by the base class and set by
    /// the constructor through base(hotel, ...).
    /// </summary>
    public class CHN_EGDS : ChannelImportBase
    {
        #region Const

        //Unique id type
        //14	Confirmation Number
        protected const string UNIQUEIDTYPE = "14";
        //Unique id context
        protected const string CrsConfirmNumber = "e-GDS Reserve";

        //Res ID Source
        protected const string EGDSRESIDSOURCE = "e-GDS";
        /// <summary>
        /// Expected values of ResID_SpecificSource on a reservation ID. When the selected external
        /// ID carries either of them, CreateChannelReservationInformation prefixes the reservation
        /// comments with "(Reservation from &lt;value&gt;) ". No other code in this class reads
        /// them.
        /// </summary>
        protected const string EGDSEXPEDIACOLLECT = "Expedia Collect";
        protected const string EGDSEXPEDIAHOTELCOLLECT = "Hotel Collect";
        
        //Phone TechType
        //This element must appear when in the CustomerTypeTelephone element that has the PhoneTechType attribute set to the following values:
        //5 = Cell
        //1 = Phone
        //3 = Fax
        public enum EPhoneTechType
        {
            /// <summary>
            /// Each member's underlying value is a character, so casting a member to char gives the
            /// digit that is compared with the first character of a telephone's PhoneTechType
            /// string. BuildGuestInformation stores only Mobile, Voice and Fax numbers; other kinds
            /// are read and dropped.
            /// </summary>
            Voice = '1', Data = '2', Fax = '3', Pager = '4', Mobile = '5', TTY = '6', Telex = '7', VoiceOverIP = '8'
        }
        //Profile Type
        //In the one case in which the Type is Customer, the Customer reference must appear.
        //1	Personal
        //3	Business
        public enum EProfileType
        {
            Personal = '1', 
            Business = '3'
        }

        //Type
        //This element must appear when the PaymentFormType element contains a PaymentCardType element that has the CardType attribute set to 1.
        //credit card
        public enum ECardType
        {
            /// <summary>
            /// Only Credit is tested by the shown code. A guarantee card is taken only when the
            /// first character of its CardType string equals (char)Credit, so cards with type '2'
            /// or '3' are skipped while the search goes on to the next accepted guarantee.
            /// </summary>
            Credit = '1', 
            Debit = '2', 
            Central_Bill = '3'
        }
        //Id Context
        //Optional. The ID_Context attribute must contain the string FiscalNumber.
        protected const string IDCONTEXTFISCALNUMBER = "FiscalNumber";


        //1 = Customer
        //Must be 1. This case is the only case in which the Customer reference must appear. 
        //Reference to a customer in the Customers list element.
        protected const string CUSTOMER = "1";
        
        #endregion

        #region Properties

        /// <summary>
        /// Filled once in the constructor from the default configuration's pull-failure delay. No
        /// hotel-level override is read for it, unlike the URLs and timeouts below.
        /// </summary>
        protected int? EGDSDelaySecSendEmailWhenFail { get; set; }

        /// <summary>
        /// Endpoint for the retrieval request and for ImportReservationsFromFile. It is the hotel's
        /// GetPullReservations URL when that is non-empty, otherwise the default configuration's
        /// URL.
        /// </summary>
        protected string UrlEGDSGetHotelReservations { get; set; }

        /// <summary>
        /// Endpoint for confirming new bookings. SendBookingConfirmation starts with this URL and
        /// switches to the modify or cancel URL only when the response object is of the matching
        /// message type.
        /// </summary>
        protected string UrlEGDSSendHotelReservationsConfirmation { get; set;}

        protected string UrlEGDSSendHotelModifyConfirmation { get; set;}

        protected string UrlEGDSSendHotelCancelationsConfirmation { get; set;}

        /// <summary>
        /// Exposes the delay read in the constructor to the base class. It returns the nullable
        /// value as stored, so a missing default setting reaches the caller as null.
        /// </summary>
        public override int? DelaySecSendEmailWhenFail()
        {
            return EGDSDelaySecSendEmailWhenFail;
        }

        /// <summary>
        /// Timeout in the unit HTTPPost expects, passed by SendBookingConfirmation. It is the
        /// hotel's TimeOutConfirmationReservations when that is not null, otherwise the default
        /// configuration's value.
        /// </summary>
        private int ReservationsConfirmationTimeOut { get; set; }

        /// <summary>
        /// Timeout passed to HTTPPost for the retrieval request. It is the hotel's
        /// PullReservationsTimeOut when not null, else the default configuration's value.
        /// </summary>
        private int ReservationsTimeOut { get; set; }

        /// <summary>
        /// Upper bound of the message sequence requested per pull. When it is greater than zero the
        /// request asks for sequence numbers 1 to this value; zero or a negative number sends no
        /// range at all.
        /// </summary>
        private int RetrieveReservationsCount { get; set; }
        
        #endregion

        #region Integration Variables
        
        /// <summary>
        /// ID_Context value that CreateReservationList matches on cancellation unique IDs to fill
        /// NhGroupReseCode. Unique IDs with any context other than this one or CrsConfirmNumber are
        /// stored as extranet identifiers instead.
        /// </summary>
        protected string PmsConfirmNumber = "PmsConfirmNumber";

        /// <summary>
        /// Class used for aux propuses on e-gds integration
        /// </summary>
        private class BuildRateInformation
        {
            /// <summary>
            /// Working reservation for one RoomType inside one RoomStay. It collects per-day
            /// prices, rate plans, payments and services while the room rates are read. It is then
            /// cloned RoomCount × MappingRoomCount times to produce one record per physical room.
            /// </summary>
            public ChannelReservationInformation Rese { get; set; }
            /// <summary>
            /// Starting at DateTime.MaxValue makes the first room rate's effective date always
            /// smaller, so MinDate becomes the earliest effective date seen. _maxDate starts at
            /// MinValue for the mirror reason and ends as the latest expire date.
            /// </summary>
            private DateTime _minDate = DateTime.MaxValue;
            public DateTime MinDate 
            { 
                get { return _minDate; }
                set { _minDate = value; }
            }
            private DateTime _maxDate = DateTime.MinValue;
            public DateTime MaxDate 
            { 
                get { return _maxDate; }
                set { _maxDate = value; } 
            }
            /// <summary>
            /// NumberOfUnits of the RoomType element, 1 when missing or unparseable. Every RoomRate
            /// for this room type must state the same unit count, or the booking is rejected as
            /// invalid data.
            /// </summary>
            public int RoomCount { get; set; }
            /// <summary>
            /// Rooms stated by the first RoomRateMapping applied to this room type. It starts at -1
            /// meaning not yet set and becomes 1 when no mapping applies. Prices are divided by
            /// RoomCount × MappingRoomCount and the record is cloned that many times: 2 units with
            /// a mapping of 3 rooms give 6 records, each with a sixth of every daily total.
            /// </summary>
            public int MappingRoomCount { get; set; }
            public Dictionary<string, RoomRateMapping> _roomRateMappings = new Dictionary<string, RoomRateMapping>() ;
            public Dictionary<string, RoomRateMapping> RoomRateMappings { get; set; }
        }
        #endregion Integration Variables

        #region Constructed and Initialization

        /// <summary>
        /// Each of the four URLs is taken from the hotel's SpecificUrls when that entry exists and
        /// is non-empty, otherwise from defaultConfigurations. Timeouts and the retrieval count use
        /// the hotel value when it is not null. A hotel can therefore override any subset of
        /// endpoints and settings.
        /// </summary>
        public CHN_EGDS(HotelChannel hotel, ChannelConfigurationDefault defaultConfigurations, DateTime dateTimeNow, string lblVersion, string version)
            : base(hotel, dateTimeNow, lblVersion, version)
        {
            string urlReservations = string.Empty;
            string urlConfirmation = string.Empty;
            string urlModify = string.Empty;
            string urlCancelation = string.Empty;

            //Load specific urls
            if (hotel.SpecificUrls != null && hotel.SpecificUrls.Any())
            {
                // TryGetValue writes null to the out variable when the key is absent. The
                // IsNullOrEmpty tests below treat that the same as an empty configured URL, so
                // either case falls back to the default.
                hotel.SpecificUrls.TryGetValue(EUrlType.GetPullReservations, out urlReservations);
                hotel.SpecificUrls.TryGetValue(EUrlType.ConfirmNewReservationsPull, out urlConfirmation);
                hotel.SpecificUrls.TryGetValue(EUrlType.ConfirmModifyReservationsPull, out urlModify);
                hotel.SpecificUrls.TryGetValue(EUrlType.ConfirmCancelReservationsPull, out urlCancelation);
            }

            UrlEGDSGetHotelReservations = !string.IsNullOrEmpty(urlReservations) ? urlReservations : defaultConfigurations.UrlGetReservations;
            UrlEGDSSendHotelReservationsConfirmation = !string.IsNullOrEmpty(urlConfirmation) ? urlConfirmation : defaultConfigurations.UrlReservationsConfirmation;
            UrlEGDSSendHotelModifyConfirmation = !string.IsNullOrEmpty(urlModify) ? urlModify : defaultConfigurations.UrlModifyConfirmation;
            UrlEGDSSendHotelCancelationsConfirmation = !string.IsNullOrEmpty(urlCancelation) ? urlCancelation : defaultConfigurations.UrlCancelationsConfirmation;
            // The ?? operators pick the hotel setting only when it is not null. A hotel value of 0
            // is still used and is not replaced by the default.
            ReservationsTimeOut = hotel.PullReservationsTimeOut ?? defaultConfigurations.TimeOutPullReservations;
            ReservationsConfirmationTimeOut = hotel.TimeOutConfirmationReservations ?? defaultConfigurations.TimeOutConfirmationReservations;
            RetrieveReservationsCount = hotel.PullRetrieveReservationsCount ?? defaultConfigurations.PullRetrieveReservationsCount;
            EGDSDelaySecSendEmailWhenFail = defaultConfigurations.DelaySecSendEmailWhenPullFail;
        }

        #endregion Constructed and Initialization

        #region Abstract methods

        /// <summary>
        /// Get CRS creator identifier
        /// </summary>
        /// <returns></returns>
        protected override string GetCrsCreatorId()
        {
            // Fixed creator identifier returned to the base class. It does not depend on the hotel
            // or on message content.
            return "EGDS";
        }

        /// <summary>
        /// Get XML object for reservation retrieving 
        /// </summary>
        /// <param name="responseObj"></param>
        /// <returns></returns>
        public override object GetReservationsXMLObject(string responseObj)
        {
            // Parses the raw response text, extracts the OTA_HotelGetMsgRS element through
            // GetBodyElement, and deserializes only that element. When the element is not found
            // the method returns null rather than throwing; malformed XML still throws from
            // LoadXml.
            XmlDocument doc = new XmlDocument();
            // With XmlResolver set to null, LoadXml does not fetch external resources such as DTDs
            // or entities that the response text refers to.
            doc.XmlResolver = null;
            doc.LoadXml(responseObj);
            object XMLObject = null;
            
            XmlSerializer bookingSerializer = new XmlSerializer(typeof(OTA_EGDSMessages.OTA_HotelGetMsgRS));
            XmlNode reservations = GetBodyElement("OTA_HotelGetMsgRS", doc);
            UTF8Encoding encoding = new UTF8Encoding();
            if (reservations != null)
            {
                // The element's OuterXml is re-encoded to UTF-8 bytes so the serializer sees a
                // document whose root is the retrieval response, without the surrounding SOAP
                // envelope.
                MemoryStream ms = new MemoryStream(encoding.GetBytes(reservations.OuterXml));
                XMLObject = bookingSerializer.Deserialize(ms);
            }
            return XMLObject;
        }

        /// <summary>
        /// Call channel with retrieve reservations request
        /// </summary>
        /// <param name="retrievalResponse"></param>
        /// <param name="error"></param>
        /// <param name="errorCode"></param>
        /// <returns></returns>
        protected override bool BookingRetrieveCommunication(out object retrievalResponse, out string error, out ECode errorCode)
        {
            // Builds a single MessageType for this hotel and posts it to the retrieval URL. The
            // method reports success only when a response object came back. The error text and
            // error code are passed through from HTTPPost unchanged.
            retrievalResponse = null;
            errorCode = ECode.None;

            OTA_HotelGetMsgRQ request = new OTA_HotelGetMsgRQ();
            request.TimeStamp = DateTime.Now;
            request.Version = 1.0M;
            MessageType reseMessage = new MessageType();
            reseMessage.HotelCode = _hotel.ChannelHotelCode;
            reseMessage.HotelName = _hotel.ChannelHotelName;
            reseMessage.MessageType1 = "All"; // bookings, modifications or cancellations
            // Example: RetrieveReservationsCount 50 sends StartSeqNmbr "1" and EndSeqNmbr "50".
            // With 0 both attributes stay unset and the channel decides how many messages to
            // return.
            if (RetrieveReservationsCount > 0)
            {
                reseMessage.StartSeqNmbr = "1";
                reseMessage.EndSeqNmbr = RetrieveReservationsCount.ToString();
            }
            List<MessageType> messages = new List<MessageType>();
            messages.Add(reseMessage);
            request.Messages = messages.ToArray();
            // EPostType.BookingRetrievalRQ is the value SerializeObject uses to pick the
            // OTA_HotelGetMsgRQ serializer. DeserializeObject uses the same value to read the
            // OTA_HotelGetMsgRS body out of the reply.
            HTTPPost(UrlEGDSGetHotelReservations, ReservationsTimeOut, request, ChannelComunicationBase.EPostType.BookingRetrievalRQ, out retrievalResponse, out error, out errorCode);
            // A failed post that still set an error message but left the response null returns
            // false; a non-null response returns true even if error text was also set.
            return retrievalResponse != null;
        }

        /// <summary>
        /// Create serializer for the XML generated by the CreateChannelResponseSerializer method
        /// </summary>
        /// <returns></returns>
        public override XmlSerializer CreateSerializer()
        {
            // Serializer for the reservation model itself. It is separate from the channel message
            // serializer used by CreateChannelResponseSerializer.
            return new XmlSerializer(typeof(ChannelReservationInformation));
        }

        /// <summary>
        /// Parse reservation informatoion to channel object response
        /// </summary>
        /// <param name="responseObj"></param>
        /// <returns></returns>
        protected override string CreateChannelResponseSerializer(object responseObj)
        {
            // Serializes the retrieval response back to XML text with the OTA_HotelGetMsgRS type,
            // so responseObj must be an instance of that type. The reader decodes with
            // StreamReader's default encoding detection.
            XmlSerializer serializer = null;

            serializer = new XmlSerializer(typeof(OTA_EGDSMessages.OTA_HotelGetMsgRS));

            MemoryStream ms = new MemoryStream();

            serializer.Serialize(ms, responseObj);
            // The stream must be rewound after Serialize, which leaves the position at the end;
            // without it ReadToEnd would return an empty string.
            ms.Position = 0;
            StreamReader st = new StreamReader(ms);
            string XMLstr = st.ReadToEnd();
            return XMLstr;
        }

        /// <summary>
        /// Check  reservation information and apply specific option mappings
        /// </summary>
        /// <param name="reseObj"></param>
        protected override void CheckReservationConversions(ChannelReservationInformation reseObj)
        {
            //Room type convertion
            CheckRoomTypeConversion(reseObj);
            
            //reservations emails conversion
            CheckReservationEmails(reseObj);

            //Check currency
            if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)
                CheckCurrencyConversion(reseObj);

            //Check MarketSegment
            if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)
                CheckMarketSegmentConversion(reseObj);

            //Check MarketSource
            if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)
                CheckMarketSourceConversion(reseObj);

            //Check guest type
            if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)
                CheckGuestTypeConversion(reseObj);

            //Check credit card
            if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)
                CheckCreditCardConversion(reseObj);

            //Check Guarentee
            if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)
                CheckGuaranteeConversion(reseObj);

            //Check roomStays service
            if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)
                CheckServicesConversion(reseObj, reseObj.Services);

            //Check general services
            if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)
                CheckServicesConversion(reseObj, reseObj.GeneralServices);

            //Check special requests
            if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)
                CheckSpecialRequestsConversion(reseObj);

            //Check Payments
            if (reseObj.ErrorCode == ChannelReservationInformation.EError.None && reseObj.ReservationPayments != null && reseObj.ReservationPayments.Any())
                CheckPaymentConversion(reseObj, reseObj.ReservationPayments);

            //Check general Payments
            if (reseObj.ErrorCode == ChannelReservationInformation.EError.None && reseObj.GeneralReservationPayments != null && reseObj.GeneralReservationPayments.Any())
                CheckPaymentConversion(reseObj, reseObj.GeneralReservationPayments);


        }

        /// <summary>
        /// Apply mapping service on service object list
        /// </summary>
        /// <param name="reseObj"></param>
        /// <param name="services"></param>
        protected override void CheckServicesConversion(ChannelReservationInformation reseObj, List<ServiceInformation> services)
        {
            // A service is half-mapped when exactly one of NhSectionCode and NhServiceCode is
            // filled. Both empty or both filled pass. The first half-mapped service sets
            // NoNhServiceMapping if no earlier check has already set an error, and then loses both
            // codes.
            foreach (ServiceInformation service in services)
            {
                if ((!string.IsNullOrEmpty(service.NhSectionCode) && string.IsNullOrEmpty(service.NhServiceCode)) ||
                    (string.IsNullOrEmpty(service.NhSectionCode) && !string.IsNullOrEmpty(service.NhServiceCode)))
                {
                    if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)
                    {
                        // The ErrorCode == None guard keeps the first error found on the
                        // reservation. A later check never replaces an earlier, possibly more
                        // specific, code or message.
                        reseObj.ErrorCode = ChannelReservationInformation.EError.NoNhServiceMapping;
                        reseObj.ErrorMsg = "Channel section code: " + (!string.IsNullOrEmpty(service.ChannelServiceCode) ? service.ChannelServiceCode : "Empty");
                    }
                    //All services are removed!
                    service.NhSectionCode = string.Empty;
                    service.NhServiceCode = string.Empty;
                    // The loop stops at the first offending service, so services after it in the
                    // list are not examined or cleared.
                    break;
                }
            }
        }

        /// <summary>
        /// Apply room type mapping on reservation object to convert channel mapping to CWN mapping
        /// </summary>
        /// <param name="reseObj"></param>
        protected override void CheckRoomTypeConversion(ChannelReservationInformation reseObj)
        {
            // For every rate plan entry, the reservation needs both its NhRoomTypeCode and that
            // rate's NhRatePlanCode, which are filled from RoomRateMapping in
            // CreateChannelReservationInformation. When Rates is empty the loop body never runs,
            // so no error is raised even if NhRoomTypeCode is empty.
            foreach (RatesInformation rate in reseObj.Rates.Values)
            {
                if (string.IsNullOrEmpty(reseObj.NhRoomTypeCode) || string.IsNullOrEmpty(rate.NhRatePlanCode))
                {
                    if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)
                    {
                        reseObj.ErrorCode = ChannelReservationInformation.EError.NoNhRatePlanCode;
                        // Each part shows "name (code)" when a name exists and the bare code
                        // otherwise. Example: room type name Double with code DBL and a rate plan
                        // with no name gives "Channel room type: Double (DBL) Channel rate plan:
                        // <code>".
                        reseObj.ErrorMsg = "Channel room type: " + (!string.IsNullOrEmpty(reseObj.ChannelRoomTypeName) ? reseObj.ChannelRoomTypeName + " (" + reseObj.ChannelRoomTypeCode + ")" : reseObj.ChannelRoomTypeCode) +
                            " Channel rate plan: " + (!string.IsNullOrEmpty(reseObj.ChannelRatePlanName) ? reseObj.ChannelRatePlanName + " (" + reseObj.ChannelRatePlanCode + ")" : reseObj.ChannelRatePlanCode);
                    }
                    //All room rates are removed!
                    reseObj.NhRoomTypeCode = string.Empty;
                    // Stops after the first rate without a mapping; clearing NhRoomTypeCode once
                    // is enough because every rate shares it.
                    break;
                }
            }
        }
        
        /// <summary>
        /// Apply currency mapping on reservation object to convert channel mapping to CWN mapping
        /// </summary>
        /// <param name="reseObj"></param>
        protected override void CheckCurrencyConversion(ChannelReservationInformation reseObj)
        {

            // NhCurrencyCode is set only from a CurrencyMapping inside the room stay's TPA
            // mapping. Any record whose room stay lacks that mapping is flagged here, regardless
            // of the channel currency.
            if (string.IsNullOrEmpty(reseObj.NhCurrencyCode))
            {
                if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)
                {
                    reseObj.ErrorCode = ChannelReservationInformation.EError.NoNhCurrencyCode;
                    reseObj.ErrorMsg = "Channel currency: " + reseObj.ChannelCurrencyCode;
                }
            }
        }

        /// <summary>
        /// Takes hotel payment data and converts to NH payment
        /// </summary>
        /// <param name="reseObj"></param>
        /// <param name="payments"></param>
        protected virtual void CheckPaymentConversion(ChannelReservationInformation reseObj, List<ReservationPayment> payments)
        {
            // Completes each payment from hotel defaults, then validates it. The first payment
            // that fails is stripped of its section, payment code and account type, and the loop
            // stops there. A null list does nothing; the caller also skips empty lists.
            if (payments != null)
            {
                CWNHPayments paymentsManager = new CWNHPayments();
                CWNHCurrencies currencyManager = new CWNHCurrencies();
                CWNHCreditCards creditCardsManager = new CWNHCreditCards();

                foreach (ReservationPayment payment in payments)
                {
                    //If not mapping informed, uses  the property define by default in the Payment Integration type of the Channel Configurations tab.
                    if (!payment.MappingInformedByChannel)
                        payment.PMSPaymentIntegrationType = _hotel.PaymentsIntegrationType;

                    //If either the <DepositPaymentMapping> element or <SectionCode> element is not present, use <PaymentMappingDefaultSectionCode>
                    if (string.IsNullOrEmpty(payment.AlmeVoSectionCode))
                        payment.AlmeVoSectionCode = _hotel.DefaultPMSPaymentSectionCode;

                    //If either the <DepositPaymentMapping> element or <PaymentTypeCode> element is not present, use <PaymentMappingDefaultPaymentCode>
                    if (string.IsNullOrEmpty(payment.AlmeVoPaymentCode))
                        payment.AlmeVoPaymentCode = _hotel.DefaultPMSPaymentCode;

                    // The default account type is applied only when the payment will be
                    // integrated; with integration type None the account type stays null unless
                    // the channel sent one.
                    if (payment.PMSPaymentIntegrationType != EBookingChannelPaymentsIntegrationType.None)
                    {
                        //Account Type 
                        //Account Type provides the possibility to complement Payment Type Code. 
                        //Possible options: Debit, Credit, Central Bill and Conference.
                        if (payment.AlmeVoAccountType == null)
                            payment.AlmeVoAccountType = _hotel.DefaultPMSPaymentAccountType;
                    }
                    
                    // Tracks whether this payment passed both checks below; a failure in either
                    // one clears the payment's mapping fields and ends the loop.
                    Boolean paymentOK = true;

                    // With integration enabled, a payment needs section code, payment code and
                    // currency. Section and payment code can come from hotel defaults above.
                    // AlmeVoCurrency is filled only from a CurrencyMapping in
                    // BuildReservationPayments, and this method supplies no default for it.
                    if (payment.PMSPaymentIntegrationType != EBookingChannelPaymentsIntegrationType.None && (string.IsNullOrEmpty(payment.AlmeVoSectionCode) || string.IsNullOrEmpty(payment.AlmeVoPaymentCode) || string.IsNullOrEmpty(payment.AlmeVoCurrency)))
                    {
                        if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)
                        {
                            reseObj.ErrorCode = ChannelReservationInformation.EError.NoNhPaymentMapping;
                            reseObj.ErrorMsg = string.Format("Channel payment code:{0}, currency: {1}", (!string.IsNullOrEmpty(payment.ChannelPaymentType) ? payment.ChannelPaymentType : "Empty"), (!string.IsNullOrEmpty(payment.ChannelCurrency) ? payment.ChannelCurrency : "Empty"));
                        }
                        paymentOK = false;
                    }
                    else if (payment.CreditCardInformation != null && !string.IsNullOrEmpty(payment.CreditCardInformation.ChannelCreditCardCode) && string.IsNullOrEmpty(payment.CreditCardInformation.NhCreditCardCode))
                    {
                        if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)
                        {
                            reseObj.ErrorCode = ChannelReservationInformation.EError.NoNhPaymentCreditCardMapping;
                            reseObj.ErrorMsg = string.Format("Channel payment code:{0}, currency: {1}, credit card code: {2}", (!string.IsNullOrEmpty(payment.ChannelPaymentType) ? payment.ChannelPaymentType : "Empty"), (!string.IsNullOrEmpty(payment.ChannelCurrency) ? payment.ChannelCurrency : "Empty"), (!string.IsNullOrEmpty(payment.CreditCardInformation.ChannelCreditCardCode) ? payment.CreditCardInformation.ChannelCreditCardCode : "Empty"));
                        }
                        paymentOK = false;
                    }

                    // Only this payment is cleared. Earlier payments keep their values, and later
                    // payments in the list are neither defaulted nor validated because of the
                    // break.
                    if (!paymentOK)
                    {
                        payment.AlmeVoSectionCode = string.Empty;
                        payment.AlmeVoPaymentCode = string.Empty;
                        payment.AlmeVoAccountType = null;
                        break;
                    }

                }
            }

            
        }

        /// <summary>
        /// Apply credit card mapping on reservation object to convert channel mapping to CWN mapping
        /// </summary>
        /// <param name="reseObj"></param>
        protected override void CheckCreditCardConversion(ChannelReservationInformation reseObj)
        {
            // A card that arrived with a channel card code must have received an NhCreditCardCode
            // from a CreditCardMapping. A card with no channel code, or no card at all, passes.
            if (reseObj.CreditCardInformation != null && !string.IsNullOrEmpty(reseObj.CreditCardInformation.ChannelCreditCardCode) && string.IsNullOrEmpty(reseObj.CreditCardInformation.NhCreditCardCode))
            {
                if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)
                {
                    reseObj.ErrorCode = ChannelReservationInformation.EError.NoNhCreditCardCode;
                    reseObj.ErrorMsg = "Channel credit card: " + reseObj.CreditCardInformation.ChannelCreditCardCode;
                }
            }
        }

        /// <summary>
        /// Apply guarantee mapping on reservation object to convert channel mapping to CWN mapping
        /// </summary>
        /// <param name="reseObj"></param>
        protected override void CheckGuaranteeConversion(ChannelReservationInformation reseObj)
        {
            // A guarantee code sent by the channel needs a GuaranteeMapping translation.
            // Reservations with no channel guarantee code pass untouched.
            if (!string.IsNullOrEmpty(reseObj.ChannelGuaranteeCode) && string.IsNullOrEmpty(reseObj.NhGuarenteeCode))
            {
                if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)
                {
                    reseObj.ErrorCode = ChannelReservationInformation.EError.NoNhGuaranteeCode;
                    reseObj.ErrorMsg = "Channel guarantee: " + reseObj.ChannelGuaranteeCode;
                }
            }
        }

        /// <summary>
        /// Apply market segment configuration on reservation object to possible market segment conversions
        /// </summary>
        /// <param name="reseObj"></param>
        protected override void CheckMarketSegmentConversion(ChannelReservationInformation reseObj)
        {
            // Runs only when no MarketSegmentMapping filled NhMarketSegmentCode. UseDefault and
            // DefaultIfNotExist take the hotel's default code and name, while DoNotUse and
            // ChannelByCode clear them. ChannelByAutomaticMapping raises NoNhMarketSegmentCode,
            // and any other setting leaves the reservation unchanged.
            if (string.IsNullOrEmpty(reseObj.NhMarketSegmentCode))
            {
                switch (_hotel.UseReservationMarketSegment)
                {
                    case EUseReservationOrigin.UseDefault:
                        // WnhConvMarketSegmentCode is cleared in every branch that sets or blanks
                        // the segment here; only the automatic-mapping branch leaves it as it was.
                        reseObj.WnhConvMarketSegmentCode = null;
                        //reservation market origin set to time sharing
                        reseObj.NhMarketSegmentCode = _hotel.MarketSegmentCode;
                        reseObj.NhMarketSegmentName = _hotel.MarketSegmentName;
                        break;
                    case EUseReservationOrigin.DoNotUse:
                        reseObj.WnhConvMarketSegmentCode = null;
                        //reservation market origin set to empty
                        reseObj.NhMarketSegmentCode = string.Empty;
                        reseObj.NhMarketSegmentName = string.Empty;
                        break;
                    // These three settings share a case label and are told apart again below. Only
                    // ChannelByAutomaticMapping treats a missing mapping as an error; the other
                    // two fill or blank the values.
                    case EUseReservationOrigin.ChannelByAutomaticMapping:
                    case EUseReservationOrigin.DefaultIfNotExist:
                    case EUseReservationOrigin.ChannelByCode:
                        if (_hotel.UseReservationMarketSegment == EUseReservationOrigin.ChannelByAutomaticMapping)
                        {
                            CommonTraceLog.GeneralLog.TraceVerbose("NoNhMarketSegmentCode");
                            if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)
                            {
                                reseObj.ErrorCode = ChannelReservationInformation.EError.NoNhMarketSegmentCode;
                                reseObj.ErrorMsg = "Channel market segment: " + reseObj.ChannelMarketSegmentCode;
                            }
                        }
                        else if (_hotel.UseReservationMarketSegment == EUseReservationOrigin.DefaultIfNotExist)
                        {
                            reseObj.WnhConvMarketSegmentCode = null;
                            //reservation market origin set to time sharing
                            reseObj.NhMarketSegmentCode = _hotel.MarketSegmentCode;
                            reseObj.NhMarketSegmentName = _hotel.MarketSegmentName;
                        }
                        else if (_hotel.UseReservationMarketSegment == EUseReservationOrigin.ChannelByCode)
                        {
                            reseObj.WnhConvMarketSegmentCode = null;
                            //reservation market origin set to empty
                            reseObj.NhMarketSegmentCode = string.Empty;
                            reseObj.NhMarketSegmentName = string.Empty;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Apply market origin(or source) configuration on reservation object to possible market source conversions
        /// </summary>
        /// <param name="reseObj"></param>
        protected override void CheckMarketSourceConversion(ChannelReservationInformation reseObj)
        {
            // Same decision table as the market segment check, applied to the market origin fields
            // and the hotel's origin settings. It runs only when no SourceOfBusinessMapping filled
            // NhMarketOriginCode.
            if (string.IsNullOrEmpty(reseObj.NhMarketOriginCode))
            {
                switch (_hotel.UseReservationMarketOrigin)
                {
                    case EUseReservationOrigin.UseDefault:
                        reseObj.WnhConvMarketOriginCode = null;
                        //reservation market origin set to time sharing
                        reseObj.NhMarketOriginCode = _hotel.MarketOriginCode;
                        reseObj.NhMarketOriginName = _hotel.MarketOriginName;
                        break;
                    case EUseReservationOrigin.DoNotUse:
                        reseObj.WnhConvMarketOriginCode = null;
                        //reservation market origin set to empty
                        reseObj.NhMarketOriginCode = string.Empty;
                        reseObj.NhMarketOriginName = string.Empty;
                        break;
                    // As with segments, only ChannelByAutomaticMapping turns a missing origin
                    // mapping into NoNhMarketOriginCode; DefaultIfNotExist copies the hotel
                    // default and ChannelByCode blanks the code.
                    case EUseReservationOrigin.ChannelByAutomaticMapping:
                    case EUseReservationOrigin.DefaultIfNotExist:
                    case EUseReservationOrigin.ChannelByCode:
                        if (_hotel.UseReservationMarketOrigin == EUseReservationOrigin.ChannelByAutomaticMapping)
                        {
                            CommonTraceLog.GeneralLog.TraceVerbose("NoNhMarketOriginCode");
                            if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)
                            {
                                reseObj.ErrorCode = ChannelReservationInformation.EError.NoNhMarketOriginCode;
                                reseObj.ErrorMsg = "Channel market source: " + reseObj.ChannelMarketOriginCode;
                            }
                        }
                        else if (_hotel.UseReservationMarketOrigin == EUseReservationOrigin.DefaultIfNotExist)
                        {
                            reseObj.WnhConvMarketOriginCode = null;
                            //reservation market origin set to time sharing
                            reseObj.NhMarketOriginCode = _hotel.MarketOriginCode;
                            reseObj.NhMarketOriginName = _hotel.MarketOriginName;
                        }
                        else if (_hotel.UseReservationMarketOrigin == EUseReservationOrigin.ChannelByCode)
                        {
                            reseObj.WnhConvMarketOriginCode = null;
                            //reservation market origin set to empty
                            reseObj.NhMarketOriginCode = string.Empty;
                            reseObj.NhMarketOriginName = string.Empty;
                        }
                        break;
                }
            }
        }

        #endregion Abstract methods
        
        #region Private methods

        /// <summary>
        /// Get  string with loyalty info
        /// </summary>
        /// <param name="loyalty"></param>
        /// <returns></returns>
        private string GetLoyaltyInfo(CustomerTypeCustLoyalty loyalty)
        {
            // Produces "ProgramID => MembershipID", for example "P1 => 12345". An empty string
            // comes back when either part is missing, and the caller still adds a separating space
            // for it.
            string loyaltyInfo = string.Empty;
            if (!string.IsNullOrEmpty(loyalty.ProgramID) && !string.IsNullOrEmpty(loyalty.MembershipID))
                loyaltyInfo = loyalty.ProgramID + " => " + loyalty.MembershipID;
            return loyaltyInfo;
        }

        /// <summary>
        /// Get string with transport info
        /// </summary>
        /// <param name="type"></param>
        /// <param name="transportInfo"></param>
        /// <returns></returns>
        private string GetTransportInfo(string type, TransportInfoTypeTransportInfo transportInfo)
        {
            // Returns text only when the transport has an ID and a non-default Time. The short
            // date and short time follow the current culture and are joined with no space between
            // them.
            string tra = string.Empty;
            if (!string.IsNullOrEmpty(transportInfo.ID) && transportInfo.Time != default(DateTime))
                tra = type + " " + transportInfo.Type + " " + transportInfo.ID + " " + transportInfo.Time.ToShortDateString() + transportInfo.Time.ToShortTimeString();

            return tra;
        }

        /// <summary>
        /// Get account type enumeration
        /// </summary>
        /// <param name="serviceAccountType"></param>
        /// <returns></returns>
        private ExternalChannelsCommon.EAccountType GetNHAccount(OTA_EGDSMessages.EAccountType serviceAccountType)
        {
            // Maps the channel's account type to the internal enum member of the same name. Any
            // value not listed, including a new one added to the channel enum, becomes Credit.
            ExternalChannelsCommon.EAccountType result;
            switch (serviceAccountType)
            {
                case OTA_EGDSMessages.EAccountType.Debit:
                    result = ExternalChannelsCommon.EAccountType.Debit;
                    break;
                case OTA_EGDSMessages.EAccountType.Credit:
                    result = ExternalChannelsCommon.EAccountType.Credit;
                    break;
                case OTA_EGDSMessages.EAccountType.CentralBill:
                    result = ExternalChannelsCommon.EAccountType.CentralBill;
                    break;
                case OTA_EGDSMessages.EAccountType.Conference:
                    result = ExternalChannelsCommon.EAccountType.Conference;
                    break;
                case OTA_EGDSMessages.EAccountType.House:
                    result = ExternalChannelsCommon.EAccountType.House;
                    break;
                default:
                    result = ExternalChannelsCommon.EAccountType.Credit;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Get ratePlan type enumeration
        /// </summary>
        /// <param name="serviceType"></param>
        /// <returns></returns>
        private ExternalChannel.Data.PMSRatePlans GetNHType(OTA_EGDSMessages.PMSRatePlans serviceType)
        {
            // Maps the four named meal plans one to one. RoomOnly and any unknown value both fall
            // to the default branch and give RoomOnly.
            ExternalChannel.Data.PMSRatePlans result;
            switch (serviceType)
            {
                case OTA_EGDSMessages.PMSRatePlans.BedBreakfast:
                    result = ExternalChannel.Data.PMSRatePlans.BedBreakfast;
                    break;
                case OTA_EGDSMessages.PMSRatePlans.HalfBoard:
                    result = ExternalChannel.Data.PMSRatePlans.HalfBoard;
                    break;
                case OTA_EGDSMessages.PMSRatePlans.FullBoard:
                    result = ExternalChannel.Data.PMSRatePlans.FullBoard;
                    break;
                case OTA_EGDSMessages.PMSRatePlans.AllInclusive:
                    result = ExternalChannel.Data.PMSRatePlans.AllInclusive;
                    break;
                default:
                    result = ExternalChannel.Data.PMSRatePlans.RoomOnly;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Create service information object
        /// </summary>
        /// <param name="channelService"></param>
        /// <param name="error"></param>
        /// <returns></returns>
        private ServiceInformation BuildService(ServiceType channelService, int decimalPlaces, out ChannelReservationInformation.EError error)
        {
            // Copies one channel service into a ServiceInformation: RPH, inclusion flag, the first
            // price's totals, quantity, the last ServiceMapping found, date span and comment text.
            // Any exception, such as a non-numeric DecimalPlaces, makes the method return null
            // with ChannelReservationInvalidServiceInformation in error.
            ServiceInformation service = new ServiceInformation();
            error = ChannelReservationInformation.EError.None;
            try
            {
                service.RPH = !string.IsNullOrEmpty(channelService.ServiceRPH) ? channelService.ServiceRPH : string.Empty;
                // A service counts as included in the rate only when Inclusive was sent and is
                // true; a missing attribute means not included, so it then needs a price.
                service.IncludedOnRate = channelService.InclusiveSpecified && channelService.Inclusive;
                if (channelService.Price != null && channelService.Price.Length > 0)
                {
                    // Only the first Price entry is read. DecimalPlaces there overrides the
                    // caller's value, and Math.Round on decimals rounds half to even: 2.345 at 2
                    // places gives 2.34, 2.355 gives 2.36.
                    service.DecimalPlaces = !string.IsNullOrEmpty(channelService.Price[0].Total.DecimalPlaces) ? Int32.Parse(channelService.Price[0].Total.DecimalPlaces) : decimalPlaces;
                    if (channelService.Price[0].Total.AmountBeforeTaxSpecified)
                        service.PriceBeforeTax = Math.Round(channelService.Price[0].Total.AmountBeforeTax, service.DecimalPlaces);
                    if (channelService.Price[0].Total.AmountAfterTaxSpecified)
                        service.PriceAfterTax = Math.Round(channelService.Price[0].Total.AmountAfterTax, service.DecimalPlaces);
                }
                int quantity = 1;
                // A missing or non-numeric quantity keeps the default of 1.
                if (!Int32.TryParse(channelService.Quantity, out quantity))
                    quantity = 1;
                service.Quantity = quantity;

                //NH Mapping
                if (channelService.TPA_Extensions != null && channelService.TPA_Extensions.Items != null)
                {
                    // Every ServiceMapping in every TPAMapping is applied in turn, so when several
                    // exist the last one found wins for code and name fields. Optional fields are
                    // overwritten only when their Specified flag is set.
                    foreach (TPAMapping tpaMapping in channelService.TPA_Extensions.Items.Where(x => x is TPAMapping))
                    {
                        if (tpaMapping.Items != null)
                        {
                            foreach (ServiceMapping serviceMapping in tpaMapping.Items.Where(x => x is ServiceMapping))
                            {
                                service.NhSectionCode = serviceMapping.SectionCode;
                                service.NhServiceCode = serviceMapping.ServiceCode;
                                service.NhSectionName = serviceMapping.SectionName;
                                service.NhServiceName = serviceMapping.ServiceName;
                                if (serviceMapping.AccountTypeSpecified)
                                    service.NhAccount = GetNHAccount(serviceMapping.AccountType);
                                if (serviceMapping.TypeSpecified)
                                    service.NhType = GetNHType(serviceMapping.Type);
                                if (serviceMapping.DailySpecified)
                                    service.NHDaily = serviceMapping.Daily;
                                if (serviceMapping.ReservationRatePlanCodeSpecified)
                                    service.NhReservationMealPlan = GetNHType(serviceMapping.ReservationRatePlanCode);
                            }
                        }
                    }
                }
                
                // Comments start with the pricing type name, such as the enum member's text, and
                // then receive the guest summary and named comments.
                service.Comments = channelService.ServicePricingTypeSpecified ? channelService.ServicePricingType.ToString() : string.Empty;
                string guestsInfo = string.Empty;
                if (channelService.ServiceDetails != null)
                {
                    if (channelService.ServiceDetails.TimeSpan != null)
                    {
                        // DaysCount is 1 for a same-day span and the night count otherwise, e.g. 2
                        // for a start on day 10 and an end on day 12.
                        // CreateChannelReservationInformation later resets it to 1 before
                        // validating dates.
                        service.Date = channelService.ServiceDetails.TimeSpan.Start;

                        //Adding Service Days
                        service.DaysCount = (channelService.ServiceDetails.TimeSpan.End.Date.Equals(channelService.ServiceDetails.TimeSpan.Start.Date)) ? 1 : (channelService.ServiceDetails.TimeSpan.End.Date - channelService.ServiceDetails.TimeSpan.Start.Date).Days;
                    }

                    if (channelService.ServiceDetails.GuestCounts != null && channelService.ServiceDetails.GuestCounts.GuestCount != null && channelService.ServiceDetails.GuestCounts.GuestCount.Length > 0)
                    {
                        // The summary writes each count directly followed by its label, e.g. two
                        // adults and one child give "(2Adults 1Childs )". A count whose age code
                        // matches none of the three constants appears with no label.
                        guestsInfo = "(";
                        foreach (GuestCountTypeGuestCount guestCount in channelService.ServiceDetails.GuestCounts.GuestCount)
                        {
                            guestsInfo += guestCount.Count;
                            if (guestCount.AgeQualifyingCode == AdultCode)
                                guestsInfo += "Adults ";
                            else if (guestCount.AgeQualifyingCode == ChildCode)
                                guestsInfo += "Childs ";
                            else if (guestCount.AgeQualifyingCode == BabieCode)
                                guestsInfo += "Babies ";
                        }
                        guestsInfo += ")";
                    }

                    service.Comments += guestsInfo;
                    if (channelService.ServiceDetails.Comments != null && channelService.ServiceDetails.Comments.Length > 0)
                    {
                        string sComment = string.Empty;
                        // Only comments with a Name are included; GetServiceComment turns each
                        // into "Name: text" and they are appended with a leading space.
                        foreach (CommentTypeComment comment in channelService.ServiceDetails.Comments.Where(x => !string.IsNullOrEmpty(x.Name)))
                        {
                            sComment = GetServiceComment(comment);
                            service.Comments += !string.IsNullOrEmpty(sComment) ? " " + sComment : string.Empty;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The partially filled service is discarded; CreateChannelReservationInformation
                // checks the error before using the returned object.
                error = ChannelReservationInformation.EError.ChannelReservationInvalidServiceInformation;
                service = null;
            }
            return service;

        }

        /// <summary>
        /// Get string for service comment
        /// </summary>
        /// <param name="comment"></param>
        /// <returns></returns>
        private string GetServiceComment(CommentTypeComment comment)
        {
            // Joins the texts of all FormattedTextTextType items, each preceded by a space, after
            // "Name:". Example: Name "Note" with texts "late" and "quiet" gives "Note: late
            // quiet". With no texts only the name is returned.
            string comm = string.Empty;

            if (comment.Items != null)
            {

                foreach (FormattedTextTextType formattedText in comment.Items.Where(x => x is FormattedTextTextType))
                    comm += !string.IsNullOrEmpty(formattedText.Value) ? " " + formattedText.Value : string.Empty;
            }

            comm = !string.IsNullOrEmpty(comm) ? comment.Name + ":" + comm : comment.Name;

            return comm;
        }

        /// <summary>
        /// Get nh type service enumeration
        /// </summary>
        /// <param name="ratePlan"></param>
        /// <returns></returns>
        private ExternalChannel.Data.PMSRatePlans GetPMSRatePlan(OTA_EGDSMessages.PMSRatePlans ratePlan)
        {
            // Converts the mapped meal plan of a room rate mapping into the internal enum. Unknown
            // values fall back to RoomOnly, like GetNHType.
            switch (ratePlan)
            {
                case OTA_EGDSMessages.PMSRatePlans.RoomOnly:
                    return ExternalChannel.Data.PMSRatePlans.RoomOnly;
                case OTA_EGDSMessages.PMSRatePlans.BedBreakfast:
                    return ExternalChannel.Data.PMSRatePlans.BedBreakfast;
                case OTA_EGDSMessages.PMSRatePlans.HalfBoard:
                    return ExternalChannel.Data.PMSRatePlans.HalfBoard;
                case OTA_EGDSMessages.PMSRatePlans.FullBoard:
                    return ExternalChannel.Data.PMSRatePlans.FullBoard;
                case OTA_EGDSMessages.PMSRatePlans.AllInclusive:
                    return ExternalChannel.Data.PMSRatePlans.AllInclusive;
                default:
                    return ExternalChannel.Data.PMSRatePlans.RoomOnly;
            }
        }

        /// <summary>
        /// Builds reservation guest information object
        /// </summary>
        /// <param name="resGuest"></param>
        /// <returns></returns>
        protected CustomerInformation BuildGuestInformation(ResGuestType resGuest, out ChannelReservationInformation.EError guestError)
        {
            // Builds one customer from the first profile whose ProfileType1 equals CUSTOMER. The
            // loop stops at that profile even if it has no Customer element, and then the method
            // returns null with no error. An error is set only when both resulting names are
            // blank.
            CustomerInformation customer = null;
            guestError = ChannelReservationInformation.EError.None;
            string transport = string.Empty;
            string loyaltyInfo = string.Empty;
            if (resGuest.ArrivalTransport != null)
            {
                transport = GetTransportInfo(" Arrival transport:", resGuest.ArrivalTransport.TransportInfo);
            }
            if (resGuest.DepartureTransport != null)
            {
                transport += GetTransportInfo(" Departure transport:", resGuest.DepartureTransport.TransportInfo);
            }

            if (resGuest.Profiles != null)
            {
                foreach (ProfilesTypeProfileInfo profileInfo in resGuest.Profiles)
                {
                    // The loop break at the end of this block means only the first customer-type
                    // profile is ever read; later profiles of the same guest are ignored.
                    if (profileInfo.Profile != null && CUSTOMER.ToString() == profileInfo.Profile.ProfileType1)
                    {
                        if (profileInfo.Profile.Customer != null)
                        {
                            customer = new CustomerInformation();
                            if (!string.IsNullOrEmpty(resGuest.ResGuestRPH))
                                customer.GuestRPH = resGuest.ResGuestRPH;
                            // Only the first PersonName entry is read. Given names are trimmed and
                            // joined with single spaces after empty entries are dropped.
                            if (profileInfo.Profile.Customer.PersonName != null && profileInfo.Profile.Customer.PersonName[0] != null)
                            {
                                if (profileInfo.Profile.Customer.PersonName[0].GivenName != null && profileInfo.Profile.Customer.PersonName[0].GivenName.Any())
                                    customer.GuestName = string.Join(" ", profileInfo.Profile.Customer.PersonName[0].GivenName.Where(x => !string.IsNullOrEmpty(x)).Select(x => x.Trim()));
                                // The last name falls back to the given name when the surname is
                                // blank. Example: given "Ana Maria" and no surname give both names
                                // "Ana Maria"; no given name and surname "Lopez" give "Lopez"
                                // twice after the next line.
                                customer.GuestLastName = !string.IsNullOrEmpty(profileInfo.Profile.Customer.PersonName[0].Surname) && !string.IsNullOrEmpty(profileInfo.Profile.Customer.PersonName[0].Surname.Trim()) ? profileInfo.Profile.Customer.PersonName[0].Surname : !string.IsNullOrEmpty(customer.GuestName) ? customer.GuestName.Trim() : string.Empty;
                                if (string.IsNullOrEmpty(customer.GuestName) || string.IsNullOrEmpty(customer.GuestName.Trim()))
                                    customer.GuestName = customer.GuestLastName;
                                customer.ChannelNamePrefix = (profileInfo.Profile.Customer.PersonName[0].NamePrefix != null && profileInfo.Profile.Customer.PersonName[0].NamePrefix.Length > 0) ? profileInfo.Profile.Customer.PersonName[0].NamePrefix[0] : string.Empty;
                            }

                             //get mapping informationfor specific tpamappings
                            if (!string.IsNullOrEmpty(customer.ChannelNamePrefix))
                            {
                                //NH Specific Mappings
                                if (profileInfo.Profile.Customer.TPA_Extensions != null && profileInfo.Profile.Customer.TPA_Extensions.Items != null)
                                {
                                    // The customer title mapping is looked up only when the
                                    // channel sent a name prefix, and only in the first TPAMapping
                                    // whose ID equals TPAMAPPINGID.
                                    TPAMapping eGdsTpaMapping = (TPAMapping)profileInfo.Profile.Customer.TPA_Extensions.Items.FirstOrDefault(x => x is TPAMapping);
                                    if (eGdsTpaMapping != null && eGdsTpaMapping.ID == TPAMAPPINGID && eGdsTpaMapping.Items != null)
                                    {
                                        CustomerMapping customerMapping = (CustomerMapping)eGdsTpaMapping.Items.FirstOrDefault(x => x is CustomerMapping);
                                        if (customerMapping != null)
                                            customer.NhNamePrefix = customerMapping.CustomerTitle;
                                    }
                                }
                            }

                            // Female and Transsexual map to Female, Male and Transgender to Male.
                            // Any other specified value leaves Gender at its default.
                            if (profileInfo.Profile.Customer.GenderSpecified && profileInfo.Profile.Customer.Gender != DocumentTypeGender.None)
                            {
                                switch (profileInfo.Profile.Customer.Gender)
                                {
                                    case DocumentTypeGender.Female:
                                    case DocumentTypeGender.Transsexual:
                                        customer.Gender = eGender.Female;
                                        break;
                                    case DocumentTypeGender.Male:
                                    case DocumentTypeGender.Transgender:
                                        customer.Gender = eGender.Male;
                                        break;
                                }
                            }

                            if (profileInfo.Profile.Customer.Telephone != null)
                            {
                                foreach (CustomerTypeTelephone telephone in profileInfo.Profile.Customer.Telephone)
                                {
                                    // Only the first character of PhoneTechType is compared. A
                                    // later phone of the same kind overwrites an earlier one, so
                                    // the last mobile, voice or fax number in the list is kept.
                                    if (telephone.PhoneTechType != null && telephone.PhoneTechType[0] == ((char)EPhoneTechType.Mobile))
                                    {
                                        customer.CellPhone = telephone.PhoneNumber;
                                    }
                                    else if (telephone.PhoneTechType != null && telephone.PhoneTechType[0] == ((char)EPhoneTechType.Voice))
                                    {
                                        customer.Telephone = telephone.PhoneNumber;
                                    }
                                    else if (telephone.PhoneTechType != null && telephone.PhoneTechType[0] == ((char)EPhoneTechType.Fax))
                                    {
                                        customer.Fax = telephone.PhoneNumber;
                                    }
                                    else
                                    {
                                        //Pager,TTY, Telex, VoiceOverIP, Data
                                    }
                                }
                            }
                            
                            if (profileInfo.Profile.Customer.Email != null)
                            {
                                //With value
                                CustomerTypeEmail email = profileInfo.Profile.Customer.Email.FirstOrDefault(x => !string.IsNullOrEmpty(x.Value)); //There is more than one email sent, only the first with value is used
                                // When the list holds no non-empty address, Email becomes an empty
                                // string rather than staying null.
                                customer.Email = email != null ? email.Value : string.Empty;
                            }
                            if (profileInfo.Profile.Customer.Address != null)
                            {
                                // Every address is read in order and each present field overwrites
                                // the previous one. The result can mix fields from different
                                // addresses: a postal code from the first address survives if the
                                // second has none.
                                foreach (CustomerTypeAddress address in profileInfo.Profile.Customer.Address)
                                {
                                    if (address.CompanyName != null)
                                        customer.Company = address.CompanyName.Value;
                                    if (address.AddressLine != null)
                                    {
                                        List<string> addLine = new List<string>(address.AddressLine);
                                        customer.Address = string.Join(" ", addLine.Where(x => !string.IsNullOrEmpty(x)).Select(x => x.Trim()));
                                    }
                                    if (!string.IsNullOrEmpty(address.PostalCode))
                                        customer.PostalCode = !string.IsNullOrEmpty(address.PostalCode) ? address.PostalCode.Trim() : string.Empty;
                                    if (!string.IsNullOrEmpty(address.CityName) || address.StateProv != null)
                                    {
                                        List<string> locationAux = new List<string>();
                                        locationAux.Add(address.CityName);
                                        if (address.StateProv != null)
                                        locationAux.Add(string.Join(" ", new string[] { address.StateProv.Value, address.StateProv.StateCode }));
                                        customer.Location = string.Join(" ", locationAux.Where(x => !string.IsNullOrEmpty(x)).Select(x => x.Trim()));
                                    }
                                    if (address.CountryName != null)
                                    {
                                        customer.ChannelCountryCode = address.CountryName.Value;
                                        customer.NhCountryCode = address.CountryName.Code;
                                    }
                                }
                            }
                            if (profileInfo.Profile.Customer.CustLoyalty != null)
                            {
                                foreach (CustomerTypeCustLoyalty loyalty in profileInfo.Profile.Customer.CustLoyalty)
                                    loyaltyInfo = loyaltyInfo + " " + GetLoyaltyInfo(loyalty);
                            }

                            if (resGuest.PrimaryIndicatorSpecified)
                                customer.PrimaryIndicator = resGuest.PrimaryIndicator;

                            //Adds extra info on comments
                            if (!string.IsNullOrEmpty(transport) || !string.IsNullOrEmpty(loyaltyInfo))
                            {
                                // Example: Ana Lopez with a flight arrival and no loyalty gives
                                // "(Ana Lopez  Arrival transport: ... ; ) ". The text is appended,
                                // so earlier comment text is kept.
                                customer.Comments += "(" + customer.GuestName + " " + customer.GuestLastName + " " + (!string.IsNullOrEmpty(transport) ? transport + "; " : string.Empty) + (!string.IsNullOrEmpty(loyaltyInfo) ? " Loyalty information: " + loyaltyInfo : string.Empty) + ") ";
                            }

                            //CWNH Specific
                            if (string.IsNullOrEmpty(customer.GuestName.Trim()) && string.IsNullOrEmpty(customer.GuestLastName.Trim()))
                            {
                                // A guest left with no usable name makes the whole reservation
                                // invalid; the caller turns this error into the reservation's
                                // error code.
                                guestError = ChannelReservationInformation.EError.ChannelReservationInvalidGuestData;
                                customer = null;
                            }
                        }
                        break;
                    }
                }
            }



            return customer;
        }

        /// <summary>
        /// Builds credit card information object
        /// </summary>
        /// <param name="channelCreditCard"></param>
        /// <returns></returns>
        protected CreditCardInformation BuildCreditCardInformation(PaymentCardType channelCreditCard)
        {
            // Copies the card code, number, holder name and series code, then derives the expiry
            // date. Only a failure outside the expiry block reaches the outer catch, and that
            // exception is passed on to the caller.
            CreditCardInformation cardInfomation = new CreditCardInformation();
            try
            {
                cardInfomation.ChannelCreditCardCode = channelCreditCard.CardCode;
                cardInfomation.CreditCardNumber = channelCreditCard.CardNumber;
                cardInfomation.CreditCardName = channelCreditCard.CardHolderName;
                cardInfomation.CreditCardCvc = channelCreditCard.SeriesCode;
                
                //mmyy
                try
                {
                    // ExpireDate is read as MMYY. Example: "0226" gives month 2 of year 2026;
                    // adding one month and subtracting a day yields the last day of February, 28
                    // or 29 depending on the year.
                    Int32 m = Int32.Parse(channelCreditCard.ExpireDate.Substring(0, 2));
                    Int32 y = 2000 + Int32.Parse(channelCreditCard.ExpireDate.Substring(2, 2));
                    DateTime expirationDateAux = new DateTime(y, m, 1);
                    expirationDateAux = expirationDateAux.AddMonths(1);
                    expirationDateAux = expirationDateAux.AddDays(-1);
                    cardInfomation.CreditCardExpirationDate = expirationDateAux.Date;
                }
                catch
                {
                    // A missing, short or non-numeric expiry, or a month outside 1 to 12, leaves
                    // the date null and keeps the rest of the card data.
                    cardInfomation.CreditCardExpirationDate = null;
                }
            }
            catch (Exception ex)
            {
                cardInfomation = null;
                throw ex;
            }
            return cardInfomation;
        }

        /// <summary>
        /// Builds reservation payment information object
        /// </summary>
        /// <param name="depositPayments"></param>
        /// <returns></returns>
        protected virtual List<ReservationPayment> BuildReservationPayments(RequiredPaymentsTypeGuaranteePayment[] depositPayments, int decimalPlaces, out ChannelReservationInformation.EError paymentError)
        {
            // Builds one ReservationPayment per deposit whose AmountPercent has a specified
            // positive amount and which accepts at least one payment form. Any exception,
            // including an invalid invoice, returns null with
            // ChannelReservationsInvalidPaymentInformation. When no deposit qualifies, an empty
            // list comes back with no error.
            paymentError = ChannelReservationInformation.EError.None;
            ReservationPayment payment = null;
            List<ReservationPayment> payments = new List<ReservationPayment>();

            try
            {
                if(depositPayments != null && depositPayments.Any(x => x.AmountPercent != null && x.AmountPercent.AmountSpecified && x.AmountPercent.Amount > 0M && x.AcceptedPayments != null && x.AcceptedPayments.Any(y => y.Item != null)))
                {
                    foreach (RequiredPaymentsTypeGuaranteePayment deposit in depositPayments.Where(x => x.AmountPercent != null && x.AmountPercent.AmountSpecified && x.AmountPercent.Amount > 0M && x.AcceptedPayments != null && x.AcceptedPayments.Any(y => y.Item != null)))
                    {
                        payment = new ReservationPayment();
                        payments.Add(payment);

                        if (deposit.AcceptedPayments != null && deposit.AcceptedPayments.Any(x => x.Item != null))
                        {
                            // When a deposit accepts several forms, only one sets the type: bank
                            // account first, then cash, voucher, direct bill and payment card. The
                            // reference is taken from the first item of the chosen kind.
                            if (deposit.AcceptedPayments.Any(x => (x.Item != null && x.Item is BankAcctType)))
                            {
                                payment.ChannelPaymentType = "BankAcct";
                                payment.PaymentType = EPaymentType.BankAcct;
                                payment.ChannelPaymentReference = ((BankAcctType)(deposit.AcceptedPayments.FirstOrDefault(x => x.Item != null && x.Item is BankAcctType).Item)).BankAcctName;
                            }
                            else if (deposit.AcceptedPayments.Any(x => x.Item != null && x.Item is PaymentFormTypeCash))
                            {
                                payment.ChannelPaymentType = "Cash";
                                payment.PaymentType = EPaymentType.Cash;
                            }
                            else if (deposit.AcceptedPayments.Any(x => x.Item != null && x.Item is PaymentFormTypeVoucher))
                            {
                                payment.ChannelPaymentType = "Voucher";
                                payment.PaymentType = EPaymentType.Voucher;
                                payment.ChannelPaymentReference = ((PaymentFormTypeVoucher)(deposit.AcceptedPayments.FirstOrDefault(x => x.Item != null && x.Item is PaymentFormTypeVoucher).Item)).SeriesCode;
                            }
                            else if (deposit.AcceptedPayments.Any(x => x.Item != null && x.Item is DirectBillType))
                            {
                                payment.ChannelPaymentType = "DirectBill";
                                payment.PaymentType = EPaymentType.DirectBill;
                                payment.ChannelPaymentReference = ((DirectBillType)(deposit.AcceptedPayments.FirstOrDefault(x => x.Item != null && x.Item is DirectBillType).Item)).DirectBill_ID;
                            }
                            else if (deposit.AcceptedPayments.Any(x => x.Item != null && x.Item is PaymentCardType))
                            {
                                payment.ChannelPaymentType = "PaymentCard";
                                payment.PaymentType = EPaymentType.PaymentCard;
                                PaymentCardType card = (PaymentCardType)(deposit.AcceptedPayments.FirstOrDefault(x => x.Item != null && x.Item is PaymentCardType).Item);
                                payment.CreditCardInformation = BuildCreditCardInformation(card);
                            }

                            // AmountPercent.Amount is used as the payment value, rounded to the
                            // caller's decimal places; the currency is the channel code, and its
                            // mapping comes from the TPA block below.
                            payment.PaymentValue = Math.Round(deposit.AmountPercent.Amount, decimalPlaces);
                            payment.ChannelCurrency = deposit.AmountPercent.CurrencyCode;

                            //NH Mapping
                            if (deposit.TPA_Extensions != null && deposit.TPA_Extensions.Items != null && deposit.TPA_Extensions.Items.Any())
                            {
                                TPAMapping tpaMapping = (TPAMapping)deposit.TPA_Extensions.Items.FirstOrDefault(x => x is TPAMapping);
                                // Mappings are read only from the first TPAMapping, and only when
                                // its ID equals TPAMAPPINGID and it has items. Any other mapping
                                // block on the deposit is ignored.
                                if (tpaMapping != null && tpaMapping.ID == TPAMAPPINGID && tpaMapping.Items != null && tpaMapping.Items.Any())
                                {
                                    //Mapping currency
                                    if (!string.IsNullOrEmpty(payment.ChannelCurrency))
                                    {
                                        CurrencyMapping currencyMapping = (CurrencyMapping)tpaMapping.Items.FirstOrDefault(x => x is CurrencyMapping);
                                        if (currencyMapping != null)
                                            payment.AlmeVoCurrency = currencyMapping.value;
                                    }

                                    //Mapping credit Card
                                    if (deposit.AcceptedPayments.Any(x => x.Item != null && x.Item is PaymentCardType))
                                    {
                                        CreditCardMapping creditCardMapping = (CreditCardMapping)tpaMapping.Items.FirstOrDefault(x => x is CreditCardMapping);
                                        if (creditCardMapping != null)
                                        {
                                            // The card mapping can create CreditCardInformation
                                            // when none exists. CheckPaymentConversion then sees
                                            // an Nh code with no channel code and does not flag
                                            // the payment.
                                            if (payment.CreditCardInformation == null)
                                                payment.CreditCardInformation = new CreditCardInformation();
                                            payment.CreditCardInformation.NhCreditCardCode = creditCardMapping.value;
                                            payment.CreditCardInformation.NhCreditCardName = creditCardMapping.name;
                                        }
                                    }

                                    //Mapping payment
                                    DepositPaymentMapping depositMapping = (DepositPaymentMapping)tpaMapping.Items.FirstOrDefault(x => x is DepositPaymentMapping);
                                    if (depositMapping != null)
                                    {
                                        if (depositMapping.PaymentIntegrationTypeSpecified)
                                        {
                                            // The channel value is converted by member name. A
                                            // name with no matching internal member makes
                                            // Enum.Parse throw, and the catch below turns that
                                            // into the payment-information error for the whole
                                            // list.
                                            payment.PMSPaymentIntegrationType = (EBookingChannelPaymentsIntegrationType)Enum.Parse(typeof(EBookingChannelPaymentsIntegrationType), depositMapping.PaymentIntegrationType.ToString(), false);
                                            payment.MappingInformedByChannel = true;
                                        }
                                        payment.AlmeVoPaymentCode = depositMapping.PaymentTypeCode;
                                        payment.AlmeVoSectionCode = depositMapping.PaymentSectionCode;
                                        if (depositMapping.AccountTypeSpecified)
                                            payment.AlmeVoAccountType = (ExternalChannelsCommon.EAccountType)Enum.Parse(typeof(ExternalChannelsCommon.EAccountType), depositMapping.AccountType.ToString(), false);
                                        if (depositMapping.ProfileInfo != null)
                                        {
                                            ChannelReservationInformation.EError invoiceDataError = ChannelReservationInformation.EError.None;
                                            PaymentInvoiceInformation invoiceInfo = BuildInvoiceInformation(depositMapping.ProfileInfo, out invoiceDataError);
                                            // An invoice error is turned into an exception so the
                                            // catch drops every payment in this call, not just the
                                            // one with bad invoice data.
                                            if (invoiceDataError != ChannelReservationInformation.EError.None)
                                            {
                                                throw new Exception("Invalid invoice information");
                                            }
                                            payment.InvoiceInformation = invoiceInfo;
                                        }
                                        
                                    }
                                }
                            }
                        }
                    }
                }

            }
            catch (Exception e)
            {
                paymentError = ChannelReservationInformation.EError.ChannelReservationsInvalidPaymentInformation;
                payments = null;
            }
            return payments;
            
        }

        /// <summary>
        /// Builds reservation payment invoice information object
        /// </summary>
        /// <param name="profileInfo"></param>
        /// <returns></returns>
        protected PaymentInvoiceInformation BuildInvoiceInformation(ProfilesTypeProfileInfo profileInfo, out ChannelReservationInformation.EError invoiceError)
        {
            // Fills invoice data from a payment mapping profile. The fiscal number comes from a
            // UniqueID of Type "1" with the FiscalNumber context. Name, emails and address are
            // read only when the customer has at least one address. Any exception returns null
            // with ChannelReservationsInvalidPaymentInformation.
            PaymentInvoiceInformation invoiceInfo = new PaymentInvoiceInformation();
            invoiceError = ChannelReservationInformation.EError.None;

            try
            {
                //Fiscal Number
                if (profileInfo.UniqueID != null && profileInfo.UniqueID.Any(x => x.Type == "1" && x.ID_Context == IDCONTEXTFISCALNUMBER))
                {
                    // The first UniqueID matching both Type and ID_Context supplies the fiscal
                    // number; later matches are ignored.
                    invoiceInfo.FiscalNumber = profileInfo.UniqueID.First(x => x.Type == "1" && x.ID_Context == IDCONTEXTFISCALNUMBER).ID;
                }

                //Customer
                if (profileInfo.Profile.Customer.Address != null && profileInfo.Profile.Customer.Address.Any())
                {

                    //PersonName
                    PersonNameType personName = profileInfo.Profile.Customer.PersonName.FirstOrDefault(x => x.GivenName != null && x.GivenName.Any());
                    // Only the first non-empty given name of the first PersonName with given names
                    // is used; the surname is not copied to the invoice.
                    if (personName != null)
                        invoiceInfo.Name = personName.GivenName.FirstOrDefault(x => !string.IsNullOrEmpty(x));

                    //Email
                    if (profileInfo.Profile.Customer.Email != null && profileInfo.Profile.Customer.Email.Any(x => !string.IsNullOrEmpty(x.Value)))
                    {
                        // All non-empty emails are trimmed and joined with semicolons, unlike the
                        // guest record, which keeps only the first one.
                        invoiceInfo.Email = string.Join(";", profileInfo.Profile.Customer.Email.Where(x => !string.IsNullOrEmpty(x.Value)).Select(x => x.Value.Trim()));
                    }
                    //Address
                    //Gets first address
                    CustomerTypeAddress address = profileInfo.Profile.Customer.Address.FirstOrDefault();
                    if(address != null)
                    {
                        // Only the first address is used. A null AddressLine makes the List
                        // constructor throw, and the catch below turns that into the
                        // payment-information error.
                        List<string> addLine = new List<string>(address.AddressLine);
                        invoiceInfo.Address = string.Join(" ", addLine.Where(x => !string.IsNullOrEmpty(x)).Select(x => x.Trim()));
                        invoiceInfo.City = !string.IsNullOrEmpty(address.CityName) ? address.CityName.Trim() : null;
                        invoiceInfo.PostalCode = !string.IsNullOrEmpty(address.PostalCode) ? address.PostalCode.Trim() : null;
                        if (address.StateProv != null)
                            invoiceInfo.State = !string.IsNullOrEmpty(address.StateProv.StateCode) ? address.StateProv.StateCode.Trim() : null;
                        if (address.CountryName != null)
                        {
                            // The invoice receives the country code attribute, not the country
                            // name value.
                            invoiceInfo.Country = address.CountryName.Code;
                        }
                    }
                    
                }
              
            }
            catch (Exception e)
            {
                invoiceError = ChannelReservationInformation.EError.ChannelReservationsInvalidPaymentInformation;
                invoiceInfo = null;
            }
            return invoiceInfo;

        }

        /// <summary>
        /// Get reservation type
        /// </summary>
        /// <param name="hotelReservation"></param>
        /// <returns></returns>
        protected virtual EReseType GetChannelReservationType(HotelReservationType hotelReservation)
        {
            // A HotelResModify element gives Modified and anything else gives New. Cancellations
            // never pass through here; CreateReservationList builds them directly.
            EReseType type = EReseType.New;
            HotelResModifyTypeHotelResModify modified = hotelReservation as HotelResModifyTypeHotelResModify;
            if (modified != null)
            {
                type = EReseType.Modified;
            }
            else
            {
                type = EReseType.New;
            }
            return type;
        }

        /// <summary>
        /// ById - MarketSegment
        /// Sets channel MarketSegmentCode
        /// </summary>
        /// <param name="rese"></param>
        /// <param name="market"></param>
        protected void SetChannelMarketSegment(ChannelReservationInformation rese, MarketSegment market)
        {
            // The element's text value is preferred over its MarketSegmentCode attribute. When
            // both are null the channel code becomes null, overwriting any earlier value.
            if (market != null)
                rese.ChannelMarketSegmentCode = (market.Value != null) ? market.Value : market.MarketSegmentCode != null ? market.MarketSegmentCode : null; 
        }

        protected void SetMarketSegmentMappings(ChannelReservationInformation rese, MarketSegmentMapping nhMarketSegment)
        {
            // The mapped code and name are applied only when the record already has a channel
            // segment code; a mapping alone does not fill them.
            if (!string.IsNullOrEmpty(rese.ChannelMarketSegmentCode) && nhMarketSegment != null)
            {
                rese.NhMarketSegmentCode = nhMarketSegment.value;
                rese.NhMarketSegmentName = nhMarketSegment.name;
            }
        }

        /// <summary>
        /// Sets channel SourceOfBusiness
        /// extension type code
        /// </summary>
        /// <param name="rese"></param>
        /// <param name="source"></param>
        protected void SetChannelSourceOfBusiness(ChannelReservationInformation rese, SourceOfBusiness source)
        {
            //Channel mapping
            rese.ChannelMarketOriginCode = (source != null && source.Value != null) ? source.Value : null; 
        }

        /// <summary>
        /// Mirrors SetMarketSegmentMappings for the market origin. The mapping is applied only when
        /// the record already carries a channel origin code.
        /// </summary>
        protected void SetSourceOfBusinessMappings(ChannelReservationInformation rese, SourceOfBusinessMapping nhSourceOfBusiness)
        {
            //CWN almeVo value from NH mapping
            if (!string.IsNullOrEmpty(rese.ChannelMarketOriginCode) && nhSourceOfBusiness != null)
            {
                //Key
                rese.NhMarketOriginCode = nhSourceOfBusiness.value;
                rese.NhMarketOriginName = nhSourceOfBusiness.name;
            }
        }

        /// <summary>
        /// Turns one hotel reservation into records, one per physical room. A base record takes
        /// global data, guests, services and TPA settings. Each RoomStay clones it, each RoomType
        /// clones that clone, and room rates fill per-day prices. Each room-type record is then
        /// cloned RoomCount × MappingRoomCount times. On any exception the list holds only the base
        /// record carrying the error code.
        /// </summary>
        protected List<ChannelReservationInformation> CreateChannelReservationInformation(HotelReservationType hotelReservation)
        {

            Dictionary<string, BuildRateInformation> _rateInfo = null;
            Dictionary<string, string> _ratePlanType = null;
            string ratePlanName;
            decimal? beforeTaxAdjust;
            decimal afTaxTotal;
            List<ChannelReservationInformation> reservations = new List<ChannelReservationInformation>();
            List<ChannelReservationInformation> roomReservations = null;
            
            // Every error is written to baseReservation because it is the object returned on
            // failure. Values set on it before a clone is taken flow into every later room stay,
            // including voucher and offer codes set inside the loop.
            ChannelReservationInformation baseReservation = new ChannelReservationInformation(_hotel);
            baseReservation.ErrorCode = ChannelReservationInformation.EError.None;
            
            baseReservation.ChannelHotelCode = _hotel.ChannelHotelCode;
            baseReservation.ChannelHotelName = _hotel.ChannelHotelName;

            BuildRateInformation _rateInfoAux = null;
            afTaxTotal = 0;
            // decimalPlaces starts at 2 and is overwritten by the global total, each room stay
            // total and each rate total. Payments and services use whatever value the last of
            // these left in it.
            int decimalPlaces = 2;
            
            List<ReservationPayment> generalPayments = null;
            ChannelReservationInformation.EError paymentError = ChannelReservationInformation.EError.None;
            string reseVoucher = string.Empty;
            string reseVoucherDescription = string.Empty;
            string index; //index key for dictionaries

            try
            {
                index = string.Empty;
                //LastUpdate
                baseReservation.DateUpdate = DateTimeNow;

                //Reservation Code
                if (hotelReservation.UniqueID != null) 
                    foreach (UniqueID_Type uniqueId in hotelReservation.UniqueID)
                        if ((string.IsNullOrEmpty(uniqueId.ID_Context) || uniqueId.ID_Context == CrsConfirmNumber) && uniqueId.Type == UNIQUEIDTYPE)
                        {
                            // The reservation code is the first UniqueID whose Type is
                            // UNIQUEIDTYPE and whose context is empty or CrsConfirmNumber. Without
                            // one the message is rejected before any other data is read.
                            baseReservation.ChannelReseCode = uniqueId.ID;
                            break;
                        }
                if (string.IsNullOrEmpty(baseReservation.ChannelReseCode))
                {
                    baseReservation.ErrorCode = ChannelReservationInformation.EError.ChannelReservationsInvalidReservationCode;
                    throw new Exception("Invalid channel reservation code");
                }
                
                //ReservationDate
                baseReservation.ChannelReseDateTime = hotelReservation.CreateDateTime;

                //ResGlobalInfo
                if (hotelReservation.ResGlobalInfo != null)
                {
                    //Channel Currency
                    try
                    {
                        // Example: DecimalPlaces "3" and a before-tax amount of 123.4565 give
                        // 123.456, since decimal.Round rounds half to even. A missing Total or
                        // non-numeric DecimalPlaces throws and lands in the catch.
                        decimalPlaces = !string.IsNullOrEmpty(hotelReservation.ResGlobalInfo.Total.DecimalPlaces) ? Int32.Parse(hotelReservation.ResGlobalInfo.Total.DecimalPlaces) : 2;
                        baseReservation.ChannelGroupTotalPriceBeforeTax = decimal.Round(hotelReservation.ResGlobalInfo.Total.AmountBeforeTax, decimalPlaces);
                        baseReservation.ChannelGroupCurrencyCode = hotelReservation.ResGlobalInfo.Total.CurrencyCode;
                        baseReservation.ChannelCurrencyCode = baseReservation.ChannelGroupCurrencyCode;//CWN Properties
                    }
                    catch (Exception e)
                    {
                        baseReservation.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidPriceInformation;
                        baseReservation.ErrorMsg = e.Message;
                        // The rethrow leaves ChannelReservationInvalidPriceInformation on the base
                        // record. The outer catch keeps an error code that is already set.
                        throw e;
                    }

                    //Comments
                    FormattedTextTextType text = null;
                    if (hotelReservation.ResGlobalInfo.Comments != null)
                    {
                        // Every formatted text of every global comment is appended with a leading
                        // space, so base comments start with a space when any text exists.
                        foreach (CommentTypeComment comment in hotelReservation.ResGlobalInfo.Comments)
                            if (comment.Items != null)
                                foreach (object item in comment.Items)
                                {
                                    text = item as FormattedTextTextType;
                                    if (text != null)
                                        baseReservation.Comments = baseReservation.Comments + " " + text.Value;
                                }
                    }

                    //Deposit payment information
                    if (hotelReservation.ResGlobalInfo.DepositPayments != null && hotelReservation.ResGlobalInfo.DepositPayments.Any())
                    {
                        //Check if it's duplicated by roomStay payments
                        if (hotelReservation.RoomStays != null && hotelReservation.RoomStays.Any(x => x.DepositPayments != null && x.DepositPayments.Any()))
                        {
                            // Deposit payments may appear either globally or per room stay, not
                            // both. When both exist the message is rejected instead of merging the
                            // two sets.
                            baseReservation.ErrorCode = ChannelReservationInformation.EError.ChannelReservationsDuplicatePayments;
                            throw new Exception("Duplicate channel payment information");
                        }

                        // General payments are attached to the first record only after all room
                        // stays are built, so a failure later in the booking discards them with
                        // everything else.
                        generalPayments = this.BuildReservationPayments(hotelReservation.ResGlobalInfo.DepositPayments, decimalPlaces, out paymentError);
                        if (paymentError != ChannelReservationInformation.EError.None)
                        {
                            baseReservation.ErrorCode = paymentError;
                            throw new Exception("Invalid payment information");
                        }
                    }

                    //Guarantee
                    if (hotelReservation.ResGlobalInfo.Guarantee != null)
                    {
                        if (!string.IsNullOrEmpty(hotelReservation.ResGlobalInfo.Guarantee.GuaranteeCode))
                            baseReservation.ChannelGuaranteeCode = hotelReservation.ResGlobalInfo.Guarantee.GuaranteeCode;
                        if (hotelReservation.ResGlobalInfo.Guarantee.GuaranteeDescription != null)
                        {
                            // The guarantee name is the first formatted text of the first non-null
                            // description paragraph; other paragraphs are ignored.
                            ParagraphType paragraph = hotelReservation.ResGlobalInfo.Guarantee.GuaranteeDescription.FirstOrDefault(x => x != null);
                            if (paragraph != null)
                            {
                                FormattedTextTextType formattedText = (FormattedTextTextType)paragraph.Items.FirstOrDefault(x => x is FormattedTextTextType);
                                if (formattedText != null && !string.IsNullOrEmpty(formattedText.Value))
                                    baseReservation.ChannelGuaranteeName = formattedText.Value;
                            }


                        }

                        //NH Mapping
                        if (!string.IsNullOrEmpty(baseReservation.ChannelGuaranteeCode) && hotelReservation.TPA_Extensions != null)
                        {
                            // The global guarantee mapping is looked up only when a guarantee code
                            // exists. It is read from the first TPAMapping of the reservation
                            // whose ID equals TPAMAPPINGID.
                            TPAMapping eGdsTpaMapping = (TPAMapping)hotelReservation.TPA_Extensions.Items.FirstOrDefault(x => x is TPAMapping);
                            if (eGdsTpaMapping != null && eGdsTpaMapping.ID == TPAMAPPINGID && eGdsTpaMapping.Items != null)
                            {
                                GuaranteeMapping guaranteeMapping = (GuaranteeMapping)eGdsTpaMapping.Items.FirstOrDefault(x => x is GuaranteeMapping);
                                if (guaranteeMapping != null)
                                {
                                    baseReservation.NhGuarenteeCode = guaranteeMapping.value;
                                    baseReservation.NhGuaranteeName = guaranteeMapping.name;
                                }
                            }
                        }
                    }

                    //Credit card
                    try
                    {
                        // Cards are skipped entirely when the hotel's credit card integration is
                        // None.
                        if (hotelReservation.ResGlobalInfo.Guarantee != null && hotelReservation.ResGlobalInfo.Guarantee.GuaranteesAccepted != null && _hotel.CreditCardIntegrationType != EBookingCreditCardIntegrationType.None)
                        {
                            PaymentCardType card = null;
                            // The first accepted guarantee holding a credit-type card supplies the
                            // card; debit or central-bill cards are passed over.
                            foreach (GuaranteeTypeGuaranteeAccepted guaranteesAccepted in hotelReservation.ResGlobalInfo.Guarantee.GuaranteesAccepted)
                            {
                                if (guaranteesAccepted.Item != null)
                                {
                                    card = guaranteesAccepted.Item as PaymentCardType;
                                    if (card != null && !string.IsNullOrEmpty(card.CardType) && card.CardType[0] == ((char)ECardType.Credit))
                                    {
                                        baseReservation.CreditCardInformation = BuildCreditCardInformation(card);
                                        break;
                                    }
                                }
                            }

                            //NH Mapping
                            if (baseReservation.CreditCardInformation != null && !string.IsNullOrEmpty(baseReservation.CreditCardInformation.ChannelCreditCardCode) && hotelReservation.TPA_Extensions != null)
                            {
                                TPAMapping tpaMapping = (TPAMapping)hotelReservation.TPA_Extensions.Items.FirstOrDefault(x => x is TPAMapping);
                                if (tpaMapping != null && tpaMapping.ID == TPAMAPPINGID && tpaMapping.Items != null)
                                {
                                    CreditCardMapping creditCardMapping = (CreditCardMapping)tpaMapping.Items.FirstOrDefault(x => x is CreditCardMapping);
                                    if (creditCardMapping != null)
                                    {
                                        baseReservation.CreditCardInformation.NhCreditCardCode = creditCardMapping.value;
                                        baseReservation.CreditCardInformation.NhCreditCardName = creditCardMapping.name;
                                    }
                                }
                            }
                        }

                    }
                    catch (Exception e)
                    {
                        baseReservation.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidCreditCardInformation;
                        // Card parsing errors come from BuildCreditCardInformation rethrowing; the
                        // message of the original exception is kept for the confirmation.
                        baseReservation.ErrorMsg = e.Message;
                        throw e;
                    }

                    //Res ID VALUE
                    if (hotelReservation.ResGlobalInfo.HotelReservationIDs != null)
                    {
                        // The first reservation ID whose source differs from the channel's own
                        // source is treated as the external extranet booking. Its source and value
                        // become ExtranetName and ExtranetID.
                        HotelReservationIDsTypeHotelReservationID eGDSReseCode = hotelReservation.ResGlobalInfo.HotelReservationIDs.FirstOrDefault(x => x.ResID_Source != EGDSRESIDSOURCE);
                        if (eGDSReseCode != null)
                        {
                            baseReservation.ExtranetName = eGDSReseCode.ResID_Source;
                            baseReservation.ExtranetID = eGDSReseCode.ResID_Value;
                            // With an original-code voucher setting the external ID becomes the
                            // voucher, and its description is "SourceContext Source". Both are
                            // also saved so a promotion code on a room stay can be appended later.
                            if (_hotel.BookingVoucherType == EBookingVoucherType.OriginalCode || _hotel.BookingVoucherType == EBookingVoucherType.OriginalCodeAndPromotion)
                            {
                                baseReservation.PMSVoucher = eGDSReseCode.ResID_Value;
                                reseVoucher = baseReservation.PMSVoucher;
                                baseReservation.PMSVoucherDescription = eGDSReseCode.ResID_SourceContext + " " + eGDSReseCode.ResID_Source;
                                reseVoucherDescription = baseReservation.PMSVoucherDescription;
                            }
                            if (eGDSReseCode.ResID_SpecificSource == EGDSEXPEDIACOLLECT || eGDSReseCode.ResID_SpecificSource == EGDSEXPEDIAHOTELCOLLECT)
                                baseReservation.Comments = "(Reservation from "+ eGDSReseCode.ResID_SpecificSource + ") " + baseReservation.Comments;
                        }

                    }

                }

                //unique id
                Dictionary<string, CustomerInformation> customers = new Dictionary<string, CustomerInformation>();
                CustomerInformation customer = null;
                ChannelReservationInformation.EError customerError = ChannelReservationInformation.EError.None;
                if (hotelReservation.ResGuests != null)
                {
                    // Guests without a ResGuestRPH are keyed by their 1-based position. Example: a
                    // guest with RPH "2" at position one and a guest without RPH at position two
                    // both key "2", so Add throws and the booking gets
                    // ChannelReservationInvalidGuestRPH.
                    int customerIndex = 1;
                    foreach (ResGuestType resGuest in hotelReservation.ResGuests)
                    {
                        customer = BuildGuestInformation(resGuest, out customerError);
                        if (customerError != ChannelReservationInformation.EError.None)
                        {
                            baseReservation.ErrorCode = customerError;
                            throw new Exception("Invalid guest information");
                        }
                        if (customer != null)
                        {
                            // customerIndex advances even when BuildGuestInformation returns null,
                            // so positions stay aligned with the ResGuests order.
                            index = !string.IsNullOrEmpty(customer.GuestRPH) ? customer.GuestRPH : customerIndex.ToString();
                            try
                            {
                                customers.Add(index, customer);
                            }
                            catch (Exception e)
                            {
                                baseReservation.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidGuestRPH;
                                baseReservation.ErrorMsg = e.Message;
                                throw e;
                            }
                        }

                        customerIndex++;
                    }

                }

                Dictionary<string, ServiceInformation> services = new Dictionary<string, ServiceInformation>();
                ServiceInformation service = null;
                ChannelReservationInformation.EError serviceError = ChannelReservationInformation.EError.None;
                if (hotelReservation.Services != null)
                {
                    // Same keying as guests: a service's RPH, or its 1-based position when it has
                    // none. A duplicate key rejects the booking with
                    // ChannelReservationInvalidServiceRPH.
                    int serviceIndex = 1;
                    foreach (ServiceType channelService in hotelReservation.Services)
                    {
                        service = BuildService(channelService, decimalPlaces, out serviceError);
                        if (serviceError != ChannelReservationInformation.EError.None)
                        {
                            baseReservation.ErrorCode = serviceError;
                            throw new Exception("Invalid service information");
                        }
                        // A service that is not included in the rate must carry at least one of
                        // the two prices; a missing after-tax price can still be derived later
                        // from the room stay totals.
                        if (!service.IncludedOnRate && !service.PriceAfterTax.HasValue && !service.PriceBeforeTax.HasValue)
                        {
                            baseReservation.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidServicePrice;
                            throw new Exception("Invalid service price");
                        }

                        index = !string.IsNullOrEmpty(service.RPH) ? service.RPH : serviceIndex.ToString();
                        try
                        {
                            services.Add(index, service);
                        }
                        catch (Exception e)
                        {
                            baseReservation.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidServiceRPH;
                            baseReservation.ErrorMsg = e.Message;
                            throw e;
                        }
                        serviceIndex++;
                    }
                }

                //Reservation Type
                baseReservation.ChannelReseType = GetChannelReservationType(hotelReservation);
                // Keeps the type as sent by the channel. The base class may change ChannelReseType
                // later, but the confirmation chooses its message kind from this copy.
                baseReservation.ChannelReseTypeInformedByChannel = baseReservation.ChannelReseType;

                //CWN Hotel TPA_Extensions
                if (hotelReservation.TPA_Extensions != null)
                {
                    if (hotelReservation.TPA_Extensions.Items != null)
                    {
                        // Every mapping below is read from the first TPAMapping only. Most blocks
                        // also require its ID to equal TPAMAPPINGID, except the price integration
                        // block.
                        TPAMapping nhTpaMapping = (TPAMapping)hotelReservation.TPA_Extensions.Items.FirstOrDefault(x => x is TPAMapping);
                        //Taxes
                        if (nhTpaMapping != null && nhTpaMapping.ID == TPAMAPPINGID && nhTpaMapping.Items != null)
                        {
                            TaxesType taxes = (TaxesType)nhTpaMapping.Items.FirstOrDefault(x => x is TaxesType);
                            // Tax settings are converted by member name. A value with no matching
                            // TaxesValueType member makes Enum.Parse throw, which ends in the
                            // outer catch as ChannelReservationsInvalidData.
                            if (taxes != null)
                                baseReservation.InformedTaxes = (TaxesValueType)Enum.Parse(typeof(TaxesValueType), taxes.Value.ToString(), false);
                        }
                        if (nhTpaMapping != null && nhTpaMapping.ID == TPAMAPPINGID && nhTpaMapping.Items != null)
                        {
                            FixedTaxesType taxes = (FixedTaxesType)nhTpaMapping.Items.FirstOrDefault(x => x is FixedTaxesType);
                            if (taxes != null)
                            {
                                baseReservation.InformedFixedTaxes = (TaxesValueType)Enum.Parse(typeof(TaxesValueType), taxes.Value.ToString(), false);
                                // The list of specific fixed taxes is kept only when fixed taxes
                                // are included; for other values the list stays unset even if the
                                // channel sent entries.
                                if (baseReservation.InformedFixedTaxes == TaxesValueType.TaxesIncluded)
                                {
                                    baseReservation.ReservationsSpecificFixTaxIncluded = new List<string>();
                                    if (taxes.SpecificFixTaxesIncludedList != null)
                                    {
                                        foreach (FixedTaxIncluded tax in taxes.SpecificFixTaxesIncludedList.Where(x => !string.IsNullOrEmpty(x.value)))
                                        {
                                            baseReservation.ReservationsSpecificFixTaxIncluded.Add(tax.value);
                                        }
                                    }
                                }
                            }
                                
                        }
                        if (nhTpaMapping != null && nhTpaMapping.ID == TPAMAPPINGID && nhTpaMapping.Items != null)
                        {
                            TuristicTaxesType taxes = (TuristicTaxesType)nhTpaMapping.Items.FirstOrDefault(x => x is TuristicTaxesType);
                            if (taxes != null)
                                baseReservation.InformedTuristicTaxes = (TaxesValueType)Enum.Parse(typeof(TaxesValueType), taxes.Value.ToString(), false);
                        }
                        if (nhTpaMapping != null && nhTpaMapping.ID == TPAMAPPINGID && nhTpaMapping.Items != null)
                        {
                            ReservationServiceSupplements supplements = (ReservationServiceSupplements)nhTpaMapping.Items.FirstOrDefault(x => x is ReservationServiceSupplements);
                            if (supplements != null)
                            {
                                // The flag is set whenever the supplements element exists, so an
                                // empty element yields Specified true with an empty key list.
                                baseReservation.ReservationsSupplementsSpecified = true;
                                List<string> supplementsKeys = new List<string>();
                                if (supplements.ReservationServiceSupplement != null)
                                {
                                    foreach (ReservationServiceSupplement supplement in supplements.ReservationServiceSupplement.Where(x => !string.IsNullOrEmpty(x.ServiceSupplementCode)))
                                    {
                                        supplementsKeys.Add(supplement.ServiceSupplementCode);
                                    }
                                }
                                baseReservation.ReservationSupplements = supplementsKeys;
                            }

                        }
                        if (nhTpaMapping != null && nhTpaMapping.ID == TPAMAPPINGID && nhTpaMapping.Items != null)
                        {
                            ReservationGeneralServicesType generalServices = (ReservationGeneralServicesType)nhTpaMapping.Items.FirstOrDefault(x => x is ReservationGeneralServicesType);
                            if (generalServices != null)
                            {
                                baseReservation.InformedGeneralServices = (TaxesValueType)Enum.Parse(typeof(TaxesValueType), generalServices.Value.ToString(), false);
                                if (baseReservation.InformedGeneralServices == TaxesValueType.TaxesIncluded)
                                {
                                    baseReservation.ReservationsGeneralServicesIncluded = new List<string>();
                                    if (generalServices.SpecificGeneralServicesIncludedList != null)
                                    {
                                        foreach (GeneralServiceIncluded tax in generalServices.SpecificGeneralServicesIncludedList.Where(x => !string.IsNullOrEmpty(x.value)))
                                        {
                                            baseReservation.ReservationsGeneralServicesIncluded.Add(tax.value);
                                        }
                                    }
                                }
                            }

                        }

                        //Invoice instruction
                        InvoiceInstruction invoiceInstruction = (InvoiceInstruction)hotelReservation.TPA_Extensions.Items.FirstOrDefault(x => x is InvoiceInstruction);
                        if (invoiceInstruction != null)
                        {
                            // Any value other than IncludeSupplements becomes ExcludeSupplements.
                            // This element is read from the reservation's extensions directly, not
                            // from inside the TPAMapping.
                            baseReservation.InvoiceInstruction = invoiceInstruction.Value == InvoiceInstructionType.IncludeSupplements ? EInvoiceInstruction.IncludeSupplements : EInvoiceInstruction.ExcludeSupplements;
                        }

                        //Integrate prices
                        if (nhTpaMapping != null && nhTpaMapping.Items != null)
                        {
                            // This block does not check the TPAMapping ID. Only Yes changes
                            // IntegratePrices; any other value marks the setting as specified and
                            // leaves IntegratePrices as it was.
                            IntegratePrices integratePrices = (IntegratePrices)nhTpaMapping.Items.FirstOrDefault(x => x is IntegratePrices);
                            if (integratePrices != null)
                            {
                                baseReservation.IntegratePricesTypeSpecified = true;
                                if (integratePrices.Value == OTA_EGDSMessages.IntegratePricesType.Yes)
                                    baseReservation.IntegratePrices = ExternalChannelsCommon.IntegratePricesType.UseChannelPrices;
                            }
                        }

                        SourceOfBusiness source = (SourceOfBusiness)hotelReservation.TPA_Extensions.Items.FirstOrDefault(x => x is SourceOfBusiness);
                        // Called even when no SourceOfBusiness element exists, which leaves the
                        // channel origin code null and so blocks the origin mapping below.
                        SetChannelSourceOfBusiness(baseReservation, source);

                        if (nhTpaMapping != null && nhTpaMapping.ID == TPAMAPPINGID && nhTpaMapping.Items != null)
                        {
                            //Entity - extension
                            SourceOfBusinessMapping sourceOfBusinessMapping = (SourceOfBusinessMapping)nhTpaMapping.Items.FirstOrDefault(x => x is SourceOfBusinessMapping);
                            // The origin mapping is applied only when a channel origin code was
                            // sent. Otherwise CheckMarketSourceConversion later decides the origin
                            // from hotel settings.
                            if (!string.IsNullOrEmpty(baseReservation.ChannelMarketOriginCode) && sourceOfBusinessMapping != null)
                            {
                                SetSourceOfBusinessMappings(baseReservation, sourceOfBusinessMapping);
                            }
                        }

                        MarketSegment marketSegment = (MarketSegment)hotelReservation.TPA_Extensions.Items.FirstOrDefault(x => x is MarketSegment);
                        // Unlike the source, the segment setter is skipped when the element is
                        // missing, so the channel segment code keeps its earlier value.
                        if (marketSegment != null) SetChannelMarketSegment(baseReservation, marketSegment);

                        if (nhTpaMapping != null && nhTpaMapping.ID == TPAMAPPINGID && nhTpaMapping.Items != null)
                        {
                            //Entity - extension
                            MarketSegmentMapping marketSegmentMapping = (MarketSegmentMapping)nhTpaMapping.Items.FirstOrDefault(x => x is MarketSegmentMapping);
                            if (!string.IsNullOrEmpty(baseReservation.ChannelMarketSegmentCode) && marketSegmentMapping != null)
                            {
                                SetMarketSegmentMappings(baseReservation, marketSegmentMapping);
                            }
                        }
                    }
                }

                // Running values for one room stay. afTaxTotal starts at the stay's after-tax
                // total and has each room record's price and each non-included service subtracted,
                // so what remains is the mismatch. priceValueGeneralCalc builds the group total
                // across all stays and leftover services.
                bool departureDateTaken = false;
                bool paymentsSet = false;
                decimal? resePriceValue = null;
                decimal? roomStaysTotalPriceBeforeTax = null;
                decimal priceValueCalc = 0;
                decimal serviceValue = 0;
                decimal priceValueGeneralCalc = 0;
                decimal roomStayPricesTotal = 0;
                afTaxTotal = 0;
                if (hotelReservation.RoomStays != null && hotelReservation.RoomStays.Length > 0)
                {
                    foreach (RoomStaysTypeRoomStay roomStay in hotelReservation.RoomStays)
                    {
                        // Records of this room stay only; the price reconciliation after the room
                        // loop works on this list, never on records from earlier stays.
                        roomReservations = new List<ChannelReservationInformation>();

                        departureDateTaken = false;
                        paymentsSet = false;
                        resePriceValue = null;
                        roomStaysTotalPriceBeforeTax = null;
                        roomStayPricesTotal = 0;

                        if (roomStay.Discount != null && !string.IsNullOrEmpty(roomStay.Discount.DiscountCode))
                        {
                            // The offer code is set on the base record, so a later room stay
                            // without a discount still inherits the code from an earlier stay.
                            baseReservation.PMSReservationOffer = roomStay.Discount.DiscountCode;
                        }
                        // Example: external voucher "X1" and discount "PR" give "X1(PR)" under
                        // OriginalCodeAndPromotion and "PR" under PromoCode. When there is no
                        // external voucher the discount code alone is used.
                        if ((_hotel.BookingVoucherType == EBookingVoucherType.PromoCode || _hotel.BookingVoucherType == EBookingVoucherType.OriginalCodeAndPromotion) && roomStay.Discount != null && !string.IsNullOrEmpty(roomStay.Discount.DiscountCode))
                        {
                            if (_hotel.BookingVoucherType == EBookingVoucherType.OriginalCodeAndPromotion)
                            {
                                //Concatenates with ExternalCode
                                baseReservation.PMSVoucher = (string.IsNullOrEmpty(reseVoucher)) ? roomStay.Discount.DiscountCode : reseVoucher + "(" + roomStay.Discount.DiscountCode + ")";
                            }
                            else
                                baseReservation.PMSVoucher = roomStay.Discount.DiscountCode;
                            if (roomStay.Discount.DiscountReason != null && !string.IsNullOrEmpty(roomStay.Discount.DiscountReason.Name))
                            {
                                if (_hotel.BookingVoucherType == EBookingVoucherType.OriginalCodeAndPromotion)
                                {
                                    //Concatenates with ExternalDescription
                                    baseReservation.PMSVoucherDescription = (string.IsNullOrEmpty(reseVoucherDescription)) ? roomStay.Discount.DiscountReason.Name : reseVoucherDescription + "(" + roomStay.Discount.DiscountReason.Name + ")";
                                }
                                else
                                    baseReservation.PMSVoucherDescription = roomStay.Discount.DiscountReason.Name;
                            }
                        }

                        if (roomStay.Total != null)
                        {
                            // The room stay total must carry an after-tax amount; the before-tax
                            // amount is optional and is only needed when a rate or service price
                            // must be derived.
                            decimalPlaces = !string.IsNullOrEmpty(roomStay.Total.DecimalPlaces) ? Int32.Parse(roomStay.Total.DecimalPlaces) : 2;
                            if (roomStay.Total.AmountBeforeTaxSpecified)
                                roomStaysTotalPriceBeforeTax = decimal.Round(roomStay.Total.AmountBeforeTax, decimalPlaces);
                            if (roomStay.Total.AmountAfterTaxSpecified)
                                resePriceValue = decimal.Round(roomStay.Total.AmountAfterTax, decimalPlaces);
                        }
                        if (!resePriceValue.HasValue)
                        {
                            baseReservation.ErrorCode = ChannelReservationInformation.EError.ChannelInvalidRoomStayPriceInformation;
                            baseReservation.ErrorMsg = "Invalid room stay total price information";
                            throw new Exception("Invalid room stay total price information");
                        }

                        // This is the amount the room records and non-included linked services
                        // should add up to. Any difference is handled after all rooms of the stay
                        // are built.
                        afTaxTotal = resePriceValue.Value;

                        serviceValue = 0;

                        // The final records are renumbered 1 to n across the whole booking when
                        // they are added to the result list.
                        baseReservation.ChannelRoomReseCode = "-1"; //base room code, its not sent by the channel

                        // The room stay clone is taken after voucher and comment data are on the
                        // base record. Changes made to roomReservation afterwards stay within this
                        // room stay.
                        ChannelReservationInformation roomReservation = baseReservation.CloneChannelReservationInformation();

                        if (roomStay.TimeSpan != null)
                        {
                            // Check-in and check-out come only from the room stay's TimeSpan; a
                            // stay without one rejects the booking.
                            roomReservation.CheckIn = roomStay.TimeSpan.Start;
                            roomReservation.CheckOut = roomStay.TimeSpan.End;
                        }
                        else
                        {
                            baseReservation.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidReservationDate;
                            baseReservation.ErrorMsg = "Invalid room stay date information";
                            throw new Exception(baseReservation.ErrorMsg);
                        }
                        if (roomStay.Comments != null)
                        {
                            FormattedTextTextType text = null;
                            foreach (CommentTypeComment hotelReservationComment in roomStay.Comments)
                                if (hotelReservationComment.Items != null)
                                    foreach (object item in hotelReservationComment.Items)
                                    {
                                        text = item as FormattedTextTextType;
                                        if (text != null)
                                            roomReservation.Comments = roomReservation.Comments + " " + text.Value;
                                    }
                        }

                        roomReservation.Customers = new List<CustomerInformation>();
                        CustomerInformation customerTmp = null;
                        //Saves all guest information
                        if (roomStay.ResGuestRPHs != null && roomStay.ResGuestRPHs.ResGuestRPH != null && roomStay.ResGuestRPHs.ResGuestRPH.Length > 0)
                        {
                            foreach (ResGuestRPHType rph in roomStay.ResGuestRPHs.ResGuestRPH)
                            {
                                customerTmp = null;
                                // Each RPH listed by the room stay must match a guest built above,
                                // otherwise the booking is rejected. A room stay listing no RPHs
                                // receives every guest of the reservation.
                                customers.TryGetValue(rph.RPH, out customerTmp);
                                if (customerTmp == null)
                                {
                                    baseReservation.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidGuestRPH;
                                    throw new Exception("Invalid guest RPH");
                                }
                                else
                                {
                                    roomReservation.Customers.Add(customerTmp);
                                    // The first guest flagged primary becomes the primary
                                    // customer. If no guest is flagged, the line below falls back
                                    // to the first guest in the list.
                                    if (customerTmp.PrimaryIndicator && roomReservation.PrimaryCustomer == null)
                                        roomReservation.PrimaryCustomer = customerTmp;
                                }
                            }
                        }
                        else
                        {
                            //Gets all guest info in the base reservation
                            roomReservation.Customers.AddRange(customers.Values);

                        }
                        //Adds an error when 
                        if (roomReservation.PrimaryCustomer == null && roomReservation.Customers.Count > 0)
                            roomReservation.PrimaryCustomer = roomReservation.Customers[0];
                        // A room stay must end with at least one guest, which fails only when the
                        // reservation itself has no usable guests.
                        if (roomReservation.Customers.Count < 1)
                        {
                            baseReservation.ErrorCode = ChannelReservationInformation.EError.ChannelReservationNoGuestInformation;
                            throw new Exception("No guest information");
                        }

                        //Guarantee on roomstay level
                        if (roomStay.Guarantee != null && roomStay.Guarantee.Length > 0)
                        {
                            // Only the first Guarantee entry of the room stay is read. Its code
                            // and mapping override the values inherited from the global guarantee.
                            if (!string.IsNullOrEmpty(roomStay.Guarantee[0].GuaranteeCode))
                                roomReservation.ChannelGuaranteeCode = roomStay.Guarantee[0].GuaranteeCode;
                            if (roomStay.Guarantee[0].GuaranteeDescription != null)
                            {
                                ParagraphType paragraph = roomStay.Guarantee[0].GuaranteeDescription.FirstOrDefault(x => x != null);
                                if (paragraph != null)
                                {
                                    FormattedTextTextType formattedText = (FormattedTextTextType)paragraph.Items.FirstOrDefault(x => x is FormattedTextTextType);
                                    if (formattedText != null && !string.IsNullOrEmpty(formattedText.Value))
                                        roomReservation.ChannelGuaranteeName = formattedText.Value;
                                }
                            }

                            //NH Mapping
                            if (!string.IsNullOrEmpty(roomReservation.ChannelGuaranteeCode) && roomStay.TPA_Extensions != null)
                            {
                                TPAMapping eGdsTpaMapping = (TPAMapping)roomStay.TPA_Extensions.Items.FirstOrDefault(x => x is TPAMapping);
                                if (eGdsTpaMapping != null && eGdsTpaMapping.ID == TPAMAPPINGID && eGdsTpaMapping.Items != null)
                                {
                                    GuaranteeMapping guaranteeMapping = (GuaranteeMapping)eGdsTpaMapping.Items.FirstOrDefault(x => x is GuaranteeMapping);
                                    if (guaranteeMapping != null)
                                    {
                                        roomReservation.NhGuarenteeCode = guaranteeMapping.value;
                                        roomReservation.NhGuaranteeName = guaranteeMapping.name;
                                    }
                                }
                            }
                        }

                        //Credit card
                        try
                        {
                            // Room stay cards follow the same rules as global ones. The first
                            // credit-type card in the first guarantee is used, and nothing is read
                            // when card integration is None.
                            if (roomStay.Guarantee != null && roomStay.Guarantee[0].GuaranteesAccepted != null && _hotel.CreditCardIntegrationType != EBookingCreditCardIntegrationType.None)
                            {
                                PaymentCardType card = null;
                                foreach (GuaranteeTypeGuaranteeAccepted guaranteesAccepted in roomStay.Guarantee[0].GuaranteesAccepted)
                                {
                                    if (guaranteesAccepted.Item != null)
                                    {
                                        card = guaranteesAccepted.Item as PaymentCardType;
                                        if (card != null && !string.IsNullOrEmpty(card.CardType) && card.CardType[0] == ((char)ECardType.Credit))
                                        {
                                            roomReservation.CreditCardInformation = BuildCreditCardInformation(card);
                                            break;
                                        }
                                    }
                                }

                                //NH Mapping
                                if (roomReservation.CreditCardInformation != null && !string.IsNullOrEmpty(roomReservation.CreditCardInformation.ChannelCreditCardCode) && roomStay.TPA_Extensions != null)
                                {
                                    TPAMapping tpaMapping = (TPAMapping)roomStay.TPA_Extensions.Items.FirstOrDefault(x => x is TPAMapping);
                                    if (tpaMapping != null && tpaMapping.ID == TPAMAPPINGID && tpaMapping.Items != null)
                                    {
                                        CreditCardMapping creditCardMapping = (CreditCardMapping)tpaMapping.Items.FirstOrDefault(x => x is CreditCardMapping);
                                        if (creditCardMapping != null)
                                        {
                                            roomReservation.CreditCardInformation.NhCreditCardCode = creditCardMapping.value;
                                            roomReservation.CreditCardInformation.NhCreditCardName = creditCardMapping.name;
                                        }
                                    }
                                }
                            }

                        }
                        catch (Exception e)
                        {
                            baseReservation.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidCreditCardInformation;
                            baseReservation.ErrorMsg = e.Message;
                            throw e;
                        }


                        if (roomStay.SpecialRequests != null && roomStay.SpecialRequests.Length > 0)
                        {
                            // Special request mappings are keyed by SpecialRequestRPH. A duplicate
                            // RPH makes Add throw, which ends in the outer catch as
                            // ChannelReservationsInvalidData.
                            Dictionary<string, SpecialRequestMapping> specialRequestsMappings = new Dictionary<string, SpecialRequestMapping>();
                            if (roomStay.TPA_Extensions != null)
                            {
                                TPAMapping tpaMapping = (TPAMapping)roomStay.TPA_Extensions.Items.FirstOrDefault(x => x is TPAMapping);
                                if (tpaMapping != null && tpaMapping.ID == TPAMAPPINGID && tpaMapping.Items != null)
                                {
                                    foreach (SpecialRequestMapping specialRequestMapping in tpaMapping.Items.Where(x => x is SpecialRequestMapping))
                                    {
                                        if(!string.IsNullOrEmpty(specialRequestMapping.SpecialRequestRPH))
                                            specialRequestsMappings.Add(specialRequestMapping.SpecialRequestRPH, specialRequestMapping);
                                    }
                                }
                            }
                            int requestCount = 1;
                            SpecialRequestMapping request = null;
                            string requestComments = string.Empty;

                            foreach (SpecialRequestTypeSpecialRequest specialRequest in roomStay.SpecialRequests)
                            {
                                SpecialRequestInformation reseSpecialRequest = new SpecialRequestInformation();
                                // The RPH is the request's 1-based position, so a mapping with RPH
                                // "2" applies to the second special request. Requests without a
                                // mapping are listed in the comments instead of SpecialRequests.
                                reseSpecialRequest.RPH = requestCount.ToString();
                                reseSpecialRequest.ChannelRequestCode = specialRequest.RequestCode;
                                reseSpecialRequest.ChannelRequestName = specialRequest.Name;

                                specialRequestsMappings.TryGetValue(reseSpecialRequest.RPH, out request);

                                if (request != null)
                                {
                                    reseSpecialRequest.NhRequestCode = request.value;
                                    reseSpecialRequest.NhRequestName = request.name;
                                    roomReservation.SpecialRequests.Add(reseSpecialRequest);
                                }
                                else
                                    requestComments = requestComments + specialRequest.Name + ", ";

                                requestCount++;
                            }

                            if (!string.IsNullOrEmpty(requestComments))
                            {
                                // The trailing ", " is cut off. Example: unmapped requests "Late"
                                // and "Quiet" produce "Late, Quiet" under the "without mappings"
                                // heading.
                                roomReservation.Comments = roomReservation.Comments + " Special Requests without mappings: \n" + requestComments.Substring(0, requestComments.Length - 2) + "\n";
                            }
                        }
                        //Guests Count
                        try
                        {
                            if (roomStay.GuestCounts != null && roomStay.GuestCounts.GuestCount != null)
                            {
                                // Counts are keyed by age code. A repeated code or a non-numeric
                                // count throws and becomes
                                // ChannelReservationInvalidGuestCountInformation.
                                foreach (GuestCountTypeGuestCount guestCount in roomStay.GuestCounts.GuestCount)
                                    roomReservation.GuestCount.Add(guestCount.AgeQualifyingCode, Int32.Parse(guestCount.Count));
                            }
                        }
                        catch (Exception e)
                        {
                            baseReservation.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidGuestCountInformation;
                            baseReservation.ErrorMsg = e.Message;
                            throw e;
                        }


                        Dictionary<string, RoomRateMapping> rateMappings = new Dictionary<string, RoomRateMapping>();
                        if (roomStay.TPA_Extensions != null && roomStay.TPA_Extensions.Items != null)
                        {
                            // The first TPAMapping with the expected ID and items is chosen here,
                            // unlike other blocks that take the first TPAMapping of any ID.
                            TPAMapping tpaMapping = (TPAMapping)roomStay.TPA_Extensions.Items.FirstOrDefault(x => x is TPAMapping && ((TPAMapping)x).ID == TPAMAPPINGID && ((TPAMapping)x).Items != null);
                            if (tpaMapping != null && tpaMapping.ID == TPAMAPPINGID && tpaMapping.Items != null)
                            {
                                //Entity - extension
                                EntityMapping entityMapping = (EntityMapping)tpaMapping.Items.FirstOrDefault(x => x is EntityMapping);
                                if (entityMapping != null)
                                {
                                    roomReservation.NhEntityCode = entityMapping.value;
                                    if (!string.IsNullOrEmpty(entityMapping.name))
                                        roomReservation.NhEntityName = entityMapping.name;
                                }

                                //Currency - extension
                                CurrencyMapping currencyMapping = (CurrencyMapping)tpaMapping.Items.FirstOrDefault(x => x is CurrencyMapping);
                                if (currencyMapping != null)
                                    roomReservation.NhCurrencyCode = currencyMapping.value;

                                //Rates mapping  
                                try
                                {
                                    foreach (RoomRateMapping rateMapping in tpaMapping.Items.Where(x => x is RoomRateMapping))
                                    {
                                        // Rate mappings are stored by RoomRateRPH; a repeated RPH
                                        // or a null one throws and is reported as
                                        // ChannelReservationInvalidRoomRateMapping.
                                        rateMappings.Add(rateMapping.RoomRateRPH, rateMapping);
                                    }
                                }
                                catch (Exception e)
                                {
                                    baseReservation.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidRoomRateMapping;
                                    baseReservation.ErrorMsg = e.Message;
                                    throw e;
                                }
                            }

                            //Invoice instruction
                            InvoiceInstruction invoiceInstruction = (InvoiceInstruction)roomStay.TPA_Extensions.Items.FirstOrDefault(x => x is InvoiceInstruction);
                            if (invoiceInstruction != null)
                            {
                                roomReservation.InvoiceInstruction = invoiceInstruction.Value == InvoiceInstructionType.IncludeSupplements ? EInvoiceInstruction.IncludeSupplements : EInvoiceInstruction.ExcludeSupplements;
                            }


                            SourceOfBusiness source = (SourceOfBusiness)roomStay.TPA_Extensions.Items.FirstOrDefault(x => x is SourceOfBusiness);
                            // Unlike the base level, a missing SourceOfBusiness element here keeps
                            // the origin code inherited from the base record.
                            if (source != null) SetChannelSourceOfBusiness(roomReservation, source);

                            if (tpaMapping != null)
                            {
                                //Entity - extension
                                SourceOfBusinessMapping sourceOfBusinessMapping = (SourceOfBusinessMapping)tpaMapping.Items.FirstOrDefault(x => x is SourceOfBusinessMapping);
                                // SetSourceOfBusinessMappings needs a channel origin code,
                                // possibly inherited from the base record. When the room stay had
                                // no SourceOfBusiness element, the inherited channel code is
                                // cleared after the mapping is applied.
                                if (sourceOfBusinessMapping != null)
                                {
                                    SetSourceOfBusinessMappings(roomReservation, sourceOfBusinessMapping);
                                    if (source == null) roomReservation.ChannelMarketOriginCode = null;
                                }
                            }

                            //Market segment
                            MarketSegment marketSegment = (MarketSegment)roomStay.TPA_Extensions.Items.FirstOrDefault(x => x is MarketSegment);
                            if (marketSegment != null) SetChannelMarketSegment(roomReservation, marketSegment);

                            if (tpaMapping != null)
                            {
                                //Entity - extension
                                MarketSegmentMapping marketSegmentMapping = (MarketSegmentMapping)tpaMapping.Items.FirstOrDefault(x => x is MarketSegmentMapping);
                                // Same rule as for the origin: the segment mapping applies only if
                                // a channel segment code exists. Without a room-level segment
                                // element, the inherited channel code is cleared afterwards.
                                if (marketSegmentMapping != null)
                                {
                                    SetMarketSegmentMappings(roomReservation, marketSegmentMapping);
                                    if (marketSegment == null) roomReservation.ChannelMarketSegmentCode = null;
                                }
                            }

                        }

                        // Keyed by RoomTypeCode, so two RoomType elements with the same code make
                        // Add throw. That ends as ChannelReservationsInvalidData.
                        _rateInfo = new Dictionary<string, BuildRateInformation>();

                        if (roomStay.RoomTypes != null)
                        {
                            foreach (RoomTypeType roomtype in roomStay.RoomTypes)
                            {
                                // Each room type works on its own clone, so rates, prices and
                                // services added for one room type do not reach another.
                                ChannelReservationInformation roomTypeReservation = roomReservation.CloneChannelReservationInformation();

                                if (!string.IsNullOrEmpty(roomtype.InvBlockCode))
                                {
                                    //adds group id information on comments
                                    roomTypeReservation.Comments = "Group reservation: " + roomtype.InvBlockCode + " " + roomTypeReservation.Comments;
                                }

                                if(roomtype.RoomDescription != null && !string.IsNullOrEmpty(roomtype.RoomDescription.Name)) roomTypeReservation.ChannelRoomTypeName = roomtype.RoomDescription.Name;
                                roomTypeReservation.ChannelRoomTypeCode = roomtype.RoomTypeCode;

                                _rateInfoAux = new BuildRateInformation();
                                // -1 marks that no rate mapping has fixed the rooms-per-unit count
                                // yet; the rate loop sets it from the first mapping or to 1.
                                _rateInfoAux.MappingRoomCount = -1;
                                _rateInfoAux.Rese = roomTypeReservation;
                                
                                int countAux = 1;
                                if (!Int32.TryParse(roomtype.NumberOfUnits, out countAux))
                                    countAux = 1;
                                // A missing or unparseable number of units keeps the default of
                                // 1; a non-positive one rejects the message.
                                if(countAux < 1)
                                {
                                    baseReservation.ErrorCode = ChannelReservationInformation.EError.ChannelReservationsInvalidNumberOfUnits;
                                    throw new Exception("Invalid room type number of units");
                                }
                                // Example: NumberOfUnits "2" makes every room rate for this code
                                // state 2 units as well, and each daily total is split across the
                                // two rooms.
                                _rateInfoAux.RoomCount = countAux;
                                _rateInfo.Add(roomtype.RoomTypeCode, _rateInfoAux);
                            }
                        }
                        else
                        {
                            baseReservation.ErrorCode = ChannelReservationInformation.EError.ChannelInvalidRoomTypeInformation;
                            baseReservation.ErrorMsg = "RoomStay/RoomType tag not found";
                            throw new Exception("RoomStay/RoomType tag not found");
                        }

                        //base rate plan
                        _ratePlanType = new Dictionary<string, string>();

                        if (roomStay.RatePlans != null)
                        {
                            foreach (RatePlanType ratePlan in roomStay.RatePlans)
                            {
                                // The first RatePlanType seen for a plan code supplies its name;
                                // later entries with the same code are ignored.
                                if (!_ratePlanType.ContainsKey(ratePlan.RatePlanCode))
                                    _ratePlanType.Add(ratePlan.RatePlanCode, ratePlan.RatePlanType1);
                            }
                        }

                        if (roomStay.RoomRates != null)
                        {
                            int mappingIndex = 1;
                            // mappingIndex counts room rates by 1-based position across the room
                            // stay and selects the RoomRateMapping whose RPH is that number.
                            int roomCount = 1;

                            if (roomStay.RoomRates.RoomRate != null && roomStay.RoomRates.RoomRate.Length > 0)
                            {
                                foreach (RoomRateType room in roomStay.RoomRates.RoomRate)
                                {
                                    // A missing or unparseable NumberOfUnits defaults to 1.
                                    if (!Int32.TryParse(room.NumberOfUnits, out roomCount))
                                        roomCount = 1;
                                    if (roomCount < 1)
                                    {
                                        baseReservation.ErrorCode = ChannelReservationInformation.EError.ChannelReservationsInvalidNumberOfUnits;
                                        throw new Exception("Invalid room rate number of units");
                                    }
                                    // A room rate must point to a RoomType of the same room stay
                                    // and repeat its unit count. Example: a RoomType with 2 units
                                    // and a RoomRate stating 1 unit reject the booking.
                                    _rateInfo.TryGetValue(room.RoomTypeCode, out _rateInfoAux);
                                    if (_rateInfoAux == null)
                                    {
                                        baseReservation.ErrorCode = ChannelReservationInformation.EError.ChannelReservationsInvalidData;
                                        throw new Exception("Invalid room rate data");
                                    }
                                    if (roomCount != _rateInfoAux.RoomCount)
                                    {
                                        baseReservation.ErrorCode = ChannelReservationInformation.EError.ChannelReservationsInvalidData;
                                        throw new Exception("Invalid room rate data");
                                    }

                                    // Room stay deposits are attached to the record of the first
                                    // room rate's room type only; paymentsSet stops them being
                                    // built again for later rates.
                                    if (!paymentsSet)
                                    {
                                        //Payments
                                        if (roomStay.DepositPayments != null && roomStay.DepositPayments.Any())
                                        {
                                            _rateInfoAux.Rese.ReservationPayments = this.BuildReservationPayments(roomStay.DepositPayments, decimalPlaces, out paymentError);
                                            if (paymentError != ChannelReservationInformation.EError.None)
                                            {
                                                baseReservation.ErrorCode = paymentError;
                                                throw new Exception("Invalid payment information");
                                            }
                                        }
                                        paymentsSet = true;
                                    }

                                    // Services named by the room stay are attached to the first
                                    // room rate's room type and then removed from the shared
                                    // dictionary. Services never claimed by a room stay become
                                    // general services of the booking.
                                    if (!departureDateTaken) //get service data only for first single room
                                    {
                                        if (roomStay.ServiceRPHs != null)
                                        {
                                            foreach (ServiceRPHsTypeServiceRPH serviceRph in roomStay.ServiceRPHs)
                                            {
                                                service = null;
                                                services.TryGetValue(serviceRph.RPH, out service);
                                                if (service == null)
                                                {
                                                    baseReservation.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidServiceRPH;
                                                    throw new Exception("Invalid RPH service");
                                                }
                                                // DaysCount is forced to 1 whatever span
                                                // BuildService read, and a service without a date is
                                                // placed on the check-in day.
                                                service.DaysCount = 1;
                                                if (service.Date == default(DateTime))
                                                    service.Date = _rateInfoAux.Rese.CheckIn.Date;
                                                DateTime finalServiceDate = service.Date.Date;
                                                finalServiceDate = finalServiceDate.AddDays(service.DaysCount);
                                                // Example with check-in day 10 and check-out day 12:
                                                // a service date from 10 to 12 passes, since its end
                                                // (date + 1) may reach day 13. A date on day 9 or 13
                                                // rejects the booking.
                                                if (service.Date.Date < _rateInfoAux.Rese.CheckIn.Date || service.Date.Date > _rateInfoAux.Rese.CheckOut.Date || finalServiceDate.Date < _rateInfoAux.Rese.CheckIn.Date || finalServiceDate.Date > _rateInfoAux.Rese.CheckOut.Date.AddDays(1))
                                                {
                                                    baseReservation.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidServiceDate;
                                                    throw new Exception("Invalid service date");
                                                }

                                                if (!service.PriceAfterTax.HasValue)
                                                {
                                                    if (service.PriceBeforeTax.HasValue && resePriceValue.HasValue && roomStaysTotalPriceBeforeTax.HasValue)
                                                        service.PriceAfterTax = decimal.Round(resePriceValue.Value * service.PriceBeforeTax.Value / roomStaysTotalPriceBeforeTax.Value, service.DecimalPlaces);
                                                    else if (!service.IncludedOnRate)
                                                    {

                                                        baseReservation.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidServicePrice;
                                                        baseReservation.ErrorMsg = "Can´t obtain after tax service price";
                                                        throw new Exception("Can´t obtain after tax service price");
                                                    }
                                                }


                                                // The same service object is moved to the record and
                                                // removed from the dictionary, so the
                                                // general-services step after all room stays cannot
                                                // attach it twice.
                                                _rateInfoAux.Rese.Services.Add(service);
                                                services.Remove(serviceRph.RPH);
                                            }
                                        }
                                        departureDateTaken = true;
                                    }

                                    DateTime initDate;
                                    DateTime endDate;

                                    try
                                    {
                                        initDate = room.EffectiveDate.Date;
                                        endDate = room.ExpireDate.Date;
                                    }
                                    catch (Exception e)
                                    {
                                        baseReservation.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidReservationDate;
                                        baseReservation.ErrorMsg = e.Message;
                                        throw e;
                                    }

                                    // MinDate and MaxDate keep the widest span of the room rates
                                    // for this room type; nothing else in this method reads them.
                                    if (initDate.Date < _rateInfoAux.MinDate)
                                        _rateInfoAux.MinDate = initDate;
                                    if (endDate.Date > _rateInfoAux.MaxDate)
                                        _rateInfoAux.MaxDate = endDate;

                                    RatesInformation rateInfoDay = null;
                                    if (string.IsNullOrEmpty(room.RatePlanCode)) //necessary for name lookup of rate plan
                                    {
                                        baseReservation.ErrorCode = ChannelReservationInformation.EError.ChannelInvalidRatePlanInformation;
                                        throw new Exception("Invalid rate plan information");
                                    }
                                    // Rates is keyed by rate plan code per room-type record, so
                                    // several room rates with the same plan share one
                                    // RatesInformation and add their PriceDate entries to it.
                                    _rateInfoAux.Rese.Rates.TryGetValue(room.RatePlanCode, out rateInfoDay);
                                    if (rateInfoDay == null)
                                    {
                                        rateInfoDay = new RatesInformation();
                                        _rateInfoAux.Rese.Rates.Add(room.RatePlanCode, rateInfoDay);

                                        //base rate plan
                                        rateInfoDay.ChannelRatePlanCode = room.RatePlanCode;
                                        _ratePlanType.TryGetValue(rateInfoDay.ChannelRatePlanCode, out ratePlanName);
                                        rateInfoDay.ChannelRatePlanName = ratePlanName;

                                        // The positional mapping is applied only when a new rate
                                        // plan entry is created. A later room rate with an already
                                        // seen plan code skips its mapping but still advances
                                        // mappingIndex.
                                        if (rateMappings.Count > 0)
                                        {
                                            RoomRateMapping rateMapping = null;
                                            rateMappings.TryGetValue(mappingIndex.ToString(), out rateMapping);
                                            if (rateMapping != null)
                                            {
                                                // Commercial fields from the mapping are written to
                                                // the room-type record. When several new plans each
                                                // have a mapping, the last one applied wins for
                                                // these fields.
                                                _rateInfoAux.Rese.NhOperatorCode = rateMapping.OperatorCode;
                                                _rateInfoAux.Rese.NhOperatorName = rateMapping.OperatorName;
                                                _rateInfoAux.Rese.NhAgencyCode = rateMapping.AgencyCode;
                                                _rateInfoAux.Rese.NhAgencyName = rateMapping.AgencyName;
                                                _rateInfoAux.Rese.NhPriceRateCode = rateMapping.PriceRateCode;
                                                _rateInfoAux.Rese.NhPriceRateName = rateMapping.PriceRateName;
                                                _rateInfoAux.Rese.NhPackageCode = rateMapping.PackageCode;
                                                _rateInfoAux.Rese.NhPackageName = rateMapping.PackageName;
                                                _rateInfoAux.Rese.NhAllotmentCode = rateMapping.AllotmentCode;
                                                _rateInfoAux.Rese.NhAllotmentName = rateMapping.AllotmentName;
                                                _rateInfoAux.Rese.NhVirtualAvailabilityProjectionCode = rateMapping.VirtualAvailabilityProjectionCode;
                                                _rateInfoAux.Rese.NhVirtualAvailabilityProjectionName = rateMapping.VirtualAvailabilityProjectionName;
                                                rateInfoDay.NHRatePlan = GetPMSRatePlan(rateMapping.RatePlanCode);
                                                // The mapped enum value is cast to char to give the
                                                // one-character plan code, and its member name
                                                // becomes the plan name.
                                                rateInfoDay.NhRatePlanCode = ((char)rateInfoDay.NHRatePlan).ToString();
                                                rateInfoDay.NhRatePlanName = rateInfoDay.NHRatePlan.ToString();
                                                rateInfoDay.NhPriceRateCode = rateMapping.PriceRateCode;
                                                rateInfoDay.NhPriceRateName = rateMapping.PriceRateName;

                                                _rateInfoAux.Rese.NhRoomTypeCode = rateMapping.RoomTypeCode;
                                                _rateInfoAux.Rese.NhRoomTypeName = rateMapping.RoomTypeName;

                                                int mappingCountAux = 1;
                                                // An empty NumberOfRooms counts as 1. A non-numeric
                                                // value makes TryParse write 0, which is rejected
                                                // just below like an explicit zero.
                                                if (!string.IsNullOrEmpty(rateMapping.NumberOfRooms))
                                                    Int32.TryParse(rateMapping.NumberOfRooms, out mappingCountAux);
                                                if (mappingCountAux < 1)
                                                {
                                                    baseReservation.ErrorCode = ChannelReservationInformation.EError.ChannelReservationsInvalidNumberOfRooms;
                                                    throw new Exception("Invalid room rate mapping number of rooms");
                                                }
                                                // All mappings applied to one room type must agree
                                                // on the room count; a second mapping stating a
                                                // different number rejects the booking.
                                                if (_rateInfoAux.MappingRoomCount == -1)
                                                    _rateInfoAux.MappingRoomCount = mappingCountAux;
                                                else if (mappingCountAux != _rateInfoAux.MappingRoomCount)
                                                {
                                                    baseReservation.ErrorCode = ChannelReservationInformation.EError.ChannelReservationsInvalidNumberOfRooms;
                                                    throw new Exception("Invalid room rate mapping number of rooms");
                                                }
                                            }
                                        }

                                        // Without any applied mapping, one room per unit is
                                        // assumed, so only RoomCount multiplies the records.
                                        if (_rateInfoAux.MappingRoomCount == -1)
                                            _rateInfoAux.MappingRoomCount = 1;
                                    }
                                    // Each Rate covers its effective to expire dates inclusive,
                                    // and every day in that range gets the same per-room price.
                                    foreach (RateTypeRate rate in room.Rates)
                                    {
                                        try
                                        {
                                            initDate = rate.EffectiveDate.Date;
                                            endDate = rate.ExpireDate.Date;
                                        }
                                        catch (Exception e)
                                        {
                                            baseReservation.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidReservationDate;
                                            baseReservation.ErrorMsg = e.Message;
                                            throw e;
                                        }
                                        try
                                        {
                                            // Example: effective day 10 and expire day 11 give two
                                            // priced days, 10 and 11, both set to this rate's
                                            // per-room price.
                                            for (DateTime i = initDate; i <= endDate; i = i.AddDays(1))
                                            {
                                                //price Ok
                                                try
                                                {
                                                    if (rate.Total != null)
                                                    {
                                                        beforeTaxAdjust = null;
                                                        // The rate's DecimalPlaces also becomes the value
                                                        // used by any later payment or service rounding in
                                                        // this booking.
                                                        decimalPlaces = !string.IsNullOrEmpty(rate.Total.DecimalPlaces) ? Int32.Parse(rate.Total.DecimalPlaces) : 2;
                                                        if (rate.Total.AmountBeforeTaxSpecified)
                                                            beforeTaxAdjust = decimal.Round(rate.Total.AmountBeforeTax / (roomCount * _rateInfoAux.MappingRoomCount), decimalPlaces);
                                                        if (rate.Total.AmountAfterTaxSpecified)
                                                            priceValueCalc = decimal.Round(rate.Total.AmountAfterTax / (roomCount * _rateInfoAux.MappingRoomCount), decimalPlaces);
                                                        else
                                                        {
                                                            if (beforeTaxAdjust.HasValue && resePriceValue.HasValue && roomStaysTotalPriceBeforeTax.HasValue)
                                                            {
                                                                // With no after-tax amount, the per-room before-tax
                                                                // price is scaled by the stay's after-tax to
                                                                // before-tax ratio. Example: stay 220 and 200, price
                                                                // 100 gives 110.
                                                                priceValueCalc = decimal.Round(resePriceValue.Value * beforeTaxAdjust.Value / roomStaysTotalPriceBeforeTax.Value, decimalPlaces);
                                                            }
                                                            else
                                                            {

                                                                baseReservation.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidPriceReference;
                                                                baseReservation.ErrorMsg = "Can´t obtain after tax price";
                                                                throw new Exception("Can´t obtain after tax price");
                                                            }
                                                        }

                                                    }
                                                    else throw new Exception("Rate total not found");
                                                }
                                                catch (Exception e)
                                                {
                                                    // A more specific error set earlier in this block,
                                                    // such as ChannelReservationInvalidPriceReference,
                                                    // is kept; otherwise the price-information error is
                                                    // recorded.
                                                    if (baseReservation.ErrorCode == ChannelReservationInformation.EError.None)
                                                    {
                                                        baseReservation.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidPriceInformation;
                                                        baseReservation.ErrorMsg = e.Message;
                                                    }
                                                    throw e;
                                                }

                                                //New price validation
                                                try
                                                {
                                                    // ChannelRoomPriceDate is keyed by day, so two rates
                                                    // covering the same day make Add throw. The error
                                                    // set here is then replaced by the catch around the
                                                    // day loop.
                                                    _rateInfoAux.Rese.ChannelRoomPriceDate.Add(i, priceValueCalc);
                                                    roomStayPricesTotal = roomStayPricesTotal + priceValueCalc;
                                                }
                                                catch (Exception e)
                                                {
                                                    baseReservation.ErrorCode = ChannelReservationInformation.EError.ChannelDuplicatePriceDayInformation;
                                                    baseReservation.ErrorMsg = String.Format("Duplicate price for day {0}", i.Date.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture));
                                                    throw new Exception(baseReservation.ErrorMsg);
                                                }


                                                //Suma el precio de la reserva     
                                                _rateInfoAux.Rese.ResePriceValue = _rateInfoAux.Rese.ResePriceValue + priceValueCalc;
                                            }
                                        }
                                        catch (Exception e)
                                        {
                                            // Any exception from the day loop ends here, including
                                            // the price and duplicate-day errors set inside. The
                                            // error code is overwritten with
                                            // ChannelReservationsInvalidData, while the message
                                            // text of the inner failure is kept.
                                            baseReservation.ErrorCode = ChannelReservationInformation.EError.ChannelReservationsInvalidData;
                                            baseReservation.ErrorMsg = e.Message;
                                            throw e;
                                        }

                                        // One PriceDate per Rate records its range with the last
                                        // computed price, which equals every day's price in that
                                        // range.
                                        PriceDate pricesDate = new PriceDate();
                                        pricesDate.FromDate = initDate;
                                        pricesDate.ToDate = endDate;
                                        pricesDate.Price = priceValueCalc;
                                        rateInfoDay.Prices.Add(pricesDate);
                                    }

                                    // Advanced once per room rate, so the next room rate is
                                    // matched with the RoomRateMapping whose RPH is the next
                                    // number.
                                    mappingIndex++;
                                }
                            }
                            else
                            {
                                baseReservation.ErrorCode = ChannelReservationInformation.EError.ChannelReservationsInvalidData;
                                throw new Exception("Invalid room rate data");
                            }
                        }

                        foreach (KeyValuePair<string, BuildRateInformation> _rateInfoEntry in _rateInfo)
                        {
                            //change of day checks
                            int diffDaysAux = (_rateInfoEntry.Value.Rese.CheckOut.Date.Equals(_rateInfoEntry.Value.Rese.CheckIn.Date)) ? 1 : (_rateInfoEntry.Value.Rese.CheckOut.Date - _rateInfoEntry.Value.Rese.CheckIn.Date).Days;
                            // The number of priced days must equal the nights, or 1 for a same-day
                            // stay. Example: check-in day 10 and check-out day 13 need exactly 3
                            // daily prices.
                            if (diffDaysAux != _rateInfoEntry.Value.Rese.ChannelRoomPriceDate.Count)
                            {
                                baseReservation.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidPriceInformation;
                                throw new Exception("Invalid room rate data");
                            }
                            // Each copy is one physical room. Only the first copy receives the
                            // room type's payments and services, so their amounts are not repeated
                            // on the other rooms.
                            for (int i = 0; i < _rateInfoEntry.Value.RoomCount * _rateInfoEntry.Value.MappingRoomCount; i++)
                            {
                                ChannelReservationInformation reservation = _rateInfoEntry.Value.Rese.CloneChannelReservationInformation();
                                if (i == 0)
                                {
                                    reservation.ReservationPayments = _rateInfoEntry.Value.Rese.ReservationPayments;
                                    reservation.Services = _rateInfoEntry.Value.Rese.Services;

                                    foreach (ServiceInformation serviceAux in reservation.Services.Where(x => !x.IncludedOnRate))
                                    {
                                        // A linked service's charge is its after-tax price times
                                        // its quantity. A service included in the rate adds
                                        // nothing.
                                        decimal serviceAuxValue = serviceAux.PriceAfterTax.GetValueOrDefault() * serviceAux.Quantity;
                                        serviceValue = serviceValue + serviceAuxValue;
                                        afTaxTotal = afTaxTotal - serviceAuxValue;
                                        priceValueGeneralCalc = priceValueGeneralCalc + serviceAuxValue;
                                    }
                                }
                                // Each copy's full price is taken off the stay total and added to
                                // the group total. Example: a 300.00 stay with two records of
                                // 150.00 leaves afTaxTotal at 0.
                                afTaxTotal = afTaxTotal - reservation.ResePriceValue;
                                priceValueGeneralCalc = priceValueGeneralCalc + reservation.ResePriceValue;
                                // Records are numbered 1, 2, 3 in order across all room stays of
                                // the booking, replacing the "-1" placeholder inherited from the
                                // base record.
                                reservation.ChannelRoomReseCode = (reservations.Count + 1).ToString();
                                reservations.Add(reservation);
                                roomReservations.Add(reservation);
                            }
                        }

                        //Adds price adjust to the last day
                        ChannelReservationInformation lastReservation = null;
                        if (afTaxTotal != 0)
                        {
                            Dictionary<DateTime, decimal> newPrices = null;
                            // A leftover of at most 0.01 in either direction is added to the last
                            // day of the stay's last record. Example: stay 300.00 with records
                            // summing 299.99 puts 0.01 on that day.
                            if (Math.Abs(afTaxTotal) <= 0.01M)
                            {
                                lastReservation = roomReservations[roomReservations.Count - 1];
                                AdjustLastDayOfReservation(lastReservation, afTaxTotal);
                                lastReservation.Comments = "Prices adjusted by integration service " + lastReservation.Comments;
                                priceValueGeneralCalc = priceValueGeneralCalc + afTaxTotal;
                            }
                            else
                            {
                                // A larger mismatch is redistributed only when the hotel chose
                                // DistributeDifference and the stay total is non-zero. The sum of
                                // the daily prices plus the leftover must also be positive.
                                // Otherwise the booking is rejected.
                                if (_hotel.ActionWhenPriceReservationError == EActionWhenPriceError.DistributeDifference && resePriceValue.HasValue && resePriceValue.Value != 0 && (roomStayPricesTotal + afTaxTotal) > 0)
                                {
                                    decimal total = 0;
                                    decimal newPriceAux = 0;
                                    // The room share is the stay total minus linked services.
                                    // Example: stay 310, services 10, two records of 145 each (sum
                                    // 290) give 300 × 145 / 290 = 150 per record.
                                    decimal diffPrice = resePriceValue.Value - serviceValue;
                                    decimal roomStayPriceValue = roomReservations.Sum(x => x.ResePriceValue);
                                    // Day count across all records of the stay, used to split the
                                    // room share evenly when every price is zero.
                                    int roomStayDays = roomReservations.Sum(x => x.ChannelRoomPriceDate.Count);
                                    foreach (ChannelReservationInformation rese in roomReservations)
                                    {
                                        newPrices = new Dictionary<DateTime, decimal>();
                                        priceValueCalc = rese.ResePriceValue;
                                        rese.ResePriceValue = 0;
                                        foreach (KeyValuePair<DateTime,decimal> price in rese.ChannelRoomPriceDate)
                                        {
                                            //Sets a proportionall value for each day when reservation is multiple days
                                            if (roomStayPriceValue == 0)
                                                newPriceAux = decimal.Round((diffPrice / roomStayDays), 2);
                                            else
                                                newPriceAux = decimal.Round((diffPrice * price.Value / roomStayPriceValue), 2);
                                            // total collects the new rounded prices so the
                                            // rounding residue can be measured after the loop. The
                                            // group total is moved by the difference between new
                                            // and old price.
                                            total = total + newPriceAux;
                                            newPrices.Add(price.Key, newPriceAux);
                                            rese.ResePriceValue = rese.ResePriceValue + newPriceAux;
                                            newPriceAux = newPriceAux - price.Value;
                                            priceValueGeneralCalc = priceValueGeneralCalc + newPriceAux;
                                        }
                                        // The whole daily price table is replaced and
                                        // ResePriceValue is rebuilt from the new prices, so both
                                        // stay consistent for each record.
                                        rese.ChannelRoomPriceDate = newPrices;
                                        rese.Comments = "Prices adjusted by integration service " + rese.Comments;
                                    }
                                    
                                    //Rounding Problem, adjust diff in the last reservation, last price
                                    if ((total + serviceValue) != resePriceValue.Value)
                                    {
                                        // Example: a room share of 100 split over three equal days
                                        // rounds to 33.33 each (99.99), so 0.01 is added to the
                                        // last day of the last record.
                                        afTaxTotal = resePriceValue.Value - (total + serviceValue);
                                        lastReservation = roomReservations[roomReservations.Count - 1];
                                        AdjustLastDayOfReservation(lastReservation, afTaxTotal);
                                        lastReservation.Comments = "Prices adjusted by integration service " + lastReservation.Comments;
                                        priceValueGeneralCalc = priceValueGeneralCalc + afTaxTotal;
                                    }
                                 }
                                else
                                {
                                    // The mismatch exceeds the 0.01 tolerance and cannot be
                                    // redistributed, so the whole booking is rejected.
                                    baseReservation.ErrorCode = ChannelReservationInformation.EError.ChannelInvalidRoomStayPriceInformation;
                                    throw new Exception("Invalid room stay total price information");
                                }                                                
                            }                           

                        } 
                    }
                }
                else
                {
                    baseReservation.ErrorCode = ChannelReservationInformation.EError.ChannelInvalidRoomStayInformation;
                    throw new Exception("Invalid room stay information");
                }

                //General payments
                if (generalPayments != null && generalPayments.Any())
                {
                    // General payments go to the first record of the booking only, after every
                    // room stay has been built.
                    reservations[0].GeneralReservationPayments = generalPayments;
                }

                if (services.Count > 0)
                {
                    // Services not claimed by a room stay become general services of the first
                    // record. Each needs a date, or the first check-in, that fits inside some
                    // record's stay.
                    bool taken = false;
                    //Adds all the services not included into the first reservation
                    reservations[0].GeneralServices.AddRange(services.Values);
                    foreach (ServiceInformation serv in services.Values)
                    {
                        // Only non-included services count toward the group total, and here the
                        // after-tax price is added once without multiplying by Quantity.
                        if (!serv.IncludedOnRate) priceValueGeneralCalc = priceValueGeneralCalc + serv.PriceAfterTax.GetValueOrDefault();
                        serv.DaysCount = 1;
                        if (serv.Date == default(DateTime))
                            serv.Date = reservations[0].CheckIn.Date;
                        taken = false;
                        DateTime finalServiceDate = serv.Date.Date;
                        finalServiceDate = finalServiceDate.AddDays(serv.DaysCount);
                        foreach (ChannelReservationInformation rese in reservations)
                        {
                            // A general service fits a record when its date and its end (date + 1)
                            // both lie between check-in and check-out. Example: check-in day 10
                            // and check-out day 12 accept a service on day 11, but not one on day
                            // 12.
                            if (serv.Date.Date >= rese.CheckIn.Date && serv.Date.Date <= rese.CheckOut.Date && finalServiceDate.Date >= rese.CheckIn.Date && finalServiceDate.Date <= rese.CheckOut.Date)
                                taken = true;
                            if (taken)
                            {
                                break; //date found for service, next service
                            }
                        }
                        if (!taken)
                        {
                            baseReservation.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidServiceDate;
                            throw new Exception("Invalid service date");
                        }
                    }
                }

                //set global information for all reservations (Group)
                foreach (ChannelReservationInformation rese in reservations)
                {
                    // Every record of the booking receives the same group total, covering all
                    // rooms, linked services, adjustments and general services.
                    rese.ChannelGroupTotalPriceAfterTax = priceValueGeneralCalc;
                }
            }
            catch (Exception e)
            {
                // A specific code set before the exception is kept; anything unclassified becomes
                // ChannelReservationsInvalidData with the exception message.
                if (baseReservation.ErrorCode == ChannelReservationInformation.EError.None)
                {
                    baseReservation.ErrorCode = ChannelReservationInformation.EError.ChannelReservationsInvalidData;
                    baseReservation.ErrorMsg = e.Message;
                }
                // Records built so far are discarded, so a failing booking always yields exactly
                // one record and the caller's index entry for it has a count of 1.
                reservations.Clear();
                reservations.Add(baseReservation);
            }
            return reservations;
        }

        #endregion Private methods

        #region Channel communication

        /// <summary>
        /// Get internal error message for a channel error code
        /// </summary>
        /// <param name="errorCode"></param>
        /// <returns></returns>
        protected override string GetInternalErrorMessage(int errorCode)
        {
            // Translates the two channel error codes known here into text; any other code gives an
            // empty string.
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
        /// Builds reservation list from channel retrieval response
        /// </summary>
        /// <param name="retrieval"></param>
        protected override void CreateReservationList(object retrieval)
        {
            // Rebuilds ListRese and ListReseIndex from one retrieval response. Within each message
            // all new bookings are handled first, then modifications, then cancellations, whatever
            // their order in the XML. Each index entry maps a booking's first record position to
            // its record count: a two-room booking then a cancellation give (0,2) and (2,1).
            OTA_HotelGetMsgRS response = (OTA_HotelGetMsgRS)retrieval;
            ListRese = new List<ChannelReservationInformation>();
            ListReseIndex = new Dictionary<int, int>();
            if (response.Items != null)
            {
                List<ChannelReservationInformation> reservations;
                foreach (OTA_HotelGetMsgRSMessages messages in response.Items.Where(x => x is OTA_HotelGetMsgRSMessages))
                {
                    if (messages.Message != null)
                    {
                        foreach (MessageType message in messages.Message)
                        {
                            //New bookings
                            foreach (OTA_HotelResNotifRQ notification in message.MessageContent.Where(x => x is OTA_HotelResNotifRQ))
                            {
                                if (notification.HotelReservations != null && notification.HotelReservations.HotelReservation != null)
                                {
                                    foreach (HotelReservationsTypeHotelReservation hotelReservation in notification.HotelReservations.HotelReservation)
                                    {
                                        reservations = CreateChannelReservationInformation(hotelReservation);
                                        // The key is the position of this booking's first record
                                        // before its records are appended;
                                        // BuildBookingConfirmationObject relies on the records of
                                        // one booking being contiguous.
                                        ListReseIndex.Add(ListRese.Count, reservations.Count);
                                        ListRese.AddRange(reservations);
                                    }
                                }
                            }

                            //Modifications
                            foreach (HotelResModifyRequestType modifyRequest in message.MessageContent.Where(x => x is HotelResModifyRequestType))
                            {
                                if (modifyRequest.HotelResModifies != null && modifyRequest.HotelResModifies.HotelResModify != null)
                                {
                                    foreach (HotelResModifyTypeHotelResModify hotelResModify in modifyRequest.HotelResModifies.HotelResModify)
                                    {
                                        reservations = CreateChannelReservationInformation(hotelResModify);
                                        ListReseIndex.Add(ListRese.Count, reservations.Count);
                                        ListRese.AddRange(reservations);
                                    }
                                }
                            }

                            //Cancellations
                            foreach (OTA_CancelRQ cancelRequest in message.MessageContent.Where(x => x is OTA_CancelRQ))
                            {
                                if (cancelRequest.UniqueID != null)
                                {
                                    // A cancellation yields a single record with no room data, and
                                    // it is created only when the request carries unique IDs.
                                    ChannelReservationInformation cancellation = new ChannelReservationInformation(_hotel);
                                    cancellation.ChannelReseType = EReseType.Cancelled;
                                    cancellation.ChannelReseTypeInformedByChannel = cancellation.ChannelReseType;
                                    cancellation.ChannelHotelCode = _hotel.ChannelHotelCode;
                                    cancellation.ChannelHotelName = _hotel.ChannelHotelName;
                                    cancellation.ChannelRoomReseCode = "-1";
                                    cancellation.DateUpdate = DateTimeNow;
                                    foreach (OTA_CancelRQUniqueID uniqueId in cancelRequest.UniqueID)
                                    {
                                        // Each unique ID is sorted by context: the channel
                                        // confirmation number, the group code, or an extranet ID.
                                        // Several extranet IDs overwrite each other, so the last
                                        // one remains.
                                        if (uniqueId.ID_Context == CrsConfirmNumber)
                                            cancellation.ChannelReseCode = uniqueId.ID;
                                        if (uniqueId.ID_Context == PmsConfirmNumber)
                                            cancellation.NhGroupReseCode = uniqueId.ID;
                                        if (uniqueId.ID_Context != CrsConfirmNumber && uniqueId.ID_Context != PmsConfirmNumber)
                                        {
                                            cancellation.ExtranetName = uniqueId.ID_Context;
                                            cancellation.ExtranetID = uniqueId.ID;
                                        }
                                    }
                                    try
                                    {
                                        cancellation.ChannelReseDateTime = cancelRequest.TimeStamp;
                                    }
                                    catch (Exception e)
                                    {
                                        cancellation.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidReservationDate;
                                        cancellation.ErrorMsg = e.Message;
                                        // Unlike bookings, a failure here is rethrown out of
                                        // CreateReservationList, so no later message of the
                                        // response is processed.
                                        throw e;
                                    }
                                    // A cancellation always occupies one record, so its index
                                    // entry has a count of 1.
                                    ListReseIndex.Add(ListRese.Count, 1);
                                    ListRese.Add(cancellation);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds the confirmation object sent back to the channel
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        protected override object BuildBookingConfirmationObject(KeyValuePair<int, int> index)
        {
            // index is one ListReseIndex pair: the first record's position and the booking's
            // record count. Error state and message kind are read from the first record, while
            // reservation IDs and errors are gathered from all records in the range.
            object confirmation = null;
            UniqueID_Type uniqueId = new UniqueID_Type();
            uniqueId.Type = UNIQUEIDTYPE;
            uniqueId.ID = ListRese[index.Key].ChannelReseCode;
            uniqueId.ID_Context = "CrsConfirmNumber";
            TPA_ExtensionsType extensions = new TPA_ExtensionsType();
            List<object> extensionItems = new List<object>();

            //Errors and warnings
            if (ListRese[index.Key].ErrorCode != ChannelReservationInformation.EError.None || (ListRese[index.Key].Warnings != null && ListRese[index.Key].Warnings.Values.Any(x => x.Code != 0)))
            {
                WarningsType warnings = new WarningsType();
                List<WarningType> warningList = new List<WarningType>();
                WarningType warning = null;
                if (ListRese[index.Key].ErrorCode != ChannelReservationInformation.EError.None)
                {
                    warning = new WarningType();
                    warning.Value = ChannelReservationInformation.GetErrorMsg(((int)ListRese[index.Key].ErrorCode).ToString());
                    // On a failed booking only the base record exists, so the text is the generic
                    // error message followed by that record's ErrorMsg.
                    for (int i = index.Key; i < index.Key + index.Value; i++)
                        warning.Value = warning.Value + " " + ListRese[i].ErrorMsg;
                    warningList.Add(warning);
                }
                else
                {
                    foreach (IntegrationWarning integrationWarning in ListRese[index.Key].Warnings.Values.Where(x => x.Code != 0))
                    {
                        WarningType warningAux = new WarningType();
                        // A warning with a comment is sent as "code - comment"; without a comment
                        // the generic message for its code is used.
                        warningAux.Value = !string.IsNullOrEmpty(integrationWarning.Comment) ? ((int)integrationWarning.Code).ToString() + " - " + integrationWarning.Comment : ChannelReservationInformation.GetErrorMsg(((int)integrationWarning.Code).ToString());
                        warningList.Add(warningAux);
                    }
                }
                warnings.Warning = warningList.ToArray();
                extensionItems.Add(warnings);
            }

            // A cancellation answer echoes the channel confirmation ID. On success it adds one
            // PmsConfirmNumber ID per old reservation of every record; on failure it carries the
            // warnings extension instead.
            if (ListRese[index.Key].ChannelReseTypeInformedByChannel == EReseType.Cancelled)
            {
                OTA_CancelRQ cancel = new OTA_CancelRQ();
                cancel.TimeStamp = DateTime.Now;
                cancel.Version = 1.0M;
                List<OTA_CancelRQUniqueID> uniqueIds = new List<OTA_CancelRQUniqueID>();
                OTA_CancelRQUniqueID cancelId = new OTA_CancelRQUniqueID();
                cancelId.Type = uniqueId.Type;
                cancelId.ID = uniqueId.ID;
                cancelId.ID_Context = uniqueId.ID_Context;
                uniqueIds.Add(cancelId);
                if (ListRese[index.Key].ErrorCode == ChannelReservationInformation.EError.None)
                {
                    ChannelReservationInformation rese = null;
                    for (int i = index.Key; i < index.Key + index.Value; i++)
                    {
                        rese = ListRese[i];
                        foreach (OldReservation oldReservation in rese.NhOldGroupListReservation)
                        {
                            cancelId = new OTA_CancelRQUniqueID();
                            cancelId.Type = UNIQUEIDTYPE;
                            cancelId.ID = oldReservation.NHReseCode;
                            cancelId.ID_Context = "PmsConfirmNumber";
                            uniqueIds.Add(cancelId);
                        }
                    }
                }
                else
                    cancel.TPA_Extensions = extensions;
                cancel.UniqueID = uniqueIds.ToArray();
                confirmation = cancel;
            }
            else
            {
                ResGlobalInfoType globalInfo = new ResGlobalInfoType();
                List<HotelReservationIDsTypeHotelReservationID> reservationIds = new List<HotelReservationIDsTypeHotelReservationID>();
                // Only a successful booking returns internal reservation codes, one ID per record,
                // plus invoice documents for records that have them.
                if (ListRese[index.Key].ErrorCode == ChannelReservationInformation.EError.None)
                {
                    List<object> documents = new List<object>();
                    ChannelReservationInformation rese = null;
                    for (int i = index.Key; i < index.Key + index.Value; i++)
                    {
                        rese = ListRese[i];
                        HotelReservationIDsTypeHotelReservationID reservationId = new HotelReservationIDsTypeHotelReservationID();
                        reservationId.ResID_Type = UNIQUEIDTYPE;
                        reservationId.ResID_Value = rese.NhReseCode;
                        reservationId.ResID_Source = "Pms";
                        reservationId.ResID_SourceContext = "PmsConfirmNumber";
                        reservationIds.Add(reservationId);

                        //Invoice documents
                        if (rese.InvoiceDocuments != null && rese.InvoiceDocuments.Any(x => x.Item != null))
                        {
                            ReservationDocument document = new ReservationDocument() { ResID_Source = "Pms", ResID_SourceContext = "PmsConfirmNumber", ResID_Type = UNIQUEIDTYPE, ResID_Value = rese.NhReseCode };
                            document.Items = rese.InvoiceDocuments.Where(x => x.Item != null).Select(y => (object)y.Item).ToArray();
                            documents.Add(document);
                        }
                    }
                    if (documents.Any())
                    {
                        extensionItems.Add(new ReservationDocuments() { Items = documents.ToArray() });
                    }
                    globalInfo.HotelReservationIDs = reservationIds.ToArray();
                }

                // The message kind follows the type the channel sent: New answers with a
                // notification, and anything else that is not a cancellation answers with a modify
                // request.
                if (ListRese[index.Key].ChannelReseTypeInformedByChannel == EReseType.New)
                {
                    OTA_HotelResNotifRQ notification = new OTA_HotelResNotifRQ();
                    notification.HotelReservations = new HotelReservationsType();
                    notification.TimeStamp = DateTime.Now;
                    notification.Version = 1.0M;
                    List<HotelReservationsTypeHotelReservation> hotelReservations = new List<HotelReservationsTypeHotelReservation>();
                    HotelReservationsTypeHotelReservation hotelReservation = new HotelReservationsTypeHotelReservation();
                    hotelReservation.UniqueID = new UniqueID_Type[] { uniqueId };
                    if (ListRese[index.Key].ErrorCode == ChannelReservationInformation.EError.None)
                    {
                        hotelReservation.ResGlobalInfo = globalInfo;
                    }
                    // The extensions object is attached before its Items are filled at the end of
                    // the method. Because it is the same object, the attached message still
                    // receives the items.
                    if (extensionItems.Any())
                        hotelReservation.TPA_Extensions = extensions;
                    hotelReservations.Add(hotelReservation);
                    notification.HotelReservations.HotelReservation = hotelReservations.ToArray();
                    confirmation = notification;
                }
                else
                {
                    HotelResModifyRequestType modifyRequest = new HotelResModifyRequestType();
                    modifyRequest.HotelResModifies = new HotelResModifyType();
                    modifyRequest.TimeStamp = DateTime.Now;
                    modifyRequest.Version = 1.0M;
                    List<HotelResModifyTypeHotelResModify> hotelResModifies = new List<HotelResModifyTypeHotelResModify>();
                    HotelResModifyTypeHotelResModify hotelResModify = new HotelResModifyTypeHotelResModify();
                    hotelResModify.UniqueID = new UniqueID_Type[] { uniqueId };
                    if (ListRese[index.Key].ErrorCode == ChannelReservationInformation.EError.None)
                    {
                        hotelResModify.ResGlobalInfo = globalInfo;
                    }
                    if (extensionItems.Any())
                        hotelResModify.TPA_Extensions = extensions;
                    hotelResModifies.Add(hotelResModify);
                    modifyRequest.HotelResModifies.HotelResModify = hotelResModifies.ToArray();
                    confirmation = modifyRequest;
                }
            }

            // Items are filled once for whichever message was built; when nothing was added the
            // extensions object is not attached anywhere.
            if (extensionItems.Any())
                extensions.Items = extensionItems.ToArray();
            return confirmation;
        }

        /// <summary>
        /// Sends booking confirmation to the channel
        /// </summary>
        /// <param name="response"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        protected override bool SendBookingConfirmation(object response, KeyValuePair<int, int> index)
        {
            // Chooses the post type and URL from the confirmation's message type; a new-booking
            // notification keeps the defaults. An exception during the post or the response check
            // is logged, and the method returns false.
            bool result = false;
            object confirmationResponse = null;
            string error = string.Empty;
            ECode errorCode = ECode.None;
            ChannelComunicationBase.EPostType postType = ChannelComunicationBase.EPostType.NewBookingRQ;
            string url = UrlEGDSSendHotelReservationsConfirmation;
            try
            {
                if (response is HotelResModifyRequestType)
                {
                    postType = ChannelComunicationBase.EPostType.ModifBookingRQ;
                    url = UrlEGDSSendHotelModifyConfirmation;
                }
                else if (response is OTA_CancelRQ)
                {
                    postType = ChannelComunicationBase.EPostType.CancelBookingRQ;
                    url = UrlEGDSSendHotelCancelationsConfirmation;
                }

                result = HTTPPost(url, ReservationsConfirmationTimeOut, response, postType, out confirmationResponse, out error, out errorCode);
                // After a successful post, success also requires a SuccessType item in the typed
                // response. If the response has no Items, the HTTPPost result stands.
                if (result && string.IsNullOrEmpty(error) && confirmationResponse != null)
                {
                    if (postType == ChannelComunicationBase.EPostType.NewBookingRQ)
                    {
                        OTA_HotelResNotifRS notificationResponse = (OTA_HotelResNotifRS)confirmationResponse;
                        if (notificationResponse.Items != null)
                            result = notificationResponse.Items.Any(x => x is SuccessType);
                    }
                    else if (postType == ChannelComunicationBase.EPostType.ModifBookingRQ)
                    {
                        HotelResModifyResponseType modifyResponse = (HotelResModifyResponseType)confirmationResponse;
                        if (modifyResponse.Items != null)
                            result = modifyResponse.Items.Any(x => x is SuccessType);
                    }
                    else if (postType == ChannelComunicationBase.EPostType.CancelBookingRQ)
                    {
                        OTA_CancelRS cancelResponse = (OTA_CancelRS)confirmationResponse;
                        if (cancelResponse.Items != null)
                            result = cancelResponse.Items.Any(x => x is SuccessType);
                    }
                }
            }
            catch (Exception ex)
            {
                CommonTraceLog.GeneralLog.TraceError("Exception while exporting rese number to external channel: ", ex);
            }
            return result;
        }

        /// <summary>
        /// Imports reservations from an exported file
        /// </summary>
        /// <param name="exportFile"></param>
        /// <returns></returns>
        public override bool ImportReservationsFromFile(string exportFile)
        {
            object response = null;
            string error;
            // Replays a saved retrieval exchange from a file using the retrieval URL and post
            // type; the response and error are produced but not used by this method.
            return HttpPostFromFile(exportFile, UrlEGDSGetHotelReservations, ChannelComunicationBase.EPostType.BookingRetrievalRQ, out response, out error);
        }

        /// <summary>
        /// Deserializes channel response
        /// </summary>
        /// <param name="responseObj"></param>
        /// <param name="postType"></param>
        /// <returns></returns>
        protected override object DeserializeObject(string responseObj, ChannelComunicationBase.EPostType postType)
        {
            // Picks the serializer and the expected body element from the post type. An unknown
            // post type or a missing element returns null. For retrieval replies, an ErrorsType
            // item turns into an exception instead of a result.
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(responseObj);
            XmlNode body = null;
            object result = null;
            XmlSerializer serializer = null;
            if (postType == ChannelComunicationBase.EPostType.BookingRetrievalRQ)
            {
                serializer = new XmlSerializer(typeof(OTA_EGDSMessages.OTA_HotelGetMsgRS));
                body = GetBodyElement("OTA_HotelGetMsgRS", doc);
            }
            else if (postType == ChannelComunicationBase.EPostType.NewBookingRQ)
            {
                serializer = new XmlSerializer(typeof(OTA_EGDSMessages.OTA_HotelResNotifRS));
                body = GetBodyElement("OTA_HotelResNotifRS", doc);
            }
            else if (postType == ChannelComunicationBase.EPostType.ModifBookingRQ)
            {
                serializer = new XmlSerializer(typeof(OTA_EGDSMessages.HotelResModifyResponseType));
                // The modify reply is found under the OTA_HotelResModifyNotifRS element but is
                // deserialized as HotelResModifyResponseType.
                body = GetBodyElement("OTA_HotelResModifyNotifRS", doc);
            }
            else if (postType == ChannelComunicationBase.EPostType.CancelBookingRQ)
            {
                serializer = new XmlSerializer(typeof(OTA_EGDSMessages.OTA_CancelRS));
                body = GetBodyElement("OTA_CancelRS", doc);
            }

            UTF8Encoding encoding = new UTF8Encoding();
            if (serializer != null && body != null)
            {
                MemoryStream ms = new MemoryStream(encoding.GetBytes(body.OuterXml));
                result = serializer.Deserialize(ms);
                string errorMsg = string.Empty;
                if (postType == ChannelComunicationBase.EPostType.BookingRetrievalRQ && result != null)
                {
                    ErrorsType errors = (ErrorsType)((OTA_EGDSMessages.OTA_HotelGetMsgRS)result).Items.FirstOrDefault(x => x is ErrorsType);
                    if (errors != null && errors.Error != null && errors.Error.Length > 0)
                    {
                        // Error code "2" in the first error, or any error text containing "Timeout
                        // expired", is raised as a communication exception. Every other error
                        // raises ChannelResponseException with all texts joined by ", ".
                        if (errors.Error[0].Code == "2")
                            throw new ChannelCommunicationException(errors.Error[0].ShortText);
                        errorMsg = string.Join(", ", errors.Error.Where(x => !string.IsNullOrEmpty(x.ShortText)).Select(x => x.ShortText.Trim()));
                        if (errorMsg.IndexOf("Timeout expired") >= 0)
                            throw new ChannelCommunicationException(errorMsg);
                        throw new ChannelResponseException(errorMsg);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Serializes channel request inside the SOAP envelope
        /// </summary>
        /// <param name="requestObj"></param>
        /// <param name="postType"></param>
        /// <returns></returns>
        protected override string SerializeObject(object requestObj, ChannelComunicationBase.EPostType postType)
        {
            // Serializes the request, reloads it into an XmlDocument and takes the root element
            // expected for the post type. The element is then wrapped in a SOAP envelope whose
            // header carries the channel credentials. An unknown post type or a root with another
            // name returns an empty string.
            string request = string.Empty;
            XmlSerializer serializer = null;
            XmlDocument doc = new XmlDocument();
            XmlNode body = null;
            if (postType == ChannelComunicationBase.EPostType.BookingRetrievalRQ)
                serializer = new XmlSerializer(typeof(OTA_EGDSMessages.OTA_HotelGetMsgRQ));
            else if (postType == ChannelComunicationBase.EPostType.NewBookingRQ)
                serializer = new XmlSerializer(typeof(OTA_EGDSMessages.OTA_HotelResNotifRQ));
            else if (postType == ChannelComunicationBase.EPostType.ModifBookingRQ)
                serializer = new XmlSerializer(typeof(OTA_EGDSMessages.HotelResModifyRequestType));
            else if (postType == ChannelComunicationBase.EPostType.CancelBookingRQ)
                serializer = new XmlSerializer(typeof(OTA_EGDSMessages.OTA_CancelRQ));

            if (serializer != null)
            {
                MemoryStream ms = new MemoryStream();
                serializer.Serialize(ms, requestObj);
                ms.Position = 0;
                StreamReader reader = new StreamReader(ms);
                string xml = reader.ReadToEnd();
                doc.LoadXml(xml);
                if (postType == ChannelComunicationBase.EPostType.BookingRetrievalRQ)
                    body = doc["OTA_HotelGetMsgRQ"];
                else if (postType == ChannelComunicationBase.EPostType.NewBookingRQ)
                    body = doc["OTA_HotelResNotifRQ"];
                else if (postType == ChannelComunicationBase.EPostType.ModifBookingRQ)
                    body = doc["OTA_HotelResModifyNotifRQ"];
                else if (postType == ChannelComunicationBase.EPostType.CancelBookingRQ)
                    body = doc["OTA_CancelRQ"];

                if (body != null)
                {
                    // SecurityElement.Escape replaces the XML special characters in the user name
                    // and password, so credentials containing & or < still produce well-formed
                    // XML.
                    request = "<?xml version='1.0' encoding='utf-8'?>   <soap:Envelope xmlns:xsi='http://www.w3.org/2001/XMLSchema-instance'  xmlns:xsd='http://www.w3.org/2001/XMLSchema'  xmlns:soap='http://schemas.xmlsoap.org/soap/envelope/'>     <soap:Header>       <UserCredentials xmlns='http://www.opentravel.org/OTA/2003/05'>         <Username>" + System.Security.SecurityElement.Escape(GetComunicationUser()) + "</Username>         <Password>" + System.Security.SecurityElement.Escape(GetComunicationPassword()) + "</Password>       </UserCredentials>     </soap:Header>     <soap:Body>" + body.OuterXml + "     </soap:Body>   </soap:Envelope>";
                }
            }
            return request;
        }

        #endregion Channel communication
    }

}
