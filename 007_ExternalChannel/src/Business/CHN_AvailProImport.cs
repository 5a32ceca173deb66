/*
 * Pulls reservation batches from an external booking channel over HTTP, turns each booking into
 * one internal record per room, and builds per-room acknowledgments to post back.
 * BookingRetrieveCommunication sends the retrieval request, and DeserializeObject maps the XML
 * replies to the retrieval or acknowledgment types. CreateReservationList walks a retrieved batch
 * and fills ListRese, ListReseIndex and a map from each booking's generated confirm number to its
 * channel rooms. CreateChannelReservationInformation does the per-booking work: guest and card
 * data, per-night prices, included extras and matching the priced total to the booking total.
 * BuildBookingConfirmationObject reads that map and the stored batch, so it must run after
 * CreateReservationList for the same batch. SendBookingConfirmation then posts the request it
 * builds.
 */
using VellaRel;
using ExternalChannel.CHNExceptions;
using ExternalChannel.Data;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using CommonTraceLog;
using ExternalChannelsCommon;

namespace ExternalChannel.Business
{
    /// <summary>
    /// Channel-specific importer on top of ChannelImportBase; it overrides the retrieval,
    /// serialization, conversion-check and confirmation hooks, and keeps per-batch state in
    /// instance fields between those calls.
    /// </summary>
    public class CHN_AvailProImport : ChannelImportBase
    {
		protected const string UNIQUEIDTYPE = "14";
		protected const string CrsConfirmNumber = "CrsConfirmNumber";
        protected const string RATEUNKNOWN = "UNKNOWN";
        protected const string RATEGAINRESIDSOURCE = "External";
        protected const string RATEGAINRESIDSOURCECONTEXT = "ExternalConfirmNumber";

        protected const string EGDSEXPEDIACOLLECT = "Expedia Collect";
        protected const string EGDSEXPEDIAHOTELCOLLECT = "Hotel Collect";
        /// <summary>
        /// Age-range codes compared against each room guest's ageRange when counting adults,
        /// children and babies for a room record.
        /// </summary>
        private const int ADULT = 0;
        private const int CHILD = 1;
        private const int BABY = 2;

        protected const string COMUNICATIONERROR = "";

        /// <summary>
        /// Returns the same fixed creator id for every hotel and every batch.
        /// </summary>
        protected override string GetCrsCreatorId() { return "AvailPro"; }
        /// <summary>
        /// Endpoint and timeout values below are resolved once in the constructor and are not
        /// changed afterwards in this class.
        /// </summary>
        protected string UrlAvailProGetHotelReservations { get; set; }
        protected string UrlAvailProSendReservationsConfirmation { get; set; }
        private int TimeOutPullReservations { get; set; }
        private int TimeOutConfirmationReservations { get; set; }
        protected string PmsConfirmNumber = "PmsConfirmNumber";

        /// <summary>
        /// Resolves the two endpoint URLs and the two timeouts. A per-hotel value wins when it is
        /// present, and for URLs also non-empty; otherwise the channel default from
        /// defaultConfigurations is used.
        /// </summary>
        public CHN_AvailProImport(HotelChannel hotel, ChannelConfigurationDefault defaultConfigurations, DateTime dateTimeNow, string lblVersion, string version)
            : base(hotel, dateTimeNow, lblVersion, version)
        {
            // Start empty so that a null or empty SpecificUrls dictionary falls through to the
            // defaults below.
            string urlAvailProGetHotelReservations = string.Empty;
            string urlAvailProSendReservationsConfirmation = string.Empty;            
            if (hotel.SpecificUrls != null && hotel.SpecificUrls.Any())
            {
                // TryGetValue leaves the out value null when the key is absent, and IsNullOrEmpty
                // then treats it the same as a missing entry.
                hotel.SpecificUrls.TryGetValue(ExternalChannelsCommon.EUrlType.GetPullReservations, out urlAvailProGetHotelReservations);
                hotel.SpecificUrls.TryGetValue(ExternalChannelsCommon.EUrlType.ConfirmNewReservationsPull, out urlAvailProSendReservationsConfirmation);
            }
            UrlAvailProGetHotelReservations = !string.IsNullOrEmpty(urlAvailProGetHotelReservations) ? urlAvailProGetHotelReservations : defaultConfigurations.UrlGetReservations;            
            UrlAvailProSendReservationsConfirmation = !string.IsNullOrEmpty(urlAvailProSendReservationsConfirmation) ? urlAvailProSendReservationsConfirmation : defaultConfigurations.UrlReservationsConfirmation;
            // The hotel timeouts are nullable; a null value falls back to the channel default.
            TimeOutConfirmationReservations = hotel.TimeOutConfirmationReservations ?? defaultConfigurations.TimeOutConfirmationReservations;
            TimeOutPullReservations = hotel.PullReservationsTimeOut ?? defaultConfigurations.TimeOutPullReservations;
        }

        /// <summary>
        /// Deserializes a raw retrieval response string into a BookingRetrievalRS by encoding it as
        /// UTF-8 bytes and reading them from a memory stream. Unlike DeserializeObject, it does not
        /// look for failure items in the result.
        /// </summary>
        public override object GetReservationsXMLObject(string responseObj)
        {
            object RetrievalObject1 = null;
            XmlSerializer serializer1 = new XmlSerializer(typeof(BookingRetrievalRS));
            System.Text.UTF8Encoding encoding = new System.Text.UTF8Encoding();
            if (serializer1 != null)
            {
                MemoryStream mem = new MemoryStream(encoding.GetBytes(responseObj));
                XmlTextWriter xw = new XmlTextWriter(mem, System.Text.Encoding.UTF8);
                RetrievalObject1 = serializer1.Deserialize(mem);                
            }
            return RetrievalObject1;
        }

        /// <summary>
        /// Holds the last batch passed to CreateReservationList; BuildBookingConfirmationObject
        /// searches it to acknowledge bookings whose conversion failed.
        /// </summary>
        private BookingRetrievalRS bookingRetrievalRS = null;
        /// <summary>
        /// Posts a retrieval request carrying the channel credentials and the hotel's channel code.
        /// Any error text is logged, but success is decided only by whether a response object came
        /// back, not by the error text.
        /// </summary>
        protected override bool BookingRetrieveCommunication(out object retrievalResponse, out string error, out ECode errorCode)
        {
            retrievalResponse = null;
            errorCode = ECode.None;
            var requestObj = new BookingRetrievalRQ();
            requestObj.authentication = new Authentication { login = this.GetComunicationUser(), password = this.GetComunicationPassword() };
            // With both Specified flags false, XmlSerializer leaves the from and to elements out,
            // so the request carries no date range.
            requestObj.bookings = new BookingsRQ { hotelId = this._hotel.ChannelHotelCode, fromSpecified = false, toSpecified = false };
            var response = HTTPPost(UrlAvailProGetHotelReservations, TimeOutPullReservations, requestObj, ChannelComunicationBase.EPostType.BookingRetrievalRQ, out retrievalResponse, out error, out errorCode);
            if (!string.IsNullOrEmpty(error))
            {
                GeneralLog.TraceError(error, (Exception)null);
            }
            return retrievalResponse != null;
        }
        /// <summary>
        /// Serializer for the internal reservation type rather than for the channel's XML messages.
        /// </summary>
        public override XmlSerializer CreateSerializer()
        {
            return new XmlSerializer(typeof(ChannelReservationInformation));
        }

        /// <summary>
        /// Serializes a retrieval response object back into an XML string, writing into a memory
        /// stream and then reading the stream out as text.
        /// </summary>
        protected override string CreateChannelResponseSerializer(object responseObj)
        {
            XmlSerializer serializer = null;
            serializer = new XmlSerializer(typeof(BookingRetrievalRS));

            MemoryStream stream = new MemoryStream();
            serializer.Serialize(stream, responseObj);
            // Rewinds after writing; without this, ReadToEnd would start at the end of the stream
            // and return an empty string.
            stream.Position = 0;
            StreamReader reader = new StreamReader(stream);
            var stringResp = reader.ReadToEnd();
            return stringResp;
        }

        /// <summary>
        /// Flags a record whose adult, child and baby counts add up to zero or less. It sets the
        /// code only when no earlier check has failed, so the first error found is the one kept.
        /// </summary>
        protected virtual void CheckGuestTypeConversion(ChannelReservationInformation reseObj)
        {
            if (reseObj.NumAdults + reseObj.NumChilds + reseObj.NumBabies <= 0)
            {
                if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)
                    reseObj.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidGuestCountInformation;
            }
        }
        /// <summary>
        /// Runs the base checks, then each channel check in turn. Every step runs only while
        /// ErrorCode is still None, so the first failing check decides the code and the later
        /// checks are skipped.
        /// </summary>
        protected override void CheckReservationConversions(ChannelReservationInformation reseObj)
        {
            base.CheckReservationConversions(reseObj);

            if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)
                CheckMarketSegmentConversion(reseObj);

            if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)
                CheckMarketSourceConversion(reseObj);

            if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)
                CheckGuestTypeConversion(reseObj);

            // Credit Card
            if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)
                CheckCreditCardConversion(reseObj);
            
            // Services (Included and not included... process after price calculated)
            if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)
                CheckServicesConversion(reseObj, reseObj.Services);
        }
        /// <summary>
        /// Converts by underlying numeric value, not by member name, so the result matches only
        /// where both enums give the same number to the same meaning.
        /// </summary>
        private ExternalChannelsCommon.EAccountType GetNHAccount(RateGainMessages.EAccountType serviceAccountType)
        {
            return (ExternalChannelsCommon.EAccountType)((UInt16)serviceAccountType);
        }
        /// <summary>
        /// Same numeric cast as above, with no name-based mapping.
        /// </summary>
        private PMSRatePlans GetNHType(RateGainMessages.PMSRatePlans serviceType)
        {
            return (PMSRatePlans)((UInt16)serviceType);
        }

        /// <summary>
        /// Maps the channel meal-plan codes to the internal plans by name. Any value not listed
        /// here falls back to RoomOnly.
        /// </summary>
        private PMSRatePlans GetPMSRatePlan(RateGainMessages.PMSRatePlans ratePlan)
        {
            switch (ratePlan)
            {
                case RateGainMessages.PMSRatePlans.RO:
                    return PMSRatePlans.RoomOnly;
                case RateGainMessages.PMSRatePlans.BB:
                    return PMSRatePlans.BedBreakfast;
                case RateGainMessages.PMSRatePlans.HB:
                    return PMSRatePlans.HalfBoard;
                case RateGainMessages.PMSRatePlans.FB:
                    return PMSRatePlans.FullBoard;
                case RateGainMessages.PMSRatePlans.AI:
                    return PMSRatePlans.AllInclusive;
                default:
                    return PMSRatePlans.RoomOnly;
            }
        }

        /// <summary>
        /// Maps one channel extra to a ServiceInformation priced per unit, not per person. Any
        /// exception while reading the extra returns null together with the invalid-service error
        /// code, which the caller turns into a thrown failure.
        /// </summary>
        private ServiceInformation BuildService(BookingRoomExtra channelService, out ChannelReservationInformation.EError error)
        {
            ServiceInformation service = new ServiceInformation();
            error = ChannelReservationInformation.EError.None;
            try
            {
                service.ChannelServiceCode = channelService.extraCode;
                service.PriceByPersons = false;
                service.Date = channelService.from.Date;
                // Per-stay extras count as one day. Other extras count both end days, so a from
                // and to on the same day is 1.
                if (channelService.pricingType == ExtraPricingType.PerStay)
                    service.DaysCount = 1;
                else
                    service.DaysCount = (channelService.to.Date - channelService.from.Date).Days + 1;
                // The channel unit price is stored as the after-tax price, rounded for display to
                // two decimal places.
                service.PriceAfterTax = channelService.unitPrice;
                service.DecimalPlaces = 2;
                service.Quantity = channelService.quantity;
                // The pricing-type name goes into Comments, so the record still shows how the
                // channel priced the extra.
                service.Comments = channelService.pricingType.ToString();
            }
            catch (Exception)
            {
                error = ChannelReservationInformation.EError.ChannelReservationInvalidServiceInformation;
                service = null;
            }
            return service;
        }

        /// <summary>
        /// Rebuilt on every CreateChannelReservationInformation call. CreateReservationList stores
        /// this same dictionary instance under the booking's confirm number right after the call,
        /// so a new instance per booking keeps one booking's rooms from leaking into another's.
        /// </summary>
        private Dictionary<string, AvialProRoomsInfo> _reservationsByChannelRoomId = null;
        /// <summary>
        /// Converts one booking into one record per room that has stays, each cloned from a shared
        /// header record. On any failure, the list is replaced by that single header carrying the
        /// error code and message, and the room map is cleared, so callers get either all room
        /// records or one error record.
        /// </summary>
        private List<ChannelReservationInformation> CreateChannelReservationInformation(VellaRel.Booking hotelReservation)
        {
            _reservationsByChannelRoomId = new Dictionary<string, AvialProRoomsInfo>();
            List<ChannelReservationInformation> reservations = new List<ChannelReservationInformation>();
            ChannelReservationInformation currentRese = new ChannelReservationInformation(_hotel);
            currentRese.ErrorCode = ChannelReservationInformation.EError.None;
            currentRese.ChannelHotelCode = _hotel.ChannelHotelCode;
            currentRese.ChannelHotelName = _hotel.ChannelHotelName;
            BuildRateInformation buildRate = null;
            Dictionary<string, BuildRateInformation> buildRates = null;
            string currentChannelRateCode;
            CustomerInformation guest = null;
            int guestsAdults;
            int guestsChilds;
            int guestsBabies;
            decimal totalServicesIncluded = 0;
            decimal totalRoomPrices = 0;
            // The booking total, kept unchanged as the target when room prices are redistributed
            // further down.
            decimal totalRoomPricesValueToBeSearchedInAllNhRooms  = hotelReservation.totalAmount;
            ServiceInformation service;
            ChannelReservationInformation.EError error = ChannelReservationInformation.EError.None;
            DateTime dayTime;
            RatesInformation rate;
            List<ReservationPayment> payments;
            ReservationPayment payment;
            try
            {
                currentChannelRateCode = string.Empty;
                // Channel amounts are marked as not including taxes.
                currentRese.InformedTaxes = ExternalChannelsCommon.TaxesValueType.TaxesNotIncluded;
                guest = null;
                if (hotelReservation.customer != null)
                {
                    // One CustomerInformation object serves as both the primary customer and the
                    // reservation contact (set further down), and room guests matching it by name
                    // reuse that same object.
                    guest = new CustomerInformation { PrimaryIndicator = true };
                    guest.GuestName = hotelReservation.customer.firstName;
                    guest.GuestLastName = hotelReservation.customer.lastName;

                    if (hotelReservation.customer.contact != null)
                    {
                        guest.Email = hotelReservation.customer.contact.email;
                        guest.Telephone = hotelReservation.customer.contact.phone;
                        guest.Fax = hotelReservation.customer.contact.fax;
                        if (hotelReservation.customer.contact.address != null)
                        {
                            guest.PostalCode = hotelReservation.customer.contact.address.postalCode;
                            guest.Address = hotelReservation.customer.contact.address.Value;
                            // The city is appended to the address after a space, only when the
                            // city is present.
                            guest.Address += string.IsNullOrEmpty(hotelReservation.customer.contact.address.city) ? string.Empty : " " + hotelReservation.customer.contact.address.city;
                            // The country code is upper-cased, and it becomes empty when the
                            // channel sends none.
                            guest.NhCountryCode = !string.IsNullOrEmpty(hotelReservation.customer.contact.address.country) ? hotelReservation.customer.contact.address.country.ToUpper(): string.Empty;
                        }
                    }
                    // RESERVATION DATA (Credit Card)
                    try
                    {
                        // Card data is taken only when the channel sends a card and the hotel's
                        // card integration type is not None.
                        if (hotelReservation.customer.creditCard != null && _hotel.CreditCardIntegrationType != ExternalChannelsCommon.EBookingCreditCardIntegrationType.None)
                        {
                            currentRese.CreditCardInformation = new CreditCardInformation();
                            if (hotelReservation.customer.creditCard.cardTypeSpecified)
                                currentRese.CreditCardInformation.ChannelCreditCardCode = hotelReservation.customer.creditCard.cardType.ToString();
                            currentRese.CreditCardInformation.CreditCardNumber = hotelReservation.customer.creditCard.number;
                            // A missing card number throws here. The catch below sets the card
                            // error code and rethrows, and because the code is no longer None, the
                            // outer handler keeps it.
                            if(string.IsNullOrEmpty(currentRese.CreditCardInformation.CreditCardNumber))
                                throw new Exception(string.Format("Invalid credit card information"));
                            currentRese.CreditCardInformation.CreditCardName = hotelReservation.customer.creditCard.cardHolder;
                            if (!string.IsNullOrEmpty(hotelReservation.customer.creditCard.expiryDate))
                            {
                                try {
                                    // Expects the year in characters 0 to 3 and the month in
                                    // characters 5 and 6, then stores the last day of that month.
                                    // Example: "2027-03" gives year 2027 and month 3, so 1 Mar
                                    // 2027 plus one month minus one day is 31 Mar 2027.
                                    string creditCardDate = hotelReservation.customer.creditCard.expiryDate.PadLeft(7, '0');
                                    int mm = int.Parse(creditCardDate.Substring(5, 2));
                                    int yyyy = int.Parse(creditCardDate.Substring(0, 4));
                                    var expirationDate = new DateTime(yyyy, mm, 1);
                                    expirationDate = expirationDate.AddMonths(1);
                                    expirationDate = expirationDate.AddDays(-1);
                                    currentRese.CreditCardInformation.CreditCardExpirationDate = expirationDate.Date;
                                }
                                catch (Exception)
                                {
                                    // An unparseable expiry leaves the date null instead of
                                    // failing the whole booking.
                                    currentRese.CreditCardInformation.CreditCardExpirationDate = null;
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        currentRese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidCreditCardInformation;
                        currentRese.ErrorMsg = ex.Message;
                        throw ex;
                    }
                    // The customer comment is appended after a space to whatever comments already
                    // exist.
                    if(!string.IsNullOrEmpty(hotelReservation.customer.comment))
                        currentRese.Comments = currentRese.Comments + " " + hotelReservation.customer.comment;
                    currentRese.PrimaryCustomer = guest;
                    currentRese.ReservationContact = guest;
                }
                currentRese.DateUpdate = DateTimeNow;
                currentRese.ChannelReseCode = hotelReservation.id;
                // A fresh hex GUID per booking. CreateReservationList keys this booking's room map
                // by the first record's confirm number, and the confirmation step looks the map up
                // by that same number.
                currentRese.ChannelMessageConfirmNumber = GalreNex.GuidExt.ToHex(Guid.NewGuid());
                currentRese.ChannelCurrencyCode = hotelReservation.currency;
                // The code is checked only after it has been assigned, so the error record still
                // carries the other header fields already set.
                if (string.IsNullOrEmpty(currentRese.ChannelReseCode))
                {
                    currentRese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationsInvalidReservationCode;
                    throw new Exception(string.Format("Invalid channel reservation code"));
                }
                // Reservation Date
                try
                {
                    // Creation time must include milliseconds and modification time must not; if
                    // either string does not match its format, the booking fails with the date
                    // error code.
                    currentRese.ChannelReseDateTime = DateTime.ParseExact(hotelReservation.date, "yyyy-MM-ddTHH:mm:ss.fff", CultureInfo.InvariantCulture);
                    currentRese.ChannelReseModifyDateTime = DateTime.ParseExact(hotelReservation.lastModificationDate, "yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture);
                }
                catch (Exception ex)
                {
                    currentRese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidReservationDate;
                    currentRese.ErrorMsg = ex.Message;
                    throw ex;
                }
                // Check date
                if (currentRese.ChannelReseDateTime != null
                    && _hotel.ActivationDate != null
                    && currentRese.ChannelReseDateTime.Value.CompareTo(_hotel.ActivationDate.Value) < 0)
                    currentRese.Comments = string.Format("ATENTION: Creation date ({0}) before interface channel activation, can be a modification.", currentRese.ChannelReseDateTime.Value.ToString()) + (!string.IsNullOrEmpty(currentRese.Comments) ? " " + currentRese.Comments : string.Empty);
                // Reservation Type                
                if (hotelReservation.rooms != null && hotelReservation.rooms.Any())
                {
                    // The booking is NEW only when every room has status Create. Any other room status,
                    // cancelled rooms included, makes it a modification.
                    if (hotelReservation.rooms.All(x => x.status == BookingRoomStatusCode.Create))
                        currentRese.ChannelReseType = ExternalChannelsCommon.EReseType.New;
                    else
                        currentRese.ChannelReseType = ExternalChannelsCommon.EReseType.Modified;
                    // Keeps the type as the channel reported it, separate from ChannelReseType.
                    currentRese.ChannelReseTypeInformedByChannel = currentRese.ChannelReseType;
                }
                else
                {
                    currentRese.ErrorCode = ChannelReservationInformation.EError.ChannelInvalidRoomStayInformation;
                    throw new Exception(string.Format("Invalid room stay information (no room stays)"));
                }
                currentRese.ChannelGroupTotalPriceAfterTax = hotelReservation.totalAmount;
                currentRese.ChannelMarketOriginCode = hotelReservation.originId;
                currentRese.ChannelPrimaryCode = hotelReservation.originId;
                currentRese.ExtranetName = hotelReservation.origin;
                currentRese.ExtranetID = hotelReservation.distributorId;
                // The distributor id becomes the voucher only for the two original-code voucher
                // types and only when it is present; the origin name is added to the description
                // after a space.
                if ((_hotel.BookingVoucherType == ExternalChannelsCommon.EBookingVoucherType.OriginalCode || _hotel.BookingVoucherType == ExternalChannelsCommon.EBookingVoucherType.OriginalCodeAndPromotion)
                    && !string.IsNullOrEmpty(hotelReservation.distributorId))
                {
                    currentRese.PMSVoucher = hotelReservation.distributorId;
                    currentRese.PMSVoucherDescription = hotelReservation.distributorId + (string.IsNullOrEmpty(hotelReservation.origin) ? string.Empty : " " + hotelReservation.origin);
                }
                // The channel's paid amount is recorded only as a deposit comment, not as a
                // payment.
                currentRese.AddDepositPaymentsComments("Channel paidAmount: " + hotelReservation.paidAmount.ToString());
                if (hotelReservation.distributor != null && hotelReservation.distributor.Comments != null && hotelReservation.distributor.Comments.Any())
                {
                    // Distributor comments are joined with spaces and appended directly to the
                    // existing comments.
                    currentRese.Comments += string.Join(" ", hotelReservation.distributor.Comments.Select(x => x.Value));
                }
                var guestCount = hotelReservation.rooms.Where(x => x.guests != null && x.guests.Any()).Sum(y => y.guests.Length);
                // Starts at the booking's pax count; each room subtracts its adults and children,
                // but not babies. Example: pax 5 and two rooms of 2 adults leave 1, which is later
                // added to the last room's adults.
                var reserveGuestsCount = hotelReservation.paxCount;
                // Running remainder: starts at the booking total, and each stay's amount and each
                // included extra is subtracted from it. Example: total 300, a stay of 2 nights at
                // 140 and an included extra of 15 leave 5, which is handled after the loop.
                decimal currentRoomPrice = hotelReservation.totalAmount;
                bool changePriceCalculated = false;
                List<ServiceInformation> servicesIncluded = null;
                if (hotelReservation.rooms != null && hotelReservation.rooms.Where(x => x.stays != null && x.stays.Any()).Any())
                {
                    // Only rooms that have stays get a record; a room without stays produces none
                    // here.
                    foreach (BookingRoom roomstayEntry in hotelReservation.rooms.Where(x => x.stays != null && x.stays.Any()))
                    {
                        // Restart price.
                        changePriceCalculated = false;
                        // Reset for every room, so buildRates holds only the current room's entry
                        // and the loop further down handles just that room.
                        buildRates = new Dictionary<string, BuildRateInformation>();
                        servicesIncluded = null;
                        // Each room record starts as a copy of the header, so booking-level fields
                        // such as the codes, dates, contact and comments are carried into every
                        // room.
                        ChannelReservationInformation roomRese = currentRese.CloneChannelReservationInformation();
                        #region Services Included
                        if (roomstayEntry.extras != null)
                        {
                            servicesIncluded = new List<ServiceInformation>();
                            // Only extras marked inclusive == 1 become included services here; the
                            // other extras are not read by this loop.
                            foreach (BookingRoomExtra extraEntry in roomstayEntry.extras.Where(x => x.inclusive == 1))
                            {
                                service = BuildService(extraEntry, out error);
                                if (error != ChannelReservationInformation.EError.None)
                                {
                                    // The error is set on the header record, because the outer
                                    // handler returns the header alone on failure.
                                    currentRese.ErrorCode = error;
                                    throw new Exception(string.Format("Invalid service information"));
                                }
                                // If amounts are negative, error.
                                if ((service.PriceAfterTax ?? 0) < 0)
                                {
                                    currentRese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidServicePrice;
                                    throw new Exception(string.Format("Invalid service price"));
                                }
                                servicesIncluded.Add(service);
                            }
                        }
                        #endregion
                        #region Guests
                        var customers = new List<CustomerInformation>();
                        // Only guests with both a first and a last name are taken. A guest whose
                        // names equal the contact's reuses the contact object instead of getting a
                        // new one.
                        if (roomstayEntry.guests != null && roomstayEntry.guests.Where(x => !string.IsNullOrEmpty(x.firstName) && !string.IsNullOrEmpty(x.lastName)).Any())
                        {
                            foreach (BookingRoomGuest bookingGuest in roomstayEntry.guests.Where(x => !string.IsNullOrEmpty(x.firstName) && !string.IsNullOrEmpty(x.lastName)))
                            {
                                if (currentRese.ReservationContact.GuestName == bookingGuest.firstName
                                    && currentRese.ReservationContact.GuestLastName == bookingGuest.lastName)
                                {
                                    customers.Add(currentRese.ReservationContact);
                                }
                                else
                                {
                                    customers.Add(new CustomerInformation() { GuestName = bookingGuest.firstName, GuestLastName = bookingGuest.lastName });
                                }
                            }
                        }
                        if (customers.Any())
                        {
                            roomRese.Customers.AddRange(customers);
                        }
                        else
                            roomRese.Customers.Add(currentRese.PrimaryCustomer);
                        if (!roomRese.Customers.Any())
                        {
                            currentRese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationNoGuestInformation;
                            throw new Exception("No guest information");
                        }
                        // Guests are counted by ageRange against the ADULT, CHILD and BABY codes;
                        // a guest with any other value is not counted.
                        guestsAdults = (roomstayEntry.guests != null ? roomstayEntry.guests.Where(x => x.ageRange == ADULT).Count() : 0);
                        guestsChilds = (roomstayEntry.guests != null ? roomstayEntry.guests.Where(x => x.ageRange == CHILD).Count() : 0);
                        guestsBabies = (roomstayEntry.guests != null ? roomstayEntry.guests.Where(x => x.ageRange == BABY).Count() : 0);
                        // When no guest matches any age code, the room defaults to one adult so
                        // that it is never empty.
                        if ((guestsAdults) + (guestsChilds) + (guestsBabies) > 0)
                        {

                            roomRese.NumAdults = guestsAdults;
                            roomRese.NumChilds = guestsChilds;
                            roomRese.NumBabies = guestsBabies;
                        }
                        else
                        {
                            roomRese.NumAdults = 1;
                            roomRese.NumChilds = 0;
                            roomRese.NumBabies = 0;
                        }
                        reserveGuestsCount -= (roomRese.NumAdults + roomRese.NumChilds);
                        #endregion
                        // So, we have reservation information preloaded.
                        // Now we have to create all rates (by day).
                        roomRese.ChannelRoomTypeCode = roomstayEntry.id;
                        buildRate = new BuildRateInformation() { Rese = roomRese, RoomCount = 1 };
                        buildRates.Add(roomstayEntry.id, buildRate);
                        try
                        {
                            // Create price per day.
                            foreach (var roomstay in roomstayEntry.stays)
                            {
                                DateTime checkIn = roomstay.from.Date;
                                DateTime checkOut = roomstay.to.Date;
                                // MinDate starts at DateTime.MaxValue and MaxDate at
                                // DateTime.MinValue, so the first stay sets both bounds and later
                                // stays can only widen them.
                                if (checkIn.Date < buildRate.MinDate)
                                    buildRate.MinDate = checkIn;
                                if (checkOut.Date > buildRate.MaxDate)
                                    buildRate.MaxDate = checkOut;
                                // Stays with no rate code are grouped under the RATEUNKNOWN key.
                                currentChannelRateCode = !string.IsNullOrEmpty(roomstay.rateCode) ? roomstay.rateCode : RATEUNKNOWN;
                                rate = null;
                                // Stays sharing a rate code add their price ranges to one
                                // RatesInformation for the room.
                                buildRate.Rese.Rates.TryGetValue(currentChannelRateCode, out rate);
                                if (rate == null)
                                {
                                    rate = new RatesInformation();
                                    buildRate.Rese.Rates.Add(currentChannelRateCode, rate);
                                    rate.ChannelRatePlanCode = currentChannelRateCode;
                                }

                                int difDays;

                                // Nights between from and to, with a same-day stay counted as 1.
                                // Example: from 1 May to 4 May is 3 nights, so unitPrice 100 with
                                // quantity 1 takes 300 off the remainder.
                                if (!roomstay.from.Date.Equals(roomstay.to.Date))
                                    difDays = (roomstay.to.Date - roomstay.from.Date).Days;
                                else
                                    difDays = 1;

                                currentRoomPrice = currentRoomPrice - (roomstay.unitPrice * roomstay.quantity * difDays);

                                totalRoomPrices +=   (roomstay.unitPrice * roomstay.quantity * difDays);

                                // Create per day.
                                dayTime = roomstay.from.Date;
                                // Adds one entry per night, from the first night up to but not
                                // including the to date, so a same-day stay adds no entry here.
                                while (dayTime < roomstay.to.Date)
                                {
                                    try
                                    {
                                        // Dictionary.Add throws on a date that is already present,
                                        // so two stays covering the same night end the booking
                                        // with the duplicate-day error.
                                        roomRese.ChannelRoomPriceDate.Add(dayTime, roomstay.unitPrice);
                                    }
                                    catch (Exception)
                                    {
                                        currentRese.ErrorCode = ChannelReservationInformation.EError.ChannelDuplicatePriceDayInformation;
                                        currentRese.ErrorMsg = string.Format("Duplicate price for day {0}", dayTime.Date.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture));
                                        throw new Exception(currentRese.ErrorMsg);                                        
                                    }
                                    // The record's price adds unitPrice once per night, whatever
                                    // the stay's quantity.
                                    roomRese.ResePriceValue += roomstay.unitPrice;
                                    dayTime = dayTime.AddDays(1);
                                }
                                List<PriceDate> priceDates = rate.Prices;

                                // ToDate is the last night, one day before the channel's to date.
                                priceDates.Add(new PriceDate()
                                {
                                    FromDate = roomstay.from.Date,
                                    ToDate = roomstay.to.Date.AddDays(-1),
                                    Price = roomstay.unitPrice
                                });
                            }
                            // Sets check-in and check-out from the widest stay bounds of this
                            // room.
                            foreach (var currentRoomPricesMinDate in buildRates)
                            {
                                currentRoomPricesMinDate.Value.Rese.CheckIn = currentRoomPricesMinDate.Value.MinDate.Date;
                                currentRoomPricesMinDate.Value.Rese.CheckOut = currentRoomPricesMinDate.Value.MaxDate.Date;
                                dayTime = currentRoomPricesMinDate.Value.MinDate;
                                int days;
                                if (!currentRoomPricesMinDate.Value.Rese.CheckOut.Date.Equals(currentRoomPricesMinDate.Value.Rese.CheckIn.Date))
                                    days = (currentRoomPricesMinDate.Value.Rese.CheckOut.Date - currentRoomPricesMinDate.Value.Rese.CheckIn.Date).Days;
                                else
                                    days = 1;
                                // The nights between check-in and check-out must equal the number
                                // of priced days, so a gap between stays fails. Example: stays 1–3
                                // May and 4–6 May span 5 nights but price only 4, which raises the
                                // price-information error.
                                if (days != currentRoomPricesMinDate.Value.Rese.ChannelRoomPriceDate.Count)
                                {
                                    currentRese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidPriceInformation;
                                    throw new Exception("Invalid room rate data");
                                }

                                #region Services Included
                                // changePriceCalculated ensures the room's included services are
                                // attached and subtracted only once per room.
                                if (servicesIncluded != null
                                    && servicesIncluded.Any()
                                    && !changePriceCalculated)
                                {
                                    changePriceCalculated = true;
                                    foreach (ServiceInformation service1 in servicesIncluded)
                                    {
                                        // The service must start and end within check-in and
                                        // check-out. Example: check-in 1 May and check-out 4 May
                                        // with a service from 1 May and DaysCount 3 ends on 4 May
                                        // and passes; a DaysCount of 4 ends on 5 May and fails.
                                        DateTime serviceDateEnd = service1.Date.Date.AddDays(service1.DaysCount);
                                        if (service1.Date.Date < currentRoomPricesMinDate.Value.Rese.CheckIn.Date
                                            || service1.Date.Date > currentRoomPricesMinDate.Value.Rese.CheckOut.Date
                                            || serviceDateEnd.Date < currentRoomPricesMinDate.Value.Rese.CheckIn.Date
                                            || serviceDateEnd.Date > currentRoomPricesMinDate.Value.Rese.CheckOut.Date)
                                        {
                                            currentRese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidServiceDate;
                                            throw new Exception("Invalid service date");
                                        }

                                        // Each included service counts price × days × quantity,
                                        // both in the services total and off the remaining price.
                                        totalServicesIncluded += (service1.PriceAfterTax ?? 0) * service1.DaysCount * service1.Quantity;
                                        currentRoomPrice -= (service1.PriceAfterTax ?? 0) * service1.Quantity * service1.DaysCount;
                                        currentRoomPricesMinDate.Value.Rese.Services.Add(service1);
                                    }
                                }
                                #endregion
                                // Room record codes number the rooms in order: "1", "2", and so
                                // on.
                                currentRoomPricesMinDate.Value.Rese.ChannelRoomReseCode = (reservations.Count+1).ToString();
                                AvialProRoomsInfo _reservationsByChannelRoom;
                                // Records are grouped by the channel room's uniqueId; the
                                // confirmation step sends one line per key.
                                _reservationsByChannelRoomId.TryGetValue(roomstayEntry.uniqueId, out _reservationsByChannelRoom);
                                if (_reservationsByChannelRoom == null)
                                {
                                    _reservationsByChannelRoom = new AvialProRoomsInfo { AvailProRoom = roomstayEntry, ReservationsByChannelRoomId = new List<ChannelReservationInformation>() };
                                    _reservationsByChannelRoomId.Add(roomstayEntry.uniqueId, _reservationsByChannelRoom);
                                }
                                _reservationsByChannelRoom.ReservationsByChannelRoomId.Add(currentRoomPricesMinDate.Value.Rese);
                                reservations.Add(currentRoomPricesMinDate.Value.Rese);
                            }
                        }
                        catch (Exception ex)
                        {
                            // Any failure while pricing a room sets the header's code to the
                            // generic invalid-data code, replacing any code set above, and then
                            // rethrows to the outer handler.
                            currentRese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationsInvalidData;
                            currentRese.ErrorMsg = ex.Message;
                            throw ex;
                        }
                    }
                }
                // In a mixed booking, each cancelled room is mapped to the first room record, so
                // its acknowledgment carries that record's internal code. A cancelled room that
                // also had stays already has its own record and gets this one appended as well.
                if (hotelReservation.rooms != null && hotelReservation.rooms.Where(x => x.status == BookingRoomStatusCode.Cancel).Any())
                {
                    foreach (BookingRoom roomstayEntry in hotelReservation.rooms.Where(x=>x.status == BookingRoomStatusCode.Cancel))
                    {
                        AvialProRoomsInfo _reservationsByChannelRoom;
                        _reservationsByChannelRoomId.TryGetValue(roomstayEntry.uniqueId, out _reservationsByChannelRoom);
                        if (_reservationsByChannelRoom == null)
                        {
                            _reservationsByChannelRoom = new AvialProRoomsInfo { AvailProRoom = roomstayEntry, ReservationsByChannelRoomId = new List<ChannelReservationInformation>() };
                            _reservationsByChannelRoomId.Add(roomstayEntry.uniqueId, _reservationsByChannelRoom);
                        }
                        _reservationsByChannelRoom.ReservationsByChannelRoomId.Add(reservations[0]);
                    }
                }
                payments = new List<ReservationPayment>();
                payment = null;
                if (hotelReservation.payment != null && hotelReservation.payment.psp != null)
                {
                    // Only a positive online payment becomes a ReservationPayment, typed as a card
                    // payment in the booking currency.
                    if (hotelReservation.payment.psp.amount > 0
                        && hotelReservation.payment.psp.paymentType == VellaRel.EPaymentType.OnlinePayment)
                    {
                        payment = new ReservationPayment();
                        payments.Add(payment);
                        payment.ChannelPaymentType = "OnlinePayment";
                        payment.PaymentType = ExternalChannelsCommon.EPaymentType.PaymentCard;
                        payment.ChannelPaymentReference = hotelReservation.payment.psp.reference;
                        payment.PaymentValue = hotelReservation.payment.psp.amount;
                        payment.ChannelCurrency = hotelReservation.currency;
                    }
                    // Payments hang only on the first room record. The list is assigned whenever a
                    // psp block exists, even if it is empty because the amount is not positive or
                    // the type is not an online payment.
                    reservations[0].GeneralReservationPayments = payments;
                }
                ChannelReservationInformation lastRese = null;
                if (reserveGuestsCount != 0)
                {
                    // Adjust adults count to last stay.
                    lastRese = reservations[reservations.Count - 1];
                    // The pax remainder can be positive or negative, so the last room's adults can
                    // go up or down. The warning records that the count was adjusted.
                    lastRese.NumAdults += reserveGuestsCount;
                    lastRese.AddWarning(new IntegrationWarning { Code = ChannelReservationInformation.EError.PersonsByRoomAdjustedByIntegrationService });
                }
                // A mismatch of at most 0.01 either way is absorbed by the last day of the last
                // record. Larger mismatches depend on the hotel's configured action. Example:
                // total 300.00 with 299.99 priced leaves 0.01, which is adjusted.
                if (currentRoomPrice != 0)
                {
                    if (Math.Abs(currentRoomPrice) <= 0.01M)
                    {
                        lastRese = reservations[reservations.Count - 1];
                        AdjustLastDayOfReservation(lastRese, currentRoomPrice);
                        lastRese.Comments =  "Prices adjusted by integration service " + lastRese.Comments;
                    }
                    else
                    {
                        // Rescales every night across all room records in proportion to its
                        // channel price, so the sum matches the booking total. Example: total 300
                        // and nights of 100 and 100 become 150 and 150.
                        if (_hotel.ActionWhenPriceReservationError == ExternalChannelsCommon.EActionWhenPriceError.DistributeDifference)
                        {
                            decimal temporalValue = 0;
                            decimal temporalTotal = 0;
                            // Total nights across all records; used only when the priced total is
                            // zero, to split the booking total evenly. Example: 300 over 3 nights
                            // gives 100 per night.
                            int temporalDays = reservations.Where(x => x.ChannelRoomPriceDate != null).Sum(x => x.ChannelRoomPriceDate.Count());
                            foreach (ChannelReservationInformation reservation in reservations)
                            {
                                reservation.ResePriceValue = 0;
                                // Iterates a copy of the entries so that each night's price can be
                                // overwritten inside the loop.
                                foreach (var channelReservationPrice in reservation.ChannelRoomPriceDate.ToArray())
                                {
                                    if (totalRoomPrices == 0)
                                        temporalValue = Math.Round(((totalRoomPricesValueToBeSearchedInAllNhRooms) / (temporalDays)), 2);
                                    else
                                        temporalValue = Math.Round(((totalRoomPricesValueToBeSearchedInAllNhRooms) * channelReservationPrice.Value / (totalRoomPrices)), 2);
                                    temporalTotal += temporalValue;
                                    reservation.ChannelRoomPriceDate[channelReservationPrice.Key] = temporalValue;
                                    reservation.ResePriceValue += temporalValue;
                                }
                                reservation.Comments = "Prices adjusted by integration service " + reservation.Comments;
                            }
                            // The target includes included services, so the remainder goes onto
                            // the last day. Example: total 300, rescaled nights summing to 300 and
                            // services of 15 give 300 − 315 = −15 on the last day.
                            if (temporalTotal + totalServicesIncluded != totalRoomPricesValueToBeSearchedInAllNhRooms)
                            {
                                currentRoomPrice = hotelReservation.totalAmount - (temporalTotal + totalServicesIncluded);
                                lastRese = reservations[reservations.Count - 1];
                                AdjustLastDayOfReservation(lastRese, currentRoomPrice);
                                lastRese.Comments = "Prices adjusted by integration service " + lastRese.Comments;
                            }
                        }
                        else
                        {

                            // Without the distribute setting, a mismatch above 0.01 fails the
                            // booking.
                            currentRese.ErrorCode = ChannelReservationInformation.EError.ChannelInvalidRoomStayPriceInformation;
                            throw new Exception("Invalid room stay total price information");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // A specific code set earlier is kept; only an error with no code yet gets the
                // generic code and the exception message.
                if (currentRese.ErrorCode == ChannelReservationInformation.EError.None)
                {
                    currentRese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationsInvalidData;
                    currentRese.ErrorMsg = ex.Message;
                }
                // On failure, room records and the room map are discarded, so
                // CreateReservationList stores no map for this booking and the caller sees only
                // the header.
                reservations.Clear();
                _reservationsByChannelRoomId.Clear();
                reservations.Add(currentRese);
            }
            return reservations;
        }
        /// <summary>
        /// Fills a missing date with the check-in date, and then a missing DaysCount with the
        /// number of stay nights. For per-person pricing it multiplies by adults plus children and
        /// writes that price back. It returns price × quantity × days. Example: 10 per person, 2
        /// adults and 1 child, quantity 1 and 3 days store 30 and return 90.
        /// </summary>
        private decimal UpdateServiceInformation(ServiceInformation service, ChannelReservationInformation rese)
        {
            decimal serviceprice = service.PriceAfterTax ?? 0;
            if (service.Date == DateTime.MinValue)
            {
                service.Date = rese.CheckIn.Date;
                if (service.DaysCount == 0)
                    service.DaysCount = (rese.CheckOut.Date - rese.CheckIn.Date).Days;
            }
            if (service.PriceByPersons)
            {
                int guest = 0;
                foreach (var guests in rese.GuestCount)
                    if (guests.Key == AdultCode || guests.Key == ChildCode)
                        guest += guests.Value;
                serviceprice *= guest;
                service.PriceAfterTax = serviceprice;
            }
            serviceprice = serviceprice * service.Quantity * service.DaysCount;
            return serviceprice;
        }

        /// <summary>
        /// Two channel error codes have fixed texts; any other code returns the COMUNICATIONERROR
        /// constant.
        /// </summary>
        protected override string GetInternalErrorMessage(int errorCode)
        {
            switch (errorCode)
            {
                case 1001: return "Share-With Reservations";
                case 1002: return "Invalid date format";
            }
            return COMUNICATIONERROR;
        }
        /// <summary>
        /// Resets ListRese, ListReseIndex and the confirmation map for each batch, and keeps the
        /// batch for error acknowledgments. Bookings whose rooms are all cancelled become one
        /// cancel record; the others go through CreateChannelReservationInformation.
        /// </summary>
        protected override void CreateReservationList(object retrieval)
        {
            BookingRetrievalRS organizeReservationStay = (BookingRetrievalRS)retrieval;
            bookingRetrievalRS = (BookingRetrievalRS)retrieval;
            ListRese = new List<ChannelReservationInformation>();
            ListReseIndex = new Dictionary<int, int>();
            _reservationsByGeneratedChannelIdentifier = new Dictionary<string, Dictionary<string, AvialProRoomsInfo>>();
            if (organizeReservationStay.Items != null)
            {
                List<ChannelReservationInformation> Reservations;
                foreach (object reservation in organizeReservationStay.Items)
                {
                    if (reservation is BookingsRS)
                    {
                        BookingsRS bookingReservation = (BookingsRS)reservation;
                        if (bookingReservation.Bookings != null)
                        {
                            // Bookings with a null rooms array are skipped entirely: they get no
                            // record and no acknowledgment.
                            foreach (VellaRel.Booking hotelReservation in bookingReservation.Bookings.Where(x => x.rooms != null))
                            {
                                // All returns true for an empty rooms array, so a booking with an
                                // id and no rooms also takes this branch; its room map then stays
                                // empty and is not stored.
                                if (!string.IsNullOrEmpty(hotelReservation.id) && hotelReservation.rooms.All(x => x.status == BookingRoomStatusCode.Cancel))
                                {
                                    ChannelReservationInformation cancelRese = new ChannelReservationInformation(_hotel);
                                    cancelRese.ChannelReseType = ExternalChannelsCommon.EReseType.Cancelled;
                                    cancelRese.ChannelReseTypeInformedByChannel = cancelRese.ChannelReseType;
                                    cancelRese.ChannelHotelCode = _hotel.ChannelHotelCode;
                                    cancelRese.ChannelHotelName = _hotel.ChannelHotelName;
                                    cancelRese.ChannelRoomReseCode = "-1";
                                    cancelRese.DateUpdate = DateTimeNow;
                                    cancelRese.ChannelReseCode = hotelReservation.id;
                                    cancelRese.ChannelMessageConfirmNumber = GalreNex.GuidExt.ToHex(Guid.NewGuid());
                                    // The cancel time comes from the modification date. No handler
                                    // wraps this parse here, so a mismatched format throws out of
                                    // this method.
                                    cancelRese.ChannelReseDateTime = DateTime.ParseExact(hotelReservation.lastModificationDate, "yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture);
                                    Dictionary<string, AvialProRoomsInfo> cancelledRooms = new Dictionary<string, AvialProRoomsInfo>();
                                    AvialProRoomsInfo cancelledRoom;
                                    // Every room of the cancelled booking points at the same
                                    // cancel record. A repeated uniqueId would make Add throw.
                                    foreach (BookingRoom room in hotelReservation.rooms)
                                    {
                                        cancelledRoom = new AvialProRoomsInfo { AvailProRoom = room, ReservationsByChannelRoomId = new List<ChannelReservationInformation>() };
                                        cancelledRoom.ReservationsByChannelRoomId.Add(cancelRese);
                                        cancelledRooms.Add(room.uniqueId, cancelledRoom);
                                    }
                                    // ListReseIndex maps the starting position of a booking's
                                    // records in ListRese to how many records it has; a
                                    // cancellation has 1.
                                    ListReseIndex.Add(ListRese.Count, 1);
                                    ListRese.Add(cancelRese);
                                    if (cancelledRooms != null && cancelledRooms.Any())
                                        _reservationsByGeneratedChannelIdentifier.Add(cancelRese.ChannelMessageConfirmNumber, cancelledRooms);
                                }
                                else
                                {
                                    Reservations = CreateChannelReservationInformation(hotelReservation);
                                    // Example: with 3 records already in ListRese and 2 rooms in
                                    // this booking, the entry is (3, 2).
                                    ListReseIndex.Add(ListRese.Count, Reservations.Count);
                                    ListRese.AddRange(Reservations);
                                    // Stores this call's dictionary instance by reference under
                                    // the first record's confirm number. Failed bookings have an
                                    // empty map and are left out.
                                    if (_reservationsByChannelRoomId != null && _reservationsByChannelRoomId.Any())
                                        _reservationsByGeneratedChannelIdentifier.Add(Reservations[0].ChannelMessageConfirmNumber, _reservationsByChannelRoomId);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// For a converted booking, builds one confirmation per channel room with the stored status
        /// and a provider id. For a failed booking, rebuilds the lines from the raw batch with an
        /// "ERR_"-prefixed id. It returns null when building the failure lines throws.
        /// </summary>
        protected override object BuildBookingConfirmationObject(KeyValuePair<int, int> index)
        {
            BookingAcknowledgmentRQ requestObj = null;
            requestObj = new BookingAcknowledgmentRQ();
            requestObj.authentication = new Authentication { login = this.GetComunicationUser(), password = this.GetComunicationPassword() };
            requestObj.bookingConfirmations = new BookingConfirmation { hotelId = this._hotel.ChannelHotelCode };
            string currentProviderId;
            BookingRoomConfirmation bookingRoomConfirmation = null;
            List<BookingRoomConfirmation> bookingRoomConfirmations = new List<BookingRoomConfirmation>();
            if (ListRese[index.Key].ErrorCode == ChannelReservationInformation.EError.None)
            {
                Dictionary<string, AvialProRoomsInfo> roomsByChannelRoomId = null;
                // index.Key is the booking's first position in ListRese, and its confirm number is
                // the key stored by CreateReservationList.
                _reservationsByGeneratedChannelIdentifier.TryGetValue(ListRese[index.Key].ChannelMessageConfirmNumber, out roomsByChannelRoomId);
                if (roomsByChannelRoomId != null)
                {
                    foreach (var responseRoomConfirmation in roomsByChannelRoomId)
                    {
                        bookingRoomConfirmation = new BookingRoomConfirmation { id = ListRese[index.Key].ChannelReseCode, uniqueId = responseRoomConfirmation.Key, status = responseRoomConfirmation.Value.AvailProRoom.status };
                        // Cancelled entries report the channel's own booking code; all others
                        // report the internal code of the first record mapped to that room.
                        currentProviderId = responseRoomConfirmation.Value.ReservationsByChannelRoomId[0].ChannelReseTypeInformedByChannel == ExternalChannelsCommon.EReseType.Cancelled ? responseRoomConfirmation.Value.ReservationsByChannelRoomId[0].ChannelReseCode : responseRoomConfirmation.Value.ReservationsByChannelRoomId[0].NhReseCode;
                        bookingRoomConfirmation.providerId = currentProviderId;
                        bookingRoomConfirmations.Add(bookingRoomConfirmation);
                    }
                }
                // When no map is found, Bookings is set to an empty array.
                requestObj.bookingConfirmations.Bookings = bookingRoomConfirmations.ToArray();
            }
            else
            {
                
                GeneralLog.TraceInfo("Booking error: {0}, ReservationCode: {1}, ", ListRese[index.Key].ErrorCode.ToString(), ListRese[index.Key].ChannelReseCode);
                
                try
                {
                    // Finds the raw booking with the same channel code, so every one of its rooms
                    // can be acknowledged, even though no records were built for them.
                    var hotelreservation = bookingRetrievalRS.Items.Where(x => x is BookingsRS && ((BookingsRS)x).Bookings!= null && ((BookingsRS)x).Bookings.Any(y => y.id == ListRese[index.Key].ChannelReseCode)).FirstOrDefault();
                    if (hotelreservation != null)
                    {
                        VellaRel.Booking hotelReservation = ((BookingsRS)hotelreservation).Bookings.Where(x => x.id == ListRese[index.Key].ChannelReseCode).FirstOrDefault();
                        if (hotelReservation != null && hotelReservation.rooms != null && hotelReservation.rooms.Any())
                        {
                            foreach (var hotelRoom in hotelReservation.rooms)
                            {
                                bookingRoomConfirmation = new BookingRoomConfirmation { id = ListRese[index.Key].ChannelReseCode, uniqueId = hotelRoom.uniqueId, status = hotelRoom.status };
                                bookingRoomConfirmation.providerId = "ERR_" + ListRese[index.Key].ChannelReseCode;
                                bookingRoomConfirmations.Add(bookingRoomConfirmation);
                            }
                        }
                        // Set only when the booking is found; otherwise Bookings stays unset.
                        requestObj.bookingConfirmations.Bookings = bookingRoomConfirmations.ToArray();
                    }
                }
                catch (Exception ex)
                {
                    // A null request makes SendBookingConfirmation return true without posting.
                    requestObj = null;
                    GeneralLog.TraceVerbose("Build coffirmation error message error: {0}", ex.Message);                    
                }
            }
            return requestObj;

        }


        /// <summary>
        /// Posts the acknowledgment and treats it as confirmed only when the post succeeded with no
        /// error text and a response object, and, when the response has items, at least one
        /// SuccessType. A null request counts as done.
        /// </summary>
        protected override bool SendBookingConfirmation(object response, KeyValuePair<int, int> index)
        {
            if (response != null)
            {
                bool success = false;
                object responseObject = null;
                string communicationError = string.Empty;
                ECode code = ECode.None;
                // DeserializeObject maps this post type to the acknowledgment response type.
                ChannelComunicationBase.EPostType postType = ChannelComunicationBase.EPostType.NewBookingRQ;
                try
                {
                    
                    success = HTTPPost(UrlAvailProSendReservationsConfirmation, TimeOutConfirmationReservations, response, postType, out responseObject, out communicationError, out code);
                    if (success && string.IsNullOrEmpty(communicationError) && responseObject != null)
                    {                        
                        if (postType == ChannelComunicationBase.EPostType.NewBookingRQ || postType == ChannelComunicationBase.EPostType.ModifBookingRQ || postType == ChannelComunicationBase.EPostType.CancelBookingRQ)
                        {
                            BookingAcknowledgmentRS controlResponse = (BookingAcknowledgmentRS)responseObject;
                            if (controlResponse.Items != null)
                            {
                                // When Items is null, the result of the post decides success.
                                success = controlResponse.Items.Any(x => x is SuccessType);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Exceptions are logged, not propagated; success keeps whatever value it held
                    // when the exception occurred.
                    GeneralLog.TraceError("Exception while exporting rese number to external channel: ", ex);
                }
                return success;
            }
            return true;
        }
        /// <summary>
        /// Replays a saved request file against the retrieval endpoint using the retrieval post
        /// type; the output values are not used.
        /// </summary>
        public override bool ImportReservationsFromFile(string exportFile)
        {
            object RetrievalObject;
            string ResponseString;
            return HttpPostFromFile(exportFile, UrlAvailProGetHotelReservations, ChannelComunicationBase.EPostType.BookingRetrievalRQ, out RetrievalObject, out ResponseString);
        }

        /// <summary>
        /// Parses the reply with LoadXml first, so malformed XML throws before any typed
        /// deserialization. The post type selects the target type, and other post types return
        /// null. For retrieval replies, a FailureType item is raised as an exception instead of
        /// being returned.
        /// </summary>
        protected override object DeserializeObject(string responseObj, ChannelComunicationBase.EPostType postType)
        {
            XmlDocument xmlResponse = new XmlDocument();
            xmlResponse.LoadXml(responseObj);
            object retrievalObject = null;
            XmlSerializer serializer = null;
            if (postType == ChannelComunicationBase.EPostType.BookingRetrievalRQ)
            {
                serializer = new XmlSerializer(typeof(VellaRel.BookingRetrievalRS));                
            }
            else if (postType == ChannelComunicationBase.EPostType.NewBookingRQ || postType == ChannelComunicationBase.EPostType.ModifBookingRQ || postType == ChannelComunicationBase.EPostType.CancelBookingRQ)
            {
                serializer = new XmlSerializer(typeof(VellaRel.BookingAcknowledgmentRS));
            }
            System.Text.UTF8Encoding encoding = new System.Text.UTF8Encoding();
            if (serializer != null)
            {
                MemoryStream mem = new MemoryStream(encoding.GetBytes(responseObj));
                XmlTextWriter xw = new XmlTextWriter(mem, System.Text.Encoding.UTF8);
                retrievalObject = serializer.Deserialize(mem);
                string typestring = string.Empty;
                if (postType == ChannelComunicationBase.EPostType.BookingRetrievalRQ && retrievalObject != null)
                {
                    // The failure's type decides between a communication exception and a response
                    // exception; both carry the failure's comment.
                    FailureType failure = (FailureType)((BookingRetrievalRS)retrievalObject).Items.FirstOrDefault(x => x is FailureType);
                    if (failure != null)
                    {
                        if (failure.type == "")
                            throw new ChannelCommunicationException(failure.comment);
                        else
                            throw new ChannelResponseException(failure.comment);
                    }
                }
            }
            return retrievalObject;
        }

        /// <summary>
        /// Serializes any request through the ToXml extension with UTF-8; the post type does not
        /// change the output.
        /// </summary>
        protected override string SerializeObject(object requestObj, ChannelComunicationBase.EPostType postType)
        {
            string stringRequest = string.Empty;
            stringRequest = requestObj.ToXml(System.Text.Encoding.UTF8);
            return stringRequest;
        }

        /// <summary>
        /// Per-room working state while prices are built: the record, plus the earliest and latest
        /// stay dates that later become check-in and check-out.
        /// </summary>
        private class BuildRateInformation
        {
            public ChannelReservationInformation Rese { get; set; }
            private DateTime _minDate = DateTime.MaxValue;
            public DateTime MinDate 
            {
                get { return _minDate; }
                set { _minDate = value; }
            }
            private DateTime _maxDate = DateTime.MinValue;
            public DateTime MaxDate 
            {get { return _maxDate; }
                set { _maxDate = value; }
            }
            public int RoomCount { get; set; }
        }
        
        /// <summary>
        /// Pairs a channel room with the records used to acknowledge it; the first record in the
        /// list decides the provider id sent back.
        /// </summary>
        private class AvialProRoomsInfo 
        {
            public BookingRoom AvailProRoom { get; set; }
            public List<ChannelReservationInformation> ReservationsByChannelRoomId { get; set; }
        }

        /// <summary>
        /// Maps each booking's generated confirm number to its rooms by uniqueId. Rebuilt for each
        /// batch in CreateReservationList and read in BuildBookingConfirmationObject.
        /// </summary>
        private Dictionary<string, Dictionary<string, AvialProRoomsInfo>> _reservationsByGeneratedChannelIdentifier = null;
    }
}
