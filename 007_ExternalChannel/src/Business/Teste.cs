/*
 * Merges new channel records into existing ones so that overlapping date ranges are split rather
 * than duplicated. CheckItemsToExport takes each new record and pulls out the old records with the
 * same row code and weekday whose days overlap it. It orders those by start date and hands them to
 * CreateNewSortedList. That method emits pieces in which days outside the new range keep the old
 * record, while days inside it take the new record but keep the old ValueIDS.
 */
using ExternalChannel.Data;
using System;
using System.Collections.Generic;

namespace ExternalChannel.Business
{
    public class Teste
    {

        /// <summary>
        /// Expects dateRangeOriglist in FromDate order. dateNew is the first day of the new range
        /// not yet emitted. Example: old 1–10 with ValueIDS 5 and new 4–6 gives 1–3 as the old
        /// record, 4–6 as the new record with ValueIDS 5, and 7–10 as the old record.
        /// </summary>
        public List<ChannelDataInfo> CreateNewSortedList(ChannelDataInfo dataInfoNew, List<ChannelDataInfo> dateRangeOriglist)
        {
            List<ChannelDataInfo> dateRangelist = new List<ChannelDataInfo>();
            //loop each existing daterange
            DateTime dateNew = dataInfoNew.FromDate.Date;

            DateTime dateNewTo = dataInfoNew.ToDate.Date;


            int dateRangeOrigIndex = 0;

            while (true)
            {
                if (!(dateRangeOrigIndex + 1 > dateRangeOriglist.Count))
                    if (dateNew <= dateNewTo)
                    {
                        // The old range starts before dateNew, so its leading days keep the old
                        // record and the overlap takes the new one. If the old range runs past the
                        // new end, its tail goes back to the old record.
                        if (dateRangeOriglist[dateRangeOrigIndex].FromDate < dateNew)
                        {
                            AddToDateRangeList(dateRangeOriglist[dateRangeOrigIndex].FromDate, dateNew.AddDays(-1), dateRangeOriglist[dateRangeOrigIndex].ValueIDS, dateRangeOriglist[dateRangeOrigIndex], dateRangelist);

                            if (dateRangeOriglist[dateRangeOrigIndex].ToDate <= dateNewTo)
                            {
                                AddToDateRangeList(dateNew, dateRangeOriglist[dateRangeOrigIndex].ToDate, dateRangeOriglist[dateRangeOrigIndex].ValueIDS, dataInfoNew, dateRangelist);
                                dateNew = dateRangeOriglist[dateRangeOrigIndex].ToDate.AddDays(1);
                            }
                            else
                            {
                                AddToDateRangeList(dateNew, dateNewTo, dateRangeOriglist[dateRangeOrigIndex].ValueIDS, dataInfoNew, dateRangelist);
                                dateNew = dateNewTo.AddDays(1);//at this point adds the last one in if
                                AddToDateRangeList(dateNew, dateRangeOriglist[dateRangeOrigIndex].ToDate, dateRangeOriglist[dateRangeOrigIndex].ValueIDS, dateRangeOriglist[dateRangeOrigIndex], dateRangelist);
                            }

                            dateRangeOrigIndex++;
                        }
                        else if (dateNew < dateRangeOriglist[dateRangeOrigIndex].FromDate)
                        {

                            // Days before the next old range come only from the new record, so
                            // their ValueIDS is "0". The index stays put, so the next pass finds
                            // this old range starting exactly at dateNew.
                            AddToDateRangeList(dateNew, dateRangeOriglist[dateRangeOrigIndex].FromDate.AddDays(-1), "0", dataInfoNew, dateRangelist);

                            dateNew = dateRangeOriglist[dateRangeOrigIndex].FromDate;
                        }
                        else if (dateRangeOriglist[dateRangeOrigIndex].ToDate <= dateNewTo)
                        {
                            // The old range starts at dateNew and ends inside the new range, so
                            // all of it takes the new record with the old ValueIDS.
                            AddToDateRangeList(dateRangeOriglist[dateRangeOrigIndex].FromDate, dateRangeOriglist[dateRangeOrigIndex].ToDate, dateRangeOriglist[dateRangeOrigIndex].ValueIDS, dataInfoNew, dateRangelist);
                            dateNew = dateRangeOriglist[dateRangeOrigIndex].ToDate.AddDays(1);
                            dateRangeOrigIndex++;
                        }
                        else
                        {
                            // The old range starts at dateNew but ends after the new range. The
                            // covered part takes the new record and the tail stays with the old
                            // one.
                            AddToDateRangeList(dateRangeOriglist[dateRangeOrigIndex].FromDate, dateNewTo, dateRangeOriglist[dateRangeOrigIndex].ValueIDS, dataInfoNew, dateRangelist);
                            dateNew = dateNewTo.AddDays(1);//at this point adds the last one in if
                            AddToDateRangeList(dateNew, dateRangeOriglist[dateRangeOrigIndex].ToDate, dateRangeOriglist[dateRangeOrigIndex].ValueIDS, dateRangeOriglist[dateRangeOrigIndex], dateRangelist);
                            dateRangeOrigIndex++;
                        }
                    }
                    else
                    {

                        // The new range is fully emitted. Remaining old ranges starting on or
                        // after dateNew are copied unchanged; others are skipped.
                        if (dateRangeOriglist[dateRangeOrigIndex].FromDate >= dateNew)
                            AddToDateRangeList(dateRangeOriglist[dateRangeOrigIndex].FromDate, dateRangeOriglist[dateRangeOrigIndex].ToDate, dateRangeOriglist[dateRangeOrigIndex].ValueIDS, dateRangeOriglist[dateRangeOrigIndex], dateRangelist);

                        dateRangeOrigIndex++;
                    }
                else
                {
                    // No old ranges are left, so any unemitted new days form one piece with
                    // ValueIDS "0". With an empty old list, this piece is the whole new range.
                    if (dateNew <= dateNewTo)
                    {
                        AddToDateRangeList(dateNew, dateNewTo, "0", dataInfoNew, dateRangelist);
                    }
                    break;
                }
            }


            return dateRangelist;
        }

        /// <summary>
        /// Drops a piece when both its ValueIDS and the source's ValueNH are "0". Otherwise it sets
        /// the dates and ValueIDS on a clone rather than on dataInfo itself.
        /// </summary>
        protected void AddToDateRangeList(DateTime fromDate, DateTime toDate, string valueIDS, ChannelDataInfo dataInfo, List<ChannelDataInfo> dateRangelist)
        {
            if (valueIDS != "0" || dataInfo.ValueNH != "0")
            {
                ChannelDataInfo dataInfoTemp = dataInfo.Clone();
                dataInfoTemp.FromDate = fromDate;
                dataInfoTemp.ToDate = toDate;
                dataInfoTemp.ValueIDS = valueIDS;
                dateRangelist.Add(dataInfoTemp);
            }
        }



        /// <summary>
        /// Changes listOld in place and returns that same list. Each merge's pieces are appended,
        /// so a later new record can match and split pieces produced by earlier ones.
        /// </summary>
        public List<ChannelDataInfo> CheckItemsToExport(List<ChannelDataInfo> listNew, List<ChannelDataInfo> listOld)
        {
            foreach (ChannelDataInfo dataNew in listNew)
            {
                List<ChannelDataInfo> oldCompareList = new List<ChannelDataInfo>();
                int indexOld = 0;
                while (indexOld < listOld.Count)
                {
                    // RemoveAt shifts the next item into the current slot, so indexOld advances
                    // only when nothing was removed.
                    if (listOld[indexOld].WnhConvRowCode == dataNew.WnhConvRowCode &&
                        listOld[indexOld].WeekDay == dataNew.WeekDay &&
                        OverIntervals(dataNew.FromDate, dataNew.ToDate, listOld[indexOld].FromDate, listOld[indexOld].ToDate))
                    {
                        oldCompareList.Add(listOld[indexOld].Clone());
                        listOld.RemoveAt(indexOld);
                    }
                    else
                        indexOld++;
                }

                oldCompareList.Sort((a, b) => a.FromDate.CompareTo(b.FromDate));
                List<ChannelDataInfo> newList = CreateNewSortedList(dataNew, oldCompareList);

                listOld.AddRange(newList);
            }

            // Sorts by row code, then weekday, then FromDate. A null row code sorts before any
            // other code.
            listOld.Sort(delegate (ChannelDataInfo obj1, ChannelDataInfo obj2)
            {
                if (obj1.WnhConvRowCode == obj2.WnhConvRowCode)
                {
                    if (obj1.WeekDay == obj2.WeekDay)
                        return obj1.FromDate.CompareTo(obj2.FromDate);
                    else
                        return obj1.WeekDay.CompareTo(obj2.WeekDay);
                }
                else
                    return Nullable.Compare(obj1.WnhConvRowCode, obj2.WnhConvRowCode);
            });

            return listOld;
        }

        /// <summary>
        /// Compares whole days with inclusive ends. The result is true when one interval contains
        /// the other or an end of the first lies inside the second. Example: 1–5 and 5–9 share day
        /// 5; 1–3 and 5–9 do not overlap.
        /// </summary>
        private bool OverIntervals(DateTime interval1From, DateTime interval1To, DateTime interval2From, DateTime interval2To)
        {
            interval1From = interval1From.Date;
            interval1To = interval1To.Date;
            interval2From = interval2From.Date;
            interval2To = interval2To.Date;

            if ((interval2From <= interval1From && interval1To <= interval2To)
                || (interval1From <= interval2From && interval2To <= interval1To)
                || (interval2From <= interval1From && interval1From <= interval2To)
                || ((interval2From <= interval1To && interval1To <= interval2To)))
                return true;

            return false;
        }
    }
}
