/*
 * Turns one channel reservation into a room reservation request for the PMS, choosing each field
 * from the hotel's integration settings, the subchannel, the tax mapping or the reservation
 * itself, in that order of preference as each block defines. GetRoomInformation builds the request
 * and calls GetNHServiceInformation for each extra service and GetNHDepositPaymentsList for the
 * payments. The input reservation is changed along the way: special requests and services get
 * flags, comment text is added, rate plans may be raised, invoice payments are appended and
 * payment identifiers are assigned. A second call on the same reservation object therefore starts
 * from the changed state.
 */
using ExternalChannel.Data;
using ExternalChannelsCommon;
using GalreNex;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ExternalChannel.Business
{
    public abstract partial class ChannelImportBase
        : ChannelBase
    {
        /// <summary>
        /// Fills the request in steps: occupancy and dates, special requests, company, contact,
        /// codes, services and meal plan, comments, daily prices, references, payments and deposit,
        /// taxes, price fixing, invoice and attention codes, payments and warnings. Comment text is
        /// added to the reservation before GetNHReservationComments reads it, so those steps must
        /// keep their order.
        /// </summary>
        protected virtual DralaTec.RqRoomReservation GetRoomInformation(Data.ChannelReservationInformation rese)
        {
            DralaTec.RqRoomReservation reservation = new DralaTec.RqRoomReservation();
            reservation.Adults = rese.NumAdults;
            reservation.Childs = rese.NumChilds;
            reservation.Babies = rese.NumBabies;
            reservation.ChildsFree = rese.NumChildsFree;
            reservation.AdultsFree = rese.NumAdultsFree;
            reservation.MarketOriginCode = rese.NhMarketOriginCode;
            reservation.MarketSegmentCode = rese.NhMarketSegmentCode;
            reservation.Available = "111";//Tipo Reserva - Tentativa
            // Ages are sent only when at least one child age exists; otherwise the field keeps its
            // default.
            if (rese.ChildAges != null && rese.ChildAges.Count > 0)
                reservation.Ages = rese.ChildAges.ToArray();
            reservation.CheckIn = rese.CheckIn.ToUtcDateTime();
            reservation.CheckOut = rese.CheckOut.ToUtcDateTime();
            // Up to three special requests with a request code fill the three requirement codes,
            // and each one used gets PMSIntegrated set. Codes 2 and 3 skip requests already
            // flagged, so the same request is never used twice. Code 1 takes the first coded
            // request whether or not it was flagged before, so on a repeated call only code 1 may
            // be filled.
            if (rese.SpecialRequests != null
                && rese.SpecialRequests.Any(x => !string.IsNullOrEmpty(x.NhRequestCode))
                )
            {
                SpecialRequestInformation specReq = rese.SpecialRequests.First(x => !string.IsNullOrEmpty(x.NhRequestCode));
                reservation.RoomRequirementCode1 = specReq.NhRequestCode;
                specReq.PMSIntegrated = true;
                specReq = rese.SpecialRequests.FirstOrDefault(x => !string.IsNullOrEmpty(x.NhRequestCode) && !x.PMSIntegrated);
                if (specReq != null)
                {
                    reservation.RoomRequirementCode2 = specReq.NhRequestCode;
                    specReq.PMSIntegrated = true;
                }
                specReq = rese.SpecialRequests.FirstOrDefault(x => !string.IsNullOrEmpty(x.NhRequestCode) && !x.PMSIntegrated);
                if (specReq != null)
                {
                    reservation.RoomRequirementCode3 = specReq.NhRequestCode;
                    specReq.PMSIntegrated = true;
                }
            }
            //Company/Middleman
            if (rese.ChannelAgency != null
                && (_hotel.TravelAgencyIntegrationType == EBookingTravelAgencyIntegrationType.UseMiddlemanCompany)
                )
            {
                reservation.CompanyMiddleman = GetMiddlemanCompany(rese.ChannelAgency);
            }
            if (rese.ChannelCompany != null
                && (_hotel.CompanyIntegrationType == EBookingCompanyIntegrationType.AsMiddlemanCompany)
                )
            {
                reservation.CompanyMiddleman = GetMiddlemanCompany(rese.ChannelCompany);
            }
            //Guest/ReservationContact
            if (rese.ReservationContact != null)
            {
                reservation.Contact = new DralaTec.ReservationContact();
                List<string> nameParts = new List<string>();
                if (!string.IsNullOrEmpty(rese.ReservationContact.GuestName))
                    nameParts.Add(rese.ReservationContact.GuestName);
                if (!string.IsNullOrEmpty(rese.ReservationContact.GuestLastName))
                    nameParts.Add(rese.ReservationContact.GuestLastName);
                if (nameParts.Any())
                    reservation.Contact.Name = string.Join(" ", nameParts);
                List<string> phoneParts = new List<string>();
                if (!string.IsNullOrEmpty(rese.ReservationContact.Telephone))
                    phoneParts.Add(rese.ReservationContact.Telephone);
                if (!string.IsNullOrEmpty(rese.ReservationContact.CellPhone))
                    phoneParts.Add(rese.ReservationContact.CellPhone);
                if (phoneParts.Any())
                    reservation.Contact.Phone = string.Join("; ", phoneParts);
                reservation.Contact.Email = rese.ReservationContact.Email;
            }
            reservation.EntityCode = rese.NhEntityCode;
            reservation.OperatorCode = rese.NhOperatorCode;
            reservation.PriceRateCode = rese.NhPriceRateCode;
            //Garantia é melhor deixar null mesmo quando não vem. Senão ele bloqueia a cobrança da cortesia na NH
            if (!string.IsNullOrEmpty(rese.NhGuarenteeCode))
            {
                // A guarantee code that does not parse as a long is dropped silently, and
                // GuaranteeCode stays unset.
                long guaran = 0;
                if (long.TryParse(rese.NhGuarenteeCode, out guaran))
                    reservation.GuaranteeCode = guaran;
            }
            reservation.RoomType = rese.NhRoomTypeCode;
            //Additionals uses RateExtra
            if (rese.AdditionalsIncluded != null && rese.AdditionalsIncluded.Any()
                && (_hotel.UseAdditionals == EUseAdditionals.AsIncludedServices)
                )
            {
                rese.AddIncludeComments(string.Join(", ", rese.AdditionalsIncluded.Where(x => x.IncludedOnRate).Select(x => x.AdditionalIncludeOnRateDescription(MailDateFormat))));
            }
            //Services are sent as finals services - using UseServices
            List<DralaTec.AdditionalService> newServices = new List<DralaTec.AdditionalService>();
            // Keeps the highest meal plan found among the services. Each meal plan value is read
            // as a character and parsed as a digit, so every value must be a digit character for
            // short.Parse to succeed.
            PMSRatePlans? reservationMealPlan = null;
            if (rese.Services != null && rese.Services.Any())
            {
                foreach (var service in rese.Services)
                {
                    // For example, if the running maximum is unset (compared as "0") and the
                    // service plan is the character '2', then 2 > 0 and the plan becomes '2'. A
                    // later '1' is then ignored.
                    if (service.NhReservationMealPlan != null && short.Parse(((char)service.NhReservationMealPlan.Value).ToString()) > short.Parse(reservationMealPlan.HasValue ? ((char)reservationMealPlan.Value).ToString() : "0"))
                        reservationMealPlan = service.NhReservationMealPlan;
                    // A priced meal-plan service that is not yet on the rate has its value folded
                    // into the rate and is then flagged. The flag keeps the next check from also
                    // sending it as a separate service.
                    if (!service.IncludedOnRate && ((service.PriceAfterTax > 0 && service.NhReservationMealPlan != null))
                        )
                    {
                        IncludeServiceValueOnRate(rese, service);
                        service.IncludedOnRate = true;
                    }
                    // Only new service schema
                    if ((!service.IncludedOnRate && service.NhReservationMealPlan == null))
                    {
                        newServices.Add(GetNHServiceInformation(service));
                        continue;
                    }
                }
                // This runs after the loop, so the comment also lists services flagged inside it.
                rese.AddServicesComments(string.Join(", ", rese.Services.Where(x => x.IncludedOnRate).Select(x => x.ServiceIncludeOnRateDescription(MailDateFormat))));
                if (reservationMealPlan != null)
                {
                    foreach (var rateInformation in rese.Rates.Values)
                    {
                        // Each rate is raised to the service meal plan only when it is higher, and
                        // never lowered. For example, rate plan '1' with a service plan '3'
                        // becomes '3', its code becomes "3" and its name becomes the enum member
                        // name. Rates is read without a null check here.
                        if (short.Parse(reservationMealPlan.HasValue ? ((char)reservationMealPlan.Value).ToString() : "0") > short.Parse(((char)rateInformation.NHRatePlan).ToString()))
                        {
                            rateInformation.NHRatePlan = reservationMealPlan.Value;
                            rateInformation.NhRatePlanCode = ((char)rateInformation.NHRatePlan).ToString();
                            rateInformation.NhRatePlanName = rateInformation.NHRatePlan.ToString();
                        }
                    }
                }
            }
            // These two calls add their text to the reservation before the next line collects all
            // comments, so they must stay above it.
            GetCreditCardInformationAsComments(rese);
            GetOccupancyPriceAsComments(rese);
            reservation.Comments = GetNHReservationComments(rese);
            // Keeps only the text before the first comma. For example, "BAR,STD" becomes "BAR". A
            // comma at position 0 leaves the string whole, and NhRatePlanCode must not be null for
            // IndexOf to work.
            string ratePlanCode = rese.NhRatePlanCode;
            int commaIndex = ratePlanCode.IndexOf(',');
            if (commaIndex > 0) ratePlanCode = ratePlanCode.Substring(0, commaIndex);
            reservation.RatePlan = ratePlanCode;
            decimal totalPrice = 0;
            DateTime lastUpdateDate = DateTime.MinValue;
            // With the per-guest-type breakdown, one price row is sent per occupancy entry with a
            // positive pax quantity. Otherwise one row per day is sent. Either way, TotalPrice is
            // the sum of the rows sent.
            if (rese.ChannelOccupancyPriceDate != null && rese.ChannelOccupancyPriceDate.Any()
                && _hotel.UseOccupancyBreakdown == EUseOccupancyBreakdown.FixPriceByPaxType)
            {
                var pricesList = new List<DralaTec.RqDayPriceByGuestType>();
                DralaTec.RqDayPriceByGuestType rqDayPriceByGuestType = null;
                foreach (var occupancyPriceDate in rese.ChannelOccupancyPriceDate.Values)
                {
                    foreach (var occupancyPrice in occupancyPriceDate.Values.Where(x => x.PaxQuantity > 0))
                    {
                        rqDayPriceByGuestType = new DralaTec.RqDayPriceByGuestType();
                        pricesList.Add(rqDayPriceByGuestType);
                        rqDayPriceByGuestType.Date = occupancyPrice.Date.Date;
                        // An adjusted price, when present, replaces the channel price in both the
                        // row and the total. For example, Price 100 with PriceAdjusted 90 adds 90.
                        rqDayPriceByGuestType.PriceDay = occupancyPrice.PriceAdjusted ?? occupancyPrice.Price;
                        // Entries are already filtered to PaxQuantity > 0, so the default of zero
                        // is never used here.
                        rqDayPriceByGuestType.PaxNumber = occupancyPrice.PaxQuantity.GetValueOrDefault();
                        rqDayPriceByGuestType.PricePaxTypeCode = occupancyPrice.NHPricePaxTypeCode;
                        totalPrice += rqDayPriceByGuestType.PriceDay;
                    }
                }
                reservation.DailyPricesByGuestType = pricesList.ToArray();
                reservation.FixReservationPrice = "6";//6 - True Fixed price (New system logic only, it uses no tax over it)
            }
            else
            {
                var pricesList = new List<DralaTec.RqDayPrice>();
                DralaTec.RqDayPrice rqDayPrice = null;
                // Each entry's key is the day and its value is that day's price. The dictionary is
                // read without a null check.
                foreach (var priceDate in rese.ChannelRoomPriceDate)
                {
                    rqDayPrice = new DralaTec.RqDayPrice();
                    rqDayPrice.Date = priceDate.Key.Date;
                    rqDayPrice.PriceDay = priceDate.Value;
                    totalPrice += priceDate.Value;
                    pricesList.Add(rqDayPrice);
                }
                reservation.DailyPrices = pricesList.ToArray();
            }
            reservation.TotalPrice = totalPrice;
            reservation.CurrencyCode = rese.NhCurrencyCode;
            reservation.Voucher = rese.PMSVoucher;
            if (_hotel.BookingOfferIntegrationType == EBookingOfferIntegrationType.PromoCode
                && !string.IsNullOrEmpty(rese.PMSReservationOffer)
                && !string.IsNullOrEmpty(rese.NhEntityCode)
                )
                reservation.EntityOffer = rese.PMSReservationOffer;
            // With reference type None, no Reference is sent. PromoCode with an empty offer and
            // ItineraryCode with no itinerary also leave Reference empty.
            if (_hotel.BookingPMSReferenceType != EBookingPMSReferenceType.None)
            {
                // Some hotels (e.g. PMSes that repeat PK codes wo segregation) requires to create bookings wo ANY references to avoid duplicate references depeding on how the channel provide IDs (e.g. use reference type 5 wo IDS from channel)
                // (this leads endpoint to error response)
                if (_hotel.BookingPMSReferenceType == EBookingPMSReferenceType.ChannelCode)
                    reservation.Reference = rese.ChannelReseCode;
                else if (_hotel.BookingPMSReferenceType == EBookingPMSReferenceType.OriginalCode)
                    reservation.Reference = !string.IsNullOrEmpty(rese.ExtranetID) ? rese.ExtranetID : rese.ChannelReseCode;
                else if (_hotel.BookingPMSReferenceType == EBookingPMSReferenceType.PromoCode
                    && !string.IsNullOrEmpty(rese.PMSReservationOffer))
                    reservation.Reference = rese.PMSReservationOffer;
                else if (_hotel.BookingPMSReferenceType == EBookingPMSReferenceType.OriginalCodeAndPromotion)
                {
                    // For example, extranet ID "A1" with offer "SUMMER" gives "A1(SUMMER)".
                    // Without an extranet ID, the channel code is used, and without an offer no
                    // brackets are added.
                    var resaNr = !string.IsNullOrEmpty(rese.ExtranetID) ? rese.ExtranetID : rese.ChannelReseCode;
                    reservation.Reference = resaNr + (!string.IsNullOrEmpty(rese.PMSReservationOffer) ? "(" + rese.PMSReservationOffer + ")" : string.Empty);
                }
                else if (_hotel.BookingPMSReferenceType == EBookingPMSReferenceType.ItineraryCode)
                {
                    reservation.Reference = rese.ItineraryID;
                }
            }
            // The channel code is always sent here, whatever reference type was chosen above.
            reservation.ExternalReservationCode = rese.ChannelReseCode;
            // The list is never null; the array is attached only when at least one separate
            // service was collected.
            if (newServices != null && newServices.Count > 0)
                reservation.AdditionalServiceList = newServices.ToArray();
            reservation.DepositValue = rese.ChannelDepositValue;
            // Extra payment information is added only for a non-null, non-zero deposit. The
            // deposit value itself is copied even when it is null or zero.
            if (rese.ChannelDepositValue != null && rese.ChannelDepositValue != 0)
            {
                AddCustomPaymentInformation(rese, reservation);
            }
            // Hotel (not the reservation) tax config has the preference over NH calculations, otherwise use reservation info as fallback or if seted to not seted definition
            if (_hotel.UseReservationTaxInformation == EUseReservationTaxInformation.UseDefinedDefinitions)
            {
                // Chooses the first source that applies: the tax mapping unless it defers to
                // channel/subchannel, then the subchannel, then the hotel. The reservation's own
                // informed taxes are ignored in this branch.
                reservation.TaxIncluded = ((rese.MappingTax != null
                    && rese.MappingTax.Taxes != EHotelChannelTaxesType.ChannelSubchannelDefinition) ? rese.MappingTax.Taxes == EHotelChannelTaxesType.TaxesIncluded :
                    rese.SubChannel != null ?
                        rese.SubChannel.Taxes == EHotelChannelTaxesType.TaxesIncluded : _hotel.Taxes == EHotelChannelTaxesType.TaxesIncluded);
            }
            else
            {
                // Same chain as above, with the channel's informed taxes checked first whenever
                // they were informed.
                reservation.TaxIncluded = ((rese.InformedTaxes != TaxesValueType.NotInformed) ? rese.InformedTaxes == TaxesValueType.TaxesIncluded :
                    ((rese.MappingTax != null && rese.MappingTax.Taxes != EHotelChannelTaxesType.ChannelSubchannelDefinition) ? rese.MappingTax.Taxes == EHotelChannelTaxesType.TaxesIncluded :
                    rese.SubChannel != null ?
                        rese.SubChannel.Taxes == EHotelChannelTaxesType.TaxesIncluded : _hotel.Taxes == EHotelChannelTaxesType.TaxesIncluded));
            }
            // Fixed taxes come from the definitions when the hotel says so or when the reservation
            // informs nothing. Otherwise the reservation decides: a list of tax identifiers, or a
            // single yes/no flag.
            if (_hotel.UseReservationFixedTaxInformation == EUseReservationTaxInformation.UseDefinedDefinitions)
            {
                FillFixedTaxInformationByDefinitions(rese, reservation);
            }
            else if (rese.InformedFixedTaxes != TaxesValueType.NotInformed)
            {
                if (rese.InformedFixedTaxes == TaxesValueType.SpecificTaxesIncluded)
                {
                    var taxes = new List<DralaTec.FixedTaxIncluded>();
                    // A missing identifier list still sends an empty array, so
                    // SpecificFixTaxIncluded is never null in this branch.
                    if (rese.ReservationsSpecificFixTaxIncluded != null)
                    {
                        foreach (string fixTaxId in rese.ReservationsSpecificFixTaxIncluded)
                            taxes.Add(new DralaTec.FixedTaxIncluded { Identifier = fixTaxId });
                    }
                    reservation.SpecificFixTaxIncluded = taxes.ToArray();
                }
                else
                    reservation.FixTaxIncluded = rese.InformedFixedTaxes == TaxesValueType.TaxesIncluded;
            }
            else
                FillFixedTaxInformationByDefinitions(rese, reservation);
            // Hotel (not the reservation) tax config has the preference over NH calculations, otherwise use reservation info as fallback or if seted to not seted definition
            if (_hotel.UseReservationTuristicTaxInformation == EUseReservationTaxInformation.UseDefinedDefinitions)
            {
                // City tax uses the same order as general taxes: mapping unless deferring, then
                // subchannel, then hotel.
                reservation.CityTaxIncluded = (rese.MappingTax != null
                    && rese.MappingTax.ReservationTuristicTaxes != EHotelChannelTaxesType.ChannelSubchannelDefinition ? rese.MappingTax.ReservationTuristicTaxes == EHotelChannelTaxesType.TaxesIncluded :
                    rese.SubChannel != null ?
                        rese.SubChannel.ReservationTuristicTaxes == EHotelChannelTaxesType.TaxesIncluded : _hotel.ReservationTuristicTaxes == EHotelChannelTaxesType.TaxesIncluded);
            }
            else
            {
                // With the reservation's informed tourist taxes first, then the same mapping,
                // subchannel and hotel order.
                reservation.CityTaxIncluded = rese.InformedTuristicTaxes != TaxesValueType.NotInformed ? rese.InformedTuristicTaxes == TaxesValueType.TaxesIncluded :
                    ((rese.MappingTax != null && rese.MappingTax.ReservationTuristicTaxes != EHotelChannelTaxesType.ChannelSubchannelDefinition) ? rese.MappingTax.ReservationTuristicTaxes == EHotelChannelTaxesType.TaxesIncluded :
                    rese.SubChannel != null ?
                        rese.SubChannel.ReservationTuristicTaxes == EHotelChannelTaxesType.TaxesIncluded : _hotel.ReservationTuristicTaxes == EHotelChannelTaxesType.TaxesIncluded);
            }
            // General services follow the same three-way rule as fixed taxes: definitions, a
            // specific identifier list, or a yes/no flag.
            if (_hotel.UseReservationOtherServicesInformation == EUseReservationTaxInformation.UseDefinedDefinitions)
            {
                FillOtherServicesInformationByDefinitions(rese, reservation);
            }
            else if (rese.InformedGeneralServices != TaxesValueType.NotInformed)
            {
                if (rese.InformedGeneralServices == TaxesValueType.SpecificTaxesIncluded)
                {
                    var servicesIncls = new List<DralaTec.GeneralServiceIncluded>();
                    if (rese.ReservationsGeneralServicesIncluded != null)
                    {
                        foreach (string generalServiceId in rese.ReservationsGeneralServicesIncluded)
                            servicesIncls.Add(new DralaTec.GeneralServiceIncluded { Identifier = generalServiceId });
                    }
                    reservation.SpecificGeneralServicesIncluded = servicesIncls.ToArray();
                }
                else
                    reservation.GeneralServicesIncluded = rese.InformedGeneralServices == TaxesValueType.TaxesIncluded;
            }
            else
                FillOtherServicesInformationByDefinitions(rese, reservation);
            // ### end of NH calculations group
            //FixReservationPrice - Fixar preço da reserva para que a NH não recalcule os valores do canal 
            if (rese.IntegratePricesTypeSpecified)//se channel manda IntegratePrices deve ser tratado pelo Hotel e o FixReservationPrice deve ser sobreposto como definido no campo da configuração do hotel
            {
                // When the channel asks for PMS rate prices, price checking is turned off and
                // fixing is set to "0". This replaces any "6" set with the occupancy breakdown.
                if (rese.IntegratePrices == IntegratePricesType.UsePMSRatePrices)//hotel deve informar excessões de preco e forçar STD
                {
                    reservation.CheckReservationPrice = false;
                    reservation.FixReservationPrice = "0";
                }
                else//assume o fixo que estiver para hotel
                {
                    // Without IntegratePrices, the value chosen earlier stays. With it, "6" is
                    // reapplied for the breakdown, and a RateDistribution hotel setting then
                    // overrides it with "5".
                    if (reservation.DailyPricesByGuestType != null && reservation.DailyPricesByGuestType.Any() && _hotel.UseOccupancyBreakdown == EUseOccupancyBreakdown.FixPriceByPaxType)
                    {
                        reservation.FixReservationPrice = "6";
                    }
                    if (_hotel.FixReservationPriceType.HasValue && _hotel.FixReservationPriceType.Value == EFixPriceType.RateDistribution)
                        reservation.FixReservationPrice = "5";
                }
            }
            // The instruction enum is sent as its character value. The reservation's own
            // instruction wins over the subchannel's, and None on both leaves the field unset.
            if (rese.InvoiceInstruction != EInvoiceInstruction.None)
                reservation.InvoiceInstruction = ((char)rese.InvoiceInstruction).ToString();
            else if (rese.SubChannel != null && rese.SubChannel.InvoiceInstruction != EInvoiceInstruction.None)
                reservation.InvoiceInstruction = ((char)rese.SubChannel.InvoiceInstruction).ToString();
            // The subchannel default is used whenever a subchannel exists, even if that default is
            // empty. The hotel default is used only without a subchannel.
            string specialCompCode = string.Empty;
            if (!string.IsNullOrEmpty(rese.NhAttentionCode))
                specialCompCode = rese.NhAttentionCode;
            else if (rese.SubChannel != null)
                specialCompCode = rese.SubChannel.ReservationDefaultAttentionCode;
            else
                specialCompCode = _hotel.ReservationDefaultAttentionCode;
            if (!string.IsNullOrEmpty(specialCompCode))
            {
                long compCode = 0;
                // A non-numeric attention code leaves SpecialsCode unset.
                if (long.TryParse(specialCompCode, out compCode))
                    reservation.SpecialsCode = compCode;
            }
            //Payments
            if (rese.ReservationPayments != null
                && rese.ReservationPayments.Any(x => x.PMSPaymentIntegrationType != EBookingChannelPaymentsIntegrationType.None))
            {
                // The list is built only when at least one payment has an integration type other
                // than None; the helper filters the same way.
                var paymentsList = GetNHDepositPaymentsList(rese.ReservationPayments);
                reservation.PaymentList = paymentsList.ToArray();
            }
            // Advance-deposit payments are appended to InvoicePayments on every call, so calling
            // twice on the same reservation adds them twice. These payments also appear in
            // PaymentList above, since their type is not None.
            if (rese.ReservationPayments != null
                && rese.ReservationPayments.Any(x => x.PMSPaymentIntegrationType == EBookingChannelPaymentsIntegrationType.AsInvoiceAdvancedDeposit))
                rese.InvoicePayments.AddRange(rese.ReservationPayments.Where(x => x.PMSPaymentIntegrationType == EBookingChannelPaymentsIntegrationType.AsInvoiceAdvancedDeposit));
            if (rese.GeneralReservationPayments != null
                && rese.GeneralReservationPayments.Any(x => x.PMSPaymentIntegrationType == EBookingChannelPaymentsIntegrationType.AsInvoiceAdvancedDeposit))
                rese.InvoicePayments.AddRange(rese.GeneralReservationPayments.Where(x => x.PMSPaymentIntegrationType == EBookingChannelPaymentsIntegrationType.AsInvoiceAdvancedDeposit));
            // Final hotel configuration
            reservation.ConfirmationState = ((int)_hotel.ReservationConfirmationState).ToString();
            //Warnings
            if (rese.Warnings != null && rese.Warnings.Any())
            {
                var warnings = new List<DralaTec.ReservationIntegrationWarning>();
                foreach (var warning in rese.Warnings.Values)
                {
                    // Text carries the numeric warning code. When the warning has no comment of
                    // its own, the message looked up for that code is used instead.
                    warnings.Add(new DralaTec.ReservationIntegrationWarning()
                    {
                        Text = ((int)warning.Code).ToString(),
                        Comment = !string.IsNullOrEmpty(warning.Comment) ? warning.Comment : ChannelReservationInformation.GetErrorMsg(((int)warning.Code).ToString())
                    });
                }
                reservation.ReservationIntegrationWarningList = warnings.ToArray();
            }
            return reservation;
        }

        /// <summary>
        /// Builds one payment detail per payment whose integration type is not None, in list order.
        /// Payments with type None give no entry, and an empty result is possible.
        /// </summary>
        protected virtual List<DralaTec.RqPaymentDetail> GetNHDepositPaymentsList(List<ReservationPayment> reservationPayments)
        {
            List<DralaTec.RqPaymentDetail> paymentList = new List<DralaTec.RqPaymentDetail>();
            DralaTec.RqPaymentDetail newPayment = null;
            foreach (ReservationPayment resPayment in reservationPayments.Where(x => x.PMSPaymentIntegrationType != EBookingChannelPaymentsIntegrationType.None))
            {
                newPayment = new DralaTec.RqPaymentDetail();
                // Card fields are filled only for card payments. When card information is missing,
                // type and number are null, and the expiry is set only when a date exists.
                if (resPayment.PaymentType != EPaymentType.NotInformed)
                {
                    switch (resPayment.PaymentType)
                    {
                        case EPaymentType.Voucher:
                        case EPaymentType.DirectBill:
                        case EPaymentType.BankAcct:
                            newPayment.PaymentReference = resPayment.ChannelPaymentReference;
                            break;
                        case EPaymentType.PaymentCard:
                            newPayment.CreditCardType = resPayment.CreditCardInformation != null ? resPayment.CreditCardInformation.NhCreditCardCode : null;
                            newPayment.CreditCardNumber = resPayment.CreditCardInformation != null ? resPayment.CreditCardInformation.CreditCardNumber : null;
                            if (resPayment.CreditCardInformation != null && resPayment.CreditCardInformation.CreditCardExpirationDate.HasValue)
                            {
                                newPayment.ExpiredMonth = resPayment.CreditCardInformation.CreditCardExpirationDate.Value.Month;
                                newPayment.ExpiredYear = resPayment.CreditCardInformation.CreditCardExpirationDate.Value.Year;
                            }
                            break;
                        default:
                            break;
                    }
                }
                newPayment.PaymentValue = resPayment.PaymentValue;
                // The operation is sent as "0" for insert, "1" for modify and "2" for cancel. Any
                // other value leaves Operation unset.
                switch (resPayment.PMSPaymentOperationType)
                {
                    case EPMSPaymentOperationType.Insert:
                        newPayment.Operation = "0";
                        break;
                    case EPMSPaymentOperationType.Modify:
                        newPayment.Operation = "1";
                        break;
                    case EPMSPaymentOperationType.Cancel:
                        newPayment.Operation = "2";
                        break;
                    default:
                        break;
                }
                // A new identifier is stored back on the payment. Later builds for the same
                // payment object reuse it instead of creating another.
                if (resPayment.IntegrationPaymentIdentifier == Guid.Empty)
                    resPayment.IntegrationPaymentIdentifier = Guid.NewGuid();
                newPayment.Identifier = GalreNex.GuidExt.ToHex(resPayment.IntegrationPaymentIdentifier);
                newPayment.PaymentSectionCode = resPayment.AlmeVoSectionCode;
                newPayment.PaymentTypeCode = resPayment.AlmeVoPaymentCode;
                newPayment.PaymentValue = resPayment.PaymentValue;
                newPayment.PaymentReference = resPayment.ChannelPaymentReference;
                if (!string.IsNullOrEmpty(resPayment.ChannelPaymentAdditionalInformation))
                {
                    // TryParse writes 0 on failure, so the value is reset to 1. For example, "3"
                    // gives 3 installments, while "x" gives 1. An empty value leaves
                    // PaymentInstallment unset.
                    long installment = 1;
                    if (!long.TryParse(resPayment.ChannelPaymentAdditionalInformation, out installment))
                        installment = 1;
                    newPayment.PaymentInstallment = installment;
                }
                // The account type enum is sent as its character value.
                if (resPayment.AlmeVoAccountType != null)
                    newPayment.AccountType = ((char)(resPayment.AlmeVoAccountType)).ToString();
                paymentList.Add(newPayment);
            }
            return paymentList;
        }

        /// <summary>
        /// Maps one extra service to an additional service entry for the request. Price, quantity,
        /// dates and comments are always copied, and PMS codes are copied only when present.
        /// </summary>
        protected virtual DralaTec.AdditionalService GetNHServiceInformation(Data.ServiceInformation service)
        {
            DralaTec.AdditionalService ws = new DralaTec.AdditionalService();
            ws = new DralaTec.AdditionalService();
            ws.Quantity = service.Quantity;
            ws.Date = service.Date.ToUtcDateTime();
            ws.DaysCount = service.DaysCount;
            ws.FixedPrice = service.PriceAfterTax;
            // The comments are passed to FormatStr along with the value 100.
            ws.Comments = FormatStr(service.Comments, 100);
            // NhServiceCode is not part of this check. A service that has only a service code, and
            // none of the other fields, is sent without it.
            if (!string.IsNullOrEmpty(service.NhSectionCode) || !string.IsNullOrEmpty(service.NhSectionName) || service.NhAccount != null || service.NhType != null || service.NHDaily != null)
            {
                if (!string.IsNullOrEmpty(service.NhSectionCode))
                    ws.SecctionCode = service.NhSectionCode;
                if (!string.IsNullOrEmpty(service.NhServiceCode))
                    ws.ServiceCode = service.NhServiceCode;
                // Account and type enums are sent as their character values.
                if (service.NhAccount != null)
                    ws.AccountType = ((char)service.NhAccount).ToString();
                if (service.NhType != null)
                    ws.Type = ((char)service.NhType).ToString();
                if (service.NHDaily != null)
                    ws.Daily = service.NHDaily.Value;
            }
            return ws;
        }
    }
}
