/*
 * Pulls reservation messages from an external booking channel over a SOAP-over-HTTP exchange,
 * turns them into internal reservation records, and posts back one confirmation per reservation.
 * BookingRetrieveCommunication posts a get-messages request. DeserializeObject pulls the typed
 * response out of the SOAP body. CreateReservationList then walks every message and, for each
 * reservation, calls CreateChannelReservationInformation, which produces one record per booked
 * room unit. ListReseIndex records the start position and record count of each reservation inside
 * ListRese, and BuildBookingConfirmationObject and SendBookingConfirmation read that pair to build
 * and post the reply for the group. The three endpoint URLs are static, so every instance in the
 * process shares them.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml.Serialization;
using System.Xml;
using ExternalChannel.Data;
using System.IO;
using ExternalChannelsCommon;
using System.Globalization;
using System.Threading;
using WebBookingMessages;
using System.Linq;

namespace ExternalChannel.Business
{
    /// <summary>
    /// Implementa o processamento das importações/retificações do Web-Booking
    /// </summary>
    public class CHN_WebBookingImport : ChannelImportBase
    {
        /// <summary>
        /// Origem dos números de confirmação
        /// </summary>
        private const string CrsConfirmNumber = "CrsConfirmNumber";
        /// <summary>
        /// Marks a UniqueID whose ID is the internal group reservation code. CrsConfirmNumber marks
        /// the channel's own reservation number, and both contexts are matched by exact string
        /// comparison.
        /// </summary>
        private const string PmsConfirmNumber = "PmsConfirmNumber";

        #region URL de comunicação

        /// <summary>
        /// URL retrieval
        /// </summary>
        public static string UrlWebBookingGetReservations
        {
            // The backing field is static, so setting this property changes the retrieval endpoint
            // for every instance, including imports already running on other threads.
            get { return _urlWebBookingGetReservations; }
            set { _urlWebBookingGetReservations = value; }
        }

        /// <summary>
        /// URL send new reservations
        /// </summary>
        public static string UrlWebBookingSendReservationsConfirmation
        {
            // Also static and shared. SendBookingConfirmation uses it for both new and modified
            // reservations.
            get { return _urlWebBookingSendReservationsConfirmation; }
            set { _urlWebBookingSendReservationsConfirmation = value; }
        }

        /// <summary>
        /// URL send cancelations
        /// </summary>
        public static string UrlWebBookingSendCancelationsConfirmation
        {
            // Also static and shared. SendBookingConfirmation switches to it only when the
            // outgoing object is an OTA_CancelRQ.
            get { return _urlWebBookingSendCancelationsConfirmation; }
            set { _urlWebBookingSendCancelationsConfirmation = value; }
        }

        #endregion

        #region Construtores

        /// <summary>
        /// Construtor
        /// </summary>
        /// <param name="hotel">Configuração do hotel</param>
        /// <param name="dateTimeNow">Data e hora no hotel</param>
        public CHN_WebBookingImport(HotelChannel hotel, DateTime dateTimeNow, string lblVersion, string version)
            : base(hotel, dateTimeNow, lblVersion, version)
        {
        }

        /// <summary>
        /// Construtor
        /// </summary>
        public CHN_WebBookingImport()
            : base()
        {
        }

        /// <summary>
        /// Retorna identificador do criador da reserva
        /// </summary>
        /// <returns></returns>
        protected override string GetCrsCreatorId()
        {
            // A fixed identifier, the same for every hotel and every reservation handled by this
            // class.
            return "WebBooking";
        }
        #endregion

        #region atributos

        /// <summary>
        /// Defino o valor das URL do Web-Booking a ser usado nos testes
        /// </summary>
        private static string _urlWebBookingGetReservations = "http://webexpress.example/WebExpressServiceQualidade/wnechannel.asmx?op=ReservationRequest";
        /// <summary>
        /// URL para confirmação de novas reservas
        /// </summary>
        private static string _urlWebBookingSendReservationsConfirmation = "http://webexpress.example/WebExpressServiceQualidade/wnechannel.asmx";
        /// <summary>
        /// URL para confirmação de cancelamentos
        /// </summary>
        private static string _urlWebBookingSendCancelationsConfirmation = "http://webexpress.example/WebExpressServiceQualidade/wnechannel.asmx";

        /// <summary>
        /// Código para idade do huésped
        /// </summary>
        public enum EAgeQualifyingCode
        {
            Over21 = 1,
            Over65 = 2,
            Under2 = 3,
            Under12 = 4,
            Under17 = 5,
            Under21 = 6,
            Infant = 7,
            Child = 8,
            Teenager = 9,
            Adult = 10,
            Senior = 11,
            AdditionalWithAdult = 12,
            AdditionalWithoutAdult = 13,
            FreeChild = 14,
            FreeAdult = 15,
            YoungDriver = 16,
            YoungerDriver = 17,
            Under10 = 18
        }

        /// <summary>
        /// Códigos usados pelo Web-Booking para forma de pagamento
        /// </summary>
        public enum ECardType
        {
            /// <summary>
            /// 1 -  Cartão de crédito
            /// </summary>
            Credit = 49,
            /// <summary>
            /// 2 - Cartão de débito
            /// </summary>
            Debit = 50,
            /// <summary>
            /// 3 - Cheque
            /// </summary>
            Central_Bill = 51
        }

        /// <summary>
        /// Tipo de contato telefônico a ser utilizado.
        /// </summary>
        public enum EPhoneTechType
        {
            /// <summary>
            /// Only Mobile and Voice are matched when telephones are read. As with ECardType and
            /// EProfileType, each value is compared with the character code of the first character
            /// of the channel's text field, so these members stand for one-character codes.
            /// </summary>
            Voice = 49,
            Data = 50,
            Fax = 51,
            Pager = 52,
            Mobile = 53,
            TTY = 54,
            Telex = 55,
            VoiceOverIP = 56
        }

        /// <summary>
        /// Enum de perfector do cliente hospedado
        /// </summary>
        public enum EProfileType
        {
            /// <summary>
            /// Pessoa física
            /// </summary>
            Personal = 49,
            /// <summary>
            /// Pessoa jurídica
            /// </summary>
            Business = 51
        }

        #endregion

        /// <summary>
        /// Comportamento da thread de comunicação com o canal
        /// </summary>
        /// <param name="retrievalResponse">Retorno da comunicação</param>
        /// <param name="error">Mensagem de erro</param>
        /// <param name="errorCode">Código do erro</param>
        /// <returns>True=Sucesso / False=Falha</returns>
        protected override bool BookingRetrieveCommunication(out object retrievalResponse, out string error, out ECode errorCode)
        {
            // Both outputs are set before any work so that they hold defined values even if
            // HTTPPost fails before assigning them.
            retrievalResponse = null;
            errorCode = ECode.None;

            OTA_HotelGetMsgRQ request = new OTA_HotelGetMsgRQ();
            // The timestamp uses the local clock and carries no offset or time zone.
            request.TimeStamp = DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss");
            request.Version = "1";

            Message msg = new Message();
            msg.HotelCode = _hotel.ChannelHotelCode;
            msg.HotelName = _hotel.ChannelHotelName;
            // Each call requests a single message entry for this hotel, with a fixed message type
            // and a sequence range written as text.
            msg.MessageType = "All";
            msg.StartSeqNmbr = "1";
            msg.EndSeqNmbr = "1";

            List<Message> messages = new List<Message>();
            messages.Add(msg);
            request.Messages = messages.ToArray();

            // The boolean returned by HTTPPost is stored but not used in the return value. Success
            // here means only that a response object came back, and error and errorCode are passed
            // through unchanged.
            bool result = HTTPPost(UrlWebBookingGetReservations, request, ChannelComunicationBase.EPostType.BookingRetrievalRQ, out retrievalResponse, out error, out errorCode);

            return (retrievalResponse != null);
        }

        /// <summary>
        /// Cria serializer XML para análise do retorno da comunicação
        /// </summary>
        /// <returns>Serializer XML</returns>
        public override XmlSerializer CreateSerializer()
        {
            // The serializer targets the internal reservation type, not the channel's OTA message
            // types that DeserializeObject uses.
            return new XmlSerializer(typeof(ChannelReservationInformation));
        }

        /// <summary>
        /// Cria retorno XML a partir do resultado do processamento
        /// </summary>
        /// <param name="responseObj">Objeto gerado</param>
        /// <returns>XML da resposta</returns>
        protected override string CreateChannelResponseSerializer(object responseObj)
        {
            XmlSerializer formatter = null;
            // responseObj must be an OTA_HotelGetMsgRS. XmlSerializer throws
            // InvalidOperationException for any other type.
            formatter = new XmlSerializer(typeof(OTA_HotelGetMsgRS));

            System.IO.MemoryStream ms = new System.IO.MemoryStream();

            formatter.Serialize(ms, responseObj);
            // The stream is rewound before reading because Serialize leaves the position at the
            // end, and reading from there would return an empty string.
            ms.Position = 0;

            StreamReader sw = new StreamReader(ms);

            String output = sw.ReadToEnd();

            return output;
        }

        /// <summary>
        /// Verifica se as conversões necessárias para a reserva estão presentes
        /// </summary>
        /// <param name="reseObj">Reserva a ser analisada</param>
        protected override void CheckReservationConversions(ChannelReservationInformation reseObj)
        {
            // The base checks run first. Each later check runs only while ErrorCode is still None,
            // so the first failing conversion keeps its error code and the remaining checks are
            // skipped. The order is market segment, market source, guest type, then credit card.
            base.CheckReservationConversions(reseObj);

            //MarketSegment
            if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)
                CheckMarketSegmentConversion(reseObj);

            //MarketSource
            if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)
                CheckMarketSourceConversion(reseObj);

            //GuestType
            if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)
                CheckGuestTypeConversion(reseObj);

            if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)
                CheckCreditCardConversion(reseObj);
        }

        /// <summary>
        /// Processa as informações de fidelidade
        /// </summary>
        /// <param name="loyalty">Informações da fidelidade</param>
        /// <returns>Texto com as informações processadas</returns>
        private string GetLoyaltyInfo(CustLoyalty loyalty)
        {
            string result = string.Empty;

            // Both fields must be present. For example, ProgramID "GOLD" and MembershipID "123"
            // give "GOLD => 123", while a missing member ID gives an empty string. A null loyalty
            // argument raises NullReferenceException.
            if (!string.IsNullOrEmpty(loyalty.ProgramID) && !string.IsNullOrEmpty(loyalty.MembershipID))
                result = loyalty.ProgramID + " => " + loyalty.MembershipID;

            return result;
        }

        /// <summary>
        /// Processa as informações de transporte
        /// </summary>
        /// <param name="type">Aporte ou desembarque</param>
        /// <param name="transportInfo">Informações do transporte</param>
        /// <returns>Texto com as informações processadas</returns>
        private string GetTransportInfo(string type, TransportInfo transportInfo)
        {
            string result = string.Empty;

            // All three of ID, Time and Type are required. For example, type " Arrival
            // transport:", Type "Flight", ID "AB12" and Time "10:00" give " Arrival transport:
            // Flight AB12 10:00". Any missing field gives an empty string.
            if (!string.IsNullOrEmpty(transportInfo.ID) && !string.IsNullOrEmpty(transportInfo.Time) && !string.IsNullOrEmpty(transportInfo.Type))
                result = type + " " + transportInfo.Type + " " + transportInfo.ID + " " + transportInfo.Time;

            return result;
        }

        /// <summary>
        /// Processa cartão de crédito do retorno do canal
        /// </summary>
        /// <param name="channelCreditCard">Retorno do canal</param>
        /// <returns>Informações do cartão de crédito</returns>
        protected CreditCardInformation BuildCreditCardInformation(PaymentCard channelCreditCard)
        {
            // Copies the card fields one to one, then derives the expiration date. A null card
            // raises an exception that reaches the caller, and the caller reports it as invalid
            // credit card data.
            CreditCardInformation result = new CreditCardInformation();

            try
            {
                result.ChannelCreditCardCode = channelCreditCard.CardCode;
                result.CreditCardNumber = channelCreditCard.CardNumber;
                result.CreditCardName = channelCreditCard.CardHolderName;
                result.CreditCardCvc = channelCreditCard.SeriesCode;

                try
                {
                    // ExpireDate is read as MMYY with a two-digit year in the 2000s. For example,
                    // "1225" gives month 12 and year 2025. The first day of that month, plus one
                    // month, minus one day, gives day 31, the last day of the expiry month.
                    int mes = int.Parse(channelCreditCard.ExpireDate.Substring(0, 2));
                    int ano = 2000 + int.Parse(channelCreditCard.ExpireDate.Substring(2, 2));
                    DateTime resultDate = new DateTime(ano, mes, 1);
                    resultDate = resultDate.AddMonths(1);
                    resultDate = resultDate.AddDays(-1);

                    result.CreditCardExpirationDate = resultDate.Date;
                }
                catch
                {
                    // A short, null or non-numeric ExpireDate, or a month outside 1 to 12, leaves
                    // the expiration date empty instead of failing the whole card.
                    result.CreditCardExpirationDate = null;
                }
            }
            catch (Exception ex)
            {
                result = null;
                throw ex;
            }

            return result;
        }

        /// <summary>
        /// Converte a resposta do Web-Booking em classe interna
        /// </summary>
        /// <param name="hotelReservation">Resposta</param>
        /// <returns>Classe interna formatada</returns>
        private List<ChannelReservationInformation> CreateChannelReservationInformation(HotelReservation hotelReservation)
        {
            // Maps each room type code to the record under construction for that type. It is
            // rebuilt for every room stay.
            Dictionary<string, BuildRateInformation> ratesList = null;

            List<ChannelReservationInformation> result = new List<ChannelReservationInformation>();
            // This record is both the template that every per-room record is cloned from and the
            // single error record returned when any step fails. For that reason every error path
            // writes its code onto this record and not onto the clones.
            ChannelReservationInformation rese = new ChannelReservationInformation(_hotel);
            rese.ErrorCode = ChannelReservationInformation.EError.None;
            rese.ChannelHotelCode = _hotel.ChannelHotelCode;
            rese.ChannelHotelName = _hotel.ChannelHotelName;
            BuildRateInformation brInfo = null;

            try
            {
                rese.DateUpdate = DateTimeNow;

                // The channel reservation code is taken only when the UniqueID context is the CRS
                // context. Otherwise it keeps the default value set by the constructor.
                if (hotelReservation.UniqueID.ID_Context == CrsConfirmNumber)
                    rese.ChannelReseCode = hotelReservation.UniqueID.ID;

                //Data
                try
                {
                    // The creation time must match the exact pattern with no offset. A mismatch
                    // records a date error and rethrows, and the outer catch keeps that code
                    // because it is no longer None.
                    rese.ChannelReseDateTime = DateTime.ParseExact(hotelReservation.CreateDateTime, "yyyy-MM-ddTHH:mm:ss", null);
                }
                catch (Exception ex)
                {
                    //Data inválida
                    rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidReservationDate;
                    rese.ErrorMsg = ex.Message;
                    throw ex;
                }

                //Tipo de Reserva
                if (hotelReservation is HotelResModify)
                    rese.ChannelReseType = EReseType.Modified;
                else
                    rese.ChannelReseType = EReseType.New;

                // The type as reported by the channel is kept separately.
                // BuildBookingConfirmationObject chooses the reply message from this copy.
                rese.ChannelReseTypeInformedByChannel = rese.ChannelReseType;

                //Preço total + moeda + comentários
                if (hotelReservation.ResGlobalInfo != null)
                {
                    try
                    {
                        // This changes the culture of the current thread, and the change stays in
                        // effect after the method returns. Later decimal.Parse calls for room-stay
                        // and rate amounts use '.' as the decimal separator. If ResGlobalInfo is
                        // null, this block is skipped and those parses use whatever culture the
                        // thread already has.
                        CultureInfo format = CultureInfo.CreateSpecificCulture("en-EN");
                        format.NumberFormat.NumberDecimalSeparator = ".";
                        format.NumberFormat.NumberDecimalDigits = hotelReservation.ResGlobalInfo.Total.DecimalPlaces;

                        // The rounding of daily prices further down uses CurrencyDecimalDigits
                        // from this culture, not the NumberDecimalDigits set just above.
                        Thread.CurrentThread.CurrentCulture = format;
                        Thread.CurrentThread.CurrentUICulture = Thread.CurrentThread.CurrentCulture;

                        // A null Total, or an amount that is not a decimal under the new culture,
                        // is reported as invalid price information.
                        rese.ChannelGroupTotalPriceBeforeTax = decimal.Parse(hotelReservation.ResGlobalInfo.Total.AmountBeforeTax);
                        rese.ChannelGroupCurrencyCode = hotelReservation.ResGlobalInfo.Total.CurrencyCode;
                        rese.ChannelCurrencyCode = rese.ChannelGroupCurrencyCode;
                    }
                    catch (Exception ex)
                    {
                        //Preço inválido
                        rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidPriceInformation;
                        rese.ErrorMsg = ex.Message;
                        throw ex;
                    }

                    // Each comment is appended with a space on both sides, so several comments end
                    // up separated by double spaces.
                    if (hotelReservation.ResGlobalInfo.Comments != null)
                    {
                        foreach (Comment comment in hotelReservation.ResGlobalInfo.Comments)
                            rese.Comments = rese.Comments + " " + comment.Text + " ";
                    }

                    try
                    {
                        // Card data is read only when the hotel has credit card integration turned
                        // on. Otherwise guarantees are ignored entirely.
                        if (hotelReservation.ResGlobalInfo.Guarantee != null &&
                                hotelReservation.ResGlobalInfo.Guarantee.GuaranteesAccepted != null &&
                                _hotel.CreditCardIntegrationType != EBookingCreditCardIntegrationType.None)
                        {
                            foreach (GuaranteeAccepted gtlGuarantee in hotelReservation.ResGlobalInfo.Guarantee.GuaranteesAccepted)
                            {
                                // Only a guarantee whose card type starts with the credit code is
                                // used. Debit or bill guarantees are skipped, and break keeps just
                                // the first credit card found.
                                if (gtlGuarantee.PaymentCard != null && !string.IsNullOrEmpty(gtlGuarantee.PaymentCard.CardType) && gtlGuarantee.PaymentCard.CardType[0] == (int)ECardType.Credit)
                                {
                                    rese.CreditCardInformation = BuildCreditCardInformation(gtlGuarantee.PaymentCard);
                                    break;//Não pode aceitar mais de um
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        //Dados do cartão de crédito inválidos
                        rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidCreditCardInformation;
                        rese.ErrorMsg = ex.Message;
                        throw ex;
                    }
                }

                try
                {
                    //Dados dos hóspedes
                    if (hotelReservation.ResGuests != null)
                    {
                        // Both strings are declared outside the guest loop. transportInfo is
                        // replaced only when a guest has arrival transport, and loyalty text keeps
                        // accumulating, so the comment for one guest can carry text collected for
                        // an earlier guest.
                        string transportInfo = string.Empty;
                        string transportInfoLoyalty = string.Empty;

                        foreach (ResGuest resGuest in hotelReservation.ResGuests)
                        {
                            if (resGuest.ArrivalTransport != null)
                            {
                                // Arrival text replaces the current value and departure text is
                                // appended, so a guest with both gets "Arrival ... Departure ..."
                                // in that order.
                                transportInfo = GetTransportInfo(" Arrival transport:", resGuest.ArrivalTransport.TransportInfo);
                            }

                            if (resGuest.DepartureTransport != null)
                            {
                                transportInfo += GetTransportInfo(" Departure transport:", resGuest.DepartureTransport.TransportInfo);
                            }

                            // A new customer is built for each guest, but it is added to the
                            // reservation only from inside a personal profile that has a Customer.
                            // A guest with no such profile adds nothing.
                            CustomerInformation customer = new CustomerInformation();
                            if (resGuest.Profiles != null)
                            {
                                foreach (ProfileInfo profile in resGuest.Profiles)
                                {
                                    // Business profiles are skipped. A null or empty ProfileType
                                    // raises an exception that is reported as invalid guest data.
                                    if (profile.Profile != null && profile.Profile.ProfileType[0] == (int)EProfileType.Personal)
                                    {
                                        // Any customer-level extension is treated as an
                                        // unsupported share-with booking. Code "1001" is the one
                                        // GetInternalErrorMessage turns into readable text.
                                        if (profile.Profile.Customer.TPA_Extensions != null)
                                            throw new ExternalChannel.CHNExceptions.UnsupportedFeature("1001");

                                        if (profile.Profile.Customer != null)
                                        {
                                            if (profile.Profile.Customer.PersonName != null)
                                            {
                                                if (profile.Profile.Customer.PersonName.GivenName != null)
                                                {
                                                    // Every given name is followed by a space. For
                                                    // example, "Ana" and "Maria" give "Ana Maria " with
                                                    // a trailing space.
                                                    foreach (string givenName in profile.Profile.Customer.PersonName.GivenName)
                                                        customer.GuestName = customer.GuestName + givenName + " ";
                                                }

                                                customer.GuestLastName = (profile.Profile.Customer.PersonName.Surname != null ? profile.Profile.Customer.PersonName.Surname : string.Empty);
                                            }

                                            //Telefones
                                            if (profile.Profile.Customer.Telephone != null)
                                            {
                                                foreach (TelephoneInfo fone in profile.Profile.Customer.Telephone)
                                                {
                                                    // Only the first character of PhoneTechType decides
                                                    // the slot. A later phone of the same kind
                                                    // overwrites an earlier one, and fax, pager and the
                                                    // other kinds are dropped.
                                                    if (fone.PhoneTechType != null && fone.PhoneTechType[0] == (int)EPhoneTechType.Mobile) //Mobile
                                                    {
                                                        customer.CellPhone = fone.PhoneNumber;
                                                    }
                                                    else if (fone.PhoneTechType != null && fone.PhoneTechType[0] == (int)EPhoneTechType.Voice) //Voz
                                                    {
                                                        customer.Telephone = fone.PhoneNumber;
                                                    }
                                                    else
                                                    {
                                                        //Não tem informação sobre telefone
                                                        //Dados desconhecidos
                                                    }
                                                }
                                            }

                                            //Email
                                            customer.Email = (profile.Profile.Customer.Email != null && profile.Profile.Customer.Email.Length > 0 ? profile.Profile.Customer.Email[0] : string.Empty);

                                            //Endereço
                                            if (profile.Profile.Customer.Address != null)
                                            {
                                                // Several addresses are concatenated into one
                                                // Address text. Company and country are overwritten,
                                                // so the last address that has them wins.
                                                foreach (AddressInfo address in profile.Profile.Customer.Address)
                                                {
                                                    if (address.CompanyName != null)
                                                        customer.Company = address.CompanyName;

                                                    if (address.AddressLine != null)
                                                    {
                                                        foreach (string addressLine in address.AddressLine)
                                                            customer.Address = customer.Address + addressLine + " ";
                                                    }

                                                    // City and postal code are always appended, even
                                                    // when missing, which leaves extra spaces in the
                                                    // text.
                                                    customer.Address = customer.Address + " " + (address.CityName != null ? address.CityName : string.Empty) + " " + (address.PostalCode != null ? address.PostalCode : string.Empty);

                                                    //Estado
                                                    if (address.StateProv != null)
                                                    {
                                                        customer.Address = customer.Address + " " + address.StateProv.Value + " " + address.StateProv.StateCode;
                                                    }

                                                    if (address.CountryName != null)
                                                    {
                                                        // The country name value is copied into both the
                                                        // channel and the internal country code without any
                                                        // conversion here.
                                                        customer.ChannelCountryCode = address.CountryName.Value;
                                                        customer.NhCountryCode = address.CountryName.Value;
                                                    }
                                                }
                                            }

                                            //Programa de fidelidade
                                            if (profile.Profile.Customer.CustLoyalty != null)
                                            {
                                                foreach (CustLoyalty loyalty in profile.Profile.Customer.CustLoyalty)
                                                    transportInfoLoyalty = transportInfoLoyalty + " " + GetLoyaltyInfo(loyalty);
                                            }
                                            // The customer is added once for each qualifying
                                            // personal profile of the guest.
                                            rese.Customers.Add(customer);

                                            // The first guest flagged as primary becomes the
                                            // primary customer, and later flagged guests do not
                                            // replace it.
                                            if (resGuest.PrimaryIndicator && rese.PrimaryCustomer == null)
                                                rese.PrimaryCustomer = customer;
                                        }
                                    }
                                }
                            }

                            if (!string.IsNullOrEmpty(transportInfo) ||
                                !string.IsNullOrEmpty(transportInfoLoyalty))
                            {
                                // Builds one parenthesised note per guest. For example, "(Ana
                                // Silva  Arrival transport: Flight AB12 10:00;  Loyalty
                                // information:  GOLD => 123) ".
                                rese.Comments = rese.Comments + "(" + customer.GuestName + " " + customer.GuestLastName + " " +
                                                                          (!string.IsNullOrEmpty(transportInfo) ? transportInfo + "; " : string.Empty) +
                                                                          (!string.IsNullOrEmpty(transportInfoLoyalty) ? " Loyalty information: " + transportInfoLoyalty : string.Empty) + ") ";
                            }
                        }

                        // When no guest was flagged as primary, the first customer added is used
                        // instead.
                        if (rese.PrimaryCustomer == null && rese.Customers.Count > 0)
                            rese.PrimaryCustomer = rese.Customers[0];
                    }
                }
                catch (ExternalChannel.CHNExceptions.UnsupportedFeature ex)
                {
                    //Não suportamos Share-With
                    rese.ErrorCode = ChannelReservationInformation.EError.UnsupportedShare_WithFeature;
                    rese.ErrorMsg = ex.Message;
                    throw ex;
                }
                catch (Exception ex)
                {
                    //Dados do cliente inválidos
                    rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidGuestData;
                    rese.ErrorMsg = ex.Message;
                    throw ex;
                }

                //Tipo de mídia (market origin) e Tipo de mercado (market segment)
                if (hotelReservation.TPA_Extensions != null)
                {
                    if (hotelReservation.TPA_Extensions.SourceOfBusiness != null)
                    {
                        // Both branches of the conditional give the same value, so the origin code
                        // is simply SourceOfBusiness.Value, which may be null.
                        rese.ChannelMarketOriginCode = hotelReservation.TPA_Extensions.SourceOfBusiness.Value != null ? hotelReservation.TPA_Extensions.SourceOfBusiness.Value : null;
                    }

                    if (hotelReservation.TPA_Extensions.MarketSegment != null)
                        rese.ChannelMarketSegmentCode = hotelReservation.TPA_Extensions.MarketSegment.Value != null ? hotelReservation.TPA_Extensions.MarketSegment.Value : hotelReservation.TPA_Extensions.MarketSegment.MarketSegmentCode;
                }

                //Observações: extra services
                try
                {
                    string comment = string.Empty;
                    string comment2 = string.Empty;
                    string comment3 = string.Empty;

                    if (hotelReservation.Services != null && hotelReservation.Services.Length != 0)
                    {
                        // Services are only described in the comments and are added as a warning,
                        // so the reservation still imports but the confirmation reports the
                        // warning.
                        rese.Comments += "Extra services (included on price):";

                        foreach (Service service in hotelReservation.Services)
                        {
                            if (service.ServiceDetails != null)
                            {
                                // A service whose ServiceDetails has null Comments raises
                                // NullReferenceException. This catch does not handle it, so the
                                // outer catch reports generic invalid data.
                                foreach (ParagraphType serviceInfo in service.ServiceDetails.Comments)
                                {
                                    if (serviceInfo.Name == "Description")
                                        comment = serviceInfo.Text;

                                    if (serviceInfo.Name == "Category")
                                        comment2 = serviceInfo.Text;
                                }

                                // Rebuilt for each service that has details. For example,
                                // Description "Breakfast" and Category "Meal" give
                                // "Breakfast(Meal)". Only the text of the last such service is
                                // appended.
                                comment3 = comment + "(" + comment2 + ")";
                            }
                        }

                        rese.Comments += comment3;

                        rese.AddWarning(new IntegrationWarning() { Code = ChannelReservationInformation.EError.UnsupportedServicesFeature });
                    }
                }
                catch (ExternalChannel.CHNExceptions.UnsupportedFeature ex)
                {
                    rese.ErrorCode = ChannelReservationInformation.EError.UnsupportedServicesFeature;
                    rese.ErrorMsg = ex.Message;
                    throw ex;
                }

                // Quartos e preços
                decimal pricePerUnit;
                // Per room stay, totalPrice starts as the after-tax total and every unit's price
                // is subtracted from it. What remains is the rounding difference that is added to
                // the last record. sumAll adds up every unit price across all room stays and
                // becomes the group total.
                decimal totalPriceBeforeTax = 0;
                decimal totalPriceAfterTax = 0;
                decimal totalPrice = 0;
                decimal priceDay = 0;
                decimal sumAll = 0;

                // A null RoomStays raises NullReferenceException, which the outer catch reports as
                // invalid data.
                foreach (RoomStay roomStay in hotelReservation.RoomStays)
                {
                    //Preços
                    try
                    {
                        // Both totals are parsed with the thread culture set above. They scale
                        // every daily rate from before-tax to after-tax.
                        totalPriceBeforeTax = decimal.Parse(roomStay.Total.AmountBeforeTax);
                        totalPriceAfterTax = decimal.Parse(roomStay.Total.AmountAfterTax);
                    }
                    catch (Exception ex)
                    {
                        //Preço inválido
                        rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidPriceInformation;
                        rese.ErrorMsg = ex.Message;
                        throw ex;
                    }

                    totalPrice = totalPriceAfterTax;

                    // Set on the template before cloning, so every clone for this room stay
                    // carries "-1" as its room reservation code.
                    rese.ChannelRoomReseCode = "-1";
                    // Intermediate clone holding the data shared by all room types of this stay,
                    // plus the stay's special requests and guest counts.
                    ChannelReservationInformation iRese = rese.CloneChannelReservationInformation();

                    //Informações especiais
                    if (roomStay.SpecialRequests != null && roomStay.SpecialRequests.Length != 0)
                    {
                        foreach (SpecialRequest specialRequests in roomStay.SpecialRequests)
                        {
                            iRese.Comments = iRese.Comments + " (Special Requests code: " + specialRequests.RequestCode + ", " + specialRequests.Name + ") ";
                        }
                    }

                    //GuestCount
                    try
                    {
                        if (roomStay.GuestCounts != null && roomStay.GuestCounts.GuestCount != null)
                        {
                            foreach (GuestCount guestCount in roomStay.GuestCounts.GuestCount)
                            {
                                // Counts are keyed by the channel's age code. A non-numeric count
                                // is reported as invalid guest count information.
                                iRese.GuestCount.Add(guestCount.AgeQualifyingCode, int.Parse(guestCount.Count));
                            }
                        }

                    }
                    catch (Exception ex)
                    {
                        //Quantidade de hóspedes inválida
                        rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidGuestCountInformation;
                        rese.ErrorMsg = ex.Message;
                        throw ex;
                    }

                    ratesList = new Dictionary<string, BuildRateInformation>();

                    //Quartos e tarifas
                    if (roomStay.RoomTypes != null)
                    {
                        foreach (RoomType rt in roomStay.RoomTypes)
                        {
                            // One clone per room type. Its rates, dates and prices are filled in
                            // by the room-rate loop below.
                            ChannelReservationInformation rese1 = iRese.CloneChannelReservationInformation();

                            if (!string.IsNullOrEmpty(rt.InvBlockCode))
                            {
                                // The block code is put in front of the existing comments and not
                                // after them.
                                rese1.Comments = "Group reservation: " + rt.InvBlockCode + " " + rese1.Comments;
                            }

                            // A null RoomDescription raises NullReferenceException and ends in the
                            // generic invalid-data error.
                            rese1.ChannelRoomTypeName = rt.RoomDescription.Name;
                            rese1.ChannelRoomTypeCode = rt.RoomTypeCode;
                            brInfo = new BuildRateInformation();
                            brInfo.Rese = rese1;
                            brInfo.RoomCount = rt.NumberOfUnits;
                            // A room type code that repeats within one stay makes Dictionary.Add
                            // throw, and that too ends in the generic invalid-data error.
                            ratesList.Add(rt.RoomTypeCode, brInfo);
                        }
                    }

                    foreach (RoomRate rr in roomStay.RoomRates)
                    {
                        // TryGetValue sets brInfo to null when the code is missing, so the null
                        // check below also resets the value left over from an earlier iteration.
                        ratesList.TryGetValue(rr.RoomTypeCode, out brInfo);

                        if (brInfo == null)
                        {
                            rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationsInvalidData;
                            throw new Exception("Invalid room rate data");
                        }

                        // The unit count on the rate must equal the unit count on the room type.
                        // For example, 2 rooms of a type with a rate stated for 1 unit is
                        // rejected.
                        if (rr.NumberOfUnits != brInfo.RoomCount)
                        {
                            rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationsInvalidData;
                            throw new Exception("Invalid room rate data");
                        }

                        DateTime effectiveDate;
                        DateTime expireDate;

                        try
                        {
                            effectiveDate = DateTime.ParseExact(rr.EffectiveDate, "yyyy-MM-dd", null);
                            // One day is added because the rate's expire date is the last night.
                            // For example, effective on day 10 and expiring on day 12 gives a
                            // checkout on day 13, which is three nights.
                            expireDate = DateTime.ParseExact(rr.ExpireDate, "yyyy-MM-dd", null).AddDays(1);
                        }
                        catch (Exception ex)
                        {
                            //Data inválida
                            rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidReservationDate;
                            rese.ErrorMsg = ex.Message;
                            throw ex;
                        }

                        // Check-in and check-out for the room type are the earliest start and
                        // latest end across all of its rates.
                        if (effectiveDate.Date < brInfo.MinDate)
                            brInfo.MinDate = effectiveDate;

                        if (expireDate.Date > brInfo.MaxDate)
                            brInfo.MaxDate = expireDate;

                        ExternalChannel.Data.RatesInformation r = null;
                        // One RatesInformation is created per rate plan code and reused when the
                        // same plan appears again.
                        brInfo.Rese.Rates.TryGetValue(rr.RatePlanCode, out r);

                        if (r == null)
                        {
                            r = new ExternalChannel.Data.RatesInformation();
                            brInfo.Rese.Rates.Add(rr.RatePlanCode, r);
                            r.ChannelRatePlanCode = rr.RatePlanCode;
                        }

                        foreach (RateType rate in rr.Rates)
                        {
                            DateTime rateEffectiveDate;
                            DateTime rateExpireDate;
                            DateTime priceDate;

                            try
                            {
                                rateEffectiveDate = DateTime.ParseExact(rate.EffectiveDate, "yyyy-MM-dd", null);
                                rateExpireDate = DateTime.ParseExact(rate.ExpireDate, "yyyy-MM-dd", null);
                            }
                            catch (Exception ex)
                            {
                                //Data inválida
                                rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidReservationDate;
                                rese.ErrorMsg = ex.Message;
                                throw ex;
                            }

                            try
                            {
                                // Both ends are inclusive, so every calendar day of the rate gets
                                // one dated price. The same amount is used for every day of the
                                // rate period.
                                for (priceDate = rateEffectiveDate; priceDate <= rateExpireDate; priceDate = priceDate.AddDays(1))
                                {
                                    try
                                    {
                                        // The rate amount is split across units and then scaled by
                                        // the room stay's after-tax to before-tax ratio. For
                                        // example, a stay total of 200 before tax and 220 after,
                                        // with a rate of 100 for 2 units, gives 50 per unit and
                                        // round(220 × 50 / 200) = 55 per day. A zero unit count or
                                        // zero before-tax total raises DivideByZeroException.
                                        pricePerUnit = decimal.Parse(rate.Total.AmountBeforeTax) / rr.NumberOfUnits;
                                        priceDay = decimal.Round(totalPriceAfterTax * pricePerUnit / totalPriceBeforeTax, Thread.CurrentThread.CurrentCulture.NumberFormat.CurrencyDecimalDigits);
                                    }
                                    catch (Exception ex)
                                    {
                                        //Preço inválido
                                        rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidPriceInformation;
                                        rese.ErrorMsg = ex.Message;
                                        throw ex;
                                    }

                                    // Overlapping rates that give the same day twice make Add
                                    // throw. This surrounding catch sets the generic invalid-data
                                    // code, which also overwrites a price error coming from the
                                    // inner catch.
                                    brInfo.Rese.ChannelRoomPriceDate.Add(priceDate, priceDay);
                                    brInfo.Rese.ResePriceValue += priceDay;
                                }
                            }
                            catch (Exception ex)
                            {
                                //Preços inválidos
                                rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationsInvalidData;
                                rese.ErrorMsg = ex.Message;
                                throw ex;
                            }

                            // The period entry stores the price computed for the last day of the
                            // loop, which for one rate is the same on every day.
                            PriceDate priceDateInfo = new PriceDate();
                            priceDateInfo.FromDate = rateEffectiveDate;
                            priceDateInfo.ToDate = rateExpireDate;
                            priceDateInfo.Price = priceDay;
                            r.Prices.Add(priceDateInfo);
                        }
                    }

                    // Tracks, per age code, the guests still unassigned after the integer split
                    // across units, so that the leftover can be given to the last record.
                    Dictionary<string, int> guestCountBalance = new Dictionary<string, int>();

                    foreach (KeyValuePair<string, BuildRateInformation> pair in ratesList)
                    {
                        // A room type with no matching rates keeps MinDate at DateTime.MaxValue
                        // and MaxDate at DateTime.MinValue. The night count then comes out
                        // negative and fails the check below.
                        pair.Value.Rese.CheckIn = pair.Value.MinDate;
                        pair.Value.Rese.CheckOut = pair.Value.MaxDate;

                        int nights;
                        // A stay whose check-in and check-out fall on the same date counts as one
                        // night.
                        if (!pair.Value.Rese.CheckOut.Date.Equals(pair.Value.Rese.CheckIn.Date))
                            nights = (pair.Value.Rese.CheckOut.Date - pair.Value.Rese.CheckIn.Date).Days;
                        else
                            nights = 1;

                        // Every night must have exactly one dated price. For example, day 10 to
                        // day 13 is 3 nights and needs 3 entries. Missing or extra days are
                        // rejected as invalid price information.
                        if (nights != pair.Value.Rese.ChannelRoomPriceDate.Count)
                        {
                            rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidPriceInformation;
                            throw new Exception("Invalid room rate data");
                        }

                        if (pair.Value.RoomCount > 1)
                        {
                            foreach (KeyValuePair<string, int> guestCount in pair.Value.Rese.GuestCount)
                                guestCountBalance.Add(guestCount.Key, guestCount.Value);
                        }

                        // One record is produced per booked unit. Each is a full clone carrying
                        // the per-unit daily prices, so 3 units of a type give 3 records with
                        // equal prices.
                        for (int i = 0; i < pair.Value.RoomCount; i++)
                        {
                            ChannelReservationInformation iRese1 = pair.Value.Rese.CloneChannelReservationInformation();
                            totalPrice -= iRese1.ResePriceValue;
                            sumAll += iRese1.ResePriceValue;

                            if (pair.Value.RoomCount > 1)
                            {
                                iRese1.GuestCount.Clear();

                                foreach (KeyValuePair<string, int> guestCount in pair.Value.Rese.GuestCount)
                                {
                                    // Integer division splits the guests across units. For
                                    // example, 5 adults in 2 rooms gives 2 per room, and the
                                    // balance left for the correction is 5 − 4 = 1.
                                    int proportionalGuestCount = Math.Abs(guestCount.Value / pair.Value.RoomCount);

                                    iRese1.GuestCount.Add(guestCount.Key, proportionalGuestCount);
                                    guestCountBalance[guestCount.Key] -= proportionalGuestCount;
                                }
                            }

                            result.Add(iRese1);
                        }
                    }

                    //acerta pacote de hóspedes = pacote original -soma das divisões
                    ChannelReservationInformation lastRese = result[result.Count - 1];
                    foreach (KeyValuePair<string, int> guestCountCorrection in guestCountBalance)
                        if (guestCountCorrection.Value != 0)
                            lastRese.GuestCount[guestCountCorrection.Key] += guestCountCorrection.Value;

                    //acerta rounding
                    if (totalPrice != 0)
                    {
                        lastRese = result[result.Count - 1];

                        // A new dictionary is built because entries cannot be changed while the
                        // original is being enumerated. The entry enumerated last receives the
                        // remainder.
                        Dictionary<DateTime, decimal> roomPriceDateFix = new Dictionary<DateTime, decimal>();

                        int day = 0;
                        foreach (KeyValuePair<DateTime, decimal> pair in lastRese.ChannelRoomPriceDate)
                        {
                            day++;
                            if (day == lastRese.ChannelRoomPriceDate.Count)
                                roomPriceDateFix.Add(pair.Key, pair.Value + totalPrice);
                            else
                                roomPriceDateFix.Add(pair.Key, pair.Value);
                        }

                        lastRese.ChannelRoomPriceDate = roomPriceDateFix;

                        lastRese.ResePriceValue += totalPrice;
                        sumAll += totalPrice;
                    }
                }

                //acerta total
                foreach (ChannelReservationInformation newRese in result)
                    newRese.ChannelGroupTotalPriceAfterTax = sumAll;

            }
            catch (Exception ex)
            {
                // A specific error code set earlier is kept. Only an unclassified failure gets the
                // generic invalid-data code together with the exception message.
                if (rese.ErrorCode == ChannelReservationInformation.EError.None)
                {
                    rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationsInvalidData;
                    rese.ErrorMsg = ex.Message;
                }

                // Partial per-room records are discarded. A failed reservation is always returned
                // as exactly one record, the template holding the error.
                result.Clear();
                result.Add(rese);
            }

            return result;
        }

        /// <summary>
        /// Retorna mensagem referente ao código de erro
        /// </summary>
        /// <param name="errorCode">Código do erro</param>
        /// <returns>Mensagem ao usuário sobre o erro</returns>
        protected override string GetInternalErrorMessage(int errorCode)
        {
            // Translates the internal error codes raised as UnsupportedFeature messages. Any other
            // code gives an empty string.
            switch (errorCode)
            {
                case 1001://Share With
                    return "Share-With Reservations";
                case 1002:
                    return "Invalid date format";
            }
            return "";
        }

        /// <summary>
        /// Cria a lista de reservas retornada pelo WBE
        /// </summary>
        /// <param name="retrieval">Dados provenientes do canal</param>
        protected override void CreateReservationList(object retrieval)
        {
            OTA_HotelGetMsgRS retrievalResponse = (OTA_HotelGetMsgRS)retrieval;

            // Both collections are recreated on every call. For example, a reservation that yields
            // 3 records followed by a cancellation gives the index {0: 3, 3: 1}, meaning records 0
            // to 2 and then record 3.
            ListRese = new List<ChannelReservationInformation>();
            ListReseIndex = new Dictionary<int, int>();

            if (retrievalResponse.Messages != null)
            {
                foreach (Message message in retrievalResponse.Messages)
                {
                    //Novas reservas e cancelamentos
                    if (message.MessageContent.OTA_HotelResNotifRQ != null && message.MessageContent.OTA_HotelResNotifRQ.HotelReservations != null)
                    {
                        foreach (HotelReservation htlRes in message.MessageContent.OTA_HotelResNotifRQ.HotelReservations)
                        {
                            List<ChannelReservationInformation> auxList = CreateChannelReservationInformation(htlRes);
                            // The key is the position where this reservation's records start, and
                            // the value is how many records follow. The confirmation methods
                            // depend on this pairing.
                            ListReseIndex.Add(ListRese.Count, auxList.Count);
                            ListRese.AddRange(auxList);
                        }
                    }

                    //Reservas alteradas
                    if (message.MessageContent.OTA_HotelResModifyNotifRQ != null && message.MessageContent.OTA_HotelResModifyNotifRQ.HotelResModifies != null)
                    {
                        foreach (HotelResModify htlRes in message.MessageContent.OTA_HotelResModifyNotifRQ.HotelResModifies)
                        {
                            List<ChannelReservationInformation> auxList = CreateChannelReservationInformation(htlRes);
                            ListReseIndex.Add(ListRese.Count, auxList.Count);
                            ListRese.AddRange(auxList);
                        }
                    }

                    //Cancelamentos
                    if (message.MessageContent.OTA_CancelRQ != null && message.MessageContent.OTA_CancelRQ.UniqueID != null)
                    {
                        // A cancellation is built directly as a single record and does not go
                        // through CreateChannelReservationInformation.
                        ChannelReservationInformation cancelInformation = new ChannelReservationInformation(_hotel);

                        cancelInformation.ChannelReseType = EReseType.Cancelled;
                        cancelInformation.ChannelReseTypeInformedByChannel = cancelInformation.ChannelReseType;
                        cancelInformation.ChannelHotelCode = _hotel.ChannelHotelCode;
                        cancelInformation.ChannelHotelName = _hotel.ChannelHotelCode;
                        cancelInformation.ChannelRoomReseCode = "-1";
                        cancelInformation.DateUpdate = DateTimeNow;
                        // The CRS identifier becomes the channel reservation code, and the PMS
                        // identifier becomes the internal group code that the confirmation sends
                        // back.
                        foreach (UniqueID id in message.MessageContent.OTA_CancelRQ.UniqueID)
                        {
                            if (id.ID_Context == CrsConfirmNumber)
                                cancelInformation.ChannelReseCode = id.ID;

                            if (id.ID_Context == PmsConfirmNumber)
                                cancelInformation.NhGroupReseCode = id.ID;
                        }

                        try
                        {
                            // Unlike reservations, a bad cancellation timestamp is not turned into
                            // an error record. The exception leaves this method, and the
                            // cancellation is never added.
                            cancelInformation.ChannelReseDateTime = DateTime.ParseExact(message.MessageContent.OTA_CancelRQ.TimeStamp, "yyyy-MM-ddTHH:mm:ss", null);
                        }
                        catch (Exception ex)
                        {
                            //Data inválida
                            cancelInformation.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidReservationDate;
                            cancelInformation.ErrorMsg = ex.Message;
                            throw ex;
                        }

                        ListReseIndex.Add(ListRese.Count, 1);
                        ListRese.Add(cancelInformation);
                    }
                }
            }
        }

        /// <summary>
        /// Cria objeto a ser enviado ao WBE
        /// </summary>
        /// <param name="index">Índice da reserva na atual lista de retorno</param>
        /// <returns>Objeto a ser serializado</returns>
        protected override object BuildBookingConfirmationObject(KeyValuePair<int, int> index)
        {
            OtaInternalRequestMessage result = null;

            // The channel reservation number is taken from the first record of the group. Every
            // record of a group was cloned from the same template, so they share it.
            UniqueID uniqueId = new UniqueID();
            uniqueId.Type = "14"; //Unique ID type
            uniqueId.ID = ListRese[index.Key].ChannelReseCode;
            uniqueId.ID_Context = CrsConfirmNumber;

            TPA_Extensions extensions = new TPA_Extensions();
            extensions.BasicPropertyInfo = new BasicPropertyInfoType();
            extensions.BasicPropertyInfo.HotelCode = _hotel.ChannelHotelCode;
            extensions.BasicPropertyInfo.HotelName = _hotel.ChannelHotelName;

            //Warnings
            if ((ListRese[index.Key].ErrorCode != ChannelReservationInformation.EError.None) ||
                (ListRese[index.Key].Warnings != null && ListRese[index.Key].Warnings.Values.Any(x => x.Code != ChannelReservationInformation.EError.None)))
            {
                List<Warning> warns = new List<Warning>();

                Warning warn = null;

                if (ListRese[index.Key].ErrorCode != ChannelReservationInformation.EError.None)
                {
                    warn = new Warning();
                    // The error code's hash code, written as text, is both the Warning.Code sent
                    // to the channel and the key used to look up the message text.
                    warn.Code = (ListRese[index.Key].ErrorCode.GetHashCode()).ToString();
                    warn.Value = ChannelReservationInformation.GetErrorMsg(ListRese[index.Key].ErrorCode.GetHashCode().ToString());
                    warn.ShortText = string.Empty;

                    // The error messages of every record in the group are appended. ShortText is
                    // reassigned, not appended, so it ends up holding the last non-empty internal
                    // code followed by ';'. That trailing ';' is then removed. For example, "R2;"
                    // becomes "R2".
                    for (int i = index.Key; i < (index.Key + index.Value); i++)
                    {
                        warn.Value = warn.Value + " " + ListRese[i].ErrorMsg;

                        if (!string.IsNullOrEmpty(ListRese[i].NhReseCode))
                            warn.ShortText = ListRese[i].NhReseCode + ";";
                    }

                    if (!string.IsNullOrEmpty(warn.ShortText))
                        warn.ShortText = warn.ShortText.Substring(0, warn.ShortText.Length - 1);

                    warns.Add(warn);
                }
                else
                {
                    // Stored warnings are reported only when there is no error. Each carries only
                    // message text, with no Code or ShortText.
                    foreach (IntegrationWarning retWarn in ListRese[index.Key].Warnings.Values.Where(x => x.Code != ChannelReservationInformation.EError.None))
                    {
                        warns.Add(new Warning()
                        {
                            Value = ChannelReservationInformation.GetErrorMsg(retWarn.Code.GetHashCode().ToString())
                        });
                    }
                }

                extensions.Warnings = warns.ToArray();
            }

            //Monta diferentes retornos para reservas e cancelamentos
            if (ListRese[index.Key].ChannelReseTypeInformedByChannel == EReseType.Cancelled)
            {
                // A cancellation reply starts with the channel's CRS identifier. It then lists one
                // PMS identifier per record, but only when the cancellation has no error.
                result = new OTA_CancelRQ();

                List<UniqueID> uniqueIdList = new List<UniqueID>();
                uniqueIdList.Add(uniqueId);

                if (ListRese[index.Key].ErrorCode == ChannelReservationInformation.EError.None)
                {
                    ChannelReservationInformation iRese = null;
                    for (int i = index.Key; i < (index.Key + index.Value); i++)
                    {
                        iRese = ListRese[i];

                        UniqueID uniqueId1 = new UniqueID();
                        uniqueId1.Type = "14"; //Unique ID type
                        uniqueId1.ID = iRese.NhGroupReseCode;
                        uniqueId1.ID_Context = PmsConfirmNumber;
                        uniqueIdList.Add(uniqueId1);
                    }
                }

                ((OTA_CancelRQ)result).TPA_Extensions = extensions;
                ((OTA_CancelRQ)result).UniqueID = uniqueIdList.ToArray();
            }
            else
            {
                // One PMS reservation number per record is attached, and only on success. Failed
                // groups send the identifier and the warnings only.
                ResGlobalInfo resInfo = new ResGlobalInfo();
                List<HotelReservationID> hotelReservationID = new List<HotelReservationID>();
                if (ListRese[index.Key].ErrorCode == ChannelReservationInformation.EError.None)
                {
                    ChannelReservationInformation iRese = null;
                    for (int i = index.Key; i < (index.Key + index.Value); i++)
                    {
                        iRese = ListRese[i];

                        HotelReservationID hotelReservID = new HotelReservationID();
                        hotelReservID.ResID_Type = "14"; //Unique ID type
                        hotelReservID.ResID_Value = iRese.NhReseCode;
                        hotelReservID.ResID_Source = "Pms";
                        hotelReservID.ResID_SourceContext = PmsConfirmNumber;
                        hotelReservationID.Add(hotelReservID);
                    }

                    resInfo.HotelReservationIDs = hotelReservationID.ToArray();
                }

                // The reply type follows the type reported by the channel. Anything that is
                // neither a cancellation nor New is answered as a modification.
                if (ListRese[index.Key].ChannelReseTypeInformedByChannel == EReseType.New)
                {
                    result = new OTA_HotelResNotifRQ();
                    List<HotelReservation> htlResList = new List<HotelReservation>();
                    HotelReservation htlRes = new HotelReservation();
                    htlRes.UniqueID = uniqueId;
                    if (ListRese[index.Key].ErrorCode == ChannelReservationInformation.EError.None)
                        htlRes.ResGlobalInfo = resInfo;

                    htlRes.TPA_Extensions = extensions;
                    htlResList.Add(htlRes);
                    ((OTA_HotelResNotifRQ)result).HotelReservations = htlResList.ToArray();
                }
                else
                {
                    result = new OTA_HotelResModifyNotifRQ();
                    List<HotelResModify> htlResModList = new List<HotelResModify>();
                    HotelResModify htlResMod = new HotelResModify();
                    ((HotelReservation)htlResMod).UniqueID = uniqueId;
                    if (ListRese[index.Key].ErrorCode == ChannelReservationInformation.EError.None)
                        ((HotelReservation)htlResMod).ResGlobalInfo = resInfo;
                    ((HotelReservation)htlResMod).TPA_Extensions = extensions;
                    htlResModList.Add(htlResMod);
                    ((OTA_HotelResModifyNotifRQ)result).HotelResModifies = htlResModList.ToArray();
                }
            }

            // Set on the shared base type, so all three reply kinds get the same local timestamp
            // format and version.
            result.TimeStamp = DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss");
            result.Version = "1";

            return result;
        }

        #region enviar confirmacao

        /// <summary>
        /// Envia confirmação de importação
        /// </summary>
        /// <param name="index">Índice da reserva na atual lista de retorno</param>
        protected override bool SendBookingConfirmation(object response, KeyValuePair<int, int> index)
        {
            bool returnValue = false;
            object postResponse = null;
            string errMessage = string.Empty;
            ECode errCode = ECode.None;
            // Defaults to the reservations endpoint, and only a cancellation switches to the
            // cancellation endpoint.
            string url = UrlWebBookingSendReservationsConfirmation;
            // New bookings are posted as NewBookingRQ and read back as OTA_HotelResNotifRS.
            // Modifications are posted as ModifBookingRQ. Only a cancellation switches to the
            // cancel URL and the cancel response type.
            ChannelComunicationBase.EPostType confirmationType = ChannelComunicationBase.EPostType.NewBookingRQ;

            try
            {
                if (response is OTA_CancelRQ)
                {
                    confirmationType = ChannelComunicationBase.EPostType.CancelBookingRQ;
                    url = UrlWebBookingSendCancelationsConfirmation;
                }
                else if (response is OTA_HotelResModifyNotifRQ)
                {
                    confirmationType = ChannelComunicationBase.EPostType.ModifBookingRQ;
                }

                returnValue = HTTPPost(url, response, confirmationType, out postResponse, out errMessage, out errCode);

                // The typed response is examined only when the post succeeded, reported no error
                // text and produced an object. Otherwise the HTTPPost result stands.
                if (returnValue && string.IsNullOrEmpty(errMessage) && postResponse != null)
                {
                    //Novas reservas
                    if (confirmationType == ChannelComunicationBase.EPostType.NewBookingRQ)
                    {
                        OTA_HotelResNotifRS response2 = (OTA_HotelResNotifRS)postResponse;

                        // Success is judged by the presence of the Success element in the
                        // response.
                        returnValue = (response2.Success != null);
                    }
                    //Cancelamentos
                    else
                    {
                        if (confirmationType == ChannelComunicationBase.EPostType.CancelBookingRQ)
                        {
                            OTA_CancelRS response2 = (OTA_CancelRS)postResponse;

                            // For modifications neither branch runs, so the HTTPPost result is
                            // returned without reading the response body.
                            returnValue = (response2.Success != null);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and not rethrown. The method returns whatever returnValue
                // held when the exception occurred.
                CommonTraceLog.GeneralLog.TraceError("Exception while exporting rese number to external channel: ", ex);
            }

            return returnValue;
        }

        #endregion

        /// <summary>
        /// Realiza a importação do arquivo para AC&T
        /// </summary>
        /// <param name="exportFile">Arquivo</param>
        /// <returns></returns>
        public override bool ImportReservationsFromFile(string exportFile)
        {
            object response = null;
            string error;

            // Posts the file's contents as a retrieval request. The response object and error text
            // are discarded, and only the boolean reaches the caller.
            return HttpPostFromFile(exportFile, UrlWebBookingGetReservations, ChannelComunicationBase.EPostType.BookingRetrievalRQ, out response, out error);
        }

        /// <summary>
        /// Processamento do objeto a ser serializado 
        /// </summary>
        /// <param name="responseObj">Objeto a ser trabalhado</param>
        /// <param name="postType">Tipo da mensagem</param>
        /// <returns>Objeto desserializado</returns>
        protected override object DeserializeObject(string responseObj, ChannelComunicationBase.EPostType postType)
        {
            XmlDocument doc = new XmlDocument();
            // With no resolver, external DTDs and entities referenced by the response are not
            // fetched while loading.
            doc.XmlResolver = null;
            doc.LoadXml(responseObj);
            XmlNode bodyNode = null;

            object result = null;
            XmlSerializer serializer = null;

            // The post type picks both the target type and the element name searched for in the
            // SOAP body. ModifBookingRQ maps to OTA_HotelResModifyNotifRS, which
            // SendBookingConfirmation never casts.
            if (postType == ChannelComunicationBase.EPostType.BookingRetrievalRQ)
            {
                serializer = new XmlSerializer(typeof(OTA_HotelGetMsgRS));
                bodyNode = GetBodyElement("OTA_HotelGetMsgRS", doc);
            }
            else
            {
                if (postType == ChannelComunicationBase.EPostType.NewBookingRQ)
                {
                    serializer = new XmlSerializer(typeof(OTA_HotelResNotifRS));
                    bodyNode = GetBodyElement("OTA_HotelResNotifRS", doc);
                }
                else
                {
                    if (postType == ChannelComunicationBase.EPostType.ModifBookingRQ)
                    {
                        serializer = new XmlSerializer(typeof(OTA_HotelResModifyNotifRS));
                        bodyNode = GetBodyElement("OTA_HotelResModifyNotifRS", doc);
                    }
                    else
                    {
                        if (postType == ChannelComunicationBase.EPostType.CancelBookingRQ)
                        {
                            serializer = new XmlSerializer(typeof(OTA_CancelRS));
                            bodyNode = GetBodyElement("OTA_CancelRS", doc);
                        }
                    }
                }
            }

            UTF8Encoding encoder = new UTF8Encoding();

            // An unrecognised post type or a missing body element returns null instead of
            // throwing.
            if (serializer != null && bodyNode != null)
            {
                // The body element's outer XML is encoded as UTF-8 bytes and deserialized on its
                // own, so the envelope and header are not part of the input.
                MemoryStream Mst = new MemoryStream(encoder.GetBytes(bodyNode.OuterXml));
                XmlTextWriter XTW = new XmlTextWriter(Mst, Encoding.UTF8);
                result = serializer.Deserialize(Mst);
            }

            return result;
        }

        /// <summary>
        /// Serializa o objeto que será concatenado na mensagem
        /// </summary>
        /// <param name="requestObj">Objeto a ser serializado</param>
        /// <param name="postType">Tipo da mensagem</param>
        /// <returns>Objeto serializado</returns>
        protected override string SerializeObject(object requestObj, ChannelComunicationBase.EPostType postType)
        {
            string _requestObj = string.Empty;
            XmlSerializer serializer = null;
            XmlDocument doc = new XmlDocument();
            XmlNode node = null;

            // The post type chooses the request type. An unrecognised post type leaves the
            // serializer null, and the method returns an empty string.
            if (postType == ChannelComunicationBase.EPostType.BookingRetrievalRQ)
                serializer = new XmlSerializer(typeof(OTA_HotelGetMsgRQ));
            else if (postType == ChannelComunicationBase.EPostType.NewBookingRQ)
                serializer = new XmlSerializer(typeof(OTA_HotelResNotifRQ));
            else if (postType == ChannelComunicationBase.EPostType.ModifBookingRQ)
                serializer = new XmlSerializer(typeof(OTA_HotelResModifyNotifRQ));
            else if (postType == ChannelComunicationBase.EPostType.CancelBookingRQ)
                serializer = new XmlSerializer(typeof(OTA_CancelRQ));

            if (serializer != null)
            {
                System.IO.MemoryStream ms = new System.IO.MemoryStream();
                serializer.Serialize(ms, requestObj);
                // The stream is rewound before reading, otherwise ReadToEnd would start at the end
                // and return nothing.
                ms.Position = 0;

                StreamReader sw = new StreamReader(ms);

                String output = sw.ReadToEnd();
                doc.LoadXml(output);

                // The root element is looked up by name. If the serialized root carries a
                // different name, node is null and an empty string is returned.
                if (postType == ChannelComunicationBase.EPostType.BookingRetrievalRQ)
                    node = doc["OTA_HotelGetMsgRQ"];
                else if (postType == ChannelComunicationBase.EPostType.NewBookingRQ)
                    node = doc["OTA_HotelResNotifRQ"];
                else if (postType == ChannelComunicationBase.EPostType.ModifBookingRQ)
                    node = doc["OTA_HotelResModifyNotifRQ"];
                else if (postType == ChannelComunicationBase.EPostType.CancelBookingRQ)
                    node = doc["OTA_CancelRQ"];

                if (node != null)
                {
                    // The credentials are escaped with SecurityElement.Escape so that characters
                    // such as '&' or '<' in the user name or password cannot break the envelope's
                    // XML.
                    _requestObj =
                        @"<?xml version='1.0' encoding='utf-8'?>   <soap:Envelope xmlns:xsi='http://www.w3.org/2001/XMLSchema-instance'  xmlns:xsd='http://www.w3.org/2001/XMLSchema'  xmlns:soap='http://schemas.xmlsoap.org/soap/envelope/'>" +
                        @"     <soap:Header>" +
                        @"       <UserCredentials xmlns='http://www.opentravel.org/OTA/2003/05'>" +
                        @"         <Username>" + System.Security.SecurityElement.Escape(GetComunicationUser()) + @"</Username>" +
                        @"         <Password>" + System.Security.SecurityElement.Escape(GetComunicationPassword()) + @"</Password>" +
                        @"         <Application>WBE_EXTC</Application>" +
                        @"       </UserCredentials>" +
                        @"     </soap:Header>" +
                        @"     <soap:Body>" + node.OuterXml + @"     </soap:Body>" +
                        @"   </soap:Envelope>";
                }
            }

            return _requestObj;
        }

        /// <summary>
        /// Accumulates the record, unit count and date range for one room type while a room stay's
        /// rates are read. The record's check-in and check-out come from MinDate and MaxDate.
        /// </summary>
        private class BuildRateInformation
        {
            /// <summary>
            /// Reserva a ser preenchida
            /// </summary>
            public ChannelReservationInformation Rese
            {
                get;
                set;
            }

            /// <summary>
            /// Menor data entre as retornadas
            /// </summary>
            public DateTime MinDate
            {
                get { return _minDate; }
                set { _minDate = value; }
            }

            /// <summary>
            /// Maior data entre as retornadas
            /// </summary>
            public DateTime MaxDate
            {
                get { return _maxDate; }
                set { _maxDate = value; }
            }

            /// <summary>
            /// Quantidade de quartos
            /// </summary>
            public int RoomCount
            {
                get;
                set;
            }

            /// <summary>
            /// MinDate starts at the largest value and MaxDate at the smallest so that the first
            /// rate sets both. If a room type never receives a rate, they stay inverted and the
            /// night check fails.
            /// </summary>
            private DateTime _minDate = DateTime.MaxValue;
            private DateTime _maxDate = DateTime.MinValue;
        }
    }
}
