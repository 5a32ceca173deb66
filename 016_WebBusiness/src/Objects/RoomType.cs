/*
 * Defines PMSContract, a plain holder for a contract's code and description with its allotment,
 * price rate and package codes. It also defines RoomType, which maps one channel room type and
 * rate, per hotel channel or subchannel, to PMS entity, agency, operator, rate, room type, package
 * and allotment codes. RoomType also holds the import and export switches, the occupancy limits,
 * how reservation taxes, services and supplements are handled, and the source lists for each
 * picker.
 */
using ExternalChannelsCommon;
using System;
using System.Collections.Generic;

namespace WebBusiness.Objects
{
    /// <summary>
    /// Plain class, not derived from BaseObject, unlike RoomType.
    /// </summary>
    public class PMSContract
    {
        public string ContractCode { get; set; }
        public string ContractDescription { get; set; }
        public string AllotmentCode { get; set; }
        public string PriceRateCode { get; set; }
        public string PackageCode { get; set; }
    }

    public class RoomType : BaseObject
    {
        /// <summary>
        /// All five reservation handling fields start as TaxesIncluded, so a new RoomType reports
        /// that value until a setter changes it.
        /// </summary>
        EHotelChannelTaxesType _reservationTaxes = EHotelChannelTaxesType.TaxesIncluded;
        EHotelChannelTaxesType _reservationFixedTaxes = EHotelChannelTaxesType.TaxesIncluded;
        EHotelChannelTaxesType _reservationOtherServicesInformation = EHotelChannelTaxesType.TaxesIncluded;
        EHotelChannelTaxesType _reservationTuristicTaxes = EHotelChannelTaxesType.TaxesIncluded;
        EHotelChannelTaxesType _reservationSupplement = EHotelChannelTaxesType.TaxesIncluded;
        
        /// <summary>
        /// Both owner ids are nullable, so either can be left empty.
        /// </summary>
        public Guid? HotelChannelId { get; set; }

        public Guid? SubChannelId { get; set; }

        /// <summary>
        /// Channel-side codes and their names are separate strings, and nothing in this class ties
        /// a code to its name.
        /// </summary>
        public string ChannelRoomType { get; set; }

        public string ChannelRate { get; set; }

        public string ChannelRoomTypeName { get; set; }

        public string ChannelRateName { get; set; }

        public string ChannelMealPlanCode { get; set; }

        public string ChannelMealPlanName { get; set; }

        public string ChannelRoomUrl { get; set; }

        /// <summary>
        /// Nullable ints, so an unset occupancy is told apart from zero.
        /// </summary>
        public int? ChannelAdultOccupancy { get; set; }

        public int? ChannelChildOccupancy { get; set; }

        public ERatePriceType? ChannelRatePriceType { get; set; }

        /// <summary>
        /// Most PMS code properties are paired with a Name property for display. PMSCurrencyCode
        /// and PMSRatePlanCode have no such pair.
        /// </summary>
        public string PMSEntityCode { get; set; }

        public string PMSEntityName { get; set; }

        public string PMSAgencyCode { get; set; }

        public string PMSAgencyName { get; set; }

        public string PMSVirtualAvailabilityProjectionCode { get; set; }

        public string PMSVirtualAvailabilityProjectionName { get; set; }

        public string PMSOperatorCode { get; set; }

        public string PMSOperatorName { get; set; }

        public string PMSPriceRateCode { get; set; }

        public string PMSPriceRateName { get; set; }

        public string PMSRoomTypeCode { get; set; }

        public string PMSRoomTypeName { get; set; }

        public string PMSPackageCode { get; set; }

        public string PMSPackageName { get; set; }

        public string PMSAllotmentCode { get; set; }

        public string PMSAllotmentName { get; set; }

        public string PMSCurrencyCode { get; set; }

        /// <summary>
        /// These four flags are plain bools and are false on a new object.
        /// </summary>
        public bool ImportReservations { get; set; }

        public bool ExportRestrictions { get; set; }

        public bool ExportPrices { get; set; }

        public bool ExportAvailability { get; set; }

        /// <summary>
        /// Each bound is nullable and is set independently of its pair.
        /// </summary>
        public int? MinAdults { get; set; }

        public int? MaxAdults { get; set; }

        public int? MinChilds { get; set; }

        public int? MaxChilds { get; set; }

        /// <summary>
        /// Nullable bools, so besides true and false they can hold no value.
        /// </summary>
        public bool? ExtraAdults { get; set; }

        public bool? ExtraChilds { get; set; }
        /// <summary>
        /// Indica si un producto vendido en canal es el producto por defecto.
        /// </summary>
        public bool IsDefault { get; set; }

        public string PMSRatePlanCode { get; set; }
               
        #region Reservas

        public EHotelChannelTaxesType ReservationTaxes
        {
            get { return _reservationTaxes; }
            set { _reservationTaxes = value; }
        }

        public EHotelChannelTaxesType ReservationFixedTaxes
        {
            get { return _reservationFixedTaxes; }
            set { _reservationFixedTaxes = value; }
        }

        /// <summary>
        /// Fixed tax codes for reservations. The list is not initialized here, so it is null until
        /// assigned.
        /// </summary>
        public List<string> ReservationSpecificFixedTaxes { get; set; }

        /// <summary>
        /// Backed by _reservationOtherServicesInformation, whose name differs from the property's.
        /// </summary>
        public EHotelChannelTaxesType ReservationOtherServices
        {
            get { return _reservationOtherServicesInformation; }
            set { _reservationOtherServicesInformation = value; }
        }

        /// <summary>
        /// Null until assigned, like the other two string lists in this region.
        /// </summary>
        public List<string> ReservationSpecificOtherServices{ get; set; }

        public EHotelChannelTaxesType ReservationTuristicTaxes
        {
            get { return _reservationTuristicTaxes; }
            set { _reservationTuristicTaxes = value; }
        }

        public EHotelChannelTaxesType ReservationSupplement
        {
            get { return _reservationSupplement; }
            set { _reservationSupplement = value; }
        }

        /// <summary>
        /// Supplement codes for reservations, null until assigned.
        /// </summary>
        public List<string> ReservationIncludedSuplements { get; set; }

        #endregion


        #region Listas desplegables
        /// <summary>
        /// Every list in this region is an untyped IEnumerable that stays null until a caller
        /// assigns the items for that picker.
        /// </summary>
        public System.Collections.IEnumerable PriceRateList { get; set; }

        public System.Collections.IEnumerable RoomTypeList{ get; set; }

        public System.Collections.IEnumerable RatePlanList { get; set; }

        public System.Collections.IEnumerable PackageList { get; set; }

        public System.Collections.IEnumerable AllotmentList { get; set; }

        public System.Collections.IEnumerable EntityList { get; set; }

        public System.Collections.IEnumerable AgencyList { get; set; }

        public System.Collections.IEnumerable VirtualAvailabilityProjectionList { get; set; }

        public System.Collections.IEnumerable CurrenciesList { get; set; }

        public System.Collections.IEnumerable PMSServiceSupplementsList { get; set; }

        public System.Collections.IEnumerable PMSFixedTaxesList { get; set; }

        public System.Collections.IEnumerable PMSOtherServicesList { get; set; }

        public System.Collections.IEnumerable ChannelPriceRateList { get; set; }

        public System.Collections.IEnumerable ChannelRoomTypeList { get; set; }

        public System.Collections.IEnumerable ChannelMealPlanList { get; set; }

        #endregion
    }
}
