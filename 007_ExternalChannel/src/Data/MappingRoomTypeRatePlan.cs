/*
 * Holds one mapping between a PMS room type, rate and related codes and a channel's room type and
 * rate plan. It carries flags for which data flows each way and optional occupancy limits that
 * HasExportPriceRequirements checks.
 */
using System;

using ExternalChannelsCommon;

namespace ExternalChannel.Data
{
	public class MappingRoomTypeRatePlan
	{
		public Guid RoomTypeRatePlanId { get; set; }
        public Guid HotelChannelCode { get; set; }
        public Guid? SubChannelCode { get; set; }
		public string PMSRoomTypeCode { get; set; }
		public string PMSRoomTypeName { get; set; }
		public string PMSOperatorCode { get; set; }
		public string PMSOperatorName { get; set; }
		public string PMSPriceRateCode { get; set; }
		public string PMSPriceRateName { get; set; }
		public string ChannelRoomTypeCode { get; set; }
		public string ChannelRoomTypeName { get; set; }
		public string PMSEntityCode { get; set; }
		public string PMSEntityName { get; set; }
		public string PMSAgencyCode { get; set; }
		public string PMSAgencyName { get; set; }
		public string PMSRatePlan { get; set; }
		public string PMSAllotmentCode { get; set; }
		public string PMSAllotmentName { get; set; }
		public string PMSVirtualAvailabilityProjectionCode { get; set; }
		public string PMSVirtualAvailabilityProjectionName { get; set; }
        public string PMSPackageCode { get; set; }
        public string PMSPackageName { get; set; }
		public string ChannelRatePlan { get; set; }
		public string ChannelRatePlanName { get; set; }
        public string ChannelMealPlanCode { get; set; }
        public string ChannelMealPlanName { get; set; }
        public ERatePriceType? ChannelRatePriceType { get; set; }
		/// <summary>
		/// These four flags are independent switches; nothing in the class ties one to another.
		/// </summary>
		public bool ImportReservations { get; set; }
		public bool ExportRestrictions { get; set; }
		public bool ExportPrices { get; set; }
		public bool ExportAvailability { get; set; }

		public bool HasExportPriceRequirements
		{
			get
			{
				// True only when at least one occupancy field is set, any set MinAdults, MaxAdults
				// or MinChilds is above zero, and each minimum is at most its maximum, with a
				// missing value counting as 1. For example, MinAdults 2 with MaxAdults unset
				// compares 2 to 1 and gives false, while MinAdults 1 with MaxAdults 3 gives true.
				return ((MinAdults != null
					|| MaxAdults != null
					|| MinChilds != null
					|| MaxChilds != null
					|| ExtraAdults != null
					|| ExtraChilds != null)
					&& (MaxAdults == null || MaxAdults > 0)
					&& (MinAdults == null || MinAdults > 0)
					&& (MinChilds == null || MinChilds > 0)
					&& ((MinChilds ?? 1) <= (MaxChilds ?? 1))
					&& ((MinAdults ?? 1) <= (MaxAdults ?? 1)));
			}
		}
        public Int32? MinAdults { get; set; }
        public Int32? MaxAdults { get; set; }
        public Int32? MinChilds { get; set; }
        public Int32? MaxChilds { get; set; }
        public Boolean? ExtraAdults { get; set; }
        public Boolean? ExtraChilds { get; set; }
        /// <summary>
        /// Not read by HasExportPriceRequirements.
        /// </summary>
        public Boolean? OffShorePricesWhenApply { get; set; }
	}
}
