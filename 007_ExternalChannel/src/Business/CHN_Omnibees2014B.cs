/*
 * Turns channel hotel-reservation messages into ChannelReservationInformation records, one per
 * booked room, and records each cancellation as a single placeholder entry. AnalizeReservationList
 * routes every reservation by ResStatus and appends the results to the inherited ListRese, noting
 * in ListReseIndex where each reservation's block starts and how long it is.
 * CreateChannelReservationInformation fills a template reservation from the global data, clones it
 * per room stay and per room type, prices each night from the room rates, attaches package and
 * general services, and reconciles the nightly sums with the channel totals. A failure there
 * yields only the template, carrying its error code. The transport and (de)serialization hooks
 * throw, so a subclass must supply them.
 */
using ExternalChannel.Data;
using ExternalChannelsCommon;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

namespace ExternalChannel.Business
{
    /// <summary>
    /// Instance state comes from the base class: _hotel supplies the hotel codes and the settings
    /// that steer card import, vouchers, payment references and price-error handling, DateTimeNow
    /// stamps imported reservations, and ListRese with ListReseIndex collect the results.
    /// </summary>
    public class CHN_Omnibees2014B : ChannelImportBase
    {
        /// <summary>
        /// Per-room-type accumulator used while one RoomStay is processed: Rese is that room's
        /// cloned reservation, which collects rates, daily prices and package services; MinDate and
        /// MaxDate track the span of its room rates; RoomCount says how many room reservations are
        /// emitted from it, and the shown code sets it to 1 wherever it creates one.
        /// </summary>
        private class BuildRateInformation
        {
            /// <summary>
            /// Starts at DateTime.MaxValue, and _maxDate below at DateTime.MinValue, so the first
            /// rate's EffectiveDate and ExpireDate always replace them when compared in
            /// CreateChannelReservationInformation.
            /// </summary>
            private DateTime _minDate = DateTime.MaxValue;
            public ChannelReservationInformation Rese { get; set; }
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

            public int RoomCount { get; set; }
        }

        /// <summary>
        /// Rate-plan data gathered from a RoomStay's RatePlans and keyed by plan code:
        /// MealPlanInformed is the meal plan mapped from MealsIncluded (null when unmapped) and
        /// later becomes NHRatePlanInformedByChannel; RateDescription is given an empty string
        /// wherever the shown code creates one.
        /// </summary>
        private class AuxRateData
        {
            public string RateDescription { get; set; }
            public PMSRatePlans? MealPlanInformed { get; set; }
        }

        /// <summary>
        /// Type value of the UniqueID taken as the channel reservation code; UNIQUETOKENIDTYPE
        /// below marks the one stored as the reservation token. Both are read only from IDs whose
        /// ID_Context is empty or equals CrsConfirmNumber.
        /// </summary>
        protected const string UNIQUEIDTYPE = "14";
        protected const string UNIQUEIDTYPENOTIFY = "18";
        protected const string UNIQUEIDTYPENOTIFYPUSH = "14";
        protected const string UNIQUETOKENIDTYPE = "16";

        /// <summary>
        /// ResStatus values: Booked and Modified are built into room reservations, Cancelled
        /// becomes a placeholder entry, and AnalizeReservationList skips any other status.
        /// </summary>
        protected const string BOOK = "Booked";
        protected const string MODIFY = "Modified";
        protected const string CANCEL = "Cancelled";

        /// <summary>
        /// Serves as the CRS creator id and as the ID_Context accepted when the reservation code
        /// and token are picked.
        /// </summary>
        protected const string CrsConfirmNumber = "Omnibees";

        /// <summary>
        /// PhoneTechType codes compared in BuildGuestInformation; the voice, fax and mobile codes
        /// fill Telephone, Fax and CellPhone respectively.
        /// </summary>
        private const string PHONETECHVOICE = "1";
        private const string PHONETECHDATA = "2";
        private const string PHONETECHFAX = "3";
        private const string PHONETECHPAGER = "4";
        private const string PHONETECHMOBILE = "5";
        private const string PHONETECHTTY = "6";
        private const string PHONETECHTELEX = "7";
        private const string PHONETECHVOICEIP = "8";

        /// <summary>
        /// PaymentCode values read by FillReservationPayment: OTHERPAYMENT sets the payment type to
        /// Other, and CREDITCARDPAYMENT with a 3-D Secure XID present turns it into PaymentGateway.
        /// </summary>
        private const string CREDITCARDPAYMENT = "5";
        private const string OTHERPAYMENT = "32";

        private const string BOOKINGENGINESOURCE = "Booking Engine";
        /// <summary>
        /// ResID_Source value marking the booking engine's own reservation id, which
        /// CreateChannelReservationInformation copies into ExtranetID and, depending on the hotel's
        /// voucher type, into PMSVoucher.
        /// </summary>
        private const string BOOKINGENGINERESIDSOURCE = "BookingChannel";

        protected string BookingRetrieveTransactionIdentifier { get; set; }

        public CHN_Omnibees2014B(HotelChannel hotel, DateTime dateTimeNow, string lblVersion, string version) :
            base(hotel, dateTimeNow, lblVersion, version)
        {
            // Picks the user code from the static pull or push default according to the hotel's
            // ReservationPull flag; the value is read at construction, so changing a static
            // default later affects only instances created afterwards.
            OmnibeesUserCode = hotel.ReservationPull ? OmnibeesUserCodePullDefault : OmnibeesUserCodePushDefault;
        }

        protected override string GetCrsCreatorId()
        {
            return CrsConfirmNumber;
        }

        /// <summary>
        /// The classes derived from this one (how the channel sends its reservations) hold the
        /// reading, posting and retrieval; nothing is done here.
        /// </summary>
        protected override void CreateReservationList(object retrieval)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Deserialization, serialization and booking retrieval throw NotImplementedException here,
        /// as CreateReservationList does, so a subclass must override whichever of them it calls.
        /// </summary>
        protected override object DeserializeObject(string responseObj, ChannelComunicationBase.EPostType postType)
        {
            throw new NotImplementedException();
        }

        protected override string SerializeObject(object requestObj, ChannelComunicationBase.EPostType postType)
        {
            throw new NotImplementedException();
        }

        protected override bool BookingRetrieveCommunication(out object retrievalResponse, out string error, out ExternalChannelsCommon.ECode errorCode)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Mutable static defaults shared by every instance in the process; the constructor reads
        /// one of them, so a value set here applies to objects built after the assignment.
        /// </summary>
        private static string _omnibeesUserCodePushDefault = "AlmeVoPush";
        public static string OmnibeesUserCodePushDefault
        {
            get { return _omnibeesUserCodePushDefault; }
            set { _omnibeesUserCodePushDefault = value; }
        }
        private static string _omnibeesUserCodePullDefault = "AlmeVoPull";
        public static string OmnibeesUserCodePullDefault
        {
            get { return _omnibeesUserCodePullDefault; }
            set { _omnibeesUserCodePullDefault = value; }
        }
        protected string OmnibeesUserCode { get; set; }

        #region Communication Methods

        /// <summary>
        /// The hotel's ChannelHotelCode doubles as the communication user name.
        /// </summary>
        protected override String GetComunicationUser()
        {
            return _hotel.ChannelHotelCode;
        }

        #endregion

        /// <summary>
        /// Resolves the channel's card type through CWNHCreditCards using the hotel's channel
        /// relation code and its CreditCardMapingDefaultIfNoExist flag. A match flagged
        /// SelectAsDefault is marked Default and adds a DefaultCreditCardMapping warning; any other
        /// match is marked Specific. When nothing is found, null is returned and
        /// CreditCardMappingUsed is left untouched. HotelChannelRelationCode.Value throws if the
        /// nullable is empty, and CreditCardInformation must be set or the lookup throws.
        /// </summary>
        protected override CreditCard FindCreditCardConversion(ChannelReservationInformation reseObj)
        {
            CWNHCreditCards credCards = new CWNHCreditCards();

            CreditCard cardConversion = credCards.GetCreditCardByChannelCode(reseObj.WnhHotel.HotelChannelRelationCode.Value,
                                                                             reseObj.CreditCardInformation.ChannelCreditCardCode,
                                                                             _hotel.CreditCardMapingDefaultIfNoExist);
            if (cardConversion != null)
            {
                reseObj.CreditCardMappingUsed = (cardConversion.SelectAsDefault) ? EMappingUsed.Default :
                                                                                   EMappingUsed.Specific;
                if (cardConversion.SelectAsDefault)
                {
                    string warning = string.Format("Mapping for credit card type {0} not found, use Default mapping",
                                                   reseObj.CreditCardInformation.ChannelCreditCardCode);
                    reseObj.AddWarning(new IntegrationWarning() { Code = ChannelReservationInformation.EError.DefaultCreditCardMapping, Comment = warning });
                }
            }

            return cardConversion;
        }

        /// <summary>
        /// Runs the base checks and then each mapping check in a fixed sequence, each gated on
        /// ErrorCode still being None, so the first check that sets an error stops the rest: a
        /// failing market segment, for instance, means guarantee and service mappings are not
        /// checked. Room services are checked before GeneralServices, and payments only when
        /// GeneralReservationPayments has entries.
        /// </summary>
        protected override void CheckReservationConversions(ChannelReservationInformation reseObj)
        {
            base.CheckReservationConversions(reseObj);
            if (reseObj.ErrorCode == ChannelReservationInformation.EError.None) CheckMarketSegmentConversion(reseObj);
            if (reseObj.ErrorCode == ChannelReservationInformation.EError.None) CheckMarketSourceConversion(reseObj);
            if (reseObj.ErrorCode == ChannelReservationInformation.EError.None) CheckGuestTypeConversion(reseObj);
            if (reseObj.ErrorCode == ChannelReservationInformation.EError.None) CheckCreditCardConversion(reseObj);
            if (reseObj.ErrorCode == ChannelReservationInformation.EError.None) CheckGuaranteeConversion(reseObj);

            if (reseObj.ErrorCode == ChannelReservationInformation.EError.None) CheckServicesConversion(reseObj, reseObj.Services);
            if (reseObj.ErrorCode == ChannelReservationInformation.EError.None) CheckServicesConversion(reseObj, reseObj.GeneralServices);
            if (reseObj.ErrorCode == ChannelReservationInformation.EError.None && reseObj.GeneralReservationPayments != null
                && reseObj.GeneralReservationPayments.Any())
                CheckPaymentConversion(reseObj, reseObj.GeneralReservationPayments);
        }

        /// <summary>
        /// Converts one channel service into a ServiceInformation with prices rounded to the
        /// service's own decimal places. Any exception inside, such as a non-numeric DecimalPlaces,
        /// makes it return null with ChannelReservationInvalidServiceInformation, so the caller
        /// must check error before using the result.
        /// </summary>
        private ServiceInformation BuildService(OmnibeesMessages2014B.com.omnibees.pmscert.ServiceType channelService,
                                                int decimalPlaces,
                                                out ChannelReservationInformation.EError error)
        {
            ServiceInformation service = new ServiceInformation();
            error = ChannelReservationInformation.EError.None;

            try
            {
                // An empty RPH makes CreateChannelReservationInformation key the service by its
                // position in the Services list instead.
                service.RPH = (!string.IsNullOrEmpty(channelService.ServiceRPH)) ? channelService.ServiceRPH : string.Empty;
                service.ChannelServiceCode = channelService.ID;
                service.IncludedOnRate = (channelService.InclusiveSpecified) ? channelService.Inclusive : false;

                // The price comes from the first Price entry that has a Total, with two decimal
                // places when none are given. Math.Round uses banker's rounding here: an
                // AmountAfterTax of 12.345 with DecimalPlaces "2" becomes 12.34. Amounts whose
                // Specified flag is false leave the matching price unset.
                if (channelService.Price != null && channelService.Price.Where(x => x.Total != null).Any())
                {
                    var servicePriceTotal = channelService.Price.Where(x => x.Total != null).FirstOrDefault().Total;
                    service.DecimalPlaces = (!string.IsNullOrEmpty(servicePriceTotal.DecimalPlaces)) ? int.Parse(servicePriceTotal.DecimalPlaces) :
                                                                                                       2;
                    if (servicePriceTotal.AmountBeforeTaxSpecified) service.PriceBeforeTax = Math.Round(servicePriceTotal.AmountBeforeTax, service.DecimalPlaces);
                    if (servicePriceTotal.AmountAfterTaxSpecified) service.PriceAfterTax = Math.Round(servicePriceTotal.AmountAfterTax, service.DecimalPlaces);
                }
                else service.PriceAfterTax = default(decimal);

                string serviceDescription = string.Empty;
                string serviceQuantity = string.Empty;
                string serviceApply = string.Empty;
                string serviceDates = string.Empty;
                string serviceGuests = string.Empty;

                serviceQuantity = channelService.Quantity;
                // Quantity is fixed at 1 and DaysCount at 1; the channel's quantity text reaches
                // the reservation only through the comment built below.
                service.Quantity = 1;
                service.Comments = (channelService.ServicePricingTypeSpecified) ? channelService.ServicePricingType.ToString() : string.Empty;

                service.DaysCount = 1;
                if (channelService.ServiceDetails != null && channelService.ServiceDetails.ServiceDescription != null
                    && channelService.ServiceDetails.ServiceDescription.Text != null &&
                    channelService.ServiceDetails.ServiceDescription.Text.Where(x => !string.IsNullOrEmpty(x.Value)).Any())
                {
                    serviceDescription = string.Join(" ", channelService.ServiceDetails.ServiceDescription.Text.
                                                        Where(x => !string.IsNullOrEmpty(x.Value)).Select(x => x.Value.Trim()));
                }

                // Comment parts are joined with single spaces after blank parts are dropped, so a
                // description "Spa" with quantity "2" gives "Spa Quantity: 2".
                List<string> serviceAux = new List<string>();
                serviceAux.Add(serviceDescription);
                serviceAux.Add((!string.IsNullOrEmpty(serviceQuantity)) ? "Quantity: " + serviceQuantity : string.Empty);
                serviceAux.Add((!string.IsNullOrEmpty(serviceApply)) ? "Apply: " + serviceApply : string.Empty);
                serviceAux.Add((!string.IsNullOrEmpty(serviceDates)) ? "Dates: " + serviceDates : string.Empty);
                serviceAux.Add((!string.IsNullOrEmpty(serviceGuests)) ? "Guests: " + serviceGuests : string.Empty);

                service.Comments = string.Join(" ", serviceAux.Where(x => !string.IsNullOrEmpty(x)).Select(x => x.Trim()));
            }
            catch (Exception)
            {
                error = ChannelReservationInformation.EError.ChannelReservationInvalidServiceInformation;
                service = null;
            }

            return service;

        }

        /// <summary>
        /// Formats one loyalty entry as "program =&gt; membership", dropping the program part when
        /// it is empty: ProgramID "P1" with MembershipID "77" gives "P1 =&gt; 77", membership "77"
        /// alone gives "77", and neither gives an empty string.
        /// </summary>
        private string GetLoyaltyInfo(OmnibeesMessages2014B.com.omnibees.pmscert.CustomerTypeCustLoyalty loyalty)
        {
            string loyaltyInfo = string.Empty;
            if (!string.IsNullOrEmpty(loyalty.ProgramID) || !string.IsNullOrEmpty(loyalty.MembershipID))
            {
                loyaltyInfo = ((!string.IsNullOrEmpty(loyalty.ProgramID)) ? loyalty.ProgramID + " => " : string.Empty) + loyalty.MembershipID;
            }
            return loyaltyInfo;
        }

        /// <summary>
        /// Builds a CustomerInformation from the first profile of resGuest that carries a Customer.
        /// It returns null with no error when Profiles is null or no profile has a Customer, and
        /// null with ChannelReservationInvalidGuestData when both names end up blank. Exceptions
        /// are not caught here and reach the caller's handler.
        /// </summary>
        protected CustomerInformation BuildGuestInformation(OmnibeesMessages2014B.com.omnibees.pmscert.ResGuestType resGuest,
                                                            out ChannelReservationInformation.EError guestError)
        {
            CustomerInformation guest = null;
            guestError = ChannelReservationInformation.EError.None;

            string resGuestComment = string.Empty;
            string loyaltyInfo = string.Empty;
            if (resGuest.ArrivalTimeSpecified)
            {
                // ToShortDateString and ToShortTimeString follow the current culture and are
                // joined without a separator.
                resGuestComment = " Arrival transport:" + resGuest.ArrivalTime.ToShortDateString() + resGuest.ArrivalTime.ToShortTimeString();
            }

            if (resGuest.Profiles != null)
            {
                // Only this first matching profile is read; other profiles of the same guest are
                // ignored.
                var guestProfile = resGuest.Profiles.Where(x => x.Profile.Customer != null).FirstOrDefault();

                if (guestProfile != null)
                {
                    guest = new CustomerInformation();
                    if (!string.IsNullOrEmpty(resGuest.ResGuestRPH)) guest.GuestRPH = resGuest.ResGuestRPH;

                    // Only the first PersonName is used. Given names are joined with spaces, and a
                    // missing name part borrows the other: no surname with given name "Ana" makes
                    // both "Ana", and a blank given name with surname "Silva" makes both "Silva".
                    if (guestProfile.Profile.Customer.PersonName != null && guestProfile.Profile.Customer.PersonName[0] != null)
                    {
                        if (guestProfile.Profile.Customer.PersonName[0].GivenName != null &&
                            guestProfile.Profile.Customer.PersonName[0].GivenName.Any())
                            guest.GuestName = string.Join(" ", guestProfile.Profile.Customer.PersonName[0].GivenName.
                                                               Where(x => !string.IsNullOrEmpty(x)).
                                                               Select(x => x.Trim()));

                        guest.GuestLastName = (!string.IsNullOrEmpty(guestProfile.Profile.Customer.PersonName[0].Surname) &&
                                               !string.IsNullOrEmpty(guestProfile.Profile.Customer.PersonName[0].Surname.Trim()))
                                              ? guestProfile.Profile.Customer.PersonName[0].Surname
                                              : (!string.IsNullOrEmpty(guest.GuestName)) ? guest.GuestName.Trim() : string.Empty;

                        if (string.IsNullOrEmpty(guest.GuestName) || string.IsNullOrEmpty(guest.GuestName.Trim()))
                            guest.GuestName = guest.GuestLastName;

                        // The first NamePrefix entry is kept, or an empty string when there is
                        // none.
                        guest.ChannelNamePrefix = (guestProfile.Profile.Customer.PersonName[0].NamePrefix != null &&
                            guestProfile.Profile.Customer.PersonName[0].NamePrefix.Length > 0) ?
                            guestProfile.Profile.Customer.PersonName[0].NamePrefix[0] : string.Empty;
                    }

                    // For each of voice, fax and mobile, the first telephone of that PhoneTechType
                    // that has a number is kept; further numbers of the same type are dropped.
                    if (guestProfile.Profile.Customer.Telephone != null && guestProfile.Profile.Customer.Telephone.Where(
                        x => !string.IsNullOrEmpty(x.PhoneNumber) && !string.IsNullOrEmpty(x.PhoneTechType) && x.PhoneTechType == CHN_Omnibees2014B.PHONETECHVOICE
                        ).Any())
                        guest.Telephone = guestProfile.Profile.Customer.Telephone.Where(x => !string.IsNullOrEmpty(x.PhoneNumber) &&
                                                                                        !string.IsNullOrEmpty(x.PhoneTechType) &&
                                                                                        x.PhoneTechType == CHN_Omnibees2014B.PHONETECHVOICE
                        ).First().PhoneNumber;

                    if (guestProfile.Profile.Customer.Telephone != null && guestProfile.Profile.Customer.Telephone.Where(
                        x => !string.IsNullOrEmpty(x.PhoneNumber) && !string.IsNullOrEmpty(x.PhoneTechType) && x.PhoneTechType == CHN_Omnibees2014B.PHONETECHFAX
                        ).Any())
                        guest.Fax = guestProfile.Profile.Customer.Telephone.Where(x => !string.IsNullOrEmpty(x.PhoneNumber) &&
                                                                                  !string.IsNullOrEmpty(x.PhoneTechType) &&
                                                                                  x.PhoneTechType == CHN_Omnibees2014B.PHONETECHFAX
                        ).First().PhoneNumber;

                    if (guestProfile.Profile.Customer.Telephone != null && guestProfile.Profile.Customer.Telephone.Where(
                        x => !string.IsNullOrEmpty(x.PhoneNumber) && !string.IsNullOrEmpty(x.PhoneTechType) && x.PhoneTechType == CHN_Omnibees2014B.PHONETECHMOBILE
                        ).Any())
                        guest.CellPhone = guestProfile.Profile.Customer.Telephone.Where(x => !string.IsNullOrEmpty(x.PhoneNumber) &&
                                                                                        !string.IsNullOrEmpty(x.PhoneTechType) &&
                                                                                        x.PhoneTechType == CHN_Omnibees2014B.PHONETECHMOBILE
                        ).First().PhoneNumber;

                    // Every non-empty email is trimmed and kept, separated by semicolons.
                    if (guestProfile.Profile.Customer.Email != null && guestProfile.Profile.Customer.Email.Where(x => !string.IsNullOrEmpty(x.Value)).Any())
                    {
                        guest.Email = string.Join(";", guestProfile.Profile.Customer.Email.Where(x => !string.IsNullOrEmpty(x.Value)).
                                                       Select(x => x.Value.Trim()));
                    }
                    // Each address overwrites the fields it supplies, so with several addresses
                    // the last one that provides a company, address line, postal code, location or
                    // country decides that field.
                    if (guestProfile.Profile.Customer.Address != null)
                    {
                        foreach (var info in guestProfile.Profile.Customer.Address)
                        {
                            if (info.CompanyName != null) guest.Company = info.CompanyName.Value;
                            if (info.AddressLine != null)
                            {
                                var address = new List<string>(info.AddressLine);
                                guest.Address = string.Join(" ", address.Where(x => !string.IsNullOrEmpty(x)).Select(x => x.Trim()));
                            }

                            if (!string.IsNullOrEmpty(info.PostalCode)) guest.PostalCode = (!string.IsNullOrEmpty(info.PostalCode)) ?
                                                                                           info.PostalCode.Trim() : string.Empty;

                            // Location joins the city with the state's name and code, skipping
                            // empty parts: city "A" with state name "B" and code "C" gives "A B
                            // C".
                            if (!string.IsNullOrEmpty(info.CityName) || info.StateProv != null)
                            {
                                List<string> locationAux = new List<string>();
                                locationAux.Add(info.CityName);
                                if (info.StateProv != null) locationAux.Add(info.StateProv.Value + " " + info.StateProv.StateCode);

                                guest.Location = string.Join(" ", locationAux.Where(x => !string.IsNullOrEmpty(x)).Select(x => x.Trim()));
                            }

                            // The country's text goes to ChannelCountryCode and its Code,
                            // upper-cased, to NhCountryCode; an empty Code yields an empty string.
                            if (info.CountryName != null)
                            {
                                guest.ChannelCountryCode = info.CountryName.Value;
                                guest.NhCountryCode = (!string.IsNullOrEmpty(info.CountryName.Code)) ?
                                                      info.CountryName.Code.ToUpper() : string.Empty;
                            }
                        }
                    }

                    // Each loyalty entry is appended after a space, so the collected text begins
                    // with a space.
                    if (guestProfile.Profile.Customer.CustLoyalty != null)
                    {
                        foreach (var loyalty in guestProfile.Profile.Customer.CustLoyalty)
                            loyaltyInfo = loyaltyInfo + " " + GetLoyaltyInfo(loyalty);
                    }

                    // Only the first document's DocID is stored.
                    if (guestProfile.Profile.Customer.Document != null && guestProfile.Profile.Customer.Document.Any())
                    {
                        guest.Document = new DocumentInformation();
                        guest.Document.DocumentNumber = guestProfile.Profile.Customer.Document[0].DocID;
                    }

                    if (resGuest.PrimaryIndicatorSpecified) guest.PrimaryIndicator = resGuest.PrimaryIndicator;
                    // Arrival and loyalty details are appended to Comments inside parentheses, led
                    // by the guest's names. With names "Ana" and "Silva", no arrival time and one
                    // loyalty entry "P1 => 77", the text added is "(Ana Silva  Loyalty
                    // information:  P1 => 77) ".
                    if (!string.IsNullOrEmpty(resGuestComment) || !string.IsNullOrEmpty(loyaltyInfo))
                        guest.Comments = guest.Comments + "(" + guest.GuestName + " " + guest.GuestLastName + " " +
                                        ((!string.IsNullOrEmpty(resGuestComment)) ? resGuestComment + "; " : string.Empty) +
                                        ((!string.IsNullOrEmpty(loyaltyInfo)) ? " Loyalty information: " + loyaltyInfo : string.Empty) + ") ";

                    // A guest whose name and surname are both blank is rejected: the result is
                    // null and guestError is ChannelReservationInvalidGuestData.
                    if (string.IsNullOrEmpty(guest.GuestName.Trim()) && string.IsNullOrEmpty(guest.GuestLastName.Trim()))
                    {
                        guestError = ChannelReservationInformation.EError.ChannelReservationInvalidGuestData;
                        guest = null;
                    }
                }
            }

            return guest;
        }

        /// <summary>
        /// Fills one payment from a deposit entry. The type starts as Other for OTHERPAYMENT and
        /// PaymentCard for any other code, and becomes PaymentGateway when the code is
        /// CREDITCARDPAYMENT and a 3-D Secure XID is present. Only the first AcceptedPayments entry
        /// is read; AcceptedPayments and AmountPercent must be non-null or the call throws, which
        /// BuildReservationPayments turns into an error.
        /// </summary>
        protected void FillReservationPayment(ReservationPayment payment,
                                           string channelCurrency,
                                           OmnibeesMessages2014B.com.omnibees.pmscert.ArrayOfGuaranteePaymentGuaranteePayment channelDepositPayment)
        {
            if (channelDepositPayment.PaymentCode == OTHERPAYMENT) payment.ChannelPaymentType = "Other";
            else payment.ChannelPaymentType = "PaymentCard";

            var reqPayValue = channelDepositPayment.AcceptedPayments.FirstOrDefault();
            if (reqPayValue != null && reqPayValue.PaymentCard != null)
            {
                if (channelDepositPayment.PaymentCode == CHN_Omnibees2014B.CREDITCARDPAYMENT &&
                    reqPayValue.PaymentCard.ThreeDomainSecurity != null &&
                    reqPayValue.PaymentCard.ThreeDomainSecurity.Results != null &&
                    !string.IsNullOrEmpty(reqPayValue.PaymentCard.ThreeDomainSecurity.Results.XID))
                    payment.ChannelPaymentType = "PaymentGateway";
                // Any XID becomes the payment reference, whatever the payment code.
                if (reqPayValue.PaymentCard.ThreeDomainSecurity != null &&
                    reqPayValue.PaymentCard.ThreeDomainSecurity.Results != null &&
                    !string.IsNullOrEmpty(reqPayValue.PaymentCard.ThreeDomainSecurity.Results.XID))
                    payment.ChannelPaymentReference = reqPayValue.PaymentCard.ThreeDomainSecurity.Results.XID;

                // When the hotel wants the reference split into specific fields and it has at
                // least three semicolon-separated parts, the text after the first colon of the
                // second part becomes the transaction id and replaces the reference, and that of
                // the third part becomes the authorization id. For "x;T:123;A:456" this gives
                // transaction and reference "123" and authorization "456"; a second part without a
                // colon leaves the full reference in place.
                if (!string.IsNullOrEmpty(payment.ChannelPaymentReference) && _hotel.UsePaymentReference == EUsePaymentReference.AsSpecificPaymentInformation)
                {
                    string[] reference = payment.ChannelPaymentReference.Split(';');
                    if (reference != null && reference.Length > 2)
                    {
                        if (!string.IsNullOrEmpty(reference[1]))
                        {
                            string[] tra = reference[1].Split(':');
                            if (tra != null && tra.Length > 1)
                            {
                                payment.ChannelTransactionIdentifier = tra[1];
                                payment.ChannelPaymentReference = payment.ChannelTransactionIdentifier;
                            }
                        }
                        if (!string.IsNullOrEmpty(reference[2]))
                        {
                            string[] auth = reference[2].Split(':');
                            if (auth != null && auth.Length > 1)
                                payment.ChannelAuthorizationIdentifier = auth[1];
                        }
                    }
                }

                // Card details, and the PaymentCard payment type, are set only when both the card
                // code and the plain-text number are present.
                if (!string.IsNullOrEmpty(reqPayValue.PaymentCard.CardCode) && reqPayValue.PaymentCard.CardNumber != null &&
                    !string.IsNullOrEmpty(reqPayValue.PaymentCard.CardNumber.PlainText))
                {
                    payment.PaymentType = ExternalChannelsCommon.EPaymentType.PaymentCard;
                    payment.CreditCardInformation = new CreditCardInformation();
                    payment.CreditCardInformation.ChannelCreditCardCode = reqPayValue.PaymentCard.CardCode;
                    payment.CreditCardInformation.CreditCardNumber = reqPayValue.PaymentCard.CardNumber.PlainText;
                    payment.CreditCardInformation.CreditCardName = reqPayValue.PaymentCard.CardHolderName;
                    if (reqPayValue.PaymentCard.SeriesCode != null && !string.IsNullOrEmpty(reqPayValue.PaymentCard.SeriesCode.PlainText))
                        payment.CreditCardInformation.CreditCardCvc = reqPayValue.PaymentCard.SeriesCode.PlainText;
                    
                    try
                    {
                        // ExpireDate is read as MMYY in the 2000s and turned into the month's last
                        // day by taking the first of the next month and stepping back one day, so
                        // "0224" gives 29 February 2024. A short or non-numeric value, or a month
                        // outside 1 to 12, leaves the expiry null.
                        int exprMonth = int.Parse(reqPayValue.PaymentCard.ExpireDate.Substring(0, 2));
                        int exprYear = 2000 + int.Parse(reqPayValue.PaymentCard.ExpireDate.Substring(2, 2));

                        DateTime newDate = new DateTime(exprYear, exprMonth, 1);
                        newDate = newDate.AddMonths(1);
                        newDate = newDate.AddDays(Double.Parse("-1", CultureInfo.InvariantCulture));

                        payment.CreditCardInformation.CreditCardExpirationDate = newDate.Date;
                    }
                    catch
                    {
                        payment.CreditCardInformation.CreditCardExpirationDate = null;
                    }
                }
            }

            // The amount is copied whether or not AmountSpecified is set; the currency is the
            // reservation's.
            payment.PaymentValue = channelDepositPayment.AmountPercent.Amount;
            payment.ChannelCurrency = channelCurrency;
        }
        /// <summary>
        /// Builds the reservation-level payments from the deposit entries. A null or empty array
        /// gives an empty list and a single entry gives one payment. With several, the first entry
        /// having a code, a positive specified amount and an accepted payment with RPH "1" becomes
        /// the payment, and entries without a code, with a positive amount and an accepted payment
        /// whose RPH is not "1", add their amounts to it. Without such a first entry the list is
        /// empty. Any exception returns null with ChannelReservationInvalidServiceInformation.
        /// </summary>
        protected virtual List<ReservationPayment> BuildReservationPayments(OmnibeesMessages2014B.com.omnibees.pmscert.ArrayOfGuaranteePaymentGuaranteePayment[] depositPayments, string channelCurrency,
                                                                          out ChannelReservationInformation.EError paymentError)
        {
            paymentError = ChannelReservationInformation.EError.None;

            ReservationPayment payment = null;
            List<ReservationPayment> paymentList = new List<ReservationPayment>();
            try
            {
                if (depositPayments != null)
                {
                    if (depositPayments.Count() == 1)
                    {
                        payment = new ReservationPayment();
                        paymentList.Add(payment);
                        // The payment is added to the list before it is filled, so a failure while
                        // filling reaches the catch below, which discards the whole list.
                        FillReservationPayment(payment, channelCurrency, depositPayments.FirstOrDefault());
                    }
                    else if (depositPayments.Count() > 1)
                    {
                        var requiredPay = depositPayments.FirstOrDefault(x => !string.IsNullOrEmpty(x.PaymentCode) && x.AmountPercent != null &&
                                                                              x.AmountPercent.AmountSpecified && x.AmountPercent.Amount > 0 &&
                                                                              x.AcceptedPayments != null && x.AcceptedPayments.Any(y => y.RPH == "1"));

                        if (requiredPay != null)
                        {
                        payment = new ReservationPayment();
                        paymentList.Add(payment);

                        FillReservationPayment(payment, channelCurrency, requiredPay);
                        // Records how many deposit entries the channel sent. For entries A (code
                        // "5", 100, RPH "1"), B (no code, 50, RPH "2") and C (no code, 30, RPH
                        // "2"), the single payment is 180 with "3" here.
                        payment.ChannelPaymentAdditionalInformation = depositPayments.Count().ToString();

                        foreach (var depositPayItem in depositPayments.Where(x => string.IsNullOrEmpty(x.PaymentCode) && x.AmountPercent != null &&
                                                                                     x.AmountPercent.AmountSpecified && x.AmountPercent.Amount > 0 &&
                                                                                     x.AcceptedPayments != null && x.AcceptedPayments.Any(y => y.RPH != "1")))
                        {
                            payment.PaymentValue += depositPayItem.AmountPercent.Amount;
                        }
                        }

                    }
                }
            }
            catch (Exception)
            {
                paymentError = ChannelReservationInformation.EError.ChannelReservationInvalidServiceInformation;
                paymentList = null;
            }

            return paymentList;
        }

        /// <summary>
        /// Copies the channel guarantee onto rese. A DirectBill entry wins over any card and sets
        /// ChannelGuaranteeCode to DirectBill with the company name; otherwise the first
        /// PaymentCard entry sets PaymentCard, and its card data is copied only when the hotel's
        /// CreditCardIntegrationType is not None and both code and number are present. The expiry
        /// follows the same MMYY rule as FillReservationPayment, but a bad value here sets
        /// ChannelReservationInvalidCreditCardInformation and rethrows, failing the whole
        /// reservation.
        /// </summary>
        protected void GetGuaranteeInformation(OmnibeesMessages2014B.com.omnibees.pmscert.GuaranteeType channelGuarantee,
                                               ChannelReservationInformation rese)
        {
            if (channelGuarantee.GuaranteesAccepted != null)
            {
                if (channelGuarantee.GuaranteesAccepted.Any(x => x.DirectBill != null))
                {
                    rese.ChannelGuaranteeCode = "DirectBill";
                    var paymentForm = channelGuarantee.GuaranteesAccepted.FirstOrDefault(x => x.DirectBill != null).DirectBill;
                    if (paymentForm != null && paymentForm.CompanyName != null) rese.ChannelGuaranteeName = paymentForm.CompanyName.Value;
                }
                else
                {
                    try
                    {
                        if (channelGuarantee.GuaranteesAccepted != null && channelGuarantee.GuaranteesAccepted.Any(x => x.PaymentCard != null))
                        {
                            rese.ChannelGuaranteeCode = "PaymentCard";
                            var guarantee = channelGuarantee.GuaranteesAccepted.FirstOrDefault(x => x.PaymentCard != null).PaymentCard;

                            if (_hotel.CreditCardIntegrationType != EBookingCreditCardIntegrationType.None &&
                                !string.IsNullOrEmpty(guarantee.CardCode) && guarantee.CardNumber != null &&
                                !string.IsNullOrEmpty(guarantee.CardNumber.PlainText))
                            {
                                rese.CreditCardInformation = new CreditCardInformation();
                                rese.CreditCardInformation.ChannelCreditCardCode = guarantee.CardCode;
                                rese.CreditCardInformation.CreditCardNumber = guarantee.CardNumber.PlainText;
                                rese.CreditCardInformation.CreditCardName = guarantee.CardHolderName;

                                if (guarantee.SeriesCode != null && !string.IsNullOrEmpty(guarantee.SeriesCode.PlainText))
                                    rese.CreditCardInformation.CreditCardCvc = guarantee.SeriesCode.PlainText;

                                int exprMonth = int.Parse(guarantee.ExpireDate.Substring(0, 2));
                                int exprYear = 2000 + int.Parse(guarantee.ExpireDate.Substring(2, 2));

                                DateTime newDate = new DateTime(exprYear, exprMonth, 1);
                                newDate = newDate.AddMonths(1);
                                newDate = newDate.AddDays(Double.Parse("-1", CultureInfo.InvariantCulture));

                                rese.CreditCardInformation.CreditCardExpirationDate = newDate.Date;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidCreditCardInformation;
                        rese.ErrorMsg = ex.Message;
                        throw ex;
                    }
                }
            }
        }

        /// <summary>
        /// Routes each reservation by ResStatus and appends the outcome to ListRese, adding to
        /// ListReseIndex an entry keyed by the block's start position with its length. A booked
        /// reservation with two rooms followed by a cancellation gives ListReseIndex {0: 2, 2: 1}.
        /// The return value is the list built for the last booked or modified reservation, or null
        /// if there was none.
        /// </summary>
        protected virtual List<ChannelReservationInformation> AnalizeReservationList(OmnibeesMessages2014B.com.omnibees.pmscert.HotelReservationType[] hotelReservationList)
        {
            List<ChannelReservationInformation> reserList = null;

            foreach (var hotReserv in hotelReservationList)
            {
                if (hotReserv.ResStatus == BOOK || hotReserv.ResStatus == MODIFY)
                {
                    reserList = CreateChannelReservationInformation(hotReserv);
                    ListReseIndex.Add(ListRese.Count, reserList.Count);
                    ListRese.AddRange(reserList);
                }
                else if (hotReserv.ResStatus == CANCEL)
                {
                    // A cancellation carries only identifying data: room code "-1", the channel
                    // hotel code as both hotel code and name, and the first non-empty ResID_Value
                    // as the reservation code. Without such an id the entry is still added,
                    // carrying ChannelReservationsInvalidData.
                    ChannelReservationInformation rese = new ChannelReservationInformation(_hotel);
                    rese.ChannelReseType = EReseType.Cancelled;
                    rese.ChannelReseTypeInformedByChannel = rese.ChannelReseType;
                    rese.ChannelHotelCode = _hotel.ChannelHotelCode;
                    rese.ChannelHotelName = _hotel.ChannelHotelCode;
                    rese.ChannelRoomReseCode = "-1";
                    rese.DateUpdate = DateTimeNow;

                    if (hotReserv.ResGlobalInfo != null && hotReserv.ResGlobalInfo.HotelReservationIDs != null && hotReserv.ResGlobalInfo.HotelReservationIDs.Length != 0)
                    {
                        foreach (var hotReserID in hotReserv.ResGlobalInfo.HotelReservationIDs)
                        {
                            if (!string.IsNullOrEmpty(hotReserID.ResID_Value))
                            {
                                rese.ChannelReseCode = hotReserID.ResID_Value;
                                break;
                            }
                        }

                    }

                    if (string.IsNullOrEmpty(rese.ChannelReseCode))
                    {
                        rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationsInvalidData;
                        rese.ErrorMsg = "Invalid reservation ID";
                    }

                    // A cancellation always occupies exactly one slot in ListRese.
                    ListReseIndex.Add(ListRese.Count, 1);
                    ListRese.Add(rese);
                }
            }

            return reserList;

        }

        /// <summary>
        /// Maps the channel meal plan to a PMS rate plan, returning null unless MealPlanIndicator
        /// is specified and true and at least one code exists. Only the first code is compared: "1"
        /// gives AllInclusive, "14" RoomOnly, and the listed groups give BedBreakfast, HalfBoard or
        /// FullBoard, the last also matching the inherited PMSCLOUDRESIDTYPE value. Any other code
        /// gives null.
        /// </summary>
        private PMSRatePlans? GetRateMealPlanFromOmnibeesMealPlan(OmnibeesMessages2014B.com.omnibees.pmscert.RatePlanTypeMealsIncluded channelMealPlan)
        {
            PMSRatePlans? ratePlan = default(PMSRatePlans?);
            if (channelMealPlan != null && channelMealPlan.MealPlanIndicatorSpecified && channelMealPlan.MealPlanIndicator &&
                channelMealPlan.MealPlanCodes != null && channelMealPlan.MealPlanCodes.Any())
            {
                if (channelMealPlan.MealPlanCodes[0] == "1") ratePlan = PMSRatePlans.AllInclusive;
                else if (channelMealPlan.MealPlanCodes[0] == "3" || channelMealPlan.MealPlanCodes[0] == "4" || channelMealPlan.MealPlanCodes[0] == "5" ||
                    channelMealPlan.MealPlanCodes[0] == "6" || channelMealPlan.MealPlanCodes[0] == "7" || channelMealPlan.MealPlanCodes[0] == "11" ||
                    channelMealPlan.MealPlanCodes[0] == "19") ratePlan = PMSRatePlans.BedBreakfast;
                else if (channelMealPlan.MealPlanCodes[0] == "14") ratePlan = PMSRatePlans.RoomOnly;
                else if (channelMealPlan.MealPlanCodes[0] == "12" || channelMealPlan.MealPlanCodes[0] == "17" || channelMealPlan.MealPlanCodes[0] == "20" ||
                    channelMealPlan.MealPlanCodes[0] == "21" || channelMealPlan.MealPlanCodes[0] == "23") ratePlan = PMSRatePlans.HalfBoard;
                else if (channelMealPlan.MealPlanCodes[0] == "2" || channelMealPlan.MealPlanCodes[0] == PMSCLOUDRESIDTYPE ||
                    channelMealPlan.MealPlanCodes[0] == "22") ratePlan = PMSRatePlans.FullBoard;
            }

            return ratePlan;
        }

        /// <summary>
        /// Builds the travel agency from a profile, taking its code from the first UniqueID of Type
        /// "5" and the remaining details from FillProfileDetails. Any exception, such as a null
        /// Profile or CompanyInfo, makes the result null; guestError is set to None in every case.
        /// </summary>
        protected CompanyInformation BuildTravelAgencyInformation(OmnibeesMessages2014B.com.omnibees.pmscert.ArrayOfProfileInfoProfileInfo profileInfo,
                                                                  out ChannelReservationInformation.EError guestError)
        {
            CompanyInformation company = new CompanyInformation();
            guestError = ChannelReservationInformation.EError.None;
            try
            {
                if (profileInfo.UniqueID != null && profileInfo.UniqueID.Any(x => x.Type == "5"))
                {
                    var code = profileInfo.UniqueID.First(x => x.Type == "5");
                    company.Code = code.ID;
                }

                FillProfileDetails(profileInfo.Profile.CompanyInfo, company);
            }
            catch (Exception)
            {
                company = null;
            }

            return company;
        }

        /// <summary>
        /// Works like BuildTravelAgencyInformation, but the code comes from the UniqueID of Type
        /// "3".
        /// </summary>
        protected CompanyInformation BuildRepresentativeCorporationInformation(OmnibeesMessages2014B.com.omnibees.pmscert.ArrayOfProfileInfoProfileInfo profileInfo,
                                                                               out ChannelReservationInformation.EError guestError)
        {
            CompanyInformation company = new CompanyInformation();
            guestError = ChannelReservationInformation.EError.None;
            try
            {
                if (profileInfo.UniqueID != null && profileInfo.UniqueID.Any(x => x.Type == "3"))
                {
                    var code = profileInfo.UniqueID.First(x => x.Type == "3");
                    company.Code = code.ID;
                }

                FillProfileDetails(profileInfo.Profile.CompanyInfo, company);
            }
            catch (Exception)
            {
                company = null;
            }

            return company;
        }

        /// <summary>
        /// Copies company details from the profile: the first name with its CodeContext, the first
        /// telephone with a number, and the first non-empty email (an empty string when none). Only
        /// the first address is read; an empty city, postal code or state code gives null, and the
        /// country Code is stored unchanged as both the channel and PMS country code. A null
        /// companyInfo throws, which the three company builders catch.
        /// </summary>
        protected void FillProfileDetails(OmnibeesMessages2014B.com.omnibees.pmscert.CompanyInfoType companyInfo, CompanyInformation company)
        {
            if (companyInfo.CompanyName != null && companyInfo.CompanyName.Any())
            {
                var name = companyInfo.CompanyName.First();
                company.Name = name.Value;
                company.CodeContext = name.CodeContext;
            }

            if (companyInfo.TelephoneInfo != null && companyInfo.TelephoneInfo.Any(x => !string.IsNullOrEmpty(x.PhoneNumber)))
            {
                var telephoneText = companyInfo.TelephoneInfo.FirstOrDefault(x => !string.IsNullOrEmpty(x.PhoneNumber));
                company.Telephone = (telephoneText != null) ? telephoneText.PhoneNumber : null;
            }
            company.Email = (companyInfo.Email != null && companyInfo.Email.Any(x => !string.IsNullOrEmpty(x.Value))) ?
                            companyInfo.Email.First(x => !string.IsNullOrEmpty(x.Value)).Value : string.Empty;

            if (companyInfo.AddressInfo != null && companyInfo.AddressInfo.Any())
            {
                var address = companyInfo.AddressInfo.First();

                if (address != null)
                {
                    if (address.AddressLine != null)
                    {
                        var addressAux = new List<string>(address.AddressLine);
                        company.Address = string.Join(" ", addressAux.Where(x => !string.IsNullOrEmpty(x)).Select(x => x.Trim()));
                    }

                    company.City = (!string.IsNullOrEmpty(address.CityName))
                                   ? address.CityName.Trim() : null;
                    company.PostalCode = (!string.IsNullOrEmpty(address.PostalCode))
                                         ? address.PostalCode.Trim() : null;

                    if (address.StateProv != null)
                        company.State = (!string.IsNullOrEmpty(address.StateProv.StateCode))
                                        ? address.StateProv.StateCode.Trim() : null;

                    if (address.CountryName != null)
                    {
                        company.ChannelCountryCode = address.CountryName.Code;
                        company.NhCountryCode = address.CountryName.Code;
                    }
                }
            }
        }

        /// <summary>
        /// Works like BuildTravelAgencyInformation, with the code taken from the UniqueID of Type
        /// "4".
        /// </summary>
        protected CompanyInformation BuildCompanyInformation(OmnibeesMessages2014B.com.omnibees.pmscert.ArrayOfProfileInfoProfileInfo profileInfo,
                                                             out ChannelReservationInformation.EError guestError)
        {
            CompanyInformation company = new CompanyInformation();
            guestError = ChannelReservationInformation.EError.None;
            try
            {
                if (profileInfo.UniqueID != null && profileInfo.UniqueID.Any(x => x.Type == "4"))
                {
                    var code = profileInfo.UniqueID.First(x => x.Type == "4");
                    company.Code = code.ID;
                }

                FillProfileDetails(profileInfo.Profile.CompanyInfo, company);
            }
            catch (Exception)
            {
                company = null;
            }

            return company;
        }

        /// <summary>
        /// Joins the non-empty first and last names with a space: "Ana" with no last name gives
        /// "Ana", and two empty names give an empty string.
        /// </summary>
        protected string GetGuestName(CustomerInformation customer)
        {
            string guestDescription = string.Empty;

            List<string> names = new List<string>();
            if (!string.IsNullOrEmpty(customer.GuestName)) names.Add(customer.GuestName);
            if (!string.IsNullOrEmpty(customer.GuestLastName)) names.Add(customer.GuestLastName);

            if (names.Any()) guestDescription = string.Join(" ", names);

            return guestDescription;
        }

        /// <summary>
        /// Builds one reservation per room from a booked or modified reservation. rese serves as
        /// the template: global data is written to it, then it is cloned per room stay and per room
        /// type, and the clones are numbered "1", "2" and so on across all stays. Every failure
        /// throws into the handler at the end, which returns a one-element list holding rese with
        /// its error code and discards any rooms built so far; that is why each step sets
        /// rese.ErrorCode before throwing.
        /// </summary>
        protected List<ChannelReservationInformation> CreateChannelReservationInformation(OmnibeesMessages2014B.com.omnibees.pmscert.HotelReservationType hotelReservation)
        {
            Dictionary<string, BuildRateInformation> listRateReserviations = null;

            List<ChannelReservationInformation> listReservationsAux = new List<ChannelReservationInformation>();
            List<ChannelReservationInformation> listReseRoom = null;

            ChannelReservationInformation rese = new ChannelReservationInformation(_hotel);
            rese.ErrorCode = ChannelReservationInformation.EError.None;
            rese.ChannelHotelCode = _hotel.ChannelHotelCode;
            rese.ChannelHotelName = _hotel.ChannelHotelName;

            BuildRateInformation oRate = null;

            // Decimal places start at 2 and are overwritten, when present, by the global total,
            // each room stay total and each daily price in turn, so the last value read also
            // rounds the final group total.
            int resePriceDecimalPlaces = 2;
            decimal resePriceValue = default(decimal);

            List<ReservationPayment> generalPaymentList = null;
            ChannelReservationInformation.EError paymentError = ChannelReservationInformation.EError.None;

            string key;
            try
            {
                key = string.Empty;
                // The code and the token are the first IDs of their Type whose ID_Context is empty
                // or matches CrsConfirmNumber; a reservation without a code fails with
                // ChannelReservationsInvalidReservationCode.
                if (hotelReservation.UniqueID != null && hotelReservation.UniqueID.Any())
                {
                    var reseCode = hotelReservation.UniqueID.FirstOrDefault(x => (string.IsNullOrEmpty(x.ID_Context) || x.ID_Context == CrsConfirmNumber)
                                                                                 && x.Type == CHN_Omnibees2014B.UNIQUEIDTYPE);
                    if (reseCode != null) rese.ChannelReseCode = reseCode.ID;

                    reseCode = hotelReservation.UniqueID.FirstOrDefault(x => (string.IsNullOrEmpty(x.ID_Context) || x.ID_Context == CrsConfirmNumber)
                                                                             && x.Type == CHN_Omnibees2014B.UNIQUETOKENIDTYPE);
                    if (reseCode != null) rese.ChannelReseTokenCode = reseCode.ID;
                }
                if (string.IsNullOrEmpty(rese.ChannelReseCode))
                {
                    rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationsInvalidReservationCode;
                    throw new Exception("Invalid channel reservation code");
                }

                // DateTimeNow is the fallback for the reservation date and the update stamp; the
                // channel's CreateDateTime replaces the former when specified. Any status other
                // than Booked is treated as a modification.
                rese.ChannelReseDateTime = DateTimeNow;
                rese.DateUpdate = DateTimeNow;
                if (hotelReservation.CreateDateTimeSpecified) rese.ChannelReseDateTime = hotelReservation.CreateDateTime;
                if (hotelReservation.LastModifyDateTimeSpecified) rese.ChannelReseModifyDateTime = hotelReservation.LastModifyDateTime;
                if (hotelReservation.ResStatus == BOOK) rese.ChannelReseType = EReseType.New;
                else rese.ChannelReseType = EReseType.Modified;
                rese.ChannelReseTypeInformedByChannel = rese.ChannelReseType;

                string resePOSCode = String.Empty;
                if (hotelReservation.POS != null)
                {
                    // The first POS whose booking channel has a company code supplies the primary
                    // and market-origin codes; its company text is kept for the extranet name and
                    // voucher description set below.
                    foreach (var POS in hotelReservation.POS)
                    {
                        if (POS.BookingChannel != null && POS.BookingChannel.CompanyName != null &&
                            !string.IsNullOrEmpty(POS.BookingChannel.CompanyName.Code))
                        {
                            rese.ChannelPrimaryCode = POS.BookingChannel.CompanyName.Code;
                            resePOSCode = POS.BookingChannel.CompanyName.Value;
                            rese.ChannelMarketOriginCode = POS.BookingChannel.CompanyName.Code;
                            break;
                        }
                    }
                }

                if (hotelReservation.ResGlobalInfo != null)
                {
                    // Prices are flagged as taxes-included. The global total is rounded with
                    // banker's rounding to its decimal places, default 2, so 250.555 with "2"
                    // becomes 250.56. A missing Total or a bad DecimalPlaces fails the reservation
                    // with ChannelReservationInvalidPriceInformation.
                    rese.InformedTaxes = TaxesValueType.TaxesIncluded;

                    try
                    {
                        resePriceDecimalPlaces = (!string.IsNullOrEmpty(hotelReservation.ResGlobalInfo.Total.DecimalPlaces)) ?
                                                int.Parse(hotelReservation.ResGlobalInfo.Total.DecimalPlaces) :
                                                2;
                        if (hotelReservation.ResGlobalInfo.Total.AmountAfterTaxSpecified)
                            rese.ChannelGroupTotalPriceAfterTax = Decimal.Round(hotelReservation.ResGlobalInfo.Total.AmountAfterTax,
                                                                                   resePriceDecimalPlaces);

                        rese.ChannelGroupCurrencyCode = hotelReservation.ResGlobalInfo.Total.CurrencyCode;
                        rese.ChannelCurrencyCode = rese.ChannelGroupCurrencyCode;
                    }
                    catch (Exception ex)
                    {
                        rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidPriceInformation;
                        rese.ErrorMsg = ex.Message;
                        throw ex;
                    }

                    // Every text of every comment entry is joined with spaces into the
                    // reservation's Comments.
                    if (hotelReservation.ResGlobalInfo.Comments != null)
                        rese.Comments = String.Join(" ", hotelReservation.ResGlobalInfo.Comments.
                                                         Where(x => x.Text != null && x.Text.Any()).
                                                         SelectMany(x => x.Text).Select(x => x.Value));

                    // payments:
                    if (hotelReservation.ResGlobalInfo.DepositPayments != null &&
                        hotelReservation.ResGlobalInfo.DepositPayments.Any(x => !string.IsNullOrEmpty(x.PaymentCode) &&
                                                                                x.AmountPercent != null &&
                                                                                x.AmountPercent.AmountSpecified &&
                                                                                x.AmountPercent.Amount > 0))
                    {
                        generalPaymentList = BuildReservationPayments(hotelReservation.ResGlobalInfo.DepositPayments,
                                                                      rese.ChannelCurrencyCode,
                                                                      out paymentError);
                        if (paymentError != ChannelReservationInformation.EError.None)
                        {
                            rese.ErrorCode = paymentError;
                            throw new Exception("Invalid payment information");
                        }
                    }

                    // guaranteeInformation
                    if (hotelReservation.ResGlobalInfo.Guarantee != null)
                    {
                        GetGuaranteeInformation(hotelReservation.ResGlobalInfo.Guarantee, rese);
                    }

                    // id:
                    if (hotelReservation.ResGlobalInfo.HotelReservationIDs != null && hotelReservation.ResGlobalInfo.
                        HotelReservationIDs.Where(x => x.ResID_Source != CrsConfirmNumber && x.ResID_Source == CHN_Omnibees2014B.BOOKINGENGINERESIDSOURCE).Any())
                    {
                        var orgId = hotelReservation.ResGlobalInfo.HotelReservationIDs.
                                    FirstOrDefault(x => x.ResID_Source == CHN_Omnibees2014B.BOOKINGENGINERESIDSOURCE);
                        if (orgId != null)
                        {
                            rese.ExtranetName = resePOSCode;
                            rese.ExtranetID = orgId.ResID_Value;

                            if (_hotel.BookingVoucherType == EBookingVoucherType.OriginalCode ||
                                _hotel.BookingVoucherType == EBookingVoucherType.OriginalCodeAndPromotion)
                            {
                                rese.PMSVoucher = orgId.ResID_Value;
                                rese.PMSVoucherDescription = resePOSCode;
                            }
                            rese.AddGenericComments("ORG", String.Join(" ", new String[] { "ORG",
                                                                                           rese.ExtranetName, rese.ExtranetID, "\n" }));
                        }
                    }

                    // agency:
                    if (hotelReservation.ResGlobalInfo.Profiles != null &&
                        hotelReservation.ResGlobalInfo.Profiles.
                        Where(x => x.Profile != null && x.UniqueID != null && x.UniqueID.Where(y => y.Type == "5").Any()).Any())
                    {
                        var channelAgency = hotelReservation.ResGlobalInfo.Profiles.
                                            Where(x => x.Profile != null && x.UniqueID != null && x.UniqueID.Where(y => y.Type == "5").Any()).
                                            First();
                        ChannelReservationInformation.EError agencyError = ChannelReservationInformation.EError.None;
                        CompanyInformation travelAgency = BuildTravelAgencyInformation(channelAgency, out agencyError);
                        if (agencyError != ChannelReservationInformation.EError.None)
                        {
                            rese.ErrorCode = agencyError;
                            throw new Exception("Invalid travel agency information");
                        }

                        rese.ChannelAgency = travelAgency;
                    }

                    // company;
                    if (hotelReservation.ResGlobalInfo.Profiles != null &&
                        hotelReservation.ResGlobalInfo.Profiles.
                        Where(x => x.Profile != null && x.UniqueID != null && x.UniqueID.Where(y => y.Type == "4").Any()).Any())
                    {
                        var channelCompany = hotelReservation.ResGlobalInfo.Profiles.
                                             Where(x => x.Profile != null && x.UniqueID != null && x.UniqueID.Where(y => y.Type == "4").Any()).
                                             First();
                        ChannelReservationInformation.EError companyError = ChannelReservationInformation.EError.None;
                        CompanyInformation company = BuildCompanyInformation(channelCompany, out companyError);
                        if (companyError != ChannelReservationInformation.EError.None)
                        {
                            rese.ErrorCode = companyError;
                            throw new Exception("Invalid company information");
                        }

                        rese.ChannelCompany = company;
                    }
                    // representative
                    if (hotelReservation.ResGlobalInfo.Profiles != null &&
                        hotelReservation.ResGlobalInfo.Profiles.
                        Where(x => x.Profile != null && x.UniqueID != null && x.UniqueID.Where(y => y.Type == "3").Any()).Any())
                    {
                        var channelAgency = hotelReservation.ResGlobalInfo.Profiles.
                                            Where(x => x.Profile != null && x.UniqueID != null && x.UniqueID.Where(y => y.Type == "3").Any()).
                                            First();
                        ChannelReservationInformation.EError agencyError = ChannelReservationInformation.EError.None;
                        CompanyInformation travelAgent = BuildRepresentativeCorporationInformation(channelAgency, out agencyError);
                        if (agencyError != ChannelReservationInformation.EError.None)
                        {
                            rese.ErrorCode = agencyError;
                            throw new Exception("Invalid representative corporation information");
                        }

                        rese.ChannelRepresentativeCorporation = travelAgent;
                    }

                }

                // guest
                CustomerInformation primaryGuest = null;
                ChannelReservationInformation.EError guestError = ChannelReservationInformation.EError.None;
                if (hotelReservation.ResGuests != null)
                {
                    var primaryTravelerProfile = hotelReservation.ResGuests.FirstOrDefault(
                                x => x.Profiles != null && x.PrimaryIndicatorSpecified && x.PrimaryIndicator &&
                                x.Profiles.Any(y => y.Profile != null && y.Profile.Customer != null));
                    if (primaryTravelerProfile != null)
                    {
                        primaryGuest = BuildGuestInformation(primaryTravelerProfile, out guestError);
                        if (guestError != ChannelReservationInformation.EError.None)
                        {
                            rese.ErrorCode = guestError;
                            throw new Exception("Invalid guest information");
                        }

                        rese.ReservationContact = primaryGuest;
                        rese.PrimaryCustomer = primaryGuest;
                        rese.Customers.Add(primaryGuest);
                    }
                }

                if (rese.Customers.Count < 1)
                {
                    rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationNoGuestInformation;
                    throw new Exception("No guest information");
                }

                // services
                Dictionary<string, ServiceInformation> dictPackagesServices = new Dictionary<string, ServiceInformation>();
                ServiceInformation packageService = null;
                ChannelReservationInformation.EError serviceError = ChannelReservationInformation.EError.None;

                if (hotelReservation.Services != null && hotelReservation.Services.Any())
                {
                    int serviceId = 1;
                    foreach (var service in hotelReservation.Services)
                    {
                        packageService = BuildService(service, resePriceDecimalPlaces, out serviceError);
                        if (serviceError != ChannelReservationInformation.EError.None)
                        {
                            rese.ErrorCode = serviceError;
                            throw new Exception("Invalid service information");
                        }

                        if (!packageService.IncludedOnRate && !packageService.PriceAfterTax.HasValue
                            && !packageService.PriceBeforeTax.HasValue)
                        {
                            rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidServicePrice;
                            throw new Exception("Invalid service price");
                        }

                        key = (!string.IsNullOrEmpty(packageService.RPH)) ? packageService.RPH : serviceId.ToString();
                        try
                        {
                            dictPackagesServices.Add(key, packageService);
                        }
                        catch (Exception ex)
                        {
                            rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidServiceRPH;
                            rese.ErrorMsg = ex.Message;
                            throw ex;
                        }

                        serviceId++;
                    }

                }

                // Per-stay values: appliedByRatePlan limits package services to the first room
                // rate of the stay; totalPriceAfterTax starts as the stay's after-tax total and is
                // reduced by each room price and non-included service, leaving the difference to
                // reconcile; totalAmountToDifferenceInUltima holds the stay's non-included service
                // prices. totalPriceAfterTaxRoomStay is not reset per stay and sums the group
                // total.
                bool appliedByRatePlan = false;

                decimal? resePriceBeforeTaxRoomStay = default(decimal?);
                decimal? resePriceAfterTaxRoomStay = default(decimal?);

                decimal totalPriceAfterTax = default(decimal);
                decimal totalAmountToDifferenceInUltima = default(decimal);
                decimal totalPriceAfterTaxRoomStay = default(decimal);
                Dictionary<string, AuxRateData> ratePlanInformationDictionary = null;

                if (hotelReservation.RoomStays != null && hotelReservation.RoomStays.Length > 0)
                {
                    foreach (var roomStay in hotelReservation.RoomStays)
                    {
                        listReseRoom = new List<ChannelReservationInformation>();

                        appliedByRatePlan = false;

                        resePriceBeforeTaxRoomStay = default(decimal?);
                        resePriceAfterTaxRoomStay = default(decimal?);

                        // The stay total supplies the before- and after-tax amounts used to derive
                        // missing after-tax prices, plus the decimal places; a stay without an
                        // after-tax total fails with ChannelInvalidRoomStayPriceInformation.
                        if (roomStay.Total != null)
                        {
                            if (roomStay.Total.AmountBeforeTaxSpecified)
                                resePriceBeforeTaxRoomStay = roomStay.Total.AmountBeforeTax;
                            if (roomStay.Total.AmountAfterTaxSpecified)
                                resePriceAfterTaxRoomStay = roomStay.Total.AmountAfterTax;

                            resePriceDecimalPlaces = (!string.IsNullOrEmpty(roomStay.Total.DecimalPlaces)) ?
                                                    int.Parse(roomStay.Total.DecimalPlaces) :
                                                    2;
                        }

                        if (!resePriceAfterTaxRoomStay.HasValue)
                        {
                            rese.ErrorCode = ChannelReservationInformation.EError.ChannelInvalidRoomStayPriceInformation;
                            rese.ErrorMsg = "Invalid room stay total price information";
                            throw new Exception("Invalid room stay total price information");
                        }

                        totalPriceAfterTax = resePriceAfterTaxRoomStay.GetValueOrDefault();
                        totalAmountToDifferenceInUltima = default(decimal);

                        // Reset on the template before cloning; each room gets its final number
                        // when it is added to the result.
                        rese.ChannelRoomReseCode = "-1";

                        // Dates, guest counts, discount and offer go onto this per-stay clone,
                        // while errors are still recorded on rese because rese is what the handler
                        // returns. A stay without TimeSpan fails with
                        // ChannelReservationInvalidReservationDate.
                        ChannelReservationInformation channelReservation = rese.CloneChannelReservationInformation();

                        // TimeSpan:
                        if (roomStay.TimeSpan != null)
                        {
                            channelReservation.CheckIn = roomStay.TimeSpan.Start;
                            channelReservation.CheckOut = roomStay.TimeSpan.End;
                        }
                        else
                        {
                            rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidReservationDate;
                            rese.ErrorMsg = "Invalid room stay date information";
                            throw new Exception(rese.ErrorMsg);
                        }

                        // guestCount:
                        try
                        {
                            // Counts are summed per AgeQualifyingCode, so two entries of the same
                            // code with counts 1 and 2 give 3. Entries whose code equals the
                            // inherited ChildCode and whose Age is positive also add that age. Any
                            // failure sets ChannelReservationInvalidGuestCountInformation.
                            if (roomStay.GuestCounts != null && roomStay.GuestCounts.GuestCount != null)
                            {
                                foreach (var ocupant in roomStay.GuestCounts.GuestCount)
                                {
                                    if (channelReservation.GuestCount.ContainsKey(ocupant.AgeQualifyingCode))
                                    {
                                        int ocup = channelReservation.GuestCount[ocupant.AgeQualifyingCode];
                                        channelReservation.GuestCount[ocupant.AgeQualifyingCode] = ocup + ocupant.Count;
                                    }
                                    else channelReservation.GuestCount.Add(ocupant.AgeQualifyingCode, ocupant.Count);

                                    if (ocupant.AgeQualifyingCode == ChildCode && ocupant.Age > 0)
                                        channelReservation.AddChildAge(ocupant.Age);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidGuestCountInformation;
                            rese.ErrorMsg = ex.Message;
                            throw ex;
                        }

                        // discount:
                        if (roomStay.Discount != null && !string.IsNullOrEmpty(roomStay.Discount.DiscountCode))
                        {
                            List<string> discAux = new List<string>();
                            discAux.Add((!string.IsNullOrEmpty(roomStay.Discount.DiscountCode)) ?
                                         "Discount code: " + roomStay.Discount.DiscountCode : string.Empty);
                            if (roomStay.Discount.PercentSpecified) discAux.Add("percent: " + roomStay.Discount.Percent.ToString());
                            if (roomStay.Discount.AmountBeforeTaxSpecified) discAux.Add("amount: " + roomStay.Discount.AmountBeforeTax.ToString());
                            if (roomStay.Discount.DiscountReason != null && !string.IsNullOrEmpty(roomStay.Discount.DiscountReason.Name))
                            {
                                discAux.Add("reason: " + roomStay.Discount.DiscountReason.Name);
                            }

                            channelReservation.AddDiscountComments(string.Join(" ", discAux.Where(x => !string.IsNullOrEmpty(x)).Select(x => x.Trim())));
                        }

                        // offer:
                        if (roomStay.RoomRates != null && roomStay.RoomRates.RoomRate != null &&
                            roomStay.RoomRates.RoomRate.Any(x => !string.IsNullOrEmpty(x.PromotionCode)))
                        {
                            var promo = roomStay.RoomRates.RoomRate.FirstOrDefault(x => !string.IsNullOrEmpty(x.PromotionCode));
                            if (promo != null) channelReservation.PMSReservationOffer = promo.PromotionCode;
                        }

                        // Each room type with a code gets its own clone of the stay, held in a
                        // BuildRateInformation keyed by that code; a repeated code in one stay
                        // makes Add throw and the reservation fail with
                        // ChannelReservationsInvalidData. An InvBlockCode prefixes a
                        // group-reservation note to the room's comments. A stay without RoomTypes
                        // fails with ChannelInvalidRoomTypeInformation.
                        listRateReserviations = new Dictionary<string, BuildRateInformation>();
                        // roomStayRoomType:
                        if (roomStay.RoomTypes != null)
                        {
                            // Room types without a code are ignored; when none has a code, the
                            // rooms are created further down from the room rates.
                            foreach (var roomType in roomStay.RoomTypes.Where(x => !string.IsNullOrEmpty(x.RoomTypeCode)))
                            {
                                ChannelReservationInformation roomReservation = channelReservation.CloneChannelReservationInformation();

                                if (!string.IsNullOrEmpty(roomType.InvBlockCode))
                                {
                                    roomReservation.Comments = roomReservation.Comments + "Group reservation: " +
                                                               roomType.InvBlockCode + " " + channelReservation.Comments;
                                }

                                if (roomType.RoomDescription != null && !string.IsNullOrEmpty(roomType.RoomDescription.Name))
                                    roomReservation.ChannelRoomTypeName = roomType.RoomDescription.Name;

                                roomReservation.ChannelRoomTypeCode = roomType.RoomTypeCode;
                                oRate = new BuildRateInformation();
                                oRate.Rese = roomReservation;
                                oRate.RoomCount = 1;

                                listRateReserviations.Add(roomType.RoomTypeCode, oRate);
                            }
                        }
                        else
                        {
                            rese.ErrorCode = ChannelReservationInformation.EError.ChannelInvalidRoomTypeInformation;
                            rese.ErrorMsg = "RoomStay/RoomType tag not found";
                            throw new Exception("RoomStay/RoomType tag not found");
                        }

                        // Rate plans are recorded once per code, the first occurrence deciding the
                        // meal plan; plans without a code are skipped.
                        ratePlanInformationDictionary = new Dictionary<string, AuxRateData>();
                        // ratePlans:
                        if (roomStay.RatePlans != null)
                        {
                            foreach (var ratePlan in roomStay.RatePlans.Where(x => !string.IsNullOrEmpty(x.RatePlanCode)))
                            {
                                string ratePlanDescription = string.Empty;

                                if (!ratePlanInformationDictionary.ContainsKey(ratePlan.RatePlanCode))
                                {
                                    ratePlanInformationDictionary.Add(ratePlan.RatePlanCode, new AuxRateData()
                                    {
                                        RateDescription = ratePlanDescription,
                                        MealPlanInformed = GetRateMealPlanFromOmnibeesMealPlan(ratePlan.MealsIncluded)
                                    });
                                }
                            }
                        }

                        // roomRate:
                        if (roomStay.RoomRates != null)
                        {
                            int counterRoomRate = 1;
                            int priceDivisor = 1;

                            // Room rates must exist and each must name both a rate plan and a room
                            // type, or the stay fails with ChannelReservationsInvalidData. When
                            // RoomRates is absent no daily prices are added here.
                            if ((roomStay.RoomRates.RoomRate != null && roomStay.RoomRates.RoomRate.Any()) && //// ROOM RATE WITH RATEPLAN
                                (!roomStay.RoomRates.RoomRate.Any(x => string.IsNullOrEmpty(x.RatePlanCode))) &&
                                (!roomStay.RoomRates.RoomRate.Any(x => string.IsNullOrEmpty(x.RoomTypeCode))))
                            {
                                /////////////FILL IN MISSING ROOM TYPES IN PACKAGE TO CALCULATE CORRECT PRICES
                                if (!listRateReserviations.Any())
                                {
                                    foreach (var missingRoomTypeCode in roomStay.RoomRates.RoomRate.Where(x => !string.IsNullOrEmpty(x.RoomTypeCode)).Select(x => x.RoomTypeCode).Distinct())
                                    {
                                        ChannelReservationInformation roomReservation = channelReservation.CloneChannelReservationInformation();
                                        roomReservation.ChannelRoomTypeCode = missingRoomTypeCode;
                                        oRate = new BuildRateInformation();
                                        oRate.Rese = roomReservation;
                                        oRate.RoomCount = 1;
                                        listRateReserviations.Add(missingRoomTypeCode, oRate);
                                    }
                                }

                                if (!ratePlanInformationDictionary.Any())
                                {
                                    foreach (var missingRateCode in roomStay.RoomRates.RoomRate.Select(x => x.RatePlanCode).Distinct())
                                    {
                                        ratePlanInformationDictionary.Add(missingRateCode, new AuxRateData { RateDescription = string.Empty });
                                    }
                                }
                                //////////////END FILL IN MISSING SECTION

                                foreach (var rate in roomStay.RoomRates.RoomRate)
                                {
                                    // A rate naming a room type absent from the stay fails with
                                    // ChannelReservationsInvalidData.
                                    listRateReserviations.TryGetValue(rate.RoomTypeCode, out oRate);
                                    if (oRate == null)
                                    {
                                        rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationsInvalidData;
                                        throw new Exception("Invalid room rate data");
                                    }

                                    // The stay's ServiceRPHs are attached once, to the room of the
                                    // first rate processed. Each referenced service is dated at
                                    // that room's check-in for one day and must fit within its
                                    // check-in and check-out: for a two-night stay it covers
                                    // check-in to the next day and passes, but for a stay checking
                                    // out on its check-in day the end falls after check-out and
                                    // fails with ChannelReservationInvalidServiceDate.
                                    if (!appliedByRatePlan && roomStay.ServiceRPHs != null)
                                    {
                                        // rate plan package:
                                        foreach (var serviceRPH in roomStay.ServiceRPHs)
                                        {
                                            ServiceInformation service = null;
                                            dictPackagesServices.TryGetValue(serviceRPH.RPH, out service);
                                            if (service == null)
                                            {
                                                rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidServiceRPH;
                                                throw new Exception("Invalid RPH service");
                                            }

                                            service.Date = oRate.Rese.CheckIn.Date;
                                            service.DaysCount = 1;
                                            if (service.Date == DateTime.MinValue)
                                            {
                                                service.Date = oRate.Rese.CheckIn.Date;
                                                if (service.DaysCount == 0)
                                                {
                                                    service.DaysCount = 1;
                                                }
                                            }

                                            DateTime serviceEndDate = service.Date.Date.AddDays(service.DaysCount);

                                            if (service.Date.Date < oRate.Rese.CheckIn.Date || service.Date.Date > oRate.Rese.CheckOut.Date ||
                                                serviceEndDate.Date < oRate.Rese.CheckIn.Date || serviceEndDate.Date > oRate.Rese.CheckOut.Date)
                                            {
                                                rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidServiceDate;
                                                throw new Exception("Invalid service date");
                                            }

                                            // A missing after-tax price is derived from the
                                            // before-tax one by the stay's after/before ratio:
                                            // before-tax 20 with stay totals 220 after and 200
                                            // before gives 22. When that is not possible, only a
                                            // service included in the rate may stay unpriced.
                                            if (!service.PriceAfterTax.HasValue)
                                            {
                                                if (service.PriceBeforeTax.HasValue && resePriceAfterTaxRoomStay.HasValue &&
                                                    resePriceBeforeTaxRoomStay.HasValue)
                                                    service.PriceAfterTax = Math.Round((resePriceAfterTaxRoomStay.Value * (service.PriceBeforeTax.Value) /
                                                                                         resePriceBeforeTaxRoomStay.Value), service.DecimalPlaces);
                                                else if (!service.IncludedOnRate)
                                                {
                                                    rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidServicePrice;
                                                    rese.ErrorMsg = "Can´t obtain after tax service price";
                                                    throw new Exception("Can´t obtain after tax service price");
                                                }
                                            }

                                            // Removing the service keeps it out of the general
                                            // services attached later; another stay or RPH
                                            // referring to it again fails as an invalid RPH.
                                            oRate.Rese.Services.Add(service);
                                            dictPackagesServices.Remove(serviceRPH.RPH);
                                        }
                                        appliedByRatePlan = true;
                                    }

                                    // A failure reading the rate's dates sets
                                    // ChannelReservationInvalidReservationDate; the dates widen
                                    // the room's MinDate and MaxDate.
                                    DateTime rateEffectiveDate, rateExpireDate;
                                    try
                                    {
                                        rateEffectiveDate = rate.EffectiveDate.Date;
                                        rateExpireDate = rate.ExpireDate.Date;
                                    }
                                    catch (Exception ex)
                                    {
                                        rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidReservationDate;
                                        rese.ErrorMsg = ex.Message;
                                        throw ex;
                                    }

                                    if (rateEffectiveDate < oRate.MinDate) oRate.MinDate = rateEffectiveDate;
                                    if (rateExpireDate > oRate.MaxDate) oRate.MaxDate = rateExpireDate;

                                    RatesInformation rateInfo = null;
                                    if (string.IsNullOrEmpty(rate.RatePlanCode))
                                    {
                                        rese.ErrorCode = ChannelReservationInformation.EError.ChannelInvalidRatePlanInformation;
                                        throw new Exception("Invalid rate plan information");
                                    }
                                    // Each rate plan code gets one RatesInformation per room,
                                    // named by its code and given the meal plan recorded for that
                                    // code; further rates with the same plan reuse it.
                                    oRate.Rese.Rates.TryGetValue(rate.RatePlanCode, out rateInfo);
                                    if (rateInfo == null)
                                    {
                                        rateInfo = new RatesInformation();
                                        oRate.Rese.Rates.Add(rate.RatePlanCode, rateInfo);
                                        rateInfo.ChannelRatePlanCode = rate.RatePlanCode;
                                        rateInfo.ChannelRatePlanName = rate.RatePlanCode;
                                        AuxRateData auxRateData = null;
                                        ratePlanInformationDictionary.TryGetValue(rateInfo.ChannelRatePlanCode, out auxRateData);
                                        if (auxRateData != null && auxRateData.MealPlanInformed.HasValue)
                                        {
                                            rateInfo.NHRatePlanInformedByChannel = auxRateData.MealPlanInformed;
                                        }
                                    }
                                    // Each price entry prices a single night, since both bounds
                                    // come from its EffectiveDate. The after-tax amount is used
                                    // when specified; otherwise the before-tax amount is scaled by
                                    // the stay's after/before ratio, so 90 with stay totals 220
                                    // and 200 gives 99. The night is stored in
                                    // ChannelRoomPriceDate and added to the room's ResePriceValue.
                                    foreach (var priceInfo in rate.Rates)
                                    {
                                        DateTime priceinfoDate, priceInfoDateUpTo;
                                        try
                                        {
                                            priceinfoDate = priceInfo.EffectiveDate.Date;
                                            priceInfoDateUpTo = priceInfo.EffectiveDate.Date;
                                        }
                                        catch (Exception ex)
                                        {
                                            rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidReservationDate;
                                            rese.ErrorMsg = ex.Message;
                                            throw ex;
                                        }

                                        try
                                        {
                                            for (DateTime fecha = priceinfoDate; fecha <= priceInfoDateUpTo; fecha = fecha.AddDays(1))
                                            {
                                                decimal? resePriceValueAux;
                                                try
                                                {
                                                    // AfterTax:
                                                    if (priceInfo.Total != null)
                                                    {

                                                        resePriceValueAux = default(decimal?);
                                                        resePriceDecimalPlaces = (!string.IsNullOrEmpty(priceInfo.Total.DecimalPlaces)) ? int.Parse(priceInfo.Total.DecimalPlaces) : 2;

                                                        if (priceInfo.Total.AmountBeforeTaxSpecified)
                                                            resePriceValueAux = Decimal.Round(priceInfo.Total.AmountBeforeTax / priceDivisor, resePriceDecimalPlaces);
                                                        if (priceInfo.Total.AmountAfterTaxSpecified)
                                                            resePriceValue = Decimal.Round(priceInfo.Total.AmountAfterTax /
                                                                             priceDivisor, resePriceDecimalPlaces);
                                                        else
                                                        {
                                                            if (resePriceValueAux.HasValue && resePriceAfterTaxRoomStay.HasValue &&
                                                                resePriceBeforeTaxRoomStay.HasValue)
                                                                resePriceValue = Decimal.Round((resePriceAfterTaxRoomStay.Value *
                                                                                                resePriceValueAux.Value / resePriceBeforeTaxRoomStay.Value),
                                                                                                resePriceDecimalPlaces);
                                                            else
                                                            {
                                                                rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidPriceReference;
                                                                rese.ErrorMsg = "Can´t obtain after tax price";
                                                                throw new Exception("Can´t obtain after tax price");
                                                            }
                                                        }
                                                    }
                                                    else throw new Exception("Rate total not found");
                                                }
                                                catch (Exception ex)
                                                {
                                                    if (rese.ErrorCode == ChannelReservationInformation.EError.None)
                                                    {
                                                        rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidPriceInformation;
                                                        rese.ErrorMsg = ex.Message;
                                                    }
                                                    throw ex;
                                                }

                                                try
                                                {
                                                    // A second price for the same date on the same room,
                                                    // even from another rate plan, makes Add throw; the
                                                    // message names the day as dd/MM/yyyy.
                                                    oRate.Rese.ChannelRoomPriceDate.Add(fecha, resePriceValue);
                                                }
                                                catch (Exception)
                                                {
                                                    rese.ErrorCode = ChannelReservationInformation.EError.ChannelDuplicatePriceDayInformation;
                                                    rese.ErrorMsg = String.Format("Duplicate price for day {0}", fecha.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture));
                                                    throw new Exception(rese.ErrorMsg);
                                                }
                                                oRate.Rese.ResePriceValue = oRate.Rese.ResePriceValue + resePriceValue;
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            // This handler replaces any code set above, so price,
                                            // missing-total and duplicate-day failures all leave
                                            // with ChannelReservationsInvalidData and the inner
                                            // exception's message.
                                            rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationsInvalidData;
                                            rese.ErrorMsg = ex.Message;
                                            throw ex;
                                        }

                                        // The rate plan also keeps a PriceDate per entry, from and
                                        // to the same date, holding the price just computed.
                                        PriceDate datePrice = new PriceDate();
                                        datePrice.FromDate = priceinfoDate;
                                        datePrice.ToDate = priceInfoDateUpTo;
                                        datePrice.Price = resePriceValue;
                                        rateInfo.Prices.Add(datePrice);
                                    }
                                    counterRoomRate++;
                                }
                            }
                            else
                            {
                                rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationsInvalidData;
                                throw new Exception("Invalid room rate data");
                            }

                        }
                        // Each room's nights, check-out minus check-in with a same-day stay
                        // counting as one, must equal its number of priced days; a three-night
                        // stay needs three distinct dated prices. Rooms are then emitted RoomCount
                        // times and numbered in order across all stays.
                        foreach (var roomRate in listRateReserviations)
                        {
                            int rateCountDays = (!roomRate.Value.Rese.CheckOut.Date.Equals(roomRate.Value.Rese.CheckIn.Date)) ?
                                                (roomRate.Value.Rese.CheckOut.Date - roomRate.Value.Rese.CheckIn.Date).Days : 1;

                            if (rateCountDays != roomRate.Value.Rese.ChannelRoomPriceDate.Count)
                            {
                                rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidPriceInformation;
                                throw new Exception("Invalid room rate data");
                            }

                            for (int i = 0; i < roomRate.Value.RoomCount; i++)
                            {
                                ChannelReservationInformation channelReservation1 = roomRate.Value.Rese.CloneChannelReservationInformation();
                                // Only the first copy takes the package services and payments;
                                // non-included service prices leave the stay remainder and join
                                // both the reconciliation amount and the group total.
                                if (i == 0)
                                {
                                    //THIS IS ASSIGNED HERE BECAUSE A RATE WITH A PLAN SHOULD CONTAIN ALL THE SERVICES SET IN THE PLAN
                                    channelReservation1.ReservationPayments = roomRate.Value.Rese.ReservationPayments;

                                    channelReservation1.Services = roomRate.Value.Rese.Services;

                                    foreach (var service in channelReservation1.Services.Where(x => !x.IncludedOnRate))
                                    {
                                        totalPriceAfterTax = totalPriceAfterTax - service.PriceAfterTax.GetValueOrDefault();
                                        totalAmountToDifferenceInUltima = totalAmountToDifferenceInUltima + service.PriceAfterTax.GetValueOrDefault();
                                        totalPriceAfterTaxRoomStay += service.PriceAfterTax.GetValueOrDefault();
                                    }

                                }
                                // Every copy's room price leaves the stay remainder and joins the
                                // group total. A stay total of 300 with rooms priced 150 and
                                // 149.99 leaves 0.01 to reconcile.
                                totalPriceAfterTax = totalPriceAfterTax - channelReservation1.ResePriceValue;
                                totalPriceAfterTaxRoomStay = totalPriceAfterTaxRoomStay + channelReservation1.ResePriceValue;

                                channelReservation1.ChannelRoomReseCode = (listReservationsAux.Count + 1).ToString();
                                listReservationsAux.Add(channelReservation1);
                                listReseRoom.Add(channelReservation1);
                            }
                        }

                        ChannelReservationInformation tempChannelReservation = null;

                        // A non-zero remainder is reconciled: up to 0.01 either way goes to the
                        // stay's last room through AdjustLastDayOfReservation; a larger one is
                        // spread over the nights when the hotel chooses DistributeDifference and
                        // the stay total is non-zero; otherwise the stay fails with
                        // ChannelInvalidRoomStayPriceInformation. Each adjusted room gets a
                        // comment and a warning.
                        if (totalPriceAfterTax != default(decimal))
                        {
                            Dictionary<DateTime, decimal> dicResePriceDate = null;
                            if (Math.Abs(totalPriceAfterTax) <= (decimal)0.01)
                            {
                                tempChannelReservation = listReseRoom[listReseRoom.Count - 1];
                                AdjustLastDayOfReservation(tempChannelReservation, totalPriceAfterTax);
                                tempChannelReservation.AddDailyAdjustComments("Prices adjusted by integration service");
                                tempChannelReservation.AddWarning(new IntegrationWarning() { Code = ChannelReservationInformation.EError.DailyPricesAdjustedByIntegrationService });

                                // The group total absorbs the same difference, so it agrees with
                                // the stay total again.
                                totalPriceAfterTaxRoomStay = totalPriceAfterTaxRoomStay + totalPriceAfterTax;
                            }
                            else if (_hotel.ActionWhenPriceReservationError == EActionWhenPriceError.DistributeDifference &&
                                     resePriceAfterTaxRoomStay.GetValueOrDefault() != default(decimal))
                            {
                                decimal resePriceValueByDayAfterTaxAuxTotal = default(decimal);
                                // roomsPriceAfterTax below is the stay total less its non-included
                                // package services, the amount the rooms must add up to; roomsRate
                                // and roomsNights are the rooms' current price sum and night
                                // count.
                                decimal roomsRate = listReseRoom.Sum(x => x.ResePriceValue);
                                int roomsNights = listReseRoom.Sum(x => x.ChannelRoomPriceDate.Count);
                                decimal roomsPriceAfterTax = resePriceAfterTaxRoomStay.GetValueOrDefault() - totalAmountToDifferenceInUltima;
                                foreach (ChannelReservationInformation tempRese in listReseRoom)
                                {
                                    dicResePriceDate = new Dictionary<DateTime, decimal>();

                                    // The room's total is rebuilt from the rescaled nights, and
                                    // its price map is replaced once the loop ends.
                                    decimal rate = tempRese.ResePriceValue;
                                    tempRese.ResePriceValue = default(decimal);

                                    foreach (KeyValuePair<DateTime, decimal> z in tempRese.ChannelRoomPriceDate)
                                    {
                                        decimal resePriceValueAux;

                                        // Each night is rescaled in proportion to its share of the
                                        // sum of all rooms of the stay, so the rooms together take
                                        // the stay total less its non-included services. For
                                        // example, nights of 100 and 50 (rate 150) against a stay
                                        // total of 300 become 200 and 100. If the rooms' sum is
                                        // zero, that total is split evenly over all their nights
                                        // instead, which also avoids dividing by zero.
                                        if (roomsRate == default(decimal)) resePriceValueAux = Decimal.Round(roomsPriceAfterTax /
                                                                                                        roomsNights, 2);
                                        else resePriceValueAux = Decimal.Round(roomsPriceAfterTax *
                                                                               z.Value / roomsRate, 2);
                                        resePriceValueByDayAfterTaxAuxTotal += resePriceValueAux;

                                        dicResePriceDate.Add(z.Key, resePriceValueAux);
                                        tempRese.ResePriceValue += resePriceValueAux;

                                        // Each night's change from its old price is added to the
                                        // running group total so that total follows the new
                                        // prices.
                                        resePriceValueAux = resePriceValueAux - z.Value;

                                        totalPriceAfterTaxRoomStay += resePriceValueAux;
                                    }

                                    tempRese.ChannelRoomPriceDate = dicResePriceDate;
                                    tempRese.AddDailyAdjustComments("Prices adjusted by integration service");

                                    tempRese.AddWarning(new IntegrationWarning() { Code = ChannelReservationInformation.EError.DailyPricesAdjustedByIntegrationService });
                                }

                                // Rounding each night to two places can leave a few cents; the
                                // leftover goes to the most recently built room, the last of this
                                // stay. A stay total of 100 over three equal nights gives 33.33
                                // each, 99.99 in all, so 0.01 is added there.
                                if (resePriceValueByDayAfterTaxAuxTotal + totalAmountToDifferenceInUltima != resePriceAfterTaxRoomStay.GetValueOrDefault())
                                {
                                    totalPriceAfterTax = Decimal.Round(resePriceAfterTaxRoomStay.GetValueOrDefault() -
                                                                      (resePriceValueByDayAfterTaxAuxTotal + totalAmountToDifferenceInUltima), 2);
                                    tempChannelReservation = listReservationsAux[listReservationsAux.Count - 1];
                                    AdjustLastDayOfReservation(tempChannelReservation, totalPriceAfterTax);
                                    tempChannelReservation.AddDailyAdjustComments("Prices adjusted by integration service");
                                    tempChannelReservation.AddWarning(new IntegrationWarning() { Code = ChannelReservationInformation.EError.DailyPricesAdjustedByIntegrationService });

                                    totalPriceAfterTaxRoomStay = totalPriceAfterTaxRoomStay + totalPriceAfterTax;
                                }
                            }
                            else
                            {
                                rese.ErrorCode = ChannelReservationInformation.EError.ChannelInvalidRoomStayPriceInformation;
                                throw new Exception("Invalid room stay total price information");
                            }
                        }

                    }
                }
                else
                {
                    rese.ErrorCode = ChannelReservationInformation.EError.ChannelInvalidRoomStayInformation;
                    throw new Exception("Invalid room stay information");
                }

                // Reservation-level payments go only to the first room.
                if (generalPaymentList != null && generalPaymentList.Any())
                {
                    listReservationsAux[0].GeneralReservationPayments = generalPaymentList;
                }

                // Services that no stay referenced through ServiceRPHs become general services of
                // the first room, dated at its check-in for one day. Their non-included prices
                // join the group total, and each must fit inside some room's check-in and
                // check-out, or the reservation fails with ChannelReservationInvalidServiceDate.
                if (dictPackagesServices.Count > 0)
                {
                    bool dayFound = false;

                    listReservationsAux[0].GeneralServices.AddRange(dictPackagesServices.Values);
                    foreach (var servicePackage in dictPackagesServices.Values)
                    {
                        if (!servicePackage.IncludedOnRate)
                            totalPriceAfterTaxRoomStay += servicePackage.PriceAfterTax.GetValueOrDefault();
                        servicePackage.Date = listReservationsAux[0].CheckIn.Date;
                        servicePackage.DaysCount = 1;
                        if (servicePackage.Date == DateTime.MinValue)
                        {
                            servicePackage.Date = listReservationsAux[0].CheckIn.Date;
                            if (servicePackage.DaysCount == 0)
                            {
                                servicePackage.DaysCount = 1;
                            }
                        }

                        dayFound = false;
                        // The one-day window must lie inside a room's stay at both ends; the first
                        // room that contains it ends the search.
                        DateTime daysCountServicePackage = servicePackage.Date.Date.AddDays(servicePackage.DaysCount);
                        foreach (var room in listReservationsAux)
                        {
                            if (servicePackage.Date.Date >= room.CheckIn.Date && servicePackage.Date.Date <= room.CheckOut.Date &&
                                daysCountServicePackage.Date >= room.CheckIn.Date && daysCountServicePackage.Date <= room.CheckOut.Date)
                                dayFound = true;

                            if (dayFound) break;
                        }

                        if (!dayFound)
                        {
                            rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidServiceDate;
                            throw new Exception("Invalid service date");
                        }
                    }
                }

                // The computed group total is compared with the channel's global total; a mismatch
                // fails the reservation when ActionWhenReservationTotalPriceError is NotifyError.
                // Otherwise each room stores the computed total, rounded to the last decimal
                // places read, and a mismatch prefixes a note to its comments.
                if (rese.ChannelGroupTotalPriceAfterTax != totalPriceAfterTaxRoomStay && _hotel.ActionWhenReservationTotalPriceError == EActionWhenTotalPriceError.NotifyError)
                {
                    rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidPriceInformation;
                    rese.ErrorMsg = "Invalid total price information";
                    throw new Exception("Invalid total price information");
                }

                foreach (var roomReservation in listReservationsAux)
                {
                    roomReservation.ChannelGroupTotalPriceAfterTax = Math.Round(totalPriceAfterTaxRoomStay, resePriceDecimalPlaces);
                    if (rese.ChannelGroupTotalPriceAfterTax != totalPriceAfterTaxRoomStay)
                        roomReservation.Comments = "Total price adjusted by integration service " + roomReservation.Comments;
                }

            }
            catch (Exception ex)
            {
                // A specific code set before the throw is kept; otherwise the generic
                // ChannelReservationsInvalidData and the exception message are used. Any rooms
                // built so far are discarded in favour of the template.
                if (rese.ErrorCode == ChannelReservationInformation.EError.None)
                {
                    rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationsInvalidData;
                    rese.ErrorMsg = ex.Message;
                }
                listReservationsAux.Clear();
                listReservationsAux.Add(rese);
            }

            return listReservationsAux;
        }

        /// <summary>
        /// Gives text for the two internal codes 1001 and 1002; any other code returns an empty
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

    }
}
