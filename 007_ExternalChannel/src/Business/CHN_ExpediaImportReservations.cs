/*
 * Pulls pending bookings for one hotel from an external channel over HTTP, turns each booking into
 * ChannelReservationInformation records, and posts confirmation numbers back.
 * BookingRetrieveCommunication builds an authenticated retrieval request and hands it to HTTPPost.
 * HTTPPost serializes the request and deserializes the reply through SerializeObject and
 * DeserializeObject, choosing XML types by EPostType. CreateReservationList then walks every
 * booking in the reply and fills ListRese, plus ListReseIndex, which records where each booking's
 * records start and how many there are. BuildBookingConfirmationObject and SendBookingConfirmation
 * later read ListRese by those indexes, so the list has to be built before confirmations are sent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Xml.Serialization;
using System.Xml;
using ExternalChannelsCommon;
using System.Globalization;
using ExternalChannel.Data;
using CommonTraceLog;
using ExternalChannel.CHNExceptions;
using System.Web.Services.Protocols;
using System.Data;
using ExpediaMessages2015.BR;
using ExpediaMessages2015.BC;

namespace ExternalChannel.Business
{
    /// <summary>
    /// Each instance is bound to one hotel. The endpoints, credentials and timeouts are fixed in
    /// the constructor and reused by every retrieval and confirmation post.
    /// </summary>
    public class CHN_ExpediaImportReservations : ChannelImportBase
    {
        protected string UrlExpediaGetReservations { get; set; }
        protected string UrlExpediaConfirmReservations { get; set; }
        /// <summary>
        /// Credentials come only from the default configuration, never from per-hotel settings.
        /// GetComunicationUser and GetComunicationPassword return them, and they are copied into
        /// both the retrieval request and the confirmation request.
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
        /// These are passed as the timeout argument of HTTPPost, the first for retrieval posts and
        /// the second for confirmation posts.
        /// </summary>
        private int TimeOutPullReservations { get; set; }
        private int TimeOutConfirmationReservations { get; set; }

        /// <summary>
        /// Maps the two internal codes to fixed text. Any other code, zero included, yields an
        /// empty string.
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
        public CHN_ExpediaImportReservations(HotelChannel hotel, ChannelConfigurationDefault defaultConfigurations, DateTime dateTimeNow, String lblVersion, String version) :
            base(hotel, dateTimeNow, lblVersion, version)
        {
            string urlGetReservations = string.Empty;
            string urlConfirmReservations = string.Empty;
            // SpecificUrls is checked for null and for being empty before any lookup. TryGetValue
            // overwrites the local with null when a key is absent, so the IsNullOrEmpty tests
            // below treat a missing entry and an empty entry the same way.
            if (hotel.SpecificUrls != null && hotel.SpecificUrls.Any())
            {
                hotel.SpecificUrls.TryGetValue(EUrlType.GetPullReservations, out urlGetReservations);
                hotel.SpecificUrls.TryGetValue(EUrlType.ConfirmNewReservationsPull, out urlConfirmReservations);
            }
            // A non-empty per-hotel URL takes precedence; otherwise the default is used. For
            // example, a hotel with no GetPullReservations entry posts to
            // defaultConfigurations.UrlGetReservations.
            UrlExpediaGetReservations = !string.IsNullOrEmpty(urlGetReservations) ? urlGetReservations : defaultConfigurations.UrlGetReservations;
            UrlExpediaConfirmReservations = !string.IsNullOrEmpty(urlConfirmReservations) ? urlConfirmReservations : defaultConfigurations.UrlReservationsConfirmation;
            FixUserComunication = defaultConfigurations.FixUserComunication;
            FixPasswordComunication = defaultConfigurations.FixPasswordComunication;
            // Both timeouts are nullable per-hotel overrides, and a null value falls back to the
            // configured default.
            TimeOutPullReservations = hotel.PullReservationsTimeOut ?? defaultConfigurations.TimeOutPullReservations;
            TimeOutConfirmationReservations = hotel.TimeOutConfirmationReservations ?? defaultConfigurations.TimeOutConfirmationReservations;
        }
        /// <summary>
        /// The text is first loaded into an XmlDocument with XmlResolver set to null, so external
        /// resources are not resolved and malformed or empty input throws from LoadXml before
        /// deserialization starts. The same string is then deserialized as a BookingRetrievalRS
        /// from its UTF-8 bytes.
        /// </summary>
        public override Object GetReservationsXMLObject(String responseObj)
        {
            XmlDocument oDoc = new XmlDocument();
            oDoc.XmlResolver = null;
            oDoc.LoadXml(responseObj);
            Object obj = null;
            XmlSerializer xmls1 = new XmlSerializer(typeof(ExpediaMessages2015.BR.BookingRetrievalRS));
            UTF8Encoding encoding = new UTF8Encoding();
            if (xmls1 != null && !string.IsNullOrEmpty(responseObj))
            {
                MemoryStream memoryStream = new MemoryStream(encoding.GetBytes(responseObj));
                XmlTextWriter xmlTextWriter = new XmlTextWriter(memoryStream, Encoding.UTF8);
                obj = xmls1.Deserialize(memoryStream);
            }

            return obj;
        }
        #region Base
        /// <summary>
        /// Sends the channel hotel code and the credentials as a BookingRetrievalRQ. The call
        /// reports success only when a response object was produced, and error and errorCode are
        /// passed through from HTTPPost.
        /// </summary>
        protected override bool BookingRetrieveCommunication(out object retrievalResponse, out string error, out ECode errorCode)
        {
            retrievalResponse = null;
            errorCode = ECode.None;
            BookingRetrievalRQ retrievalRequest = new BookingRetrievalRQ();
            BookingRetrievalRQAuthentication authentication = new BookingRetrievalRQAuthentication();
            authentication.username = GetComunicationUser();
            authentication.password = GetComunicationPassword();
            retrievalRequest.Authentication = authentication;
            BookingRetrievalRQHotel rqhotel = new BookingRetrievalRQHotel();
            rqhotel.id = _hotel.ChannelHotelCode;
            retrievalRequest.Hotel = rqhotel;
            // Passing EPostType.BookingRetrievalRQ makes SerializeObject and DeserializeObject
            // pick the retrieval request and response types.
            bool result = HTTPPost(UrlExpediaGetReservations, TimeOutPullReservations, retrievalRequest, EPostType.BookingRetrievalRQ, out retrievalResponse, out error, out errorCode);

            return (retrievalResponse != null);
        }
        /// <summary>
        /// Returns a serializer for the internal reservation record type rather than for any
        /// channel message type.
        /// </summary>
        public override XmlSerializer CreateSerializer()
        {
            XmlSerializer serializer = new XmlSerializer(typeof(ChannelReservationInformation));
            return serializer;
        }
        /// <summary>
        /// Turns a retrieval response object back into XML text. The object must be a
        /// BookingRetrievalRS, otherwise XmlSerializer.Serialize throws InvalidOperationException.
        /// </summary>
        protected override String CreateChannelResponseSerializer(Object responseObj)
        {
            System.Xml.Serialization.XmlSerializer objSerializer = null;
            objSerializer = new System.Xml.Serialization.XmlSerializer(typeof(ExpediaMessages2015.BR.BookingRetrievalRS));
            System.IO.MemoryStream ms = new System.IO.MemoryStream();
            objSerializer.Serialize(ms, responseObj);
            // The stream is rewound after writing. Without this, the reader would start at the end
            // and ReadToEnd would return an empty string.
            ms.Position = 0;
            System.IO.StreamReader sr = new System.IO.StreamReader(ms);
            string soap = sr.ReadToEnd();

            return soap;
        }
        #endregion Base
        #region Auxiliar
        /// <summary>
        /// Picks the request schema from postType. Any post type other than the retrieval or
        /// confirmation request leaves the serializer null, and an empty string is returned.
        /// </summary>
        protected override String SerializeObject(Object requestObj, EPostType postType)
        {
            String serialObj = String.Empty;
            System.Xml.Serialization.XmlSerializer objSerializer = null;

            if (postType.Equals(EPostType.BookingRetrievalRQ)) objSerializer = new System.Xml.Serialization.XmlSerializer(typeof(ExpediaMessages2015.BR.BookingRetrievalRQ));
            else if (postType.Equals(EPostType.BookingConfirmRQ)) objSerializer = new System.Xml.Serialization.XmlSerializer(typeof(ExpediaMessages2015.BC.BookingConfirmRQ));

            if (objSerializer != null)
            {
                System.IO.MemoryStream ms = new System.IO.MemoryStream();
                objSerializer.Serialize(ms, requestObj);
                // The stream is rewound after Serialize so that ReadToEnd reads the whole document
                // from the start.
                ms.Position = 0;
                System.IO.StreamReader sr = new System.IO.StreamReader(ms);
                serialObj = sr.ReadToEnd();
            }
            return serialObj;
        }
        /// <summary>
        /// Mirrors SerializeObject on the response side: retrieval posts expect a
        /// BookingRetrievalRS and confirmation posts expect a BookingConfirmRS. An unknown post
        /// type, or a null or empty response string, returns null.
        /// </summary>
        protected override Object DeserializeObject(String responseObj, EPostType postType)
        {
            Object obj = null;
            XmlSerializer xmls = null;

            if (postType == EPostType.BookingRetrievalRQ)
            {
                xmls = new XmlSerializer(typeof(ExpediaMessages2015.BR.BookingRetrievalRS));
            }
            else if (postType == EPostType.BookingConfirmRQ)
            {
                xmls = new XmlSerializer(typeof(ExpediaMessages2015.BC.BookingConfirmRS));
            }

            UTF8Encoding encoding = new UTF8Encoding();
            if (xmls != null && !string.IsNullOrEmpty(responseObj))
            {
                MemoryStream memoryStream = new MemoryStream(encoding.GetBytes(responseObj));
                XmlTextWriter xmlTextWriter = new XmlTextWriter(memoryStream, Encoding.UTF8);
                obj = xmls.Deserialize(memoryStream);
                // For retrieval replies only, the first BookingRetrievalRSError item with
                // non-empty text is raised as a ChannelResponseException. The channel's error then
                // reaches the caller as an exception rather than as an empty booking list.
                if (postType.Equals(EPostType.BookingRetrievalRQ) && obj != null)
                {
                    var objRetrieval = ((BookingRetrievalRS)obj).Items.FirstOrDefault(x => x is BookingRetrievalRSError) as BookingRetrievalRSError;
                    if (objRetrieval != null && !string.IsNullOrEmpty(objRetrieval.Value))
                        throw new ChannelResponseException(objRetrieval.Value);
                }
            }

            return obj;
        }
        /// <summary>
        /// Runs the base checks first. Each additional check runs only while ErrorCode is still
        /// None, so the first failure stops the later ones: market source is checked before credit
        /// card.
        /// </summary>
        protected override void CheckReservationConversions(ChannelReservationInformation reseObj)
        {
            base.CheckReservationConversions(reseObj);
            if (reseObj.ErrorCode.Equals(ChannelReservationInformation.EError.None))
                CheckMarketSourceConversion(reseObj);
            if (reseObj.ErrorCode.Equals(ChannelReservationInformation.EError.None))
                CheckCreditCardConversion(reseObj);
        }

        /// <summary>
        /// The first name is given name plus a space plus middle name; string concatenation treats
        /// null as empty, so a missing middle name gives for example "Ana ". The surname is copied
        /// as is.
        /// </summary>
        protected CustomerInformation BuildGuestInformation(BookingRetrievalRSBookingsBookingPrimaryGuest primaryGuest, BookingRetrievalRSBookingsBookingRoomStayPaymentCardCardHolder cardHolder, BookingRetrievalRSBookingsBookingRewardProgram[] rewardPrograms)
        {
            CustomerInformation cheguest = new CustomerInformation();
            cheguest.GuestName = primaryGuest.Name.givenName + " " + primaryGuest.Name.middleName;
            cheguest.GuestLastName = primaryGuest.Name.surname;
            string telephoneInfo = string.Empty;
            // Only the phone parts that are present are joined, with one space between each. For
            // example, country code 34, area code 91, number "5551234" and no extension give "34
            // 91 5551234".
            if (primaryGuest.Phone != null)
            {
                if (primaryGuest.Phone.countryCodeSpecified) telephoneInfo += primaryGuest.Phone.countryCode.ToString();
                if (primaryGuest.Phone.cityAreaCodeSpecified)
                {
                    if (telephoneInfo != string.Empty) telephoneInfo += " ";
                    telephoneInfo += primaryGuest.Phone.cityAreaCode.ToString();
                }
                if (primaryGuest.Phone.number != null && primaryGuest.Phone.number != string.Empty)
                {
                    if (telephoneInfo != string.Empty) telephoneInfo += " ";
                    telephoneInfo += primaryGuest.Phone.number;
                }
                if (primaryGuest.Phone.extension != null && primaryGuest.Phone.extension != string.Empty)
                {
                    if (telephoneInfo != string.Empty) telephoneInfo += " ";
                    telephoneInfo += primaryGuest.Phone.extension;
                }
            }
            cheguest.Telephone = telephoneInfo;
            // Address, postal code, location and country come from the card holder, not from the
            // guest. With no card holder these fields keep whatever CustomerInformation starts
            // with.
            if (cardHolder != null)
            {
                cheguest.Address = cardHolder.address;
                cheguest.PostalCode = !string.IsNullOrEmpty(cardHolder.postalCode) ? cardHolder.postalCode.Trim() : string.Empty;
                // City and state are trimmed, empty ones are dropped, and the rest are joined with
                // a space. City " Lyon" with a null state gives "Lyon". A non-null but empty state
                // still passes the test, so an empty city with state "" gives an empty Location.
                if (!string.IsNullOrEmpty(cardHolder.city) || cardHolder.stateProv != null)
                    cheguest.Location = string.Join(" ", (new List<string>() { cardHolder.city, cardHolder.stateProv }).Where(x => !string.IsNullOrEmpty(x)).Select(x => x.Trim()));
                if (!string.IsNullOrEmpty(cardHolder.country))
                {
                    // The country is kept as received in ChannelCountryCode and as an upper-case
                    // copy in NhCountryCode.
                    cheguest.ChannelCountryCode = cardHolder.country;
                    cheguest.NhCountryCode = cardHolder.country.ToUpper();
                }
            }
            if (rewardPrograms != null && rewardPrograms.Any())
            {
                // Every entry ends with a newline and entries are also separated by ", ". Two
                // programs A/1 and B/2 give "RWRDS: Program:A number: 1\n, Program:B number: 2\n".
                cheguest.Comments = "RWRDS: " + string.Join(", ", rewardPrograms.Select(x => "Program:" + x.code + " number: " + x.number + "\n"));
            }

            return cheguest;
        }

        /// <summary>
        /// Does nothing when there is no card or when the hotel's credit-card integration type is
        /// None. Card data is copied only when both the card code and the card number are
        /// non-empty. Any exception sets the invalid-credit-card error on the reservation and is
        /// rethrown, and CreateChannelReservationInformation keeps that code because it is no
        /// longer None.
        /// </summary>
        protected void GetGuaranteeInformation(BookingRetrievalRSBookingsBookingRoomStayPaymentCard paymentCard, ChannelReservationInformation rese)
        {
            if (paymentCard != null && _hotel.CreditCardIntegrationType != EBookingCreditCardIntegrationType.None)
            {
                try
                {
                    if (!string.IsNullOrEmpty(paymentCard.cardCode) && paymentCard.cardNumber != null && !string.IsNullOrEmpty(paymentCard.cardNumber))
                    {
                        rese.CreditCardInformation = new CreditCardInformation();
                        rese.CreditCardInformation.ChannelCreditCardCode = paymentCard.cardCode;
                        rese.CreditCardInformation.CreditCardNumber = paymentCard.cardNumber;
                        
                        if (paymentCard.seriesCode != null && !string.IsNullOrEmpty(paymentCard.seriesCode)) 
                            rese.CreditCardInformation.CreditCardCvc = paymentCard.seriesCode;
                        
                        if (paymentCard.CardHolder != null)
                        {
                            rese.CreditCardInformation.CreditCardName = paymentCard.CardHolder.name;
                        }

                        // expireDate is read as MMYY: the first two characters give the month and
                        // the next two give a year in the 2000s. The value is moved to the last
                        // day of that month by adding one month to the 1st and subtracting a day.
                        // For example, "0927" gives month 9, year 2027 and the last day of that
                        // month. A short, null or non-numeric value, or a month outside 1 to 12,
                        // throws and is handled by the catch below.
                        int month = int.Parse(paymentCard.expireDate.Substring(0, 2));
                        int year = 2000 + int.Parse(paymentCard.expireDate.Substring(2, 2));
                        DateTime expireDate = new DateTime(year, month, 1);
                        expireDate = expireDate.AddMonths(1);
                        expireDate = expireDate.AddDays(-1);
                        rese.CreditCardInformation.CreditCardExpirationDate = expireDate.Date;
                    }
                }
                catch (Exception e)
                {
                    rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidCreditCardInformation;
                    rese.ErrorMsg = e.Message;

                    // A bare throw rethrows the original exception with its stack trace intact,
                    // after the error state has been recorded on the reservation.
                    throw;
                }
            }
        }

        /// <summary>
        /// Converts one booking into a list of reservation records. On success the list holds one
        /// record with room code "1". On any failure the list is cleared and holds only the failed
        /// record with ErrorCode and ErrorMsg set, so the caller always receives at least one entry
        /// per booking. The steps run in this order: booking code, type, guest, special requests,
        /// source, stay total, dates, guest count, room type, nightly rates, night-count check, and
        /// reconciliation of the stay total with the nightly sum.
        /// </summary>
        protected List<ChannelReservationInformation> CreateChannelReservationInformation(BookingRetrievalRSBookingsBooking booking)
        {
            Dictionary<string, BuildRateInformation> dictRoomRate = null;
            DateTime dateTemp;
            // minDate and maxDate start at opposite sentinel values and are overwritten with each
            // night's date in the rate loop.
            DateTime maxDate = DateTime.MinValue;
            DateTime minDate = DateTime.MaxValue;
            List<ChannelReservationInformation> listResult = new List<ChannelReservationInformation>();
            ChannelReservationInformation res = new ChannelReservationInformation(_hotel);
            res.ErrorCode = ChannelReservationInformation.EError.None;
            res.ChannelHotelCode = _hotel.ChannelHotelCode;
            res.ChannelHotelName = _hotel.ChannelHotelName;
            BuildRateInformation buildInfo = null;
            // baseBalanceSum is first seeded with the channel's stay total and later becomes the
            // nightly sum plus any adjustments. roomBalance stays 0 on this path, so it adds
            // nothing to the comparisons below.
            decimal baseBalanceSum = 0;
            decimal roomBalance = 0;
            // The number of decimals used when the group total is rounded at the end.
            int fmtDec = 2;
            try
            {
                string baseError = string.Empty;

                if (!string.IsNullOrEmpty(booking.id))
                {
                    res.ChannelReseCode = booking.id;
                }
                // A booking without an id cannot be confirmed back to the channel, so it stops
                // here with the invalid-reservation-code error.
                if (string.IsNullOrEmpty(res.ChannelReseCode))
                {
                    res.ErrorCode = ChannelReservationInformation.EError.ChannelReservationsInvalidReservationCode;
                    throw new Exception("Invalid channel reservation code");
                }

                // ChannelReseDateTime ends up as the booking's creation time, while DateUpdate
                // keeps the instance time passed to the constructor.
                res.ChannelReseDateTime = DateTimeNow;
                res.DateUpdate = DateTimeNow;
                res.ChannelReseDateTime = booking.createDateTime;

                // Any type other than HotelReservation is treated as a cancellation.
                // CreateReservationList passes only reservation and cancellation bookings to this
                // method.
                if (booking.type == BookingRetrievalRSBookingsBookingType.HotelReservation) res.ChannelReseType = EReseType.New; else res.ChannelReseType = EReseType.Cancelled;
                // The type reported by the channel is kept separately.
                // BuildBookingConfirmationObject chooses the confirmation type from this copy.
                res.ChannelReseTypeInformedByChannel = res.ChannelReseType;

                try
                {
                    // The guest is optional. When it is present, the customer list is replaced by
                    // a single-item list. A failure while building it, such as a null Name, is
                    // recorded as invalid guest data and rethrown.
                    if (booking.PrimaryGuest != null)
                    {
                        res.PrimaryCustomer = BuildGuestInformation(booking.PrimaryGuest, booking.RoomStay != null && booking.RoomStay.PaymentCard != null ? booking.RoomStay.PaymentCard.CardHolder : null, booking.RewardProgram);
                        res.Customers = new List<CustomerInformation>();
                        res.Customers.Add(res.PrimaryCustomer);
                    }
                }
                catch (Exception e)
                {
                    res.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidGuestData;
                    res.ErrorMsg = e.Message;

                    throw;
                }

                // Each special request becomes a code and text pair on the reservation, in the
                // order the channel sent them.
                if (booking.SpecialRequest != null && booking.SpecialRequest.Any())
                {
                    foreach (var req in booking.SpecialRequest)
                    {
                        SpecialRequestInformation chSpecialReq = new SpecialRequestInformation();
                        chSpecialReq.ChannelRequestCode = req.code;
                        chSpecialReq.ChannelRequestName = req.Value;
                        res.SpecialRequests.Add(chSpecialReq);
                    }
                }

                String sourceType = string.Empty;

                // The booking source fills both the primary channel code and the market origin
                // code; an empty source leaves both unset.
                if (!string.IsNullOrEmpty(booking.source))
                {
                    res.ChannelPrimaryCode = booking.source;
                    res.ChannelMarketOriginCode = booking.source;
                }

                // Channel amounts are treated as tax-inclusive, which is why every comparison
                // below uses amountAfterTaxes.
                res.InformedTaxes = TaxesValueType.TaxesIncluded;

                Decimal? totalRoomRate = null;
                Decimal toPay = 0;
                decimal roomRateBalance = 0;
                if (booking.RoomStay != null)
                {
                    if (booking.RoomStay.PaymentCard != null)
                    {
                        GetGuaranteeInformation(booking.RoomStay.PaymentCard, res);
                    }

                    // The after-tax total is the reference value for the whole stay. It is stored
                    // as the group total and seeds both baseBalanceSum and toPay, and toPay is
                    // then reduced by each night's price.
                    if (booking.RoomStay.Total != null)
                    {
                        res.ChannelGroupTotalPriceAfterTax = booking.RoomStay.Total.amountAfterTaxes;
                        res.ChannelGroupCurrencyCode = booking.RoomStay.Total.currency;
                        res.ChannelCurrencyCode = booking.RoomStay.Total.currency;

                        baseBalanceSum = booking.RoomStay.Total.amountAfterTaxes;
                        totalRoomRate = booking.RoomStay.Total.amountAfterTaxes;
                    }

                    // Without a stay total there is nothing to check the nightly prices against,
                    // so the booking is rejected.
                    if (!totalRoomRate.HasValue)
                    {
                        res.ErrorCode = ChannelReservationInformation.EError.ChannelInvalidRoomStayPriceInformation;
                        res.ErrorMsg = "Invalid room stay total price information";

                        throw new Exception("Invalid room stay total price information");
                    }
                    toPay = totalRoomRate.Value;
                    roomBalance = 0;
                    // "-1" is a placeholder that is replaced by a sequence number when the record
                    // is added to listResult.
                    res.ChannelRoomReseCode = "-1";
                    if (booking.RoomStay.StayDate != null)
                    {
                        res.CheckIn = booking.RoomStay.StayDate.arrival;
                        res.CheckOut = booking.RoomStay.StayDate.departure;
                    }
                    else
                    {
                        res.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidReservationDate;
                        res.ErrorMsg = "Invalid date information";

                        throw new Exception("Invalid date information");
                    }

                    // NumChilds is 0 when the channel does not specify the child count. A child
                    // age is added for each Child element, independently of that count.
                    if (booking.RoomStay.GuestCount != null)
                    {
                        res.NumAdults = booking.RoomStay.GuestCount.adult;
                        res.NumChilds = booking.RoomStay.GuestCount.childSpecified ? booking.RoomStay.GuestCount.child : 0;
                        if (booking.RoomStay.GuestCount.Child != null && booking.RoomStay.GuestCount.Child.Length > 0)
                        {
                            foreach (var guestChild in booking.RoomStay.GuestCount.Child)
                                res.AddChildAge(guestChild.age);
                        }
                    }
                    else
                    {
                        res.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidGuestCountInformation;
                        res.ErrorMsg = "Invalid guest count information";

                        throw new Exception("Invalid guest count information");
                    }

                    // A booking has a single room stay, so this dictionary ends up with one entry
                    // keyed by roomTypeID, and RoomCount is 1.
                    dictRoomRate = new Dictionary<string, BuildRateInformation>();

                    if (!string.IsNullOrEmpty(booking.RoomStay.roomTypeID))
                    {
                        res.ChannelRoomTypeCode = booking.RoomStay.roomTypeID;

                        buildInfo = new BuildRateInformation();
                        buildInfo.Rese = res;
                        buildInfo.RoomCount = 1;
                        dictRoomRate.Add(booking.RoomStay.roomTypeID, buildInfo);
                    }
                    else
                    {
                        res.ErrorCode = ChannelReservationInformation.EError.ChannelInvalidRoomTypeInformation;
                        res.ErrorMsg = "RoomStay/RoomType tag not found";

                        throw new Exception("RoomStay/RoomType tag not found");
                    }

                    int roomCount;
                    // Nightly rates are required because the price checks below depend on them.
                    if (booking.RoomStay.PerDayRates != null)
                    {
                        roomCount = 1;
                        buildInfo = null;
                        // This lookup finds the entry added just above, since the key is the same
                        // roomTypeID.
                        dictRoomRate.TryGetValue(booking.RoomStay.roomTypeID, out buildInfo);
                        if (buildInfo == null)
                        {
                            res.ErrorCode = ChannelReservationInformation.EError.ChannelReservationsInvalidData;
                            throw new Exception("Invalid room rate data");
                        }
                        buildInfo.MinDate = booking.RoomStay.StayDate.arrival;
                        buildInfo.MaxDate = booking.RoomStay.StayDate.departure;
                        RatesInformation rateInfo = null;
                        // Rates are keyed by rate plan id, and both the code and the name of a new
                        // plan are set to that id.
                        buildInfo.Rese.Rates.TryGetValue(booking.RoomStay.ratePlanID, out rateInfo);
                        if (rateInfo == null)
                        {
                            rateInfo = new RatesInformation();
                            buildInfo.Rese.Rates.Add(booking.RoomStay.ratePlanID, rateInfo);
                            rateInfo.ChannelRatePlanCode = booking.RoomStay.ratePlanID;
                            rateInfo.ChannelRatePlanName = booking.RoomStay.ratePlanID;
                        }

                        // Each night's price is the base rate plus extra-person fees and hotel
                        // service fees, each counted only when specified. For example, base 100
                        // with specified extra fees of 10 and unspecified service fees gives 110.
                        // That amount is stored under the night's date, added to ResePriceValue
                        // and subtracted from toPay.
                        foreach (var prDay in booking.RoomStay.PerDayRates.PerDayRate)
                        {
                            try
                            {
                                dateTemp = prDay.stayDate;
                                minDate = prDay.stayDate;
                            }
                            catch (Exception e)
                            {
                                res.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidReservationDate;
                                res.ErrorMsg = e.Message;

                                throw e;
                            }

                            try
                            {
                                maxDate = dateTemp;

                                roomRateBalance = prDay.baseRate + (prDay.extraPersonFeesSpecified ? prDay.extraPersonFees : 0) + (prDay.hotelServiceFeesSpecified ? prDay.hotelServiceFees : 0);

                                try
                                {
                                    // Dictionary.Add throws on a repeated date, so a second rate
                                    // for the same night is detected here. The message names that
                                    // day in dd/MM/yyyy invariant format. The surrounding catch
                                    // then records ChannelReservationsInvalidData while keeping
                                    // that same message.
                                    buildInfo.Rese.ChannelRoomPriceDate.Add(dateTemp, roomRateBalance);
                                }
                                catch (Exception)
                                {
                                    res.ErrorCode = ChannelReservationInformation.EError.ChannelDuplicatePriceDayInformation;
                                    res.ErrorMsg = string.Format("Duplicate price for day {0}", dateTemp.Date.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture));

                                    throw new Exception(res.ErrorMsg);
                                }
                                buildInfo.Rese.ResePriceValue += roomRateBalance;

                                toPay -= roomRateBalance;
                            }
                            catch (Exception e)
                            {
                                res.ErrorCode = ChannelReservationInformation.EError.ChannelReservationsInvalidData;
                                res.ErrorMsg = e.Message;

                                throw e;
                            }

                            // Each night adds one PriceDate whose start and end are both that
                            // night's date and whose price is that night's amount.
                            PriceDate priceInfo = new PriceDate();
                            priceInfo.FromDate = minDate;
                            priceInfo.ToDate = maxDate;
                            priceInfo.Price = roomRateBalance;
                            rateInfo.Prices.Add(priceInfo);
                        }
                    }
                    else
                    {
                        res.ErrorCode = ChannelReservationInformation.EError.ChannelReservationsInvalidData;
                        throw new Exception("Invalid room rate data");
                    }

                    // The number of nights is checkout minus checkin in whole days, or 1 when both
                    // dates are the same; it must equal the number of priced dates. For example,
                    // arrival on the 10th and departure on the 13th means 3 nights, so exactly 3
                    // distinct nightly rates are needed. The record then gets room code "1" and
                    // joins the result list.
                    foreach (KeyValuePair<string, BuildRateInformation> rpItem in dictRoomRate)
                    {
                        minDate = rpItem.Value.MinDate;
                        int daysDif = 0;
                        if (!rpItem.Value.Rese.CheckOut.Date.Equals(rpItem.Value.Rese.CheckIn.Date)) daysDif = (rpItem.Value.Rese.CheckOut.Date - rpItem.Value.Rese.CheckIn.Date).Days;
                        else daysDif = 1;

                        if (daysDif != rpItem.Value.Rese.ChannelRoomPriceDate.Count)
                        {
                            res.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidPriceInformation;
                            throw new Exception("Invalid room rate data");
                        }

                        res.ChannelRoomReseCode = (listResult.Count + 1).ToString();
                        listResult.Add(res);
                    }

                    ChannelReservationInformation childInfo;
                    childInfo = listResult[listResult.Count - 1];
                    // From here baseBalanceSum holds the sum of the nightly prices.
                    baseBalanceSum -= toPay;

                    // toPay now holds the stay total minus the nightly sum. A nonzero difference
                    // is handled in one of three ways: a one-cent fix on the last night, a
                    // proportional spread, or an error.
                    if (toPay != 0)
                    {
                        //if the difference is only a rounding cent, adjust the last day
                        Dictionary<DateTime, Decimal> pricesDate = null;
                        // For example, a total of 300.00 with nights of 100, 100 and 99.99 leaves
                        // toPay at 0.01. The last night is raised by 0.01 and baseBalanceSum
                        // returns to 300.00. A difference of -0.01 is handled the same way.
                        if (Math.Abs(toPay) <= 0.01m)
                        {
                            childInfo = res;
                            AdjustLastDayOfReservation(childInfo, toPay);
                            childInfo.AddDailyAdjustComments("Prices adjusted by integration service");
                            childInfo.AddWarning(new IntegrationWarning() { Code = ChannelReservationInformation.EError.DailyPricesAdjustedByIntegrationService });
                            baseBalanceSum += toPay;
                        }
                        //if the total reservation value is different action according to configuration
                        else if (_hotel.ActionWhenPriceReservationError == EActionWhenPriceError.DistributeDifference && totalRoomRate.Value != 0)
                        {
                            decimal auxSum;
                            decimal valAdj;
                            decimal totalAdj;
                            totalAdj = 0;
                            ChannelReservationInformation auxRes = res;
                            pricesDate = new Dictionary<DateTime, Decimal>();
                            // auxSum holds the original nightly sum. ResePriceValue is rebuilt
                            // from the adjusted prices in the loop below.
                            auxSum = auxRes.ResePriceValue;
                            auxRes.ResePriceValue = 0;
                            //spread the total of the stay over the days proportionally to each day's price
                            foreach (KeyValuePair<DateTime, decimal> keyValRoom in auxRes.ChannelRoomPriceDate)
                            {
                                // Each night gets total × night price ÷ nightly sum, rounded to
                                // cents, or an equal share when the nightly sum is 0. With a total
                                // of 310 and three nights of 100, each night becomes 103.33,
                                // totalAdj becomes 309.99, and baseBalanceSum takes each night's
                                // +3.33 delta.
                                if (auxSum == 0) valAdj = decimal.Round(totalRoomRate.Value / auxRes.ChannelRoomPriceDate.Count, 2);
                                else valAdj = decimal.Round(totalRoomRate.Value * keyValRoom.Value / auxSum, 2);
                                totalAdj += valAdj;
                                pricesDate.Add(keyValRoom.Key, valAdj);
                                auxRes.ResePriceValue += valAdj;
                                valAdj = valAdj - keyValRoom.Value;
                                baseBalanceSum += valAdj;
                            }
                            // The adjusted prices replace the original dictionary as a whole.
                            auxRes.ChannelRoomPriceDate = pricesDate;
                            auxRes.AddDailyAdjustComments("Prices adjusted by integration service");
                            auxRes.AddWarning(new IntegrationWarning() { Code = ChannelReservationInformation.EError.DailyPricesAdjustedByIntegrationService });
                            //if is was not possible to adjust, adjust last day
                            if ((totalAdj + roomBalance) != totalRoomRate.Value)
                            {
                                // The rounding remainder goes to the last night. In the 310
                                // example, 310 - 309.99 = 0.01 is added to the last night,
                                // bringing the nightly sum back to 310.
                                toPay = decimal.Round(totalRoomRate.Value - (totalAdj + roomBalance), 2);
                                childInfo = listResult[listResult.Count - 1];
                                AdjustLastDayOfReservation(childInfo, toPay);
                                childInfo.AddDailyAdjustComments("Prices adjusted by integration service");
                                childInfo.AddWarning(new IntegrationWarning() { Code = ChannelReservationInformation.EError.DailyPricesAdjustedByIntegrationService });
                                baseBalanceSum += toPay;
                            }
                        }
                        //others cases are real errors
                        else
                        {
                            res.ErrorCode = ChannelReservationInformation.EError.ChannelInvalidRoomStayPriceInformation;
                            throw new Exception("Invalid room stay total price information");
                        }
                    }
                }
                else
                {
                    res.ErrorCode = ChannelReservationInformation.EError.ChannelInvalidRoomStayInformation;
                    throw new Exception("Invalid room stay information");
                }
                // After any adjustments, the nightly sum is compared with the channel's total. A
                // mismatch is rejected only when the hotel is set to notify errors; otherwise the
                // booking continues.
                if (res.ChannelGroupTotalPriceAfterTax != baseBalanceSum &&
                    (_hotel.ActionWhenReservationTotalPriceError == EActionWhenTotalPriceError.NotifyError))
                {
                    res.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidPriceInformation;
                    res.ErrorMsg = "Invalid total price information";
                    throw new Exception("Invalid total price information");
                }

                // Every result record gets the group total rounded to fmtDec decimals, and a note
                // is prefixed to its comments when the total differs from the channel's.
                foreach (ChannelReservationInformation parentItem in listResult)
                {
                    parentItem.ChannelGroupTotalPriceAfterTax = Math.Round(baseBalanceSum, fmtDec);
                    if (res.ChannelGroupTotalPriceAfterTax != baseBalanceSum) parentItem.Comments = "Total price adjusted by integration service " + parentItem.Comments;
                }
            }
            catch (Exception err)
            {
                // A specific error code set before the throw is kept. Only an unclassified failure
                // falls back to ChannelReservationsInvalidData with the exception message.
                if (res.ErrorCode.Equals(ChannelReservationInformation.EError.None))
                {
                    res.ErrorCode = ChannelReservationInformation.EError.ChannelReservationsInvalidData;
                    res.ErrorMsg = err.Message;
                }
                // Partial records are discarded, so each failed booking contributes exactly one
                // entry, which carries its error.
                listResult.Clear();
                listResult.Add(res);
            }
            return listResult;
        }
        #endregion Auxiliar

        /// <summary>
        /// Rebuilds ListRese and ListReseIndex from scratch. Every Bookings item in the reply is
        /// processed. ListReseIndex maps the start position in ListRese to the number of records
        /// that booking produced: two successful bookings give {0:1, 1:1}. Booking types other than
        /// reservation, cancellation and booking share are skipped.
        /// </summary>
        protected override void CreateReservationList(object retrieval)
        {
            ExpediaMessages2015.BR.BookingRetrievalRS resultBase = (ExpediaMessages2015.BR.BookingRetrievalRS)retrieval;
            ListRese = new List<ChannelReservationInformation>();
            ListReseIndex = new Dictionary<int, int>();
            List<ChannelReservationInformation> listSingle;
            if (resultBase.Items != null && resultBase.Items.Any(x => x is ExpediaMessages2015.BR.BookingRetrievalRSBookings))
            {
                ExpediaMessages2015.BR.BookingRetrievalRSBookings retreiveBookings = null;
                foreach(object item in resultBase.Items.Where(x => x is ExpediaMessages2015.BR.BookingRetrievalRSBookings)){
                    retreiveBookings = (ExpediaMessages2015.BR.BookingRetrievalRSBookings)item;
                    if (retreiveBookings != null && retreiveBookings.Booking != null)
                    {
                        foreach (ExpediaMessages2015.BR.BookingRetrievalRSBookingsBooking booking in retreiveBookings.Booking)
                        {
                            if (booking.type == BookingRetrievalRSBookingsBookingType.HotelReservation || booking.type == BookingRetrievalRSBookingsBookingType.HotelCancellation)
                            {
                                listSingle = CreateChannelReservationInformation(booking);
                                ListReseIndex.Add(ListRese.Count, listSingle.Count);
                                ListRese.AddRange(listSingle);
                            }
                            //BOOKING SHARE
                            else if (booking.type == BookingRetrievalRSBookingsBookingType.HotelBookingShare)
                            {
                                // A booking-share entry gets no rate or guest parsing, only a
                                // SHAREBOOKING stub that carries the booking id and creation time
                                // needed for confirmation.
                                ChannelReservationInformation res = new ChannelReservationInformation(_hotel);
                                res.ChannelReseType = EReseType.SHAREBOOKING;
                                res.ChannelReseTypeInformedByChannel = res.ChannelReseType;
                                res.ChannelHotelCode = _hotel.ChannelHotelCode;
                                res.ChannelHotelName = _hotel.ChannelHotelName;
                                res.ChannelRoomReseCode = "-1";
                                res.DateUpdate = DateTimeNow;
                                res.ChannelReseCode = booking.id;
                                res.ChannelReseDateTime = booking.createDateTime;
                                ListReseIndex.Add(ListRese.Count, 1);
                                ListRese.Add(res);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds a confirmation only for the first record of a booking, and only when that record
        /// has no error. Otherwise the error is logged and null is returned. For a share booking
        /// the confirm number comes from the first entry of NhOldGroupListReservation; for a new or
        /// cancelled booking it comes from NhReseCode. Any other type leaves bookingType at its
        /// default and confirmNumber unset.
        /// </summary>
        protected override object BuildBookingConfirmationObject(KeyValuePair<int, int> index)
        {
            ExpediaMessages2015.BC.BookingConfirmRQ confirm = null;
            if (ListRese[index.Key].ErrorCode == ChannelReservationInformation.EError.None)
            {
                confirm = new ExpediaMessages2015.BC.BookingConfirmRQ();
                confirm.Authentication = new ExpediaMessages2015.BC.BookingConfirmRQAuthentication();
                confirm.Authentication.username = GetComunicationUser();
                confirm.Authentication.password = GetComunicationPassword();
                confirm.Hotel = new ExpediaMessages2015.BC.BookingConfirmRQHotel();
                confirm.Hotel.id = _hotel.ChannelHotelCode;
                List<ExpediaMessages2015.BC.BookingConfirmRQBookingConfirmNumber> listVals = new List<ExpediaMessages2015.BC.BookingConfirmRQBookingConfirmNumber>();
                ExpediaMessages2015.BC.BookingConfirmRQBookingConfirmNumber confirmNumber = new ExpediaMessages2015.BC.BookingConfirmRQBookingConfirmNumber();
                listVals.Add(confirmNumber);
                ChannelReservationInformation rese = ListRese[index.Key];
                confirmNumber.bookingID = rese.ChannelReseCode;
                switch(rese.ChannelReseTypeInformedByChannel)
                {
                    case EReseType.SHAREBOOKING:
                        confirmNumber.bookingType = BookingConfirmRQBookingConfirmNumberBookingType.HotelBookingShare;
                        confirmNumber.confirmNumber = rese.NhOldGroupListReservation[0].NHReseCode;
                        break;
                    case EReseType.New:
                        confirmNumber.bookingType = BookingConfirmRQBookingConfirmNumberBookingType.HotelReservation;
                        confirmNumber.confirmNumber = rese.NhReseCode;
                        break;
                    case EReseType.Cancelled:
                        confirmNumber.bookingType = BookingConfirmRQBookingConfirmNumberBookingType.HotelCancellation;
                        confirmNumber.confirmNumber = rese.NhReseCode;
                        break;
                }

                // The confirmation time is the instance time given to the constructor, not a fresh
                // clock reading.
                confirmNumber.confirmTime = DateTimeNow;
                confirm.BookingConfirmNumbers = listVals.ToArray();
            }
            else
                CommonTraceLog.GeneralLog.TraceInfo("Booking error: {0}, ReservationCode: {1}, ", ListRese[index.Key].ErrorCode.ToString(), ListRese[index.Key].ChannelReseCode);
            return confirm;
        }

        /// <summary>
        /// A null request, which is what an errored booking produces, counts as success and nothing
        /// is posted. Otherwise the result is true only when the post succeeded with no error text
        /// and the last item in Items is a success without a warning. Each item overwrites the
        /// result, so Items of [success, error] gives false. An exception is logged, and the value
        /// reached before it is returned.
        /// </summary>
        protected override bool SendBookingConfirmation(object response, KeyValuePair<int, int> index)
        {
            if (response != null)
            {
                bool result = false;
                object responseConfirmObj = null;
                string error = string.Empty; ECode errorCode = ECode.None;
                try
                {
                    result = HTTPPost(UrlExpediaConfirmReservations, TimeOutConfirmationReservations, response, EPostType.BookingConfirmRQ, out responseConfirmObj, out error, out errorCode);

                    if (result && string.IsNullOrEmpty(error) && responseConfirmObj != null)
                    {
                        ExpediaMessages2015.BC.BookingConfirmRS confirmResult = (ExpediaMessages2015.BC.BookingConfirmRS)responseConfirmObj;
                        ExpediaMessages2015.BC.BookingConfirmRSSuccess confirmSucccess = null;
                        if (confirmResult.Items != null)
                        {
                            foreach (object item in confirmResult.Items)
                            {
                                confirmSucccess = item as ExpediaMessages2015.BC.BookingConfirmRSSuccess;
                                result = confirmSucccess != null && confirmSucccess.Warning == null;
                            }
                        }
                    }
                }
                catch (Exception err)
                {
                    CommonTraceLog.GeneralLog.TraceError("Exception while exporting rese number to external channel: ", err);
                }
                return result;
            }
            else return true;
        }

        /// <summary>
        /// Pairs the reservation being built with its stay date range and room count for one room
        /// type. The dates keep their sentinel defaults until they are set from the stay dates.
        /// </summary>
        private class BuildRateInformation
        {
            private DateTime _minDate = DateTime.MaxValue;
            private DateTime _maxDate = DateTime.MinValue;

            public ChannelReservationInformation Rese { get; set; }
            public DateTime MinDate
            {
                get { return _minDate; }
                set { _minDate = value; }
            }
            public DateTime MaxDate
            {
                get { return _maxDate; }
                set { _maxDate = value; }
            }
            public int RoomCount { get; set; }
        }
    }
}
