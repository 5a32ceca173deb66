/*
 * Pulls reservation messages from a parity-rate channel over SOAP, turns every channel reservation
 * into one or more ChannelReservationInformation records, and builds the confirmation reply for
 * each of them. BookingRetrieveCommunication posts an OTA_HotelGetMsgRQ through the base HTTPPost.
 * The overrides SerializeObject, AddCustomRequest and DeserializeObject build the SOAP request and
 * parse replies according to the post type. CreateReservationList walks the response and calls
 * CreateChannelReservationInformation for each new or modified reservation, building cancellations
 * inline. The records go into ListRese, and ListReseIndex stores where each channel reservation's
 * records start and how many there are, which BuildBookingConfirmationObject reads.
 * CheckInformedPrices must run before GetRateAfterTax, because it sets the inherited
 * GeneralPriceType that GetRateAfterTax reads.
 */
#region using

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using ExternalChannel.CHNExceptions;
using ExternalChannel.Data;
using ExternalChannelsCommon;
using GalreNex;

#endregion

namespace ExternalChannel.Business
{
    using System.Security.Cryptography.X509Certificates;
    using System.Net.Security;
    using ParityRatesMessages;

    /// <summary>
    ///     Class used to import ParityRate reservations
    /// </summary>
    public class CHN_ParityRateImport : ChannelImportBase
    {

        #region Protected constants

        /// <summary>
        /// Unique id type
        /// </summary>
        protected const string UNIQUEIDTYPE = "14";

        /// <summary>
        /// CRS type
        /// </summary>
        protected const string CRS = "CRS";

        /// <summary>
        /// CrsConfirmNumber type
        /// </summary>
        protected const string CrsConfirmNumber = "CrsConfirmNumber";

        /// <summary>
        /// Res id source type 
        /// </summary>
        protected const string PARITYRATERESIDSOURCE = "Portale";

        /// <summary>
        /// Res id source context type
        /// </summary>
        protected const string RATEGAINRESIDSOURCECONTEXT = "ExternalConfirmNumber";

        #endregion

        #region Public Properties

        /// <summary>
        ///     Get or set RateGain retrieve reservations limit count
        /// </summary>
        public static int RateGainRetrieveReservationsCount { get; set; } = -1;


        /// <summary>
        ///     Gets or sets the Url  Communication fix
        /// </summary>
        public static string UrlParityRateGetReservationsDefault2WD { get; set; } = "https://xml.tecnes.com/hotw/download/AlmeVo.jsp";

        /// <summary>
        ///     Gets or sets the Url  Communication fix
        /// </summary>
        public static string UrlParityRateGetReservationsDefaultRoomCloud { get; set; } = "https://api.roomcloud.net/be/xml/AlmeVo.jsp";

        /// <summary>
        ///     Gets the Url Create/Update Reservations
        /// </summary>
        protected string UrlParityRateGetReservations { get; set; }

        /// <summary>
        ///     Gets or sets the Url  Communication fix
        /// </summary>
        public static string UrlParityRateConfirmReservationsDefault2WD { get; set; } = "https://xml.tecnes.com/hotw/download/AlmeVo.jsp";

        /// <summary>
        ///     Gets or sets the Url  Communication fix
        /// </summary>
        public static string UrlParityRateConfirmReservationsDefaultRoomCloud { get; set; } = "https://api.roomcloud.net/be/xml/AlmeVo.jsp";

        /// <summary>
        ///     Gets the Url Create/Update Reservation Confirm
        /// </summary>
        protected string UrlParityRateConfirmReservations { get; set; }

        /// <summary>
        ///     Gets or sets the FixUserComunication
        /// </summary>
        public static string FixUserComunication2WD { get; set; } = "pms-user-2wd";

        /// <summary>
        ///     Gets or sets the FixUserComunication
        /// </summary>
        public static string FixUserComunicationRoomCloud { get; set; } = "pms-user-roomcloud";

        /// <summary>
        ///     Gets or sets the FixPasswordComunication
        /// </summary>
        public static string FixPasswordComunication2WD { get; set; } = "<PASSWORD_2WD>";

        /// <summary>
        ///     Gets or sets the FixPasswordComunication
        /// </summary>
        public static string FixPasswordComunicationRoomCloud { get; set; } = "<PASSWORD_ROOMCLOUD>";

        /// <summary>
        ///     Gets or sets the FixUserComunication
        /// </summary>
        protected override string GetComunicationUser()
        {
            // Picks the fixed user name by the hotel's channel type: TwoWayDistribution gets
            // FixUserComunication2WD and any other type gets FixUserComunicationRoomCloud.
            // SerializeObject escapes the result and writes it into the SOAP header's Username
            // element of every request.
            return _hotel.ParityRateChannelType == EParityRateChannelType.TwoWayDistribution ? FixUserComunication2WD : FixUserComunicationRoomCloud;
        }

        /// <summary>
        ///     Gets the communication password
        /// </summary>
        protected override string GetComunicationPassword()
        {
            // Picks the fixed password by the same channel-type test as GetComunicationUser.
            // SerializeObject escapes it with SecurityElement.Escape before placing it in the
            // Password element of the SOAP header.
            return _hotel.ParityRateChannelType == EParityRateChannelType.TwoWayDistribution ? FixPasswordComunication2WD : FixPasswordComunicationRoomCloud;
        }

        /// <summary>
        ///     Gets or sets the API_KEY
        /// </summary>
        public static string ApiKeyDefault2WD { get; set; } = "<API_KEY_2WD>";

        /// <summary>
        /// Default API key for hotels whose ParityRateChannelType is not TwoWayDistribution. The
        /// constructor falls back to it only when the hotel's ExternalTwoWayEndPoint is empty.
        /// Because it is static, a change affects every instance constructed afterwards.
        /// </summary>
        public static string ApiKeyDefaultRoomCloud { get; set; } = "<API_KEY_ROOMCLOUD>";

        /// <summary>
        ///     Gets the API_KEY
        /// </summary>
        protected string ApiKey { get; set; }

        /// <summary>
        ///     Gets or sets the message header
        /// </summary>
        protected string PmsConfirmNumber = "PmsConfirmNumber";

        #endregion

        #region Public Methods And Operators

        /// <summary>
        ///     Method used to create a new instance of CHN_ParityRateImport
        /// </summary>
        /// <param name="hotel"> The hotel. </param>
        /// <param name="dateTimeNow"> The date time now. </param>
        /// <param name="lblVersion">Suffix description for the version</param>
        /// <param name="version">Versione of the assembly</param>
        public CHN_ParityRateImport(HotelChannel hotel, DateTime dateTimeNow, string lblVersion, string version)
            : base(hotel, dateTimeNow, lblVersion, version)
        {
            // The locals start empty, so a hotel with no SpecificUrls falls through to the
            // ExternalEndPoint and default checks below.
            var urlParityRateGetReservations = string.Empty;
            var urlParityRateConfirmReservations = string.Empty;
            if (hotel.SpecificUrls != null && hotel.SpecificUrls.Any())
            {
                // Both lookups read the same EUrlType.ConfirmNewReservationsPull entry, so a URL
                // stored there serves retrieval as well as confirmation. On a miss, TryGetValue
                // leaves the local null, and string.IsNullOrEmpty below treats that the same as
                // empty.
                hotel.SpecificUrls.TryGetValue(EUrlType.ConfirmNewReservationsPull, out urlParityRateGetReservations);
                hotel.SpecificUrls.TryGetValue(EUrlType.ConfirmNewReservationsPull, out urlParityRateConfirmReservations);
            }
            // URL precedence is: the hotel's specific URL, then hotel.ExternalEndPoint, then the
            // static default for the channel type. For example, a TwoWayDistribution hotel with no
            // specific URL and an empty ExternalEndPoint gets
            // UrlParityRateGetReservationsDefault2WD.
            UrlParityRateGetReservations = !string.IsNullOrEmpty(urlParityRateGetReservations) ? urlParityRateGetReservations : !string.IsNullOrEmpty(hotel.ExternalEndPoint) ? hotel.ExternalEndPoint : _hotel.ParityRateChannelType == EParityRateChannelType.TwoWayDistribution ? UrlParityRateGetReservationsDefault2WD : UrlParityRateGetReservationsDefaultRoomCloud;
            // The confirmation URL follows the same precedence. With the static defaults as
            // initialised, retrieval and confirmation resolve to the same address for a given
            // channel type.
            UrlParityRateConfirmReservations = !string.IsNullOrEmpty(urlParityRateConfirmReservations) ? urlParityRateConfirmReservations : !string.IsNullOrEmpty(hotel.ExternalEndPoint) ? hotel.ExternalEndPoint : _hotel.ParityRateChannelType == EParityRateChannelType.TwoWayDistribution ? UrlParityRateConfirmReservationsDefault2WD : UrlParityRateConfirmReservationsDefaultRoomCloud;
            // The API key comes from hotel.ExternalTwoWayEndPoint when that is set, otherwise from
            // the default for the channel type. SerializeObject inserts it into the API_KEY header
            // element without escaping.
            ApiKey = !string.IsNullOrEmpty(hotel.ExternalTwoWayEndPoint) ? hotel.ExternalTwoWayEndPoint : hotel.ParityRateChannelType == EParityRateChannelType.TwoWayDistribution ? ApiKeyDefault2WD : ApiKeyDefaultRoomCloud;
        }

        /// <summary>
        /// Get the CRS Creator ID for the confirmation
        /// </summary>
        /// <returns>ID</returns>
        protected override String GetCrsCreatorId()
        {
            // Fixed creator id reported for CRS confirmations; it does not vary with the channel
            // type.
            return "ParityRate";
        }

        /// <summary>
        ///     Method used to get reservations xml response object from string
        /// </summary>
        /// <param name="responseObj"> XML containing reservations  </param>
        /// <returns> Returns the reservation response object </returns>
        public override object GetReservationsXMLObject(string responseObj)
        {
            // Parses a SOAP envelope and deserializes its OTA_HotelGetMsgRS body into that type.
            // When the body element is not found the method returns null instead of throwing.
            // Malformed XML makes LoadXml throw straight to the caller.
            var xmlEnvelope = new XmlDocument();
            // With XmlResolver set to null, LoadXml does not resolve external resources, such as a
            // DTD, that the payload references.
            xmlEnvelope.XmlResolver = null;
            xmlEnvelope.LoadXml(responseObj);
            object retObj = null;
            var xmlSerial = new XmlSerializer(typeof(OTA_HotelGetMsgRS));
            var node = GetBodyElement("OTA_HotelGetMsgRS", xmlEnvelope);
            var encoding = new UTF8Encoding();
            if (node != null)
            {
                // The element's OuterXml is turned into UTF-8 bytes, so the serializer reads only
                // the body element, detached from the envelope and its namespaces.
                var ms = new MemoryStream(encoding.GetBytes(node.OuterXml));
                var tr = new XmlTextWriter(ms, Encoding.UTF8);
                retObj = xmlSerial.Deserialize(ms);
            }
            return retObj;
        }

        /// <summary>
        /// Set fresh by BookingRetrieveCommunication on each retrieval and reused by
        /// BuildBookingConfirmationObject. Confirmations therefore carry the identifier of the
        /// retrieval that produced their reservations. It stays Guid.Empty until the first
        /// retrieval on this instance.
        /// </summary>
        protected Guid TransactionIdentifier { get; set; }

        /// <summary>
        ///     Method used to communicate with the external channel and get new reservations
        /// </summary>
        /// <param name="retrievalResponse">
        ///     Out parameter to return the possible reservations object retrieved by the operation
        /// </param>
        /// <param name="error">Out parameter to return the communication error</param>
        /// <param name="errorCode"> Out parameter to return the communication error code </param>
        /// <returns> Returns if the operation was successful or not </returns>
        protected override bool BookingRetrieveCommunication(out object retrievalResponse, out string error, out ECode errorCode)
        {
            // Builds one OTA_HotelGetMsgRQ holding a single MessageType for this hotel and posts
            // it to UrlParityRateGetReservations as a BookingRetrievalRQ. The out values are
            // assigned up front so every path leaves them set. Success is judged by whether a
            // response object came back, not by the boolean that HTTPPost returns.
            retrievalResponse = null;
            errorCode = ECode.None;
            var msgObject = new OTA_HotelGetMsgRQ();
            // A new GUID for every retrieval. The property keeps it so the confirmation messages
            // built later from this response can echo it.
            TransactionIdentifier = Guid.NewGuid();
            // DateTime.Now is local server time, not UTC.
            msgObject.TimeStamp = DateTime.Now;
            msgObject.TransactionIdentifier = TransactionIdentifier.ToHex();
            msgObject.EchoToken = Guid.NewGuid().ToHex();
            msgObject.Version = 1;
            // The request is scoped to the hotel's channel code and name, and MessageType1 is
            // fixed to "All".
            var msg = new MessageType
            {
                HotelCode = _hotel.ChannelHotelCode,
                HotelName = _hotel.ChannelHotelName,
                MessageType1 = "All"
            };
            if (RateGainRetrieveReservationsCount > 0) //  use Start-End only if the limit is grater thean 0
            {
                // Example: a RateGainRetrieveReservationsCount of 50 sends StartSeqNmbr 1 and
                // EndSeqNmbr 50. The default of -1, and also 0, skip this block and send no range.
                msg.StartSeqNmbr = "1";
                msg.EndSeqNmbr = RateGainRetrieveReservationsCount.ToString();
            }
            var messages = new List<MessageType>();
            messages.Add(msg);
            msgObject.Messages = messages.ToArray();
            // Request for the specific reservations
            var communicationReturn = HTTPPost(UrlParityRateGetReservations, msgObject, ChannelComunicationBase.EPostType.BookingRetrievalRQ, out retrievalResponse, out error, out errorCode);
            // Returns true only when DeserializeObject produced a response object. error and
            // errorCode carry whatever HTTPPost set.
            return retrievalResponse != null;
        }


        /// <summary>
        /// Create the serializer for log purpose
        /// </summary>
        /// <returns>The serialiser if defined for the booking class</returns>
        public override XmlSerializer CreateSerializer()
        {
            // The log serializer targets ChannelReservationInformation, the converted record, not
            // the channel's own response type.
            return new XmlSerializer(typeof(ChannelReservationInformation));
        }

        /// <summary>
        ///     Method used to create an xml string response from an object response
        /// </summary>
        /// <param name="responseObj"> Object response </param>
        /// <returns> Returns the xml response </returns>
        protected override string CreateChannelResponseSerializer(object responseObj)
        {
            // Serializes an OTA_HotelGetMsgRS back to XML text. Passing an object of any other
            // type makes XmlSerializer.Serialize throw InvalidOperationException.
            XmlSerializer serial = null;
            serial = new XmlSerializer(typeof(OTA_HotelGetMsgRS));
            var ms = new MemoryStream();
            serial.Serialize(ms, responseObj);
            // The stream is rewound after writing so the reader starts at the first byte. Without
            // this, ReadToEnd would return an empty string.
            ms.Position = 0;
            var sr = new StreamReader(ms);
            var ret = sr.ReadToEnd();
            return ret;
        }

        #endregion

        #region Private Methods And Operators

        /// <summary>
        /// Check reservation conversions
        /// </summary>
        /// <param name="reseObj">ChannelReservationInformation object</param>
        protected override void CheckReservationConversions(ChannelReservationInformation reseObj)
        {
            // reservation checkings
            base.CheckReservationConversions(reseObj);
            // check market segment conversion
            if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)
                CheckMarketSegmentConversion(reseObj);
            // check market source conversion
            if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)
                CheckMarketSourceConversion(reseObj);
            // Check guest type
            if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)
                CheckGuestTypeConversion(reseObj);
            // Check rate methods service
            if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)
                CheckServicesConversion(reseObj, reseObj.Services);
            // Check general services
            if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)
                CheckServicesConversion(reseObj, reseObj.GeneralServices);
            // Check payment methods
            if (reseObj.ErrorCode == ChannelReservationInformation.EError.None && reseObj.GeneralReservationPayments != null && reseObj.GeneralReservationPayments.Any())
                CheckPaymentConversion(reseObj, reseObj.GeneralReservationPayments);
        }

        /// <summary>
        /// Return comments for loyalty information
        /// </summary>
        /// <param name="loyalty">CustomerTypeCustLoyalty object</param>
        /// <returns>Loyalty comments</returns>
        private string GetLoyaltyInfo(CustomerTypeCustLoyalty loyalty)
        {
            // Returns text only when both ProgramID and MembershipID are present, in the form
            // program => membership; for example, ids P1 and 42 give "P1 => 42". Otherwise it
            // returns an empty string, which BuildGuestInformation still appends after a space.
            var comment = string.Empty;
            if (!string.IsNullOrEmpty(loyalty.ProgramID) && !string.IsNullOrEmpty(loyalty.MembershipID))
                comment = loyalty.ProgramID + " => " + loyalty.MembershipID;
            return comment;
        }

        /// <summary>
        /// Build the trasnport information for the comments
        /// </summary>
        /// <param name="type">Information type</param>
        /// <param name="transportInfo">Object to get information</param>
        /// <returns>Comments</returns>
        private string GetTransportInfo(string type, TransportInfoTypeTransportInfo transportInfo)
        {
            // Text is built only when ID is set and Time is not DateTime.MinValue. The date and
            // time are appended directly after each other, in the current culture's short formats.
            // In every other case an empty string is returned.
            var comments = string.Empty;
            if (!string.IsNullOrEmpty(transportInfo.ID) && transportInfo.Time != DateTime.MinValue)
                comments = type + " " + transportInfo.Type + " " + transportInfo.ID + " " + transportInfo.Time.ToShortDateString() + transportInfo.Time.ToShortTimeString();
            return comments;
        }

        /// <summary>
        /// Convert channel account type to generic account type
        /// </summary>
        /// <param name="serviceAccountType">Channel account type</param>
        /// <returns>Generic account type</returns>
        private ExternalChannelsCommon.EAccountType GetNHAccount(RateGainMessages.EAccountType serviceAccountType)
        {
            // Maps by numeric value through ushort, not by name. A channel member becomes
            // whichever generic member has the same number, and a number with no matching generic
            // member still casts without error.
            return (ExternalChannelsCommon.EAccountType)(ushort)serviceAccountType;
        }

        /// <summary>
        /// Convert channel plan type to generic plan type
        /// </summary>
        /// <param name="serviceType">Channel plan type</param>
        /// <returns>Generic plan type</returns>
        private ExternalChannel.Data.PMSRatePlans GetNHType(RateGainMessages.PMSRatePlans serviceType)
        {
            // Same numeric mapping as GetNHAccount, applied to rate plan types. A plan whose
            // number has no counterpart still casts, to an unnamed enum value.
            return (ExternalChannel.Data.PMSRatePlans)(ushort)serviceType;
        }

        /// <summary>
        /// Build an object with service information
        /// </summary>
        /// <param name="channelService">ServiceType channel object</param>
        /// <param name="error">Out variable for errors</param>
        /// <returns>Service object</returns>
        private ExternalChannel.Data.ServiceInformation BuildService(ParityRatesMessages.ServiceType channelService, out ChannelReservationInformation.EError error)
        {
            // Converts one channel service into a ServiceInformation. Prices come from the first
            // Price entry that has a Base, and a readable Comments line is composed from details,
            // quantity, pricing type, dates and guest counts. Any exception inside, such as a
            // missing ServiceDetails, a non-numeric DecimalPlaces or an unexpected TimeSpan type,
            // is caught. The method then returns null with
            // ChannelReservationInvalidServiceInformation, which
            // CreateChannelReservationInformation turns into a failed reservation.
            var nhService = new ExternalChannel.Data.ServiceInformation();
            error = ChannelReservationInformation.EError.None;
            try
            {
                nhService.RPH = !string.IsNullOrEmpty(channelService.ServiceRPH) ? channelService.ServiceRPH : string.Empty;
                // IncludedOnRate is true only when the Inclusive flag is both present and true.
                nhService.IncludedOnRate = channelService.InclusiveSpecified && channelService.Inclusive;
                if (channelService.Price != null && channelService.Price.Where(x => x.Base != null).Any())
                {
                    // Only the first priced entry with a Base is used; later Price entries are
                    // ignored.
                    var priceInformation = channelService.Price.Where(x => x.Base != null).FirstOrDefault().Base;
                    // DecimalPlaces defaults to 2 and also controls rounding. For example, an
                    // AmountAfterTax of 12.345 with 2 places becomes 12.34, because Math.Round on
                    // decimal rounds midpoints to the even digit by default.
                    nhService.DecimalPlaces = !string.IsNullOrEmpty(priceInformation.DecimalPlaces) ? int.Parse(priceInformation.DecimalPlaces) : 2;
                    if (priceInformation.AmountBeforeTaxSpecified)
                        nhService.PriceBeforeTax = Math.Round(priceInformation.AmountBeforeTax, nhService.DecimalPlaces);
                    if (priceInformation.AmountAfterTaxSpecified)
                        nhService.PriceAfterTax = Math.Round(priceInformation.AmountAfterTax, nhService.DecimalPlaces);
                }
                else
                    nhService.PriceAfterTax = 0;
                // Parts of the final comment text. Each stays empty when its source is absent and
                // is then dropped from the join at the end.
                var name = string.Empty;
                var apply = string.Empty;
                var quantity = string.Empty;
                var guestCounts = string.Empty;
                var dates = string.Empty;
                // default
                quantity = channelService.Quantity;
                // The numeric Quantity and DaysCount are fixed at 1 whatever the channel sent; the
                // channel's quantity text appears only in Comments.
                // CreateChannelReservationInformation later sets DaysCount to 1 again when it
                // attaches the service.
                nhService.Quantity = 1;
                nhService.DaysCount = 1;
                
                // The pricing type is rendered with the enum's ToString, so the comment shows the
                // member name.
                apply = channelService.ServicePricingTypeSpecified ? channelService.ServicePricingType.ToString() : string.Empty;
                var amountPercentChargeFrequency = string.Empty;
                nhService.DaysCount = 1; // Default
                // Comments named Description, Title or Category are appended in document order,
                // each with a leading space; comments with other names are skipped.
                if (channelService.ServiceDetails.Comments != null && channelService.ServiceDetails.Comments.Length > 0)
                {
                    var comment = string.Empty;
                    foreach (var serviceDetailComment in channelService.ServiceDetails.Comments.Where(x => x.Name == "Description" || x.Name == "Title" || x.Name == "Category"))
                    {
                        comment = GetServiceComment(serviceDetailComment);
                        name += !string.IsNullOrEmpty(comment) ? " " + comment : string.Empty;
                    }
                }
                if (channelService.ServiceDetails.TimeSpan != null)
                {
                    // Dates are written in invariant yyyy-MM-dd form joined by " - ". The cast
                    // throws if TimeSpan holds another type, and the catch below turns that into
                    // an invalid-service error.
                    dates = ((DateTimeSpanType)channelService.ServiceDetails.TimeSpan).Start.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + " - " + ((DateTimeSpanType)channelService.ServiceDetails.TimeSpan).End.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                }
                var guestCount = 0;
                if (channelService.ServiceDetails.GuestCounts != null && channelService.ServiceDetails.GuestCounts.GuestCount != null && channelService.ServiceDetails.GuestCounts.GuestCount.Any())
                {
                    int adults = 0;
                    // Adults and children are summed separately by matching AgeQualifyingCode
                    // against the inherited AdultCode and ChildCode. Codes that match neither are
                    // not counted.
                    foreach (var adult in channelService.ServiceDetails.GuestCounts.GuestCount.Where(x => x.AgeQualifyingCode == AdultCode))
                    {
                        // int.TryParse writes 0 on failure, which overwrites the preceding 1, so a
                        // non-numeric count adds nothing.
                        guestCount = 1;
                        int.TryParse(adult.Count, out guestCount);
                        adults += guestCount;
                    }
                    int childs = 0;
                    foreach (var child in channelService.ServiceDetails.GuestCounts.GuestCount.Where(x => x.AgeQualifyingCode == ChildCode))
                    {
                        guestCount = 1;
                        int.TryParse(child.Count, out guestCount);
                        childs += guestCount;
                    }
                    // Example: 2 adults and 0 children give "2 Adults ", trimmed to "2 Adults". 2
                    // adults and 1 child give "2 Adults  1 Childs" with the inner double space
                    // kept, because Trim only removes spaces at the ends.
                    guestCounts = (adults > 0 ? adults.ToString() + " Adults " : string.Empty) + (childs > 0 ? " " + childs.ToString() + " Childs" : string.Empty);
                    // do not add space at beginning or end
                    guestCounts = guestCounts.Trim();
                }
                // The parts are ordered name, quantity, pricing type, dates, guests. Empty parts
                // are dropped, and the rest are trimmed and joined with single spaces, for example
                // "Title: Dinner Quantity: 2 Guests: 2 Adults".
                var comments = new List<string> { name, !string.IsNullOrEmpty(quantity) ? "Quantity: " + quantity : string.Empty, !string.IsNullOrEmpty(apply) ? "Apply: " + apply : string.Empty, !string.IsNullOrEmpty(dates) ? "Dates: " + dates : string.Empty, !string.IsNullOrEmpty(guestCounts) ? "Guests: " + guestCounts : string.Empty };
                nhService.Comments = string.Join(" ", comments.Where(x => !string.IsNullOrEmpty(x)).Select(x => x.Trim()));
            }
            catch (Exception)
            {
                // A null service tells the caller to stop; the partly filled object is discarded.
                error = ChannelReservationInformation.EError.ChannelReservationInvalidServiceInformation;
                nhService = null;
            }
            return nhService;
        }

        /// <summary>
        /// Get the comments for service information
        /// </summary>
        /// <param name="comment">CommentTypeComment</param>
        /// <returns>Comment</returns>
        private string GetServiceComment(CommentTypeComment comment)
        {
            // Concatenates the Value of every FormattedTextTextType item in the paragraph, each
            // with a leading space, then prefixes the paragraph name and a colon. Example: name
            // Title with texts Late and checkout gives "Title: Late checkout". When no non-empty
            // text exists the result is empty, and BuildService skips it.
            var serviceComment = string.Empty;
            foreach (var textType in ((ParagraphType)comment).Items.Where(x => x is FormattedTextTextType))
            {
                serviceComment += !string.IsNullOrEmpty(((FormattedTextTextType)textType).Value) ? " " + ((FormattedTextTextType)textType).Value : string.Empty;
            }
            serviceComment = !string.IsNullOrEmpty(serviceComment) ? ((ParagraphType)comment).Name + ":" + serviceComment : string.Empty;
            return serviceComment;
        }

        /// <summary>
        /// Return the generic plan type
        /// </summary>
        /// <param name="ratePlan">MPlan channel plan type</param>
        /// <returns>Generic plan type</returns>
        private ExternalChannel.Data.PMSRatePlans GetPMSRatePlan(PMSRatePlans ratePlan)
        {
            // Converts by member name, case-sensitively because ignoreCase is false. A name that
            // does not exist in ExternalChannel.Data.PMSRatePlans makes Enum.Parse throw
            // ArgumentException. Unlike GetNHType, the numeric values play no part.
            return (ExternalChannel.Data.PMSRatePlans)Enum.Parse(typeof(ExternalChannel.Data.PMSRatePlans), ratePlan.ToString(), false);
        }

        /// <summary>
        /// Create the customer object
        /// </summary>
        /// <param name="resGuest">CustomerType channel object</param>
        /// <param name="guestError">Out variable for errors</param>
        /// <returns>Customer object</returns>
        protected CustomerInformation BuildGuestInformation(CustomerType resGuest, out ChannelReservationInformation.EError guestError)
        {
            // Copies a channel CustomerType into a CustomerInformation: names, title mapping,
            // gender, phones, email, address and loyalty notes. Only the first PersonName is read.
            // When several phones of one kind or several addresses are given, later ones overwrite
            // earlier values. A guest with neither a given name nor a surname yields null and
            // ChannelReservationInvalidGuestData. There is no catch here, so exceptions such as
            // one from an empty PersonName array reach the caller's handler.
            CustomerInformation customer = null;
            guestError = ChannelReservationInformation.EError.None;
            var addComments1 = string.Empty;
            var addComments2 = string.Empty;
            customer = new CustomerInformation();
            if (resGuest.PersonName != null && resGuest.PersonName[0] != null)
            {
                if (resGuest.PersonName[0].GivenName != null)
                {
                    // Each given name is followed by a space, so GuestName keeps a trailing space
                    // here.
                    foreach (var givenName in resGuest.PersonName[0].GivenName)
                        customer.GuestName = customer.GuestName + givenName + " ";
                }
                // The surname falls back to the trimmed given names when it is empty or only
                // whitespace. The next line then makes an empty given name fall back to the
                // surname, so a guest who sends only a surname ends up with the same text in both
                // fields.
                customer.GuestLastName = !(string.IsNullOrEmpty(resGuest.PersonName[0].Surname) || string.IsNullOrEmpty(resGuest.PersonName[0].Surname.Trim())) ? resGuest.PersonName[0].Surname : !string.IsNullOrEmpty(customer.GuestName) ? customer.GuestName.Trim() : string.Empty;
                if (string.IsNullOrEmpty(customer.GuestName) || string.IsNullOrEmpty(customer.GuestName.Trim())) customer.GuestName = customer.GuestLastName;
                // Only the first NamePrefix entry is kept.
                customer.ChannelNamePrefix = resGuest.PersonName[0].NamePrefix != null && resGuest.PersonName[0].NamePrefix.Length > 0 ? resGuest.PersonName[0].NamePrefix[0] : string.Empty;
            }
            // The title mapping is looked up only when the channel sent a prefix. It comes only
            // from a TPAMapping whose ID equals TPAMAPPINGID, and the first CustomerMapping inside
            // it supplies NhNamePrefix.
            if (!string.IsNullOrEmpty(customer.ChannelNamePrefix))
            {
                if (resGuest.TPA_Extensions != null && resGuest.TPA_Extensions.Items != null)
                {
                    var tpaMapping = (TPAMapping)resGuest.TPA_Extensions.Items.Where(x => x is TPAMapping).FirstOrDefault();
                    if (tpaMapping != null && tpaMapping.ID == TPAMAPPINGID && tpaMapping.Items != null)
                    {
                        var customerMapping = (CustomerMapping)tpaMapping.Items.FirstOrDefault(x => x is CustomerMapping);
                        if (customerMapping != null)
                            customer.NhNamePrefix = customerMapping.CustomerTitle;
                    }
                }
            }
            // Unknown or unspecified genders leave customer.Gender untouched. The NoShare variants
            // map to the same gender as the plain ones, and members not listed in the switch also
            // leave it unchanged.
            if (resGuest.GenderSpecified && resGuest.Gender != DocumentTypeGender.Unknown)
            {
                switch (resGuest.Gender)
                {
                    case DocumentTypeGender.Female:
                    case DocumentTypeGender.Female_NoShare:
                        customer.Gender = eGender.Female;
                        break;
                    case DocumentTypeGender.Male:
                    case DocumentTypeGender.Male_NoShare:
                        customer.Gender = eGender.Male;
                        break;
                }
            }

            if (resGuest.Telephone != null)
            {
                foreach (var tel in resGuest.Telephone)
                {
                    // Only the first character of PhoneTechType decides the slot. An empty
                    // PhoneTechType string makes the index throw IndexOutOfRangeException, and any
                    // other leading character is ignored.
                    if (tel.PhoneTechType != null && tel.PhoneTechType[0] == '5') // Mobile (First char is "5")
                    {
                        customer.CellPhone = tel.PhoneNumber;
                    }
                    else if (tel.PhoneTechType != null && tel.PhoneTechType[0] == '1') // Voice (First char is "1")
                    {
                        customer.Telephone = tel.PhoneNumber;
                    }
                    else if (tel.PhoneTechType != null && tel.PhoneTechType[0] == '3') // Fax (First char is "3")
                    {
                        customer.Fax = tel.PhoneNumber;
                    }
                    else
                    {
                    }
                }
            }
            if (resGuest.Email != null)
            {
                // The first email with a non-empty value wins. When there is none, Email is set to
                // an empty string rather than left as it was.
                var email = resGuest.Email.FirstOrDefault(x => !string.IsNullOrEmpty(x.Value));
                customer.Email = email != null ? email.Value : string.Empty;
            }

            if (resGuest.Address != null)
            {
                foreach (var address in resGuest.Address)
                {
                    // With several addresses, each field ends up with the value from the last
                    // address that supplies it.
                    if (address.CompanyName != null)
                        customer.Company = address.CompanyName.Value;
                    if (address.AddressLine != null)
                    {
                        var aLine = new List<string>(address.AddressLine);
                        // Address lines are trimmed and joined with single spaces, and empty lines
                        // are skipped.
                        customer.Address = string.Join(" ", aLine.Where(x => !string.IsNullOrEmpty(x)).Select(x => x.Trim()));
                    }
                    if (!string.IsNullOrEmpty(address.PostalCode))
                        customer.PostalCode = !string.IsNullOrEmpty(address.PostalCode) ? address.PostalCode.Trim() : string.Empty;
                    // Location joins city, state name and state code. For example, city X with
                    // state Y and code Z gives "X Y Z"; missing parts are dropped before the join.
                    if (!string.IsNullOrEmpty(address.CityName) || address.StateProv != null)
                    {
                        var orSupport = new List<string>();
                        orSupport.Add(address.CityName);
                        if (address.StateProv != null)
                            orSupport.Add(string.Join(" ", address.StateProv.Value, address.StateProv.StateCode));
                        customer.Location = string.Join(" ", orSupport.Where(x => !string.IsNullOrEmpty(x)).Select(x => x.Trim()));
                    }
                    if (address.CountryName != null)
                    {
                        // ChannelCountryCode keeps the country name text, while NhCountryCode
                        // takes the upper-cased Code attribute, so a code of it becomes IT.
                        customer.ChannelCountryCode = address.CountryName.Value;
                        customer.NhCountryCode = !string.IsNullOrEmpty(address.CountryName.Code) ? address.CountryName.Code.ToUpper() : string.Empty;
                    }
                }
            }
            if (resGuest.CustLoyalty != null)
            {
                // Every loyalty entry appends a space and its text, even when GetLoyaltyInfo
                // returns empty. addComments1 can therefore contain only spaces and still trigger
                // the note below.
                foreach (var loyalty in resGuest.CustLoyalty)
                    addComments1 = addComments1 + " " + GetLoyaltyInfo(loyalty);
            }
            // The note is appended to any existing comments, wrapped in parentheses, in the order
            // names, then "Loyalty information:" and the loyalty texts, ending with ") ".
            if (!string.IsNullOrEmpty(addComments1) || !string.IsNullOrEmpty(addComments2))
                customer.Comments = customer.Comments + "(" + customer.GuestName + " " + customer.GuestLastName + " " + (!string.IsNullOrEmpty(addComments2) ? addComments2 + "; " : string.Empty) + (!string.IsNullOrEmpty(addComments1) ? " Loyalty information: " + addComments1 : string.Empty) + ") ";
            // A guest is rejected only when both names are empty after trimming; either name on
            // its own is enough.
            if (string.IsNullOrEmpty(customer.GuestName.Trim()) && string.IsNullOrEmpty(customer.GuestLastName.Trim()))
            {
                guestError = ChannelReservationInformation.EError.ChannelReservationInvalidGuestData;
                customer = null;
            }
            return customer;
        }

        /// <summary>
        /// Returns a rate's price in the reservation's price basis, relying on the GeneralPriceType
        /// already set by CheckInformedPrices. For BeforeTax it returns AmountBeforeTax directly;
        /// otherwise an explicit AmountAfterTax wins. Failing both, an after-tax figure is derived
        /// by scaling the before-tax rate by the room stay's after/before ratio. Example: a room
        /// stay of 110 after and 100 before tax, a rate of 50 before tax, and 2 places give 55.00.
        /// It returns null when nothing can be derived, and the caller treats that as a missing
        /// rate total.
        /// </summary>
        private decimal? GetRateAfterTax(ChannelReservationInformation channelReservationInformation, TotalType priceInformation, decimal? roomStayAfterTax, decimal? roomStayBeforeTax)
        {
            var retValue = default(decimal?);
            // DecimalPlaces defaults to 2 and only affects the derived value; int.Parse throws on
            // a non-numeric entry.
            var decPlaces = !string.IsNullOrEmpty(priceInformation.DecimalPlaces) ? int.Parse(priceInformation.DecimalPlaces) : 2;
            if (GeneralPriceType == EPriceType.BeforeTax)
                return priceInformation.AmountBeforeTax;
            if (priceInformation.AmountAfterTaxSpecified)
                return priceInformation.AmountAfterTax;
            if (priceInformation.AmountBeforeTaxSpecified && roomStayAfterTax != null && roomStayBeforeTax != null)
                retValue = Decimal.Round(((decimal)roomStayAfterTax) * priceInformation.AmountBeforeTax / ((decimal)roomStayBeforeTax), decPlaces);
            return retValue;
        }

        /// <summary>
        /// Decides whether the reservation's prices are before-tax or after-tax and stores the
        /// result in the inherited GeneralPriceType, which GetRateAfterTax reads later. Failures
        /// are thrown internally and caught at the end, so the method reports them through error
        /// and errorDescription instead of throwing. A missing or empty total gives
        /// ChannelReservationInvalidPriceInformation. Any other exception raised without an error
        /// code becomes ChannelReservationCheckPriceInformation.
        /// </summary>
        private EPriceType CheckInformedPrices(HotelReservationType hotelReservation, out ChannelReservationInformation.EError error, out string errorDescription)
        {
            error = ChannelReservationInformation.EError.None;
            errorDescription = string.Empty;
            GeneralPriceType = EPriceType.Both;
            try
            {
                if (hotelReservation.ResGlobalInfo != null && hotelReservation.ResGlobalInfo.Total != null)
                {

                    if (!hotelReservation.ResGlobalInfo.Total.AmountAfterTaxSpecified && !hotelReservation.ResGlobalInfo.Total.AmountBeforeTaxSpecified)
                    {
                        error = ChannelReservationInformation.EError.ChannelReservationInvalidPriceInformation;
                        throw new Exception("Total price not informed");
                    }
                    // Let A be AmountAfterTaxSpecified and B be AmountBeforeTaxSpecified. A alone,
                    // or A and B with equal amounts, gives AfterTax. B alone, or A and B with
                    // different amounts, gives BeforeTax. Because the neither-set case has already
                    // thrown, every reachable case lands on one of these two; for example, totals
                    // of 100 after and 90 before give BeforeTax.
                    if (!(!hotelReservation.ResGlobalInfo.Total.AmountAfterTaxSpecified || hotelReservation.ResGlobalInfo.Total.AmountBeforeTaxSpecified) || (hotelReservation.ResGlobalInfo.Total.AmountAfterTaxSpecified && hotelReservation.ResGlobalInfo.Total.AmountBeforeTaxSpecified && hotelReservation.ResGlobalInfo.Total.AmountAfterTax == hotelReservation.ResGlobalInfo.Total.AmountBeforeTax))
                        GeneralPriceType = EPriceType.AfterTax;
                    else if (!(hotelReservation.ResGlobalInfo.Total.AmountAfterTaxSpecified || !hotelReservation.ResGlobalInfo.Total.AmountBeforeTaxSpecified) || (hotelReservation.ResGlobalInfo.Total.AmountAfterTaxSpecified && hotelReservation.ResGlobalInfo.Total.AmountBeforeTaxSpecified && hotelReservation.ResGlobalInfo.Total.AmountAfterTax != hotelReservation.ResGlobalInfo.Total.AmountBeforeTax))
                        GeneralPriceType = EPriceType.BeforeTax;
                }
                else
                {
                    // We need the total price information
                    error = ChannelReservationInformation.EError.ChannelReservationInvalidPriceInformation;
                    throw new Exception("Total price not informed");
                }
                // Both start at Both. Room stays without a Total, or without RoomRates, are
                // skipped and leave them unchanged.
                var roomStayPriceType = EPriceType.Both;
                var ratePriceType = EPriceType.Both;
                if (hotelReservation.RoomStays != null)
                {
                    // Only room stays that have RoomRates.RoomRate are checked.
                    foreach (var roomStay in hotelReservation.RoomStays.Where(x => x.RoomRates != null && x.RoomRates.RoomRate != null))
                    {
                        if (roomStay.Total != null)
                        {
                            if (!roomStay.Total.AmountAfterTaxSpecified && !roomStay.Total.AmountBeforeTaxSpecified)
                            {
                                error = ChannelReservationInformation.EError.ChannelReservationInvalidPriceInformation;
                                throw new Exception("RoomStay price not informed");
                            }
                            roomStayPriceType = EPriceType.Both;
                            // Each room stay is classified with the same rules as the reservation
                            // total.
                            if (!(!roomStay.Total.AmountAfterTaxSpecified || roomStay.Total.AmountBeforeTaxSpecified) || (roomStay.Total.AmountAfterTaxSpecified && roomStay.Total.AmountBeforeTaxSpecified && roomStay.Total.AmountAfterTax == roomStay.Total.AmountBeforeTax))
                                roomStayPriceType = EPriceType.AfterTax;
                            else if (!(roomStay.Total.AmountAfterTaxSpecified || !roomStay.Total.AmountBeforeTaxSpecified) || (roomStay.Total.AmountAfterTaxSpecified && roomStay.Total.AmountBeforeTaxSpecified && roomStay.Total.AmountAfterTax != roomStay.Total.AmountBeforeTax))
                                roomStayPriceType = EPriceType.BeforeTax;
                            if (roomStayPriceType != EPriceType.Both)
                            {
                                // A room stay whose basis differs from the total's fails. Example:
                                // a total of 100 after and 90 before tax (BeforeTax) with a room
                                // stay having equal amounts (AfterTax) throws the mismatch error.
                                if (GeneralPriceType != EPriceType.Both && roomStayPriceType != GeneralPriceType)
                                {
                                    error = ChannelReservationInformation.EError.ChannelReservationInvalidPriceInformation;
                                    throw new Exception("General price not math with RoomStay price");
                                }
                            }
                            foreach (var rate in roomStay.RoomRates.RoomRate.Where(x => x.Rates != null))
                            {
                                foreach (var rateInformation in rate.Rates)
                                {
                                    if (rateInformation.Total != null)
                                        ratePriceType = GetRatePriceType(rateInformation.Total, out error);
                                    else
                                    {
                                        error = ChannelReservationInformation.EError.ChannelInvalidRatePriceInformation;
                                        throw new Exception("Invalid Rate price information");
                                    }
                                    // Every rate total must share its room stay's basis unless it
                                    // is Both.
                                    if (ratePriceType != EPriceType.Both && ratePriceType != roomStayPriceType)
                                    {
                                        error = ChannelReservationInformation.EError.ChannelInvalidRatePriceInformation;
                                        throw new Exception("Invalid Rate price information");
                                    }
                                }
                            }
                        }
                    }
                    // After the loop, the basis of the last classified room stay replaces
                    // GeneralPriceType. When no room stay was classified, the total's basis
                    // stands.
                    if (roomStayPriceType != EPriceType.Both)
                        GeneralPriceType = roomStayPriceType;
                }
            }
            catch (Exception resError)
            {
                // An error code set before the throw is kept. Only exceptions raised without one,
                // such as a null reference, get ChannelReservationCheckPriceInformation.
                if (error == ChannelReservationInformation.EError.None)
                    error = ChannelReservationInformation.EError.ChannelReservationCheckPriceInformation;
                errorDescription = resError.Message;
            }
            // GeneralPriceType is returned even on error, so callers check error before using the
            // result.
            return GeneralPriceType;
        }

        /// <summary>
        /// Get the price tye for RatePlan
        /// </summary>
        /// <param name="totalType">TotalType information</param>
        /// <param name="error">Out error variable</param>
        /// <returns>Price type</returns>
        private EPriceType GetRatePriceType(TotalType totalType, out ChannelReservationInformation.EError error)
        {
            // Classifies a single rate total with the same rules as CheckInformedPrices: after-tax
            // only, or equal amounts, give AfterTax; before-tax only, or differing amounts, give
            // BeforeTax. When neither amount is specified it sets error and then throws, leaving
            // the catch to its caller.
            error = ChannelReservationInformation.EError.None;
            var ratePriceType = EPriceType.Both;
            if (!totalType.AmountAfterTaxSpecified && !totalType.AmountBeforeTaxSpecified)
            {
                error = ChannelReservationInformation.EError.ChannelReservationInvalidPriceInformation;
                throw new Exception("RoomStay price not informed");
            }
            ratePriceType = EPriceType.Both;
            if (!(!totalType.AmountAfterTaxSpecified || totalType.AmountBeforeTaxSpecified) || (totalType.AmountAfterTaxSpecified && totalType.AmountBeforeTaxSpecified && totalType.AmountAfterTax == totalType.AmountBeforeTax))
                ratePriceType = EPriceType.AfterTax;
            else if (!(totalType.AmountAfterTaxSpecified || !totalType.AmountBeforeTaxSpecified) || (totalType.AmountAfterTaxSpecified && totalType.AmountBeforeTaxSpecified && totalType.AmountAfterTax != totalType.AmountBeforeTax))
                ratePriceType = EPriceType.BeforeTax;
            return ratePriceType;
        }

        /// <summary>
        /// Create an object with the reservation payment information
        /// </summary>
        /// <param name="depositPayments">RequiredPaymentsTypeGuaranteePayment Channel object</param>
        /// <param name="decimalPlaces">Number of decimals for price</param>
        /// <param name="currency">Currency code for price</param>
        /// <param name="paymentError">Error returned while creating the object</param>
        /// <returns>Object to return</returns>
        protected virtual List<ReservationPayment> BuildReservationPayments(RequiredPaymentsTypeGuaranteePayment[] depositPayments, string decimalPlaces, string currency, out ChannelReservationInformation.EError paymentError)
        {
            // Builds one ReservationPayment for each deposit whose AmountPercent has a specified
            // Amount above 0, in input order. The payment form is chosen as the first matching
            // kind in a fixed order: bank account, cash, voucher, direct bill, payment card,
            // whatever order the channel listed them in. PaymentValue and ChannelCurrency are set
            // only when the deposit lists at least one accepted payment with an item. Any
            // exception that escapes returns null with
            // ChannelReservationInvalidServiceInformation.
            paymentError = ChannelReservationInformation.EError.None;
            ReservationPayment payment = null;
            var paymentList = new List<ReservationPayment>();
            try
            {
                // With no qualifying deposit the result is an empty list, not null.
                if (depositPayments != null && depositPayments.Any(x => x.AmountPercent != null && x.AmountPercent.AmountSpecified && x.AmountPercent.Amount > 0))
                {
                    foreach (var depositPayment in depositPayments.Where(x => x.AmountPercent != null && x.AmountPercent.AmountSpecified && x.AmountPercent.Amount > 0))
                    {
                        payment = new ReservationPayment();
                        // The payment is added before its fields are filled, so a deposit without
                        // accepted payment items still yields an entry with default values.
                        paymentList.Add(payment);
                        if (depositPayment.AcceptedPayments != null && depositPayment.AcceptedPayments.Any(x => x.Item != null))
                        {
                            if (depositPayment.AcceptedPayments.Any(x => x.Item != null && x.Item is BankAcctType))
                            {
                                payment.ChannelPaymentType = "BankAcct";
                                payment.PaymentType = ExternalChannelsCommon.EPaymentType.BankAcct;
                                payment.ChannelPaymentReference = ((BankAcctType)depositPayment.AcceptedPayments.FirstOrDefault(x => x.Item != null && x.Item is BankAcctType).Item).BankAcctName;
                            }
                            else if (depositPayment.AcceptedPayments.Any(x => x.Item != null && x.Item is PaymentFormTypeCash))
                            {
                                payment.ChannelPaymentType = "Cash";
                                payment.PaymentType = ExternalChannelsCommon.EPaymentType.Cash;
                            }
                            else if (depositPayment.AcceptedPayments.Any(x => x.Item != null && x.Item is PaymentFormTypeVoucher))
                            {
                                payment.ChannelPaymentType = "Voucher";
                                payment.PaymentType = ExternalChannelsCommon.EPaymentType.Voucher;
                                payment.ChannelPaymentReference = ((PaymentFormTypeVoucher)depositPayment.AcceptedPayments.FirstOrDefault(x => x.Item != null && x.Item is PaymentFormTypeVoucher).Item).SeriesCode;
                            }
                            else if (depositPayment.AcceptedPayments.Any(x => x.Item != null && x.Item is DirectBillType))
                            {
                                payment.ChannelPaymentType = "DirectBill";
                                payment.PaymentType = ExternalChannelsCommon.EPaymentType.DirectBill;
                                payment.ChannelPaymentReference = ((DirectBillType)depositPayment.AcceptedPayments.FirstOrDefault(x => x.Item != null && x.Item is DirectBillType).Item).DirectBill_ID;
                            }
                            else if (depositPayment.AcceptedPayments.Any(x => x.Item != null && x.Item is PaymentCardType))
                            {
                                payment.ChannelPaymentType = "PaymentCard";
                                payment.PaymentType = ExternalChannelsCommon.EPaymentType.PaymentCard;
                                var paymentCard = (PaymentCardType)depositPayment.AcceptedPayments.FirstOrDefault(x => x.Item != null && x.Item is PaymentCardType).Item;
                                // Card details are kept only when both CardCode and CardNumber are
                                // present. Otherwise the entry has PaymentType PaymentCard but no
                                // CreditCardInformation.
                                if (!string.IsNullOrEmpty(paymentCard.CardCode) && !string.IsNullOrEmpty(paymentCard.CardNumber))
                                {
                                    payment.CreditCardInformation = new CreditCardInformation();
                                    payment.CreditCardInformation.ChannelCreditCardCode = paymentCard.CardCode;
                                    payment.CreditCardInformation.CreditCardNumber = paymentCard.CardNumber;
                                    payment.CreditCardInformation.CreditCardName = paymentCard.CardHolderName;
                                    // The card's SeriesCode is stored as its CVC value.
                                    payment.CreditCardInformation.CreditCardCvc = paymentCard.SeriesCode;
                                    try
                                    {
                                        // ExpireDate is read as MMYY: the first two digits are the
                                        // month, and the last two are added to 2000. Taking the
                                        // month's first day, adding one month and going back one
                                        // day gives the last day of the expiry month; for example,
                                        // month 04 yields the 30th. A null, short or non-numeric
                                        // value, or a month outside 1 to 12, lands in the catch
                                        // and leaves the expiry date null.
                                        var month = int.Parse(paymentCard.ExpireDate.Substring(0, 2));
                                        var year = 2000 + int.Parse(paymentCard.ExpireDate.Substring(2, 2));
                                        var validDate = new DateTime(year, month, 1);
                                        validDate = validDate.AddMonths(1);
                                        validDate = validDate.AddDays(-1);
                                        payment.CreditCardInformation.CreditCardExpirationDate = validDate.Date;
                                    }
                                    catch
                                    {
                                        payment.CreditCardInformation.CreditCardExpirationDate = null;
                                    }
                                }
                            }
                            // The percent element's Amount is stored as the payment value
                            // unchanged, and the currency comes from the reservation total passed
                            // in.
                            payment.PaymentValue = depositPayment.AmountPercent.Amount;
                            payment.ChannelCurrency = currency;
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Any failure discards the whole list, not only the faulty deposit.
                paymentError = ChannelReservationInformation.EError.ChannelReservationInvalidServiceInformation;
                paymentList = null;
            }
            return paymentList;
        }

        /// <summary>
        /// Method used to create an object of the class ChannelReservationInformation
        /// </summary>
        /// <param name="hotelReservation">Object with the information of the reservation from channel</param>
        /// <returns>Object of the class ChannelReservationInformation</returns>
        private List<ChannelReservationInformation> CreateChannelReservationInformation(HotelReservationType hotelReservation)
        {
            // Converts one channel reservation into one ChannelReservationInformation per booked
            // room unit. confirmObj collects the header data shared by every room and is cloned
            // per room stay, then per room type, then per unit. Prices are checked twice: each
            // room stay's units against that stay's total, and all units plus services against the
            // group total. Any exception in the whole build is caught at the end, and the list is
            // replaced by confirmObj alone. It carries the error code set before the throw, or
            // ChannelReservationsInvalidData.
            var confirmObj = new ChannelReservationInformation(_hotel);
            // We have a reservation to create
            var mappingRoomCapacity = new Dictionary<string, string>();
            var mappingRates = new Dictionary<string, BuildRateInformation>();
            var nhReservations = new List<ChannelReservationInformation>();
            var nhRooms = new List<ChannelReservationInformation>();
            confirmObj.ErrorCode = ChannelReservationInformation.EError.None;
            confirmObj.ChannelHotelCode = _hotel.ChannelHotelCode;
            confirmObj.ChannelHotelName = _hotel.ChannelHotelName;
            var rateBuild = default(BuildRateInformation);
            var paymentList = default(List<ReservationPayment>);
            var taxPriceError = ChannelReservationInformation.EError.None;
            // Running sum of the after-tax prices of services bound to rooms or to the
            // reservation. It is added to the room totals for the final group check.
            var totalPriceValue = 0.0m;
            try
            {
                // The channel reservation code comes from the first UniqueID whose Type equals
                // UNIQUEIDTYPE. Without one, the reservation fails.
                if (hotelReservation.UniqueID != null)
                {
                    foreach (var uniqueId in hotelReservation.UniqueID)
                        if (uniqueId.Type == UNIQUEIDTYPE)
                        {
                            confirmObj.ChannelReseCode = uniqueId.ID;
                            break;
                        }
                }
                if (string.IsNullOrEmpty(confirmObj.ChannelReseCode))
                {
                    confirmObj.ErrorCode = ChannelReservationInformation.EError.ChannelReservationsInvalidReservationCode;
                    throw new Exception("Invalid channel reservation code");
                }
                // Check prices type information
                var optionalPriceError = ChannelReservationInformation.EError.None;
                var optionalErrorDescription = string.Empty;
                // This must run before any rate is priced, because it sets the GeneralPriceType
                // that GetRateAfterTax reads.
                var informedPriceType = CheckInformedPrices(hotelReservation, out optionalPriceError, out optionalErrorDescription);
                if (optionalPriceError != ChannelReservationInformation.EError.None)
                {
                    confirmObj.ErrorCode = optionalPriceError;
                    confirmObj.ErrorMsg = optionalErrorDescription;
                    throw new Exception(optionalErrorDescription);
                }
                // Default taxes flag derived from the price basis; a TaxesType in the TPA mapping
                // below overrides it.
                confirmObj.InformedTaxes = informedPriceType == EPriceType.BeforeTax ? TaxesValueType.TaxesNotIncluded : TaxesValueType.TaxesIncluded;
                var guests = new List<CustomerInformation>();
                var primaryGuest = default(CustomerInformation);
                var primaryGuestInformation = default(CustomerInformation);
                var guestError = ChannelReservationInformation.EError.None;
                // primary guest
                if (hotelReservation.Customer != null)
                {
                    // The Customer element supplies the primary guest. A guest error here does not
                    // fail the reservation; it only leaves primaryGuest null.
                    primaryGuestInformation = BuildGuestInformation(hotelReservation.Customer, out guestError);
                    if (primaryGuestInformation != null && guestError == ChannelReservationInformation.EError.None)
                        primaryGuest = primaryGuestInformation;
                }
                // secondary guests
                if (hotelReservation.ResGuests != null)
                {
                    foreach (var secondaryGuest in hotelReservation.ResGuests.Where(x => x.Profiles != null && x.Profiles.Any()))
                    {
                        // Only profiles with ProfileType1 "1" and a Customer are taken, at most
                        // one per ResGuest. Unlike the primary guest, an invalid secondary guest
                        // fails the whole reservation.
                        var resGuestObj = secondaryGuest.Profiles.FirstOrDefault(x => x.Profile != null && x.Profile.ProfileType1 == '1'.ToString() && x.Profile.Customer != null);
                        if (resGuestObj != null)
                        {
                            primaryGuestInformation = BuildGuestInformation(resGuestObj.Profile.Customer, out guestError);
                            if (guestError != ChannelReservationInformation.EError.None)
                            {
                                confirmObj.ErrorCode = guestError;
                                throw new Exception("Invalid guest information");
                            }
                            if (primaryGuestInformation != null)
                            {
                                guests.Add(primaryGuestInformation);
                            }
                        }
                    }
                    // Without a valid Customer, the first secondary guest becomes primary. When
                    // that list is empty the index throws, and the final catch reports
                    // ChannelReservationsInvalidData.
                    if (primaryGuest == null)
                        primaryGuest = guests[0];
                }
                var serviceList = new Dictionary<string, ExternalChannel.Data.ServiceInformation>();
                // Create a list of non implictit services
                if (hotelReservation.Services != null)
                {
                    // serviceNumber counts every channel service, inclusive ones included, so a
                    // service without an RPH is keyed by its 1-based position in Services. For
                    // example, the third service gets key "3".
                    var serviceNumber = 1;
                    foreach (var channelService in hotelReservation.Services)
                    {
                        // Only services explicitly flagged non-inclusive are kept; inclusive or
                        // unflagged services are dropped here.
                        if (channelService.InclusiveSpecified && !channelService.Inclusive)
                        {
                            // we have a non implicit service
                            var resError = ChannelReservationInformation.EError.None;
                            var service = BuildService(channelService, out resError);
                            if (resError != ChannelReservationInformation.EError.None)
                            {
                                confirmObj.ErrorCode = resError;
                                throw new Exception("Invalid service information");
                            }
                            // A service needs at least one of the two prices. A service with no
                            // priced Base gets PriceAfterTax 0 from BuildService, and that counts
                            // as present.
                            if (!service.PriceAfterTax.HasValue && !service.PriceBeforeTax.HasValue)
                            {
                                confirmObj.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidServicePrice;
                                throw new Exception("Invalid service price");
                            }
                            var rph = !string.IsNullOrEmpty(service.RPH) ? service.RPH : serviceNumber.ToString();
                            // Dictionary.Add throws on a repeated key, so two services with the
                            // same RPH fail the reservation with
                            // ChannelReservationInvalidServiceRPH.
                            try
                            {
                                serviceList.Add(rph, service);
                            }
                            catch (Exception resException)
                            {
                                confirmObj.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidServiceRPH;
                                confirmObj.ErrorMsg = resException.Message;
                                throw resException;
                            }
                        }
                        serviceNumber++;
                    }
                }
                // DateUpdate is the instance's DateTimeNow, taken over by every record cloned
                // later from confirmObj.
                confirmObj.DateUpdate = DateTimeNow;
                // New versus modified is decided by the runtime type of the reservation element.
                // ChannelReseTypeInformedByChannel keeps this value for the confirmation step.
                var modifiedReservation = hotelReservation as HotelResModifyTypeHotelResModify;
                if (modifiedReservation != null)
                {
                    confirmObj.ChannelReseType = EReseType.Modified;
                }
                else
                    confirmObj.ChannelReseType = EReseType.New;
                confirmObj.ChannelReseTypeInformedByChannel = confirmObj.ChannelReseType;
                if (hotelReservation.TPA_Extensions != null)
                {
                    if (hotelReservation.TPA_Extensions.Items != null)
                    {
                        // TPA items are picked by type. The first TPAMapping with ID TPAMAPPINGID
                        // may override the tax flags, which are parsed by enum member name, so an
                        // unknown name throws and fails the reservation.
                        var tpaMapping = (TPAMapping)hotelReservation.TPA_Extensions.Items.FirstOrDefault(x => x is TPAMapping);
                        if (tpaMapping != null && tpaMapping.ID == TPAMAPPINGID && tpaMapping.Items != null)
                        {
                            var channelTaxes = (TaxesType)tpaMapping.Items.FirstOrDefault(x => x is TaxesType);
                            if (channelTaxes != null)
                            {
                                confirmObj.InformedTaxes = (TaxesValueType)Enum.Parse(typeof(TaxesValueType), channelTaxes.Value.ToString(), false);
                            }
                            var channelFixedTaxes = (FixedTaxesType)tpaMapping.Items.FirstOrDefault(x => x is FixedTaxesType);
                            if (channelFixedTaxes != null)
                                confirmObj.InformedFixedTaxes = (TaxesValueType)Enum.Parse(typeof(TaxesValueType), channelFixedTaxes.Value.ToString(), false);
                        }
                        // SourceOfBusiness fills the primary, secondary and market origin codes.
                        // The origin code is used again below as the extranet name, so this block
                        // has to run before the reservation-ID block.
                        var sourceMap = (SourceOfBusiness)hotelReservation.TPA_Extensions.Items.FirstOrDefault(x => x is SourceOfBusiness);
                        if (sourceMap != null)
                        {
                            confirmObj.ChannelPrimaryCode = sourceMap.PrimaryCode;
                            confirmObj.ChannelSecundaryCode = sourceMap.SecondaryCode;
                            confirmObj.ChannelMarketOriginCode = sourceMap.Value;
                        }
                        var marketSegmentMap = (RateGainMessages.MarketSegment)hotelReservation.TPA_Extensions.Items.FirstOrDefault(x => x is RateGainMessages.MarketSegment);
                        // The market segment prefers the element's text, falls back to its
                        // MarketSegmentCode attribute, and is otherwise null.
                        if (marketSegmentMap != null)
                            confirmObj.ChannelMarketSegmentCode = !string.IsNullOrEmpty(marketSegmentMap.Value) ? marketSegmentMap.Value : !string.IsNullOrEmpty(marketSegmentMap.MarketSegmentCode) ? marketSegmentMap.MarketSegmentCode : null;
                    }
                }

                // Get price information
                // Create rooms
                if (hotelReservation.ResGlobalInfo != null)
                {
                    try
                    {
                        // Only the after-tax amount is kept as the group total. A reservation that
                        // gives only a before-tax total leaves ChannelGroupTotalPriceAfterTax
                        // unset, and the final comparison against the built rooms uses it as it
                        // stands.
                        if (hotelReservation.ResGlobalInfo.Total.AmountAfterTaxSpecified)
                            confirmObj.ChannelGroupTotalPriceAfterTax = hotelReservation.ResGlobalInfo.Total.AmountAfterTax;
                        confirmObj.ChannelGroupCurrencyCode = hotelReservation.ResGlobalInfo.Total.CurrencyCode;
                        // The channel currency is copied to both the group and the per-record
                        // currency fields.
                        confirmObj.ChannelCurrencyCode = confirmObj.ChannelGroupCurrencyCode;
                    }
                    catch (Exception resError)
                    {
                        confirmObj.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidPriceInformation;
                        confirmObj.ErrorMsg = resError.Message;
                        throw resError;
                    }
                    var text = default(FormattedTextTextType);
                    if (hotelReservation.ResGlobalInfo.Comments != null)
                    {
                        // Free-text comments are appended to confirmObj, each with a leading
                        // space, before the per-room clones are made.
                        foreach (var notesText in hotelReservation.ResGlobalInfo.Comments)
                            if (notesText.Items != null)
                        {
                            foreach (var comment in notesText.Items)
                            {
                                text = comment as FormattedTextTextType;
                                if (text != null)
                                    confirmObj.Comments = confirmObj.Comments + " " + text.Value;
                            }
                        }
                    }
                    // Get guarantye and prepayment information
                    if (hotelReservation.ResGlobalInfo.Guarantee != null && hotelReservation.ResGlobalInfo.Guarantee.GuaranteesAccepted != null && hotelReservation.ResGlobalInfo.Guarantee.GuaranteesAccepted.Any(x => x.Item != null && x.Item is PaymentCardType && !string.IsNullOrEmpty(((PaymentCardType)x.Item).CardNumber)))
                    {
                        // The guarantee code is set only for a payment card that has a card
                        // number; other guarantee forms leave it unset.
                        confirmObj.ChannelGuaranteeCode = "PaymentCard";
                    }
                    // Deposits are read when any has a specified AmountPercent.Amount, and
                    // BuildReservationPayments further requires it to be above 0. The resulting
                    // list is attached to the first room only, after all rooms are built.
                    if (hotelReservation.ResGlobalInfo.DepositPayments != null && hotelReservation.ResGlobalInfo.DepositPayments.Any(x => x.AmountPercent != null && x.AmountPercent.AmountSpecified))
                    {
                        paymentList = BuildReservationPayments(hotelReservation.ResGlobalInfo.DepositPayments, hotelReservation.ResGlobalInfo.Total.DecimalPlaces, hotelReservation.ResGlobalInfo.Total.CurrencyCode, out taxPriceError);
                        if (taxPriceError != ChannelReservationInformation.EError.None)
                        {
                            confirmObj.ErrorCode = taxPriceError;
                            throw new Exception("Invalid payment information");
                        }
                    }


                    // Get all the connect codes
                    if (hotelReservation.ResGlobalInfo.HotelReservationIDs != null && hotelReservation.ResGlobalInfo.HotelReservationIDs.Any())
                    {
                        // Only the first HotelReservationID whose source equals
                        // PARITYRATERESIDSOURCE is used. Its value becomes ExtranetID and, when
                        // the hotel's voucher type is OriginalCode, the PMS voucher as well.
                        var hotelReservationId = hotelReservation.ResGlobalInfo.HotelReservationIDs.FirstOrDefault(x => x.ResID_Source == PARITYRATERESIDSOURCE );
                        if (hotelReservationId != null)
                        {
                            confirmObj.ExtranetName = confirmObj.ChannelMarketOriginCode;
                            confirmObj.ExtranetID = hotelReservationId.ResID_Value;
                            if (_hotel.BookingVoucherType == EBookingVoucherType.OriginalCode)
                            {
                                confirmObj.PMSVoucher = hotelReservationId.ResID_Value;
                                confirmObj.PMSVoucherDescription = confirmObj.ChannelMarketOriginCode;
                            }
                            // Adds a generic comment under the key ORG, in the form "ORG name id"
                            // followed by a newline.
                            confirmObj.AddGenericComments("ORG", string.Join(" ", "ORG", confirmObj.ExtranetName, confirmObj.ExtranetID, "\n"));
                        }
                    }
                }

                // roomPriceValue starts every room stay at that stay's total and is reduced by
                // each unit built for it, leaving the difference to adjust.
                // expectedTotalPriceValue accumulates unit prices across all stays.
                var roomPriceValue = 0.0m;
                var datePriceDecimals = 2;
                var expectedTotalPriceValue = 0.0m;
                if (hotelReservation.RoomStays != null && hotelReservation.RoomStays.Length > 0)
                {
                    foreach (var roomStay in hotelReservation.RoomStays)
                    {
                        // nhRooms holds only the current room stay's units, which are the scope of
                        // the price adjustment below.
                        nhRooms = new List<ChannelReservationInformation>();
                        var servicesAdded = false;
                        var roomTotalAfterTax = default(decimal?);
                        var roomTotalBeforeTax = default(decimal?);
                        if (roomStay.Total != null)
                        {
                            if (roomStay.Total.AmountBeforeTaxSpecified)
                                roomTotalBeforeTax = roomStay.Total.AmountBeforeTax;
                            if (roomStay.Total.AmountAfterTaxSpecified)
                                roomTotalAfterTax = roomStay.Total.AmountAfterTax;
                            // The DecimalPlaces of the room stay total set the rounding of every
                            // daily price in this stay; int.Parse throws on a non-numeric value.
                            datePriceDecimals = !string.IsNullOrEmpty(roomStay.Total.DecimalPlaces) ? int.Parse(roomStay.Total.DecimalPlaces) : 2;
                        }
                        if (roomTotalAfterTax == null && roomTotalBeforeTax == null)
                        {
                            confirmObj.ErrorCode = ChannelReservationInformation.EError.ChannelInvalidRoomStayPriceInformation;
                            confirmObj.ErrorMsg = "Invalid room stay total price information";
                            throw new Exception("Invalid room stay total price information");
                        }
                        // The room stay total is taken on the same basis as the reservation, so
                        // BeforeTax uses AmountBeforeTax. A missing amount on that basis counts as
                        // 0.
                        roomPriceValue = informedPriceType == EPriceType.BeforeTax ? roomTotalBeforeTax.GetValueOrDefault() : roomTotalAfterTax.GetValueOrDefault();
                        // Room code "-1" marks the shared header; each unit gets its own sequence
                        // number later.
                        confirmObj.ChannelRoomReseCode = "-1";
                        // nhReservation is this room stay's template: dates, guest counts and
                        // customers are set on it, and it is then cloned for each room type.
                        var nhReservation = confirmObj.CloneChannelReservationInformation();
                        // Do we have Check in and check out dates?
                        if (roomStay.TimeSpan != null)
                        {
                            nhReservation.CheckIn = roomStay.TimeSpan.Start;
                            nhReservation.CheckOut = roomStay.TimeSpan.End;
                        }
                        else
                        {
                            confirmObj.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidReservationDate;
                            confirmObj.ErrorMsg = "Invalid room stay date information";
                            throw new Exception(confirmObj.ErrorMsg);
                        }
                        // Guest counts
                        var gensts = 0;
                        // Guest counts are summed into gensts and stored per AgeQualifyingCode. A
                        // non-numeric count, or an Add that rejects a repeated code, lands in the
                        // catch as ChannelReservationInvalidGuestCountInformation.
                        try
                        {
                            if (roomStay.GuestCounts != null && roomStay.GuestCounts.GuestCount != null)
                            {
                                // Number of adults is mandatory
                                foreach (var nhGuestCount in roomStay.GuestCounts.GuestCount)
                                {
                                    gensts += int.Parse(nhGuestCount.Count);
                                    nhReservation.GuestCount.Add(nhGuestCount.AgeQualifyingCode, int.Parse(nhGuestCount.Count));
                                }
                            }
                        }
                        catch (Exception resError)
                        {
                            confirmObj.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidGuestCountInformation;
                            confirmObj.ErrorMsg = resError.Message;
                            throw resError;
                        }
                        // Guests information
                        nhReservation.Customers = new List<CustomerInformation>();
                        nhReservation.PrimaryCustomer = null;
                        // Secondary guests are handed out in order. When at least gensts remain,
                        // the first gensts go to this stay and are removed, so the next stay takes
                        // the following ones; for example, 3 guests and a stay of 2 assign guests
                        // 1 and 2 and leave guest 3. When too few remain, only the primary guest
                        // is used. A stay whose counts total 0 takes the first branch, adds no
                        // one, and fails with ChannelReservationNoGuestInformation.
                        if (gensts <= guests.Count)
                        {
                            for (int o = 0; o < gensts; o++)
                            {
                                nhReservation.Customers.Add(guests[o]);
                            }
                            foreach (var resGuest in nhReservation.Customers)
                            {
                                guests.Remove(resGuest);
                            }
                        }
                        else if (primaryGuest != null)
                            nhReservation.Customers.Add(primaryGuest);
                        // PrimaryCustomer was reset above, so it becomes the first assigned
                        // customer whenever there is one.
                        if (nhReservation.PrimaryCustomer == null && nhReservation.Customers.Any())
                            nhReservation.PrimaryCustomer = nhReservation.Customers[0];
                        if (nhReservation.Customers.Count < 1)
                        {
                            confirmObj.ErrorCode = ChannelReservationInformation.EError.ChannelReservationNoGuestInformation;
                            throw new Exception("No guest information");
                        }
                        // Keyed by RoomTypeCode for this stay. A repeated code makes Add throw,
                        // and the reservation fails with ChannelReservationsInvalidData.
                        mappingRates = new Dictionary<string, BuildRateInformation>();
                        // Get room types
                        if (roomStay.RoomTypes != null)
                        {
                            foreach (var roomType in roomStay.RoomTypes)
                            {
                                var roomRese = nhReservation.CloneChannelReservationInformation();
                                if (!string.IsNullOrEmpty(roomType.InvBlockCode))
                                {
                                    roomRese.Comments = roomRese.Comments + "Group reservation: " + roomType.InvBlockCode + " " + roomRese.Comments;
                                }
                                if (roomType.RoomDescription != null && !string.IsNullOrEmpty(roomType.RoomDescription.Name))
                                    roomRese.ChannelRoomTypeName = roomType.RoomDescription.Name;
                                roomRese.ChannelRoomTypeCode = roomType.RoomTypeCode;
                                // Each room type gets its own BuildRateInformation with
                                // MappingRoomCount 1. The price division and the unit loop below
                                // multiply that by RoomCount.
                                rateBuild = new BuildRateInformation();
                                rateBuild.MappingRoomCount = 1;
                                rateBuild.Rese = roomRese;
                                var roomCount = 1;
                                // A missing or non-numeric NumberOfUnits defaults to 1.
                                if (!int.TryParse(roomType.NumberOfUnits, out roomCount)) roomCount = 1;
                                // Zero or a negative number of units fails the reservation.
                                if (roomCount < 1)
                                {
                                    confirmObj.ErrorCode = ChannelReservationInformation.EError.ChannelReservationsInvalidNumberOfUnits;
                                    throw new Exception("Invalid room type number of units");
                                }
                                rateBuild.RoomCount = roomCount;
                                mappingRates.Add(roomType.RoomTypeCode, rateBuild);
                            }
                        }
                        else
                        {
                            confirmObj.ErrorCode = ChannelReservationInformation.EError.ChannelInvalidRoomTypeInformation;
                            confirmObj.ErrorMsg = "RoomStay/RoomType tag not found";
                            throw new Exception("RoomStay/RoomType tag not found");
                        }
                        mappingRoomCapacity = new Dictionary<string, string>();
                        if (roomStay.RatePlans != null)
                        {
                            foreach (var ratePlan in roomStay.RatePlans)
                            {
                                if (!mappingRoomCapacity.ContainsKey(ratePlan.RatePlanCode))
                                    mappingRoomCapacity.Add(ratePlan.RatePlanCode, ratePlan.RatePlanType1);
                            }
                        }
                        // When RoomRates is missing, no daily prices are added, so the night-count
                        // check below rejects every room type of this stay.
                        if (roomStay.RoomRates != null)
                        {
                            var rate = 1;
                            var roomCount = 1;
                            if (roomStay.RoomRates.RoomRate != null && roomStay.RoomRates.RoomRate.Length > 0)
                            {
                                var startDate = default(DateTime);
                                var endDate = default(DateTime);
                                foreach (var xmlRoomRate in roomStay.RoomRates.RoomRate)
                                {
                                    roomCount = 1;
                                    // As above, a failed parse defaults to 1.
                                    if (!int.TryParse(xmlRoomRate.NumberOfUnits, out roomCount)) roomCount = 1;
                                    if (roomCount < 1)
                                    {
                                        confirmObj.ErrorCode = ChannelReservationInformation.EError.ChannelReservationsInvalidNumberOfUnits;
                                        throw new Exception("Invalid room rate number of units");
                                    }
                                    // Every RoomRate must name a room type declared in RoomTypes
                                    // and book the same number of units. TryGetValue sets
                                    // rateBuild to null on a miss.
                                    mappingRates.TryGetValue(xmlRoomRate.RoomTypeCode, out rateBuild);
                                    if (rateBuild == null)
                                    {
                                        confirmObj.ErrorCode = ChannelReservationInformation.EError.ChannelReservationsInvalidData;
                                        throw new Exception("Invalid room rate data");
                                    }
                                    if (roomCount != rateBuild.RoomCount)
                                    {
                                        confirmObj.ErrorCode = ChannelReservationInformation.EError.ChannelReservationsInvalidData;
                                        throw new Exception("Invalid room rate data");
                                    }
                                    // Get services corresponding to this reservation
                                    if (!servicesAdded && roomStay.ServiceRPHs != null)
                                    {
                                        // ServiceRPHs are attached once per room stay, to the room
                                        // type of the first RoomRate. They are removed from
                                        // serviceList so they are not added again as general
                                        // services. Each gets that record's check-in date and one
                                        // day.
                                        foreach (var serviceRPH in roomStay.ServiceRPHs)
                                        {
                                            var channelService = default(ExternalChannel.Data.ServiceInformation);
                                            serviceList.TryGetValue(serviceRPH.RPH, out channelService);
                                            if (channelService == null)
                                            {
                                                confirmObj.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidServiceRPH;
                                                throw new Exception("Invalid RPH service");
                                            }
                                            // Bound services count toward the group check by their
                                            // after-tax price only.
                                            totalPriceValue += channelService.PriceAfterTax.GetValueOrDefault();
                                            channelService.Date = rateBuild.Rese.CheckIn.Date;
                                            channelService.DaysCount = 1;
                                            rateBuild.Rese.Services.Add(channelService);
                                            serviceList.Remove(serviceRPH.RPH);
                                        }
                                        servicesAdded = true;
                                    }
                                    try
                                    {
                                        startDate = xmlRoomRate.EffectiveDate.Date;
                                        endDate = xmlRoomRate.ExpireDate.Date;
                                    }
                                    catch (Exception resException)
                                    {
                                        confirmObj.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidReservationDate;
                                        confirmObj.ErrorMsg = resException.Message;
                                        throw resException;
                                    }
                                    // Create the dictionary for rates
                                    if (startDate.Date < rateBuild.MinDate)
                                        rateBuild.MinDate = startDate;
                                    // MinDate above and MaxDate here widen to cover every
                                    // RoomRate's range. The initial MaxValue and MinValue mean the
                                    // first RoomRate sets both.
                                    if (endDate.Date > rateBuild.MaxDate)
                                        rateBuild.MaxDate = endDate;
                                    // Create and get the total rate value for this room type
                                    var rates = default(RatesInformation);
                                    if (string.IsNullOrEmpty(xmlRoomRate.RatePlanCode))
                                    {
                                        confirmObj.ErrorCode = ChannelReservationInformation.EError.ChannelInvalidRatePlanInformation;
                                        throw new Exception("Invalid rate plan information");
                                    }
                                    // There is one RatesInformation per RatePlanCode per room
                                    // type. A new one defaults to the RoomOnly plan, with
                                    // NhRatePlanCode taken as the char of that enum's value.
                                    rateBuild.Rese.Rates.TryGetValue(xmlRoomRate.RatePlanCode, out rates);
                                    if (rates == null)
                                    {
                                        rates = new RatesInformation();
                                        rateBuild.Rese.Rates.Add(xmlRoomRate.RatePlanCode, rates);
                                        rates.ChannelRatePlanCode = xmlRoomRate.RatePlanCode;
                                        rates.NHRatePlan = ExternalChannel.Data.PMSRatePlans.RoomOnly;
                                        rates.NhRatePlanCode = ((char)rates.NHRatePlan).ToString();
                                    }
                                    // For each rate we create a reservation
                                    foreach (var roomRateRate in xmlRoomRate.Rates)
                                    {
                                        try
                                        {
                                            // From here the dates come from the individual rate,
                                            // replacing the RoomRate's range read above.
                                            startDate = roomRateRate.EffectiveDate.Date;
                                            endDate = roomRateRate.ExpireDate.Date;
                                        }
                                        catch (Exception resException)
                                        {
                                            confirmObj.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidReservationDate;
                                            confirmObj.ErrorMsg = resException.Message;
                                            throw resException;
                                        }
                                        var dayPrice = default(decimal?);
                                        try
                                        {
                                            // Total price for the rate
                                            try
                                            {
                                                if (roomRateRate.Total != null)
                                                    dayPrice = GetRateAfterTax(confirmObj, roomRateRate.Total, roomTotalAfterTax, roomTotalBeforeTax);
                                                if (dayPrice == null)
                                                    throw new Exception("Rate total not found");
                                                // The rate total is split across the units; for
                                                // example, a total of 200 for 2 units gives 100.00
                                                // with 2 decimal places.
                                                dayPrice = Decimal.Round((decimal)dayPrice / (decimal)(roomCount * rateBuild.MappingRoomCount), datePriceDecimals);
                                            }
                                            catch (Exception resException)
                                            {
                                                // Keeps any error code already set, otherwise
                                                // records an invalid-price error, then rethrows to
                                                // the enclosing catch, which sets
                                                // ChannelReservationsInvalidData.
                                                if (confirmObj.ErrorCode == ChannelReservationInformation.EError.None)
                                                {
                                                    confirmObj.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidPriceInformation;
                                                    confirmObj.ErrorMsg = resException.Message;
                                                }
                                                throw resException;
                                            }
                                            // Will divide the price between the numbers of days
                                            for (var date = startDate; date < endDate; date = date.AddDays(1))
                                            {
                                                try
                                                {
                                                    // Each night from the rate's start up to, but
                                                    // excluding, its end gets the same dayPrice; a start
                                                    // on the 10th and an end on the 13th covers the
                                                    // 10th, 11th and 12th. A night already priced by
                                                    // another rate makes Add throw. The duplicate-day
                                                    // code set here is then replaced by
                                                    // ChannelReservationsInvalidData in the enclosing
                                                    // catch, which keeps the message.
                                                    rateBuild.Rese.ChannelRoomPriceDate.Add(date, (decimal)dayPrice);
                                                }

                                                catch (Exception)
                                                {
                                                    confirmObj.ErrorCode = ChannelReservationInformation.EError.ChannelDuplicatePriceDayInformation;
                                                    confirmObj.ErrorMsg = $"Duplicate price for day {date.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture)}";
                                                    throw new Exception(confirmObj.ErrorMsg);
                                                }
                                                // ResePriceValue sums every night's price for this
                                                // room type, for a single unit.
                                                rateBuild.Rese.ResePriceValue += (decimal)dayPrice;
                                            }
                                        }
                                        catch (Exception resException)
                                        {
                                            confirmObj.ErrorCode = ChannelReservationInformation.EError.ChannelReservationsInvalidData;
                                            confirmObj.ErrorMsg = resException.Message;
                                            throw resException;
                                        }
                                        var prices = new PriceDate();
                                        prices.FromDate = startDate;
                                        // ToDate is the last night, one day before the rate's end
                                        // date; an end on the 13th gives a ToDate of the 12th.
                                        prices.ToDate = endDate.AddDays(-1);
                                        prices.Price = dayPrice.GetValueOrDefault();
                                        rates.Prices.Add(prices);
                                    }
                                    rate++;
                                }
                            }
                            else
                            {
                                confirmObj.ErrorCode = ChannelReservationInformation.EError.ChannelReservationsInvalidData;
                                throw new Exception("Invalid room rate data");
                            }
                        }
                        // Insert reservation into the list


                        foreach (var item in mappingRates)
                        {
                            var minDate = item.Value.MinDate;
                            // Nights are the days between check-in and check-out, with a same-day
                            // stay counted as 1. The priced days must match exactly, so check-in
                            // on the 10th and check-out on the 13th needs 3 priced days.
                            var nights = item.Value.Rese.CheckOut.Date != item.Value.Rese.CheckIn.Date ? (item.Value.Rese.CheckOut.Date - item.Value.Rese.CheckIn.Date).Days : 1;
                            if (nights != item.Value.Rese.ChannelRoomPriceDate.Count)
                            {
                                confirmObj.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidPriceInformation;
                                throw new Exception("Invalid room rate data");
                            }
                            // RoomCount × MappingRoomCount clones are made per room type, and the
                            // first clone is given the room type's Services list directly.
                            for (var supply = 0; supply < item.Value.RoomCount * item.Value.MappingRoomCount; supply++)
                            {
                                var room = item.Value.Rese.CloneChannelReservationInformation();
                                if (supply == 0)
                                {
                                    // Add the services
                                    room.Services = item.Value.Rese.Services;
                                }
                                // Each unit lowers the stay's remaining difference and raises the
                                // running expected total. Example: a stay total of 300 with 2
                                // units at 150 leaves roomPriceValue at 0, so no adjustment
                                // follows.
                                roomPriceValue -= room.ResePriceValue;
                                expectedTotalPriceValue += room.ResePriceValue;
                                // Room codes are 1-based positions across the whole channel
                                // reservation, so a second stay continues the numbering; 2 rooms
                                // and then 1 room give 1, 2 and 3.
                                room.ChannelRoomReseCode = (nhReservations.Count + 1).ToString();
                                nhReservations.Add(room);
                                nhRooms.Add(room);
                            }
                        }
                        // Sometimes we have an inconssitent information regarding total prices

                        // So we adjust the last room in order to meet the reservation total price
                        var lastRoom = default(ChannelReservationInformation);
                        // A non-zero remainder is reconciled. Up to 0.01 either way goes onto the
                        // last unit of this stay. Larger gaps are rescaled only when the hotel's
                        // action is DistributeDifference and the stay has a non-zero after-tax
                        // total; otherwise the reservation fails.
                        if (roomPriceValue != 0.0m)
                        {
                            var priceByDay = default(Dictionary<DateTime, decimal>);
                            if (Math.Abs(roomPriceValue) <= 0.01m)
                            {
                                // Example: a stay total of 100 against a single unit at 99.99
                                // leaves 0.01. That amount is passed to AdjustLastDayOfReservation
                                // for the unit, and the expected total grows by the same 0.01.
                                lastRoom = nhRooms[nhRooms.Count - 1];
                                AdjustLastDayOfReservation(lastRoom, roomPriceValue);
                                lastRoom.AddDailyAdjustComments("Prices adjusted by integration service");
                                lastRoom.AddWarning(new IntegrationWarning() { Code = ChannelReservationInformation.EError.DailyPricesAdjustedByIntegrationService });
                                expectedTotalPriceValue += roomPriceValue;
                            }
                            else if (_hotel.ActionWhenPriceReservationError == EActionWhenPriceError.DistributeDifference && roomTotalAfterTax.GetValueOrDefault() != 0.0m)
                            {
                            // distribute the price over all the days
                            var eachPrice = 0.0m;
                            var addedPrice = 0.0m;
                            // Each unit's days are rescaled in proportion to its own prices so
                            // that they sum to the stay's after-tax total, rounded to 2 places; a
                            // unit whose prices sum to 0 gets an even split. Example: days of 90,
                            // 90 and 90 with a total of 300 become 100 each, and the expected
                            // total grows by the difference of 30.
                            foreach (var room in nhRooms)
                            {
                                priceByDay = new Dictionary<DateTime, decimal>();
                                var roomResePriceValue = room.ResePriceValue;
                                room.ResePriceValue = 0.0m;
                                foreach (var keypair in room.ChannelRoomPriceDate)
                                {
                                    if (roomResePriceValue == 0.0m)
                                        eachPrice = Decimal.Round(roomTotalAfterTax.GetValueOrDefault() / room.ChannelRoomPriceDate.Count, 2);
                                    else
                                        eachPrice = Decimal.Round((roomTotalAfterTax.GetValueOrDefault() * keypair.Value) / roomResePriceValue, 2);
                                    addedPrice += eachPrice;
                                    priceByDay.Add(keypair.Key, eachPrice);
                                    room.ResePriceValue += eachPrice;
                                    // eachPrice is reused to hold the change for the day, so
                                    // expectedTotalPriceValue moves from the old price to the new
                                    // one.
                                    eachPrice = eachPrice - keypair.Value;
                                    expectedTotalPriceValue += eachPrice;
                                }
                                room.ChannelRoomPriceDate = priceByDay;
                                room.AddDailyAdjustComments("Prices adjusted by integration service");
                                room.AddWarning(new IntegrationWarning() { Code = ChannelReservationInformation.EError.DailyPricesAdjustedByIntegrationService });
                            }
                            // Rounding leftovers go to the last unit. For example, days of 30, 30
                            // and 30 with a total of 100 become 33.33 each, adding up to 99.99, so
                            // 0.01 is passed to AdjustLastDayOfReservation.
                            if (addedPrice != roomTotalAfterTax.GetValueOrDefault())
                            {
                                roomPriceValue = roomTotalAfterTax.GetValueOrDefault() - addedPrice;
                                lastRoom = nhRooms[nhRooms.Count - 1];
                                AdjustLastDayOfReservation(lastRoom, roomPriceValue);
                                lastRoom.AddDailyAdjustComments("Prices adjusted by integration service");
                                lastRoom.AddWarning(new IntegrationWarning() { Code = ChannelReservationInformation.EError.DailyPricesAdjustedByIntegrationService });
                                expectedTotalPriceValue += roomPriceValue;
                            }
                        }
                            else
                            {
                                // A gap above 0.01 with no distribution allowed fails the
                                // reservation.
                                confirmObj.ErrorCode = ChannelReservationInformation.EError.ChannelInvalidRoomStayPriceInformation;
                                throw new Exception("Invalid room stay total price information");
                            }
                        }
                    }
                }
                else
                {
                    // A reservation without room stays fails outright.
                    confirmObj.ErrorCode = ChannelReservationInformation.EError.ChannelInvalidRoomStayInformation;
                    throw new Exception("Invalid room stay information (no room stays)");
                }
                // Deposit payments go on the first room of the whole reservation.
                if (paymentList != null && paymentList.Any())
                {
                    // we add the payment to the first room
                    nhReservations[0].GeneralReservationPayments = paymentList;
                }
                // At the end add general services
                if (serviceList.Count > 0)
                {
                    // Services not bound through ServiceRPHs become general services of the first
                    // room, dated at its check-in for one day.
                    var addServiceToRoom = false;
                    nhReservations[0].GeneralServices.AddRange(serviceList.Values);
                    foreach (var service in serviceList.Values)
                    {
                        totalPriceValue += service.PriceAfterTax.GetValueOrDefault();
                        service.Date = nhReservations[0].CheckIn.Date;
                        service.DaysCount = 1;
                        if (service.Date == DateTime.MinValue)
                        {
                            service.Date = nhReservations[0].CheckIn.Date;
                            if (service.DaysCount == 0)
                                service.DaysCount = 1;
                        }
                        addServiceToRoom = false;
                        var initDate = service.Date.Date;
                        var endDate = initDate.AddDays(service.DaysCount);
                        foreach (var room in nhReservations)
                        {
                            // A general service must fit inside some room's stay. With date D and
                            // 1 day, both D and D+1 must lie within a room's check-in and
                            // check-out, both ends inclusive; for example, check-in on the 10th
                            // and check-out on the 12th accepts a service on the 10th or the 11th.
                            if (initDate >= room.CheckIn.Date && initDate <= room.CheckOut.Date && endDate >= room.CheckIn.Date && endDate <= room.CheckOut.Date)
                                addServiceToRoom = true;
                            if (addServiceToRoom)
                            {
                                break;
                            }
                        }
                        if (!addServiceToRoom)
                        {
                            confirmObj.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidServiceDate;
                            throw new Exception("Invalid service date");
                        }
                    }
                }
                // The channel's group total must equal the built rooms plus services. A mismatch
                // fails the reservation only when the hotel's setting is NotifyError. Otherwise
                // every room is given the computed total, and a warning and an adjustment comment
                // are added when it differs from the channel's figure.
                if (confirmObj.ChannelGroupTotalPriceAfterTax != expectedTotalPriceValue + totalPriceValue && _hotel.ActionWhenReservationTotalPriceError == EActionWhenTotalPriceError.NotifyError)
                {
                    confirmObj.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidPriceInformation;
                    confirmObj.ErrorMsg = "Invalid total price information";
                    throw new Exception("Invalid total price information");
                }
                foreach (var rese in nhReservations)
                {
                    rese.ChannelGroupTotalPriceAfterTax = expectedTotalPriceValue + totalPriceValue;
                    if (confirmObj.ChannelGroupTotalPriceAfterTax != expectedTotalPriceValue + totalPriceValue)
                    {
                        rese.AddWarning(new IntegrationWarning() { Code = ChannelReservationInformation.EError.TotalPriceAdjustedByIntegrationService });
                        rese.AddTotalAdjustComments("Total price adjusted by integration service ");
                    }
                }
            }
            catch (Exception resException)
            {
                // An error code set before the throw is kept; only an exception raised without one
                // gets ChannelReservationsInvalidData and the exception's message.
                if (confirmObj.ErrorCode == ChannelReservationInformation.EError.None)
                {
                    confirmObj.ErrorCode = ChannelReservationInformation.EError.ChannelReservationsInvalidData;
                    confirmObj.ErrorMsg = resException.Message;
                }
                // Partial rooms are discarded, so the caller sees a single record carrying the
                // error.
                nhReservations.Clear();
                nhReservations.Add(confirmObj);
            }
            return nhReservations;
        }

        #region BuildRateInformation

        /// <summary>
        ///     Support class to maintain information that is build for existing room
        /// </summary>
        private class BuildRateInformation
        {
            #region Private fields

            /// <summary>
            /// Starts at DateTime.MaxValue, so the first rate's start date is always earlier and
            /// replaces it.
            /// </summary>
            private DateTime _minDate = DateTime.MaxValue;

            /// <summary>
            /// Starts at DateTime.MinValue, so the first rate's end date replaces it.
            /// </summary>
            private DateTime _maxDate = DateTime.MinValue;

            /// <summary>
            ///     Dictionary with existing rates creations
            /// </summary>
            public Dictionary<string, RoomRateMapping> _roomRateMappings = new Dictionary<string, RoomRateMapping>();

            #endregion

            #region Public Properties

            /// <summary>
            ///     Gets or sets the extra information associated to a reservation
            /// </summary>
            public ChannelReservationInformation Rese { get; set; }

            /// <summary>
            ///     Gets or sets the list of extra information objects
            /// </summary>
            public DateTime MinDate { get => _minDate; set => _minDate = value; }

            /// <summary>
            ///     Gets or sets the list of extra information objects
            /// </summary>
            public DateTime MaxDate { get => _maxDate; set => _maxDate = value; }

            /// <summary>
            ///     Gets or sets the room rate creation number
            /// </summary>
            public int RoomCount { get; set; }

            /// <summary>
            ///     Gets or sets the room rate creation number
            /// </summary>
            public int MappingRoomCount { get; set; }

            /// <summary>
            ///     Gets or sets the list of mapping objects for room rates
            /// </summary>
            public Dictionary<string, RoomRateMapping> RoomRateMappings { get; set; }

            #endregion
        }

        #endregion

        #endregion

        #region Enums

        /// <summary>
        /// Card type enum
        /// </summary>
        public enum ECardType
        {
            /// <summary>
            /// Credit card
            /// </summary>
            Credit = 49,

            /// <summary>
            /// Debit card
            /// </summary>
            Debit = 50,

            /// <summary>
            /// Central bill
            /// </summary>
            Central_Bill = 51
        }

        /// <summary>
        /// Phone type enum
        /// </summary>
        public enum EPhoneTechType
        {
            /// <summary>
            /// Voice
            /// </summary>
            Voice = 49,

            /// <summary>
            /// Data
            /// </summary>
            Data = 50,

            /// <summary>
            /// Fax
            /// </summary>
            Fax = 51,

            /// <summary>
            /// Pager
            /// </summary>
            Pager = 52,

            /// <summary>
            /// Mobile
            /// </summary>
            Mobile = 53,

            /// <summary>
            /// TTY
            /// </summary>
            TTY = 54,

            /// <summary>
            /// Telex
            /// </summary>
            Telex = 55,

            /// <summary>
            /// Voice OverIp
            /// </summary>
            VoiceOverIP = 56
        }

        /// <summary>
        /// Profile Type Enum
        /// </summary>
        public enum EProfileType
        {
            /// <summary>
            /// Personal
            /// </summary>
            Personal = 49,

            /// <summary>
            /// Business
            /// </summary>
            Business = 51
        }

        #endregion

        /// <summary>
        /// Return the description for internal error codes
        /// </summary>
        /// <param name="errorCode">Internal error code</param>
        /// <returns>Error description</returns>
        protected override string GetInternalErrorMessage(int errorCode)
        {
            // Maps the two internal codes this channel knows to text; any other code yields an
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
        /// Create the list of reservations from the channel response
        /// </summary>
        /// <param name="retrieval">Channel response object</param>
        protected override void CreateReservationList(object retrieval)
        {
            // Rebuilds ListRese and ListReseIndex from a retrieval response. For every message,
            // new reservations, then modifications, then cancellations are converted and appended.
            // ListReseIndex maps the position of a channel reservation's first record to its
            // record count; one new reservation with 2 rooms followed by a cancellation gives 0→2
            // and 2→1. The cast throws if retrieval is not an OTA_HotelGetMsgRS.
            var getMsgResponse = (OTA_HotelGetMsgRS)retrieval;
            ListRese = new List<ChannelReservationInformation>();
            ListReseIndex = new Dictionary<int, int>();
            if (getMsgResponse.Items != null)
            {
                var reservations = default(List<ChannelReservationInformation>);
                foreach (OTA_HotelGetMsgRSMessages messages in getMsgResponse.Items.Where(x => x is OTA_HotelGetMsgRSMessages))
                {
                    if (messages.Message != null)
                    {
                        foreach (var message in messages.Message)
                        {
                            // New reservations
                            foreach (OTA_HotelResNotifRQ newReservations in message.MessageContent.Where(x => x is OTA_HotelResNotifRQ))
                            {
                                if (newReservations.HotelReservations != null && newReservations.HotelReservations.HotelReservation != null)
                                {
                                    foreach (var hotelReservation in newReservations.HotelReservations.HotelReservation)
                                    {
                                        reservations = CreateChannelReservationInformation(hotelReservation);
                                        // The entry is recorded before AddRange, so its key is the
                                        // index of this reservation's first record. A failed
                                        // conversion still adds one record, the one carrying the
                                        // error.
                                        ListReseIndex.Add(ListRese.Count, reservations.Count);
                                        ListRese.AddRange(reservations);
                                    }
                                }
                            }
                            // Modified reservations
                            foreach (HotelResModifyRequestType modifiedReservations in message.MessageContent.Where(x => x is HotelResModifyRequestType))
                            {
                                if (modifiedReservations.HotelResModifies != null && modifiedReservations.HotelResModifies.HotelResModify != null)
                                {
                                    foreach (var hotelResModify in modifiedReservations.HotelResModifies.HotelResModify)
                                    {
                                        reservations = CreateChannelReservationInformation(hotelResModify);
                                        ListReseIndex.Add(ListRese.Count, reservations.Count);
                                        ListRese.AddRange(reservations);
                                    }
                                }
                            }
                            // Cancelled reservations
                            foreach (OTA_CancelRQ cancelRequest in message.MessageContent.Where(x => x is OTA_CancelRQ))
                            {
                                if (cancelRequest.UniqueID != null)
                                {
                                    var cancelRese = new ChannelReservationInformation(_hotel);
                                    cancelRese.ChannelReseType = EReseType.Cancelled;
                                    cancelRese.ChannelReseTypeInformedByChannel = cancelRese.ChannelReseType;
                                    cancelRese.ChannelHotelCode = _hotel.ChannelHotelCode;
                                    cancelRese.ChannelHotelName = _hotel.ChannelHotelName;
                                    cancelRese.ChannelRoomReseCode = "-1";
                                    cancelRese.DateUpdate = DateTimeNow;
                                    // The cancelled reservation is identified by the first
                                    // UniqueID whose context is CrsConfirmNumber or CRS. Without
                                    // one, ChannelReseCode stays unset.
                                    var cancelUniqueId = cancelRequest.UniqueID.FirstOrDefault(x => x.ID_Context == CrsConfirmNumber || x.ID_Context == CRS);
                                    if (cancelUniqueId != null)
                                        cancelRese.ChannelReseCode = cancelUniqueId.ID;
                                    // A failure while copying TimeStamp is rethrown, which aborts
                                    // the whole list build rather than flagging only this
                                    // cancellation.
                                    try
                                    {
                                        cancelRese.ChannelReseDateTime = cancelRequest.TimeStamp;
                                    }
                                    catch (Exception resException)
                                    {
                                        cancelRese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidReservationDate;
                                        cancelRese.ErrorMsg = resException.Message;
                                        throw resException;
                                    }
                                    // A cancellation always takes exactly one record.
                                    ListReseIndex.Add(ListRese.Count, 1);
                                    ListRese.Add(cancelRese);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Build the confirmation object for the channel
        /// </summary>
        /// <param name="index">First reservation index and number of reservations</param>
        /// <returns>Confirmation object</returns>
        protected override object BuildBookingConfirmationObject(KeyValuePair<int, int> index)
        {
            // Builds the reply for one channel reservation: index.Key is its first record in
            // ListRese and index.Value its record count. The channel UniqueID and hotel info
            // always go in, and warnings are added when the first record has an error or
            // integration warnings. The message type follows ChannelReseTypeInformedByChannel: a
            // cancel request, a new-reservation notification, or otherwise a modify notification.
            // Each of them reuses the retrieval's TransactionIdentifier.
            object confirmation = null;
            var uniqueId = new UniqueID_Type();
            uniqueId.Type = UNIQUEIDTYPE;
            uniqueId.ID = ListRese[index.Key].ChannelReseCode;
            uniqueId.ID_Context = CrsConfirmNumber;
            var tpaExtensions = new TPA_ExtensionsType();
            var tpaItems = new List<object>();
            var propertyInfo = new RoomStayTypeBasicPropertyInfo();
            propertyInfo.HotelCode = _hotel.ChannelHotelCode;
            propertyInfo.HotelName = _hotel.ChannelHotelName;
            tpaItems.Add(propertyInfo);
            // Only the first record's ErrorCode and Warnings are checked. A failed conversion
            // leaves a single record, so that record holds the error.
            if (ListRese[index.Key].ErrorCode != ChannelReservationInformation.EError.None || (ListRese[index.Key].Warnings != null && ListRese[index.Key].Warnings.Values.Any(x => x.Code != ChannelReservationInformation.EError.None)))
            {
                var warnings = new WarningsType();
                var warningList = new List<WarningType>();
                var warning = default(WarningType);
                if (ListRese[index.Key].ErrorCode != ChannelReservationInformation.EError.None)
                {
                    warning = new WarningType();
                    // The warning text is the catalogued message for the error code, followed by
                    // every record's ErrorMsg in the range, each after a space.
                    warning.Value = ChannelReservationInformation.GetErrorMsg(((int)ListRese[index.Key].ErrorCode).ToString());
                    for (var reseIndex = index.Key; reseIndex < index.Key + index.Value; reseIndex++)
                        warning.Value = warning.Value + " " + ListRese[reseIndex].ErrorMsg;
                    warningList.Add(warning);
                }
                else
                {
                    // Without an error, one warning is sent for every integration warning of the
                    // first record whose code is not None.
                    foreach (var integrationWarning in ListRese[index.Key].Warnings.Values.Where(x => x.Code != ChannelReservationInformation.EError.None))
                    {
                        warningList.Add(new WarningType() { Value = ChannelReservationInformation.GetErrorMsg(((int)integrationWarning.Code).ToString()) });
                    }
                }
                warnings.Warning = warningList.ToArray();
                tpaItems.Add(warnings);
            }
            tpaExtensions.Items = tpaItems.ToArray();
            if (ListRese[index.Key].ChannelReseTypeInformedByChannel == EReseType.Cancelled)
            {
                var cancelRequest = new OTA_CancelRQ();
                cancelRequest.TransactionIdentifier = TransactionIdentifier.ToHex();
                cancelRequest.EchoToken = Guid.NewGuid().ToHex();
                cancelRequest.TimeStamp = DateTime.Now;
                cancelRequest.Version = 1;
                var cancelIds = new List<OTA_CancelRQUniqueID>();
                var cancelId = new OTA_CancelRQUniqueID();
                cancelId.Type = uniqueId.Type;
                cancelId.ID = uniqueId.ID;
                cancelId.ID_Context = uniqueId.ID_Context;
                cancelIds.Add(cancelId);
                // For a cancellation without error, every PMS reservation code in each record's
                // NhOldGroupListReservation is added with context PmsConfirmNumber, after the
                // channel's own id.
                if (ListRese[index.Key].ErrorCode == ChannelReservationInformation.EError.None)
                {
                    var rese = default(ChannelReservationInformation);
                    for (var reseIndex = index.Key; reseIndex < index.Key + index.Value; reseIndex++)
                    {
                        rese = ListRese[reseIndex];
                        foreach (var oldReservation in rese.NhOldGroupListReservation)
                        {
                            cancelId = new OTA_CancelRQUniqueID();
                            cancelId.Type = UNIQUEIDTYPE;
                            cancelId.ID = oldReservation.NHReseCode;
                            cancelId.ID_Context = "PmsConfirmNumber";
                            cancelIds.Add(cancelId);
                        }
                    }
                }
                cancelRequest.TPA_Extensions = tpaExtensions;
                cancelRequest.UniqueID = cancelIds.ToArray();
                confirmation = cancelRequest;
            }
            else
            {
                var globalInfo = new ResGlobalInfoType();
                var reservationIds = new List<HotelReservationIDsTypeHotelReservationID>();
                // PMS reservation codes are reported only when the reservation converted without
                // error. On error, the reply carries the channel id and warnings but no
                // ResGlobalInfo.
                if (ListRese[index.Key].ErrorCode == ChannelReservationInformation.EError.None)
                {
                    var rese = default(ChannelReservationInformation);
                    for (var reseIndex = index.Key; reseIndex < index.Key + index.Value; reseIndex++)
                    {
                        rese = ListRese[reseIndex];
                        var reservationId = new HotelReservationIDsTypeHotelReservationID();
                        reservationId.ResID_Type = UNIQUEIDTYPE;
                        reservationId.ResID_Value = rese.NhReseCode;
                        reservationId.ResID_Source = "Pms";
                        reservationId.ResID_SourceContext = "PmsConfirmNumber";
                        reservationIds.Add(reservationId);
                    }
                    globalInfo.HotelReservationIDs = reservationIds.ToArray();
                }
                // Any type other than New that reaches this branch produces the modify
                // notification.
                if (ListRese[index.Key].ChannelReseTypeInformedByChannel == EReseType.New)
                {
                    var notifRequest = new OTA_HotelResNotifRQ();
                    notifRequest.HotelReservations = new HotelReservationsType();
                    notifRequest.TimeStamp = DateTime.Now;
                    notifRequest.Version = 1;
                    notifRequest.TransactionIdentifier = TransactionIdentifier.ToHex();
                    notifRequest.EchoToken = Guid.NewGuid().ToHex();
                    var hotelReservations = new List<HotelReservationsTypeHotelReservation>();
                    var hotelReservation = new HotelReservationsTypeHotelReservation();
                    hotelReservation.UniqueID = new UniqueID_Type[] { uniqueId };
                    if (ListRese[index.Key].ErrorCode == ChannelReservationInformation.EError.None)
                    {
                        hotelReservation.ResGlobalInfo = globalInfo;
                    }
                    hotelReservation.TPA_Extensions = tpaExtensions;
                    hotelReservations.Add(hotelReservation);
                    notifRequest.HotelReservations.HotelReservation = hotelReservations.ToArray();
                    confirmation = notifRequest;
                }
                else
                {
                    var modifyRequest = new HotelResModifyRequestType();
                    modifyRequest.HotelResModifies = new HotelResModifyType();
                    modifyRequest.TimeStamp = DateTime.Now;
                    modifyRequest.Version = 1;
                    modifyRequest.TransactionIdentifier = TransactionIdentifier.ToHex();
                    modifyRequest.EchoToken = Guid.NewGuid().ToHex();
                    var hotelResModifies = new List<HotelResModifyTypeHotelResModify>();
                    var hotelResModify = new HotelResModifyTypeHotelResModify();
                    hotelResModify.UniqueID = new UniqueID_Type[] { uniqueId };
                    if (ListRese[index.Key].ErrorCode == ChannelReservationInformation.EError.None)
                    {
                        hotelResModify.ResGlobalInfo = globalInfo;
                    }
                    hotelResModify.TPA_Extensions = tpaExtensions;
                    hotelResModifies.Add(hotelResModify);
                    modifyRequest.HotelResModifies.HotelResModify = hotelResModifies.ToArray();
                    confirmation = modifyRequest;
                }
            }
            return confirmation;
        }

        /// <summary>
        /// Send the booking confirmation to the channel
        /// </summary>
        /// <param name="response">Confirmation object</param>
        /// <param name="index">First reservation index and number of reservations</param>
        /// <returns>Always true</returns>
        protected override bool SendBookingConfirmation(object response, KeyValuePair<int, int> index)
        {
            // Reports success without posting anything; neither argument is read here.
            return true;
        }

        /// <summary>
        /// Post method from a file 
        /// </summary>
        /// <param name="exportFile">file to be posted.</param>
        /// <returns>res</returns>
        public override bool ImportReservationsFromFile(string exportFile)
        {
            // Hands the file path and the retrieval URL to the base HttpPostFromFile as a
            // BookingRetrievalRQ. The response object and error text are discarded, and only the
            // boolean result is returned.
            object response = null;
            string error;

            return HttpPostFromFile(exportFile,UrlParityRateGetReservations,ChannelComunicationBase.EPostType.BookingRetrievalRQ,out response,out error);

        }

        /// <summary>
        /// Turns a raw channel reply into a typed object. A reply without the text Envelope is read
        /// as a bare ParityRatesResponse, and one that carries an error element raises
        /// ChannelResponseException with its message. An enveloped reply is unpacked by post type
        /// into the matching OTA response; an unknown post type or a missing body element returns
        /// null. Retrieval replies with Errors raise ChannelCommunicationException when the text
        /// contains "Timeout expired", and ChannelResponseException otherwise.
        /// </summary>
        protected override object DeserializeObject(string responseObj, ChannelComunicationBase.EPostType postType)
        {
            object retObj = null;
            var resSer = default(XmlSerializer);
            var encoding = new UTF8Encoding();
            // It is necessary to commit this reply for recovering bookings without message envelope.
            responseObj = responseObj.Replace("&", "&amp;");
            // The replacement applies to the whole reply before this test, so both branches parse
            // the rewritten text. The test is a plain substring search, so the word anywhere in
            // the reply selects the SOAP branch.
            if (responseObj.IndexOf("Envelope") < 0)
            {
                resSer = new XmlSerializer(typeof(ParityRatesResponse));
                var mss = new MemoryStream(encoding.GetBytes(responseObj));
                var tr = new XmlTextWriter(mss, Encoding.UTF8);
                retObj = resSer.Deserialize(mss);
                if (retObj != null)
                {
                    if (((ParityRatesMessages.ParityRatesResponse)retObj).error != null)
                    {
                        var errorMessage = ((ParityRatesMessages.ParityRatesResponse)retObj).error.message;
                        retObj = null;
                        throw new ChannelResponseException(errorMessage);
                    }
                }
            }
            else
            {
                var xmlEnvelope = new XmlDocument();
                xmlEnvelope.XmlResolver = null;
                xmlEnvelope.LoadXml(responseObj);
                var node = default(XmlNode);
                // Get the xml document to interperate
                if (postType == ChannelComunicationBase.EPostType.BookingRetrievalRQ)
                {
                    resSer = new XmlSerializer(typeof(OTA_HotelGetMsgRS));
                    node = GetBodyElement("OTA_HotelGetMsgRS", xmlEnvelope);
                }
                else if (postType == ChannelComunicationBase.EPostType.NewBookingRQ)
                {
                    resSer = new XmlSerializer(typeof(OTA_HotelResNotifRS));
                    node = GetBodyElement("OTA_HotelResNotifRS", xmlEnvelope);
                }
                else if (postType == ChannelComunicationBase.EPostType.ModifBookingRQ)
                {
                    resSer = new XmlSerializer(typeof(HotelResModifyResponseType));
                    // Modify replies are located by the element name OTA_HotelResModifyNotifRS but
                    // deserialized as HotelResModifyResponseType.
                    node = GetBodyElement("OTA_HotelResModifyNotifRS", xmlEnvelope);
                }
                else if (postType == ChannelComunicationBase.EPostType.CancelBookingRQ)
                {
                    resSer = new XmlSerializer(typeof(OTA_CancelRS));
                    node = GetBodyElement("OTA_CancelRS", xmlEnvelope);
                }
                if (resSer != null && node != null)
                {
                    var ms = new MemoryStream(encoding.GetBytes(node.OuterXml));
                    var tr = new XmlTextWriter(ms, Encoding.UTF8);
                    retObj = resSer.Deserialize(ms);
                    // If something goes wrong we generate a exception
                    var resError = string.Empty;
                    if (postType == ChannelComunicationBase.EPostType.BookingRetrievalRQ && retObj != null)
                    {
                        var errors = (ErrorsType)((OTA_HotelGetMsgRS)retObj).Items.FirstOrDefault(x => x is ErrorsType);
                        if (errors != null && errors.Error != null && errors.Error.Any())
                        {
                            // Non-empty error descriptions are trimmed and joined with ", ".
                            resError = string.Join(", ", errors.Error.Where(x => !string.IsNullOrEmpty(x.Description)).Select(x => x.Description.Trim()));
                            if (resError.IndexOf("Timeout expired") >= 0)
                                throw new ChannelCommunicationException(resError);
                            throw new ChannelResponseException(resError);
                        }
                    }
                }
            }
            return retObj;
        }


        /// <summary>
        /// Added additiona information for the request.
        /// </summary>
        /// <param name="requestObj">Current HTTP reques object</param>
        /// <param name="postType">tyep post</param>
        protected override void AddCustomRequest(HttpWebRequest requestObj, ChannelComunicationBase.EPostType postType)
        {
            // Only the retrieval request gets a SOAPAction header; every request is sent as UTF-8
            // XML with keep-alive on.
            if (postType == ChannelComunicationBase.EPostType.BookingRetrievalRQ)
            {
                requestObj.Headers.Add("SOAPAction", "OTA_HotelGetMsgRQ");
            }
            requestObj.ContentType = "text/xml;charset=UTF-8";
            requestObj.KeepAlive = true;
        }


        /// <summary>
        /// Serialize the object for request
        /// </summary>
        /// <param name="requestObj"></param>
        /// <returns></returns>
        protected override string SerializeObject(object requestObj, ChannelComunicationBase.EPostType postType)
        {
            // Serializes the request for its post type, reloads it as XML to pick out the root
            // element by name, and wraps that element in a SOAP envelope. The envelope header
            // carries UserCredentials: the user and password from the channel-type getters,
            // escaped with SecurityElement.Escape, and ApiKey inserted as it is. An unlisted post
            // type, or a root element without the expected name, yields an empty string.
            string retStr = string.Empty;
            var requSer = default(XmlSerializer);
            var xmldoc = new XmlDocument();
            var bodyObj = default(XmlNode);
            if (postType == ChannelComunicationBase.EPostType.BookingRetrievalRQ)
                requSer = new XmlSerializer(typeof(OTA_HotelGetMsgRQ));
            else if (postType == ChannelComunicationBase.EPostType.NewBookingRQ)
                requSer = new XmlSerializer(typeof(OTA_HotelResNotifRQ));
            else if (postType == ChannelComunicationBase.EPostType.ModifBookingRQ)
                requSer = new XmlSerializer(typeof(HotelResModifyRequestType));
            else if (postType == ChannelComunicationBase.EPostType.CancelBookingRQ)
                requSer = new XmlSerializer(typeof(OTA_CancelRQ));
            if (requSer != null)
            {
                var msObj = new MemoryStream();
                requSer.Serialize(msObj, requestObj);
                // The stream is rewound so ReadToEnd returns the serialized XML and not an empty
                // string.
                msObj.Position = 0;
                var sr = new StreamReader(msObj);
                var result = sr.ReadToEnd();
                xmldoc.LoadXml(result);
                // Indexing the XmlDocument by name returns the top-level element of that name, or
                // null. The lookup name must therefore match the serializer's root element, such
                // as OTA_HotelResModifyNotifRQ for modifications.
                if (postType == ChannelComunicationBase.EPostType.BookingRetrievalRQ)
                    bodyObj = xmldoc["OTA_HotelGetMsgRQ"];
                else if (postType == ChannelComunicationBase.EPostType.NewBookingRQ)
                    bodyObj = xmldoc["OTA_HotelResNotifRQ"];
                else if (postType == ChannelComunicationBase.EPostType.ModifBookingRQ)
                    bodyObj = xmldoc["OTA_HotelResModifyNotifRQ"];
                else if (postType == ChannelComunicationBase.EPostType.CancelBookingRQ)
                    bodyObj = xmldoc["OTA_CancelRQ"];
                if (bodyObj != null)
                {
                    retStr = "<soapenv:Envelope xmlns:soapenv=\"http://schemas.xmlsoap.org/soap/envelope/\" > <soapenv:Header>     <UserCredentials xmlns=\"http://www.opentravel.org/OTA/2003/05\"> <Username>" + System.Security.SecurityElement.Escape(GetComunicationUser()) + "</Username><Password>" + System.Security.SecurityElement.Escape(GetComunicationPassword()) + "</Password><API_KEY>" + ApiKey + "</API_KEY>    </UserCredentials> </soapenv:Header> <soapenv:Body> " + bodyObj.OuterXml + "</soapenv:Body>  </soapenv:Envelope> ";
                }
            }
            return retStr;
        }
    }
}
