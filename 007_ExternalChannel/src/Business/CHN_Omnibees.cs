/*
 * Pulls pending reservations for one hotel from an OTA-style SOAP pull service and turns each one
 * into ChannelReservationInformation entries for the import base class.
 * BookingRetrieveCommunication builds an OTA_ReadRQ for the window since the last successful pull.
 * SerializeObject wraps that request in a SOAP envelope with credentials, and DeserializeObject
 * unwraps the OTA_ResRetrieveRS reply, raising exceptions for reported errors.
 * CreateReservationList then walks the returned reservations: bookings and modifications go
 * through CreateChannelReservationInformation, which builds guests, services, payments and daily
 * room prices and reconciles them against the channel totals, while cancellations become single
 * entries carrying only the reservation code. Results are appended to ListRese, and ListReseIndex
 * records where each source reservation starts and how many entries it produced.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using System.Xml;
using System.IO;
using System.Globalization;
using ExternalChannel.Data;

using ExternalChannel.CHNExceptions;
using ExternalChannel.Business;
using OmnibeesMessages.com.omnibees.pmscert;
using ExternalChannelsCommon;

namespace ExternalChannel.Business
{
    /// <summary>
    /// Booking manager for Omnibees
    /// </summary>
    public class CHN_Omnibees : ChannelImportBase
    {
        #region Local data

        /// <summary>
        /// Shared default endpoint, read by the constructor only when the hotel defines no
        /// ExternalEndPoint. Because it is static and settable, a change reaches every instance
        /// built afterwards but not instances already constructed.
        /// </summary>
        private static string _urlOmnibeesGetReservationsDefault = "https://pms.omnibees.com/OTA2014A/almevo/PullWebService.asmx";

        /// <summary>
        /// Default reservations retrieval url
        /// </summary>
        public static string UrlOmnibeesGetReservationsDefault
        {
            get
            {
                return _urlOmnibeesGetReservationsDefault;
            }
            set
            {
                _urlOmnibeesGetReservationsDefault = value;
            }
        }
        /// <summary>
        /// Endpoint fixed per instance at construction; both the retrieval request and
        /// ImportReservationsFromFile post to it.
        /// </summary>
        protected string UrlOmnibeesGetReservations { get; set; }

        /// <summary>
        /// Unique identification type
        /// </summary>
        protected const string UNIQUEIDTYPE = "14";

        /// <summary>
        /// ResStatus values as they arrive in each HotelReservation. CreateReservationList imports
        /// only these three statuses and adds nothing for any other one; inside
        /// CreateChannelReservationInformation only BOOK maps to a new reservation and every other
        /// status is treated as a modification.
        /// </summary>
        protected const string BOOK = "Book";
        protected const string MODIFY = "Modify";
        protected const string CANCEL = "Cancel";

        /// <summary>
        /// Used in two places: as an accepted ID_Context when picking the reservation's UniqueID
        /// (an empty context is accepted too), and as a ResID_Source that never counts as the
        /// booking-engine reference.
        /// </summary>
        protected const string CrsConfirmNumber = "Omnibees";

        /// <summary>
        /// PhoneTechType codes as text; BuildGuestInformation compares telephone entries against
        /// the literals "1", "3" and "5" to fill telephone, fax and cell phone.
        /// </summary>
        private const string PHONETECHVOICE = "1";
        private const string PHONETECHDATA = "2";
        private const string PHONETECHFAX = "3";
        private const string PHONETECHPAGER = "4";
        private const string PHONETECHMOBILE = "5";
        private const string PHONETECHTTY = "6";
        private const string PHONETECHTELEX = "7";
        private const string PHONETECHVOICEIP = "8";

        private const string BOOKINGENGINESOURCE = "Booking Engine";
        /// <summary>
        /// ResID_Source that marks a HotelReservationID as the booking-engine reference from which
        /// the PMS voucher and the ORG comment are built.
        /// </summary>
        private const string BOOKINGENGINERESIDSOURCE = "BookingChannel";

        #endregion

        #region Constructor
        
        /// <summary>
        /// Picks the endpoint once: an empty or null ExternalEndPoint on the hotel falls back to
        /// whatever the static default holds at the moment of construction.
        /// </summary>
        public CHN_Omnibees(ExternalChannel.Data.HotelChannel hotel, DateTime dateTimeNow, string lblVersion, string version) : base(hotel, dateTimeNow, lblVersion, version)
        {
            UrlOmnibeesGetReservations = !string.IsNullOrEmpty(hotel.ExternalEndPoint) ? hotel.ExternalEndPoint : UrlOmnibeesGetReservationsDefault;
        }

        #endregion

        #region PhyscalLayer


        /// <summary>
        /// Parse the client response to CanAvail object type
        /// </summary>        
        public override object GetReservationsXMLObject(string responseObj)
        {
            // Parses the raw reply, locates the OTA_ResRetrieveRS element through GetBodyElement
            // and deserializes only that element. Returns null when no such element exists;
            // malformed XML makes LoadXml throw an XmlException to the caller.
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(responseObj);
            object getReservationsRS = null;
            XmlSerializer ser = new XmlSerializer(typeof(OTA_ResRetrieveRS));

            XmlNode bodyElement = this.GetBodyElement("OTA_ResRetrieveRS", xmlDoc);
            UTF8Encoding encoding = new UTF8Encoding();
            if (bodyElement != null)
            {
                // The element's OuterXml is re-encoded as UTF-8 bytes so the serializer reads a
                // standalone document rooted at OTA_ResRetrieveRS, without the surrounding SOAP
                // wrapper that it could not map.
                MemoryStream reservationStream = new MemoryStream(encoding.GetBytes(bodyElement.OuterXml));
                XmlTextWriter xmlWriter = new XmlTextWriter(reservationStream, Encoding.UTF8);
                getReservationsRS = ser.Deserialize(reservationStream);
            }
            return getReservationsRS;
        }


        /// <summary>
        /// Asks the channel for every reservation change between the last successful pull and now.
        /// The window end is stored as the new last-pull time only when a response object came
        /// back, so after a failed call the next run asks again from the same start and nothing in
        /// between is skipped.
        /// </summary>
        protected override bool BookingRetrieveCommunication(out object retrievalResponse, out string error, out ECode errorCode)
        {
            retrievalResponse = null;
            errorCode = ECode.None;

            // One HotelReadRequest carries the hotel's chain and hotel codes, with a single
            // selection criterion holding the time window.
            OTA_ReadRQ retrievalRequest = new OTA_ReadRQ();
            retrievalRequest.Version = (decimal)1.001;
            retrievalRequest.ReadRequests = new HotelReadRequest[1] { new HotelReadRequest() };
            retrievalRequest.ReadRequests[0].ChainCode = this._hotel.ChannelHotelChainCode;
            retrievalRequest.ReadRequests[0].HotelCode = this._hotel.ChannelHotelCode;
            retrievalRequest.ReadRequests[0].SelectionCriteria = new SelectionCriteria[1];
            ExternalChannel.Data.ManageDatePull manageDatePull = new Data.ManageDatePull();
            DateTime startDate = manageDatePull.GetLastSucessPull(this._hotel);
            DateTime endDateTime = DateTime.Now;
            // Both bounds are converted to UTC and written as "yyyy-MM-dd HH:mm:ss" with the
            // invariant culture, so the request text does not depend on the server's regional
            // settings; a local 14:05:00 on a server one hour ahead of UTC is sent as 13:05:00.
            DateTime dateFromUtctemp = startDate.ToUniversalTime();
            DateTime dateToUtctemp = endDateTime.ToUniversalTime();           
            retrievalRequest.ReadRequests[0].SelectionCriteria[0] = new SelectionCriteria()
            {
                Start = dateFromUtctemp.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture),
                End = dateToUtctemp.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture)
            };
            bool resBookingRetrieval = this.HTTPPost(UrlOmnibeesGetReservations, retrievalRequest, ChannelComunicationBase.EPostType.BookingRetrievalRQ, out retrievalResponse, out error, out errorCode);
            // Success is judged by a deserialized response being present; error and errorCode are
            // passed back exactly as HTTPPost set them.
            bool resOmnibeesResult = retrievalResponse != null;
            // The stored value is the local endDateTime, not its UTC form, so the next call
            // converts its start the same way this call converted its end.
            if (resOmnibeesResult)
                manageDatePull.UpdateLastSuccessPull(this._hotel, endDateTime);
            return resOmnibeesResult;
        }
        
        /// <summary>
        /// Serializer for the internal ChannelReservationInformation model rather than for a
        /// channel message.
        /// </summary>
        public override XmlSerializer CreateSerializer()
        {
            return new XmlSerializer(typeof(ChannelReservationInformation));
        }


        /// <summary>
        /// Utility method for serializing responses
        /// </summary>        
        protected override string CreateChannelResponseSerializer(object responseObj)
        {
            XmlSerializer ser = null;

            ser = new XmlSerializer(typeof(OTA_ResRetrieveRS));

            // Turns a deserialized OTA_ResRetrieveRS back into XML text. Rewinding to position 0
            // is required: after Serialize the stream sits at its end, and ReadToEnd would return
            // an empty string.
            MemoryStream memStream = new MemoryStream();
            ser.Serialize(memStream, responseObj);
            memStream.Position = 0;
            StreamReader reader = new StreamReader(memStream);
            string sRes = reader.ReadToEnd();
            return sRes;
        }

        #endregion

        #region ImportReservations

        /// <summary>
        /// Runs the base checks and then each conversion check in a fixed order, each only while
        /// ErrorCode is still None, so the first failing check decides the reported error and later
        /// checks never run on a reservation already rejected. Services are checked twice, for
        /// room-level Services and for GeneralServices; payments only when general payments exist.
        /// </summary>
        protected override void CheckReservationConversions(ExternalChannel.Data.ChannelReservationInformation reseObj)
        {
            base.CheckReservationConversions(reseObj);
            if (reseObj.ErrorCode == ExternalChannel.Data.ChannelReservationInformation.EError.None)
                this.CheckMarketSegmentConversion(reseObj);
            if (reseObj.ErrorCode == ExternalChannel.Data.ChannelReservationInformation.EError.None)
                this.CheckMarketSourceConversion(reseObj);
            if (reseObj.ErrorCode == ExternalChannel.Data.ChannelReservationInformation.EError.None)
                this.CheckGuestTypeConversion(reseObj);
            if (reseObj.ErrorCode == ExternalChannel.Data.ChannelReservationInformation.EError.None)
                this.CheckCreditCardConversion(reseObj);
            if (reseObj.ErrorCode == ExternalChannel.Data.ChannelReservationInformation.EError.None)
                this.CheckGuaranteeConversion(reseObj);
            if (reseObj.ErrorCode == ExternalChannel.Data.ChannelReservationInformation.EError.None)
                this.CheckServicesConversion(reseObj, reseObj.Services);
            if (reseObj.ErrorCode == ExternalChannel.Data.ChannelReservationInformation.EError.None)
                this.CheckServicesConversion(reseObj, reseObj.GeneralServices);
            if (reseObj.ErrorCode == ExternalChannel.Data.ChannelReservationInformation.EError.None && reseObj.GeneralReservationPayments != null && reseObj.GeneralReservationPayments.Any())
                this.CheckPaymentConversion(reseObj, reseObj.GeneralReservationPayments);
        }

        /// <summary>
        /// Maps one channel service element to ServiceInformation. Any exception while mapping,
        /// such as a non-numeric DecimalPlaces, returns null with
        /// ChannelReservationInvalidServiceInformation in error, so callers must test error before
        /// touching the result.
        /// </summary>
        private ExternalChannel.Data.ServiceInformation BuildService(OmnibeesMessages.com.omnibees.pmscert.ServiceType channelService, int decimalPlaces, out ExternalChannel.Data.ChannelReservationInformation.EError error)
        {
            ExternalChannel.Data.ServiceInformation service = new Data.ServiceInformation();
            error = ExternalChannel.Data.ChannelReservationInformation.EError.None;
            try
            {
                // A missing ServiceRPH becomes an empty string; the caller then keys the service
                // by its 1-based position instead.
                service.RPH = !string.IsNullOrEmpty(channelService.ServiceRPH) ? channelService.ServiceRPH : string.Empty;
                service.ChannelServiceCode = channelService.ID;
                service.IncludedOnRate = channelService.InclusiveSpecified && channelService.Inclusive;
                // Only the first Price entry with a Total is used, rounded to its DecimalPlaces or
                // 2 by Math.Round's default banker's rounding, so 12.345 becomes 12.34. If that
                // Total flags neither amount, both prices stay unset and the caller rejects the
                // service; with no Total at all the after-tax price is set to 0, which passes that
                // check.
                if (channelService.Price != null && channelService.Price.Where(x => x.Total != null).Any())
                {
                    OmnibeesMessages.com.omnibees.pmscert.TotalType totalType = channelService.Price.Where(x => x.Total != null).FirstOrDefault().Total;
                    service.DecimalPlaces = !string.IsNullOrEmpty(totalType.DecimalPlaces) ? int.Parse(totalType.DecimalPlaces) : 2;
                    if (totalType.AmountBeforeTaxSpecified)
                        service.PriceBeforeTax = Math.Round(totalType.AmountBeforeTax, service.DecimalPlaces);
                    if (totalType.AmountAfterTaxSpecified)
                        service.PriceAfterTax = Math.Round(totalType.AmountAfterTax, service.DecimalPlaces);
                }
                else
                    service.PriceAfterTax = 0;
                string serviceTitle = string.Empty;
                string serviceDesc = string.Empty;
                string serviceDates = string.Empty;
                string serviceGuests = string.Empty;
                string serviceQuantity = string.Empty;
                serviceTitle = string.Empty;
                // The channel's Quantity text only feeds the comment text; the service itself is
                // always counted as one unit for one day.
                serviceQuantity = channelService.Quantity;
                service.Quantity = 1;
                service.Comments = channelService.ServicePricingTypeSpecified ? channelService.ServicePricingType.ToString() : string.Empty;
                string serviceApplyCode = string.Empty;
                service.DaysCount = 1;
                
                // Description texts with a value are trimmed and joined with single spaces to form
                // the title.
                if (channelService.ServiceDetails != null && channelService.ServiceDetails.ServiceDescription != null && channelService.ServiceDetails.ServiceDescription.Text != null && channelService.ServiceDetails.ServiceDescription.Text.Where(x => !string.IsNullOrEmpty(x.Value)).Any())
                    serviceTitle = string.Join(" ", channelService.ServiceDetails.ServiceDescription.Text.Where(x => !string.IsNullOrEmpty(x.Value)).Select(x => x.Value.Trim()));
                // Comments are assembled from the non-empty parts joined by spaces; a description
                // "Airport transfer" with Quantity "2" gives "Airport transfer Quantity: 2". The
                // apply, dates and guests parts are empty here and therefore drop out.
                List<string> serviceComments = new List<string>();
                serviceComments.Add(serviceTitle);
                serviceComments.Add(!string.IsNullOrEmpty(serviceQuantity) ? ("Quantity: " + serviceQuantity) : string.Empty);
                serviceComments.Add(!string.IsNullOrEmpty(serviceApplyCode) ? ("Apply: " + serviceApplyCode) : string.Empty);
                serviceComments.Add(!string.IsNullOrEmpty(serviceDates) ? ("Dates: " + serviceDates) : string.Empty);
                serviceComments.Add(!string.IsNullOrEmpty(serviceGuests) ? ("Guests: " + serviceGuests) : string.Empty);
                service.Comments = string.Join(" ", serviceComments.Where(x => !string.IsNullOrEmpty(x)).Select(x => x.Trim()));
            }
            catch (Exception)
            {
                // The partly filled service is discarded so no half-mapped service can reach the
                // reservation.
                error = ExternalChannel.Data.ChannelReservationInformation.EError.ChannelReservationInvalidServiceInformation;
                service = null;
            }
            return service;
        }

        /// <summary>
        /// Formats one loyalty entry as "ProgramID =&gt; MembershipID": program "P1" with
        /// membership "42" gives "P1 =&gt; 42", only a membership gives "42", and an entry with
        /// neither gives an empty string.
        /// </summary>
        private string GetLoyaltyInfo(OmnibeesMessages.com.omnibees.pmscert.CustomerTypeCustLoyalty loyalty)
        {
            string loyaltyNum = string.Empty;
            if (!string.IsNullOrEmpty(loyalty.ProgramID) || !string.IsNullOrEmpty(loyalty.MembershipID))
                loyaltyNum = (!string.IsNullOrEmpty(loyalty.ProgramID) ? loyalty.ProgramID + " => " : string.Empty) + loyalty.MembershipID;
            return loyaltyNum;
        }

        /// <summary>
        /// Builds a customer from the first profile of the guest that has a Customer. Returns null
        /// with no error when there are no profiles or none has a customer, so callers pass only
        /// guests known to have one; returns null with ChannelReservationInvalidGuestData when
        /// neither a given name nor a surname can be found.
        /// </summary>
        protected ExternalChannel.Data.CustomerInformation BuildGuestInformation(OmnibeesMessages.com.omnibees.pmscert.ResGuestType resGuest, out ExternalChannel.Data.ChannelReservationInformation.EError guestError)
        {
            Data.CustomerInformation customer = null;
            guestError = Data.ChannelReservationInformation.EError.None;
            string arrival = string.Empty;
            string frequency = string.Empty;
            // The arrival time uses the current culture's short date and short time formats
            // written back to back, and ends up only in the customer comments.
            if (resGuest.ArrivalTimeSpecified)
            {
                arrival = " Arrival transport:" + resGuest.ArrivalTime.ToShortDateString() + resGuest.ArrivalTime.ToShortTimeString();
            }
            if (resGuest.Profiles != null)
            {
                OmnibeesMessages.com.omnibees.pmscert.ProfilesTypeProfileInfo profileInfo = resGuest.Profiles.Where(x => x.Profile.Customer != null).FirstOrDefault();
                if (profileInfo != null)
                {
                    customer = new Data.CustomerInformation();
                    if (!string.IsNullOrEmpty(resGuest.ResGuestRPH))
                        customer.GuestRPH = resGuest.ResGuestRPH;
                    // Only the first PersonName is read. Given names are concatenated, each
                    // followed by a space, so "Ann" and "Marie" give "Ann Marie ".
                    if (profileInfo.Profile.Customer.PersonName != null && profileInfo.Profile.Customer.PersonName[0] != null)
                    {
                        if (profileInfo.Profile.Customer.PersonName[0].GivenName != null)
                        {
                            foreach (string sGivenName in profileInfo.Profile.Customer.PersonName[0].GivenName)
                                customer.GuestName += sGivenName + " ";
                        }
                        // Each name fills in for the other: a blank surname takes the trimmed
                        // given names, and blank given names then take the surname, so a profile
                        // with only the surname "Lee" yields "Lee" for both.
                        customer.GuestLastName = (!string.IsNullOrEmpty(profileInfo.Profile.Customer.PersonName[0].Surname) && !string.IsNullOrEmpty(profileInfo.Profile.Customer.PersonName[0].Surname.Trim())) ? profileInfo.Profile.Customer.PersonName[0].Surname : (!string.IsNullOrEmpty(customer.GuestName) ? customer.GuestName.Trim() : string.Empty);
                        if (string.IsNullOrEmpty(customer.GuestName) || string.IsNullOrEmpty(customer.GuestName.Trim()))
                            customer.GuestName = customer.GuestLastName;
                        // Only the first name prefix is kept, exactly as sent.
                        customer.ChannelNamePrefix = (profileInfo.Profile.Customer.PersonName[0].NamePrefix != null && profileInfo.Profile.Customer.PersonName[0].NamePrefix.Length > 0) ? profileInfo.Profile.Customer.PersonName[0].NamePrefix[0] : string.Empty;
                    }
                    // For each kind of number the first telephone entry with that PhoneTechType
                    // and a non-empty number wins: "1" fills Telephone, "3" Fax and "5" CellPhone,
                    // and entries of any other type are ignored.
                    if (profileInfo.Profile.Customer.Telephone != null && profileInfo.Profile.Customer.Telephone.Any(x => !string.IsNullOrEmpty(x.PhoneNumber) && !string.IsNullOrEmpty(x.PhoneTechType) && x.PhoneTechType == "1"))
                        customer.Telephone = profileInfo.Profile.Customer.Telephone.Where(x => !string.IsNullOrEmpty(x.PhoneNumber) && !string.IsNullOrEmpty(x.PhoneTechType) && x.PhoneTechType == "1").First().PhoneNumber;
                    if (profileInfo.Profile.Customer.Telephone != null && profileInfo.Profile.Customer.Telephone.Any(x => !string.IsNullOrEmpty(x.PhoneNumber) && !string.IsNullOrEmpty(x.PhoneTechType) && x.PhoneTechType == "3"))
                        customer.Fax = profileInfo.Profile.Customer.Telephone.Where(x => !string.IsNullOrEmpty(x.PhoneNumber) && !string.IsNullOrEmpty(x.PhoneTechType) && x.PhoneTechType == "3").First().PhoneNumber;
                    if (profileInfo.Profile.Customer.Telephone != null && profileInfo.Profile.Customer.Telephone.Any(x => !string.IsNullOrEmpty(x.PhoneNumber) && !string.IsNullOrEmpty(x.PhoneTechType) && x.PhoneTechType == "5"))
                        customer.CellPhone = profileInfo.Profile.Customer.Telephone.Where(x => !string.IsNullOrEmpty(x.PhoneNumber) && !string.IsNullOrEmpty(x.PhoneTechType) && x.PhoneTechType == "5").First().PhoneNumber;
                    // Every non-empty email is trimmed and the results are joined with ";".
                    if (profileInfo.Profile.Customer.Email != null && profileInfo.Profile.Customer.Email.Where(x => !string.IsNullOrEmpty(x.Value)).Any())
                    {
                        customer.Email = string.Join(";", profileInfo.Profile.Customer.Email.Where(x => !string.IsNullOrEmpty(x.Value)).Select(x => x.Value.Trim()));
                    }
                    // Addresses are processed in order and each overwrites the fields it supplies,
                    // so with several addresses the last one carrying a field decides its value.
                    if (profileInfo.Profile.Customer.Address != null)
                    {
                        foreach (CustomerTypeAddress channelCustomerAddress in profileInfo.Profile.Customer.Address)
                        {
                            if (channelCustomerAddress.CompanyName != null)
                                customer.Company = channelCustomerAddress.CompanyName.Value;
                            if (channelCustomerAddress.AddressLine != null)
                            {
                                List<string> addressComments = new List<string>(channelCustomerAddress.AddressLine);
                                customer.Address = string.Join(" ", addressComments.Where(x => !string.IsNullOrEmpty(x)).Select(x => x.Trim()));
                            }
                            if (!string.IsNullOrEmpty(channelCustomerAddress.PostalCode))
                                customer.PostalCode = !string.IsNullOrEmpty(channelCustomerAddress.PostalCode) ? channelCustomerAddress.PostalCode.Trim() : string.Empty;
                            // Location joins the city with the state value and state code,
                            // dropping parts that are empty; city "Porto" with state "Norte" and
                            // code "N" gives "Porto Norte N".
                            if (!string.IsNullOrEmpty(channelCustomerAddress.CityName) || channelCustomerAddress.StateProv != null)
                            {
                                List<string> locationParts = new List<string>();
                                locationParts.Add(channelCustomerAddress.CityName);
                                if (channelCustomerAddress.StateProv != null)
                                    locationParts.Add(string.Join(" ", channelCustomerAddress.StateProv.Value, channelCustomerAddress.StateProv.StateCode));
                                customer.Location = string.Join(" ", locationParts.Where(x => !string.IsNullOrEmpty(x)).Select(x => x.Trim()));
                            }
                            // ChannelCountryCode keeps the country name text as sent, while
                            // NhCountryCode takes the Code attribute upper-cased, so "pt" becomes
                            // "PT".
                            if (channelCustomerAddress.CountryName != null)
                            {
                                customer.ChannelCountryCode = channelCustomerAddress.CountryName.Value;
                                customer.NhCountryCode = !string.IsNullOrEmpty(channelCustomerAddress.CountryName.Code) ? channelCustomerAddress.CountryName.Code.ToUpper() : string.Empty;
                            }
                        }
                    }
                    // Each loyalty entry adds a leading space plus its formatted text, so two
                    // programs give " P1 => 42 P2 => 7".
                    if (profileInfo.Profile.Customer.CustLoyalty != null)
                    {
                        foreach (OmnibeesMessages.com.omnibees.pmscert.CustomerTypeCustLoyalty loyalty in profileInfo.Profile.Customer.CustLoyalty)
                        {
                            frequency += " " + GetLoyaltyInfo(loyalty);
                        }
                    }
                    if (resGuest.PrimaryIndicatorSpecified) customer.PrimaryIndicator = resGuest.PrimaryIndicator;
                    // Arrival and loyalty details are appended to the comments in parentheses,
                    // prefixed by the guest's names, only when at least one of them exists.
                    if (!string.IsNullOrEmpty(arrival) || !string.IsNullOrEmpty(frequency))
                    {
                        customer.Comments += "(" + customer.GuestName + " " + customer.GuestLastName + " " + (!string.IsNullOrEmpty(arrival) ? arrival + "; " : string.Empty) + (!string.IsNullOrEmpty(frequency) ? " Loyalty information: " + frequency : string.Empty) + ") ";
                    }
                    // The nameless-guest rejection runs after everything else is mapped; the whole
                    // customer is dropped and the error returned instead.
                    if (string.IsNullOrEmpty(customer.GuestName.Trim()) && string.IsNullOrEmpty(customer.GuestLastName.Trim()))
                    {
                        guestError = ExternalChannel.Data.ChannelReservationInformation.EError.ChannelReservationInvalidGuestData;
                        customer = null;
                    }
                }
            }
            return customer;
        }

        /// <summary>
        /// Turns the reservation-level deposit list into at most one card payment: the first
        /// deposit listing an accepted payment card is used and the rest are ignored. Returns an
        /// empty list when no deposit carries a card, and null with an error code when mapping
        /// throws, such as on a malformed expiry. The amount recorded is paymentValue as passed in.
        /// </summary>
        protected virtual List<ReservationPayment> BuildReservationPayments(OmnibeesMessages.com.omnibees.pmscert.ArrayOfRequiredPaymentsTypeGuaranteePaymentGuaranteePayment[] depositPayments, decimal paymentValue, string channelCurrency, out Data.ChannelReservationInformation.EError paymentError)
        {
            paymentError = Data.ChannelReservationInformation.EError.None;
            Data.ReservationPayment channelPayment = null;
            List<Data.ReservationPayment> payments = new List<Data.ReservationPayment>();
            try
            {
                if (depositPayments != null)
                {
                    // Only one payment
                    ArrayOfRequiredPaymentsTypeGuaranteePaymentGuaranteePayment depositPayment = depositPayments.FirstOrDefault(x => x.AcceptedPayments != null && x.AcceptedPayments.Any(y => y.PaymentCard != null));
                    if (depositPayment != null)
                    {
                        OmnibeesMessages.com.omnibees.pmscert.PaymentCardType channelPaymentCard = depositPayment.AcceptedPayments.FirstOrDefault(y => y.PaymentCard != null).PaymentCard;
                        channelPayment = new Data.ReservationPayment();
                        payments.Add(channelPayment);
                        channelPayment.ChannelPaymentType = "PaymentCard";
                        channelPayment.PaymentType = ExternalChannelsCommon.EPaymentType.PaymentCard;
                        // A 3-D Secure XID, when present, becomes the payment's reference.
                        if (channelPaymentCard.ThreeDomainSecurity != null && channelPaymentCard.ThreeDomainSecurity.Results != null && !string.IsNullOrEmpty(channelPaymentCard.ThreeDomainSecurity.Results.XID))
                        {
                            channelPayment.ChannelPaymentReference = channelPaymentCard.ThreeDomainSecurity.Results.XID;
                        }
                        // Card details are copied only when both the card code and the plain-text
                        // number exist; otherwise the payment keeps only its type, amount and
                        // currency.
                        if (!string.IsNullOrEmpty(channelPaymentCard.CardCode) && channelPaymentCard.CardNumber != null && !string.IsNullOrEmpty(channelPaymentCard.CardNumber.PlainText))
                        {
                            channelPayment.CreditCardInformation = new Data.CreditCardInformation();
                            channelPayment.CreditCardInformation.ChannelCreditCardCode = channelPaymentCard.CardCode;
                            channelPayment.CreditCardInformation.CreditCardNumber = channelPaymentCard.CardNumber.PlainText;
                            channelPayment.CreditCardInformation.CreditCardName = channelPaymentCard.CardHolderName;
                            if (channelPaymentCard.SeriesCode != null && !string.IsNullOrEmpty(channelPaymentCard.SeriesCode.PlainText))
                                channelPayment.CreditCardInformation.CreditCardCvc = channelPaymentCard.SeriesCode.PlainText;
                            // ExpireDate is read as MMYY: the first two digits give the month and
                            // the last two are added to 2000. The expiry is the last day of that
                            // month, found as the first of the next month minus one day, so month
                            // 02 yields the 28th or 29th and month 12 rolls into January before
                            // stepping back to the 31st.
                            int ccMonth = int.Parse(channelPaymentCard.ExpireDate.Substring(0, 2));
                            int ccYear = 2000 + int.Parse(channelPaymentCard.ExpireDate.Substring(2, 2));
                            DateTime ccExpirationDate = new DateTime(ccYear, ccMonth, 1);
                            ccExpirationDate = ccExpirationDate.AddMonths(1);
                            ccExpirationDate = ccExpirationDate.AddDays(-1);
                            channelPayment.CreditCardInformation.CreditCardExpirationDate = ccExpirationDate.Date;
                        }
                        // Amount and currency are set whether or not card details were copied.
                        channelPayment.PaymentValue = paymentValue;
                        channelPayment.ChannelCurrency = channelCurrency;
                    }
                }
            }
            catch (Exception)
            {
                paymentError = Data.ChannelReservationInformation.EError.ChannelReservationInvalidServiceInformation;
                payments = null;
            }
            return payments;
        }

        /// <summary>
        /// Records how the reservation is guaranteed. A direct-bill entry anywhere in the list wins
        /// over any card and its company name becomes the guarantee name. Card details are copied
        /// only when the hotel's CreditCardIntegrationType is not None, though the PaymentCard
        /// guarantee code is set either way.
        /// </summary>
        protected void GetGuaranteeInformation(OmnibeesMessages.com.omnibees.pmscert.GuaranteeType channelGuarantee, ExternalChannel.Data.ChannelReservationInformation rese)
        {
            if (channelGuarantee.GuaranteesAccepted != null)
            {
                if (channelGuarantee.GuaranteesAccepted.Any(x => x.DirectBill != null))
                {
                    rese.ChannelGuaranteeCode = "DirectBill";
                    DirectBillType channelDirectBill = channelGuarantee.GuaranteesAccepted.FirstOrDefault(x => x.DirectBill != null).DirectBill;
                    if (channelDirectBill != null && channelDirectBill.CompanyName != null)
                        rese.ChannelGuaranteeName = channelDirectBill.CompanyName.Value;
                }
                else
                {
                    try
                    {
                        if (channelGuarantee.GuaranteesAccepted != null && channelGuarantee.GuaranteesAccepted.Any(x => x.PaymentCard != null))
                        {
                            rese.ChannelGuaranteeCode = "PaymentCard";
                            PaymentCardType channelPaymentCard = channelGuarantee.GuaranteesAccepted.FirstOrDefault(x => x.PaymentCard != null).PaymentCard;
                            if (_hotel.CreditCardIntegrationType != ExternalChannelsCommon.EBookingCreditCardIntegrationType.None && !string.IsNullOrEmpty(channelPaymentCard.CardCode) && channelPaymentCard.CardNumber != null && !string.IsNullOrEmpty(channelPaymentCard.CardNumber.PlainText))
                            {
                                rese.CreditCardInformation = new CreditCardInformation();
                                rese.CreditCardInformation.ChannelCreditCardCode = channelPaymentCard.CardCode;
                                rese.CreditCardInformation.CreditCardNumber = channelPaymentCard.CardNumber.PlainText;
                                rese.CreditCardInformation.CreditCardName = channelPaymentCard.CardHolderName;
                                if (channelPaymentCard.SeriesCode != null && !string.IsNullOrEmpty(channelPaymentCard.SeriesCode.PlainText))
                                    rese.CreditCardInformation.CreditCardCvc = channelPaymentCard.SeriesCode.PlainText;
                                // Same MMYY expiry rule as in BuildReservationPayments; a short or
                                // non-numeric value throws into the catch below.
                                int ccMonth = int.Parse(channelPaymentCard.ExpireDate.Substring(0, 2));
                                int ccYear = 2000 + int.Parse(channelPaymentCard.ExpireDate.Substring(2, 2));
                                DateTime ccExpirationDate = new DateTime(ccYear, ccMonth, 1);
                                ccExpirationDate = ccExpirationDate.AddMonths(1);
                                ccExpirationDate = ccExpirationDate.AddDays(-1);
                                rese.CreditCardInformation.CreditCardExpirationDate = ccExpirationDate.Date;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // The error code and message are stored on the reservation before
                        // rethrowing, so the outer catch in CreateChannelReservationInformation
                        // finds a code already set and keeps it.
                        rese.ErrorCode = ExternalChannel.Data.ChannelReservationInformation.EError.ChannelReservationInvalidCreditCardInformation;
                        rese.ErrorMsg = ex.Message;
                        throw ex;
                    }
                }
            }
        }

        /// <summary>
        /// Converts one booked or modified HotelReservation into one ChannelReservationInformation
        /// per room. groupRese holds the data shared by all rooms and is cloned per room stay and
        /// per room type, and each room gets a sequential ChannelRoomReseCode starting at "1". Room
        /// prices come from the daily rates and are reconciled first with each stay's total and
        /// then with the reservation total. On any failure the result is a list holding only
        /// groupRese, carrying the ErrorCode set when the failure happened.
        /// </summary>
        protected List<ChannelReservationInformation> CreateChannelReservationInformation(OmnibeesMessages.com.omnibees.pmscert.HotelReservationType hotelReservation)
        {
            Dictionary<string, BuildRateInformation> pricesDictionary = null;
            List<ChannelReservationInformation> rooms = new List<ChannelReservationInformation>();
            List<ChannelReservationInformation> channelRooms = null;
            ExternalChannel.Data.ChannelReservationInformation groupRese = new Data.ChannelReservationInformation(this._hotel);
            groupRese.ErrorCode = ChannelReservationInformation.EError.None;
            groupRese.ChannelHotelCode = this._hotel.ChannelHotelCode;
            groupRese.ChannelHotelName = this._hotel.ChannelHotelName;
            BuildRateInformation buildRate = null;
            // channelResePriceValue totals what is actually assigned to rooms and services across
            // every stay and is compared with the channel's reservation total at the end;
            // channelPriceValue is the per-stay remainder, starting at the stay total and reduced
            // by each room and service emitted.
            decimal channelResePriceValue = 0;
            decimal channelPriceValue = 0;
            // Starts at 2 and is overwritten by the global total, each stay total and each rate
            // total in turn, so the final grand-total rounding uses the last value parsed.
            int decimalPlaces = 2;
            List<ExternalChannel.Data.ReservationPayment> generalPayments = null;
            Data.ChannelReservationInformation.EError generalPaymentsError = Data.ChannelReservationInformation.EError.None;
            string guestRPH;
            try
            {
                guestRPH = string.Empty;
                // The reservation code comes from the first UniqueID whose Type equals
                // UNIQUEIDTYPE and whose context is empty or CrsConfirmNumber; without such a code
                // the reservation is rejected at once.
                if (hotelReservation.UniqueID != null && hotelReservation.UniqueID.Any())
                {
                    OmnibeesMessages.com.omnibees.pmscert.UniqueID_Type uniqueIdValues = hotelReservation.UniqueID.FirstOrDefault(x => (string.IsNullOrEmpty(x.ID_Context) || x.ID_Context == CrsConfirmNumber) && x.Type == UNIQUEIDTYPE);
                    if (uniqueIdValues != null) groupRese.ChannelReseCode = uniqueIdValues.ID;
                }
                if (string.IsNullOrEmpty(groupRese.ChannelReseCode))
                {
                    groupRese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationsInvalidReservationCode;
                    throw new Exception("Invalid channel reservation code");
                }
                // Both stamps start at the import time; the channel's creation time replaces the
                // reservation date only when the message flags it as specified.
                groupRese.ChannelReseDateTime = this.DateTimeNow;
                groupRese.DateUpdate = this.DateTimeNow;
                if (hotelReservation.CreateDateTimeSpecified)
                    groupRese.ChannelReseDateTime = hotelReservation.CreateDateTime;
                if (hotelReservation.LastModifyDateTimeSpecified)
                    groupRese.ChannelReseModifyDateTime = hotelReservation.LastModifyDateTime;
                // Only "Book" counts as new; "Modify" and any other status reaching here become
                // modifications, and ChannelReseTypeInformedByChannel keeps a copy of that choice.
                if (hotelReservation.ResStatus == BOOK)
                    groupRese.ChannelReseType = ExternalChannelsCommon.EReseType.New;
                else
                    groupRese.ChannelReseType = ExternalChannelsCommon.EReseType.Modified;
                groupRese.ChannelReseTypeInformedByChannel = groupRese.ChannelReseType;
                string channelMarketOriginName = string.Empty;
                // The first POS source whose booking channel has a company code supplies the
                // primary code and market origin; its name is kept for the extranet fields below.
                if (hotelReservation.POS != null)
                {
                    foreach (SourceType sourceType in hotelReservation.POS)
                    {
                        if (sourceType.BookingChannel != null && sourceType.BookingChannel.CompanyName != null && !string.IsNullOrEmpty(sourceType.BookingChannel.CompanyName.Code))
                        {
                            groupRese.ChannelPrimaryCode = sourceType.BookingChannel.CompanyName.Code;
                            channelMarketOriginName = sourceType.BookingChannel.CompanyName.Value;
                            groupRese.ChannelMarketOriginCode = sourceType.BookingChannel.CompanyName.Code;
                            break;
                        }
                    }
                }

                if (hotelReservation.ResGlobalInfo != null)
                {
                    // Prices are treated as tax-included whenever global info is present.
                    groupRese.InformedTaxes = ExternalChannelsCommon.TaxesValueType.TaxesIncluded;

                    try
                    {                        
                        // A missing Total or a non-numeric DecimalPlaces throws here and is
                        // reported as ChannelReservationInvalidPriceInformation. The group total
                        // uses decimal.Round's banker's rounding, so 100.125 at 2 places gives
                        // 100.12.
                        decimalPlaces = !string.IsNullOrEmpty(hotelReservation.ResGlobalInfo.Total.DecimalPlaces) ? int.Parse(hotelReservation.ResGlobalInfo.Total.DecimalPlaces) : 2;
                        if (hotelReservation.ResGlobalInfo.Total.AmountAfterTaxSpecified)
                            groupRese.ChannelGroupTotalPriceAfterTax = decimal.Round(hotelReservation.ResGlobalInfo.Total.AmountAfterTax, decimalPlaces);
                        // Currency
                        groupRese.ChannelGroupCurrencyCode = hotelReservation.ResGlobalInfo.Total.CurrencyCode;
                        groupRese.ChannelCurrencyCode = groupRese.ChannelGroupCurrencyCode;
                    }
                    catch (Exception ex)
                    {
                        groupRese.ErrorCode = Data.ChannelReservationInformation.EError.ChannelReservationInvalidPriceInformation;
                        groupRese.ErrorMsg = ex.Message;
                        throw ex;
                    }
                    // Comments
                    if (hotelReservation.ResGlobalInfo.Comments != null)
                        groupRese.Comments = string.Join(" ", hotelReservation.ResGlobalInfo.Comments.Where(x => x.Text != null && x.Text.Any()).SelectMany(x => x.Text).Select(x => x.Value));
                    // Payments where it will be assigned to the first reservation
                    if (hotelReservation.ResGlobalInfo.DepositPayments != null && hotelReservation.ResGlobalInfo.DepositPayments.Any())
                    {
                        // General deposits are valued at the whole group total after tax and are
                        // attached to the first room of the reservation only.
                        generalPayments = BuildReservationPayments(hotelReservation.ResGlobalInfo.DepositPayments, groupRese.ChannelGroupTotalPriceAfterTax, groupRese.ChannelCurrencyCode, out generalPaymentsError);
                        if (generalPaymentsError != Data.ChannelReservationInformation.EError.None)
                        {
                            groupRese.ErrorCode = generalPaymentsError;
                            throw new Exception("Invalid payment information");
                        }
                    }
                    if (hotelReservation.ResGlobalInfo.Guarantee != null)
                    {
                        // Guarantee data is written on groupRese before any room is cloned from
                        // it.
                        GetGuaranteeInformation(hotelReservation.ResGlobalInfo.Guarantee, groupRese);
                    }
                    // External reservation info belong to only one room
                    if (hotelReservation.ResGlobalInfo.HotelReservationIDs != null && hotelReservation.ResGlobalInfo.HotelReservationIDs.Any(x => x.ResID_Source != CrsConfirmNumber && x.ResID_Source == BOOKINGENGINERESIDSOURCE))
                    {
                        // The booking-engine reference fills the extranet name and ID from the POS
                        // source found above. Its ResID_Value becomes the PMS voucher only for
                        // hotels whose voucher type is OriginalCode or OriginalCodeAndPromotion,
                        // while the ORG comment is added in every case; name "Site" and code "S1"
                        // give "ORG Site S1 \n".
                        OmnibeesMessages.com.omnibees.pmscert.HotelReservationIDsTypeHotelReservationID extReseValue = hotelReservation.ResGlobalInfo.HotelReservationIDs.FirstOrDefault(x => x.ResID_Source == BOOKINGENGINERESIDSOURCE);                        
                        if (extReseValue != null)
                        {
                            groupRese.ExtranetName = channelMarketOriginName;
                            groupRese.ExtranetID = groupRese.ChannelPrimaryCode;
                            if (this._hotel.BookingVoucherType == ExternalChannelsCommon.EBookingVoucherType.OriginalCode || this._hotel.BookingVoucherType == ExternalChannelsCommon.EBookingVoucherType.OriginalCodeAndPromotion)
                            {
                                groupRese.PMSVoucher = extReseValue.ResID_Value;
                                groupRese.PMSVoucherDescription = channelMarketOriginName;
                            }
                            groupRese.AddGenericComments("ORG", string.Join(" ", new string[] { "ORG", groupRese.ExtranetName, groupRese.ExtranetID, "\n" }));
                        }
                    }
                }

                // Guests are indexed by RPH so that each room stay can pick its own guests.
                Dictionary<string, ExternalChannel.Data.CustomerInformation> customerInformationDic = new Dictionary<string, Data.CustomerInformation>();
                ExternalChannel.Data.CustomerInformation resGuestObj = null;
                ExternalChannel.Data.ChannelReservationInformation.EError guestError = Data.ChannelReservationInformation.EError.None;
                if (hotelReservation.ResGuests != null)
                {
                    // Only guests with a customer profile are considered. A guest without
                    // ResGuestRPH is keyed by its 1-based position among them, so a first guest
                    // lacking an RPH and a second guest with RPH "1" collide, Add throws, and the
                    // error is ChannelReservationInvalidGuestRPH. When several guests are primary,
                    // the last becomes the group's primary customer.
                    int iResGuest=1;
                    foreach (OmnibeesMessages.com.omnibees.pmscert.ResGuestType channelResGuest in hotelReservation.ResGuests.Where(x => x.Profiles != null && x.Profiles.Any(y => y.Profile != null && y.Profile.Customer != null)))
                    {
                        resGuestObj = this.BuildGuestInformation(channelResGuest, out guestError);
                        if (guestError != Data.ChannelReservationInformation.EError.None)
                        {
                            groupRese.ErrorCode = guestError;
                            throw new Exception("Invalid guest information");
                        }
                        guestRPH = !string.IsNullOrEmpty(resGuestObj.GuestRPH) ? resGuestObj.GuestRPH : iResGuest.ToString();
                        try
                        {
                            customerInformationDic.Add(guestRPH, resGuestObj);
                            if (resGuestObj.PrimaryIndicator)
                                groupRese.PrimaryCustomer = resGuestObj;
                        }
                        catch (Exception ex)
                        {
                            groupRese.ErrorCode = Data.ChannelReservationInformation.EError.ChannelReservationInvalidGuestRPH;
                            groupRese.ErrorMsg = ex.Message;
                            throw ex;
                        }
                        iResGuest++;
                    }
                }

                // Services we can have this services at group level
                Dictionary<string, ExternalChannel.Data.ServiceInformation> servicesDic = new Dictionary<string, Data.ServiceInformation>();
                // Services are keyed like guests, by RPH or by 1-based position when the RPH is
                // empty, and a duplicate key is rejected with ChannelReservationInvalidServiceRPH.
                ExternalChannel.Data.ServiceInformation serviceObj = null;
                ExternalChannel.Data.ChannelReservationInformation.EError serviceError = Data.ChannelReservationInformation.EError.None;
                if (hotelReservation.Services != null && hotelReservation.Services.Service != null && hotelReservation.Services.Service.Any())
                {
                    int iService = 1;
                    foreach (ServiceType channelService in hotelReservation.Services.Service)
                    {
                        serviceObj = this.BuildService(channelService, decimalPlaces, out serviceError);
                        if (serviceError != Data.ChannelReservationInformation.EError.None)
                        {
                            groupRese.ErrorCode = serviceError;
                            throw new Exception("Invalid service information");
                        }
                        // A service must carry at least one price; a missing after-tax price can
                        // still be derived later from the before-tax one and the stay totals.
                        if (!serviceObj.PriceAfterTax.HasValue && !serviceObj.PriceBeforeTax.HasValue)
                        {
                            groupRese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidServicePrice;
                            throw new Exception("Invalid service price");
                        }
                        guestRPH = !string.IsNullOrEmpty(serviceObj.RPH) ? serviceObj.RPH : iService.ToString();
                        try
                        {
                            servicesDic.Add(guestRPH, serviceObj);
                        }
                        catch (Exception ex)
                        {
                            groupRese.ErrorCode = Data.ChannelReservationInformation.EError.ChannelReservationInvalidServiceRPH;
                            groupRese.ErrorMsg = ex.Message;
                            throw ex;
                        }
                        iService++;
                    }
                }
                // Do the first cycle for service to validate the dates information, will be used later
                // Boolean tells us if there are enough service dates information to send services at the RESERVATION level
                bool groupServcieDatesOk = false;
                // groupServcieDatesOk makes a stay's referenced services attach only once, during
                // the first room rate of that stay.
                bool serviceDatesOk = false;

                // Services issues
                decimal totalServiceValue = 0;

                // Sometimes prices are informed only at group level
                decimal? roomStayTotalPriceBeforeTax = null;
                decimal? roomStayTotalPriceAfterTax = null;
                // But some properties can only calculate based on the days informed 
                decimal roomStayPriceValue = 0;
                decimal ratePriceValue = 0;

                // Each room stay is processed on its own: totals, guests, room types and rates are
                // rebuilt for it, and its rooms are appended to the shared rooms list.
                if (hotelReservation.RoomStays != null && hotelReservation.RoomStays.Length > 0)
                {
                    foreach (OmnibeesMessages.com.omnibees.pmscert.RoomStaysTypeRoomStay roomStay in hotelReservation.RoomStays)
                    {
                        // channelRooms collects only this stay's rooms for price reconciliation,
                        // while rooms keeps the rooms of every stay.
                        channelRooms = new List<ChannelReservationInformation>();
                        groupServcieDatesOk = false;
                        serviceDatesOk = false;
                        roomStayTotalPriceBeforeTax = null;
                        roomStayTotalPriceAfterTax = null;
                        if (roomStay.Total != null)
                        {
                            if (roomStay.Total.AmountBeforeTaxSpecified)
                                roomStayTotalPriceBeforeTax = roomStay.Total.AmountBeforeTax;
                            if (roomStay.Total.AmountAfterTaxSpecified)
                                roomStayTotalPriceAfterTax = roomStay.Total.AmountAfterTax;
                            decimalPlaces = !string.IsNullOrEmpty(roomStay.Total.DecimalPlaces) ? int.Parse(roomStay.Total.DecimalPlaces) : 2;
                        }
                        // Every stay must state an after-tax total; it is the reference that this
                        // stay's room and service prices must add up to.
                        if (roomStayTotalPriceAfterTax == null)
                        {
                            groupRese.ErrorCode = Data.ChannelReservationInformation.EError.ChannelInvalidRoomStayPriceInformation;
                            groupRese.ErrorMsg = "Invalid room stay total price information";
                            throw new Exception("Invalid room stay total price information");
                        }
                        channelPriceValue = roomStayTotalPriceAfterTax.GetValueOrDefault();
                        totalServiceValue = 0;

                        // Init the rese block to return
                        groupRese.ChannelRoomReseCode = "-1";
                        // ChannelRoomReseCode is set to "-1" on the template before cloning; real
                        // room codes are assigned only when rooms are added to the result.
                        ExternalChannel.Data.ChannelReservationInformation rese = groupRese.CloneChannelReservationInformation();

                        if (roomStay.TimeSpan != null)
                        {
                            // Check-in and check-out must be exact "yyyy-MM-dd" strings; any other
                            // form throws a FormatException, which the outer catch reports as
                            // ChannelReservationsInvalidData.
                            rese.CheckIn = DateTime.ParseExact(roomStay.TimeSpan.Start, "yyyy-MM-dd", CultureInfo.InvariantCulture);
                            rese.CheckOut = DateTime.ParseExact(roomStay.TimeSpan.End, "yyyy-MM-dd", CultureInfo.InvariantCulture);
                        }
                        else
                        {
                            groupRese.ErrorCode = Data.ChannelReservationInformation.EError.ChannelReservationInvalidReservationDate;
                            groupRese.ErrorMsg = "Invalid room stay date information";
                            throw new Exception(groupRese.ErrorMsg);
                        }
                        rese.Customers = new List<Data.CustomerInformation>();
                        rese.PrimaryCustomer = null;
                        // Every listed RPH must match a known guest, else the stay is rejected;
                        // without a list every guest of the reservation is attached. The primary
                        // customer is the first listed guest flagged as primary, falling back to
                        // the first attached guest, and a stay left with no guest fails.
                        if (roomStay.ResGuestRPHs != null && roomStay.ResGuestRPHs.Text != null && roomStay.ResGuestRPHs.Text.Any(x => !string.IsNullOrEmpty(x)))
                        {
                            foreach (string resGuestRPH in roomStay.ResGuestRPHs.Text.Where(x => !string.IsNullOrEmpty(x)))
                            {
                                resGuestObj = null;
                                customerInformationDic.TryGetValue(resGuestRPH, out resGuestObj);
                                if (resGuestObj == null)
                                {
                                    groupRese.ErrorCode = Data.ChannelReservationInformation.EError.ChannelReservationInvalidGuestRPH;
                                    throw new Exception("Invalid guest RPH");
                                }
                                rese.Customers.Add(resGuestObj);
                                if (resGuestObj.PrimaryIndicator && rese.PrimaryCustomer == null)
                                    rese.PrimaryCustomer = resGuestObj;
                            }
                        }
                        else
                        {
                            rese.Customers.AddRange(customerInformationDic.Values);
                        }
                        if (rese.PrimaryCustomer == null && rese.Customers.Count > 0)
                            rese.PrimaryCustomer = rese.Customers[0];
                        if (rese.Customers.Count < 1)
                        {
                            groupRese.ErrorCode = Data.ChannelReservationInformation.EError.ChannelReservationNoGuestInformation;
                            throw new Exception("No guest information");
                        }
                        try
                        {
                            // Each count is added under its AgeQualifyingCode; a non-integer Count
                            // or a failing Add is reported as
                            // ChannelReservationInvalidGuestCountInformation.
                            if (roomStay.GuestCounts != null)
                            {
                                if (roomStay.GuestCounts.GuestCount != null)
                                    foreach (GuestCountTypeGuestCount guestCount in roomStay.GuestCounts.GuestCount)
                                        rese.GuestCount.Add(guestCount.AgeQualifyingCode, int.Parse(guestCount.Count));
                            }
                        }
                        catch (Exception ex)
                        {
                            groupRese.ErrorCode = Data.ChannelReservationInformation.EError.ChannelReservationInvalidGuestCountInformation;
                            groupRese.ErrorMsg = ex.Message;
                            throw ex;
                        }
                        // Lets find the prices for the rooms specified
                        pricesDictionary = new Dictionary<string, BuildRateInformation>();
                        // Each room type becomes one build entry keyed by RoomTypeCode, holding
                        // its own clone of the stay and a room count of 1. A repeated RoomTypeCode
                        // makes Add throw, and the reservation fails with the generic invalid-data
                        // code.
                        if (roomStay.RoomTypes != null)
                        {
                            foreach (OmnibeesMessages.com.omnibees.pmscert.RoomTypeType roomType in roomStay.RoomTypes)
                            {
                                // A group block code, when given, is written into the room's
                                // comments.
                                ExternalChannel.Data.ChannelReservationInformation buildRese = rese.CloneChannelReservationInformation();
                                if (!string.IsNullOrEmpty(roomType.InvBlockCode))
                                    buildRese.Comments += "Group reservation: " + roomType.InvBlockCode + " " + buildRese.Comments;
                                // Title for room
                                if (roomType.RoomDescription != null && !string.IsNullOrEmpty(roomType.RoomDescription.Name))
                                    buildRese.ChannelRoomTypeName = roomType.RoomDescription.Name;
                                buildRese.ChannelRoomTypeCode = roomType.RoomTypeCode;
                                buildRate = new BuildRateInformation();
                                buildRate.Rese = buildRese;
                                buildRate.RoomCount = 1;
                                pricesDictionary.Add(roomType.RoomTypeCode, buildRate);
                            }
                        }
                        else
                        {
                            groupRese.ErrorCode = ExternalChannel.Data.ChannelReservationInformation.EError.ChannelInvalidRoomTypeInformation;
                            groupRese.ErrorMsg = "RoomStay/RoomType tag not found";
                            throw new Exception("RoomStay/RoomType tag not found");
                        }

                        if (roomStay.RoomRates != null)
                        {
                            int roomRateCont = 1;
                            int contRate = 1;
                            if (roomStay.RoomRates.RoomRate != null && roomStay.RoomRates.RoomRate.Length > 0)
                            {
                                foreach (RoomRate roomRate in roomStay.RoomRates.RoomRate)
                                {
                                    // A rate must name a room type declared in RoomTypes; its
                                    // prices accumulate on that type's build entry.
                                    pricesDictionary.TryGetValue(roomRate.RoomTypeCode, out buildRate);
                                    if (buildRate == null)
                                    {
                                        groupRese.ErrorCode = ExternalChannel.Data.ChannelReservationInformation.EError.ChannelReservationsInvalidData;
                                        throw new Exception("Invalid room rate data");
                                    }
                                    // Services referenced by the stay attach to the room type of
                                    // the stay's first rate. Each is dated at check-in for one day
                                    // and must fit in the stay: check-in D and check-out D+2
                                    // accept D to D+1, but a stay checking out on its check-in day
                                    // rejects it because D+1 lies after check-out. Attached
                                    // services leave servicesDic, so any left over are
                                    // reservation-level.
                                    if (!groupServcieDatesOk && roomStay.ServiceRPHs != null)
                                    {
                                        foreach (ServiceRPHsTypeServiceRPH serviceRPHs in roomStay.ServiceRPHs)
                                        {
                                            serviceObj = null;
                                            servicesDic.TryGetValue(serviceRPHs.RPH, out serviceObj);
                                            if (serviceObj == null)
                                            {
                                                groupRese.ErrorCode = ExternalChannel.Data.ChannelReservationInformation.EError.ChannelReservationInvalidServiceRPH;
                                                throw new Exception("Invalid RPH service");
                                            }
                                            else
                                            {
                                                serviceObj.Date = buildRate.Rese.CheckIn.Date;
                                                serviceObj.DaysCount = 1;
                                            }
                                            if (serviceObj.Date == DateTime.MinValue)
                                            {
                                                serviceObj.Date = buildRate.Rese.CheckIn.Date;
                                                if (serviceObj.DaysCount == 0)
                                                {
                                                    serviceObj.DaysCount = 1;
                                                }
                                            }
                                            DateTime dateTo = serviceObj.Date.Date.AddDays(serviceObj.DaysCount);
                                            if (
                                                serviceObj.Date.Date < buildRate.Rese.CheckIn.Date
                                                || serviceObj.Date.Date > buildRate.Rese.CheckOut.Date
                                                || dateTo.Date < buildRate.Rese.CheckIn.Date
                                                || dateTo.Date > buildRate.Rese.CheckOut.Date)
                                            {
                                                groupRese.ErrorCode = ExternalChannel.Data.ChannelReservationInformation.EError.ChannelReservationInvalidServiceDate;
                                                throw new Exception("Invalid service date");
                                            }
                                            if (!serviceObj.PriceAfterTax.HasValue)
                                            {
                                                // A missing after-tax price is derived from the
                                                // stay's tax ratio: before-tax 10.00 with stay
                                                // totals of 110.00 after and 100.00 before gives
                                                // 11.00. Without both stay totals the service is
                                                // rejected.
                                                if (serviceObj.PriceBeforeTax.HasValue && roomStayTotalPriceAfterTax.HasValue && roomStayTotalPriceBeforeTax.HasValue)
                                                    serviceObj.PriceAfterTax = decimal.Round(roomStayTotalPriceAfterTax.Value * serviceObj.PriceBeforeTax.Value / roomStayTotalPriceBeforeTax.Value, serviceObj.DecimalPlaces);
                                                else
                                                {
                                                    groupRese.ErrorCode = ExternalChannel.Data.ChannelReservationInformation.EError.ChannelReservationInvalidServicePrice;
                                                    groupRese.ErrorMsg = "Can´t obtain after tax service price";
                                                    throw new Exception("Can´t obtain after tax service price");
                                                }
                                            }
                                            buildRate.Rese.Services.Add(serviceObj);
                                            servicesDic.Remove(serviceRPHs.RPH);
                                        }
                                        groupServcieDatesOk = true;
                                    }
                                    DateTime rateStartDate;
                                    DateTime rateEndDate;
                                    try
                                    {
                                        rateStartDate = roomRate.EffectiveDate.Date;
                                        rateEndDate = roomRate.ExpireDate.Date;
                                    }
                                    catch (Exception ex)
                                    {
                                        groupRese.ErrorCode = Data.ChannelReservationInformation.EError.ChannelReservationInvalidReservationDate;
                                        groupRese.ErrorMsg = ex.Message;
                                        throw ex;
                                    }
                                    // MinDate and MaxDate widen to cover every rate period seen
                                    // for this room type.
                                    if (rateStartDate.Date < buildRate.MinDate)
                                        buildRate.MinDate = rateStartDate;
                                    if (rateEndDate.Date > buildRate.MaxDate)
                                        buildRate.MaxDate = rateEndDate;
                                    Data.RatesInformation ratePrices = null;
                                    // Rates are grouped per RatePlanCode in the room's Rates map;
                                    // an entry is created on first use, with the code doubling as
                                    // the plan name.
                                    if (string.IsNullOrEmpty(roomRate.RatePlanCode))
                                    {
                                        groupRese.ErrorCode = ExternalChannel.Data.ChannelReservationInformation.EError.ChannelInvalidRatePlanInformation;
                                        throw new Exception("Invalid rate plan information");
                                    }
                                    buildRate.Rese.Rates.TryGetValue(roomRate.RatePlanCode, out ratePrices);
                                    if (ratePrices == null)
                                    {
                                        ratePrices = new Data.RatesInformation();
                                        buildRate.Rese.Rates.Add(roomRate.RatePlanCode, ratePrices);
                                        ratePrices.ChannelRatePlanCode = roomRate.RatePlanCode;
                                        ratePrices.ChannelRatePlanName = roomRate.RatePlanCode;
                                    }
                                    // Each Rate element gives a daily price for its EffectiveDate.
                                    // The after-tax amount is used when given; otherwise the
                                    // before-tax amount is scaled by the stay's after/before
                                    // ratio, so 90.00 with stay totals 330.00 and 300.00 gives
                                    // 99.00, and without those totals the rate cannot be priced.
                                    foreach (RateTypeRate channelRates in roomRate.Rates)
                                    {
                                        DateTime eachStartDate;
                                        DateTime eachEndDate ;
                                        try
                                        {
                                            eachStartDate = channelRates.EffectiveDate.Date;
                                            eachEndDate = channelRates.EffectiveDate.Date;
                                        }
                                        catch (Exception ex)
                                        {

                                            groupRese.ErrorCode = Data.ChannelReservationInformation.EError.ChannelReservationInvalidReservationDate;
                                            groupRese.ErrorMsg = ex.Message;
                                            throw ex;
                                        }
                                        try
                                        {
                                            for (DateTime eachDate = eachStartDate; eachDate <= eachEndDate; eachDate = eachDate.AddDays(1))
                                            {
                                                try
                                                {
                                                    if (channelRates.Total != null)
                                                    {
                                                        decimal? baseBeforeTax = null;
                                                        // Each rate's own DecimalPlaces, or 2 when absent,
                                                        // sets the rounding of its daily price.
                                                        decimalPlaces = !string.IsNullOrEmpty(channelRates.Total.DecimalPlaces) ? int.Parse(channelRates.Total.DecimalPlaces) : 2;
                                                        if (channelRates.Total.AmountBeforeTaxSpecified)
                                                            baseBeforeTax = decimal.Round((channelRates.Total.AmountBeforeTax / contRate), decimalPlaces);
                                                        if (channelRates.Total.AmountAfterTaxSpecified)
                                                            ratePriceValue = decimal.Round((channelRates.Total.AmountAfterTax / contRate), decimalPlaces);
                                                        else
                                                        {
                                                            if (baseBeforeTax != null && roomStayTotalPriceAfterTax != null && roomStayTotalPriceBeforeTax != null)
                                                                ratePriceValue = decimal.Round(roomStayTotalPriceAfterTax.Value * baseBeforeTax.Value / roomStayTotalPriceBeforeTax.Value, decimalPlaces);
                                                            else
                                                            {
                                                                groupRese.ErrorCode = ExternalChannel.Data.ChannelReservationInformation.EError.ChannelReservationInvalidPriceReference;
                                                                groupRese.ErrorMsg = "Can´t obtain after tax price";
                                                                throw new Exception("Can´t obtain after tax price");
                                                            }
                                                        }
                                                    }
                                                    else
                                                        throw new Exception("Rate total not found");
                                                }
                                                catch (Exception ex)
                                                {
                                                    // A more specific code set just above, such as
                                                    // ChannelReservationInvalidPriceReference, is kept;
                                                    // anything else, including a Rate without Total, is
                                                    // labelled invalid price information.
                                                    if (groupRese.ErrorCode == Data.ChannelReservationInformation.EError.None)
                                                    {
                                                        groupRese.ErrorCode = ExternalChannel.Data.ChannelReservationInformation.EError.ChannelReservationInvalidPriceInformation;
                                                        groupRese.ErrorMsg = ex.Message;
                                                    }
                                                    throw ex;
                                                }
                                                try
                                                {
                                                    // A date priced twice for the same room type is
                                                    // rejected, naming the day as dd/MM/yyyy in the
                                                    // message.
                                                    buildRate.Rese.ChannelRoomPriceDate.Add(eachDate, ratePriceValue);
                                                }
                                                catch (Exception)
                                                {
                                                    groupRese.ErrorCode = Data.ChannelReservationInformation.EError.ChannelDuplicatePriceDayInformation;
                                                    groupRese.ErrorMsg = string.Format("Duplicate price for day {0}", eachDate.Date.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture));
                                                    throw new Exception(groupRese.ErrorMsg);
                                                }
                                                // Update the rese price value after add test
                                                buildRate.Rese.ResePriceValue += ratePriceValue;
                                            }
                                        }
                                        catch (Exception ex)
                                        {                                            
                                            // This catch wraps the whole day loop and records
                                            // ChannelReservationsInvalidData with the failing
                                            // message, replacing any code set by the inner steps.
                                            groupRese.ErrorCode = Data.ChannelReservationInformation.EError.ChannelReservationsInvalidData;
                                            groupRese.ErrorMsg = ex.Message;
                                            throw ex;
                                        }
                                        // Besides the per-day map, each Rate element is also kept
                                        // as a PriceDate entry on its rate plan.
                                        Data.PriceDate priceDate = new Data.PriceDate();                                        
                                        priceDate.FromDate = eachStartDate;
                                        priceDate.ToDate = eachEndDate;
                                        priceDate.Price = ratePriceValue;
                                        ratePrices.Prices.Add(priceDate);
                                    }
                                    roomRateCont++;
                                }
                            }
                            else
                            {
                                groupRese.ErrorCode = ExternalChannel.Data.ChannelReservationInformation.EError.ChannelReservationsInvalidData;
                                throw new Exception("Invalid room rate data");
                            }
                        }


                        // Lets check dates and prices reservations
                        // Test one check out and using 1 resa per code
                        foreach (KeyValuePair<string, BuildRateInformation> RatePricesForARoom in pricesDictionary)
                        {
                            // The night count must equal the number of priced days: a stay from D
                            // to D+3 needs three distinct daily prices, and a stay checking out on
                            // its check-in day needs exactly one. Any mismatch rejects the
                            // reservation with ChannelReservationInvalidPriceInformation.
                            DateTime tempDateTime = RatePricesForARoom.Value.MinDate;
                            if (RatePricesForARoom.Value.Rese.CheckOut.Date.Equals(RatePricesForARoom.Value.Rese.CheckIn.Date))
                            {
                                if (1 != RatePricesForARoom.Value.Rese.ChannelRoomPriceDate.Count)
                                {
                                    groupRese.ErrorCode = ExternalChannel.Data.ChannelReservationInformation.EError.ChannelReservationInvalidPriceInformation;
                                    throw new Exception("Invalid room rate data");
                                }
                            }
                            else if ((RatePricesForARoom.Value.Rese.CheckOut.Date - RatePricesForARoom.Value.Rese.CheckIn.Date).Days != RatePricesForARoom.Value.Rese.ChannelRoomPriceDate.Count)
                            {
                                groupRese.ErrorCode = ExternalChannel.Data.ChannelReservationInformation.EError.ChannelReservationInvalidPriceInformation;
                                throw new Exception("Invalid room rate data");
                            }
                            // RoomCount is 1 for every entry, so each room type yields one room.
                            // Only the first copy takes the build entry's services and payments,
                            // whose after-tax values are removed from the stay remainder and
                            // counted in both the service total and the grand total.
                            for (int iRoom = 0; iRoom < RatePricesForARoom.Value.RoomCount; iRoom++)
                            {                                
                                ExternalChannel.Data.ChannelReservationInformation newAddRese = RatePricesForARoom.Value.Rese.CloneChannelReservationInformation();

                                // By specification we can only put services and payments at general level per HotelReservation tag, so only the first room will have this information
                                // Subtract services value to the price in order to check info against total price value
                                if (iRoom == 0)
                                {
                                    newAddRese.ReservationPayments = RatePricesForARoom.Value.Rese.ReservationPayments;
                                    newAddRese.Services = RatePricesForARoom.Value.Rese.Services;
                                    foreach (ExternalChannel.Data.ServiceInformation service in newAddRese.Services)
                                    {
                                        channelPriceValue -= service.PriceAfterTax.GetValueOrDefault();
                                        totalServiceValue += service.PriceAfterTax.GetValueOrDefault();
                                        channelResePriceValue += service.PriceAfterTax.GetValueOrDefault();
                                    }
                                }
                                // The remainder drops by the room's daily sum: a stay total of
                                // 250.00 with a 20.00 service and days of 115.00 and 115.00 leaves
                                // 0, the consistent case.
                                channelPriceValue -= newAddRese.ResePriceValue;
                                channelResePriceValue += newAddRese.ResePriceValue;
                                // Room codes count across every stay of the reservation, so two
                                // stays of one room each produce "1" and "2".
                                newAddRese.ChannelRoomReseCode = (rooms.Count + 1).ToString();
                                rooms.Add(newAddRese);
                                channelRooms.Add(newAddRese);
                            }
                        }
                        // Checking and adjusting reservation prices                    
                        ExternalChannel.Data.ChannelReservationInformation errorRese = null;
                        // A nonzero remainder means the rooms and services don't add up to the
                        // stay total. A gap of at most 0.01 either way, such as days of 115.00 and
                        // 114.99 above, is handed to AdjustLastDayOfReservation for this stay's
                        // last room, which is flagged with a comment and a warning.
                        if (channelPriceValue != 0)
                        {
                            Dictionary<DateTime, decimal> channelRoomPriceDate = null;
                            if (Math.Abs(channelPriceValue) <= 0.01M)
                            {
                                errorRese = channelRooms[channelRooms.Count - 1];
                                AdjustLastDayOfReservation(errorRese, channelPriceValue);
                                errorRese.AddDailyAdjustComments("Prices adjusted by integration service");
                                errorRese.AddWarning(new Data.IntegrationWarning() { Code = Data.ChannelReservationInformation.EError.DailyPricesAdjustedByIntegrationService });
                                channelResePriceValue += channelPriceValue;
                            }
                            else if (_hotel.ActionWhenPriceReservationError == ExternalChannelsCommon.EActionWhenPriceError.DistributeDifference && roomStayTotalPriceAfterTax.GetValueOrDefault() != 0)
                            {
                                // Larger gaps are redistributed only when the hotel asks for
                                // DistributeDifference and the stay has a nonzero total; otherwise
                                // the stay is rejected below.
                                decimal adjustDailyPrice;
                                decimal dailyPriceValue = 0;
                                // Inputs for the rescaling: the current price of all rooms in this
                                // stay, their number of priced days, and the stay total minus its
                                // services.
                                decimal roomsPriceValue = channelRooms.Sum(x => x.ResePriceValue);
                                int roomsDaysCount = channelRooms.Sum(x => x.ChannelRoomPriceDate.Count);
                                decimal roomsTotalPriceAfterTax = roomStayTotalPriceAfterTax.GetValueOrDefault() - totalServiceValue;
                                foreach (ChannelReservationInformation channelRoom in channelRooms)
                                {
                                    channelRoomPriceDate = new Dictionary<DateTime, decimal>();
                                    roomStayPriceValue = channelRoom.ResePriceValue;
                                    channelRoom.ResePriceValue = 0;
                                    foreach (KeyValuePair<DateTime, decimal> datePrice in channelRoom.ChannelRoomPriceDate)
                                    {
                                        // The stay total less its services is shared over the
                                        // days of all rooms of the stay. If the rooms have no price
                                        // at all, it is spread evenly: 300.00 over 3 nights gives
                                        // 100.00 each. Otherwise each day keeps its share of the
                                        // rooms' original sum. Days of 90, 100 and 100 (sum 290)
                                        // against 300 become 93.10, 103.45 and 103.45.
                                        if (roomsPriceValue == 0)
                                            adjustDailyPrice = decimal.Round(roomsTotalPriceAfterTax / roomsDaysCount, 2);
                                        else
                                            adjustDailyPrice = decimal.Round(roomsTotalPriceAfterTax * datePrice.Value / roomsPriceValue, 2);
                                        dailyPriceValue += adjustDailyPrice;
                                        channelRoomPriceDate.Add(datePrice.Key, adjustDailyPrice);
                                        channelRoom.ResePriceValue += adjustDailyPrice;
                                        // After the new price is stored, adjustDailyPrice is
                                        // reused as the change from the old price, so the grand
                                        // total follows the redistribution.
                                        adjustDailyPrice -= datePrice.Value;
                                        channelResePriceValue += adjustDailyPrice;
                                    }
                                    // The room's daily map is replaced as a whole, and every room
                                    // of the stay is flagged with a comment and a warning.
                                    channelRoom.ChannelRoomPriceDate = channelRoomPriceDate;
                                    channelRoom.AddDailyAdjustComments("Prices adjusted by integration service");
                                    channelRoom.AddWarning(new Data.IntegrationWarning() { Code = Data.ChannelReservationInformation.EError.DailyPricesAdjustedByIntegrationService });
                                }
                                // Rounding each day to cents can leave a gap: 100.00 spread over
                                // three equal days gives 33.33 each, 99.99 in all, and the missing
                                // 0.01 goes to the last room added, which is the last room of this
                                // stay.
                                if (dailyPriceValue + totalServiceValue != roomStayTotalPriceAfterTax.GetValueOrDefault())
                                {
                                    channelPriceValue = decimal.Round(roomStayTotalPriceAfterTax.GetValueOrDefault() - (dailyPriceValue + totalServiceValue), 2);
                                    errorRese = rooms[rooms.Count - 1];
                                    AdjustLastDayOfReservation(errorRese, channelPriceValue);
                                    errorRese.AddDailyAdjustComments("Prices adjusted by integration service");
                                    errorRese.AddWarning(new Data.IntegrationWarning() { Code = Data.ChannelReservationInformation.EError.DailyPricesAdjustedByIntegrationService });
                                    channelResePriceValue += channelPriceValue;
                                }
                            }
                            else
                            {
                                groupRese.ErrorCode = Data.ChannelReservationInformation.EError.ChannelInvalidRoomStayPriceInformation;
                                throw new Exception("Invalid room stay total price information");
                            }
                        }
                    }
                }
                else
                {
                    groupRese.ErrorCode = Data.ChannelReservationInformation.EError.ChannelInvalidRoomStayInformation;
                    throw new Exception("Invalid room stay information");
                }
                // Group reservation payments obtained before will be added to the same place as the services to the first reservation
                if (generalPayments != null && generalPayments.Any())
                {
                    // Deposits taken at reservation level go only to the first room of the whole
                    // reservation.
                    rooms[0].GeneralReservationPayments = generalPayments;
                }
                if (servicesDic.Count > 0)
                {
                    bool dateInvalid = false;
                    // Services no stay referenced belong to the reservation as a whole: they go to
                    // the first room's GeneralServices, count toward the grand total, and are
                    // dated at that room's check-in for one day.
                    rooms[0].GeneralServices.AddRange(servicesDic.Values);
                    foreach (Data.ServiceInformation serv in servicesDic.Values)
                    {
                        channelResePriceValue += serv.PriceAfterTax.GetValueOrDefault();
                        serv.Date = rooms[0].CheckIn.Date;
                        serv.DaysCount = 1;
                        if (serv.Date == DateTime.MinValue)
                        {
                            serv.Date = rooms[0].CheckIn.Date;
                            if (serv.DaysCount == 0)
                            {
                                serv.DaysCount = 1;
                            }
                        }
                        // The flag turns true once the service's day and its end day both lie
                        // inside some room's stay; when no room contains them, the reservation
                        // fails with ChannelReservationInvalidServiceDate.
                        dateInvalid = false;
                        DateTime dateTo = serv.Date.Date.AddDays(serv.DaysCount);
                        foreach (ExternalChannel.Data.ChannelReservationInformation rese in rooms)
                        {
                            if (serv.Date.Date >= rese.CheckIn.Date && serv.Date.Date <= rese.CheckOut.Date && dateTo.Date >= rese.CheckIn.Date && dateTo.Date <= rese.CheckOut.Date)
                                dateInvalid = true;
                            if (dateInvalid)
                            {
                                break;
                            }
                        }
                        if (!dateInvalid)
                        {
                            groupRese.ErrorCode = Data.ChannelReservationInformation.EError.ChannelReservationInvalidServiceDate;
                            throw new Exception("Invalid service date");
                        }
                    }
                }

                // Test if the prices are ok
                if (groupRese.ChannelGroupTotalPriceAfterTax != channelResePriceValue && this._hotel.ActionWhenReservationTotalPriceError == ExternalChannelsCommon.EActionWhenTotalPriceError.NotifyError)
                {
                    // Reached when the channel's reservation total differs from the sum actually
                    // assigned and the hotel wants such differences reported as errors; otherwise
                    // the difference is accepted and noted on each room below.
                    groupRese.ErrorCode = ExternalChannel.Data.ChannelReservationInformation.EError.ChannelReservationInvalidPriceInformation;
                    groupRese.ErrorMsg = "Invalid total price information";
                    throw new Exception("Invalid total price information");
                }
                foreach (ExternalChannel.Data.ChannelReservationInformation rese in rooms)
                {
                    // Every room carries the computed grand total, rounded to the last decimal
                    // places parsed, and gets a leading comment when that total differs from the
                    // channel's.
                    rese.ChannelGroupTotalPriceAfterTax = Math.Round(channelResePriceValue, decimalPlaces);
                    if (groupRese.ChannelGroupTotalPriceAfterTax != channelResePriceValue)
                        rese.Comments = "Total price adjusted by integration service " + rese.Comments;
                }
            }
            catch (Exception ex)
            {
                // A code set at the failure point is kept; an unexpected exception, such as a
                // parse error, falls back to ChannelReservationsInvalidData with the exception's
                // message.
                if (groupRese.ErrorCode == Data.ChannelReservationInformation.EError.None)
                {
                    groupRese.ErrorCode = Data.ChannelReservationInformation.EError.ChannelReservationsInvalidData;
                    groupRese.ErrorMsg = ex.Message;
                }
                // Rooms built so far are discarded, and the caller gets one entry standing for the
                // whole rejected reservation.
                rooms.Clear();
                rooms.Add(groupRese);
            }
            return rooms;
        }

        /// <summary>
        /// Internal error message
        /// </summary>
        protected override string GetInternalErrorMessage(int errorCode)
        {
            // Maps numeric internal error codes to text; any code other than 1001 and 1002 yields
            // an empty string.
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

        /// <summary>
        /// Rebuilds ListRese and ListReseIndex from a retrieval reply. ListReseIndex maps each
        /// source reservation's first position in ListRese to the number of entries it produced: a
        /// two-room booking followed by a cancellation gives 0→2 and 2→1.
        /// </summary>
        protected override void CreateReservationList(object retrieval)
        {
            // The cast expects the reply object deserialized for a retrieval; an object of another
            // type throws InvalidCastException.
            OmnibeesMessages.com.omnibees.pmscert.OTA_ResRetrieveRS rese = (OmnibeesMessages.com.omnibees.pmscert.OTA_ResRetrieveRS)retrieval;
            ListRese = new List<ChannelReservationInformation>();
            ListReseIndex = new Dictionary<int, int>();
            if (rese.ReservationsList != null)
            {
                List<ChannelReservationInformation> locRooms;
                foreach (OmnibeesMessages.com.omnibees.pmscert.HotelReservationType hotelResa in rese.ReservationsList)
                {                    
                    if (hotelResa.ResStatus == BOOK || hotelResa.ResStatus == MODIFY)
                    {
                        locRooms = CreateChannelReservationInformation(hotelResa);
                        ListReseIndex.Add(ListRese.Count, locRooms.Count);
                        ListRese.AddRange(locRooms);
                    }
                    else if (hotelResa.ResStatus == CANCEL)
                    {
                        // A cancellation carries no room detail: one entry with room code "-1"
                        // holds the cancelled type and the reservation code.
                        ExternalChannel.Data.ChannelReservationInformation CancelRese = new Data.ChannelReservationInformation(this._hotel);
                        CancelRese.ChannelReseType = ExternalChannelsCommon.EReseType.Cancelled;
                        CancelRese.ChannelReseTypeInformedByChannel = CancelRese.ChannelReseType;
                        CancelRese.ChannelHotelCode = this._hotel.ChannelHotelCode;
                        CancelRese.ChannelHotelName = this._hotel.ChannelHotelCode;
                        CancelRese.ChannelRoomReseCode = "-1";
                        CancelRese.DateUpdate = this.DateTimeNow;
                        // The code is the first non-empty ResID_Value among the
                        // HotelReservationIDs, whatever its source; bookings take theirs from
                        // UniqueID instead.
                        if (hotelResa.ResGlobalInfo != null && hotelResa.ResGlobalInfo.HotelReservationIDs != null && hotelResa.ResGlobalInfo.HotelReservationIDs.Length > 0)
                        {
                            foreach (OmnibeesMessages.com.omnibees.pmscert.HotelReservationIDsTypeHotelReservationID uniqueIdValues in hotelResa.ResGlobalInfo.HotelReservationIDs)
                            {
                                if (!string.IsNullOrEmpty(uniqueIdValues.ResID_Value))
                                {
                                    CancelRese.ChannelReseCode = uniqueIdValues.ResID_Value;
                                    break;
                                }
                            }
                        }
                        // A cancellation without a code is still listed, carrying
                        // ChannelReservationsInvalidData and a message instead of throwing.
                        if (string.IsNullOrEmpty(CancelRese.ChannelReseCode))
                        {
                            CancelRese.ErrorCode = Data.ChannelReservationInformation.EError.ChannelReservationsInvalidData;
                            CancelRese.ErrorMsg = "Invalid reservation ID";                                                        
                        }
                        // A cancellation always occupies exactly one entry.
                        ListReseIndex.Add(ListRese.Count, 1);
                        ListRese.Add(CancelRese);
                    }
                }
            }
        }

        /// <summary>
        /// No confirmation request is built for this channel; the method returns null.
        /// </summary>
        protected override object BuildBookingConfirmationObject(KeyValuePair<int, int> index)
        {
            object request = null;
            return request;
        }

        /// <summary>
        /// Returns true without sending a message to the channel.
        /// </summary>
        protected override bool SendBookingConfirmation(object response, KeyValuePair<int, int> index)
        {
            return true;
        }

        public override bool ImportReservationsFromFile(string exportFile)
        {
            string error;
            object responseObj = null;
            // Replays a saved retrieval through HttpPostFromFile against this hotel's endpoint;
            // the response object and error text are discarded and only the success flag is
            // returned.
            return HttpPostFromFile(exportFile, this.UrlOmnibeesGetReservations, ChannelComunicationBase.EPostType.BookingRetrievalRQ, out responseObj, out error);
        }

        /// <summary>
        /// Only BookingRetrievalRQ replies are understood; for any other post type the serializer
        /// stays null and the method returns null. A reply whose OTA_ResRetrieveRS lists errors
        /// raises ChannelCommunicationException with the first error's text when that error's Type
        /// is "COMM", and ChannelResponseException otherwise.
        /// </summary>
        protected override object DeserializeObject(string responseObj, ChannelComunicationBase.EPostType postType)
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(responseObj);
            XmlNode bodyElement = null;
            object resultObject = null;
            XmlSerializer ser = null;

            if (postType== ChannelComunicationBase.EPostType.BookingRetrievalRQ)
            {
                ser = new XmlSerializer(typeof(OTA_ResRetrieveRS));
                bodyElement = this.GetBodyElement("OTA_ResRetrieveRS", xmlDoc);
            }
            UTF8Encoding encoding = new UTF8Encoding();
            if (ser != null && bodyElement != null)
            {
                MemoryStream reservationStream = new MemoryStream(encoding.GetBytes(bodyElement.OuterXml));
                XmlTextWriter xmlWriter = new XmlTextWriter(reservationStream, Encoding.UTF8);
                resultObject = ser.Deserialize(reservationStream);
                string errorString = string.Empty;
                if (postType == ChannelComunicationBase.EPostType.BookingRetrievalRQ && resultObject != null)
                {
                    ErrorType[] errors = ((OTA_ResRetrieveRS)resultObject).Errors;
                    if (errors != null && errors.Any())
                    {
                        if (errors[0].Type == "COMM")
                            throw new ChannelCommunicationException(errors[0].Value);
                        else
                        {
                            // The message lists every error having both a type and a value as
                            // "Type: Value", separated by commas, such as "ERR: Hotel not found,
                            // WARN: Date".
                            errorString = string.Join(", ", errors.Where(x => !string.IsNullOrEmpty(x.Type) && !string.IsNullOrEmpty(x.Value))
                                .Select(x => string.Format("{0}: {1}", x.Type, x.Value)));
                            throw new ChannelResponseException(errorString);
                        }
                    }
                }
            }

            return resultObject;
        }

        /// <summary>
        /// The hotel's channel code serves as both the user code and the user name in the request
        /// header.
        /// </summary>
        protected override string GetComunicationUser()
        {
            return this._hotel.ChannelHotelCode;
        }        

        /// <summary>
        /// Builds the SOAP request text. The request object is serialized, reparsed, and its
        /// OTA_ReadRQ root element is placed in the envelope body behind a credentials header.
        /// Other post types, or a missing root element, give an empty string.
        /// </summary>
        protected override string SerializeObject(object requestObj, ChannelComunicationBase.EPostType postType)
        {
            string serializedMessage = string.Empty;
            XmlSerializer ser = null;     
            XmlDocument objectDoc = new XmlDocument();
            XmlNode bodyElement = null;

            if (postType== ChannelComunicationBase.EPostType.BookingRetrievalRQ)
                ser = new XmlSerializer(typeof(OmnibeesMessages.com.omnibees.pmscert.OTA_ReadRQ));

            if (ser != null)
            {
                MemoryStream memStream = new MemoryStream();
                ser.Serialize(memStream, requestObj);
                // Rewinding is needed so ReadToEnd reads what Serialize has just written.
                memStream.Position = 0;
                StreamReader reader = new StreamReader(memStream);
                string sRes = reader.ReadToEnd();
                objectDoc.LoadXml(sRes);

                if (postType == ChannelComunicationBase.EPostType.BookingRetrievalRQ)
                    bodyElement = objectDoc["OTA_ReadRQ"];

                if (bodyElement != null)
                {
                    // User and password values pass through SecurityElement.Escape, so characters
                    // such as & or < become entities and cannot break the envelope's XML.
                    serializedMessage = "<soapenv:Envelope xmlns:soapenv=\"http://schemas.xmlsoap.org/soap/envelope/\">" +
                        "  <soapenv:Header>" +
                        "    <OmnibeesCredentials xmlns=\"http://connectors.omnibees.com/\">" +
                        "    <UserCode>" + System.Security.SecurityElement.Escape(this.GetComunicationUser()) + "</UserCode>" +
                        "      <UserName>" + System.Security.SecurityElement.Escape(this.GetComunicationUser()) + "</UserName>" +
                        "     <UserPassword>" + System.Security.SecurityElement.Escape(this.GetComunicationPassword()) + "</UserPassword>" +
                        "   </OmnibeesCredentials>" +
                        "   </soapenv:Header>" +
                        "  <soapenv:Body> " + bodyElement.OuterXml +
                        " </soapenv:Body>" +
                        "  </soapenv:Envelope> ";
                }
            }

            return serializedMessage;
        }

        #endregion

        /// <summary>
        /// Per-room-type accumulator for one stay: the cloned reservation that collects daily
        /// prices, rates and services, the span of the rate periods, and how many rooms of the type
        /// to emit.
        /// </summary>
        private class BuildRateInformation
        {
            /// <summary>
            /// The bounds start at the opposite extremes so that the first rate period always
            /// replaces both.
            /// </summary>
            private DateTime _minDate = DateTime.MaxValue;
            private DateTime _maxDate = DateTime.MinValue;

            public ExternalChannel.Data.ChannelReservationInformation Rese { get; set; }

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

            /// <summary>
            /// Set to 1 for every entry; the emit loop makes this many copies of Rese.
            /// </summary>
            public int RoomCount { get; set; }
        }
    }
}
