using System;
using System.Collections.Generic;
using System.Linq;

namespace ExternalChannel.Data
{
    /// <summary>
    /// Export request generic data
    /// </summary>
    public class ExportRequestGeneric
    {
        public PMSSynchronizeRequest SynchronizeRequest { get; set; }
        public List<PMSExportRequest> AtomicExportRequestList { get; set; }
    }

    /// <summary>
    /// PMS synchronization request
    /// Used to tell the PMS a Synchronization process export,
    /// it indicates all the channels affected by the export and requested ones
    /// </summary>
    public class PMSSynchronizeRequest
    {
        public Guid? SynchronizeId { get; set; }
        public Guid? HotelChannelId { get; set; }
        public Guid? BookingChannelId { get; set; }
        public string SynchronizeRequestIdentifier { get; set; }
        /// <summary>
        /// Starts as Pending until something sets it.
        /// </summary>
        private EChannelsynchronizationState _synchronizationState = EChannelsynchronizationState.Pending;
        public EChannelsynchronizationState SynchronizationState
        {
            get
            {
                return _synchronizationState;
            }
            set
            {
                _synchronizationState = value;
            }
        }
        public DateTime? DateFrom { get; set; }
        public DateTime? DateTo { get; set; }        
    }

    /// <summary>
    /// PMS Exoport Request undividualized data container.    
    /// It's used to pass information from DirectConnect.ExportData
    /// to ExportManagerProcess.ExportDataToChannel
    /// Each PMSRequestId can include multiple hotelChannels
    /// </summary>
    public class PMSExportRequest
    {
        /// <summary>
        /// PMS provided request id
        /// </summary>
        public string PMSRequestId { get; set; }

        /// <summary>
        /// Requested data from date
        /// </summary>
        public DateTime? DateFrom { get; set; }

        /// <summary>
        /// Requested data until date
        /// </summary>
        public DateTime? DateTo { get; set; }

        /// <summary>
        /// PMS request to erase history of changes
        /// </summary>
        public bool EraseHistory { get; set; }

        /// <summary>
        /// Hotel code
        /// </summary>
        public string HotelCode { get; set; }

        /// <summary>
        /// Hotel Id
        /// </summary>
        public Guid HotelId { get; set; }

        /// <summary>
        /// List of PMS channels involved in the request
        /// </summary>
        public List<PMSChannelRequest> PMSChannelRequests { get; set; }

        /// <summary>
        /// Indicates if the export should be included in a synchronization process
        /// </summary>
        public bool Synchronize { get; set; }
    }

    /// <summary>
    /// PMS Export Request channel data container.
    /// It's used to identify a Channel that will 
    /// process the export request
    /// </summary>
    public class PMSChannelRequest
    {
        /// <summary>
        /// Channel hotel id
        /// </summary>
        public Guid? HotelChannelId { get; set; }

        /// <summary>
        /// Channel booking id
        /// </summary>
        public Guid? BookingChannelId { get; set; }        

        /// <summary>
        /// List of data requests
        /// </summary>
        public List<PMSDataRequest> PMSDataRequests { get; set; }
    }

    /// <summary>
    /// PMS Export data container
    /// It's used to identify a type of export
    /// Each request in ExportRequestByType will have a DataRequest
    /// </summary>
    public class PMSDataRequest
    {
        /// <summary>
        /// Future usage
        /// If an export request cannot be processed,
        /// this would be the response
        /// </summary>
        
        private EExportRequestStatus _pmsExportRequestStatus = EExportRequestStatus.None;
        public EExportRequestStatus PMSExportRequestStatus
        {
            get
            {
                return _pmsExportRequestStatus;
            }
            set
            {
                _pmsExportRequestStatus = value;
            }
        }
        /// <summary>
        /// PMSDataType identifies the kind of export
        /// </summary>
        public EExportElementType PMSDataType { get; set; }
        
        /// <summary>
        /// Data exported container which includes 
        /// all entityCode-RateKey-RoomKey relations
        /// to export
        /// </summary>
        public List<PMSData> PMSDataList { get; set; }

        /// <summary>
        /// True for the general restriction type and for each arrival, departure and stay-through
        /// length-of-stay type; false for every other type.
        /// </summary>
        public bool IsGeneralorSpecificRestriction
        {
            get
            {
                return (PMSDataType == EExportElementType.Restrictions || PMSDataType == EExportElementType.Master ||
                        PMSDataType == EExportElementType.Arrival || PMSDataType == EExportElementType.Departure
                        || PMSDataType == EExportElementType.ArrivalMinLOS || PMSDataType == EExportElementType.ArrivalMaxLOS
                        || PMSDataType == EExportElementType.DepartureMinLOS || PMSDataType == EExportElementType.DepartureMaxLOS
                        || PMSDataType == EExportElementType.StayThroughMinLOS || PMSDataType == EExportElementType.StayThroughMaxLOS);
            }
        }
    }

    /// <summary>
    /// PMS data container
    /// It includes the data to determinate the elemnts to export
    /// </summary>
    public class PMSData
    {
        /// <summary>
        /// Hotel code
        /// </summary>
        public string EntityCode { get; set; }
        /// <summary>
        /// Hotel nane
        /// </summary>
        public string EntityName { get; set; }
        /// <summary>
        /// Agency code
        /// </summary>
        public string AgencyCode { get; set; }
        /// <summary>
        /// Agency name
        /// </summary>
        public string AgencyName { get; set; }
        /// <summary>
        /// Room type code
        /// </summary>
        public string RoomTypeCode { get; set; }
        /// <summary>
        /// Room type name
        /// </summary>
        public string RoomTypeName { get; set; }
        /// <summary>
        /// Operator code
        /// </summary>
        public string OperatorCode { get; set; }
        /// <summary>
        /// Operator name
        /// </summary>
        public string OperatorName { get; set; }
        /// <summary>
        /// Price Rate code
        /// </summary>
        public string PriceRateCode { get; set; }
        /// <summary>
        /// Price Rate name
        /// </summary>
        public string PriceRateName { get; set; }
        /// <summary>
        /// Package code
        /// </summary>
        public string PackageCode { get; set; }
        /// <summary>
        /// Package name
        /// </summary>
        public string PackageName { get; set; }
        /// <summary>
        /// Allotment code
        /// </summary>
        public string AllotmentCode { get; set; }
        /// <summary>
        /// Allotment name
        /// </summary>
        public string AllotmentName { get; set; }
        /// <summary>
        /// Virtual Availability Projection code
        /// </summary>
        public string VirtualAvailabilityProjectionCode { get; set; }
        /// <summary>
        /// Virtual Availability Projection name
        /// </summary>
        public string VirtualAvailabilityProjectionName { get; set; }

        /// <summary>
        /// Rate plan estandar
        /// </summary>
        public string RatePlan { get; set; }

        /// <summary>
        /// Section code
        /// </summary>
        public string SectionCode { get; set; }

        /// <summary>
        /// Section name
        /// </summary>
        public string SectionName { get; set; }

        /// <summary>
        /// Service code
        /// </summary>
        public string ServiceCode { get; set; }
        /// <summary>
        /// Service name
        /// </summary>
        public string ServiceName { get; set; }
        /// <summary>
        /// Offshore prices when apply
        /// </summary>
        public bool? OffShorePricesWhenApply { get; set; }

        /// <summary>
        /// At least one occupancy field must be set, the min and max counts must add up to 1 or
        /// more, the minimums and MaxAdults must not be negative, and each min must not be above
        /// its max. A missing bound counts as 1, so MinAdults 2 with no MaxAdults fails.
        /// </summary>
        public bool HasExportPriceRequirements
        {
            get
            {
                return (MinAdults != null || MaxAdults != null || MinChilds != null || MaxChilds != null ||
                    ExtraAdults != null || ExtraChilds != null) &&
                    MinAdults.GetValueOrDefault() + MaxAdults.GetValueOrDefault() + MinChilds.GetValueOrDefault() + MaxChilds.GetValueOrDefault() >= 1
                    && (MaxAdults == null || MaxAdults >= 0) && (MinAdults == null || MinAdults >= 0) && (MinChilds == null || MinChilds >= 0)
                    && (MinChilds ?? 1) <= (MaxChilds ?? 1) && (MinAdults ?? 1) <= (MaxAdults ?? 1);
            }
        }

        /// <summary>
        /// MinAdults
        /// </summary>
        public int? MinAdults { get; set; }
        /// <summary>
        /// MaxAdults
        /// </summary>
        public int? MaxAdults { get; set; }
        /// <summary>
        /// MinChilds
        /// </summary>
        public int? MinChilds { get; set; }
        /// <summary>
        /// MaxChilds
        /// </summary>
        public int? MaxChilds { get; set; }
        /// <summary>
        /// ExtraAdults
        /// </summary>
        public bool? ExtraAdults { get; set; }
        /// <summary>
        /// ExtraChilds
        /// </summary>
        public bool? ExtraChilds { get; set; }
        /// <summary>
        /// Rate price type
        /// </summary>
        public ExternalChannelsCommon.ERatePriceType? ChannelRatePriceType { get; set; }        

        /// <summary>
        /// Clones the requested PMSData instance
        /// </summary>
        /// <returns>The cloned instance</returns>
        public PMSData Clone()
        {
            PMSData clone = new PMSData();
            // The copy is made by GalreNex.DataUtils.ShadowCopy into a new instance.
            GalreNex.DataUtils.ShadowCopy(clone, this);
            return clone;
        }
        /// <summary>
        /// Key formed by <price rate code>+|+<package code>
        /// </summary>
        public string RateKey
        {
            get
            {
                // Empty or null parts become "_", so the key always has two segments, e.g.
                // "BAR|_".
                return (!string.IsNullOrEmpty(PriceRateCode) ? PriceRateCode : "_") + "|" + (!string.IsNullOrEmpty(PackageCode) ? PackageCode : "_");
            }
        }

        /// <summary>
        /// Key formed by <room type code>+|+<section code>+|+<service code>
        /// </summary>
        public string RoomKey
        {
            get
            {
                // The key always has three segments, e.g. "DBL|_|_".
                return (!string.IsNullOrEmpty(RoomTypeCode) ? RoomTypeCode : "_") + "|" +
                        (!string.IsNullOrEmpty(SectionCode) ? SectionCode : "_") + "|" +
                        (!string.IsNullOrEmpty(ServiceCode) ? ServiceCode : "_");
            }
        }

        /// <summary>
        /// PMSDataStr
        /// </summary>
        public string PMSDataStr
        {
            get
            {
                // Fields are joined with '%' in a fixed order and an empty field is written as
                // "_". Changing the order or adding a field changes every key built from this
                // string. ChannelRatePriceType is written as its numeric enum value.
                return (!string.IsNullOrEmpty(EntityCode) ? EntityCode : "_") + "%" +
                        (!string.IsNullOrEmpty(AgencyCode) ? AgencyCode : "_") + "%" +
                        (!string.IsNullOrEmpty(OperatorCode) ? OperatorCode : "_") + "%" +
                        (!string.IsNullOrEmpty(AllotmentCode) ? AllotmentCode : "_") + "%" +
                        (!string.IsNullOrEmpty(VirtualAvailabilityProjectionCode) ? VirtualAvailabilityProjectionCode : "_") + "%" +
                        (!string.IsNullOrEmpty(PriceRateCode) ? PriceRateCode : "_") + "%" +
                        (!string.IsNullOrEmpty(PackageCode) ? PackageCode : "_") + "%" +
                        (!string.IsNullOrEmpty(RoomTypeCode) ? RoomTypeCode : "_") + "%" +
                        (!string.IsNullOrEmpty(RatePlan) ? RatePlan : "_") + "%" +
                        (!string.IsNullOrEmpty(SectionCode) ? SectionCode : "_") + "%" +
                        (!string.IsNullOrEmpty(ServiceCode) ? ServiceCode : "_") + "%" +
                        (OffShorePricesWhenApply.HasValue ? (OffShorePricesWhenApply.Value ? "1" : "0") : "_") + "%" +
                        (MinAdults != null ? MinAdults.Value.ToString() : "_") + "%" +
                        (MaxAdults != null ? MaxAdults.Value.ToString() : "_") + "%" +
                        (MinChilds != null ? MinChilds.Value.ToString() : "_") + "%" +
                        (MaxChilds != null ? MaxChilds.Value.ToString() : "_") + "%" +
                        (ExtraAdults != null ? (ExtraAdults.Value ? "1" : "0") : "_") + "%" +
                        (ExtraChilds != null ? (ExtraChilds.Value ? "1" : "0") : "_") + "%" +
                        (ChannelRatePriceType != null ? ((int)ChannelRatePriceType.Value).ToString(): "_");                        
            }
        }
    }
}
