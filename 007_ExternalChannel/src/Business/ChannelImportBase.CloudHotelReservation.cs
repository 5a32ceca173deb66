/*
 * Builds one cloud web-service hotel reservation from a run of consecutive entries in ListRese:
 * index.Key is the first position and index.Value the number of entries, each becoming one room
 * stay. Services and guests from every room go into shared lists, and their reference numbers
 * (RPH) are the 1-based position of each item in those lists, so rooms point to them by number.
 * Each room's nightly prices and priced services are summed into the room total, and these totals
 * plus the general services give the global total. Global info, profiles, taxes and extensions
 * come from the first entry. The source reservations are also changed: services are marked as
 * included on rate, comments are added and rate plans can be raised.
 */
#region Using
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Xml.Serialization;
using ExternalChannelsCommon;
using GalreNex;
using ExternalChannel;
using ExternalChannel.Business;
using ExternalChannel.Data;
using WSCloud = WSCloudSupport.WSAlmeVoCloud;
#endregion

namespace ExternalChannel.Business
{
    public abstract partial class ChannelImportBase:ChannelBase
    {
        /// <summary>
        /// Returns the filled reservation. The index pair is read as (start, count), so the entries
        /// ListRese[Key] to ListRese[Key + Value - 1] must exist.
        /// </summary>
        protected WSCloud.HotelReservationsTypeHotelReservation GetCloudHotelReservation(KeyValuePair<int, int> index)
        {
            // Running total for ResGlobalInfo: general services added before the room loop, then
            // each room's unrounded total at 325. It is rounded only once, at 445.
            decimal totalReseFromService = 0;
            WSCloud.HotelReservationsTypeHotelReservation result = new WSCloud.HotelReservationsTypeHotelReservation();
            // The first entry supplies the creation date, the unique ID and the general services.
            // At 440 it is read again for the global part, because the loop reassigns rese.
            var rese = ListRese[index.Key];

            // CreateDateTime is sent only when the channel creation time, in UTC, is not later
            // than check-in in UTC. If creation is two hours after the check-in value, the field
            // stays unspecified.
            if (rese.ChannelReseDateTime.HasValue)
            {
                DateTime createDate = rese.ChannelReseDateTime.Value.ToUtcDateTime();
                DateTime checkInDate = rese.CheckIn.ToUtcDateTime();

                if (checkInDate >= createDate)
                {
                    result.CreateDateTime = createDate;
                    result.CreateDateTimeSpecified = true;
                }
            }

            result.CreatorID = GetCrsCreatorId();
            result.RoomStayReservation = true;

            // A single UniqueID carries the channel reservation code. Its Type is the same
            // CLOUDCHILDFREECODE constant that is used as a guest count code at 203.
            List<WSCloud.UniqueID_Type> internalReseCodes = new List<WSCloud.UniqueID_Type>();
            WSCloud.UniqueID_Type internalReseCode = new WSCloud.UniqueID_Type();
            internalReseCodes.Add(internalReseCode);
            internalReseCode.Type = CLOUDCHILDFREECODE;
            internalReseCode.ID = rese.ChannelReseCode;
            result.UniqueID = internalReseCodes.ToArray();

            List<WSCloud.ServiceType> serviceList = new List<WSCloud.ServiceType>();
            WSCloud.ServiceType cloudService = null;
            // General services that have a meal plan are copied into the first entry's Services.
            // The room loop then handles them at 130 and 140, where they can raise the rate plan
            // and be folded into the room price instead of becoming global services.
            if (rese.GeneralServices != null && rese.GeneralServices.Any())
            {
                if (rese.GeneralServices.Any(x => x.NhReservationMealPlan != null))
                {
                    if (rese.Services == null) rese.Services = new List<ServiceInformation>();
                    rese.Services.AddRange(rese.GeneralServices.Where(x => x.NhReservationMealPlan != null));
                }
                // General services already included on rate are not sent as services. Their
                // descriptions, joined with ", ", go into the reservation comments.
                rese.AddGeneralServicesComments(string.Join(", ", rese.GeneralServices.Where(x => x.IncludedOnRate).Select(x => x.ServiceIncludeOnRateDescription(MailDateFormat)).ToList()));

                // Only general services with no meal plan and not included on rate become
                // reservation-level services. Each adds price × quantity × days to the total, with
                // a null price counting as 0: 12.50 × 2 × 3 adds 75.
                foreach (var service in rese.GeneralServices.Where(x => x.NhReservationMealPlan == null && !x.IncludedOnRate))
                {
                    cloudService = GetCloudReservationService(service, rese.NhCurrencyCode);
                    serviceList.Add(cloudService);
                    // The RPH is set after Add, so the count equals the new item's 1-based
                    // position in serviceList.
                    cloudService.ServiceRPH = serviceList.Count.ToString();
                    totalReseFromService += (service.PriceAfterTax ?? 0) * service.Quantity * service.DaysCount;
                }
            }

            List<WSCloud.ResGuestType> guestList = new List<WSCloud.ResGuestType>();
            WSCloud.ResGuestType cloudGuest = null;

            // processa a pre-reserva
            List<object> roomDynamicTypes = null;
            List<object> reservationDynamicTypes = null;

            WSCloud.TPAMapping tpaMapping = null;

            List<WSCloud.ArrayOfRoomStaysTypeRoomStayRoomStay> roomStayList = new List<WSCloud.ArrayOfRoomStaysTypeRoomStayRoomStay>();
            WSCloud.ArrayOfRoomStaysTypeRoomStayRoomStay roomStay = null;

            decimal currRoomPrice;

            // One pass per entry of the group. If index.Value is 0 there are no room stays, but
            // the global part still reads ListRese[index.Key].
            for (int i = index.Key; i < index.Key + index.Value; i++)
            {
                roomDynamicTypes = new List<object>();
                reservationDynamicTypes = new List<object>();

                // Per-room total: nightly prices from 305 plus priced services from 144 and 150.
                // It ends up in roomStay.Total and in the global total.
                currRoomPrice = decimal.Zero;

                rese = ListRese[i];

                roomStay = new WSCloud.ArrayOfRoomStaysTypeRoomStayRoomStay();
                roomStayList.Add(roomStay);

                roomStay.TimeSpan = GetCloudTimeSpan(rese);

                roomStay.BasicPropertyInfo = new WSCloud.RoomStayTypeBasicPropertyInfo();
                roomStay.BasicPropertyInfo.HotelCode = rese.WnhHotel.HotelCode;
                roomStay.BasicPropertyInfo.HotelName = rese.WnhHotel.HotelName;
                roomStay.ResGuestRPHs = new WSCloud.ResGuestRPHsType();

                List<WSCloud.ResGuestRPHType> resGuestRPHType = new List<WSCloud.ResGuestRPHType>();

                // Each customer is added to the shared guest list, and the guest's RPH and the
                // room's reference hold the same number. The loop stops once the references reach
                // the sum of the five person counts: with 2 adults and 1 baby, a fourth customer
                // is skipped. Because the check follows the Add, one guest is still added when the
                // sum is 0.
                foreach (var customer in rese.Customers)
                {
                    var isMain = customer.Equals(rese.PrimaryCustomer);

                    cloudGuest = GetCloudReservationGuest(customer, isMain);
                    guestList.Add(cloudGuest);
                    cloudGuest.ResGuestRPH = guestList.Count.ToString();

                    WSCloud.ResGuestRPHType rph = new WSCloud.ResGuestRPHType();
                    rph.RPH = guestList.Count.ToString();
                    resGuestRPHType.Add(rph);

                    if (resGuestRPHType.Count >= rese.NumAdults + rese.NumChilds + rese.NumAdultsFree + rese.NumChildsFree + rese.NumBabies) break;
                }
                roomStay.ResGuestRPHs.ResGuestRPH = resGuestRPHType.ToArray();

                // Included additionals become comment text only when the hotel uses additionals as
                // included services.
                if (rese.AdditionalsIncluded != null && rese.AdditionalsIncluded.Any() && _hotel.UseAdditionals == EUseAdditionals.AsIncludedServices)
                {
                    rese.AddIncludeComments(string.Join(", ", rese.AdditionalsIncluded.Where(x => x.IncludedOnRate).Select(x => x.AdditionalIncludeOnRateDescription(MailDateFormat)).ToList()));
                }

                // The room's meal plan is the highest one among its services. Plans are compared
                // by turning the enum value into a char and parsing it as a number, so each value
                // must be the character code of a digit or short.Parse throws.
                PMSRatePlans? roomMealPlan = null;
                if (rese.Services != null)
                {
                    List<WSCloud.ArrayOfServiceRPHsTypeServiceRPHServiceRPH> roomServicesList = new List<WSCloud.ArrayOfServiceRPHsTypeServiceRPHServiceRPH>();
                    foreach (var srv in rese.Services)
                    {
                        // The first meal plan found is taken. A later service replaces it only if
                        // its parsed digit is larger, so plans '1' then '3' then '2' leave '3'.
                        if (srv.NhReservationMealPlan != null)
                            if(roomMealPlan != null)
                            {
                                if (roomMealPlan != null)
                                    if (srv.NhReservationMealPlan != roomMealPlan)
                                        if(short.Parse(((char)(int)srv.NhReservationMealPlan).ToString()) > short.Parse(roomMealPlan != null ? ((char)(int)roomMealPlan).ToString() : "0"))
                                            roomMealPlan = srv.NhReservationMealPlan;
                            }
                            else roomMealPlan = srv.NhReservationMealPlan;

                        // A priced meal-plan service not yet included is folded into the rate and
                        // added to the room price. Marking it IncludedOnRate lists it in the
                        // comment at 162 and keeps it out of the service list at 148.
                        if (!srv.IncludedOnRate && srv.PriceAfterTax > 0 && srv.NhReservationMealPlan != null)
                        {
                            IncludeServiceValueOnRate(rese, srv);

                            currRoomPrice += (srv.PriceAfterTax ?? 0) * srv.Quantity * srv.DaysCount;
                            srv.IncludedOnRate = true;
                        }

                        // Non-meal services not included on rate become cloud services in the
                        // shared list. The room refers to each by its RPH, and its price counts
                        // toward this room.
                        if (!srv.IncludedOnRate && srv.NhReservationMealPlan == null)
                        {
                            currRoomPrice += (srv.PriceAfterTax ?? 0) * srv.Quantity * srv.DaysCount;

                            WSCloud.ArrayOfServiceRPHsTypeServiceRPHServiceRPH serviceRph = new WSCloud.ArrayOfServiceRPHsTypeServiceRPHServiceRPH();
                            cloudService = GetCloudReservationService(srv, rese.NhCurrencyCode);
                            serviceList.Add(cloudService);
                            cloudService.ServiceRPH = serviceList.Count.ToString();

                            serviceRph.RPH = serviceList.Count.ToString();
                            roomServicesList.Add(serviceRph);
                        }
                    }

                    if (rese.Services != null && rese.Services.Any())
                        rese.AddServicesComments(string.Join(", ", rese.Services.Where(x => x.IncludedOnRate).Select(x => x.ServiceIncludeOnRateDescription(MailDateFormat)).ToList()));

                    // Each rate whose plan digit is lower than the room meal plan is raised to it,
                    // and its code and name are rebuilt from the enum. This runs before 231 and
                    // 259 read NHRatePlan, so the rate plans sent use the raised plan.
                    if(roomMealPlan != null)
                    {
                        foreach (var rt in rese.Rates.Values)
                        {
                            if (short.Parse(roomMealPlan != null ? ((char)(int)roomMealPlan).ToString() : "0") 
                                > short.Parse(((char)(int)rt.NHRatePlan).ToString()))
                            {
                                rt.NHRatePlan = (PMSRatePlans)roomMealPlan;
                                rt.NhRatePlanCode = ((char)(int)rt.NHRatePlan).ToString();
                                rt.NhRatePlanName = rt.NHRatePlan.ToString();
                            }
                        }
                    }

                    roomStay.ServiceRPHs = roomServicesList.ToArray();
                }

                List<WSCloud.RoomTypeType> roomTypes = new List<WSCloud.RoomTypeType>();
                // One room type entry per stay with NumberOfUnits "1". The description is sent
                // only when a room type name exists.
                WSCloud.RoomTypeType roomType = new WSCloud.RoomTypeType();
                roomTypes.Add(roomType);
                roomType.IsRoom = true;
                roomType.RoomTypeCode = rese.NhRoomTypeCode;
                roomType.NumberOfUnits = "1";
                if (!string.IsNullOrEmpty(rese.NhRoomTypeName))
                {
                    roomType.RoomDescription = new WSCloud.ParagraphType();
                    roomType.RoomDescription.Name = rese.NhRoomTypeName;
                }
                roomStay.RoomTypes = roomTypes.ToArray();

                roomStay.GuestCounts = new WSCloud.GuestCountType();
                roomStay.GuestCounts.IsPerRoomSpecified = true;
                roomStay.GuestCounts.IsPerRoom = true;
                List<WSCloud.GuestCountTypeGuestCount> GuestCount = new List<WSCloud.GuestCountTypeGuestCount>();
                // A guest count is added only for categories above zero, each under the code given
                // in the call.
                if (rese.NumAdults > 0)
                    InsertCloudGuestCount("10", rese.NumAdults, GuestCount);
                if (rese.NumChilds > 0)
                    InsertCloudGuestCount("8", rese.NumChilds, GuestCount);
                if (rese.NumChildsFree > 0)
                    InsertCloudGuestCount(CLOUDCHILDFREECODE, rese.NumChildsFree, GuestCount);
                if (rese.NumBabies > 0)
                    InsertCloudGuestCount("7", rese.NumBabies, GuestCount);
                roomStay.GuestCounts.GuestCount = GuestCount.ToArray();

                List<WSCloud.RatePlanType> RatePlan = new List<WSCloud.RatePlanType>();
                List<WSCloud.RoomStayTypeRoomRatesRoomRate> ratesList = new List<WSCloud.RoomStayTypeRoomRatesRoomRate>();

                List<WSCloud.TPAMappingRoomRateMappings> ratePlanPriceList = new List<WSCloud.TPAMappingRoomRateMappings>();
                // Counts price periods across all rates of this room and restarts for each room.
                // The same number is the RatePlanID, the RoomRate's RatePlanID and the mapping's
                // RoomRateRPH, which links the three. Two rates with 2 and 1 periods give IDs 1, 2
                // and 3.
                int ratePlanPriceKey = 0;
                foreach (KeyValuePair<string, RatesInformation> rates in rese.Rates)
                {
                    foreach (PriceDate priceData in rates.Value.Prices)
                    {
                        // These start at the extremes so the first comparisons at 276 and 278 take
                        // the period's own dates.
                        DateTime effectRateDate = DateTime.MaxValue;
                        DateTime expireRateDate = DateTime.MinValue;

                        ratePlanPriceKey++;

                        WSCloud.RatePlanType priceRate = new WSCloud.RatePlanType();
                        // The rate's own price rate code is used, but only when the
                        // reservation-level NhPriceRateCode is not empty.
                        if (!string.IsNullOrEmpty(rese.NhPriceRateCode))
                            priceRate.RatePlanCode = rates.Value.NhPriceRateCode;
                        priceRate.RatePlanID = ratePlanPriceKey.ToString();
                        priceRate.RatePlanType1 = "Unknown";
                        priceRate.MealsIncluded = new WSCloud.RatePlanTypeMealsIncluded();

                        priceRate.MealsIncluded.MealPlanIndicator = true;
                        priceRate.MealsIncluded.MealPlanCodes = new string[] { GetOTAMealPlanCodeToCloud(rates.Value.NHRatePlan) };

                        RatePlan.Add(priceRate);

                        // A rate mapping is emitted when an operator code or a price rate code
                        // exists, or when an allotment code exists. Each optional name is sent
                        // only with its code.
                        if (!(string.IsNullOrEmpty(rese.NhOperatorCode) && string.IsNullOrEmpty(rese.NhPriceRateCode)) || !string.IsNullOrEmpty(rese.NhAllotmentCode))
                        {
                            WSCloud.TPAMappingRoomRateMappings ratePlanPrice = new WSCloud.TPAMappingRoomRateMappings();

                            ratePlanPrice.RoomRateRPH = ratePlanPriceKey.ToString();

                            if (!string.IsNullOrEmpty(rese.NhOperatorCode))
                            {
                                ratePlanPrice.OperatorCode = rese.NhOperatorCode;
                                if (!string.IsNullOrEmpty(rese.NhOperatorName)) ratePlanPrice.OperatorName = rese.NhOperatorName;
                            }

                            if (!string.IsNullOrEmpty(rese.NhPriceRateCode))
                            {
                                ratePlanPrice.PriceRateCode = rese.NhPriceRateCode;
                                if (!string.IsNullOrEmpty(rese.NhPriceRateName)) ratePlanPrice.PriceRateName = rese.NhPriceRateName;
                            }

                            if (!string.IsNullOrEmpty(rese.NhAllotmentCode))
                            {
                                ratePlanPrice.AllotmentCode = rese.NhAllotmentCode;
                                if (!string.IsNullOrEmpty(rese.NhAllotmentName)) ratePlanPrice.AllotmentName = rese.NhAllotmentName;
                            }

                            ratePlanPrice.RatePlanCode = GetCloudRatePlanType(rates.Value.NHRatePlan);
                            ratePlanPrice.RoomTypeCode = rese.NhRoomTypeCode;
                            if (!string.IsNullOrEmpty(rese.NhRoomTypeName)) ratePlanPrice.RoomTypeName = rese.NhRoomTypeName;

                            ratePlanPriceList.Add(ratePlanPrice);
                        }

                        WSCloud.RoomStayTypeRoomRatesRoomRate rate = new WSCloud.RoomStayTypeRoomRatesRoomRate();
                        rate.RoomTypeCode = rese.NhRoomTypeCode;
                        rate.RatePlanCode = rates.Value.NhPriceRateCode;
                        rate.NumberOfUnits = "1";
                        rate.EffectiveDateSpecified = true;
                        rate.RatePlanID = ratePlanPriceKey.ToString();
                        rate.ExpireDateSpecified = true;
                        List<WSCloud.ArrayOfRateTypeRateRate> rateList = new List<WSCloud.ArrayOfRateTypeRateRate>();
                        WSCloud.ArrayOfRateTypeRateRate rateRate = null;

                        if (priceData.FromDate < effectRateDate)
                            effectRateDate = priceData.FromDate;
                        if (priceData.ToDate > expireRateDate)
                            expireRateDate = priceData.ToDate;

                        // Nights from FromDate to ToDate are grouped into runs of equal price, one
                        // cloud rate per run. With nights priced 100, 100, 120 and 120, two rates
                        // are made (nights 1–2 at 100, nights 3–4 at 120) and 440 is added to the
                        // room price.
                        DateTime dateRate = priceData.FromDate.Date;

                        DateTime? rateInicialDate = null;
                        decimal ratePrice = 0;
                        decimal nextRatePrice = 0;
                        while (dateRate <= priceData.ToDate)
                        {
                            nextRatePrice = rese.ChannelRoomPriceDate[dateRate];

                            if (rateInicialDate == null)
                            {
                                rateInicialDate = dateRate;
                                ratePrice = nextRatePrice;
                            }

                            // A price change closes the previous run on the day before the current
                            // night and starts a new run there.
                            if (ratePrice != nextRatePrice)
                            {
                                rateRate = GetCloudRate(rateInicialDate.Value, dateRate.AddDays(-1), ratePrice, rese.NhCurrencyCode);
                                rateList.Add(rateRate);

                                rateInicialDate = dateRate;
                                ratePrice = nextRatePrice;
                            }

                            currRoomPrice += nextRatePrice;

                            dateRate = dateRate.AddDays(1);
                        }

                        // Closes the last run. The while loop must run at least once, meaning
                        // FromDate.Date is not after ToDate; otherwise rateInicialDate is null and
                        // .Value throws InvalidOperationException.
                        rateRate = GetCloudRate(rateInicialDate.Value, dateRate.AddDays(-1), ratePrice, rese.NhCurrencyCode);
                        rateList.Add(rateRate);

                        rate.Rates = rateList.ToArray();
                        rate.EffectiveDate = effectRateDate.Date.ToUtcDateTime();
                        rate.ExpireDate = expireRateDate.Date.ToUtcDateTime();
                        ratesList.Add(rate);
                    }
                }

                // The room total is rounded to 2 places for display, but the unrounded value is
                // added to the global total. The global total is rounded once, so per-room
                // rounding differences do not build up.
                roomStay.Total = new WSCloud.TotalType();
                roomStay.Total.CurrencyCode = rese.NhCurrencyCode;
                roomStay.Total.DecimalPlaces = 2.ToString();
                roomStay.Total.AmountAfterTaxSpecified = true;
                roomStay.Total.AmountAfterTax = Math.Round(currRoomPrice, 2);
                totalReseFromService += currRoomPrice;

                // Room-level items (currency, entity, agency, card and rate mappings) go inside a
                // TPAMapping. That mapping is then placed in the room's extension list next to
                // market segment, source and invoice instruction.
                roomStay.TPA_Extensions = new WSCloud.TPA_ExtensionsType();
                tpaMapping = new WSCloud.TPAMapping();
                tpaMapping.ID = TPAMAPPINGID;
                WSCloud.CurrencyMapping currencyMapping = new WSCloud.CurrencyMapping();
                currencyMapping.value = rese.NhCurrencyCode;
                roomDynamicTypes.Add(currencyMapping);
                if (!string.IsNullOrEmpty(rese.NhEntityCode))
                {
                    WSCloud.EntityMapping entityMapping = new WSCloud.EntityMapping();
                    entityMapping.value = rese.NhEntityCode;
                    if (!string.IsNullOrEmpty(rese.NhEntityName)) entityMapping.name = rese.NhEntityName;
                    roomDynamicTypes.Add(entityMapping);
                }
                if (!string.IsNullOrEmpty(rese.NhAgencyCode))
                {
                    WSCloud.AgencyMapping agencyMapping = new WSCloud.AgencyMapping();
                    agencyMapping.value = rese.NhAgencyCode;
                    if (!string.IsNullOrEmpty(rese.NhAgencyName)) agencyMapping.name = rese.NhAgencyName;
                    roomDynamicTypes.Add(agencyMapping);
                }
                // The card mapping needs the hotel to integrate cards as credit cards and a mapped
                // card code. The same test is used at 417 and 492.
                if (
                    rese.CreditCardInformation != null
                    && _hotel.CreditCardIntegrationType == EBookingCreditCardIntegrationType.AsCreditCard
                    && !string.IsNullOrEmpty(rese.CreditCardInformation.NhCreditCardCode)
                    )
                {
                    roomDynamicTypes.Add(new WSCloud.CreditCardMapping() { value = rese.CreditCardInformation.NhCreditCardCode });
                }
                if (!string.IsNullOrEmpty(rese.NhMarketSegmentCode))
                {
                    reservationDynamicTypes.Add(new WSCloud.MarketSegment() { MarketSegmentCode = rese.NhMarketSegmentCode });
                }
                if(!string.IsNullOrEmpty(rese.NhMarketOriginCode))
                {
                    reservationDynamicTypes.Add(new WSCloud.SourceOfBusiness() { Value = rese.NhMarketOriginName, PrimaryCode = rese.NhMarketOriginCode, SourceOfBusinessCode = rese.NhMarketOriginCode });
                }
                // The value is converted by enum member name, so the cloud enum needs a member
                // with the same name or Enum.Parse throws ArgumentException. When the reservation
                // uses BookingComTransaction, the sub-channel's instruction is used instead. If
                // that is also BookingComTransaction or there is no sub-channel, nothing is sent.
                if (rese.InvoiceInstruction != EInvoiceInstruction.BookingComTransaction)
                    reservationDynamicTypes.Add(new WSCloud.InvoiceInstruction() { Value = (WSCloud.InvoiceInstructionType)Enum.Parse(typeof(WSCloud.InvoiceInstructionType), rese.InvoiceInstruction.ToString()) });
                else if (rese.SubChannel != null && rese.SubChannel.InvoiceInstruction != EInvoiceInstruction.BookingComTransaction)
                    reservationDynamicTypes.Add(new WSCloud.InvoiceInstruction() { Value = (WSCloud.InvoiceInstructionType)Enum.Parse(typeof(WSCloud.InvoiceInstructionType), rese.SubChannel.InvoiceInstruction.ToString()) });

                foreach (WSCloud.TPAMappingRoomRateMappings price in ratePlanPriceList) roomDynamicTypes.Add(price);

                tpaMapping.Items = roomDynamicTypes.ToArray();
                reservationDynamicTypes.Add(tpaMapping);
                roomStay.TPA_Extensions.Items = reservationDynamicTypes.ToArray();

                roomStay.RatePlans = RatePlan.ToArray();

                roomStay.RoomRates = new WSCloud.RoomStayTypeRoomRates();
                roomStay.RoomRates.RoomRate = ratesList.ToArray();

                // Comments are taken here, and the special-request text at 407 is appended
                // afterwards.
                roomStay.Comments = GetCloudReservationComments(rese);

                // processa as informacoes do special request
                string requestComments = string.Empty;
                if (rese.SpecialRequests != null && rese.SpecialRequests.Count > 0)
                {
                    List<WSCloud.ArrayOfSpecialRequestTypeSpecialRequestSpecialRequest> specialRequestList = new List<WSCloud.ArrayOfSpecialRequestTypeSpecialRequestSpecialRequest>();
                    WSCloud.ArrayOfSpecialRequestTypeSpecialRequestSpecialRequest specialRequest = null;

                    // Requests with a mapped code become SpecialRequests. Others are written as
                    // text lines, such as "code: AB name: Late arrival\n", and appended to the
                    // comments under a header.
                    foreach (SpecialRequestInformation request in rese.SpecialRequests)
                    {
                        if (!string.IsNullOrEmpty(request.NhRequestCode))
                        {
                            specialRequest = new WSCloud.ArrayOfSpecialRequestTypeSpecialRequestSpecialRequest();
                            specialRequestList.Add(specialRequest);

                            specialRequest.RequestCode = request.NhRequestCode;
                            if (!string.IsNullOrEmpty(request.NhRequestName)) specialRequest.Name = request.NhRequestName;
                        }
                        else
                        {
                            requestComments += (!string.IsNullOrEmpty(request.ChannelRequestCode) ? "code: " + request.ChannelRequestCode + " " : String.Empty)
                                                                  + (!string.IsNullOrEmpty(request.ChannelRequestName) ? "name: " + request.ChannelRequestName : String.Empty)
                                                                  + "\n";
                        }
                    }

                    if (!string.IsNullOrEmpty(requestComments))
                        roomStay.Comments = AddComments(roomStay.Comments, " Special Requests: \n" + requestComments);

                    roomStay.SpecialRequests = specialRequestList.ToArray();
                }

                List<WSCloud.GuaranteeType> guarantees = new List<WSCloud.GuaranteeType>();
                //#6855 - Trasmitir o numero do Voucher para o Webpms.  necessario manter a sequencia de informacao no Guarantee.
                if (!string.IsNullOrEmpty(rese.PMSVoucher))
                    guarantees.Add(GetCloudVoucherInformation(rese));

                // A guarantee is added when a mapped card is integrated as a credit card or when a
                // guarantee code exists. It follows the voucher entry, if there is one.
                if ((rese.CreditCardInformation != null && _hotel.CreditCardIntegrationType == EBookingCreditCardIntegrationType.AsCreditCard
                    && !string.IsNullOrEmpty(rese.CreditCardInformation.NhCreditCardCode)) || !string.IsNullOrEmpty(rese.NhGuarenteeCode))
                    guarantees.Add(GetCloudGuarantee(rese));

                GetCreditCardInformationAsComments(rese);

                // Guarantee is left unset when neither a voucher nor a guarantee applies.
                if (guarantees.Any())
                    roomStay.Guarantee = guarantees.ToArray();

                // Deposit payments are sent only if at least one payment has an integration type
                // other than None.
                if (rese.ReservationPayments != null && rese.ReservationPayments.Any(x => x.PMSPaymentIntegrationType != EBookingChannelPaymentsIntegrationType.None))
                {
                    List<WSCloud.ArrayOfRequiredPaymentsTypeGuaranteePaymentGuaranteePayment>
                        guarantee = GetCloudDepositPaymentsList(rese.ReservationPayments);
                    roomStay.DepositPayments = guarantee.ToArray();
                }
            }

            // Room stays and the shared service list are attached after the loop, so every RPH set
            // above points into these final arrays.
            result.RoomStays = roomStayList.ToArray();

            result.Services = new WSCloud.ServicesType();
            result.Services.Service = serviceList.ToArray();

            // processa a global
            rese = ListRese[index.Key];

            // The global total is the general services plus all room totals, rounded to 2 places,
            // in the first entry's currency.
            result.ResGlobalInfo = new WSCloud.ResGlobalInfoType();
            result.ResGlobalInfo.Total = new WSCloud.TotalType();
            result.ResGlobalInfo.Total.AmountAfterTaxSpecified = true;
            result.ResGlobalInfo.Total.AmountAfterTax = Math.Round(totalReseFromService, 2);
            result.ResGlobalInfo.Total.CurrencyCode = rese.NhCurrencyCode;
            result.ResGlobalInfo.Total.DecimalPlaces = 2.ToString();

            List<WSCloud.ArrayOfProfilesTypeProfileInfoProfileInfo> listProfileInfo = new List<WSCloud.ArrayOfProfilesTypeProfileInfoProfileInfo>();

            // Each profile (travel agency, company, representative corporation, group) is added
            // only when it is present and the hotel's integration setting for that kind asks for
            // it.
            if (rese.ChannelAgency != null && _hotel.TravelAgencyIntegrationType == EBookingTravelAgencyIntegrationType.AsTravelAgency)
            {
                listProfileInfo.Add(BuildTravelAgencyProfileInfo(rese.ChannelAgency));
            }

            if(rese.ChannelCompany != null && _hotel.CompanyIntegrationType == EBookingCompanyIntegrationType.AsEntity)
            {
                listProfileInfo.Add(BuildCompanyGroupProfileInfo("4", "3", rese.ChannelCompany));
            }

            if (rese.ChannelRepresentativeCorporation != null && _hotel.RepresentativeCorporationIntegrationType == EBookingCompanyIntegrationType.AsEntity)
            {
                listProfileInfo.Add(BuildCompanyGroupProfileInfo("3", "3", rese.ChannelRepresentativeCorporation));
            }

            if (rese.ChannelGroup != null && _hotel.GroupIntegrationType == EBookingGroupIntegrationType.AsGroup)
            {
                listProfileInfo.Add(BuildCompanyGroupProfileInfo("4", "6", rese.ChannelGroup));
            }

            // The reservation contact takes priority over the primary customer. It is built as a
            // non-main guest, and only its first profile is used; that guest is not added to
            // guestList.
            CustomerInformation primaryCustomer = ((rese.ReservationContact != null)
                                                   ? rese.ReservationContact : rese.PrimaryCustomer);
            if (primaryCustomer != null)
            {
                cloudGuest = GetCloudReservationGuest(primaryCustomer, false);
                listProfileInfo.Add(cloudGuest.Profiles[0]);
            }

            result.ResGlobalInfo.Profiles = listProfileInfo.ToArray();

            // The global guarantee is always set from the first entry, unlike the room-level
            // guarantee, which is conditional.
            result.ResGlobalInfo.Guarantee = GetCloudGuarantee(rese);

            if(rese.GeneralReservationPayments != null && rese.GeneralReservationPayments.Any(x => x.PMSPaymentIntegrationType != EBookingChannelPaymentsIntegrationType.None))
            {
                List<WSCloud.ArrayOfRequiredPaymentsTypeGuaranteePaymentGuaranteePayment>
                    guarantee = GetCloudDepositPaymentsList(rese.GeneralReservationPayments);
                result.ResGlobalInfo.DepositPayments = guarantee.ToArray();
            }

            reservationDynamicTypes = new List<object>();

            if (
                rese.CreditCardInformation != null 
                && _hotel.CreditCardIntegrationType == EBookingCreditCardIntegrationType.AsCreditCard
                && !string.IsNullOrEmpty(rese.CreditCardInformation.NhCreditCardCode))
            {
                // Builds a separate TPAMapping holding only the card mapping, separate from the
                // per-room mappings.
                tpaMapping = new WSCloud.TPAMapping();
                tpaMapping.ID = TPAMAPPINGID;
                tpaMapping.Items = new object[1];
                tpaMapping.Items[0] = new WSCloud.CreditCardMapping() { value = rese.CreditCardInformation.NhCreditCardCode };
                reservationDynamicTypes.Add(tpaMapping);
            }

            if (!string.IsNullOrEmpty(rese.NhMarketSegmentCode))
            {
                WSCloud.MarketSegment marketSegment = new WSCloud.MarketSegment();
                marketSegment.MarketSegmentCode = rese.NhMarketSegmentCode;
                reservationDynamicTypes.Add(marketSegment);
            }
            if (!string.IsNullOrEmpty(rese.NhMarketOriginCode))
            {
                WSCloud.SourceOfBusiness sources = new WSCloud.SourceOfBusiness();
                sources.Value = rese.NhMarketOriginName;
                sources.PrimaryCode = rese.NhMarketOriginCode;
                sources.SourceOfBusinessCode = rese.NhMarketOriginCode;

                reservationDynamicTypes.Add(sources);
            }

            // tax dinamic
            WSCloud.TaxesType reservationTaxes = new WSCloud.TaxesType();
            // The taxes entry is always added, and so is the price setting at 612, so the check at
            // 614 always passes and TPA_Extensions is always set.
            reservationDynamicTypes.Add(reservationTaxes);

            reservationTaxes.TaxInclusiveSpecified = true;
            // With defined definitions, the mapping tax's own setting wins. If there is no mapping
            // tax, or it defers to ChannelSubchannelDefinition, the sub-channel's setting is used,
            // or the hotel's when there is no sub-channel. Otherwise the channel-informed value
            // wins unless it is NotInformed, which falls back to the same chain.
            if (_hotel.UseReservationTaxInformation == EUseReservationTaxInformation.UseDefinedDefinitions)
            {
                reservationTaxes.TaxInclusive = (rese.MappingTax == null || rese.MappingTax.Taxes == EHotelChannelTaxesType.ChannelSubchannelDefinition)
                    ? (rese.SubChannel == null ? _hotel.Taxes == EHotelChannelTaxesType.TaxesIncluded : rese.SubChannel.Taxes == EHotelChannelTaxesType.TaxesIncluded)
                    : rese.MappingTax.Taxes == EHotelChannelTaxesType.TaxesIncluded;
            }
            else
            {
                reservationTaxes.TaxInclusive = (rese.InformedTaxes != TaxesValueType.NotInformed)
                    ? rese.InformedTaxes == TaxesValueType.TaxesIncluded
                    : (rese.MappingTax == null || rese.MappingTax.Taxes == EHotelChannelTaxesType.ChannelSubchannelDefinition)
                    ? (rese.SubChannel == null ? _hotel.Taxes == EHotelChannelTaxesType.TaxesIncluded : rese.SubChannel.Taxes == EHotelChannelTaxesType.TaxesIncluded)
                    : rese.MappingTax.Taxes == EHotelChannelTaxesType.TaxesIncluded;
            }

            reservationTaxes.FixedTaxInclusiveSpecified = true;
            // Same resolution order as 525, applied to fixed taxes.
            if (_hotel.UseReservationFixedTaxInformation == EUseReservationTaxInformation.UseDefinedDefinitions)
            {
                reservationTaxes.FixedTaxInclusive = (rese.MappingTax == null || rese.MappingTax.FixedTaxes == EHotelChannelTaxesType.ChannelSubchannelDefinition)
                    ? (rese.SubChannel == null ? _hotel.FixedTaxes == EHotelChannelTaxesType.TaxesIncluded : rese.SubChannel.FixedTaxes == EHotelChannelTaxesType.TaxesIncluded)
                    : rese.MappingTax.FixedTaxes == EHotelChannelTaxesType.TaxesIncluded;
            }
            else
            {
                reservationTaxes.FixedTaxInclusive = (rese.InformedFixedTaxes != TaxesValueType.NotInformed)
                    ? rese.InformedFixedTaxes == TaxesValueType.TaxesIncluded
                    : (rese.MappingTax == null || rese.MappingTax.FixedTaxes == EHotelChannelTaxesType.ChannelSubchannelDefinition)
                    ? (rese.SubChannel == null ? _hotel.FixedTaxes == EHotelChannelTaxesType.TaxesIncluded : rese.SubChannel.FixedTaxes == EHotelChannelTaxesType.TaxesIncluded)
                    : rese.MappingTax.FixedTaxes == EHotelChannelTaxesType.TaxesIncluded;
            }

            // reservation supplements
            IList<string> reservationSupplements = null;
            // When the reservation has no supplements of its own, the mapping tax's list is used
            // only if it exists and its ReservationSupplement is TaxesNotIncluded. Otherwise the
            // sub-channel's list is used, or the hotel's list when there is no sub-channel.
            if (!rese.ReservationsSupplementsSpecified)
            {
                reservationSupplements = !(rese.MappingTax == null || rese.MappingTax.ReservationSupplement != EHotelChannelTaxesType.TaxesNotIncluded)
                    ? rese.MappingTax.ReservationSupplements
                    : rese.SubChannel != null ? rese.SubChannel.ReservationSupplements : _hotel.ReservationSupplements;
            }
            else
            {
                reservationSupplements = rese.ReservationSupplements;
            }

            // A null or empty list sends no supplements element. Each code becomes one supplement
            // entry.
            if (reservationSupplements != null && reservationSupplements.Any())
            {
                WSCloud.ReservationServiceSupplements supplements = new WSCloud.ReservationServiceSupplements();
                reservationDynamicTypes.Add(supplements);

                var supplementList = new List<WSCloud.ReservationServiceSupplement>();

                foreach (var supplement in reservationSupplements)
                {
                    supplementList.Add(new WSCloud.ReservationServiceSupplement() { ServiceSupplementCode = supplement });
                }

                supplements.ReservationServiceSupplement = supplementList.ToArray();
            }

            // Each warning is sent with the text looked up from its numeric code, and its comment
            // is kept as given.
            if (rese.Warnings != null && rese.Warnings.Any())
            {
                List<WSCloud.ReservationIntegrationWarning> warnings = new List<WSCloud.ReservationIntegrationWarning>();
                foreach (var warning in rese.Warnings.Values)
                {
                    warnings.Add(new WSCloud.ReservationIntegrationWarning() { Text = ChannelReservationInformation.GetErrorMsg(((int)warning.Code).ToString()), Comment = warning.Comment });
                }

                reservationDynamicTypes.Add(new WSCloud.ReservationIntegrationWarnings() { ReservationIntegrationWarning = warnings.ToArray() });
            }

            // Channel prices are the default. An explicit setting on the reservation wins.
            // Otherwise the sub-channel's fix-price type is used if set, or else the hotel's, and
            // only No keeps channel prices; any other value selects tariff code or current date.
            var integratePrice = new WSCloud.IntegratePrices();
            integratePrice.value = WSCloud.IntegratePricesType.UseChannelPrices;

            if (rese.IntegratePricesTypeSpecified)
            {
                integratePrice.value = rese.IntegratePrices == IntegratePricesType.UseChannelPrices
                    ? WSCloud.IntegratePricesType.UseChannelPrices : WSCloud.IntegratePricesType.UseTariffCodeOrCurrentDate;
            }
            else
            {
                var _fixprice = rese.SubChannel == null || rese.SubChannel.FixReservationPriceType == null
                ? _hotel.FixReservationPriceType : rese.SubChannel.FixReservationPriceType.Value;

                integratePrice.value = _fixprice == EFixPriceType.No
                    ? WSCloud.IntegratePricesType.UseChannelPrices : WSCloud.IntegratePricesType.UseTariffCodeOrCurrentDate;
            }

            reservationDynamicTypes.Add(integratePrice);

            if (reservationDynamicTypes.Count > 0)
            {
                result.TPA_Extensions = new WSCloud.TPA_ExtensionsType();
                result.TPA_Extensions.Items = reservationDynamicTypes.ToArray();
            }


            // Guests from every room stay are attached last, so their RPHs match the references in
            // each RoomStay.
            result.ResGuests = guestList.ToArray();
            return result;
        }
    }
}
