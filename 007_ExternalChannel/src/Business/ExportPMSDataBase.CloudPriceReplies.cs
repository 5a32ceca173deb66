/*
 * Turns price replies from the PMS cloud web service into PMSDataInfo export records for a
 * channel. AnalizeCloudPriceResponse walks every rate of every rate plan in an
 * OTA_HotelRatePlanRS. For each rate it builds a weekday mask and a list of occupancy prices, then
 * takes the PMS control codes either from the caller's requests or from the rate's own extension
 * data. It then calls CreatePMSDataInfo, which expands the codes against room-type/rate-plan
 * mappings and service mappings and splits each record with DivideByWeekDates. Price records carry
 * a value string built by CreateOccupancyPriceStr, and the records collect in the shared
 * PMSDataInformation store; a reply without success throws ExportProcessException.
 * AnalizeNHCommunicationPriceErrorResponse checks a second reply type for one specific process
 * error.
 */
using ExternalChannel.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using WSCloudSupport.WSAlmeVoCloud;
using System.Xml.Linq;
using System.Xml.Serialization;
using CommonTraceLog;
using ExternalChannel.CHNExceptions;
using ExternalChannelsCommon;
using System.Collections.Concurrent;
using CommonCulture;

namespace ExternalChannel.Business
{
    /// <summary>
    /// Class for Channels that export PMS data (availabilituy projections, allotments, hotel ports)
    /// </summary>
    public abstract partial class ExportPMSDataBase : ChannelBase
    {
        /// <summary>
        /// Create a PMSDataInfo with all the parameters that export was called and also return a List for each week (or month) separately
        /// because channel only manages one week (or month) for each element
        /// </summary>
        /// <param name="exportElementAction"></param>
        /// <param name="elementType"></param>
        /// <param name="dataUpdateType"></param>
        /// <param name="dateUpdate"></param>
        /// <param name="pmsDataIdentifier"></param>
        /// <param name="pmsFromDate"></param>
        /// <param name="pmsToDate"></param>
        /// <param name="pmsRoomTypeCode"></param>
        /// <param name="pmsOperatorCode"></param>
        /// <param name="pmsAllotmentCode"></param>
        /// <param name="pmsVirtualAvailabilityProjectionCode"></param>
        /// <param name="pmsPriceRateCode"></param>
        /// <param name="pmsPackageCode"></param>
        /// <param name="pmsRatePlanCode"></param>
        /// <param name="pmsCurrencyCode"></param>
        /// <param name="pmsEntityCode"></param>
        /// <param name="pmsAgencyCode"></param>
        /// <param name="pmsSectionCode"></param>
        /// <param name="pmsServiceCode"></param>
        /// <param name="weekDays"></param>
        /// <param name="pmsValue"></param>
        /// <param name="pmsRoomTypeBaseQuantity"></param>
        /// <param name="pmsAllotmentNotSell"></param>
        /// <param name="pmsReservedRooms"></param>
        /// <param name="pmsBlockRooms"></param>
        /// <param name="pmsGuaranteedNotSell"></param>
        /// <param name="pmsOccupiedRooms"></param>
        /// <param name="pmsSalesStatesNotSell"></param>
        /// <param name="pmsTaxIncluded"></param>
        /// <param name="pmsFixedTaxIncluded"></param>
        /// <returns>List of PMSDataInfo for each week (or month) separately</returns>
        protected virtual List<PMSDataInfo> CreatePMSDataInfo(EExportElementAction? exportElementAction, EExportElementType elementType, EDataUpdateType dataUpdateType,
            DateTime dateUpdate, string pmsDataIdentifier, DateTime pmsFromDate, DateTime pmsToDate, string pmsRoomTypeCode, string pmsOperatorCode, string pmsAllotmentCode,
            string pmsVirtualAvailabilityProjectionCode, string pmsPriceRateCode, string pmsPackageCode, string pmsRatePlanCode, string pmsCurrencyCode, string pmsEntityCode,
            string pmsAgencyCode, string pmsSectionCode, string pmsServiceCode, string weekDays, string pmsValue, string pmsRoomTypeBaseQuantity, string pmsAllotmentNotSell,
            string pmsReservedRooms, string pmsBlockRooms, string pmsGuaranteedNotSell, string pmsOccupiedRooms, string pmsSalesStatesNotSell, bool pmsTaxIncluded, bool pmsFixedTaxIncluded,
            bool? offShorePricesWhenApply, int? minAdults, int? maxAdults, int? minChilds, int? maxChilds, bool? extraAdult, bool? extraChild, ERatePriceType? channelRatePriceType, List<OccupancyPrice> occupancyPriceList)
        {
            // Reassigned to a new instance for every mapping in both loops below, so no record
            // shares fields with another.
            PMSDataInfo pmsDataInfo = null;
            // Stays empty unless the element type is Prices; only price records use it in place of
            // pmsValue.
            string pmsValuePrice = string.Empty;
            List<PMSDataInfo> listToReturn = new List<PMSDataInfo>();

            // The room/rate path runs when any one of the eight control codes is set, or when a
            // room type code is set. For example, a call with only pmsRoomTypeCode passes, while a
            // call with only pmsSectionCode skips this block and can still reach the service block
            // below.
            if (!(string.IsNullOrEmpty(pmsEntityCode) && string.IsNullOrEmpty(pmsAgencyCode) && string.IsNullOrEmpty(pmsOperatorCode) && string.IsNullOrEmpty(pmsAllotmentCode) &&
                                    string.IsNullOrEmpty(pmsVirtualAvailabilityProjectionCode) && string.IsNullOrEmpty(pmsPriceRateCode) && string.IsNullOrEmpty(pmsPackageCode) && string.IsNullOrEmpty(pmsRatePlanCode))
                    ||
                    !string.IsNullOrEmpty(pmsRoomTypeCode))
            {
                // Built once and shared by all mappings, with a room count of 0.
                // CreateOccupancyPriceStr sorts occupancyPriceList in place, so the list stored in
                // ListOccupancyPrice later holds that sorted order.
                if (elementType == EExportElementType.Prices)
                    pmsValuePrice = CreateOccupancyPriceStr(pmsCurrencyCode, 0, pmsTaxIncluded, occupancyPriceList);

                List<MappingRoomTypeRatePlan> rtrpMappings;

                // Reading HotelChannelRelationCode.Value requires the hotel's relation code to
                // have a value; a null nullable throws InvalidOperationException here and again in
                // both lookups below.
                rtrpMappings = GetMappingRoomTypeRatePlanByPMSDataToExport(_hotel.HotelChannelRelationCode.Value, pmsEntityCode, pmsAgencyCode, pmsOperatorCode, pmsAllotmentCode,
                    pmsVirtualAvailabilityProjectionCode, pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, pmsRoomTypeCode, offShorePricesWhenApply);

                //SE VALIDA LA CANTIDAD DE MAPEOS PORQUE SI LA OPERACION ES DE PRECIOS SOLAMENTE, EXPORRTA POR CADA UNO. UN REGISTRO POR CADA UNO DE ELLOS
                if (rtrpMappings != null && rtrpMappings.Any())
                {
                    // Narrows the mappings by element type and by the occupancy limits and price
                    // type passed in. Only the filtered set yields records, so the filter can
                    // leave nothing even when mappings exist.
                    var filteredRtRMappingsByOperation = GetMappingRoomTypeRatePlanByOperation(elementType, rtrpMappings, minAdults, maxAdults, minChilds, maxChilds, extraAdult, extraChild, channelRatePriceType);

                    foreach (var _rtrpMapping in filteredRtRMappingsByOperation)
                    {
                        pmsDataInfo = new PMSDataInfo();
                        // When no action is given, ExportElementAction keeps whatever default
                        // PMSDataInfo gives it.
                        if (exportElementAction.HasValue)
                            pmsDataInfo.ExportElementAction = exportElementAction.Value;
                        pmsDataInfo.DateUpdate = dateUpdate;
                        pmsDataInfo.PMSDataIdentifier = pmsDataIdentifier;
                        pmsDataInfo.ElemenType = elementType;
                        pmsDataInfo.DataUpdateType = dataUpdateType;
                        // Start dates in the past are clamped. For example, a from-date three days
                        // ago becomes DateTimeNow, which keeps its time of day, while a future
                        // from-date is reduced to midnight by .Date. The to-date is never
                        // adjusted.
                        pmsDataInfo.FromDate = pmsFromDate.Date < DateTimeNow.Date ? DateTimeNow : pmsFromDate.Date;
                        pmsDataInfo.ToDate = pmsToDate;
                        // The PMS codes come from the mapping, not from the parameters. A call
                        // that names only a room type therefore yields records carrying each
                        // matching mapping's full set of codes.
                        pmsDataInfo.PMSPriceRateCode = _rtrpMapping.PMSPriceRateCode;
                        pmsDataInfo.PMSPackageCode = _rtrpMapping.PMSPackageCode;
                        pmsDataInfo.PMSRoomTypeCode = _rtrpMapping.PMSRoomTypeCode;
                        pmsDataInfo.PMSOperatorCode = _rtrpMapping.PMSOperatorCode;
                        pmsDataInfo.PMSAllotmentCode = _rtrpMapping.PMSAllotmentCode;
                        pmsDataInfo.PMSVirtualAvailabilityProjectionCode = _rtrpMapping.PMSVirtualAvailabilityProjectionCode;
                        pmsDataInfo.PMSRatePlanCode = _rtrpMapping.PMSRatePlan;
                        pmsDataInfo.PMSEntityCode = _rtrpMapping.PMSEntityCode;
                        pmsDataInfo.PMSAgencyCode = _rtrpMapping.PMSAgencyCode;
                        pmsDataInfo.PMSCurrencyCode = pmsCurrencyCode;
                        pmsDataInfo.PMSTaxIncluded = pmsTaxIncluded;
                        pmsDataInfo.PMSFixedTaxIncluded = pmsFixedTaxIncluded;
                        pmsDataInfo.WeekDays = weekDays;
                        // Price records get the composed occupancy string; every other element
                        // type gets the raw pmsValue.
                        pmsDataInfo.ValuePMS = (elementType == EExportElementType.Prices ? pmsValuePrice : pmsValue);
                        pmsDataInfo.RoomTypeBaseQuantity = pmsRoomTypeBaseQuantity;
                        pmsDataInfo.AllotmentNotSell = pmsAllotmentNotSell;
                        pmsDataInfo.ReservedRooms = pmsReservedRooms;
                        pmsDataInfo.BlockRooms = pmsBlockRooms;
                        pmsDataInfo.GuaranteedNotSell = pmsGuaranteedNotSell;
                        pmsDataInfo.OccupiedRooms = pmsOccupiedRooms;
                        pmsDataInfo.SalesStatesNotSell = pmsSalesStatesNotSell;
                        // The same list reference is given to every record built from this call,
                        // so a change to it shows in all of them.
                        pmsDataInfo.ListOccupancyPrice = occupancyPriceList;
                        pmsDataInfo.ChannelRoomTypeCode = _rtrpMapping.ChannelRoomTypeCode;
                        pmsDataInfo.ChannelRatePlanCode = _rtrpMapping.ChannelRatePlan;
                        pmsDataInfo.ChannelMealPlanCode = _rtrpMapping.ChannelMealPlanCode;
                        pmsDataInfo.RatePriceType = _rtrpMapping.ChannelRatePriceType;

                        // Occupancy limits are copied only for price records whose mapping
                        // declares price requirements; otherwise these fields keep their
                        // PMSDataInfo defaults.
                        if (elementType == EExportElementType.Prices && _rtrpMapping.HasExportPriceRequirements)
                        { 
                            pmsDataInfo.MinAdults = _rtrpMapping.MinAdults;
                            pmsDataInfo.MaxAdults = _rtrpMapping.MaxAdults;
                            pmsDataInfo.MinChilds = _rtrpMapping.MinChilds;
                            pmsDataInfo.MaxChilds = _rtrpMapping.MaxChilds;
                            pmsDataInfo.ExtraAdults = _rtrpMapping.ExtraAdults;
                            pmsDataInfo.ExtraChilds = _rtrpMapping.ExtraChilds;
                        }

                        // Links the record back to the room-type/rate-plan mapping row it was
                        // built from.
                        pmsDataInfo.WnhConvRowCode = _rtrpMapping.RoomTypeRatePlanId;

                        // A currency lookup is done per mapping. If the code is empty or no
                        // currency matches, ChannelCurrencyCode and WnhConvCurrencyCode stay unset
                        // while PMSCurrencyCode still holds the PMS code.
                        if (!string.IsNullOrEmpty(pmsCurrencyCode))
                        {
                            CWNHCurrencies currencies = new CWNHCurrencies();
                            Currency currency = currencies.GetCurrencyByPMSCode(_hotel.HotelChannelRelationCode.Value, pmsCurrencyCode);

                            if (currency != null)
                            {
                                pmsDataInfo.ChannelCurrencyCode = currency.ChannelCurrency;
                                pmsDataInfo.WnhConvCurrencyCode = currency.CurrencyConversionCode;
                            }
                        }

                        // One mapping can add several records, because DivideByWeekDates returns
                        // the record split into a set.
                        listToReturn.AddRange(DivideByWeekDates(pmsDataInfo));
                    }
                }
            }

            // This block does not depend on the room/rate block. A call carrying both kinds of
            // codes returns room records followed by service records in one list.
            if (!string.IsNullOrEmpty(pmsSectionCode) || !string.IsNullOrEmpty(pmsServiceCode))
            {
                CWNHServices cWNHServices = new CWNHServices();

                // Service mappings are looked up only by section and service code; none of the
                // room or rate codes take part.
                List<ServicePMSMapping> servicesMapping = cWNHServices.GetServiceMappingsByPMSDataToExport(_hotel.HotelChannelRelationCode.Value, pmsSectionCode, pmsServiceCode);

                if (servicesMapping != null && servicesMapping.Any())
                {
                    foreach (ServicePMSMapping _servicePMSMapping in servicesMapping)
                    {
                        pmsDataInfo = new PMSDataInfo();
                        if (exportElementAction.HasValue)
                            pmsDataInfo.ExportElementAction = exportElementAction.Value;
                        pmsDataInfo.DateUpdate = dateUpdate;
                        pmsDataInfo.PMSDataIdentifier = pmsDataIdentifier;
                        pmsDataInfo.ElemenType = elementType;
                        pmsDataInfo.DataUpdateType = dataUpdateType;
                        pmsDataInfo.FromDate = pmsFromDate.Date < DateTimeNow.Date ? DateTimeNow : pmsFromDate.Date;
                        pmsDataInfo.ToDate = pmsToDate;
                        // The section and service codes stored on the record are the mapping's own
                        // codes, not the values passed in.
                        pmsDataInfo.PMSSectionCode = _servicePMSMapping.AlmevoSectionCode;
                        pmsDataInfo.PMSServiceCode = _servicePMSMapping.AlmevoServiceCode;
                        pmsDataInfo.WeekDays = weekDays;
                        // Service records always carry the raw pmsValue, even for Prices, and get
                        // no currency, tax or occupancy data.
                        pmsDataInfo.ValuePMS = pmsValue;
                        pmsDataInfo.RoomTypeBaseQuantity = pmsRoomTypeBaseQuantity;
                        pmsDataInfo.ChannelServiceCode = _servicePMSMapping.ChannelService;
                        pmsDataInfo.WnhConvRowCode = _servicePMSMapping.ServiceConversionCode;


                        listToReturn.AddRange(DivideByWeekDates(pmsDataInfo));
                    }
                }
            }

            // Empty when no branch ran or no mapping matched; callers receive an empty list, never
            // null.
            return listToReturn;
        }

        /// <summary>
        /// Create the value string that contains the price informacion
        /// </summary>
        /// <param name="pmsCurrencyCode"></param>
        /// <param name="pmsRoomsCount"></param>
        /// <param name="pmsTaxIncluded"></param>
        /// <param name="listOccupancyPrice"></param>
        /// <returns>String that contains the price information</returns>
        protected virtual string CreateOccupancyPriceStr(string pmsCurrencyCode, int pmsRoomsCount, bool pmsTaxIncluded, List<OccupancyPrice> listOccupancyPrice)
        {
            // The header is currency, room count and tax flag joined by underscores; for example
            // "EUR", 0 and tax included give "EUR_0_1".
            string valuePMS = pmsCurrencyCode + "_" + pmsRoomsCount.ToString() + "_" + (pmsTaxIncluded ? "1" : "0");

            // Sorts the caller's list in place using OccupancyPrice's default comparison, so
            // entries appear in a stable order no matter what order they arrived in.
            listOccupancyPrice.Sort();
            string occupanceValuePMS = string.Empty;
            foreach (OccupancyPrice oportmp in listOccupancyPrice)
            {
                // Each entry is count, numeric occupancy type, price, price before tax and tax,
                // joined by underscores and ended with a semicolon.
                // AlternateCulture.DecimalToString formats the decimals.
                occupanceValuePMS += oportmp.OcupancyCount.ToString() + "_" + ((int)oportmp.OcupancyType).ToString() + "_" + AlternateCulture.DecimalToString(oportmp.Price) + "_" +
                    AlternateCulture.DecimalToString(oportmp.PriceBeforeTax) + "_" + AlternateCulture.DecimalToString(oportmp.Tax) + ";";
            }

            // Drops the final semicolon. With an empty list no parentheses are added, so the
            // result is the bare header such as "EUR_0_1".
            occupanceValuePMS = occupanceValuePMS != string.Empty ? occupanceValuePMS.Substring(0, occupanceValuePMS.Length - 1) : string.Empty;
            if (occupanceValuePMS != string.Empty)
                valuePMS += "(" + occupanceValuePMS + ")";

            return valuePMS;
        }

        /// <summary>
        /// Parses a successful rate plan reply into price records and adds them to
        /// PMSDataInformation; it returns nothing. When requestList is null or empty, each rate
        /// builds its own single request from the reply. Any reply without a SuccessType item
        /// throws.
        /// </summary>
        protected virtual void AnalizeCloudPriceResponse(OTA_HotelRatePlanRS response, List<PMSCloudPriceRequest> requestList)
        {
            // Overwritten by each CreatePMSDataInfo call; each result is handed straight to
            // PMSDataInformation.
            List<PMSDataInfo> listToReturn = null;
            String ratePlanID, daysApplyString, rateCurrencyCode;
            bool taxInclusive, fixedTaxInclusive;
            List<PMSCloudPriceRequest> requestToProcess = null;
            OccupancyPrice paxPrice = null;
            // Set to 2 only once. Whatever a base guest amount last parsed carries over to later
            // amounts, rates and rate plans that omit DecimalPlaces.
            Int32 decimalPlaces = 2;
            Decimal amountAfterTax, amountBeforeTax, fixedTax;
            List<OccupancyPrice> occupancyList = null;

            // Success means at least one SuccessType among the items. A null response, or items
            // without one, goes to the error branch even if rate plans are present.
            if (response != null && response.Items != null && (response.Items.OfType<SuccessType>().FirstOrDefault()) != null) //Successful Response
            {
                //Procesasamos los cuartos
                foreach (OTA_HotelRatePlanRSRatePlans ratePlanSubItem in response.Items.OfType<OTA_HotelRatePlanRSRatePlans>().Where(x => x.RatePlan != null && x.RatePlan.Any()))
                {
                    // Rate plans with a null or empty Rates collection are skipped.
                    foreach (HotelRatePlanType ratePlanItem in ratePlanSubItem.RatePlan.Where(x => x.Rates != null && x.Rates.Any()))
                    {
                        rateCurrencyCode = string.Empty;
                        ratePlanID = (ratePlanItem.UniqueID != null && !string.IsNullOrEmpty(ratePlanItem.UniqueID.ID)) ? ratePlanItem.UniqueID.ID : string.Empty;
                        //Por cada precio
                        foreach (ArrayOfHotelRatePlanTypeRateRate rateItem in ratePlanItem.Rates)
                        {
                            // The tax flags reset to the hotel settings for every rate, so an
                            // override from one rate's extensions never reaches the next rate.
                            taxInclusive = _hotel.Taxes == EHotelChannelTaxesType.TaxesIncluded;
                            fixedTaxInclusive = _hotel.FixedTaxes == EHotelChannelTaxesType.TaxesIncluded;
                            daysApplyString = string.Empty;

                            // The mask is built Sunday first through Saturday. A day gets '1' only
                            // when it is both specified and true; for example, only Mon and Fri
                            // set gives "0100010".
                            if (!rateItem.SunSpecified || (rateItem.SunSpecified && !rateItem.Sun))
                                daysApplyString += "0";
                            else
                                daysApplyString += "1";

                            if (!rateItem.MonSpecified || (rateItem.MonSpecified && !rateItem.Mon))
                                daysApplyString += "0";
                            else
                                daysApplyString += "1";

                            if (!rateItem.TueSpecified || (rateItem.TueSpecified && !rateItem.Tue))
                                daysApplyString += "0";
                            else
                                daysApplyString += "1";

                            if (!rateItem.WedsSpecified || (rateItem.WedsSpecified && !rateItem.Weds))
                                daysApplyString += "0";
                            else
                                daysApplyString += "1";

                            if (!rateItem.ThurSpecified || (rateItem.ThurSpecified && !rateItem.Thur))
                                daysApplyString += "0";
                            else
                                daysApplyString += "1";

                            if (!rateItem.FriSpecified || (rateItem.FriSpecified && !rateItem.Fri))
                                daysApplyString += "0";
                            else
                                daysApplyString += "1";

                            if (!rateItem.SatSpecified || (rateItem.SatSpecified && !rateItem.Sat))
                                daysApplyString += "0";
                            else
                                daysApplyString += "1";

                            // A rate that flags no day applies to the whole week.
                            if (daysApplyString == "0000000") daysApplyString = "1111111";

                            // A new list for each rate, so prices never mix between rates.
                            occupancyList = new List<OccupancyPrice>();

                            //Precios x pax y niños
                            if (rateItem.BaseByGuestAmts != null)
                            {
                                // Only the adult code and code "8" are read; code "8" entries
                                // become Child, and all other age codes are ignored.
                                foreach (ArrayOfRateUploadTypeBaseByGuestAmtBaseByGuestAmt paxPriceItem in rateItem.BaseByGuestAmts.Where(x => x.AgeQualifyingCode == ADULTCODE || x.AgeQualifyingCode == "8"))
                                {
                                    EOcupancyType occType = EOcupancyType.Adult;
                                    if (paxPriceItem.AgeQualifyingCode == "8") occType = EOcupancyType.Child;

                                    // When DecimalPlaces is present but not numeric, TryParse sets
                                    // decimalPlaces to 0, and later amounts then round to whole
                                    // units.
                                    if (!string.IsNullOrEmpty(paxPriceItem.DecimalPlaces))
                                        Int32.TryParse(paxPriceItem.DecimalPlaces, out decimalPlaces);

                                    fixedTax = 0;
                                    if (paxPriceItem.TPA_Extensions != null && paxPriceItem.TPA_Extensions.Items != null)
                                    {
                                        // The first FixedTaxes item among the extensions is used.
                                        // Without one, or when its amount is not specified, the
                                        // fixed tax is 0.
                                        FixedTaxes auxTaxes = (FixedTaxes)paxPriceItem.TPA_Extensions.Items.FirstOrDefault(x => x is FixedTaxes);
                                        if (auxTaxes != null && auxTaxes.AmountSpecified)
                                            fixedTax = auxTaxes.Amount;
                                    }

                                    // Math.Round with no mode uses banker's rounding; for example,
                                    // 10.125 at 2 places becomes 10.12, not 10.13.
                                    amountBeforeTax = Math.Round(paxPriceItem.AmountBeforeTax, decimalPlaces);
                                    amountAfterTax = Math.Round(paxPriceItem.AmountAfterTax, decimalPlaces);

                                    // The tax passed is the after-tax amount minus the before-tax
                                    // amount; for example, 110 and 100 give 10. Int32.Parse throws
                                    // if NumberOfGuests is not numeric. The price counts per room
                                    // only when Type is exactly "IsPerRoom".
                                    paxPrice = new OccupancyPrice(Int32.Parse(paxPriceItem.NumberOfGuests), occType, amountAfterTax, amountBeforeTax, amountAfterTax - amountBeforeTax, fixedTax, decimalPlaces,
                                        !string.IsNullOrEmpty(paxPriceItem.Type) && paxPriceItem.Type == "IsPerRoom");

                                    occupancyList.Add(paxPrice);
                                }
                            }

                            //Precios de adicionales
                            if (rateItem.AdditionalGuestAmounts != null)
                            {
                                foreach (ArrayOfRateUploadTypeAdditionalGuestAmountAdditionalGuestAmount paxPriceItem in rateItem.AdditionalGuestAmounts.Where(x => x.AgeQualifyingCode == ADULTCODE || x.AgeQualifyingCode == "8"))
                                {
                                    // Additional guest amounts always count as one guest:
                                    // ExtraAdult, or ExtraChild for code "8".
                                    EOcupancyType occType = EOcupancyType.ExtraAdult;
                                    if (paxPriceItem.AgeQualifyingCode == "8") occType = EOcupancyType.ExtraChild;

                                    fixedTax = 0;
                                    if (paxPriceItem.TPA_Extensions != null && paxPriceItem.TPA_Extensions.Items != null)
                                    {
                                        FixedTaxes auxTaxes = (FixedTaxes)paxPriceItem.TPA_Extensions.Items.FirstOrDefault(x => x is FixedTaxes);
                                        if (auxTaxes != null && auxTaxes.AmountSpecified)
                                            fixedTax = auxTaxes.Amount;
                                    }

                                    // For additional guests, the before-tax figure is read from
                                    // Taxes.Amount and the after-tax figure from Amount. These
                                    // rounded values use whatever decimalPlaces was left by
                                    // earlier amounts. A missing Taxes element counts as zero.
                                    amountBeforeTax = paxPriceItem.Taxes != null ? Math.Round(paxPriceItem.Taxes.Amount, decimalPlaces) : 0;
                                    amountAfterTax = Math.Round(paxPriceItem.Amount, decimalPlaces);

                                    // The arguments are placed differently from the base guest
                                    // call. Amount minus Taxes.Amount goes in the before-tax slot
                                    // and Taxes.Amount goes in the tax slot; for example, Amount
                                    // 30 and Taxes 3 give after 30, before 27, tax 3. The per-room
                                    // flag is always false.
                                    paxPrice = new OccupancyPrice(1, occType, amountAfterTax, amountAfterTax - amountBeforeTax, amountBeforeTax, fixedTax, decimalPlaces, false);

                                    occupancyList.Add(paxPrice);
                                }
                            }

                            // Only a Remove notification sets an action (Delete); any other type
                            // leaves it null, so CreatePMSDataInfo keeps the default action.
                            EExportElementAction? exportElementAction = null;
                            if (ratePlanItem.RatePlanNotifType == HotelRatePlanTypeRatePlanNotifType.Remove)
                                exportElementAction = EExportElementAction.Delete;

                            //Si para el producto no cargaron ningún mapeo usamos uno pre-armado
                            if (requestList != null && requestList.Any())
                                requestToProcess = requestList;
                            else
                            {
                                //Armamos un request para procesar un registro
                                PMSCloudPriceRequest request = new PMSCloudPriceRequest();
                                // The fallback request is rebuilt for every rate. Its date range
                                // comes from the rate plan, its room type from the rate's InvCode
                                // and its price rate from RatePlanCode.
                                requestToProcess = new List<PMSCloudPriceRequest>();
                                request.WSRequest = new ArrayOfOTA_HotelRatePlanRQRatePlanRatePlan();
                                request.WSRequest.DateRange = new ArrayOfOTA_HotelRatePlanRQRatePlanRatePlanDateRange();
                                request.WSRequest.DateRange.Start = ratePlanItem.Start;
                                request.WSRequest.DateRange.End = ratePlanItem.End;
                                requestToProcess.Add(request);
                                // The request is already in requestToProcess, so the fields set
                                // from here on still reach the list through the same reference.
                                request.PMSApplicationControlData.RoomTypeCode = rateItem.InvCode;

                                request.PMSApplicationControlData.PriceRateCode = ratePlanItem.RatePlanCode;

                                if (rateItem.TPA_Extensions != null && rateItem.TPA_Extensions.Items != null)
                                {
                                    TPAMapping tpaMapping = (TPAMapping)rateItem.TPA_Extensions.Items.FirstOrDefault(x => x is TPAMapping); ;
                                    if (tpaMapping != null && tpaMapping.ID == TPAMAPPINGID && tpaMapping.Items != null)
                                    {
                                        TPAMappingPMSStatusApplication dApply = (TPAMappingPMSStatusApplication)tpaMapping.Items.FirstOrDefault(x => x is TPAMappingPMSStatusApplication);
                                        if (dApply != null)
                                        {
                                            request.PMSApplicationControlData.EntityCode = dApply.EntityCode;
                                            request.PMSApplicationControlData.AgencyCode = dApply.AgencyCode;
                                            request.PMSApplicationControlData.OperatorCode = dApply.OperatorCode;
                                            request.PMSApplicationControlData.AllotmentCode = dApply.AllotmentCode;
                                            request.PMSApplicationControlData.PackageCode = dApply.PackageCode;
                                            // When the extension names a package, the price rate
                                            // code is cleared to null so the mapping lookup goes
                                            // by the package; otherwise it keeps the rate plan
                                            // code.
                                            request.PMSApplicationControlData.PriceRateCode = string.IsNullOrEmpty(dApply.PackageCode) ? request.PMSApplicationControlData.PriceRateCode : null;

                                            // The meal plan enum is stored as its numeric value
                                            // plus one; for example, value 0 becomes "1".
                                            if (dApply.MealPlanCodeSpecified)
                                                request.PMSApplicationControlData.RatePlan = ((Int32)dApply.MealPlanCode + 1).ToString();
                                        }
                                    }
                                }
                            }

                            // Without any extensions, both tax flags keep the hotel settings.
                            if (rateItem.TPA_Extensions != null && rateItem.TPA_Extensions.Items != null)
                            {
                                // A TaxesType extension overrides each flag only when that flag is
                                // specified; an unspecified flag keeps the hotel setting.
                                TaxesType taxPricing = (TaxesType)rateItem.TPA_Extensions.Items.FirstOrDefault(x => x is TaxesType);
                                //Applicar impuestos
                                taxInclusive = taxPricing != null && taxPricing.TaxInclusiveSpecified ? taxPricing.TaxInclusive : _hotel.Taxes == EHotelChannelTaxesType.TaxesIncluded;
                                //Apllicar impuestos fijos
                                fixedTaxInclusive = taxPricing != null && taxPricing.FixedTaxInclusiveSpecified ? taxPricing.FixedTaxInclusive : _hotel.FixedTaxes == EHotelChannelTaxesType.TaxesIncluded;
                            }

                            // Only the first request's date range is compared with the rate plan
                            // period, even when several requests were supplied.
                            DateTime ratePlanStart = requestToProcess[0].WSRequest.DateRange.Start.Date;
                            DateTime ratePlanEnd = requestToProcess[0].WSRequest.DateRange.End.Date;
                            DateTime fromDate;
                            DateTime toDate;

                            // Records are built only when CheckIfPeriodApply accepts the period
                            // and mask; the clipped dates it returns become the records' range.
                            if (CheckIfPeriodApply(ratePlanItem.Start, ratePlanItem.End, daysApplyString, ratePlanStart, ratePlanEnd, out fromDate, out toDate))
                            {
                                //Se recorre cada codigo que corresponde a un registro a guardar mas el mapeo realizado para precios
                                foreach (PMSCloudPriceRequest request in requestToProcess)
                                {
                                    // Section and service codes are null, so only the room/rate
                                    // path in CreatePMSDataInfo runs. The stock fields are empty,
                                    // and the same occupancyList is shared across all requests.
                                    // Each result is added to the shared PMSDataInformation store
                                    // through AddRangeSafe.
                                    listToReturn = CreatePMSDataInfo(exportElementAction, EExportElementType.Prices, EDataUpdateType.RPRates, DateTimeNow, String.Empty,
                                        fromDate, toDate, request.PMSApplicationControlData.RoomTypeCode, request.PMSApplicationControlData.OperatorCode, request.PMSApplicationControlData.AllotmentCode,
                                        null, request.PMSApplicationControlData.PriceRateCode, request.PMSApplicationControlData.PackageCode, request.PMSApplicationControlData.RatePlan,
                                        rateItem.CurrencyCode, request.PMSApplicationControlData.EntityCode, request.PMSApplicationControlData.AgencyCode, null, null, daysApplyString, rateCurrencyCode,
                                        string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, taxInclusive, fixedTaxInclusive, request.PMSApplicationControlData.OffShorePricesWhenApply,
                                        request.PMSApplicationControlData.MinAdults, request.PMSApplicationControlData.MaxAdults, request.PMSApplicationControlData.MinChilds, request.PMSApplicationControlData.MaxChilds,
                                        request.PMSApplicationControlData.ExtraAdults, request.PMSApplicationControlData.ExtraChilds, request.PMSApplicationControlData.ChannelRatePriceType, occupancyList);
                            
                                    //Guardar el rateplan en la structura de datos
                                    PMSDataInformation.AddRangeSafe(listToReturn);
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // Collects the errors of every ErrorsType item; it stays empty when the response
                // is null or has no errors.
                string errorFromWS = string.Empty;
                if (response != null && response.Items != null && response.Items.Any(x => x is ErrorsType))
                {
                    foreach (ErrorsType ersubitem in response.Items.OfType<ErrorsType>().Where(x => x.Error != null))
                    {
                        foreach (ErrorType erritem in ersubitem.Error)
                        {
                            // Each error adds "Code: ShortText,", so the message keeps a trailing
                            // comma; for example, one error "X"/"Y" gives "X: Y,".
                            errorFromWS += string.Format("{0}: {1},", erritem.Code, erritem.ShortText);
                        }
                    }
                }
                GeneralLog.TraceVerbose("Error en la respuesta del WS");
                // Always throws here, even when no error details were found; only the message text
                // changes.
                throw new ExportProcessException(!string.IsNullOrEmpty(errorFromWS) ? "Error on PMS WS response: " + errorFromWS : "Error on PMS WS response");
            }
        }

        /// <summary>
        /// Works on the DralaTec reply types, not the cloud types above. It returns true only when
        /// an error with code "1013" has ShortText containing "DLL PROCESS ERROR". It never throws
        /// or logs, so the caller decides what a match means.
        /// </summary>
        protected bool AnalizeNHCommunicationPriceErrorResponse(ExternalChannel.DralaTec.OTA_HotelRatePlanRS response, out string msg)
        {
            bool priceError = false;
            msg = string.Empty;

            // The match must have both the exact code and the text; code "1013" with any other
            // text does not count.
            if (response != null &&
                response.Items != null &&
                response.Items.Any(
                    x =>
                    x is ExternalChannel.DralaTec.ErrorsType &&
                    ((ExternalChannel.DralaTec.ErrorsType)x).Error != null &&
                    ((ExternalChannel.DralaTec.ErrorsType)x).Error.Any(
                        y =>
                        y.Code == "1013" &&
                        y.ShortText.Contains("DLL PROCESS ERROR"))
                    )
                )
            {
                // Once one error matches, the message lists every error from every ErrorsType
                // item, not only the matching one.
                priceError = true;
                //If the response has an error, the process is discarded.
                foreach (ExternalChannel.DralaTec.ErrorsType ersubitem in response.Items.OfType<ExternalChannel.DralaTec.ErrorsType>().Where(x => x.Error != null))
                {
                    foreach (ExternalChannel.DralaTec.ErrorType erritem in ersubitem.Error)
                    {
                        // Same "Code: ShortText," format as the cloud error branch, with a
                        // trailing comma.
                        msg += string.Format("{0}: {1},", erritem.Code, erritem.ShortText);
                    }
                }
            }

            // On false, msg is always the empty string set at the start.
            return priceError;
        }
    }
}
