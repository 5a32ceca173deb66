/*
 * Converts one parsed hotel reservation message into ChannelReservationInformation records, one
 * per booked room, ready for the base import's code-conversion checks.
 * CreateChannelReservationInformation drives the work: it reads the reservation code, validates
 * price tax types with CheckInformedPrices, builds guests, agency, company and RPH-keyed services,
 * then clones a template record per room stay and per room type, fills nightly prices and
 * reconciles them with the stay totals. CheckInformedPrices must run first because it sets the
 * inherited GeneralPriceType that BuildService and AssociateReservationService read. Any exception
 * in the build collapses the result to a single record that carries the error code and message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ExternalChannel.Data;
using ExternalChannelsCommon;
using FastbookingMessages;

namespace ExternalChannel.Business
{
    /// <summary>
    /// Channel import whose helper methods map message types (guarantees, payments, profiles,
    /// services, rates) into the channel-neutral data classes used by ChannelImportBase.
    /// </summary>
    public class CHN_Fastbooking : ChannelImportBase
    {
        #region Consts

        protected const string CrsConfirmNumber = "e-GDS Reserve";
        /// <summary>
        /// Only HotelResStatusTypeBook is compared against ResStatus; a matching status marks the
        /// record New and any other status makes it NoShow.
        /// </summary>
        protected const string HotelResStatusTypeBook = "Commit";
        protected const string HotelResStatusTypeModify = "Modify";
        protected const string HotelResStatusTypeCancel = "Cancel";
        /// <summary>
        /// Profile type codes compared with ProfileType1: the customer code picks guest profiles,
        /// the company and travel agency codes pick the profiles passed to
        /// BuildCompanyTravelAgencyInformation.
        /// </summary>
        protected const string CUSTOMERPROFILETYPE = "1";
        private const string COMPANYPROFILETYPE = "3";
        private const string TRAVELAGENCYPROFILETYPE = "4";
        protected const string CRSRESIDSOURCE = "CRS";
        /// <summary>
        /// A hotel reservation ID of this type is skipped when choosing the guest-facing ID that
        /// fills the extranet and voucher fields.
        /// </summary>
        protected const string EXTERNALRESIDTYPE = "16";
        protected const string FASTBOOKINGRESIDTYPE = "14";
        /// <summary>
        /// Codes compared with PhoneTechType: the voice code fills the main telephone, the fax and
        /// mobile codes fill Fax and CellPhone of a guest.
        /// </summary>
        private const string PHONETECHVOICE = "1";
        private const string PHONETECHDATA = "2";
        private const string PHONETECHFAX = "3";
        private const string PHONETECHPAGER = "4";
        private const string PHONETECHMOBILE = "5";
        private const string PHONETECHTTY = "6";
        private const string PHONETECHTELEX = "7";
        private const string PHONETECHVOICEIP = "8";

        #endregion

        #region Protected Attributes

        protected string PmsConfirmNumber = "PmsConfirmNumber";
        /// <summary>
        /// A UniqueID whose Type equals this value supplies ChannelReseCode; without one the
        /// reservation fails with ChannelReservationsInvalidReservationCode.
        /// </summary>
        protected string MESSAGENUMBER_UNIQUEIDTYPE = "14";

        #endregion

        #region Constructor

        /// <summary>
        /// Passes the hotel, the clock value stored later as DateUpdate and the version labels to
        /// the base class.
        /// </summary>
        public CHN_Fastbooking(HotelChannel hotel, ChannelConfigurationDefault defaultConfigurations, DateTime dateTimeNow, string lblVersion, string version)
            : base(hotel, dateTimeNow, lblVersion, version)
        {
        }

        #endregion

        #region Protected Methods

        protected override void CreateReservationList(object retrieval)
        {
            throw new NotImplementedException();
        }

        protected override object DeserializeObject(string responseObj, ChannelComunicationBase.EPostType postType)
        {
            throw new NotImplementedException();
        }

        protected override string SerializeObject(object requestObj, ChannelComunicationBase.EPostType postType)
        {
            throw new NotImplementedException();
        } 

        /// <summary>
        /// Fixed creator identifier reported to the base import for reservations built here.
        /// </summary>
        protected override string GetCrsCreatorId()
        {
            return "Fastbooking";
        }

        protected override bool BookingRetrieveCommunication(out object retrievalResponse, out string error, out ECode errorCode)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Maps the two internal codes 1001 and 1002 to readable messages; every other code yields
        /// an empty string.
        /// </summary>
        protected override string GetInternalErrorMessage(int errorCode)
        {
            switch (errorCode)
            {
                case 1001:   //DUPLICATE CODE FOR SHAREWITH
                    return "Share-With Reservations";

                case 1002:   //INVALID DATE FORMAT
                    return "Invalid date format";
            }

            return "";
        }

        /// <summary>
        /// Base checks run first, then each conversion check only while ErrorCode is still None, so
        /// the first failing check stops the chain and its error is the one kept; reordering the
        /// calls changes which error is reported.
        /// </summary>
        protected override void CheckReservationConversions(ChannelReservationInformation reseObj)
        {
            base.CheckReservationConversions(reseObj);

            //Checa a conversão de tipo de hóspede
            if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)
                this.CheckGuestTypeConversion(reseObj);

            if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)
                this.CheckMarketSegmentConversion(reseObj);  
            
            //Checa a conversão da fonte de mercado
            if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)
                this.CheckMarketSourceConversion(reseObj);   
            
            //Checa a conversão da garantia da reserva
            if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)
                this.CheckGuaranteeConversion(reseObj);
            
            //Checa a conversão do codigo do cartão de credito
            if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)
                this.CheckCreditCardConversion(reseObj);
            
            //Checa a conversão dos codigo os requerimento especiais
            if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)
                CheckSpecialRequestsConversion(reseObj);

            //Checa a conversão dos codigos os serviços
            if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)
                CheckServicesConversion(reseObj, reseObj.Services);
            // Services are checked twice: those attached to this room record and the general ones
            // left unassigned, which CreateChannelReservationInformation puts only on the first
            // record.
            if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)
                CheckServicesConversion(reseObj, reseObj.GeneralServices);
            
            //Checa a conversão dos codigos os pagamentos
            if (reseObj.ErrorCode == ChannelReservationInformation.EError.None && reseObj.GeneralReservationPayments != null && reseObj.GeneralReservationPayments.Any())
                CheckPaymentConversion(reseObj, reseObj.GeneralReservationPayments);
        }

        /// <summary>
        /// Classifies a single rate price: only AmountAfterTax specified gives AfterTax, only
        /// AmountBeforeTax gives BeforeTax, and both or neither give Both, which callers treat as
        /// compatible with anything. The error output is always None.
        /// </summary>
        private EPriceType GetRatePriceType(TotalType totalType, out ChannelReservationInformation.EError error)
        {
            error = ChannelReservationInformation.EError.None;
            EPriceType priceType = EPriceType.Both;

            if (totalType.AmountAfterTaxSpecified && !totalType.AmountBeforeTaxSpecified)
                priceType = EPriceType.AfterTax;
            else if (!totalType.AmountAfterTaxSpecified && totalType.AmountBeforeTaxSpecified)
                priceType = EPriceType.BeforeTax;

            return priceType;
        }

        //Check if all informed prices are compatible
        private EPriceType CheckInformedPrices(HotelReservationType hotelReservation, out ChannelReservationInformation.EError error, out string errorDescription)
        {
            // Returns the tax type of the reservation prices and stores it in GeneralPriceType;
            // failures do not escape, they are caught below and reported through error and
            // errorDescription for the caller to handle.
            error = ChannelReservationInformation.EError.None;
            errorDescription = string.Empty;

            // Reset so a type left from a previous reservation cannot affect this one.
            GeneralPriceType = EPriceType.Both;
            
            //Check general price tax informed
            try
            {
                // Only one amount specified decides the general type; both specified keeps Both. A
                // missing global total is an error.
                if (hotelReservation.ResGlobalInfo != null && hotelReservation.ResGlobalInfo.Total != null)
                {
                    if (hotelReservation.ResGlobalInfo.Total.AmountAfterTaxSpecified && !hotelReservation.ResGlobalInfo.Total.AmountBeforeTaxSpecified)
                        GeneralPriceType = EPriceType.AfterTax;
                    else if (!hotelReservation.ResGlobalInfo.Total.AmountAfterTaxSpecified && hotelReservation.ResGlobalInfo.Total.AmountBeforeTaxSpecified)
                        GeneralPriceType = EPriceType.BeforeTax; 
                }
                else
                {
                    error = ChannelReservationInformation.EError.ChannelReservationGeneralPriceNotInformed;
                    throw new Exception("Invalid reservation total price information");
                }

                //Check RoomStay price tax informed, match with GeneraTotal informed tax and PriceType
                EPriceType roomStayPriceType = EPriceType.Both;
                
                //Check RoomStay and Rates informed tax completed
                EPriceType ratePriceType = EPriceType.Both;
                // Room stays without RoomRates or RoomRate entries are not checked at all.
                if (hotelReservation.RoomStays != null)
                {
                    foreach (RoomStaysTypeRoomStay rm in hotelReservation.RoomStays.Where(x => x.RoomRates != null && x.RoomRates.RoomRate != null))
                    {
                        // Each room stay is judged on its own total, starting again from Both.
                        roomStayPriceType = EPriceType.Both;

                        if (rm.Total != null)
                        {
                            if (rm.Total.AmountAfterTaxSpecified && !rm.Total.AmountBeforeTaxSpecified)
                                roomStayPriceType = EPriceType.AfterTax;
                            else if (!rm.Total.AmountAfterTaxSpecified && rm.Total.AmountBeforeTaxSpecified)
                                roomStayPriceType = EPriceType.BeforeTax; 
                        }
                        else
                        {
                            error = ChannelReservationInformation.EError.ChannelReservationRoomStayPriceNotInformed;
                            throw new Exception("Invalid room stay total price information");
                        }

                        //Check if RoomStay price tax informed match with General informed tax
                        if (roomStayPriceType != EPriceType.Both && GeneralPriceType != EPriceType.Both && roomStayPriceType != GeneralPriceType)
                        {
                            error = ChannelReservationInformation.EError.ChannelReservationsInvalidInformedTax;
                            throw new Exception("General price not match with RoomStay price");
                        }

                        //Check if Rate price tax informed not match with RoomStay tax informed 
                        if (rm.RoomRates.RoomRate.Any(x => x.Rates != null && x.Rates.Any(y => y.Total == null && y.Base == null)))
                        {
                            error = ChannelReservationInformation.EError.ChannelReservationsRateInvalidInformedTax;
                            throw new Exception("Rate price tax informed not match with RoomStay tax informed");
                        }
                        foreach (RoomStayTypeRoomRatesRoomRate room  in rm.RoomRates.RoomRate.Where(x => x.Rates != null && x.Rates.Any(y => y.Total != null || y.Base != null)))
                        {
                            foreach (RateTypeRate rate in room.Rates) 
                            {
                                // Total is preferred over Base when a rate has both.
                                if (rate.Total != null)
                                    ratePriceType = GetRatePriceType(rate.Total, out error);
                                else if (rate.Base != null)
                                    ratePriceType = GetRatePriceType(rate.Base, out error);
                                else
                                {
                                    error = ChannelReservationInformation.EError.ChannelReservationRateNotInformed;
                                    throw new Exception("Rate price not informed");
                                }

                                // A rate conflicts with its room stay only when both types are
                                // determinate and different.
                                if (ratePriceType != EPriceType.Both && roomStayPriceType != EPriceType.Both && ratePriceType != roomStayPriceType)
                                {
                                    error = ChannelReservationInformation.EError.ChannelReservationsRateInvalidInformedTax;
                                    throw new Exception("Rate price tax informed not match with RoomStay tax informed");
                                }

                            }
                        }


                        // A determinate rate type replaces the room stay type and must then agree
                        // with the general type, so a room stay with Both still fails when its
                        // rates are AfterTax and the global total is BeforeTax.
                        if (ratePriceType != EPriceType.Both)
                            roomStayPriceType = ratePriceType;
                        if (roomStayPriceType != EPriceType.Both)
                        {
                            if (GeneralPriceType != EPriceType.Both && roomStayPriceType != GeneralPriceType)
                            {
                                error = ChannelReservationInformation.EError.ChannelReservationsRoomStayRateInvalidInformedTax;
                                throw new Exception("General price not match with RoomStay/Rate price");
                            }
                        }
                    }

                    // After the loop a determinate room stay type becomes the general type; e.g. a
                    // global total with both amounts (Both) and room stays priced AfterTax leaves
                    // GeneralPriceType as AfterTax.
                    if (roomStayPriceType != EPriceType.Both) 
                        GeneralPriceType = roomStayPriceType;

                }

            }
            catch (Exception ex)
            {
                // Keeps the specific error set before the throw; only unexpected exceptions, such
                // as a null Rates array, fall back to ChannelReservationCheckPriceInformation.
                if (error == ChannelReservationInformation.EError.None)
                    error = ChannelReservationInformation.EError.ChannelReservationCheckPriceInformation;

                errorDescription = ex.Message;
            }

            // Returned even after an error, holding whatever type was reached before the failure.
            return GeneralPriceType;
        }

        /// <summary>
        /// Copies the guarantee code and, from the first non-null description paragraph, the first
        /// formatted text as the guarantee name onto the reservation.
        /// </summary>
        protected void GetGuaranteeInformation(FastbookingMessages.GuaranteeType channelGuarantee, ChannelReservationInformation rese)
        {
            if (!string.IsNullOrEmpty(channelGuarantee.GuaranteeCode))
                rese.ChannelGuaranteeCode = channelGuarantee.GuaranteeCode;

            if (channelGuarantee.GuaranteeDescription != null)
            {
                ParagraphType paragraph = channelGuarantee.GuaranteeDescription.FirstOrDefault(x => x != null);

                if (paragraph != null)
                {
                    FormattedTextTextType ft = (FormattedTextTextType)paragraph.Items.FirstOrDefault(x => x is FormattedTextTextType);
                    if (ft != null && !string.IsNullOrEmpty(ft.Value))
                        rese.ChannelGuaranteeName = ft.Value;
                }              
            }

            // Only the accepted-payment scan is protected; on failure the reservation gets
            // ChannelReservationInvalidCreditCardInformation and the exception is rethrown to the
            // caller.
            try
            {
                if (channelGuarantee.GuaranteesAccepted != null)
                {
                    PaymentCardType channelCreditCard = null;
                    foreach (GuaranteeTypeGuaranteeAccepted accepted in channelGuarantee.GuaranteesAccepted)
                    {
                        if (accepted.Item != null)
                        {
                            channelCreditCard = accepted.Item as PaymentCardType;
                            if (channelCreditCard != null)
                            {
                                // The first accepted payment card wins; card details are copied
                                // only when the hotel has a non-zero credit card integration type,
                                // but the guarantee code becomes PaymentCard either way.
                                if (_hotel.CreditCardIntegrationType != 0)
                                    rese.CreditCardInformation = BuildCreditCardInformation(channelCreditCard);

                                rese.ChannelGuaranteeCode = "PaymentCard";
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
        /// Copies card code, number, holder and security code into a new CreditCardInformation; the
        /// expiry date is optional and its failures never propagate.
        /// </summary>
        protected CreditCardInformation BuildCreditCardInformation(PaymentCardType channelCreditCard)
        {
            CreditCardInformation hnCreditCard = new CreditCardInformation();
            try
            {
                hnCreditCard.ChannelCreditCardCode = channelCreditCard.CardCode;
                hnCreditCard.CreditCardNumber = channelCreditCard.CardNumber;
                hnCreditCard.CreditCardName = channelCreditCard.CardHolderName;
                // A missing SeriesCode gives an empty security code rather than null.
                hnCreditCard.CreditCardCvc = channelCreditCard.SeriesCode != null ? channelCreditCard.SeriesCode.PlainText : string.Empty;
                try
                {
                    // ExpireDate is read as MMYY: the first two digits are the month, the next two
                    // are added to 2000 for the year.
                    int month = int.Parse(channelCreditCard.ExpireDate.Substring(0, 2));
                    int year = 2000 + int.Parse(channelCreditCard.ExpireDate.Substring(2, 2));

                    // The first of the month plus one month minus one day gives the month's last
                    // day, so month 04 ends on the 30th and month 12 on the 31st.
                    DateTime temp = new DateTime(year, month, 1);
                    temp = temp.AddMonths(1);
                    temp = temp.AddDays(-1);

                    hnCreditCard.CreditCardExpirationDate = temp.Date;
                }
                catch
                {
                    // A null, short or non-numeric ExpireDate, or a month outside 1 to 12, leaves
                    // the expiration date null instead of failing the card.
                    hnCreditCard.CreditCardExpirationDate = null;
                }
            }
            catch (Exception ex)
            {
                // Any other failure discards the partly built card and rethrows.
                hnCreditCard = null;
                throw ex;
            }

            return hnCreditCard;
        }

        /// <summary>
        /// Builds one payment from accepted payments, or returns null when none carries an Item.
        /// </summary>
        protected virtual ReservationPayment BuildReservationPayment(AcceptedPaymentsTypeAcceptedPayment[] acceptedPayments)
        {
            ReservationPayment payment = null;

            if (acceptedPayments != null && acceptedPayments.Any(x => x.Item != null))
            {
                payment = new ReservationPayment();
                // The payment kind is chosen by fixed priority, not array order: a voucher
                // anywhere wins over direct bill, which wins over a payment card; the reference
                // comes from the first item of the chosen kind.
                if (acceptedPayments.Any(x => x.Item != null && x.Item is PaymentFormTypeVoucher))
                {
                    payment.ChannelPaymentType = "Voucher";
                    payment.PaymentType = ExternalChannelsCommon.EPaymentType.Voucher;
                    payment.ChannelPaymentReference = ((PaymentFormTypeVoucher)acceptedPayments.FirstOrDefault(x => x.Item != null && x.Item is PaymentFormTypeVoucher).Item).SeriesCode;
                }
                else if (acceptedPayments.Any(x => x.Item != null && x.Item is DirectBillType))
                {
                    payment.ChannelPaymentType = "DirectBill";
                    payment.PaymentType = ExternalChannelsCommon.EPaymentType.DirectBill;
                    payment.ChannelPaymentReference = ((DirectBillType)acceptedPayments.FirstOrDefault(x => x.Item != null && x.Item is DirectBillType).Item).DirectBill_ID;
                }
                else if (acceptedPayments.Any(x => x.Item != null && x.Item is PaymentCardType))
                {
                    payment.ChannelPaymentType = "PaymentCard";
                    payment.PaymentType = ExternalChannelsCommon.EPaymentType.PaymentCard;
                    PaymentCardType creditCard = (PaymentCardType)acceptedPayments.FirstOrDefault(x => x.Item != null && x.Item is PaymentCardType).Item;
                    payment.CreditCardInformation = BuildCreditCardInformation(creditCard);
                }
            }

            return payment;
        }

        /// <summary>
        /// Formats one loyalty entry; e.g. ProgramID "AB" and MembershipID "123" give "AB =&gt;
        /// 123", a missing ProgramID gives just "123", and both empty give an empty string.
        /// </summary>
        private string GetLoyaltyInfo(CustomerTypeCustLoyalty loyalty)
        {
            string loyaltyInfo = string.Empty;

            if (!string.IsNullOrEmpty(loyalty.ProgramID) || !string.IsNullOrEmpty(loyalty.MembershipID))
                loyaltyInfo = (!string.IsNullOrEmpty(loyalty.ProgramID) ? loyalty.ProgramID + " => " : string.Empty) + loyalty.MembershipID;

            return loyaltyInfo;
        }

        /// <summary>
        /// Builds one payment per deposit; returns an empty list when no deposit qualifies and null
        /// when building fails.
        /// </summary>
        protected virtual List<ReservationPayment> BuildReservationPayments(RequiredPaymentsTypeGuaranteePayment[] depositPayments, string decimalPlaces, string currency, out ChannelReservationInformation.EError paymentError)
        {
            paymentError = ChannelReservationInformation.EError.None;
            ReservationPayment payment = null;
            List<ReservationPayment> payments = new List<ReservationPayment>();

            try
            {
                // A deposit counts only when AmountPercent has a specified, strictly positive
                // Amount; zero or negative deposits are dropped.
                if (depositPayments != null && depositPayments.Any(x => x.AmountPercent != null && x.AmountPercent.AmountSpecified && x.AmountPercent.Amount > 0))
                {
                    //Create standart payment
                    foreach (RequiredPaymentsTypeGuaranteePayment deposit in depositPayments.Where(x => x.AmountPercent != null && x.AmountPercent.AmountSpecified && x.AmountPercent.Amount > 0))
                    {
                        payment = new ReservationPayment();

                        // With accepted payments the payment kind comes from
                        // BuildReservationPayment; otherwise it is a plain Deposit.
                        if (deposit.AcceptedPayments != null && deposit.AcceptedPayments.Any(x => x.Item != null))
                        {
                            payment = BuildReservationPayment(deposit.AcceptedPayments);
                        }
                        else
                        {
                            payment.ChannelPaymentType = "Deposit";
                        }
                        // Value and currency always come from the deposit amount, overwriting
                        // anything BuildReservationPayment set.
                        payment.PaymentValue = deposit.AmountPercent.Amount;
                        payment.ChannelCurrency = deposit.AmountPercent.CurrencyCode;
                        payments.Add(payment);
                    }
                }
            }
            catch (Exception)
            {
                // Any failure, such as a card that cannot be built, returns null with
                // ChannelReservationInvalidServiceInformation as the error.
                paymentError = ChannelReservationInformation.EError.ChannelReservationInvalidServiceInformation;
                payments = null;
            }

            return payments;
        }

        /// <summary>
        /// Used for both company and travel agency profiles; each field is filled only when
        /// present, and guestError is only ever set to None here.
        /// </summary>
        protected CompanyInformation BuildCompanyTravelAgencyInformation(ProfilesTypeProfileInfo profileInfo, out ChannelReservationInformation.EError guestError)
        {
            CompanyInformation cnpInformation = new CompanyInformation();
            guestError = ChannelReservationInformation.EError.None;

            try
            {
                //CompanyName
                if (profileInfo.Profile.CompanyInfo != null && profileInfo.Profile.CompanyInfo.CompanyName != null && profileInfo.Profile.CompanyInfo.CompanyName.Any(x => !string.IsNullOrEmpty(x.Code) && !string.IsNullOrEmpty(x.Value)))
                {
                    // The first company name with both a code and a value supplies code, name and
                    // code context.
                    CompanyNameType companyName = profileInfo.Profile.CompanyInfo.CompanyName.First(x => !string.IsNullOrEmpty(x.Code) && !string.IsNullOrEmpty(x.Value));
                    cnpInformation.Code = companyName.Code;
                    cnpInformation.Name = companyName.Value;
                    cnpInformation.CodeContext = companyName.CodeContext;
                }

                //Telephone
                if (profileInfo.Profile.CompanyInfo.TelephoneInfo != null && profileInfo.Profile.CompanyInfo.TelephoneInfo.Any(x => !string.IsNullOrEmpty(x.PhoneNumber) && !string.IsNullOrEmpty(x.PhoneTechType) && x.PhoneTechType == PHONETECHVOICE))
                    cnpInformation.Telephone = profileInfo.Profile.CompanyInfo.TelephoneInfo.First(x => !string.IsNullOrEmpty(x.PhoneNumber) && !string.IsNullOrEmpty(x.PhoneTechType) && x.PhoneTechType == PHONETECHVOICE).PhoneNumber;

                //Email
                if (profileInfo.Profile.CompanyInfo.Email != null && profileInfo.Profile.CompanyInfo.Email.Any(x => !string.IsNullOrEmpty(x.Value)))
                {
                    // All non-empty emails are trimmed and joined with ";".
                    cnpInformation.Email = string.Join(";", profileInfo.Profile.CompanyInfo.Email.Where(x => !string.IsNullOrEmpty(x.Value)).Select(x => x.Value.Trim()));
                }

                //Address
                if (profileInfo.Profile.CompanyInfo.AddressInfo != null && profileInfo.Profile.CompanyInfo.AddressInfo.Any(x => !string.IsNullOrEmpty(x.Type) && x.Type == "2"))
                {
                    // Only an address whose Type is "2" is used.
                    CompanyInfoTypeAddressInfo address = profileInfo.Profile.CompanyInfo.AddressInfo.FirstOrDefault(x => !string.IsNullOrEmpty(x.Type) && x.Type == "2");
                    if (address != null)
                    {
                        List<string> addressLine = new List<string>(address.AddressLine);

                        // Non-empty address lines are trimmed and joined with spaces; e.g. "A ",
                        // "" and "B" give "A B".
                        cnpInformation.Address = string.Join(" ", addressLine.Where(x => !string.IsNullOrEmpty(x)).Select(x => x.Trim()));
                        cnpInformation.City = !string.IsNullOrEmpty(address.CityName) ? address.CityName.Trim() : null;
                        cnpInformation.PostalCode = !string.IsNullOrEmpty(address.PostalCode) ? address.PostalCode.Trim() : null;
                        if (address.StateProv != null)
                            cnpInformation.State = !string.IsNullOrEmpty(address.StateProv.StateCode) ? address.StateProv.StateCode.Trim() : null;
                        if (address.CountryName != null)
                        {
                            // The same country code fills both the channel and the internal
                            // country code.
                            cnpInformation.ChannelCountryCode = address.CountryName.Code;
                            cnpInformation.NhCountryCode = address.CountryName.Code; 
                        }
                    }
                }

            }
            catch (Exception)
            {
                // Any exception while reading the profile returns null instead of a partial
                // record.
                cnpInformation = null;
            }

            return cnpInformation;
        }

        /// <summary>
        /// Formats one transport leg for the guest comment, or returns an empty string.
        /// </summary>
        private string GetTransportInfo(string type, TransportInfoTypeTransportInfo transportInfo)
        {
            string info = string.Empty;

            // Requires an ID and a set time; the text is the label, transport type, ID, then short
            // date and short time with no separator between them.
            if (!string.IsNullOrEmpty(transportInfo.ID) && transportInfo.Time != DateTime.MinValue)
                info = type + " " + transportInfo.Type + " " + transportInfo.ID + " " + transportInfo.Time.ToShortDateString() + transportInfo.Time.ToShortTimeString();

            return info;
        }

        //Monta os dados de hospede da reserva
        protected CustomerInformation BuildGuestInformation(ResGuestType resGuest, out ChannelReservationInformation.EError guestError)
        {
            // Builds the guest from the first customer profile of this ResGuest; returns null with
            // guestError None when no usable profile exists.
            CustomerInformation cstInformation = null;
            guestError = ChannelReservationInformation.EError.None;
            string arrivalTransport = string.Empty;
            string loyaltyInquiry = string.Empty;
            
            // Arrival and departure texts are concatenated into one string that later goes into
            // the guest comments.
            if (resGuest.ArrivalTransport != null)
            {               
                arrivalTransport = GetTransportInfo(" Arrival transport:", resGuest.ArrivalTransport.TransportInfo);
            }
            if (resGuest.DepartureTransport != null)
            {
                arrivalTransport += GetTransportInfo(" Departure transport:", resGuest.DepartureTransport.TransportInfo);
            }           
            if (resGuest.Profiles != null)
            {
                // Stops at the first profile whose type matches, even if its Customer is null, in
                // which case the method returns null.
                foreach (ProfilesTypeProfileInfo profileInfo in resGuest.Profiles)
                {
                    // Only the first character of ProfileType1 is compared with the customer code,
                    // so "1" and any longer code starting with "1" both match.
                    if (profileInfo.Profile != null && profileInfo.Profile.ProfileType1.ToArray()[0] == CUSTOMERPROFILETYPE.ToArray()[0])
                    {
                        if (profileInfo.Profile.Customer != null)
                        {
                            cstInformation = new CustomerInformation();
                            if (!string.IsNullOrEmpty(resGuest.ResGuestRPH))
                                cstInformation.GuestRPH = resGuest.ResGuestRPH;

                            //Guest Name
                            if (profileInfo.Profile.Customer.PersonName != null && profileInfo.Profile.Customer.PersonName.Any())
                            {
                                // Only the first PersonName is used.
                                PersonNameType personName = profileInfo.Profile.Customer.PersonName.FirstOrDefault();
                                if (personName.GivenName != null)
                                    cstInformation.GuestName = string.Join(" ", personName.GivenName.Where(x => !string.IsNullOrEmpty(x)).Select(x => x.Trim()));

                                // Each name falls back on the other: an empty surname copies the
                                // given names, and empty given names copy the surname, so a single
                                // name X fills both fields with X.
                                cstInformation.GuestLastName = !string.IsNullOrEmpty(personName.Surname.Trim()) ? personName.Surname.Trim() : cstInformation.GuestName;

                                if (string.IsNullOrEmpty(cstInformation.GuestName))
                                    cstInformation.GuestName = cstInformation.GuestLastName;

                                if (personName.NamePrefix != null && personName.NamePrefix.Any(x => !string.IsNullOrEmpty(x)))
                                    cstInformation.ChannelNamePrefix = personName.NamePrefix.FirstOrDefault(x => !string.IsNullOrEmpty(x)).Trim();
                            }

                            //Gender
                            if (profileInfo.Profile.Customer.GenderSpecified && profileInfo.Profile.Customer.Gender != DocumentTypeGender.Unknown)
                            {
                                // Female and Intersex map to Female, Male and Undisclosed map to
                                // Male; Unknown or an unspecified gender leaves the default.
                                switch (profileInfo.Profile.Customer.Gender)
                                {
                                    case DocumentTypeGender.Female:
                                    case DocumentTypeGender.Intersex:
                                        cstInformation.Gender = ExternalChannel.Data.eGender.Female;
                                        break;

                                    case DocumentTypeGender.Male:
                                    case DocumentTypeGender.Undisclosed:
                                        cstInformation.Gender = ExternalChannel.Data.eGender.Male;
                                        break;
                                }
                            }

                            if (profileInfo.Profile.Customer.Telephone != null && profileInfo.Profile.Customer.Telephone.Any())
                            {
                                // For each of voice, fax and mobile the first entry with a number
                                // and that tech type is used, trimmed.
                                if (profileInfo.Profile.Customer.Telephone != null && profileInfo.Profile.Customer.Telephone.Any(x => !string.IsNullOrEmpty(x.PhoneNumber) && !string.IsNullOrEmpty(x.PhoneTechType) && x.PhoneTechType == PHONETECHVOICE))
                                    cstInformation.Telephone = profileInfo.Profile.Customer.Telephone.First(x => !string.IsNullOrEmpty(x.PhoneNumber) && !string.IsNullOrEmpty(x.PhoneTechType) && x.PhoneTechType == PHONETECHVOICE).PhoneNumber.Trim();
                                if (profileInfo.Profile.Customer.Telephone != null && profileInfo.Profile.Customer.Telephone.Any(x => !string.IsNullOrEmpty(x.PhoneNumber) && !string.IsNullOrEmpty(x.PhoneTechType) && x.PhoneTechType == PHONETECHFAX))
                                    cstInformation.Fax = profileInfo.Profile.Customer.Telephone.First(x => !string.IsNullOrEmpty(x.PhoneNumber) && !string.IsNullOrEmpty(x.PhoneTechType) && x.PhoneTechType == PHONETECHFAX).PhoneNumber.Trim();
                                if (profileInfo.Profile.Customer.Telephone != null && profileInfo.Profile.Customer.Telephone.Any(x => !string.IsNullOrEmpty(x.PhoneNumber) && !string.IsNullOrEmpty(x.PhoneTechType) && x.PhoneTechType == PHONETECHMOBILE))
                                    cstInformation.CellPhone = profileInfo.Profile.Customer.Telephone.First(x => !string.IsNullOrEmpty(x.PhoneNumber) && !string.IsNullOrEmpty(x.PhoneTechType) && x.PhoneTechType == PHONETECHMOBILE).PhoneNumber.Trim();
                            }

                            //Email
                            if (profileInfo.Profile.Customer.Email != null && profileInfo.Profile.Customer.Email.Any())
                            {
                                // All non-empty emails are trimmed and joined with ";".
                                cstInformation.Email = string.Join(";", profileInfo.Profile.Customer.Email.Where(x => !string.IsNullOrEmpty(x.Value)).Select(x => x.Value.Trim()));
                            }

                            //Address
                            if (profileInfo.Profile.Customer.Address != null && profileInfo.Profile.Customer.Address.Any())
                            {
                                // Only the first address is read; its company name goes to
                                // Company.
                                CustomerTypeAddress address = profileInfo.Profile.Customer.Address.FirstOrDefault();
                                if (address != null)
                                {
                                    if (address.CompanyName != null)
                                        cstInformation.Company = address.CompanyName.Value;

                                    if (address.AddressLine != null)
                                    {
                                        cstInformation.Address = string.Join(" ", address.AddressLine.Where(x => !string.IsNullOrEmpty(x)).Select(x => x.Trim()));
                                    }

                                    // Location joins the city with the state name and state code,
                                    // dropping empty parts; e.g. city C with state S and code SC
                                    // gives "C S SC".
                                    if (!string.IsNullOrEmpty(address.CityName) || address.StateProv != null)
                                    {
                                        List<string> location = new List<string>();
                                        location.Add(address.CityName);

                                        if (address.StateProv != null)
                                            location.Add(string.Join(" ", address.StateProv.Value, address.StateProv.StateCode));

                                        cstInformation.Location = string.Join(" ", location.Where(x => !string.IsNullOrEmpty(x)).Select(x => x.Trim()));
                                    }

                                    if (address.CountryName != null)
                                    {
                                        // Here the channel country code takes the country name and
                                        // the internal code takes the country code.
                                        cstInformation.ChannelCountryCode = address.CountryName.Value;
                                        cstInformation.NhCountryCode = address.CountryName.Code;
                                    }
                                }

                            }

                            //Loyalty
                            if (profileInfo.Profile.Customer.CustLoyalty != null && profileInfo.Profile.Customer.CustLoyalty.Any())
                            {
                                // Every loyalty entry is formatted by GetLoyaltyInfo and the
                                // non-empty results joined with spaces.
                                List<string> loyaltyInfo = new List<string>();
                                foreach (CustomerTypeCustLoyalty loyalty in profileInfo.Profile.Customer.CustLoyalty)
                                    loyaltyInfo.Add(GetLoyaltyInfo(loyalty));

                                loyaltyInquiry = string.Join(" ", loyaltyInfo.Where(x => !string.IsNullOrEmpty(x)).Select(x => x.Trim()));
                            }
                            
                            if (resGuest.PrimaryIndicatorSpecified)
                                cstInformation.PrimaryIndicator = resGuest.PrimaryIndicator;

                            // Appends a parenthesised note with the guest's names, transport text
                            // and loyalty text, only when at least one of the last two is present.
                            if (!string.IsNullOrEmpty(arrivalTransport) || !string.IsNullOrEmpty(loyaltyInquiry)) 
                                cstInformation.Comments += "(" + cstInformation.GuestName + " " + cstInformation.GuestLastName + " " + (!string.IsNullOrEmpty(arrivalTransport) ? arrivalTransport + "; " : string.Empty) + (!string.IsNullOrEmpty(loyaltyInquiry) ? " Loyalty information: " + loyaltyInquiry : string.Empty) + ") ";
                            
                            // A guest with both names empty is rejected with
                            // ChannelReservationInvalidGuestData and no record is returned.
                            if (string.IsNullOrEmpty(cstInformation.GuestName.Trim()) && string.IsNullOrEmpty(cstInformation.GuestLastName.Trim()))
                            {
                                guestError = ChannelReservationInformation.EError.ChannelReservationInvalidGuestData;
                                cstInformation = null;
                            }
                        }
                        break;
                    }
                }
            }

            return cstInformation;
        }

        /// <summary>
        /// Builds "Description:" followed by each formatted text item prefixed with a space, e.g.
        /// items "a" and "b" give "Description: a b"; no text gives an empty string.
        /// </summary>
        private string GetServiceComment(ParagraphType comment)
        {
            string comments = string.Empty ;
            foreach (FormattedTextTextType txt in comment.Items.Where(x => x is FormattedTextTextType))
                comments += (!string.IsNullOrEmpty(txt.Value) ? " " + txt.Value : string.Empty);

            comments = !string.IsNullOrEmpty(comments) ? "Description:" + comments : string.Empty ;

            return comments;
        }


        private ExternalChannel.Data.ServiceInformation BuildService(ServiceType channelService, out ChannelReservationInformation.EError error)
        {
            // Converts one message service; any failure returns null with
            // ChannelReservationInvalidServiceInformation, replacing the more specific error set
            // inside the try.
            ExternalChannel.Data.ServiceInformation service = new ExternalChannel.Data.ServiceInformation();
            error = ChannelReservationInformation.EError.None;
            EPriceType servicesPriceType = EPriceType.Both;

            try
            {
                string serviceComment = string.Empty;
                service.RPH = !string.IsNullOrEmpty(channelService.ServiceRPH) ? channelService.ServiceRPH : string.Empty;
                service.ChannelServiceCode = channelService.ServiceInventoryCode;
                service.IncludedOnRate = channelService.InclusiveSpecified && channelService.Inclusive == true;
                
                // Price data come from the first Price entry that has a Total; a service without
                // one stays unpriced.
                if (channelService.Price != null && channelService.Price.Any(x => x.Total != null))
                {

                    TotalType serviceTotalPrice = channelService.Price.FirstOrDefault(x => x.Total != null).Total;
                    // A Total with neither amount specified is rejected.
                    if (!serviceTotalPrice.AmountAfterTaxSpecified && !serviceTotalPrice.AmountBeforeTaxSpecified)
                    {
                        error = ChannelReservationInformation.EError.ChannelReservationInvalidPriceInformation;
                        throw new Exception("RoomStay price not informed"); 
                    }

                    if (serviceTotalPrice.AmountAfterTaxSpecified && !serviceTotalPrice.AmountBeforeTaxSpecified)
                        servicesPriceType = EPriceType.AfterTax;
                    else if (!serviceTotalPrice.AmountAfterTaxSpecified && serviceTotalPrice.AmountBeforeTaxSpecified)
                        servicesPriceType = EPriceType.BeforeTax;

                    // A determinate service tax type that differs from GeneralPriceType is an
                    // error only when the hotel is set to AdjustPrices; other settings accept it.
                    if (servicesPriceType != EPriceType.Both)
                        if (GeneralPriceType != EPriceType.Both && servicesPriceType != GeneralPriceType && _hotel.ActionWhenInvalidTaxInformed == EActionWhenInvalidTaxInformed.AdjustPrices)
                        {
                            error = ChannelReservationInformation.EError.ChannelReservationsServiceRateInvalidInformedTax;
                            throw new Exception("General price tax informed not math with service price tax informed");
                        }

                    // When the reservation is priced before tax only the before-tax amount is
                    // copied; otherwise each specified amount is copied.
                    if (GeneralPriceType == EPriceType.BeforeTax)
                        service.PriceBeforeTax = channelService.Price[0].Total.AmountBeforeTax;
                    else
                    {
                        if (serviceTotalPrice.AmountAfterTaxSpecified)
                            service.PriceAfterTax = serviceTotalPrice.AmountAfterTax;
                        if (serviceTotalPrice.AmountBeforeTaxSpecified)
                            service.PriceBeforeTax = serviceTotalPrice.AmountBeforeTax;
                    }

                    // Decimal places default to 2; a non-numeric value throws and fails the
                    // service.
                    service.DecimalPlaces = !string.IsNullOrEmpty(serviceTotalPrice.DecimalPlaces) ? int.Parse(serviceTotalPrice.DecimalPlaces) : 2;
                    serviceComment = channelService.Price[0].RateDescription != null ? GetServiceComment(channelService.Price[0].RateDescription) : string.Empty;
                }

                // Quantity is always 1; non-included services get "Quantity: 1", then the apply
                // period and the description are appended.
                service.Quantity = 1;
                service.Comments = string.Empty;
                if (!service.IncludedOnRate)
                    service.Comments = "Quantity: " + service.Quantity.ToString();

                // Start and end of the service period are appended as given in the message,
                // directly after the quantity text.
                if (channelService.ServiceDetails != null && channelService.ServiceDetails.TimeSpan != null)
                    service.Comments += "Apply: " + channelService.ServiceDetails.TimeSpan.Start + " to " + channelService.ServiceDetails.TimeSpan.End;
 
                service.Comments += !string.IsNullOrEmpty(serviceComment) ? " " + serviceComment : string.Empty;
            }
            catch (Exception)
            {
                error = ChannelReservationInformation.EError.ChannelReservationInvalidServiceInformation;
                service = null;
            }

            return service;
        }

        /// <summary>
        /// Picks the nightly amount from a rate price according to the reservation's informed
        /// taxes, falling back to the after-tax amount and then the before-tax amount; returns null
        /// when neither amount is specified.
        /// </summary>
        private decimal? GetRateAfterTax(ChannelReservationInformation channelReservationInformation, TotalType priceInformation, decimal? roomStayAfterTax, decimal? roomStayBeforeTax)
        {
            decimal? ratePriceAfterTax = null;

            int decimalPlaces = !string.IsNullOrEmpty(priceInformation.DecimalPlaces) ? int.Parse(priceInformation.DecimalPlaces) : 2;
            // Informed taxes decide first: TaxesNotIncluded prefers the before-tax amount,
            // TaxesIncluded the after-tax amount, each only when specified.
            if (channelReservationInformation.InformedTaxes == ExternalChannelsCommon.TaxesValueType.TaxesNotIncluded && priceInformation.AmountBeforeTaxSpecified)
                return priceInformation.AmountBeforeTax;
            else if (channelReservationInformation.InformedTaxes == ExternalChannelsCommon.TaxesValueType.TaxesIncluded && priceInformation.AmountAfterTaxSpecified)
                return priceInformation.AmountAfterTax;
            else if (priceInformation.AmountAfterTaxSpecified == true)
                return priceInformation.AmountAfterTax;
            else
            {
                if (priceInformation.AmountBeforeTaxSpecified == true && roomStayAfterTax != null && roomStayBeforeTax != null)
                    ratePriceAfterTax = decimal.Round((roomStayAfterTax.Value * priceInformation.AmountBeforeTax) / roomStayBeforeTax.Value, decimalPlaces);

                // When only the before-tax amount exists it is returned unchanged.
                if (priceInformation.AmountBeforeTaxSpecified == true)
                    return priceInformation.AmountBeforeTax;
                else
                    return ratePriceAfterTax;
            }
        }

        /// <summary>
        /// Attaches the pending service with the given RPH to a room record after giving it an
        /// after-tax price and a date.
        /// </summary>
        private ExternalChannel.Data.ServiceInformation AssociateReservationService(ChannelReservationInformation rese, Dictionary<string, ExternalChannel.Data.ServiceInformation> servicesList, string serviceRPH, decimal? roomStayAfterTax, decimal? roomStayBeforeTax)
        {
            ExternalChannel.Data.ServiceInformation service = null;

            // An RPH with no pending service, including one already attached and removed, fails
            // the reservation with ChannelReservationInvalidServiceRPH.
            servicesList.TryGetValue(serviceRPH, out service);

            if (service == null)
            {
                rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidServiceRPH;
                throw new Exception("Invalid RPH service");
            }

            // With a before-tax reservation the before-tax price is used as the after-tax price;
            // otherwise an existing after-tax price is kept and a missing one falls back to the
            // before-tax price.
            if (GeneralPriceType == EPriceType.BeforeTax)
                service.PriceAfterTax = service.PriceBeforeTax;
            else
            {
                if (service.PriceAfterTax.HasValue)
                    service.PriceAfterTax = service.PriceAfterTax;
                else
                    service.PriceAfterTax = service.PriceBeforeTax;
            }

            // A service still without a price fails the reservation with
            // ChannelReservationInvalidServicePrice.
            if (!service.PriceAfterTax.HasValue)
            {
                if (service.PriceBeforeTax.HasValue && roomStayAfterTax != null && roomStayBeforeTax != null)
                    service.PriceAfterTax = decimal.Round((roomStayAfterTax.Value * service.PriceBeforeTax.Value) / roomStayBeforeTax.Value, service.DecimalPlaces);
                else
                {
                    rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidServicePrice;
                    rese.ErrorMsg = "Can´t obtain after tax service price";
                    throw new Exception("Can´t obtain after tax service price");
                }
            }

            //Aply all service to reservation at check in date
            if (service.Date == DateTime.MinValue)
            {
                // Undated services are put on the room's check-in date with at least one day.
                service.Date = rese.CheckIn.Date;
                if (service.DaysCount == 0)
                {
                    service.DaysCount = 1;
                }
            }


            // The service object from the pending dictionary itself is added, so the edits above
            // are visible wherever it is referenced.
            rese.Services.Add(service);

            return service;
        }

        //Monta a reserva em formato Hotel Channel
        protected List<ChannelReservationInformation> CreateChannelReservationInformation(HotelReservationType hotelReservation)
        {
            //Lista de quartos da reserva
            Dictionary<string, BuildRateInformation> reseRoomsList = null;
            DateTime dayAux, rateEfectiveDate, rateExpireDate, rateMinDate, rateMaxDate;
            // On success holds one record per booked room; on any failure it is cleared and holds
            // only the template record carrying the error.
            List<ChannelReservationInformation> reseList = new List<ChannelReservationInformation>();
            List<ChannelReservationInformation> reseReplicate = null;

            // Template record: shared fields are set here, then it is cloned per room stay and per
            // room type, and it is the record returned on failure.
            ChannelReservationInformation rese = new ChannelReservationInformation(_hotel);
            rese.ErrorCode = ChannelReservationInformation.EError.None;
            rese.ChannelHotelCode = _hotel.ChannelHotelCode;
            rese.ChannelHotelName = _hotel.ChannelHotelName;
            BuildRateInformation br = null;
            decimal rateAfterTax = 0;

            List<ReservationPayment> reservationPayments = null;
            ChannelReservationInformation.EError resePaymentError = ChannelReservationInformation.EError.None;
            string roomStayKey = string.Empty;
            ChannelReservationInformation.EError internalError = ChannelReservationInformation.EError.None;
            string errorMsg = string.Empty;


            try
            {
                roomStayKey = string.Empty;

                //Descobre o codigo  da reserva
                if (hotelReservation.UniqueID != null )
                {
                    // Every UniqueID of the message-number type is read, so the last matching one
                    // supplies the reservation code.
                    foreach (UniqueID_Type uniqueID in hotelReservation.UniqueID)
                    {
                        if (uniqueID.Type == MESSAGENUMBER_UNIQUEIDTYPE)
                        {
                            rese.ChannelReseCode = uniqueID.ID;
                        }                        
                    }                    
                }
                if (string.IsNullOrEmpty(rese.ChannelReseCode))
                {
                    rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationsInvalidReservationCode;
                    throw new Exception("Invalid channel reservation code");
                }

                internalError = ChannelReservationInformation.EError.None;
                errorMsg = string.Empty;

                //Check hotel prices in reservation message
                if (hotelReservation.RoomStays != null && hotelReservation.RoomStays.Any(x => x.Total == null))
                {
                    // When some room stay has no total, NotifyError fails the reservation; any
                    // other setting adds a comment and a warning and continues.
                    if (_hotel.ActionWhenNoPricesInformed == EActionWhenNoPricesInformed.NotifyError)
                    {
                        rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationRoomStayPriceNotInformed;
                        errorMsg = "Invalid room stay total price information";
                        rese.ErrorMsg = errorMsg;
                        throw new Exception(errorMsg);
                    }

                    rese.AddNoPricesComments("Reservation prices not informed by channel");
                    rese.AddWarning(new IntegrationWarning() { Code = ChannelReservationInformation.EError.ReservationPricesNotInformedByChannel });
                }

                //Check if hotel prices informed are compatible
                EPriceType priceType = CheckInformedPrices(hotelReservation, out internalError, out errorMsg);
                // The price type and any error caught by CheckInformedPrices are handed to
                // VerifyCheckInformedPricesResponse before guests are read.
                VerifyCheckInformedPricesResponse(rese, internalError, priceType);               

                //Descobre o hospedes da reserva
                Dictionary<string, CustomerInformation> reseCustomersByRPH = new Dictionary<string, CustomerInformation>();
                CustomerInformation primaryCustomer = null;
                ChannelReservationInformation.EError guestError = ChannelReservationInformation.EError.None;

                if (hotelReservation.ResGuests != null)
                {
                    int contador = 1;
                    // Here the customer profile type must match exactly, while
                    // BuildGuestInformation matches only its first character.
                    foreach (ResGuestType resGuest in hotelReservation.ResGuests.Where(x => x.Profiles != null && x.Profiles.Any(y => y.Profile != null && y.Profile.ProfileType1 == CUSTOMERPROFILETYPE && y.Profile.Customer != null)))
                    {
                        primaryCustomer = BuildGuestInformation(resGuest, out guestError);

                        if (guestError != ChannelReservationInformation.EError.None)
                        {
                            rese.ErrorCode = guestError;
                            throw new Exception("Invalid guest information");
                        }
                        
                        // The key is the guest RPH or the running position; e.g. a first guest
                        // with RPH "2" and a second guest without RPH, counted as 2, share key
                        // "2".
                        roomStayKey = !string.IsNullOrEmpty(primaryCustomer.GuestRPH) ? primaryCustomer.GuestRPH : contador.ToString();
                        try
                        {
                            // A duplicate key makes Dictionary.Add throw, which becomes
                            // ChannelReservationInvalidGuestRPH.
                            reseCustomersByRPH.Add(roomStayKey, primaryCustomer);
                        }
                        catch (Exception ex)
                        {
                            rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidGuestRPH;
                            rese.ErrorMsg = ex.Message;
                            throw ex;
                        }

                        contador++;
                    }
                    
                }

                // Only the first travel agency profile of the first guest that has one is read.
                if (hotelReservation.ResGuests != null && hotelReservation.ResGuests.Any(x => x.Profiles != null && x.Profiles.Any(y => y.Profile != null && y.Profile.ProfileType1 == TRAVELAGENCYPROFILETYPE)))
                {
                    ProfilesTypeProfileInfo agencyProfileInfo = hotelReservation.ResGuests.First(x => x.Profiles != null && x.Profiles.Any(y => y.Profile != null && y.Profile.ProfileType1 == TRAVELAGENCYPROFILETYPE)).Profiles.First(y => y.Profile != null && y.Profile.ProfileType1 == TRAVELAGENCYPROFILETYPE);

                    ChannelReservationInformation.EError agencyError = ChannelReservationInformation.EError.None;
                    // BuildCompanyTravelAgencyInformation returns null on a failed profile without
                    // setting an error, so only its error output is tested here.
                    CompanyInformation channelAgency = BuildCompanyTravelAgencyInformation(agencyProfileInfo, out agencyError);

                    if (agencyError != ChannelReservationInformation.EError.None)
                    {
                        rese.ErrorCode = agencyError;
                        throw new Exception("Invalid travel agency information");
                    }

                    rese.ChannelAgency = channelAgency;
                }

                // Only the first company profile of the first guest that has one is read.
                if (hotelReservation.ResGuests != null && hotelReservation.ResGuests.Any(x => x.Profiles != null && x.Profiles.Any(y => y.Profile != null && y.Profile.ProfileType1 == COMPANYPROFILETYPE)))
                {
                    ProfilesTypeProfileInfo companyProfileInfo = hotelReservation.ResGuests.First(x => x.Profiles != null && x.Profiles.Any(y => y.Profile != null && y.Profile.ProfileType1 == COMPANYPROFILETYPE)).Profiles.First(y => y.Profile != null && y.Profile.ProfileType1 == COMPANYPROFILETYPE);

                    ChannelReservationInformation.EError companyError = ChannelReservationInformation.EError.None;
                    CompanyInformation channelCompany = BuildCompanyTravelAgencyInformation(companyProfileInfo, out companyError);

                    if (companyError != ChannelReservationInformation.EError.None)
                    {
                        rese.ErrorCode = companyError;
                        throw new Exception("Invalid company information");
                    }

                    rese.ChannelCompany = channelCompany;
                }


                //Descobre o servicos da reserva
                Dictionary<string, ExternalChannel.Data.ServiceInformation> reseServicesupByRPH = new Dictionary<string, ExternalChannel.Data.ServiceInformation>();
                // Collects included extras from rate plans and room types of all room stays; the
                // same list instance is assigned to each room record's AdditionalsIncluded.
                List<ExternalChannel.Data.ServiceInformation> groupservice = new List<ExternalChannel.Data.ServiceInformation>();
                ExternalChannel.Data.ServiceInformation service = null;
                ChannelReservationInformation.EError serviceError = ChannelReservationInformation.EError.None;
                if (hotelReservation.Services != null && hotelReservation.Services.Service != null && hotelReservation.Services.Service.Any())
                {
                    int contador = 1;
                    foreach (ServiceType channelService in hotelReservation.Services.Service)
                    {
                        // Services are keyed by RPH, or by position when RPH is empty, and wait
                        // there until a room rate or room stay claims them.
                        service = BuildService(channelService, out serviceError);

                        if (serviceError != ChannelReservationInformation.EError.None)
                        {
                            rese.ErrorCode = serviceError;
                            throw new Exception("Invalid service information");
                        }

                        // A service not included in the rate needs at least one price.
                        if ((!service.IncludedOnRate && (service.PriceAfterTax == null && service.PriceBeforeTax == null)))
                        {
                            rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidServicePrice;
                            throw new Exception("Invalid service price");
                        }

                        // Duplicate keys, such as two services with the same RPH, make Add throw
                        // and fail with ChannelReservationInvalidServiceRPH.
                        roomStayKey = !string.IsNullOrEmpty(service.RPH) ? service.RPH : contador.ToString();
                        try
                        {
                            reseServicesupByRPH.Add(roomStayKey, service);
                        }
                        catch (Exception ex)
                        {
                            rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidServiceRPH;
                            rese.ErrorMsg = ex.Message;
                            throw ex;
                        }

                        contador++;
                    }          
                }

                // The update time is the clock value given to the constructor.
                rese.DateUpdate = DateTimeNow;
                rese.ChannelReseDateTime = hotelReservation.CreateDateTime;
                // The type set from the message status is also kept as the type informed by the
                // channel.
                if (hotelReservation.ResStatus == HotelResStatusTypeBook) 
                    rese.ChannelReseType = EReseType.New;
                else
                    rese.ChannelReseType = EReseType.NoShow;
                rese.ChannelReseTypeInformedByChannel = rese.ChannelReseType;
                

                if (hotelReservation.ResGlobalInfo != null)
                {
                    try
                    {   
                        // The group total follows the informed taxes: before tax for
                        // TaxesNotIncluded, after tax for TaxesIncluded, otherwise after tax when
                        // specified and before tax if not; it is later compared with the sum of
                        // nightly prices.
                        if (hotelReservation.ResGlobalInfo.Total != null)
                        {
                            if (rese.InformedTaxes == ExternalChannelsCommon.TaxesValueType.TaxesNotIncluded)
                                rese.ChannelGroupTotalPriceAfterTax = hotelReservation.ResGlobalInfo.Total.AmountBeforeTax;
                            else if (rese.InformedTaxes == ExternalChannelsCommon.TaxesValueType.TaxesIncluded)
                                rese.ChannelGroupTotalPriceAfterTax = hotelReservation.ResGlobalInfo.Total.AmountAfterTax;
                            else
                            {
                                if (hotelReservation.ResGlobalInfo.Total.AmountAfterTaxSpecified == true)
                                    rese.ChannelGroupTotalPriceAfterTax = hotelReservation.ResGlobalInfo.Total.AmountAfterTax;
                                else
                                    rese.ChannelGroupTotalPriceAfterTax = hotelReservation.ResGlobalInfo.Total.AmountBeforeTax;
                            }
                            
                            rese.ChannelGroupCurrencyCode = hotelReservation.ResGlobalInfo.Total.CurrencyCode;
                            rese.ChannelCurrencyCode = rese.ChannelGroupCurrencyCode;
                        }
                    }
                    catch (Exception ex)
                    {
                        rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidPriceInformation;
                        rese.ErrorMsg = ex.Message;
                        throw ex;
                    }

                    //Descobre codigos de confirmacao do hotel
                    if (hotelReservation.ResGlobalInfo.HotelReservationIDs != null)
                    {
                        // Uses the first hotel reservation ID meant for the guest and not of the
                        // external type; its source feeds extranet, primary and market origin
                        // codes.
                        HotelReservationIDsTypeHotelReservationID reseID = hotelReservation.ResGlobalInfo.HotelReservationIDs.FirstOrDefault(x => x.ResID_Type != EXTERNALRESIDTYPE && x.ForGuestSpecified == true && x.ForGuest == true);

                        if (reseID != null)
                        {
                            rese.ExtranetName = reseID.ResID_Source;
                            rese.ExtranetID = reseID.ResID_Value;

                            rese.ChannelPrimaryCode = reseID.ResID_Source;
                            rese.ChannelMarketOriginCode = reseID.ResID_Source;

                            // The voucher fields are filled only when the hotel's voucher type
                            // keeps the original code.
                            if (_hotel.BookingVoucherType == EBookingVoucherType.OriginalCode || _hotel.BookingVoucherType == EBookingVoucherType.OriginalCodeAndPromotion)
                            {
                                rese.PMSVoucher = reseID.ResID_Value;
                                rese.PMSVoucherDescription = reseID.ResID_SourceContext + " " + reseID.ResID_Source;
                            }
                        }
                    }


                    //Get reservation comments
                    FormattedTextTextType txtVMC = null;

                    // Text items of all global comments are appended to the template, each after a
                    // space.
                    if (hotelReservation.ResGlobalInfo.Comments != null)
                    {
                        foreach (CommentTypeComment comment in hotelReservation.ResGlobalInfo.Comments)
                            if (comment.Items != null)
                            {
                                foreach (object item in comment.Items)
                                {
                                    txtVMC = item as FormattedTextTextType;
                                    if (txtVMC != null)
                                        rese.Comments = rese.Comments + " " + txtVMC.Value;
                                }
                            }
                    }
                }
                
                
                //Descobre dados da reserva e diarias por quarto
                if (hotelReservation.RoomStays != null && hotelReservation.RoomStays.Length > 0)
                {
                   
                    // Totals for the room loop: generalTotalAfterTax is the room stay total still
                    // unexplained by built rooms, ratesTotal sums every price assigned across all
                    // room stays, servicesTotal sums services of the current stay.
                    bool allRoomServicesApplied = false;
                    decimal? roomStayTotalAfterTax = null;
                    decimal roomStayTotal = 0;
                    decimal generalTotalAfterTax = 0, ratesTotal = 0, servicesTotal = 0;
                    int reseRateDecimalPlaces = 2;
                    string currencyCode = string.Empty;

                    foreach (RoomStaysTypeRoomStay roomStay in hotelReservation.RoomStays)
                    {
                        //Build rate list informed prices
                        reseReplicate = new List<ChannelReservationInformation>();

                        // Market and promotion codes are written to the shared template, so a room
                        // stay without them keeps the values from an earlier stay.
                        if (!string.IsNullOrEmpty(roomStay.MarketCode))
                            rese.ChannelMarketSegmentCode = roomStay.MarketCode;

                        if (!string.IsNullOrEmpty(roomStay.PromotionCode))
                            rese.PMSReservationOffer = roomStay.PromotionCode;
                        allRoomServicesApplied = false;

                        // Room stay totals stay null when absent or unspecified; the before-tax
                        // total is reset per stay because it is declared inside the loop.
                        roomStayTotalAfterTax = null;
                        decimal? roomStayTotalBeforeTax = null;
                        if (roomStay.Total != null)
                        {
                            if (roomStay.Total.AmountBeforeTaxSpecified == true)
                                roomStayTotalBeforeTax = roomStay.Total.AmountBeforeTax;

                            if (roomStay.Total.AmountAfterTaxSpecified == true)
                                roomStayTotalAfterTax = roomStay.Total.AmountAfterTax;

                            // Decimal places and currency of the stay total also become the record
                            // currency.
                            reseRateDecimalPlaces = !string.IsNullOrEmpty(roomStay.Total.DecimalPlaces) ? int.Parse(roomStay.Total.DecimalPlaces) : 2;
                            currencyCode = roomStay.Total.CurrencyCode;

                            rese.ChannelGroupCurrencyCode = currencyCode;
                            rese.ChannelCurrencyCode = currencyCode;
                        }

                        // The starting total follows informed taxes like the group total; e.g.
                        // TaxesIncluded with after-tax 330 starts at 330, and a missing amount
                        // counts as 0.
                        if (rese.InformedTaxes == ExternalChannelsCommon.TaxesValueType.TaxesNotIncluded)
                            generalTotalAfterTax = roomStayTotalBeforeTax.GetValueOrDefault();
                        else if (rese.InformedTaxes == ExternalChannelsCommon.TaxesValueType.TaxesIncluded)
                            generalTotalAfterTax = roomStayTotalAfterTax.GetValueOrDefault();
                        else
                        {
                            if (roomStayTotalAfterTax.HasValue)
                                generalTotalAfterTax = roomStayTotalAfterTax.GetValueOrDefault();
                            else
                                generalTotalAfterTax = roomStayTotalBeforeTax.GetValueOrDefault();
                        }

                        // The original total is kept for proportional redistribution, since
                        // generalTotalAfterTax is reduced as rooms are built.
                        roomStayTotal = generalTotalAfterTax;
                        servicesTotal = 0;

                        //Get Agency deposit information
                        if (roomStay.Guarantee != null && roomStay.Guarantee.Any())
                        {
                            // Only the first guarantee of the stay is read.
                            GetGuaranteeInformation(roomStay.Guarantee.FirstOrDefault(), rese);
                        }

                        if (roomStay.DepositPayments != null && roomStay.DepositPayments.Any())
                        {

                            // Deposits with a specified amount and accepted payments produce the
                            // payment list; a later room stay that also has them replaces the list
                            // from an earlier stay.
                            if (roomStay.DepositPayments.Any(x => x.AmountPercent != null && x.AmountPercent.AmountSpecified && x.AcceptedPayments != null && x.AcceptedPayments.Any()))
                            {
                                //Get payments information
                                reservationPayments = BuildReservationPayments(roomStay.DepositPayments, reseRateDecimalPlaces.ToString(), currencyCode, out resePaymentError);

                                if (resePaymentError != ChannelReservationInformation.EError.None)
                                {
                                    rese.ErrorCode = resePaymentError;
                                    throw new Exception("Invalid payment information");
                                }

                                //Get guarantee information
                                rese.ChannelGuaranteeCode = "Deposit";
                            }
                            else
                            {
                                // Otherwise only the guarantee code, and the card when integration
                                // is enabled, are taken from the first deposit with accepted
                                // payments.
                                RequiredPaymentsTypeGuaranteePayment depositPayment = roomStay.DepositPayments.FirstOrDefault(x => x.AcceptedPayments != null && x.AcceptedPayments.Any());
                                if (depositPayment != null)
                                {
                                    ReservationPayment payment = BuildReservationPayment(depositPayment.AcceptedPayments);
                                    if (payment != null)
                                    {
                                        rese.ChannelGuaranteeCode = payment.ChannelPaymentType;
                                        if (payment.CreditCardInformation != null && _hotel.CreditCardIntegrationType != 0)
                                            rese.CreditCardInformation = payment.CreditCardInformation;
                                    }

                                }
                            }
                        }

                        // Placeholder room code carried by clones; each final room record receives
                        // its sequence number when added to the result.
                        rese.ChannelRoomReseCode = "-1";
                        // Per-stay clone so dates, comments, guests and requests of one stay do
                        // not leak into the template.
                        ChannelReservationInformation roomStayReseInformation = rese.CloneChannelReservationInformation();

                        //Managing check in out date time
                        if (roomStay.TimeSpan != null)
                        {
                            // Dates must be exactly yyyy-MM-dd; another format throws and ends as
                            // ChannelReservationsInvalidData in the outer catch.
                            roomStayReseInformation.CheckIn = DateTime.ParseExact(roomStay.TimeSpan.Start, "yyyy-MM-dd", null);
                            roomStayReseInformation.CheckOut = DateTime.ParseExact(roomStay.TimeSpan.End, "yyyy-MM-dd", null);
                        }
                        else
                        {
                            // A stay without a time span fails with
                            // ChannelReservationInvalidReservationDate.
                            rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidReservationDate;
                            rese.ErrorMsg = "Invalid room stay date information";
                            throw new Exception(rese.ErrorMsg);
                        }

                        if (roomStay.Comments != null)
                        {
                            FormattedTextTextType txt = null;
                            foreach (CommentTypeComment comment in roomStay.Comments)
                                if (comment.Items != null)
                                {
                                    foreach (object item in comment.Items)
                                    {
                                        txt = item as FormattedTextTextType;
                                        if (txt != null)
                                            roomStayReseInformation.Comments += " " + txt.Value;
                                    }
                                }
                        }

                        // Every guest of the reservation is attached to every room stay.
                        roomStayReseInformation.Customers = new List<CustomerInformation>();
                        roomStayReseInformation.PrimaryCustomer = null;

                        if (reseCustomersByRPH != null && reseCustomersByRPH.Any())
                        {
                            // The primary guest is the first flagged one, otherwise the first
                            // value the dictionary enumerates.
                            roomStayReseInformation.PrimaryCustomer = reseCustomersByRPH.Values.FirstOrDefault(x => x.PrimaryIndicator == true);
                            roomStayReseInformation.Customers.AddRange(reseCustomersByRPH.Values);
                        }

                        if (roomStayReseInformation.PrimaryCustomer == null && roomStayReseInformation.Customers.Any())
                            roomStayReseInformation.PrimaryCustomer = roomStayReseInformation.Customers[0];

                        // A stay with no guests fails with ChannelReservationNoGuestInformation.
                        if (roomStayReseInformation.Customers.Count < 1)
                        {
                            rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationNoGuestInformation;
                            throw new Exception("No guest information");
                        }

                        //Get the requested services
                        SpecialRequestInformation specialRequest = null;

                        if (roomStay.SpecialRequests != null && roomStay.SpecialRequests.Length > 0)
                        {
                            foreach (SpecialRequestTypeSpecialRequest request in roomStay.SpecialRequests)
                            {
                                // Each special request is copied as code and name for later
                                // conversion checks.
                                specialRequest = new SpecialRequestInformation();
                                specialRequest.ChannelRequestCode = request.RequestCode;
                                specialRequest.ChannelRequestName = request.Name;
                                roomStayReseInformation.SpecialRequests.Add(specialRequest);
                            }
                        }
 
                        try
                        {
                            if (roomStay.GuestCounts != null && roomStay.GuestCounts.GuestCount != null)
                            {
                                // Counts are keyed by age qualifying code; the same code twice or
                                // a non-numeric count throws and fails with
                                // ChannelReservationInvalidGuestCountInformation.
                                foreach (GuestCountTypeGuestCount guestCount in roomStay.GuestCounts.GuestCount)
                                    roomStayReseInformation.GuestCount.Add(guestCount.AgeQualifyingCode, int.Parse(guestCount.Count));
                            }
                        }
                        catch (Exception ex)
                        {
                            rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidGuestCountInformation;
                            rese.ErrorMsg = ex.Message;
                            throw ex;
                        }

                        // Builders of this stay, keyed by room type code, each holding the room
                        // record, its price span and how many rooms to create.
                        reseRoomsList = new Dictionary<string, BuildRateInformation>();

                        if (roomStay.RatePlans != null )
                        {
                            foreach (RatePlanType ratePlans in roomStay.RatePlans)
                            {
                                if (ratePlans.AdditionalDetails != null && ratePlans.AdditionalDetails.Any())
                                {
                                    try
                                    {
                                        // Each rate plan detail becomes an included, unpriced
                                        // one-day service; any exception is swallowed, which only
                                        // stops the remaining details of that plan.
                                        foreach (AdditionalDetailType additionalDetail in ratePlans.AdditionalDetails)
                                        {
                                            service = new ExternalChannel.Data.ServiceInformation();
                                            service.ChannelServiceCode = additionalDetail.Code;
                                            service.Quantity = 1;
                                            service.IncludedOnRate = true;
                                            service.PriceAfterTax = null;
                                            service.PriceBeforeTax = null;
                                            service.DaysCount = 1;

                                            if (additionalDetail.DetailDescription != null && additionalDetail.DetailDescription.Items != null)
                                            {
                                                FormattedTextTextType ft = (FormattedTextTextType)additionalDetail.DetailDescription.Items.FirstOrDefault(x => x is FormattedTextTextType);
                                                if (ft != null && !string.IsNullOrEmpty(ft.Value))
                                                    service.Comments = "Description: " + ft.Value;
                                            } else
                                            {
                                                if (!string.IsNullOrEmpty(additionalDetail.Code))
                                                    service.Comments = "Description: " + additionalDetail.Code;
                                            }

                                            if (string.IsNullOrEmpty(service.Comments))
                                                groupservice.Add(service);

                                        }
                                    }
                                    catch
                                    {

                                    }
                                }
                            }

                        }


                        if (roomStay.RoomTypes != null)
                        {

                            foreach (RoomTypeType roomType in roomStay.RoomTypes)
                            {

                                // Per-room-type clone that receives the room type data, nightly
                                // prices and attached services.
                                ChannelReservationInformation roomReseInformation = roomStayReseInformation.CloneChannelReservationInformation();

                                if (!string.IsNullOrEmpty(roomType.InvBlockCode))
                                {
                                    roomReseInformation.Comments += "Group reservation: " + roomType.InvBlockCode + " " + roomReseInformation.Comments;
                                }

                                if (roomType.RoomDescription != null && !string.IsNullOrEmpty(roomType.RoomDescription.Name))
                                    roomReseInformation.ChannelRoomTypeName = roomType.RoomDescription.Name;

                                roomReseInformation.ChannelRoomTypeCode = roomType.RoomTypeCode;

                                //Inicializa objeto control diario
                                br = new BuildRateInformation();
                                // The builder starts with its room record; dates and counts are
                                // filled while rates are read.
                                br.Rese = roomReseInformation;
                                
                                int amountRooms = 1;
                                // A missing or non-numeric NumberOfUnits keeps the default of 1.
                                if (!int.TryParse(roomType.NumberOfUnits, out amountRooms)) amountRooms = 1;
                                // Zero or negative unit counts fail with
                                // ChannelReservationsInvalidNumberOfUnits.
                                if (amountRooms < 1)
                                {
                                    rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationsInvalidNumberOfUnits;
                                    throw new Exception("Invalid room type number of units");
                                }
                                    
                                br.RoomCount = amountRooms;

                                // A room type code repeated in one stay makes Add throw, which
                                // ends as ChannelReservationsInvalidData.
                                reseRoomsList.Add(roomType.RoomTypeCode, br);

                                if (roomType.AdditionalDetails != null && roomType.AdditionalDetails.Any())
                                {
                                    try
                                    {
                                        // Room type details are always added as included services;
                                        // a missing DetailDescription throws and is swallowed,
                                        // skipping the remaining details.
                                        foreach (AdditionalDetailType additionalDetailType in roomType.AdditionalDetails)
                                        {
                                            service = new ExternalChannel.Data.ServiceInformation();
                                            service.ChannelServiceCode = additionalDetailType.Code;
                                            service.Quantity = 1;
                                            service.IncludedOnRate = true;
                                            service.PriceAfterTax = null;
                                            service.PriceBeforeTax = null;
                                            service.DaysCount = 1;
                                            FormattedTextTextType ft = (FormattedTextTextType)additionalDetailType.DetailDescription.Items.FirstOrDefault(x => x is FormattedTextTextType);
                                            if (ft != null && !string.IsNullOrEmpty(ft.Value))
                                                service.Comments = "Description: " + ft.Value;

                                            groupservice.Add(service);
                                        }

                                    }
                                    catch
                                    {

                                    }
                                }
                                
                                // The shared list instance is assigned, so later additions also
                                // appear on earlier room records.
                                roomReseInformation.AdditionalsIncluded = groupservice;
                            }
                        }

                        if (roomStay.RoomRates != null)
                        {
                            int amountRooms = 1;
                            if (roomStay.RoomRates.RoomRate != null && roomStay.RoomRates.RoomRate.Length > 0)
                            {
                                // Without room types, one builder per distinct room type code in
                                // the rates is created with a single room.
                                if (!reseRoomsList.Any())
                                {
                                    foreach (var roomRate in roomStay.RoomRates.RoomRate.Select(x => x.RoomTypeCode).Distinct())
                                    {
                                        ChannelReservationInformation roomReseInformation = roomStayReseInformation.CloneChannelReservationInformation();
                                        roomReseInformation.ChannelRoomTypeCode = roomRate;

                                        br = new BuildRateInformation();
                                        br.Rese = roomReseInformation;
                                        br.RoomCount = 1;

                                        reseRoomsList.Add(roomRate, br);
                                    }

                                }

                                // Each room rate is matched to its builder, checked, and spread
                                // over the nights it covers.
                                foreach (RoomStayTypeRoomRatesRoomRate channelRoomRate in roomStay.RoomRates.RoomRate)
                                {
                                    // An unparsable unit count defaults to 1.
                                    if (!int.TryParse(channelRoomRate.NumberOfUnits, out amountRooms)) amountRooms = 1;

                                    if (amountRooms < 1)
                                    {
                                        rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationsInvalidNumberOfUnits;
                                        throw new Exception("Invalid room rate number of units");
                                    }

                                    // A rate for a room type not in this stay fails with
                                    // ChannelReservationsInvalidData.
                                    reseRoomsList.TryGetValue(channelRoomRate.RoomTypeCode, out br);
                                    if (br == null)
                                    {
                                        rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationsInvalidData;
                                        throw new Exception("Invalid room rate data");
                                    }

                                    // The room count is overwritten by each rate's unit count, so
                                    // the last rate of a room type decides how many copies are
                                    // made.
                                    br.RoomCount = amountRooms;
                                    if (amountRooms != br.RoomCount)
                                    {
                                        rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationsInvalidData;
                                        throw new Exception("Invalid room rate data");
                                    }

                                    //Rate plan informed
                                    if (string.IsNullOrEmpty(channelRoomRate.RatePlanCode))
                                    {
                                        // A rate without a plan code fails with
                                        // ChannelInvalidRatePlanInformation.
                                        rese.ErrorCode = ChannelReservationInformation.EError.ChannelInvalidRatePlanInformation;
                                        throw new Exception("Invalid rate plan information");
                                    }

                                    RatesInformation rateInfo = null;
                                    // One RatesInformation per plan code is reused, so several
                                    // periods of one plan collect in its Prices.
                                    br.Rese.Rates.TryGetValue(channelRoomRate.RatePlanCode, out rateInfo);
                                    if (rateInfo == null)
                                    {
                                        rateInfo = new RatesInformation();
                                        br.Rese.Rates.Add(channelRoomRate.RatePlanCode, rateInfo);
                                        rateInfo.ChannelRatePlanCode = channelRoomRate.RatePlanCode;
                                    }                                    

                                    // Turns true once a rate with Total is seen and stays true for
                                    // the later rates of this room rate, changing how its services
                                    // are handled.
                                    bool serviceAlreadyIncludedOnRate = false;
                                    foreach (RateTypeRate channelRate in channelRoomRate.Rates)
                                    {
                                        //Verifica dia a dia se a tarifa e valida nas datas da reservas
                                        try
                                        {
                                            // ExpireDate is exclusive: effective day 1 and expire
                                            // day 4 cover nights 1, 2 and 3.
                                            rateEfectiveDate = channelRate.EffectiveDate.Date;
                                            rateExpireDate = channelRate.ExpireDate.Date.AddDays(-1);

                                            rateMinDate = channelRate.EffectiveDate.Date;
                                            rateMaxDate = channelRate.ExpireDate.Date.AddDays(-1);
                                        }
                                        catch (Exception ex)
                                        {
                                            rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidReservationDate;
                                            rese.ErrorMsg = ex.Message;
                                            throw ex;
                                        }

                                        // The builder span widens to the earliest and latest
                                        // nights seen, starting from the sentinel values in
                                        // BuildRateInformation.
                                        if (rateEfectiveDate.Date < br.MinDate)
                                            br.MinDate = rateEfectiveDate.Date;

                                        if (rateExpireDate.Date > br.MaxDate)
                                            br.MaxDate = rateExpireDate.Date;

                                        // The period must not be reversed and must lie within
                                        // check-in and check-out.
                                        if (rateExpireDate < rateEfectiveDate || rateEfectiveDate < br.Rese.CheckIn.Date || rateEfectiveDate > br.Rese.CheckOut.Date
                                            || rateExpireDate > br.Rese.CheckOut.Date || rateExpireDate < br.Rese.CheckIn.Date)
                                        {
                                            rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidRateDate;
                                            throw new Exception("Invalid rate date");
                                        }

                                        decimal? valueAfterTax = null;
                                        try
                                        {
                                            //Descobre valor da diaria
                                            try
                                            {
                                                // Total is preferred over Base; only a Total marks
                                                // the rate as already including its services.
                                                if (channelRate.Total != null)
                                                {
                                                    valueAfterTax = GetRateAfterTax(rese, channelRate.Total, roomStayTotalAfterTax, roomStayTotalBeforeTax);
                                                    serviceAlreadyIncludedOnRate = true;
                                                }
                                                else if (channelRate.Base != null)
                                                    valueAfterTax = GetRateAfterTax(rese, channelRate.Base, roomStayTotalAfterTax, roomStayTotalBeforeTax);
                                            }
                                            catch (Exception ex)
                                            {
                                                // An error code already set is kept; otherwise the
                                                // price failure is recorded.
                                                if (rese.ErrorCode == ChannelReservationInformation.EError.None)
                                                {
                                                    rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidPriceInformation;
                                                    rese.ErrorMsg = ex.Message;
                                                }

                                                throw ex;
                                            }

                                            //Preenche preco do quarto nas datas do periodo
                                            for (dayAux = rateEfectiveDate; dayAux <= rateExpireDate; dayAux = dayAux.AddDays(1))
                                            {
                                                // One entry per night; overlapping rates repeat a
                                                // night, Add throws, and the stay fails. A null
                                                // amount counts as 0, and ResePriceValue sums the
                                                // nights, e.g. 3 nights at 100 give 300.
                                                br.Rese.ChannelRoomPriceDate.Add(dayAux, valueAfterTax.GetValueOrDefault());
                                                br.Rese.ResePriceValue += valueAfterTax.GetValueOrDefault();
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            // This catch replaces any error code set above with
                                            // ChannelReservationsInvalidData.
                                            rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationsInvalidData;
                                            rese.ErrorMsg = ex.Message;
                                            throw ex;
                                        }

                                        // The period and its nightly price are also kept under the
                                        // rate plan.
                                        PriceDate rateDate = new PriceDate();
                                        rateDate.FromDate = rateEfectiveDate;
                                        rateDate.ToDate = rateExpireDate;
                                        rateDate.Price = valueAfterTax.GetValueOrDefault();
                                        rateInfo.Prices.Add(rateDate);

                                        //Caso no preco existam servicos a descobrir e servico ainda não foi associado a room stay....
                                        if (!serviceAlreadyIncludedOnRate && channelRoomRate.ServiceRPHs != null && channelRoomRate.ServiceRPHs.Any() && reseServicesupByRPH != null && reseServicesupByRPH.Any())
                                        {
                                            //Preenche todos servicos à reserva em qualquer periodo, os servicos poderão ser calculados na importacao da reserva
                                            foreach (ServiceRPHsTypeServiceRPH serviceRateRPH in channelRoomRate.ServiceRPHs)
                                            {
                                                // Services of a rate without Total are attached to
                                                // this room record and removed from the pending set.
                                                service = AssociateReservationService(br.Rese, reseServicesupByRPH, serviceRateRPH.RPH, roomStayTotalAfterTax, roomStayTotalBeforeTax);
                                                reseServicesupByRPH.Remove(serviceRateRPH.RPH);
                                            }
                                        }
                                        else if (serviceAlreadyIncludedOnRate && channelRoomRate.ServiceRPHs != null && channelRoomRate.ServiceRPHs.Any() && reseServicesupByRPH != null && reseServicesupByRPH.Any())
                                        {
                                            // Services of a rate with Total are treated as already
                                            // priced in it: removed from the pending set without
                                            // being attached.
                                            foreach (ServiceRPHsTypeServiceRPH serviceRateRPH in channelRoomRate.ServiceRPHs)
                                            {
                                                reseServicesupByRPH.Remove(serviceRateRPH.RPH);
                                            }
                                        }

                                        //Caso no periodo de estadia existam servicos a descobrir e servico ainda não foi associado a algum roomstay....
                                        if (!allRoomServicesApplied && roomStay.ServiceRPHs != null && reseServicesupByRPH != null && reseServicesupByRPH.Any())
                                        {
                                            //Preenche todos servicos à reserva em qualquer periodo, os servicos poderão ser calculados na importacao da reserva
                                            foreach (ServiceRPHsTypeServiceRPH serviceRPHs in roomStay.ServiceRPHs)
                                            {
                                                // Room-stay-level services are attached to the
                                                // record being priced, then the flag stops a second
                                                // attachment within this stay.
                                                AssociateReservationService(br.Rese, reseServicesupByRPH, serviceRPHs.RPH, roomStayTotalAfterTax, roomStayTotalBeforeTax);
                                                reseServicesupByRPH.Remove(serviceRPHs.RPH);
                                            }

                                            allRoomServicesApplied = true;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // A RoomRates element with no rates fails with
                                // ChannelReservationsInvalidData.
                                rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationsInvalidData;
                                throw new Exception("Invalid room rate data");
                            }
                        }
                        
                        //Cria reservas por quarto
                        foreach (KeyValuePair<string, BuildRateInformation> reseRoomType in reseRoomsList)
                        {
                            dayAux = reseRoomType.Value.MinDate;
                            // Nights are checkout minus check-in, or 1 for a same-day stay; e.g. a
                            // three-night stay needs exactly three priced nights, otherwise the
                            // stay fails.
                            int totalDiarias = (reseRoomType.Value.Rese.CheckOut.Date.Equals(reseRoomType.Value.Rese.CheckIn.Date)) ? 1 : (int)(reseRoomType.Value.Rese.CheckOut.Date - reseRoomType.Value.Rese.CheckIn.Date).TotalDays;

                            //Valida se as datas informadas passaram na verificação, caso algum dia esta sem tarifa o calculo fica incongruente... ou a reserva tem rate inválida ou foi um erro de sistema no calculo de datas
                            if (totalDiarias != reseRoomType.Value.Rese.ChannelRoomPriceDate.Count)
                            {
                                rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidPriceInformation;
                                throw new Exception("Invalid room rate data");
                            }

                            // The builder record is cloned once per room, giving each a copy of
                            // the nightly prices.
                            for (int roomCount = 0 ; roomCount < reseRoomType.Value.RoomCount ; roomCount++)
                            {
                                ChannelReservationInformation roomReservation = reseRoomType.Value.Rese.CloneChannelReservationInformation();
                                // All copies share the builder's service list.
                                roomReservation.Services = reseRoomType.Value.Rese.Services;

                                //Incrementa valor dos servicos calculados antes das diarias
                                foreach (ExternalChannel.Data.ServiceInformation serviceApplied in roomReservation.Services)
                                {
                                    // Services are deducted once per copy, so two rooms sharing
                                    // one service of 20 reduce the remainder by 40 and add 40 to
                                    // the totals.
                                    generalTotalAfterTax -= serviceApplied.PriceAfterTax.GetValueOrDefault();
                                    ratesTotal += serviceApplied.PriceAfterTax.GetValueOrDefault();
                                    servicesTotal += serviceApplied.PriceAfterTax.GetValueOrDefault();
                                }

                                //Desconta do total geral, o valor da diaria do quarto sendo processado
                                generalTotalAfterTax -= roomReservation.ResePriceValue;
                                // The room's nightly sum counts towards the reservation total and
                                // was taken off the remainder just before.
                                ratesTotal += roomReservation.ResePriceValue;
                                
                                // Room codes run "1", "2", and so on across all room stays of the
                                // reservation.
                                roomReservation.ChannelRoomReseCode = (reseList.Count + 1).ToString();
                                reseList.Add(roomReservation);
                                // Records of this stay only, used for the price reconciliation
                                // below.
                                reseReplicate.Add(roomReservation);

                            }


                        }

                        // A remainder left after all rooms of the stay means the nightly prices do
                        // not add up to the stay total.
                        ChannelReservationInformation lastReservationRoomAdjustPrice = null;

                        //If some diff in total price of room stay by room sum>>> adjust in 100 diff last room last date
                        if (generalTotalAfterTax != decimal.Zero)
                        {
                            Dictionary<DateTime, decimal> dailyRatesPrices;
                            // A remainder of at most 0.01 either way, e.g. total 300.00 against
                            // rooms summing 299.99, goes to the last night of the last room by
                            // AdjustLastDayOfReservation.
                            if (Math.Abs(generalTotalAfterTax) <= 0.01M)
                            {
                                lastReservationRoomAdjustPrice = reseReplicate[reseReplicate.Count - 1];
                                AdjustLastDayOfReservation(lastReservationRoomAdjustPrice, generalTotalAfterTax);
                                lastReservationRoomAdjustPrice.AddDailyAdjustComments("Prices adjusted by integration service");
                                lastReservationRoomAdjustPrice.AddWarning(new IntegrationWarning() { Code = ChannelReservationInformation.EError.DailyPricesAdjustedByIntegrationService });

                                ratesTotal += generalTotalAfterTax;
                            }
                            else
                            {
                                // Larger remainders fail when the hotel setting is NotifyError or
                                // the stay total is 0; otherwise nightly prices are rescaled.
                                if (_hotel.ActionWhenPriceReservationError == EActionWhenPriceError.NotifyError || roomStayTotal == 0)
                                {
                                    rese.ErrorCode = ChannelReservationInformation.EError.ChannelInvalidRoomStayPriceInformation;
                                    throw new Exception("Invalid room stay total price information");
                                }
                                else
                                {
                                    // Each night gets the stay total times its share of the priced
                                    // sum, rounded to 2 places; e.g. total 330 over three nights
                                    // of 100 gives 110 each. With all nights at 0 the total is
                                    // split evenly.
                                    decimal adjustTotalValue = 0;
                                    decimal reservationPriceValue = 0;
                                    decimal roomStayPriceValue = reseReplicate.Sum(x => x.ResePriceValue);
                                    int roomStayDays = reseReplicate.Sum(x => x.ChannelRoomPriceDate.Count);

                                    foreach (ChannelReservationInformation rt in reseReplicate)
                                    {
                                        dailyRatesPrices = new Dictionary<DateTime, decimal>();

                                        reservationPriceValue = rt.ResePriceValue;
                                        rt.ResePriceValue = 0;

                                        foreach (KeyValuePair<DateTime, decimal> dailyAmount in rt.ChannelRoomPriceDate)
                                        {
                                            //Diaria percebe valor proporcional ao seu valor na reserva
                                            if (roomStayPriceValue == 0)
                                                rateAfterTax = decimal.Round(roomStayTotal / roomStayDays, 2);
                                            else
                                                rateAfterTax = decimal.Round((roomStayTotal * dailyAmount.Value) / roomStayPriceValue, 2);

                                            // adjustTotalValue sums the new nightly prices across
                                            // all rooms of the stay for the rounding check that
                                            // follows.
                                            adjustTotalValue += rateAfterTax;
                                            dailyRatesPrices.Add(dailyAmount.Key, rateAfterTax);
                                            rt.ResePriceValue += rateAfterTax;

                                            // Only the change per night is added to ratesTotal,
                                            // since the old price was counted when the room was
                                            // built.
                                            rateAfterTax = rateAfterTax - dailyAmount.Value;
                                            ratesTotal += rateAfterTax;
                                        }
                                        // The rebuilt dictionary replaces the room's nightly
                                        // prices.
                                        rt.ChannelRoomPriceDate = dailyRatesPrices;

                                        rt.AddDailyAdjustComments("Prices adjusted by integration service");
                                        rt.AddWarning(new IntegrationWarning() { Code = ChannelReservationInformation.EError.DailyPricesAdjustedByIntegrationService });
                                    }

                                    //Check diff
                                    if (adjustTotalValue + servicesTotal != roomStayTotal)
                                    {
                                        // Rounding leftovers go to the last night; e.g. 100 over
                                        // three equal nights gives 33.33 each, 99.99 in all, so
                                        // 0.01 is added.
                                        generalTotalAfterTax = roomStayTotal - (adjustTotalValue + servicesTotal);
                                        lastReservationRoomAdjustPrice = reseReplicate[reseReplicate.Count - 1];
                                        AdjustLastDayOfReservation(lastReservationRoomAdjustPrice, generalTotalAfterTax);
                                        lastReservationRoomAdjustPrice.AddDailyAdjustComments("Prices adjusted by integration service");
                                        lastReservationRoomAdjustPrice.AddWarning(new IntegrationWarning() { Code = ChannelReservationInformation.EError.DailyPricesAdjustedByIntegrationService });

                                        ratesTotal += generalTotalAfterTax;
                                    }
                                }

                            }
                        }

                        
                    }

                    //Add payment information
                    if (reservationPayments != null && reservationPayments.Any())
                    {
                        // Payments are attached only to the first room record.
                        reseList[0].GeneralReservationPayments = reservationPayments;
                    }

                    //Check if exists general services not applied yet on RoomRate information....
                    if (reseServicesupByRPH.Count > 0)
                    {
                        // Services no room claimed go to the first record's general services,
                        // dated at its check-in, and their after-tax price counts toward the
                        // total.
                        foreach (ExternalChannel.Data.ServiceInformation serviceNotApplied in reseServicesupByRPH.Values)
                        {
                            if (serviceNotApplied.Date == DateTime.MinValue)
                            {
                                //Aply all service to reservation at check in date
                                serviceNotApplied.Date = reseList[0].CheckIn.Date;
                                if (serviceNotApplied.DaysCount == 0)
                                {
                                    serviceNotApplied.DaysCount = 1;
                                }
                            }



                            //Apply the value of service to sum reservation value
                            ratesTotal += serviceNotApplied.PriceAfterTax.GetValueOrDefault();
                        }

                        reseList[0].GeneralServices.AddRange(reseServicesupByRPH.Values);
                    }

                    //Validates the sum of the daily amounts VS total amount of the stay
                    if (rese.ChannelGroupTotalPriceAfterTax != ratesTotal && _hotel.ActionWhenReservationTotalPriceError == EActionWhenTotalPriceError.NotifyError)
                    {
                        // With NotifyError a group total differing from the computed sum fails the
                        // reservation; other settings keep the computed sum.
                        rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidPriceInformation;
                        rese.ErrorMsg = "Invalid total price information";
                        throw new Exception("Invalid total price information");
                    }
                    
                    // Every record carries the computed sum as its group total, with a comment and
                    // warning when it differs from the message total.
                    foreach (ChannelReservationInformation rt in reseList)
                    {
                        rt.ChannelGroupTotalPriceAfterTax = ratesTotal;
                        if (rese.ChannelGroupTotalPriceAfterTax != ratesTotal)
                        {
                            rt.AddTotalAdjustComments("Total price adjusted by integration service ");
                            rt.AddWarning(new IntegrationWarning() { Code = ChannelReservationInformation.EError.TotalPriceAdjustedByIntegrationService });
                        }
                    }

                }
                else
                {
                    // A reservation without room stays fails with
                    // ChannelReservationsInvalidRoomStay.
                    rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationsInvalidRoomStay;
                    rese.ErrorMsg = "Reservation without RoomStay";
                    throw new Exception("Reservation without RoomStay");
                }
            }
            catch (Exception ex)
            {
                // A specific code set before the throw is kept; otherwise the exception text
                // becomes the message under ChannelReservationsInvalidData.
                if (rese.ErrorCode == ChannelReservationInformation.EError.None)
                {
                    rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationsInvalidData;
                    rese.ErrorMsg = ex.Message;
                }

                // Records built so far are discarded so the caller gets only the failing template.
                reseList.Clear();
                reseList.Add(rese);
            }

            return reseList;
        }        
        #endregion


        #region Private Class

        /// <summary>
        /// Per-room-type state while reading rates: the room record, the span of priced nights and
        /// how many identical rooms to create.
        /// </summary>
        private class BuildRateInformation
        {
            public ChannelReservationInformation Rese { get; set; }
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
            public DateTime MaxDate
            {
                get
                {
                    return this._maxDate;
                }
                set
                {
                    this._maxDate = value;
                }
            }
            public int RoomCount { get; set; }
            /// <summary>
            /// Starting at the extreme values lets the first rate set both bounds, since any real
            /// date is smaller than MaxValue and larger than MinValue.
            /// </summary>
            private DateTime _minDate = DateTime.MaxValue;
            private DateTime _maxDate = DateTime.MinValue;
        }

        #endregion
    }
}
