/*
 * Retrieves a booking channel's reservation summary for one hotel and turns it into per-room
 * reservation entries. The constructor resolves the summary URL and timeout, using hotel values
 * first and channel defaults second, and sets the fixed credentials that AddCustomRequest attaches
 * to each request. BookingRetrieveCommunication posts a request holding only the hotel code, and
 * DeserializeObject parses the reply into Reservations. CreateReservationList then splits each
 * reservation into one entry per room and records where each group starts in ListRese and how many
 * entries it has. The confirmation hooks only return fixed values or throw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Globalization;
using System.Net;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Linq;
using System.IO;
using ExternalChannel.CHNExceptions;
using WebBookingMessages;
using ExternalChannel.Data;
using ExternalChannelsCommon;
using BookingMessages;
using CubilisMessages;

namespace ExternalChannel.Business
{
    /// <summary>
    /// This class provides a negotiation with BOOKING Channel for retrieval reservations
    /// </summary>
    public class CHN_BookingRetrievePrime : ChannelImportBase
    {
        #region Unique properties
        protected string UrlBookingGetReservationsSummary { get; set; }
        protected int TimeoutGetReservationsSummary { get; set; }

        /// <summary>
        /// GuestCount key under which each room's number of guests is stored.
        /// </summary>
        private const string ADULTCODE = "10";
        #endregion

        #region Common methods
        /// <summary>
        /// Both credentials come from the channel default configuration, not from the hotel, and
        /// are used by AddCustomRequest.
        /// </summary>
        protected override string GetComunicationUser()
        {
            return FixUserComunication;
        }
        protected override string GetComunicationPassword()
        {
            return FixPasswordComunication;
        }
        /// <summary>
        /// Rebuilds both lists on every call, and retrieval must be a non-null
        /// BookingRetrieveRS.Reservations. Example: reservation A has two rooms, B has none and C
        /// has one. ListRese becomes [A1, A2, C1] and ListReseIndex becomes {0: 2, 2: 1}. A
        /// reservation that yields no rooms adds no index entry.
        /// </summary>
        protected override void CreateReservationList(object retrieval)
        {
            BookingMessages.BookingRetrieveRS.Reservations book = (BookingMessages.BookingRetrieveRS.Reservations)retrieval;
            this.ListRese = new List<ChannelReservationInformation>();
            this.ListReseIndex = new Dictionary<int, int>();
            if (book.Reservation != null)
            {
                List<ChannelReservationInformation> listsChannelRese;
                foreach (var rese in book.Reservation)
                {
                    listsChannelRese = CreateChannelReservationInformation(rese);
                    if (listsChannelRese.Count > 0)
                        this.ListReseIndex.Add(this.ListRese.Count, listsChannelRese.Count);
                    this.ListRese.AddRange(listsChannelRese);
                }
            }
        }
        /// <summary>
        /// Sums every GuestCount value, whatever its key, into NumAdults; for example, {"10": 2}
        /// gives 2. If reading the counts throws, the error is logged and
        /// InvalidGuestCountInformation is set. That code is set only when no earlier error is
        /// recorded, so the first error is kept.
        /// </summary>
        protected override void CheckGuestTypeConversion(ChannelReservationInformation reseObj)
        {
            var rese = reseObj;
            try
            {
                reseObj.NumAdults = 0;
                foreach (var item in rese.GuestCount)
                    reseObj.NumAdults += item.Value;
            }
            catch (Exception e)
            {
                CommonTraceLog.GeneralLog.TraceError("Exception while reading ids GuestTypes: ", e);
                if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)
                    reseObj.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidGuestCountInformation;
            }
        }

        #region Specific
        /// <summary>
        /// Validate the conversions for all data from Channel Reservation Information
        /// </summary>
        /// <param name="reseObj"></param>
        protected override void CheckReservationConversions(ChannelReservationInformation reseObj)
        {
            // Base checks run first; the guest count is checked only while no error has been
            // recorded.
            base.CheckReservationConversions(reseObj);
            if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)
                CheckGuestTypeConversion(reseObj);
        }

        #endregion

        /// <summary>
        /// Each room becomes a clone of the reservation-level data, so room-specific values never
        /// leak into other rooms. Dates use "yyyy-MM-dd" with the invariant culture. The total and
        /// nightly prices use the invariant culture. The reservation date and the time are parsed
        /// with the current culture and throw on bad input.
        /// </summary>
        private List<ChannelReservationInformation> CreateChannelReservationInformation(BookingMessages.BookingRetrieveRS.Reservation reservation)
        {
            List<ChannelReservationInformation> result = new List<ChannelReservationInformation>();
            // This reservation-level entry holds the hotel, dates, code and customer shared by
            // every room. It is never added to the result itself, only cloned once per room.
            ChannelReservationInformation rese = new ChannelReservationInformation(_hotel);
            rese.ErrorCode = ChannelReservationInformation.EError.None;
            rese.ChannelHotelCode = this._hotel.ChannelHotelCode;
            rese.ChannelHotelName = this._hotel.ChannelHotelName;
            rese.DateUpdate = DateTimeNow;
            // In every room entry, this date is replaced by the parsed reservation time before the
            // entry is added.
            rese.ChannelReseDateTime = DateTime.Parse(reservation.Date);
            rese.ChannelReseCode = reservation.Id;

            CustomerInformation customer = new CustomerInformation();
            // reservation.Customer must be present; a missing customer throws here.
            customer.GuestName = reservation.Customer.First_name;
            customer.GuestLastName = reservation.Customer.Last_name;
            rese.PrimaryCustomer = customer;

            // An empty room collection gives an empty list, which CreateReservationList leaves out
            // of its index.
            foreach (BookingMessages.BookingRetrieveRS.Room room in reservation.Room)
            {
                ChannelReservationInformation subRese = rese.CloneChannelReservationInformation();

                int numAdults = 0;
                // A failed parse leaves numAdults at 0. So "3" stores 3, while "", "0" or a
                // non-number stores 1 guest. The count is added only when the clone has no entry
                // under ADULTCODE yet, because Add would throw on a duplicate key.
                int.TryParse(room.Numberofguests, out numAdults);
                int existingAdults;
                if (!subRese.GuestCount.TryGetValue(ADULTCODE, out existingAdults))
                {
                    if (numAdults > 0)
                        subRese.GuestCount.Add(ADULTCODE, int.Parse(room.Numberofguests));
                    else
                        subRese.GuestCount.Add(ADULTCODE, 1);
                }
                // This is a provisional value; it is overwritten by the reservation time before
                // the room is added.
                subRese.ChannelReseDateTime = DateTime.Now;
                subRese.CheckIn = DateTime.ParseExact(room.Arrival_date, "yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                subRese.ChannelCurrencyCode = room.Currencycode;
                subRese.CheckOut = DateTime.ParseExact(room.Departure_date, "yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                subRese.IdsRoomExtraInfo = room.Id;
                subRese.Comments = room.Meal_plan;

                foreach (var item in room.Price)
                {
                    // A price that fails to parse counts as 0 rather than rejecting the room.
                    decimal price = 0;
                    decimal.TryParse(item.Text, NumberStyles.Number, CultureInfo.InvariantCulture, out price);

                    decimal p = 0;
                    // Only the first price seen for a date is kept in ChannelRoomPriceDate, but
                    // every item still adds a one-day PriceDate to its rate. For example, with two
                    // items on the same date for rates A and B, the date keeps A's price. Rates
                    // then holds A and B with one PriceDate each.
                    if (!subRese.ChannelRoomPriceDate.TryGetValue(DateTime.Parse(item.Date), out p))
                        subRese.ChannelRoomPriceDate.Add(DateTime.Parse(item.Date), price);

                    RatesInformation rateInfo = null;
                    // Rates are grouped by Rate_id; the first item with a new id creates its
                    // RatesInformation.
                    subRese.Rates.TryGetValue(item.Rate_id, out rateInfo);
                    if (rateInfo == null)
                    {
                        rateInfo = new RatesInformation();
                        rateInfo.ChannelRatePlanCode = item.Rate_id;
                        subRese.Rates.Add(item.Rate_id, rateInfo);
                    }

                    PriceDate pDate = new PriceDate() { FromDate = DateTime.Parse(item.Date), ToDate = DateTime.Parse(item.Date), Price = price };
                    rateInfo.Prices.Add(pDate);
                }

                // The room type code comes from Roomreservation_id, while the room's Id went to
                // IdsRoomExtraInfo.
                subRese.ChannelRoomTypeCode = room.Roomreservation_id;
                // Totalprice must parse in the invariant culture; a bad value throws, unlike the
                // nightly prices, which fall back to 0.
                subRese.ResePriceValue = decimal.Parse(room.Totalprice, CultureInfo.InvariantCulture);
                subRese.ChannelReseDateTime = DateTime.Parse(reservation.Time);
                // Room codes are 1-based positions within this reservation: the first room gets
                // "1", the second "2".
                subRese.ChannelRoomReseCode = (result.Count + 1).ToString();

                result.Add(subRese);
            }

            return result;
        }
        #endregion

        #region Extra methods from Class General
        /// <summary>
        /// Add credentials over the request object
        /// </summary>
        /// <param name="requestObj"></param>
        /// <param name="postType"></param>
        protected override void AddCustomRequest(HttpWebRequest requestObj, ChannelComunicationBase.EPostType postType)
        {
            // Sets the fixed user and password as network credentials on the request and logs only
            // the user name.
            var fixUser = GetComunicationUser();
            var fixPassword = GetComunicationPassword();
            requestObj.Credentials = new NetworkCredential(fixUser, fixPassword);
            CommonTraceLog.GeneralLog.TraceInfo("Credentials user: {0}", fixUser);
        }
        #endregion
        
        /// <summary>
        /// Fix Login of 
        /// </summary>
        protected string FixUserComunication
        {
            // The constructor replaces this initial value with the default configuration's
            // FixUserComunication.
            get;
            set;
        } = "channel-xml-user";
        
        /// <summary>
        /// Fix password of 
        /// </summary>
        protected string FixPasswordComunication
        {
            // The constructor replaces this initial value with the default configuration's
            // FixPasswordComunication.
            get;
            set;
        } = "CHANNEL_PASSWORD_PLACEHOLDER";

        #region Lowe level Functions

        public CHN_BookingRetrievePrime(HotelChannel hotel, ChannelConfigurationDefault defaultConfigurations, DateTime dateTimeNow, string lblVersion, string version)
            : base(hotel, dateTimeNow, lblVersion, version)
        {
            // The lists start empty so that they exist before any retrieval; CreateReservationList
            // replaces them.
            this.ListRese = new List<ChannelReservationInformation>();
            this.ListReseIndex = new Dictionary<int, int>();

            string urlGetReservationSummary = string.Empty;
            //Added for Alternative URLs
            if (hotel.SpecificUrls != null && hotel.SpecificUrls.Any())
            {
                // A missing key resets the out value to null, and the IsNullOrEmpty check below
                // sends null to the channel default as well.
                hotel.SpecificUrls.TryGetValue(EUrlType.GetReservationsSummary, out urlGetReservationSummary);
            }
            this.UrlBookingGetReservationsSummary = !string.IsNullOrEmpty( urlGetReservationSummary ) ? urlGetReservationSummary : defaultConfigurations.UrlGetReservationsSummary;
            // A null hotel timeout falls back to the channel default; any value that is set,
            // including 0, is used as is.
            this.TimeoutGetReservationsSummary = hotel.TimeoutGetReservationsSummary ?? defaultConfigurations.TimeoutGetReservationsSummary;
            this.FixUserComunication = defaultConfigurations.FixUserComunication;
            this.FixPasswordComunication = defaultConfigurations.FixPasswordComunication;
        }

        /// <summary>
        /// Post to external comunication the XMLRequest and return XMLResponse
        /// </summary>
        /// <param name="retrievalResponse">Channel response</param>
        /// <returns></returns>
        /// <exception cref="ChannelCommunicationException">Channel Communication</exception>
        protected override bool BookingRetrieveCommunication(out object retrievalResponse, out string error, out ECode errorCode)
        {
            // Only hotel_id is set on the request. The error text and code come straight from
            // HTTPPost, and success depends only on whether a response object was produced.
            retrievalResponse = null;
            errorCode = ECode.None;
            var requestObj = new BookingMessages.BookingRetrieveRQ.BookingRetrieveRQ();
            requestObj.request.hotel_id = this._hotel.ChannelHotelCode;
            bool communicationOk = HTTPPost(this.UrlBookingGetReservationsSummary, this.TimeoutGetReservationsSummary, requestObj, ChannelComunicationBase.EPostType.BookingRetrievalRQ, out retrievalResponse, out error, out errorCode);
            return (retrievalResponse != null);
        }

        protected override string SerializeObject(object requestObj, ChannelComunicationBase.EPostType postType)
        {

            string result = string.Empty;
            XmlSerializer serializer = null;
            XmlDocument doc = new XmlDocument();
            XmlNode rootNode = null;
            // Only BookingRetrievalRQ has a serializer; any other post type returns an empty
            // string.
            if (postType == ChannelComunicationBase.EPostType.BookingRetrievalRQ)
                serializer = new XmlSerializer(typeof(BookingMessages.BookingRetrieveRQ.BookingRetrieveRQ));

            if (serializer != null)
            {
                MemoryStream memoryStream = new MemoryStream();
                serializer.Serialize(memoryStream, requestObj);
                memoryStream.Position = 0;
                StreamReader read = new StreamReader(memoryStream);
                string data = read.ReadToEnd();
                // The serialized text is reloaded so that only the markup inside the
                // BookingRetrieveRQ root is returned, without the XML declaration or the wrapper.
                // If the root has another name, the result is empty.
                doc.LoadXml(data);
                if (postType == ChannelComunicationBase.EPostType.BookingRetrievalRQ)
                    rootNode = doc["BookingRetrieveRQ"];
                if (rootNode != null)
                    result = rootNode.InnerXml;
            }
            return result;
        }

        protected override object DeserializeObject(string responseObj, ChannelComunicationBase.EPostType postType)
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            XmlSerializer serializer = null;
            object resObj = null;
            // LoadXml parses the whole reply first, so malformed XML throws before the post type
            // is checked.
            doc.LoadXml(responseObj);
            string obj = string.Empty;

            if (postType == ChannelComunicationBase.EPostType.BookingRetrievalRQ)
            {
                serializer = new XmlSerializer(typeof(BookingMessages.BookingRetrieveRS.Reservations));
                // XElement.Parse and ToString re-emit the reply without its XML declaration, and
                // those UTF-8 bytes are deserialized into Reservations. Other post types return
                // null.
                XElement root = XElement.Parse(responseObj);
                obj = root.ToString();

            }
            System.Text.UTF8Encoding encoding = new System.Text.UTF8Encoding();
            if (serializer != null && !string.IsNullOrEmpty(obj))
            {
                MemoryStream ms = new MemoryStream(encoding.GetBytes(obj));

                resObj = serializer.Deserialize(ms);

            }
            return resObj;
        }

        #region SpecificCloud
        /// <summary>
        /// This method needs to be implemented in the Cloud and Prime
        /// </summary>
        /// <param name="errorCode"></param>
        /// <returns></returns>
        protected override string GetInternalErrorMessage(int errorCode)
        {
            // Every call throws NotSupportedException.
            throw new System.NotSupportedException();
        }
        /// <summary>
        /// This method needs to be implemented in the Cloud and Prime
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        protected override object BuildBookingConfirmationObject(KeyValuePair<int, int> index)
        {
            // Returns null, so no confirmation object is built.
            object bookingConfirmation = null;
            return bookingConfirmation;
        }
        /// <summary>
        /// This method needs to be implemented in the Cloud and Prime
        /// </summary>
        /// <param name="response"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        protected override bool SendBookingConfirmation(object response, KeyValuePair<int, int> index)
        {
            // Reports every confirmation as sent without contacting the channel.
            return true;
        }
        #endregion
        #endregion
    }
}
