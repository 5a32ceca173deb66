/*
 * Holds GuestCentric availability data. GuestCentricPMSInfo keeps one room and rate's inventory,
 * price, stay limits and closures, with text keys and per-concept comparison strings.
 * GuestCentricData groups those records by date for rooms and, under a string key, for rooms with
 * rates.
 */
namespace ExternalChannel.Business
{
    using System;
    using System.Collections.Generic;
    using System.Web;


    public class GuestCentricPMSInfo
    {
        /// <summary>
        /// "_" stands in for a missing room so the key is never empty.
        /// </summary>
        public virtual string AvailStatusRoomKey
        {
            get
            {
                return !string.IsNullOrEmpty(this.Room) ? this.Room : "_";
            }
        }

        public string AvailStatusMessageKey
        {
            get
            {
                // Joins room, rate and both dates as dd-MM-yyyy with "|"; any missing part becomes
                // "_", so room "DBL" with no rate and no dates gives "DBL|_|_|_".
                return (!string.IsNullOrEmpty(this.Room) ? this.Room : "_") + "|" +
                        (!string.IsNullOrEmpty(Rate) ? Rate : "_") + "|" +
                        (FromDate != null ? ((DateTime)FromDate).ToString("dd-MM-yyyy") : "_") + "|" +
                        (ToDate != null ? ((DateTime)ToDate).ToString("dd-MM-yyyy") : "_");
            }
        }

        public string Room { get; set; }
        public string Rate { get; set; }
        public DateTime Date { get; set; }
        public DateTime? FromDate { get; set; }
        public DateTime? ToDate { get; set; }
        public int? Quantity { get; set; }
        public decimal? Price { get; set; }

        public int? MinLOS { get; set; }
        public int? MaxLOS { get; set; }

        public bool? Close { get; set; }
        public bool? CloseArrival { get; set; }
        public bool? CloseDeparture { get; set; }

        /// <summary>
        /// Returns the value for one update concept as text; unset values give an empty string,
        /// except MinLOS, which gives "1", and MaxLOS, which gives "9999". Concepts not listed also
        /// give an empty string.
        /// </summary>
        public string CompareData(ExternalChannel.Data.EDataUpdateType exportConcept)
        {
            string result = string.Empty;
            switch (exportConcept)
            {
                case ExternalChannel.Data.EDataUpdateType.RTInventory:
                    result = Quantity != null ? Quantity.ToString() : string.Empty;
                    break;
                case ExternalChannel.Data.EDataUpdateType.RPClosed:
                    result = Close != null ? Close.ToString() : string.Empty;
                    break;
                case ExternalChannel.Data.EDataUpdateType.RPArriveClosed:
                    result = CloseArrival != null ? CloseArrival.ToString() : string.Empty;
                    break;
                case ExternalChannel.Data.EDataUpdateType.RPDepartureClosed:
                    result = CloseDeparture != null ? CloseDeparture.ToString() : string.Empty;
                    break;
                case ExternalChannel.Data.EDataUpdateType.RPArriveMinNights:
                    result = MinLOS != null ? MinLOS.ToString() : "1";
                    break;
                case ExternalChannel.Data.EDataUpdateType.RPArriveMaxNights:
                    result = MaxLOS != null ? MaxLOS.ToString() : "9999";
                    break;
                case ExternalChannel.Data.EDataUpdateType.RPRates:
                    result = Price != null ? Price.ToString() : string.Empty;
                    break;
            }

            return result;
        }
    }

    public class GuestCentricData
    {
        // Key: Date of update
        public Dictionary<DateTime, GuestCentricPMSInfo> RoomData { get; set; }
        // Room         // Key: Date of update
        public Dictionary<string, Dictionary<DateTime, GuestCentricPMSInfo>> RoomRateData { get; set; }

        /// <summary>
        /// Both maps start empty so callers can add entries without null checks.
        /// </summary>
        public GuestCentricData()
        {
            RoomData = new Dictionary<DateTime, GuestCentricPMSInfo>();
            RoomRateData = new Dictionary<string, Dictionary<DateTime, GuestCentricPMSInfo>>();
        }
    }
}
