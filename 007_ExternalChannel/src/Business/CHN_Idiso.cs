/*
 * Turns one parsed Idiso hotel reservation message into a list of ChannelReservationInformation
 * objects, one for each room, for the channel import base class.
 * CreateChannelReservationInformation does the work. It first fills a template reservation with
 * the header data: the CRS code, guests keyed by RPH, agency, company, services, global info and
 * deposit payments. Then, for each room stay, it clones that template, attaches guests and
 * services by RPH, and fills one price per night from the room rates. The helper builders report
 * failures through out error codes. The main method throws and catches internally, so any failure
 * returns the template alone with its ErrorCode and ErrorMsg set. CheckReservationConversions runs
 * the later conversion checks in a fixed order and stops after the first one that sets an error.
 */
using ExternalChannel.Data;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;


namespace ExternalChannel.Business
{
    /// <summary>
    /// Mapping layer for the Idiso channel. Its protected constants and builder methods are shared
    /// with derived classes. It keeps no per-message state of its own: every value used while
    /// building a reservation is a local of CreateChannelReservationInformation, apart from _hotel
    /// and DateTimeNow, which come from the base class.
    /// </summary>
    public class CHN_Idiso
        : ChannelImportBase
    {
        #region Constantes
        protected const string CrsConfirmNumber = "e-GDS Reserve";
        /// <summary>
        /// Status strings are compared exactly and case-sensitively in GetChannelReservationType,
        /// so a status of "book" is not a new reservation and counts as a cancellation.
        /// </summary>
        protected const string BOOK = "Book";
        protected const string MODIFY = "Modify";
        protected const string CANCEL = "Cancelled";

        protected const string CRSRESIDSOURCE = "CRS"; //Identifies the ID as that assigned by the originating source system
        /// <summary>
        /// ResID_Source value that marks the channel's own reservation ID. It is copied to
        /// ExtranetName and ExtranetID and, when vouchers are enabled for the hotel, replaces the
        /// CRS code as PMSVoucher.
        /// </summary>
        protected const string CHANNELRESIDSOURCE = "CHANNEL";

        /// <summary>
        /// ProfileType values decide how each ResGuest profile is used: type 1 profiles with a
        /// Customer become guests, type 3 becomes the reservation company and type 4 the travel
        /// agency.
        /// </summary>
        private const string CUSTOMERPROFILETYPE = "1";
        private const string COMPANYPROFILETYPE = "3";
        private const string TRAVELAGENCYPROFILETYPE = "4";

        /// <summary>
        /// Compared exactly against Customer.Gender in BuildGuestInformation.
        /// </summary>
        private const string GENDERUNKNONW = "Unknonw";
        private const string GENDERMALE = "Male";
        private const string GENDERFEMALE = "Female";

        //http://www.opentravel.org/OpenTravel_10B/opentravel/code_lists/code_p.htm
        private const string PHONETECHVOICE = "1";
        /// <summary>
        /// PhoneTechType codes from the OpenTravel list cited above. Guests take voice, fax and
        /// mobile numbers from these codes; companies and agencies take only the voice number.
        /// </summary>
        private const string PHONETECHDATA = "2";
        private const string PHONETECHFAX = "3";
        private const string PHONETECHPAGER = "4";
        private const string PHONETECHMOBILE = "5";
        private const string PHONETECHTTY = "6";
        private const string PHONETECHTELEX = "7";
        private const string PHONETECHVOICEIP = "8";

        //Some CRS doesnt rules about CrsConfirmationNumber, some systems are failing with this CRS constant
        protected string PmsConfirmNumber = "PmsConfirmNumber";
        #endregion Constantes

        /// <summary>
        /// Hands every argument to the base import class; nothing specific to Idiso is set up here.
        /// </summary>
        public CHN_Idiso(ExternalChannel.Data.HotelChannel hotel, DateTime dateTimeNow, string lblVersion, string version)
            : base(hotel, dateTimeNow, lblVersion, version)
        {
        }

        #region Methods
        /// <summary>
        /// Fixed creator identifier that this channel reports to the base class.
        /// </summary>
        protected override string GetCrsCreatorId()
        {
            return "Idiso";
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
        /// Serialization, deserialization and retrieval are not provided at this level; each of
        /// these overrides throws NotImplementedException unless a derived class overrides it
        /// again.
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
        /// Runs the base checks first, then each conversion check only while ErrorCode is still
        /// None. Once a check sets an error, every later check is skipped and that first error is
        /// kept. The order matters: market segment and source come before guest type, credit card,
        /// guarantee, services, special requests and payments.
        /// </summary>
        protected override void CheckReservationConversions(ExternalChannel.Data.ChannelReservationInformation reseObj)
        {
            base.CheckReservationConversions(reseObj);

            if (reseObj.ErrorCode == ExternalChannel.Data.ChannelReservationInformation.EError.None)
                CheckMarketSegmentConversion(reseObj);

            if (reseObj.ErrorCode == ExternalChannel.Data.ChannelReservationInformation.EError.None)
                CheckMarketSourceConversion(reseObj);

            if (reseObj.ErrorCode == ExternalChannel.Data.ChannelReservationInformation.EError.None)
                CheckGuestTypeConversion(reseObj);

            if (reseObj.ErrorCode == ExternalChannel.Data.ChannelReservationInformation.EError.None)
                CheckCreditCardConversion(reseObj);

            if (reseObj.ErrorCode == ExternalChannel.Data.ChannelReservationInformation.EError.None)
                CheckGuaranteeConversion(reseObj);

            // Per-room Services and reservation-wide GeneralServices go through the same
            // conversion routine, one after the other.
            if (reseObj.ErrorCode == ExternalChannel.Data.ChannelReservationInformation.EError.None)
                CheckServicesConversion(reseObj, reseObj.Services);

            if (reseObj.ErrorCode == ExternalChannel.Data.ChannelReservationInformation.EError.None)
                CheckServicesConversion(reseObj, reseObj.GeneralServices);

            if (reseObj.ErrorCode == ExternalChannel.Data.ChannelReservationInformation.EError.None)
                CheckSpecialRequestsConversion(reseObj);

            // Payments are checked only when the general payment list is non-null and has at least
            // one entry, so a reservation without deposits never reaches CheckPaymentConversion.
            if (reseObj.ErrorCode == ExternalChannel.Data.ChannelReservationInformation.EError.None
                && reseObj.GeneralReservationPayments != null
                && reseObj.GeneralReservationPayments.Any())
                CheckPaymentConversion(reseObj, reseObj.GeneralReservationPayments);
        }

        #region Reservation
        /// <summary>
        /// Returns text only when the transport has a non-empty ID and a Time other than
        /// DateTime.MinValue, which is how an unset time shows here. Otherwise it returns an empty
        /// string. The label is followed by type, ID, short date and short time; date and time use
        /// the current culture and are joined with no space between them.
        /// </summary>
        private string GetTransportInfo(string type, IdisoMessages.TransportInfoTypeTransportInfo1 transportInfo)
        {
            string info = string.Empty;

            if (!string.IsNullOrEmpty(transportInfo.ID) && transportInfo.Time != DateTime.MinValue)
                info = type + " " + transportInfo.Type + " " + transportInfo.ID + " " + transportInfo.Time.ToShortDateString() + transportInfo.Time.ToShortTimeString();

            return info;
        }
        /// <summary>
        /// Example: ProgramID "GOLD" with MembershipID "123" gives "GOLD =&gt; 123". A missing
        /// ProgramID gives just "123", and when both are empty the result is an empty string.
        /// </summary>
        private string GetLoyaltyInfo(IdisoMessages.CustomerTypeCustLoyalty1 loyalty)
        {
            string info = string.Empty;

            if (!string.IsNullOrEmpty(loyalty.ProgramID) || !string.IsNullOrEmpty(loyalty.MembershipID))
                info = (!string.IsNullOrEmpty(loyalty.ProgramID) ? loyalty.ProgramID + " => " : string.Empty) + loyalty.MembershipID;

            return info;
        }
        /// <summary>
        /// Walks every profile of the ResGuest. Each customer profile (type 1 with a Customer)
        /// builds a new CustomerInformation from scratch, so when several qualify, the last one
        /// processed is the result. Returns null with no error when no such profile exists. Returns
        /// null with ChannelReservationInvalidGuestData when the guest still lacks a first or last
        /// name after the fallbacks. Transport, loyalty, NIF and document details are gathered as
        /// text and written into guest.Comments at the end.
        /// </summary>
        protected CustomerInformation BuildGuestInformation(IdisoMessages.ResGuestsTypeResGuest2 resGuest, out ChannelReservationInformation.EError guestError)
        {
            CustomerInformation guest = null;
            guestError = ChannelReservationInformation.EError.None;

            string arrivalTransportInfo = string.Empty;
            string departureTransportInfo = string.Empty;
            string loyaltyInfo = string.Empty;
            string tradeInfo = string.Empty;
            string guestDocInfo = string.Empty;

            if (resGuest.ArrivalTransport != null)
            {
                // The arrival label starts with a space, so any arrival text begins with a space
                // as well.
                arrivalTransportInfo = GetTransportInfo(" Arrival transport:", resGuest.ArrivalTransport.TransportInfo);
            }
            if (resGuest.DepartureTransport != null)
            {
                // Departure text is appended to the same string that already holds the arrival
                // text, so both end up together, arrival first, in one entry of the guest comment.
                arrivalTransportInfo = arrivalTransportInfo + GetTransportInfo(" Departure transport:", resGuest.DepartureTransport.TransportInfo);
            }

            if (resGuest.Profiles != null)
            {
                foreach (IdisoMessages.ProfilesTypeProfileInfo1 profile in resGuest.Profiles)
                {
                    if (profile.Profile != null)
                    {
                        if (profile.Profile.Customer != null && profile.Profile.ProfileType == CUSTOMERPROFILETYPE)
                        {
                            // A fresh object for each customer profile means fields set from an
                            // earlier profile are not carried over.
                            guest = new CustomerInformation();
                            // Only the first PersonName is read. Each given name is followed by a
                            // space, so given names "Ana" and "Maria" produce "Ana Maria " with a
                            // trailing space, which stays in GuestName.
                            if (profile.Profile.Customer.PersonName != null && profile.Profile.Customer.PersonName[0] != null)
                            {
                                if (profile.Profile.Customer.PersonName[0].GivenName != null)
                                {
                                    foreach (string name in profile.Profile.Customer.PersonName[0].GivenName)
                                        guest.GuestName = guest.GuestName + name + " ";
                                }

                                // The surname falls back to the given names, and the given names
                                // then fall back to the surname. A profile with only one of the
                                // two therefore fills both fields, and only a profile with neither
                                // is rejected by the check at the end.
                                guest.GuestLastName = !string.IsNullOrEmpty(profile.Profile.Customer.PersonName[0].Surname) ? profile.Profile.Customer.PersonName[0].Surname : guest.GuestName;
                                if (String.IsNullOrEmpty(guest.GuestName))
                                    guest.GuestName = guest.GuestLastName;

                                // Only the first name prefix is kept; a missing or empty prefix
                                // array gives an empty string.
                                guest.ChannelNamePrefix = profile.Profile.Customer.PersonName[0].NamePrefix != null && profile.Profile.Customer.PersonName[0].NamePrefix.Length > 0
                                                         ? profile.Profile.Customer.PersonName[0].NamePrefix[0]
                                                         : string.Empty;
                            }

                            // "Female" maps to Female. Any other non-empty value except the
                            // unknown marker, for example "F" or "female", maps to Male. An empty
                            // or unknown gender leaves the field unset.
                            if (!String.IsNullOrEmpty(profile.Profile.Customer.Gender) && profile.Profile.Customer.Gender != GENDERUNKNONW)
                            {
                                guest.Gender = profile.Profile.Customer.Gender == GENDERFEMALE ? eGender.Female : eGender.Male;
                            }
                            //http://www.opentravel.org/OpenTravel_10B/opentravel/code_lists/code_p.htm
                            //o	1 - Phone
                            if (profile.Profile.Customer.Telephone != null && profile.Profile.Customer.Telephone.Any(x => !String.IsNullOrEmpty(x.PhoneNumber) && !String.IsNullOrEmpty(x.PhoneTechType) && x.PhoneTechType == PHONETECHVOICE))
                                guest.Telephone = profile.Profile.Customer.Telephone.First(x => !String.IsNullOrEmpty(x.PhoneNumber) && !String.IsNullOrEmpty(x.PhoneTechType) && x.PhoneTechType == PHONETECHVOICE).PhoneNumber.Trim();

                            //o	3 - Fax
                            if (profile.Profile.Customer.Telephone != null && profile.Profile.Customer.Telephone.Any(x => !String.IsNullOrEmpty(x.PhoneNumber) && !String.IsNullOrEmpty(x.PhoneTechType) && x.PhoneTechType == PHONETECHFAX))
                                guest.Fax = profile.Profile.Customer.Telephone.First(x => !String.IsNullOrEmpty(x.PhoneNumber) && !String.IsNullOrEmpty(x.PhoneTechType) && x.PhoneTechType == PHONETECHFAX).PhoneNumber.Trim();

                            //o	5 - Mobile
                            if (profile.Profile.Customer.Telephone != null && profile.Profile.Customer.Telephone.Any(x => !String.IsNullOrEmpty(x.PhoneNumber) && !String.IsNullOrEmpty(x.PhoneTechType) && x.PhoneTechType == PHONETECHMOBILE))
                                guest.CellPhone = profile.Profile.Customer.Telephone.First(x => !String.IsNullOrEmpty(x.PhoneNumber) && !String.IsNullOrEmpty(x.PhoneTechType) && x.PhoneTechType == PHONETECHMOBILE).PhoneNumber.Trim();

                            // Every non-empty email value is trimmed, and the results are joined
                            // with ';', so two usable entries become one string with a single ';'
                            // between them.
                            if (profile.Profile.Customer.Email != null && profile.Profile.Customer.Email.Any(x => !String.IsNullOrEmpty(x.Value)))
                            {
                                guest.Email = String.Join(";", profile.Profile.Customer.Email.Where(x => !String.IsNullOrEmpty(x.Value)).Select(x => x.Value.Trim()));
                            }

                            //	CitizenCountryName -	Code attributes.
                            //El formato debe ser como lo especificado en ISO-3166. Estándar de dos dígitos. 
                            if (profile.Profile.Customer.CitizenCountryName != null && profile.Profile.Customer.CitizenCountryName.Any(x => !String.IsNullOrEmpty(x.Code)))
                                guest.NhCountryCode = profile.Profile.Customer.CitizenCountryName.First(x => !String.IsNullOrEmpty(x.Code)).Code.Trim().ToUpper();

                            // Every address is processed in turn, and each part it supplies
                            // overwrites the guest field. With several addresses, the last one
                            // that carries a given part wins. A country code found here also
                            // replaces the citizenship code set just above.
                            if (profile.Profile.Customer.Address != null)
                            {
                                foreach (IdisoMessages.CustomerTypeAddress1 address in profile.Profile.Customer.Address)
                                {
                                    if (address.CompanyName != null)
                                        guest.Company = address.CompanyName.Value;

                                    if (address.AddressLine != null)
                                    {
                                        // Blank address lines are dropped; the rest are trimmed
                                        // and joined with single spaces.
                                        List<string> addressInfo = new List<string>(address.AddressLine);
                                        guest.Address = String.Join(" ", addressInfo.Where(x => !String.IsNullOrEmpty(x)).Select(x => x.Trim()));
                                    }

                                    //o	PostalCode
                                    if (!String.IsNullOrEmpty(address.PostalCode))
                                        guest.PostalCode = !String.IsNullOrEmpty(address.PostalCode) ? address.PostalCode.Trim() : string.Empty;

                                    //o	CityName StateProv
                                    if (!String.IsNullOrEmpty(address.CityName) || address.StateProv != null)
                                    {
                                        // Location is the city followed by the state value and
                                        // state code, with empty pieces filtered out. Example:
                                        // city "Lyon", state value "Rhone" and code "69" give
                                        // "Lyon Rhone 69". A city with no StateProv gives just
                                        // "Lyon".
                                        List<string> locationInfo = new List<string>();
                                        locationInfo.Add(address.CityName);
                                        if (address.StateProv != null)
                                            locationInfo.Add(String.Join(" ", address.StateProv.Value, address.StateProv.StateCode));
                                        guest.Location = String.Join(" ", locationInfo.Where(x => !String.IsNullOrEmpty(x)).Select(x => x.Trim()));
                                    }

                                    // State puts the code before the value, the reverse of
                                    // Location, and is set only when a StateCode is present.
                                    if (address.StateProv != null && !String.IsNullOrEmpty(address.StateProv.StateCode))
                                        guest.State = address.StateProv.StateCode + " " + address.StateProv.Value;

                                    // ChannelCountryCode takes the country name text, while
                                    // NhCountryCode takes the upper-cased country code.
                                    if (address.CountryName != null && !String.IsNullOrEmpty(address.CountryName.Code))
                                    {
                                        guest.ChannelCountryCode = address.CountryName.Value;
                                        guest.NhCountryCode = !String.IsNullOrEmpty(address.CountryName.Code) ? address.CountryName.Code.ToUpper() : String.Empty;
                                    }
                                }
                            }

                            //CustLoyalty Type="CreditCardNumber"
                            if (profile.Profile.Customer.CustLoyalty != null)
                            {
                                // Each loyalty entry adds a space and then its text, so the
                                // collected string starts with a space. An entry with no program
                                // and no membership still adds a space.
                                foreach (IdisoMessages.CustomerTypeCustLoyalty1 loyalty in profile.Profile.Customer.CustLoyalty)
                                    loyaltyInfo = loyaltyInfo + " " + GetLoyaltyInfo(loyalty);
                            }

                            //CodeContext= "CIF". Nif
                            if (profile.Profile.Customer.EmployerInfo != null && profile.Profile.Customer.EmployerInfo.CodeContext == "CIF"
                                    && !String.IsNullOrEmpty(profile.Profile.Customer.EmployerInfo.Code))
                            {
                                // NIF text is built only when CodeContext is exactly "CIF" and a
                                // code is present; the code is trimmed.
                                tradeInfo = String.Format("NIF information: {0}", profile.Profile.Customer.EmployerInfo.Code.Trim());
                            }

                            // Only the first document is copied. Emission and validation dates are
                            // set only when their Specified flags are true; otherwise they keep
                            // the DocumentInformation defaults.
                            if (profile.Profile.Customer.Document != null && profile.Profile.Customer.Document.Any())
                            {
                                guest.Document = new DocumentInformation();
                                guest.Document.ChannelDocumentType = profile.Profile.Customer.Document[0].DocType;
                                guest.Document.DocumentNumber = profile.Profile.Customer.Document[0].DocID;
                                guest.ChannelNationalityCountryCode = profile.Profile.Customer.Document[0].DocHolderNationality;
                                if (profile.Profile.Customer.Document[0].EffectiveDateSpecified)
                                    guest.Document.EmissionDate = profile.Profile.Customer.Document[0].EffectiveDate;
                                if (profile.Profile.Customer.Document[0].ExpireDateSpecified)
                                    guest.Document.ValidationDate = profile.Profile.Customer.Document[0].ExpireDate;
                                guest.Document.ChannelEmissionCountryCode = profile.Profile.Customer.Document[0].DocIssueCountry;
                                guest.Document.EmissionLocal = profile.Profile.Customer.Document[0].DocIssueLocation;
                            }

                            // PrimaryIndicator is copied only when the message marks it as
                            // specified; otherwise the guest keeps its default.
                            if (resGuest.PrimaryIndicatorSpecified)
                                guest.PrimaryIndicator = resGuest.PrimaryIndicator;

                            // Rejecting the guest here sets it to null, which also skips the
                            // comment building below.
                            if (String.IsNullOrEmpty(guest.GuestName) || String.IsNullOrEmpty(guest.GuestLastName))
                            {
                                guestError = ChannelReservationInformation.EError.ChannelReservationInvalidGuestData;
                                guest = null;
                            }
                        }
                    }
                }
            }

            // The comment block is written when any of the transport, loyalty or NIF texts exists,
            // or when the base class returns non-empty text for the guest document. It is appended
            // to any existing comments and wrapped in parentheses: the guest's names come first,
            // then each present piece followed by "; ". The piece order is NIF, transport,
            // loyalty, then document.
            if (guest != null)
            {
                guestDocInfo = GetGuestDocumentInformationAsComments(guest.Document);

                if (!(String.IsNullOrEmpty(arrivalTransportInfo)
                    && String.IsNullOrEmpty(loyaltyInfo)
                    && String.IsNullOrEmpty(tradeInfo))
                    || !String.IsNullOrEmpty(guestDocInfo))
                {
                    guest.Comments = guest.Comments + "("
                                    + guest.GuestName + " " + guest.GuestLastName + " "
                                    + (!String.IsNullOrEmpty(tradeInfo) ? tradeInfo + "; " : string.Empty)
                                    + (!String.IsNullOrEmpty(arrivalTransportInfo) ? arrivalTransportInfo + "; " : string.Empty)
                                    + (!String.IsNullOrEmpty(loyaltyInfo) ? " Loyalty information: " + loyaltyInfo + "; " : string.Empty)
                                    + (!String.IsNullOrEmpty(guestDocInfo) ? guestDocInfo + "; " : string.Empty)
                                    + ") ";
                }

            }
            return guest;
        }
        /// <summary>
        /// Maps a company (type 3) or travel agency (type 4) profile, chosen by the caller, into
        /// CompanyInformation. Any exception inside, for example a profile without CompanyInfo
        /// reaching the telephone check, is caught and makes the method return null. guestError is
        /// not changed on that path and stays None.
        /// </summary>
        protected CompanyInformation BuildCompanyTravelAgencyInformation(IdisoMessages.ProfilesTypeProfileInfo1 profileInfo, out ChannelReservationInformation.EError guestError)
        {
            CompanyInformation companyInfo = new CompanyInformation();
            guestError = ChannelReservationInformation.EError.None;

            try
            {
                //<Profile ProfileType="3"> Company
                // <CompanyInfo>
                if (profileInfo.Profile.CompanyInfo != null && profileInfo.Profile.CompanyInfo.CompanyName != null && profileInfo.Profile.CompanyInfo.CompanyName.Any(x => !String.IsNullOrEmpty(x.Code) && !String.IsNullOrEmpty(x.Value)))
                {
                    // The first name entry with both a code and a value supplies Code, Name and
                    // CodeContext. Entries missing either one are skipped.
                    IdisoMessages.CompanyNameType2 companyName = profileInfo.Profile.CompanyInfo.CompanyName.First(x => !String.IsNullOrEmpty(x.Code) && !String.IsNullOrEmpty(x.Value));
                    companyInfo.Code = companyName.Code;
                    companyInfo.Name = companyName.Value;
                    companyInfo.CodeContext = companyName.CodeContext;
                }

                // Only the first voice number is taken, and unlike the guest's phone it is not
                // trimmed.
                if (profileInfo.Profile.CompanyInfo.TelephoneInfo != null && profileInfo.Profile.CompanyInfo.TelephoneInfo.Any(x => !String.IsNullOrEmpty(x.PhoneNumber) && !String.IsNullOrEmpty(x.PhoneTechType) && x.PhoneTechType == PHONETECHVOICE))
                    companyInfo.Telephone = profileInfo.Profile.CompanyInfo.TelephoneInfo.First(x => !String.IsNullOrEmpty(x.PhoneNumber) && !String.IsNullOrEmpty(x.PhoneTechType) && x.PhoneTechType == PHONETECHVOICE).PhoneNumber;

                if (profileInfo.Profile.CompanyInfo.Email != null && profileInfo.Profile.CompanyInfo.Email.Any(x => !String.IsNullOrEmpty(x.Value)))
                {
                    companyInfo.Email = String.Join(";", profileInfo.Profile.CompanyInfo.Email.Where(x => !String.IsNullOrEmpty(x.Value)).Select(x => x.Value.Trim()));
                }

                //Address Type="2"
                if (profileInfo.Profile.CompanyInfo.AddressInfo != null && profileInfo.Profile.CompanyInfo.AddressInfo.Any(x => !String.IsNullOrEmpty(x.Type) && x.Type == "2"))
                {
                    // Only the first address with Type "2" is used; any other address types are
                    // ignored.
                    IdisoMessages.CompanyInfoTypeAddressInfo1 address = profileInfo.Profile.CompanyInfo.AddressInfo.FirstOrDefault(x => !String.IsNullOrEmpty(x.Type) && x.Type == "2");
                    if (address != null)
                    {
                        List<string> addressInfo = new List<string>(address.AddressLine);
                        companyInfo.Address = String.Join(" ", addressInfo.Where(x => !String.IsNullOrEmpty(x)).Select(x => x.Trim()));
                        // City and postal code are trimmed, and become null rather than empty when
                        // missing.
                        companyInfo.City = !String.IsNullOrEmpty(address.CityName) ? address.CityName.Trim() : null;
                        companyInfo.PostalCode = !String.IsNullOrEmpty(address.PostalCode) ? address.PostalCode.Trim() : null;
                        if (address.StateProv != null)
                            companyInfo.State = !String.IsNullOrEmpty(address.StateProv.StateCode) ? address.StateProv.StateCode.Trim() : null;
                        if (address.CountryName != null)
                        {
                            // Both country fields take the same raw code, with no upper-casing,
                            // unlike the guest mapping.
                            companyInfo.ChannelCountryCode = address.CountryName.Code;
                            companyInfo.NhCountryCode = address.CountryName.Code;
                        }
                    }
                }
            }
            catch (Exception)
            {
                companyInfo = null;
            }

            return companyInfo;
        }

        /// <summary>
        /// Book, Commit => Reservation
        /// Modify => Modification
        /// Any other status => Cancellation
        /// </summary>
        protected ExternalChannelsCommon.EReseType GetChannelReservationType(IdisoMessages.HotelReservationType1 hotelReservation)
        {
            // "Commit" is matched through the enum member name, so the status text must equal that
            // name exactly.
            ExternalChannelsCommon.EReseType reseType = new ExternalChannelsCommon.EReseType();

            // Only the exact statuses "Book" and "Commit" are a reservation and "Modify" a
            // modification. "Cancelled" and any other status count as cancellation.
            if (hotelReservation.ResStatus == BOOK || hotelReservation.ResStatus == IdisoMessages.TransactionActionType.Commit.ToString())
                reseType = ExternalChannelsCommon.EReseType.New;
            else if (hotelReservation.ResStatus == MODIFY)
                reseType = ExternalChannelsCommon.EReseType.Modified;
            else
                reseType = ExternalChannelsCommon.EReseType.Cancelled;

            return reseType;
        }
        #endregion Reservation

        #region Guarantee
        /// <summary>
        ///     <Guarantee GuaranteeCode="13">
        ///         <GuaranteesAccepted>
        ///             <GuaranteeAccepted GuaranteeCode="13">
        ///                 <Description>
        ///                     <Text>CREDIT CARD</Text>
        ///                 </Description>
        ///             </GuaranteeAccepted>
        ///         </GuaranteesAccepted>
        ///     </Guarantee>        
        /// </summary>
        protected void GetGuaranteeInformation(IdisoMessages.GuaranteeType2 channelGuarantee, ChannelReservationInformation rese)
        {
            //Garantía PMS.	Código de ecosistema.		Atributo7 	GuaranteeCode
            if (!String.IsNullOrEmpty(channelGuarantee.GuaranteeCode))
                rese.ChannelGuaranteeCode = channelGuarantee.GuaranteeCode;

            //Texto - es beneficioso para la autonotificación.	Parents (Padres)/ ámbitos + nombre de la garantía PMS del mensaje (alternativa? Parámetro?).	
            if (channelGuarantee.GuaranteeDescription != null)
            {
                // Uses the first non-null paragraph and, among its Items, the first plain
                // formatted-text entry; other item kinds are passed over. An empty text leaves
                // ChannelGuaranteeName as it was.
                IdisoMessages.ParagraphType1 paragraph = channelGuarantee.GuaranteeDescription.FirstOrDefault(x => x != null);
                if (paragraph != null)
                {
                    IdisoMessages.FormattedTextTextType description = (IdisoMessages.FormattedTextTextType)paragraph.Items.FirstOrDefault(x => x is IdisoMessages.FormattedTextTextType);
                    if (description != null && !String.IsNullOrEmpty(description.Value))
                        rese.ChannelGuaranteeName = description.Value;
                }
            }
        }
        #endregion Guarantee
        #region RoomRates
        /// <summary>
        /// Returns a PMS meal plan only when the indicator is both specified and true and at least
        /// one code exists. Only the first code is looked at. For example, codes ["3","1"] give
        /// BedBreakfast. A code matching none of the branches, including the last one that compares
        /// against PMSCLOUDRESIDTYPE, gives null.
        /// </summary>
        private PMSRatePlans? GetRateMealPlanFromIdisoMealPlan(IdisoMessages.RatePlanTypeMealsIncluded1 channelMealPlan)
        {
            // An empty nullable, so the method returns null unless a branch below assigns a plan.
            PMSRatePlans? ratePlan = new PMSRatePlans?();

            if (channelMealPlan != null && channelMealPlan.MealPlanIndicatorSpecified && channelMealPlan.MealPlanIndicator
                && channelMealPlan.MealPlanCodes != null && channelMealPlan.MealPlanCodes.Any())
            {
                // Opera - Mealplan Id
                //AI 1 All Inclusive  
                //BB 3 Bed & Breakfast 
                //EP 14 Room Only 
                //HB 12 Half Board
                //MP 28 Fullboard
                if (channelMealPlan.MealPlanCodes[0] == "1")
                    ratePlan = PMSRatePlans.AllInclusive;
                else if (channelMealPlan.MealPlanCodes[0] == "3")
                    ratePlan = PMSRatePlans.BedBreakfast;
                else if (channelMealPlan.MealPlanCodes[0] == "14")
                    ratePlan = PMSRatePlans.RoomOnly;
                else if (channelMealPlan.MealPlanCodes[0] == "12")
                    ratePlan = PMSRatePlans.HalfBoard;
                else if (channelMealPlan.MealPlanCodes[0] == CHN_Idiso.PMSCLOUDRESIDTYPE)
                    ratePlan = PMSRatePlans.FullBoard;
            }

            return ratePlan;
        }
        /// <summary>
        /// Unlike the method above, this ignores the meal-plan indicator and returns the first code
        /// as raw text. Codes ["12","3"] give "12"; no codes give an empty string.
        /// </summary>
        private string GetIdisoRateMealPlan(IdisoMessages.RatePlanTypeMealsIncluded1 channelMealPlan)
        {
            string mealPlan = (channelMealPlan != null && channelMealPlan.MealPlanCodes != null && channelMealPlan.MealPlanCodes.Any()
                                ? channelMealPlan.MealPlanCodes[0]
                                : string.Empty);


            return mealPlan;
        }
        /// <summary>
        /// Data for one rate plan, collected from the room stay's RatePlans and looked up by
        /// RatePlanCode when a rate is first created. RateDescription is filled from an empty
        /// string when built, so rate names come out empty.
        /// </summary>
        private class AuxRateData
        {
            public string RateDescription { get; set; }
            public ExternalChannel.Data.PMSRatePlans? MealPlanInformed { get; set; }
            public string ChannelMealPlan { get; set; }
        }
        #endregion RoomRates

        #region Service
        /// <summary>
        /// Copies one Idiso service using only its first Price entry, with DecimalPlaces fixed at
        /// 2. When both price dates are specified, Date is the effective date and DaysCount is the
        /// whole-day difference; effective day 10 and expire day 13 give DaysCount 3. Any
        /// exception, such as a missing Base on the first price, returns null with
        /// ChannelReservationInvalidServiceInformation.
        /// </summary>
        private ServiceInformation BuildService(IdisoMessages.ServicesTypeService1 channelService, out ChannelReservationInformation.EError error)
        {
            ServiceInformation service = new ServiceInformation();
            error = ChannelReservationInformation.EError.None;

            try
            {
                // A missing RPH becomes an empty string; the caller then keys the service by its
                // position instead.
                service.RPH = !string.IsNullOrEmpty(channelService.ServiceRPH) ? channelService.ServiceRPH : string.Empty;
                service.ChannelServiceCode = channelService.ServiceInventoryCode;
                // A service counts as included in the rate only when Inclusive is both specified
                // and true.
                service.IncludedOnRate = channelService.InclusiveSpecified && channelService.Inclusive;

                if (channelService.Price != null && channelService.Price.Any())
                {
                    if (channelService.Price[0].Base.AmountBeforeTaxSpecified)
                        service.PriceBeforeTax = channelService.Price[0].Base.AmountBeforeTax;

                    if (channelService.Price[0].Base.AmountAfterTaxSpecified)
                        service.PriceAfterTax = channelService.Price[0].Base.AmountAfterTax;

                    service.DecimalPlaces = 2;

                    if (channelService.Price[0].EffectiveDateSpecified && channelService.Price[0].ExpireDateSpecified)
                    {
                        service.Date = channelService.Price[0].EffectiveDate;
                        service.DaysCount = (channelService.Price[0].ExpireDate.Date - channelService.Price[0].EffectiveDate.Date).Days;
                    }
                }
                else
                    service.PriceAfterTax = 0;

                // Quantity is copied only when flagged as specified; otherwise it keeps its
                // default.
                if (channelService.QuantitySpecified)
                    service.Quantity = channelService.Quantity;
            }
            catch (Exception)
            {
                error = ChannelReservationInformation.EError.ChannelReservationInvalidServiceInformation;
                service = null;
            }

            return service;
        }
        #endregion Service

        #region Payments
        /// <summary>
        /// Gets payment for CHN_Idiso confirming messages 
        /// Payment
        ///          <Payment PaymentType="DEPOSIT">
        ///			    <Amount Amount="3.30" CurrencyCode="EUR" />
        ///		    </Payment>
        /// </summary>
        protected virtual List<ReservationPayment> BuildReservationPayments(IdisoMessages.RequiredPaymentsTypeGuaranteePayment1[] depositPayments, string currency, out ChannelReservationInformation.EError paymentError)
        {
            // Only the error path returns null. When no entry has a specified, positive
            // AmountPercent, the result is an empty list, not null.
            paymentError = ChannelReservationInformation.EError.None;
            ReservationPayment reservationPayment = null;
            List<ReservationPayment> reservationPayments = new List<ReservationPayment>();

            try
            {
                // Each qualifying deposit becomes one Deposit payment; entries with no amount or
                // an amount of zero or less are skipped.
                if (depositPayments != null && depositPayments.Any(x => x.AmountPercent != null && x.AmountPercent.AmountSpecified && x.AmountPercent.Amount > 0))
                {
                    foreach (var depositPayment in depositPayments.Where(x => x.AmountPercent != null && x.AmountPercent.AmountSpecified && x.AmountPercent.Amount > 0))
                    {
                        reservationPayment = new ReservationPayment();
                        // The payment is added to the list before its fields are filled. The list
                        // holds the same object, so the assignments below still show up in it.
                        reservationPayments.Add(reservationPayment);

                        // PaymentCode is stored raw as the channel payment type; no mapping to PMS
                        // values happens here.
                        reservationPayment.ChannelPaymentType = depositPayment.PaymentCode;
                        reservationPayment.PaymentType = ExternalChannelsCommon.EPaymentType.Deposit;
                        if (depositPayment.Description != null)
                        {
                            IdisoMessages.ParagraphType1 paragraph = depositPayment.Description.FirstOrDefault(x => x != null);
                            if (paragraph != null)
                            {
                                // The reference text comes from the first formatted-text item of
                                // the first non-null description paragraph.
                                IdisoMessages.FormattedTextTextType1 description
                                                    = (IdisoMessages.FormattedTextTextType1)paragraph.Items.FirstOrDefault(x => x is IdisoMessages.FormattedTextTextType1);
                                if (description != null && !String.IsNullOrEmpty(description.Value))
                                    reservationPayment.ChannelPaymentReference = description.Value;
                            }
                        }

                        // The amount is taken as is, and the currency is the one passed in by the
                        // caller, which comes from the reservation Total.
                        reservationPayment.PaymentValue = depositPayment.AmountPercent.Amount;
                        reservationPayment.ChannelCurrency = currency;
                    }
                }
            }
            catch (Exception)
            {
                paymentError = ChannelReservationInformation.EError.ChannelReservationInvalidServiceInformation;
                // Any exception while building the list discards every payment built so far and
                // reports ChannelReservationInvalidServiceInformation.
                reservationPayments = null;
            }

            return reservationPayments;
        }
        #endregion Payments

        /// <summary>
        /// Creation of CHN_Idiso reservations for every room in message (one by one) with the same rate plan
        /// </summary>
        /// <param name="hotelReservation">CHN_Idiso reservation</param>
        /// <returns>Reservation List</returns>
        protected List<ChannelReservationInformation> CreateChannelReservationInformation(IdisoMessages.HotelReservationType1 hotelReservation)
        {
            // channelRooms maps RoomTypeCode to the room clone being priced, and auxRateData maps
            // RatePlanCode to its extra rate data. Both are rebuilt for each room stay.
            Dictionary<string, BuildRateInformation> channelRooms = null;
            Dictionary<string, AuxRateData> auxRateData = null;
            AuxRateData auxData;

            List<ChannelReservationInformation> channelReservations = new List<ChannelReservationInformation>();
            // chnRese is the template. Header fields are set on it, each room stay and room type
            // clones it, and on any failure the final catch returns it alone carrying the error.
            ChannelReservationInformation chnRese = new ChannelReservationInformation(_hotel);
            chnRese.ErrorCode = ChannelReservationInformation.EError.None;
            chnRese.ChannelHotelCode = _hotel.ChannelHotelCode;
            chnRese.ChannelHotelName = _hotel.ChannelHotelName;

            BuildRateInformation buildRateInfo = null;
            List<ReservationPayment> reservationPayments = null;
            ChannelReservationInformation.EError paymentError = ChannelReservationInformation.EError.None;

            try
            {
                string reservationRPH = string.Empty;
                // DateTimeNow comes from the base class, so every reservation built from one
                // message gets the same update time.
                chnRese.DateUpdate = DateTimeNow;

                // The first HotelReservationID whose source is "CRS" gives the channel reservation
                // code. Without one, the method stops with
                // ChannelReservationsInvalidReservationCode before reading anything else, and
                // ErrorMsg is left unset.
                if (hotelReservation.ResGlobalInfo != null && hotelReservation.ResGlobalInfo.HotelReservationIDs != null
                    && hotelReservation.ResGlobalInfo.HotelReservationIDs.Any(x => x.ResID_Source == CRSRESIDSOURCE))
                    chnRese.ChannelReseCode = hotelReservation.ResGlobalInfo.HotelReservationIDs.First(x => x.ResID_Source == CRSRESIDSOURCE).ResID_Value;

                if (String.IsNullOrEmpty(chnRese.ChannelReseCode))
                {

                    chnRese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationsInvalidReservationCode;
                    throw new Exception("Invalid channel reservation code");
                }

                // All imported prices are marked tax-included, matching the after-tax base amounts
                // read from the room rates below.
                chnRese.InformedTaxes = ExternalChannelsCommon.TaxesValueType.TaxesIncluded;

                // Guests are keyed by RPH, so each room stay can pick its guests through
                // ResGuestRPHs.
                Dictionary<string, ExternalChannel.Data.CustomerInformation> guests = new Dictionary<string, ExternalChannel.Data.CustomerInformation>();

                ExternalChannel.Data.CustomerInformation guestInfo = null;
                ChannelReservationInformation.EError guestError = ChannelReservationInformation.EError.None;

                if (hotelReservation.ResGuests != null)
                {
                    // The key is GuestRPH when present, otherwise the guest's 1-based position
                    // among the ResGuests that have a customer profile. For example, the second
                    // such guest gets the key "2".
                    int index = 1;
                    // This filter matches the condition BuildGuestInformation uses to create a
                    // guest, so a call that returns no error also returns a non-null guest.
                    foreach (IdisoMessages.ResGuestsTypeResGuest2 resGuest in hotelReservation.ResGuests.Where(x => x.Profiles != null && x.Profiles.Any(y => y.Profile != null && y.Profile.ProfileType == CUSTOMERPROFILETYPE && y.Profile.Customer != null)))
                    {
                        guestInfo = BuildGuestInformation(resGuest, out guestError);
                        if (guestError != ChannelReservationInformation.EError.None)
                        {
                            chnRese.ErrorCode = guestError;
                            throw new Exception("Invalid guest information");
                        }

                        reservationRPH = !string.IsNullOrEmpty(guestInfo.GuestRPH) ? guestInfo.GuestRPH : index.ToString();
                        try
                        {
                            // Dictionary.Add throws on a repeated key, which is reported as
                            // ChannelReservationInvalidGuestRPH. When several guests are marked
                            // primary, the last one processed becomes the header's primary
                            // customer.
                            guests.Add(reservationRPH, guestInfo);
                            if (guestInfo.PrimaryIndicator)
                                chnRese.PrimaryCustomer = guestInfo;
                        }
                        catch (Exception ex)
                        {
                            chnRese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidGuestRPH;
                            chnRese.ErrorMsg = ex.Message;
                            throw ex;
                        }
                        index++;
                    }
                }

                #region TravelAgency
                // Only the first type 4 profile found across all ResGuests is used. A null result
                // after a caught exception comes with no error code, so ChannelAgency can end up
                // null without the reservation failing.
                if (hotelReservation.ResGuests != null && hotelReservation.ResGuests.Any(x => x.Profiles != null && x.Profiles.Any(y => y.Profile != null && y.Profile.ProfileType == TRAVELAGENCYPROFILETYPE)))
                {
                    IdisoMessages.ProfilesTypeProfileInfo1 profileInfo = hotelReservation.ResGuests.First(x => x.Profiles != null && x.Profiles.Any(y => y.Profile != null && y.Profile.ProfileType == TRAVELAGENCYPROFILETYPE)).Profiles.First(y => y.Profile != null && y.Profile.ProfileType == TRAVELAGENCYPROFILETYPE);

                    ExternalChannel.Data.ChannelReservationInformation.EError taError = ExternalChannel.Data.ChannelReservationInformation.EError.None;
                    ExternalChannel.Data.CompanyInformation chnTA = BuildCompanyTravelAgencyInformation(profileInfo, out taError);
                    if (taError != ExternalChannel.Data.ChannelReservationInformation.EError.None)
                    {
                        chnRese.ErrorCode = taError;
                        throw new Exception("Invalid travel agency information");
                    }

                    chnRese.ChannelAgency = chnTA;
                }
                #endregion TravelAgency

                #region Company
                // Same handling as the travel agency, for the first type 3 profile, stored as
                // ChannelCompany.
                if (hotelReservation.ResGuests != null && hotelReservation.ResGuests.Any(x => x.Profiles != null && x.Profiles.Any(y => y.Profile != null && y.Profile.ProfileType == COMPANYPROFILETYPE)))
                {
                    IdisoMessages.ProfilesTypeProfileInfo1 profileInfo = hotelReservation.ResGuests.First(x => x.Profiles != null && x.Profiles.Any(y => y.Profile != null && y.Profile.ProfileType == COMPANYPROFILETYPE)).Profiles.First(y => y.Profile != null && y.Profile.ProfileType == COMPANYPROFILETYPE);

                    ExternalChannel.Data.ChannelReservationInformation.EError taError = ExternalChannel.Data.ChannelReservationInformation.EError.None;
                    ExternalChannel.Data.CompanyInformation chnCompany = BuildCompanyTravelAgencyInformation(profileInfo, out taError);
                    if (taError != ExternalChannel.Data.ChannelReservationInformation.EError.None)
                    {
                        chnRese.ErrorCode = taError;
                        throw new Exception("Invalid company information");
                    }

                    chnRese.ChannelCompany = chnCompany;
                }
                #endregion Company

                #region Services
                // Services are keyed by ServiceRPH, or by their 1-based position when it is empty.
                // Room stays claim them through ServiceRPHs.
                Dictionary<string, ExternalChannel.Data.ServiceInformation> services = new Dictionary<string, ExternalChannel.Data.ServiceInformation>();
                ExternalChannel.Data.ServiceInformation serviceInfo = null;
                ExternalChannel.Data.ChannelReservationInformation.EError error = ExternalChannel.Data.ChannelReservationInformation.EError.None;

                if (hotelReservation.Services != null)
                {
                    int index = 1;
                    foreach (IdisoMessages.ServicesTypeService1 channelService in hotelReservation.Services)
                    {
                        bool addToAllRoomsReserv = true;
                        serviceInfo = BuildService(channelService, out error);
                        if (error != ChannelReservationInformation.EError.None)
                        {
                            chnRese.ErrorCode = error;
                            throw new Exception("Invalid service information");
                        }

                        // A service must be included in the rate or carry a before-tax or
                        // after-tax price. A failure is reported as
                        // ChannelReservationInvalidServicePrice.
                        if (!serviceInfo.IncludedOnRate && !serviceInfo.PriceAfterTax.HasValue && !serviceInfo.PriceBeforeTax.HasValue)
                        {
                            chnRese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidServicePrice;
                            throw new Exception("Invalid service price");
                        }

                        reservationRPH = !string.IsNullOrEmpty(serviceInfo.RPH) ? serviceInfo.RPH : index.ToString();
                        try
                        {
                            // A repeated service key throws and is reported as
                            // ChannelReservationInvalidServiceRPH.
                            services.Add(reservationRPH, serviceInfo);
                        }
                        catch (Exception ex)
                        {
                            chnRese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidServiceRPH;
                            chnRese.ErrorMsg = ex.Message;
                            throw ex;
                        }
                        index++;
                    }
                }
                #endregion Services

                // ChannelReseTypeInformedByChannel records the type as read from the message,
                // alongside ChannelReseType.
                chnRese.ChannelReseDateTime = hotelReservation.CreateDateTime;
                chnRese.ChannelReseType = GetChannelReservationType(hotelReservation);
                chnRese.ChannelReseTypeInformedByChannel = chnRese.ChannelReseType;

                // The first POS entry with a RequestorID of Type "2" and a non-empty ID sets both
                // the primary code and the market origin code.
                if (hotelReservation.POS != null && hotelReservation.POS.Any(x => x.RequestorID != null && x.RequestorID.Type == "2" && !String.IsNullOrEmpty(x.RequestorID.ID)))
                {
                    chnRese.ChannelPrimaryCode = hotelReservation.POS.First(x => x.RequestorID != null && x.RequestorID.Type == "2" && !String.IsNullOrEmpty(x.RequestorID.ID)).RequestorID.ID;
                    chnRese.ChannelMarketOriginCode = chnRese.ChannelPrimaryCode;
                }

                // The first non-empty AgentSine across the POS entries becomes the secondary code.
                if (hotelReservation.POS != null && hotelReservation.POS.Any(x => !string.IsNullOrEmpty(x.AgentSine)))
                    chnRese.ChannelSecundaryCode = hotelReservation.POS.First(x => !string.IsNullOrEmpty(x.AgentSine)).AgentSine;

                // Inside ResGlobalInfo only TimeSpan is required. If ResGlobalInfo itself is
                // missing, this whole block, including the date check and payments, is skipped; if
                // it is present without a TimeSpan, the reservation fails.
                if (hotelReservation.ResGlobalInfo != null)
                {
                    if (hotelReservation.ResGlobalInfo.Comments != null)
                    {
                        // Each formatted-text item of every global comment is appended to the
                        // reservation comments with a leading space; other item kinds are ignored.
                        foreach (IdisoMessages.CommentTypeComment1 resGlobalInfoComment in hotelReservation.ResGlobalInfo.Comments)
                        {
                            if (resGlobalInfoComment.Items != null)
                            {
                                foreach (IdisoMessages.FormattedTextTextType resGlobalInfoText in resGlobalInfoComment.Items.Where(x => x is IdisoMessages.FormattedTextTextType))
                                {
                                    chnRese.Comments = chnRese.Comments + " " + resGlobalInfoText.Value;
                                }
                            }
                        }
                    }

                    #region Garantee
                    if (hotelReservation.ResGlobalInfo.Guarantee != null)
                    {
                        GetGuaranteeInformation(hotelReservation.ResGlobalInfo.Guarantee, chnRese);
                    }
                    #endregion Garantee

                    // When vouchers are enabled, the CRS code is the default PMS voucher. A
                    // channel-sourced ID found just below replaces it.
                    if (_hotel.BookingVoucherType != ExternalChannelsCommon.EBookingVoucherType.None)
                    {
                        chnRese.PMSVoucher = chnRese.ChannelReseCode;
                    }

                    //Aqui el eGDS informe el ID de eGDS
                    if (hotelReservation.ResGlobalInfo.HotelReservationIDs != null && hotelReservation.ResGlobalInfo.HotelReservationIDs.Any(x => x.ResID_Source == CHANNELRESIDSOURCE))
                    {
                        // The channel's own ID, when present, fills the extranet fields and, if
                        // vouchers are enabled, replaces the voucher value and description.
                        IdisoMessages.HotelReservationIDsTypeHotelReservationID1 channelReserv = hotelReservation.ResGlobalInfo.HotelReservationIDs.FirstOrDefault(x => x.ResID_Source == CHANNELRESIDSOURCE);

                        if (channelReserv != null)
                        {
                            chnRese.ExtranetName = channelReserv.ResID_Source;
                            chnRese.ExtranetID = channelReserv.ResID_Value;

                            if (_hotel.BookingVoucherType != ExternalChannelsCommon.EBookingVoucherType.None)
                            {
                                chnRese.PMSVoucher = channelReserv.ResID_Value;
                                chnRese.PMSVoucherDescription = channelReserv.ResID_Source;
                            }
                        }
                    }

                    // Special requests are copied with their raw code and name; their conversion
                    // is checked later in CheckSpecialRequestsConversion.
                    if (hotelReservation.ResGlobalInfo.SpecialRequests != null && hotelReservation.ResGlobalInfo.SpecialRequests.Any())
                    {
                        foreach (IdisoMessages.SpecialRequestTypeSpecialRequest1 channelRequest in hotelReservation.ResGlobalInfo.SpecialRequests)
                        {
                            SpecialRequestInformation requestInfo = new SpecialRequestInformation();
                            requestInfo.ChannelRequestCode = channelRequest.RequestCode;
                            requestInfo.ChannelRequestName = channelRequest.Name;

                            chnRese.SpecialRequests.Add(requestInfo);
                        }
                    }

                    if (hotelReservation.ResGlobalInfo.TimeSpan != null)
                    {
                        //"Checkin-Checkout en formato AAAA-MM-DD". 
                        chnRese.CheckIn = DateTime.ParseExact(hotelReservation.ResGlobalInfo.TimeSpan.Start, "yyyy-MM-dd", CultureInfo.InvariantCulture);
                        // ParseExact throws on any other format. That exception reaches the outer
                        // catch, which reports ChannelReservationsInvalidData with the parse
                        // message, because no error code is set at this point.
                        chnRese.CheckOut = DateTime.ParseExact(hotelReservation.ResGlobalInfo.TimeSpan.End, "yyyy-MM-dd", CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        chnRese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidReservationDate;
                        chnRese.ErrorMsg = "Invalid date information";
                        throw new Exception(chnRese.ErrorMsg);
                    }

                    #region Payments
                    // Payments are built only when some deposit has a specified amount. The
                    // currency is read from Total.CurrencyCode, so Total has to be present. The
                    // resulting list is attached to the first room reservation at the end.
                    if (hotelReservation.ResGlobalInfo.DepositPayments != null && hotelReservation.ResGlobalInfo.DepositPayments.Any(x => x.AmountPercent != null && x.AmountPercent.AmountSpecified))
                    {
                        reservationPayments = BuildReservationPayments(hotelReservation.ResGlobalInfo.DepositPayments, hotelReservation.ResGlobalInfo.Total.CurrencyCode, out paymentError);
                        if (paymentError != ChannelReservationInformation.EError.None)
                        {
                            chnRese.ErrorCode = paymentError;
                            throw new Exception("Invalid payment information");
                        }
                    }
                    #endregion Payments
                }

                #region RoomStay
                // Each room stay, in order, becomes one reservation for each room type it lists.
                // Every resulting reservation is appended to channelReservations and numbered in
                // that order.
                if (hotelReservation.RoomStays != null && hotelReservation.RoomStays.Any())
                {
                    bool addServicesToFirstRoom = false;
                    decimal addServicesAmountToFirstRoom = 0;
                    decimal? roomRateValueBeforeTax = null;
                    // groupTotal adds up ResePriceValue over every room of every stay, and is then
                    // written to each reservation as the group total.
                    decimal groupTotal = 0;//cloudbase request

                    // Rounding precision used when service prices are split across rooms.
                    int decimals = 2;

                    foreach (IdisoMessages.RoomStaysTypeRoomStay1 roomStay in hotelReservation.RoomStays)
                    {
                        addServicesToFirstRoom = false;
                        addServicesAmountToFirstRoom = 0;
                        // These are set on the template before cloning, so a stay's market code
                        // carries over to later stays that do not give their own. "-1" stays in
                        // place until each room is numbered below.
                        chnRese.ChannelRoomReseCode = "-1";
                        if (!String.IsNullOrEmpty(roomStay.MarketCode))
                            chnRese.ChannelMarketSegmentCode = roomStay.MarketCode;

                        ChannelReservationInformation roomReseInfo = chnRese.CloneChannelReservationInformation();

                        // Each room stay starts with its own empty guest list and no primary
                        // customer, instead of the header's.
                        roomReseInfo.Customers = new List<CustomerInformation>();
                        roomReseInfo.PrimaryCustomer = null;
                        // Every RPH the stay lists must exist in the guests dictionary, or the
                        // reservation fails. A stay with no ResGuestRPHs gets every guest.
                        if (roomStay.ResGuestRPHs != null && roomStay.ResGuestRPHs.Any())
                        {
                            foreach (IdisoMessages.ResGuestRPHsTypeResGuestRPH1 resGuestRPH in roomStay.ResGuestRPHs)
                            {
                                CustomerInformation guestInformation = null;
                                guests.TryGetValue(resGuestRPH.RPH, out guestInformation);
                                if (guestInformation == null)
                                {
                                    chnRese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidGuestRPH;
                                    throw new Exception("Invalid guest RPH");
                                }

                                roomReseInfo.Customers.Add(guestInformation);
                                // The first primary-flagged guest of the stay becomes its primary
                                // customer. Failing that, the first guest in the list is used.
                                if (guestInformation.PrimaryIndicator && roomReseInfo.PrimaryCustomer == null)
                                    roomReseInfo.PrimaryCustomer = guestInformation;
                            }
                        }
                        else
                        {
                            roomReseInfo.Customers.AddRange(guests.Values);
                        }

                        if (roomReseInfo.PrimaryCustomer == null && roomReseInfo.Customers.Count > 0)
                            roomReseInfo.PrimaryCustomer = roomReseInfo.Customers[0];

                        // A stay with no guests fails with ChannelReservationNoGuestInformation;
                        // this can only happen when the message had no usable guests at all.
                        if (roomReseInfo.Customers.Count < 1)
                        {
                            chnRese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationNoGuestInformation;
                            throw new Exception("No guest information");
                        }

                        #region GuestCount
                        try
                        {
                            // A count not marked as specified is recorded as 0. Any exception
                            // while adding the counts is reported as
                            // ChannelReservationInvalidGuestCountInformation.
                            if (roomStay.GuestCounts != null && roomStay.GuestCounts.GuestCount != null)
                            {
                                foreach (IdisoMessages.GuestCountTypeGuestCount1 guestCount in roomStay.GuestCounts.GuestCount)
                                    roomReseInfo.GuestCount.Add(guestCount.AgeQualifyingCode, guestCount.CountSpecified ? guestCount.Count : 0);
                            }
                        }
                        catch (Exception ex)
                        {
                            chnRese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidGuestCountInformation;
                            chnRese.ErrorMsg = ex.Message;
                            throw ex;
                        }
                        #endregion GuestCount

                        #region RoomTypes
                        channelRooms = new Dictionary<string, BuildRateInformation>();

                        if (roomStay.RoomTypes != null)
                        {
                            foreach (IdisoMessages.RoomTypeType2 roomType in roomStay.RoomTypes)
                            {
                                // Each room type gets its own clone of the stay reservation.
                                // RoomCount is set to 1 here, and nothing in this method changes
                                // it.
                                ChannelReservationInformation crtChnRese = roomReseInfo.CloneChannelReservationInformation();

                                // An InvBlockCode is put in front of the room type's comments as a
                                // group reservation note.
                                if (!String.IsNullOrEmpty(roomType.InvBlockCode)) //No spec for this field.
                                    crtChnRese.Comments = "Group reservation: " + roomType.InvBlockCode + " " + crtChnRese.Comments;

                                crtChnRese.ChannelRoomTypeCode = roomType.RoomTypeCode;

                                buildRateInfo = new BuildRateInformation();
                                buildRateInfo.Rese = crtChnRese;
                                buildRateInfo.RoomCount = 1;
                                // Two room types in one stay with the same code make Add throw,
                                // which the outer catch reports as ChannelReservationsInvalidData.
                                channelRooms.Add(roomType.RoomTypeCode, buildRateInfo);
                            }
                        }
                        else
                        {
                            chnRese.ErrorCode = ChannelReservationInformation.EError.ChannelInvalidRoomTypeInformation;
                            chnRese.ErrorMsg = "RoomStay/RoomType tag not found";
                            throw new Exception("RoomStay/RoomType tag not found");
                        }

                        #endregion RoomTypes

                        #region RoomRates
                        auxRateData = new Dictionary<string, AuxRateData>();

                        if (roomStay.RatePlans != null)
                        {
                            foreach (IdisoMessages.RatePlanType1 ratePlan in roomStay.RatePlans)
                            {
                                //Comments //El "comments" tag en RatePlan no se usa
                                string rateDescription = string.Empty;


                                // When several RatePlans share a code, only the first one sets its
                                // meal plan and description.
                                if (!auxRateData.ContainsKey(ratePlan.RatePlanCode))
                                {
                                    auxRateData.Add(ratePlan.RatePlanCode, new AuxRateData { RateDescription = rateDescription, ChannelMealPlan = GetIdisoRateMealPlan(ratePlan.MealsIncluded) });
                                }
                            }
                        }

                        if (roomStay.RoomRates != null)
                        {
                            int index = 1;
                            if (roomStay.RoomRates.RoomRate != null && roomStay.RoomRates.RoomRate.Any())
                            {
                                foreach (IdisoMessages.RoomStayTypeRoomRatesRoomRate3 roomStayRate in roomStay.RoomRates.RoomRate)
                                {
                                    // Every room rate is attached to the first room type of the
                                    // stay, whatever room it belongs to. In a stay with several
                                    // room types, the others get no prices and then fail the
                                    // night-count check below.
                                    channelRooms.TryGetValue(roomStay.RoomTypes[0].RoomTypeCode, out buildRateInfo);
                                    if (buildRateInfo == null)
                                    {
                                        chnRese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationsInvalidData;
                                        throw new Exception("Invalid room rate data");
                                    }

                                    // The stay's services are claimed once, on its first room
                                    // rate, and removed from the dictionary. A service RPH named
                                    // by a second room stay is then no longer found and fails as
                                    // an invalid service RPH.
                                    if (!addServicesToFirstRoom && roomStay.ServiceRPHs != null)
                                    {
                                        foreach (IdisoMessages.ServiceRPHsTypeServiceRPH1 serviceRPH in roomStay.ServiceRPHs)
                                        {
                                            ServiceInformation hnuServiceInfo = null;
                                            services.TryGetValue(serviceRPH.RPH, out hnuServiceInfo);
                                            if (hnuServiceInfo == null)
                                            {
                                                chnRese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidServiceRPH;
                                                throw new Exception("Invalid RPH service");
                                            }
                                            // A service that is not included in the rate must
                                            // carry an after-tax price to be charged on the room.
                                            if (!hnuServiceInfo.IncludedOnRate && !hnuServiceInfo.PriceAfterTax.HasValue)
                                            {
                                                chnRese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidServicePrice;
                                                chnRese.ErrorMsg = "Can´t obtain after tax service price";
                                                throw new Exception("Can´t obtain after tax service price");
                                            }

                                            buildRateInfo.Rese.Services.Add(hnuServiceInfo);
                                            services.Remove(serviceRPH.RPH);
                                        }

                                        addServicesToFirstRoom = true;

                                    }

                                    // A room rate without a RatePlanCode fails with
                                    // ChannelInvalidRatePlanInformation.
                                    if (String.IsNullOrEmpty(roomStayRate.RatePlanCode))
                                    {
                                        chnRese.ErrorCode = ChannelReservationInformation.EError.ChannelInvalidRatePlanInformation;
                                        throw new Exception("Invalid rate plan information");
                                    }

                                    ExternalChannel.Data.RatesInformation rate = null;
                                    // Rates are kept per plan code, so several room rates with the
                                    // same code add their price periods to one RatesInformation.
                                    buildRateInfo.Rese.Rates.TryGetValue((roomStayRate.RatePlanCode), out rate);
                                    if (rate == null)
                                    {
                                        rate = new ExternalChannel.Data.RatesInformation();

                                        //Algunos channels informan mas de un plan para el mismo room, solo informamos los precios
                                        //de un plan, los precios son iguales
                                        buildRateInfo.Rese.Rates.Add(roomStayRate.RatePlanCode, rate);
                                        rate.ChannelRatePlanCode = roomStayRate.RatePlanCode;

                                        // Plan name and meal plan come from the RatePlans data
                                        // collected above; a code not listed there leaves both
                                        // empty.
                                        auxRateData.TryGetValue(rate.ChannelRatePlanCode, out auxData);
                                        rate.ChannelRatePlanName = auxData != null ? auxData.RateDescription : String.Empty;
                                        rate.ChannelMealPlanCode = auxData != null ? auxData.ChannelMealPlan : String.Empty;
                                    }

                                    // Each room price information
                                    foreach (IdisoMessages.RateTypeRate1 roomStayRateTypeRate in roomStayRate.Rates)
                                    {
                                        System.DateTime effectiveDate;
                                        System.DateTime expireDate;
                                        System.DateTime beginDate;
                                        System.DateTime endDate;
                                        try
                                        {
                                            // EffectiveDate is the first night and ExpireDate the
                                            // departure day, so one day is taken off to get the
                                            // last night. For example, effective day 10 and expire
                                            // day 13 cover nights 10, 11 and 12. The
                                            // effective/expire pair and the begin/end pair hold
                                            // the same values.
                                            effectiveDate = roomStayRateTypeRate.EffectiveDate.Date;
                                            expireDate = roomStayRateTypeRate.ExpireDate.Date;

                                            expireDate = expireDate.AddDays(-1);
                                            beginDate = roomStayRateTypeRate.EffectiveDate.Date;
                                            endDate = roomStayRateTypeRate.ExpireDate.Date;
                                            endDate = endDate.AddDays(-1);

                                        }
                                        catch (Exception ex)
                                        {
                                            chnRese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidReservationDate;
                                            chnRese.ErrorMsg = ex.Message;
                                            throw ex;
                                        }

                                        //reserva de un día, al ser ToDate inclusive, es igual a FromDate
                                        if (effectiveDate.Date < buildRateInfo.MinDate)
                                            buildRateInfo.MinDate = effectiveDate;
                                        // MinDate and MaxDate widen to cover every rate period of
                                        // the room. They start at DateTime.MaxValue and
                                        // DateTime.MinValue, so the first period sets both.
                                        if (expireDate.Date > buildRateInfo.MaxDate)
                                            buildRateInfo.MaxDate = expireDate;

                                        // The period must not be reversed and must lie within the
                                        // stay: its first night between CheckIn and CheckOut, and
                                        // its last night neither after CheckOut nor before
                                        // CheckIn. A last night equal to CheckOut passes this
                                        // test. For example, CheckIn 10, CheckOut 13 and expire
                                        // day 14 give nights 10 to 13 and pass here, but the
                                        // fourth night then fails the night-count check.
                                        if (endDate < beginDate || (beginDate < roomReseInfo.CheckIn || beginDate > roomReseInfo.CheckOut || endDate > roomReseInfo.CheckOut) || endDate < roomReseInfo.CheckIn)
                                        {
                                            chnRese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidRateDate;
                                            throw new Exception("Invalid rate date");
                                        }

                                        try
                                        {
                                            // Reset for each rate, so a price from an earlier
                                            // period can never fill in for a missing one.
                                            roomRateValueBeforeTax = null;
                                            try
                                            {
                                                //En unos si viene info en el tag Base y en otros en el AmountBeforeTax
                                                if (roomStayRateTypeRate.Base != null && roomStayRateTypeRate.Base.AmountAfterTaxSpecified)
                                                {
                                                    // The first rate that has an after-tax base sets the
                                                    // room's currency and the template's group currency.
                                                    // Setting it on the template only affects room stays
                                                    // cloned after this point.
                                                    if (String.IsNullOrEmpty(buildRateInfo.Rese.ChannelCurrencyCode))
                                                    {
                                                        buildRateInfo.Rese.ChannelCurrencyCode = roomStayRateTypeRate.Base.CurrencyCode;
                                                        chnRese.ChannelGroupCurrencyCode = roomStayRateTypeRate.Base.CurrencyCode;
                                                    }

                                                    // The after-tax base amount is stored in
                                                    // roomRateValueBeforeTax and used as the price for
                                                    // every night of the period.
                                                    roomRateValueBeforeTax = roomStayRateTypeRate.Base.AmountAfterTax;
                                                }

                                                if (!roomRateValueBeforeTax.HasValue)
                                                    throw new Exception("Rate total not found");
                                            }
                                            catch (Exception ex)
                                            {
                                                // This handler only records the missing-price error
                                                // if no error was set before, then rethrows.
                                                if (chnRese.ErrorCode == ChannelReservationInformation.EError.None)
                                                {
                                                    chnRese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidPriceInformation;
                                                    chnRese.ErrorMsg = ex.Message;
                                                }
                                                throw ex;
                                            }

                                            // Nights run from beginDate to endDate inclusive. A
                                            // price of 100 over nights 10 to 12 adds three date
                                            // entries and 300 to ResePriceValue.
                                            for (System.DateTime date = beginDate; date <= endDate; date = date.AddDays(1.0))
                                            {
                                                try
                                                {
                                                    // Add rejects a date already present, so overlapping
                                                    // periods, such as two rates both covering night 11,
                                                    // fail with a message naming that night.
                                                    buildRateInfo.Rese.ChannelRoomPriceDate.Add(date, roomRateValueBeforeTax.Value);
                                                }
                                                catch (Exception)
                                                {
                                                    chnRese.ErrorCode = ChannelReservationInformation.EError.ChannelDuplicatePriceDayInformation;
                                                    chnRese.ErrorMsg = string.Format("Duplicate price for day {0}", date.Date.ToString("dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture));
                                                    throw new Exception(chnRese.ErrorMsg);
                                                }

                                                buildRateInfo.Rese.ResePriceValue += roomRateValueBeforeTax.Value;
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            // For any failure in the price block, this catch sets
                                            // ChannelReservationsInvalidData in place of the code
                                            // set by the inner handlers, and keeps the message
                                            // text they threw.
                                            chnRese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationsInvalidData;
                                            chnRese.ErrorMsg = ex.Message;
                                            throw ex;
                                        }

                                        // Each period is also stored on the rate as one PriceDate,
                                        // with ToDate as the inclusive last night.
                                        ExternalChannel.Data.PriceDate priceRatePlan = new ExternalChannel.Data.PriceDate();
                                        priceRatePlan.FromDate = beginDate;
                                        priceRatePlan.ToDate = endDate;
                                        priceRatePlan.Price = roomRateValueBeforeTax.Value;
                                        rate.Prices.Add(priceRatePlan);
                                    }
                                    index++;
                                }
                            }
                            else
                            {
                                // A RoomRates element with no RoomRate entries fails. A stay with
                                // no RoomRates at all gets no prices and fails the night-count
                                // check below instead.
                                chnRese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationsInvalidData;
                                throw new Exception("Invalid room rate data");
                            }
                        }


                        #endregion RoomRates
                        foreach (KeyValuePair<string, BuildRateInformation> channelRoom in channelRooms)
                        {
                            System.DateTime tmpDate = channelRoom.Value.MinDate;
                            // The number of nights is CheckOut minus CheckIn, or 1 for a same-day
                            // stay. The number of priced dates must match it exactly; CheckIn 10
                            // with CheckOut 13 needs exactly 3 dates.
                            int daysCount = (channelRoom.Value.Rese.CheckOut.Date != channelRoom.Value.Rese.CheckIn.Date ? (channelRoom.Value.Rese.CheckOut.Date - channelRoom.Value.Rese.CheckIn.Date).Days : 1);
                            if (daysCount != channelRoom.Value.Rese.ChannelRoomPriceDate.Count)
                            {
                                chnRese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidPriceInformation;
                                throw new Exception("Invalid room rate data");
                            }

                            // Splits each service's quantity and after-tax price evenly across
                            // RoomCount rooms, rounding the price to decimals places; for example,
                            // 100.00 over 3 rooms gives 33.33. RoomCount is set to 1 when each
                            // room type is created.
                            if (channelRoom.Value.RoomCount > 1)
                            {
                                foreach (ServiceInformation hnuService in channelRoom.Value.Rese.Services)
                                {
                                    hnuService.Quantity = hnuService.Quantity / channelRoom.Value.RoomCount;
                                    hnuService.PriceAfterTax = Math.Round((hnuService.PriceAfterTax.Value / channelRoom.Value.RoomCount), decimals);
                                }
                            }

                            for (int rooms = 0; rooms < channelRoom.Value.RoomCount; rooms++)
                            {
                                // Each room gets its own clone, but Services is set to the same
                                // list object the room type holds. Rooms are numbered from 1
                                // across the whole message, so the first room of the second stay
                                // continues the count.
                                ChannelReservationInformation tmpChnRese = channelRoom.Value.Rese.CloneChannelReservationInformation();
                                tmpChnRese.Services = channelRoom.Value.Rese.Services;
                                groupTotal += tmpChnRese.ResePriceValue;
                                tmpChnRese.ChannelRoomReseCode = (channelReservations.Count + 1).ToString();

                                channelReservations.Add(tmpChnRese);
                            }
                        }

                        ChannelReservationInformation tmpReservation = channelReservations[channelReservations.Count - 1];
                    }
                    // Once every stay is built, each reservation gets the group total, even when
                    // building failed partway and the results are then discarded.
                    foreach (ChannelReservationInformation reservation in channelReservations)
                    {
                        reservation.ChannelGroupTotalPriceAfterTax = groupTotal;

                        if (reservation.Services != null)
                        {
                            foreach (ServiceInformation service in reservation.Services)
                            {
                                // Services that were not given both price dates still carry
                                // DateTime.MinValue. They are placed on the reservation's check-in
                                // and get at least one day.
                                if (service.Date == DateTime.MinValue)
                                {
                                    service.Date = reservation.CheckIn;
                                    if (service.DaysCount == 0)
                                    {
                                        service.DaysCount = 1;
                                    }
                                }
                            }
                        }
                    }

                    // Deposit payments belong to the whole message and are attached only to the
                    // first room reservation.
                    if (reservationPayments != null && reservationPayments.Any())
                    {
                        channelReservations[0].GeneralReservationPayments = reservationPayments;
                    }
                }
                else
                {
                    // A message without RoomStays fails with ChannelReservationsInvalidRoomStay.
                    chnRese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationsInvalidRoomStay;
                    chnRese.ErrorMsg = "Reservation without RoomStay";
                    throw new Exception("Reservation without RoomStay");
                }
                #endregion RoomStay

            }
            catch (Exception ex)
            {
                // An error code set before the throw is kept along with its message. Errors raised
                // with only a code, such as a missing reservation code, leave ErrorMsg unset.
                // Failures without a code become ChannelReservationsInvalidData with the exception
                // text. Rooms already built are discarded, and the template alone is returned so
                // the caller can read the failure from its ErrorCode.
                if (chnRese.ErrorCode == ChannelReservationInformation.EError.None)
                {
                    chnRese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationsInvalidData;
                    chnRese.ErrorMsg = ex.Message;
                }
                channelReservations.Clear();
                channelReservations.Add(chnRese);
            }

            return channelReservations;
        }

        /// <summary>
        /// Working state for one room type within a room stay: the reservation clone being priced,
        /// the number of rooms it stands for, and the span of rate dates seen so far.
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
            public int RoomCount { get; set; }

            /// <summary>
            /// The extreme start values mean the first rate period read always replaces both
            /// bounds.
            /// </summary>
            private DateTime _minDate = DateTime.MaxValue;
            private DateTime _maxDate = DateTime.MinValue;
        }
        #endregion Methods

        #region Receive Messages Interface
        //Errors
        protected override string GetInternalErrorMessage(int errorCode)
        {
            // Turns this channel's internal error codes into text. Only 1001 and 1002 are known;
            // any other code gives an empty string.
            switch (errorCode)
            {
                case 1001:
                    return "Share-With Reservations";
                case 1002:
                    return "Invalid date format";
                default:
                    return string.Empty;
            }
        }
        #endregion Receive Messages Interface
    }
}
