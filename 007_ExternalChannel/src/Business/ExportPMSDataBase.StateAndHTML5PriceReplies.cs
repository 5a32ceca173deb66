/*
 * Holds the shared state of a PMS export run: the export request, the reported status and error,
 * and the collectors for PMS data, warnings, errors and communications. CheckRequest fills in
 * missing dates on the request and trims each per-type date range to the hotel's export window.
 * The two candidate builders turn an element type into the restriction and length-of-stay filters
 * of an OTA availability request. AnalizeHTML5PriceResponse reads a successful
 * OTA_HotelRatePlanRS, builds price entries and appends them to PMSDataInformation, or throws
 * ExportProcessException when the response has no success item.
 * InsertHTML5DeleteLenthOfStayElementsByType appends delete entries for arrival-based minimum or
 * maximum stays that a message leaves out.
 */
using ExternalChannel.CHNExceptions;
using ExternalChannel.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using ExternalChannelsCommon;

namespace ExternalChannel.Business
{
    public abstract partial class ExportPMSDataBase : ChannelBase
    {
        /// <summary>
        /// Información del pedido de exportación
        /// </summary>
        /// <remarks>
        /// This must be set before FindCloudDataToExport runs, because that method dereferences it
        /// when no LoadFile is configured.
        /// </remarks>
        public ExportRequestInProcess ExportRequest { get; set; }

        /// <summary>
        /// Starts as null, so any code that uses it must create it first or check for null.
        /// </summary>
        protected CancellationTokenSource CancelSource = null;

        /// <summary>
        /// Estado del pedido
        /// </summary>
        protected EExportRequestStatus InformedRequestStatus { get; set; }
        public String InformedError { get; set; }
        /// <summary>
        /// Price and length-of-stay entries from the methods below are appended here through
        /// AddRangeSafe.
        /// </summary>
        protected PMSDataInformationThreadSafe PMSDataInformation = new PMSDataInformationThreadSafe();
        /// <summary>
        /// These collectors use the ThreadSafe wrapper types rather than plain lists.
        /// </summary>
        protected StringThreadSafe Warnings = new StringThreadSafe();
        protected StringTupleThreadSafe ErrorListAll = new StringTupleThreadSafe();
        protected StringTupleThreadSafe ComunicationListAll = new StringTupleThreadSafe();
        
        /// <summary>
        /// Unlike the wrappers above, these are plain List and Dictionary instances with no locking
        /// of their own.
        /// </summary>
        protected List<ChannelDataToExport> DataToExport = new List<ChannelDataToExport>();
        protected List<PMSDataInfo> PMSDataToExport = new List<PMSDataInfo>();
        protected Dictionary<string, ExternalRequest> ExternalRequestListByIdentifier = new Dictionary<string, ExternalRequest>();
        protected List<Comunicator> _externalInvoquedList = new List<Comunicator>();
        protected List<PMSWSRequest> _pmsWSCallList = new List<PMSWSRequest>();

        protected ChannelExportMessage ExportMessageInformation = new ChannelExportMessage();
        

        /// <summary>
        /// Passes the hotel, the current time and the version labels to ChannelBase, then keeps the
        /// request. The status starts as None.
        /// </summary>
        public ExportPMSDataBase(HotelChannel hotel, DateTime dateTimeNow, ExportRequestInProcess exportRequest, String lblVersion, String version)
            : base(hotel, dateTimeNow, lblVersion, version)
        {
            ExportRequest = exportRequest;

            InformedRequestStatus = EExportRequestStatus.None;
        }

        /// <summary>
        /// ExportRequest stays null here, so it must be assigned before CheckRequest runs, because
        /// CheckRequest reads it without a null check.
        /// </summary>
        public ExportPMSDataBase()
        {
            InformedRequestStatus = EExportRequestStatus.None;
        }

        /// <summary>
        /// Normalizes the request dates. A From of DateTime.MinValue or a To of DateTime.MaxValue
        /// means unset and gets the hotel default. Each per-type range is then trimmed to the
        /// hotel's limit window. A range that cannot overlap the window is emptied by setting both
        /// ends to MinValue. Example with a window of days 0 to 90: days -5 to 20 become 0 to 20;
        /// days -30 to -10 are emptied; days 100 to 120 are emptied.
        /// </summary>
        protected virtual void CheckRequest()
        {
            // With no per-type requests nothing happens, not even the top-level defaulting.
            if (ExportRequest.ExportRequestByType != null)
            {
                // The top-level From and To only get defaults. They are not trimmed to the limit
                // window, unlike the per-type ranges below.
                if (ExportRequest.From.Date == DateTime.MinValue.Date) ExportRequest.From = _hotel.GetDefaultDateFromExport(DateTimeNow);
                if (ExportRequest.To.Date == DateTime.MaxValue.Date) ExportRequest.To = _hotel.GetDefaultDateToExport(DateTimeNow);

                // Both limits are computed once from DateTimeNow, so every per-type range is
                // checked against the same window.
                DateTime limitFrom = _hotel.GetLimitDateFromExport(DateTimeNow);
                DateTime limitTo = _hotel.GetLimitDateToExport(DateTimeNow);

                foreach (var dataRequest in ExportRequest.ExportRequestByType.Values)
                {
                    if (dataRequest.From.Date == DateTime.MinValue.Date) dataRequest.From = _hotel.GetDefaultDateFromExport(DateTimeNow);
                    if (dataRequest.To.Date == DateTime.MaxValue.Date) dataRequest.To = _hotel.GetDefaultDateToExport(DateTimeNow);

                    // A range lying wholly before the window, or starting after its end, is
                    // emptied. MinValue on both ends serves as the empty marker.
                    if ((dataRequest.From.Date < limitFrom.Date && dataRequest.To.Date < limitFrom.Date) || dataRequest.From.Date > limitTo.Date)
                    {
                        dataRequest.From = DateTime.MinValue.Date;
                        dataRequest.To = DateTime.MinValue.Date;
                    }
                    else
                    {
                        // Ranges that partly overlap the window are trimmed at whichever end
                        // sticks out. Example: days -5 to 120 with a window of 0 to 90 become 0 to
                        // 90.
                        if (dataRequest.From.Date == DateTime.MinValue.Date || dataRequest.From.Date < limitFrom.Date) dataRequest.From = limitFrom.Date;
                        if (dataRequest.To.Date == DateTime.MaxValue.Date || dataRequest.To.Date > limitTo.Date) dataRequest.To = limitTo.Date;
                    }

                    // Any range still reversed after defaulting and trimming is emptied too.
                    // Example: From day 10 and To day 5 become MinValue and MinValue. An already
                    // emptied range has equal ends, so it does not match here.
                    if (dataRequest.To.Date < dataRequest.From.Date)
                    {
                        dataRequest.From = DateTime.MinValue.Date;
                        dataRequest.To = DateTime.MinValue.Date;
                    }
                }
            }
        }

        /// <summary>
        /// Restrictions asks for all restrictions through the SendAllRestrictions flag and sets no
        /// candidate array. Master, Arrival and Departure each produce an array with that one
        /// candidate. Any other element type gets an empty array rather than null.
        /// </summary>
        protected virtual DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestRestrictionStatusCandidates GetNHRestrictionStatusCandidates(EExportElementType elementType)
        {
            DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestRestrictionStatusCandidates wsRestrictionStatusCandidates = new DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestRestrictionStatusCandidates();

            if (elementType == EExportElementType.Restrictions)
            {
                wsRestrictionStatusCandidates.SendAllRestrictionsSpecified = true;
                wsRestrictionStatusCandidates.SendAllRestrictions = true;
            }
            else
            {
                // At most one candidate is added, because the element type can match only one of
                // the three checks below.
                List<DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestRestrictionStatusCandidatesRestrictionStatusCandidate> restrictionStatusCandidates = new List<DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestRestrictionStatusCandidatesRestrictionStatusCandidate>();
                
                if (elementType == EExportElementType.Master)
                {
                    restrictionStatusCandidates.Add(new ExternalChannel.DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestRestrictionStatusCandidatesRestrictionStatusCandidate() { RestrictionSpecified = true, Restriction = ExternalChannel.DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestRestrictionStatusCandidatesRestrictionStatusCandidateRestriction.Master });
                }

                if (elementType == EExportElementType.Arrival)
                {
                    restrictionStatusCandidates.Add(new ExternalChannel.DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestRestrictionStatusCandidatesRestrictionStatusCandidate() { RestrictionSpecified = true, Restriction = ExternalChannel.DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestRestrictionStatusCandidatesRestrictionStatusCandidateRestriction.Arrival });
                }

                if (elementType == EExportElementType.Departure)
                {
                    restrictionStatusCandidates.Add(new ExternalChannel.DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestRestrictionStatusCandidatesRestrictionStatusCandidate() { RestrictionSpecified = true, Restriction = ExternalChannel.DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestRestrictionStatusCandidatesRestrictionStatusCandidateRestriction.Departure });
                }

                wsRestrictionStatusCandidates.RestrictionStatusCandidate = restrictionStatusCandidates.ToArray();
            }

            return wsRestrictionStatusCandidates;
        }

        /// <summary>
        /// Restrictions yields both an arrival-based MinLOS and an arrival-based MaxLOS candidate.
        /// ArrivalMinLOS and ArrivalMaxLOS yield only their own candidate. Any other type gets an
        /// empty array.
        /// </summary>
        protected virtual DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidates GetNHLengthsOfStayCandidates(EExportElementType elementType)
        {
            DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidates wsLengthsOfStayCandidates = new DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidates();
            List<DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate> lengthsOfStayCandidates = new List<DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate>();

            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMinLOS)
            {
                lengthsOfStayCandidates.Add(new ExternalChannel.DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate() { MinMaxMessageTypeSpecified = true, MinMaxMessageType = ExternalChannel.DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MinLOS, ArrivalDateBasedSpecified = true, ArrivalDateBased = true });
            }

            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMaxLOS)
            {
                lengthsOfStayCandidates.Add(new ExternalChannel.DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate() { MinMaxMessageTypeSpecified = true, MinMaxMessageType = ExternalChannel.DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MaxLOS, ArrivalDateBasedSpecified = true, ArrivalDateBased = true });
            }

            wsLengthsOfStayCandidates.LengthOfStayCandidate = lengthsOfStayCandidates.ToArray();

            return wsLengthsOfStayCandidates;
        }

        /// <summary>
        /// The response counts as successful only when Items contains a SuccessType. For each rate
        /// plan with rates, and each rate in it, the method builds a weekday mask and the occupancy
        /// prices, and picks the requests to report against. It settles the tax flags, then asks
        /// CheckIfPeriodApply for the period shared by the plan and the first request's date range.
        /// One set of price entries per request is appended to PMSDataInformation.
        /// </summary>
        protected virtual void AnalizeHTML5PriceResponse(WSHTML5Support.Models.OTA_HotelRatePlanRS response, List<PMSHTML5PriceRequest> requestList)
        {
            List<PMSDataInfo> listDataInfo = null;
            String sellRule, sWeekDays;

            bool taxesincluded, fixtaxesincluded;

            List<PMSHTML5PriceRequest> pmsPriceRequest = null;
            PMSHTML5PriceRequest pmsPriceRequestAux;

            OccupancyPrice priceOccupancy = null;

            // Declared outside the loops and only changed by TryParse, so the last parsed
            // DecimalPlaces carries over to later amounts, rates and plans. If DecimalPlaces is
            // present but not an integer, TryParse sets it to 0.
            int decimals = 2;
            decimal finalAmountById = 0;

            decimal priceWithoutTax, priceWithTax, taxAmount;
            List<OccupancyPrice> priceOccupancyAll = null;

            // Items is cast to object[] because it holds mixed element types, such as success,
            // rate plans and errors, that are filtered by OfType.
            if (response != null && response.Items != null && ((object[])response.Items).OfType<WSHTML5Support.Models.SuccessType>().FirstOrDefault() != null)
            {
                foreach (WSHTML5Support.Models.OTA_HotelRatePlanRSRatePlans hotelRatePlans in ((object[])response.Items).OfType<WSHTML5Support.Models.OTA_HotelRatePlanRSRatePlans>().Where(x => x.RatePlan != null && x.RatePlan.Any()))
                {
                    #region RatePlan
                    foreach (WSHTML5Support.Models.HotelRatePlanType ratePlan in hotelRatePlans.RatePlan.Where(x => x.Rates != null && x.Rates.Any()))
                    {
                        // Stays empty for every rate in this method, and is passed as the sell
                        // rule of each price entry.
                        sellRule = string.Empty;

                        String identifier = ratePlan.UniqueID != null && !String.IsNullOrEmpty(ratePlan.UniqueID.ID) ? ratePlan.UniqueID.ID : String.Empty;

                        foreach (WSHTML5Support.Models.HotelRatePlanTypeRate rate in ratePlan.Rates)
                        {
                            // Reset from the hotel settings for each rate, so an override read
                            // from one rate's TaxesType does not carry over to the next rate.
                            taxesincluded = _hotel.Taxes == EHotelChannelTaxesType.TaxesIncluded;
                            fixtaxesincluded = _hotel.FixedTaxes == EHotelChannelTaxesType.TaxesIncluded;
                            sWeekDays = String.Empty;
                            #region WeekDays
                            // Builds a seven-character mask starting on Sunday. A day is "1" only
                            // when its flag is specified and true. Example: only Mon and Fri set
                            // gives "0100010".
                            if (!rate.SunSpecified || rate.SunSpecified && !rate.Sun) sWeekDays += "0"; else sWeekDays += "1";
                            if (!rate.MonSpecified || rate.MonSpecified && !rate.Mon) sWeekDays += "0"; else sWeekDays += "1";
                            if (!rate.TueSpecified || rate.TueSpecified && !rate.Tue) sWeekDays += "0"; else sWeekDays += "1";
                            if (!rate.WedsSpecified || rate.WedsSpecified && !rate.Weds) sWeekDays += "0"; else sWeekDays += "1";
                            if (!rate.ThurSpecified || rate.ThurSpecified && !rate.Thur) sWeekDays += "0"; else sWeekDays += "1";
                            if (!rate.FriSpecified || rate.FriSpecified && !rate.Fri) sWeekDays += "0"; else sWeekDays += "1";
                            if (!rate.SatSpecified || rate.SatSpecified && !rate.Sat) sWeekDays += "0"; else sWeekDays += "1";

                            // A rate that names no day at all is treated as valid on every day.
                            if (sWeekDays == "0000000") sWeekDays = "1111111";
                            #endregion

                            #region Price
                            // A new list for each rate, so each rate's entries carry only that
                            // rate's prices.
                            priceOccupancyAll = new List<OccupancyPrice>();

                            if (rate.BaseByGuestAmts != null)
                            {
                                // Only amounts whose AgeQualifyingCode is ADULTCODE or "8" are
                                // read, and "8" maps to Child. Amounts with any other code are
                                // skipped.
                                foreach (WSHTML5Support.Models.RateUploadTypeBaseByGuestAmt baseGuestAmt in rate.BaseByGuestAmts.Where(x => x.AgeQualifyingCode == ADULTCODE || x.AgeQualifyingCode == "8"))
                                {
                                    EOcupancyType occupancyType = EOcupancyType.Adult;
                                    if (baseGuestAmt.AgeQualifyingCode == "8") occupancyType = EOcupancyType.Child;

                                    if (!string.IsNullOrEmpty(baseGuestAmt.DecimalPlaces)) Int32.TryParse(baseGuestAmt.DecimalPlaces, out decimals);

                                    // Reset for each amount, so a FixedTaxes value from a previous
                                    // amount is not reused when this one has none.
                                    finalAmountById = 0;

                                    if (baseGuestAmt.TPA_Extensions != null && baseGuestAmt.TPA_Extensions.Items != null)
                                    {
                                        WSHTML5Support.Models.FixedTaxes fixedTaxes = (WSHTML5Support.Models.FixedTaxes)((object[])baseGuestAmt.TPA_Extensions.Items).FirstOrDefault(x => x is WSHTML5Support.Models.FixedTaxes);
                                        if (fixedTaxes != null && fixedTaxes.AmountSpecified) finalAmountById = fixedTaxes.Amount;
                                    }

                                    // Both prices are rounded before the tax is taken as their
                                    // difference. Example with 2 decimals: 100.456 and 110.504
                                    // become 100.46 and 110.50, giving a tax of 10.04.
                                    priceWithoutTax = Math.Round(baseGuestAmt.AmountBeforeTax, decimals);
                                    priceWithTax = Math.Round(baseGuestAmt.AmountAfterTax, decimals);

                                    // Int32.Parse throws when NumberOfGuests is missing or not
                                    // numeric. The per-room flag is true only when Type is exactly
                                    // "IsPerRoom".
                                    priceOccupancy = new OccupancyPrice(Int32.Parse(baseGuestAmt.NumberOfGuests), occupancyType, priceWithTax, priceWithoutTax, priceWithTax - priceWithoutTax, finalAmountById, decimals, !String.IsNullOrEmpty(baseGuestAmt.Type) && baseGuestAmt.Type == "IsPerRoom");
                                    priceOccupancyAll.Add(priceOccupancy);
                                }
                            }

                            if (rate.AdditionalGuestAmounts != null)
                            {
                                foreach (WSHTML5Support.Models.RateUploadTypeAdditionalGuestAmount additionalGuestAmt in rate.AdditionalGuestAmounts.Where(x => x.AgeQualifyingCode == ADULTCODE || x.AgeQualifyingCode == "8"))
                                {
                                    EOcupancyType occupancyType = EOcupancyType.ExtraAdult;
                                    if (additionalGuestAmt.AgeQualifyingCode == "8") occupancyType = EOcupancyType.ExtraChild;

                                    finalAmountById = 0;

                                    if (additionalGuestAmt.TPA_Extensions != null && additionalGuestAmt.TPA_Extensions.Items != null)
                                    {
                                        WSHTML5Support.Models.FixedTaxes fixedTaxes = (WSHTML5Support.Models.FixedTaxes)((object[])additionalGuestAmt.TPA_Extensions.Items).FirstOrDefault(x => x is WSHTML5Support.Models.FixedTaxes);
                                        if (fixedTaxes != null && fixedTaxes.AmountSpecified) finalAmountById = fixedTaxes.Amount;
                                    }

                                    // For additional guests the tax is read directly and the
                                    // before-tax price is derived from it, the reverse of the base
                                    // amounts. The rounding uses the decimals left by the last
                                    // base amount parsed, or 2 if none was parsed. A missing
                                    // Taxes element counts as zero tax.
                                    taxAmount = additionalGuestAmt.Taxes != null ? Math.Round(additionalGuestAmt.Taxes.Amount, decimals) : 0;
                                    priceWithTax = Math.Round(additionalGuestAmt.Amount, decimals);

                                    // Extra-guest prices always count one guest and are never per
                                    // room. Example: Amount 30 with Taxes 3 gives 30 with tax and
                                    // 27 without.
                                    priceOccupancy = new OccupancyPrice(1, occupancyType, priceWithTax, priceWithTax - taxAmount, taxAmount, finalAmountById, decimals, false);
                                    priceOccupancyAll.Add(priceOccupancy);
                                }
                            }
                            #endregion

                            // Only a Remove notification marks the entries as Delete. Otherwise
                            // the action stays null.
                            EExportElementAction? pmsElementAction = null;
                            if (ratePlan.RatePlanNotifType == WSHTML5Support.Models.HotelRatePlanTypeRatePlanNotifType.Remove) pmsElementAction = EExportElementAction.Delete;

                            // When the caller passes requests, every rate in the response is
                            // reported against all of them. Otherwise a single request is built
                            // from this rate plan's dates and this rate's codes.
                            if (requestList != null && requestList.Any()) pmsPriceRequest = requestList;
                            else
                            {
                                pmsPriceRequestAux = new PMSHTML5PriceRequest();
                                pmsPriceRequest = new List<PMSHTML5PriceRequest>();

                                pmsPriceRequestAux.WSRequest = new WSHTML5Support.Models.OTA_HotelRatePlanRQRatePlan();
                                pmsPriceRequestAux.WSRequest.DateRange = new WSHTML5Support.Models.OTA_HotelRatePlanRQRatePlanDateRange();
                                pmsPriceRequestAux.WSRequest.DateRange.Start = ratePlan.Start;
                                pmsPriceRequestAux.WSRequest.DateRange.End = ratePlan.End;

                                // The request is added before its codes are filled in. The list
                                // holds the same object, so the assignments below still reach the
                                // listed entry.
                                pmsPriceRequest.Add(pmsPriceRequestAux);

                                pmsPriceRequestAux.PMSApplicationControlData.RoomTypeCode = rate.InvCode;
                                pmsPriceRequestAux.PMSApplicationControlData.PriceRateCode = ratePlan.RatePlanCode;

                                if (rate.TPA_Extensions != null && rate.TPA_Extensions.Items != null)
                                {
                                    WSHTML5Support.Models.TPAMapping tpaMapping = (WSHTML5Support.Models.TPAMapping)((object[])rate.TPA_Extensions.Items).FirstOrDefault(x => x is WSHTML5Support.Models.TPAMapping);
                                    // Only a mapping whose ID equals TPAMAPPINGID supplies the PMS
                                    // codes below.
                                    if (tpaMapping != null && tpaMapping.ID == TPAMAPPINGID && tpaMapping.Items != null)
                                    {

                                        WSHTML5Support.Models.PMSStatusApplication pmsrAplication = (WSHTML5Support.Models.PMSStatusApplication)((object[])tpaMapping.Items).FirstOrDefault(x => x is WSHTML5Support.Models.PMSStatusApplication);
                                        if (pmsrAplication != null)
                                        {
                                            pmsPriceRequestAux.PMSApplicationControlData.EntityCode = pmsrAplication.EntityCode;
                                            pmsPriceRequestAux.PMSApplicationControlData.AgencyCode = pmsrAplication.AgencyCode;
                                            pmsPriceRequestAux.PMSApplicationControlData.OperatorCode = pmsrAplication.OperatorCode;
                                            pmsPriceRequestAux.PMSApplicationControlData.AllotmentCode = pmsrAplication.AllotmentCode;
                                            pmsPriceRequestAux.PMSApplicationControlData.PackageCode = pmsrAplication.PackageCode;
                                            // When a package code is present, the price rate code
                                            // is cleared, so the entry is keyed by the package
                                            // instead of the rate plan.
                                            pmsPriceRequestAux.PMSApplicationControlData.PriceRateCode = !String.IsNullOrEmpty(pmsrAplication.PackageCode) ? null : pmsPriceRequestAux.PMSApplicationControlData.PriceRateCode;
                                            // The meal plan enum's numeric value plus one becomes
                                            // the rate plan code. Example: the enum's first value,
                                            // 0, gives "1".
                                            if (pmsrAplication.MealPlanCodeSpecified) pmsPriceRequestAux.PMSApplicationControlData.RatePlan = ((int)pmsrAplication.MealPlanCode+1).ToString();
                                        }
                                    }
                                }
                            }

                            // Without any TPA extensions, both flags keep the per-rate reset from
                            // the hotel settings.
                            if (rate.TPA_Extensions != null && rate.TPA_Extensions.Items != null)
                            {
                                WSHTML5Support.Models.TaxesType taxesType = (WSHTML5Support.Models.TaxesType)((object[])rate.TPA_Extensions.Items).FirstOrDefault(x => x is WSHTML5Support.Models.TaxesType);
                                // A flag sent in the response overrides the hotel's configured tax
                                // setting. When the response does not send it, the hotel setting
                                // decides. Without any TPA extensions, both flags keep the hotel
                                // settings.
                                taxesincluded = taxesType != null && taxesType.TaxInclusiveSpecified ? taxesType.TaxInclusive : _hotel.Taxes == EHotelChannelTaxesType.TaxesIncluded;
                                fixtaxesincluded = taxesType != null && taxesType.FixedTaxInclusiveSpecified ? taxesType.FixedTaxInclusive : _hotel.FixedTaxes == EHotelChannelTaxesType.TaxesIncluded;
                            }

                            // Only the first request's date range is used, even when several
                            // requests were passed in. Example: if the first covers days 1 to 10
                            // and the second days 20 to 30, both get entries limited to days 1 to
                            // 10.
                            DateTime rangeStart = pmsPriceRequest[0].WSRequest.DateRange.Start.Date, rangeEnd = pmsPriceRequest[0].WSRequest.DateRange.End.Date;

                            DateTime periodStart, periodEnd;
                            // Entries are created only when CheckIfPeriodApply returns true, using
                            // the period it writes to periodStart and periodEnd.
                            if (CheckIfPeriodApply(ratePlan.Start, ratePlan.End, sWeekDays, rangeStart, rangeEnd, out periodStart, out periodEnd))
                            {
                                // Each request gets its own CreatePMSDataInfo call, with its own
                                // codes, occupancy limits and price type. All calls pass the same
                                // priceOccupancyAll list instance.
                                foreach (PMSHTML5PriceRequest pmsrequest in pmsPriceRequest)
                                {
                                    listDataInfo = CreatePMSDataInfo(pmsElementAction, EExportElementType.Prices, EDataUpdateType.RPRates, DateTimeNow, string.Empty, periodStart, periodEnd,
                                                                    pmsrequest.PMSApplicationControlData.RoomTypeCode, pmsrequest.PMSApplicationControlData.OperatorCode, pmsrequest.PMSApplicationControlData.AllotmentCode, null, pmsrequest.PMSApplicationControlData.PriceRateCode, pmsrequest.PMSApplicationControlData.PackageCode, pmsrequest.PMSApplicationControlData.RatePlan, rate.CurrencyCode,
                                                                    pmsrequest.PMSApplicationControlData.EntityCode, pmsrequest.PMSApplicationControlData.AgencyCode, null, null, sWeekDays, sellRule, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty,
                                                                    taxesincluded, fixtaxesincluded, pmsrequest.PMSApplicationControlData.OffShorePricesWhenApply, pmsrequest.PMSApplicationControlData.MinAdults, pmsrequest.PMSApplicationControlData.MaxAdults, 
                                                                    pmsrequest.PMSApplicationControlData.MinChilds, pmsrequest.PMSApplicationControlData.MaxChilds, pmsrequest.PMSApplicationControlData.ExtraAdults, pmsrequest.PMSApplicationControlData.ExtraChilds, pmsrequest.PMSApplicationControlData.ChannelRatePriceType, priceOccupancyAll);

                                    PMSDataInformation.AddRangeSafe(listDataInfo);
                                }
                            }
                        }
                    }
                    #endregion
                }
            }
            else
            {
                // Reached when the response is null, has no Items, or lacks a SuccessType. Each
                // error is appended as "code: text," and the last comma is kept.
                String error = string.Empty;

                if (response != null && response.Items != null && ((object[])response.Items).Any(x => x is WSHTML5Support.Models.ErrorsType))
                {
                    foreach (WSHTML5Support.Models.ErrorsType errors in ((object[])response.Items).OfType<WSHTML5Support.Models.ErrorsType>().Where(x => x.Error != null))
                    {
                        foreach (WSHTML5Support.Models.ErrorType errorItem in errors.Error)
                        {
                            error += string.Format("{0}: {1},", errorItem.Code, errorItem.ShortText);
                        }
                    }
                }

                // Logs a verbose trace before throwing, so the failure appears in the general log
                // even if a caller catches the exception.
                CommonTraceLog.GeneralLog.TraceVerbose("Error en la respuesta del PMS");
                // The collected error text is included only when at least one error element was
                // found. Otherwise the message is the bare text.
                throw new ExportProcessException(!string.IsNullOrEmpty(error) ? "Error on PMS HTML5 response: " + error : "Error on PMS HTML5 response");
            }
        }

        /// <summary>
        /// Adds delete entries only for arrival-based messages. For each of MaxLOS and MinLOS that
        /// the element type covers and that the message leaves out, it adds one Restrictions entry
        /// valued DELETELENGTHOFSTAY over the given dates and codes.
        /// availStatusMessageLengthsOfStay is read without a null check, so it must not be null.
        /// </summary>
        protected virtual void InsertHTML5DeleteLenthOfStayElementsByType(EExportElementType elementType, String pmsDataIdentifier, DateTime pmsFromDate, DateTime pmsToDate,
                                                                        String pmsRoomTypeCode, String pmsOperatorCode, String pmsAllotmentCode, String pmsVirtualAvailabilityProjectionCode, String pmsPriceRateCode, String pmsPackageCode, String pmsRatePlanCode,
                                                                        String pmsCurrencyCode, String pmsEntityCode, String pmsAgencyCode, String weekDays, WSHTML5Support.Models.LengthsOfStayType availStatusMessageLengthsOfStay)
        {
            List<PMSDataInfo> listDataInfo = new List<PMSDataInfo>();

            // A message that is not arrival-based, or that does not specify ArrivalDateBased, adds
            // nothing.
            if (availStatusMessageLengthsOfStay.ArrivalDateBasedSpecified && availStatusMessageLengthsOfStay.ArrivalDateBased)
            {
                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMaxLOS)
                {
                    // A null LengthOfStay counts as missing both kinds, so under Restrictions both
                    // a MaxLOS delete and a MinLOS delete are added.
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null || !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == WSHTML5Support.Models.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MaxLOS))
                    {
                        // This call passes no element action, unlike the price call above. The
                        // currency argument is null here rather than the received currency code.
                        listDataInfo = CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPArriveMaxNights, DateTimeNow, pmsDataIdentifier, pmsFromDate, pmsToDate,
                                                    pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjectionCode, pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null, pmsEntityCode,
                                                    pmsAgencyCode, null, null, weekDays, DELETELENGTHOFSTAY, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);

                        PMSDataInformation.AddRangeSafe(listDataInfo);
                    }
                }

                // Restrictions reaches both this check and the MaxLOS check above, while
                // ArrivalMinLOS reaches only this one.
                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMinLOS)
                {
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null || !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == WSHTML5Support.Models.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MinLOS))
                    {
                        listDataInfo = CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPArriveMinNights, DateTimeNow, pmsDataIdentifier, pmsFromDate, pmsToDate,
                                                    pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjectionCode, pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null, pmsEntityCode,
                                                    pmsAgencyCode, null, null, weekDays, DELETELENGTHOFSTAY, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);

                        PMSDataInformation.AddRangeSafe(listDataInfo);
                    }
                }
            }
        }
        /// <summary>
        /// AgeQualifyingCode value that AnalizeHTML5PriceResponse compares against to pick adult
        /// and extra-adult amounts.
        /// </summary>
        private const String ADULTCODE = "10";

        /// <summary>
        /// Passed right after the weekday mask in each delete entry that
        /// InsertHTML5DeleteLenthOfStayElementsByType creates.
        /// </summary>
        protected const String DELETELENGTHOFSTAY = "-1";
    }
}
