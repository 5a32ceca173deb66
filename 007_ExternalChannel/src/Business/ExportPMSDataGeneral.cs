/*
 * Gathers PMS update messages into per-day export records and then groups those days into date
 * ranges for sending to a channel. BuilParticularMessage splits each message into runs of included
 * week days. It files one ExportPMSInfo per room, rate, meal plan and day in _exportPMSDataByRoom,
 * merging availability, restrictions and prices as it goes. The virtual Export...ConceptByChannel
 * checks decide which of these merges applies. It also queues each run in DataToExport. The period
 * helpers later sort the day records, join adjacent days whose CompareData strings match, and cut
 * the joined ranges at the boundaries built by FillExportPeriodList.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ExternalChannel.Data;
using ExternalChannelsCommon;
using GalreNex;

namespace ExternalChannel.Business
{
    public abstract class ExportPMSDataGeneral : ExportPMSDataBase
    {
        /// <summary>
        /// These equal the "9999" and "1" fallbacks that CompareData prints for null limits, so a
        /// deleted length of stay compares the same as an unset one.
        /// </summary>
        protected const int DEFAULTMAXLOS = 9999;
        protected const int DEFAULTMINLOS = 1;

        /// <summary>
        /// Keyed by channel room type code; each ExportData holds that room's day records and is
        /// filled by BuilParticularMessage.
        /// </summary>
        protected Dictionary<string, ExportData> _exportPMSDataByRoom = new Dictionary<string, ExportData>();
        protected Dictionary<string, ExportData> _exportPMSDataByRate = new Dictionary<string, ExportData>();

        public ExportPMSDataGeneral()
        {
        }

        public ExportPMSDataGeneral(HotelChannel hotel, DateTime dateTimeNow, ExportRequestInProcess exportRequest, string lblVersion, string version)
            : base(hotel, dateTimeNow, exportRequest, lblVersion, version)
        {
        }

        /// <summary>
        /// Seeds a day record with the message's codes and occupancy limits only; availability,
        /// restrictions and prices stay null until the merge steps in BuilParticularMessage set
        /// them.
        /// </summary>
        protected virtual ExportPMSInfo CreateExportPMSInfo(DateTime currentDay, PMSDataInfo pmsDataInfo)
        {
            ExportPMSInfo exportPMSInfo = new ExportPMSInfo()
                                        {
                                            Date = currentDay.Date,
                                            Room = pmsDataInfo.ChannelRoomTypeCode,
                                            Rate = pmsDataInfo.ChannelRatePlanCode,
                                            MealPlan = pmsDataInfo.ChannelMealPlanCode,
                                            RatePriceType = pmsDataInfo.RatePriceType,
                                            MinAdults = pmsDataInfo.MinAdults,
                                            MaxAdults = pmsDataInfo.MaxAdults,
                                            MinChilds = pmsDataInfo.MinChilds,
                                            MaxChilds = pmsDataInfo.MaxChilds,
                                            ExtraAdults = pmsDataInfo.ExtraAdults,
                                            ExtraChilds = pmsDataInfo.ExtraChilds,
                                        };
            return exportPMSInfo;
        }

        /// <summary>
        /// Expands one PMS message into whole-week runs, then for each run it files a day record
        /// for every date and merges the message's value into it. After that the run is queued for
        /// export. Several messages touching the same day share one record, so the merge rules
        /// decide which value survives.
        /// </summary>
        protected override void BuilParticularMessage(PMSDataInfo pmsData)
        {
            //if you need to create more that 1 register customize here pmsDataList
            List<PMSDataInfo> pmsDataList = new List<PMSDataInfo>();
            PMSDataInfo tempPMSDataInfo = null;
            // A message that applies to every week day is used as is, with no splitting.
            if (pmsData.WeekDays == "1111111") //After break days because its not necessary (COLECTIVE FORCED OPERATION)
            {
                pmsDataList.Add(pmsData);
            }
            else
            {
                tempPMSDataInfo = null;
                bool previousDayInclude = false;
                bool actualDayInclude = false;
                // Walks each date and starts a new clone whenever the day's included state
                // changes, closing the previous clone only if it was an included run. Example:
                // WeekDays "0111110" over a Sunday-to-Saturday range starts an excluded run on
                // Sunday. It then starts a run on Monday and closes it on Friday when Saturday
                // flips back. The final Saturday run is excluded, leaving one Monday-to-Friday
                // run. A range whose FromDate is after its ToDate yields no runs.
                for (DateTime actualDay = pmsData.FromDate.Date; actualDay <= pmsData.ToDate.Date; actualDay = actualDay.AddDays(1))
                {
                    // WeekDays is indexed by DayOfWeek, where Sunday is 0, so position 0 of the
                    // string is Sunday.
                    actualDayInclude = (pmsData.WeekDays[(int)actualDay.DayOfWeek] == '1');

                    if (tempPMSDataInfo == null)
                    {
                        tempPMSDataInfo = pmsData.Clone();
                        tempPMSDataInfo.WeekDays = "1111111";
                        tempPMSDataInfo.FromDate = actualDay.Date;
                        previousDayInclude = (pmsData.WeekDays[(int)actualDay.DayOfWeek] == '1');
                    }
                    else
                    {
                        if (previousDayInclude != actualDayInclude)
                        {
                            if (previousDayInclude)
                            {
                                tempPMSDataInfo.ToDate = actualDay.AddDays(-1);
                                pmsDataList.Add(tempPMSDataInfo);
                            }

                            tempPMSDataInfo = pmsData.Clone();
                            tempPMSDataInfo.WeekDays = "1111111";
                            tempPMSDataInfo.FromDate = actualDay.Date;
                            previousDayInclude = (pmsData.WeekDays[(int)actualDay.DayOfWeek] == '1');
                        }
                    }
                }

                // The loop closes a run only when the state changes, so an included run that
                // reaches the end of the range is added here with the message's ToDate.
                if (tempPMSDataInfo != null && previousDayInclude)
                {
                    tempPMSDataInfo.ToDate = pmsData.ToDate.Date;
                    pmsDataList.Add(tempPMSDataInfo);
                }
            }

            ExportData exportData = null;
            ExportPMSInfo exportPMSInfo = null;
            Dictionary<DateTime, ExportPMSInfo> exportPmsInfoParam = null;
            Dictionary<string, Dictionary<DateTime, ExportPMSInfo>> exportPmsInfoRegimen = null;

            var availability = 0;
            foreach (PMSDataInfo pmsDataInfo in pmsDataList)
            {
                // Messages whose element type is not accepted by the channel check are skipped
                // entirely: they neither create day records nor are queued.
                if (ValidExportConceptByChannel(pmsDataInfo))
                {
                    _exportPMSDataByRoom.TryGetValue(pmsDataInfo.ChannelRoomTypeCode, out exportData);
                    if (exportData == null)
                    {
                        exportData = new ExportData();
                        _exportPMSDataByRoom.Add(pmsDataInfo.ChannelRoomTypeCode, exportData);
                    }

                    // With no rate code the record goes in RoomData. With a rate but no meal plan
                    // it goes in RoomRateData under the rate. With both codes it goes in
                    // RoomRateRegimenData under the rate and then the meal plan, and each missing
                    // level is created on first use.
                    if (string.IsNullOrEmpty(pmsDataInfo.ChannelRatePlanCode))
                    {
                        exportPmsInfoParam = exportData.RoomData;
                    }
                    else
                    {
                        if (string.IsNullOrEmpty(pmsDataInfo.ChannelMealPlanCode))
                        {
                            exportData.RoomRateData.TryGetValue(pmsDataInfo.ChannelRatePlanCode, out exportPmsInfoParam);
                            if (exportPmsInfoParam == null)
                            {
                                exportPmsInfoParam = new Dictionary<DateTime, ExportPMSInfo>();
                                exportData.RoomRateData.Add(pmsDataInfo.ChannelRatePlanCode, exportPmsInfoParam);
                            }
                        }
                        else
                        {
                            exportData.RoomRateRegimenData.TryGetValue(pmsDataInfo.ChannelRatePlanCode, out exportPmsInfoRegimen);
                            if (exportPmsInfoRegimen == null)
                            {
                                exportPmsInfoRegimen = new Dictionary<string, Dictionary<DateTime, ExportPMSInfo>>();
                                exportData.RoomRateRegimenData.Add(pmsDataInfo.ChannelRatePlanCode, exportPmsInfoRegimen);
                            }

                            exportPmsInfoRegimen.TryGetValue(pmsDataInfo.ChannelMealPlanCode, out exportPmsInfoParam);
                            if (exportPmsInfoParam == null)
                            {
                                exportPmsInfoParam = new Dictionary<DateTime, ExportPMSInfo>();
                                exportPmsInfoRegimen.Add(pmsDataInfo.ChannelMealPlanCode, exportPmsInfoParam);
                            }
                        }
                    }

                    // Every date in the run gets a record, even when none of the merge branches
                    // below applies, for example a General message while the hotel exports no
                    // availability.
                    for (DateTime currentDay = pmsDataInfo.FromDate.Date; currentDay <= pmsDataInfo.ToDate.Date; currentDay = currentDay.AddDays(1))
                    {
                        exportPmsInfoParam.TryGetValue(currentDay, out exportPMSInfo);
                        if (exportPMSInfo == null)
                        {
                            exportPMSInfo = CreateExportPMSInfo(currentDay, pmsDataInfo);
                            exportPmsInfoParam.Add(currentDay, exportPMSInfo);
                        }

                        // The lowest availability seen for a day wins: values 5 then 3 leave 3,
                        // and 3 then 5 also leave 3. int.Parse throws if the transformed value is
                        // not an integer.
                        if (ExportAvailabilityConceptByChannel(pmsDataInfo))
                        {
                            availability = int.Parse(TransformAvailabilityValue(pmsDataInfo.ValuePMS, out availability));
                            if (!exportPMSInfo.Availability.HasValue || availability < exportPMSInfo.Availability.GetValueOrDefault())
                                exportPMSInfo.Availability = availability;
                        }
                        else if (ExportRestrictionsConceptByChannel(pmsDataInfo))
                        {
                            // Both helpers check the message's update type, so only the matching
                            // restriction field changes.
                            ProcessLOSRestrictions(exportPMSInfo, pmsDataInfo);
                            ProcessCloseRestrictions(exportPMSInfo, pmsDataInfo);
                        }
                        else if (ExportPricesConceptByChannel(pmsDataInfo))
                        {
                            // Prices are not merged: the last price message for a day replaces the
                            // list, taxes, currency and action of any earlier one.
                            exportPMSInfo.Price = pmsDataInfo.ListOccupancyPrice;
                            exportPMSInfo.TaxIncluded = pmsDataInfo.PMSTaxIncluded;
                            exportPMSInfo.FixedTaxIncluded = pmsDataInfo.PMSFixedTaxIncluded;
                            exportPMSInfo.Currency = pmsDataInfo.ChannelCurrencyCode;
                            exportPMSInfo.ExportElementAction = pmsDataInfo.ExportElementAction;
                        }
                    }

                    // Each accepted run is queued once, whatever its number of days.
                    ChannelDataToExport channelOTAToExport = new ChannelDataToExport() { ElemenType = pmsDataInfo.ElemenType, ParticularElementMessage = pmsDataInfo };
                    DataToExport.Add(channelOTAToExport);
                }
            }
        }

        /// <summary>
        /// Merges length-of-stay limits so the strictest value wins: minimums keep the largest and
        /// maximums keep the smallest. A DELETELENGTHOFSTAY value is read as the default, so
        /// minimums 2 then 3 leave 3. A delete arriving after 3 gives 1, which is not larger, so 3
        /// stays. Non-numeric values other than DELETELENGTHOFSTAY make int.Parse throw.
        /// </summary>
        protected virtual void ProcessLOSRestrictions(ExportPMSInfo exportPMSInfo, PMSDataInfo pmsDataInfo)
        {
            if (pmsDataInfo.DataUpdateType == EDataUpdateType.RPArriveMinNights)
            {
                var value = pmsDataInfo.ValuePMS != DELETELENGTHOFSTAY ? int.Parse(pmsDataInfo.ValuePMS) : DEFAULTMINLOS;
                if (!exportPMSInfo.ArrivalMinLOS.HasValue || value > exportPMSInfo.ArrivalMinLOS.Value) exportPMSInfo.ArrivalMinLOS = value;
            }
            if (pmsDataInfo.DataUpdateType == EDataUpdateType.RPArriveMaxNights)
            {
                var value = pmsDataInfo.ValuePMS != DELETELENGTHOFSTAY ? int.Parse(pmsDataInfo.ValuePMS) : DEFAULTMAXLOS;
                if (!exportPMSInfo.ArrivalMaxLOS.HasValue || value < exportPMSInfo.ArrivalMaxLOS.Value) exportPMSInfo.ArrivalMaxLOS = value;
            }

            if (pmsDataInfo.DataUpdateType == EDataUpdateType.RPMinNights)
            {
                var value = pmsDataInfo.ValuePMS != DELETELENGTHOFSTAY ? int.Parse(pmsDataInfo.ValuePMS) : DEFAULTMINLOS;
                if (!exportPMSInfo.MinLOS.HasValue || value > exportPMSInfo.MinLOS.Value) exportPMSInfo.MinLOS = value;
            }
            if (pmsDataInfo.DataUpdateType == EDataUpdateType.RPMaxNights)
            {
                var value = pmsDataInfo.ValuePMS != DELETELENGTHOFSTAY ? int.Parse(pmsDataInfo.ValuePMS) : DEFAULTMAXLOS;
                if (!exportPMSInfo.MaxLOS.HasValue || value < exportPMSInfo.MaxLOS.Value) exportPMSInfo.MaxLOS = value;
            }
        }

        /// <summary>
        /// "0" means open and any other value means closed. An open value always overwrites, while
        /// a closed value is written only when the flag is still unset. So "1" then "0" gives
        /// false, and "0" then "1" also stays false.
        /// </summary>
        protected virtual void ProcessCloseRestrictions(ExportPMSInfo exportPMSInfo, PMSDataInfo pmsDataInfo)
        {
            if (pmsDataInfo.DataUpdateType == EDataUpdateType.RPArriveClosed)
                if (pmsDataInfo.ValuePMS == "0" || !exportPMSInfo.CloseArrival.HasValue)
                    exportPMSInfo.CloseArrival = (pmsDataInfo.ValuePMS != "0");

            if (pmsDataInfo.DataUpdateType == EDataUpdateType.RPDepartureClosed)
                if (pmsDataInfo.ValuePMS == "0" || !exportPMSInfo.CloseDeparture.HasValue)
                    exportPMSInfo.CloseDeparture = (pmsDataInfo.ValuePMS != "0");

            if (pmsDataInfo.DataUpdateType == EDataUpdateType.RPClosed)
                if (pmsDataInfo.ValuePMS == "0" || !exportPMSInfo.Close.HasValue)
                    exportPMSInfo.Close = (pmsDataInfo.ValuePMS != "0");
        }

        /// <summary>
        /// Only these three element types are processed; subclasses can override to widen or narrow
        /// the set.
        /// </summary>
        protected virtual bool ValidExportConceptByChannel(PMSDataInfo pmsDataInfo)
        {
            return pmsDataInfo.ElemenType == EExportElementType.General
                || pmsDataInfo.ElemenType == EExportElementType.Restrictions
                || pmsDataInfo.ElemenType == EExportElementType.Prices;
        }

        protected virtual bool ExportRestrictionsConceptByChannel(PMSDataInfo pmsDataInfo)
        {
            return pmsDataInfo.ElemenType == EExportElementType.Restrictions;
        }

        /// <summary>
        /// General messages carry availability only when the hotel's ExportAvailability setting is
        /// not None.
        /// </summary>
        protected virtual bool ExportAvailabilityConceptByChannel(PMSDataInfo pmsDataInfo)
        {
            return pmsDataInfo.ElemenType == EExportElementType.General
                && _hotel.ExportAvailability != EExportAvailabilityType.None;
        }

        /// <summary>
        /// A price message counts if it is a delete, or if it has at least one occupancy price; a
        /// non-delete message with a null or empty list is not treated as prices.
        /// </summary>
        protected virtual bool ExportPricesConceptByChannel(PMSDataInfo pmsDataInfo)
        {
            return pmsDataInfo.ElemenType == EExportElementType.Prices
                && (pmsDataInfo.ExportElementAction == EExportElementAction.Delete || ((pmsDataInfo.ListOccupancyPrice != null && pmsDataInfo.ListOccupancyPrice.Any()) && pmsDataInfo.ExportElementAction != EExportElementAction.Delete));
        }

        #region Util methods

        #region Period

        #region Period by Days
        /// <summary>
        /// Returns the ID of the first period whose dates contain initialDate, or an empty string
        /// when none does.
        /// </summary>
        protected string GetExportPeriodKey(List<ExportPeriodDefinition> exportPeriodList, DateTime initialDate)
        {
            string exportPeriodKey = string.Empty;
            foreach (var exportPeriod in exportPeriodList)
            {
                if (initialDate.Date >= exportPeriod.FromDate.Date && initialDate.Date <= exportPeriod.ToDate.Date)
                {
                    exportPeriodKey = exportPeriod.PeriodID;
                    break;
                }
            }
            return exportPeriodKey;
        }

        /// <summary>
        /// Nuevo metodo para obtener el primer ExportPeriod existente en exportPeriodList en el que cae initialDate
        /// </summary>
        /// <param name="exportPeriodList">Lista de Periodos</param>
        /// <param name="initialDate">El dia a buscar</param>
        /// <returns></returns>
        protected ExportPeriodDefinition GetExportPeriod(List<ExportPeriodDefinition> exportPeriodList, DateTime initialDate)
        {
            // Null is returned when no period contains the date.
            ExportPeriodDefinition exportPeriod = null;
            foreach (var currentExportPeriod in exportPeriodList)
            {
                if (initialDate.Date >= currentExportPeriod.FromDate.Date && initialDate <= currentExportPeriod.ToDate.Date)
                {
                    exportPeriod = currentExportPeriod;
                    break;
                }
            }
            return exportPeriod;
        }

        /// <summary>
        /// With no period list the element is returned alone. Otherwise its FromDate-to-ToDate
        /// range is cut at period ends: each piece is a clone starting at the cursor and clamped to
        /// the end of the cursor's period. Example: periods 1-4, 5-8 and 9-10 split an element
        /// spanning days 3-6 into 3-4 and 5-6. FromDate and ToDate must be set, and every day in
        /// the range must fall inside some period.
        /// </summary>
        protected List<ExportPMSInfo> GetExportPMSDividedByPeriodDays(ExportPMSInfo element, List<ExportPeriodDefinition> exportPeriodList = null)
        {
            List<ExportPMSInfo> resultExportPMSInfoDayList = new List<ExportPMSInfo>();
            if (exportPeriodList == null)
                resultExportPMSInfoDayList.Add(element);
            else
            {
                ExportPeriodDefinition exportPeriod = null;
                ExportPMSInfo tempExportPMSInfo;

                DateTime? initialDate = element.FromDate.Value;
                while (initialDate.Value.Date <= element.ToDate.Value.Date)
                {
                    tempExportPMSInfo = element.Clone();
                    tempExportPMSInfo.FromDate = initialDate;

                    exportPeriod = GetExportPeriod(exportPeriodList, initialDate.Value.Date);
                    // The piece keeps the element's ToDate unless that runs past the current
                    // period's end.
                    if (tempExportPMSInfo.ToDate.Value.Date > exportPeriod.ToDate.Date) tempExportPMSInfo.ToDate = exportPeriod.ToDate.Date;

                    initialDate = tempExportPMSInfo.ToDate.Value.AddDays(1);

                    resultExportPMSInfoDayList.Add(tempExportPMSInfo);
                }
            }

            return resultExportPMSInfoDayList;
        }

        protected void FillExportPeriodList(int periodDays, List<ExportPeriodDefinition> exportPeriodList)
        {
            // Example: from the 1st to the 10th gives 10 days; with periodDays 4 that is 3 periods:
            // 1st-4th, 5th-8th, and 9th-10th. Equal dates count as 1 day.
            int rangeDays = ExportRequest.To.Date.Equals(ExportRequest.From.Date) ? 1 : (ExportRequest.To.Date - ExportRequest.From.Date).Days + 1;
            // Rounds up so a short last period still counts; a periodDays of zero makes the
            // decimal division throw DivideByZeroException.
            int periodCount = (int)Math.Ceiling((decimal)rangeDays / (decimal)periodDays);

            DateTime testDate = ExportRequest.From.Date;
            for (int i = 1; i <= periodCount; i++)
            {
                // Periods are numbered from "Period1". Every period but the last spans periodDays
                // days, and the last ends at the request's To so the range is covered exactly.
                exportPeriodList.Add(new ExportPeriodDefinition
                {
                    FromDate = testDate,
                    ToDate = i < periodCount ? testDate.AddDays(periodDays - 1) : ExportRequest.To,
                    PeriodID = "Period" + i
                });
                testDate = testDate.AddDays(periodDays);
            }
        }
        #endregion

        #region Divide by Concept and FromDate To Date
        /// <summary>
        /// Turns each record into a one-day range (FromDate and ToDate equal to its Date), sorted
        /// by Date; a null or empty list gives an empty result.
        /// </summary>
        protected List<ExportPMSInfo> GetExportPMSInfoByDay(List<ExportPMSInfo> elementList, EDataUpdateType exportConcept)
        {
            List<ExportPMSInfo> result = new List<ExportPMSInfo>();
            if (elementList != null && elementList.Any())
            {
                List<ExportPMSInfo> orderList = elementList.OrderBy(x => x.Date).ToList();
                ExportPMSInfo currentExportPMSInfo = null;
                for (int indexOrderList = 0; indexOrderList < orderList.Count(); indexOrderList++)
                {
                    currentExportPMSInfo = orderList[indexOrderList].Clone();
                    currentExportPMSInfo.FromDate = orderList[indexOrderList].Date;
                    currentExportPMSInfo.ToDate = orderList[indexOrderList].Date;

                    result.Add(currentExportPMSInfo);
                }
            }
            return result;
        }

        /// <summary>
        /// Sorts the records by Date and joins runs of adjacent days with equal signatures for the
        /// given concepts into one range, then splits each range by period. Example: days 1, 2 and
        /// 3 with MinLOS 2, 2 and 3 under RPMinNights give "[2]", "[2]" and "[3]", so the ranges
        /// are 1-2 and 3. Two records with the same Date never join, since the second is not the
        /// day after the first.
        /// </summary>
        protected List<ExportPMSInfo> GetExportPMSInfoByPeriod(List<ExportPMSInfo> elementList, List<ExportPeriodDefinition> exportPeriodList, params EDataUpdateType[] exportConcepts)
        {
            List<ExportPMSInfo> bussinessExportData = new List<ExportPMSInfo>();
            if (elementList != null && elementList.Any())
            {
                List<ExportPMSInfo> orderList = elementList.OrderBy(x => x.Date).ToList();
                // The current range is held as a clone of its first day, and each later day is
                // compared against that first day's values.
                ExportPMSInfo exportPreviusData = orderList[0].Clone();
                exportPreviusData.FromDate = orderList[0].Date;
                exportPreviusData.ToDate = orderList[0].Date;
                for (int indexOrderList = 1; indexOrderList < orderList.Count(); indexOrderList++)
                {
                    // A range continues only while the dates are adjacent and the comparison
                    // strings match, so a missing day starts a new range.
                    if (orderList[indexOrderList].CompareData(exportConcepts) != exportPreviusData.CompareData(exportConcepts)
                        || orderList[indexOrderList].Date != exportPreviusData.ToDate.Value.AddDays(1))
                    {
                        // A break flushes the finished range before a new one starts at this day.
                        bussinessExportData.AddRange(GetExportPMSDividedByPeriodDays(exportPreviusData, exportPeriodList));

                        exportPreviusData = orderList[indexOrderList].Clone();
                        exportPreviusData.FromDate = orderList[indexOrderList].Date;
                        exportPreviusData.ToDate = orderList[indexOrderList].Date;
                    }
                    else
                        exportPreviusData.ToDate = orderList[indexOrderList].Date;
                }

                // The last open range has no following break, so it is flushed here.
                bussinessExportData.AddRange(GetExportPMSDividedByPeriodDays(exportPreviusData, exportPeriodList));
            }

            return bussinessExportData;
        }
        #endregion
        #endregion

        #endregion
    }
}
