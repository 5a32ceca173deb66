using System;
using ExternalChannelsCommon;
using BririRo.Dialects;
using BririRo.Mapping;
using BririRo;
using EvroRia;
using WebBusiness.Bussines;

namespace WebBusiness.Objects
{
    /// <summary>
    /// Search Filter for a channel whit some search parameters. if one value is null it is no taking to search.
    /// Each attribute is to recieve multiple values to group the search, so we recieve a list, insted for single values.
    /// </summary>
    public class ChannelExportFilter
    {
        /// <summary>
        /// The hotel channel guid. that is necessary to filter a search.
        /// </summary>
        public Guid HotelChannelId { get; set; }

        /// <summary>
        /// string represeentation of a database culmn, use with the functionality of create query by filter, culmns of objects OK
        /// </summary>
        public string SortColumn { get; set; }
        /// <summary>
        /// PageSize 0 with Page 1 as defaults; pages count from 1.
        /// </summary>
        public int PageSize { get; set; } = 0;
        public int Page { get; set; } = 1;
        /// <summary>
        /// Ascending sort applies whenever SortColumn is given without a direction.
        /// </summary>
        public QuerySortDirection SortDirection { get; set; } = QuerySortDirection.Ascending;

        /// <summary>
        /// Each array filter matches any of its values; a null array adds no condition.
        /// </summary>
        public string[] PMSRequestIdentifiers { get; set; }

        public string[] MessageIdentifier { get; set; }

        /// <summary>
        /// handle with range of dates used for the filter
        /// </summary>
        public DateTime? SubmitDateFrom { get; set; }
        /// <summary>
        /// Submit and apply ranges are independent; either end may be null to leave that side open.
        /// </summary>
        public DateTime? SubmitDateTo { get; set; }
        /// <summary>
        /// handle with range of dates used for the filter
        /// </summary>
        public DateTime? ApplyDateFrom { get; set; }
        /// <summary>
        /// handle with range of dates used for the filter
        /// </summary>
        public DateTime? ApplyDateTo { get; set; }


        public EExportMessageType[] Types { get; set; }
        public EExportMessageState[] States { get; set; }
        public string[] ChannelRoomTypes { get; set; }
        public string[] ChannelRates { get; set; }

        public string[] PMSEntites { get; set; }
        public string[] PMSContracts { get; set; }
        public string[] PMSRates { get; set; }
        public string[] PMSPackages { get; set; }
        public string[] PMSAllotments { get; set; }
        public string[] PMSVirtualAvailabilityProjections { get; set; }
        public string[] PMSRoomTypes { get; set; }
        public string[] PMSPensions { get; set; }
    }

}
