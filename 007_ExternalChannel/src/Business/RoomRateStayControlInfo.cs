/*
 * Groups per-day stay restrictions for one room type and rate. Each restriction kind is a
 * dictionary keyed by date. Its StayControlInfo values carry the day, the period the day belongs
 * to and an integer restriction.
 */
using System;
using System.Collections.Generic;

namespace ExternalChannel.Business
{
	public class RoomRateStayControlInfo
	{
		public string RoomType { get; set; }
		public string Rate { get; set; }
		public Dictionary<DateTime, StayControlInfo> CloseByDay { get; set; }
		public Dictionary<DateTime, StayControlInfo> CloseArrivalByDay { get; set; }
		public Dictionary<DateTime, StayControlInfo> CloseDepartureByDay { get; set; }
		public Dictionary<DateTime, StayControlInfo> MinLOSByDay { get; set; }
		public Dictionary<DateTime, StayControlInfo> MinArrivalByDay { get; set; }
		public Dictionary<DateTime, StayControlInfo> MinDepartureByDay { get; set; }
		public Dictionary<DateTime, StayControlInfo> MaxLOSByDay { get; set; }
		public Dictionary<DateTime, StayControlInfo> MaxArrivalLOSByDay { get; set; }
		public Dictionary<DateTime, StayControlInfo> MaxDepartureLOSByDay { get; set; }

		/// <summary>
		/// Sets the room type and rate and creates empty dictionaries for seven of the nine maps.
		/// MinDepartureByDay and MaxDepartureLOSByDay stay null until assigned.
		/// </summary>
		public RoomRateStayControlInfo(string roomType, string rate)
		{
			RoomType = roomType;
			Rate = rate;
			CloseByDay = new Dictionary<DateTime, StayControlInfo>();
			CloseArrivalByDay = new Dictionary<DateTime, StayControlInfo>();
			CloseDepartureByDay = new Dictionary<DateTime, StayControlInfo>();
			MinLOSByDay = new Dictionary<DateTime, StayControlInfo>();
			MinArrivalByDay = new Dictionary<DateTime, StayControlInfo>();
			MaxLOSByDay = new Dictionary<DateTime, StayControlInfo>();
			MaxArrivalLOSByDay = new Dictionary<DateTime, StayControlInfo>();
		}
	}

	public class StayControlInfo
	{
		public DateTime FromDate { get; set; }
		public DateTime ToDate { get; set; }

        public DateTime Date { get; set; }

        public int Restriction { get; set; }

        /// <summary>
        /// Formats both dates as dd-MM-yyyy joined by a bar. Time of day is ignored, so records
        /// covering the same days get the same key.
        /// </summary>
        public string PeriodKey
        {
            get { return FromDate.ToString("dd-MM-yyyy") + "|" + ToDate.ToString("dd-MM-yyyy"); }
        }
	}
}
