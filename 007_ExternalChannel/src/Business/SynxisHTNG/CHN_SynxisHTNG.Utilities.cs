/*
 * Converts parsed Synxis HTNG message objects into the program's reservation data. It builds the
 * booker, reservation type, guarantee, services, payment and card details, and derives the rate
 * after tax and comment text. Failures in the booker and service builders come back as an out
 * EError with a null result. The payment builder sets its out error but still returns what it
 * built so far, and the card builder rethrows. The last methods work together on per-date
 * occupancy dictionaries: OccupancyPaxCountInformation tags pax counts as paid or free and
 * GuestCountEqual compares them across dates. AnalizeOccupancyPaxFree then zeroes free pax types
 * on zero-priced days, but only when every date has the same counts.
 */
using ExternalChannel.Data;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using ExternalChannelsCommon;
using SynxisHTNGMessages;

namespace ExternalChannel.Business.SynxisHTNG
{
    public abstract partial class CHN_SynxisHTNG : ChannelImportBase
    {
        /// <summary>
        /// Get CustomerInformation from the reservation
        /// </summary>
        /// <param name="profileInfo">Reservation profile</param>
        /// <param name="guestError">[Out] Guest error</param>
        /// <returns>Customer information</returns>
        protected ExternalChannel.Data.CustomerInformation BuildBookerInformation(SynxisHTNGMessages.ProfilesTypeProfileInfo profileInfo, out ExternalChannel.Data.ChannelReservationInformation.EError guestError)
        {
            // Stays null when profileInfo is null, and guestError then remains None, so a null
            // result on its own does not mean the data was rejected.
            ExternalChannel.Data.CustomerInformation channelBooker = null;

            guestError = ChannelReservationInformation.EError.None;

            if (profileInfo != null)
            {
                channelBooker = new ExternalChannel.Data.CustomerInformation();

                // Only the first ContactPerson entry of the company info is read; any further
                // contact persons are ignored.
                if (profileInfo.Profile.CompanyInfo.ContactPerson != null && profileInfo.Profile.CompanyInfo.ContactPerson[0] != null)
                {
                    string[] guestNameInfo = profileInfo.Profile.CompanyInfo.ContactPerson[0].PersonName.GivenName;
                    string guestLast = profileInfo.Profile.CompanyInfo.ContactPerson[0].PersonName.Surname;
                    string[] guestPrefixInfo = profileInfo.Profile.CompanyInfo.ContactPerson[0].PersonName.NamePrefix;
                    ContactPersonTypeTelephone[] guestContactTelephonesInfo = profileInfo.Profile.CompanyInfo.ContactPerson[0].Telephone;
                    EmailType[] guestEmailsInfo = profileInfo.Profile.CompanyInfo.ContactPerson[0].Email;
                    AddressInfoType[] guestAddresssInfo = profileInfo.Profile.CompanyInfo.ContactPerson[0].Address;

                    if (guestNameInfo != null)
                    {
                        // Each given name gets a trailing space, so {"Ana","Maria"} gives "Ana
                        // Maria " and the trailing space is kept in GuestName.
                        foreach (string name in guestNameInfo)
                            channelBooker.GuestName += name + " ";
                    }

                    channelBooker.GuestLastName = !string.IsNullOrEmpty(guestLast) ? guestLast : string.Empty;

                    // With no given names the surname is copied into GuestName, so a contact with
                    // only a surname still passes the final check.
                    if (string.IsNullOrEmpty(channelBooker.GuestName))
                        channelBooker.GuestName = channelBooker.GuestLastName;

                    // Only the first prefix is used when the prefix array is present.
                    if (guestPrefixInfo != null)
                        channelBooker.ChannelNamePrefix = guestPrefixInfo[0];
                    else
                        channelBooker.ChannelNamePrefix = string.Empty;

                    // Only the first telephone number and the first email value are taken.
                    if (guestContactTelephonesInfo != null)
                        channelBooker.Telephone = guestContactTelephonesInfo.ToList().FirstOrDefault().PhoneNumber;

                    if (guestEmailsInfo != null)
                        channelBooker.Email += guestEmailsInfo.ToList().FirstOrDefault().Value;

                    if (guestAddresssInfo != null)
                    {
                        // Address lines from every address accumulate into one string, each
                        // followed by a space. City, postal code, state and country are
                        // overwritten, so for each of these the last address that supplies it
                        // wins.
                        foreach (AddressInfoType guestAddress in guestAddresssInfo)
                        {
                            if (guestAddress.AddressLine != null)
                            {
                                foreach (string line in guestAddress.AddressLine)
                                    channelBooker.Address = channelBooker.Address + line + " ";
                            }

                            if (!string.IsNullOrEmpty(guestAddress.CityName))
                                channelBooker.Location = guestAddress.CityName;

                            if (!string.IsNullOrEmpty(guestAddress.PostalCode))
                                channelBooker.PostalCode = guestAddress.PostalCode;

                            // State holds code and name together; code "CA" with value
                            // "California" gives "CA California".
                            if (guestAddress.StateProv != null && !string.IsNullOrEmpty(guestAddress.StateProv.StateCode))
                                channelBooker.State = guestAddress.StateProv.StateCode + " " + guestAddress.StateProv.Value;

                            if (guestAddress.CountryName != null)
                            {
                                // The country's Value goes to ChannelCountryCode and its Code to
                                // NhCountryCode.
                                channelBooker.ChannelCountryCode = guestAddress.CountryName.Value;
                                channelBooker.NhCountryCode = guestAddress.CountryName.Code;
                            }
                        }
                    }
                }

                // Applies whenever profileInfo exists, including when there was no contact person:
                // both names are then empty, so the booker is dropped and
                // ChannelReservationInvalidGuestData is reported.
                if (string.IsNullOrEmpty(channelBooker.GuestName) || string.IsNullOrEmpty(channelBooker.GuestLastName))
                {
                    guestError = ChannelReservationInformation.EError.ChannelReservationInvalidGuestData;
                    channelBooker = null;
                }
            }

            return channelBooker;
        }

        protected EReseType GetChannelReservationType(HotelReservationsTypeHotelReservation hotelReservation)
        {
            // The initial value is always replaced by one of the three branches below, which read
            // only ResStatus.
            EReseType reseType = new EReseType();

            // BOOK is a booking and MODIFY a modification; any other status is mapped to a
            // cancellation.
            if (hotelReservation.ResStatus == BOOK)
                reseType = EReseType.New;
            else if (hotelReservation.ResStatus == MODIFY)
                reseType = EReseType.Modified;
            else
                reseType = EReseType.Cancelled;

            return reseType;
        }

        protected void GetGuaranteeInformation(GuaranteeType channelGuarantee, ChannelReservationInformation rese)
        {
            // Each field on rese is set only when a non-empty value is found; otherwise whatever
            // rese already holds is left as it is.
            if (!string.IsNullOrEmpty(channelGuarantee.GuaranteeCode))
                rese.ChannelGuaranteeCode = channelGuarantee.GuaranteeCode;

            if (channelGuarantee.GuaranteeDescription != null)
            {
                // Only the first non-null description paragraph is used.
                ParagraphType guaranteeDescription = channelGuarantee.GuaranteeDescription.FirstOrDefault(x => x != null);

                if (guaranteeDescription != null)
                {
                    // A paragraph's Items can hold several element kinds; the first
                    // FormattedTextTextType among them supplies the guarantee name.
                    FormattedTextTextType textInfo = (FormattedTextTextType)guaranteeDescription.Items.FirstOrDefault(x => x is FormattedTextTextType);

                    if (textInfo != null && !string.IsNullOrEmpty(textInfo.Value))
                        rese.ChannelGuaranteeName = textInfo.Value;
                }
            }
        }

        /// <summary>
        /// Getting idiso code to rates and regimens
        /// </summary>
        /// <param name="channelMealPlan">Rate meal plan</param>
        private string GetIdisoRateMealPlan(RatePlanTypeMealsIncluded channelMealPlan)
        {
            // Returns the first meal plan code, or an empty string when the meal plan, its code
            // array, or the array's contents are missing.
            string mealPlan = channelMealPlan != null && channelMealPlan.MealPlanCodes != null && channelMealPlan.MealPlanCodes.Any() ? channelMealPlan.MealPlanCodes[0] : string.Empty;

            return mealPlan;
        }
        
        private string GetServiceComment(CommentTypeComment comment)
        {
            string commentText = string.Empty;

            // Every non-empty formatted text is appended with a leading space; other item kinds
            // are skipped.
            foreach (FormattedTextTextType serviceCommentText in comment.Items.Where(x => x is FormattedTextTextType))
                commentText += !string.IsNullOrEmpty(serviceCommentText.Value) ? " " + serviceCommentText.Value : string.Empty;

            // The comment name is prefixed only when some text was found. Name "Title" with texts
            // "Spa" and "" gives "Title: Spa", and a comment with no text gives an empty string
            // rather than the bare name.
            commentText = !string.IsNullOrEmpty(commentText) ? comment.Name + ":" + commentText : string.Empty;

            return commentText;
        }
        
        /// <summary>
        /// Build a ReservationService from Reservation Service Information
        /// </summary>
        /// <param name="channelService">Reservation service information</param>
        /// <param name="error">[Out] Channel reservation error</param>
        /// <returns>Reservation service</returns>
        private ExternalChannel.Data.ServiceInformation BuildService(SynxisHTNGMessages.ServiceType channelService, out ChannelReservationInformation.EError error)
        {
            // The service is built up field by field and replaced by null if any step throws.
            ExternalChannel.Data.ServiceInformation service = new ExternalChannel.Data.ServiceInformation();
            error = ChannelReservationInformation.EError.None;

            // Any exception in this block discards the service: error becomes
            // ChannelReservationInvalidServiceInformation and null is returned. int.Parse on a
            // non-numeric NumberOfUnits or Quantity is one such exception.
            try
            {
                // Gathers "[age/units]; " for each price line that has NumberOfUnits; it feeds
                // only the comment text.
                string breakfastCount = string.Empty;
                service.RPH = !string.IsNullOrEmpty(channelService.ServiceRPH) ? channelService.ServiceRPH : string.Empty;
                service.ChannelServiceCode = channelService.ID;
                // IncludedOnRate is true only when Inclusive was both sent and true.
                service.IncludedOnRate = channelService.InclusiveSpecified && channelService.Inclusive;

                // Prices are summed only if at least one line has a non-zero base amount.
                // Otherwise only PriceAfterTax is set, to 0, and PriceBeforeTax is not assigned.
                if (channelService.Price != null && channelService.Price.Any(x=>((AmountType)x).Base.AmountBeforeTax > 0 || ((AmountType)x).Base.AmountAfterTax > 0))
                {
                    TotalType totalPrice = new TotalType();
                    // Whether each total is written to the service depends on the Specified flags
                    // of the first price line only.
                    totalPrice.AmountBeforeTaxSpecified = channelService.Price.FirstOrDefault().Base.AmountBeforeTaxSpecified;
                    totalPrice.AmountAfterTaxSpecified = channelService.Price.FirstOrDefault().Base.AmountAfterTaxSpecified;

                    foreach (AmountType amountType in channelService.Price)
                    {
                        // A line with NumberOfUnits is multiplied by its own units, and any other
                        // line by the service Quantity. Base after tax 10 with units "2", plus 5
                        // without units and Quantity "3", gives 10*2 + 5*3 = 35.
                        if (!string.IsNullOrEmpty(amountType.NumberOfUnits))
                        {
                            totalPrice.AmountBeforeTax += amountType.Base.AmountBeforeTax * int.Parse(amountType.NumberOfUnits);
                            totalPrice.AmountAfterTax += amountType.Base.AmountAfterTax * int.Parse(amountType.NumberOfUnits);
                            breakfastCount += "[" + amountType.AgeQualifyingCode + "/" + amountType.NumberOfUnits + "]; ";
                        }
                        else
                        {
                            totalPrice.AmountBeforeTax += amountType.Base.AmountBeforeTax * int.Parse(channelService.Quantity);
                            totalPrice.AmountAfterTax += amountType.Base.AmountAfterTax * int.Parse(channelService.Quantity);
                        }
                    }

                    // Rounds to DecimalPlaces when present, else to 2 places, so 35.456 becomes
                    // 35.46.
                    service.DecimalPlaces = !string.IsNullOrEmpty(totalPrice.DecimalPlaces) ? int.Parse(totalPrice.DecimalPlaces) : 2;

                    if (totalPrice.AmountBeforeTaxSpecified)
                        service.PriceBeforeTax = Math.Round(totalPrice.AmountBeforeTax, service.DecimalPlaces);

                    if (totalPrice.AmountAfterTaxSpecified)
                        service.PriceAfterTax = Math.Round(totalPrice.AmountAfterTax, service.DecimalPlaces);
                }
                else
                {
                    service.PriceAfterTax = 0;
                }

                string description = string.Empty;
                string apply = string.Empty;
                string dates = string.Empty;
                string paxs = string.Empty;
                string quantityStr = string.Empty;
                quantityStr = channelService.Quantity;
                // Quantity and DaysCount on the result are fixed at 1; the channel quantity only
                // appears as text in the comments.
                service.Quantity = 1;
                service.DaysCount = 1;
                // Holds the enum name of ServicePricingType when it was sent.
                apply = channelService.ServicePricingTypeSpecified ? channelService.ServicePricingType.ToString() : string.Empty;
                string title = string.Empty;

                if(channelService.ServiceDetails.Comments != null && channelService.ServiceDetails.Comments.Length > 0)
                {
                    string descriptionText = string.Empty;

                    // Only comments named Description, Title or Category feed the description.
                    // Each becomes "Name: text" through GetServiceComment, and they are joined
                    // with spaces.
                    foreach (CommentTypeComment serviceComment in channelService.ServiceDetails.Comments.Where(x => x.Name == "Description" || x.Name == "Title" || x.Name == "Category"))
                    {
                        descriptionText = GetServiceComment(serviceComment);
                        description += !string.IsNullOrEmpty(descriptionText) ? " " + descriptionText : string.Empty;
                    }
                }

                // The span's Start becomes the service date. Start and End are written with the
                // invariant culture so the comment text does not depend on the server locale.
                if ((DateTimeSpanType)channelService.ServiceDetails.TimeSpan != null)
                {
                    service.Date = ((DateTimeSpanType)channelService.ServiceDetails.TimeSpan).Start;
                    dates = ((DateTimeSpanType)channelService.ServiceDetails.TimeSpan).Start.ToString(CultureInfo.InvariantCulture) + " - " + ((DateTimeSpanType)channelService.ServiceDetails.TimeSpan).End.ToString(CultureInfo.InvariantCulture);
                }

                int tryAgeCode = 0;

                if (channelService.ServiceDetails.GuestCounts != null && channelService.ServiceDetails.GuestCounts.GuestCount != null && channelService.ServiceDetails.GuestCounts.GuestCount.Any())
                {
                    int adults = 0;

                    foreach (GuestCountTypeGuestCount guest in channelService.ServiceDetails.GuestCounts.GuestCount.Where(x => x.AgeQualifyingCode == AdultCode))
                    {
                        tryAgeCode = 1;
                        // TryParse sets tryAgeCode to 0 when Count is not a number, so such an
                        // entry adds nothing to the total.
                        int.TryParse(guest.Count, out tryAgeCode);
                        adults += tryAgeCode;
                    }

                    int childs = 0;

                    foreach (GuestCountTypeGuestCount guest in channelService.ServiceDetails.GuestCounts.GuestCount.Where(x => x.AgeQualifyingCode == ChildCode))
                    {
                        tryAgeCode = 1;
                        int.TryParse(guest.Count, out tryAgeCode);
                        childs += tryAgeCode;
                    }

                    // Zero counts are left out; 2 adults and no children give "2 Adults" after
                    // Trim.
                    paxs = (adults > 0 ? adults + " Adults " : string.Empty) + (childs > 0 ? " " + childs + " Childs" : string.Empty);
                    paxs = paxs.Trim();
                }

                //Build the service comments
                List<string> serviceComments = new List<string>();
                // The order of entries here is the order they appear in Comments; empty entries
                // are dropped and the rest trimmed when joined.
                serviceComments.Add(description);
                //Template: Quantity: 1
                serviceComments.Add(!string.IsNullOrEmpty(quantityStr) ? "Quantity: " + quantityStr : string.Empty);
                //Template: Apply: Per Stay Per Unit
                serviceComments.Add(!string.IsNullOrEmpty(apply) ? "Apply: " + apply : string.Empty);
                //Template: Dates: Start - End
                serviceComments.Add(!string.IsNullOrEmpty(dates) ? "Dates: " + dates : string.Empty);
                //Template: Guests: # Adults # Childs
                serviceComments.Add(!string.IsNullOrEmpty(paxs) ? "Guests: " + paxs : string.Empty);
                //Template: 
                // Breakfast[Age/Nump]: [1/2]; [2/3];
                serviceComments.Add(!string.IsNullOrEmpty(breakfastCount) ? "Breakfast[Age/Num]: " + breakfastCount : string.Empty);
            
                //Join all service comments
                service.Comments = string.Join(" ", serviceComments.Where(x => !string.IsNullOrEmpty(x)).Select(x => x.Trim()));
            }
            catch (Exception)
            {
                error = ChannelReservationInformation.EError.ChannelReservationInvalidServiceInformation;
                service = null;
            }

            return service;
        }

        /// <summary>
        /// Builds a payment information
        /// </summary>
        /// <param name="depositInfo">Channel payment information</param>
        /// <param name="paymentError">[Out] Channel payment error</param>
        /// <returns>Reservation payment</returns>
        protected virtual ExternalChannel.Data.ReservationPayment BuildReservationPayments(RequiredPaymentsTypeGuaranteePayment depositInfo, out ChannelReservationInformation.EError paymentError)
        {
            paymentError = ChannelReservationInformation.EError.None;
            ExternalChannel.Data.ReservationPayment reservationPayment = null;
            
            // On an exception, for example when AmountPercent is null, paymentError is set to
            // ChannelReservationInvalidServiceInformation. The partly filled reservationPayment is
            // still returned, not null.
            try
            {
                reservationPayment = new ExternalChannel.Data.ReservationPayment();
                reservationPayment.PaymentValue = depositInfo.AmountPercent.Amount;
                reservationPayment.ChannelCurrency = depositInfo.AmountPercent.CurrencyCode;

                // Payment kinds are tried in a fixed order: direct bill, then voucher, then card.
                // When several are accepted, only the first kind found in that order is used, and
                // only its first item.
                if (depositInfo.AcceptedPayments != null && depositInfo.AcceptedPayments.Any(x=>x.Item != null))
                {
                    if (depositInfo.AcceptedPayments.Any(x => x.Item != null && x.Item is DirectBillType))
                    {
                        reservationPayment.ChannelPaymentType = "DirectBill";
                        reservationPayment.PaymentType = EPaymentType.DirectBill;
                        // The direct bill ID becomes the payment reference; for vouchers the
                        // SeriesCode plays that role.
                        reservationPayment.ChannelPaymentReference = ((DirectBillType)depositInfo.AcceptedPayments.FirstOrDefault(x => x.Item != null && x.Item is DirectBillType).Item).DirectBill_ID;
                    }
                    else if (depositInfo.AcceptedPayments.Any(x => x.Item != null && x.Item is PaymentFormTypeVoucher))
                    {
                        reservationPayment.ChannelPaymentType = "Voucher";
                        reservationPayment.PaymentType = EPaymentType.Voucher;
                        reservationPayment.ChannelPaymentReference = ((PaymentFormTypeVoucher)depositInfo.AcceptedPayments.FirstOrDefault(x => x.Item != null && x.Item is PaymentFormTypeVoucher).Item).SeriesCode;
                    }
                    else if (depositInfo.AcceptedPayments.Any(x => x.Item != null && x.Item is PaymentCardType))
                    {
                        reservationPayment.ChannelPaymentType = "PaymentCard";
                        reservationPayment.PaymentType = EPaymentType.PaymentCard;

                        PaymentCardType channelCreditCard = (PaymentCardType)depositInfo.AcceptedPayments.FirstOrDefault(x => x.Item != null && x.Item is PaymentCardType).Item;

                        // Card details are built only when both card code and number are present;
                        // otherwise the payment stays typed as PaymentCard with no card
                        // information.
                        if (!string.IsNullOrEmpty(channelCreditCard.CardCode) && !string.IsNullOrEmpty(channelCreditCard.CardNumber))
                            reservationPayment.CreditCardInformation = BuildCreditCardInformation(channelCreditCard);
                    }
                }
            }
            catch
            {
                paymentError = ChannelReservationInformation.EError.ChannelReservationInvalidServiceInformation;
            }

            return reservationPayment;
        }
        /// <summary>
        /// Build a building credit card
        /// </summary>
        /// <param name="channelCreditCard">Channel credit card</param>
        /// <returns>Building credit card</returns>
        protected ExternalChannel.Data.CreditCardInformation BuildCreditCardInformation(PaymentCardType channelCreditCard)
        {
            ExternalChannel.Data.CreditCardInformation creditCard = new ExternalChannel.Data.CreditCardInformation();

            try
            {
                creditCard.ChannelCreditCardCode = channelCreditCard.CardCode;

                creditCard.CreditCardNumber = channelCreditCard.CardNumber;

                // An empty number throws, and the outer catch rethrows it to the caller.
                // BuildReservationPayments checks the number first, so this throw does not happen
                // through that path.
                if (string.IsNullOrEmpty(channelCreditCard.CardNumber))
                    throw new Exception("Invalid credit card information");
                
                creditCard.CreditCardName = channelCreditCard.CardHolderName;
                creditCard.CreditCardCvc = channelCreditCard.SeriesCode;

                try
                {
                    // ExpireDate is read as MMYY. "0226" gives month 2 of year 2026; the date is
                    // set to the first of that month, moved on one month and back one day, giving
                    // the last day of February of that year.
                    int monthCc = int.Parse(channelCreditCard.ExpireDate.Substring(0, 2));
                    int yearCc = 2000 + int.Parse(channelCreditCard.ExpireDate.Substring(2, 2));
                    DateTime expDateCc = new DateTime(yearCc, monthCc, 1);
                    expDateCc = expDateCc.AddMonths(1);
                    expDateCc = expDateCc.AddDays(-1);
                    creditCard.CreditCardExpirationDate = expDateCc.Date;
                }
                catch (Exception)
                {
                    // A short or malformed expiry leaves the date null instead of rejecting the
                    // whole card.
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

        private decimal? GetRateAfterTax(ChannelReservationInformation channelReservationInformation, TotalType priceInformation, decimal? roomStayAfterTax, decimal? roomStayBeforeTax)
        {
            decimal? rateAfterTax = null;
            // The scale defaults to 2 decimal places when the message gives none.
            int decimalPlaces = !string.IsNullOrEmpty(priceInformation.DecimalPlaces) ? int.Parse(priceInformation.DecimalPlaces) : 2;

            // Under after-tax pricing, AmountAfterTax is used when specified. Otherwise the
            // before-tax amount (or 0) plus the tax amount, when specified, is used; taxes are
            // added only in that fallback.
            if (GeneralPriceType == EPriceType.AfterTax)
                rateAfterTax = (priceInformation.AmountAfterTaxSpecified ? priceInformation.AmountAfterTax : (priceInformation.AmountBeforeTaxSpecified ? priceInformation.AmountBeforeTax : 0) + ((priceInformation.Taxes != null && priceInformation.Taxes.AmountSpecified) ? priceInformation.Taxes.Amount : 0));

            // Replaces the value above whenever the before-tax amount and both stay totals exist,
            // scaling it by the stay's after/before ratio. A stay of 220/200 and a rate of 100
            // before tax give 220*100/200 = 110. A zero roomStayBeforeTax makes the division throw
            // DivideByZeroException.
            if (priceInformation.AmountBeforeTaxSpecified && roomStayAfterTax.HasValue && roomStayBeforeTax.HasValue)
                rateAfterTax = decimal.Round((roomStayAfterTax.Value * priceInformation.AmountBeforeTax) / roomStayBeforeTax.Value, decimalPlaces);

            return rateAfterTax;
        }

        private string GetSpecificComment(CommentTypeComment comment)
        {
            string commentText = string.Empty;

            //Get different comments types
            if (comment.Name == "ARRIVAL_INFO")
                commentText = "Arrival information: ";
            else if (comment.Name == "SERVICE")
                commentText = "Services: ";

            //Get comment text
            commentText += string.Join(" ", comment.Items.Where(x => x is FormattedTextTextType && !string.IsNullOrEmpty(((FormattedTextTextType)x).Value)).Select(x => ((FormattedTextTextType)x).Value.Trim()));

            // Wraps the result of ParseMessageBy on the comment text between the begin and end
            // deposit marker strings. This is the exact text that is removed below.
            string depositCommentText = BeginDepositStrOnDepositComments + " " + ParseMessageBy(commentText, BeginDepositStrOnDepositComments, EndDepositStrOnDepositComments) + " " + EndDepositStrOnDepositComments;

            // Under the NoInfo setting the deposit text is removed from the comment's own
            // FormattedTextTextType items, changing the message objects themselves, and then from
            // the returned text.
            if (!string.IsNullOrEmpty(depositCommentText) && _hotel.UsePaymentInformationInComments == EUsePaymentInformationInComments.NoInfo)
            {
                foreach (object paymentInfo in comment.Items)
                {
                    if (paymentInfo is FormattedTextTextType && ((FormattedTextTextType)paymentInfo).Value != null && ((FormattedTextTextType)paymentInfo).Value.Contains(depositCommentText))
                        ((FormattedTextTextType)paymentInfo).Value = ((FormattedTextTextType)paymentInfo).Value.Replace(depositCommentText, "");
                }
            }

            if (!string.IsNullOrEmpty(depositCommentText) && _hotel.UsePaymentInformationInComments == EUsePaymentInformationInComments.NoInfo)
                commentText = commentText.Replace(depositCommentText, "").Trim();

            return commentText;
        }

        /// <summary>
        /// Create a occupancy information with paxs count and an occupancy valid.
        /// </summary>
        /// <param name="occPriceByType">Occupancy information by reservation</param>
        /// <param name="occPriceByTypeNew">[Out] Occupancy information with pax > 0</param>
        /// <returns>Occupancy information by pax type</returns>
        protected Dictionary<string, int> OccupancyPaxCountInformation(Dictionary<string, ChannelOccupancyPrice> occPriceByType, out Dictionary<string, ChannelOccupancyPrice> occPriceByTypeNew)
        {
            Dictionary<string, int> paxCount = new Dictionary<string, int>();

            foreach (KeyValuePair<string, ChannelOccupancyPrice> item in occPriceByType)
            {
                // Each key gets "|P" when its effective price (PriceAdjusted if present, else
                // Price) is above 0, else "|F". Key "A|2" priced 0 becomes "A|2|F" with its
                // PaxQuantity, or 0 when that is null.
                paxCount.Add((item.Value.PriceAdjusted.HasValue ? item.Value.PriceAdjusted.Value : item.Value.Price) > 0 ? item.Key.ToString()+"|P" : item.Key.ToString()+"|F", item.Value.PaxQuantity.GetValueOrDefault());
            }

            occPriceByTypeNew = new Dictionary<string, ChannelOccupancyPrice>();

            // The out dictionary keeps only paid entries, holding the same ChannelOccupancyPrice
            // objects as the input.
            foreach (KeyValuePair<string, ChannelOccupancyPrice> item in occPriceByType.Where(x => (x.Value.PriceAdjusted.HasValue ? x.Value.PriceAdjusted.Value : x.Value.Price) > 0))
            {
                occPriceByTypeNew.Add(item.Key, item.Value);
            }

            return paxCount;
        }

        protected string[] GetOccupancyKeyInfo(string guestCountInfo)
        {
            //Key: AgeType|AgeQuantity
            //Part1: AgeType can be A (adult) or C (child)
            //Part2: AgeQuantity it's how much Age types has the occupation but it doesn't have to be valid
            //Part3: P = paid rate, F = free rate
            string[] guestCount = new string[3];
            // The key needs at least two parts or the indexing throws. A missing third part
            // defaults to paid, so "C|1" gives ["C","1","P"] and "C|1|F" gives ["C","1","F"].
            string[] splitedCount = guestCountInfo.Split('|');
            guestCount[0] = splitedCount[0];
            guestCount[1] = splitedCount[1];
            guestCount[2] = "P"; //Default
            if (splitedCount.Count()>2)
                guestCount[2] = splitedCount[2];

            return guestCount;
        }
        protected Dictionary<string, ChannelOccupancyPrice> GetChannelOccupancyPriceByPaxTypeForPriceZero(Dictionary<string, int> paxCount, Dictionary<string, ChannelOccupancyPrice> occPriceByType)
        {
            // This local dictionary is never filled; the method changes and returns the
            // occPriceByType passed in, not a copy.
            Dictionary<string, ChannelOccupancyPrice> occPriceByTypeNew = new Dictionary<string, ChannelOccupancyPrice>();

            foreach (KeyValuePair<string, int> item in paxCount)
            {
                string[] guestCount = GetOccupancyKeyInfo(item.Key);

                string AgeType = guestCount[0] + "|" + guestCount[1];
                string FreeOrPaidType = guestCount[2];

                // "C|1|F" looks up "C|1" and sets that entry's PaxQuantity to 0; paid keys and
                // keys absent from occPriceByType are left unchanged.
                if (FreeOrPaidType == "F" && occPriceByType.ContainsKey(AgeType))
                {
                    occPriceByType[AgeType].PaxQuantity = 0;
                }
            }

            return occPriceByType; 
        }
        protected bool GuestCountEqual(Dictionary<string, int> paxInfo, Dictionary<string, int> paxInfo1)
        {
            bool paxCountEqual = true;

            // A null dictionary counts as size 0. In this file the callers always pass two
            // non-null dictionaries.
            int iCount0 = paxInfo ==null ? 0 : paxInfo.Count;
            int iCount1 = paxInfo1 == null ? 0 : paxInfo1.Count;
            if (iCount0 != iCount1)
                paxCountEqual = false;

            if (paxCountEqual)
            {
                // Equal sizes plus every key of paxInfo found in paxInfo1 with the same value
                // means the two match exactly; the loop stops at the first difference.
                foreach (var paxInfoItem in paxInfo)
                {
                    if (!paxInfo1.ContainsKey(paxInfoItem.Key))
                        paxCountEqual = false;
                    else
                        if (paxInfo1[paxInfoItem.Key] != paxInfoItem.Value)
                        paxCountEqual = false;
                    if (!paxCountEqual) break;
                }
            }
            return paxCountEqual;
        }
        protected void AnalizeOccupancyPaxFree(ChannelReservationInformation rese)
        {
            // Anylize OccupancyPax Free
            Dictionary<string, int> paxInfo = null;
            Dictionary<string, int> paxInfo1 = null;
            Dictionary<string, ChannelOccupancyPrice> occPriceByType = null;
            //Creo-Transftomo diccionario con información de Pax analizada
            Dictionary<DateTime, Dictionary<string, ChannelOccupancyPrice>> occPriceByTypeOut = new Dictionary<DateTime, Dictionary<string, ChannelOccupancyPrice>>();
            // Check afterwards PaxCount. If all PaxCount are equal We Can Analize
            bool bPaxAnalizeCommon = true;

            // Each date gets its tagged pax counts and a paid-only dictionary. The first date's
            // counts become the reference, and any later date that differs from it blocks the
            // analysis.
            foreach (KeyValuePair<DateTime, Dictionary<string, ChannelOccupancyPrice>> item in rese.ChannelOccupancyPriceDate)
            {
                paxInfo1 = OccupancyPaxCountInformation(item.Value, out occPriceByType);
                occPriceByTypeOut.Add(item.Key, occPriceByType);
                if (paxInfo != null)
                {
                    if (!GuestCountEqual(paxInfo, paxInfo1)) bPaxAnalizeCommon = false;
                }
                else
                    paxInfo = paxInfo1;
            }
            // When any date differs, rese is left unchanged. With no dates at all, paxInfo stays
            // null and GuestCount is set to null.
            if (bPaxAnalizeCommon)
            {
                // We Analize if we mach price == 0. If mach change the pax to zero tom this day
                foreach (KeyValuePair<DateTime, decimal> item in rese.ChannelRoomPriceDate.Where(x => x.Value == 0))
                {
                    // Zero-priced days get their full occupancy dictionary back with free types'
                    // pax set to 0, while other days keep the paid-only dictionaries. Every
                    // zero-price date must also be a key of ChannelOccupancyPriceDate, or the
                    // lookup throws KeyNotFoundException.
                    occPriceByTypeOut[item.Key] = GetChannelOccupancyPriceByPaxTypeForPriceZero(paxInfo, rese.ChannelOccupancyPriceDate[item.Key]);
                }
                rese.ChannelOccupancyPriceDate = occPriceByTypeOut;
                // GuestCount receives the reference counts, whose keys carry the "|P" or "|F"
                // suffix.
                rese.GuestCount = paxInfo;
            }
        }
    }
}
