/*
 * Pulls reservations from an external booking channel and turns each one into
 * ChannelReservationInformation records for the base import flow. BookingRetrieveCommunication
 * posts a retrieval request that carries the hotel's credentials. The XML reply is read into a
 * HotelResResponseType through DeserializeObject or GetReservationsXMLObject, and
 * CreateReservationList then walks it. New and modified reservations go through
 * CreateChannelReservationInformation, which builds one record per booked room, spreads rate plan
 * prices over nights and reconciles them with the channel's totals; cancellations become single
 * records. ListRese and ListReseIndex, shared with the base class, hold the records and the start
 * and count of each reservation's group.
 */
using ExternalChannel.Data;
using ExternalChannel.DralaTec;
using ExternalChannelsCommon;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using System.Xml;
using System.Xml.Serialization;

namespace ExternalChannel.Business
{
    public class CHN_CubilisImport : ChannelImportBase
    {
        #region Constants

        /// <summary>
        /// Status strings are compared case-sensitively against HotelReservationType.ResStatus in
        /// CreateReservationList and CreateChannelReservationInformation. 'new' and 'modified' are
        /// imported as bookings, while 'cancelled' and 'deleted' become cancellation records.
        /// </summary>
        protected const string RESSTATUSNEW = "new";
        protected const string RESSTATUSCANCELED = "cancelled";
        protected const string RESSTATUSMODIFIED = "modified";
        protected const string RESSTATUSDELETED = "deleted";
        protected const string RESSTATUSPENDING = "pending";
        /// <summary>
        /// A UniqueID whose Type equals this value supplies both the market origin code and the
        /// primary code of a reservation; only the first match is used.
        /// </summary>
        protected const string UNIQUEIDTYPE = "PAR";
        /// <summary>
        /// Values placed in RequestorID.Type of the two POS sources in the retrieval request: the
        /// first source carries the hotel's login and password, the second its channel hotel code.
        /// </summary>
        private const string HOTELSOURCEID = "1";
        private const string PMSSOURCEID = "2";

        protected const string SYSTEMID = "systemID";

        #endregion

        #region Properties

        /// <summary>
        /// Retrieval endpoint, fixed once in the constructor: the hotel's own GetPullReservations
        /// URL when it is set and non-empty, otherwise the default configuration's URL.
        /// </summary>
        protected string UrlCubilisGetHotelReservations { get; set; }

        /// <summary>
        /// Timeout passed to HTTPPost on every retrieval; the hotel's PullReservationsTimeOut wins
        /// over the default whenever it has a value.
        /// </summary>
        protected int TimeoutGetReservations { get; set; }

        protected override string GetCrsCreatorId()
        {
            return "Cubilis";
        }

        #endregion

        #region Constructor

        public CHN_CubilisImport(HotelChannel hotel, ChannelConfigurationDefault defaultConfigurations, DateTime dateTimeNow, string lblVersion, string version)
            : base(hotel, dateTimeNow, lblVersion, version)
        {
            string specificUrl = string.Empty;
            if (hotel.SpecificUrls != null && hotel.SpecificUrls.Any())
            {
                // TryGetValue leaves specificUrl null when the key is absent, so the IsNullOrEmpty
                // test below covers both a missing and an empty hotel URL.
                hotel.SpecificUrls.TryGetValue(EUrlType.GetPullReservations, out specificUrl);
            }
            this.UrlCubilisGetHotelReservations = !string.IsNullOrEmpty(specificUrl) ? specificUrl : defaultConfigurations.UrlGetReservations;

            // The ?? operator falls back only when the hotel value is null; a hotel value of zero
            // is kept as it is.
            this.TimeoutGetReservations = hotel.PullReservationsTimeOut ?? defaultConfigurations.TimeOutPullReservations;
        }

        #endregion

        #region Protected methods

        /// <summary>
        /// Builds and posts the reservation retrieval request. The request has version 2.01, two
        /// POS sources and a single empty HotelReservation element. The result depends only on
        /// whether a response object came back, not on the boolean that HTTPPost returns. error and
        /// errorCode are whatever HTTPPost writes to them.
        /// </summary>
        protected override bool BookingRetrieveCommunication(out object retrievalResponse, out string error, out ECode errorCode)
        {
            retrievalResponse = null;
            errorCode = ECode.None;

            CubilisMessages.HotelResRequestType resquest = new CubilisMessages.HotelResRequestType();
            resquest.Version = 2.01M;

            List<CubilisMessages.SourceType> sources = new List<CubilisMessages.SourceType>();
            CubilisMessages.SourceType source1 = null;
            source1 = new CubilisMessages.SourceType();
            source1.RequestorID = new CubilisMessages.SourceTypeRequestorID();
            source1.RequestorID.Type = HOTELSOURCEID;
            source1.RequestorID.ID = _hotel.CommunicationUser;
            source1.RequestorID.MessagePassword = _hotel.CommunicationPassword;
            sources.Add(source1);

            source1 = new CubilisMessages.SourceType();
            source1.RequestorID = new CubilisMessages.SourceTypeRequestorID();
            source1.RequestorID.Type = PMSSOURCEID;
            source1.RequestorID.ID = _hotel.ChannelHotelCode;
            sources.Add(source1);

            // The POS array keeps the list order: the hotel login source first, then the channel
            // hotel code source.
            resquest.POS = sources.ToArray();
            resquest.HotelReservations = new CubilisMessages.HotelReservationsType();
            resquest.HotelReservations.HotelReservation = new CubilisMessages.HotelReservationType[] { new CubilisMessages.HotelReservationType() };

            bool success = HTTPPost(UrlCubilisGetHotelReservations, TimeoutGetReservations, resquest, ChannelComunicationBase.EPostType.BookingRetrievalRQ, out retrievalResponse, out error, out errorCode);
            return retrievalResponse != null;
        }

        /// <summary>
        /// Runs a retrieval from a saved reply file instead of the network. The file goes to
        /// HttpPostFromFile with the same URL and post type as the live retrieval, and that
        /// method's result is returned; the error text is discarded.
        /// </summary>
        public override bool ImportReservationsFromFile(string exportFile)
        {
            object retrievalResponse = null;
            string error;
            return HttpPostFromFile(exportFile, UrlCubilisGetHotelReservations, ChannelComunicationBase.EPostType.BookingRetrievalRQ, out retrievalResponse, out error);
        }

        /// <summary>
        /// Parses a raw reply string and deserializes its OTA_HotelResRS element into a
        /// HotelResResponseType. XmlDocument's indexer finds only a direct child element with that
        /// name, so a reply with a different root yields null. Malformed XML makes LoadXml throw to
        /// the caller. The node's OuterXml is turned into UTF-8 bytes so that XmlSerializer reads
        /// just that element.
        /// </summary>
        public override object GetReservationsXMLObject(string responseObj)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(responseObj);

            object retrievalResponse = null;
            XmlSerializer ser = new XmlSerializer(typeof(CubilisMessages.HotelResResponseType));
            System.Xml.XmlNode node = doc["OTA_HotelResRS"];
            UTF8Encoding encoding = new UTF8Encoding();
            if (node != null)
            {
                MemoryStream stream = new MemoryStream(encoding.GetBytes(node.OuterXml));
                retrievalResponse = ser.Deserialize(stream);
            }
            return retrievalResponse;

        }

        /// <summary>
        /// Does the same extraction as GetReservationsXMLObject but depends on the post type. Only
        /// BookingRetrievalRQ has a serializer, so any other post type returns null, as does a
        /// reply without an OTA_HotelResRS root.
        /// </summary>
        protected override object DeserializeObject(string responseObj, ChannelComunicationBase.EPostType postType)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(responseObj);
            System.Xml.XmlNode node = null;
            object retrievalResponse = null;
            XmlSerializer ser = null;

            if (postType == ChannelComunicationBase.EPostType.BookingRetrievalRQ)
            {
                ser = new XmlSerializer(typeof(CubilisMessages.HotelResResponseType));
                node = doc["OTA_HotelResRS"];
            }

            UTF8Encoding encoding = new UTF8Encoding();
            if (ser != null && node != null)
            {
                MemoryStream stream = new MemoryStream(encoding.GetBytes(node.OuterXml));
                retrievalResponse = ser.Deserialize(stream);
            }

            return retrievalResponse;
        }

        /// <summary>
        /// Turns a request object into XML text for posting. Only BookingRetrievalRQ maps to
        /// HotelResRequestType; any other post type returns an empty string. requestObj must be of
        /// that type, or Serialize throws.
        /// </summary>
        protected override string SerializeObject(object requestObj, ChannelComunicationBase.EPostType postType)
        {
            string requestObjXml = string.Empty;
            XmlSerializer ser = null;

            if (postType == ChannelComunicationBase.EPostType.BookingRetrievalRQ)
                ser = new XmlSerializer(typeof(CubilisMessages.HotelResRequestType));

            if (ser != null)
            {

                MemoryStream ms = new MemoryStream();
                ser.Serialize(ms, requestObj);
                // Serialize leaves the stream positioned at its end; rewinding to zero lets the
                // reader return the whole document.
                ms.Position = 0;
                StreamReader reader = new StreamReader(ms);
                string requestString = reader.ReadToEnd();
                requestObjXml = requestString;
            }
            return requestObjXml;
        }

        /// <summary>
        /// Runs the base conversions first, then the channel-specific ones in a fixed order. Each
        /// step runs only while ErrorCode is still None, so the first failing conversion skips all
        /// later ones. Room services are checked before general services.
        /// </summary>
        protected override void CheckReservationConversions(ChannelReservationInformation reseObj)
        {
            base.CheckReservationConversions(reseObj);

            //Guest type conversion
            if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)
                CheckGuestTypeConversion(reseObj);


            if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)
                CheckMarketSegmentConversion(reseObj);

            if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)
                CheckMarketSourceConversion(reseObj);

            if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)
                CheckCreditCardConversion(reseObj);

            if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)
                CheckServicesConversion(reseObj, reseObj.Services);

            if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)
                CheckServicesConversion(reseObj, reseObj.GeneralServices);

        }

        #endregion

        #region Private methods

        /// <summary>
        /// Fixed age-qualifying codes handed to the base class: '1' for adults, '2' for children
        /// and '3' for babies. They are in the same string form as the AgeQualifyingCode keys that
        /// CreateChannelReservationInformation stores in GuestCount.
        /// </summary>
        protected override string AdultCode
        {
            get { return "1"; }
        }

        protected override string ChildCode
        {
            get { return "2"; }
        }

        protected override string BabieCode
        {
            get { return "3"; }
        }

        /// <summary>
        /// Returns 'ProgramID =&gt; MembershipID'; for example, program X with member 42 gives 'X
        /// =&gt; 42'. If either part is null or empty, the result is an empty string.
        /// </summary>
        private string GetLoyaltyInfo(CubilisMessages.CustomerTypeCustLoyalty loyalty)
        {
            string loyaltyCode = string.Empty;
            if (!string.IsNullOrEmpty(loyalty.ProgramID) && !string.IsNullOrEmpty(loyalty.MembershipID))
                loyaltyCode = loyalty.ProgramID + " => " + loyalty.MembershipID;

            return loyaltyCode;
        }

        /// <summary>
        /// Builds one line of travel detail: the type label, transport type and ID, then the short
        /// date immediately followed by the short time with no separator. An empty ID, or a Time
        /// left at DateTime.MinValue, yields an empty string.
        /// </summary>
        private string GetTransportInfo(string type, CubilisMessages.TransportInfoTypeTransportInfo transportInfo)
        {
            string info = string.Empty;
            if (!string.IsNullOrEmpty(transportInfo.ID) && transportInfo.Time != DateTime.MinValue)
                info = type + " " + transportInfo.Type + " " + transportInfo.ID + " " + transportInfo.Time.ToShortDateString() + transportInfo.Time.ToShortTimeString();

            return info;
        }

        /// <summary>
        /// Maps one channel service to a ServiceInformation with quantity 1. Comments come only
        /// from entries named Description, Title or Category, each formatted by GetServiceComment
        /// and prefixed with a space. Any exception during mapping returns null with
        /// ChannelReservationInvalidServiceInformation in error, so callers must test error before
        /// using the result.
        /// </summary>
        private ServiceInformation BuildService(CubilisMessages.ServicesTypeService channelService, out ChannelReservationInformation.EError error)
        {
            ServiceInformation service = new ServiceInformation();
            error = ChannelReservationInformation.EError.None;

            try
            {
                // A missing RPH becomes an empty string, and the caller then keys the service by
                // its position instead.
                service.RPH = !string.IsNullOrEmpty(channelService.ServiceRPH) ? channelService.ServiceRPH : string.Empty;
                service.ChannelServiceCode = channelService.ServiceInventoryCode;
                service.Quantity = 1;
                service.Comments = string.Empty;

                if (channelService.ServiceDetails != null)
                {
                    if (channelService.ServiceDetails.Comments != null && channelService.ServiceDetails.Comments.Length > 0)
                    {
                        string commentValue = string.Empty;

                        foreach (CubilisMessages.CommentTypeComment comment in channelService.ServiceDetails.Comments.Where(x => x.Name == "Description" || x.Name == "Title" || x.Name == "Category"))
                        {
                            commentValue = GetServiceComment(comment);
                            service.Comments += !string.IsNullOrEmpty(commentValue) ? " " + commentValue : string.Empty;
                        }
                    }

                    if (channelService.ServiceDetails.Total != null)
                    {
                        // Without the Specified flag the price stays null. PriceBeforeTax is not
                        // filled here either, so CreateChannelReservationInformation rejects such
                        // a service as having no price. DecimalPlaces becomes 2 whenever a Total
                        // is present.
                        if (channelService.ServiceDetails.Total.AmountAfterTaxSpecified)
                            service.PriceAfterTax = (decimal)channelService.ServiceDetails.Total.AmountAfterTax;

                        service.DecimalPlaces = 2;
                    }
                }
            }
            catch (Exception)
            {
                error = ChannelReservationInformation.EError.ChannelReservationInvalidServiceInformation;
                service = null;
            }

            return service;
        }

        /// <summary>
        /// Joins the comment's text items after its name; for example, a 'Title' comment with texts
        /// 'Spa' and 'Pool' gives 'Title: Spa Pool'. Items that are not formatted text, and empty
        /// texts, are skipped. If nothing remains, the result is empty and BuildService adds
        /// nothing.
        /// </summary>
        private string GetServiceComment(CubilisMessages.CommentTypeComment comment)
        {
            string commentInfo = string.Empty;

            foreach (CubilisMessages.FormattedTextTextType item in comment.Items.Where(x => x is CubilisMessages.FormattedTextTextType))
            {
                commentInfo += !string.IsNullOrEmpty(item.Value) ? " " + item.Value : string.Empty;
            }

            commentInfo = !string.IsNullOrEmpty(commentInfo) ? comment.Name + ":" + commentInfo : string.Empty;
            return commentInfo;
        }

        /// <summary>
        /// Maps one profile to a CustomerInformation. Returns null with no error when the profile
        /// or customer is missing, and the caller skips that profile. Returns null with
        /// ChannelReservationInvalidGuestData when either name is still empty after the fallbacks
        /// below.
        /// </summary>
        protected CustomerInformation BuildGuestInformation(CubilisMessages.ProfilesTypeProfileInfo resGuest, out ChannelReservationInformation.EError guestError)
        {
            CustomerInformation guest = null;
            guestError = ChannelReservationInformation.EError.None;

            if (resGuest.Profile != null && resGuest.Profile.Customer != null)
            {
                guest = new CustomerInformation();

                // Only the first PersonName is read. Given names are joined with single spaces. A
                // missing surname falls back to the joined given names, and missing given names
                // fall back to the surname, so one present part fills both fields.
                if (resGuest.Profile.Customer.PersonName != null && resGuest.Profile.Customer.PersonName[0] != null)
                {
                    //Get first name
                    if (resGuest.Profile.Customer.PersonName[0].GivenName != null)
                    {
                        foreach (string givenName in resGuest.Profile.Customer.PersonName[0].GivenName)
                        {
                            if (!string.IsNullOrEmpty(givenName))
                                guest.GuestName += !string.IsNullOrEmpty(guest.GuestName) ? " " + givenName : givenName;
                        }
                    }

                    guest.GuestLastName = !string.IsNullOrEmpty(resGuest.Profile.Customer.PersonName[0].Surname) ? resGuest.Profile.Customer.PersonName[0].Surname : guest.GuestName;

                    if (string.IsNullOrEmpty(guest.GuestName))
                        guest.GuestName = guest.GuestLastName;
                }

                //Get Phone Info
                if (resGuest.Profile.Customer.Telephone != null)
                {
                    foreach (CubilisMessages.CustomerTypeTelephone telephone in resGuest.Profile.Customer.Telephone)
                    {
                        // Only the first telephone entry is taken, even if its number is empty.
                        guest.Telephone = telephone.PhoneNumber;
                        break; //Only one by now
                    }
                }

                //Get email info
                if (resGuest.Profile.Customer.Email != null)
                {
                    // The first email with a non-empty value is used; if no email has one, the
                    // field is set to an empty string.
                    CubilisMessages.CustomerTypeEmail mail = resGuest.Profile.Customer.Email.FirstOrDefault(x => !string.IsNullOrEmpty(x.Value));
                    guest.Email = mail != null ? mail.Value : string.Empty;
                }

                //Get address info
                if (resGuest.Profile.Customer.Address != null)
                {
                    // Every address is read in turn. Address lines from all addresses are appended
                    // to one string, each followed by a space, while the country of the last
                    // address that has one overwrites any earlier country.
                    foreach (CubilisMessages.CustomerTypeAddress address in resGuest.Profile.Customer.Address)
                    {
                        if (address.AddressLine != null)
                        {
                            foreach (String line in address.AddressLine)
                                guest.Address += line + " ";
                        }

                        if (!string.IsNullOrEmpty(address.CityName) || !string.IsNullOrEmpty(address.PostalCode))
                        {
                            guest.PostalCode = !string.IsNullOrEmpty(address.PostalCode) ? address.PostalCode : string.Empty;
                            guest.PostalCode += (!string.IsNullOrEmpty(guest.PostalCode) && !string.IsNullOrEmpty(address.PostalCode)) ? " " : (!string.IsNullOrEmpty(address.PostalCode) ? address.PostalCode : string.Empty);
                        }

                        if (address.CountryName != null)
                        {
                            guest.ChannelCountryCode = address.CountryName.Value;
                            guest.NhCountryCode = guest.ChannelCountryCode;
                        }
                    }
                }

                //Validate guest info
                if (string.IsNullOrEmpty(guest.GuestName) || string.IsNullOrEmpty(guest.GuestLastName))
                {
                    guestError = ChannelReservationInformation.EError.ChannelReservationInvalidGuestData;
                    guest = null;
                }
            }

            return guest;
        }

        /// <summary>
        /// Copies the guarantee code, the guarantee description text and card details onto rese.
        /// Cards are read only when the hotel's CreditCardIntegrationType is not None, and only the
        /// first accepted guarantee holding a PaymentCardType is used. A card failure sets
        /// ChannelReservationInvalidCreditCardInformation and the exception message on rese, then
        /// rethrows, so CreateChannelReservationInformation's outer catch keeps that specific code.
        /// </summary>
        protected void GetGuaranteeInformation(CubilisMessages.GuaranteeType channelGuarantee, ChannelReservationInformation rese)
        {
            if (!string.IsNullOrEmpty(channelGuarantee.GuaranteeCode))
                rese.ChannelGuaranteeCode = channelGuarantee.GuaranteeCode;

            if (channelGuarantee.GuaranteeDescription != null)
            {
                // Only the first non-null description paragraph is read, and only its first
                // formatted text; an empty text leaves ChannelGuaranteeName unchanged.
                CubilisMessages.ParagraphType paragraphTextType = (CubilisMessages.ParagraphType)channelGuarantee.GuaranteeDescription.FirstOrDefault(x => x != null);
                if (paragraphTextType != null)
                {
                    CubilisMessages.FormattedTextTextType textValue = (CubilisMessages.FormattedTextTextType)paragraphTextType.Items.FirstOrDefault(x => x is CubilisMessages.FormattedTextTextType);
                    if (textValue != null && !string.IsNullOrEmpty(textValue.Value))
                        rese.ChannelGuaranteeName = textValue.Value;
                }
            }

            try
            {
                if (channelGuarantee.GuaranteesAccepted != null)
                {
                    CubilisMessages.PaymentCardType creditCardInfo = null;

                    foreach (CubilisMessages.GuaranteeTypeGuaranteeAccepted guarantee in channelGuarantee.GuaranteesAccepted)
                    {
                        if (guarantee.Item != null)
                        {
                            creditCardInfo = guarantee.Item as CubilisMessages.PaymentCardType;
                            // With integration type None, card data is ignored entirely and no
                            // card error can arise from this block.
                            if (creditCardInfo != null && (_hotel.CreditCardIntegrationType != EBookingCreditCardIntegrationType.None))
                            {
                                rese.CreditCardInformation = new ExternalChannel.Data.CreditCardInformation();
                                rese.CreditCardInformation.ChannelCreditCardCode = creditCardInfo.CardCode;
                                rese.CreditCardInformation.CreditCardNumber = creditCardInfo.CardNumber;

                                // An empty card number counts as invalid card data and is sent to
                                // the catch below like any other card failure.
                                if (string.IsNullOrEmpty(creditCardInfo.CardNumber))
                                    throw new Exception("Invalid credit card information");

                                rese.CreditCardInformation.CreditCardName = creditCardInfo.CardHolderName;
                                rese.CreditCardInformation.CreditCardCvc = creditCardInfo.SeriesCode;

                                // ExpireDate is read as MMYY, with the year taken as 2000 plus YY.
                                // A string shorter than four characters, non-digits or a month
                                // outside 1 to 12 throws and lands in the catch. The date then
                                // moves to the last day of that month by going to the first of the
                                // next month and back one day: month 02 gives the 28th or 29th,
                                // and month 12 gives the 31st.
                                int month = int.Parse(creditCardInfo.ExpireDate.Substring(0, 2));
                                int year = 2000 + int.Parse(creditCardInfo.ExpireDate.Substring(2, 2));
                                DateTime date = new DateTime(year, month, 1);
                                date = date.AddMonths(1);
                                date = date.AddDays(-1);

                                rese.CreditCardInformation.CreditCardExpirationDate = date.Date;
                                break;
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
        }

        /// <summary>
        /// Working data for one room type while prices are built: the cloned reservation that
        /// receives nightly prices, and the number of room copies to emit for it.
        /// CreateChannelReservationInformation always sets that number to 1.
        /// </summary>
        private class BuildRateInformation
        {
            public ChannelReservationInformation Rese { get; set; }
            public DateTime MinDate { get { return _minDate; } set { _minDate = value; } }
            public DateTime MaxDate { get { return _maxDate; } set { _maxDate = value; } }
            public int RoomCount { get; set; }

            private DateTime _minDate = DateTime.MaxValue;
            private DateTime _maxDate = DateTime.MinValue;
        }

        /// <summary>
        /// Spreads one rate plan amount evenly over the nights from initialDate to finalDate
        /// inclusive. Each night is rounded to two decimals, the rounding remainder goes to the
        /// finalDate entry, and the whole amount is added to ResePriceValue. Example: 100 over
        /// three nights gives 33.33 per night and a remainder of 0.01, so the last night becomes
        /// 33.34.
        /// </summary>
        private void InsertPrices(DateTime initialDate, DateTime finalDate, decimal price, BuildRateInformation ratesInformation)
        {
            DateTime pdate = initialDate.Date;
            decimal priceValue = price;
            // The divisor is the inclusive night count; for example, day 3 to day 5 gives 3. A
            // finalDate one day before initialDate makes it zero, and a night already present
            // makes Add throw; either exception ends the build in the caller's catch.
            decimal priceXday = Decimal.Round(price / (decimal)((finalDate.Date.Date - initialDate.Date.Date).Days + 1), 2);

            while (pdate <= finalDate)
            {
                ratesInformation.Rese.ChannelRoomPriceDate.Add(pdate, priceXday);
                priceValue -= priceXday;
                pdate = pdate.AddDays(1);
            }

            // The remainder is non-zero only when rounding left something over, and it may be
            // negative. For example, 200 over three nights gives 66.67 each and a remainder of
            // -0.01, so the last night becomes 66.66.
            if (priceValue != 0)
            {
                ratesInformation.Rese.ChannelRoomPriceDate[finalDate] = priceXday + priceValue;
            }

            ratesInformation.Rese.ResePriceValue += price;
        }

        /// <summary>
        /// Converts a channel amount to decimal. A float that decimal cannot hold, such as NaN,
        /// infinity or a value beyond decimal's range, makes the cast throw and is read as 0.
        /// </summary>
        private decimal GetDecimalValue(float numberValue)
        {
            decimal value;
            value = 0;
            try
            {
                value = (decimal)numberValue;
            }
            catch (Exception)
            {
                value = 0;
            }

            return value;
        }

        /// <summary>
        /// Pairs a rate plan's effective date and price with the PriceDate it created. After
        /// sorting by Date, the caller can set each PriceDate's end date and fill nightly prices in
        /// date order.
        /// </summary>
        private class AuxRatePlanPrice : IComparable<AuxRatePlanPrice>
        {
            public DateTime Date { get; set; }
            public decimal ChannelPrice { get; set; }
            public BuildRateInformation RatesInformation { get; set; }
            public PriceDate PriceDate { get; set; }

            /// <summary>
            /// Orders by Date alone; List.Sort does not keep entries with equal dates in any
            /// guaranteed relative order.
            /// </summary>
            public int CompareTo(AuxRatePlanPrice other)
            {
                int result = Date.CompareTo(other.Date);
                return result;
            }
        }

        /// <summary>
        /// Turns one new or modified channel reservation into one ChannelReservationInformation per
        /// booked room. Reservation-wide data (code, services, guests, guarantee, dates and
        /// comments) is read into rese first. Each room stay then clones rese, and each room type
        /// in the stay clones that again and gets nightly prices from the stay's rate plans. Totals
        /// are reconciled per stay and then for the whole reservation. Any failure replaces the
        /// result with the single rese carrying the error, so the caller always receives at least
        /// one entry.
        /// </summary>
        private List<ChannelReservationInformation> CreateChannelReservationInformation(CubilisMessages.HotelReservationType hotelReservation)
        {
            Dictionary<string, BuildRateInformation> dicRoomTypes = null;
            List<ChannelReservationInformation> listRese = new List<ChannelReservationInformation>();
            List<ChannelReservationInformation> listComplete = null;
            // rese is the base record: fields set on it before a clone are inherited by that
            // clone. Every error code is written here because rese is what is returned on failure.
            ChannelReservationInformation rese = new ChannelReservationInformation(_hotel);
            rese.ErrorCode = ChannelReservationInformation.EError.None;
            rese.ChannelHotelCode = _hotel.ChannelHotelCode;
            rese.ChannelHotelName = _hotel.ChannelHotelName;
            BuildRateInformation roomRates = null;
            Dictionary<string, CustomerInformation> customers = new Dictionary<string, CustomerInformation>();
            decimal valueTotalPrice = 0;
            try
            {
                //Get reservation code
                if (hotelReservation.ResGlobalInfo != null && hotelReservation.ResGlobalInfo.HotelReservationIDs != null && hotelReservation.ResGlobalInfo.HotelReservationIDs.Length > 0)
                {
                    // The first non-empty ResID_Value becomes the reservation code; without one,
                    // the build stops with ChannelReservationsInvalidReservationCode.
                    foreach (CubilisMessages.HotelReservationIDsTypeHotelReservationID hotelReservationID in hotelReservation.ResGlobalInfo.HotelReservationIDs)
                    {
                        if (!string.IsNullOrEmpty(hotelReservationID.ResID_Value))
                        {
                            rese.ChannelReseCode = hotelReservationID.ResID_Value;
                            break;
                        }
                    }
                }

                if (string.IsNullOrEmpty(rese.ChannelReseCode))
                {
                    rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationsInvalidReservationCode;
                    throw new Exception("Invalid channel reservation code");
                }

                string rph = string.Empty;
                Dictionary<String, ServiceInformation> reseServices = new Dictionary<String, ServiceInformation>();
                ServiceInformation service = null;
                ChannelReservationInformation.EError serviceError = ChannelReservationInformation.EError.None;

                // Reservation-level services are collected here and later attached to the first
                // room. A service that fails to map, has no price or repeats a key stops the build
                // with its own error code; Dictionary.Add throws on the repeat.
                if (hotelReservation.Services != null)
                {
                    int counterRph = 1;

                    foreach (CubilisMessages.ServicesTypeService serv in hotelReservation.Services)
                    {
                        service = BuildService(serv, out serviceError);

                        if (serviceError != ChannelReservationInformation.EError.None)
                        {
                            rese.ErrorCode = serviceError;
                            throw new Exception("Invalid service information");
                        }

                        if (!service.PriceAfterTax.HasValue && !service.PriceBeforeTax.HasValue)
                        {
                            rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidServicePrice;
                            throw new Exception("Invalid service price");
                        }

                        // The key is the RPH, or the 1-based position when the RPH is empty. The
                        // counter advances for every service, so RPHs empty, '5' and empty give
                        // keys '1', '5' and '3'. An explicit RPH that equals a positional key
                        // counts as a repeat.
                        rph = !string.IsNullOrEmpty(service.RPH) ? service.RPH : counterRph.ToString();

                        try
                        {
                            reseServices.Add(rph, service);
                        }
                        catch (Exception ex)
                        {
                            rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidServiceRPH;
                            rese.ErrorMsg = ex.Message;
                            throw ex;
                        }

                        counterRph++;
                    }
                }

                rese.DateUpdate = DateTimeNow;

                // Only the first UniqueID of type PAR is used, and it sets both the market origin
                // code and the primary code.
                if (hotelReservation.UniqueID != null)
                {
                    foreach (CubilisMessages.UniqueID_Type uniqueID in hotelReservation.UniqueID)
                    {
                        if (uniqueID.Type == UNIQUEIDTYPE)
                        {
                            rese.ChannelMarketOriginCode = uniqueID.ID;
                            rese.ChannelPrimaryCode = uniqueID.ID;
                            break;
                        }
                    }
                }

                //Get reservation type
                rese.ChannelReseDateTime = hotelReservation.CreateDateTime;

                // Any status other than exactly 'new' is recorded as Modified.
                // CreateReservationList only sends 'new' and 'modified' reservations here.
                if (hotelReservation.ResStatus == RESSTATUSNEW)
                    rese.ChannelReseType = ExternalChannelsCommon.EReseType.New;
                else
                    rese.ChannelReseType = ExternalChannelsCommon.EReseType.Modified;

                rese.ChannelReseTypeInformedByChannel = rese.ChannelReseType;

                // The global total becomes the reference price that the computed total is compared
                // with at the end. Its currency is used unless a room stay total below sets
                // another one.
                if (hotelReservation.ResGlobalInfo != null)
                {
                    if (hotelReservation.ResGlobalInfo.Total != null)
                    {
                        try
                        {
                            rese.ChannelGroupTotalPriceAfterTax = hotelReservation.ResGlobalInfo.Total.AmountAfterTax;
                            rese.ChannelGroupCurrencyCode = hotelReservation.ResGlobalInfo.Total.CurrencyCode;
                            rese.ChannelCurrencyCode = rese.ChannelGroupCurrencyCode;
                        }
                        catch (Exception ex)
                        {
                            rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidPriceInformation;
                            rese.ErrorMsg = ex.Message;
                            throw ex;
                        }
                    }

                    //Get comments
                    CubilisMessages.FormattedTextTextType textValue = null;
                    // The text items of every comment are appended one after another, each
                    // preceded by a space.
                    if (hotelReservation.ResGlobalInfo.Comments != null)
                    {
                        foreach (CubilisMessages.CommentTypeComment xComment in hotelReservation.ResGlobalInfo.Comments)
                        {
                            if (xComment.Items != null)
                            {
                                foreach (object objComment in xComment.Items)
                                {
                                    textValue = objComment as CubilisMessages.FormattedTextTextType;
                                    if (textValue != null)
                                        rese.Comments = rese.Comments + " " + textValue.Value;
                                }
                            }
                        }
                    }

                    //Get guarantee information
                    if (hotelReservation.ResGlobalInfo.Guarantee != null)
                    {
                        GetGuaranteeInformation(hotelReservation.ResGlobalInfo.Guarantee, rese);
                    }

                    //Get Customer information (primary, booker and profiles)
                    CustomerInformation guest = null;
                    ChannelReservationInformation.EError guestError = ChannelReservationInformation.EError.None;
                    // Guests are keyed by GuestRPH, or by their position among the profiles that
                    // produced a guest. Profiles without a customer are skipped, a profile with
                    // incomplete names stops the build, and a repeated key gives
                    // ChannelReservationInvalidGuestRPH.
                    if (hotelReservation.ResGlobalInfo.Profiles != null && hotelReservation.ResGlobalInfo.Profiles.Length > 0)
                    {
                        int counterRph = 1;
                        foreach (CubilisMessages.ProfilesTypeProfileInfo resGuest in hotelReservation.ResGlobalInfo.Profiles)
                        {
                            guest = BuildGuestInformation(resGuest, out guestError);

                            if (guestError != ChannelReservationInformation.EError.None)
                            {
                                rese.ErrorCode = guestError;
                                throw new Exception("Invalid guest information");
                            }

                            if (guest == null)
                                continue;

                            rph = !string.IsNullOrEmpty(guest.GuestRPH) ? guest.GuestRPH : counterRph.ToString();

                            try
                            {
                                customers.Add(rph, guest);
                            }
                            catch (Exception ex)
                            {
                                rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidGuestRPH;
                                rese.ErrorMsg = ex.Message;
                                throw ex;
                            }

                            counterRph++;
                        }
                    }

                    //Get reservation date (check-in and check-out)
                    if (hotelReservation.ResGlobalInfo.TimeSpan != null)
                    {
                        // Check-in and check-out come only from the reservation-wide TimeSpan, and
                        // every room copy inherits them; a missing TimeSpan stops the build.
                        rese.CheckIn = hotelReservation.ResGlobalInfo.TimeSpan.Start;
                        rese.CheckOut = hotelReservation.ResGlobalInfo.TimeSpan.End;
                    }
                    else
                    {
                        rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidReservationDate;
                        rese.ErrorMsg = "Invalid room stay date information";
                        throw new Exception(rese.ErrorMsg);
                    }
                }

                //Get room stays information
                if (hotelReservation.RoomStays != null && hotelReservation.RoomStays.Length > 0)
                {
                    // Per-stay running values. valueRoomStaysTotal starts at the stay's channel
                    // total and has every service and room price subtracted, so what remains is
                    // the unexplained difference. valueTotalPrice sums the stay's service prices.
                    // valueCompleteTotal builds the computed price of the whole reservation across
                    // all stays and general services.
                    decimal? roomStaysTotal = null;
                    decimal valueRoomStaysTotal = 0;
                    decimal valueCompleteTotal = 0;
                    ChannelReservationInformation reseCompleteInfo;
                    ChannelReservationInformation reseInfo;
                    List<AuxRatePlanPrice> listRatePrice;
                    int index;

                    // listComplete holds only this stay's room records and is used for the
                    // difference adjustment, while listRese collects the rooms of every stay.
                    foreach (CubilisMessages.RoomStaysTypeRoomStay roomStay in hotelReservation.RoomStays)
                    {
                        roomStaysTotal = null;
                        listComplete = new List<ChannelReservationInformation>();

                        //Get room stays total
                        if (roomStay.Total != null)
                        {
                            // The stay total also overwrites the currency codes on rese before
                            // cloning, so each stay's rooms carry that stay's currency.
                            roomStaysTotal = roomStay.Total.AmountAfterTax;
                            rese.ChannelGroupCurrencyCode = roomStay.Total.CurrencyCode;
                            rese.ChannelCurrencyCode = rese.ChannelGroupCurrencyCode;
                        }

                        // A stay without a total after tax cannot be reconciled, so it stops the
                        // build.
                        if (!roomStaysTotal.HasValue)
                        {
                            rese.ErrorCode = ChannelReservationInformation.EError.ChannelInvalidRoomStayPriceInformation;
                            rese.ErrorMsg = "Invalid room stay total price information";
                            throw new Exception("Invalid room stay total price information");
                        }

                        // valueTotalPrice restarts for each stay because it must cover only this
                        // stay's services in the redistribution check.
                        valueRoomStaysTotal = roomStaysTotal.GetValueOrDefault();
                        valueTotalPrice = 0;

                        //Add prices
                        rese.ChannelRoomReseCode = "-1";
                        // The base record's room code is '-1' when it is cloned. Each room copy
                        // later gets its own sequence number, and the base record keeps '-1' if it
                        // is returned with an error.
                        reseCompleteInfo = rese.CloneChannelReservationInformation();

                        //Get customers
                        reseCompleteInfo.Customers = new List<CustomerInformation>();
                        // Every stay receives all reservation guests, and the first guest becomes
                        // the primary customer when none is set; a stay with no guests stops the
                        // build.
                        reseCompleteInfo.Customers.AddRange(customers.Values);

                        if (reseCompleteInfo.PrimaryCustomer == null && reseCompleteInfo.Customers.Count > 0)
                            reseCompleteInfo.PrimaryCustomer = reseCompleteInfo.Customers[0];

                        if (reseCompleteInfo.Customers.Count < 1)
                        {
                            rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationNoGuestInformation;
                            throw new Exception("No guest information");
                        }

                        //Get guest count
                        try
                        {
                            // GuestCount is keyed by AgeQualifyingCode. A repeated code or a
                            // non-numeric count throws and is recorded as
                            // ChannelReservationInvalidGuestCountInformation.
                            if (roomStay.GuestCounts != null && roomStay.GuestCounts.GuestCount != null)
                            {
                                foreach (CubilisMessages.GuestCountTypeGuestCount guestCount in roomStay.GuestCounts.GuestCount)
                                    reseCompleteInfo.GuestCount.Add(guestCount.AgeQualifyingCode, int.Parse(guestCount.Count));
                            }
                        }
                        catch (Exception ex)
                        {
                            rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidGuestCountInformation;
                            rese.ErrorMsg = ex.Message;
                            throw ex;
                        }

                        dicRoomTypes = new Dictionary<string, BuildRateInformation>();

                        //Add information by room type
                        if (roomStay.RoomTypes != null)
                        {
                            // Each room type gets its own clone of the stay record, keyed by
                            // RoomID, and a promotion code is placed in front of its comments. A
                            // repeated RoomID makes Add throw, and the build ends with the generic
                            // invalid-data error and the exception text.
                            foreach (CubilisMessages.RoomTypeType roomType in roomStay.RoomTypes)
                            {
                                reseInfo = reseCompleteInfo.CloneChannelReservationInformation();

                                if (!string.IsNullOrEmpty(roomType.PromotionCode))
                                {
                                    reseInfo.Comments = "Promotion code: " + roomType.PromotionCode + " " + reseInfo.Comments;
                                }

                                if (roomType.RoomDescription != null && !string.IsNullOrEmpty(roomType.RoomDescription.Name))
                                    reseInfo.ChannelRoomTypeName = roomType.RoomDescription.Name;

                                reseInfo.ChannelRoomTypeCode = roomType.RoomID;

                                roomRates = new BuildRateInformation();
                                roomRates.Rese = reseInfo;
                                roomRates.RoomCount = 1;

                                dicRoomTypes.Add(roomType.RoomID, roomRates);
                            }
                        }
                        else
                        {
                            rese.ErrorCode = ChannelReservationInformation.EError.ChannelInvalidRoomTypeInformation;
                            rese.ErrorMsg = "RoomStay/RoomType tag not found";
                            throw new Exception("RoomStay/RoomType tag not found");
                        }

                        //Get prices
                        if (dicRoomTypes.Count > 0 && roomStay.RatePlans != null && roomStay.RatePlans.Length > 0)
                        {
                            // Every rate plan of the stay is applied to every room type in that
                            // stay. Each rate plan is one price point: its EffectiveDate is where
                            // the price starts, and the first AdditionalDetails amount is the
                            // price.
                            foreach (BuildRateInformation ratesInformation in dicRoomTypes.Values)
                            {
                                listRatePrice = new List<AuxRatePlanPrice>();

                                foreach (CubilisMessages.RatePlanType ratePlan in roomStay.RatePlans)
                                {
                                    if (string.IsNullOrEmpty(ratePlan.RatePlanID))
                                    {
                                        rese.ErrorCode = ChannelReservationInformation.EError.ChannelInvalidRatePlanInformation;
                                        throw new Exception("Invalid rate plan information");
                                    }

                                    RatesInformation ratesInfo = null;
                                    // Rates is keyed by RatePlanID, so rate plans sharing an ID on
                                    // this room clone collect their PriceDate entries under one
                                    // RatesInformation.
                                    ratesInformation.Rese.Rates.TryGetValue(ratePlan.RatePlanID, out ratesInfo);
                                    if (ratesInfo == null)
                                    {
                                        ratesInfo = new RatesInformation();
                                        ratesInformation.Rese.Rates.Add(ratePlan.RatePlanID, ratesInfo);
                                        ratesInfo.ChannelRatePlanCode = ratePlan.RatePlanID;
                                    }

                                    PriceDate priceDate = new PriceDate();
                                    priceDate.FromDate = ratePlan.EffectiveDate;
                                    priceDate.ToDate = ratePlan.EffectiveDate;

                                    if (ratePlan.AdditionalDetails != null && ratePlan.AdditionalDetails.Length > 0)
                                    {
                                        // Only the first AdditionalDetails amount is read; a rate
                                        // plan without AdditionalDetails rejects the reservation
                                        // with 'Rate total not found'.
                                        priceDate.Price = GetDecimalValue(ratePlan.AdditionalDetails[0].Amount);
                                    }
                                    else
                                    {
                                        rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidPriceInformation;
                                        rese.ErrorMsg = "Rate total not found";
                                        throw new Exception("Rate total not found");
                                    }

                                    ratesInfo.Prices.Add(priceDate);
                                    listRatePrice.Add(new AuxRatePlanPrice() { ChannelPrice = priceDate.Price, Date = priceDate.FromDate, RatesInformation = ratesInformation, PriceDate = priceDate });
                                }

                                // After sorting, each price covers the nights from its effective
                                // date to the day before the next price, and the last price runs
                                // to the night before check-out. Example: check-in on day 1,
                                // check-out on day 4, and prices of 100 from day 1 and 40 from day
                                // 3 give nights of 50, 50 and 40, a room price of 140.
                                listRatePrice.Sort();

                                DateTime date = listRatePrice[0].Date;

                                // The earliest price must start on or before the check-in day; a
                                // gap at the start is rejected as days without price.
                                if (date.Date > rese.CheckIn.Date)
                                {
                                    rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidPriceInformation;
                                    rese.ErrorMsg = "Days without price";
                                    throw new Exception("Days without price");
                                }

                                // The loop stops one short of the last entry, so afterwards index
                                // points at the last price, which is handled separately with
                                // check-out as its end. Each PriceDate's end date is set to match
                                // the nights just filled.
                                for (index = 0; index <= listRatePrice.Count - 2; index++)
                                {
                                    DateTime pricedateInitial = listRatePrice[index].Date;
                                    date = listRatePrice[index + 1].Date;
                                    InsertPrices(pricedateInitial, date.AddDays(-1), listRatePrice[index].ChannelPrice, listRatePrice[index].RatesInformation);
                                    PriceDate priceD = listRatePrice[index].PriceDate;

                                    date = listRatePrice[index + 1].Date;
                                    priceD.ToDate = (date.AddDays(-1));
                                }

                                DateTime dateInitial = listRatePrice[index].Date;

                                // The time of day is dropped from check-out, so the last price
                                // ends on the night before the check-out day.
                                date = rese.CheckOut;
                                date = date.Date;

                                InsertPrices(dateInitial, date.AddDays(-1), listRatePrice[index].ChannelPrice, listRatePrice[index].RatesInformation);
                                PriceDate pricedate = listRatePrice[index].PriceDate;

                                date = rese.CheckOut;
                                date = date.Date;

                                pricedate.ToDate = (date.AddDays(-1));
                            }
                        }
                        else
                        {
                            rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationsInvalidData;
                            rese.ErrorMsg = "Invalid RoomTypes/RatePlans data";
                            throw new Exception("Invalid RoomTypes/RatePlans data");
                        }

                        //Check dates
                        foreach (KeyValuePair<string, BuildRateInformation> roomtype in dicRoomTypes)
                        {
                            int daysRoom;
                            // Nights are the whole days between check-in and check-out, with a
                            // same-day stay counted as one. The nightly prices must match that
                            // count exactly, so missing or extra nights reject the reservation.
                            DateTime dateCheckOut = roomtype.Value.Rese.CheckOut.Date;

                            if (dateCheckOut.Equals(roomtype.Value.Rese.CheckIn.Date))
                                daysRoom = 1;
                            else
                                daysRoom = (roomtype.Value.Rese.CheckOut.Date - roomtype.Value.Rese.CheckIn.Date).Days;

                            int totCount = daysRoom;

                            if (totCount != roomtype.Value.Rese.ChannelRoomPriceDate.Count)
                            {
                                rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidPriceInformation;
                                throw new Exception("Invalid room rate data");
                            }

                            // Emits RoomCount copies of the room. Only the first copy carries the
                            // room type's Services; their prices are taken off the stay difference
                            // and added to the stay and reservation totals. Every copy's room
                            // price is treated the same way. Room codes run 1, 2, 3 across all
                            // stays of the reservation.
                            for (int index1 = 0; index1 < roomtype.Value.RoomCount; index1++)
                            {
                                ChannelReservationInformation reseFinal = roomtype.Value.Rese.CloneChannelReservationInformation();

                                if (index1 == 0)
                                {
                                    reseFinal.Services = roomtype.Value.Rese.Services;

                                    foreach (ServiceInformation serviceInfo in reseFinal.Services)
                                    {
                                        valueRoomStaysTotal -= serviceInfo.PriceAfterTax.GetValueOrDefault();
                                        valueTotalPrice += serviceInfo.PriceAfterTax.GetValueOrDefault();
                                        valueCompleteTotal += serviceInfo.PriceAfterTax.GetValueOrDefault();
                                    }
                                }

                                valueRoomStaysTotal -= reseFinal.ResePriceValue;
                                valueCompleteTotal += reseFinal.ResePriceValue;
                                reseFinal.ChannelRoomReseCode = (listRese.Count + 1).ToString();
                                listRese.Add(reseFinal);
                                listComplete.Add(reseFinal);
                            }
                        }

                        ChannelReservationInformation reseIn = null;
                        // A difference of at most 0.01 is treated as rounding and put on the last
                        // room of this stay through AdjustLastDayOfReservation. A larger
                        // difference is redistributed when the hotel is set to
                        // DistributeDifference and the stay total is not zero; otherwise it is
                        // rejected as invalid room stay price information.
                        if (valueRoomStaysTotal != 0)
                        {
                            Dictionary<DateTime, decimal> listData = null;

                            if (Math.Abs(valueRoomStaysTotal) <= 0.01M)
                            {
                                reseIn = listComplete[listComplete.Count - 1];
                                AdjustLastDayOfReservation(reseIn, valueRoomStaysTotal);
                                reseIn.Comments = "Prices adjusted by integration service " + reseIn.Comments;
                                valueCompleteTotal += valueRoomStaysTotal;
                            }
                            else
                            {
                                decimal value;
                                decimal price;
                                decimal total;
                                total = 0;
                                if (_hotel.ActionWhenPriceReservationError == ExternalChannelsCommon.EActionWhenPriceError.DistributeDifference && roomStaysTotal.GetValueOrDefault() != 0)
                                {
                                    decimal roomStayPrice = listComplete.Sum(x => x.ResePriceValue);
                                    foreach (ChannelReservationInformation reseInformation in listComplete)
                                    {
                                        listData = new Dictionary<DateTime, decimal>();
                                        price = reseInformation.ResePriceValue;
                                        reseInformation.ResePriceValue = 0;
                                        decimal roomShare = roomStayPrice != 0 ? roomStaysTotal.GetValueOrDefault() * price / roomStayPrice : roomStaysTotal.GetValueOrDefault() / (decimal)listComplete.Count;
                                        foreach (KeyValuePair<DateTime, decimal> roomPrice in reseInformation.ChannelRoomPriceDate)
                                        {
                                            // Each room takes a share of the channel total in
                                            // proportion to its price (equal shares when every
                                            // room is at zero). With a zero computed price the
                                            // share is split evenly over the nights; otherwise each night
                                            // gets its share in proportion to its old price.
                                            // Example: total 300, old nights 50 and 100 with price
                                            // 150, gives 100 and 200.
                                            if (price == 0)
                                                value = Decimal.Round(roomShare / (decimal)reseInformation.ChannelRoomPriceDate.Count, 2);
                                            else
                                                value = Decimal.Round(roomShare * roomPrice.Value / price, 2);

                                            total += value;
                                            listData.Add(roomPrice.Key, value);
                                            reseInformation.ResePriceValue += value;

                                            // value becomes the change from the old nightly price,
                                            // so valueCompleteTotal moves from the old computed
                                            // price to the new one without counting the night
                                            // twice.
                                            value -= roomPrice.Value;
                                            valueCompleteTotal += value;
                                        }
                                        reseInformation.ChannelRoomPriceDate = listData;
                                        reseInformation.Comments = "Prices adjusted by integration service " + reseInformation.Comments;
                                    }

                                    // Rounding each night to two decimals can leave the new nights
                                    // plus the stay's services away from the channel stay total;
                                    // that remainder goes on the last room of the stay.
                                    if (total + valueTotalPrice != roomStaysTotal.GetValueOrDefault())
                                    {
                                        valueRoomStaysTotal = roomStaysTotal.GetValueOrDefault() - (total + valueTotalPrice);

                                        reseIn = listComplete[listComplete.Count - 1];
                                        AdjustLastDayOfReservation(reseIn, valueRoomStaysTotal);
                                        reseIn.Comments = "Prices adjusted by integration service " + reseIn.Comments;
                                        valueCompleteTotal += valueRoomStaysTotal;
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

                    // Reservation-level services are dated on the first room's check-in, counted
                    // as one day, added to the computed total and attached only to the first room
                    // record.
                    if (reseServices.Count > 0)
                    {
                        foreach (ServiceInformation serv in reseServices.Values)
                        {
                            serv.Date = listRese[0].CheckIn.Date;
                            serv.DaysCount = 1;
                            valueCompleteTotal += serv.PriceAfterTax.GetValueOrDefault();
                        }

                        listRese[0].GeneralServices.AddRange(reseServices.Values);
                    }

                    // When the hotel's setting is NotifyError, a computed total that differs from
                    // the channel's global total rejects the reservation. Otherwise every room
                    // record takes the computed total, and each gets a comment noting the
                    // adjustment when the two totals differ.
                    if (rese.ChannelGroupTotalPriceAfterTax != valueCompleteTotal && _hotel.ActionWhenReservationTotalPriceError == ExternalChannelsCommon.EActionWhenTotalPriceError.NotifyError)
                    {
                        rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidPriceInformation;
                        rese.ErrorMsg = "Invalid total price information";
                        throw new Exception("Invalid total price information");
                    }

                    foreach (ChannelReservationInformation reseInformation in listRese)
                    {
                        reseInformation.ChannelGroupTotalPriceAfterTax = valueCompleteTotal;

                        if (rese.ChannelGroupTotalPriceAfterTax != valueCompleteTotal)
                            reseInformation.Comments = "Total price adjusted by integration service " + reseInformation.Comments;
                    }
                }
                else
                {
                    rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationsInvalidRoomStay;
                    rese.ErrorMsg = "Reservation without RoomStay";
                    throw new Exception("Reservation without RoomStay");
                }
            }
            catch (Exception ex)
            {
                // A specific error code set before the throw is kept, along with any message set
                // at that point. Only unclassified exceptions become
                // ChannelReservationsInvalidData with the exception text. Rooms already built are
                // dropped, so the reservation is reported once, as the base record.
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
        /// Builds the outgoing reservation request from the first record of a reservation group,
        /// where index.Key is its position in ListRese. New reservations use operation 'I' and
        /// anything else 'A'. A single client goes into ClientInformation and several go into the
        /// room's GuestList; an empty list sets neither.
        /// </summary>
        protected RqIndividualReservation GetIndividualReservation(KeyValuePair<int, int> index, List<ClientInformationData> clientInformationList)
        {
            ChannelReservationInformation information = ListRese[index.Key];

            RqIndividualReservation objReservation = new RqIndividualReservation();
            objReservation.HotelCode = information.WnhHotel.HotelCode.ToString();
            objReservation.Operation = (information.ChannelReseType == ExternalChannelsCommon.EReseType.New) ? "I" : "A";

            //Get creation date
            if (information.ChannelReseDateTime.HasValue)
                objReservation.CreationDate = information.ChannelReseDateTime.Value.Date;

            //Get market info
            objReservation.MarketOriginCode = information.NhMarketOriginCode;
            objReservation.MarketSegmentCode = information.NhMarketSegmentCode;

            //Get room information
            objReservation.RoomReservation = GetRoomInformation(information);

            //Get Client information
            if (clientInformationList.Count == 1)
                objReservation.ClientInformation = clientInformationList[0];
            else if (clientInformationList.Count > 1)
                objReservation.RoomReservation.GuestList = clientInformationList.ToArray();

            return objReservation;
        }

        /// <summary>
        /// Returns text for this importer's internal error codes; any other code returns an empty
        /// string.
        /// </summary>
        protected override string GetInternalErrorMessage(int errorCode)
        {
            switch (errorCode)
            {
                case 1001: return "Share-With Reservations";
                case 1002: return "Invalid date format";
                default: return "";
            }
        }

        /// <summary>
        /// Rebuilds ListRese and ListReseIndex from a deserialized reply, which must be a
        /// HotelResResponseType or the cast throws. Only HotelReservationsType items are read.
        /// ListReseIndex maps the position of each reservation's first record to the number of
        /// records it produced. For example, a first reservation with two rooms followed by a
        /// cancellation gives 0→2 and 2→1. Reservations with any other status, such as 'pending',
        /// add nothing.
        /// </summary>
        protected override void CreateReservationList(object retrieval)
        {
            CubilisMessages.HotelResResponseType obj = (CubilisMessages.HotelResResponseType)retrieval;

            ListRese = new List<ChannelReservationInformation>();
            ListReseIndex = new Dictionary<int, int>();

            if (obj.Items != null)
            {
                List<ChannelReservationInformation> listAux;
                foreach (CubilisMessages.HotelReservationsType reservationsType in obj.Items.Where(x => x is CubilisMessages.HotelReservationsType))
                {
                    if (reservationsType.HotelReservation != null)
                    {
                        foreach (CubilisMessages.HotelReservationType hotelReservation in reservationsType.HotelReservation)
                        {
                            switch (hotelReservation.ResStatus)
                            {
                                case RESSTATUSNEW:
                                case RESSTATUSMODIFIED:

                                    //Get reservations normal info
                                    listAux = CreateChannelReservationInformation(hotelReservation);
                                    // The key is taken before AddRange, so it is the index of this
                                    // group's first record.
                                    ListReseIndex.Add(ListRese.Count, listAux.Count);
                                    ListRese.AddRange(listAux);
                                    
                                    break;
                                case RESSTATUSDELETED:
                                case RESSTATUSCANCELED:
                                    // A cancellation needs only the reservation code, so it
                                    // becomes one record with room code '-1'. A missing code marks
                                    // the record with an error, but the record is still kept in
                                    // the list.
                                    ChannelReservationInformation reseCancel = new ChannelReservationInformation(_hotel);
                                    reseCancel.ChannelReseType = ExternalChannelsCommon.EReseType.Cancelled;
                                    reseCancel.ChannelReseTypeInformedByChannel = reseCancel.ChannelReseType;
                                    reseCancel.ChannelHotelCode = _hotel.ChannelHotelCode;
                                    reseCancel.ChannelHotelName = _hotel.ChannelHotelName;
                                    reseCancel.ChannelRoomReseCode = "-1";
                                    reseCancel.DateUpdate = DateTimeNow;
                                   
                                    if (hotelReservation.ResGlobalInfo.HotelReservationIDs != null && hotelReservation.ResGlobalInfo.HotelReservationIDs.Length > 0)
                                    {
                                        foreach (CubilisMessages.HotelReservationIDsTypeHotelReservationID hotelReservationID in hotelReservation.ResGlobalInfo.HotelReservationIDs)
                                        {
                                            if (!string.IsNullOrEmpty(hotelReservationID.ResID_Value))
                                            {
                                                reseCancel.ChannelReseCode = hotelReservationID.ResID_Value;
                                                break;
                                            }
                                        }
                                    }

                                    if (string.IsNullOrEmpty(reseCancel.ChannelReseCode))
                                    {
                                        reseCancel.ErrorCode = ChannelReservationInformation.EError.ChannelReservationsInvalidData;
                                        reseCancel.ErrorMsg = "Invalid reservation ID";
                                    }

                                    // A cancellation always forms a group of exactly one record.
                                    ListReseIndex.Add(ListRese.Count, 1);
                                    ListRese.Add(reseCancel);
                                    break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// No confirmation object is built for this channel, and SendBookingConfirmation returns
        /// true without sending anything.
        /// </summary>
        protected override object BuildBookingConfirmationObject(KeyValuePair<int, int> index)
        {
            object obj = null;
            return obj;
        }

        protected override bool SendBookingConfirmation(object response, KeyValuePair<int, int> index)
        {
            return true;
        }

        /// <summary>
        /// Builds HTML rows listing each rate plan code, then each of its prices with the start
        /// date marked by an asterisk. If the given date format makes ToString throw,
        /// MailDateFormat is used for that date and every following one, because strDateFormat
        /// itself is replaced.
        /// </summary>
        protected override string PriceDetailsResponseInformation(ChannelReservationInformation rese, string strDateFormat)
        {
            string tabla = string.Empty;
            foreach (RatesInformation rateInfo in rese.Rates.Values)
            {
                tabla += Html.CreateRowTableEmpty();
                tabla += Html.CreateRowTable2col("Price rate code (Channel)", rateInfo.ChannelRatePlanCode, null, null);

                foreach (PriceDate pricedate in rateInfo.Prices)
                {
                    string dateValue = string.Empty;

                    try
                    {
                        dateValue = pricedate.FromDate.ToString(strDateFormat);
                    }
                    catch
                    {
                        strDateFormat = MailDateFormat;
                        dateValue = pricedate.FromDate.ToString(strDateFormat);
                    }

                    tabla += Html.CreateRowTable2col(dateValue + "*", pricedate.Price.ToString(), null, null);

                }
            }
            return tabla;
        }

        #endregion
    }
}
