/*
 * Pulls reservation messages from a channel over SOAP, turns each booked room unit into its own
 * internal reservation record, and posts confirmations back. The constructor picks endpoint URLs
 * and timeouts. BookingRetrievalCommunication sends a get-messages request, and DeserializeObject
 * unwraps the matching response element. CreateReservationList walks new, modify and cancel
 * payloads. It stores the records in ListRese and records in ListReseIndex where each
 * reservation's group of records starts and how many it has. CheckErrors,
 * BuildBookingConfirmationObject and SendBookingConfirmation read that index to answer the channel
 * per group. Amounts are parsed through the shared CommonCulture.AlternateCulture, whose decimal
 * settings are set while a reservation is built.
 */
using ExternalChannel.Data;
using ExternalChannelsCommon;
using SynXisMessages;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web.Services;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;
using System.IO;
using System.Xml.Schema;
using Newtonsoft.Json;
using CommonCulture;

namespace ExternalChannel.Business
{
    /// <summary>
    /// Class to process the channel reservations import routines
    /// </summary>
    public class CHN_SynXisImport : ChannelImportBase
    {
        /// <summary>
        /// UniqueID context that marks the channel's own reservation number. It is read to fill
        /// ChannelReseCode for new, modified and cancelled messages, and written back as the
        /// context of the confirmation number.
        /// </summary>
        private const string CrsConfirmNumber = "CrsConfirmNumber";
        /// <summary>
        /// UniqueID context for the internal numbers. It is read from cancellations into
        /// NhGroupReseCode, and written on every PMS identifier sent back in confirmations.
        /// </summary>
        private const string PmsConfirmNumber = "PmsConfirmNumber";

        /// <summary>
        /// Address type strings compared with AddressInfo.Type. Guests take their address only from
        /// an entry whose type equals ADDRESSHOME. Travel agencies take theirs only from a
        /// business-locale entry whose type equals ADDRESSBUSINESS.
        /// </summary>
        protected const string ADDRESSHOME = "1";
        protected const string ADDRESSBUSINESS = "2";
        protected const string ADDRESSOTHER = "3";

        /// <summary>
        /// Compared with ResID_SourceContext to pick the reservation ID that becomes the extranet
        /// ID and, for some voucher settings, the PMS voucher.
        /// </summary>
        protected const string SYNXISRESIDSOURCE = "Synxis";
        /// <summary>
        /// Compared with Profile.ProfileType to find the travel agency profile among the global
        /// reservation profiles.
        /// </summary>
        protected const string TRAVELAGENCY = "4";

        /// <summary>
        /// The members are character codes: Credit is '1', and the following members take the next
        /// characters. The card check casts Credit back to char and compares it with the first
        /// character of PaymentCard.CardType.
        /// </summary>
        public enum ECardType
        {
            Credit = '1',
            Debit,
            Central_Bill
        } 
 
        /// <summary>
        /// Enum para AgeQualifyingCode 
        /// </summary>
        public enum EAgeQualifyingCode
        {
            /// <summary>
            /// Numbered from 1 in declaration order, so Over21 is 1, Over65 is 2 and Under10 is 18.
            /// </summary>
            Over21 = 1,
            Over65,
            Under2,
            Under12,
            Under17,
            Under21,
            Infant,
            Child,
            Teenager,
            Adult,
            Senior,
            AdditionalWithAdult,
            AdditionalWithoutAdult,
            FreeChild,
            FreeAdult,
            YoungDriver,
            YoungerDriver,
            Under10
        }
        
        /// <summary>
        /// Set once in the constructor. The retrieval URL is also used for file imports, and the
        /// three confirmation URLs are chosen per message type in SendBookingConfirmation.
        /// </summary>
        protected string UrlSynxisGetReservations { get; set; }
        protected string UrlSynxisSendHotelReservationsConfirmation { get; set; }
        protected string UrlSynxisSendHotelModifyConfirmation { get; set; }
        protected string UrlSynxisSendHotelCancelationsConfirmation { get; set; }

        /// <summary>
        /// Passed to HTTPPost: the confirmation timeout for the three confirmation posts, the other
        /// for the get-messages request.
        /// </summary>
        private int ReservationsConfirmationTimeOut { get; set; }
        private int ReservationsTimeOut { get; set; }

        /// <summary>
        /// Class to Build Reservations Rate Information
        /// </summary>
        private class BuildRateInformation
        {
            /// <summary>
            /// Per room type, the cloned reservation that collects rate plans, nightly prices and
            /// the summed price before it is copied once per booked unit.
            /// </summary>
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
            /// MinDate starts at DateTime.MaxValue and MaxDate at DateTime.MinValue. The first room
            /// rate compared against them therefore always replaces both, and later rates only
            /// widen the span.
            /// </summary>
            private DateTime _minDate = DateTime.MaxValue;
            private DateTime _maxDate = DateTime.MinValue;
            /// <summary>
            /// Taken from the room type's NumberOfUnits. Every room rate for this type must state
            /// the same unit count. It is also the number of reservation clones produced.
            /// </summary>
            public int RoomCount { get; set; }
        }

        /// <summary>
        /// For each of the four endpoints, a non-empty hotel-specific URL wins and otherwise the
        /// channel default is used. TryGetValue leaves the out value null when a key is missing, so
        /// IsNullOrEmpty covers both a missing and a blank entry. Both timeouts are nullable hotel
        /// settings that fall back to the defaults through the null-coalescing operator.
        /// </summary>
        public CHN_SynXisImport(HotelChannel hotel, ChannelConfigurationDefault defaultConfigurations, DateTime dateTimeNow, string lblVersion, string version) : base(hotel, dateTimeNow, lblVersion, version)
        {
            // These start empty so that, when the hotel has no specific URL map, the checks below
            // fall through to the defaults.
            string urlGetReservations = string.Empty;
            string urlSendReservationsConfirmation = string.Empty;
            string urlCancelationsConfirmation = string.Empty;
            string urlModifyConfirmation = string.Empty; 

            if (hotel.SpecificUrls != null && hotel.SpecificUrls.Any())
            {
                // O URL relaciona a URL normal do hotel específico
                hotel.SpecificUrls.TryGetValue(EUrlType.GetPullReservations, out urlGetReservations);
                hotel.SpecificUrls.TryGetValue(EUrlType.ConfirmNewReservationsPull, out urlSendReservationsConfirmation);
                hotel.SpecificUrls.TryGetValue(EUrlType.ConfirmModifyReservationsPull, out urlModifyConfirmation);
                hotel.SpecificUrls.TryGetValue(EUrlType.ConfirmCancelReservationsPull, out urlCancelationsConfirmation);
            }

            UrlSynxisGetReservations = !string.IsNullOrEmpty(urlGetReservations) ? urlGetReservations : defaultConfigurations.UrlGetReservations;
            UrlSynxisSendHotelReservationsConfirmation = !string.IsNullOrEmpty(urlSendReservationsConfirmation) ? urlSendReservationsConfirmation : defaultConfigurations.UrlReservationsConfirmation;
            UrlSynxisSendHotelModifyConfirmation = !string.IsNullOrEmpty(urlModifyConfirmation) ? urlModifyConfirmation : defaultConfigurations.UrlModifyConfirmation;
            UrlSynxisSendHotelCancelationsConfirmation = !string.IsNullOrEmpty(urlCancelationsConfirmation) ? urlCancelationsConfirmation : defaultConfigurations.UrlCancelationsConfirmation;
            
            ReservationsTimeOut = hotel.PullReservationsTimeOut ?? defaultConfigurations.TimeOutPullReservations;
            ReservationsConfirmationTimeOut = hotel.TimeOutConfirmationReservations ?? defaultConfigurations.TimeOutConfirmationReservations; 
        }

        /// <summary>
        /// Communication method to retrieve bookings from channel
        /// </summary>        
        protected override bool BookingRetrieveCommunication(out object retrievalResponse, out string error, out ECode errorCode)
        {
            // Get channel reservation
            retrievalResponse = null;
            errorCode = ECode.None;

            // The request carries one Message that identifies the hotel and chain from _hotel
            // settings. The message type and both sequence numbers are fixed strings.
            OTA_HotelGetMsgRQ reservationRequest = new OTA_HotelGetMsgRQ();
            // Local time without an offset, in the same format that BuildBookingConfirmationObject
            // uses for its replies.
            reservationRequest.TimeStamp = DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss");
            reservationRequest.Version = "1";

            Message msg = new Message();
            msg.HotelCode = _hotel.ChannelHotelCode;
            msg.HotelName = _hotel.ChannelHotelName;
            msg.ChainCode = _hotel.ChannelHotelChainCode;
            msg.ChainName = _hotel.ChannelHotelChainName;

            msg.MessageType = "All";
            msg.StartSeqNmbr = "1";
            msg.EndSeqNmbr = "1";

            List<Message> msgs = new List<Message>();
            msgs.Add(msg);

            reservationRequest.Messages = msgs.ToArray();

            // Success is judged only by whether a response object came back, not by HTTPPost's
            // boolean. Any error text and code stay in the out parameters for the caller.
            bool retrievalError = HTTPPost(UrlSynxisGetReservations, ReservationsTimeOut, reservationRequest, ChannelComunicationBase.EPostType.BookingRetrievalRQ, out retrievalResponse, out error, out errorCode);
            // SynXis error, its returning an empty notification and a error in response
            return retrievalResponse != null;
        }
         
        protected override string GetWSNHUser(ChannelReservationInformation reseObj)
        {
            return base.GetWSNHUser(reseObj);
        }

        /// <summary>
        /// Executes import reservation specific conversions
        /// </summary>        
        protected override void CheckReservationConversions(ChannelReservationInformation reseObj)
        {
            // Base conversions run first, and each following check runs only while ErrorCode is
            // still None. The first failing conversion therefore stops the chain, and its error
            // code is the one that remains. Services are converted from both lists: per-room
            // services, and the general services held by the first room of a multi-unit group.
            base.CheckReservationConversions(reseObj);

            if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)
            {
                CheckMarketSegmentConversion(reseObj);
            }

            if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)
            {
                CheckMarketSourceConversion(reseObj); 
            }

            if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)
            {
                CheckGuestTypeConversion(reseObj); 
            }

            if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)
            {
                CheckCreditCardConversion(reseObj); 
            }

            if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)
            {
                CheckServicesConversion(reseObj, reseObj.Services); 
            }

            if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)
            {
                CheckServicesConversion(reseObj, reseObj.GeneralServices); 
            }

        }

        /// <summary>
        /// Returns "ProgramID =&gt; MembershipID" only when both parts are present, for example
        /// "GOLD =&gt; 123", and otherwise an empty string. The guest loop joins these results with
        /// spaces.
        /// </summary>
        private string GetLoyaltyInfo(CustLoyalty loyalty)
        {
            string customerGuestComments = string.Empty;

            if (!string.IsNullOrEmpty(loyalty.ProgramID) && !string.IsNullOrEmpty(loyalty.MembershipID))
                customerGuestComments = loyalty.ProgramID + " => " + loyalty.MembershipID;

            return customerGuestComments;
        }
        
        /// <summary>
        /// Produces text only when ID, Time and Type are all filled. For example, type " Arrival
        /// transport:" with Type "Flight", ID "TP123" and Time "10:30" gives " Arrival transport:
        /// Flight TP123 10:30". Otherwise it returns an empty string.
        /// </summary>
        private string GetTransportInfo(string type, TransportInfo transportInfo)
        {
            string guestTransports = string.Empty;

            if (!string.IsNullOrEmpty(transportInfo.ID) && !string.IsNullOrEmpty(transportInfo.Time) && !string.IsNullOrEmpty(transportInfo.Type))
                guestTransports = type + " " + transportInfo.Type + " " + transportInfo.ID + " " + transportInfo.Time;

            return guestTransports;
        }

        /// <summary>
        /// Two pricing modes. When the service has guest counts and per-age additional amounts, the
        /// price is the sum of each age's unit price times its guest count, and a breakdown goes
        /// into Comments. Otherwise the Base price is used. Any exception returns null together
        /// with ChannelReservationInvalidServiceInformation, so callers check the error before
        /// using the result.
        /// </summary>
        private ServiceInformation BuildService(Service channelService, out ChannelReservationInformation.EError error)
        {
            ServiceInformation resultServiceInfo = new ServiceInformation();
            error = ChannelReservationInformation.EError.None;

            try
            {
                // Left empty, so the caller keys services by their position among the
                // non-inclusive services instead.
                resultServiceInfo.RPH = string.Empty;
                resultServiceInfo.ChannelServiceCode = channelService.ServiceInventoryCode;

                resultServiceInfo.Quantity = channelService.Quantity;

                string tempDetail = string.Empty;

                if (channelService.ServiceDetails != null &&
                    channelService.ServiceDetails.GuestCounts != null && 
                    channelService.ServiceDetails.GuestCounts.GuestCount != null &&
                    channelService.ServiceDetails.GuestCounts.GuestCount.Length > 0 && 
                    channelService.Price != null && 
                    channelService.Price.AdditionalGuestAmounts != null &&
                    channelService.Price.AdditionalGuestAmounts.Length > 0)
                {
                    // Keyed by age qualifying code. A repeated code or a non-numeric Count throws,
                    // and the catch below turns that into an invalid-service error.
                    Dictionary<string, int> Guests = new Dictionary<string, int>();
                    foreach (GuestCount guestCount in channelService.ServiceDetails.GuestCounts.GuestCount)
                        Guests.Add(guestCount.AgeQualifyingCode, int.Parse(guestCount.Count));

                    decimal serviceAmount = 0;
                    foreach (AdditionalGuestAmount additionalAmount in channelService.Price.AdditionalGuestAmounts)
                    {
                        tempDetail = string.Empty;
                        int tempQtt = 0;
                        // An age code with no matching guest count leaves tempQtt at 0, so that
                        // amount adds nothing to the price and no text to the comment.
                        Guests.TryGetValue(additionalAmount.AgeQualifyingCode, out tempQtt);
                        if (tempQtt > 0)
                        {
                            tempDetail = tempQtt.ToString();
                            // Only the adult, child and senior codes get a label. Any other age
                            // code keeps just the number before "x".
                            if (additionalAmount.AgeQualifyingCode == AdultCode)
                                tempDetail += " adults ";
                            else if (additionalAmount.AgeQualifyingCode == ChildCode)
                                tempDetail += " childs ";
                            else if (additionalAmount.AgeQualifyingCode == SeniorCode)
                                tempDetail += " seniors ";
                        }

                        // The after-tax amount is preferred over the before-tax amount. For
                        // example, 2 adults at 10.00 and 1 child at 5.00 build the comment "2
                        // adults x 10.00; 1 childs x 5.00; " and a serviceAmount of 25.00.
                        if (additionalAmount.Amount != null && !string.IsNullOrEmpty(additionalAmount.Amount.AmountAfterTax))
                        {
                            resultServiceInfo.Comments += (tempQtt > 0 ? tempDetail + "x " + additionalAmount.Amount.AmountAfterTax + "; " : string.Empty);
                            serviceAmount += CommonCulture.AlternateCulture.StringToDecimal(additionalAmount.Amount.AmountAfterTax).GetValueOrDefault() * tempQtt;
                        }
                        else if (additionalAmount.Amount != null && !string.IsNullOrEmpty(additionalAmount.Amount.AmountBeforeTax))
                        {
                            resultServiceInfo.Comments += (tempQtt > 0 ? tempDetail + "x " + additionalAmount.Amount.AmountBeforeTax + "; " : string.Empty);
                            serviceAmount += CommonCulture.AlternateCulture.StringToDecimal(additionalAmount.Amount.AmountBeforeTax).GetValueOrDefault() * tempQtt;
                        }
                    }

                    // Cuts the final "; " (two characters) and wraps the rest, so the example
                    // becomes "Price (2 adults x 10.00; 1 childs x 5.00) ".
                    if (!string.IsNullOrEmpty(resultServiceInfo.Comments))
                        resultServiceInfo.Comments = "Price (" + resultServiceInfo.Comments.Substring(0, resultServiceInfo.Comments.Length - 2) + ") ";

                    resultServiceInfo.PriceAfterTax = serviceAmount;
                    // Quantity is forced to 1 because PriceAfterTax already holds the amount for
                    // all guests. Callers multiply price by Quantity, so keeping the channel's
                    // quantity would count it twice.
                    resultServiceInfo.Quantity = 1;
                }
                else
                {
                    // Without a Base price both prices stay null, and
                    // CreateChannelReservationInformation then rejects the service as having no
                    // price.
                    if (channelService.Price != null && channelService.Price.Base != null)
                    {
                        if (!string.IsNullOrEmpty(channelService.Price.Base.AmountBeforeTax))
                            resultServiceInfo.PriceBeforeTax = CommonCulture.AlternateCulture.StringToDecimal(channelService.Price.Base.AmountBeforeTax);

                        if (!string.IsNullOrEmpty(channelService.Price.Base.AmountAfterTax))
                            resultServiceInfo.PriceAfterTax = CommonCulture.AlternateCulture.StringToDecimal(channelService.Price.Base.AmountAfterTax);

                        resultServiceInfo.DecimalPlaces = 2;

                        // When only a before-tax amount was given, it also serves as the after-tax
                        // price used in the totals.
                        if (resultServiceInfo.PriceAfterTax == null)
                            resultServiceInfo.PriceAfterTax = resultServiceInfo.PriceBeforeTax;
                    }
                }

                if (channelService.ServiceDetails != null)
                {
                    // Expects TimeSpan to be present whenever ServiceDetails is. A missing
                    // TimeSpan or a date not in yyyy-MM-dd form throws, and the service is
                    // rejected by the catch below.
                    if (!string.IsNullOrEmpty(channelService.ServiceDetails.TimeSpan.Start))
                        resultServiceInfo.Date = DateTime.ParseExact(channelService.ServiceDetails.TimeSpan.Start, "yyyy-MM-dd", null);

                    resultServiceInfo.DaysCount = 1;

                    if (channelService.ServiceDetails.Comments != null && channelService.ServiceDetails.Comments.Length > 0)
                    {
                        string tempComment = string.Empty;
                        foreach (ParagraphType comment in channelService.ServiceDetails.Comments)
                        {
                            // Only Description, Title and Category paragraphs are kept, each
                            // appended as " Name: Text".
                            if (comment.Name == "Description" || comment.Name == "Title" || comment.Name == "Category")
                            {
                                tempComment = GetServiceComment(comment);
                                resultServiceInfo.Comments += (!string.IsNullOrEmpty(tempComment) ? " " + tempComment : string.Empty); 
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Any parse or access failure above ends up here. The caller sees the error and
                // stops the whole reservation.
                error = ChannelReservationInformation.EError.ChannelReservationInvalidServiceInformation;
                resultServiceInfo = null;
            }

            return resultServiceInfo;
        }

        /// <summary>
        /// Prefixes the paragraph name to its text. For example, Name "Title" with Text "Spa" gives
        /// "Title: Spa". Empty text gives an empty string, so the caller adds nothing.
        /// </summary>
        private string GetServiceComment(ParagraphType comment)
        {
            string customerGuestComments = string.Empty;
            customerGuestComments += (!string.IsNullOrEmpty(comment.Text) ? " " + comment.Text : string.Empty);

            customerGuestComments = !string.IsNullOrEmpty(customerGuestComments) ? comment.Name + ":"+ customerGuestComments : string.Empty ;
            return customerGuestComments;
        }

        /// <summary>
        /// Create a CustomerInformation from received HotelReservation information
        /// </summary>
        protected CustomerInformation BuildGuestInformation(ProfileInfo profile, out ChannelReservationInformation.EError guestError)
        {
            // The caller only passes profiles whose Profile and Customer are set. On any error the
            // method returns null and sets guestError, and the caller then aborts the reservation
            // with that code.
            CustomerInformation customerInformationResult = new CustomerInformation();
            guestError = ChannelReservationInformation.EError.None;
            
            // Any customer extension data rejects the guest before names are read, reported as
            // UnsupportedShare_WithFeature.
            if (profile.Profile.Customer.TPA_Extensions != null)
            {
                guestError = ChannelReservationInformation.EError.UnsupportedShare_WithFeature;
                return null;
            }

            // Get guest name
            if (profile.Profile.Customer.PersonName != null)
            {
                if (profile.Profile.Customer.PersonName.GivenName != null)
                {
                    // Each given name is followed by a space, so "Ana" and "Maria" give "Ana Maria
                    // " with the trailing space kept.
                    foreach (string s in profile.Profile.Customer.PersonName.GivenName)
                        customerInformationResult.GuestName = customerInformationResult.GuestName + s + " ";
                }
                customerInformationResult.GuestLastName = profile.Profile.Customer.PersonName.Surname != null ? profile.Profile.Customer.PersonName.Surname : string.Empty;
            }

            // Both a first name and a surname are required. If either is missing, the guest is
            // reported as invalid data.
            if (string.IsNullOrEmpty(customerInformationResult.GuestName) || string.IsNullOrEmpty(customerInformationResult.GuestLastName))
            {
                guestError = ChannelReservationInformation.EError.ChannelReservationInvalidGuestData;
                return null;
            }

            // Get cellular number
            if (profile.Profile.Customer.Telephone != null)
            {
                // Compares the first character of PhoneTechType with the enum's character code.
                // The first mobile number becomes CellPhone and the first voice number becomes
                // Telephone, and each is null when no entry matches.
                TelephoneInfo telephoneInfo = profile.Profile.Customer.Telephone.FirstOrDefault(x => x.PhoneTechType != null && x.PhoneTechType[0] == (char)EPhoneTechType.Mobile);
                customerInformationResult.CellPhone = telephoneInfo != null ? telephoneInfo.PhoneNumber : null;

                // Get phone number
                telephoneInfo = profile.Profile.Customer.Telephone.FirstOrDefault(x => x.PhoneTechType != null && x.PhoneTechType[0] == (char)EPhoneTechType.Voice);
                customerInformationResult.Telephone = telephoneInfo != null ? telephoneInfo.PhoneNumber : null;
            }

            // Get email
            customerInformationResult.Email = profile.Profile.Customer.Email != null && profile.Profile.Customer.Email.Any() ? profile.Profile.Customer.Email[0] : string.Empty;

            // Only the first home-type address is read; any other address types are ignored.
            if (profile.Profile.Customer.Address != null)
            {
                // Get address
                AddressInfo addressInfo = profile.Profile.Customer.Address.FirstOrDefault(x => !string.IsNullOrEmpty(x.Type) && x.Type == ADDRESSHOME);
                if (addressInfo != null)
                {
                    if (addressInfo.CompanyName != null)
                        customerInformationResult.Company = addressInfo.CompanyName;

                    if (addressInfo.AddressLine != null)
                    {
                        // Blank lines are dropped and the rest are trimmed and joined with single
                        // spaces.
                        List<string> lines = new List<string>(addressInfo.AddressLine);

                        customerInformationResult.Address = string.Join(" ", lines.Where(x => !string.IsNullOrEmpty(x)).Select(x => x.Trim()));
                    }

                    // Get postal code
                    if (!string.IsNullOrEmpty(addressInfo.PostalCode))
                        customerInformationResult.PostalCode = !string.IsNullOrEmpty(addressInfo.PostalCode) ? addressInfo.PostalCode.Trim() : string.Empty;

                    // Get location
                    if (!string.IsNullOrEmpty(addressInfo.CityName) || addressInfo.StateProv != null)
                    {
                        // City, then the state value and state code, with empty parts removed. For
                        // example, CityName "Porto", Value "Norte" and StateCode "N" give "Porto
                        // Norte N".
                        var location = new List<string>();
                        location.Add(addressInfo.CityName);
                        if (addressInfo.StateProv != null)
                            location.Add(string.Join(" ", addressInfo.StateProv.Value, addressInfo.StateProv.StateCode));
                        customerInformationResult.Location = string.Join(" ", location.Where(x => !string.IsNullOrEmpty(x)).Select(x => x.Trim()));
                    }

                    // Get state
                    if (addressInfo.StateProv != null && !string.IsNullOrEmpty(addressInfo.StateProv.StateCode))
                        customerInformationResult.State = addressInfo.StateProv.StateCode + " " + addressInfo.StateProv.Value;

                    // Get country name
                    if (addressInfo.CountryName != null)
                    {
                        // The channel's country value is kept as given, and an upper-cased copy
                        // (for example "pt" to "PT") goes into NhCountryCode.
                        customerInformationResult.ChannelCountryCode = addressInfo.CountryName.Value;
                        customerInformationResult.NhCountryCode = !string.IsNullOrEmpty(addressInfo.CountryName.Value) ? addressInfo.CountryName.Value.ToUpper() : string.Empty;
                    }
                }
            }

            // Return customer information
            return customerInformationResult;
        }

        /// <summary>
        /// Create a CompanyInformation (travel agency) from received HotelReservation information
        /// </summary>
        protected CompanyInformation BuildTravelAgencyInformation(Profile profile, out ChannelReservationInformation.EError guestError)
        {
            // Takes the first company name's code, short name and context, the first voice phone
            // whose use type is "3", the first email, and the first business-type address. Any
            // exception is caught and the fields filled so far are returned. guestError stays None
            // on every path.
            CompanyInformation travelAgencyResult = new CompanyInformation();
            guestError = ChannelReservationInformation.EError.None;

            // Load code and code context to allow processing company
            try
            {
                if (profile.CompanyInfo.CompanyName != null && profile.CompanyInfo.CompanyName.Any())
                {
                    travelAgencyResult.Code = profile.CompanyInfo.CompanyName[0].Code;
                    travelAgencyResult.Name = profile.CompanyInfo.CompanyName[0].CompanyShortName;
                    travelAgencyResult.CodeContext = profile.CompanyInfo.CompanyName[0].CodeContext;
                }

                // The same predicate is evaluated twice: once to test for a match and once to
                // fetch it.
                if (profile.CompanyInfo.TelephoneInfo  != null && profile.CompanyInfo.TelephoneInfo.Any(x=> x.PhoneTechType != null && x.PhoneTechType[0] == (char)EPhoneTechType.Voice && x.PhoneUseType == "3"))
                {
                    TelephoneInfo telephone = profile.CompanyInfo.TelephoneInfo.FirstOrDefault(x => x.PhoneTechType != null && x.PhoneTechType[0] == (char)EPhoneTechType.Voice && x.PhoneUseType == "3");
                    travelAgencyResult.Telephone = telephone != null ? telephone.PhoneNumber : null;
                }

                // Get email
                travelAgencyResult.Email = profile.CompanyInfo.Email != null && profile.CompanyInfo.Email.Any() ? profile.CompanyInfo.Email[0] : string.Empty;
                
                // Get address info
                if (profile.CompanyInfo.BusinessLocale != null && profile.CompanyInfo.BusinessLocale.Any(x => !string.IsNullOrEmpty(x.Type) && x.Type == ADDRESSBUSINESS))
                {
                    // Get address
                    AddressInfo addressInfo = profile.CompanyInfo.BusinessLocale.FirstOrDefault(x => !string.IsNullOrEmpty(x.Type) && x.Type == ADDRESSBUSINESS);
                    if (addressInfo != null)
                    {
                        List<string> lines = new List<string>(addressInfo.AddressLine);
                        travelAgencyResult.Address = string.Join(" ", lines.Where(x => !string.IsNullOrEmpty(x)).Select(x => x.Trim()));
                        travelAgencyResult.City = !string.IsNullOrEmpty(addressInfo.CityName) ? addressInfo.CityName.Trim() : null;
                        travelAgencyResult.PostalCode = !string.IsNullOrEmpty(addressInfo.PostalCode) ? addressInfo.PostalCode.Trim() : null;

                        if (addressInfo.StateProv != null)
                            travelAgencyResult.State = !string.IsNullOrEmpty(addressInfo.StateProv.StateCode) ? addressInfo.StateProv.StateCode.Trim() : null;

                        if (addressInfo.CountryName != null)
                        {
                            travelAgencyResult.ChannelCountryCode = addressInfo.CountryName.Value;
                            // Unlike the guest address, the agency country value is copied into
                            // NhCountryCode without upper-casing.
                            travelAgencyResult.NhCountryCode = addressInfo.CountryName.Value;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

            return travelAgencyResult;
        }

        /// <summary>
        /// Only an after-tax amount gives AfterTax, and only a before-tax amount gives BeforeTax.
        /// Both or neither give Both.
        /// </summary>
        private EPriceType GetRatePriceType(TotalType totalType, out ChannelReservationInformation.EError error)
        {
            error = ChannelReservationInformation.EError.None;
            EPriceType ratePriceType = EPriceType.Both;

            if (!string.IsNullOrEmpty(totalType.AmountAfterTax) &&
                string.IsNullOrEmpty(totalType.AmountBeforeTax))
                ratePriceType = EPriceType.AfterTax;
            else if (string.IsNullOrEmpty(totalType.AmountAfterTax) &&
                !string.IsNullOrEmpty(totalType.AmountBeforeTax))
                ratePriceType = EPriceType.BeforeTax;
          
            return ratePriceType;
        }

        /// <summary>
        /// Verify hotelReservation informed prices, check taxes usage for reservation, for channelreservation, roomstay and rate
        /// </summary>
        private EPriceType CheckInformedPrices(HotelReservation hotelReservation, out ChannelReservationInformation.EError error, out string errorDescription)
        {
            // Decides whether the reservation's prices are after-tax, before-tax or Both, checking
            // consistency between the global total, each room stay total and each rate. Both acts
            // as a wildcard that never conflicts. On failure the specific error is set,
            // errorDescription holds the exception message, and the type found so far is still
            // returned.
            error = ChannelReservationInformation.EError.None;
            errorDescription = string.Empty;
            // GeneralPriceType is shared state, so it is reset on every call before the global
            // total is inspected.
            GeneralPriceType = EPriceType.Both;
            try
            {
                // HotelReservation.ResGlobalInfo.Total
                if (hotelReservation.ResGlobalInfo != null && hotelReservation.ResGlobalInfo.Total != null)
                {
                    if (!string.IsNullOrEmpty(hotelReservation.ResGlobalInfo.Total.AmountAfterTax) &&
                        string.IsNullOrEmpty(hotelReservation.ResGlobalInfo.Total.AmountBeforeTax))
                        GeneralPriceType = EPriceType.AfterTax;
                    else if (string.IsNullOrEmpty(hotelReservation.ResGlobalInfo.Total.AmountAfterTax) &&
                        !string.IsNullOrEmpty(hotelReservation.ResGlobalInfo.Total.AmountBeforeTax))
                        GeneralPriceType = EPriceType.BeforeTax;
                }
                else
                {
                    // A reservation without a global total is rejected before room stays are
                    // looked at.
                    error = ChannelReservationInformation.EError.ChannelReservationGeneralPriceNotInformed;
                    throw new Exception("Invalid reservation total price information");
                }

                EPriceType roomStayPriceType = EPriceType.Both;
                EPriceType roomRatePriceType = EPriceType.Both;

                if (hotelReservation.RoomStays != null)
                {
                    // Room stays without room rates are skipped entirely by this check.
                    foreach (RoomStay roomStay in hotelReservation.RoomStays.Where(x => x.RoomRates != null))
                    {
                        roomStayPriceType = EPriceType.Both;
                        if (roomStay.Total != null)
                        {
                            if (!string.IsNullOrEmpty(roomStay.Total.AmountAfterTax) &&
                                string.IsNullOrEmpty(roomStay.Total.AmountBeforeTax))
                                roomStayPriceType = EPriceType.AfterTax;
                            else if (string.IsNullOrEmpty(roomStay.Total.AmountAfterTax) &&
                                !string.IsNullOrEmpty(roomStay.Total.AmountBeforeTax))
                                roomStayPriceType = EPriceType.BeforeTax;
                        }
                        else
                        {
                            error = ChannelReservationInformation.EError.ChannelReservationRoomStayPriceNotInformed;
                            throw new Exception("Invalid room stay total price information");
                        }

                        // A conflict exists only when both levels are determined and differ. For
                        // example, a global AfterTax against a room stay BeforeTax fails, while
                        // Both against either passes.
                        if (roomStayPriceType != EPriceType.Both && GeneralPriceType != EPriceType.Both && 
                            roomStayPriceType != GeneralPriceType)
                        {
                            error = ChannelReservationInformation.EError.ChannelReservationsInvalidInformedTax;
                            throw new Exception("General price not match with RoomStay price");
                        }

                        // Any rate carrying neither Total nor Base fails the whole check before
                        // the per-rate loop runs.
                        if (roomStay.RoomRates.Any(x => x.Rates != null && x.Rates.Any(y => y.Total == null && y.Base == null)))
                        {
                            error = ChannelReservationInformation.EError.ChannelReservationsRateInvalidInformedTax;
                            throw new Exception("Rate price tax informed not match with RoomStay tax informed");
                        }

                        //Verifica tax das rates
                        foreach (RoomRate roomRate in roomStay.RoomRates.Where(x => x.Rates != null
                            && x.Rates.Any(y => y.Total != null || y.Base != null)))
                        {
                            foreach (RateType rateType in roomRate.Rates)
                            {
                                // Total is preferred over Base when a rate carries both.
                                if (rateType.Total != null)
                                    roomRatePriceType = GetRatePriceType(rateType.Total, out error);
                                else if (rateType.Base != null)
                                    roomRatePriceType = GetRatePriceType(rateType.Base, out error);
                                else
                                {
                                    error = ChannelReservationInformation.EError.ChannelReservationRateNotInformed;
                                    throw new Exception("Rate price not informed");
                                }

                                if (roomRatePriceType != EPriceType.Both && roomStayPriceType != EPriceType.Both && roomRatePriceType != roomStayPriceType)
                                {
                                    error = ChannelReservationInformation.EError.ChannelReservationsRateInvalidInformedTax;
                                    throw new Exception("Rate price tax informed not match with RoomStay tax informed");
                                }

                            }
                        }

                        // A determined rate type refines the room stay type, and that refined type
                        // is compared with the global type again just below.
                        if (roomRatePriceType != EPriceType.Both)
                            roomStayPriceType = roomRatePriceType;

                        if (roomStayPriceType != EPriceType.Both && GeneralPriceType != EPriceType.Both &&
                            roomStayPriceType != GeneralPriceType)
                        {
                            error = ChannelReservationInformation.EError.ChannelReservationsRoomStayRateInvalidInformedTax;
                            throw new Exception("General price not match with RoomStay/Rate price");
                        }
                    }

                    // When the global total gave Both, the last determined room stay type becomes
                    // the result. For example, global Both with an after-tax-only room stay
                    // returns AfterTax.
                    if (roomStayPriceType != EPriceType.Both)
                        GeneralPriceType = roomStayPriceType;
                }
            }
            catch (Exception ex)
            {
                // Exceptions thrown without a specific code fall back to the generic price-check
                // error.
                if (error == ChannelReservationInformation.EError.None)
                    error = ChannelReservationInformation.EError.ChannelReservationCheckPriceInformation;
                
                errorDescription = ex.Message;
            }

            return GeneralPriceType;
        }

        /// <summary>
        /// Picks the nightly amount in this order. With taxes not included, the before-tax amount
        /// is used. With taxes included, the after-tax amount. Otherwise the after-tax amount when
        /// present. Failing those, an after-tax value is derived from the room stay ratio. For
        /// example, a room stay of 110 after and 100 before with a rate of 50 before gives 55.00,
        /// and priceAfterTaxCalculated is set.
        /// </summary>
        private decimal? GetRateAfterTax(ChannelReservationInformation channelReservationInformation, TotalType priceInformation, decimal? roomStayAfterTax, decimal? roomStayBeforeTax, ref bool priceAfterTaxCalculated)
        {
            decimal? rateAfterTax = null;
            // Rounding for the derived value uses the rate's own decimal places when specified,
            // else 2.
            int decimalPlaces = priceInformation.DecimalPlacesSpecified ? priceInformation.DecimalPlaces : 2;

            if (channelReservationInformation.InformedTaxes == TaxesValueType.TaxesNotIncluded &&
                !string.IsNullOrEmpty(priceInformation.AmountBeforeTax))
                return CommonCulture.AlternateCulture.StringToDecimal(priceInformation.AmountBeforeTax).Value;
            else if (channelReservationInformation.InformedTaxes == TaxesValueType.TaxesIncluded &&
                !string.IsNullOrEmpty(priceInformation.AmountAfterTax))
                return CommonCulture.AlternateCulture.StringToDecimal(priceInformation.AmountAfterTax).Value;
            else if (!string.IsNullOrEmpty(priceInformation.AmountAfterTax))
                return CommonCulture.AlternateCulture.StringToDecimal(priceInformation.AmountAfterTax).Value;
            else
            {
                if (!string.IsNullOrEmpty(priceInformation.AmountBeforeTax) &&
                    roomStayAfterTax != null && roomStayBeforeTax != null)
                {
                    decimal rateBeforeTax = CommonCulture.AlternateCulture.StringToDecimal(priceInformation.AmountBeforeTax).Value;
                    rateAfterTax = decimal.Round((roomStayAfterTax.Value * rateBeforeTax) / roomStayBeforeTax.Value, decimalPlaces);
                    if (!priceAfterTaxCalculated)
                        priceAfterTaxCalculated = true;
                }

                // The after-tax value derived above is returned; the before-tax amount is
                // returned only when the room stay totals gave nothing to derive it from.
                if (rateAfterTax == null && !string.IsNullOrEmpty(priceInformation.AmountBeforeTax))
                    return CommonCulture.AlternateCulture.StringToDecimal(priceInformation.AmountBeforeTax).Value;
                else
                    return rateAfterTax;
            }
        }

        /// <summary>
        /// Create channel reservation information objects from channel string input.
        /// </summary>
        private List<ChannelReservationInformation> CreateChannelReservationInformation(HotelReservation hotelReservation)
        {
            // Builds a header record, then the shared services, then per room stay one clone per
            // room type and one copy per booked unit, each with nightly prices. Room totals are
            // reconciled against the channel total by a small last-day adjustment or by
            // proportional distribution. Any exception clears the list and returns only the
            // header, carrying the error code and message.
            BuildRateInformation tempBuildRate = null;
            Dictionary<string, BuildRateInformation> rates = null;
            DateTime dayIndex;
            DateTime rateMinDate;
            DateTime rateMaxDate; 

            List<ChannelReservationInformation> resultReservationInformations = new List<ChannelReservationInformation>();
            List<ChannelReservationInformation> subReservationInformations = null;
                      
            // Create main channel reservation
            ChannelReservationInformation channelReservationInformation = new ChannelReservationInformation(_hotel);
            channelReservationInformation.ErrorCode = ChannelReservationInformation.EError.None;
            // Import Reservation Header information
            channelReservationInformation.ChannelHotelCode = _hotel.ChannelHotelCode;
            channelReservationInformation.ChannelHotelName = _hotel.ChannelHotelName;

            // ratesTotal is reset for each room stay and sums that stay's nightly prices.
            // servicesTotal sums every non-inclusive service once and is used in every room stay's
            // comparison.
            decimal ratesTotal = 0; // Sum of rates in PMS decimal places
            decimal servicesTotal = 0; // Sum of rates in PMS decimal places;
            
            try
            {
                // 24/04/2014 o synxis envia reservas do tipo HotelResModify ao inves do tipo HotelRes com information original e modificada
                // Create channel object for identify a reservation / modify from channel
                channelReservationInformation.DateUpdate = DateTimeNow;

                // The channel reservation code is set only when the UniqueID context matches;
                // otherwise it stays unset.
                if (hotelReservation.UniqueID.ID_Context == CrsConfirmNumber)
                    channelReservationInformation.ChannelReseCode =  hotelReservation.UniqueID.ID ;    

                // A modification is recognised by the runtime type of the reservation object, not
                // by a field.
                HotelResModify hotelResModify = hotelReservation as HotelResModify;
                if (hotelResModify != null)
                    channelReservationInformation.ChannelReseType = EReseType.Modified;
                else
                    channelReservationInformation.ChannelReseType = EReseType.New;

                channelReservationInformation.ChannelReseTypeInformedByChannel = channelReservationInformation.ChannelReseType;
                // Only new reservations need a creation timestamp. A malformed one aborts with an
                // invalid-date error.
                if (channelReservationInformation.ChannelReseType == EReseType.New)
                {
                    try
                    {
                        channelReservationInformation.ChannelReseDateTime = DateTime.ParseExact(hotelReservation.CreateDateTime, "yyyy-MM-ddTHH:mm:ss", null);                   
                    }
                    catch (Exception ex)
                    {
                        channelReservationInformation.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidReservationDate;
                        channelReservationInformation.ErrorMsg = ex.Message;
                        throw ex;
                    }
                }
                
                ChannelReservationInformation.EError guestError = ChannelReservationInformation.EError.None;
                string errorDescription = string.Empty;

                // A room stay without a total either aborts the reservation or, depending on the
                // hotel setting, adds a comment and a warning and continues.
                if (hotelReservation.RoomStays != null && hotelReservation.RoomStays.Any(x=> x.Total == null))
                {

                    if (_hotel.ActionWhenNoPricesInformed == EActionWhenNoPricesInformed.NotifyError)
                    {
                        channelReservationInformation.ErrorCode = ChannelReservationInformation.EError.ChannelReservationRoomStayPriceNotInformed;
                        errorDescription = "Invalid room stay total price information";
                        channelReservationInformation.ErrorMsg = errorDescription;
                        throw new Exception(errorDescription);
                    }
                    else
                    {
                        channelReservationInformation.AddNoPricesComments("Reservation prices not informed by channel");
                        channelReservationInformation.AddWarning(new IntegrationWarning
                        {
                            Code = ChannelReservationInformation.EError.ReservationPricesNotInformedByChannel
                        }); 
                    }
                }

                // Must run before the totals below, which branch on InformedTaxes. The price-type
                // result and its error are handed to VerifyCheckInformedPricesResponse together.
                EPriceType pricesAreInformedWithTax = CheckInformedPrices(hotelReservation, out guestError, out errorDescription);
                VerifyCheckInformedPricesResponse(channelReservationInformation, guestError, pricesAreInformedWithTax);

                if (hotelReservation.ResGlobalInfo != null)
                {
                    // Set currency and price
                    try
                    {
                        if (hotelReservation.ResGlobalInfo.Total != null)
                        {
                            // AlternateCulture is shared, so this separator and digit count remain
                            // in effect for every later StringToDecimal call, including those for
                            // other reservations processed afterwards.
                            CommonCulture.AlternateCulture.NumberDecimalSeparator = ".";
                            CommonCulture.AlternateCulture.NumberDecimalDigits = (int)hotelReservation.ResGlobalInfo.Total.DecimalPlaces;

                            // The same precedence as GetRateAfterTax. A missing amount makes
                            // .Value throw, which becomes an invalid-price error.
                            if (channelReservationInformation.InformedTaxes == TaxesValueType.TaxesNotIncluded)
                                channelReservationInformation.ChannelGroupTotalPriceAfterTax = CommonCulture.AlternateCulture.StringToDecimal(hotelReservation.ResGlobalInfo.Total.AmountBeforeTax).Value;
                            else if (channelReservationInformation.InformedTaxes == TaxesValueType.TaxesIncluded)
                                channelReservationInformation.ChannelGroupTotalPriceAfterTax = CommonCulture.AlternateCulture.StringToDecimal(hotelReservation.ResGlobalInfo.Total.AmountAfterTax).Value;
                            else if (!string.IsNullOrEmpty(hotelReservation.ResGlobalInfo.Total.AmountAfterTax))
                                channelReservationInformation.ChannelGroupTotalPriceAfterTax = CommonCulture.AlternateCulture.StringToDecimal(hotelReservation.ResGlobalInfo.Total.AmountAfterTax).Value;
                            else
                                channelReservationInformation.ChannelGroupTotalPriceAfterTax = CommonCulture.AlternateCulture.StringToDecimal(hotelReservation.ResGlobalInfo.Total.AmountBeforeTax).Value;

                            channelReservationInformation.ChannelGroupCurrencyCode = hotelReservation.ResGlobalInfo.Total.CurrencyCode;
                            channelReservationInformation.ChannelCurrencyCode = channelReservationInformation.ChannelGroupCurrencyCode;
                        }
                    }
                    catch (Exception ex)
                    {
                        channelReservationInformation.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidPriceInformation;
                        channelReservationInformation.ErrorMsg = ex.Message;
                        throw ex;
                    }

                    // Each global comment is appended surrounded by spaces.
                    if (hotelReservation.ResGlobalInfo.Comments != null)
                    {
                        foreach (Comment rowComment in hotelReservation.ResGlobalInfo.Comments)
                            channelReservationInformation.Comments = channelReservationInformation.Comments + " " + rowComment.Text + " ";
                    }

                    // Get guarantees / credit card type information -> "Only create relationship with credit card (not virtual card)"
                    try
                    {
                        // Card data is read only when the hotel integrates cards at all. The first
                        // guarantee whose card type starts with the Credit code is used, and the
                        // break then stops the search.
                        if (hotelReservation.ResGlobalInfo.Guarantee != null &&
                            hotelReservation.ResGlobalInfo.Guarantee.GuaranteesAccepted != null &&
                            _hotel.CreditCardIntegrationType != EBookingCreditCardIntegrationType.None)
                        {
                            foreach (GuaranteeAccepted guaranteeAccepted in hotelReservation.ResGlobalInfo.Guarantee.GuaranteesAccepted)
                            {
                                if (guaranteeAccepted.PaymentCard != null && !string.IsNullOrEmpty(guaranteeAccepted.PaymentCard.CardType) &&
                                    guaranteeAccepted.PaymentCard.CardType[0] == (char)ECardType.Credit)
                                {
                                    // Build credit card
                                    channelReservationInformation.CreditCardInformation = new CreditCardInformation();
                                    channelReservationInformation.CreditCardInformation.ChannelCreditCardCode = guaranteeAccepted.PaymentCard.CardCode;
                                    channelReservationInformation.CreditCardInformation.CreditCardNumber = guaranteeAccepted.PaymentCard.CardNumber;
                                    channelReservationInformation.CreditCardInformation.CreditCardName = guaranteeAccepted.PaymentCard.CardHolderName;
                                    channelReservationInformation.CreditCardInformation.CreditCardCvc = guaranteeAccepted.PaymentCard.SeriesCode;

                                    try
                                    {
                                        // ExpireDate is read as two-digit month then two-digit
                                        // year. For example, "0527" gives 2027-05-01, then one
                                        // month is added and one day taken away, giving
                                        // 2027-05-31. A malformed value leaves the expiry null
                                        // instead of failing the reservation.
                                        int month = int.Parse(guaranteeAccepted.PaymentCard.ExpireDate.Substring(0, 2));
                                        int year = 2000 + int.Parse(guaranteeAccepted.PaymentCard.ExpireDate.Substring(2, 2));
                                        DateTime expirationDate = new DateTime(year, month, 1);
                                        expirationDate = expirationDate.AddMonths(1);
                                        expirationDate = expirationDate.AddDays(-1);
                                        channelReservationInformation.CreditCardInformation.CreditCardExpirationDate = expirationDate.Date;
                                    }
                                    catch
                                    {
                                        channelReservationInformation.CreditCardInformation.CreditCardExpirationDate = null;
                                    }
                                    break; // Assume first accepted guarantee with credit card type as credit card information
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        channelReservationInformation.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidCreditCardInformation;
                        channelReservationInformation.ErrorMsg = ex.Message;
                        throw ex;
                    }

                    // Update extranet Ids and update voucher with id informed my channel
                    if (hotelReservation.ResGlobalInfo.HotelReservationIDs != null && hotelReservation.ResGlobalInfo.HotelReservationIDs.Length > 1 )
                    {
                        // Only considered when more than one reservation ID is present. The first
                        // ID whose source context matches becomes the extranet ID, and also the
                        // voucher when the voucher type keeps the original code.
                        HotelReservationID hotelReservationID = hotelReservation.ResGlobalInfo.HotelReservationIDs.FirstOrDefault(x=> x.ResID_SourceContext == SYNXISRESIDSOURCE);
                        if (hotelReservationID != null)
                        {
                            channelReservationInformation.ExtranetID = hotelReservationID.ResID_Value; // We dont have extrenet id, so we are loading it with the synxis id, since ResId_Value comes identified as Synxis
                            if (_hotel.BookingVoucherType == EBookingVoucherType.OriginalCode || _hotel.BookingVoucherType == EBookingVoucherType.OriginalCodeAndPromotion)
                            {
                                channelReservationInformation.PMSVoucher = hotelReservationID.ResID_Value;
                                channelReservationInformation.PMSVoucherDescription = hotelReservationID.ResID_SourceContext;
                            }
                        }
                    }

                    /* Preenchimento das informações da agência de viagem iniciando com a verificação de profileInfo pelo type(4) e depois criando o relacionamento com TravelAgency.*/
                    if (hotelReservation.ResGlobalInfo.Profiles != null && hotelReservation.ResGlobalInfo.Profiles.Any(x => x.Profile != null && x.Profile.ProfileType == TRAVELAGENCY && x.Profile.CompanyInfo != null))
                    {
                        // The first profile typed as travel agency with company info is used. A
                        // non-None error from the builder aborts the reservation.
                        guestError = ChannelReservationInformation.EError.None;
                        ProfileInfo profile = hotelReservation.ResGlobalInfo.Profiles.FirstOrDefault(x => x.Profile != null && x.Profile.ProfileType == TRAVELAGENCY && x.Profile.CompanyInfo != null);
                        CompanyInformation travelAgencyInfo = BuildTravelAgencyInformation(profile.Profile, out guestError);

                        if (guestError != ChannelReservationInformation.EError.None)
                        {
                            channelReservationInformation.ErrorCode = guestError;
                            throw new Exception("Invalid travel agency information");
                        }

                        channelReservationInformation.ChannelAgency = travelAgencyInfo;
                    }
                }

                /* Preenchimento das informações dos guests, iniciando com a verificação de profileInfo pelo type(1) e depois criando o relacionamento com customers.*/
                guestError = ChannelReservationInformation.EError.None;

                // Errors raised inside keep their specific code. Any other exception is reported
                // as invalid guest data by the catch below.
                try
                {
                    if (hotelReservation.ResGuests != null)
                    {
                        string guestTransports = string.Empty;
                        string guestLoyalty = string.Empty;

                        foreach (ResGuest resGuest in hotelReservation.ResGuests)
                        {
                            if (resGuest.ArrivalTransport != null)
                            {
                                guestTransports = GetTransportInfo(" Arrival transport:", resGuest.ArrivalTransport.TransportInfo);
                            }
                            if (resGuest.DepartureTransport != null)
                            {
                                guestTransports += GetTransportInfo(" Departure transport:", resGuest.DepartureTransport.TransportInfo);
                            }

                            CustomerInformation tempCust = new CustomerInformation();
                            if (resGuest.Profiles != null)
                            {
                                // A guest contributes a customer only through a profile whose type
                                // starts with the Personal code and that has Customer data.
                                ProfileInfo profile = resGuest.Profiles.FirstOrDefault(x => x.Profile != null && !string.IsNullOrEmpty(x.Profile.ProfileType) && x.Profile.ProfileType[0] == (char)EProfileType.Personal && x.Profile.Customer != null);
                                if (profile != null)
                                {
                                    tempCust = BuildGuestInformation(profile, out guestError);
                                    if (guestError != ChannelReservationInformation.EError.None)
                                    {
                                        channelReservationInformation.ErrorCode = guestError;
                                        throw new Exception("Invalid guest information");
                                    }
                                    
                                    channelReservationInformation.Customers.Add(tempCust);
                                    // The first guest flagged primary becomes PrimaryCustomer.
                                    // Later flagged guests are added as customers only.
                                    if (resGuest.PrimaryIndicator && channelReservationInformation.PrimaryCustomer == null)
                                        channelReservationInformation.PrimaryCustomer = tempCust;

                                    if (profile.Profile.Customer.CustLoyalty != null)
                                    {
                                        guestLoyalty = string.Join(" ", profile.Profile.Customer.CustLoyalty.Select(x => GetLoyaltyInfo(x)));
                                    }
                                }
                            }

                            // For example, a guest with an arrival transport adds "(Ana Silva
                            // Arrival transport: Flight TP123 10:30; ) " to the reservation
                            // comments.
                            if (!string.IsNullOrEmpty(guestTransports) || !string.IsNullOrEmpty(guestLoyalty))
                                channelReservationInformation.Comments += "(" + tempCust.GuestName + " " + tempCust.GuestLastName + " " + (!string.IsNullOrEmpty(guestTransports) ? guestTransports + "; " : string.Empty) + (!string.IsNullOrEmpty(guestLoyalty) ? " Loyalty information: " + guestLoyalty : string.Empty) + ") ";
                        }

                        // Without any guest flagged primary, the first customer added is used.
                        if (channelReservationInformation.PrimaryCustomer == null && channelReservationInformation.Customers.Count > 0)
                            channelReservationInformation.PrimaryCustomer = channelReservationInformation.Customers[0];
                    }
                }
                catch (Exception ex)
                {
                    // A specific guest or agency error code set earlier is kept, and only
                    // unexplained exceptions become invalid guest data.
                    if (channelReservationInformation.ErrorCode == ChannelReservationInformation.EError.None)
                    {
                        channelReservationInformation.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidGuestData;
                        channelReservationInformation.ErrorMsg = ex.Message;
                    }
                    throw ex;
                }

                if (hotelReservation.TPA_Extensions != null)
                {
                    if (hotelReservation.TPA_Extensions.SourceOfBusiness != null)
                    {
                        // The sub-source code, else the secondary code, else the primary code.
                        channelReservationInformation.ExtranetName = !string.IsNullOrEmpty(hotelReservation.TPA_Extensions.SourceOfBusiness.SubSourceCode) ? hotelReservation.TPA_Extensions.SourceOfBusiness.SubSourceCode : !string.IsNullOrEmpty(hotelReservation.TPA_Extensions.SourceOfBusiness.SecondaryCode) ? hotelReservation.TPA_Extensions.SourceOfBusiness.SecondaryCode : hotelReservation.TPA_Extensions.SourceOfBusiness.PrimaryCode;

                        channelReservationInformation.ChannelPrimaryCode = hotelReservation.TPA_Extensions.SourceOfBusiness.PrimaryCode != null ? hotelReservation.TPA_Extensions.SourceOfBusiness.PrimaryCode : null;
                        channelReservationInformation.ChannelMarketOriginCode = hotelReservation.TPA_Extensions.SourceOfBusiness.Value != null ? hotelReservation.TPA_Extensions.SourceOfBusiness.Value : null;
                        channelReservationInformation.ChannelSecundaryCode = hotelReservation.TPA_Extensions.SourceOfBusiness.SecondaryCode!= null ? hotelReservation.TPA_Extensions.SourceOfBusiness.SecondaryCode : null;

                    }
                    // The segment's Value is preferred over MarketSegmentCode, and the code is
                    // null when neither is set.
                    if (hotelReservation.TPA_Extensions.MarketSegment != null)
                        channelReservationInformation.ChannelMarketSegmentCode = hotelReservation.TPA_Extensions.MarketSegment.Value != null ? hotelReservation.TPA_Extensions.MarketSegment.Value
                            : hotelReservation.TPA_Extensions.MarketSegment.MarketSegmentCode != null ? hotelReservation.TPA_Extensions.MarketSegment.MarketSegmentCode : null;
                }

                /* Preenchimento dos serviços*/
                string tempString = string.Empty;
                // Keyed by RPH. BuildService leaves RPH empty, so keys are the running numbers
                // "1", "2" and so on, counted over non-inclusive services only. Inclusive services
                // are skipped entirely.
                Dictionary<string, ServiceInformation> servicesConversionCodes = new Dictionary<string, ServiceInformation>();
                ServiceInformation serviceInfo = null;
                ChannelReservationInformation.EError errorService = ChannelReservationInformation.EError.None;

                if (hotelReservation.Services != null)
                {
                    int rphItems = 1;

                    foreach (Service channelService in hotelReservation.Services)
                    {
                        if (!channelService.Inclusive)
                        {
                            serviceInfo = BuildService(channelService, out errorService);
                            if (errorService != ChannelReservationInformation.EError.None)
                            {
                                channelReservationInformation.ErrorCode = errorService;
                                throw new Exception("Invalid service information");
                            }
                            // A service must carry at least one price; otherwise the reservation
                            // fails with an invalid service price error.
                            if (serviceInfo.PriceAfterTax == null && serviceInfo.PriceBeforeTax == null)
                            {
                                channelReservationInformation.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidServicePrice;
                                throw new Exception("Invalid service price");
                            }

                            // Quantity is 1 for per-guest priced services, whose price already
                            // covers every guest.
                            servicesTotal += serviceInfo.PriceAfterTax.GetValueOrDefault() * ((decimal)serviceInfo.Quantity);

                            // A duplicate key would throw on Add below and be reported as an
                            // invalid service RPH.
                            tempString = !string.IsNullOrEmpty(serviceInfo.RPH) ? serviceInfo.RPH : rphItems.ToString();

                            try
                            {
                                servicesConversionCodes.Add(tempString, serviceInfo);
                            }
                            catch (Exception ex)
                            {
                                channelReservationInformation.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidServiceRPH;
                                channelReservationInformation.ErrorMsg = ex.Message;
                                throw ex;
                            }

                            rphItems++;
                        }
                    }
                }


                /* Busca dos roomstays e preenchimento das informaçoes, para cada roomstay criar a reserva e relacionar-las. */

                decimal? roomStayAfterTax = null;
                decimal? roomStayBeforeTax = null;
                                 
                decimal? rateTotalAfterTax = null;
                decimal reservationTotal = 0;
                decimal allReservationTotal = 0;
                                        
                bool priceAfterTaxCalculated = false;
                int decimals = 2; // Default
            
                // Process each room stay
                foreach (RoomStay roomStay in hotelReservation.RoomStays)
                {
                    // Prepears a list of reservations for each room count number
                    subReservationInformations = new List<ChannelReservationInformation>();
                    // Reseta o valor para cada roomstay
                    roomStayAfterTax = null;
                    // Cleared per room stay so that a stay without a total does not reuse the
                    // previous stay's amounts. The target reservationTotal chosen next follows the
                    // same precedence as the group total and is 0 when no amount exists.
                    roomStayBeforeTax = null;
                    ratesTotal = 0;

                    if (roomStay.Total != null)
                    {
                        // Prepare room stay
                        try
                        {
                            if (!string.IsNullOrEmpty(roomStay.Total.AmountBeforeTax))
                                roomStayBeforeTax = CommonCulture.AlternateCulture.StringToDecimal(roomStay.Total.AmountBeforeTax);
                            if (!string.IsNullOrEmpty(roomStay.Total.AmountAfterTax))
                                roomStayAfterTax = CommonCulture.AlternateCulture.StringToDecimal(roomStay.Total.AmountAfterTax);
                        }
                        catch (Exception ex)
                        {
                            channelReservationInformation.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidPriceInformation;
                            channelReservationInformation.ErrorMsg = ex.Message;
                            throw ex;
                        }

                        // The stay's decimal places and currency are read here. The currency
                        // overwrites the header values, so the last room stay's currency wins.
                        decimals = roomStay.Total.DecimalPlaces;

                        channelReservationInformation.ChannelGroupCurrencyCode = roomStay.Total.CurrencyCode;
                        channelReservationInformation.ChannelCurrencyCode = channelReservationInformation.ChannelGroupCurrencyCode;
                    }

                    // Prepare room information
                    if (channelReservationInformation.InformedTaxes == TaxesValueType.TaxesNotIncluded)
                        reservationTotal = roomStayBeforeTax != null ? (decimal)roomStayBeforeTax : 0;
                    else if (channelReservationInformation.InformedTaxes == TaxesValueType.TaxesIncluded)
                        reservationTotal = roomStayAfterTax != null ? (decimal)roomStayAfterTax : 0;
                    else if (roomStayAfterTax != null)
                        reservationTotal = (decimal)roomStayAfterTax;
                    else
                        reservationTotal = roomStayBeforeTax != null ? (decimal)roomStayBeforeTax : 0;
                                                          
                    // Set on the header before cloning so clones inherit it; each unit copy later
                    // gets its own sequence number.
                    channelReservationInformation.ChannelRoomReseCode = "-1"; // Not informed by channel
                    // Special requests and guest counts go onto this clone, not onto the header,
                    // which stays the record returned on error.
                    ChannelReservationInformation baseChannelReservationInformation = channelReservationInformation.CloneChannelReservationInformation();
                    
                    // Process special requests
                    if (roomStay.SpecialRequests != null && roomStay.SpecialRequests.Length > 0)
                    {
                        int rphItemsSpecialRequests = 1;

                        foreach (SpecialRequest specialRequest in roomStay.SpecialRequests)
                        {
                            SpecialRequestInformation specialRequestInformation = new SpecialRequestInformation();
                            // Special request numbering restarts at 1 in every room stay.
                            specialRequestInformation.RPH = rphItemsSpecialRequests.ToString();
                            specialRequestInformation.ChannelRequestCode = specialRequest.RequestCode;
                            specialRequestInformation.ChannelRequestName = specialRequest.Name;

                            baseChannelReservationInformation.SpecialRequests.Add(specialRequestInformation);
                            rphItemsSpecialRequests++;
                        }
                    }

                    // Merge guest countings
                    try
                    {
                        if (roomStay.GuestCounts != null && roomStay.GuestCounts.GuestCount != null)
                        {
                            foreach (GuestCount guestCount in roomStay.GuestCounts.GuestCount)
                            {
                                // Entries with the same age code are summed. For example, two
                                // entries of the same code with counts 2 and 1 give 3. A
                                // non-numeric count is reported as invalid guest count
                                // information.
                                if (baseChannelReservationInformation.GuestCount.ContainsKey(guestCount.AgeQualifyingCode))
                                {
                                    int countValue = baseChannelReservationInformation.GuestCount[guestCount.AgeQualifyingCode];
                                    baseChannelReservationInformation.GuestCount[guestCount.AgeQualifyingCode] = countValue + int.Parse(guestCount.Count);
                                }
                                else
                                    baseChannelReservationInformation.GuestCount.Add(guestCount.AgeQualifyingCode, int.Parse(guestCount.Count));
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        channelReservationInformation.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidGuestCountInformation;
                        channelReservationInformation.ErrorMsg = ex.Message;
                        throw ex;
                    }

                    // Process room rates
                    rates = new Dictionary<string, BuildRateInformation>();

                    // Prepare rates prices for channel reservation
                    if (roomStay.RoomTypes != null)
                    {
                        foreach(RoomType roomType in roomStay.RoomTypes)
                        {                            
                            // One clone per room type, keyed by RoomTypeCode. A repeated code
                            // throws on Add and falls to the outer catch as invalid data.
                            ChannelReservationInformation tempCloneChResInfo = baseChannelReservationInformation.CloneChannelReservationInformation();

                            if (!string.IsNullOrEmpty(roomType.InvBlockCode))
                            {
                                tempCloneChResInfo.Comments += "Group reservation: " + roomType.InvBlockCode + " " + tempCloneChResInfo.Comments;
                            }
                            tempCloneChResInfo.ChannelRoomTypeName = roomType.RoomDescription.Name;
                            tempCloneChResInfo.ChannelRoomTypeCode = roomType.RoomTypeCode;

                            tempBuildRate = new BuildRateInformation();
                            tempBuildRate.Rese = tempCloneChResInfo;
                            tempBuildRate.RoomCount = roomType.NumberOfUnits;
                            rates.Add(roomType.RoomTypeCode, tempBuildRate);
                        }
                    }

                    foreach(RoomRate roomRate in roomStay.RoomRates)
                    {
                        // Every room rate must name a room type declared in this stay and repeat
                        // its unit count; otherwise it is invalid data.
                        rates.TryGetValue(roomRate.RoomTypeCode, out tempBuildRate);

                        if (tempBuildRate == null)
                        {
                            channelReservationInformation.ErrorCode = ChannelReservationInformation.EError.ChannelReservationsInvalidData;
                            throw new Exception("Invalid room rate data");
                        }

                        if (roomRate.NumberOfUnits != tempBuildRate.RoomCount)
                        {
                            channelReservationInformation.ErrorCode = ChannelReservationInformation.EError.ChannelReservationsInvalidData;
                            throw new Exception("Invalid room rate data");
                        }

                        try
                        {
                            rateMinDate = DateTime.ParseExact(roomRate.EffectiveDate, "yyyy-MM-dd", null);
                            // For example, a rate from the 10th to the 12th gives a span from the
                            // 10th to the 13th, that is, three nights with checkout on the 13th.
                            rateMaxDate = DateTime.ParseExact(roomRate.ExpireDate, "yyyy-MM-dd", null).AddDays(1); // End date on rate is not included on rate
                            
                        }
                        catch (Exception ex)
                        {
                            channelReservationInformation.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidReservationDate;
                            channelReservationInformation.ErrorMsg = ex.Message;
                            throw ex;
                        }

                        // The room type's stay span grows to cover every room rate of that type.
                        if (rateMinDate.Date < tempBuildRate.MinDate)
                            tempBuildRate.MinDate = rateMinDate;
                        if (rateMaxDate.Date > tempBuildRate.MaxDate)
                            tempBuildRate.MaxDate = rateMaxDate;
                        
                        RatesInformation rateInformation = null;
                        // Rate plans are grouped by RatePlanCode, so several room rates with the
                        // same plan share one RatesInformation.
                        tempBuildRate.Rese.Rates.TryGetValue(roomRate.RatePlanCode, out rateInformation);

                        if (rateInformation == null)
                        {
                            rateInformation = new RatesInformation();
                            tempBuildRate.Rese.Rates.Add(roomRate.RatePlanCode, rateInformation);
                            rateInformation.ChannelRatePlanCode = roomRate.RatePlanCode;
                        }

                        foreach (RateType rateType in roomRate.Rates)
                        {
                            // MinDate and MaxDate is informed in DateTimeNow format YYYY-MM-DD and not YYYY-MM-DDTHH:MM:SS, parsed as is in string (DateTimeNow)
                            try
                            {
                                // Unlike the room rate, these dates are inclusive: the day loop
                                // below prices every day from EffectiveDate through ExpireDate.
                                rateMinDate = DateTime.ParseExact(rateType.EffectiveDate, "yyyy-MM-dd", null);
                                rateMaxDate = DateTime.ParseExact(rateType.ExpireDate, "yyyy-MM-dd", null);
                                
                            }
                            catch (Exception ex)
                            {
                                channelReservationInformation.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidReservationDate;
                                channelReservationInformation.ErrorMsg = ex.Message;
                                throw ex;
                            }

                            try
                            {
                                try
                                {
                                    if (rateType.Total != null)
                                    {
                                        // Total is used when present, else Base. The amount is
                                        // then divided by the number of units and rounded to that
                                        // element's decimal places. For example, 200.00 for 2
                                        // units gives 100.00 per day per unit.
                                        rateTotalAfterTax = GetRateAfterTax(channelReservationInformation, rateType.Total, roomStayAfterTax, roomStayBeforeTax, ref priceAfterTaxCalculated);
                                    }
                                    else if (rateType.Base != null)
                                        rateTotalAfterTax = GetRateAfterTax(channelReservationInformation, rateType.Base, roomStayAfterTax, roomStayBeforeTax, ref priceAfterTaxCalculated);

                                    rateTotalAfterTax = decimal.Round(rateTotalAfterTax.GetValueOrDefault() / roomRate.NumberOfUnits, (int)(rateType.Total != null ? rateType.Total.DecimalPlaces : rateType.Base.DecimalPlaces));
                                }
                                catch (Exception ex)
                                {
                                    channelReservationInformation.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidPriceInformation;
                                    channelReservationInformation.ErrorMsg = ex.Message;
                                    throw ex;
                                }

                                // Generate rate values for each day
                                dayIndex = rateMinDate;
                                // Adds one nightly price per day. A day already priced for this
                                // room type makes Add throw, which is reported as invalid data.
                                for (; dayIndex <= rateMaxDate; dayIndex = dayIndex.AddDays(1))
                                {
                                    tempBuildRate.Rese.ChannelRoomPriceDate.Add(dayIndex, (decimal)rateTotalAfterTax);

                                    tempBuildRate.Rese.ResePriceValue += (decimal)rateTotalAfterTax;
                                    ratesTotal += (decimal)rateTotalAfterTax;

                                }
                            }
                            catch (Exception ex)
                            {
                                channelReservationInformation.ErrorCode = ChannelReservationInformation.EError.ChannelReservationsInvalidData;
                                channelReservationInformation.ErrorMsg = ex.Message;
                                throw ex;
                            }

                            // Keeps the inclusive span and per-unit price under the rate plan
                            // alongside the per-day prices.
                            PriceDate priceDate = new PriceDate();
                            priceDate.FromDate = rateMinDate;
                            priceDate.ToDate = rateMaxDate;
                            priceDate.Price = (decimal)rateTotalAfterTax;
                            rateInformation.Prices.Add(priceDate);
                        }
                    }

                    Dictionary<string, int> total = new Dictionary<string, int>();

                    // Check-in and check-out come from the collected span. The night count must
                    // equal the number of priced days. For example, a span from the 10th to the
                    // 13th needs exactly the 10th, 11th and 12th priced.
                    foreach (var rate in rates)
                    {
                        // Update reservation information with rates information
                        rate.Value.Rese.CheckIn = rate.Value.MinDate;
                        rate.Value.Rese.CheckOut = rate.Value.MaxDate;

                        dayIndex = rate.Value.MinDate;

                        int tempStayDaycount = (rate.Value.Rese.CheckOut.Date - rate.Value.Rese.CheckIn.Date).Days;
                        if (tempStayDaycount != rate.Value.Rese.ChannelRoomPriceDate.Count)
                        {
                            channelReservationInformation.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidPriceInformation;
                            throw new Exception("Invalid room rate data");
                        }

                        // One copy per unit. A single-unit room type gets the services in
                        // Services. With several units, only the first copy gets them, as
                        // GeneralServices.
                        for (int roomIndex=0; roomIndex < rate.Value.RoomCount; roomIndex++)
                        {
                            ChannelReservationInformation tempReseValue = rate.Value.Rese.CloneChannelReservationInformation();

                            allReservationTotal += tempReseValue.ResePriceValue;

                            if (rate.Value.RoomCount == 1)
                            {
                                // In case if reservation has only one room count, add serices within this reservation
                                tempReseValue.Services.AddRange(servicesConversionCodes.Values);
                            }
                            else
                            {
                                if (roomIndex == 0)
                                {
                                    tempReseValue.GeneralServices.AddRange(servicesConversionCodes.Values);
                                }
                            }

                            // Numbers copies 1, 2, 3 and so on across all room stays of this
                            // reservation.
                            tempReseValue.ChannelRoomReseCode = (resultReservationInformations.Count + 1).ToString();

                            resultReservationInformations.Add(tempReseValue);
                            subReservationInformations.Add(tempReseValue);
                        }
                    }

                    // With no copies in this room stay the index is out of range, and the outer
                    // catch reports invalid data.
                    ChannelReservationInformation lastReservation = subReservationInformations[subReservationInformations.Count - 1];
                    // Assign channel informed guest distribution information into last reservation
                    // Needed since we have discounting. In this case, last reservation must 
                    // have guestcounting different from other reservations
                    foreach(var g in total)
                        if (g.Value != 0)
                            lastReservation.GuestCount[g.Key] += g.Value;

                    // Assign channel price adjustments, avoiding problems between estimated reservation values and channel informed amount
                    if (ratesTotal + servicesTotal != reservationTotal)
                    {
                        Dictionary<DateTime, decimal> ratesNoAdjustedDay = null;

                        // Positive when the channel total is higher than the summed rates and
                        // services. For example, a total of 300.00 against 299.99 gives +0.01.
                        decimal tempAdjust = reservationTotal - (ratesTotal + servicesTotal);

                        // Adjust price by one day via total
                        if (priceAfterTaxCalculated && Math.Abs(tempAdjust) <= 0.01M)
                        {
                            // A difference of at most one cent is absorbed into the last day of
                            // the stay's last copy, but only when some after-tax price was derived
                            // by ratio.
                            lastReservation = subReservationInformations[subReservationInformations.Count - 1];//just if theres more than one reservation
                            AdjustLastDayOfReservation(lastReservation, tempAdjust);
                            allReservationTotal += (tempAdjust);
                        }

                        // Permitir que os ajuste sejam realizados conforme a configuração da pousada
                        else if (_hotel.ActionWhenPriceReservationError == EActionWhenPriceError.DistributeDifference && reservationTotal != 0)
                        {
                            // Each day's price is scaled by reservationTotal over the stay's
                            // summed price and rounded to 2 places. For example, days of 100 and
                            // 200 with a total of 330 become 110 and 220. ratesTotal is rebuilt
                            // from these new values.
                            ratesTotal = 0;

                            // Adjust daily price
                            decimal roomStayPrice = subReservationInformations.Sum(x => x.ResePriceValue);
                            int roomStayDays = subReservationInformations.Sum(x => x.ChannelRoomPriceDate.Count);
                            foreach (ChannelReservationInformation reseInfo in subReservationInformations)
                            {
                                ratesNoAdjustedDay = new Dictionary<DateTime, decimal>();

                                decimal totalPriceReservation = reseInfo.ResePriceValue;
                                reseInfo.ResePriceValue = 0;

                                foreach (var roomPriceDate in reseInfo.ChannelRoomPriceDate)
                                {

                                    decimal tempPriceDay = 0;

                                    // When no room has a price at all, the stay total is spread
                                    // evenly over all their nights. Example: 300 over 3 nights gives
                                    // 100.00 a night.
                                    if (roomStayPrice == 0)
                                        tempPriceDay = decimal.Round(reservationTotal / roomStayDays, 2);
                                    else
                                        tempPriceDay = decimal.Round((reservationTotal * roomPriceDate.Value) / roomStayPrice, 2);

                                    ratesTotal += tempPriceDay;
                                    ratesNoAdjustedDay.Add(roomPriceDate.Key, tempPriceDay);

                                    reseInfo.ResePriceValue += tempPriceDay;


                                    // allReservationTotal follows each day's change so the group
                                    // total matches the redistributed prices.
                                    tempAdjust = tempPriceDay - roomPriceDate.Value;
                                    allReservationTotal += tempAdjust;
                                }

                                // The redistributed prices replace the copy's nightly prices;
                                // ResePriceValue was rebuilt from them in the loop.
                                reseInfo.ChannelRoomPriceDate = ratesNoAdjustedDay;
                            }

                            // Rounding residue goes to the last day. For example, 100 spread over
                            // 3 nights gives 33.33 each (99.99), and the last night becomes 33.34.
                            if (ratesTotal + servicesTotal != reservationTotal)
                            {
                                tempAdjust = reservationTotal - (ratesTotal + servicesTotal);

                                lastReservation = subReservationInformations[subReservationInformations.Count - 1];//just if theres more than one reservation
                                AdjustLastDayOfReservation(lastReservation, tempAdjust);
                                allReservationTotal += (tempAdjust);
                            }
                        }
                        else
                        {
                            // Reached when the hotel does not distribute differences, or when the
                            // channel total is 0.
                            channelReservationInformation.ErrorCode = ChannelReservationInformation.EError.ChannelInvalidRoomStayPriceInformation;
                            throw new Exception("Invalid room stay total price information");
                        }
                    }
                }

                // Add general services to all reservations and update total price
                foreach (ChannelReservationInformation resInfo in resultReservationInformations)
                {
                    // Service prices are added to each copy's ResePriceValue and to the group
                    // total only after every room stay has been reconciled.
                    if (resInfo.GeneralServices != null && resInfo.GeneralServices.Count > 0)
                    {                                               
                        foreach (ServiceInformation service in resInfo.GeneralServices)
                        {
                            allReservationTotal += service.PriceAfterTax.GetValueOrDefault() * ((decimal)service.Quantity);
                            resInfo.ResePriceValue += service.PriceAfterTax.GetValueOrDefault() * ((decimal)service.Quantity);                            
                        }
                    }

                    // Add services within reservation
                    if (resInfo.Services != null && resInfo.Services.Count > 0)
                    {
                        foreach (ServiceInformation service in resInfo.Services)
                        {
                            allReservationTotal += service.PriceAfterTax.GetValueOrDefault() * ((decimal)service.Quantity);
                            resInfo.ResePriceValue += service.PriceAfterTax.GetValueOrDefault() * ((decimal)service.Quantity);                            
                        }
                    }
                }

                // Every room holds the group total once all services are added up.
                foreach (ChannelReservationInformation resInfo in resultReservationInformations)
                    resInfo.ChannelGroupTotalPriceAfterTax = allReservationTotal;
            }
            catch (Exception ex)
            {
                // A specific code set earlier is kept. The list is cleared so the caller receives
                // exactly one record, the header, for a failed reservation.
                if (channelReservationInformation.ErrorCode == ChannelReservationInformation.EError.None)
                {
                    channelReservationInformation.ErrorCode = ChannelReservationInformation.EError.ChannelReservationsInvalidData;
                    channelReservationInformation.ErrorMsg = ex.Message;
                }

                resultReservationInformations.Clear();
                resultReservationInformations.Add(channelReservationInformation);
            }
            return resultReservationInformations;
        }

        /// <summary>
        /// Only the two listed codes map to text; any other code gives an empty string.
        /// </summary>
        protected override string GetInternalErrorMessage(int errorCode)
        {
            // SynXis Error codes
            switch (errorCode)
            {
                case (int)eInternalErrorSynxis.SHARE_WITH_RESERVATION:
                    return "Share-With Reservations";
                case (int)eInternalErrorSynxis.INVALID_DATES_FORMAT:
                    return "Invalid date format";
                default:
                    return "";
            }
        }

        /// <summary>
        /// Rebuilds ListRese and ListReseIndex from the response. Each index entry maps the
        /// position of a reservation's first record to its record count. For example, a two-room
        /// booking followed by a cancellation gives entries (0,2) and (2,1). A cancellation becomes
        /// one record with the channel and PMS codes. An unparseable cancellation timestamp
        /// propagates out of this method.
        /// </summary>
        protected override void CreateReservationList(object retrieval)
        {
            OTA_HotelGetMsgRS reservationObject = (OTA_HotelGetMsgRS)retrieval;
            // main method
            ListRese = new List<ChannelReservationInformation>();
            ListReseIndex = new Dictionary<int, int>();
            if (reservationObject.Messages != null)
            {
                List<ChannelReservationInformation> subReservations;
                foreach (Message reservationMessage in reservationObject.Messages)
                {
                    if (reservationMessage.MessageContent.OTA_HotelResNotifRQ != null && reservationMessage.MessageContent.OTA_HotelResNotifRQ.HotelReservations != null)
                    {
                        foreach (HotelReservation reservation in reservationMessage.MessageContent.OTA_HotelResNotifRQ.HotelReservations)
                        {
                            subReservations = CreateChannelReservationInformation(reservation);
                    
                            ListReseIndex.Add(ListRese.Count, subReservations.Count);
                            ListRese.AddRange(subReservations);
                        }
                    }

                    if (reservationMessage.MessageContent.OTA_HotelResModifyNotifRQ != null && reservationMessage.MessageContent.OTA_HotelResModifyNotifRQ.HotelResModifies != null)
                    {
                        foreach (HotelResModify reservation in reservationMessage.MessageContent.OTA_HotelResModifyNotifRQ.HotelResModifies)
                        {
                            subReservations = CreateChannelReservationInformation(reservation);

                            ListReseIndex.Add(ListRese.Count, subReservations.Count);
                            ListRese.AddRange(subReservations);
                        }
                    }

                    if (reservationMessage.MessageContent.OTA_CancelRQ != null && reservationMessage.MessageContent.OTA_CancelRQ.UniqueID != null)
                    {
                        ChannelReservationInformation tempChannelReservationInformation = new ChannelReservationInformation(_hotel);
                        tempChannelReservationInformation.ChannelReseType = EReseType.Cancelled;
                        tempChannelReservationInformation.ChannelReseTypeInformedByChannel = tempChannelReservationInformation.ChannelReseType;
                        tempChannelReservationInformation.ChannelHotelCode = _hotel.ChannelHotelCode;
                        tempChannelReservationInformation.ChannelHotelName = _hotel.ChannelHotelName;
                        tempChannelReservationInformation.ChannelRoomReseCode = "-1"; // Not informed by channel
                        tempChannelReservationInformation.DateUpdate = DateTimeNow;

                        foreach (UniqueID uniqueId in reservationMessage.MessageContent.OTA_CancelRQ.UniqueID)
                        {
                            if (uniqueId.ID_Context == CrsConfirmNumber)
                                tempChannelReservationInformation.ChannelReseCode = uniqueId.ID;
                            if (uniqueId.ID_Context == PmsConfirmNumber)
                                tempChannelReservationInformation.NhGroupReseCode = uniqueId.ID;
                        }

                        try
                        {
                            tempChannelReservationInformation.ChannelReseDateTime = DateTime.ParseExact(reservationMessage.MessageContent.OTA_CancelRQ.TimeStamp, "yyyy-MM-ddTHH:mm:ss", null);
                        }
                        catch (Exception ex)
                        {
                            tempChannelReservationInformation.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidReservationDate;
                            tempChannelReservationInformation.ErrorMsg = ex.Message;
                            throw ex;
                        }

                        ListReseIndex.Add(ListRese.Count, 1);
                        ListRese.Add(tempChannelReservationInformation);
                    }
                }
            }
        }

        /// <summary>
        /// Only the group's first record is checked; a failed reservation is always a single header
        /// record.
        /// </summary>
        protected override bool CheckErrors(KeyValuePair<int, int> index)
        {
            return ListRese[index.Key].ErrorCode != ChannelReservationInformation.EError.None;
        }

        /// <summary>
        /// Builds one reply per group. The reply carries the channel number and, on success, one
        /// PMS identifier per record: NhGroupReseCode for cancellations, NhReseCode otherwise. On
        /// error it sends only the warnings extension, with the error text followed by each
        /// record's ErrorMsg. Warnings are attached to successful new and modify replies too.
        /// </summary>
        protected override object BuildBookingConfirmationObject(KeyValuePair<int, int> index)
        {
            OtaInternalRequestMessage resServ = null;

            UniqueID confirmNumber = new UniqueID();
            confirmNumber.Type = "14";
            confirmNumber.ID = ListRese[index.Key].ChannelReseCode;
            confirmNumber.ID_Context = CrsConfirmNumber;
            
            TPA_Extensions extensions = null;

            #region TPA Extensions

            if (ListRese[index.Key].ErrorCode != ChannelReservationInformation.EError.None ||
                (ListRese[index.Key].Warnings != null && ListRese[index.Key].Warnings.Values.Any(x => x.Code != ChannelReservationInformation.EError.None)))
            {
                extensions = new TPA_Extensions();
                List<Warning> tempWarnings = new List<Warning>();

                Warning warning = null;
                if (ListRese[index.Key].ErrorCode != ChannelReservationInformation.EError.None)
                {
                    warning = new Warning();
                    warning.Value = ChannelReservationInformation.GetErrorMsg(((int)ListRese[index.Key].ErrorCode).ToString());

                    int resNumber;
                    // Walks the group's records, from index.Key up to but not including index.Key
                    // + index.Value.
                    for (resNumber = index.Key; resNumber < index.Key + index.Value; resNumber++)
                    {
                        warning.Value += " " + ListRese[resNumber].ErrorMsg;
                    }

                    tempWarnings.Add(warning);
                }
                else
                {
                    foreach (IntegrationWarning warningError in ListRese[index.Key].Warnings.Values.Where(x => x.Code != ChannelReservationInformation.EError.None))
                    {
                        tempWarnings.Add(new Warning { Value = ChannelReservationInformation.GetErrorMsg(((int)warningError.Code).ToString()) });
                    }
                }

                extensions.Warnings = tempWarnings.ToArray();
            }

            #endregion

            // Confirma as reservas
            if (ListRese[index.Key].ChannelReseTypeInformedByChannel == EReseType.Cancelled)
            {
                resServ = new OTA_CancelRQ();
                
                List<UniqueID> uniqueIds = new List<UniqueID>();
                uniqueIds.Add(confirmNumber);

                if (ListRese[index.Key].ErrorCode == ChannelReservationInformation.EError.None)
                {
                    ChannelReservationInformation tempChannelReservation = null;
                    for (int resNumber = index.Key; resNumber < index.Key + index.Value; resNumber++)
                    {
                        tempChannelReservation = ListRese[resNumber];

                        UniqueID uniqueId = new UniqueID();
                        uniqueId.Type = "14";
                        uniqueId.ID = tempChannelReservation.NhGroupReseCode;
                        uniqueId.ID_Context = PmsConfirmNumber;

                        uniqueIds.Add(uniqueId);
                    }
                }
                else
                    ((OTA_CancelRQ)resServ).TPA_Extensions = extensions; // Use tpa_extensions to inform errors

                ((OTA_CancelRQ)resServ).UniqueID = uniqueIds.ToArray();
            }
            else
            {
                ResGlobalInfo globalInfo = new ResGlobalInfo();

                List<HotelReservationID> hotelReservationIds = new List<HotelReservationID>();
                if (ListRese[index.Key].ErrorCode == ChannelReservationInformation.EError.None)
                {
                    ChannelReservationInformation tempChannelReservation = null;
                    for (int resNumber = index.Key; resNumber < index.Key + index.Value; resNumber++)
                    {
                        tempChannelReservation = ListRese[resNumber];

                        HotelReservationID hotelReservationID = new HotelReservationID();
                        hotelReservationID.ResID_Type = "14";
                        hotelReservationID.ResID_Value = tempChannelReservation.NhReseCode;
                        hotelReservationID.ResID_Source = "Pms";
                        hotelReservationID.ResID_SourceContext = PmsConfirmNumber;
                        hotelReservationIds.Add(hotelReservationID);
                    }

                    globalInfo.HotelReservationIDs = hotelReservationIds.ToArray();
                }

                if (ListRese[index.Key].ChannelReseTypeInformedByChannel == EReseType.New)
                {
                    resServ = new OTA_HotelResNotifRQ();

                    List<HotelReservation> reservations = new List<HotelReservation>();

                    HotelReservation newReservation = new HotelReservation();
                    newReservation.UniqueID = confirmNumber;

                    if (ListRese[index.Key].ErrorCode == ChannelReservationInformation.EError.None)
                    {
                        newReservation.ResGlobalInfo = globalInfo;
                        if (ListRese[index.Key].Warnings != null && ListRese[index.Key].Warnings.Values.Any(x=> x.Code != ChannelReservationInformation.EError.None))
                            newReservation.TPA_Extensions = extensions; // Use tpa_extensions to inform warnings
                    }
                    else
                        newReservation.TPA_Extensions = extensions; // Use tpa_extensions to inform errors

                    reservations.Add(newReservation);

                    ((OTA_HotelResNotifRQ)resServ).HotelReservations = reservations.ToArray();
                }
                else
                {
                    resServ = new OTA_HotelResModifyNotifRQ();

                    List<HotelResModify> reservations = new List<HotelResModify>();

                    HotelResModify newReservation = new HotelResModify();
                    newReservation.UniqueID = confirmNumber;

                    if (ListRese[index.Key].ErrorCode == ChannelReservationInformation.EError.None)
                    {
                        newReservation.ResGlobalInfo = globalInfo;
                        if (ListRese[index.Key].Warnings != null && ListRese[index.Key].Warnings.Values.Any(x => x.Code != ChannelReservationInformation.EError.None))
                            newReservation.TPA_Extensions = extensions; // Use tpa_extensions to inform warnings
                    }
                    else
                        newReservation.TPA_Extensions = extensions; // Use tpa_extensions to inform errors

                    reservations.Add(newReservation);
                    ((OTA_HotelResModifyNotifRQ)resServ).HotelResModifies = reservations.ToArray();
                }
            }

            ((OTA_PayloadStdAttributes)resServ).TimeStamp = DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss");
            ((OTA_PayloadStdAttributes)resServ).Version = "1";

            // TimeStamp and Version were set just above through the common payload base type, so
            // every reply type carries them.
            return resServ;
        }

        /// <summary>
        /// The URL and post type are chosen from the request's runtime type and default to the
        /// new-reservation ones. After a clean post, success also requires the typed response's
        /// Success element. Any exception, such as a mismatched response type, is logged and
        /// returns false.
        /// </summary>
        protected override bool SendBookingConfirmation(object response, KeyValuePair<int, int> index)
        {
            bool reservationSuccess = false;

            object retrieval = null;
            string error = string.Empty;
            ECode errorCode = ECode.None;
          
            ChannelComunicationBase.EPostType eventType = ChannelComunicationBase.EPostType.NewBookingRQ;
            string url = UrlSynxisSendHotelReservationsConfirmation;

            try
            {
                if (response is OTA_HotelResModifyNotifRQ)
                {
                    eventType = ChannelComunicationBase.EPostType.ModifBookingRQ;
                    url = UrlSynxisSendHotelModifyConfirmation;
                }
                else if (response is OTA_CancelRQ)
                {
                    eventType = ChannelComunicationBase.EPostType.CancelBookingRQ;
                    url = UrlSynxisSendHotelCancelationsConfirmation;
                }

                reservationSuccess = HTTPPost(url, ReservationsConfirmationTimeOut, response, eventType, out retrieval, out error, out errorCode);

                // Synxis retorn errors code with 500 (general error) that wss http post sends exception invalid response, 
                // but hotel need manual intervention
                if (reservationSuccess && string.IsNullOrEmpty(error) && retrieval != null)
                {
                    if (eventType == ChannelComunicationBase.EPostType.NewBookingRQ)
                    {
                        OTA_HotelResNotifRS notif = (OTA_HotelResNotifRS)retrieval;
                        reservationSuccess = notif.Success != null;
                    }
                    else if (eventType == ChannelComunicationBase.EPostType.ModifBookingRQ)
                    {
                        OTA_HotelResModifyNotifRS modify = (OTA_HotelResModifyNotifRS)retrieval;
                        reservationSuccess = modify.Success != null;
                    }
                    else if (eventType == ChannelComunicationBase.EPostType.CancelBookingRQ)
                    {
                        OTA_CancelRS cancel = (OTA_CancelRS)retrieval;
                        reservationSuccess = cancel.Success != null;
                    }
                }
            }
            catch (Exception ex)
            {
                CommonTraceLog.GeneralLog.TraceError("Exception while exporting rese number to external channel: ", ex);
            }

            return reservationSuccess;
        }

        /// <summary>
        /// Posts the file's content to the retrieval URL and returns HttpPostFromFile's result; the
        /// parsed response is discarded here.
        /// </summary>
        public override bool ImportReservationsFromFile(string exportFile)
        {
            object retrieval = null;
            string error;
            return HttpPostFromFile(exportFile, UrlSynxisGetReservations, ChannelComunicationBase.EPostType.BookingRetrievalRQ, out retrieval, out error);
        }

        /// <summary>
        /// Setting XmlResolver to null stops the document from fetching external resources. The
        /// OTA_HotelGetMsgRS element is located, re-encoded as UTF-8 and deserialized. The result
        /// is null when the element is absent.
        /// </summary>
        public override object GetReservationsXMLObject(string responseObj)
        {
            // Carrega reservas
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(responseObj);
            
            // Processa a mensagem de acordo com o tipo da mensagem // Synxis usa como espaço o tag message
            object resultObj = null;
            XmlSerializer xmlSerializer = null;

            xmlSerializer = new XmlSerializer(typeof(OTA_HotelGetMsgRS));
            XmlNode tempBodyNode = GetBodyElement("OTA_HotelGetMsgRS", doc);

            UTF8Encoding encoding = new UTF8Encoding();
            if (tempBodyNode != null)
            {

                MemoryStream stream = new MemoryStream(encoding.GetBytes(tempBodyNode.OuterXml));
                XmlTextWriter textWriter = new XmlTextWriter(stream, Encoding.UTF8);

                resultObj = xmlSerializer.Deserialize(stream);
            }

            return resultObj;
        }

        /// <summary>        
        /// Deserilaize object
        /// </summary>
        protected override object DeserializeObject(string responseObj, ChannelComunicationBase.EPostType postType)
        {
            // Carrega reservas
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(responseObj);

            // Processa a mensagem de acordo com o tipo da mensagem // Synxis usa como espaço o tag message
            XmlNode tempBodyNode = null;
            object resultObj = null;
            XmlSerializer xmlSerializer = null;
                        
            if (postType == ChannelComunicationBase.EPostType.BookingRetrievalRQ)
            {
                xmlSerializer = new XmlSerializer(typeof(OTA_HotelGetMsgRS));
                tempBodyNode = GetBodyElement("OTA_HotelGetMsgRS", doc);
            }
            else
            {
                if (postType == ChannelComunicationBase.EPostType.NewBookingRQ)
                {
                    xmlSerializer = new XmlSerializer(typeof(OTA_HotelResNotifRS));
                    tempBodyNode = GetBodyElement("OTA_HotelResNotifRS", doc);
                }
                else if (postType == ChannelComunicationBase.EPostType.ModifBookingRQ)
                {
                    xmlSerializer = new XmlSerializer(typeof(OTA_HotelResModifyNotifRS));
                    tempBodyNode = GetBodyElement("OTA_HotelResModifyNotifRS", doc);
                }
                else if (postType == ChannelComunicationBase.EPostType.CancelBookingRQ)
                {
                    xmlSerializer = new XmlSerializer(typeof(OTA_CancelRS));
                    tempBodyNode = GetBodyElement("OTA_CancelRS", doc);
                }
                else if (postType == ChannelComunicationBase.EPostType.RateUpdateRQ)
                {
                    xmlSerializer = new XmlSerializer(typeof(OTA_HotelRateAmountNotifRS));
                    tempBodyNode = GetBodyElement("OTA_HotelRateAmountNotifRS", doc);
                }
            }

            UTF8Encoding encoding = new UTF8Encoding();
            if (xmlSerializer != null && tempBodyNode != null)
            {

                MemoryStream stream = new MemoryStream(encoding.GetBytes(tempBodyNode.OuterXml));
                XmlTextWriter textWriter = new XmlTextWriter(stream, Encoding.UTF8);

                resultObj = xmlSerializer.Deserialize(stream);
            }

            return resultObj;
        }

        /// <summary>
        /// Serializes the request, reloads it to take its root element by name, and wraps that
        /// element in a SOAP envelope. Post types other than the four handled here return an empty
        /// string.
        /// </summary>
        protected override string SerializeObject(object requestObj, EPostType postType)
        {
            string serializedObj = string.Empty;

            XmlSerializer xmlSerializer = null;
            XmlDocument doc = new XmlDocument();
            XmlNode bodyNode = null;          

            // Taken from the hotel settings as they are and escaped only when written into the
            // header.
            string encodeUser = _hotel.CommunicationUser;
            string encodedPass = _hotel.CommunicationPassword;
            
            if (postType == EPostType.BookingRetrievalRQ)
                xmlSerializer = new XmlSerializer(typeof(OTA_HotelGetMsgRQ));
            else if (postType == EPostType.NewBookingRQ)
                xmlSerializer = new XmlSerializer(typeof(OTA_HotelResNotifRQ));
            else if (postType == EPostType.ModifBookingRQ)
                xmlSerializer = new XmlSerializer(typeof(OTA_HotelResModifyNotifRQ));
            else if (postType == EPostType.CancelBookingRQ)
                xmlSerializer = new XmlSerializer(typeof(OTA_CancelRQ));

            if (xmlSerializer != null)
            {
                MemoryStream stream = new MemoryStream();
                xmlSerializer.Serialize(stream, requestObj);

                // The stream must be rewound after serializing, or the reader would return
                // nothing.
                stream.Position = 0;

                StreamReader reader = new StreamReader(stream);
                string inputString = reader.ReadToEnd();
                doc.LoadXml(inputString);

                // Looks up the root element by its expected name. If the serialized root has
                // another name, bodyNode stays null and an empty string is returned.
                if (postType == EPostType.BookingRetrievalRQ)
                    bodyNode = doc["OTA_HotelGetMsgRQ"];
                else if (postType == EPostType.NewBookingRQ)
                    bodyNode = doc["OTA_HotelResNotifRQ"];
                else if (postType == EPostType.ModifBookingRQ)
                    bodyNode = doc["OTA_HotelResModifyNotifRQ"];
                else if (postType == EPostType.CancelBookingRQ)
                    bodyNode = doc["OTA_CancelRQ"];

                if (bodyNode != null)
                {
                    // The credentials go into the HTNG header XML-escaped. The timestamp, echo
                    // token and transaction ID are fixed strings.
                    serializedObj = "<soap:Envelope xmlns:soap='http://schemas.xmlsoap.org/soap/envelope/' xmlns:xsd='http://www.w3.org/2001/XMLSchema' xmlns:xsi='http://www.w3.org/2001/XMLSchema-instance'> <soap:Header> <HTNGHeader xmlns='http://htng.org/1.1/Header/'> <From><systemId>SynxisCrs</systemId><Credential><userName>" + System.Security.SecurityElement.Escape(encodeUser) + "</userName><password>" + System.Security.SecurityElement.Escape(encodedPass) + "</password></Credential></From><To><systemId>Pms</systemId></To><timeStamp>2005-11-03T11:45:50.6547296-05:00</timeStamp><echoToken>582801a7-c74c-49a5-b0c2-e84917a18556</echoToken><transactionId>14901</transactionId><action>Response</action></HTNGHeader></soap:Header><soap:Body>" + bodyNode.OuterXml + "</soap:Body></soap:Envelope>";
                }
            }
            return serializedObj;
        }

        /// <summary>
        /// Character codes compared with the first character of ProfileType. Guest selection uses
        /// Personal.
        /// </summary>
        public enum EProfileType
        {
            Personal = '1',
            Business = '3'
        }

        /// <summary>
        /// Consecutive character codes starting at '1', so Voice is '1' and Mobile is '5'. They are
        /// compared with the first character of PhoneTechType.
        /// </summary>
        public enum EPhoneTechType
        {
            Voice = '1',
            Data,
            Fax,
            Pager,
            Mobile,
            TTY,
            Telex,
            VoiceOverIP
        }
    }
}
