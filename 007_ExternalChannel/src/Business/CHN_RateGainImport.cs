/*
 * Pulls booking messages from an external channel over SOAP, turns each booking into
 * ChannelReservationInformation records, one per room unit, and answers the channel for each
 * booking. BookingRetrieveCommunication posts an OTA_HotelGetMsgRQ that SerializeObject wraps with
 * the credentials, and DeserializeObject unwraps replies and raises channel errors.
 * CreateReservationList fills ListRese and ListReseIndex, whose entries map the position of a
 * booking's first record to its record count, and the confirmation methods take those pairs.
 * TransactionIdentifier, set at retrieval, is echoed in every confirmation. GeneralPriceType, set
 * by CheckInformedPrices, is read by GetRateAfterTax for the same booking.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;
using ExternalChannel.CHNExceptions;
using ExternalChannel.Data;
using ExternalChannelsCommon;
using GalreNex;
using RateGainMessages;
using MarketSegment = RateGainMessages.MarketSegment;
using PMSRatePlans = ExternalChannel.Data.PMSRatePlans;
using EAccountType = ExternalChannelsCommon.EAccountType;


namespace ExternalChannel.Business
{
    /// <summary>
    /// Overrides the ChannelImportBase hooks for this channel: serialization, headers and posting,
    /// parsing of the pulled messages, and the confirmation replies. Instances hold per-hotel
    /// settings resolved once in the constructor. They also hold per-run state
    /// (TransactionIdentifier, ListRese, ListReseIndex), which retrieval and CreateReservationList
    /// must fill before any confirmation is built, because BuildBookingConfirmationObject indexes
    /// ListRese directly.
    /// </summary>
    public class CHN_RateGainImport : ChannelImportBase
    {
        /// <summary>
        /// When greater than zero, the retrieval request asks for messages with sequence numbers 1
        /// up to this value. Zero or a negative value sends no sequence range. It comes from the
        /// hotel, or from the defaults when the hotel value is null.
        /// </summary>
        protected int RateGainRetrieveReservationsCount { get; set; }
        protected string UrlRateGainGetHotelReservations { get; set; }
        protected string UrlRateGainSendHotelReservationsConfirmation { get; set; }
        protected string UrlRateGainSendHotelModifyConfirmation { get; set; }
        protected string UrlRateGainSendHotelCancelationsConfirmation { get; set; }
        /// <summary>
        /// The credentials come only from the default configuration, never from the hotel.
        /// GetComunicationUser and GetComunicationPassword return them, and SerializeObject places
        /// them, XML-escaped, in the SOAP header of every request.
        /// </summary>
        protected string FixUserComunication { get; set; }
        protected string FixPasswordComunication { get; set; }
        protected override string GetComunicationUser()
        {
            return FixUserComunication;
        }
        protected override string GetComunicationPassword()
        {
            return FixPasswordComunication;
        }

        /// <summary>
        /// Timeout passed to HTTPPost for the confirmation posts in SendBookingConfirmation.
        /// ReservationsTimeOut below is used for the retrieval post. Both fall back to the defaults
        /// when the hotel value is null.
        /// </summary>
        private int ReservationsConfirmationTimeOut { get; set; }
        private int ReservationsTimeOut { get; set; }

        /// <summary>
        /// UniqueID type code. CreateChannelReservationInformation accepts a reservation code only
        /// from a UniqueID of this type, and every ID sent back in confirmations carries the same
        /// type.
        /// </summary>
        protected const string UNIQUEIDTYPE = "14";
        /// <summary>
        /// ID_Context label that marks the channel's own reservation code, both when reading
        /// UniqueIDs and when echoing the code back in confirmations.
        /// </summary>
        protected const string CrsConfirmNumber = "CrsConfirmNumber";
        /// <summary>
        /// ID_Context label for IDs that carry the hotel-side reservation code. It is read from
        /// cancellation requests into NhGroupReseCode and written on the reservation IDs and old
        /// group IDs in confirmations.
        /// </summary>
        protected string PmsConfirmNumber = "PmsConfirmNumber";
        /// <summary>
        /// Source and context pair that identifies the extranet ID inside
        /// ResGlobalInfo.HotelReservationIDs. Both values must match for an entry to be used.
        /// </summary>
        protected const string RATEGAINRESIDSOURCE = "External";
        protected const string RATEGAINRESIDSOURCECONTEXT = "ExternalConfirmNumber";

        protected const string EGDSEXPEDIACOLLECT = "Expedia Collect";
        protected const string EGDSEXPEDIAHOTELCOLLECT = "Hotel Collect";

        /// <summary>
        /// Each of the four endpoint URLs takes the hotel's specific URL when one is present and
        /// non-empty, and otherwise the default configuration value. The three numeric settings use
        /// the hotel value unless it is null. None of the values is validated here.
        /// </summary>
        public CHN_RateGainImport(HotelChannel hotel, ChannelConfigurationDefault defaultConfigurations, DateTime dateTimeNow, string lblVersion, string version)
            : base(hotel, dateTimeNow, lblVersion, version)
        {
            string urlGetReservations = string.Empty;
            string urlReservationsConfirmation = string.Empty;
            string urlModifyConfirmation = string.Empty;
            string urlCancelationsConfirmation = string.Empty;

            // Skipped when the hotel has no specific URLs, so the locals stay empty and the
            // defaults below are used. TryGetValue sets a local to null for a missing key, and
            // IsNullOrEmpty below treats that as absent too.
            if (hotel.SpecificUrls != null && hotel.SpecificUrls.Any())
            {
                hotel.SpecificUrls.TryGetValue(EUrlType.GetPullReservations, out urlGetReservations);
                hotel.SpecificUrls.TryGetValue(EUrlType.ConfirmNewReservationsPull, out urlReservationsConfirmation);
                hotel.SpecificUrls.TryGetValue(EUrlType.ConfirmModifyReservationsPull, out urlModifyConfirmation);
                hotel.SpecificUrls.TryGetValue(EUrlType.ConfirmCancelReservationsPull, out urlCancelationsConfirmation);
            }

            UrlRateGainGetHotelReservations = !string.IsNullOrEmpty(urlGetReservations) ? urlGetReservations : defaultConfigurations.UrlGetReservations;
            UrlRateGainSendHotelReservationsConfirmation = !string.IsNullOrEmpty(urlReservationsConfirmation) ? urlReservationsConfirmation : defaultConfigurations.UrlReservationsConfirmation;
            UrlRateGainSendHotelModifyConfirmation = !string.IsNullOrEmpty(urlModifyConfirmation) ? urlModifyConfirmation : defaultConfigurations.UrlModifyConfirmation;
            UrlRateGainSendHotelCancelationsConfirmation = !string.IsNullOrEmpty(urlCancelationsConfirmation) ? urlCancelationsConfirmation : defaultConfigurations.UrlCancelationsConfirmation;
            FixUserComunication = defaultConfigurations.FixUserComunication;
            FixPasswordComunication = defaultConfigurations.FixPasswordComunication;
            ReservationsTimeOut = hotel.PullReservationsTimeOut ?? defaultConfigurations.TimeOutPullReservations;
            ReservationsConfirmationTimeOut = hotel.TimeOutConfirmationReservations ?? defaultConfigurations.TimeOutConfirmationReservations;
            RateGainRetrieveReservationsCount = hotel.PullRetrieveReservationsCount ?? defaultConfigurations.PullRetrieveReservationsCount;
        }

        /// <summary>
        /// Fixed creator identifier that this channel reports to the base class.
        /// </summary>
        protected override string GetCrsCreatorId()
        {
            return "RateGain";
        }

        /// <summary>
        /// Parses a raw retrieval reply and finds the OTA_HotelGetMsgRS element with
        /// GetBodyElement. It then deserializes just that element from its OuterXml, encoded as
        /// UTF-8. Returns null when the element is absent, and malformed XML makes LoadXml throw to
        /// the caller.
        /// </summary>
        public override object GetReservationsXMLObject(string responseObj)
        {
            XmlDocument xDoc = new XmlDocument();
            // A null resolver keeps XmlDocument from fetching external DTDs or entities that the
            // reply refers to.
            xDoc.XmlResolver = null;
            xDoc.LoadXml(responseObj);
            object response = null;

            XmlSerializer responseSer = new XmlSerializer(typeof(OTA_HotelGetMsgRS));
            XmlNode bodyChild = this.GetBodyElement("OTA_HotelGetMsgRS", xDoc);

            UTF8Encoding encoding = new UTF8Encoding();
            if (bodyChild != null)
            {
                MemoryStream xmlReservationsStream = new MemoryStream(encoding.GetBytes(bodyChild.OuterXml));
                XmlTextWriter xmlReservations = new XmlTextWriter(xmlReservationsStream, System.Text.Encoding.UTF8);
                response = responseSer.Deserialize(xmlReservationsStream);
            }

            return response;

        }

        /// <summary>
        /// A new value is generated for each retrieval and formatted with ToHex into the request.
        /// BuildBookingConfirmationObject formats the same value into every confirmation, so the
        /// replies share the retrieval's transaction id. It stays Guid.Empty if confirmations are
        /// built before any retrieval in this instance.
        /// </summary>
        protected Guid TransactionIdentifier { get; set; }

        /// <summary>
        /// Builds one OTA_HotelGetMsgRQ for this hotel and posts it to the retrieval URL. Returns
        /// true exactly when HTTPPost leaves a non-null response object, and the error text and
        /// code are whatever HTTPPost reports. The EchoToken is a fresh GUID on each call, separate
        /// from the transaction id.
        /// </summary>
        protected override bool BookingRetrieveCommunication(out object retrievalResponse, out string error, out ECode errorCode)
        {
            retrievalResponse = null;
            errorCode = ECode.None;

            OTA_HotelGetMsgRQ ota = new OTA_HotelGetMsgRQ();
            TransactionIdentifier = Guid.NewGuid();
            ota.TimeStamp = DateTime.Now;
            ota.TransactionIdentifier = TransactionIdentifier.ToHex();
            ota.EchoToken = System.Guid.NewGuid().ToHex();
            ota.Version = 1m;
            MessageType message = new MessageType();
            message.HotelCode = _hotel.ChannelHotelCode;
            message.HotelName = _hotel.ChannelHotelName;
            message.MessageType1 = "All";
            // Example: a configured count of 50 sends StartSeqNmbr "1" and EndSeqNmbr "50". With
            // 0, both bounds stay unset.
            if (RateGainRetrieveReservationsCount > 0)
            {
                message.StartSeqNmbr = "1";
                message.EndSeqNmbr = RateGainRetrieveReservationsCount.ToString();
            }
            List<MessageType> messageList = new List<MessageType>();
            messageList.Add(message);
            ota.Messages = messageList.ToArray();

            // SerializeObject, AddCustomRequest and DeserializeObject switch on the
            // BookingRetrievalRQ post type, so it selects the request serializer, the SOAPAction
            // header and the reply element that is expected.
            HTTPPost(UrlRateGainGetHotelReservations, ReservationsTimeOut, ota, ChannelComunicationBase.EPostType.BookingRetrievalRQ, out retrievalResponse, out error, out errorCode);

            return (retrievalResponse != null);
        }

        public override System.Xml.Serialization.XmlSerializer CreateSerializer()
        {
            XmlSerializer resultSer = new XmlSerializer(typeof(ChannelReservationInformation));
            return resultSer;
        }

        /// <summary>
        /// Serializes a retrieval reply back to XML text. responseObj must be an OTA_HotelGetMsgRS,
        /// otherwise XmlSerializer throws InvalidOperationException.
        /// </summary>
        protected override string CreateChannelResponseSerializer(object responseObj)
        {
            XmlSerializer ser = null;
            ser = new XmlSerializer(typeof(OTA_HotelGetMsgRS));
            MemoryStream memoryStream = new MemoryStream();
            ser.Serialize(memoryStream, responseObj);
            // Rewinds the stream after writing. Without this, ReadToEnd would start at the end and
            // return an empty string.
            memoryStream.Position = 0;
            StreamReader strReader = new StreamReader(memoryStream);
            String channelResponseSerializer = strReader.ReadToEnd();
            return channelResponseSerializer;
        }

        /// <summary>
        /// Runs the base checks, then this channel's extra conversions in a fixed order. Each step
        /// runs only while ErrorCode is still None, so the first failing conversion sets the error
        /// and every later one is skipped. Services are checked twice: first those attached to
        /// rooms, then the general ones.
        /// </summary>
        protected override void CheckReservationConversions(ChannelReservationInformation reseObj)
        {
            base.CheckReservationConversions(reseObj);

            if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)
                this.CheckMarketSegmentConversion(reseObj);

            if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)
                this.CheckMarketSourceConversion(reseObj);

            if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)
                this.CheckGuestTypeConversion(reseObj);

            if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)
                this.CheckCreditCardConversion(reseObj);

            if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)
                this.CheckServicesConversion(reseObj, reseObj.Services);

            if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)
                this.CheckServicesConversion(reseObj, reseObj.GeneralServices);
        }

        /// <summary>
        /// Returns "ProgramID =&gt; MembershipID", for example "GOLD =&gt; 123", or an empty string
        /// when either part is missing. The caller still adds a leading space even when the result
        /// is empty.
        /// </summary>
        private string GetLoyaltyInfo(CustomerTypeCustLoyalty loyalty)
        {
            string response = string.Empty;
            if (!string.IsNullOrEmpty(loyalty.ProgramID) && !string.IsNullOrEmpty(loyalty.MembershipID))
                response = loyalty.ProgramID + " => " + loyalty.MembershipID;

            return response;
        }

        /// <summary>
        /// Returns an empty string unless the transport has an ID and a time other than
        /// DateTime.MinValue. The text holds the label, the type and the ID, then the short date
        /// directly followed by the short time with no space between, both in the current culture.
        /// transportInfo is dereferenced without a null check.
        /// </summary>
        private string GetTransportInfo(string type, TransportInfoTypeTransportInfo transportInfo)
        {
            string transport = string.Empty;

            if (!string.IsNullOrEmpty(transportInfo.ID) && transportInfo.Time != DateTime.MinValue)
                transport = type + " " + transportInfo.Type + " " + transportInfo.ID + " " + transportInfo.Time.ToShortDateString() + transportInfo.Time.ToShortTimeString();
            return transport;
        }

        /// <summary>
        /// Member values are characters, so each member's number is the character's code. Callers
        /// cast back to char and compare it with the first character of the card type string. Only
        /// Credit is compared in this class.
        /// </summary>
        public enum ECardType
        {
            Credit = '1',
            Debit = '2',
            Central_Bill = '3'
        }

        /// <summary>
        /// Compared the same way against the first character of PhoneTechType.
        /// BuildGuestInformation uses only Mobile, Voice and Fax, and drops phones of any other
        /// type.
        /// </summary>
        public enum EPhoneTechType
        {
            Voice = '1',
            Data = '2',
            Fax = '3',
            Pager = '4',
            Mobile = '5',
            TTY = '6',
            Telex = '7',
            VoiceOverIP = '8'
        }
                
        /// <summary>
        /// Only Personal is used. BuildGuestInformation builds a guest from the first profile whose
        /// ProfileType equals that character as a one-letter string.
        /// </summary>
        public enum EProfileType
        {
            Personal = '1',
            Business = '3'
        }

        /// <summary>
        /// Converts by numeric value through ushort, so it relies on the two enums sharing the same
        /// numbers. A value with no matching member in the target enum becomes an unnamed enum
        /// value without raising an error.
        /// </summary>
        private EAccountType GetNHAccount(RateGainMessages.EAccountType serviceAccountType)
        {
            return (EAccountType)((ushort)serviceAccountType);
        }

        /// <summary>
        /// Uses the same numeric cast as GetNHAccount. GetPMSRatePlan below maps rate plans member
        /// by member instead.
        /// </summary>
        private PMSRatePlans GetNHType(RateGainMessages.PMSRatePlans serviceType)
        {
            return (PMSRatePlans)((ushort)serviceType);
        }

        /// <summary>
        /// Converts one channel service into a ServiceInformation. Any exception inside, such as a
        /// missing ServiceDetails or a non-numeric DecimalPlaces, is caught and reported as
        /// ChannelReservationInvalidServiceInformation with a null result. Callers must therefore
        /// check error before using the result. Prices stay null unless their Specified flags are
        /// set.
        /// </summary>
        private ServiceInformation BuildService(ServiceType channelService, out ChannelReservationInformation.EError error)
        {
            ServiceInformation result = new ServiceInformation();
            error = ChannelReservationInformation.EError.None;

            try
            {
                result.PriceByPersons = false;
                result.RPH = !string.IsNullOrEmpty(channelService.ServiceRPH) ? channelService.ServiceRPH : string.Empty;

                // DateTime.MinValue marks a service without its own dates.
                // UpdateServiceInformation later replaces it with the room's check-in date.
                result.Date = DateTime.MinValue;
                if(channelService.ServiceDetails.TimeSpan != null)
                {
                    result.Date = ((DateTimeSpanType)channelService.ServiceDetails.TimeSpan).Start;
                    // Counts calendar days between the span's start and end and ignores the times.
                    // A span from the 10th at 18:00 to the 13th at 09:00 gives 3.
                    result.DaysCount = (((DateTimeSpanType)channelService.ServiceDetails.TimeSpan).End.Date - ((DateTimeSpanType)channelService.ServiceDetails.TimeSpan).Start.Date).Days;
                }
                else result.DaysCount = 0;

                // Only the first price entry is read. DecimalPlaces defaults to 2 and is used
                // later when an after-tax price has to be derived.
                if (channelService.Price != null && channelService.Price.Length > 0)
                {
                    if (channelService.Price[0].Base.AmountBeforeTaxSpecified)
                        result.PriceBeforeTax = channelService.Price[0].Base.AmountBeforeTax;
                    if (channelService.Price[0].Base.AmountAfterTaxSpecified)
                        result.PriceAfterTax = channelService.Price[0].Base.AmountAfterTax;
                    result.DecimalPlaces = !string.IsNullOrEmpty(channelService.Price[0].Base.DecimalPlaces) ? int.Parse(channelService.Price[0].Base.DecimalPlaces) : 2;
                }

                // A missing or non-numeric quantity falls back to 1. The text "0" parses and stays
                // 0, which later makes the service's total 0 in UpdateServiceInformation.
                int quantityTeInt = 1;
                if (!int.TryParse(channelService.Quantity, out quantityTeInt))
                    quantityTeInt = 1;
                result.Quantity = quantityTeInt;

                // Every ServiceMapping in every TPAMapping is applied in turn, so when there are
                // several, the last one wins for each field. The account, type and daily values
                // are copied only when their Specified flags are set.
                if (channelService.TPA_Extensions != null && channelService.TPA_Extensions.Items != null)
                {
                    foreach (TPAMapping mapping in channelService.TPA_Extensions.Items.Where(x => x is TPAMapping))
                    {
                        if (mapping.Items != null)
                        {
                            foreach (ServiceMapping serviceMapping in mapping.Items.Where(x => x is ServiceMapping))
                            {
                                result.NhSectionCode = serviceMapping.SectionCode;
                                result.NhServiceCode = serviceMapping.ServiceCode;
                                result.NhSectionName = serviceMapping.SectionName;
                                result.NhServiceName = serviceMapping.ServiceName;
                                if (serviceMapping.AccountTypeSpecified)
                                    result.NhAccount = GetNHAccount(serviceMapping.AccountType);
                                if (serviceMapping.TypeSpecified)
                                    result.NhType = GetNHType(serviceMapping.Type);
                                if (serviceMapping.DailySpecified)
                                    result.NHDaily = serviceMapping.Daily;
                            }
                        }
                    }
                }

                // Comments start with the pricing type name. The guest summary and the selected
                // description texts are appended below.
                result.Comments = channelService.ServicePricingTypeSpecified ? channelService.ServicePricingType.ToString() : string.Empty;

                string comGuest = string.Empty;
                int totalNumberOfPersons = 0;
                int quantity = 0;
                // Builds a guest summary such as "(2Adults 1Childs )" for counts of 2 adults and 1
                // child, and totals the persons. int.TryParse sets quantity to 0 on failure, so a
                // non-numeric count adds 0 to the total despite the preceding assignment of 1.
                // Codes other than AdultCode and ChildCode add only their count text.
                if (channelService.ServiceDetails.GuestCounts != null && channelService.ServiceDetails.GuestCounts.GuestCount != null && channelService.ServiceDetails.GuestCounts.GuestCount.Length > 0)
                {

                    comGuest = "(";
                    foreach (GuestCountTypeGuestCount guestCount in channelService.ServiceDetails.GuestCounts.GuestCount)
                    {
                        quantity = 1;
                        int.TryParse(guestCount.Count, out quantity);

                        totalNumberOfPersons += quantity;
                        comGuest += guestCount.Count;
                        if (guestCount.AgeQualifyingCode == AdultCode)
                            comGuest += "Adults ";
                        else if (guestCount.AgeQualifyingCode == ChildCode)
                            comGuest += "Childs ";
                    }
                    comGuest += ")";
                }
                result.Comments += comGuest;

                if (channelService.ServiceDetails.Comments != null && channelService.ServiceDetails.Comments.Length > 0)
                {
                    string bufferComment = string.Empty;
                    // Keeps only comments named Description, Title or Category, each added with a
                    // leading space when it has text.
                    foreach (CommentTypeComment comment in channelService.ServiceDetails.Comments.Where(x => x.Name == "Description" || x.Name == "Title" || x.Name == "Category"))
                    {
                        bufferComment = GetServiceComment(comment);
                        result.Comments += !string.IsNullOrEmpty(bufferComment) ? " " + bufferComment : string.Empty;
                    }
                }

               
                //IF PRICE TYPE AFTER
                if (channelService.ServicePricingTypeSpecified && (channelService.ServicePricingType == PricingType.Service_after || channelService.ServicePricingType == PricingType.PersonPriceAfter ||
                  (channelService.ServicePricingType == PricingType.DayPriceAfter && result.DaysCount == 0)))
                {
                    // For Service_after and PersonPriceAfter the charge is counted once whatever
                    // the span, and DayPriceAfter without a span gets one day instead of zero.
                    // UpdateServiceInformation multiplies by DaysCount, so a Service_after
                    // spanning three days is charged once, not three times.
                    result.DaysCount = 1;
                }

                // Per-person prices are multiplied here when the service lists guest counts: a
                // price of 10 with counts 2 and 1 becomes 30. Without guest counts, PriceByPersons
                // is set instead. UpdateServiceInformation then multiplies later by the adults and
                // children of the room the service ends up on.
                if (channelService.ServicePricingTypeSpecified && (channelService.ServicePricingType == PricingType.PersonPriceAfter || channelService.ServicePricingType == PricingType.PersonPriceBefore))
                {
                    //If exist adult count, multiply the services prices by the count
                    if (channelService.ServiceDetails.GuestCounts != null && channelService.ServiceDetails.GuestCounts.GuestCount != null && channelService.ServiceDetails.GuestCounts.GuestCount.Length > 0)
                    {
                        if (result.PriceBeforeTax != null)
                            result.PriceBeforeTax = result.PriceBeforeTax * totalNumberOfPersons;
                        if (result.PriceAfterTax != null)
                            result.PriceAfterTax = result.PriceAfterTax * totalNumberOfPersons;
                    }
                    else
                        result.PriceByPersons = true;
                    
                }
            }
            catch (Exception)
            {
                error = ChannelReservationInformation.EError.ChannelReservationInvalidServiceInformation;
                result = null;
            }

            return result;
        }

        /// <summary>
        /// Joins the text values of a comment's formatted items, each after a space, and prefixes
        /// the comment name. A Title with texts "Spa" and "Pass" gives "Title: Spa Pass". Returns
        /// an empty string when no item has text. comment.Items is read without a null check, and
        /// BuildService's catch covers an exception from here.
        /// </summary>
        private string GetServiceComment(CommentTypeComment comment)
        {
            string commentList = string.Empty;
            foreach (FormattedTextTextType formattedComment in comment.Items.Where(x => x is FormattedTextTextType))
                commentList += !string.IsNullOrEmpty(formattedComment.Value) ? " " + formattedComment.Value : string.Empty;

            commentList = !string.IsNullOrEmpty(commentList) ? comment.Name + ":" + commentList : string.Empty;
            return commentList;
        }

        /// <summary>
        /// Maps the channel rate plan to the local one case by case. NotSpecified_RO and any value
        /// not listed become RoomOnly.
        /// </summary>
        private PMSRatePlans GetPMSRatePlan(RateGainMessages.PMSRatePlans ratePlan)
        {
            switch (ratePlan)
            {
                case (RateGainMessages.PMSRatePlans.NotSpecified_RO):
                    return PMSRatePlans.RoomOnly;

                case (RateGainMessages.PMSRatePlans.Breakfast_included_to_full_occupancy):
                    return PMSRatePlans.BedBreakfast;

                case (RateGainMessages.PMSRatePlans.HalfBoard):
                    return PMSRatePlans.HalfBoard;

                case (RateGainMessages.PMSRatePlans.FullBoard):
                    return PMSRatePlans.FullBoard;

                case (RateGainMessages.PMSRatePlans.AllInclusive):
                    return PMSRatePlans.AllInclusive;

                default:
                    return PMSRatePlans.RoomOnly;
            }

        }

        /// <summary>
        /// Builds a guest from the first profile of Personal type only. The loop stops at that
        /// profile even if it has no Customer, and then returns null. A null result without an
        /// error means there was no usable profile, and the caller skips the guest. The error is
        /// set only when both names end up blank. Transport and loyalty data go into Comments
        /// rather than into separate fields.
        /// </summary>
        protected CustomerInformation BuildGuestInformation(ResGuestType resGuest, out ChannelReservationInformation.EError guestError)
        {
            CustomerInformation resultGuest = null;
            guestError = ChannelReservationInformation.EError.None;
            string transportComment = string.Empty;
            string loyaltyComment = string.Empty;

            // Transport text is gathered before any profile is examined and is used only if a
            // guest gets built. TransportInfo is passed on unchecked, and exceptions here are not
            // caught in this method.
            if (resGuest.ArrivalTransport != null)
            {
                transportComment = GetTransportInfo(" Arrival transport:", resGuest.ArrivalTransport.TransportInfo);
                
            }

            if (resGuest.DepartureTransport != null)
            {
                transportComment += GetTransportInfo(" Departure transport:", resGuest.DepartureTransport.TransportInfo);
            }

            if (resGuest.Profiles != null)
            {
                
                foreach (ProfilesTypeProfileInfo profile in resGuest.Profiles)
                {
                    if (profile.Profile != null && ((char)EProfileType.Personal).ToString() == profile.Profile.ProfileType1)
                    {
                        if (profile.Profile.Customer != null)
                        {
                            resultGuest = new CustomerInformation();

                            if (!string.IsNullOrEmpty(resGuest.ResGuestRPH))
                                resultGuest.GuestRPH = resGuest.ResGuestRPH;

                            // Only the first PersonName is used. Given names are joined, each
                            // followed by a space, so "Ana" and "Maria" give "Ana Maria ".
                            if (profile.Profile.Customer.PersonName != null && profile.Profile.Customer.PersonName[0] != null)
                            {
                                if (profile.Profile.Customer.PersonName[0].GivenName != null)
                                {
                                    foreach (string givenName in profile.Profile.Customer.PersonName[0].GivenName)
                                        resultGuest.GuestName += givenName + " ";
                                }

                                // Each name falls back to the other. With no surname, the trimmed
                                // given names become the last name. With no given name, the last
                                // name is copied in. A single supplied name therefore fills both
                                // fields.
                                resultGuest.GuestLastName = !string.IsNullOrEmpty(profile.Profile.Customer.PersonName[0].Surname) && !string.IsNullOrEmpty(profile.Profile.Customer.PersonName[0].Surname.Trim()) ?
                                    profile.Profile.Customer.PersonName[0].Surname : !string.IsNullOrEmpty(resultGuest.GuestName) ? resultGuest.GuestName.Trim() : string.Empty;

                                if (string.IsNullOrEmpty(resultGuest.GuestName) || string.IsNullOrEmpty(resultGuest.GuestName.Trim()))
                                    resultGuest.GuestName = resultGuest.GuestLastName;

                                // Only the first name prefix is kept, as the channel prefix.
                                resultGuest.ChannelNamePrefix = profile.Profile.Customer.PersonName[0].NamePrefix != null && profile.Profile.Customer.PersonName[0].NamePrefix.Length > 0 ?
                                    profile.Profile.Customer.PersonName[0].NamePrefix[0] : string.Empty;
                            }

                            // The local prefix mapping is looked up only when a channel prefix
                            // exists. It is read only from the first TPAMapping of the customer
                            // extensions, and only if that mapping's ID equals TPAMAPPINGID.
                            if (!string.IsNullOrEmpty(resultGuest.ChannelNamePrefix))
                            {
                                if (profile.Profile.Customer.TPA_Extensions != null && profile.Profile.Customer.TPA_Extensions.Items != null)
                                {
                                    TPAMapping prefixMapping = (TPAMapping)profile.Profile.Customer.TPA_Extensions.Items.FirstOrDefault(x => x is TPAMapping);

                                    if (prefixMapping != null && prefixMapping.ID == ChannelImportBase.TPAMAPPINGID && prefixMapping.Items != null)
                                    {
                                        CustomerMapping nhPrefix = (CustomerMapping)prefixMapping.Items.FirstOrDefault(x => x is CustomerMapping);

                                        if (nhPrefix != null)
                                            resultGuest.NhNamePrefix = nhPrefix.CustomerTitle;
                                    }
                                }
                            }

                            // The plain and the "not known" variants map to the same gender. Any
                            // other value leaves Gender at its default.
                            if (profile.Profile.Customer.GenderSpecified && (profile.Profile.Customer.Gender != DocumentTypeGender.Notspecified))
                            {
                                switch (profile.Profile.Customer.Gender)
                                {
                                    case DocumentTypeGender.Female:
                                    case DocumentTypeGender.MISFemalewitchgenderisnotknown:
                                        resultGuest.Gender = eGender.Female;
                                        break;
                                    case DocumentTypeGender.Male:
                                    case DocumentTypeGender.MISMalewitchgenderisnotknown:
                                        resultGuest.Gender = eGender.Male;
                                        break;
                                }
                            }

                            // Each phone is classed by the first character of PhoneTechType. A
                            // later number of the same class overwrites an earlier one, and other
                            // classes are dropped.
                            if (profile.Profile.Customer.Telephone != null)
                            {
                                foreach (CustomerTypeTelephone channelTelephone in profile.Profile.Customer.Telephone)
                                {
                                    if (channelTelephone.PhoneTechType != null && ((char)EPhoneTechType.Mobile) == channelTelephone.PhoneTechType[0])
                                    {
                                        resultGuest.CellPhone = channelTelephone.PhoneNumber;
                                    }
                                    else if (channelTelephone.PhoneTechType != null && ((char)EPhoneTechType.Voice) == channelTelephone.PhoneTechType[0])
                                    {
                                        resultGuest.Telephone = channelTelephone.PhoneNumber;
                                    }
                                    else if (channelTelephone.PhoneTechType != null && ((char)EPhoneTechType.Fax) == channelTelephone.PhoneTechType[0])
                                    {
                                        resultGuest.Fax = channelTelephone.PhoneNumber;
                                    }
                                }
                            }

                            // Takes the first email with a non-empty value, or an empty string
                            // when none has one.
                            if (profile.Profile.Customer.Email != null)
                            {
                                CustomerTypeEmail customerEmail = profile.Profile.Customer.Email.FirstOrDefault(x => !string.IsNullOrEmpty(x.Value));
                                resultGuest.Email = customerEmail != null ? customerEmail.Value : string.Empty;
                            }

                            // With several addresses, the company, postal code, location and
                            // country come from the last address that has them. Address lines from
                            // every address are concatenated, each followed by a space.
                            if (profile.Profile.Customer.Address != null)
                            {
                                foreach (CustomerTypeAddress address in profile.Profile.Customer.Address)
                                {
                                    if (address.CompanyName != null)
                                        resultGuest.Company = address.CompanyName.Value;

                                    if (address.AddressLine != null)
                                    {
                                        foreach (string addressLine in address.AddressLine)
                                            resultGuest.Address += addressLine + " ";
                                    }

                                    // The postal code is written, possibly as empty, only when the
                                    // address has a city or a postal code.
                                    if (!string.IsNullOrEmpty(address.CityName) || !string.IsNullOrEmpty(address.PostalCode))
                                        resultGuest.PostalCode = !string.IsNullOrEmpty(address.PostalCode) ? address.PostalCode : string.Empty;

                                    if (address.StateProv != null)
                                        resultGuest.Location = address.StateProv.Value + " " + address.StateProv.StateCode;

                                    if (address.CountryName != null)
                                    {
                                        resultGuest.ChannelCountryCode = address.CountryName.Value;
                                        resultGuest.NhCountryCode = address.CountryName.Code;
                                    }
                                }
                            }

                            // Every loyalty entry adds a leading space, even one that
                            // GetLoyaltyInfo returns empty.
                            if (profile.Profile.Customer.CustLoyalty != null)
                            {
                                foreach (CustomerTypeCustLoyalty customerLoyalty in profile.Profile.Customer.CustLoyalty)
                                    loyaltyComment += " " + GetLoyaltyInfo(customerLoyalty);
                            }

                            if (resGuest.PrimaryIndicatorSpecified)
                                resultGuest.PrimaryIndicator = resGuest.PrimaryIndicator;

                            // Appends one bracketed note that names the guest and holds the
                            // transport text followed by the loyalty text. Nothing is added when
                            // both texts are empty.
                            if (!string.IsNullOrEmpty(transportComment) || !string.IsNullOrEmpty(loyaltyComment))
                                resultGuest.Comments += "(" + resultGuest.GuestName + " " + resultGuest.GuestLastName + " " +
                                    (!string.IsNullOrEmpty(transportComment) ? transportComment + "; " : string.Empty) +
                                    (!string.IsNullOrEmpty(loyaltyComment) ? " Loyalty information: " + loyaltyComment : string.Empty) + ") ";

                            // A guest whose given and last names are both blank is rejected: the
                            // error is set and null is returned.
                            // CreateChannelReservationInformation then fails the whole
                            // reservation.
                            if (string.IsNullOrEmpty(resultGuest.GuestName.Trim()) && string.IsNullOrEmpty(resultGuest.GuestLastName.Trim()))
                            {
                                guestError = ChannelReservationInformation.EError.ChannelReservationInvalidGuestData;
                                resultGuest = null;
                            }
                        }
                        // Stops at the first Personal profile, whether or not a guest was built
                        // from it.
                        break;
                    }
                }
            }

            return resultGuest;
        }

        /// <summary>
        /// Returns the nightly rate in the price basis chosen by CheckInformedPrices, read from the
        /// GeneralPriceType field. In BeforeTax mode it returns the before-tax amount as is, so all
        /// totals stay before tax. Otherwise it uses the after-tax amount when given. Failing that,
        /// it derives one with the room stay's after/before ratio: a room stay of 220 after and 200
        /// before, with a rate of 100 before, gives 110.00. Returns null when no path applies,
        /// which the caller turns into "Rate total not found".
        /// </summary>
        private decimal? GetRateAfterTax(ChannelReservationInformation channelReservationInformation, TotalType priceInformation, decimal? roomStayAfterTax, decimal? roomStayBeforeTax)
        {
            decimal? amountAfterTax = null;
            // DecimalPlaces is parsed even when it is not used, and a non-numeric value throws
            // FormatException to the caller.
            int decimalPlaces = !string.IsNullOrEmpty(priceInformation.DecimalPlaces) ? int.Parse(priceInformation.DecimalPlaces) : 2;

            if (GeneralPriceType == EPriceType.BeforeTax)
                return priceInformation.AmountBeforeTax;
            else if (priceInformation.AmountAfterTaxSpecified)
                return priceInformation.AmountAfterTax;
            else
            {
                if (priceInformation.AmountBeforeTaxSpecified && roomStayAfterTax.HasValue && roomStayBeforeTax.HasValue)
                    amountAfterTax = decimal.Round((roomStayAfterTax.Value * priceInformation.AmountBeforeTax) / roomStayBeforeTax.Value, decimalPlaces);

                return amountAfterTax;
            }
        }

        /// <summary>
        /// Decides whether the reservation's prices are given before tax, after tax or both, and
        /// checks that every level agrees. The result is also stored in the GeneralPriceType field.
        /// Failures are reported through error and errorDescription rather than thrown. The caller
        /// must therefore test error, because a price type is always returned.
        /// </summary>
        private EPriceType CheckInformedPrices(HotelReservationType hotelReservation, out ChannelReservationInformation.EError error, out string errorDescription)
        {
            error = ChannelReservationInformation.EError.None;
            errorDescription = string.Empty;
            GeneralPriceType = EPriceType.Both;

            // The internal throws carry only a message. The specific error code is set before each
            // throw and kept by the catch below.
            try
            {
                //check total price
                if (hotelReservation.ResGlobalInfo != null && hotelReservation.ResGlobalInfo.Total != null)
                {
                    // The reservation total must state at least one amount.
                    if (!hotelReservation.ResGlobalInfo.Total.AmountAfterTaxSpecified && !hotelReservation.ResGlobalInfo.Total.AmountBeforeTaxSpecified)
                    {
                        error = ChannelReservationInformation.EError.ChannelReservationInvalidPriceInformation;
                        throw new Exception("Total price not informed");
                    }

                    // A single stated amount fixes the type. When both amounts are stated the type
                    // stays Both, which accepts any room stay type.
                    if (hotelReservation.ResGlobalInfo.Total.AmountAfterTaxSpecified && !hotelReservation.ResGlobalInfo.Total.AmountBeforeTaxSpecified)
                        GeneralPriceType = EPriceType.AfterTax;
                    else if (!hotelReservation.ResGlobalInfo.Total.AmountAfterTaxSpecified && hotelReservation.ResGlobalInfo.Total.AmountBeforeTaxSpecified)
                        GeneralPriceType = EPriceType.BeforeTax;
                }
                else
                {
                    error = ChannelReservationInformation.EError.ChannelReservationInvalidPriceInformation;
                    throw new Exception("Total price not informed");
                }

                //check Room Stay prices
                EPriceType roomStayPrice = EPriceType.Both;
                EPriceType ratePrice = EPriceType.Both;
                if (hotelReservation.RoomStays != null)
                {                   
                    // Only room stays with room rates are checked. Each one that has a Total
                    // resets roomStayPrice before it is classified.
                    foreach (RoomStaysTypeRoomStay roomStay in hotelReservation.RoomStays.Where(x => x.RoomRates != null && x.RoomRates.RoomRate != null))
                    {
                        if (roomStay.Total != null)
                        {
                            if (!roomStay.Total.AmountAfterTaxSpecified && !roomStay.Total.AmountBeforeTaxSpecified)
                            {
                                error = ChannelReservationInformation.EError.ChannelReservationInvalidPriceInformation;
                                throw new Exception("RoomStay price not informed");
                            }

                            roomStayPrice = EPriceType.Both;
                            if (roomStay.Total.AmountAfterTaxSpecified && !roomStay.Total.AmountBeforeTaxSpecified)
                                roomStayPrice = EPriceType.AfterTax;
                            else if (!roomStay.Total.AmountAfterTaxSpecified && roomStay.Total.AmountBeforeTaxSpecified)
                                roomStayPrice = EPriceType.BeforeTax;

                            if (roomStayPrice != EPriceType.Both)
                            {
                                // A conflict exists only when both sides state a single amount and
                                // the two differ. For example, a total with only an after-tax
                                // amount and a room stay with only a before-tax amount is
                                // rejected.
                                if (GeneralPriceType != EPriceType.Both && roomStayPrice != GeneralPriceType)
                                {
                                    error = ChannelReservationInformation.EError.ChannelReservationInvalidPriceInformation;
                                    throw new Exception("General price not math with RoomStay price");
                                }
                            }

                            foreach (RoomStayTypeRoomRatesRoomRate roomRate in roomStay.RoomRates.RoomRate.Where(x => x.Rates != null))
                            {
                                foreach (RateTypeRate rate in roomRate.Rates)
                                {
                                    // GetRatePriceType writes its error through the shared out
                                    // parameter before it throws, so the code it sets survives
                                    // into the catch below.
                                    if (rate.Total != null)
                                        ratePrice = GetRatePriceType(rate.Total, out error);
                                    else
                                    {
                                        error = ChannelReservationInformation.EError.ChannelInvalidRatePriceInformation;
                                        throw new Exception("Invalid Rate price information");
                                    }

                                    // A rate must match its room stay when both state a single
                                    // amount.
                                    if (ratePrice != EPriceType.Both && roomStayPrice != EPriceType.Both && ratePrice != roomStayPrice)
                                    {
                                        error = ChannelReservationInformation.EError.ChannelInvalidRatePriceInformation;
                                        throw new Exception("Invalid Rate price information");
                                    }
                                }
                            }
                        }
                    }

                    // The type of the last classified room stay, when single, overrides the type
                    // taken from the reservation total. A total with both amounts and room stays
                    // with only after-tax amounts gives AfterTax.
                    if (roomStayPrice != EPriceType.Both)
                        GeneralPriceType = roomStayPrice;
                }
            }
            catch (Exception ex)
            {
                // Errors thrown without a specific code become
                // ChannelReservationCheckPriceInformation, and the exception message becomes the
                // description.
                if (error == ChannelReservationInformation.EError.None)
                    error = ChannelReservationInformation.EError.ChannelReservationCheckPriceInformation;
                errorDescription = ex.Message;
            }

            return GeneralPriceType;
        }

        /// <summary>
        /// Classifies one rate total the same way as the room stay totals. It throws, with error
        /// already set, when neither amount is stated.
        /// </summary>
        private EPriceType GetRatePriceType(TotalType totalType, out ChannelReservationInformation.EError error)
        {
            error = ChannelReservationInformation.EError.None;
            EPriceType ratePriceType = EPriceType.Both;

            if (!totalType.AmountAfterTaxSpecified && !totalType.AmountBeforeTaxSpecified)
            {
                error = ChannelReservationInformation.EError.ChannelReservationInvalidPriceInformation;
                throw new Exception("RoomStay price not informed");
            }

            ratePriceType = EPriceType.Both;
            if (totalType.AmountAfterTaxSpecified && !totalType.AmountBeforeTaxSpecified)
                ratePriceType = EPriceType.AfterTax;
            else if (!totalType.AmountAfterTaxSpecified && totalType.AmountBeforeTaxSpecified)
                ratePriceType = EPriceType.BeforeTax;

            return ratePriceType;
        }

        /// <summary>
        /// Copies the card fields and reads ExpireDate as MMYY, turning it into the last day of
        /// that month in the 2000s. A month of 02 gives the 1st of February, then moves one month
        /// ahead and steps back one day, ending on the last day of February for that year. A
        /// missing, short or invalid expiry leaves the date null without failing. A missing card
        /// number throws, and callers turn any exception into
        /// ChannelReservationInvalidCreditCardInformation.
        /// </summary>
        protected CreditCardInformation BuildCreditCardInformation(PaymentCardType channelCreditCard)
        {
            CreditCardInformation cardInformation = new CreditCardInformation();
            try
            {
                cardInformation.ChannelCreditCardCode = channelCreditCard.CardCode;
                cardInformation.CreditCardNumber = channelCreditCard.CardNumber;
                if (String.IsNullOrEmpty(channelCreditCard.CardNumber))
                    throw new Exception("Invalid credit card information");
                cardInformation.CreditCardName = channelCreditCard.CardHolderName;
                cardInformation.CreditCardCvc = channelCreditCard.SeriesCode;
                try
                {
                    string montString = channelCreditCard.ExpireDate.Substring(0, 2);
                    string yearString = "20" + channelCreditCard.ExpireDate.Substring(2, 2);
                    int month = int.Parse(montString);
                    int year = int.Parse(yearString);
                    DateTime expirationDate = new DateTime(year, month, 1);
                    expirationDate = expirationDate.AddMonths(1);
                    expirationDate = expirationDate.AddDays(-1);
                    cardInformation.CreditCardExpirationDate = expirationDate.Date;
                }
                catch
                {
                    cardInformation.CreditCardExpirationDate = null;
                }
            }
            catch (Exception ex)
            {
                cardInformation = null;
                throw ex;
            }

            return cardInformation;
        }

        /// <summary>
        /// Converts one booking into records, one per room unit per room type. It first sets the
        /// reservation code and price basis, then collects guests and services keyed by RPH, and
        /// puts reservation-level data on a template record. For each room stay it reads dates,
        /// guests, guarantee, card, requests, mappings, room types and nightly prices, then
        /// reconciles the totals. Any failure returns a list holding only the template, with
        /// ErrorCode and ErrorMsg set, so the caller always receives at least one record.
        /// </summary>
        private List<ChannelReservationInformation> CreateChannelReservationInformation(HotelReservationType hotelReservation)
        {
            Dictionary<string, string> ratePlans = null;
            Dictionary<string, BuildRateInformation> roomTypes = null;
            int decimalPlaces = 2;
            // Running sum of every amount that will actually be sent: room prices, service totals
            // and any price adjustments. It ends up as the group total on every record and is
            // compared with the channel's total.
            decimal mainCurrencyPriceDivergence = 0m;
            // Reset for each room stay. It sums the services placed on that room stay so the even
            // distribution can subtract them from the room stay total.
            decimal sumOfDailyServicePrice = 0m;
            decimal serviceOriginalPriceThatWillBeSent = 0m;

            List<ChannelReservationInformation> listRese = new List<ChannelReservationInformation>();
            List<ChannelReservationInformation> listReseRoomStay = null;
            // Template that holds the reservation-level data, and each room stay is cloned from
            // it. It is also the record that carries the error and is returned alone on failure.
            // That is why errors found later are written to it rather than to the clones.
            ChannelReservationInformation rese = new ChannelReservationInformation(_hotel);
            rese.ErrorCode = ChannelReservationInformation.EError.None;
            rese.ChannelHotelCode = _hotel.ChannelHotelCode;
            rese.ChannelHotelName = _hotel.ChannelHotelName;

            BuildRateInformation roomTypeInformation = null;

            string roomStayRPH = string.Empty;
            try
            {
                roomStayRPH = string.Empty;
                rese.DateUpdate = DateTimeNow;
                // The first UniqueID with type UNIQUEIDTYPE and an empty or CrsConfirmNumber
                // context supplies the channel reservation code. Without one, the booking fails.
                if (hotelReservation.UniqueID != null)
                {
                    foreach (UniqueID_Type uniqueId in hotelReservation.UniqueID)
                    {
                        if ((string.IsNullOrEmpty(uniqueId.ID_Context) || uniqueId.ID_Context == CrsConfirmNumber) && uniqueId.Type == UNIQUEIDTYPE)
                        {
                            rese.ChannelReseCode = uniqueId.ID;
                            break;
                        }
                    }
                }
                if (string.IsNullOrEmpty(rese.ChannelReseCode))
                {
                    rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationsInvalidReservationCode;
                    throw new Exception("Invalid channel reservation code");
                }

                ChannelReservationInformation.EError priceError = ChannelReservationInformation.EError.None;
                string priceErrorDescription = string.Empty;
                // This must run before any price is read, because it fixes GeneralPriceType, which
                // GetRateAfterTax and the group total below depend on.
                EPriceType generalPriceType = CheckInformedPrices(hotelReservation, out priceError, out priceErrorDescription);
                if (priceError != ChannelReservationInformation.EError.None)
                {
                    rese.ErrorCode = priceError;
                    rese.ErrorMsg = priceErrorDescription;
                    throw new Exception(priceErrorDescription);
                }

                // Default tax flag derived from the price basis. A TaxesType mapping in the
                // reservation extensions further down replaces it.
                rese.InformedTaxes = (generalPriceType == EPriceType.BeforeTax) ? TaxesValueType.TaxesNotIncluded : TaxesValueType.TaxesIncluded;

                #region GuestInformation
                // Guests are keyed by RPH, and a guest without an RPH gets the number of guests
                // accepted so far plus one. A duplicate key makes Dictionary.Add throw and fails
                // the booking with ChannelReservationInvalidGuestRPH. For example, a guest without
                // an RPH placed second gets key "2" and clashes with an explicit RPH "2".
                Dictionary<string, CustomerInformation> customers = new Dictionary<string, CustomerInformation>();
                CustomerInformation resGuestinformation = null;
                ChannelReservationInformation.EError guestError = ChannelReservationInformation.EError.None;
                if (hotelReservation.ResGuests != null)
                {
                    // Extra for precautions
                    int i = 1;

                    foreach (ResGuestType resGuest in hotelReservation.ResGuests)
                    {
                        // A null guest without an error (no Personal profile) is skipped and does
                        // not advance the counter.
                        resGuestinformation = BuildGuestInformation(resGuest, out guestError);
                        if (guestError != ChannelReservationInformation.EError.None)
                        {
                            rese.ErrorCode = guestError;
                            throw new Exception("Invalid guest information");
                        }
                        else if (resGuestinformation != null)
                        {
                            roomStayRPH = !string.IsNullOrEmpty(resGuestinformation.GuestRPH) ? resGuestinformation.GuestRPH : i.ToString();
                            try
                            {
                                customers.Add(roomStayRPH, resGuestinformation);
                            }
                            catch (Exception ex)
                            {
                                rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidGuestRPH;
                                rese.ErrorMsg = ex.Message;
                                throw ex;
                            }

                            i++;
                        }
                    }
                }
                #endregion

                #region ServicesInfo
                // Only services explicitly marked as not inclusive are built, and all others are
                // ignored. Unlike the guest counter, the fallback counter advances for every
                // service, skipped ones included, so the third service without an RPH gets "3".
                // These stay general services until a room stay claims them.
                Dictionary<string, ServiceInformation> generalServicesInfos = new Dictionary<string, ServiceInformation>();
                ServiceInformation service = null;
                ChannelReservationInformation.EError serviceError = ChannelReservationInformation.EError.None;
                if (hotelReservation.Services != null)
                {
                    // Extra for precautions
                    int i = 1;

                    foreach (ServiceType services in hotelReservation.Services)
                    {
                        if (services.InclusiveSpecified && !services.Inclusive)
                        {
                            service = BuildService(services, out serviceError);
                            if (serviceError != ChannelReservationInformation.EError.None)
                            {
                                rese.ErrorCode = serviceError;
                                throw new Exception("Invalid service information");
                            }
                            else if (!service.PriceAfterTax.HasValue && !service.PriceBeforeTax.HasValue)
                            {
                                rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidServicePrice;
                                throw new Exception("Invalid service price");
                            }

                            roomStayRPH = !string.IsNullOrEmpty(service.RPH) ? service.RPH : i.ToString();
                            try
                            {
                                generalServicesInfos.Add(roomStayRPH, service);
                            }
                            catch (Exception ex)
                            {
                                rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidServiceRPH;
                                rese.ErrorMsg = ex.Message;
                                throw ex;
                            }
                        }

                        i++;
                    }
                }
                #endregion

                rese.ChannelReseDateTime = hotelReservation.CreateDateTime;

                // The runtime type of the reservation decides between a new and a modified
                // booking.
                HotelResModifyTypeHotelResModify modificationObject = hotelReservation as HotelResModifyTypeHotelResModify;
                if (modificationObject != null)
                {
                    rese.ChannelReseType = EReseType.Modified;
                }
                else
                    rese.ChannelReseType = EReseType.New;

                // Keeps the type as received from the channel. BuildBookingConfirmationObject
                // chooses the reply message from this field.
                rese.ChannelReseTypeInformedByChannel = rese.ChannelReseType;

                if (hotelReservation.ResGlobalInfo != null)
                {
                    #region GlobalReservationInformation
                    try
                    {
                        // In BeforeTax mode the before-tax total is stored in the after-tax field,
                        // matching GetRateAfterTax, so the final total comparison uses one basis.
                        // Total is present here because CheckInformedPrices already required it.
                        if (generalPriceType == EPriceType.BeforeTax)
                            rese.ChannelGroupTotalPriceAfterTax = hotelReservation.ResGlobalInfo.Total.AmountBeforeTax;
                        else if (hotelReservation.ResGlobalInfo.Total.AmountAfterTaxSpecified)
                            rese.ChannelGroupTotalPriceAfterTax = hotelReservation.ResGlobalInfo.Total.AmountAfterTax;
                        else
                            rese.ChannelGroupTotalPriceAfterTax = hotelReservation.ResGlobalInfo.Total.AmountBeforeTax;
                            
                        rese.ChannelGroupCurrencyCode = hotelReservation.ResGlobalInfo.Total.CurrencyCode;
                        rese.ChannelCurrencyCode = rese.ChannelGroupCurrencyCode;
                    }
                    catch (Exception ex)
                    {
                        rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidPriceInformation;
                        rese.ErrorMsg = ex.Message;
                        throw ex;
                    }

                    FormattedTextTextType formattedComment = null;
                    if (hotelReservation.ResGlobalInfo.Comments != null)
                    {
                        // Reservation comments are concatenated, each with a leading space, and
                        // non-text items are skipped.
                        foreach (CommentTypeComment comment in hotelReservation.ResGlobalInfo.Comments)
                            if (comment.Items != null)
                            {
                                foreach (object commentObject in comment.Items)
                                {
                                    formattedComment = commentObject as FormattedTextTextType;
                                    if (formattedComment != null)
                                        rese.Comments = rese.Comments + " " + formattedComment.Value;
                                }
                            }
                    }

                    // Reads the channel guarantee code and name from the reservation. The local
                    // guarantee mapping is read only when a code exists, and only from the first
                    // TPAMapping whose ID equals TPAMAPPINGID. Room stays can override these
                    // values on their own clones.
                    if (hotelReservation.ResGlobalInfo.Guarantee != null)
                    {
                        if (!string.IsNullOrEmpty(hotelReservation.ResGlobalInfo.Guarantee.GuaranteeCode))
                            rese.ChannelGuaranteeCode = hotelReservation.ResGlobalInfo.Guarantee.GuaranteeCode;

                        if (hotelReservation.ResGlobalInfo.Guarantee.GuaranteeDescription != null)
                        {
                            ParagraphType guaranteeName = hotelReservation.ResGlobalInfo.Guarantee.GuaranteeDescription.FirstOrDefault(x => x != null);
                            if (guaranteeName != null && guaranteeName.Items != null)
                            {
                                FormattedTextTextType guaranteeNameFormated = (FormattedTextTextType)guaranteeName.Items.FirstOrDefault(x => x is FormattedTextTextType);

                                if (guaranteeNameFormated != null && !string.IsNullOrEmpty(guaranteeNameFormated.Value))
                                    rese.ChannelGuaranteeName = guaranteeNameFormated.Value;
                            }
                        }

                        if (!string.IsNullOrEmpty(rese.ChannelGuaranteeCode) && hotelReservation.TPA_Extensions != null && hotelReservation.TPA_Extensions.Items != null)
                        {
                            TPAMapping guaranteeMapping = (TPAMapping)hotelReservation.TPA_Extensions.Items.FirstOrDefault(x => x is TPAMapping);

                            if (guaranteeMapping != null && guaranteeMapping.ID == ChannelImportBase.TPAMAPPINGID && guaranteeMapping.Items != null)
                            {
                                GuaranteeMapping nhGuarantee = (GuaranteeMapping)guaranteeMapping.Items.FirstOrDefault(x => x is GuaranteeMapping);

                                if (nhGuarantee != null)
                                {
                                    rese.NhGuarenteeCode = nhGuarantee.value;
                                    rese.NhGuaranteeName = nhGuarantee.name;
                                }
                            }

                        }
                    }

                    try
                    {
                        // A card is taken only when the hotel has card integration and a guarantee
                        // lists a card whose type starts with the Credit character. The first such
                        // card is used.
                        if (_hotel.CreditCardIntegrationType != EBookingCreditCardIntegrationType.None && hotelReservation.ResGlobalInfo.Guarantee != null && hotelReservation.ResGlobalInfo.Guarantee.GuaranteesAccepted != null &&
                            hotelReservation.ResGlobalInfo.Guarantee.GuaranteesAccepted.Any(x => x.Item != null && x.Item is PaymentCardType && !string.IsNullOrEmpty(((PaymentCardType)x.Item).CardType) && ((PaymentCardType)x.Item).CardType[0] == (char)ECardType.Credit))
                        {
                            GuaranteeTypeGuaranteeAccepted creditCardSelected = hotelReservation.ResGlobalInfo.Guarantee.GuaranteesAccepted.FirstOrDefault(x => x.Item != null && x.Item is PaymentCardType && !string.IsNullOrEmpty(((PaymentCardType)x.Item).CardType) && ((PaymentCardType)x.Item).CardType[0] == (char)ECardType.Credit);

                            if (creditCardSelected != null)
                                rese.CreditCardInformation = BuildCreditCardInformation((PaymentCardType)creditCardSelected.Item);

                            // The local card mapping is applied only to a card that has a channel
                            // code, and it comes from the first matching TPAMapping.
                            if (rese.CreditCardInformation != null && !string.IsNullOrEmpty(rese.CreditCardInformation.ChannelCreditCardCode) && hotelReservation.TPA_Extensions != null && hotelReservation.TPA_Extensions.Items != null)
                            {
                                TPAMapping creditCardMapping = (TPAMapping)hotelReservation.TPA_Extensions.Items.FirstOrDefault(x => x is TPAMapping);

                                if (creditCardMapping != null && creditCardMapping.ID == ChannelImportBase.TPAMAPPINGID && creditCardMapping.Items != null)
                                {
                                    CreditCardMapping nhCreditCard = (CreditCardMapping)creditCardMapping.Items.FirstOrDefault(x => x is CreditCardMapping);

                                    if (nhCreditCard != null)
                                    {
                                        rese.CreditCardInformation.NhCreditCardCode = nhCreditCard.value;
                                        rese.CreditCardInformation.NhCreditCardName = nhCreditCard.name;
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidCreditCardInformation;
                        rese.ErrorMsg = ex.Message;
                        throw ex;
                    }

                    // The extranet name and ID come from the reservation ID whose source and
                    // context both match the constants. The voucher is set from it only for the
                    // OriginalCode voucher types, and a promo code on a room stay can replace it
                    // later.
                    if (hotelReservation.ResGlobalInfo.HotelReservationIDs != null && hotelReservation.ResGlobalInfo.HotelReservationIDs.Any())
                    {
                        HotelReservationIDsTypeHotelReservationID rateGainResId = hotelReservation.ResGlobalInfo.HotelReservationIDs.FirstOrDefault(x => x.ResID_Source == RATEGAINRESIDSOURCE && x.ResID_SourceContext == RATEGAINRESIDSOURCECONTEXT);

                        if (rateGainResId != null)
                        {
                            rese.ExtranetName = rateGainResId.ResID_Source;
                            rese.ExtranetID = rateGainResId.ResID_Value;

                            if (_hotel.BookingVoucherType == EBookingVoucherType.OriginalCode || _hotel.BookingVoucherType == EBookingVoucherType.OriginalCodeAndPromotion)
                            {
                                rese.PMSVoucher = rateGainResId.ResID_Value;
                                rese.PMSVoucherDescription = rateGainResId.ResID_SourceContext + " " + rateGainResId.ResID_Source;
                            }
                        }
                    }
                    #endregion
                }

                if (hotelReservation.TPA_Extensions != null)
                {
                    if (hotelReservation.TPA_Extensions.Items != null)
                    {
                        #region TpaMapping
                        TPAMapping tpaMappings = (TPAMapping)hotelReservation.TPA_Extensions.Items.FirstOrDefault(x => x is TPAMapping);

                        if (tpaMappings != null && tpaMappings.ID == ChannelImportBase.TPAMAPPINGID && tpaMappings.Items != null)
                        {
                            TaxesType nhTaxes = (TaxesType)tpaMappings.Items.FirstOrDefault(x => x is TaxesType);

                            if (nhTaxes != null)
                            {
                                // Enum.Parse matches the mapped value's text by name. A name that
                                // TaxesValueType lacks throws ArgumentException, which ends in the
                                // outer catch as ChannelReservationsInvalidData.
                                rese.InformedTaxes = (TaxesValueType)Enum.Parse(typeof(TaxesValueType), nhTaxes.Value.ToString(), false);
                            }

                            FixedTaxesType nhFixedTaxes = (FixedTaxesType)tpaMappings.Items.FirstOrDefault(x => x is FixedTaxesType);

                            if (nhFixedTaxes != null)
                            {
                                rese.InformedFixedTaxes = (TaxesValueType)Enum.Parse(typeof(TaxesValueType), nhFixedTaxes.Value.ToString(), false);
                            }
                        }
                        #endregion

                        // This runs after the HotelReservationIDs step, so a SourceOfBusiness
                        // primary code replaces the extranet name set there.
                        SourceOfBusiness sourceOfBusiness = (SourceOfBusiness)hotelReservation.TPA_Extensions.Items.FirstOrDefault(x => x is SourceOfBusiness);
                        if (sourceOfBusiness != null)
                        {
                            rese.ExtranetName = sourceOfBusiness.PrimaryCode;
                            rese.ChannelPrimaryCode = sourceOfBusiness.PrimaryCode;
                            rese.ChannelSecundaryCode = sourceOfBusiness.SecondaryCode;
                            rese.ChannelMarketOriginCode = sourceOfBusiness.Value;
                        }

                        MarketSegment marketSegment = (MarketSegment)hotelReservation.TPA_Extensions.Items.FirstOrDefault(x => x is MarketSegment);
                        // Prefers the element value, then the segment code, and otherwise null.
                        if (marketSegment != null)
                            rese.ChannelMarketSegmentCode = !string.IsNullOrEmpty(marketSegment.Value) ? marketSegment.Value : !string.IsNullOrEmpty(marketSegment.MarketSegmentCode) ? marketSegment.MarketSegmentCode : null;
                    }
                }

                #region RoomStays Information
                // Working values for each room stay. roomStayDifference starts at the room stay
                // total and shrinks by each record and service amount. Whatever is left is checked
                // in the data check at the end of the loop.
                bool serviceDailyCalculated = false;
                decimal? roomStayAfter = null;
                decimal? roomStayBefore = null;
                decimal roomStayDifference = 0;
                decimal serviceServicePrice = 0;
                decimal bufferNonMainCurrencyPriceDivergence = 0;

                foreach (RoomStaysTypeRoomStay roomStay in hotelReservation.RoomStays)
                {
                    listReseRoomStay = new List<ChannelReservationInformation>();
                    serviceDailyCalculated = false;
                    roomStayAfter = null;
                    roomStayBefore = null;

                    // The promo code is set on the template before this room stay is cloned. It
                    // therefore reaches this room stay's records, and stays for later room stays
                    // unless a later discount replaces it.
                    if ((_hotel.BookingVoucherType == EBookingVoucherType.PromoCode || _hotel.BookingVoucherType == EBookingVoucherType.OriginalCodeAndPromotion) && roomStay.Discount != null && !string.IsNullOrEmpty(roomStay.Discount.DiscountCode))
                    {
                        rese.PMSVoucher = roomStay.Discount.DiscountCode;
                        if (roomStay.Discount.DiscountReason != null && !string.IsNullOrEmpty(roomStay.Discount.DiscountReason.Name))
                            rese.PMSVoucherDescription = roomStay.Discount.DiscountReason.Name;

                    }

                    if (roomStay.Total != null)
                    {
                        if (roomStay.Total.AmountBeforeTaxSpecified)
                            roomStayBefore = roomStay.Total.AmountBeforeTax;
                        if (roomStay.Total.AmountAfterTaxSpecified)
                            roomStayAfter = roomStay.Total.AmountAfterTax;
                        // Decimal places of the room stay total, defaulting to 2.
                        decimalPlaces = !string.IsNullOrEmpty(roomStay.Total.DecimalPlaces) ? int.Parse(roomStay.Total.DecimalPlaces) : 2;
                    }

                    if (!roomStayAfter.HasValue && !roomStayBefore.HasValue)
                    {
                        rese.ErrorCode = ChannelReservationInformation.EError.ChannelInvalidRoomStayPriceInformation;
                        rese.ErrorMsg = "Invalid room stay total price information";
                        throw new Exception("Invalid room stay total price information");
                    }

                    // Example: a room stay total of 300 in the chosen basis, with two nights at
                    // 150 each and no services, leaves 0 once the records are built.
                    roomStayDifference = ((generalPriceType == EPriceType.BeforeTax) ? roomStayBefore.GetValueOrDefault() : roomStayAfter.GetValueOrDefault());

                    sumOfDailyServicePrice = 0m;
                    // Placeholder code on the template. The real room codes are numbered when the
                    // records are emitted.
                    rese.ChannelRoomReseCode = "-1";
                    // Each room stay works on its own clone, so its dates, guests and guarantees
                    // do not leak into other room stays.
                    ChannelReservationInformation reseData = rese.CloneChannelReservationInformation();

                    #region TimeSpan ChecIn/CheckOut Dates
                    if (roomStay.TimeSpan != null)
                    {
                        reseData.CheckIn = roomStay.TimeSpan.Start;
                        reseData.CheckOut = roomStay.TimeSpan.End;
                    }
                    else
                    {
                        rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidReservationDate;
                        rese.ErrorMsg = "Invalid room stay date information";
                        throw new Exception(rese.ErrorMsg);
                    }
                    #endregion

                    #region GuestInformation
                    reseData.Customers = new List<CustomerInformation>();
                    // Guests are taken by the room stay's RPHs, and an unknown RPH fails the
                    // booking. With no RPHs, every guest of the reservation is attached. The first
                    // guest flagged as primary becomes the primary customer, and otherwise the
                    // first attached guest does.
                    if (roomStay.ResGuestRPHs != null && roomStay.ResGuestRPHs.ResGuestRPH != null && roomStay.ResGuestRPHs.ResGuestRPH.Length > 0)
                    {
                        CustomerInformation customer = null;
                        foreach (ResGuestRPHType rphs in roomStay.ResGuestRPHs.ResGuestRPH)
                        {
                            customer = null;
                            // TryGetValue leaves customer null for an unknown RPH, which the check
                            // below relies on. The same guest object can appear in several room
                            // stays.
                            customers.TryGetValue(rphs.RPH, out customer);
                            if (customer == null)
                            {
                                rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidGuestRPH;
                                throw new Exception("Invalid guest RPH");
                            }

                            reseData.Customers.Add(customer);

                            if (customer.PrimaryIndicator && reseData.PrimaryCustomer == null)
                                reseData.PrimaryCustomer = customer;

                        }
                    }
                    else
                    {
                        reseData.Customers.AddRange(customers.Values);
                    }

                    if (reseData.PrimaryCustomer == null && reseData.Customers.Count > 0)
                        reseData.PrimaryCustomer = reseData.Customers[0];

                    if (reseData.Customers.Count < 1)
                    {
                        rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationNoGuestInformation;
                        throw new Exception("No guest information");
                    }
                    #endregion

                    #region  Guarantee Information
                    // Only the first room stay guarantee is read, and it overrides the values
                    // cloned from the reservation.
                    if (roomStay.Guarantee != null && roomStay.Guarantee.Length > 0)
                    {
                        if (!string.IsNullOrEmpty(roomStay.Guarantee[0].GuaranteeCode))
                            reseData.ChannelGuaranteeCode = roomStay.Guarantee[0].GuaranteeCode;

                        if (roomStay.Guarantee[0].GuaranteeDescription != null)
                        {
                            ParagraphType guaranteeName = roomStay.Guarantee[0].GuaranteeDescription.FirstOrDefault(x => x != null);
                            if (guaranteeName != null && guaranteeName.Items != null)
                            {
                                FormattedTextTextType guaranteeNameFormated = (FormattedTextTextType)guaranteeName.Items.FirstOrDefault(x => x is FormattedTextTextType);

                                if (guaranteeNameFormated != null && !string.IsNullOrEmpty(guaranteeNameFormated.Value))
                                    reseData.ChannelGuaranteeName = guaranteeNameFormated.Value;
                            }
                        }

                        if (!string.IsNullOrEmpty(reseData.ChannelGuaranteeCode) && roomStay.TPA_Extensions != null && roomStay.TPA_Extensions.Items != null)
                        {
                            TPAMapping guaranteeMapping = (TPAMapping)roomStay.TPA_Extensions.Items.FirstOrDefault(x => x is TPAMapping);

                            if (guaranteeMapping != null && guaranteeMapping.ID == ChannelImportBase.TPAMAPPINGID && guaranteeMapping.Items != null)
                            {
                                GuaranteeMapping nhGuarantee = (GuaranteeMapping)guaranteeMapping.Items.FirstOrDefault(x => x is GuaranteeMapping);

                                if (nhGuarantee != null)
                                {
                                    reseData.NhGuarenteeCode = nhGuarantee.value;
                                    reseData.NhGuaranteeName = nhGuarantee.name;
                                }
                            }

                        }
                    }

                    try
                    {
                        // Stops at the first accepted guarantee that holds a Credit card.
                        // Exceptions from building the card, including a missing card number,
                        // become ChannelReservationInvalidCreditCardInformation.
                        if (roomStay.Guarantee != null && roomStay.Guarantee[0].GuaranteesAccepted != null && _hotel.CreditCardIntegrationType != EBookingCreditCardIntegrationType.None)
                        {
                            PaymentCardType cardInformation = null;
                            foreach (GuaranteeTypeGuaranteeAccepted guaranteeType in roomStay.Guarantee[0].GuaranteesAccepted)
                            {
                                if (guaranteeType.Item != null)
                                {
                                    cardInformation = guaranteeType.Item as PaymentCardType;

                                    if (cardInformation != null && !string.IsNullOrEmpty(cardInformation.CardType) && cardInformation.CardType[0] == (char)ECardType.Credit)
                                    {
                                        reseData.CreditCardInformation = BuildCreditCardInformation(cardInformation);
                                        break;
                                    }
                                }
                            }

                            if (reseData.CreditCardInformation != null && !string.IsNullOrEmpty(reseData.CreditCardInformation.ChannelCreditCardCode) && roomStay.TPA_Extensions != null && roomStay.TPA_Extensions.Items != null)
                            {
                                TPAMapping creditCardMapping = (TPAMapping)roomStay.TPA_Extensions.Items.FirstOrDefault(x => x is TPAMapping);

                                if (creditCardMapping != null && creditCardMapping.ID == ChannelImportBase.TPAMAPPINGID && creditCardMapping.Items != null)
                                {
                                    CreditCardMapping nhCreditCard = (CreditCardMapping)creditCardMapping.Items.FirstOrDefault(x => x is CreditCardMapping);

                                    if (nhCreditCard != null)
                                    {
                                        reseData.CreditCardInformation.NhCreditCardCode = nhCreditCard.value;
                                        reseData.CreditCardInformation.NhCreditCardName = nhCreditCard.name;
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidCreditCardInformation;
                        rese.ErrorMsg = ex.Message;
                        throw ex;
                    }

                    #endregion

                    if (roomStay.SpecialRequests != null && roomStay.SpecialRequests.Length > 0)
                    {
                        // Mappings are keyed by SpecialRequestRPH. A duplicate RPH makes Add
                        // throw; it is not caught here and ends in the outer catch.
                        Dictionary<string, SpecialRequestMapping> srMappings = new Dictionary<string, SpecialRequestMapping>();
                        if (roomStay.TPA_Extensions != null && roomStay.TPA_Extensions.Items != null && roomStay.TPA_Extensions.Items.Any())
                        {
                            TPAMapping tpaMappings = (TPAMapping)roomStay.TPA_Extensions.Items.FirstOrDefault(x => x is TPAMapping);

                            if (tpaMappings != null && tpaMappings.ID == ChannelImportBase.TPAMAPPINGID && tpaMappings.Items != null)
                            {
                                foreach (SpecialRequestMapping mapping in tpaMappings.Items.Where(x => x is SpecialRequestMapping))
                                {
                                    if (!string.IsNullOrEmpty(mapping.SpecialRequestRPH))
                                        srMappings.Add(mapping.SpecialRequestRPH, mapping);
                                }
                            }
                        }

                        // Requests are numbered 1, 2 and so on in document order, and matched to
                        // mappings by that number rather than by any code in the request.
                        // TryGetValue resets the mapping variable to null on a miss, so a previous
                        // match does not carry over.
                        int specialRequestRPH = 1;
                        SpecialRequestMapping specialRequestMapping = null;
                        string specialReqWithoutMapping = string.Empty;
                        foreach (SpecialRequestTypeSpecialRequest specialReq in roomStay.SpecialRequests)
                        {
                            SpecialRequestInformation specialRequestInformation = new SpecialRequestInformation();
                            specialRequestInformation.RPH = specialRequestRPH.ToString();
                            specialRequestInformation.ChannelRequestCode = specialReq.RequestCode;
                            specialRequestInformation.ChannelRequestName = specialReq.Name;

                            srMappings.TryGetValue(specialRequestInformation.RPH, out specialRequestMapping);
                            if (specialRequestMapping != null)
                            {
                                specialRequestInformation.NhRequestCode = specialRequestMapping.value;
                                specialRequestInformation.NhRequestName = specialRequestMapping.name;

                                reseData.SpecialRequests.Add(specialRequestInformation);
                            }
                            else
                                specialReqWithoutMapping += specialReq.Name + ", ";

                            specialRequestRPH++;
                        }

                        // Unmapped request names go into the comments instead: "Late arrival" and
                        // "Cot" give "Late arrival, Cot" once the trailing ", " is cut.
                        if (!string.IsNullOrEmpty(specialReqWithoutMapping))
                            reseData.Comments += " Special Requests without mappings: \n" + specialReqWithoutMapping.Substring(0, specialReqWithoutMapping.Length - 2) + "\n";
                    }

                    try
                    {
                        //Guests
                        if (roomStay.GuestCounts != null && roomStay.GuestCounts.GuestCount != null)
                        {
                            // Counts are keyed by age qualifying code. A repeated code or a
                            // non-numeric count fails the booking with
                            // ChannelReservationInvalidGuestCountInformation.
                            foreach (GuestCountTypeGuestCount guestCount in roomStay.GuestCounts.GuestCount)
                                reseData.GuestCount.Add(guestCount.AgeQualifyingCode, int.Parse(guestCount.Count));
                        }
                    }
                    catch (Exception ex)
                    {
                        rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidGuestCountInformation;
                        rese.ErrorMsg = ex.Message;
                        throw ex;
                    }

                    #region MappingsInformation
                    // Room rate mappings are keyed by RoomRateRPH, and the room rate loop looks
                    // them up by each rate's 1-based position in this room stay. A duplicate RPH
                    // fails the booking with ChannelReservationInvalidRoomRateMapping.
                    Dictionary<string, RoomRateMapping> rateRateMappings = new Dictionary<string, RoomRateMapping>();
                    if (roomStay.TPA_Extensions != null && roomStay.TPA_Extensions.Items != null)
                    {
                        TPAMapping tpaMappings = (TPAMapping)roomStay.TPA_Extensions.Items.FirstOrDefault(x => x is TPAMapping);

                        if (tpaMappings != null && tpaMappings.ID == ChannelImportBase.TPAMAPPINGID && tpaMappings.Items != null)
                        {
                            // The entity and currency mappings come from the first matching
                            // TPAMapping and apply to every record of this room stay.
                            EntityMapping nhEntity = (EntityMapping)tpaMappings.Items.FirstOrDefault(x => x is EntityMapping);

                            if (nhEntity != null)
                            {
                                reseData.NhEntityCode = nhEntity.value;
                                if (!string.IsNullOrEmpty(nhEntity.name))
                                {
                                    reseData.NhEntityName = nhEntity.name;
                                }
                            }

                            CurrencyMapping nhCurrency = (CurrencyMapping)tpaMappings.Items.FirstOrDefault(x => x is CurrencyMapping);
                            if (nhCurrency != null)
                                reseData.NhCurrencyCode = nhCurrency.value;

                            try
                            {
                                foreach (RoomRateMapping mapping in tpaMappings.Items.Where(x => x is RoomRateMapping))
                                {
                                    rateRateMappings.Add(mapping.RoomRateRPH, mapping);
                                }
                            }
                            catch (Exception ex)
                            {
                                rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidRoomRateMapping;
                                rese.ErrorMsg = ex.Message;
                                throw ex;
                            }
                        }
                    }
                    #endregion

                    #region RoomTypes Information
                    // One working entry per room type code, each with its own clone of the room
                    // stay record. A repeated room type code makes Add throw and fails the
                    // booking. A room stay without room types is rejected.
                    roomTypes = new Dictionary<string, BuildRateInformation>();
                    if (roomStay.RoomTypes != null)
                    {
                        foreach (RoomTypeType roomType in roomStay.RoomTypes)
                        {
                            ChannelReservationInformation roomTypeReservationInformation = reseData.CloneChannelReservationInformation();

                            if (!string.IsNullOrEmpty(roomType.InvBlockCode))
                            {
                                roomTypeReservationInformation.Comments = roomTypeReservationInformation.Comments + "Group reservation: " + roomType.InvBlockCode + " " + roomTypeReservationInformation.Comments;
                            }

                            if (roomType.RoomDescription != null && !string.IsNullOrEmpty(roomType.RoomDescription.Name))
                                roomTypeReservationInformation.ChannelRoomTypeName = roomType.RoomDescription.Name;

                            roomTypeReservationInformation.ChannelRoomTypeCode = roomType.RoomTypeCode;

                            roomTypeInformation = new BuildRateInformation();
                            // The value -1 marks the mapped room count as not yet read. It later
                            // becomes the mapped number of rooms, or 1.
                            roomTypeInformation.MappingRoomCount = -1;
                            roomTypeInformation.Rese = roomTypeReservationInformation;

                            // An unreadable unit count means 1, and an explicit value below 1 is
                            // rejected.
                            int numberOfUnits = 1;
                            if (!int.TryParse(roomType.NumberOfUnits, out numberOfUnits))
                                numberOfUnits = 1;
                            if (numberOfUnits < 1)
                            {
                                rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationsInvalidNumberOfUnits;
                                throw new Exception("Invalid room type number of units");
                            }

                            roomTypeInformation.RoomCount = numberOfUnits;
                            roomTypes.Add(roomType.RoomTypeCode, roomTypeInformation);
                        }
                    }
                    else
                    {
                        rese.ErrorCode = ChannelReservationInformation.EError.ChannelInvalidRoomTypeInformation;
                        rese.ErrorMsg = "RoomStay/RoomType tag not found";
                        throw new Exception("RoomStay/RoomType tag not found");
                    }
                    #endregion

                    #region RatePlans Information
                    // Maps rate plan codes to their types, keeping the first entry when a code
                    // repeats.
                    ratePlans = new Dictionary<string, string>();
                    if (roomStay.RatePlans != null)
                    {
                        foreach (RatePlanType rp in roomStay.RatePlans)
                        {
                            if (!ratePlans.ContainsKey(rp.RatePlanCode))
                                ratePlans.Add(rp.RatePlanCode, rp.RatePlanType1);
                        }
                    }
                    #endregion

                    #region RoomRate Information
                    // With no RoomRates nothing is priced, and the night-count check after this
                    // region then rejects the room stay because it has no nightly prices.
                    if (roomStay.RoomRates != null)
                    {
                        // Extra for precautions
                        int i = 1;
                        int roomCount = 1;

                        if (roomStay.RoomRates.RoomRate != null && roomStay.RoomRates.RoomRate.Length > 0)
                        {
                            foreach (RoomStayTypeRoomRatesRoomRate roomRate in roomStay.RoomRates.RoomRate)
                            {
                                // A room rate must repeat the unit count of its room type: a room
                                // type with 2 units and a room rate with 1 unit is rejected. A
                                // room rate that names an unknown room type is also rejected.
                                if (!int.TryParse(roomRate.NumberOfUnits, out roomCount))
                                    roomCount = 1;
                                if (roomCount < 1)
                                {
                                    rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationsInvalidNumberOfUnits;
                                    throw new Exception("Invalid room rate number of units");
                                }

                                roomTypes.TryGetValue(roomRate.RoomTypeCode, out roomTypeInformation);
                                if (roomTypeInformation == null)
                                {
                                    rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationsInvalidData;
                                    throw new Exception("Invalid room rate data");
                                }
                                if (roomCount != roomTypeInformation.RoomCount)
                                {
                                    rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationsInvalidData;
                                    throw new Exception("Invalid room rate data");
                                }

                                #region Set services information to room stay
                                // Services listed by the room stay are attached once, to the room
                                // type of the first room rate. They are removed from the general
                                // services so they are not also added to the first record. Each
                                // service must start and end inside that room type's check-in to
                                // check-out range. A service with no dates of its own keeps
                                // DateTime.MinValue and so fails this check.
                                if (!serviceDailyCalculated && roomStay.ServiceRPHs != null)
                                {
                                    foreach (ServiceRPHsTypeServiceRPH serviceDailyRPH in roomStay.ServiceRPHs)
                                    {
                                        service = null;
                                        generalServicesInfos.TryGetValue(serviceDailyRPH.RPH, out service);
                                        if (service == null)
                                        {
                                            rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidServiceRPH;
                                            throw new Exception("Invalid RPH service");
                                        }

                                        DateTime serviceEndDate = service.Date.Date.AddDays(service.DaysCount);
                                        if (service.Date.Date < roomTypeInformation.Rese.CheckIn.Date || service.Date.Date > roomTypeInformation.Rese.CheckOut.Date ||
                                            serviceEndDate.Date < roomTypeInformation.Rese.CheckIn.Date || serviceEndDate.Date > roomTypeInformation.Rese.CheckOut.Date)
                                        {
                                            rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidServiceDate;
                                            throw new Exception("Invalid service date");
                                        }

                                        if (!service.PriceAfterTax.HasValue)
                                        {
                                            if (service.PriceBeforeTax.HasValue && roomStayAfter.HasValue && roomStayBefore.HasValue)
                                                service.PriceAfterTax = Decimal.Round((roomStayAfter.Value * service.PriceBeforeTax.Value) / roomStayBefore.Value, service.DecimalPlaces);
                                            else
                                            {
                                                rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidServicePrice;
                                                rese.ErrorMsg = "Can´t obtain after tax service price";
                                                throw new Exception("Can´t obtain after tax service price");
                                            }
                                        }

                                        roomTypeInformation.Rese.Services.Add(service);
                                        generalServicesInfos.Remove(serviceDailyRPH.RPH);
                                    }

                                    serviceDailyCalculated = true;
                                }
                                #endregion

                                DateTime minDate = DateTime.MinValue;
                                DateTime maxDate = DateTime.MinValue;
                                try
                                {
                                    minDate = roomRate.EffectiveDate.Date;
                                    maxDate = roomRate.ExpireDate.Date;
                                }
                                catch (Exception ex)
                                {
                                    rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidReservationDate;
                                    rese.ErrorMsg = ex.Message;
                                    throw ex;
                                }

                                // MinDate and MaxDate widen to cover every room rate of the room
                                // type. They start at the opposite extremes, so the first rate
                                // always sets both.
                                if (minDate.Date < roomTypeInformation.MinDate)
                                    roomTypeInformation.MinDate = minDate;
                                if (maxDate.Date > roomTypeInformation.MaxDate)
                                    roomTypeInformation.MaxDate = maxDate;


                                RatesInformation rate = null;

                                // Every room rate needs a rate plan code, because it keys the room
                                // type's Rates.
                                if (string.IsNullOrEmpty(roomRate.RatePlanCode))
                                {
                                    rese.ErrorCode = ChannelReservationInformation.EError.ChannelInvalidRatePlanInformation;
                                    throw new Exception("Invalid rate plan information");
                                }

                                // The first room rate for a plan code creates its RatesInformation
                                // and applies the mapping, and later room rates with the same code
                                // only add prices. The default plan is RoomOnly, with the enum's
                                // character as its code.
                                roomTypeInformation.Rese.Rates.TryGetValue(roomRate.RatePlanCode, out rate);
                                if (rate == null)
                                {
                                    rate = new RatesInformation();
                                    roomTypeInformation.Rese.Rates.Add(roomRate.RatePlanCode, rate);
                                    rate.ChannelRatePlanCode = roomRate.RatePlanCode;
                                    rate.NHRatePlan = PMSRatePlans.RoomOnly;
                                    rate.NhRatePlanCode = ((char)rate.NHRatePlan).ToString();
                                    if (rateRateMappings.Count > 0)
                                    {
                                        RoomRateMapping roomRateMapping = null;
                                        // Matched by position i, not by an RPH on the room rate,
                                        // so the second room rate uses the mapping whose
                                        // RoomRateRPH is "2". The mapping's room, operator, price
                                        // rate, package and allotment codes go onto the room type
                                        // record.
                                        rateRateMappings.TryGetValue(i.ToString(), out roomRateMapping);

                                        if (roomRateMapping != null)
                                        {
                                            roomTypeInformation.Rese.NhOperatorCode = roomRateMapping.OperatorCode;
                                            roomTypeInformation.Rese.NhOperatorName = roomRateMapping.OperatorName;
                                            roomTypeInformation.Rese.NhPriceRateCode = roomRateMapping.PriceRateCode;
                                            roomTypeInformation.Rese.NhPriceRateName = roomRateMapping.PriceRateName;
                                            roomTypeInformation.Rese.NhPackageCode = roomRateMapping.PackageCode;
                                            roomTypeInformation.Rese.NhPackageName = roomRateMapping.PackageName;
                                            roomTypeInformation.Rese.NhAllotmentCode = roomRateMapping.AllotmentCode;
                                            roomTypeInformation.Rese.NhAllotmentName = roomRateMapping.AllotmentName;
                                            roomTypeInformation.Rese.NhVirtualAvailabilityProjectionCode = roomRateMapping.VirtualAvailabilityProjectionCode;
                                            roomTypeInformation.Rese.NhVirtualAvailabilityProjectionName = roomRateMapping.VirtualAvailabilityProjectionName;

                                            rate.NHRatePlan = GetPMSRatePlan(roomRateMapping.RatePlanCode);
                                            rate.NhRatePlanCode = ((char)rate.NHRatePlan).ToString();
                                            rate.NhRatePlanName = rate.NHRatePlan.ToString();

                                            rate.NhPriceRateCode = roomRateMapping.PriceRateCode;
                                            rate.NhPriceRateName = roomRateMapping.PriceRateName;
                                            roomTypeInformation.Rese.NhRoomTypeCode = roomRateMapping.RoomTypeCode;
                                            roomTypeInformation.Rese.NhRoomTypeName = roomRateMapping.RoomTypeName;

                                            // An empty NumberOfRooms keeps 1. A non-numeric value
                                            // becomes 0 through TryParse and is then rejected as
                                            // below 1.
                                            int roomCountTempInt = 1;
                                            if (!string.IsNullOrEmpty(roomRateMapping.NumberOfRooms))
                                                int.TryParse(roomRateMapping.NumberOfRooms, out roomCountTempInt);

                                            if (roomCountTempInt < 1)
                                            {
                                                rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationsInvalidNumberOfRooms;
                                                throw new Exception("Invalid room rate mapping number of rooms");
                                            }

                                            if (roomTypeInformation.MappingRoomCount == -1)
                                                roomTypeInformation.MappingRoomCount = roomCountTempInt;
                                            else if (roomCountTempInt != roomTypeInformation.MappingRoomCount) // All RoomRate info must have the same NumberOfRooms
                                            {
                                                rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationsInvalidNumberOfRooms;
                                                throw new Exception("Invalid room rate mapping number of rooms");
                                            }
                                        }
                                    }

                                    if (roomTypeInformation.MappingRoomCount == -1)
                                        roomTypeInformation.MappingRoomCount = 1;
                                }

                                // Each rate's price is entered for every day from EffectiveDate
                                // through ExpireDate, both included, so dates from the 10th to the
                                // 11th give two nights. A day priced twice is rejected.
                                foreach (RateTypeRate roomRateInfo in roomRate.Rates)
                                {
                                    try
                                    {
                                        minDate = roomRateInfo.EffectiveDate.Date;
                                        maxDate = roomRateInfo.ExpireDate.Date;
                                    }
                                    catch (Exception ex)
                                    {
                                        rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidReservationDate;
                                        rese.ErrorMsg = ex.Message;
                                        throw ex;
                                    }

                                    decimal? priceAfterTax = null;
                                    try
                                    {
                                        try
                                        {
                                            if (roomRateInfo.Total != null)
                                                priceAfterTax = this.GetRateAfterTax(rese, roomRateInfo.Total, roomStayAfter, roomStayBefore);

                                            if (priceAfterTax == null)
                                                throw new Exception("Rate total not found");
                                        }
                                        catch (Exception ex)
                                        {
                                            // Keeps an earlier specific error. The catch at the
                                            // end of the enclosing block then sets
                                            // ChannelReservationsInvalidData anyway, so price and
                                            // duplicate-day failures here report that code
                                            // together with the inner message.
                                            if (rese.ErrorCode == ChannelReservationInformation.EError.None)
                                            {
                                                rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidPriceInformation;
                                                rese.ErrorMsg = ex.Message;
                                            }

                                            throw ex;
                                        }

                                        DateTime day = minDate;
                                        for (; day <= maxDate; day = day.AddDays(1))
                                        {
                                            try
                                            {
                                                roomTypeInformation.Rese.ChannelRoomPriceDate.Add(day, priceAfterTax.Value);
                                            }
                                            catch (Exception)
                                            {
                                                rese.ErrorCode = ChannelReservationInformation.EError.ChannelDuplicatePriceDayInformation;
                                                rese.ErrorMsg = string.Format("Duplicate price for day {0}", day.Date.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture));
                                                throw new Exception(rese.ErrorMsg);
                                            }

                                            // ResePriceValue is the sum of the nightly prices, so
                                            // 100 over 3 nights gives 300.
                                            roomTypeInformation.Rese.ResePriceValue += priceAfterTax.Value;
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationsInvalidData;
                                        rese.ErrorMsg = ex.Message;
                                        throw ex;
                                    }

                                    // The price is also kept as a date range per rate plan,
                                    // alongside the day-by-day map.
                                    PriceDate rateInformation = new PriceDate();
                                    rateInformation.FromDate = minDate;
                                    rateInformation.ToDate = maxDate;
                                    rateInformation.Price = priceAfterTax.Value;
                                    rate.Prices.Add(rateInformation);
                                }

                                // Position counter for the mapping lookup, counting only the room
                                // rates of this room stay.
                                i++;
                            }
                        }
                        else
                        {
                            // A RoomRates element with no RoomRate entries fails the booking.
                            rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationsInvalidData;
                            throw new Exception("Invalid room rate data");
                        }
                    }
                    #endregion

                    //Cicle for create room information
                    foreach (KeyValuePair<string, BuildRateInformation> roomInfo in roomTypes)
                    {
                        // Counts the nights between the check-in and check-out dates, with a
                        // same-day stay counted as one night. The priced days must match exactly,
                        // so a 3-night stay priced for 2 or 4 days is rejected.
                        int totalDays;
                        if(!roomInfo.Value.Rese.CheckOut.Date.Equals(roomInfo.Value.Rese.CheckIn.Date))
                            totalDays = (roomInfo.Value.Rese.CheckOut.Date - roomInfo.Value.Rese.CheckIn.Date).Days;
                        else
                            totalDays = 1;

                        if (totalDays != roomInfo.Value.Rese.ChannelRoomPriceDate.Count)
                        {
                            rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidPriceInformation;
                            throw new Exception("Invalid room rate data");
                        }

                        // Emits RoomCount × MappingRoomCount records, each a clone with the full
                        // nightly prices: 2 units with a mapped 1 room give 2 records. Only the
                        // first record gets the room type's services and their totals.
                        for (int i = 0; i < (roomInfo.Value.RoomCount * roomInfo.Value.MappingRoomCount); i++)
                        {
                            ChannelReservationInformation rateInformation = roomInfo.Value.Rese.CloneChannelReservationInformation();
                            if (i == 0)
                            {
                                // The first record takes the room type's service list itself.
                                // UpdateServiceInformation fills in dates and per-person prices on
                                // those same service objects.
                                rateInformation.Services = roomInfo.Value.Rese.Services;
                                foreach (ServiceInformation serv in rateInformation.Services)
                                {
                                    // The service total as sent is taken off the room stay
                                    // remainder and added to both running sums.
                                    serviceOriginalPriceThatWillBeSent = UpdateServiceInformation(serv, rateInformation);
                                    roomStayDifference -= serviceOriginalPriceThatWillBeSent;
                                    sumOfDailyServicePrice += serviceOriginalPriceThatWillBeSent;
                                    mainCurrencyPriceDivergence += serviceOriginalPriceThatWillBeSent;
                                }
                            }
                            roomStayDifference -= rateInformation.ResePriceValue;
                            mainCurrencyPriceDivergence += rateInformation.ResePriceValue;

                            // Room codes run 1, 2, 3 and so on across the whole booking, not per
                            // room stay.
                            rateInformation.ChannelRoomReseCode = (listRese.Count + 1).ToString();
                            listReseRoomStay.Add(rateInformation);
                            listRese.Add(rateInformation);
                        }
                    }

                    ChannelReservationInformation roomStayErrorInformationReservation = null;
                    #region Data check
                    // A remainder of at most 0.01 in either direction goes onto the last record of
                    // the room stay. A larger one is spread over all nights when the hotel chose
                    // DistributeDifference and the after-tax total is non-zero, and otherwise the
                    // booking fails. For example, a total of 300 with nights summing to 299.99
                    // puts the 0.01 on the last night.
                    if (roomStayDifference != 0)
                    {
                        Dictionary<DateTime, decimal> recalculatedDailyPrice = null;
                        if (Math.Abs(roomStayDifference) <= 0.01m)
                        {
                            roomStayErrorInformationReservation = listReseRoomStay[listReseRoomStay.Count - 1];
                            AdjustLastDayOfReservation(roomStayErrorInformationReservation, roomStayDifference);
                            roomStayErrorInformationReservation.Comments = "Prices adjusted by integration service " + roomStayErrorInformationReservation.Comments;
                            mainCurrencyPriceDivergence += roomStayDifference;
                        }
                        else if (_hotel.ActionWhenPriceReservationError == EActionWhenPriceError.DistributeDifference && roomStayAfter.GetValueOrDefault() != 0)
                        {
                            // divid sums the rounded nightly prices, so the check after the loop
                            // can see what rounding left over.
                            decimal divid = 0m;
                            // The after-tax target is used even when the booking's basis is before
                            // tax. roomStayNights counts the nights of every record in the room
                            // stay.
                            decimal roomStayOriginalPrice = listReseRoomStay.Sum(x => x.ResePriceValue);
                            int roomStayNights = listReseRoomStay.Sum(x => x.ChannelRoomPriceDate.Count);
                            decimal roomStayRoomsAfter = roomStayAfter.GetValueOrDefault() - sumOfDailyServicePrice;
                            foreach (ChannelReservationInformation roomReservation in listReseRoomStay)
                            {
                                recalculatedDailyPrice = new Dictionary<DateTime, decimal>();
                                decimal originalPrice = roomReservation.ResePriceValue;
                                // Each record's total is rebuilt from its rescaled nights.
                                roomReservation.ResePriceValue = 0m;
                                foreach (KeyValuePair<DateTime, decimal> dateValue in roomReservation.ChannelRoomPriceDate)
                                {
                                    // Each night is rescaled so the nights of all rooms in this
                                    // room stay add up to the after-tax room stay total less its
                                    // services, rounded to 2 places. For example, a total of 300
                                    // over nights of 90 and 110 (original sum 200) gives 135 and
                                    // 165. If the original sum of all rooms is 0, that total is
                                    // split evenly across all their nights to avoid dividing by zero.
                                    if (roomStayOriginalPrice == 0) //divicion par 0
                                        serviceServicePrice = decimal.Round(roomStayRoomsAfter / (decimal)roomStayNights, 2);
                                    else
                                        serviceServicePrice = decimal.Round(((roomStayRoomsAfter * dateValue.Value) / roomStayOriginalPrice), 2);

                                    divid += serviceServicePrice;
                                    recalculatedDailyPrice.Add(dateValue.Key, serviceServicePrice);
                                    roomReservation.ResePriceValue += serviceServicePrice;
                                    // Each night's change is added to the running grand total so
                                    // that the total reflects the rescaled prices.
                                    bufferNonMainCurrencyPriceDivergence = serviceServicePrice - dateValue.Value;
                                    mainCurrencyPriceDivergence += bufferNonMainCurrencyPriceDivergence;
                                }
                                roomReservation.ChannelRoomPriceDate = recalculatedDailyPrice;
                                roomReservation.Comments = "Prices adjusted by integration service " + roomReservation.Comments;
                            }

                            if ((divid + sumOfDailyServicePrice) != roomStayAfter.GetValueOrDefault()) // if not equal after recalculated, put all the error on the last one
                            {
                                // Example: 100 spread evenly over 3 nights rounds to 33.33 each,
                                // 99.99 in all, so the last record's last day takes the remaining
                                // 0.01.
                                roomStayDifference = roomStayAfter.GetValueOrDefault() - (divid + sumOfDailyServicePrice);
                                roomStayErrorInformationReservation = listReseRoomStay[listReseRoomStay.Count - 1];
                                AdjustLastDayOfReservation(roomStayErrorInformationReservation, roomStayDifference);
                                roomStayErrorInformationReservation.Comments = "Prices adjusted by integration service " + roomStayErrorInformationReservation.Comments;
                                mainCurrencyPriceDivergence += roomStayDifference;
                            }
                        }
                        else
                        {
                            rese.ErrorCode = ChannelReservationInformation.EError.ChannelInvalidRoomStayPriceInformation;
                            throw new Exception("Invalid room stay total price information");
                        }
                    }
                    #endregion
                }
                #endregion

                // Services that no room stay claimed go onto the first record of the booking, and
                // their totals count toward the grand total.
                if (generalServicesInfos.Count > 0)
                {
                    listRese[0].GeneralServices.AddRange(generalServicesInfos.Values);

                    foreach (ServiceInformation generalService in generalServicesInfos.Values)
                    {
                        serviceOriginalPriceThatWillBeSent = UpdateServiceInformation(generalService, listRese[0]);
                        mainCurrencyPriceDivergence += serviceOriginalPriceThatWillBeSent;
                    }
                }

                // A difference from the channel's group total fails the booking only when the
                // hotel asks for NotifyError. Otherwise the computed total wins.
                if (rese.ChannelGroupTotalPriceAfterTax != mainCurrencyPriceDivergence && _hotel.ActionWhenReservationTotalPriceError == EActionWhenTotalPriceError.NotifyError)
                {
                    rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidPriceInformation;
                    rese.ErrorMsg = "Invalid total price information";
                    throw new Exception("Invalid total price information");
                }

                foreach (ChannelReservationInformation resevation in listRese)
                {
                    // Every record gets the computed total, and a comment flags each record when
                    // that total differs from the channel's.
                    resevation.ChannelGroupTotalPriceAfterTax = mainCurrencyPriceDivergence;

                    if (rese.ChannelGroupTotalPriceAfterTax != mainCurrencyPriceDivergence)
                        resevation.Comments = "Total price adjusted by integration service " + resevation.Comments;
                }
            }
            catch (Exception ex)
            {
                // Keeps any specific error already set. The list is replaced by the template
                // alone, so the caller indexes exactly one record for a failed booking.
                if (rese.ErrorCode == ChannelReservationInformation.EError.None)
                {
                    rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationsInvalidData;
                    rese.ErrorMsg = ex.Message;
                }

                listRese.Clear();
                listRese.Add(rese);
            }

            return listRese;
        }

        /// <summary>
        /// Fills a missing service date with the check-in date, and if the service also has no
        /// days, sets them to the number of nights. A per-person price is multiplied by the adults
        /// and children in the room's GuestCount and stored back. Returns price × Quantity ×
        /// DaysCount: 10 per person, with 2 adults and 1 child, quantity 1, over 3 days gives 90. A
        /// null price counts as 0.
        /// </summary>
        private decimal UpdateServiceInformation(ServiceInformation service, ChannelReservationInformation rese)
        {
            decimal result = service.PriceAfterTax.GetValueOrDefault();

            if (service.Date == DateTime.MinValue)
            {
                service.Date = rese.CheckIn.Date;

                if (service.DaysCount == 0)
                    service.DaysCount = (rese.CheckOut.Date - rese.CheckIn.Date).Days;
            }

            if (service.PriceByPersons)
            {
                int adults = 0;
                foreach (var pax in rese.GuestCount)
                {
                    if (pax.Key == AdultCode || pax.Key == ChildCode)
                        adults += pax.Value;
                }

                result = result * adults;
                service.PriceAfterTax = result;
            }

            result = result * (decimal)service.Quantity * (decimal)service.DaysCount;
            return result;

        }

        #region Get internal error message

        /// <summary>
        /// Maps the internal codes this channel knows to text, and any other code gives an empty
        /// string.
        /// </summary>
        protected override string GetInternalErrorMessage(int errorCode)
        {
            switch (errorCode)
            {
                case 1001:
                    return "Share-With Reservations";

                case 1002:
                    return "Invalid date format";

            }

            return "";
        }

        #endregion

        #region CreateReservationList
        /// <summary>
        /// Rebuilds ListRese and ListReseIndex from a retrieval reply, which must be an
        /// OTA_HotelGetMsgRS or the cast throws. Within each message, new bookings come first, then
        /// modifications, then cancellations. Each booking adds an index entry from its first
        /// position to its record count. A first booking split into 2 rooms gives {0, 2}, and a
        /// cancellation after it gives {2, 1}.
        /// </summary>
        protected override void CreateReservationList(object retrieval)
        {
            OTA_HotelGetMsgRS Nresponse = (OTA_HotelGetMsgRS)retrieval;

            ListRese = new List<ChannelReservationInformation>();
            ListReseIndex = new Dictionary<int, int>();

            if (Nresponse.Items != null)
            {
                List<ChannelReservationInformation> reseList;
                foreach (OTA_HotelGetMsgRSMessages tasks in Nresponse.Items.Where(x => x is OTA_HotelGetMsgRSMessages))
                {
                    if (tasks.Message != null)
                    {
                        foreach (MessageType message in tasks.Message)
                        {
                            foreach (OTA_HotelResNotifRQ resNotif in message.MessageContent.Where(x => x is OTA_HotelResNotifRQ))
                            {
                                if (resNotif.HotelReservations != null && resNotif.HotelReservations.HotelReservation != null)
                                {
                                    foreach (HotelReservationsTypeHotelReservation hotelReservation in resNotif.HotelReservations.HotelReservation)
                                    {
                                        reseList = CreateChannelReservationInformation(hotelReservation);
                                        ListReseIndex.Add(ListRese.Count, reseList.Count);
                                        ListRese.AddRange(reseList);
                                    }
                                }
                            }

                            foreach (HotelResModifyRequestType modifyReservation in message.MessageContent.Where(x => x is HotelResModifyRequestType))
                            {
                                if (modifyReservation.HotelResModifies != null && modifyReservation.HotelResModifies.HotelResModify != null)
                                {
                                    foreach (HotelResModifyTypeHotelResModify hotelReservation in modifyReservation.HotelResModifies.HotelResModify)
                                    {
                                        reseList = CreateChannelReservationInformation(hotelReservation);
                                        ListReseIndex.Add(ListRese.Count, reseList.Count);
                                        ListRese.AddRange(reseList);
                                    }
                                }
                            }

                            // Cancellations are built straight from their UniqueIDs, with no price
                            // or guest parsing, and always as a single record. A request with no
                            // UniqueIDs is skipped and adds no index entry.
                            foreach (OTA_CancelRQ ResRQ in message.MessageContent.Where(x => x is OTA_CancelRQ))
                            {
                                if (ResRQ.UniqueID != null)
                                {
                                    ChannelReservationInformation res = new ChannelReservationInformation(_hotel);
                                    res.ChannelReseType = EReseType.Cancelled;
                                    res.ChannelReseTypeInformedByChannel = res.ChannelReseType;
                                    res.ChannelHotelCode = _hotel.ChannelHotelCode;
                                    res.ChannelHotelName = _hotel.ChannelHotelName;
                                    res.ChannelRoomReseCode = "-1";
                                    res.DateUpdate = DateTimeNow;

                                    foreach (OTA_CancelRQUniqueID uniqueID in ResRQ.UniqueID)
                                    {
                                        // Contexts are sorted three ways: the channel code, the
                                        // hotel-side group code, and any other context, which
                                        // becomes the extranet name with its ID.
                                        if (uniqueID.ID_Context == CrsConfirmNumber)
                                            res.ChannelReseCode = uniqueID.ID;

                                        if (uniqueID.ID_Context == PmsConfirmNumber)
                                            res.NhGroupReseCode = uniqueID.ID;

                                        if (uniqueID.ID_Context != CrsConfirmNumber && uniqueID.ID_Context != PmsConfirmNumber)
                                        {
                                            res.ExtranetName = uniqueID.ID_Context;
                                            res.ExtranetID = uniqueID.ID;
                                        }
                                    }

                                    try
                                    {
                                        res.ChannelReseDateTime = ResRQ.TimeStamp;
                                    }
                                    catch (Exception ex)
                                    {
                                        res.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidReservationDate;
                                        res.ErrorMsg = ex.Message;
                                        throw ex;
                                    }

                                    ListReseIndex.Add(ListRese.Count, 1);
                                    ListRese.Add(res);
                                }
                            }
                        }
                    }
                }
            }
        }

        #endregion

        #region BuildBookingConfirmationObject

        /// <summary>
        /// Builds the reply for one booking, where index.Key is its first record in ListRese and
        /// index.Value is its record count. The channel code, hotel details and any warnings are
        /// common to every kind of reply. The message type follows the type the channel sent.
        /// Successful replies add the hotel-side codes of every record in the group.
        /// </summary>
        protected override object BuildBookingConfirmationObject(KeyValuePair<int, int> index)
        {
            object request = null;

            #region unique is common
            UniqueID_Type uniqueID = new UniqueID_Type();
            uniqueID.Type = UNIQUEIDTYPE;
            uniqueID.ID = ListRese[index.Key].ChannelReseCode;
            uniqueID.ID_Context = CrsConfirmNumber;

            // Every reply carries an extension block with the hotel code and name. Warnings are
            // appended to it when the booking failed or raised validation warnings.
            TPA_ExtensionsType tpa = new TPA_ExtensionsType();
            List<object> tpaItems = new List<object>();
            tpaItems.Add(new RoomStayTypeBasicPropertyInfo() { HotelCode = _hotel.ChannelHotelCode, HotelName = _hotel.ChannelHotelName });
            WarningsType warnings;
            List<WarningType> warningList;
            WarningType warning;
            // Erros or warnings after validations
            if (ListRese[index.Key].ErrorCode != ChannelReservationInformation.EError.None ||
                (ListRese[index.Key].Warnings != null && ListRese[index.Key].Warnings.Values.Any(x => x.Code != ChannelReservationInformation.EError.None)))
            {
                warnings = new WarningsType();
                warningList = new List<WarningType>();
                warning = null;

                // An error is reported as one warning holding the error's text followed by the
                // ErrorMsg of every record in the group. Without an error, each validation warning
                // that has a code becomes its own warning.
                if (ListRese[index.Key].ErrorCode != ChannelReservationInformation.EError.None)
                {
                    warning = new WarningType();
                    warning.Value = ChannelReservationInformation.GetErrorMsg(((int)ListRese[index.Key].ErrorCode).ToString());
                    for (int i = index.Key; i < index.Key + index.Value; i++)
                        warning.Value += " " + ListRese[i].ErrorMsg;

                    warningList.Add(warning);
                }
                else
                {
                    foreach (var validationWarning in ListRese[index.Key].Warnings.Values.Where(x => x.Code != ChannelReservationInformation.EError.None))
                        warningList.Add(new WarningType() { Value = ChannelReservationInformation.GetErrorMsg(((int)validationWarning.Code).ToString()) });
                }

                warnings.Warning = warningList.ToArray();
                tpaItems.Add(warnings);
            }

            tpa.Items = tpaItems.ToArray();
            #endregion

            #region message acording to the type
            if (ListRese[index.Key].ChannelReseTypeInformedByChannel == EReseType.Cancelled)
            {
                // A cancellation echoes the channel code. When it succeeded, it also adds one
                // PmsConfirmNumber ID for every old group reservation on each record of the group.
                request = new OTA_CancelRQ();
                ((OTA_CancelRQ)request).TransactionIdentifier = this.TransactionIdentifier.ToHex();
                ((OTA_CancelRQ)request).EchoToken = System.Guid.NewGuid().ToHex();
                ((OTA_CancelRQ)request).TimeStamp = DateTime.Now;
                ((OTA_CancelRQ)request).Version = 1m;

                List<OTA_CancelRQUniqueID> groupIDs = new List<OTA_CancelRQUniqueID>();
                OTA_CancelRQUniqueID localID = new OTA_CancelRQUniqueID();
                localID.Type = uniqueID.Type;
                localID.ID = uniqueID.ID;
                localID.ID_Context = uniqueID.ID_Context;
                groupIDs.Add(localID);

                if (ListRese[index.Key].ErrorCode == ChannelReservationInformation.EError.None)
                {
                    ChannelReservationInformation rese = null;

                    for (int i = index.Key; i < index.Key + index.Value; i++)
                    {
                        rese = ListRese[i];

                        foreach (OldReservation oldRese in rese.NhOldGroupListReservation)
                        {
                            localID = new OTA_CancelRQUniqueID();
                            localID.Type = UNIQUEIDTYPE;
                            localID.ID = oldRese.NHReseCode;
                            localID.ID_Context = PmsConfirmNumber;

                            groupIDs.Add(localID);
                        }
                    }
                }


                ((OTA_CancelRQ)request).TPA_Extensions = tpa;
                ((OTA_CancelRQ)request).UniqueID = groupIDs.ToArray();
            }
            else
            {
                ResGlobalInfoType globalInfo = new ResGlobalInfoType();
                List<HotelReservationIDsTypeHotelReservationID> idList = new List<HotelReservationIDsTypeHotelReservationID>();

                // Successful bookings get one hotel-side reservation ID per record. Failed ones
                // send only the channel ID and the warnings.
                if (ListRese[index.Key].ErrorCode == ChannelReservationInformation.EError.None)
                {
                    ChannelReservationInformation rese = null;

                    for (int i = index.Key; i < index.Key + index.Value; i++)
                    {
                        rese = ListRese[i];

                        HotelReservationIDsTypeHotelReservationID id = new HotelReservationIDsTypeHotelReservationID();
                        id.ResID_Type = UNIQUEIDTYPE;
                        id.ResID_Value = rese.NhReseCode;
                        id.ResID_Source = "Pms";
                        id.ResID_SourceContext = PmsConfirmNumber;
                        idList.Add(id);
                    }

                    globalInfo.HotelReservationIDs = idList.ToArray();
                }

                // New booking
                if (ListRese[index.Key].ChannelReseTypeInformedByChannel == EReseType.New)
                {
                    // Only New gets a notification reply, and every other type that is not a
                    // cancellation falls through to the modification reply.
                    request = new OTA_HotelResNotifRQ();
                    ((OTA_HotelResNotifRQ)request).HotelReservations = new HotelReservationsType();
                    ((OTA_HotelResNotifRQ)request).TimeStamp = DateTime.Now;
                    ((OTA_HotelResNotifRQ)request).Version = 1m;
                    ((OTA_HotelResNotifRQ)request).TransactionIdentifier = this.TransactionIdentifier.ToHex();
                    ((OTA_HotelResNotifRQ)request).EchoToken = System.Guid.NewGuid().ToHex();

                    List<HotelReservationsTypeHotelReservation> confirmationList = new List<HotelReservationsTypeHotelReservation>();
                    HotelReservationsTypeHotelReservation confirmation = new HotelReservationsTypeHotelReservation();

                    confirmation.UniqueID = new UniqueID_Type[] { uniqueID };

                    if (ListRese[index.Key].ErrorCode == ChannelReservationInformation.EError.None)
                    {
                        confirmation.ResGlobalInfo = globalInfo;
                    }

                    confirmation.TPA_Extensions = tpa;
                    confirmationList.Add(confirmation);

                    ((OTA_HotelResNotifRQ)request).HotelReservations.HotelReservation = confirmationList.ToArray();
                }
                else // recieved modify message 
                {
                    request = new HotelResModifyRequestType();
                    ((HotelResModifyRequestType)request).HotelResModifies = new HotelResModifyType();
                    ((HotelResModifyRequestType)request).TimeStamp = DateTime.Now;
                    ((HotelResModifyRequestType)request).Version = 1m;
                    ((HotelResModifyRequestType)request).TransactionIdentifier = this.TransactionIdentifier.ToHex();
                    ((HotelResModifyRequestType)request).EchoToken = System.Guid.NewGuid().ToHex();

                    List<HotelResModifyTypeHotelResModify> confirmationList = new List<HotelResModifyTypeHotelResModify>();
                    HotelResModifyTypeHotelResModify confirmation = new HotelResModifyTypeHotelResModify();

                    confirmation.UniqueID = new UniqueID_Type[] { uniqueID };

                    if (ListRese[index.Key].ErrorCode == ChannelReservationInformation.EError.None)
                    {
                        confirmation.ResGlobalInfo = globalInfo;
                    }
                    confirmation.TPA_Extensions = tpa;
                    confirmationList.Add(confirmation);

                    ((HotelResModifyRequestType)request).HotelResModifies.HotelResModify = confirmationList.ToArray();
                }

            }
            #endregion

            return request;
        }

        #endregion

        #region SendBookingConfirmation

        /// <summary>
        /// Picks the URL and post type from the runtime type of the reply object, defaulting to new
        /// bookings. The result is true when the post succeeded with no error and a response, and
        /// the response's Items, when present, include a SuccessType. Exceptions are logged and not
        /// rethrown, and the method returns whatever result held at that point.
        /// </summary>
        protected override bool SendBookingConfirmation(object response, KeyValuePair<int, int> index)
        {
            bool result = false;
            object responseObj = null;

            string error = string.Empty;
            ECode errorCode = ECode.None;

            ChannelComunicationBase.EPostType postType = ChannelComunicationBase.EPostType.NewBookingRQ;
            string url = UrlRateGainSendHotelReservationsConfirmation;
            try
            {
                if (response is HotelResModifyRequestType)
                {
                    postType = ChannelComunicationBase.EPostType.ModifBookingRQ;
                    url = UrlRateGainSendHotelModifyConfirmation;
                }
                else if (response is OTA_CancelRQ)
                {
                    postType = ChannelComunicationBase.EPostType.CancelBookingRQ;
                    url = UrlRateGainSendHotelCancelationsConfirmation;
                }

                // The confirmation timeout is used here, not the retrieval timeout.
                result = HTTPPost(url, ReservationsConfirmationTimeOut, response, postType, out responseObj, out error, out errorCode);
                if (result && string.IsNullOrEmpty(error) && responseObj != null)
                {
                    if (postType == ChannelComunicationBase.EPostType.NewBookingRQ)
                    {
                        OTA_HotelResNotifRS ResNotifRS = (OTA_HotelResNotifRS)responseObj;

                        if (ResNotifRS.Items != null)
                        {
                            result = ResNotifRS.Items.Any(x => x is SuccessType);
                        }
                    }
                    else if (postType == ChannelComunicationBase.EPostType.ModifBookingRQ)
                    {
                        HotelResModifyResponseType ResNotifRS = (HotelResModifyResponseType)responseObj;

                        if (ResNotifRS.Items != null)
                        {
                            result = ResNotifRS.Items.Any(x => x is SuccessType);
                        }
                    }
                    else if (postType == ChannelComunicationBase.EPostType.CancelBookingRQ)
                    {
                        OTA_CancelRS ResCancelRS = (OTA_CancelRS)responseObj;

                        if (ResCancelRS.Items != null)
                        {
                            result = ResCancelRS.Items.Any(x => x is SuccessType);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                CommonTraceLog.GeneralLog.TraceError("Exception while exporting rese number to external channel: ", ex);
            }

            return result;
        }


        #endregion

        #region Import Reservations
        /// <summary>
        /// Posts a stored export file to the retrieval URL as a retrieval request. The response and
        /// error text are discarded, and only the success flag is returned.
        /// </summary>
        public override bool ImportReservationsFromFile(string exportFile)
        {
            object response = null;
            string error;
            return HttpPostFromFile(exportFile, UrlRateGainGetHotelReservations, ChannelComunicationBase.EPostType.BookingRetrievalRQ, out response, out error);
        }
        #endregion

        #region DeserializeObject

        /// <summary>
        /// Turns reply text into the object type for the post type. Retrieval replies are read at
        /// the fixed s:Envelope/s:Body path, and the others are found by element name. An unknown
        /// post type or a missing element gives null.
        /// </summary>
        protected override object DeserializeObject(string responseObj, ChannelComunicationBase.EPostType postType)
        {
            #region teste xml reservation
            XmlDocument xDoc = new XmlDocument();
            xDoc.XmlResolver = null;
            xDoc.LoadXml(responseObj);
            XmlNode bodyChild = null;
            object response = null;

            XmlSerializer responseSer = null;
            if (postType == ChannelComunicationBase.EPostType.BookingRetrievalRQ)
            {
                responseSer = new XmlSerializer(typeof(OTA_HotelGetMsgRS));
                bodyChild = this.GetBodyElement("s:Envelope", "s:Body", "OTA_HotelGetMsgRS", xDoc);
            }
            else if (postType == ChannelComunicationBase.EPostType.NewBookingRQ)
            {
                responseSer = new XmlSerializer(typeof(OTA_HotelResNotifRS));
                bodyChild = this.GetBodyElement("OTA_HotelResNotifRS", xDoc);
            }
            else if (postType == ChannelComunicationBase.EPostType.ModifBookingRQ)
            {
                responseSer = new XmlSerializer(typeof(HotelResModifyResponseType));
                // Modification replies are read from an element named OTA_HotelResModifyNotifRS.
                bodyChild = this.GetBodyElement("OTA_HotelResModifyNotifRS", xDoc);
            }
            else if (postType == ChannelComunicationBase.EPostType.CancelBookingRQ)
            {
                responseSer = new XmlSerializer(typeof(OTA_CancelRS));
                bodyChild = this.GetBodyElement("OTA_CancelRS", xDoc);
            }

            UTF8Encoding encoding = new UTF8Encoding();
            if (responseSer != null && bodyChild != null)
            {
                MemoryStream xmlReservationsStream = new MemoryStream(encoding.GetBytes(bodyChild.OuterXml));
                XmlTextWriter xmlReservations = new XmlTextWriter(xmlReservationsStream, Encoding.UTF8);
                response = responseSer.Deserialize(xmlReservationsStream);
                string errorCode = string.Empty;

                if (postType == ChannelComunicationBase.EPostType.BookingRetrievalRQ && response != null)
                {
                    ErrorsType error = (ErrorsType)((OTA_HotelGetMsgRS)response).Items.FirstOrDefault(x => x is ErrorsType);
                    // Error code "2" and any error text containing "Timeout expired" are raised as
                    // ChannelCommunicationException. Every other error is raised as
                    // ChannelResponseException with the first short text. The joined text looks
                    // like "A, B, ".
                    if (error != null && error.Error != null && error.Error.Length > 0)
                    {
                        if (error.Error[0].Code == "2") // Share-With
                            throw new ChannelCommunicationException(error.Error[0].ShortText);

                        foreach (ErrorType err in error.Error)
                            errorCode += err.ShortText + ", ";

                        if (errorCode.IndexOf("Timeout expired") >= 0)
                            throw new ChannelCommunicationException(errorCode);

                        throw new ChannelResponseException(error.Error[0].ShortText);
                    }
                }               
            }

            return response;

            #endregion
        }
        #endregion

        #region AddCustomRequest
        /// <summary>
        /// The SOAPAction header is added only to retrieval requests, while the content type and
        /// keep-alive are set on every request.
        /// </summary>
        protected override void AddCustomRequest(System.Net.HttpWebRequest requestObj, ChannelComunicationBase.EPostType postType)
        {
            if (postType == ChannelComunicationBase.EPostType.BookingRetrievalRQ)
            {
                requestObj.Headers.Add("SOAPAction", "OTA_HotelGetMsgRQ");
            }

            requestObj.ContentType = "text/xml;charset=UTF-8";
            requestObj.KeepAlive = true;
        }
        #endregion

        #region SerializeObject
        /// <summary>
        /// Serializes the request with the type for its post type, reloads it, and takes the
        /// document element by its expected name. Every tag is rewritten to the ns prefix bound to
        /// the OTA namespace, so "&lt;A&gt;&lt;B/&gt;&lt;/A&gt;" becomes
        /// "&lt;ns:A&gt;&lt;ns:B/&gt;&lt;/ns:A&gt;". The serializer escapes "&lt;" in text content,
        /// so only markup is touched. The element goes into a SOAP body, after a header that
        /// carries the escaped credentials. An unknown post type or an unexpected root name returns
        /// an empty string.
        /// </summary>
        protected override string SerializeObject(object requestObj, ChannelComunicationBase.EPostType postType)
        {
            string request = string.Empty;
            String requestData = string.Empty;
            XmlSerializer requestSer = null;
            XmlDocument xDoc = new XmlDocument();
            XmlNode xNode = null;

            //Serialize request
            if (postType == ChannelComunicationBase.EPostType.BookingRetrievalRQ)
                requestSer = new XmlSerializer(typeof(OTA_HotelGetMsgRQ));
            else if (postType == ChannelComunicationBase.EPostType.NewBookingRQ)
                requestSer = new XmlSerializer(typeof(OTA_HotelResNotifRQ));
            else if (postType == ChannelComunicationBase.EPostType.ModifBookingRQ)
                requestSer = new XmlSerializer(typeof(HotelResModifyRequestType));
            else if (postType == ChannelComunicationBase.EPostType.CancelBookingRQ)
                requestSer = new XmlSerializer(typeof(OTA_CancelRQ));

            if (requestSer != null)
            {
                MemoryStream memoryStream = new MemoryStream();
                requestSer.Serialize(memoryStream, requestObj);
                memoryStream.Position = 0;
                StreamReader strReader = new StreamReader(memoryStream);
                String requestSerializer = strReader.ReadToEnd();

                /* -- To avoid ns issue.. */
                xDoc.LoadXml(requestSerializer);

                // The indexer matches the element by name, so a root element with any other name
                // leaves xNode null.
                if (postType == ChannelComunicationBase.EPostType.BookingRetrievalRQ)
                    xNode = xDoc["OTA_HotelGetMsgRQ"];
                else if (postType == ChannelComunicationBase.EPostType.NewBookingRQ)
                    xNode = xDoc["OTA_HotelResNotifRQ"];
                else if (postType == ChannelComunicationBase.EPostType.ModifBookingRQ)
                    xNode = xDoc["OTA_HotelResModifyNotifRQ"];
                else if (postType == ChannelComunicationBase.EPostType.CancelBookingRQ)
                    xNode = xDoc["OTA_CancelRQ"];

                if (xNode != null)
                {
                    request = "<soapenv:Envelope xmlns:soapenv=\"http://schemas.xmlsoap.org/soap/envelope/\" xmlns:ns=\"http://www.opentravel.org/OTA/2003/05\"> <soapenv:Header>" +
                                "     <UserCredentials xmlns=\"http://www.opentravel.org/OTA/2003/05\"> <Username>" + System.Security.SecurityElement.Escape(this.GetComunicationUser()) + "</Username><Password>" + System.Security.SecurityElement.Escape(this.GetComunicationPassword()) + "</Password>" +
                                "    </UserCredentials> </soapenv:Header> <soapenv:Body> " + xNode.OuterXml.Replace("<", "<ns:").Replace("<ns:/", "</ns:") + "</soapenv:Body>" +
                                "  </soapenv:Envelope> ";
                }
            }

            return request;
        }
        #endregion

        /// <summary>
        /// Working state for one room type while a room stay is converted. It holds the cloned
        /// record, the date range of the room type's room rates, the unit count from the room type,
        /// and the mapped number of rooms per unit, which starts at -1 until it is read.
        /// </summary>
        private class BuildRateInformation
        {
            public ChannelReservationInformation Rese { get; set; }
            public DateTime MinDate { get { return this._minDate; } set { this._minDate = value; } }
            public DateTime MaxDate { get { return this._maxDate; } set { this._maxDate = value; } }
            public int RoomCount { get; set; }
            public int MappingRoomCount { get; set; }

            /// <summary>
            /// These start at the opposite extremes, so the first room rate's dates always replace
            /// them.
            /// </summary>
            private DateTime _minDate = DateTime.MaxValue;
            private DateTime _maxDate = DateTime.MinValue;
            public Dictionary<string, RoomRateMapping> _roomRateMappings = new Dictionary<string, RoomRateMapping>();


            public Dictionary<string, RoomRateMapping> RoomRateMappings { get; set; }
        }

    }
}
