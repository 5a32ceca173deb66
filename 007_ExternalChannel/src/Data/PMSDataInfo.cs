/*
 * Carries one data item identified by channel-side and PMS-side codes, with a date range, a
 * weekday mask, occupancy limits and string values. Several computed properties join chosen fields
 * into pipe-separated string keys, writing "_" for any null or empty code, so items can be matched
 * or compared as plain strings. Other computed properties check whether the weekday mask hits any
 * date in the range and whether the occupancy limits form a usable set. Clone builds an
 * independent copy, including fresh copies of the occupancy price entries.
 */
namespace ExternalChannel.Data
{
	using ExternalChannelsCommon;
	using System;
	using System.Collections.Generic;
	using System.Linq;
    public class PMSDataInfo
    {
        /// <summary>
        /// Starts as an empty list; the setter can replace it with any list, including null, which
        /// Clone checks for.
        /// </summary>
        List<OccupancyPrice> _listOccupancyPrice = new List<OccupancyPrice>();

        /// <summary>
        /// True when at least one date from FromDate to ToDate, with times ignored, falls on a
        /// weekday flagged '1' in WeekDays, where index 0 is Sunday and index 6 is Saturday.
        /// </summary>
        public bool DayOfWeekDatesApply
        {
            get
            {
                // Kept as true only in the shortcut case that skips the scan below.
                bool result = true;

                // Inclusive count of calendar days; a ToDate before FromDate gives zero or less.
                int daysQuantity = (this.ToDate.Date - this.FromDate.Date).Days + 1;

                // A range of seven or more days with every day flagged is known to match, so the
                // scan is skipped. Every other case goes on to the scan, including a null
                // WeekDays, which throws when Length is read.
                if (daysQuantity < 7 || this.WeekDays != "1111111")
                {
                    HashSet<int> weekDaysSet = new HashSet<int>();
                    for (int idx = 0; idx < this.WeekDays.Length; idx++)
                    {
                        // Only the character '1' flags a day; any other character, or a position
                        // past index 6, never matches a date.
                        if (this.WeekDays[idx] == '1')
                            weekDaysSet.Add(idx);
                    }

                    HashSet<int> intervalWeekDaysSet = new HashSet<int>();
                    // Walks every date in the range; with ToDate before FromDate the loop never
                    // runs, the set stays empty and the result is false.
                    for (DateTime idx = this.FromDate.Date; idx <= this.ToDate.Date; idx = idx.AddDays(1))
                    {
                        // Maps DayOfWeek onto the same Sunday-first positions used by the WeekDays
                        // mask.
                        switch (idx.DayOfWeek)
                        {
                            case DayOfWeek.Sunday:
                                intervalWeekDaysSet.Add(0);
                                break;
                            case DayOfWeek.Monday:
                                intervalWeekDaysSet.Add(1);
                                break;
                            case DayOfWeek.Tuesday:
                                intervalWeekDaysSet.Add(2);
                                break;
                            case DayOfWeek.Wednesday:
                                intervalWeekDaysSet.Add(3);
                                break;
                            case DayOfWeek.Thursday:
                                intervalWeekDaysSet.Add(4);
                                break;
                            case DayOfWeek.Friday:
                                intervalWeekDaysSet.Add(5);
                                break;
                            case DayOfWeek.Saturday:
                                intervalWeekDaysSet.Add(6);
                                break;
                            default:
                                break;
                        }
                    }

                    // Example: Monday to Wednesday with WeekDays "1000001" gives flagged {0,6} and
                    // dates {1,2,3}, no overlap, so false; with "0100000" Monday overlaps and the
                    // result is true.
                    result = weekDaysSet.Intersect(intervalWeekDaysSet).Any();
                }

                return result;
            }
        }

        /// <summary>
        /// Joins channel room type, PMS section and PMS service with "|"; for example "DBL", null,
        /// "BB" gives "DBL|_|BB". Null and empty codes both become "_", so they compare equal to
        /// each other and to a literal "_" code.
        /// </summary>
        public virtual string CompareRoomKey
        {
            get
            {
                string key = (!string.IsNullOrEmpty(this.ChannelRoomTypeCode) ? this.ChannelRoomTypeCode : "_") + "|"
                    + (!string.IsNullOrEmpty(this.PMSSectionCode) ? this.PMSSectionCode : "_") + "|"
                    + (!string.IsNullOrEmpty(this.PMSServiceCode) ? this.PMSServiceCode : "_");
                return key;
            }
        }

        /// <summary>
        /// False only when all seven PMS codes from entity through price rate are set and
        /// PMSRatePlanCode is set too. If any of the seven is missing, or the rate plan code is
        /// missing, the result is true. Example: all seven set with rate plan "RP" evaluates
        /// !(true) || false, which is false.
        /// </summary>
        public virtual bool HasPMSRateKey
        {
            get
            {
                return !(!string.IsNullOrEmpty(this.PMSEntityCode)
                    && !string.IsNullOrEmpty(this.PMSAgencyCode)
                    && !string.IsNullOrEmpty(this.PMSOperatorCode)
                    && !string.IsNullOrEmpty(this.PMSAllotmentCode)
                    && !string.IsNullOrEmpty(this.PMSVirtualAvailabilityProjectionCode)
                    && !string.IsNullOrEmpty(this.PMSPackageCode)
                    && !string.IsNullOrEmpty(this.PMSPriceRateCode))
                    || (string.IsNullOrEmpty(this.PMSRatePlanCode));
            }
        }

        /// <summary>
        /// Eight PMS codes in fixed order, each null or empty one written as "_", so an item with
        /// only rate plan "RP" gives "_|_|_|_|_|_|_|RP".
        /// </summary>
        public virtual string ComparePMSRateKey
        {
            get
            {
                string key = (!string.IsNullOrEmpty(this.PMSEntityCode) ? this.PMSEntityCode : "_") + "|"
                    + (!string.IsNullOrEmpty(this.PMSAgencyCode) ? this.PMSAgencyCode : "_") + "|"
                    + (!string.IsNullOrEmpty(this.PMSOperatorCode) ? this.PMSOperatorCode : "_") + "|"
                    + (!string.IsNullOrEmpty(this.PMSAllotmentCode) ? this.PMSAllotmentCode : "_") + "|"
                    + (!string.IsNullOrEmpty(this.PMSVirtualAvailabilityProjectionCode) ? this.PMSVirtualAvailabilityProjectionCode : "_") + "|"
                    + (!string.IsNullOrEmpty(this.PMSPackageCode) ? this.PMSPackageCode : "_") + "|"
                    + (!string.IsNullOrEmpty(this.PMSPriceRateCode) ? this.PMSPriceRateCode : "_") + "|"
                    + (!string.IsNullOrEmpty(this.PMSRatePlanCode) ? this.PMSRatePlanCode : "_");
                return key;
            }
        }

        public string CompareDataKey
        {
            get
            {
                // Starts with the enum name of DataUpdateType. Dates are written to whole seconds,
                // so items whose times differ only in milliseconds give the same key, while a
                // different DateUpdate alone gives a different key.
                string key = this.DataUpdateType.ToString() + "|"
                    + (!string.IsNullOrEmpty(this.ChannelRoomTypeCode) ? this.ChannelRoomTypeCode : "_") + "|"
                    + (!string.IsNullOrEmpty(this.ChannelRatePlanCode) ? this.ChannelRatePlanCode : "_") + "|"
                    + (!string.IsNullOrEmpty(this.ChannelCurrencyCode) ? this.ChannelCurrencyCode : "_") + "|"
                    + (!string.IsNullOrEmpty(this.ChannelServiceCode) ? this.ChannelServiceCode : "_") + "|"
                    + this.FromDate.ToString("dd-MM-yyyy HH:mm:ss") + "|"
                    + this.ToDate.ToString("dd-MM-yyyy HH:mm:ss") + "|"
                    + (!string.IsNullOrEmpty(this.ValuePMS) ? this.ValuePMS : "_") + "|"
                    + this.DateUpdate.ToString("dd-MM-yyyy HH:mm:ss");

                return key;
            }
        }

        public string CompareChannelSideMappingsDataKey
        {
            get
            {
                // Extends the data key with the PMS codes plus section and service. It leaves out
                // PMSRoomTypeCode, PMSCurrencyCode, ChannelMealPlanCode, the occupancy limits and
                // the price list, so items that differ only in those produce equal keys.
                string key = this.DataUpdateType.ToString() + "|"
                    + (!string.IsNullOrEmpty(this.ChannelRoomTypeCode) ? this.ChannelRoomTypeCode : "_") + "|"
                    + (!string.IsNullOrEmpty(this.ChannelRatePlanCode) ? this.ChannelRatePlanCode : "_") + "|"
                    + (!string.IsNullOrEmpty(this.ChannelCurrencyCode) ? this.ChannelCurrencyCode : "_") + "|"
                    + (!string.IsNullOrEmpty(this.ChannelServiceCode) ? this.ChannelServiceCode : "_") + "|"
                    + (!string.IsNullOrEmpty(this.PMSEntityCode) ? this.PMSEntityCode : "_") + "|"
                    + (!string.IsNullOrEmpty(this.PMSAgencyCode) ? this.PMSAgencyCode : "_") + "|"
                    + (!string.IsNullOrEmpty(this.PMSOperatorCode) ? this.PMSOperatorCode : "_") + "|"
                    + (!string.IsNullOrEmpty(this.PMSAllotmentCode) ? this.PMSAllotmentCode : "_") + "|"
                    + (!string.IsNullOrEmpty(this.PMSVirtualAvailabilityProjectionCode) ? this.PMSVirtualAvailabilityProjectionCode : "_") + "|"
                    + (!string.IsNullOrEmpty(this.PMSPackageCode) ? this.PMSPackageCode : "_") + "|"
                    + (!string.IsNullOrEmpty(this.PMSPriceRateCode) ? this.PMSPriceRateCode : "_") + "|"
                    + (!string.IsNullOrEmpty(this.PMSRatePlanCode) ? this.PMSRatePlanCode : "_") + "|"
                    + (!string.IsNullOrEmpty(this.PMSSectionCode) ? this.PMSSectionCode : "_") + "|"
                    + (!string.IsNullOrEmpty(this.PMSServiceCode) ? this.PMSServiceCode : "_") + "|"
                    + this.FromDate.ToString("dd-MM-yyyy HH:mm:ss") + "|"
                    + this.ToDate.ToString("dd-MM-yyyy HH:mm:ss") + "|"
                    + (!string.IsNullOrEmpty(this.ValuePMS) ? this.ValuePMS : "_") + "|"
                    + this.DateUpdate.ToString("dd-MM-yyyy HH:mm:ss");

                return key;
            }
        }

        public string PMSDataIdentifier { get; set; }

        public EExportElementAction ExportElementAction { get; set; }

        public Guid? WnhConvCurrencyCode { get; set; }

        public EExportElementType ElemenType { get; set; }
        
        public EDataUpdateType DataUpdateType { get; set; }

        public string PMSOperatorCode { get; set; }

        public string PMSAllotmentCode { get; set; }

        public string PMSVirtualAvailabilityProjectionCode { get; set; }

        public string PMSSectionCode { get; set; }

        public string PMSServiceCode { get; set; }

        public string PMSRoomTypeCode { get; set; }

        public string PMSEntityCode { get; set; }

        public string PMSAgencyCode { get; set; }

        public string PMSPriceRateCode { get; set; }

        public string PMSPackageCode { get; set; }

        public string PMSCurrencyCode { get; set; }

        public bool PMSTaxIncluded { get; set; }

        public bool PMSFixedTaxIncluded { get; set; }

        public string PMSRatePlanCode { get; set; }

        public int PMSRoomsCount { get; set; }

        /// <summary>
        /// The getter returns the stored list itself, so callers that add to it change this item.
        /// </summary>
        public List<OccupancyPrice> ListOccupancyPrice
        {
            get { return this._listOccupancyPrice; }
            set { this._listOccupancyPrice = value; }
        }

        public Guid? WnhConvRowCode { get; set; }

        public string ChannelServiceCode { get; set; }

        /// <summary>
        /// Room Type Code set on the Channel side
        /// </summary>
        public string ChannelRoomTypeCode { get; set; }

        /// <summary>
        /// Rate Plant Code set on the Channel Side
        /// </summary>
        public string ChannelRatePlanCode { get; set; }

        /// <summary>
        /// Meal Plan Code set on the Channel Side
        /// </summary>
        public string ChannelMealPlanCode { get; set; }

        /// <summary>
        /// Currency Code set on the Channel Side
        /// </summary>
        public string ChannelCurrencyCode { get; set; }


        public ERatePriceType? RatePriceType { get; set; }

        /// <summary>
        /// True only when at least one occupancy field is set, the four counts add up to at least
        /// 1, none is negative, and each minimum is at most its maximum, with a missing side taken
        /// as 1.
        /// </summary>
        public bool HasExportPriceRequirements
        {
            get
            {
                // Example: MinAdults 2 with MaxAdults null compares 2 <= 1 and fails. MinAdults 1
                // with MaxAdults 3 passes. Only ExtraAdults set passes the first test but the
                // counts sum to 0, so it fails.
                return !((MinAdults == null)
                    && (MaxAdults == null)
                    && (MinChilds == null)
                    && (MaxChilds == null)
                    && (ExtraAdults == null)
                    && (ExtraChilds == null))
                    && ((MinAdults ?? 0) + (MaxAdults ?? 0) + (MinChilds ?? 0) + (MaxChilds ?? 0) >= 1)
                    && (MinAdults == null || (MinAdults.Value >= 0))
                    && (MinChilds == null || (MinChilds.Value >= 0))
                    && (MaxAdults == null || (MaxAdults.Value >= 0))
                    && (MaxChilds == null || (MaxChilds.Value >= 0))
                    && ((MinChilds ?? 1) <= (MaxChilds ?? 1))
                    && ((MinAdults ?? 1) <= (MaxAdults ?? 1));
            }
        }

        /// <summary>
        /// Occupancies
        /// Nullable to know if we have restrictions or we have to use the standard ones
        /// </summary>

        public int? MinAdults { get; set; }

        public int? MaxAdults { get; set; }

        public int? MinChilds { get; set; }

        public int? MaxChilds { get; set; }

        public bool? ExtraAdults { get; set; }

        public bool? ExtraChilds { get; set; }

        /// <summary>
        /// Time of day is ignored by DayOfWeekDatesApply but kept to the second in the compare
        /// keys.
        /// </summary>
        public DateTime FromDate { get; set; }

        public DateTime ToDate { get; set; }

        public int WeekDay { get; set; }

        /// <summary>
        /// Seven-character mask read by DayOfWeekDatesApply, Sunday first.
        /// </summary>
        public string WeekDays { get; set; }

        public string ValueIDS { get; set; }

        public string ValuePMS { get; set; }

        public string RoomTypeBaseQuantity { get; set; }

        public string AllotmentNotSell { get; set; }

        public string ReservedRooms { get; set; }

        public string BlockRooms { get; set; } 

        public string GuaranteedNotSell { get; set; }

        public string OccupiedRooms { get; set; }

        public string SalesStatesNotSell { get; set; }

        /// <summary>
        /// Included in both compare data keys; Clone copies it, so a fresh clone yields the same
        /// keys as its source.
        /// </summary>
        public DateTime DateUpdate { get; set; }
        
        /// <summary>
        /// The OccupancyPrice items are cloned one by one, so the copy does not share list entries
        /// with the source. PMSFixedTaxIncluded is copied along with PMSTaxIncluded.
        /// </summary>
        public PMSDataInfo Clone()   
        {
            // Always creates a plain PMSDataInfo, so on a derived instance the copy does not carry
            // overrides of the virtual key properties or any extra state.
            PMSDataInfo cloneResult = new PMSDataInfo();

            cloneResult.ChannelCurrencyCode = this.ChannelCurrencyCode;
            cloneResult.ChannelRatePlanCode = this.ChannelRatePlanCode;
            cloneResult.ChannelMealPlanCode = this.ChannelMealPlanCode;
            cloneResult.RatePriceType = this.RatePriceType;
            cloneResult.ChannelRoomTypeCode = this.ChannelRoomTypeCode;
            cloneResult.ChannelServiceCode = this.ChannelServiceCode;
            cloneResult.DataUpdateType = this.DataUpdateType;
            cloneResult.DateUpdate = this.DateUpdate;
            cloneResult.ElemenType = this.ElemenType;
            cloneResult.ExportElementAction = this.ExportElementAction;
            cloneResult.FromDate = this.FromDate;
            cloneResult.ToDate = this.ToDate;

            // With a null source list the copy keeps its own new empty list rather than null.
            if (this.ListOccupancyPrice != null)
            {
                foreach (OccupancyPrice occupancyPrice in this.ListOccupancyPrice)
                    cloneResult.ListOccupancyPrice.Add(occupancyPrice.Clone());
            }

            cloneResult.PMSEntityCode = this.PMSEntityCode;
            cloneResult.PMSAgencyCode = this.PMSAgencyCode;
            cloneResult.PMSAllotmentCode = this.PMSAllotmentCode;
            cloneResult.PMSVirtualAvailabilityProjectionCode = this.PMSVirtualAvailabilityProjectionCode;
            cloneResult.PMSCurrencyCode = this.PMSCurrencyCode;
            cloneResult.PMSDataIdentifier = this.PMSDataIdentifier;
            cloneResult.PMSOperatorCode = this.PMSOperatorCode;
            cloneResult.PMSPackageCode = this.PMSPackageCode;
            cloneResult.PMSPriceRateCode = this.PMSPriceRateCode;
            cloneResult.PMSRatePlanCode = this.PMSRatePlanCode;
            cloneResult.PMSRoomsCount = this.PMSRoomsCount;
            cloneResult.PMSRoomTypeCode = this.PMSRoomTypeCode;
            cloneResult.PMSTaxIncluded = this.PMSTaxIncluded;
            cloneResult.PMSFixedTaxIncluded = this.PMSFixedTaxIncluded;
            cloneResult.PMSSectionCode = this.PMSSectionCode;
            cloneResult.PMSServiceCode = this.PMSServiceCode;
            cloneResult.ValueIDS = this.ValueIDS;
            cloneResult.ValuePMS = this.ValuePMS;
            cloneResult.RoomTypeBaseQuantity = this.RoomTypeBaseQuantity;
            cloneResult.AllotmentNotSell = this.AllotmentNotSell;
            cloneResult.ReservedRooms = this.ReservedRooms;
            cloneResult.BlockRooms = this.BlockRooms;
            cloneResult.GuaranteedNotSell = this.GuaranteedNotSell;
            cloneResult.OccupiedRooms = this.OccupiedRooms;
            cloneResult.SalesStatesNotSell = this.SalesStatesNotSell;
            cloneResult.WeekDay = this.WeekDay;
            cloneResult.WeekDays = this.WeekDays;
            cloneResult.WnhConvCurrencyCode = this.WnhConvCurrencyCode;
            cloneResult.WnhConvRowCode = this.WnhConvRowCode;
            cloneResult.MinAdults = this.MinAdults;
            cloneResult.MinChilds = this.MinChilds;
            cloneResult.MaxAdults = this.MaxAdults;
            cloneResult.MaxChilds = this.MaxChilds;
            cloneResult.ExtraAdults = this.ExtraAdults;
            cloneResult.ExtraChilds = this.ExtraChilds;            
            cloneResult.RatePriceType = this.RatePriceType;

            return cloneResult;                      
        }
    }
}
