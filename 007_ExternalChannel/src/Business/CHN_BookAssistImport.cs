/*
 * Imports reservations from a channel that exchanges OTA messages over SOAP, reports the outcome
 * by email and confirms accepted reservations back to the channel. BookingRetrieveCommunication
 * posts an OTA_ReadRQ for the hotel, and the SerializeObject, AddCustomRequest and
 * DeserializeObject overrides shape the request envelope and parse the OTA_HotelResRS body
 * according to EPostType. CreateReservationList turns the parsed response into ListRese and
 * ListReseIndex. ListRese holds one entry per booked room unit, or one error entry per failed
 * reservation; ListReseIndex maps each reservation's first entry position to its entry count.
 * ChannelResponse must run after that list exists: it walks ListReseIndex, builds the OK or error
 * HTML, sends the mail and posts an OTA_NotifReportRQ for the error-free reservations. URLs,
 * timeouts and the caller id are fixed per instance by the constructor, while ConcatInformation is
 * static and shared by all instances.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using ExternalChannel.Business;
using ExternalChannel.Data;
using System.Linq;
using BookAssistMessages.BookAssistReservation;
using ExternalChannelsCommon;

namespace ExternalChannel.Business
{
    public class CHN_BookAssistImport : ChannelImportBase
    {
        #region const

        /// <summary>
        /// ResStatus values are compared exactly and case-sensitively with each incoming
        /// reservation's status to choose New or Cancelled, and the same strings are written back
        /// into the confirmation request. An incoming status that matches neither leaves
        /// ChannelReseType as it was.
        /// </summary>
        private const string StateNew = "New";
        private const string StateCancel = "Cancel";
        
        #endregion const

        #region Private members
        public BookAssistMessages.BookassistHotelInventoryInterface.BookassistHotelInventoryInterface
            wsInventory;


        #endregion

        #region protected members

        /// <summary>
        /// Written into the RequestorID of the POS block of every outgoing message built by
        /// SerializeObject. It is the hotel's own CallerId when that is non-empty, otherwise the
        /// default configuration's value.
        /// </summary>
        protected string BookAssistCallerId { get; set; }

        // listRequest atribute
        protected string UrlBookAssistGetHotelReservations { get; set; }

        // OTA_NotifReportRQ atribute
        protected string UrlBookAssistHotelReservationsConfirmation { get; set; }

        /// <summary>
        /// Timeout passed to HTTPPost for the reservation retrieval call. It is the hotel's
        /// PullReservationsTimeOut when that nullable value is set, else the channel default.
        /// </summary>
        private int GetHotelReservationsTimeOut { get; set; }

        /// <summary>
        /// Timeout passed to HTTPPost for the confirmation post in ChannelResponse, taken from the
        /// hotel when set and from the defaults otherwise.
        /// </summary>
        private int HotelReservationsConfirmationTimeOut { get; set; }

        #endregion

        #region public properties
        private static bool _concatInformation = true;

        /// <summary>
        /// The backing field is static, so one setting applies to every instance in the process.
        /// When true, all rates inside one room rate must share a RateTypeCode, and that code is
        /// appended in parentheses to each rate plan code of the entry. When false, neither the
        /// check nor the suffix happens.
        /// </summary>
        public static bool ConcatInformation
        {
            get { return _concatInformation; }
            set { _concatInformation = value; }
        }

        private static bool _ignoreSslErrors = false;

        public static bool IgnoreSslErrors
        {
            get { return _ignoreSslErrors; }
            set { _ignoreSslErrors = value; }
        }

        #endregion public properties

        #region public methods

        /// <summary>
        /// Resolves per-hotel settings against the channel defaults. Each URL comes from
        /// hotel.SpecificUrls when it is present and non-empty, each timeout comes from the hotel
        /// when its nullable value is set, and the caller id comes from the hotel when non-empty.
        /// Otherwise the matching value of defaultConfigurations is used. The hotel, clock and
        /// version labels go to the base constructor.
        /// </summary>
        public CHN_BookAssistImport(ExternalChannel.Data.HotelChannel hotel,
                                ExternalChannel.Data.ChannelConfigurationDefault defaultConfigurations,
                                DateTime dateTimeNow,
                                string lblVersion,
                                string version)
            : base(hotel, dateTimeNow, lblVersion, version)
        {
                                                    
            // TryGetValue writes null to its out argument when the key is missing. The
            // IsNullOrEmpty tests below therefore fall back to the defaults alike for a missing
            // key, a null value or an empty string.
            string urlRetr = string.Empty;
            string urlReserCopn = string.Empty;
            // A null map or an empty map skips both lookups, so both URLs then come from the
            // defaults.
            if(hotel.SpecificUrls != null && hotel.SpecificUrls.Any())
            {
                hotel.SpecificUrls.TryGetValue(ExternalChannelsCommon.EUrlType.GetPullReservations, out urlRetr);
                hotel.SpecificUrls.TryGetValue(ExternalChannelsCommon.EUrlType.ConfirmNewReservationsPull, out urlReserCopn);
            }

            // Example: a hotel whose map holds an empty string under GetPullReservations still
            // posts to defaultConfigurations.UrlGetReservations.
            UrlBookAssistGetHotelReservations = !string.IsNullOrEmpty(urlRetr) ? urlRetr : defaultConfigurations.UrlGetReservations;

            UrlBookAssistHotelReservationsConfirmation = !string.IsNullOrEmpty(urlReserCopn) ? urlReserCopn : defaultConfigurations.UrlReservationsConfirmation;

            //-- PullReservations ----------------------------------
            GetHotelReservationsTimeOut = (hotel.PullReservationsTimeOut != null? 
                                                hotel.PullReservationsTimeOut.GetValueOrDefault() :
                                                defaultConfigurations.TimeOutPullReservations);
           
            //-- HotelReservationsConfirmation ----------------------------------
            HotelReservationsConfirmationTimeOut = (hotel.TimeOutConfirmationReservations != null?
                                                        hotel.TimeOutConfirmationReservations.GetValueOrDefault() :
                                                        defaultConfigurations.TimeOutConfirmationReservations);
            
            BookAssistCallerId = !string.IsNullOrEmpty(hotel.CallerId) ? 
                                    hotel.CallerId : 
                                    defaultConfigurations.CallerID;
        }

        /// <summary>
        /// Certificate callback added to ServicePointManager before each outbound post. It accepts
        /// a server certificate only when SslPolicyErrors is None, meaning the chain, name and
        /// availability checks all passed. Any other flag combination makes the TLS handshake be
        /// rejected.
        /// </summary>
        private static bool ValidateRemoteCertificate(Object sender,
                                                       System.Security.Cryptography.X509Certificates.X509Certificate
                                                           certificate,
                                                       System.Security.Cryptography.X509Certificates.X509Chain chain,
                                                       System.Net.Security.SslPolicyErrors policyErrors)
        {
            return policyErrors == System.Net.Security.SslPolicyErrors.None;
        }


        #endregion public methods

        #region protected methods

        /// <summary>
        /// Builds an OTA_ReadRQ that holds a single HotelReadRequest for this hotel's channel code
        /// and posts it to the retrieval URL with the retrieval timeout. The response, deserialized
        /// under EPostType.BookingRetrievalRQ, comes back through retrievalResponse. Success is
        /// judged only by that object being non-null, while error and errorCode carry whatever
        /// HTTPPost set.
        /// </summary>
        protected override bool BookingRetrieveCommunication(out object retrievalResponse, out string error,
                                                           out ECode errorCode)
        {
            errorCode = ECode.None;
            // ServicePointManager is process-wide, so the handler added here applies to every
            // HTTPS request made through that class in the application domain, not only to this
            // channel's requests.
            ServicePointManager.ServerCertificateValidationCallback += new
            System.Net.Security.RemoteCertificateValidationCallback(ValidateRemoteCertificate);

            OTA_ReadRQ requestTypeObj = new OTA_ReadRQ();

            requestTypeObj.TimeStamp = DateTime.UtcNow;
            requestTypeObj.ReadRequests = new OTA_ReadRQReadRequests();

            OTA_ReadRQReadRequestsHotelReadRequest requestHotelReadRequest = new OTA_ReadRQReadRequestsHotelReadRequest();

            // ReadRequests.Items is an array, so the single request is put in a list first and
            // converted, giving a one-element array.
            List<OTA_ReadRQReadRequestsHotelReadRequest> items = new List<OTA_ReadRQReadRequestsHotelReadRequest>();
            items.Add(requestHotelReadRequest);

            requestHotelReadRequest.HotelCode = _hotel.ChannelHotelCode;
            requestTypeObj.ReadRequests.Items = items.ToArray();

            var retVal = HTTPPost(UrlBookAssistGetHotelReservations,
                                    GetHotelReservationsTimeOut,
                                    requestTypeObj,
                                    EPostType.BookingRetrievalRQ,
                                    out retrievalResponse,
                                    out error,
                                    out errorCode);

            return (retrievalResponse != null);
        }

        /// <summary>
        /// Acts only when the room entry has a deposit. It looks up the currency by the hotel's
        /// channel relation code and the entry's channel currency code, then copies the currency's
        /// AlmeVoPayment into ChannelDepositPayment. If no currency is found, it only writes a
        /// verbose trace and keeps the existing payment value. Any exception during the lookup
        /// marks the entry InDB, unless an earlier error is already recorded.
        /// </summary>
        private void CheckDepositPayment(ChannelReservationInformation reseObj)
        {
            // The cast expects the subtype that CreateChannelReservationInformation creates for
            // every entry. It sits outside the try, so an entry of another type throws
            // InvalidCastException to the caller.
            var objRese = (ChannelReservationInformationBookAssist) reseObj;

            // ChannelDepositValue is nullable, and the lifted comparison null != 0 is true, so a
            // null value also enters this block.
            if (objRese.ChannelDepositValue != 0)
            {
                try
                {
                    CWNHCurrencies nhCurrencies = new CWNHCurrencies();
                    ExternalChannel.Data.Currency currency =
                        nhCurrencies.GetCurrencyByChannelCode(reseObj.WnhHotel.HotelChannelRelationCode.Value,
                                                              reseObj.ChannelCurrencyCode);
                    if (currency != null)
                    {
                        objRese.ChannelDepositPayment = currency.AlmeVoPayment;
                    }
                    else
                    {
                        CommonTraceLog.GeneralLog.TraceVerbose("NoNhPaymentForCurrencyCode, use Default for deposits.");
                    }
                }
                catch (System.Exception)
                {
                    if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)
                        reseObj.ErrorCode = ChannelReservationInformation.EError.InDB;
                }
            }
        }

        /// <summary>
        /// Conversion checks run in a fixed order: first the base conversions, then guest types,
        /// then deposit payment. Each later step is skipped once an earlier one has set an error
        /// code, so the first error found is the one reported.
        /// </summary>
        protected override void CheckReservationConversions(ChannelReservationInformation reseObj)
        {
            base.CheckReservationConversions(reseObj);

            if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)
                CheckGuestTypeConversion(reseObj);


            if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)
                CheckDepositPayment(reseObj);
        }

        /// <summary>
        /// Maps internal numeric codes to text. 1001 is the code thrown when a room stay has more
        /// than one rate plan, and it ends up as the entry's ErrorMsg through the outer catch of
        /// CreateChannelReservationInformation. Any code not listed gives an empty string.
        /// </summary>
        protected override string GetInternalErrorMessage(int errorCode)
        {
            switch (errorCode)
            {
                case 1001:
                    return "Share-With Reservations";
                case 1002:
                    return "Invalid date format";
                default:
                    break;
            }
            return "";
        }


        /// <summary>
        /// Returns type, Type, ID and Time joined by single spaces, but only when ID, Type and the
        /// text form of Time are all non-empty; otherwise it returns an empty string. Example: type
        /// " Arrival transport:", Type "Flight" and ID "X1" give " Arrival transport: Flight X1 "
        /// followed by Time's text.
        /// </summary>
        private string GetTransportInfo(string type, TransportInfoTypeTransportInfo transportInfo)
        {
            string ret = string.Empty;

            if (!String.IsNullOrEmpty(transportInfo.ID) && !String.IsNullOrEmpty(Convert.ToString(transportInfo.Time)) &&
                !String.IsNullOrEmpty(transportInfo.Type))
                ret = type + " " + transportInfo.Type + " " + transportInfo.ID + " " + transportInfo.Time.ToString();

            return ret;
        }

        /// <summary>
        /// Turns one channel HotelReservation into import entries. Shared data (codes, dates,
        /// status, comments, guests) is gathered on itemRese. Each RoomStay is then cloned into a
        /// per-stay template, nightly prices are collected per rate plan, and one clone is emitted
        /// per booked unit, with leftover guests and price remainders moved onto the last clone.
        /// Every entry ends with the total of all stays. Any exception discards the partial list
        /// and returns only itemRese with an error code, so callers get either the full set of room
        /// entries or exactly one error entry.
        /// </summary>
        private List<ChannelReservationInformation> CreateChannelReservationInformation(HotelReservationType hotelReservation)
        {
            Dictionary<string, BuildRateInformation> dicRates = null;
            DateTime minDate;
            DateTime maxDate;
            DateTime date;
            string PriceRateComments;
            var ret = new List<ChannelReservationInformation>();
            var itemRese = new ChannelReservationInformationBookAssist(_hotel);
            // Starts at None so the outer catch can tell whether an inner step already recorded a
            // more specific error code.
            itemRese.ErrorCode = ChannelReservationInformation.EError.None;

            itemRese.ChannelHotelCode = _hotel.ChannelHotelCode;
            itemRese.ChannelHotelName = _hotel.ChannelHotelName;
            BuildRateInformation buildInfo = null;
            try
            {
                // Replaces the channel hotel name set just above with the hotel's own name.
                itemRese.ChannelHotelName = _hotel.HotelName;

                itemRese.DateUpdate = DateTimeNow;

                // Only the first HotelReservationID is read. A null ResGlobalInfo or an empty ID
                // array throws here and ends in the outer catch as ChannelReservationsInvalidData.
                if(hotelReservation.ResGlobalInfo.HotelReservationIDs[0].ResID_Value != null)
                    itemRese.ChannelReseCode = hotelReservation.ResGlobalInfo.HotelReservationIDs[0].ResID_Value;

                try
                {
                    itemRese.ChannelReseDateTime = hotelReservation.ResGlobalInfo.HotelReservationIDs[0].ResID_Date;
                    // An unset creation date (DateTime.MinValue) is replaced by the import run's
                    // time.
                    if (hotelReservation.ResGlobalInfo.HotelReservationIDs[0].ResID_Date == DateTime.MinValue)
                        itemRese.ChannelReseDateTime = DateTimeNow;
                }
                catch (Exception exc)
                {
                    itemRese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidReservationDate;
                    itemRese.ErrorMsg = exc.Message;
                    throw (exc);
                }

                if (hotelReservation.ResStatus == StateNew)
                {
                    itemRese.ChannelReseType = ExternalChannelsCommon.EReseType.New;
                }
                else if (hotelReservation.ResStatus == StateCancel)
                {
                    itemRese.ChannelReseType = ExternalChannelsCommon.EReseType.Cancelled;
                }

                // A separate copy of the type as the channel sent it. The OK and error reports and
                // the confirmation status in ChannelResponse read this field rather than
                // ChannelReseType.
                itemRese.ChannelReseTypeInformedByChannel = itemRese.ChannelReseType;  
                
                //Comment info
                if(hotelReservation.ResGlobalInfo != null)
                {
                    if (hotelReservation.ResGlobalInfo.Comments != null)
                    {
                        // Each comment is wrapped in spaces, so comments "A" and "B" give " A  B
                        // ". A null starting value concatenates as empty.
                        foreach (CommentTypeComment comment in hotelReservation.ResGlobalInfo.Comments)
                            itemRese.Comments = itemRese.Comments + " " + comment.ToString() + " ";
                    }
                }

                //customer info
                try
                {
                    // Builds a CustomerInformation per guest from its profiles and appends that
                    // guest's transport details to the comments. An UnsupportedFeature is recorded
                    // as UnsupportedShare_WithFeature; any other exception as
                    // ChannelReservationInvalidGuestData. Both are recorded on itemRese and
                    // rethrown to the outer catch, which keeps the specific code.
                    if (hotelReservation.ResGuests != null)
                    {
                        string arrivalDepartureTransport = string.Empty;
                        string frequentFlyerMembershipInfo = string.Empty;
                        foreach (ResGuestsTypeResGuest resGuest in hotelReservation.ResGuests)
                        {
                            // Arrival replaces the running transport text and departure appends to
                            // it, so a guest with both gets " Arrival transport: …" followed by "
                            // Departure transport: …".
                            if (resGuest.ArrivalTransport != null)
                            {
                                arrivalDepartureTransport = GetTransportInfo(" Arrival transport:",
                                                                                resGuest.ArrivalTransport.TransportInfo);
                            }
                            if (resGuest.DepartureTransport != null)
                            {
                                arrivalDepartureTransport += GetTransportInfo(" Departure transport:",
                                                                                resGuest.DepartureTransport.TransportInfo);
                            }
                            //Channel country code
                            try
                            {
                                // The country code is read from the first guest's first profile's
                                // first address on every pass of the guest loop. If any level of
                                // that path is missing, the exception set here ends the whole
                                // reservation.
                                itemRese.ChannelCountryCode =
                                    hotelReservation.ResGuests[0].Profiles[0].Profile.Customer.Address[0].CountryName.Code;
                            }
                            catch (Exception exc)
                            {
                                itemRese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidPriceInformation;
                                itemRese.ErrorMsg = exc.Message;
                                throw (exc);
                            }

                            // Created once per guest, before the profile loop. Every profile that
                            // has a customer adds this same object to Customers and adds further
                            // text to its name and address.
                            CustomerInformation objCustomer = new CustomerInformation();

                            if (resGuest.Profiles != null)
                            {
                                foreach (ProfilesTypeProfileInfo profileInfo in resGuest.Profiles)
                                {
                                    if (profileInfo.Profile != null)
                                    {
                                        var customer = profileInfo.Profile.Customer;
                                        if (customer != null)
                                        {
                                            if (customer.PersonName != null)
                                            {
                                                // Given names are joined with a trailing space each,
                                                // so "X" and "Y" give "X Y ". Only PersonName[0] is
                                                // read. A null Surname becomes an empty string.
                                                foreach (string item in customer.PersonName[0].GivenName)
                                                    objCustomer.GuestName = objCustomer.GuestName + item + " ";

                                                objCustomer.GuestLastName = (customer.PersonName[0].Surname != null) ? customer.PersonName[0].Surname : string.Empty;
                                            }

                                            // Every non-null phone number overwrites the previous
                                            // one, so the last one in the array is kept.
                                            if (customer.Telephone[0] != null)
                                            {
                                                foreach (CustomerTypeTelephone customerTypeTelephone in customer.Telephone)
                                                {
                                                    if (customerTypeTelephone.PhoneNumber != null)
                                                    {
                                                        objCustomer.Telephone = customerTypeTelephone.PhoneNumber;
                                                    }
                                                }
                                            }

                                            // Only the first email is read. A null or empty value
                                            // yields an empty string.
                                            objCustomer.Email = (customer.Email[0].Value != null && customer.Email[0].Value.Length > 0) ? customer.Email[0].Value : string.Empty;

                                            if (customer.Address[0] != null)
                                            {
                                                // All addresses are appended into one string: each
                                                // address line followed by a space, then " city
                                                // postal", then " value code" when StateProv exists.
                                                // Example: lines "L1" and "L2" with city "C" and a
                                                // null postal code give "L1 L2  C ". The last
                                                // address with a CountryName sets both country
                                                // codes.
                                                foreach (CustomerTypeAddress address in customer.Address)
                                                {
                                                    if (address.AddressLine != null)
                                                    {
                                                        foreach (string addressLine in address.AddressLine)
                                                            objCustomer.Address = objCustomer.Address + addressLine + " ";
                                                    }
                                                    objCustomer.Address = objCustomer.Address + " " + (address.CityName !=null? address.CityName : string.Empty) + " " + (address.PostalCode != null? address.PostalCode : string.Empty);

                                                    if (address.StateProv != null)
                                                        objCustomer.Address = objCustomer.Address + " " + address.StateProv.Value + " " + address.StateProv.StateCode;

                                                    if (address.CountryName != null)
                                                    {
                                                        objCustomer.ChannelCountryCode = address.CountryName.Code;
                                                        objCustomer.NhCountryCode = address.CountryName.Code;
                                                    }
                                                }
                                            }

                                            frequentFlyerMembershipInfo = string.Empty;
                                            
                                            
                                            itemRese.Customers.Add(objCustomer);

                                            // The first guest flagged as primary becomes
                                            // PrimaryCustomer; later flagged guests do not replace
                                            // it.
                                            if (resGuest.PrimaryIndicator && itemRese.PrimaryCustomer == null)
                                                itemRese.PrimaryCustomer = objCustomer;
                                        }
                                    }
                                }
                            }
                            // A per-guest note is added only when transport or loyalty text
                            // exists, as "(Given Last  transport text; ) ", with the loyalty part
                            // appended only when non-empty.
                            if (!(string.IsNullOrEmpty(arrivalDepartureTransport) && string.IsNullOrEmpty(frequentFlyerMembershipInfo)))
                                itemRese.Comments += "(" + objCustomer.GuestName + " " + objCustomer.GuestLastName + " " + (!string.IsNullOrEmpty(arrivalDepartureTransport) ? arrivalDepartureTransport + "; " : string.Empty) + (!string.IsNullOrEmpty(frequentFlyerMembershipInfo) ? " Loyalty information: " + frequentFlyerMembershipInfo : string.Empty) + ") ";
                        }
                        // Without a flagged primary guest, the first customer added becomes
                        // primary. With no customers at all, PrimaryCustomer stays null.
                        if (itemRese.PrimaryCustomer == null && itemRese.Customers.Count > 0)
                            itemRese.PrimaryCustomer = itemRese.Customers[0];
                    }
                }
                catch (ExternalChannel.CHNExceptions.UnsupportedFeature uFt)
                {
                    itemRese.ErrorCode = ChannelReservationInformation.EError.UnsupportedShare_WithFeature;
                    itemRese.ErrorMsg = uFt.Message;
                    throw (uFt);
                }
                catch (System.Exception exc)
                {
                    itemRese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidGuestData;
                    itemRese.ErrorMsg = exc.Message;
                    throw (exc);
                }

                // Market origin and segment are not taken from this channel's message and are
                // cleared on the shared object, so every clone inherits null.
                itemRese.ChannelMarketOriginCode = null;
                itemRese.ChannelMarketSegmentCode = null;

                //services info
                try
                {
                    string nigthCode = string.Empty;
                    string serviceCode = string.Empty;
                    string servicesInfo = string.Empty;
                    // Service lines are not imported. Their presence only adds an
                    // UnsupportedServicesFeature warning, and the reservation continues.
                    if (hotelReservation.Services != null && hotelReservation.Services.Length > 0)
                    {
                        itemRese.Comments += servicesInfo;
                        itemRese.AddWarning(new Data.IntegrationWarning()
                        {
                            Code = ChannelReservationInformation.EError.UnsupportedServicesFeature
                        });
                    }
                }
                catch (ExternalChannel.CHNExceptions.UnsupportedFeature uFt)
                {
                    itemRese.ErrorCode = ChannelReservationInformation.EError.UnsupportedServicesFeature;
                    itemRese.ErrorMsg = uFt.Message;
                    throw (uFt);
                }

                // Running sums for the price reconciliation. sumTotalPrices is the channel's Total
                // for the current stay, sumRooms is the part of it not yet assigned to emitted
                // entries, sumPriceValues is the current night's base amount, and sumGroupPrices
                // is the total across all stays of this reservation.
                decimal sumTotalPrices = 0;
                decimal sumRooms = 0;
                decimal sumPriceValues = 0;
                decimal sumGroupPrices = 0;
                //Price Information
                foreach (RoomStaysTypeRoomStay roomStay in hotelReservation.RoomStays)
                {
                    // A stay with more than one rate plan throws code 1001, which is not caught by
                    // the steps below. The exception reaches the outer catch, so the whole
                    // reservation becomes one error entry whose ErrorMsg is "1001".
                    if (roomStay.RatePlans.Length > 1)
                        throw new CHNExceptions.UnsupportedFeature("1001");


                    try
                    {
                        // Only the first RoomRate's Total is taken as the stay's after-tax total.
                        // A missing path is recorded as ChannelReservationInvalidPriceInformation.
                        sumTotalPrices = roomStay.RoomRates.RoomRate[0].Total.AmountAfterTax;
                    }
                    catch (Exception exc)
                    {
                        itemRese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidPriceInformation;
                        itemRese.ErrorMsg = exc.Message;
                        throw (exc);
                    }
                    // sumRooms restarts at each stay's own total, so price remainders are
                    // reconciled per stay, not across the reservation.
                    sumRooms = sumTotalPrices;

                    // Set on the shared object before cloning so every room clone inherits it.
                    itemRese.ChannelRoomReseCode = "-1";

                    // Each stay starts from a fresh clone of the shared data. Clearing the nightly
                    // prices makes sure the clone starts with no nights before this stay's rates
                    // are added.
                    var itemReseByRoom = (ChannelReservationInformationBookAssist)itemRese.CloneChannelReservationInformation();
                    itemReseByRoom.ChannelRoomPriceDate.Clear();

                    // Both currency codes come from the first room rate's Total and apply to every
                    // entry made from this stay.
                    itemReseByRoom.ChannelGroupCurrencyCode = roomStay.RoomRates.RoomRate[0].Total.CurrencyCode;
                    itemReseByRoom.ChannelCurrencyCode = itemReseByRoom.ChannelGroupCurrencyCode;

                    try
                    {
                        // Counts are keyed by AgeQualifyingCode and parsed as integers. A repeated
                        // code or a non-numeric Count throws and is recorded as
                        // ChannelReservationInvalidGuestCountInformation. Example: counts 2 and 1
                        // under two different codes give two keys holding 2 and 1.
                        if (roomStay.GuestCounts != null && roomStay.GuestCounts.GuestCount != null)
                        {
                            foreach (GuestCountTypeGuestCount guestCount in roomStay.GuestCounts.GuestCount)
                                itemReseByRoom.GuestCount.Add(guestCount.AgeQualifyingCode, int.Parse(guestCount.Count));
                        }
                    }
                    catch (Exception exc)
                    {
                        itemRese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidGuestCountInformation;
                        itemRese.ErrorMsg = exc.Message;
                        throw (exc);
                    }

                    decimal depositValue = 0;
                    // The amounts of all guarantee payments in the stay are summed, so 8.8 and 1.2
                    // give 10. A null DepositPayments array throws and ends in the outer catch.
                    foreach (RequiredPaymentsTypeGuaranteePayment bookassistItem in roomStay.DepositPayments)
                    {
                        depositValue += bookassistItem.AmountPercent.Amount;
                    }

                    itemReseByRoom.ChannelDepositValue = depositValue;

                    // A nonzero deposit marks the stay as paid with the Fixed deposit type, uses
                    // the channel reservation code as payment reference and adds the formatted
                    // amount to the comments. Otherwise the type is NoNeed with an empty
                    // reference. The type is the enum value cast to char and turned into a
                    // one-character string.
                    if (itemReseByRoom.ChannelDepositValue != null && itemReseByRoom.ChannelDepositValue != 0)
                    {
                        itemReseByRoom.ChannelDepositPaid = true;
                        itemReseByRoom.ChannelDepositType = ((char)WebBusiness.EDepositType.Fixed).ToString();
                        itemReseByRoom.PaymentReference = hotelReservation.ResGlobalInfo.HotelReservationIDs[0].ResID_Value;

                        itemReseByRoom.Comments = itemReseByRoom.Comments + "(Deposit Payment Amount: " + CommonCulture.AlternateCulture.DecimalToString(itemReseByRoom.ChannelDepositValue.Value) + ") ";
                    }
                    else
                    {
                        itemReseByRoom.ChannelDepositPaid = false;
                        itemReseByRoom.ChannelDepositType = ((char)WebBusiness.EDepositType.NoNeed).ToString();
                        itemReseByRoom.PaymentReference = string.Empty;
                    }

                    if (roomStay.SpecialRequests != null && roomStay.SpecialRequests.Length > 0)
                    {
                        foreach (SpecialRequestTypeSpecialRequest specialRequest in roomStay.SpecialRequests)
                        {
                            // Only the first item of each special request is read, and the cast
                            // requires it to be a FormattedTextTextType. Each request adds "
                            // (Special Requests code: code, text) " to the per-stay comments.
                            FormattedTextTextType requestInfo = (FormattedTextTextType)specialRequest.Items[0];

                            itemReseByRoom.Comments = itemReseByRoom.Comments + " (Special Requests code: " + specialRequest.RequestCode + ", " + requestInfo.Value + ") ";
                        }
                    }

                    // A new dictionary per stay, keyed by the first rate plan code, so it holds at
                    // most one BuildRateInformation. All room rates of the stay accumulate into
                    // that single entry.
                    dicRates = new Dictionary<string, BuildRateInformation>();
                    var ratePlan = roomStay.RatePlans[0];
                    if (roomStay.RoomRates != null)
                    {
                        var roomRate = roomStay.RoomRates.RoomRate[0];
                        // A second clone becomes the template that collects this rate plan's
                        // nights and prices. The per-stay clone itself is never added to the
                        // result.
                        var itemReseAux = itemReseByRoom.CloneChannelReservationInformation();

                        // A non-empty inventory block code prefixes the template's comments with
                        // "Group reservation: code ".
                        if (!string.IsNullOrEmpty(roomRate.InvBlockCode))
                        {
                            itemReseAux.Comments =
                                    "Group reservation: " + roomRate.InvBlockCode + " " + itemReseAux.Comments;
                        }
                        itemReseAux.ChannelRoomTypeCode = ratePlan.RatePlanCode;
                        itemReseAux.ChannelRoomTypeName = roomRate.RoomRateDescription[0].Name;

                        buildInfo = new BuildRateInformation();
                        buildInfo.Rese = itemReseAux;
                        // NumberOfUnits is the count of rooms booked under this rate, as text. It
                        // decides how many entries are emitted below, and non-numeric text throws
                        // FormatException into the outer catch.
                        buildInfo.RoomCount = Convert.ToInt16(roomRate.NumberOfUnits);
                        dicRates.Add(ratePlan.RatePlanCode, buildInfo);
                    }

                    foreach (RoomStayTypeRoomRatesRoomRate roomRate in roomStay.RoomRates.RoomRate)
                    {
                        // Every room rate maps back to the same rate plan entry. A missing entry,
                        // or a unit count that differs from the first rate's count, rejects the
                        // data. The count is compared as text against the number's decimal form,
                        // so "1" matches 1 while "01" does not.
                        dicRates.TryGetValue(ratePlan.RatePlanCode, out buildInfo);
                        if (buildInfo == null)
                        {
                            itemRese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationsInvalidData;
                            throw (new Exception("Invalid room rate data"));
                        }
                        if (roomRate.NumberOfUnits != Convert.ToString(buildInfo.RoomCount))
                        {
                            itemRese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationsInvalidData;
                            throw (new Exception("Invalid room rate data"));
                        }
                        
                        try
                        {
                            // The stay's span must be in exact yyyy-MM-dd form; any other form is
                            // recorded as ChannelReservationInvalidReservationDate. Because
                            // MinDate starts at DateTime.MaxValue and MaxDate at
                            // DateTime.MinValue, the first room rate always sets both, and later
                            // ones can only widen the span.
                            minDate = DateTime.ParseExact(roomStay.TimeSpan.Start, "yyyy-MM-dd", null);
                            maxDate = DateTime.ParseExact(roomStay.TimeSpan.End, "yyyy-MM-dd", null);
                        }
                        catch (Exception exc)
                        {
                            itemRese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidReservationDate;
                            itemRese.ErrorMsg = exc.Message;
                            throw (exc);
                        }

                        if (minDate.Date < buildInfo.MinDate)
                            buildInfo.MinDate = minDate;
                        if (maxDate.Date > buildInfo.MaxDate)
                            buildInfo.MaxDate = maxDate;
                        RatesInformation rateInfo = null;
                        // One RatesInformation is created per rate plan code on the template and
                        // reused by later room rates of the same stay.
                        buildInfo.Rese.Rates.TryGetValue(roomStay.RatePlans[0].RatePlanCode, out rateInfo);
                        if (rateInfo == null)
                        {
                            rateInfo = new RatesInformation();
                            buildInfo.Rese.Rates.Add(roomStay.RatePlans[0].RatePlanCode, rateInfo);
                            rateInfo.ChannelRatePlanCode = roomStay.RatePlans[0].RatePlanCode;
                        }
                        
                        // Resets for each room rate. With ConcatInformation on, the first rate's
                        // RateTypeCode is taken, and a different code on a later rate of the same
                        // room rate throws. The catch just below records that throw as
                        // ChannelReservationInvalidReservationDate.
                        PriceRateComments = string.Empty;
                        foreach (RateTypeRate roomPrice in roomRate.Rates)
                        {
                            DateTime fromPriceDate;
                            DateTime toPriceDate;
                            try
                            {
                                fromPriceDate = roomPrice.EffectiveDate;
                                toPriceDate = roomPrice.ExpireDate;
                                if (ConcatInformation)
                                {
                                    if (PriceRateComments == string.Empty)
                                        PriceRateComments = roomPrice.RateTypeCode;
                                    else if (PriceRateComments != roomPrice.RateTypeCode)
                                    {
                                        itemRese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationsInvalidData;
                                        throw (new Exception("Invalid room rate data. Exists diferents RateTypeCode for the same room rate"));
                                    }
                                }
                            }
                            catch (Exception exc)
                            {
                                itemRese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidReservationDate;
                                itemRese.ErrorMsg = exc.Message;
                                throw (exc);
                            }

                            try
                            {
                                // Each night from EffectiveDate to ExpireDate inclusive gets the
                                // rate's base amount, which is also added to the template's
                                // ResePriceValue. A rate with equal dates covers one night, and
                                // one spanning three days adds three nights. A date already
                                // present makes Dictionary.Add throw, and that ends the
                                // reservation.
                                for (date = fromPriceDate; date <= toPriceDate; date = date.AddDays(1))
                                {
                                    try
                                    {
                                        sumPriceValues = roomPrice.Base.AmountAfterTax;
                                    }
                                    catch (Exception exc)
                                    {
                                        itemRese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidPriceInformation;
                                        itemRese.ErrorMsg = exc.Message;
                                        throw (exc);
                                    }
                                    buildInfo.Rese.ChannelRoomPriceDate.Add(date, sumPriceValues);
                                    buildInfo.Rese.ResePriceValue += sumPriceValues;
                                }
                            }
                            catch (Exception exc)
                            {
                                itemRese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationsInvalidData;
                                itemRese.ErrorMsg = exc.Message;
                                throw (exc);
                            }
                            // The PriceDate records the range with the per-night base amount, not
                            // the range total: three nights at 100 give Price 100.
                            var priceDate = new PriceDate();
                            priceDate.FromDate = fromPriceDate;
                            priceDate.ToDate = toPriceDate;
                            priceDate.Price = sumPriceValues;
                            rateInfo.Prices.Add(priceDate);
                        }
                        // With the flag on, each rate plan code on the template gets this room
                        // rate's RateTypeCode in parentheses, so "P" with code "a" becomes "P(a)".
                        if (ConcatInformation)
                        {
                            if (PriceRateComments != string.Empty)
                            {
                                foreach (RatesInformation rate in buildInfo.Rese.Rates.Values)
                                {
                                    rate.ChannelRatePlanCode = rate.ChannelRatePlanCode + "(" + PriceRateComments + ")";
                                }
                            }
                        }
                    }
                    // Per age code, holds how many guests are still unassigned after the even
                    // split across units.
                    Dictionary<string, int> diffGuestCount = new Dictionary<string, int>();
                    foreach (KeyValuePair<string, BuildRateInformation> groupData in dicRates)
                    {
                        // The template's check-in and check-out are the earliest start and latest
                        // end seen across its room rates.
                        groupData.Value.Rese.CheckIn = groupData.Value.MinDate;
                        groupData.Value.Rese.CheckOut = groupData.Value.MaxDate;

                        date = groupData.Value.MinDate;
                        // The number of nights must equal the number of priced dates. Example: a
                        // span from day D to day D+2 is 2 nights, so exactly two nightly prices
                        // must exist. A gap or an extra night rejects the reservation with
                        // ChannelReservationInvalidPriceInformation.
                        int iAux = (groupData.Value.Rese.CheckOut.Date - groupData.Value.Rese.CheckIn.Date).Days;
                        if (iAux != groupData.Value.Rese.ChannelRoomPriceDate.Count)
                        {
                            itemRese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidPriceInformation;
                            throw (new Exception("Invalid room rate data"));
                        }
                        // Seeded with the full counts only when the guests must be split over
                        // several units.
                        if (groupData.Value.RoomCount > 1)
                        {
                            foreach (KeyValuePair<string, int> g in ((ChannelReservationInformationBookAssist)groupData.Value.Rese).GuestCount)
                                diffGuestCount.Add(g.Key, g.Value);
                        }
                        // One entry per booked unit. Each clone's price is taken off sumRooms and
                        // added to sumGroupPrices. With several units, each clone gets an even
                        // share of every guest count and the leftover is tracked. Example: 5
                        // guests of one code over 2 units gives 2 per clone and a leftover of 1.
                        for (int j = 0; j < groupData.Value.RoomCount; j++)
                        {
                            var itemReseAux = groupData.Value.Rese.CloneChannelReservationInformation();

                            sumRooms = sumRooms - itemReseAux.ResePriceValue;
                            sumGroupPrices = sumGroupPrices + itemReseAux.ResePriceValue;

                            if (groupData.Value.RoomCount > 1)
                            {
                                ((ChannelReservationInformationBookAssist)itemReseAux).GuestCount.Clear();
                                foreach (KeyValuePair<string, int> g in ((ChannelReservationInformationBookAssist)groupData.Value.Rese).GuestCount)
                                {
                                    // Integer division truncates the share, and Math.Abs keeps it
                                    // non-negative.
                                    int iAux2 = Math.Abs(g.Value / groupData.Value.RoomCount);
                                    ((ChannelReservationInformationBookAssist)itemReseAux).GuestCount.Add(g.Key, iAux2);
                                    ((diffGuestCount))[g.Key] -= iAux2;
                                }
                            }
                            ret.Add(itemReseAux);
                        }
                    }
                    // Leftover guests go to the last entry added, which is the last unit of this
                    // stay. Continuing the example, the two clones hold 2 and 3.
                    ChannelReservationInformationBookAssist ri =
                                (ChannelReservationInformationBookAssist)ret[ret.Count - 1];
                    foreach (KeyValuePair<string, int> pairAux in diffGuestCount)
                        if (pairAux.Value != 0)
                            ri.GuestCount[pairAux.Key] += pairAux.Value;
                    // sumRooms is now the stay's Total minus all emitted nightly sums. A nonzero
                    // remainder is added to the last enumerated night of the last entry, to its
                    // ResePriceValue and to the group total. Example: Total 221 with two nights at
                    // 110 leaves 1, so the last night becomes 111 and the entry totals 221. With
                    // Total 220 the remainder is 0 and nothing changes.
                    if (sumRooms != Decimal.Zero)
                    {
                        ri = (ChannelReservationInformationBookAssist)ret[ret.Count - 1];
                        Dictionary<DateTime, decimal> dic = new Dictionary<DateTime, decimal>();
                        int count = 0;
                        foreach (KeyValuePair<DateTime, decimal> pairAux in ri.ChannelRoomPriceDate)
                        {
                            count++;
                            if (count == ri.ChannelRoomPriceDate.Count)
                                dic.Add(pairAux.Key, pairAux.Value + sumRooms);
                            else
                                dic.Add(pairAux.Key, pairAux.Value);
                        }
                        ri.ChannelRoomPriceDate = dic;
                        ri.ResePriceValue += sumRooms;
                        sumGroupPrices += sumRooms;
                    }
                }
                // Every entry, across all stays, carries the same group total. Example: two
                // one-unit stays totalling 400 and 440 give two entries, each with
                // ChannelGroupTotalPriceAfterTax 840.
                foreach (ChannelReservationInformation ri in ret)
                    ri.ChannelGroupTotalPriceAfterTax = sumGroupPrices;
            }
            catch (Exception ex)
            {
                // Keeps a specific code recorded by an inner step and falls back to
                // ChannelReservationsInvalidData with the exception message only when none was
                // set.
                if (itemRese.ErrorCode == ChannelReservationInformation.EError.None)
                {
                    itemRese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationsInvalidData;
                    itemRese.ErrorMsg = ex.Message;
                }
                // Clones already added are dropped, so a failing reservation is always reported as
                // the single itemRese entry with its error code.
                ret.Clear();
                ret.Add(itemRese);
            }
            return ret;
        }

        /// <summary>
        /// Rebuilds ListRese and ListReseIndex from a retrieval response. Reservations are read
        /// only when the response items include a SuccessType. Then every HotelReservation in every
        /// HotelReservations item is converted and its entries appended. Example: a first
        /// reservation giving 2 entries and a second giving 1 error entry yield the index {0: 2, 2:
        /// 1}.
        /// </summary>
        protected override void CreateReservationList(object retrieval)
        {
            // The cast expects the HotelResResponseType that DeserializeObject produces for a
            // retrieval post.
            var hotelResResponseType = (HotelResResponseType) retrieval;

            ListRese = new List<ChannelReservationInformation>();
            ListReseIndex = new Dictionary<int, int>();

            if (hotelResResponseType.Items != null && hotelResResponseType.Items.FirstOrDefault(x => x is SuccessType) != null)
            {
                foreach (HotelReservationsType hotelReservations in hotelResResponseType.Items.OfType<HotelReservationsType>().Where(x=> x.HotelReservation != null))
                {
                    foreach (HotelReservationType hotelRese in hotelReservations.HotelReservation)
                    {
                        var auxListRese = CreateChannelReservationInformation(hotelRese);

                        // The key is the list position before AddRange, so keys are unique and
                        // each reservation's entries stay contiguous in ListRese.
                        ListReseIndex.Add(ListRese.Count, auxListRese.Count);
                        ListRese.AddRange(auxListRese);
                    }
                }
            }
        }

        private void SendResponse(object response, KeyValuePair<int, int> index)
        {
            //empty
        }

        /// <summary>
        /// Adds HTML rows for card details only when a channel card code is present: the channel
        /// and internal card types, the number masked to its last four characters, the holder name
        /// and the expiry date. Example: a 16-character number shows 12 asterisks followed by its
        /// last four characters. The expiry uses strDateFormat, and MailDateFormat when that format
        /// string throws. The returned rows always start with an empty row.
        /// </summary>
        private string CreateCreditCardResponseInformation(ChannelReservationInformation rese,string strDateFormat)
        {
            string error = string.Empty;
            
            error += Html.CreateRowTableEmpty();

            if (rese.CreditCardInformation != null)
            {
                if (rese.CreditCardInformation.ChannelCreditCardCode != null &&
                rese.CreditCardInformation.ChannelCreditCardCode != string.Empty)
                {
                    error += Html.CreateRowTable1col("Credit card information");
                    error += Html.CreateRowTable2col("Type (Channel)", rese.CreditCardInformation.ChannelCreditCardCode, "Type (NH)", rese.CreditCardInformation.NhCreditCardCode);

                    string CCardNumberDisplay = string.Empty;
                    for (int i = 0; i < rese.CreditCardInformation.CreditCardNumber.Length - 4; i++)
                        CCardNumberDisplay += "*";

                    CCardNumberDisplay += rese.CreditCardInformation.CreditCardNumber.Substring(rese.CreditCardInformation.CreditCardNumber.Length - 4, 4);

                    error += Html.CreateRowTable2col("Number", CCardNumberDisplay, "Name", rese.CreditCardInformation.CreditCardName);


                    string strExpDate = string.Empty;

                    if (rese.CreditCardInformation.CreditCardExpirationDate != null)
                    {
                        try
                        {
                            strExpDate = (rese.CreditCardInformation.CreditCardExpirationDate.Value.Date).ToString(strDateFormat);
                        }
                        catch
                        {
                            strExpDate = (rese.CreditCardInformation.CreditCardExpirationDate.Value.Date).ToString(MailDateFormat);
                        }
                        
                        error += Html.CreateRowTable2col("Expiration date", strExpDate + "*", null, null);
                    }

                    error += Html.CreateRowTableEmpty();
                }
            }
            
            return error;
        }

        /// <summary>
        /// Builds the HTML rows for a successfully processed reservation group, where index.Key is
        /// the first entry in ListRese and index.Value is the entry count. Header, date, hotel and
        /// code rows come from the first entry. Each entry with an NhRoomTypeCode then adds its
        /// room, stay, guest, rate and price rows. Customers, comments and card details again come
        /// from the first entry.
        /// </summary>
        protected override string ResponseReservationOK(KeyValuePair<int, int> index)
        {
            string error = string.Empty;

            error += Html.CreateRowTable2col("Done! ", "No errors!", null, null);
            error += Html.CreateRowTableEmpty();
            error += Html.CreateRowTable1col(ListRese[index.Key].ChannelReseTypeInformedByChannel +
                                             "&nbsp;reservation in external channel&nbsp;" +
                                             ListRese[index.Key].WnhHotel.ChannelType + '!');

            string date = string.Empty;
            // mask starts as the hotel's date format. If that throws as a format string,
            // MailDateFormat takes over for the rest of the method, and the closing note shows
            // whichever mask was in use at the end.
            string mask = _hotel.DateFormat;
            if (ListRese[index.Key].ChannelReseDateTime != null)
            {
                try
                {
                    date = ListRese[index.Key].ChannelReseDateTime.Value.ToString(mask);
                }
                catch
                {
                    mask = MailDateFormat;
                    date = ListRese[index.Key].ChannelReseDateTime.Value.ToString(mask);
                }
            }

            // The time column always uses MailTimeFormat, independent of the hotel's date mask.
            error += Html.CreateRowTable2col("Date", date + "*", "Time",
                                                   (ListRese[index.Key].ChannelReseDateTime != null) ? 
                                                   ListRese[index.Key].ChannelReseDateTime.Value.ToString(MailTimeFormat): 
                                                   string.Empty);
            error += Html.CreateRowTableEmpty();
            error += Html.CreateRowTable1col("Hotel");
            error += Html.CreateRowTable2col("Name", _hotel.HotelName, null, null);
            error += Html.CreateRowTable2col("Code (WNH)", _hotel.HotelCode.ToString(), "Code (Channel)",
                                                   _hotel.ChannelHotelCode);
            error += Html.CreateRowTableEmpty();
            error += Html.CreateRowTable1col("Reservation code (Channel): " +
                                               ListRese[index.Key].ChannelReseCode);
            error += Html.CreateRowTableEmpty();

            // Old reservation codes are listed only when the first entry carries a non-empty list.
            if (ListRese[index.Key].NhOldGroupListReservation != null &&
                ListRese[index.Key].NhOldGroupListReservation.Count != 0)
            {
                error += Html.CreateRowTable1col("Old Reservation Codes (NH): ");
                foreach (OldReservation oldReservation in ListRese[index.Key].NhOldGroupListReservation)
                    error += Html.CreateRowTable1col(oldReservation.NHReseCode);
                error += Html.CreateRowTableEmpty();
            }


            if (ListRese[index.Key].NhGroupOldReseCode != null && ListRese[index.Key].NhGroupOldReseCode != string.Empty)
            {
                error += Html.CreateRowTable1col("Old Group Reservation Name (NH): " +
                                                   ListRese[index.Key].NhGroupOldReseCode);
                error += Html.CreateRowTableEmpty();
            }

            // A group with more than one entry and no old group list is shown as a new group, with
            // the group total and currency taken from the first entry.
            if (ListRese[index.Key].NhOldGroupListReservation == null && index.Value > 1)
            {
                error += Html.CreateRowTable1col("New Group Reservation");

                if (ListRese[index.Key].NhGroupReseCode != null)
                    error += Html.CreateRowTable1col("Name (NH): " + ListRese[index.Key].NhGroupReseCode);
              
                error += Html.CreateRowTable2col("Total price", ListRese[index.Key].ChannelGroupTotalPriceAfterTax.ToString(), "Currency code (IDS)", ListRese[index.Key].ChannelGroupCurrencyCode);
              
                error += Html.CreateRowTableEmpty();
            }
            ChannelReservationInformation rese = null;
            // Walks the group's entries in ListRese, from index.Key for index.Value positions.
            for (int i = index.Key; i < index.Key + index.Value; i++)
            {
                rese = ListRese[i];

                if (rese.NhReseCode != null)
                {
                    error += Html.CreateRowTable1col("New Reservation Code (NH): " +
                                                       rese.NhReseCode);
                    error += Html.CreateRowTableEmpty();
                }

                if (rese.NhRoomTypeCode != null && rese.NhRoomTypeCode != string.Empty)
                {
                    error += Html.CreateRowTable1col("Room information");
                    string ratePlanInfo = string.Empty;

                    error += Html.CreateRowTable2col("Name (Channel)", rese.ChannelRoomTypeName, "Code (Channel)",
                                                       rese.ChannelRoomTypeCode);
                    error += Html.CreateRowTable2col("Code (NH)", rese.NhRoomTypeCode, null, null);

                    error += Html.CreateRowTable2col("Rate plan (Channel)", ratePlanInfo, null, null);
                    error += Html.CreateRowTableEmpty();

                    string checkInDate = string.Empty;
                    if (rese.CheckIn != DateTime.MinValue)
                    {
                        try
                        {
                            // Check-in and check-out add " HH:mm" to the date mask. A failure
                            // switches mask to MailDateFormat for all later rows.
                            checkInDate = rese.CheckIn.ToString(mask + " HH:mm");
                        }catch
                        {
                            mask = MailDateFormat;
                            checkInDate = rese.CheckIn.ToString(mask + " HH:mm");
                        }
                    }
                    string checkOutDate = string.Empty;
                    if (rese.CheckOut != DateTime.MinValue)
                    {
                        try
                        {
                            checkOutDate = rese.CheckOut.ToString(mask + " HH:mm");
                        }
                        catch
                        {
                            mask = MailDateFormat;
                            checkOutDate = rese.CheckOut.ToString(mask + " HH:mm");
                        }
                    }

                    string adultInformation = string.Empty;
                    string childInformation = string.Empty;
                    // NumAdults of -1 is shown blank; the child count is always shown.
                    if (rese.NumAdults != -1)
                        adultInformation = rese.NumAdults.ToString();
                    childInformation = (rese.NumChilds).ToString();

                    error += Html.CreateRowTable2col("Check-in", checkInDate + '*', "Check-out", checkOutDate + '*');
                    error += Html.CreateRowTable2col("Adults", adultInformation, "Childs", childInformation);
                    error += Html.CreateRowTableEmpty();

                    error += Html.CreateRowTable2col("Entity code (NH)", rese.NhEntityCode, "Operator name (NH)", rese.NhOperatorName);
                    error += Html.CreateRowTable2col("Price rate code (NH)", rese.NhPriceRateCode, null, null);

                    // Each rate plan prints its ranges, and each range shows the per-night price
                    // stored in PriceDate rather than a range total.
                    foreach (RatesInformation rateInfo in rese.Rates.Values)
                    {
                        error += Html.CreateRowTableEmpty();

                        error += Html.CreateRowTable2col("Price rate code (Channel)", rateInfo.ChannelRatePlanCode, null, null);


                        foreach (PriceDate priceDate in rateInfo.Prices)
                        {
                            string dateFrom = string.Empty;
                            try
                            {
                                dateFrom = priceDate.FromDate.ToString(mask);
                            }
                            catch
                            {
                                mask = MailDateFormat;
                                dateFrom = priceDate.FromDate.ToString(mask);
                            }
                            string dateTo = string.Empty;
                            try
                            {
                                dateTo = priceDate.ToDate.ToString(mask);
                            }catch
                            {
                                mask = MailDateFormat;
                                dateTo = priceDate.ToDate.ToString(mask);
                            }

                            error += Html.CreateRowTable2col(dateFrom + "* to " + dateTo + '*', priceDate.Price.ToString(), null, null);
                        }
                    }
                    error += Html.CreateRowTableEmpty();

                    error += Html.CreateRowTable2col("Total Price", rese.ResePriceValue.ToString(), "tax value", (rese.IdsCommissionAmount.HasValue ? rese.IdsCommissionAmount.Value.ToString() : string.Empty));
                    error += Html.CreateRowTable2col("Currency code (Channel)", rese.ChannelCurrencyCode, "Currency code (NH)", rese.NhCurrencyCode);
                    error += Html.CreateRowTableEmpty();
                }
            }
            // Customers, comments and card details are printed once per group, from the first
            // entry.
            if (ListRese[index.Key].Customers.Count > 0)
            {
                error += Html.CreateRowTable1col("Customer information");
                foreach (CustomerInformation customer in ListRese[index.Key].Customers)
                {
                    error += Html.CreateRowTable2col("Name", customer.GuestName, "Surname",
                                                   customer.GuestLastName);
                    error += Html.CreateRowTable2col("Telephone", customer.Telephone, "Email",
                                                   customer.Email);
                    error += Html.CreateRowTable2col("Address", customer.Address, null, null);
                    error += Html.CreateRowTable2col("Country", customer.ChannelCountryCode, null,
                                                   null);
                    error += Html.CreateRowTable2col("Company", customer.Company, null, null);
                    error += Html.CreateRowTableEmpty();
                }
            }

            error += Html.CreateRowTable2col("Comments", ListRese[index.Key].Comments, null, null);

            // The mask passed on may already be MailDateFormat if an earlier format attempt threw.
            error += CreateCreditCardResponseInformation(ListRese[index.Key],mask);

            error += Html.CreateRowTable1colNote("* date format (" + mask + ")");

            return error;
        }

        /// <summary>
        /// Builds HTML rows for a failed group. The error text is GetErrorMsg of the first entry's
        /// numeric ErrorCode, followed by the ErrorMsg of every entry in the group. A failure line
        /// matching the reported type (New, Modified or Cancelled) follows, with separate wording
        /// when a modification ended in WSCancelFailed. Date, hotel and code rows then follow as in
        /// the success report.
        /// </summary>
        protected override string ResponseReservationError(KeyValuePair<int, int> index)
        {
            string error = string.Empty;
            string strErrorCode = ChannelReservationInformation.GetErrorMsg(
                ((int)ListRese[index.Key].ErrorCode).ToString());
            for (int i = index.Key; i < index.Key + index.Value; i++)
                strErrorCode += " " + ListRese[i].ErrorMsg;
            error += Html.CreateRowTable2colError("Error! Code", strErrorCode, null, null);

            if (ListRese[index.Key].ChannelReseTypeInformedByChannel == ExternalChannelsCommon.EReseType.New)
                error += Html.CreateRowTable2colError("Reservation INSERTION failed! ",
                                                       "Please contact with external channel!", null, null);

            if (ListRese[index.Key].ChannelReseTypeInformedByChannel == ExternalChannelsCommon.EReseType.Modified)
            {
                if (ListRese[index.Key].ErrorCode == ChannelReservationInformation.EError.WSCancelFailed)
                    error += Html.CreateRowTable2colError(
                        "Reservation MODIFICATION failed! Old reservation cancelled, but new reservation failed! ",
                        "Please contact with external channel!", null, null);
                else
                    error += Html.CreateRowTable2colError("Reservation MODIFICATION failed! ",
                                                           "Please contact with external channel!", null, null);
            }
            if (ListRese[index.Key].ChannelReseTypeInformedByChannel == ExternalChannelsCommon.EReseType.Cancelled)
                error += Html.CreateRowTable2colError("Reservation CANCELATION failed! ",
                                                       "Please contact with external channel!", null, null);

            error += Html.CreateRowTableEmpty();
            error += Html.CreateRowTable1col(ListRese[index.Key].ChannelReseTypeInformedByChannel +
                                             "&nbsp;reservation in external channel&nbsp;" +
                                             ListRese[index.Key].WnhHotel.ChannelType + '!');
            
            string date = string.Empty;
            // Same mask fallback as the success report: a failing hotel format switches to
            // MailDateFormat, and the footnote shows the mask actually used.
            string mask = _hotel.DateFormat;
            
            if (ListRese[index.Key].ChannelReseDateTime != null)
            {
                try
                {
                    date = ListRese[index.Key].ChannelReseDateTime.Value.ToString(mask);
                }
                catch
                {
                    mask = MailDateFormat;
                    date = ListRese[index.Key].ChannelReseDateTime.Value.ToString(mask);
                }
            }

            error += Html.CreateRowTable2col("Date", date + "*",
                                                   "Time",
                                                   (ListRese[index.Key].ChannelReseDateTime != null)
                                                       ? ListRese[index.Key].ChannelReseDateTime.Value.ToString(MailTimeFormat)
                                                       : string.Empty);
            error += Html.CreateRowTableEmpty();
            error += Html.CreateRowTable1col("Hotel");
            error += Html.CreateRowTable2col("Name", _hotel.HotelName, null, null);
            error += Html.CreateRowTable2col("Code (WNH)", _hotel.HotelCode.ToString(), "Code (Channel)",
                                                   _hotel.ChannelHotelCode);
            error += Html.CreateRowTableEmpty();
            error += Html.CreateRowTable1col("Reservation code (Channel): " +
                                               ListRese[index.Key].ChannelReseCode);
            error += Html.CreateRowTableEmpty();

            if (ListRese[index.Key].NhOldGroupListReservation != null &&
                ListRese[index.Key].NhOldGroupListReservation.Count != 0)
            {
                error += Html.CreateRowTable1col("Old Reservation Codes (Channel): ");
                foreach (OldReservation oldReservation in ListRese[index.Key].NhOldGroupListReservation)
                    error += Html.CreateRowTable1col(oldReservation.NHReseCode);
                error += Html.CreateRowTableEmpty();
            }

            if (ListRese[index.Key].NhGroupOldReseCode != null && ListRese[index.Key].NhGroupOldReseCode != string.Empty)
            {
                error += Html.CreateRowTable1col("Old Group Reservation Name (Channel): " +
                                                   ListRese[index.Key].NhGroupOldReseCode);
                error += Html.CreateRowTableEmpty();
            }
            error += Html.CreateRowTable1colNote("* date format (" + mask + ")");
            return error;
        }

        /// <summary>
        /// For each group, appends an OK or error HTML table, and for each error-free group adds a
        /// confirmation entry. The whole HTML is mailed to the hotel's addresses plus the
        /// configured copy. Only if at least one group succeeded is an OTA_NotifReportRQ posted.
        /// After that post, every group's entries go to UpdateExportNHRCToIdsResult, and a failed
        /// post first sets ExportNHReseCodeToIdsFailed on them.
        /// </summary>
        protected override void ChannelResponse()
        {
            string HTML = string.Empty;

            ServicePointManager.ServerCertificateValidationCallback += new
            System.Net.Security.RemoteCertificateValidationCallback(ValidateRemoteCertificate);

            OTA_NotifReportRQ requestTypeObj = new OTA_NotifReportRQ();

            requestTypeObj.TimeStamp = DateTime.UtcNow;
            requestTypeObj.NotifDetails = new OTA_NotifReportRQNotifDetails();
            requestTypeObj.NotifDetails.Item = new OTA_NotifReportRQNotifDetailsHotelNotifReport();

            // The request nests NotifDetails, HotelNotifReport and HotelReservations; each Item is
            // typed as object, so the cast is needed to reach the inner Item.
            OTA_NotifReportRQNotifDetailsHotelNotifReportHotelReservations hotelReservations = new OTA_NotifReportRQNotifDetailsHotelNotifReportHotelReservations();
            ((OTA_NotifReportRQNotifDetailsHotelNotifReport)requestTypeObj.NotifDetails.Item).Item = hotelReservations;

            List<OTA_NotifReportRQNotifDetailsHotelNotifReportHotelReservationsHotelReservation> items = new List<OTA_NotifReportRQNotifDetailsHotelNotifReportHotelReservationsHotelReservation>();
            OTA_NotifReportRQNotifDetailsHotelNotifReportHotelReservationsHotelReservation item = null;

            foreach(KeyValuePair<int,int> index in ListReseIndex)
            {
                HTML += Html.CreateRowTableInit();
                HTML += Html.CreateRowTable1col("Result");
                if (ListRese[index.Key].ErrorCode == ChannelReservationInformation.EError.None)
                    HTML += ResponseReservationOK(index);
                else
                    HTML += ResponseReservationError(index);

                HTML += Html.CreateRowTableEnd();

                
                HotelReservationIDsTypeHotelReservationID hotelReservationID = null;

                List<HotelReservationIDsTypeHotelReservationID> hotelReservationIDs  = null;
                // Groups whose first entry has an error are reported by mail but not confirmed to
                // the channel.
                if (ListRese[index.Key].ErrorCode == ChannelReservationInformation.EError.None)
                {
                    item = new OTA_NotifReportRQNotifDetailsHotelNotifReportHotelReservationsHotelReservation();

                    // Any reported type other than New is sent back as Cancel.
                    item.ResStatus = ((ListRese[index.Key].ChannelReseTypeInformedByChannel == ExternalChannelsCommon.EReseType.New) ? StateNew : StateCancel);

                    item.ResGlobalInfo = new ResGlobalInfoType();

                    hotelReservationIDs = new List<HotelReservationIDsTypeHotelReservationID>();
                    // The first ID carries the channel's reservation code. Then one
                    // Confirmation_Code ID per entry of the group carries that entry's NhReseCode,
                    // so a two-unit group sends three IDs.
                    hotelReservationID = new HotelReservationIDsTypeHotelReservationID();                   
                    hotelReservationID.ResID_Type = "BA_Long_Booking_Reference";
                    hotelReservationID.ResID_Value = ListRese[index.Key].ChannelReseCode;
                    hotelReservationIDs.Add(hotelReservationID);
                   
                    for (int i = index.Key; i < index.Key + index.Value; i++)
                    {
                        hotelReservationID = new HotelReservationIDsTypeHotelReservationID();
                        hotelReservationID.ResID_Type = "Confirmation_Code";
                        hotelReservationID.ResID_Value = ListRese[i].NhReseCode;
                        hotelReservationIDs.Add(hotelReservationID);
                    }
                    item.ResGlobalInfo.HotelReservationIDs = hotelReservationIDs.ToArray();

                    items.Add(item);
                }

                // Reassigned on each pass; after the loop it holds every confirmed group.
                hotelReservations.HotelReservation = items.ToArray();                
            }
            // The mail is sent whether or not any group succeeded.
            Emails.Email.SendMail(_hotel.HotelMails, GeneralConfiguration.GetEmailCopy(_hotel.ChannelType), _hotel.HotelName + " - External Channel Retrieve Reservations Results", Html.CreateMailHeader("External Channel Retrieve Reservations"), HTML);

            if (items.Count > 0)
            {
                string responseMsg;
                ECode errorCode = ECode.None;
                object response;

                var retVal = HTTPPost(UrlBookAssistHotelReservationsConfirmation,
                                        HotelReservationsConfirmationTimeOut,
                                        requestTypeObj,
                                        EPostType.BookingConfirmRQ,
                                        out response,
                                        out responseMsg,
                                        out errorCode);

                foreach (KeyValuePair<int, int> index in ListReseIndex)
                {                     
                    // A failed post marks every entry in ListRese, including entries of error
                    // groups that were not part of the request.
                    if (!retVal)
                    {
                        ChannelReservationInformation rese = null;
                        for (int i = index.Key; i < index.Key + index.Value; i++)
                        {
                            rese = ListRese[i];
                            rese.ChannelNotification = ChannelReservationInformation.EError.ExportNHReseCodeToIdsFailed;
                        }
                    }
                    List<ChannelReservationInformation> retVal2 = new List<ChannelReservationInformation>();
                    for (int i = index.Key; i < index.Key + index.Value; i++)
                        retVal2.Add(ListRese[i]);

                    // Each group's entries are stored in a separate call, stamped with the import
                    // run's time.
                    Reservation.UpdateExportNHRCToIdsResult(retVal2, DateTimeNow);
                }
            }
        }

        /// <summary>
        /// Returns canned OTA_HotelResRS responses inside a SOAP envelope, chosen by tipo. 1 holds
        /// one new reservation with one room stay, 2 a new reservation with two room stays, and 3
        /// the same two stays with status Cancel; any other value returns an empty string. In each
        /// sample the nightly rates add up to the room Total, so the price reconciliation leaves a
        /// zero remainder.
        /// </summary>
        protected override string GetFixedResponse(int tipo)
        {
            string s = "";

            if (tipo == 1)
            {
                // Traced through CreateChannelReservationInformation: two single-day rates of 110
                // match Total 220 and a two-night span, NumberOfUnits 1 gives one entry, and the
                // deposit 8.8 is nonzero, so the entry is marked paid with the Fixed type.
                s = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>" +
                   "<soapenv:Envelope xmlns:soapenv=\"http://schemas.xmlsoap.org/soap/envelope/\"><soapenv:Body>" +
                   "<ns:OTA_HotelResRS TimeStamp=\"2011-05-20T14:26:55.304+0100\" xmlns:ns=\"http://www.opentravel.org/OTA/2003/05\">" +
                        "      <ns:POS>" +
                        "          <ns:Source>" +
                        "              <ns:RequestorID ID=\"AlmeVo_ZenvoNix_01\"></ns:RequestorID>" +
                        "          </ns:Source>" +
                        "      </ns:POS>" +
                        "      <Success></Success>\t" +
                        "      <ns:HotelReservations>" +
                        "          <ns:HotelReservation ResStatus=\"New\" xmlns:ns=\"http://www.opentravel.org/OTA/2003/05\">" +
                        "              <ns:RoomStays>" +
                        "                  <ns:RoomStay IndexNumber=\"0\">" +
                        "                      <ns:RatePlans>" +
                        "                         <ns:RatePlan RatePlanCode=\"12341_1724_854\" RatePlanType=\"5701_1724_854\"> \t" +
                        "                        </ns:RatePlan> " +
                        "                         </ns:RatePlans> " +
                        "                         <ns:RoomRates> " +
                        "                     <ns:RoomRate RoomTypeCode=\"17_1724_854\" NumberOfUnits=\"1\"> " +
                        "                         <ns:Rates> \t" +
                        "                        <ns:Rate EffectiveDate=\"2011-05-23\" ExpireDate=\"2011-05-23\" RateTypeCode=\"a\"> \t\t" +
                        "                        <ns:Base AmountAfterTax=\"110.00\" CurrencyCode=\"USD\"> \t\t" +
                        "                        </ns:Base> \t" +
                        "                        </ns:Rate> \t" +
                        "                        <ns:Rate EffectiveDate=\"2011-05-24\" ExpireDate=\"2011-05-24\" RateTypeCode=\"a\"> \t\t" +
                        "                        <ns:Base AmountAfterTax=\"110.00\" CurrencyCode=\"USD\"> \t\t" +
                        "                        </ns:Base> \t" +
                        "                        </ns:Rate> " +
                        "                         </ns:Rates> " +
                        "                         <ns:RoomRateDescription> \t" +
                        "                        <ns:Text>Superior Double Room - Breakfast Included</ns:Text> " +
                        "                         </ns:RoomRateDescription> " +
                        "                         <ns:Total AmountAfterTax=\"220.00\" CurrencyCode=\"USD\"> " +
                        "                         </ns:Total> " +
                        "                         </ns:RoomRate> " +
                        "                      </ns:RoomRates> " +
                        "                     <ns:GuestCounts IsPerRoom=\"true\"> " +
                        "                         <ns:GuestCount Count=\"2\" AgeQualifyingCode=\"10\"> " +
                        "                         </ns:GuestCount> " +
                        "                         <ns:GuestCount Count=\"1\" AgeQualifyingCode=\"8\"> " +
                        "                         </ns:GuestCount> " +
                        "                     </ns:GuestCounts> " +
                        "                     <ns:TimeSpan Start=\"2011-05-23\" End=\"2011-05-25\"> " +
                        "                     </ns:TimeSpan> " +
                        "                     <ns:BasicPropertyInfo HotelCode=\"1724_854\" HotelName=\"Hotel Sample Plaza\"> " +
                        "                     </ns:BasicPropertyInfo> " +
                        "                     <ns:Comments><!-- Deprecated, user SpecialRequests --> " +
                        "                         <ns:Comment> \t" +
                        "                        <ns:Text></ns:Text> " +
                        "                         </ns:Comment> " +
                        "                     </ns:Comments> " +
                        "                     <ns:DepositPayments> " +
                        "                         <ns:GuaranteePayment> \t" +
                        "                        <ns:AmountPercent Amount=\"8.800000000\"> \t\t" +
                        "                        <ns:Taxes Amount=\"0\"> \t\t" +
                        "                        </ns:Taxes> \t" +
                        "                        </ns:AmountPercent> " +
                        "                         </ns:GuaranteePayment> " +
                        "                     <!-- DepositPayment options and type only for business bookings --> " +
                        "                     </ns:DepositPayments> " +
                        "                     <ns:SpecialRequests><ns:SpecialRequest RequestCode=\"arrival time\"> " +
                        "                     <ns:Text>10</ns:Text> " +
                        "                     </ns:SpecialRequest> " +
                        "                     </ns:SpecialRequests> " +
                        "                 </ns:RoomStay> " +
                        "             </ns:RoomStays> " +
                        "             <ns:ResGuests> " +
                        "                 <ns:ResGuest> " +
                        "                     <!--Bookassist only provide information about the main guest--> " +
                        "                     <ns:Profiles> " +
                        "                     <ns:ProfileInfo> " +
                        "                     <ns:Profile> " +
                        "                     <ns:Customer> " +
                        "                     <ns:PersonName> " +
                        "                     <ns:GivenName>John</ns:GivenName> " +
                        "                     <ns:Surname>Sample</ns:Surname> " +
                        "                     </ns:PersonName> " +
                        "                     <ns:Telephone PhoneNumber=\"5550000000\" PhoneTechType=\"1\"> " +
                        "                     </ns:Telephone> " +
                        "                     <ns:Email>john.sample@mail.example</ns:Email> " +
                        "                     <ns:Address> " +
                        "                     <ns:AddressLine>Morada1 Morada2</ns:AddressLine> " +
                        "                     <ns:CityName>Lisboa</ns:CityName> " +
                        "                     <ns:PostalCode> " +
                        "                     </ns:PostalCode> " +
                        "                     <ns:StateProv></ns:StateProv> " +
                        "                     <ns:CountryName Code=\"PT\">Portugal</ns:CountryName> " +
                        "                     </ns:Address> " +
                        "                     </ns:Customer> " +
                        "                     </ns:Profile> " +
                        "                     </ns:ProfileInfo> " +
                        "                     </ns:Profiles> " +
                        "                 </ns:ResGuest> " +
                        "             </ns:ResGuests> " +
                        "             <ns:ResGlobalInfo> " +
                        "                 <ns:HotelReservationIDs> " +
                        "                     <ns:HotelReservationID ResID_Value=\"PER-416724\" ResID_Source=\"PERjohnsample-416724\"> " +
                        "                     </ns:HotelReservationID> " +
                        "                 </ns:HotelReservationIDs> " +
                        "             </ns:ResGlobalInfo> " +
                        "         </ns:HotelReservation> " +
                        "     </ns:HotelReservations> " +
                        "</ns:OTA_HotelResRS>" +
                   "</soapenv:Body></soapenv:Envelope> ";
            }
            else if (tipo == 2)
            {
                // Two stays of four nights each, with totals 400 and 440. Each stay gives one
                // entry, and both entries carry the group total 840.
                s = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>" +
                   "<soapenv:Envelope xmlns:soapenv=\"http://schemas.xmlsoap.org/soap/envelope/\"><soapenv:Body>" +
                   "<ns:OTA_HotelResRS TimeStamp=\"2011-05-20T14:26:55.304+0100\" xmlns:ns=\"http://www.opentravel.org/OTA/2003/05\"> " +
                    "\t<ns:POS> " +
                    "\t\t<ns:Source> " +
                    "\t\t\t<ns:RequestorID ID=\"AlmeVo_ZenvoNix_01\"></ns:RequestorID> " +
                    "\t\t</ns:Source> " +
                    "\t</ns:POS> " +
                    "\t<Success></Success>\t " +
                    "\t<ns:HotelReservations> " +
                    "\t\t<ns:HotelReservation ResStatus=\"New\"> " +
                    "\t\t\t<ns:RoomStays> " +
                    "\t\t\t\t<ns:RoomStay IndexNumber=\"0\"> " +
                    "\t\t\t\t\t<ns:RatePlans> " +
                    "\t\t\t\t\t\t<ns:RatePlan RatePlanCode=\"12243_1724_854\" RatePlanType=\"5678_1724_854\"></ns:RatePlan> " +
                    "\t\t\t\t\t</ns:RatePlans> " +
                    "\t\t\t\t\t<ns:RoomRates> " +
                    "\t\t\t\t\t\t<ns:RoomRate RoomTypeCode=\"17_1724_854\" NumberOfUnits=\"1\"> " +
                    "\t\t\t\t\t\t\t<ns:Rates> " +
                    "\t\t\t\t\t\t\t\t<ns:Rate EffectiveDate=\"2011-05-25\" ExpireDate=\"2011-05-25\" RateTypeCode=\"a\"> " +
                    "\t\t\t\t\t\t\t\t\t<ns:Base AmountAfterTax=\"100.00\" CurrencyCode=\"USD\"></ns:Base> " +
                    "\t\t\t\t\t\t\t\t</ns:Rate> " +
                    "\t\t\t\t\t\t\t\t<ns:Rate EffectiveDate=\"2011-05-26\" ExpireDate=\"2011-05-26\" RateTypeCode=\"a\"> " +
                    "\t\t\t\t\t\t\t\t\t<ns:Base AmountAfterTax=\"100.00\" CurrencyCode=\"USD\"></ns:Base> " +
                    "\t\t\t\t\t\t\t\t</ns:Rate> " +
                    "\t\t\t\t\t\t\t\t<ns:Rate EffectiveDate=\"2011-05-27\" ExpireDate=\"2011-05-27\" RateTypeCode=\"a\"> " +
                    "\t\t\t\t\t\t\t\t\t<ns:Base AmountAfterTax=\"100.00\" CurrencyCode=\"USD\"></ns:Base> " +
                    "\t\t\t\t\t\t\t\t</ns:Rate> " +
                    "\t\t\t\t\t\t\t\t<ns:Rate EffectiveDate=\"2011-05-28\" ExpireDate=\"2011-05-28\" RateTypeCode=\"a\"> " +
                    "\t\t\t\t\t\t\t\t\t<ns:Base AmountAfterTax=\"100.00\" CurrencyCode=\"USD\"></ns:Base> " +
                    "\t\t\t\t\t\t\t\t</ns:Rate>" +
                    "</ns:Rates> " +
                    "\t\t\t\t\t\t\t<ns:RoomRateDescription> " +
                    "\t\t\t\t\t\t\t\t<ns:Text>Double Room - Breakfast Included</ns:Text> " +
                    "\t\t\t\t\t\t\t</ns:RoomRateDescription> " +
                    "\t\t\t\t\t\t\t<ns:Total AmountAfterTax=\"400.00\" CurrencyCode=\"USD\"></ns:Total> " +
                    "\t\t\t\t\t\t</ns:RoomRate> " +
                    "\t\t\t\t\t</ns:RoomRates> " +
                    "\t\t\t\t\t<ns:GuestCounts IsPerRoom=\"true\"> " +
                    "\t\t\t\t\t<ns:GuestCount Count=\"2\" AgeQualifyingCode=\"10\"></ns:GuestCount>" +
                    "<ns:GuestCount Count=\"1\" AgeQualifyingCode=\"8\"></ns:GuestCount>" +
                    "</ns:GuestCounts> " +
                    "\t\t\t\t\t<ns:TimeSpan Start=\"2011-05-25\" End=\"2011-05-29\"></ns:TimeSpan> " +
                    "\t\t\t\t\t<ns:BasicPropertyInfo HotelCode=\"1724_854\" HotelName=\"Hotel Sample Plaza\"></ns:BasicPropertyInfo> " +
                    "\t\t\t\t\t<ns:Comments> <!-- Deprecated, user SpecialRequests --> " +
                    "\t\t\t\t\t\t<ns:Comment> <ns:Text></ns:Text> </ns:Comment> " +
                    "\t\t\t\t\t</ns:Comments> " +
                    "\t\t\t\t\t<ns:DepositPayments> " +
                    "\t\t\t\t\t\t<ns:GuaranteePayment> " +
                    "\t\t\t\t\t\t\t<ns:AmountPercent Amount=\"16.000000000\"> " +
                    "\t\t\t\t\t\t\t\t<ns:Taxes Amount=\"0\"></ns:Taxes> " +
                    "\t\t\t\t\t\t\t</ns:AmountPercent> " +
                    "\t\t\t\t\t\t</ns:GuaranteePayment> " +
                    "\t\t\t\t\t\t<!-- DepositPayment options and type only for business bookings --> " +
                    "\t\t\t\t\t</ns:DepositPayments> " +
                    "\t\t\t\t\t<ns:SpecialRequests> " +
                    "\t\t\t\t\t<ns:SpecialRequest RequestCode=\"arrival time\"> " +
                    "\t\t\t\t\t\t\t<ns:Text>9</ns:Text> " +
                    "\t\t\t\t\t\t</ns:SpecialRequest>" +
                    "</ns:SpecialRequests> " +
                    "\t\t\t\t</ns:RoomStay> " +
                    "\t\t\t<ns:RoomStay IndexNumber=\"1\"> " +
                    "\t\t\t\t\t<ns:RatePlans> " +
                    "\t\t\t\t\t\t<ns:RatePlan RatePlanCode=\"12341_1724_854\" RatePlanType=\"5701_1724_854\"></ns:RatePlan> " +
                    "\t\t\t\t\t</ns:RatePlans> " +
                    "\t\t\t\t\t<ns:RoomRates> " +
                    "\t\t\t\t\t\t<ns:RoomRate RoomTypeCode=\"17_1724_854\" NumberOfUnits=\"1\"> " +
                    "\t\t\t\t\t\t\t<ns:Rates> " +
                    "\t\t\t\t\t\t\t\t<ns:Rate EffectiveDate=\"2011-05-25\" ExpireDate=\"2011-05-25\" RateTypeCode=\"a\"> " +
                    "\t\t\t\t\t\t\t\t\t<ns:Base AmountAfterTax=\"110.00\" CurrencyCode=\"USD\"></ns:Base> " +
                    "\t\t\t\t\t\t\t\t</ns:Rate> " +
                    "\t\t\t\t\t\t\t\t<ns:Rate EffectiveDate=\"2011-05-26\" ExpireDate=\"2011-05-26\" RateTypeCode=\"a\"> " +
                    "\t\t\t\t\t\t\t\t\t<ns:Base AmountAfterTax=\"110.00\" CurrencyCode=\"USD\"></ns:Base> " +
                    "\t\t\t\t\t\t\t\t</ns:Rate> " +
                    "\t\t\t\t\t\t\t\t<ns:Rate EffectiveDate=\"2011-05-27\" ExpireDate=\"2011-05-27\" RateTypeCode=\"a\"> " +
                    "\t\t\t\t\t\t\t\t\t<ns:Base AmountAfterTax=\"110.00\" CurrencyCode=\"USD\"></ns:Base> " +
                    "\t\t\t\t\t\t\t\t</ns:Rate> " +
                    "\t\t\t\t\t\t\t\t<ns:Rate EffectiveDate=\"2011-05-28\" ExpireDate=\"2011-05-28\" RateTypeCode=\"a\"> " +
                    "\t\t\t\t\t\t\t\t\t<ns:Base AmountAfterTax=\"110.00\" CurrencyCode=\"USD\"></ns:Base> " +
                    "\t\t\t\t\t\t\t\t</ns:Rate>" +
                    "</ns:Rates> " +
                    "\t\t\t\t\t\t\t<ns:RoomRateDescription> " +
                    "\t\t\t\t\t\t\t\t<ns:Text>Superior Double Room - Breakfast Included</ns:Text> " +
                    "\t\t\t\t\t\t\t</ns:RoomRateDescription> " +
                    "\t\t\t\t\t\t\t<ns:Total AmountAfterTax=\"440.00\" CurrencyCode=\"USD\"></ns:Total> " +
                    "\t\t\t\t\t\t</ns:RoomRate> " +
                    "\t\t\t\t\t</ns:RoomRates> " +
                    "\t\t\t\t\t<ns:GuestCounts IsPerRoom=\"true\"> " +
                    "\t\t\t\t\t<ns:GuestCount Count=\"2\" AgeQualifyingCode=\"10\"></ns:GuestCount>" +
                    "<ns:GuestCount Count=\"1\" AgeQualifyingCode=\"8\"></ns:GuestCount>" +
                    "</ns:GuestCounts> " +
                    "\t\t\t\t\t<ns:TimeSpan Start=\"2011-05-25\" End=\"2011-05-29\"></ns:TimeSpan> " +
                    "\t\t\t\t\t<ns:BasicPropertyInfo HotelCode=\"1724_854\" HotelName=\"Hotel Sample Plaza\"></ns:BasicPropertyInfo> " +
                    "\t\t\t\t\t<ns:Comments> <!-- Deprecated, user SpecialRequests --> " +
                    "\t\t\t\t\t\t<ns:Comment> <ns:Text></ns:Text> </ns:Comment> " +
                    "\t\t\t\t\t</ns:Comments> " +
                    "\t\t\t\t\t<ns:DepositPayments> " +
                    "\t\t\t\t\t\t<ns:GuaranteePayment> " +
                    "\t\t\t\t\t\t\t<ns:AmountPercent Amount=\"17.600000000\"> " +
                    "\t\t\t\t\t\t\t\t<ns:Taxes Amount=\"0\"></ns:Taxes> " +
                    "\t\t\t\t\t\t\t</ns:AmountPercent> " +
                    "\t\t\t\t\t\t</ns:GuaranteePayment> " +
                    "\t\t\t\t\t\t<!-- DepositPayment options and type only for business bookings --> " +
                    "\t\t\t\t\t</ns:DepositPayments> " +
                    "\t\t\t\t\t<ns:SpecialRequests> " +
                    "\t\t\t\t\t<ns:SpecialRequest RequestCode=\"arrival time\"> " +
                    "\t\t\t\t\t\t\t<ns:Text>9</ns:Text> " +
                    "\t\t\t\t\t\t</ns:SpecialRequest>" +
                    "</ns:SpecialRequests> " +
                    "\t\t\t\t</ns:RoomStay>" +
                    "</ns:RoomStays> " +
                    "\t\t\t<ns:ResGuests> " +
                    "\t\t\t\t<ns:ResGuest> <!--Bookassist only provide information about the main guest--> " +
                    "\t\t\t\t\t<ns:Profiles> " +
                    "\t\t\t\t\t\t<ns:ProfileInfo> " +
                    "\t\t\t\t\t\t\t<ns:Profile> " +
                    "\t\t\t\t\t\t\t\t<ns:Customer> " +
                    "\t\t\t\t\t\t\t\t\t<ns:PersonName> " +
                    "\t\t\t\t\t\t\t\t\t\t<ns:GivenName>John</ns:GivenName> " +
                    "\t\t\t\t\t\t\t\t\t\t<ns:Surname>Sample</ns:Surname> " +
                    "\t\t\t\t\t\t\t\t\t</ns:PersonName> " +
                    "\t\t\t\t\t\t\t\t\t<ns:Telephone PhoneNumber=\"5550000000\" PhoneTechType=\"1\"></ns:Telephone> " +
                    "\t\t\t\t\t\t\t\t\t<ns:Email>john.sample@mail.example</ns:Email> " +
                    "\t\t\t\t\t\t\t\t\t<ns:Address> " +
                    "\t\t\t\t\t\t\t\t\t\t<ns:AddressLine>Morada1 Morada2</ns:AddressLine> " +
                    "\t\t\t\t\t\t\t\t\t\t<ns:CityName>Lisboa</ns:CityName> " +
                    "\t\t\t\t\t\t\t\t\t\t<ns:PostalCode></ns:PostalCode> " +
                    "\t\t\t\t\t\t\t\t\t\t<ns:StateProv></ns:StateProv> " +
                    "\t\t\t\t\t\t\t\t\t\t<ns:CountryName Code=\"PT\">Portugal</ns:CountryName> " +
                    "\t\t\t\t\t\t\t\t\t</ns:Address> " +
                    "\t\t\t\t\t\t\t\t</ns:Customer> " +
                    "\t\t\t\t\t\t\t</ns:Profile> " +
                    "\t\t\t\t\t\t</ns:ProfileInfo> " +
                    "\t\t\t\t\t</ns:Profiles> " +
                    "\t\t\t\t</ns:ResGuest> " +
                    "\t\t\t</ns:ResGuests> " +
                    "\t\t\t<ns:ResGlobalInfo> " +
                    "\t\t\t\t<ns:HotelReservationIDs> " +
                    "\t\t\t\t\t<ns:HotelReservationID ResID_Value=\"PER-406728\" ResID_Source=\"PERjohnsample-416728\"></ns:HotelReservationID> " +
                    "\t\t\t\t</ns:HotelReservationIDs>             </ns:ResGlobalInfo>         </ns:HotelReservation>     </ns:HotelReservations> </ns:OTA_HotelResRS></soapenv:Body></soapenv:Envelope> ";

            }
            else if (tipo == 3)
            {
                // Parsed like sample 2 but with ResStatus Cancel, so both entries get
                // ChannelReseType Cancelled and the confirmation sends Cancel.
                s = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>" +
                   "<soapenv:Envelope xmlns:soapenv=\"http://schemas.xmlsoap.org/soap/envelope/\"><soapenv:Body>" +
                   "<ns:OTA_HotelResRS TimeStamp=\"2011-05-20T14:26:55.304+0100\" xmlns:ns=\"http://www.opentravel.org/OTA/2003/05\"> " +
                    "\t<ns:POS> " +
                    "\t\t<ns:Source> " +
                    "\t\t\t<ns:RequestorID ID=\"AlmeVo_ZenvoNix_01\"></ns:RequestorID> " +
                    "\t\t</ns:Source> " +
                    "\t</ns:POS> " +
                    "\t<Success></Success>\t " +
                    "\t<ns:HotelReservations> " +
                    "\t\t<ns:HotelReservation ResStatus=\"Cancel\"> " +
                    "\t\t\t<ns:RoomStays> " +
                    "\t\t\t\t<ns:RoomStay IndexNumber=\"0\"> " +
                    "\t\t\t\t\t<ns:RatePlans> " +
                    "\t\t\t\t\t\t<ns:RatePlan RatePlanCode=\"12243_1724_854\" RatePlanType=\"5678_1724_854\"></ns:RatePlan> " +
                    "\t\t\t\t\t</ns:RatePlans> " +
                    "\t\t\t\t\t<ns:RoomRates> " +
                    "\t\t\t\t\t\t<ns:RoomRate RoomTypeCode=\"17_1724_854\" NumberOfUnits=\"1\"> " +
                    "\t\t\t\t\t\t\t<ns:Rates> " +
                    "\t\t\t\t\t\t\t\t<ns:Rate EffectiveDate=\"2011-05-25\" ExpireDate=\"2011-05-25\" RateTypeCode=\"a\"> " +
                    "\t\t\t\t\t\t\t\t\t<ns:Base AmountAfterTax=\"100.00\" CurrencyCode=\"USD\"></ns:Base> " +
                    "\t\t\t\t\t\t\t\t</ns:Rate> " +
                    "\t\t\t\t\t\t\t\t<ns:Rate EffectiveDate=\"2011-05-26\" ExpireDate=\"2011-05-26\" RateTypeCode=\"a\"> " +
                    "\t\t\t\t\t\t\t\t\t<ns:Base AmountAfterTax=\"100.00\" CurrencyCode=\"USD\"></ns:Base> " +
                    "\t\t\t\t\t\t\t\t</ns:Rate> " +
                    "\t\t\t\t\t\t\t\t<ns:Rate EffectiveDate=\"2011-05-27\" ExpireDate=\"2011-05-27\" RateTypeCode=\"a\"> " +
                    "\t\t\t\t\t\t\t\t\t<ns:Base AmountAfterTax=\"100.00\" CurrencyCode=\"USD\"></ns:Base> " +
                    "\t\t\t\t\t\t\t\t</ns:Rate> " +
                    "\t\t\t\t\t\t\t\t<ns:Rate EffectiveDate=\"2011-05-28\" ExpireDate=\"2011-05-28\" RateTypeCode=\"a\"> " +
                    "\t\t\t\t\t\t\t\t\t<ns:Base AmountAfterTax=\"100.00\" CurrencyCode=\"USD\"></ns:Base> " +
                    "\t\t\t\t\t\t\t\t</ns:Rate>" +
                    "</ns:Rates> " +
                    "\t\t\t\t\t\t\t<ns:RoomRateDescription> " +
                    "\t\t\t\t\t\t\t\t<ns:Text>Double Room - Breakfast Included</ns:Text> " +
                    "\t\t\t\t\t\t\t</ns:RoomRateDescription> " +
                    "\t\t\t\t\t\t\t<ns:Total AmountAfterTax=\"400.00\" CurrencyCode=\"USD\"></ns:Total> " +
                    "\t\t\t\t\t\t</ns:RoomRate> " +
                    "\t\t\t\t\t</ns:RoomRates> " +
                    "\t\t\t\t\t<ns:GuestCounts IsPerRoom=\"true\"> " +
                    "\t\t\t\t\t<ns:GuestCount Count=\"2\" AgeQualifyingCode=\"10\"></ns:GuestCount>" +
                    "<ns:GuestCount Count=\"1\" AgeQualifyingCode=\"8\"></ns:GuestCount>" +
                    "</ns:GuestCounts> " +
                    "\t\t\t\t\t<ns:TimeSpan Start=\"2011-05-25\" End=\"2011-05-29\"></ns:TimeSpan> " +
                    "\t\t\t\t\t<ns:BasicPropertyInfo HotelCode=\"1724_854\" HotelName=\"Hotel Sample Plaza\"></ns:BasicPropertyInfo> " +
                    "\t\t\t\t\t<ns:Comments> <!-- Deprecated, user SpecialRequests --> " +
                    "\t\t\t\t\t\t<ns:Comment> <ns:Text></ns:Text> </ns:Comment> " +
                    "\t\t\t\t\t</ns:Comments> " +
                    "\t\t\t\t\t<ns:DepositPayments> " +
                    "\t\t\t\t\t\t<ns:GuaranteePayment> " +
                    "\t\t\t\t\t\t\t<ns:AmountPercent Amount=\"16.000000000\"> " +
                    "\t\t\t\t\t\t\t\t<ns:Taxes Amount=\"0\"></ns:Taxes> " +
                    "\t\t\t\t\t\t\t</ns:AmountPercent> " +
                    "\t\t\t\t\t\t</ns:GuaranteePayment> " +
                    "\t\t\t\t\t\t<!-- DepositPayment options and type only for business bookings --> " +
                    "\t\t\t\t\t</ns:DepositPayments> " +
                    "\t\t\t\t\t<ns:SpecialRequests> " +
                    "\t\t\t\t\t<ns:SpecialRequest RequestCode=\"arrival time\"> " +
                    "\t\t\t\t\t\t\t<ns:Text>9</ns:Text> " +
                    "\t\t\t\t\t\t</ns:SpecialRequest>" +
                    "</ns:SpecialRequests> " +
                    "\t\t\t\t</ns:RoomStay> " +
                    "\t\t\t<ns:RoomStay IndexNumber=\"1\"> " +
                    "\t\t\t\t\t<ns:RatePlans> " +
                    "\t\t\t\t\t\t<ns:RatePlan RatePlanCode=\"12341_1724_854\" RatePlanType=\"5701_1724_854\"></ns:RatePlan> " +
                    "\t\t\t\t\t</ns:RatePlans> " +
                    "\t\t\t\t\t<ns:RoomRates> " +
                    "\t\t\t\t\t\t<ns:RoomRate RoomTypeCode=\"17_1724_854\" NumberOfUnits=\"1\"> " +
                    "\t\t\t\t\t\t\t<ns:Rates> " +
                    "\t\t\t\t\t\t\t\t<ns:Rate EffectiveDate=\"2011-05-25\" ExpireDate=\"2011-05-25\" RateTypeCode=\"a\"> " +
                    "\t\t\t\t\t\t\t\t\t<ns:Base AmountAfterTax=\"110.00\" CurrencyCode=\"USD\"></ns:Base> " +
                    "\t\t\t\t\t\t\t\t</ns:Rate> " +
                    "\t\t\t\t\t\t\t\t<ns:Rate EffectiveDate=\"2011-05-26\" ExpireDate=\"2011-05-26\" RateTypeCode=\"a\"> " +
                    "\t\t\t\t\t\t\t\t\t<ns:Base AmountAfterTax=\"110.00\" CurrencyCode=\"USD\"></ns:Base> " +
                    "\t\t\t\t\t\t\t\t</ns:Rate> " +
                    "\t\t\t\t\t\t\t\t<ns:Rate EffectiveDate=\"2011-05-27\" ExpireDate=\"2011-05-27\" RateTypeCode=\"a\"> " +
                    "\t\t\t\t\t\t\t\t\t<ns:Base AmountAfterTax=\"110.00\" CurrencyCode=\"USD\"></ns:Base> " +
                    "\t\t\t\t\t\t\t\t</ns:Rate> " +
                    "\t\t\t\t\t\t\t\t<ns:Rate EffectiveDate=\"2011-05-28\" ExpireDate=\"2011-05-28\" RateTypeCode=\"a\"> " +
                    "\t\t\t\t\t\t\t\t\t<ns:Base AmountAfterTax=\"110.00\" CurrencyCode=\"USD\"></ns:Base> " +
                    "\t\t\t\t\t\t\t\t</ns:Rate>" +
                    "</ns:Rates> " +
                    "\t\t\t\t\t\t\t<ns:RoomRateDescription> " +
                    "\t\t\t\t\t\t\t\t<ns:Text>Superior Double Room - Breakfast Included</ns:Text> " +
                    "\t\t\t\t\t\t\t</ns:RoomRateDescription> " +
                    "\t\t\t\t\t\t\t<ns:Total AmountAfterTax=\"440.00\" CurrencyCode=\"USD\"></ns:Total> " +
                    "\t\t\t\t\t\t</ns:RoomRate> " +
                    "\t\t\t\t\t</ns:RoomRates> " +
                    "\t\t\t\t\t<ns:GuestCounts IsPerRoom=\"true\"> " +
                    "\t\t\t\t\t<ns:GuestCount Count=\"2\" AgeQualifyingCode=\"10\"></ns:GuestCount>" +
                    "<ns:GuestCount Count=\"1\" AgeQualifyingCode=\"8\"></ns:GuestCount>" +
                    "</ns:GuestCounts> " +
                    "\t\t\t\t\t<ns:TimeSpan Start=\"2011-05-25\" End=\"2011-05-29\"></ns:TimeSpan> " +
                    "\t\t\t\t\t<ns:BasicPropertyInfo HotelCode=\"1724_854\" HotelName=\"Hotel Sample Plaza\"></ns:BasicPropertyInfo> " +
                    "\t\t\t\t\t<ns:Comments> <!-- Deprecated, user SpecialRequests --> " +
                    "\t\t\t\t\t\t<ns:Comment> <ns:Text></ns:Text> </ns:Comment> " +
                    "\t\t\t\t\t</ns:Comments> " +
                    "\t\t\t\t\t<ns:DepositPayments> " +
                    "\t\t\t\t\t\t<ns:GuaranteePayment> " +
                    "\t\t\t\t\t\t\t<ns:AmountPercent Amount=\"17.600000000\"> " +
                    "\t\t\t\t\t\t\t\t<ns:Taxes Amount=\"0\"></ns:Taxes> " +
                    "\t\t\t\t\t\t\t</ns:AmountPercent> " +
                    "\t\t\t\t\t\t</ns:GuaranteePayment> " +
                    "\t\t\t\t\t\t<!-- DepositPayment options and type only for business bookings --> " +
                    "\t\t\t\t\t</ns:DepositPayments> " +
                    "\t\t\t\t\t<ns:SpecialRequests> " +
                    "\t\t\t\t\t<ns:SpecialRequest RequestCode=\"arrival time\"> " +
                    "\t\t\t\t\t\t\t<ns:Text>9</ns:Text> " +
                    "\t\t\t\t\t\t</ns:SpecialRequest>" +
                    "</ns:SpecialRequests> " +
                    "\t\t\t\t</ns:RoomStay>" +
                    "</ns:RoomStays> " +
                    "\t\t\t<ns:ResGuests> " +
                    "\t\t\t\t<ns:ResGuest> <!--Bookassist only provide information about the main guest--> " +
                    "\t\t\t\t\t<ns:Profiles> " +
                    "\t\t\t\t\t\t<ns:ProfileInfo> " +
                    "\t\t\t\t\t\t\t<ns:Profile> " +
                    "\t\t\t\t\t\t\t\t<ns:Customer> " +
                    "\t\t\t\t\t\t\t\t\t<ns:PersonName> " +
                    "\t\t\t\t\t\t\t\t\t\t<ns:GivenName>John</ns:GivenName> " +
                    "\t\t\t\t\t\t\t\t\t\t<ns:Surname>Sample</ns:Surname> " +
                    "\t\t\t\t\t\t\t\t\t</ns:PersonName> " +
                    "\t\t\t\t\t\t\t\t\t<ns:Telephone PhoneNumber=\"5550000000\" PhoneTechType=\"1\"></ns:Telephone> " +
                    "\t\t\t\t\t\t\t\t\t<ns:Email>john.sample@mail.example</ns:Email> " +
                    "\t\t\t\t\t\t\t\t\t<ns:Address> " +
                    "\t\t\t\t\t\t\t\t\t\t<ns:AddressLine>Morada1 Morada2</ns:AddressLine> " +
                    "\t\t\t\t\t\t\t\t\t\t<ns:CityName>Lisboa</ns:CityName> " +
                    "\t\t\t\t\t\t\t\t\t\t<ns:PostalCode></ns:PostalCode> " +
                    "\t\t\t\t\t\t\t\t\t\t<ns:StateProv></ns:StateProv> " +
                    "\t\t\t\t\t\t\t\t\t\t<ns:CountryName Code=\"PT\">Portugal</ns:CountryName> " +
                    "\t\t\t\t\t\t\t\t\t</ns:Address> " +
                    "\t\t\t\t\t\t\t\t</ns:Customer> " +
                    "\t\t\t\t\t\t\t</ns:Profile> " +
                    "\t\t\t\t\t\t</ns:ProfileInfo> " +
                    "\t\t\t\t\t</ns:Profiles> " +
                    "\t\t\t\t</ns:ResGuest> " +
                    "\t\t\t</ns:ResGuests> " +
                    "\t\t\t<ns:ResGlobalInfo> " +
                    "\t\t\t\t<ns:HotelReservationIDs> " +
                    "\t\t\t\t\t<ns:HotelReservationID ResID_Value=\"PER-406728\" ResID_Source=\"PERjohnsample-416728\"></ns:HotelReservationID> " +
                    "\t\t\t\t</ns:HotelReservationIDs>             </ns:ResGlobalInfo>         </ns:HotelReservation>     </ns:HotelReservations> </ns:OTA_HotelResRS></soapenv:Body></soapenv:Envelope> ";
            }
            return s;
        }
        #region Serialize methods

        /// <summary>
        /// Finds the first child of the SOAP Body whose qualified name equals elementName, or
        /// returns null when the envelope, the body or the element is absent.
        /// </summary>
        protected override System.Xml.XmlNode GetBodyElement(string elementName, System.Xml.XmlDocument doc)
        {
            XmlNode node = null;

            // The indexer and the comparisons below match qualified names, so the response must
            // use exactly the "soapenv" prefix and the prefix passed in elementName; an envelope
            // using other prefixes yields null.
            XmlNode envelop = doc["soapenv:Envelope"];

            if (envelop != null)
            {
                foreach (XmlNode child in envelop.ChildNodes)
                {
                    if (child.Name == "soapenv:Body")
                    {
                        foreach (XmlNode child2 in child.ChildNodes)
                        {
                            if (child2.Name == elementName)
                            {
                                node = child2;
                                // break leaves only the inner loop, so if the envelope held more
                                // than one matching Body, the last Body's match would be the one
                                // returned.
                                break;
                            }
                        }
                    }
                }
            }
            return node;
        }

        #endregion Serialize methods


        /// <summary>
        /// Copies the entry's deposit flag and one-character deposit type into the room request.
        /// The cast expects every entry to be the subtype created by
        /// CreateChannelReservationInformation.
        /// </summary>
        protected override void AddCustomPaymentInformation(ChannelReservationInformation rese, DralaTec.RqRoomReservation rqRoom)
        {
            rqRoom.DepositPaid = ((ChannelReservationInformationBookAssist)rese).ChannelDepositPaid;
            rqRoom.DepositType = ((ChannelReservationInformationBookAssist)rese).ChannelDepositType;
        }

        /// <summary>
        /// Retrieval and inventory posts get their SOAPAction header and HTTP/1.1; confirmation
        /// posts and other types are sent without a SOAPAction header.
        /// </summary>
        protected override void AddCustomRequest(HttpWebRequest requestObj, EPostType postType)
        {
            if (postType == EPostType.BookingRetrievalRQ)
            {
                requestObj.Headers.Add("SOAPAction", "ReservationListRequest");
                requestObj.ProtocolVersion = System.Net.HttpVersion.Version11;
            }
            
            else if(postType == EPostType.AvailRateUpdateRQ)
            {
                requestObj.Headers.Add("SOAPAction", "InventoryRequest");
                requestObj.ProtocolVersion = System.Net.HttpVersion.Version11;
            }
        }

        /// <summary>
        /// Parses a raw response by post type. Retrieval responses are deserialized into
        /// HotelResResponseType and checked for an Errors item. Confirmation replies are not parsed
        /// and yield an empty string. Inventory replies are returned as the raw text.
        /// </summary>
        protected override object DeserializeObject(string responseObj, EPostType postType)
        {
            XmlDocument docXml = new XmlDocument();
            // A null XmlResolver stops the parser from fetching external DTDs or entities
            // referenced by the response.
            docXml.XmlResolver = null;
            docXml.LoadXml(responseObj);

            XmlNode node = null;
            object ret = null;
            XmlSerializer deserializer = null;

            string strAux = string.Empty;

            if (postType == EPostType.BookingRetrievalRQ)
            {
                deserializer = new XmlSerializer(typeof(HotelResResponseType));
                node = GetBodyElement("ns:OTA_HotelResRS", docXml);
                // The string replace renames the root element, in both its tags and in any other
                // occurrence of the text, so its name matches the serializer's type name. Example:
                // "<ns:OTA_HotelResRS …>" becomes "<ns:HotelResResponseType …>".
                strAux = node.OuterXml.Replace("OTA_HotelResRS", "HotelResResponseType");
            }
            else if (postType == EPostType.BookingConfirmRQ)
            {                
                ret = string.Empty;
                return ret;
            }
            else if (postType == EPostType.AvailRateUpdateRQ)
            {
                ret = responseObj;
                return ret;
            }   

            UTF8Encoding utf = new UTF8Encoding();
            // Only the retrieval branch sets both the serializer and the node, so only it reaches
            // deserialization.
            if (deserializer != null && node != null)
            {
                MemoryStream memStr = new MemoryStream(utf.GetBytes(strAux));
                XmlTextWriter xmlTw = new XmlTextWriter(memStr, System.Text.Encoding.UTF8);

                ret = deserializer.Deserialize(memStr);

                if (postType == EPostType.BookingRetrievalRQ)
                {
                    if (ret != null)
                    {
                        // A response with an Errors item aborts with ChannelResponseException
                        // carrying the first error's ShortText. An Errors item with no Error array
                        // is ignored.
                        ErrorsType err = (ErrorsType)((HotelResResponseType)ret).Items.FirstOrDefault(x => x is ErrorsType);
                        if (err != null)
                        {
                            if (err.Error != null && err.Error.Length > 0)
                            {
                                throw new CHNExceptions.ChannelResponseException(err.Error[0].ShortText);
                            }
                        }
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Builds the SOAP request text. A fixed envelope carries a WS-Security UsernameToken with
        /// the hotel's user and password. The request object is serialized with XmlSerializer, and
        /// the children of its root get the "ns:" prefix. They are wrapped in a new root carrying
        /// the OTA namespace, a fresh UTC TimeStamp and the POS block. An unknown post type returns
        /// an empty string.
        /// </summary>
        protected override string SerializeObject(object requestObj, EPostType postType)
        {
            // SecurityElement.Escape replaces XML special characters in the user and password, so
            // they appear as text inside the header elements.
            string ret = "<soapenv:Envelope xmlns:soapenv=\"http://schemas.xmlsoap.org/soap/envelope/\"" +
                                          "   xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\"" +
                                          "  xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" > " +
                                    "<soapenv:Header> " +
                                    "<wsse:Security xmlns:wsse=\"http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd\">" +
                                    "        <wsse:UsernameToken>" +
                                    "            <wsse:Username>" + System.Security.SecurityElement.Escape(_hotel.CommunicationUser) + "</wsse:Username>" +
                                    "            <wsse:Password>" + System.Security.SecurityElement.Escape(_hotel.CommunicationPassword) + "</wsse:Password>" +
                                    "        </wsse:UsernameToken>" +
                                    "    </wsse:Security>" + "</soapenv:Header> " +
                                    "<soapenv:Body> ";


            string strCloseXML = "</soapenv:Body> </soapenv:Envelope> ";

            // The POS block puts BookAssistCallerId in a single-quoted ID attribute of
            // RequestorID.
            string POS = "       <ns:POS>" +
                        "           <ns:Source>" +
                        "               <ns:RequestorID ID='" + BookAssistCallerId + "'/>" +
                        "           </ns:Source>" +
                        "       </ns:POS> ";

            string finalXml = string.Empty;
            string strAux = string.Empty;

            // Create a new instance of the XmlSerializer class.
            XmlSerializer deserializer = null;
            
            XmlDocument doc = new XmlDocument();
            XmlNode node = null;

            if (postType == EPostType.BookingRetrievalRQ)
            {                
                // Retrieval and inventory posts both serialize as OTA_ReadRQ; confirmation posts
                // serialize as OTA_NotifReportRQ.
                deserializer = new XmlSerializer(typeof(OTA_ReadRQ));
            }
            else if (postType == EPostType.BookingConfirmRQ)
            {                
                deserializer = new XmlSerializer(typeof(OTA_NotifReportRQ));
            }
            else if (postType == EPostType.AvailRateUpdateRQ)
            {
                deserializer = new XmlSerializer(typeof(OTA_ReadRQ));
            }
            
            if (deserializer != null)
            {
                System.IO.MemoryStream stream = new System.IO.MemoryStream();
                deserializer.Serialize(stream, requestObj);
                // The stream is rewound before reading; otherwise ReadToEnd would start at the end
                // and return an empty string.
                stream.Position = 0;
                System.IO.StreamReader sr = new System.IO.StreamReader(stream);

                string xml = sr.ReadToEnd();
                doc.LoadXml(xml);

                string openDeclaration = string.Empty;
                string closeDeclaration = string.Empty;

                if (postType == EPostType.BookingRetrievalRQ)
                {
                    // The TimeStamp is written as the current UTC time in schema date-time
                    // format.
                    openDeclaration = 
                               "    <ns:OTA_ReadRQ xmlns:ns=\"http://www.opentravel.org/OTA/2003/05\" TimeStamp=\"" +
                               XmlConvert.ToString(DateTime.UtcNow, XmlDateTimeSerializationMode.Utc) + "\"> ";
                    closeDeclaration = "    </ns:OTA_ReadRQ> ";

                    // doc["OTA_ReadRQ"] finds the root only when the serializer wrote it under
                    // that exact unprefixed name. Otherwise node stays null and the method returns
                    // an empty string.
                    node = doc["OTA_ReadRQ"];

                }
                else if (postType == EPostType.BookingConfirmRQ)
                {
                    openDeclaration = 
                               "    <ns:OTA_NotifReportRQ xmlns:ns=\"http://www.opentravel.org/OTA/2003/05\" TimeStamp=\"" +
                               XmlConvert.ToString(DateTime.UtcNow, XmlDateTimeSerializationMode.Utc) + "\"> ";
                    closeDeclaration = "    </ns:OTA_NotifReportRQ> ";

                    node = doc["OTA_NotifReportRQ"];
                }
                else if (postType == EPostType.AvailRateUpdateRQ)
                {
                    openDeclaration = 
                               "    <ns:OTA_ReadRQ xmlns:ns=\"http://www.opentravel.org/OTA/2003/05\" TimeStamp=\"" +
                               XmlConvert.ToString(DateTime.UtcNow, XmlDateTimeSerializationMode.Utc) + "\"> ";


                    closeDeclaration = "    </ns:OTA_ReadRQ> ";

                    node = doc["OTA_ReadRQ"];

                }
                if (node != null)
                {
                    // Only the root's inner XML is kept, so the serializer's root and its
                    // attributes are replaced by openDeclaration. Every "<" gets "ns:" and closing
                    // tags are repaired. Example: "<A><B x=\"1\" /></A>" becomes "<ns:A><ns:B
                    // x=\"1\" /></ns:A>".
                    strAux = node.InnerXml.Replace("<", "<ns:").Replace("<ns:/", "</ns:");
                    strAux = openDeclaration + POS + strAux + closeDeclaration;

                    // Header, prefixed body and closing tags are joined into the text that is
                    // posted.
                    finalXml = ret + strAux + strCloseXML;
                }
               
            }
            return finalXml;
        }

        #endregion methods

        /// <summary>
        /// Per-rate-plan accumulator for one room stay. It holds the template entry that collects
        /// nights and prices, the earliest and latest dates seen, and the number of booked units
        /// that decides how many clones are emitted.
        /// </summary>
        private class BuildRateInformation
        {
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
            /// <summary>
            /// Set from the first room rate's NumberOfUnits; later room rates of the stay must
            /// report the same count.
            /// </summary>
            public int RoomCount { get; set; } = 0;
            /// <summary>
            /// The extreme start values make the first real date always replace them, so after one
            /// room rate MinDate and MaxDate hold that rate's span.
            /// </summary>
            private DateTime _minDate = DateTime.MaxValue;
            private DateTime _maxDate = DateTime.MinValue;
        }
    }
}
