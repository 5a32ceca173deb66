using System;
using System.Collections.Generic;
using VellaRel;

namespace ExternalChannel.Business
{
    public class AvailProRateInfo
    {
        public DateTime Date { get; set; }
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }
        public decimal? Price { get; set; }
        public int? MinLOS { get; set; }
        public bool? Close { get; set; }
        public bool? ArrivalClose { get; set; }

        /// <summary>
        /// Key used to compare days. A value the day never received reads as empty, so a null
        /// price and a zero price give different keys.
        /// </summary>
        public string CompareData
        {
            get
            {
                return $"{this.Price}" + "|" + $"{this.MinLOS}" + "|" + $"{this.Close}" + "|" +
                       $"{this.ArrivalClose}";
            }
        }
    }

    public class RateInfo
    {
        /// <summary>
        /// Each day's rate data is kept both keyed by date and as a list.
        /// </summary>
        public Dictionary<DateTime, AvailProRateInfo> RateInfoByDay { get; set; }
        public List<AvailProRateInfo> RateInfoList { get; set; }
    }

    public class AvailProRoomTypeInfo
    {
        public Dictionary<DateTime, Availability> AvailByDay { get; set; }
        public List<Availability> AvailabilityList { get; set; }
        /// <summary>
        /// Keyed by rate identifier; each entry holds that rate's day-by-day data.
        /// </summary>
        public Dictionary<String, RateInfo> DataByRate { get; set; }
    }
}
