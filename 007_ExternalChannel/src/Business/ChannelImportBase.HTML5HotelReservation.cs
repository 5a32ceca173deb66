/*
 * Builds one reservation message from a run of consecutive ListRese entries: index.Key is the
 * first entry and index.Value is how many entries follow it, each becoming one room stay. Guests
 * and services from all rooms go into shared lists, and their RPH numbers are their 1-based
 * positions in those lists, so room stays point at them by number. Each room's prices add up to a
 * room total, and those room totals plus the first entry's general services give the reservation
 * total. Reservation-level data such as profiles, guarantee, deposits, tax flags, supplements,
 * warnings and the price-integration mode is read from the first entry only. The entries are
 * changed along the way: services are appended, flagged as included on rate or folded into rate
 * comments, and rate meal plans may be raised.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ExternalChannel.Data;
using ExternalChannelsCommon;
using GalreNex;
using WSHTML5Support.Models;
using MarketSegment = WSHTML5Support.Models.MarketSegment;

namespace ExternalChannel.Business
{
    /// <summary>
    /// Abstract Class that extends ChannelBase
    /// </summary>
    public abstract partial class ChannelImportBase : ChannelBase
    {
        #region HTML5

        /// <summary>
        /// Generate one HTML5 Reservation for request, using Begining and Equantity of ListRese
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        protected HotelReservationsTypeHotelReservation GetHTML5HotelReservation(KeyValuePair<int, int> index)
        {
            // Running reservation total in full precision. It gets the first entry's general
            // services plus each room's total, and is rounded to two places only once, when
            // written to ResGlobalInfo.
            decimal totalPrice = 0;
            HotelReservationsTypeHotelReservation hr = new HotelReservationsTypeHotelReservation();
            // Starts with the first entry of the run. The general services and the create date
            // below are read from this entry only.
            ChannelReservationInformation ci = ListRese[index.Key];

            // Set Reservation Create Date:
            if (ci.ChannelReseDateTime.HasValue)
            {
                // The channel booking time is written as the creation date only when it is not
                // later than check-in after both are converted to UTC. Otherwise
                // CreateDateTimeSpecified stays false and no creation date is sent.
                DateTime channelReseDateTime = ci.ChannelReseDateTime.Value.ToUtcDateTime();
                var checkInDate = ci.CheckIn.ToUtcDateTime();
                if (checkInDate >= channelReseDateTime)
                {
                    hr.CreateDateTime = channelReseDateTime;
                    hr.CreateDateTimeSpecified = true;
                }
            }

            hr.CreatorID = GetCrsCreatorId();
            hr.RoomStayReservation = true;

            // The reservation carries exactly one unique ID: the channel's reservation code, typed
            // with the same CLOUDCHILDFREECODE constant that is also used as a guest count code
            // further down.
            List<UniqueID_Type> uniqueIds = new List<UniqueID_Type>();
            UniqueID_Type uqhrloc = new UniqueID_Type();
            uniqueIds.Add(uqhrloc);
            uqhrloc.Type = CLOUDCHILDFREECODE;
            uqhrloc.ID = ci.ChannelReseCode;
            hr.UniqueID = uniqueIds.ToArray();
            // Services
            List<ServiceType> services = new List<ServiceType>();
            ServiceType tmpService = null;

            // General services are split three ways. Those with a meal plan are appended to the
            // first entry's own Services, so the room loop handles them for the first room. Those
            // included on rate only become comment text. All others become reservation-level
            // services priced here.
            if (ci.GeneralServices != null && ci.GeneralServices.Any())
            {
                if (ci.GeneralServices.Any(x => x.NhReservationMealPlan.HasValue))
                {
                    // Services is created when null so that AddRange has a list to extend. The
                    // first entry is changed in place, and the first pass of the room loop relies
                    // on that.
                    if (ci.Services == null) ci.Services = new List<ServiceInformation>();
                    ci.Services.AddRange(ci.GeneralServices.Where(x => x.NhReservationMealPlan.HasValue));
                }
                ci.AddGeneralServicesComments(
                    string.Join(", ", ci.GeneralServices.Where(x => x.IncludedOnRate).Select(x => x.ServiceIncludeOnRateDescription(MailDateFormat))));
                foreach (ServiceInformation si in ci.GeneralServices.Where(x => !x.NhReservationMealPlan.HasValue && !x.IncludedOnRate))
                {
                    tmpService = GetHTML5ReservationService(si, ci.NhCurrencyCode);
                    services.Add(tmpService);
                    // Each service's RPH is the list count after adding it, so RPHs run 1, 2, 3
                    // across general and room services in one shared numbering.
                    tmpService.ServiceRPH = services.Count.ToString();

                    // The price is PriceAfterTax times quantity times days, and a missing price
                    // counts as zero. For example 10 × 2 × 3 = 60.
                    totalPrice += ((si.PriceAfterTax ?? 0) * (decimal)si.Quantity * (decimal)si.DaysCount);
                }
            }

            #region HTML5 RoomStays

            List<ResGuestType> res = new List<ResGuestType>();
            ResGuestType rg = null;

            List<object> reservation_TpaExtensions = null;
            List<object> reservationMapping = null;
            TPAMapping reservationTPAMapping = null;
            List<RoomStaysTypeRoomStay> roomStays = new List<RoomStaysTypeRoomStay>();

            RoomStaysTypeRoomStay tmpRoomStay = null;

            // One pass per entry from index.Key up to but not including index.Key + index.Value.
            // With Key 4 and Value 2, entries 4 and 5 become room stays 1 and 2.
            for (int k = index.Key; k < index.Key + index.Value; k++)
            {
                // These mapping lists are re-created on each pass so one room's TPA mappings never
                // carry over into the next room.
                reservationMapping = new List<object>();
                reservation_TpaExtensions = new List<object>();

                // Per-room total. It collects the service prices and also every nightly room price
                // added in the rate loop below, so it is the room stay's full amount and not only
                // services.
                decimal totalServicesPrice = 0;

                // ci now points at the current room's entry. It is set back to the first entry
                // after the loop for the reservation-level fields.
                ci = ListRese[k];
                tmpRoomStay = new RoomStaysTypeRoomStay();
                roomStays.Add(tmpRoomStay);
                tmpRoomStay.TimeSpan = GetHTML5TimeSpan(ci);
                tmpRoomStay.BasicPropertyInfo = new RoomStayTypeBasicPropertyInfo();
                tmpRoomStay.BasicPropertyInfo.HotelCode = ci.WnhHotel.HotelCode;
                tmpRoomStay.BasicPropertyInfo.HotelName = ci.WnhHotel.HotelName;

                tmpRoomStay.ResGuestRPHs = new ResGuestRPHsType();
                List<ResGuestRPHType> ideResg = new List<ResGuestRPHType>();

                // Guests go into the reservation-wide res list, and the room only keeps their RPH
                // numbers. A second room's first guest therefore continues the numbering after the
                // first room's guests.
                foreach (CustomerInformation icust in ci.Customers)
                {
                    // The primary flag comes from Equals against PrimaryCustomer, so it depends on
                    // how CustomerInformation defines equality.
                    bool isPrimaryCustomer = icust.Equals(ci.PrimaryCustomer);

                    rg = GetHTML5ReservationGuest(icust, isPrimaryCustomer);

                    res.Add(rg);
                    rg.ResGuestRPH = res.Count.ToString();
                    ResGuestRPHType rgh = new ResGuestRPHType();
                    rgh.RPH = res.Count.ToString();
                    ideResg.Add(rgh);

                    // Stops once the room has as many guest references as its adults, children,
                    // free adults, free children and babies added together. Extra customers on the
                    // entry get no guest record. With 2 adults and 1 baby, a fourth customer is
                    // skipped.
                    if (ideResg.Count >= ci.NumAdults + ci.NumChilds + ci.NumAdultsFree + ci.NumChildsFree + ci.NumBabies)
                    {
                        break;
                    }
                }

                tmpRoomStay.ResGuestRPHs.ResGuestRPH = ideResg.ToArray();

                #region COMMENTS AND ADDITION MAPING
                // Included additionals become comment text only when the hotel uses additionals as
                // included services.
                if (ci.AdditionalsIncluded != null && ci.AdditionalsIncluded.Any() && _hotel.UseAdditionals == EUseAdditionals.AsIncludedServices)
                {
                    ci.AddIncludeComments(
                        string.Join(", ", ci.AdditionalsIncluded.Where(x => x.IncludedOnRate).Select(x => x.AdditionalIncludeOnRateDescription(MailDateFormat))));
                }

                #endregion

                #region SERVICES
                // Tracks the highest meal plan among this room's services. It starts as null,
                // which the comparison treats as 0.
                ExternalChannel.Data.PMSRatePlans? highestMealPlan = null;
                if (ci.Services != null)
                {
                    List<ServiceRPHsTypeServiceRPH> ides = new List<ServiceRPHsTypeServiceRPH>();
                    // Meal plan values are cast to a char, and that single character is parsed as
                    // a number to rank plans. This only works while each value is a digit
                    // character; any other character makes short.Parse throw.
                    foreach (ServiceInformation isc in ci.Services)
                    {
                        // This is a temporary implementation, the Meal Plan Types 
                        // are fixed in the MCW WS, the implementation isn't the best
                        if (isc.NhReservationMealPlan.HasValue && isc.NhReservationMealPlan != highestMealPlan &&
                            short.Parse(((char) isc.NhReservationMealPlan.Value).ToString()) >
                            short.Parse(highestMealPlan.HasValue ? ((char) highestMealPlan.Value).ToString() : "0"))
                            highestMealPlan = isc.NhReservationMealPlan;

                        // A paid meal-plan service that is not yet included is folded into the
                        // rate through IncludeServiceValueOnRate, added to the room total and
                        // flagged IncludedOnRate. It gets no service RPH. The flag also keeps a
                        // later call from pricing it again.
                        if (!isc.IncludedOnRate &&
                            (isc.PriceAfterTax ?? 0) > 0 &&
                            isc.NhReservationMealPlan != null)
                        {
                            IncludeServiceValueOnRate(ci, isc);
                            totalServicesPrice += ((isc.PriceAfterTax ?? 0) * (decimal)isc.Quantity * (decimal)isc.DaysCount);
                            isc.IncludedOnRate = true;
                        }

                        // Only non-meal-plan services not included on rate are sent as separate
                        // services, priced into the room total and referenced from the room stay
                        // through their RPH.
                        if (!isc.IncludedOnRate && isc.NhReservationMealPlan == null)
                        {
                            totalServicesPrice += ((isc.PriceAfterTax ?? 0) * (decimal)isc.Quantity * (decimal)isc.DaysCount);

                            ServiceRPHsTypeServiceRPH ide = new ServiceRPHsTypeServiceRPH();
                            tmpService = GetHTML5ReservationService(isc, ci.NhCurrencyCode);
                            services.Add(tmpService);
                            tmpService.ServiceRPH = services.Count.ToString();
                            ide.RPH = services.Count.ToString();
                            ides.Add(ide);
                        }
                    }
                    // Runs after the loop, so the services flagged as included just above are also
                    // listed in the comment text.
                    if (ci.Services != null && ci.Services.Any())
                        ci.AddServicesComments(
                            string.Join(", ",
                                        ci.Services.Where(x => x.IncludedOnRate).Select(x => x.ServiceIncludeOnRateDescription(MailDateFormat))));


                    // Each rate whose meal plan ranks lower than the highest service meal plan is
                    // raised to it, and its code and name are rewritten to match. This happens
                    // before the rate plans are built, so their meal plan codes already show the
                    // raised plan.
                    if (highestMealPlan.HasValue)
                    {
                        foreach (RatesInformation ir in ci.Rates.Values)
                        {
                            if (short.Parse(highestMealPlan.HasValue ? ((char) highestMealPlan.Value).ToString() : "0") >
                                short.Parse(((char) ir.NHRatePlan).ToString()))
                            {
                                ir.NHRatePlan = highestMealPlan.Value;
                                ir.NhRatePlanCode = ((char)ir.NHRatePlan).ToString();
                                ir.NhRatePlanName = ir.NHRatePlan.ToString();
                            }
                        }
                    }

                    // ServiceRPHs is only set when the entry has a Services list. An empty list
                    // gives an empty array.
                    tmpRoomStay.ServiceRPHs = ides.ToArray();
                }

                #endregion

                #region ROOMSTAY

                #region ROOMTYPES     

                // Every room stay sends a single room type with one unit.
                List<RoomTypeType> roomTypes = new List<RoomTypeType>();
                RoomTypeType rt = new RoomTypeType();
                roomTypes.Add(rt);
                rt.IsRoom = true;
                rt.RoomTypeCode = ci.NhRoomTypeCode; 
                rt.NumberOfUnits = "1";
                if (!string.IsNullOrEmpty(ci.NhRoomTypeName))
                {
                    rt.RoomDescription = new ParagraphType();
                    rt.RoomDescription.Name = ci.NhRoomTypeName;
                }

                tmpRoomStay.RoomTypes = roomTypes.ToArray();

                #endregion

                #region  GUESTCOUNTS

                tmpRoomStay.GuestCounts = new GuestCountType();
                tmpRoomStay.GuestCounts.IsPerRoomSpecified = true;
                tmpRoomStay.GuestCounts.IsPerRoom = true;

                List<GuestCountTypeGuestCount> guestCounts = new List<GuestCountTypeGuestCount>();

                // A guest count is added only for categories above zero. NumAdultsFree is counted
                // in the guest limit above but has no guest count entry of its own here.
                if (ci.NumAdults > 0)
                    InsertHTML5GuestCount("10", ci.NumAdults, guestCounts);
                if (ci.NumChilds > 0)
                    InsertHTML5GuestCount("8", ci.NumChilds, guestCounts);
                if (ci.NumChildsFree > 0)
                    InsertHTML5GuestCount(CLOUDCHILDFREECODE, ci.NumChildsFree, guestCounts);
                if (ci.NumBabies > 0)
                    InsertHTML5GuestCount("7", ci.NumBabies, guestCounts);

                tmpRoomStay.GuestCounts.GuestCount = guestCounts.ToArray();

                #endregion

                #region RATEPLANS ANS ROOMRATES

                List<RatePlanType> ratesPlans = new List<RatePlanType>();
                List<RoomStayTypeRoomRatesRoomRate> rooms = new List<RoomStayTypeRoomRatesRoomRate>();
                RoomStayTypeRoomRatesRoomRate actualroom = null;

                List<RoomRateMapping> roomRateMappings = new List<RoomRateMapping>();
                int irph = 0;

                // Each price period of each rate becomes its own rate plan and room rate, sharing
                // one irph number that starts at 1 and grows across all rates of this room.
                foreach (var rate in ci.Rates)
                {
                    foreach (PriceDate price in rate.Value.Prices)
                    {
                        DateTime effectiveDate = DateTime.MaxValue;
                        DateTime expireDate = DateTime.MinValue;

                        irph++;

                        RatePlanType rpt = new RatePlanType();
                        if (!string.IsNullOrEmpty(ci.NhPriceRateCode))
                            rpt.RatePlanCode = rate.Value.NhPriceRateCode;
                        rpt.RatePlanID = irph.ToString();
                        rpt.RatePlanType1 = "Unknown";
                        rpt.MealsIncluded = new RatePlanTypeMealsIncluded();
                        rpt.MealsIncluded.MealPlanIndicator = true;
                        rpt.MealsIncluded.MealPlanCodes = new string[] { GetOTAMealPlanCodeToHTML5(rate.Value.NHRatePlan) };
                        ratesPlans.Add(rpt);

                        // A room-rate mapping is added only when the entry has at least one of an
                        // operator, price rate or allotment code. Each name goes in only next to
                        // its code.
                        if ((!string.IsNullOrEmpty(ci.NhOperatorCode) || !string.IsNullOrEmpty(ci.NhPriceRateCode)) || !string.IsNullOrEmpty(ci.NhAllotmentCode))
                        {
                            RoomRateMapping roomRateMapping = new RoomRateMapping();
                            roomRateMapping.RoomRateRPH = irph.ToString();
                            if (!string.IsNullOrEmpty(ci.NhOperatorCode))
                            {
                                roomRateMapping.OperatorCode = ci.NhOperatorCode;
                                if (!string.IsNullOrEmpty(ci.NhOperatorName))
                                    roomRateMapping.OperatorName = ci.NhOperatorName;
                            }
                            if (!string.IsNullOrEmpty(ci.NhPriceRateCode))
                            {
                                roomRateMapping.PriceRateCode = ci.NhPriceRateCode;
                                if (!string.IsNullOrEmpty(ci.NhPriceRateName))
                                    roomRateMapping.PriceRateName = ci.NhPriceRateName;
                            }
                            if (!string.IsNullOrEmpty(ci.NhAllotmentCode))
                            {
                                roomRateMapping.AllotmentCode = ci.NhAllotmentCode;
                                if (!string.IsNullOrEmpty(ci.NhAllotmentName))
                                    roomRateMapping.AllotmentName = ci.NhAllotmentName;
                            }
                            roomRateMapping.RatePlanCode = GetHTML5RatePlanType(rate.Value.NHRatePlan);
                            roomRateMapping.RoomTypeCode = ci.NhRoomTypeCode;
                            if (!string.IsNullOrEmpty(ci.NhRoomTypeName))
                                roomRateMapping.RoomTypeName = ci.NhRoomTypeName;
                            roomRateMappings.Add(roomRateMapping);
                        }

                        actualroom = new RoomStayTypeRoomRatesRoomRate();
                        actualroom.RoomTypeCode = ci.NhRoomTypeCode;
                        actualroom.RatePlanCode = rate.Value.NhPriceRateCode;
                        actualroom.NumberOfUnits = "1";
                        actualroom.EffectiveDateSpecified = true;
                        actualroom.RatePlanID = irph.ToString();
                        actualroom.ExpireDateSpecified = true;

                        var rrs = new List<RateTypeRate>();
                        RateTypeRate rate_mi = null;

                        // effectiveDate and expireDate start at the extremes on every period, so
                        // in practice they end up as this period's FromDate and ToDate.
                        if (price.FromDate < effectiveDate)
                            effectiveDate = price.FromDate;
                        if (price.ToDate > expireDate)
                            expireDate = price.ToDate;

                        DateTime dateidx = price.FromDate.Date;
                        DateTime? ratestart = null;
                        decimal ratevalue = 0;
                        decimal idvalue;
                        // Walks every night from FromDate to ToDate inclusive and merges runs of
                        // equal nightly prices into one rate. For nights priced 100, 100 and 120,
                        // the result is two rates: nights 1–2 at 100 and night 3 at 120.
                        while (dateidx <= price.ToDate)
                        {
                            // Each date in the period is read from ChannelRoomPriceDate, so a
                            // price must exist for every night the period covers.
                            idvalue = ci.ChannelRoomPriceDate[dateidx];

                            if (ratestart == null)
                            {
                                ratestart = dateidx;
                                ratevalue = idvalue;
                            }

                            if (ratevalue != idvalue)
                            {
                                rate_mi = GetHTML5Rate(ratestart.Value, dateidx.AddDays(-1), ratevalue, ci.NhCurrencyCode);
                                rrs.Add(rate_mi);
                                ratestart = dateidx;
                                ratevalue = idvalue;
                            }
                            // Every nightly price is added to the room total, whether or not it
                            // starts a new rate segment.
                            totalServicesPrice += idvalue;
                            dateidx = dateidx.AddDays(1);
                        }
                        // Closes the last open segment after the loop. dateidx is one day past
                        // ToDate here, so AddDays(-1) gives ToDate.
                        rate_mi = GetHTML5Rate(ratestart.Value, dateidx.AddDays(-1), ratevalue, ci.NhCurrencyCode);
                        rrs.Add(rate_mi);

                        actualroom.Rates = rrs.ToArray();

                        actualroom.EffectiveDate = effectiveDate.Date.ToUtcDateTime();
                        actualroom.ExpireDate = expireDate.Date.ToUtcDateTime();
                        rooms.Add(actualroom);
                    }
                }
                tmpRoomStay.Total = new TotalType();
                tmpRoomStay.Total.CurrencyCode = ci.NhCurrencyCode;
                tmpRoomStay.Total.DecimalPlaces = 2.ToString();
                tmpRoomStay.Total.AmountAfterTaxSpecified = true;
                // The room total is rounded to two decimals only for display here. For example
                // 199.995 becomes 200.00 with the default midpoint rounding. The unrounded value
                // is what goes into the reservation total.
                tmpRoomStay.Total.AmountAfterTax = Math.Round(totalServicesPrice, 2);

                // Adds the unrounded room total, so rounding differences are not summed across
                // rooms.
                totalPrice += totalServicesPrice;

                #region  TPA_EXTENSIONS
                tmpRoomStay.TPA_Extensions = new TPA_ExtensionsType();
                reservationTPAMapping = new TPAMapping();
                reservationTPAMapping.ID = TPAMAPPINGID;

                // Every room mapping holds a currency entry, then entity, agency and credit card
                // entries when their codes are present, then the room-rate mappings in rate order.
                CurrencyMapping currMapping = new CurrencyMapping();
                currMapping.value = ci.NhCurrencyCode;
                reservationMapping.Add(currMapping);

                if (!string.IsNullOrEmpty(ci.NhEntityCode))
                {
                    EntityMapping entityMappings = new EntityMapping();
                    entityMappings.value = ci.NhEntityCode;
                    if (!string.IsNullOrEmpty(ci.NhEntityName))
                        entityMappings.name = ci.NhEntityName;
                    reservationMapping.Add(entityMappings);
                }
                if (!string.IsNullOrEmpty(ci.NhAgencyCode))
                {
                    AgencyMapping angecyMappings = new AgencyMapping();
                    angecyMappings.value = ci.NhAgencyCode;
                    if (!string.IsNullOrEmpty(ci.NhAgencyName))
                        angecyMappings.name = ci.NhAgencyName;
                    reservationMapping.Add(angecyMappings);
                }
                //Credit Cards:
                if (ci.CreditCardInformation != null
                    && _hotel.CreditCardIntegrationType == EBookingCreditCardIntegrationType.AsCreditCard
                    && !string.IsNullOrEmpty(ci.CreditCardInformation.NhCreditCardCode))
                {
                    reservationMapping.Add(new CreditCardMapping() { value = ci.CreditCardInformation.NhCreditCardCode });
                }

                foreach (var ir in roomRateMappings)
                    reservationMapping.Add(ir);

                reservationTPAMapping.Items = reservationMapping.ToArray();
                reservation_TpaExtensions.Add(reservationTPAMapping);
                tmpRoomStay.TPA_Extensions.Items = reservation_TpaExtensions.ToArray();
                tmpRoomStay.RatePlans = ratesPlans.ToArray();

                tmpRoomStay.RoomRates = new RoomStayTypeRoomRates();
                tmpRoomStay.RoomRates.RoomRate = rooms.ToArray(); 

                #endregion

                #endregion
                #region COMMENTS

                // Comments are built before special requests, because requests without a code are
                // appended to these comments.
                tmpRoomStay.Comments = GetHTML5ReservationComments(ci);

                string specialRequestsAsStrings = string.Empty;
                // Requests with a code become structured special requests. The others become text
                // lines. For a request with code A1 and name Sea view, the line is "code: A1 name:
                // Sea view" followed by a newline.
                if (ci.SpecialRequests != null && ci.SpecialRequests.Count > 0)
                {
                    List<SpecialRequestTypeSpecialRequest> specialRequests = 
                        new List<SpecialRequestTypeSpecialRequest>();
                    SpecialRequestTypeSpecialRequest specReq = null;
                    foreach (var specialrequest in ci.SpecialRequests)
                    {
                        if (!string.IsNullOrEmpty(specialrequest.NhRequestCode))
                        {
                            specReq = new SpecialRequestTypeSpecialRequest();
                            specialRequests.Add(specReq);
                            specReq.RequestCode = specialrequest.NhRequestCode;
                            if (!string.IsNullOrEmpty(specialrequest.NhRequestName))
                                specReq.Name = specialrequest.NhRequestName;
                        }
                        else 
                        {
                            specialRequestsAsStrings +=
                                (!string.IsNullOrEmpty(specialrequest.ChannelRequestCode) ? "code: " + specialrequest.ChannelRequestCode + " " : string.Empty) +
                                (!string.IsNullOrEmpty(specialrequest.ChannelRequestName) ? "name: " + specialrequest.ChannelRequestName : string.Empty) + "\n";
                        }
                    }

                    if (!string.IsNullOrEmpty(specialRequestsAsStrings))
                        tmpRoomStay.Comments = AddHTML5Comments(tmpRoomStay.Comments, " Special Requests: \n" + specialRequestsAsStrings);

                    // When every request lacked a code, SpecialRequests is still set, as an empty
                    // array.
                    tmpRoomStay.SpecialRequests = specialRequests.ToArray();
                }
                #endregion

                #region GUARANTEE

                // The room guarantee list may hold a voucher entry, a credit card or
                // guarantee-code entry, or both. Guarantee is left unset when neither applies.
                List<GuaranteeType> garantias = new List<GuaranteeType>();
                if (!string.IsNullOrEmpty(ci.PMSVoucher))
                {
                    garantias.Add(GetHTML5VoucherInformation(ci));
                }

                if ((ci.CreditCardInformation != null
                    && _hotel.CreditCardIntegrationType == EBookingCreditCardIntegrationType.AsCreditCard
                    && !string.IsNullOrEmpty(ci.CreditCardInformation.NhCreditCardCode))
                    || !string.IsNullOrEmpty(ci.NhGuarenteeCode))
                {
                    garantias.Add(GetHTML5Guarantee(ci));
                }

                // Called for every room, whether or not a guarantee was added.
                GetCreditCardInformationAsComments(ci);

                if(garantias.Any())
                {
                    tmpRoomStay.Guarantee = garantias.ToArray();
                }

                #endregion

                #region DEPOSIT PAYMENTS
                // Room Reservation
                if (ci.ReservationPayments != null
                    && ci.ReservationPayments.Any(x => x.PMSPaymentIntegrationType != EBookingChannelPaymentsIntegrationType.None))
                {
                    var deproomstays = GetHTML5DepositPaymentsList(ci.ReservationPayments);
                    tmpRoomStay.DepositPayments = deproomstays.ToArray();
                }
                #endregion

                #endregion               
            }

            hr.RoomStays = roomStays.ToArray();

            #region RESERVATION GLOBAL INFO
            hr.Services = new ServicesType();
            hr.Services.Service = services.ToArray();

            // Back to the first entry. All reservation-level data below comes from it, even when
            // the run has several rooms.
            ci = ListRese[index.Key];

            hr.ResGlobalInfo = new ResGlobalInfoType();

            hr.ResGlobalInfo.Total = new TotalType();
            hr.ResGlobalInfo.Total.AmountAfterTaxSpecified = true;
            hr.ResGlobalInfo.Total.AmountAfterTax = Math.Round(totalPrice, 2);
            hr.ResGlobalInfo.Total.CurrencyCode = ci.NhCurrencyCode;
            hr.ResGlobalInfo.Total.DecimalPlaces = 2.ToString();

            #region  PROFILES MAPPINGS

            List<ProfilesTypeProfileInfo> profilesppp = new List<ProfilesTypeProfileInfo>();

            // Profiles are added only for entities the hotel integrates by MAPPING.
            if (ci.ChannelAgency != null && this._hotel.TravelAgencyIntegrationType == EBookingTravelAgencyIntegrationType.AsTravelAgency)
            {
                profilesppp.Add(BuildHTML5TravelAgencyProfileInfo(ci.ChannelAgency));
            }
            if (ci.ChannelCompany != null && this._hotel.CompanyIntegrationType == EBookingCompanyIntegrationType.AsEntity)
            {
                profilesppp.Add(BuildHTML5CompanyGroupProfileInfo("4", "3", ci.ChannelCompany));// 3 = Account
            }
            if (ci.ChannelRepresentativeCorporation != null && this._hotel.RepresentativeCorporationIntegrationType == EBookingCompanyIntegrationType.AsEntity)
            {
                profilesppp.Add(BuildHTML5CompanyGroupProfileInfo("3", "3", ci.ChannelRepresentativeCorporation));// 3 = Account
            }
            if (ci.ChannelGroup != null && this._hotel.GroupIntegrationType == EBookingGroupIntegrationType.AsGroup)
            {
                profilesppp.Add(BuildHTML5CompanyGroupProfileInfo("4", "6", ci.ChannelGroup));
            }

            // The contact profile comes from ReservationContact, or from the primary customer when
            // there is no contact. It takes the first profile of a guest built as non-primary.
            var customerContact = ci.ReservationContact ?? ci.PrimaryCustomer; 

            if (customerContact != null)
            {
                rg = GetHTML5ReservationGuest(customerContact, false);
                profilesppp.Add(rg.Profiles[0]);
            }

            hr.ResGlobalInfo.Profiles = profilesppp.ToArray();

            #endregion

            // Unlike the room stays, the reservation-level guarantee is always set from
            // GetHTML5Guarantee, with no checks on voucher, card or guarantee code.
            hr.ResGlobalInfo.Guarantee = GetHTML5Guarantee(ci);
            if (ci.GeneralReservationPayments != null && ci.GeneralReservationPayments.Any(x => x.PMSPaymentIntegrationType != EBookingChannelPaymentsIntegrationType.None))
            {
                var depgen = GetHTML5DepositPaymentsList(ci.GeneralReservationPayments);
                hr.ResGlobalInfo.DepositPayments = depgen.ToArray();
            }

            #endregion

            // Reservation-level TPA extensions. The tax and integrate-prices entries are always
            // added, so the list is never empty when it is checked at the end.
            List<object> TPAReserMapping = new List<object>();

            //Credit Cards:
            if (ci.CreditCardInformation != null
                && _hotel.CreditCardIntegrationType == EBookingCreditCardIntegrationType.AsCreditCard
                && !string.IsNullOrEmpty(ci.CreditCardInformation.NhCreditCardCode))
            {
                TPAMapping glceditc=new TPAMapping();
                glceditc.ID=TPAMAPPINGID;
                glceditc.Items=new object[1];
                glceditc.Items[0] = new CreditCardMapping() { value = ci.CreditCardInformation.NhCreditCardCode };

                TPAReserMapping.Add(glceditc);
            }

            if (!string.IsNullOrEmpty(ci.NhMarketSegmentCode))
            {
                MarketSegment ims = new MarketSegment();
                ims.MarketSegmentCode = ci.NhMarketSegmentCode;
                TPAReserMapping.Add(ims);
            }
            if (!string.IsNullOrEmpty(ci.NhMarketOriginCode))
            {
                SourceOfBusiness ios = new SourceOfBusiness();
                ios.Value = ci.NhMarketOriginName;
                ios.PrimaryCode = ci.NhMarketOriginCode;
                ios.SourceOfBusinessCode = ci.NhMarketOriginCode;
                TPAReserMapping.Add(ios);
            }

            TaxesType itax = new TaxesType();
            TPAReserMapping.Add(itax);
            itax.TaxInclusiveSpecified = true;

            // Tax flag order of precedence. With defined definitions, a mapping tax that is not
            // ChannelSubchannelDefinition decides first, then the subchannel, then the hotel.
            // Otherwise a value the channel reported comes before all of these. In every case the
            // flag is true when the chosen source equals TaxesNotIncluded.
            if (_hotel.UseReservationTaxInformation == EUseReservationTaxInformation.UseDefinedDefinitions)
            {
                itax.TaxInclusive = ci.MappingTax != null && ci.MappingTax.Taxes != EHotelChannelTaxesType.ChannelSubchannelDefinition
                                        ? ci.MappingTax.Taxes == EHotelChannelTaxesType.TaxesNotIncluded
                                        : (ci.SubChannel != null
                                               ? ci.SubChannel.Taxes == EHotelChannelTaxesType.TaxesNotIncluded
                                               : _hotel.Taxes == EHotelChannelTaxesType.TaxesNotIncluded);
            }
            else
            {
                itax.TaxInclusive = ci.InformedTaxes != TaxesValueType.NotInformed
                                        ? ci.InformedTaxes == TaxesValueType.TaxesNotIncluded
                                        : ci.MappingTax != null && ci.MappingTax.Taxes != EHotelChannelTaxesType.ChannelSubchannelDefinition
                                              ? ci.MappingTax.Taxes == EHotelChannelTaxesType.TaxesNotIncluded
                                              : (ci.SubChannel != null
                                                     ? ci.SubChannel.Taxes == EHotelChannelTaxesType.TaxesNotIncluded
                                                     : _hotel.Taxes == EHotelChannelTaxesType.TaxesNotIncluded);
            }

            itax.FixedTaxInclusiveSpecified = true;

            // Fixed taxes follow the same chain as the tax flag above, using the FixedTaxes fields
            // and the hotel's fixed-tax setting instead.
            if (_hotel.UseReservationFixedTaxInformation == EUseReservationTaxInformation.UseDefinedDefinitions)
            {
                itax.FixedTaxInclusive = ci.MappingTax != null && ci.MappingTax.FixedTaxes != EHotelChannelTaxesType.ChannelSubchannelDefinition
                                        ? ci.MappingTax.FixedTaxes == EHotelChannelTaxesType.TaxesNotIncluded
                                        : (ci.SubChannel != null
                                               ? ci.SubChannel.FixedTaxes == EHotelChannelTaxesType.TaxesNotIncluded
                                               : _hotel.FixedTaxes == EHotelChannelTaxesType.TaxesNotIncluded);
            }
            else
            {
                itax.FixedTaxInclusive = ci.InformedFixedTaxes != TaxesValueType.NotInformed
                                        ? ci.InformedFixedTaxes == TaxesValueType.TaxesNotIncluded
                                        : ci.MappingTax != null && ci.MappingTax.FixedTaxes != EHotelChannelTaxesType.ChannelSubchannelDefinition
                                              ? ci.MappingTax.FixedTaxes == EHotelChannelTaxesType.TaxesNotIncluded
                                              : (ci.SubChannel != null
                                                     ? ci.SubChannel.FixedTaxes == EHotelChannelTaxesType.TaxesNotIncluded
                                                     : _hotel.FixedTaxes == EHotelChannelTaxesType.TaxesNotIncluded);
            }

            IEnumerable<string> supplementCodes = null;

            // When the reservation has no supplements of its own, they come from the mapping tax
            // if its ReservationSupplement is TaxesIncluded, otherwise from the subchannel,
            // otherwise from the hotel. When no codes result, the block is left out.
            if (!ci.ReservationsSupplementsSpecified)
            {
                supplementCodes = ci.MappingTax != null && ci.MappingTax.ReservationSupplement == EHotelChannelTaxesType.TaxesIncluded
                                  ? ci.MappingTax.ReservationSupplements
                                  : (ci.SubChannel != null
                                         ? ci.SubChannel.ReservationSupplements
                                         : _hotel.ReservationSupplements);
            }
            else
            {
                supplementCodes = ci.ReservationSupplements;
            }

            if (supplementCodes != null && supplementCodes.Any())
            {
                ReservationServiceSupplements suppCodes = new ReservationServiceSupplements();
                TPAReserMapping.Add(suppCodes);
                List<ReservationServiceSupplement> res_supplements = new List<ReservationServiceSupplement>();
                foreach (string supplementCode in supplementCodes)
                {
                    res_supplements.Add(new ReservationServiceSupplement() { ServiceSupplementCode = supplementCode });
                }
                suppCodes.ReservationServiceSupplement = res_supplements.ToArray();
            }

            if (ci.Warnings != null && ci.Warnings.Any())
            {
                List<ReservationIntegrationWarning> warn_integration = new List<ReservationIntegrationWarning>();

                // Each warning's text is looked up by its numeric code converted to a string, and
                // its comment is copied unchanged.
                foreach (IntegrationWarning w in ci.Warnings.Values)
                {
                    warn_integration.Add(new ReservationIntegrationWarning() { Text = ChannelReservationInformation.GetErrorMsg(((int)w.Code).ToString()), Comment = w.Comment });
                }

                TPAReserMapping.Add(new ReservationIntegrationWarnings() { ReservationIntegrationWarning = warn_integration.ToArray() });
            }

            IntegratePrices ip = new IntegratePrices();
            ip.Value = WSHTML5Support.Models.IntegratePricesType.NOTSENT;

            // A price mode set on the reservation wins and becomes UseChannelPrices or NOTSENT.
            // Otherwise the subchannel's fix-price type is used when set, else the hotel's.
            // GROUPRESERVATION is sent only when that value is exactly No.
            if (ci.IntegratePricesTypeSpecified)
            {
                ip.Value = ci.IntegratePrices == ExternalChannelsCommon.IntegratePricesType.UseChannelPrices ? WSHTML5Support.Models.IntegratePricesType.UseChannelPrices : WSHTML5Support.Models.IntegratePricesType.NOTSENT;
            }
            else
            {
                EFixPriceType? sbhfp = ci.SubChannel != null && ci.SubChannel.FixReservationPriceType.HasValue
                       ? ci.SubChannel.FixReservationPriceType.Value : _hotel.FixReservationPriceType;

                ip.Value = sbhfp.HasValue && sbhfp.Value == EFixPriceType.No ? WSHTML5Support.Models.IntegratePricesType.GROUPRESERVATION : WSHTML5Support.Models.IntegratePricesType.NOTSENT;
            }
            TPAReserMapping.Add(ip);
            if (TPAReserMapping.Count > 0)
            {
                hr.TPA_Extensions = new TPA_ExtensionsType();
                hr.TPA_Extensions.Items = TPAReserMapping.ToArray();
            }

            #endregion



            // Guests from every room are attached once, at reservation level. The room stays refer
            // to them only through the RPH numbers set in the loop.
            hr.ResGuests = res.ToArray();

            return hr;
        }

        #endregion
    }
}
