/*
 * Holds the mapping between a channel room type and rate plan and the PMS entities behind it, such
 * as operator, price rate, allotment, package and currency. MappingTaxInformation groups the
 * tax-inclusion settings that come with each mapping. The full constructor copies its many
 * arguments into properties and wraps the five tax enums into a new MappingTaxInformation.
 * CloneInformation copies a mapping so that the copy holds its own MappingTax object.
 */
using System;
using ExternalChannelsCommon;
using System.Collections.Generic;

namespace ExternalChannel.Data
{
	/// <summary>
	/// Records, for each kind of charge, whether channel prices include it, plus the lists of
	/// specific codes for some of those charges.
	/// </summary>
	public class MappingTaxInformation
	{
		/// <summary>
		/// Taxes default to not included. Every other enum setting in this class defaults to
		/// included.
		/// </summary>
		private EHotelChannelTaxesType _taxes = EHotelChannelTaxesType.TaxesNotIncluded;
		public EHotelChannelTaxesType Taxes
		{
			get { return _taxes; }
			set { _taxes = value; }
		}

		private EHotelChannelTaxesType _fixedtaxes = EHotelChannelTaxesType.TaxesIncluded;
		public EHotelChannelTaxesType FixedTaxes
		{
			get { return _fixedtaxes; }
			set { _fixedtaxes = value; }
		}
        /// <summary>
        /// Each list starts empty rather than null, so callers can add to it straight away. The
        /// setters can still replace it, including with null.
        /// </summary>
        private List<string> _specificFixedTaxes= new List<string>();
        public List<string> SpecificFixedTaxes
        {
            get { return _specificFixedTaxes; }
            set { _specificFixedTaxes = value; }
        }

        private EHotelChannelTaxesType _reservationOtherServicesInformation = EHotelChannelTaxesType.TaxesIncluded;
        public EHotelChannelTaxesType ReservationOtherServices
		{
			get { return _reservationOtherServicesInformation; }
			set { _reservationOtherServicesInformation = value; }
		}

        private List<string> _specificReservationOtherServices = new List<string>();
        public List<string> SpecificReservationOtherServices
        {
            get { return _specificReservationOtherServices; }
            set { _specificReservationOtherServices = value; }
        }

		private EHotelChannelTaxesType _reservationTuristicTaxes = EHotelChannelTaxesType.TaxesIncluded;
		public EHotelChannelTaxesType ReservationTuristicTaxes
		{
			get { return _reservationTuristicTaxes; }
			set { _reservationTuristicTaxes = value; }
		}

		private EHotelChannelTaxesType _reservationSupplement = EHotelChannelTaxesType.TaxesIncluded;
		public EHotelChannelTaxesType ReservationSupplement {
			get { return _reservationSupplement; }
			set { _reservationSupplement = value; }
		}

        private List<string> _reservationSupplements = new List<string>();
        public List<string> ReservationSupplements
        {
            get { return _reservationSupplements; }
            set { _reservationSupplements = value; }
        }
    }

	/// <summary>
	/// Mapping rows for one room type and rate plan combination on a hotel channel relation, with
	/// an optional sub-channel.
	/// </summary>
	public class RoomTypeRatePlan
	{
		/// <summary>
		/// Copies properties with ShadowCopy and then assigns a new MappingTaxInformation, so the
		/// clone does not hold the same MappingTax instance as the source object; that new instance
		/// is then filled from the source's MappingTax. It is virtual, so subclasses can extend the
		/// copy.
		/// </summary>
		public virtual RoomTypeRatePlan CloneInformation()
		{
			RoomTypeRatePlan clonedObject = new RoomTypeRatePlan();
			GalreNex.DataUtils.ShadowCopy(clonedObject, this);
			clonedObject.MappingTax = new MappingTaxInformation();
			GalreNex.DataUtils.ShadowCopy(clonedObject.MappingTax, MappingTax);
			return clonedObject;
		}

		public bool IsDefault { get; set; }
		public bool SelectAsDefault { get; set; }
		public bool SelectAsDefaultByRoomType { get; set; }
		public bool SelectAsGeneral { get; set; }
        public Guid RoomTypeRatePlanConversionCode { get; set; }
		public Guid? HotelChannelRelationCode { get; set; }
		public Guid? HotelChannelSubChannelCode { get; set; }
		public int Weight { get; set; }
		public string RoomTypeCode { get; set; }
		public string RoomTypeName { get; set; }
		public string EntityCode { get; set; }
		public string EntityName { get; set; }
		public string AgencyCode { get; set; }
		public string AgencyName { get; set; }
		public string OperatorCode { get; set; }
		public string OperatorName { get; set; }
		public string PriceRateCode { get; set; }
		public string PriceRateName { get; set; }
		public string AllotmentCode { get; set; }
		public string AllotmentName { get; set; }
		public string VirtualAvailabilityProjectionCode { get; set; }
		public string VirtualAvailabilityProjectionName { get; set; }	
		public string PackageCode { get; set; }
		public string PackageName { get; set; }
		public string PMSCurrencyCode { get; set; }
        public int? ChannelAdultOccupancy { get; set; }
        public int? ChannelChildOccupancy { get; set; }
        public string ChannelRoomUrl { get; set; }

        public string ChannelRoomTypeCode { get; set; }
        public string ChannelRoomTypeName { get; set; }
        public string AlmeVoRatePlan { get; set; }
		public string ChannelRatePlan { get; set; }
		public string ChannelRatePlanName { get; set; }
		public string ChannelMealPlan { get; set; }
		public string ChannelMealPlanName { get; set; }
		public MappingTaxInformation MappingTax { get; set; }

	    /// <summary>
	    /// This constructor leaves MappingTax null, unlike the full constructor.
	    /// </summary>
	    public RoomTypeRatePlan()
	    {
	    }


		/// <summary>
		/// SelectAsDefault, SelectAsDefaultByRoomType, SelectAsGeneral and Weight are not arguments
		/// here, so they stay false and 0 until they are set. The almeVoCurrency argument is stored
		/// in PMSCurrencyCode.
		/// </summary>
		public RoomTypeRatePlan(Guid roomTypeRatePlanConversionCode, Guid? hotelChannelRelationCode, Guid? hotelChannelSubChannelCode, string roomTypeCode, string roomTypeName,
										string operatorCode, string operatorName, string priceRateCode, string priceRateName, string channelRoomTypeCode,
										string almeVoRatePlan, string channelRatePlan, string allotmentCode, string allotmentName,
										string virtualAvailProjectionCode, string virtualAvailProjectionName, string packageCode, string packageName,
										string entityCode, string entityName, string almeVoCurrency, int? adultOccupancy, int? childOccupancy, string channelUrl,
										string agencyCode, string agencyName, EHotelChannelTaxesType taxes, EHotelChannelTaxesType fixedTaxes,
                                        EHotelChannelTaxesType reservationTuristicTaxes, EHotelChannelTaxesType reservationOtherServices, EHotelChannelTaxesType reservationSupplement, string channelMealPlan,
                                        bool isDefault, string channelRoomTypeName, string channelRatePlanName, string channelMealPlanName)
        {
            ChannelRoomTypeName = channelRoomTypeName;
            ChannelRatePlanName = channelRatePlanName;
            ChannelMealPlanName = channelMealPlanName;

			IsDefault = isDefault;
			RoomTypeRatePlanConversionCode = roomTypeRatePlanConversionCode;
			HotelChannelRelationCode = hotelChannelRelationCode;
			HotelChannelSubChannelCode = hotelChannelSubChannelCode;
			RoomTypeCode = roomTypeCode;
			RoomTypeName = roomTypeName;
			EntityCode = entityCode;
			EntityName = entityName;
			AgencyCode = agencyCode;
			AgencyName = agencyName;
			OperatorCode = operatorCode;
			OperatorName = operatorName;
			PriceRateCode = priceRateCode;
			PriceRateName = priceRateName;
			AllotmentCode = allotmentCode;
			AllotmentName = allotmentName;
			VirtualAvailabilityProjectionCode = virtualAvailProjectionCode;
			VirtualAvailabilityProjectionName = virtualAvailProjectionName;
			PackageCode = packageCode;
			PackageName = packageName;
			ChannelRoomTypeCode = channelRoomTypeCode;
			ChannelMealPlan = channelMealPlan;
			AlmeVoRatePlan = almeVoRatePlan;
			ChannelRatePlan = channelRatePlan;
			PMSCurrencyCode = almeVoCurrency;
			ChannelAdultOccupancy = adultOccupancy;
			ChannelChildOccupancy = childOccupancy;
			ChannelRoomUrl = channelUrl;
			// Only the five enum settings come from the arguments. SpecificFixedTaxes,
			// SpecificReservationOtherServices and ReservationSupplements keep their empty default
			// lists.
			MappingTax = new MappingTaxInformation() { Taxes = taxes, FixedTaxes = fixedTaxes, ReservationTuristicTaxes = reservationTuristicTaxes, 
                                                        ReservationOtherServices = reservationOtherServices, ReservationSupplement = reservationSupplement };
        }
    }
}
