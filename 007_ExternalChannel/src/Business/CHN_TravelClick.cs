/*
 * Turns a channel's OTA hotel reservation message into ChannelReservationInformation objects and
 * supplies the channel-specific hooks that ChannelImportBase calls.
 * CreateChannelReservationInformation is the entry point for each reservation. It reads the guest,
 * agency, company and group profiles, the services and the room stays, and calls the Build* and
 * Get* helpers to turn each message object into a data object. A template reservation collects the
 * reservation-wide fields and every error code. The template is cloned per room stay, then per
 * room type, then per unit, so each booked unit becomes its own reservation, numbered in order.
 * Nightly prices are checked against each room stay total, and on any failure only the template is
 * returned, carrying its ErrorCode and ErrorMsg.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Globalization;
using System.Xml;
using System.Xml.Serialization;

using ExternalChannel.Data;
using NewCentralApiClient;
using ExternalChannelsCommon;
using TravelClickMessages;
using PMSRatePlans = ExternalChannel.Data.PMSRatePlans;

namespace ExternalChannel.Business
{
    /// <summary>
    /// Abstract, so it is only used through subclasses, which inherit the message-to-reservation
    /// conversion below and the overrides of ChannelImportBase for creator id, response parsing,
    /// conversion checks and internal error texts.
    /// </summary>
    public abstract class CHN_TravelClick : ChannelImportBase
    {
        #region Constants
        
		protected const string CrsConfirmNumber = "e-GDS Reserve";

		/// <summary>
		/// The new modifier marks this instance field as hiding an inherited member of the same
		/// name, so code typed as the base class still reaches the base member while this class and
		/// its subclasses see this string.
		/// </summary>
		protected new string PmsConfirmNumber = "PmsConfirmNumber";

		/// <summary>
		/// ResStatus values compared by GetChannelReservationType; the comparison is an exact,
		/// case-sensitive string match, so any other spelling or casing ends up treated as a
		/// cancellation.
		/// </summary>
		protected const string BOOK = "Commit";
        protected const string MODIFY = "Modify";
        protected const string CANCEL = "Cancelled";

        /// <summary>
        /// Type value that marks, among hotelReservation.UniqueID, the entry whose ID becomes
        /// ChannelReseCode; a reservation with no such entry carrying a non-empty ID is rejected.
        /// </summary>
        protected const string CRSUNIQUEIDTYPE = "14";

        protected const string CRSRESIDSOURCE = "CRS";
        /// <summary>
        /// Of these ResID_Type values, RESIDTYPEGDS and RESIDTYPECHANNEL select the
        /// HotelReservationID whose value becomes ExtranetID; the first entry matching either one
        /// wins, whichever of the two it is.
        /// </summary>
        protected const string RESIDTYPEGDS = "22";
        protected const string RESIDTYPEEZYIELD = "14";
        protected const string RESIDTYPECHANNEL = "13";
        protected const string RESIDTYPECANCEL = "15";

        /// <summary>
        /// Primary booking channel value that, when an agency with a code was read, is replaced by
        /// that agency's code and name as primary code and market origin description.
        /// </summary>
        protected const string SOURCEIHOS = "IHOS";

        /// <summary>
        /// ProfileType1 values used to sort ResGuests profiles: customer profiles become guests,
        /// the company one fills ChannelCompany, and the agency and group ones fill ChannelAgency
        /// and ChannelGroup through the same builder. All comparisons are exact string matches.
        /// </summary>
        protected const string CUSTOMERPROFILETYPE = "1";
        protected const string COMPANYPROFILETYPE = "3";
        protected const string TRAVELAGENCYPROFILETYPE = "4";
        protected const string GROUPPROFILETYPE = "6";

        protected const string GENDERUNKNONW = "Unknonw";
        protected const string GENDERMALE = "Male";
        protected const string GENDERFEMALE = "Female,";

        /// <summary>
        /// PhoneTechType values; the guest and company builders pick the first telephone whose
        /// PhoneTechType equals PHONETECHVOICE, PHONETECHFAX or PHONETECHMOBILE and whose number is
        /// non-empty, ignoring the other types.
        /// </summary>
        protected const string PHONETECHVOICE = "1";
        protected const string PHONETECHDATA = "2";
        protected const string PHONETECHFAX = "3";
        protected const string PHONETECHPAGER = "4";
        protected const string PHONETECHMOBILE = "5";
        protected const string PHONETECHTTY = "6";
        protected const string PHONETECHTELEX = "7";
        protected const string PHONETECHVOICEIP = "8";

        protected const string RESIDTYECRSPERESPONSE = "14";
        protected const string RESIDTYEPMSPERESPONSE = "10";
        
        #endregion

        #region Internal Classes

        /// <summary>
        /// Accumulator for one room type within one room stay: the reservation clone that collects
        /// nightly prices, rate plans and services, the span of rate dates seen, and the unit count
        /// every rate of that room type must repeat.
        /// </summary>
        private class BuildRateInformation
        {
            /// <summary>
            /// Clone of the stay's reservation that receives this room type's prices, rate plans
            /// and services; the per-unit reservations are cloned from it once all rates are read.
            /// </summary>
            public ChannelReservationInformation Rese { get; set; }

            /// <summary>
            /// Starts at DateTime.MaxValue so the first rate's begin date always replaces it;
            /// MaxDate below starts at DateTime.MinValue for the same reason.
            /// </summary>
            private DateTime _minDate = DateTime.MaxValue;
            public DateTime MinDate
            {
                get
                {
                    return this._minDate;
                }
                set
                {
                    this._minDate = value;
                }
            }

            private DateTime _maxDate = DateTime.MinValue;
            public DateTime MaxDate
            {
                get
                {
                    return _maxDate;
                }
                set
                {
                    this._maxDate = value;
                }
            }

            /// <summary>
            /// Units parsed from NumberOfUnits on the first rate of this room type; at the end one
            /// reservation is cloned per unit.
            /// </summary>
            public int RoomCount { get; set; }
        }

        /// <summary>
        /// Per-rate-plan data keyed by RatePlanCode for one room stay; only RateDescription is
        /// filled, with an empty string, so ChannelRatePlanName comes out empty and
        /// ChannelMealPlanCode takes the never-assigned ChannelMealPlan.
        /// </summary>
        private class AuxRateData
        {
            public string RateDescription { get; set; }
            public PMSRatePlans? MealPlanInformed { get; set; }
            public string ChannelMealPlan { get; set; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Passes every argument straight to ChannelImportBase; this class adds no state beyond the
        /// PmsConfirmNumber field.
        /// </summary>
        public CHN_TravelClick(HotelChannel hotel, DateTime dateTimeNow, string lblVersion, string version)
            : base(hotel, dateTimeNow, lblVersion, version)
        { 
        }

        /// <summary>
        /// Creator id reported to the base class for reservations from this channel; it is a fixed
        /// literal, not read from hotel configuration.
        /// </summary>
        protected override string GetCrsCreatorId()
        {
            return "TravelClick";
        }

        /// <summary>
        /// Builds a response object from raw SOAP text; LoadXml throws XmlException on malformed
        /// text, which propagates. Only when HasBodyElements reports false for the envelope and
        /// body element names and the post was a BookingConfirmRQ does it return a new, empty
        /// OTA_HotelResNotifRS; every other case returns null, and no content is read from the XML
        /// itself.
        /// </summary>
        protected override object DeserializeObject(string responseObj, ChannelComunicationBase.EPostType postType)
        {
            XmlDocument soapDoc = new XmlDocument();
            soapDoc.LoadXml(responseObj);
            object retorno = null;
            if (!this.HasBodyElements("soapenv:Envelope", "soapenv:Body", soapDoc))
            {
                if (postType == EPostType.BookingConfirmRQ)
                {
                    retorno = new OTA_HotelResNotifRS();
                }
            }
            return retorno;
        }
        #endregion

        #region Protected Methods
        #region Booking

        /// <summary>
        /// Runs the base checks, then each channel conversion check in a fixed order; each runs
        /// only while ErrorCode is still None, so the first check that sets an error stops the
        /// rest. Services are checked twice, for the per-room Services and for GeneralServices, and
        /// payments only when GeneralReservationPayments is non-empty.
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
                this.CheckGuaranteeConversion(reseObj);
            if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)
                this.CheckServicesConversion(reseObj, reseObj.Services);
            if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)
                this.CheckServicesConversion(reseObj, reseObj.GeneralServices);
            if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)
                this.CheckSpecialRequestsConversion(reseObj);
            if (reseObj.ErrorCode == ChannelReservationInformation.EError.None
                && reseObj.GeneralReservationPayments != null
                && reseObj.GeneralReservationPayments.Any())
                this.CheckPaymentConversion(reseObj, reseObj.GeneralReservationPayments);
        }

        /// <summary>
        /// Formats one transport leg for the guest note, or returns an empty string when ID is
        /// empty or Time is DateTime.MinValue. Date and time use the current culture's short
        /// formats and are joined with no separator between them; transportInfo itself must not be
        /// null.
        /// </summary>
        private string GetTransportInfo(string type, TransportInfoTypeTransportInfo transportInfo)
        {
            string res = string.Empty; 
            if (!string.IsNullOrEmpty(transportInfo.ID) && transportInfo.Time != DateTime.MinValue)
            {
                res = type + " " + transportInfo.Type + " " + transportInfo.ID + " " + transportInfo.Time.ToShortDateString() + transportInfo.Time.ToShortTimeString() ; 
            }
            return res;
        }

        /// <summary>
        /// Returns "ProgramID =&gt; MembershipID", or just the membership id when ProgramID is
        /// empty; ProgramID "P1" with MembershipID "123" gives "P1 =&gt; 123", and an entry with
        /// neither value gives an empty string.
        /// </summary>
        private string GetLoyaltyInfo(CustomerTypeCustLoyalty loyalty)
        {
            string res = string.Empty;
            if (!string.IsNullOrEmpty(loyalty.ProgramID) || !string.IsNullOrEmpty(loyalty.MembershipID))
            {
                res = (!string.IsNullOrEmpty(loyalty.ProgramID) ? loyalty.ProgramID + " => " : string.Empty) + loyalty.MembershipID;
            }
            return res;
        }

        /// <summary>
        /// Flattens one customer address into a labelled line for the guest note. Each part is
        /// added only when its source is present, empty parts are dropped and the rest trimmed and
        /// joined with spaces; the "Billing Address:" label is always there, so the result is never
        /// empty. The state appears twice, code then name under State, and name then code inside
        /// Location.
        /// </summary>
        private string GetBillingAddress(CustomerTypeAddress address)
        {
            string res = string.Empty;
            string address1 = string.Empty;
            string address2 = string.Empty;
            string stateName = string.Empty;
            List<string> resList = new List<string>();

            resList.Add("Billing Address:");

            // Non-empty address lines are trimmed and joined with single spaces; null or empty
            // entries are skipped.
            if (address.AddressLine != null)
            {
                List<string> aux = new List<string>(address.AddressLine);
                address1 = string.Join(" ", aux.Where(x => !string.IsNullOrEmpty(x)).Select(x => x.Trim()));
                resList.Add(!string.IsNullOrEmpty(address1) ? address1 : string.Empty);
            }

            if (address.StateProv != null && !string.IsNullOrEmpty(address.StateProv.StateCode))
            {
                stateName = address.StateProv.StateCode + " " + address.StateProv.Value;
                resList.Add(!string.IsNullOrEmpty(stateName) ? "State: " + stateName : string.Empty);
            }

            if (!string.IsNullOrEmpty(address.PostalCode))
            {
                resList.Add(!string.IsNullOrEmpty(address.PostalCode) ? "PostalCode: " + address.PostalCode.Trim() : string.Empty);
            }

            // Location joins the city with the state name and code; string.Join treats a null name
            // or code as empty, and the final trim and empty filter remove the resulting gaps.
            if (!string.IsNullOrEmpty(address.CityName) || address.StateProv != null)
            {
                List<string> aux = new List<string>();
                aux.Add(address.CityName);
                if (address.StateProv != null)
                    aux.Add(string.Join(" ", new string[] { address.StateProv.Value, address.StateProv.StateCode }));
                address2 = string.Join(" ", aux.Where(x => !string.IsNullOrEmpty(x)).Select(x => x.Trim())); 

                resList.Add(!string.IsNullOrEmpty(address2) ? "Location: " + address2 : string.Empty);
            }

            if (address.CountryName != null)
            {
                resList.Add(!string.IsNullOrEmpty(address.CountryName.Value) ? "Country: " + address.CountryName.Value : string.Empty);
            }
            
            // For line "1 Main St", state code "S1" named "North", postal code "100", city "Town"
            // and country "X", the output is "Billing Address: 1 Main St State: S1 North
            // PostalCode: 100 Location: Town North S1 Country: X".
            res = string.Join(" ", resList.Where(x => !string.IsNullOrEmpty(x)).Select(x => x.Trim()));

            return res;
        }

        /// <summary>
        /// Builds one guest from a ResGuest's customer profiles. Every profile with ProfileType1
        /// equal to CUSTOMERPROFILETYPE and a Customer creates a fresh CustomerInformation, so the
        /// last such profile is returned. Transport, loyalty and billing details go into one
        /// bracketed note in Comments. Returns null with guestError None when nothing qualifies, or
        /// null with ChannelReservationInvalidGuestData when a profile lacks a usable name; once
        /// set, that error stays.
        /// </summary>
        protected new CustomerInformation BuildGuestInformation(ResGuestType resGuest, out ChannelReservationInformation.EError guestError)
        {
            CustomerInformation cust = null;
            guestError = ChannelReservationInformation.EError.None;
            string arrivalInfo = string.Empty;
            string departureInfo = string.Empty;
            string loyaltyInfo = string.Empty;
            string addressInfo = string.Empty;
            string stateInfo = string.Empty;

            if (resGuest.ArrivalTransport != null)
            {
                arrivalInfo = GetTransportInfo(" Arrival transport:", resGuest.ArrivalTransport.TransportInfo);
            }

            if (resGuest.DepartureTransport != null)
            {
                // The departure leg is appended to arrivalInfo after the arrival leg, so both legs
                // appear together in the transport part of the note.
                arrivalInfo += GetTransportInfo(" Departure transport:", resGuest.DepartureTransport.TransportInfo);
            }


            if (resGuest.Profiles != null)
            {
                foreach (ProfilesTypeProfileInfo profile in resGuest.Profiles)
                {
                    if (profile.Profile != null)
                    {
                        if (profile.Profile.Customer != null && profile.Profile.ProfileType1 == CUSTOMERPROFILETYPE)
                        {
                            cust = new CustomerInformation();
                            if (profile.Profile.Customer.PersonName != null && profile.Profile.Customer.PersonName[0] != null)
                            {
                                if (profile.Profile.Customer.PersonName[0].GivenName != null)
                                {
                                    // Each given name is appended with a trailing space, so "A"
                                    // and "B" give "A B " with the final space kept in GuestName.
                                    foreach (string nameInfo in profile.Profile.Customer.PersonName[0].GivenName)
                                        cust.GuestName += nameInfo + " ";
                                }
                                // Surname and given name fall back on each other, so the
                                // empty-name check further down fails only when both are missing
                                // or PersonName is absent.
                                cust.GuestLastName = !string.IsNullOrEmpty(profile.Profile.Customer.PersonName[0].Surname) ? profile.Profile.Customer.PersonName[0].Surname : cust.GuestName;
                                if (string.IsNullOrEmpty(cust.GuestName))
                                    cust.GuestName = cust.GuestLastName;

                                // Only the first NamePrefix is kept; a null or empty prefix array
                                // gives an empty string.
                                cust.ChannelNamePrefix = (profile.Profile.Customer.PersonName[0].NamePrefix != null && profile.Profile.Customer.PersonName[0].NamePrefix.Length > 0) ? profile.Profile.Customer.PersonName[0].NamePrefix[0] : string.Empty;
                            }
                            
                            // Voice, fax and mobile each take the first telephone of that
                            // PhoneTechType with a non-empty number; entries of other tech types
                            // are ignored.
                            if (profile.Profile.Customer.Telephone != null && profile.Profile.Customer.Telephone.Any(x => !string.IsNullOrEmpty(x.PhoneNumber) && !string.IsNullOrEmpty(x.PhoneTechType) && x.PhoneTechType == PHONETECHVOICE))
                                cust.Telephone = profile.Profile.Customer.Telephone.First(x => !string.IsNullOrEmpty(x.PhoneNumber) && !string.IsNullOrEmpty(x.PhoneTechType) && x.PhoneTechType == PHONETECHVOICE).PhoneNumber;

                            if (profile.Profile.Customer.Telephone != null && profile.Profile.Customer.Telephone.Any(x => !string.IsNullOrEmpty(x.PhoneNumber) && !string.IsNullOrEmpty(x.PhoneTechType) && x.PhoneTechType == PHONETECHFAX))
                                cust.Fax = profile.Profile.Customer.Telephone.First(x => !string.IsNullOrEmpty(x.PhoneNumber) && !string.IsNullOrEmpty(x.PhoneTechType) && x.PhoneTechType == PHONETECHFAX).PhoneNumber;

                            if (profile.Profile.Customer.Telephone != null && profile.Profile.Customer.Telephone.Any(x => !string.IsNullOrEmpty(x.PhoneNumber) && !string.IsNullOrEmpty(x.PhoneTechType) && x.PhoneTechType == PHONETECHMOBILE))
                                cust.CellPhone = profile.Profile.Customer.Telephone.First(x => !string.IsNullOrEmpty(x.PhoneNumber) && !string.IsNullOrEmpty(x.PhoneTechType) && x.PhoneTechType == PHONETECHMOBILE).PhoneNumber;

                            if (profile.Profile.Customer.Email != null && profile.Profile.Customer.Email.Any(x => !string.IsNullOrEmpty(x.Value)))
                            {
                                // All non-empty emails are trimmed and joined with ";", so two
                                // emails give "first;second" in a single field.
                                cust.Email = string.Join(";", profile.Profile.Customer.Email.Where(x => !string.IsNullOrEmpty(x.Value)).Select(x => x.Value.Trim()));
                            }

                            if (profile.Profile.Customer.Address != null)
                            {
                                // Only the first address of Type "2" becomes the billing note and
                                // only the first of Type "1" fills the customer's own address
                                // fields; addresses of any other Type are ignored.
                                CustomerTypeAddress mainAddress = profile.Profile.Customer.Address.FirstOrDefault(x => x.Type == "2");
                                if (mainAddress != null)
                                    addressInfo = GetBillingAddress(mainAddress);

                                CustomerTypeAddress address2 = profile.Profile.Customer.Address.FirstOrDefault(x => x.Type == "1");
                                if (address2 != null)
                                {
                                    if (address2.CompanyName != null)
                                        cust.Company = address2.CompanyName.Value;
                                    if (address2.AddressLine != null)
                                    {
                                        List<string> aux = new List<string>(address2.AddressLine);
                                        cust.Address = string.Join(" ", aux.Where(x => !string.IsNullOrEmpty(x)).Select(x => x.Trim()));
                                    }
                                    if (!string.IsNullOrEmpty(address2.PostalCode))
                                        cust.PostalCode = !string.IsNullOrEmpty(address2.PostalCode) ? address2.PostalCode.Trim() : string.Empty;
                                    // Location is built the same way as in GetBillingAddress:
                                    // city, then state name and code, with empty parts dropped.
                                    if (!string.IsNullOrEmpty(address2.CityName) || address2.StateProv != null)
                                    {
                                        List<string> aux = new List<string>();
                                        aux.Add(address2.CityName);
                                        if (address2.StateProv != null)
                                            aux.Add(string.Join(" ", new string[] { address2.StateProv.Value, address2.StateProv.StateCode }));
                                        cust.Location = string.Join(" ", aux.Where(x => !string.IsNullOrEmpty(x)).Select(x => x.Trim())); 
                                    }
                                    // State is the state code followed by its name, set only when
                                    // a state code is present.
                                    if (address2.StateProv != null && !string.IsNullOrEmpty(address2.StateProv.StateCode))
                                        cust.State = address2.StateProv.StateCode + " " + address2.StateProv.Value;
                                    if (address2.CountryName != null)
                                    {
                                        // ChannelCountryCode takes the country name text while
                                        // NhCountryCode takes the upper-cased country code, or an
                                        // empty string when the code is missing.
                                        cust.ChannelCountryCode = address2.CountryName.Value;
                                        cust.NhCountryCode = !string.IsNullOrEmpty(address2.CountryName.Code) ? address2.CountryName.Code.ToUpper() : string.Empty;
                                    }
                                }
                            }
                            if (profile.Profile.Customer.CustLoyalty != null)
                            {
                                // Each loyalty entry is appended after a space, so loyaltyInfo is
                                // non-empty as soon as CustLoyalty has any entry, even one that
                                // yields empty text.
                                foreach (CustomerTypeCustLoyalty custLoyalty in profile.Profile.Customer.CustLoyalty)
                                    loyaltyInfo = loyaltyInfo + " " + GetLoyaltyInfo(custLoyalty);
                            }
                            // PrimaryIndicator is copied only when the message flags it as
                            // specified; otherwise the property keeps its default.
                            if (resGuest.PrimaryIndicatorSpecified)
                                cust.PrimaryIndicator = resGuest.PrimaryIndicator;
                            if (String.IsNullOrEmpty(cust.GuestName) || String.IsNullOrEmpty(cust.GuestLastName))
                            {
                                guestError = ChannelReservationInformation.EError.ChannelReservationInvalidGuestData;
                                cust = null;
                            }
                        }
                    }
                }
            }

            if (cust != null)
            {
                // The note is added only when some detail was gathered; for GuestName "A " and
                // GuestLastName "B" with loyalty " P1 => 123" it appends "(A  B  Loyalty
                // information:  P1 => 123; ) " to any existing Comments.
                if (!string.IsNullOrEmpty(arrivalInfo) || !string.IsNullOrEmpty(loyaltyInfo) || !string.IsNullOrEmpty(addressInfo) || !string.IsNullOrEmpty(departureInfo) || !string.IsNullOrEmpty(stateInfo))
                    cust.Comments += "(" + cust.GuestName + " " + cust.GuestLastName + " " +
                        (!string.IsNullOrEmpty(arrivalInfo) ? arrivalInfo + "; " : string.Empty) +
                        (!string.IsNullOrEmpty(loyaltyInfo) ? " Loyalty information: " + loyaltyInfo + "; " : string.Empty) +
                        (!string.IsNullOrEmpty(addressInfo) ? addressInfo + "; " : string.Empty) +
                        (!string.IsNullOrEmpty(departureInfo) ? departureInfo + "; " : string.Empty) +
                        (!string.IsNullOrEmpty(stateInfo) ? stateInfo + "; " : string.Empty) + ") ";
            }
            return cust;
        }

        /// <summary>
        /// Reads an agency or group profile: the first UniqueID gives Code and CodeContext, the
        /// first non-empty company name gives Name, the first voice phone and all emails follow,
        /// and the first address gives the location fields. Any exception makes it return null
        /// while guestError stays None, so callers see no error and store null; a null CompanyInfo
        /// reaches that path at the telephone check.
        /// </summary>
        protected CompanyInformation BuildTravelAgencyGroupInformation(ProfilesTypeProfileInfo profileInfo, out ChannelReservationInformation.EError guestError)
        {
            CompanyInformation groupInfo = new CompanyInformation();
            guestError = ChannelReservationInformation.EError.None;

            try
            {
                if (profileInfo.UniqueID != null && profileInfo.UniqueID.Any())
                {
                    UniqueID_Type uniqueId = profileInfo.UniqueID.First();
                    groupInfo.Code = uniqueId.ID;
                    groupInfo.CodeContext = uniqueId.ID_Context;
                }
                if (profileInfo.Profile.CompanyInfo != null
                    && profileInfo.Profile.CompanyInfo.CompanyName != null
                    && profileInfo.Profile.CompanyInfo.CompanyName.Any(x => !string.IsNullOrEmpty(x.Value)))
                {
                    CompanyNameType compName = profileInfo.Profile.CompanyInfo.CompanyName.First(x => !string.IsNullOrEmpty(x.Value));
                    groupInfo.Name = compName.Value;
                }
                if (profileInfo.Profile.CompanyInfo.TelephoneInfo != null
                    && profileInfo.Profile.CompanyInfo.TelephoneInfo.Any(x => !string.IsNullOrEmpty(x.PhoneNumber) && !string.IsNullOrEmpty(x.PhoneTechType) && x.PhoneTechType == PHONETECHVOICE))
                    groupInfo.Telephone = profileInfo.Profile.CompanyInfo.TelephoneInfo.First(x => !string.IsNullOrEmpty(x.PhoneNumber) && !string.IsNullOrEmpty(x.PhoneTechType) && x.PhoneTechType == PHONETECHVOICE).PhoneNumber;
                if (profileInfo.Profile.CompanyInfo.Email != null && profileInfo.Profile.CompanyInfo.Email.Any(x => !string.IsNullOrEmpty(x.Value)))
                {
                    groupInfo.Email = string.Join(";", profileInfo.Profile.CompanyInfo.Email.Where(x => !string.IsNullOrEmpty(x.Value)).Select(x => x.Value.Trim()));
                }
                if (profileInfo.Profile.CompanyInfo.AddressInfo != null
                    && profileInfo.Profile.CompanyInfo.AddressInfo.Any())
                {
                    CompanyInfoTypeAddressInfo mainAddress = profileInfo.Profile.CompanyInfo.AddressInfo.FirstOrDefault();
                    if (mainAddress != null)
                    {
                        if (mainAddress.AddressLine != null)
                        {
                            List<string> aux = new List<string>(mainAddress.AddressLine);
                            groupInfo.Address = string.Join(" ", aux.Where(x => !string.IsNullOrEmpty(x)).Select(x => x.Trim()));
                        }
                        groupInfo.City = !string.IsNullOrEmpty(mainAddress.CityName) ? mainAddress.CityName.Trim() : null;
                        groupInfo.PostalCode = !string.IsNullOrEmpty(mainAddress.PostalCode) ? mainAddress.PostalCode.Trim() : null;
                        if (mainAddress.StateProv != null)
                            groupInfo.State = !string.IsNullOrEmpty(mainAddress.StateProv.StateCode) ? mainAddress.StateProv.StateCode.Trim() : null;
                        if (mainAddress.CountryName != null)
                        {
                            // A country code, when present, fills both ChannelCountryCode and
                            // NhCountryCode; otherwise the country name text fills both.
                            if (!string.IsNullOrEmpty(mainAddress.CountryName.Code))
                            {
                                groupInfo.ChannelCountryCode = mainAddress.CountryName.Code;
                                groupInfo.NhCountryCode = mainAddress.CountryName.Code;
                            }
                            else
                            {
                                groupInfo.ChannelCountryCode = mainAddress.CountryName.Value;
                                groupInfo.NhCountryCode = mainAddress.CountryName.Value;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                groupInfo = null;
            }
            return groupInfo;
        }

        /// <summary>
        /// Same reading as BuildTravelAgencyGroupInformation, used for the company profile: first
        /// UniqueID, first non-empty name, first voice phone, all emails joined by ";" and the
        /// first address. Exceptions likewise yield null with guestError left None.
        /// </summary>
        protected CompanyInformation BuildCompanyInformation(ProfilesTypeProfileInfo profileInfo, out ChannelReservationInformation.EError guestError)
        {
            CompanyInformation compInfo = new CompanyInformation();
            guestError = ChannelReservationInformation.EError.None;

            try
            {
                if (profileInfo.UniqueID != null && profileInfo.UniqueID.Any())
                {
                    UniqueID_Type uniqueId = profileInfo.UniqueID.First();
                    compInfo.Code = uniqueId.ID;
                    compInfo.CodeContext = uniqueId.ID_Context;
                }
                if (profileInfo.Profile.CompanyInfo != null
                    && profileInfo.Profile.CompanyInfo.CompanyName != null
                    && profileInfo.Profile.CompanyInfo.CompanyName.Any(x => !string.IsNullOrEmpty(x.Value)))
                {
                    CompanyNameType compName = profileInfo.Profile.CompanyInfo.CompanyName.First(x => !string.IsNullOrEmpty(x.Value));
                    compInfo.Name = compName.Value;
                }
                if (profileInfo.Profile.CompanyInfo.TelephoneInfo != null
                    && profileInfo.Profile.CompanyInfo.TelephoneInfo.Any(x => !string.IsNullOrEmpty(x.PhoneNumber) && !string.IsNullOrEmpty(x.PhoneTechType) && x.PhoneTechType == PHONETECHVOICE))
                    compInfo.Telephone = profileInfo.Profile.CompanyInfo.TelephoneInfo.First(x => !string.IsNullOrEmpty(x.PhoneNumber) && !string.IsNullOrEmpty(x.PhoneTechType) && x.PhoneTechType == PHONETECHVOICE).PhoneNumber;
                if (profileInfo.Profile.CompanyInfo.Email != null && profileInfo.Profile.CompanyInfo.Email.Any(x => !string.IsNullOrEmpty(x.Value)))
                {
                    compInfo.Email = string.Join(";", profileInfo.Profile.CompanyInfo.Email.Where(x => !string.IsNullOrEmpty(x.Value)).Select(x => x.Value.Trim()));
                }
                if (profileInfo.Profile.CompanyInfo.AddressInfo != null
                    && profileInfo.Profile.CompanyInfo.AddressInfo.Any())
                {
                    CompanyInfoTypeAddressInfo mainAddress = profileInfo.Profile.CompanyInfo.AddressInfo.FirstOrDefault();
                    if (mainAddress != null)
                    {
                        if (mainAddress.AddressLine != null)
                        {
                            List<string> aux = new List<string>(mainAddress.AddressLine);
                            compInfo.Address = string.Join(" ", aux.Where(x => !string.IsNullOrEmpty(x)).Select(x => x.Trim()));
                        }
                        compInfo.City = !string.IsNullOrEmpty(mainAddress.CityName) ? mainAddress.CityName.Trim() : null;
                        compInfo.PostalCode = !string.IsNullOrEmpty(mainAddress.PostalCode) ? mainAddress.PostalCode.Trim() : null;
                        if (mainAddress.StateProv != null)
                            compInfo.State = !string.IsNullOrEmpty(mainAddress.StateProv.StateCode) ? mainAddress.StateProv.StateCode.Trim() : null;
                        if (mainAddress.CountryName != null)
                        {
                            // As in the agency builder, a country code is preferred for both
                            // country fields and the country name text is used only when the code
                            // is empty.
                            if (!string.IsNullOrEmpty(mainAddress.CountryName.Code))
                            {
                                compInfo.ChannelCountryCode = mainAddress.CountryName.Code;
                                compInfo.NhCountryCode = mainAddress.CountryName.Code;
                            }
                            else
                            {
                                compInfo.ChannelCountryCode = mainAddress.CountryName.Value;
                                compInfo.NhCountryCode = mainAddress.CountryName.Value;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                compInfo = null;
            }
            return compInfo;
        }

        /// <summary>
        /// Commit and Book count as a confirmed booking and Modify as a modification. Any other
        /// status is treated as a cancellation.
        /// </summary>
        protected ExternalChannelsCommon.EReseType GetChannelReservationType(HotelReservationsTypeHotelReservation hotelReservation)
        {
            ExternalChannelsCommon.EReseType res = ExternalChannelsCommon.EReseType.New;
            if (hotelReservation.ResStatus == BOOK || hotelReservation.ResStatus == TransactionActionType.Book.ToString())
                res = ExternalChannelsCommon.EReseType.New;
            else if (hotelReservation.ResStatus == MODIFY)
                res = ExternalChannelsCommon.EReseType.Modified;
            else
                res = ExternalChannelsCommon.EReseType.Cancelled;
            return res;
        }

        /// <summary>
        /// Copies a guarantee's code and the first non-empty formatted text of its first non-null
        /// description paragraph onto rese; fields stay untouched when the source is empty.
        /// CreateChannelReservationInformation applies the same reading inline to each room stay's
        /// clone.
        /// </summary>
        protected void GetGuaranteeInformation(GuaranteeType channelGuarantee, ChannelReservationInformation rese)
        {
            if (!string.IsNullOrEmpty(channelGuarantee.GuaranteeCode))
                rese.ChannelGuaranteeCode = channelGuarantee.GuaranteeCode;
            if (channelGuarantee.GuaranteeDescription != null)
            {
                ParagraphType par = channelGuarantee.GuaranteeDescription.FirstOrDefault(x => x != null);
                if (par != null)
                {
                    FormattedTextTextType txtType = (FormattedTextTextType)par.Items.FirstOrDefault(x => x is FormattedTextTextType);
                    if (txtType != null && !string.IsNullOrEmpty(txtType.Value))
                        rese.ChannelGuaranteeName = txtType.Value;
                }
            }
        }

        /// <summary>
        /// Returns the first meal plan code, or an empty string when the meal block or its code
        /// list is null or empty.
        /// </summary>
        private string GetIdisoRateMealPlan(RatePlanTypeMealsIncluded channelMealPlan)
        {
            string res = (channelMealPlan != null && channelMealPlan.MealPlanCodes != null && channelMealPlan.MealPlanCodes.Any()) ? channelMealPlan.MealPlanCodes[0] : string.Empty;
            return res;
        }

        /// <summary>
        /// Joins the comment's non-empty formatted texts, each after a space, behind the comment
        /// Name and a colon; a Title comment with texts "Spa" and "Day" gives "Title: Spa Day", and
        /// one with no text gives an empty string.
        /// </summary>
        private string GetServiceComment(CommentTypeComment comment)
        {
            string res = string.Empty;

            foreach (FormattedTextTextType txt in comment.Items.Where(x => x is FormattedTextTextType))
                res += !string.IsNullOrEmpty(txt.Value) ? " " + txt.Value : string.Empty;

            res = !string.IsNullOrEmpty(res) ? comment.Name + ":" + res : string.Empty;

            return res;
        }

        /// <summary>
        /// Converts one channel service into a ServiceInformation whose Comments line summarises
        /// description, quantity, pricing type, dates and guest counts. Quantity and DaysCount are
        /// always set to 1; the channel's Quantity text only appears in Comments. Any exception,
        /// such as an unparsable DecimalPlaces or null ServiceDetails, returns null with
        /// ChannelReservationInvalidServiceInformation.
        /// </summary>
        private ServiceInformation BuildService(ServiceType channelService, out ChannelReservationInformation.EError error)
        {
            ServiceInformation servicehInfo = new ServiceInformation();
            error = ChannelReservationInformation.EError.None;
            try
            {
                servicehInfo.RPH = !string.IsNullOrEmpty(channelService.ServiceRPH) ? channelService.ServiceRPH : string.Empty;
                servicehInfo.ChannelServiceCode = channelService.ServiceInventoryCode;
                // Counts as included in the rate only when Inclusive is both specified and true.
                servicehInfo.IncludedOnRate = (channelService.InclusiveSpecified && channelService.Inclusive);

                // The first Price entry with a Total supplies the amounts, rounded to its
                // DecimalPlaces, or to 2 places when none is given.
                if (channelService.Price != null && channelService.Price.Any(x => x.Total != null))
                {
                    TotalType priceInfo = channelService.Price.FirstOrDefault(x => x.Total != null).Total;
                    servicehInfo.DecimalPlaces = !string.IsNullOrEmpty(priceInfo.DecimalPlaces) ? int.Parse(priceInfo.DecimalPlaces) : 2;
                    // An amount not flagged as specified leaves that price unset, so a Total
                    // specifying neither leaves both unset and the caller rejects the service;
                    // with no priced Total at all, the else branch sets PriceAfterTax to 0 so the
                    // service passes that check.
                    if (priceInfo.AmountBeforeTaxSpecified)
                        servicehInfo.PriceBeforeTax = Math.Round(priceInfo.AmountBeforeTax, servicehInfo.DecimalPlaces);
                    if (priceInfo.AmountAfterTaxSpecified)
                        servicehInfo.PriceAfterTax = Math.Round(priceInfo.AmountAfterTax, servicehInfo.DecimalPlaces);
                }
                else
                    servicehInfo.PriceAfterTax = 0;

                string comments = string.Empty;
                string timeSpan = string.Empty;
                string gCounts = string.Empty;
                string quantity = string.Empty;
                quantity = channelService.Quantity;
                servicehInfo.Quantity = 1;
                servicehInfo.DaysCount = 1;
                string priceType = string.Empty;

                // The pricing type is the enum member's name, used only as a label in Comments.
                priceType = channelService.ServicePricingTypeSpecified ? channelService.ServicePricingType.ToString() : string.Empty;

                if (channelService.ServiceDetails.Comments != null && channelService.ServiceDetails.Comments.Length > 0)
                {
                    string commentAux = string.Empty;
                    // Only comments named Description, Title or Category are used, in message
                    // order, each non-empty one added after a space.
                    foreach (CommentTypeComment comment in channelService.ServiceDetails.Comments.Where(x => x.Name == "Description" || x.Name == "Title" || x.Name == "Category"))
                    {
                        commentAux = GetServiceComment(comment);
                        comments += !string.IsNullOrEmpty(commentAux) ? " " + commentAux : string.Empty;
                    }
                }

                // The service Date becomes the start day of its time span, and Dates shows start
                // and end as yyyy-MM-dd with the invariant culture, regardless of server culture.
                if (channelService.ServiceDetails.TimeSpan != null)
                {
                    servicehInfo.Date = channelService.ServiceDetails.TimeSpan.Start.Date;
                    timeSpan = channelService.ServiceDetails.TimeSpan.Start.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + " - " + channelService.ServiceDetails.TimeSpan.End.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                }

                int count = 0;
                if (channelService.ServiceDetails.GuestCounts != null
                    && channelService.ServiceDetails.GuestCounts.GuestCount != null && channelService.ServiceDetails.GuestCounts.GuestCount.Any())
                {
                    int adultsCount = 0;
                    foreach (GuestCountTypeGuestCount guestCount in channelService.ServiceDetails.GuestCounts.GuestCount.Where(x => x.AgeQualifyingCode == AdultCode))
                    {
                        count = 1;
                        // int.TryParse sets count to 0 when parsing fails, so an unreadable Count
                        // adds 0 to the total rather than 1.
                        int.TryParse(guestCount.Count, out count);
                        adultsCount += count;
                    }

                    int childCount = 0;
                    foreach (GuestCountTypeGuestCount guestCount in channelService.ServiceDetails.GuestCounts.GuestCount.Where(x => x.AgeQualifyingCode == ChildCode))
                    {
                        count = 1;
                        int.TryParse(guestCount.Count, out count);
                        childCount += count;
                    }
                    // Zero counts are left out; 2 adults alone give "2 Adults" after the trim, and
                    // 2 adults with 1 child give "2 Adults  1 Childs".
                    gCounts = (adultsCount > 0 ? adultsCount.ToString() + " Adults " : string.Empty) + (childCount > 0 ? " " + childCount.ToString() + " Childs" : string.Empty);
                    gCounts = gCounts.Trim();
                }

                List<string> resList = new List<string>();
                resList.Add(comments);
                resList.Add(!string.IsNullOrEmpty(quantity) ? "Quantity: " + quantity : string.Empty);
                resList.Add(!string.IsNullOrEmpty(priceType) ? "Apply: " + priceType : string.Empty);
                resList.Add(!string.IsNullOrEmpty(timeSpan) ? "Dates: " + timeSpan : string.Empty);
                resList.Add(!string.IsNullOrEmpty(gCounts) ? "Guests: " + gCounts : string.Empty);

                // Empty parts are dropped and the rest trimmed and joined with spaces, for example
                // "Title: Spa Quantity: 2 Guests: 2 Adults".
                servicehInfo.Comments = string.Join(" ", resList.Where(x => !string.IsNullOrEmpty(x)).Select(x => x.Trim()));
            }
            catch (Exception)
            {
                error = ChannelReservationInformation.EError.ChannelReservationInvalidServiceInformation;
                servicehInfo = null;
            }
            return servicehInfo;
        }

        /// <summary>
        /// Turns deposit entries into payments: only entries whose AmountPercent has a specified
        /// amount above zero are used, one ReservationPayment each with amount and currency copied.
        /// The type label defaults to "BankAcct"; a direct bill among the accepted payments takes
        /// precedence over a card. Returns an empty list when nothing qualifies, and null with an
        /// error code when anything throws, including a card rejected by
        /// BuildCreditCardInformation.
        /// </summary>
        protected virtual List<ReservationPayment> BuildReservationPayments(RequiredPaymentsTypeGuaranteePayment[] depositPayments, out ChannelReservationInformation.EError paymentError)
        {
            paymentError = ChannelReservationInformation.EError.None;
            ReservationPayment payment = null;
            List<ReservationPayment> payments = new List<ReservationPayment>();

            try
            {
                
                if (depositPayments != null && depositPayments.Any(x => x.AmountPercent != null && x.AmountPercent.AmountSpecified && x.AmountPercent.Amount > 0))
                {
                    foreach (RequiredPaymentsTypeGuaranteePayment depositPayment in depositPayments.Where(x => x.AmountPercent != null && x.AmountPercent.AmountSpecified && x.AmountPercent.Amount > 0))
                    {
                        payment = new ReservationPayment();
                        payments.Add(payment);
                        payment.ChannelPaymentType = "BankAcct";
                        payment.PaymentValue = depositPayment.AmountPercent.Amount;
                        payment.ChannelCurrency = depositPayment.AmountPercent.CurrencyCode;

                        if (depositPayment.AcceptedPayments != null && depositPayment.AcceptedPayments.Any(x => x.Item != null))
                        {
                            if (depositPayment.AcceptedPayments.Any(x => x.Item != null && x.Item is DirectBillType))
                            {
                                payment.ChannelPaymentType = "DirectBill";
                                payment.PaymentType = EPaymentType.DirectBill;
                                payment.ChannelPaymentReference = ((DirectBillType)depositPayment.AcceptedPayments.FirstOrDefault(x => x.Item != null && x.Item is DirectBillType).Item).DirectBill_ID;
                            }
                            else if (depositPayment.AcceptedPayments.Any(x => x.Item != null && x.Item is PaymentCardType))
                            {
                                payment.ChannelPaymentType = "PaymentCard";
                                payment.PaymentType = EPaymentType.PaymentCard;
                                PaymentCardType creditCard = (PaymentCardType)depositPayment.AcceptedPayments.FirstOrDefault(x => x.Item != null && x.Item is PaymentCardType).Item;
                                // Card details are attached only when both CardCode and CardNumber
                                // are non-empty; otherwise the payment keeps the PaymentCard type
                                // without a card.
                                if (!string.IsNullOrEmpty(creditCard.CardCode) && !string.IsNullOrEmpty(creditCard.CardNumber))
                                {
                                    payment.CreditCardInformation = this.BuildCreditCardInformation(creditCard);
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
                paymentError = ChannelReservationInformation.EError.ChannelReservationInvalidServiceInformation;
                payments = null;
            }

            return payments;
        }

        /// <summary>
        /// Copies card code, number, holder name and SeriesCode, and turns ExpireDate into the last
        /// day of its month. An empty CardNumber throws and the exception is passed on to the
        /// caller rather than returning null; an unreadable expiry only sets
        /// CreditCardExpirationDate to null and keeps the card.
        /// </summary>
        protected CreditCardInformation BuildCreditCardInformation(PaymentCardType channelCreditCard)
        {
            CreditCardInformation creditCard = new CreditCardInformation();
            try
            {
                creditCard.ChannelCreditCardCode = channelCreditCard.CardCode;
                creditCard.CreditCardNumber = channelCreditCard.CardNumber;
                if (string.IsNullOrEmpty(channelCreditCard.CardNumber))
                    throw new Exception("Invalid credit card information");
                creditCard.CreditCardName = channelCreditCard.CardHolderName;
                creditCard.CreditCardCvc = channelCreditCard.SeriesCode;
                try
                {
                    // ExpireDate is read as a two-digit month followed by a two-digit year, the
                    // year always placed in 2000 to 2099; first of the month plus one month minus
                    // one day gives the month's last day, so month 2 of a non-leap year gives day
                    // 28. A short string, non-digits or a month outside 1 to 12 throw into the
                    // inner catch.
                    int month = int.Parse(channelCreditCard.ExpireDate.Substring(0, 2));
                    int year = 2000 + int.Parse(channelCreditCard.ExpireDate.Substring(2, 2));
                    DateTime expirationDate = new DateTime(year, month, 1);
                    expirationDate = expirationDate.AddMonths(1);
                    expirationDate = expirationDate.AddDays(-1);
                    creditCard.CreditCardExpirationDate = expirationDate.Date;
                }
                catch
                {
                    creditCard.CreditCardExpirationDate = null;
                }
            }
            catch (Exception ex)
            {
                creditCard = null;
                throw ex;
            }
            return creditCard;
        }

        /// <summary>
        /// Picks the after-tax price of one rate. When GeneralPriceType is BeforeTax,
        /// AmountBeforeTax is returned as is, without checking its Specified flag. Otherwise a
        /// specified AmountAfterTax wins; failing that, the before-tax amount is scaled by the
        /// stay's after/before ratio, so stay totals 220 and 200 turn a 100 rate into 110.00.
        /// Without the needed values it returns null, which the caller treats as an error.
        /// </summary>
        private decimal? GetRateAfterTax(ChannelReservationInformation channelReservationInformation, TotalType priceInformation, decimal? roomStayAfterTax, decimal ? roomStayBeforeTax)
        {
            decimal? result = null;
            int decimalPlaces = !string.IsNullOrEmpty(priceInformation.DecimalPlaces) ? int.Parse(priceInformation.DecimalPlaces) : 2;

            if (this.GeneralPriceType == EPriceType.BeforeTax)
                return priceInformation.AmountBeforeTax;
            else if (priceInformation.AmountAfterTaxSpecified)
                return priceInformation.AmountAfterTax;
            else
            {
                if (priceInformation.AmountBeforeTaxSpecified && roomStayAfterTax.HasValue && roomStayBeforeTax.HasValue)
                    result = Decimal.Round(roomStayAfterTax.Value * priceInformation.AmountBeforeTax / roomStayBeforeTax.Value, decimalPlaces);

                return result;
            }
        }

        /// <summary>
        /// Builds one room stay comment: ARRIVAL_INFO and SERVICE names get a readable prefix,
        /// other names none, followed by the non-empty texts trimmed and joined with spaces; a
        /// SERVICE comment with texts "Spa" and "Dinner" gives "Services: Spa Dinner".
        /// </summary>
        private string GetSpecificComment(CommentTypeComment comment)
        {
            string res = string.Empty;

            if (comment.Name == "ARRIVAL_INFO")
                res = "Arrival information: ";
            else if (comment.Name == "SERVICE")
                res = "Services: ";
            res += string.Join(" ", comment.Items.Where(x => x is FormattedTextTextType && !string.IsNullOrEmpty(((FormattedTextTextType)x).Value)).Select(x => ((FormattedTextTextType)x).Value.Trim()));
            return res;
        }

        /// <summary>
        /// Converts one reservation message. Reservation-wide data goes into the template rese;
        /// each room stay clones it, each room type in the stay clones that again, and each unit of
        /// a room type becomes one reservation in the returned list, numbered from 1 in
        /// ChannelRoomReseCode. Nightly prices are stored per reservation and reconciled with the
        /// stay total. Any failure replaces the whole result with a one-element list holding rese.
        /// </summary>
        protected List<ChannelReservationInformation> CreateChannelReservationInformation(HotelReservationsTypeHotelReservation hotelReservation)
        {
            Dictionary<string, BuildRateInformation> rooms = null;
            Dictionary<String, AuxRateData> rates = null;
            AuxRateData daux = null;

            List<ChannelReservationInformation> reservations = new List<ChannelReservationInformation>();
            List<ChannelReservationInformation> reservationsAux = null;
            // Template that collects reservation-wide fields and is the only object receiving
            // error codes, since it is what the catch returns on failure.
            ChannelReservationInformation rese = new ChannelReservationInformation(_hotel);
            rese.ErrorCode = ChannelReservationInformation.EError.None;
            rese.ChannelHotelCode = _hotel.ChannelHotelCode;
            rese.ChannelHotelName = _hotel.ChannelHotelName;
            BuildRateInformation buildReservation = null;
            List<ReservationPayment> paymentGenInformation = null;

            ChannelReservationInformation.EError paymentErrorCode = ChannelReservationInformation.EError.None;

            try
            {
                string guestRPH = string.Empty;
                rese.DateUpdate = this.DateTimeNow;

                // The first UniqueID of type CRSUNIQUEIDTYPE with a non-empty ID supplies
                // ChannelReseCode; without one the reservation is rejected.
                if (hotelReservation.UniqueID != null && hotelReservation.UniqueID.Any(x => x.Type == CRSUNIQUEIDTYPE && !string.IsNullOrEmpty(x.ID)))
                {
                    rese.ChannelReseCode = hotelReservation.UniqueID.First(x => x.Type == CRSUNIQUEIDTYPE && !string.IsNullOrEmpty(x.ID)).ID;
                }

                if (string.IsNullOrEmpty(rese.ChannelReseCode))
                {
                    rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationsInvalidReservationCode;
                    throw new Exception("Invalid channel reservation code");
                }

                // Fixed to TaxesIncluded for every reservation built here.
                rese.InformedTaxes = ExternalChannelsCommon.TaxesValueType.TaxesIncluded;

                Dictionary<string, CustomerInformation> customers = new Dictionary<string, CustomerInformation>();
                CustomerInformation customer = null;
                ChannelReservationInformation.EError guestError = ChannelReservationInformation.EError.None;
                if (hotelReservation.ResGuests != null)
                {
                    int auxRph = 1;
                    // Only guests with at least one customer-type profile are read; each is keyed
                    // by its GuestRPH or, when that is empty, by its 1-based position among these
                    // guests.
                    foreach (ResGuestType resGuest in hotelReservation.ResGuests.Where(x => x.Profiles != null && x.Profiles.Any(y => y.Profile != null && y.Profile.ProfileType1 == CUSTOMERPROFILETYPE && y.Profile.Customer != null)))
                    {
                        // A guest failing name validation stops the import with the error
                        // BuildGuestInformation reported.
                        customer = this.BuildGuestInformation(resGuest, out guestError);
                        if (guestError != ChannelReservationInformation.EError.None)
                        {
                            rese.ErrorCode = guestError;
                            throw new Exception("Invalid guest information");
                        }

                        guestRPH = !string.IsNullOrEmpty(customer.GuestRPH) ? customer.GuestRPH : auxRph.ToString();

                        try
                        {
                            // Dictionary.Add throws ArgumentException on a key already used, so
                            // two guests with the same RPH end the import with
                            // ChannelReservationInvalidGuestRPH.
                            customers.Add(guestRPH, customer);
                            if (customer.PrimaryIndicator)
                                rese.PrimaryCustomer = customer;
                        }
                        catch (Exception ex)
                        {
                            rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidGuestRPH;
                            rese.ErrorMsg = ex.Message;
                            throw ex;
                        }
                        auxRph++;
                    }
                }

                // For agency, company and group, the first profile of that type across all guests
                // is used and later ones are ignored; since the builders report no error, a
                // failure there leaves the field null instead of stopping the import.
                if (hotelReservation.ResGuests != null && hotelReservation.ResGuests.Any(
                    x => x.Profiles != null && x.Profiles.Any(
                        y => y.Profile != null && y.Profile.ProfileType1 == TRAVELAGENCYPROFILETYPE)))
                {
                    ProfilesTypeProfileInfo profile = hotelReservation.ResGuests.First(
                        x => x.Profiles != null && x.Profiles.Any(
                            y => y.Profile != null && y.Profile.ProfileType1 == TRAVELAGENCYPROFILETYPE)).Profiles.First(
                        y => y.Profile != null && y.Profile.ProfileType1 == TRAVELAGENCYPROFILETYPE);
                    ChannelReservationInformation.EError agencyError = ChannelReservationInformation.EError.None;
                    CompanyInformation agency = this.BuildTravelAgencyGroupInformation(profile, out agencyError);
                    if (agencyError != ChannelReservationInformation.EError.None)
                    {
                        rese.ErrorCode = agencyError;
                        throw new Exception("Invalid travel agency information");
                    }
                    rese.ChannelAgency = agency;
                }

                if (hotelReservation.ResGuests != null && hotelReservation.ResGuests.Any(
                    x => x.Profiles != null && x.Profiles.Any(
                        y => y.Profile != null && y.Profile.ProfileType1 == COMPANYPROFILETYPE)))
                {
                    ProfilesTypeProfileInfo profile = hotelReservation.ResGuests.First(
                        x => x.Profiles != null && x.Profiles.Any(
                            y => y.Profile != null && y.Profile.ProfileType1 == COMPANYPROFILETYPE)).Profiles.First(
                        y => y.Profile != null && y.Profile.ProfileType1 == COMPANYPROFILETYPE);
                    ChannelReservationInformation.EError companyError = ChannelReservationInformation.EError.None;
                    CompanyInformation agency = this.BuildCompanyInformation(profile, out companyError);
                    if (companyError != ChannelReservationInformation.EError.None)
                    {
                        rese.ErrorCode = companyError;
                        throw new Exception("Invalid company information");
                    }
                    rese.ChannelCompany = agency;
                }

                if (hotelReservation.ResGuests != null && hotelReservation.ResGuests.Any(
                    x => x.Profiles != null && x.Profiles.Any(
                        y => y.Profile != null && y.Profile.ProfileType1 == GROUPPROFILETYPE)))
                {
                    ProfilesTypeProfileInfo profile = hotelReservation.ResGuests.First(
                        x => x.Profiles != null && x.Profiles.Any(
                            y => y.Profile != null && y.Profile.ProfileType1 == GROUPPROFILETYPE)).Profiles.First(
                        y => y.Profile != null && y.Profile.ProfileType1 == GROUPPROFILETYPE);
                    ChannelReservationInformation.EError agencyError = ChannelReservationInformation.EError.None;
                    CompanyInformation groupInformation = this.BuildTravelAgencyGroupInformation(profile, out agencyError);
                    if (agencyError != ChannelReservationInformation.EError.None)
                    {
                        rese.ErrorCode = agencyError;
                        throw new Exception("Invalid group information");
                    }
                    rese.ChannelGroup = groupInformation;
                }

                Dictionary<string, ServiceInformation> services = new Dictionary<string, ServiceInformation>();
                ServiceInformation service = null;
                ChannelReservationInformation.EError serviceError = ChannelReservationInformation.EError.None;
                // Services are keyed by ServiceRPH or, when it is empty, by 1-based position; room
                // stays refer to them by this key through ServiceRPHs. A service neither included
                // nor priced, or a repeated key, stops the import.
                if (hotelReservation.Services != null)
                {
                    int auxService = 1;
                    foreach (ServiceType channelService in hotelReservation.Services)
                    {                        
                        service = this.BuildService(channelService, out serviceError);
                        if (serviceError != ChannelReservationInformation.EError.None)
                        {
                            rese.ErrorCode = serviceError;
                            throw new Exception("Invalid service information");
                        }

                        if (!service.IncludedOnRate && !service.PriceAfterTax.HasValue && !service.PriceBeforeTax.HasValue)
                        {
                            rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidServicePrice;
                            throw new Exception("Invalid service price");
                        }

                        guestRPH = !string.IsNullOrEmpty(service.RPH) ? service.RPH : auxService.ToString();

                        try
                        {
                            services.Add(guestRPH, service);
                        }
                        catch (Exception ex)
                        {
                            rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidServiceRPH;
                            rese.ErrorMsg = ex.Message;
                            throw ex;
                        }
                        auxService++;
                    }
                }

                // ChannelReseTypeInformedByChannel keeps the type derived from the message
                // alongside ChannelReseType.
                rese.ChannelReseDateTime = hotelReservation.CreateDateTime;
                rese.ChannelReseType = this.GetChannelReservationType(hotelReservation);
                rese.ChannelReseTypeInformedByChannel = rese.ChannelReseType;

                string marketOriginDescription = string.Empty;
                // Only the first POS entry marked Primary with a non-empty company code is used.
                if (hotelReservation.POS != null && hotelReservation.POS.Any(x => x.BookingChannel != null && x.BookingChannel.PrimarySpecified && x.BookingChannel.Primary && x.BookingChannel.CompanyName != null && !string.IsNullOrEmpty(x.BookingChannel.CompanyName.Code)))
                {
                    SourceType sourceType = hotelReservation.POS.First(x => x.BookingChannel != null && x.BookingChannel.PrimarySpecified && x.BookingChannel.Primary && x.BookingChannel.CompanyName != null && !string.IsNullOrEmpty(x.BookingChannel.CompanyName.Code));
                    rese.ChannelPrimaryCode = sourceType.BookingChannel.CompanyName.Code;
                    marketOriginDescription = rese.ChannelPrimaryCode = sourceType.BookingChannel.CompanyName.Value;
                    // When the primary source matches SOURCEIHOS and an agency with a code was
                    // read, the agency's code and name take over as primary code and market origin
                    // description.
                    if (rese.ChannelPrimaryCode == SOURCEIHOS
                        && rese.ChannelAgency != null
                        && !string.IsNullOrEmpty(rese.ChannelAgency.Code))
                    {
                        rese.ChannelPrimaryCode = rese.ChannelAgency.Code;
                        marketOriginDescription = rese.ChannelAgency.Name;
                    }
                }

                if (hotelReservation.ResGlobalInfo != null)
                {
                    if (hotelReservation.ResGlobalInfo.HotelReservationIDs != null)
                    {
                        // The first HotelReservationID of type RESIDTYPEGDS or RESIDTYPECHANNEL
                        // becomes the extranet id, named after the market origin description; its
                        // ResID_Source becomes the voucher description only when the hotel uses
                        // any booking voucher type.
                        HotelReservationIDsTypeHotelReservationID extranetId = hotelReservation.ResGlobalInfo.HotelReservationIDs.FirstOrDefault(x => x.ResID_Type == RESIDTYPEGDS || x.ResID_Type == RESIDTYPECHANNEL);
                        if (extranetId != null)
                        {
                            rese.ExtranetName = marketOriginDescription;
                            rese.ExtranetID = extranetId.ResID_Value;

                            if (this._hotel.BookingVoucherType != EBookingVoucherType.None)
                            {
                                rese.PMSVoucherDescription = extranetId.ResID_Source;
                            }
                        }

                        // With OriginalCode vouchers the PMS voucher is the extranet id, or the
                        // channel reservation code when no extranet id was found.
                        if (this._hotel.BookingVoucherType == EBookingVoucherType.OriginalCode)
                        {
                            if (!String.IsNullOrEmpty(rese.ExtranetID))
                                rese.PMSVoucher = rese.ExtranetID;
                            else
                                rese.PMSVoucher = rese.ChannelReseCode;
                        }
                    }
                }

                if (hotelReservation.RoomStays != null && hotelReservation.RoomStays.Any())
                {
                    bool serviceIncluded = false;
                    decimal globalResLastPrice = 0;
                    decimal? roomresBeforeTax = null;
                    decimal? roomResAfterTax = null;
                    decimal serviceTotal = 0;
                    // Each room stay is handled on its own, but rese is reused: check-in,
                    // check-out, comments and market segment written to it stay on the template
                    // until a later stay overwrites them. The stay totals reset per stay, while
                    // serviceTotal and paymentGenInformation carry across all stays.
                    foreach (RoomStaysTypeRoomStay roomStay in hotelReservation.RoomStays)
                    {
                        //Caso exista mais do que um room stay monta a roomstay como se fosse uma reserva diferente
                        reservationsAux = new List<ChannelReservationInformation>();
                        serviceIncluded = false;
                        roomresBeforeTax = null;
                        roomResAfterTax = null;

                        // A room stay without TimeSpan stops the import; CheckIn and CheckOut keep
                        // the full values, while the date checks below compare only their dates.
                        if (roomStay.TimeSpan != null)
                        {
                            rese.CheckIn = roomStay.TimeSpan.Start;
                            rese.CheckOut = roomStay.TimeSpan.End;
                        }
                        else
                        {
                            rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidReservationDate;
                            rese.ErrorMsg = "Invalid date information";
                            throw new Exception(rese.ErrorMsg);
                        }

                        if (roomStay.Comments != null)
                        {
                            List<string> aux = new List<string>();
                            foreach (CommentTypeComment comment in roomStay.Comments.Where(x => x.Items != null && x.Items.Any(y => y is FormattedTextTextType && !string.IsNullOrEmpty(((FormattedTextTextType)y).Value))))
                                aux.Add(this.GetSpecificComment(comment));
                            // Comments with at least one non-empty text are formatted by
                            // GetSpecificComment and joined with "; ", replacing rather than
                            // extending the Comments already on rese.
                            rese.Comments = string.Join("; ", aux.Where(x => !string.IsNullOrEmpty(x)).Select(x => x.Trim()));
                        }

                        // The stay total is the before-tax amount plus the tax amount, so 200.00
                        // and 20.00 tax give 220.00; with only taxes specified the total is the
                        // tax alone, and with nothing specified the stay is rejected below.
                        if (roomStay.Total != null)
                        {
                            if (roomStay.Total.AmountBeforeTaxSpecified)
                            {
                                roomresBeforeTax = roomStay.Total.AmountBeforeTax;
                                roomResAfterTax = roomresBeforeTax;
                            }
                            if (roomStay.Total.Taxes != null && roomStay.Total.Taxes.AmountSpecified)
                                roomResAfterTax = roomResAfterTax.GetValueOrDefault() + roomStay.Total.Taxes.Amount;
                            
                        }

                        if (!roomResAfterTax.HasValue)
                        {
                            rese.ErrorCode = ChannelReservationInformation.EError.ChannelInvalidRoomStayPriceInformation;
                            rese.ErrorMsg = "Invalid room stay total price information";
                            throw new Exception("Invalid room stay total price information");
                        }

                        // globalResLastPrice starts at the stay total and each unit's price is
                        // subtracted later; whatever remains is the gap to reconcile.
                        globalResLastPrice = roomResAfterTax.Value;

                        // Every clone carries "-1" until each final reservation is given its
                        // sequential number when added to the list.
                        rese.ChannelRoomReseCode = "-1";

                        if (!string.IsNullOrEmpty(roomStay.MarketCode))
                            rese.ChannelMarketSegmentCode = roomStay.MarketCode;

                        // resCust is this stay's copy of the template; guests are attached to it
                        // afresh from the customers dictionary, so every room stay lists the same
                        // guests.
                        ChannelReservationInformation resCust = rese.CloneChannelReservationInformation();

                        resCust.Customers = new List<CustomerInformation>();
                        resCust.PrimaryCustomer = null;
                        if (customers != null
                            && customers.Any())
                        {
                            
                            // The primary customer is the first guest marked PrimaryIndicator, or
                            // else the first guest listed; a reservation with no guests is
                            // rejected.
                            resCust.PrimaryCustomer = customers.Values.FirstOrDefault(x => x.PrimaryIndicator);
                            resCust.Customers.AddRange(customers.Values);
                        }

                        if (resCust.PrimaryCustomer == null && resCust.Customers.Count > 0)
                            resCust.PrimaryCustomer = resCust.Customers[0];

                        if (resCust.Customers.Count < 1)
                        {
                            rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationNoGuestInformation;
                            throw new Exception("No guest information");
                        }

                        try
                        {
                            // Each count is added under its AgeQualifyingCode; an empty Count adds
                            // 0, and a Count that is not an integer makes int.Parse throw and
                            // stops the import with
                            // ChannelReservationInvalidGuestCountInformation.
                            if (roomStay.GuestCounts != null && roomStay.GuestCounts.GuestCount != null)
                            {
                                foreach (GuestCountTypeGuestCount guestCount in roomStay.GuestCounts.GuestCount)
                                    resCust.GuestCount.Add(
                                        guestCount.AgeQualifyingCode,
                                        !string.IsNullOrEmpty(guestCount.Count) ? int.Parse(guestCount.Count) : 0);
                            }
                        }
                        catch (Exception ex)
                        {
                            rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidGuestCountInformation;
                            rese.ErrorMsg = ex.Message;
                            throw ex;
                        }

                        // The first guarantee that lists accepted guarantees gives the clone's
                        // guarantee code and name, the same reading GetGuaranteeInformation
                        // applies to rese.
                        if (roomStay.Guarantee != null
                            && roomStay.Guarantee.Any(
                            x => x.GuaranteesAccepted != null))
                        {
                            GuaranteeType channelGuarantee = roomStay.Guarantee.FirstOrDefault(
                                x => x.GuaranteesAccepted != null);
                            if (!string.IsNullOrEmpty(channelGuarantee.GuaranteeCode))
                                resCust.ChannelGuaranteeCode = channelGuarantee.GuaranteeCode;
                            if (channelGuarantee.GuaranteeDescription != null)
                            {
                                ParagraphType par = channelGuarantee.GuaranteeDescription.FirstOrDefault(x => x != null);
                                if (par != null)
                                {
                                    FormattedTextTextType txtType = (FormattedTextTextType)par.Items.FirstOrDefault(x => x is FormattedTextTextType);
                                    if (txtType != null && !string.IsNullOrEmpty(txtType.Value))
                                        resCust.ChannelGuaranteeName = txtType.Value;
                                }
                            }
                        }

                        try
                        {
                            // When a guarantee offers a payment card, a "NONE" guarantee code
                            // becomes "GX". The card is copied only when its CardType equals "1"
                            // and the hotel's CreditCardIntegrationType is not None; a card with
                            // an empty number throws in BuildCreditCardInformation and ends the
                            // import with ChannelReservationInvalidCreditCardInformation.
                            if (
                                roomStay.Guarantee != null
                                && roomStay.Guarantee.Any(
                                    x => x.GuaranteesAccepted != null
                                        && x.GuaranteesAccepted.Any(
                                            y => y.Item is PaymentCardType)))
                            {
                                GuaranteeType channelGuarantee = roomStay.Guarantee.FirstOrDefault(
                                    x => x.GuaranteesAccepted != null
                                        && x.GuaranteesAccepted.Any(y => y.Item is PaymentCardType));
                                if (channelGuarantee != null)
                                    if (!String.IsNullOrEmpty(channelGuarantee.GuaranteeCode) && channelGuarantee.GuaranteeCode == "NONE")
                                    {
                                        resCust.ChannelGuaranteeCode = "GX";
                                    }
                                PaymentCardType creditCard = (PaymentCardType)roomStay.Guarantee.FirstOrDefault(
                                    x => x.GuaranteesAccepted != null
                                        && x.GuaranteesAccepted.Any(
                                            y => y.Item is PaymentCardType)).GuaranteesAccepted.FirstOrDefault(x => x.Item is PaymentCardType).Item;
                                if (creditCard != null && creditCard.CardType != null && creditCard.CardType == "1")
                                    if (this._hotel.CreditCardIntegrationType != EBookingCreditCardIntegrationType.None)
                                        resCust.CreditCardInformation = this.BuildCreditCardInformation(creditCard);
                            }
                        }
                        catch (Exception ex)
                        {
                            rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidCreditCardInformation;
                            rese.ErrorMsg = ex.Message;
                            throw ex;
                        }

                        // Any DepositPayments block sets the guarantee code to "DX", overriding
                        // the codes set above. Payments are built only when some entry has a
                        // specified amount; the list lives outside the loop, so a later stay's
                        // deposits replace an earlier one's, and it is attached only to the first
                        // reservation at the end.
                        if (roomStay.DepositPayments != null)
                        {
                            resCust.ChannelGuaranteeCode = "DX";
                            if (roomStay.DepositPayments.Any(x => x.AmountPercent != null && x.AmountPercent.AmountSpecified))
                            {
                                paymentGenInformation = this.BuildReservationPayments(roomStay.DepositPayments, out paymentErrorCode);
                                if (paymentErrorCode != ChannelReservationInformation.EError.None)
                                {
                                    rese.ErrorCode = paymentErrorCode;
                                    throw new Exception("Invalid payment information");
                                }
                            }
                        }

                        // Both values are copied even when empty, so a stay without MarketCode
                        // clears the segment the template may carry from an earlier stay.
                        resCust.ChannelMarketOriginCode = roomStay.SourceOfBusiness;
                        resCust.ChannelMarketSegmentCode = roomStay.MarketCode;

                        if (roomStay.SpecialRequests != null && roomStay.SpecialRequests.Any())
                        {
                            // Each special request keeps its code and the first formatted text as
                            // its name; a request without text keeps only the code.
                            foreach (SpecialRequestTypeSpecialRequest request in roomStay.SpecialRequests)
                            {
                                ExternalChannel.Data.SpecialRequestInformation resSp = new ExternalChannel.Data.SpecialRequestInformation();
                                resSp.ChannelRequestCode = request.RequestCode;
                                FormattedTextTextType txtType = (FormattedTextTextType)request.Items.FirstOrDefault(x => x is FormattedTextTextType);
                                if (txtType != null && !string.IsNullOrEmpty(txtType.Value))
                                    resSp.ChannelRequestName = txtType.Value;
                                resCust.SpecialRequests.Add(resSp);
                            }
                        }

                        rooms = new Dictionary<string, BuildRateInformation>();
                        rates = new Dictionary<string, AuxRateData>();
                        // guarda informação dos rate plans da reserva - para obter as descrições e formato guest da package rate (NAO USADO NA TRAVELCLICK)
                        if (roomStay.RatePlans != null)
                        {
                            // Duplicate RatePlanCode entries are skipped; the map only supplies
                            // names for the rate plans created below.
                            foreach (RatePlanType rplan in roomStay.RatePlans)
                            {
                                string rateDescr = string.Empty;

                                if (!rates.ContainsKey(rplan.RatePlanCode))
                                {
                                    rates.Add(rplan.RatePlanCode, new AuxRateData { RateDescription = rateDescr }); 
                                }
                            }
                        }

                        if (roomStay.RoomRates != null)
                        {
                            int roomResCount = 1;
                            int roomCount = 1;

                            if (roomStay.RoomRates.RoomRate != null && roomStay.RoomRates.RoomRate.Any())
                            {

                                foreach (RoomStayTypeRoomRatesRoomRate channelRoomRate in roomStay.RoomRates.RoomRate)
                                {
                                    // If NumberOfUnits cannot be parsed, roomCount defaults to 1.
                                    if (!int.TryParse(channelRoomRate.NumberOfUnits, out roomCount)) roomCount = 1;
                                    // Zero or negative units reject the reservation; the rooms map
                                    // then groups all rates of a room type into one accumulator.
                                    if (roomCount < 1)
                                    {
                                        rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationsInvalidNumberOfUnits;
                                        throw new Exception("Invalid room rate number of units");
                                    }
                                    rooms.TryGetValue(channelRoomRate.RoomTypeCode, out buildReservation);

                                    // The first rate of a room type creates its clone, adding a
                                    // group reservation note when InvBlockCode is set, and fixes
                                    // RoomCount; later rates of that room type must report the
                                    // same number of units.
                                    if (buildReservation == null)
                                    {
                                        ChannelReservationInformation reAux = resCust.CloneChannelReservationInformation();
                                        if (!string.IsNullOrEmpty(channelRoomRate.InvBlockCode))
                                            reAux.Comments += "Group reservation: " + channelRoomRate.InvBlockCode;
                                        reAux.ChannelRoomTypeCode = channelRoomRate.RoomTypeCode;
                                        buildReservation = new BuildRateInformation();
                                        buildReservation.Rese = reAux;
                                        buildReservation.RoomCount = roomCount;
                                        rooms.Add(channelRoomRate.RoomTypeCode, buildReservation);
                                    }

                                    if (roomCount != buildReservation.RoomCount)
                                    {
                                        rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationsInvalidData;
                                        throw new Exception("Invalid room rate data");
                                    }

                                    // The stay's ServiceRPHs are resolved once, on the first room
                                    // rate, so all referenced services go to that rate's room
                                    // type. Each must exist and, unless included, have an
                                    // after-tax price, which counts toward serviceTotal. It is
                                    // then removed from services, so it is not attached to the
                                    // first reservation at the end, and a second stay referencing
                                    // it fails with ChannelReservationInvalidServiceRPH.
                                    if (!serviceIncluded && roomStay.ServiceRPHs != null)
                                    {
                                        foreach (ServiceRPHsTypeServiceRPH rph in roomStay.ServiceRPHs)
                                        {
                                            ServiceInformation servAux = null;
                                            services.TryGetValue(rph.RPH, out servAux);
                                            if (servAux == null)
                                            {
                                                rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidServiceRPH;
                                                throw new Exception("Invalid RPH service");
                                            }

                                            if (!servAux.IncludedOnRate && !servAux.PriceAfterTax.HasValue)
                                            {
                                                rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidServicePrice;
                                                rese.ErrorMsg = "Can´t obtain after tax service price";
                                                throw new Exception("Can´t obtain after tax service price");
                                            }
                                            buildReservation.Rese.Services.Add(servAux);
                                            if (!servAux.IncludedOnRate)
                                                serviceTotal += servAux.PriceAfterTax.Value;
                                            services.Remove(rph.RPH);
                                        }
                                        serviceIncluded = true;
                                    }

                                    // Every room rate must name a rate plan; the code keys both
                                    // the clone's Rates and the lookup into the rates map.
                                    if (string.IsNullOrEmpty(channelRoomRate.RatePlanCode))
                                    {
                                        rese.ErrorCode = ChannelReservationInformation.EError.ChannelInvalidRatePlanInformation;
                                        throw new Exception("Invalid rate plan information");
                                    }

                                    // Each rate plan gets one RatesInformation per room type
                                    // clone, collecting a PriceDate for every rate span of that
                                    // plan.
                                    RatesInformation pkgAux = null;
                                    buildReservation.Rese.Rates.TryGetValue(channelRoomRate.RatePlanCode, out pkgAux);
                                    if (pkgAux == null)
                                    {
                                        pkgAux = new RatesInformation();
                                        buildReservation.Rese.Rates.Add(channelRoomRate.RatePlanCode, pkgAux);
                                        pkgAux.ChannelRatePlanCode = channelRoomRate.RatePlanCode;
                                        rates.TryGetValue(pkgAux.ChannelRatePlanCode, out daux);
                                        pkgAux.ChannelRatePlanName = (daux != null) ? daux.RateDescription : string.Empty;
                                        pkgAux.ChannelMealPlanCode = (daux != null) ? daux.ChannelMealPlan : string.Empty;
                                    }

                                    foreach (RateTypeRate channelRate in channelRoomRate.Rates)
                                    {
                                        DateTime rateBeginDate;
                                        DateTime rateEndDate;
                                        DateTime rateStartDateTime;
                                        DateTime rateEndDateTime;
                                        try
                                        {
                                            // A rate covers the nights from EffectiveDate up to
                                            // the day before ExpireDate; EffectiveDate day 1 and
                                            // ExpireDate day 4 give nights 1, 2 and 3.
                                            rateBeginDate = channelRate.EffectiveDate.Date;
                                            rateEndDate = channelRate.ExpireDate.Date.AddDays(-1);
                                            rateStartDateTime = channelRate.EffectiveDate.Date;
                                            rateEndDateTime = channelRate.ExpireDate.Date.AddDays(-1);
                                        }
                                        catch (Exception ex)
                                        {
                                            rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidReservationDate;
                                            rese.ErrorMsg = ex.Message;
                                            throw ex;
                                        }

                                        // MinDate and MaxDate track the earliest and latest night
                                        // priced for this room type.
                                        if (rateBeginDate.Date < buildReservation.MinDate)
                                            buildReservation.MinDate = rateBeginDate;

                                        if (rateEndDate.Date > buildReservation.MaxDate)
                                            buildReservation.MaxDate = rateEndDate;

                                        // The span must be non-empty and lie within the stay's
                                        // check-in and check-out dates; an EffectiveDate equal to
                                        // ExpireDate gives an end before the start and is
                                        // rejected.
                                        if (rateEndDateTime < rateStartDateTime
                                            || rateStartDateTime < buildReservation.Rese.CheckIn.Date
                                            || rateStartDateTime > buildReservation.Rese.CheckOut.Date
                                            || rateEndDateTime > buildReservation.Rese.CheckOut.Date
                                            || rateEndDateTime < buildReservation.Rese.CheckIn.Date)
                                        {
                                            rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidRateDate;
                                            throw new Exception("Invalid rate date");
                                        }

                                        decimal? rateTotalAfterTax = null;
                                        try
                                        {
                                            try
                                            {
                                                // With no Base amount the rate stays unpriced and
                                                // each of its nights is stored as 0. The first
                                                // priced rate also sets the clone's currency and the
                                                // template's ChannelGroupCurrencyCode, which later
                                                // room stays inherit when they clone rese.
                                                if (channelRate.Base != null)
                                                {
                                                    rateTotalAfterTax = this.GetRateAfterTax(rese, channelRate.Base, roomResAfterTax, roomresBeforeTax);
                                                    if (!rateTotalAfterTax.HasValue)
                                                        throw new Exception("Rate total not found");
                                                    if (string.IsNullOrEmpty(buildReservation.Rese.ChannelCurrencyCode))
                                                    {
                                                        buildReservation.Rese.ChannelCurrencyCode = channelRate.Base.CurrencyCode;
                                                        rese.ChannelGroupCurrencyCode = channelRate.Base.CurrencyCode;
                                                    }
                                                }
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

                                            // Each night of the span is added once to
                                            // ChannelRoomPriceDate and its price added to
                                            // ResePriceValue; a failed add, such as a night
                                            // already priced by an earlier rate of this room type
                                            // under any rate plan, is reported as a duplicate day.
                                            for (DateTime dateAdd = rateStartDateTime; dateAdd <= rateEndDateTime; dateAdd = dateAdd.AddDays(1))
                                            {
                                                try
                                                {
                                                    buildReservation.Rese.ChannelRoomPriceDate.Add(dateAdd, rateTotalAfterTax.GetValueOrDefault());
                                                }
                                                catch (Exception)
                                                {
                                                    rese.ErrorCode = ChannelReservationInformation.EError.ChannelDuplicatePriceDayInformation;
                                                    rese.ErrorMsg = String.Format("Duplicate price for day {0}", dateAdd.Date.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture));
                                                    throw new Exception(rese.ErrorMsg);
                                                }
                                                buildReservation.Rese.ResePriceValue += rateTotalAfterTax.GetValueOrDefault();
                                            }
                                        } 
                                        catch (Exception ex)
                                        {
                                            // This outer catch sets ChannelReservationsInvalidData
                                            // unconditionally, so price and duplicate-night
                                            // failures from the blocks above are reported with
                                            // that code while ErrorMsg keeps the inner message.
                                            rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationsInvalidData;
                                            rese.ErrorMsg = ex.Message;
                                            throw ex;
                                        }

                                        // The span and its per-night price are also recorded under
                                        // the rate plan, so 3 nights at 110.00 add one PriceDate
                                        // rather than three.
                                        ExternalChannel.Data.PriceDate priceDate = new ExternalChannel.Data.PriceDate();
                                        priceDate.FromDate = rateStartDateTime;
                                        priceDate.ToDate = rateEndDateTime;
                                        priceDate.Price = rateTotalAfterTax.GetValueOrDefault();
                                        pkgAux.Prices.Add(priceDate);
                                    }
                                    roomResCount++;
                                }
                            }
                            else
                            {
                                // A RoomRates block with no RoomRate entries is rejected; a stay
                                // with no RoomRates block produces no room types and fails at the
                                // reservationsAux lookup below.
                                rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationsInvalidData;
                                throw new Exception("Invalid room rate data");
                            }
                        }

                        // For each room type the priced nights must equal the stay length in days,
                        // a same-day stay counting as one night; a 3-night stay needs exactly 3
                        // priced dates.
                        foreach (KeyValuePair<string, BuildRateInformation> build in rooms)
                        {
                            int quantity = 0;
                            if (!build.Value.Rese.CheckOut.Date.Equals(build.Value.Rese.CheckIn.Date))
                                quantity = (build.Value.Rese.CheckOut.Date - build.Value.Rese.CheckIn.Date).Days;
                            else
                                quantity = 1;

                            if (quantity != build.Value.Rese.ChannelRoomPriceDate.Count)
                            {
                                rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidPriceInformation;
                                throw new Exception("Invalid room rate data");
                            }

                            // One reservation is cloned per unit, and the first is given the room
                            // type's own Services list. Each unit's price is subtracted from
                            // globalResLastPrice and added to serviceTotal, so two units at 330.00
                            // against a 660.00 stay leave a gap of 0.
                            for (int idx = 0; idx < build.Value.RoomCount; idx++)
                            {
                                ChannelReservationInformation reAux = build.Value.Rese.CloneChannelReservationInformation();
                                if (idx == 0)
                                {
                                    reAux.Services = build.Value.Rese.Services;
                                }
                                globalResLastPrice -= reAux.ResePriceValue;
                                serviceTotal += reAux.ResePriceValue;
                                // Numbers run across all room stays of the message, so the second
                                // stay's first unit continues after the first stay's last one.
                                reAux.ChannelRoomReseCode = (reservations.Count + 1).ToString();
                                reservations.Add(reAux);
                                reservationsAux.Add(reAux);
                            }
                        }

                        // The last unit created for this stay takes any final adjustment; the
                        // index requires this stay to have produced at least one reservation.
                        ChannelReservationInformation reservation = reservationsAux[reservationsAux.Count - 1];

                        if (globalResLastPrice != 0)
                        {
                            Dictionary<DateTime, decimal> dayPrices = null;
                            // A gap of at most 0.01 in either direction goes to
                            // AdjustLastDayOfReservation for the last unit, as for a 300.00 stay
                            // whose nights sum to 299.99, and serviceTotal is corrected by the
                            // same amount so it still matches the stay total.
                            if (Math.Abs(globalResLastPrice) <= 0.01M)
                            {
                                reservation = reservationsAux[reservationsAux.Count - 1];
                                this.AdjustLastDayOfReservation(reservation, globalResLastPrice);
                                reservation.AddDailyAdjustComments("Prices adjusted by integration service");
                                reservation.AddWarning(new IntegrationWarning { Code = ChannelReservationInformation.EError.DailyPricesAdjustedByIntegrationService });
                                serviceTotal += globalResLastPrice;
                            }
                            else if (this._hotel.ActionWhenPriceReservationError == EActionWhenPriceError.DistributeDifference
                                && roomResAfterTax.GetValueOrDefault() != 0)
                            {
                                // With DistributeDifference and a non-zero stay total, every night
                                // of every unit in this stay is rescaled in proportion to its
                                // price and rounded to 2 places so the nights add up to the stay
                                // total; nights of 100, 100 and 100 against 330.00 become 110.00
                                // each.
                                decimal aux = 0;
                                decimal value = 0;
                                decimal roomStayPrice = reservationsAux.Sum(x => x.ResePriceValue);
                                int roomStayDays = reservationsAux.Sum(x => x.ChannelRoomPriceDate.Count);

                                foreach (ChannelReservationInformation channelReservation in reservationsAux)
                                {
                                    dayPrices = new Dictionary<DateTime, decimal>();
                                    decimal previousValue = channelReservation.ResePriceValue;
                                    channelReservation.ResePriceValue = 0;
                                    foreach (var channelReservationInformationd in channelReservation.ChannelRoomPriceDate)
                                    {
                                        // When no room had a price, the stay total is split
                                        // evenly over all their days. For example, 330.00 over 3 days
                                        // gives 110.00 each.
                                        if (roomStayPrice == 0)
                                            value = Decimal.Round(roomResAfterTax.GetValueOrDefault() / roomStayDays, 2);
                                        else
                                            value = Decimal.Round((roomResAfterTax.GetValueOrDefault() * channelReservationInformationd.Value) / roomStayPrice, 2);

                                        aux += value;

                                        dayPrices.Add(channelReservationInformationd.Key, value);
                                        channelReservation.ResePriceValue += value;
                                        // value becomes the change to this night, which
                                        // serviceTotal absorbs so the group total follows the new
                                        // prices.
                                        value -= channelReservationInformationd.Value;
                                        serviceTotal += value;
                                    }
                                    // The rescaled prices replace the night map, and
                                    // ResePriceValue was rebuilt from them above, so each unit's
                                    // total matches its nights.
                                    channelReservation.ChannelRoomPriceDate = dayPrices;
                                    channelReservation.AddDailyAdjustComments("Prices adjusted by integration service");
                                    channelReservation.AddWarning(new IntegrationWarning { Code = ChannelReservationInformation.EError.DailyPricesAdjustedByIntegrationService });
                                }

                                // Rounding can leave a remainder: 100.00 over three nights of
                                // 10.00 gives 33.33 each, 99.99 in all, and the missing 0.01 goes
                                // to the last day of the last unit.
                                if (aux != roomResAfterTax.GetValueOrDefault())
                                {
                                    globalResLastPrice = roomResAfterTax.GetValueOrDefault() - aux;

                                    reservation = reservationsAux[reservationsAux.Count - 1];

                                    this.AdjustLastDayOfReservation(reservation, globalResLastPrice);
                                    reservation.AddDailyAdjustComments("Prices adjusted by integration service");
                                    reservation.AddWarning(new IntegrationWarning { Code = ChannelReservationInformation.EError.DailyPricesAdjustedByIntegrationService });
                                    serviceTotal += globalResLastPrice;
                                }
                            }
                            else
                            {
                                // Any other gap, including one when the hotel does not distribute
                                // differences or the stay total is zero, rejects the reservation.
                                rese.ErrorCode = ChannelReservationInformation.EError.ChannelInvalidRoomStayPriceInformation;
                                throw new Exception("Invalid room stay total price information");
                            }
                        }
                    }


                    // Deposit payments read from the room stays are attached only to the first
                    // reservation of the whole message.
                    if (paymentGenInformation != null && paymentGenInformation.Any())
                    {
                        reservations[0].GeneralReservationPayments = paymentGenInformation;
                    }

                    // Services not claimed by any stay's ServiceRPHs go to the first reservation;
                    // non-included ones add their after-tax price to serviceTotal, and undated
                    // ones take that reservation's check-in date.
                    if (services.Count > 0)
                    {
                        reservations[0].Services.AddRange(services.Values);
                        foreach (var serviceInformation in services.Values)
                        {
                            if (!serviceInformation.IncludedOnRate)
                                serviceTotal += serviceInformation.PriceAfterTax.GetValueOrDefault();
                            if (serviceInformation.Date == DateTime.MinValue)
                                serviceInformation.Date = reservations[0].CheckIn.Date;
                            serviceInformation.DaysCount = 1;
                        }
                    }

                    // Every reservation of the group receives the same
                    // ChannelGroupTotalPriceAfterTax: all unit prices plus non-included service
                    // prices plus adjustments, so 660.00 of rooms and a 30.00 service give 690.00.
                    foreach (ChannelReservationInformation reservation in reservations)
                    {
                        reservation.ChannelGroupTotalPriceAfterTax = serviceTotal;

                        if (reservation.Services != null)
                        {
                            foreach (var serviceInformation in reservation.Services)
                            {
                                // Services still undated take the reservation's full CheckIn
                                // value, time part included, and a DaysCount of 0 becomes 1.
                                if (serviceInformation.Date == DateTime.MinValue)
                                {
                                    serviceInformation.Date = reservation.CheckIn;
                                    if (serviceInformation.DaysCount == 0)
                                    {
                                        serviceInformation.DaysCount = 1;
                                    }
                                }
                            }
                        }

                    }

                }
                else
                {
                    // A reservation without room stays is rejected outright.
                    rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationsInvalidRoomStay;
                    rese.ErrorMsg = "Reservation without RoomStay";
                    throw new Exception("Reservation without RoomStay");
                }
            }
            catch (Exception ex)
            {
                // Failures that set no specific code are reported as
                // ChannelReservationsInvalidData with the exception message; reservations built so
                // far are discarded and only the template is returned.
                if (rese.ErrorCode == ChannelReservationInformation.EError.None)
                {
                    rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationsInvalidData;
                    rese.ErrorMsg = ex.Message;
                }
                reservations.Clear();
                reservations.Add(rese);
            }
            return reservations;
        }
        #endregion
        #endregion

        #region Abstract Methods Implementation
        /// <summary>
        /// Maps this channel's internal error numbers to message text; any number other than the
        /// two listed gives an empty string.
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
                    return "";
            }
        }

        #endregion
    }

}
