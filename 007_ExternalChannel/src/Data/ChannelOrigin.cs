using DataObjects;
using System;
using System.Collections.Generic;
using ExternalChannelsCommon;

namespace ExternalChannel.Data
{
    /// <summary>
    /// One booking origin of a channel, stored as a row of twnh_cori and keyed there by ChannelType
    /// plus ChannelOriginCode.
    /// </summary>
    public class ChannelOrigin
    {
        #region Properties
        /// <summary>
        /// Null until saved; SaveChannelOrigins assigns a new Guid and writes it back here, and the
        /// bytes become CORI_PK only when the row is inserted, not when it already existed.
        /// </summary>
        public Guid? Id { get; set; }
        public string ChannelOriginCode { get; set; }
        /// <summary>
        /// Stored as its integer value in ECHN_CODE, so renumbering enum members breaks the match
        /// with existing rows.
        /// </summary>
        public EChannelType ChannelType { get; set; }
        public string ChannelOriginName { get; set; }
        public long? ChannelOriginId { get; set; }
        #endregion
    }

    /// <summary>
    /// Reservation settings of one sub-channel of a hotel-channel relation, filled by
    /// CWNHHotelChannelSubChannels.GetSubChannel.
    /// </summary>
    public class HotelChannelSubChannel
    {
        #region Constructor

        /// <summary>
        /// Assigns every setting through the properties, so the field initial values below only
        /// hold for objects changed after construction; the supplement and specific lists are not
        /// taken here and start empty.
        /// </summary>
        public HotelChannelSubChannel(Guid hotelChannelSubChannelCode, Guid hotelChannelRelationCode, string originCode, string subChannelCode, string code, string name, EHotelChannelTaxesType taxes, EHotelChannelTaxesType fixedTaxes, EInvoiceInstruction invoiceInstruction, string reservationDefaultAttentionCode, string reservationDefaultAttentionName, EBookingGuestEmailIntegrationType emailIntegrationType, bool? offShorePricesWhenApply, EFixPriceType? fixReservationPriceType, EFixPriceType? fixPriceHotelWhenOffShore, EFixPriceType? fixPriceOffShoreWhenOffShore, bool? checkReservationPrice, bool? checkReservationPriceHotelWhenOffShore, bool? checkReservationPriceOffShoreWhenOffShore, EPMSInvalidCheckPriceAction? invalidCheckPriceAction, EPMSInvalidCheckPriceAction? invalidCheckPriceActionHotelWhenOffShore, EPMSInvalidCheckPriceAction? invalidCheckPriceActionOffShoreWhenOffShore, EHotelChannelTaxesType reservationTuristicTaxes, EHotelChannelTaxesType reservationOtherServices)
        {
            HotelChannelSubChannelCode = hotelChannelSubChannelCode;
            HotelChannelRelationCode = hotelChannelRelationCode;
            OriginCode = originCode;
            SubChannelCode = subChannelCode;
            Code = code;
            Name = name;
            Taxes = taxes;
            FixedTaxes = fixedTaxes;
            InvoiceInstruction = invoiceInstruction;
            ReservationDefaultAttentionCode = reservationDefaultAttentionCode;
            ReservationDefaultAttentionName = reservationDefaultAttentionName;
            EmailIntegrationType = emailIntegrationType;
            OffShorePricesWhenApply = offShorePricesWhenApply;
            FixReservationPriceType = fixReservationPriceType;
            FixPriceHotelWhenOffShore = fixPriceHotelWhenOffShore;
            FixPriceOffShoreWhenOffShore = fixPriceOffShoreWhenOffShore;
            CheckReservationPrice = checkReservationPrice;
            CheckReservationPriceHotelWhenOffShore = checkReservationPriceHotelWhenOffShore;
            CheckReservationPriceOffShoreWhenOffShore = checkReservationPriceOffShoreWhenOffShore;
            InvalidCheckPriceAction = invalidCheckPriceAction;
            InvalidCheckPriceActionHotelWhenOffShore = invalidCheckPriceActionHotelWhenOffShore;
            InvalidCheckPriceActionOffShoreWhenOffShore = invalidCheckPriceActionOffShoreWhenOffShore;
            ReservationTuristicTaxes = reservationTuristicTaxes;
            ReservationOtherServices = reservationOtherServices;
        }
        #endregion

        #region properties
        public Guid HotelChannelSubChannelCode { get; set; }
        public Guid HotelChannelRelationCode { get; set; }
        /// <summary>
        /// Null when the row has no origin value.
        /// </summary>
        public string OriginCode { get; set; }
        /// <summary>
        /// Null for the general row of an origin; set only for the row specific to a secondary
        /// code.
        /// </summary>
        public string SubChannelCode { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Never null after construction; the setter accepts null, though, and replaces the list
        /// instance.
        /// </summary>
        public List<string> ReservationSupplements { get { return _reservationSupplements; } set { _reservationSupplements = value; } }
        List<string> _reservationSupplements = new List<string>();
        /// <summary>
        /// Public field as well as the property; writing either changes the same value.
        /// </summary>
        public EBookingGuestEmailIntegrationType _emailIntegrationType = EBookingGuestEmailIntegrationType.None;

        public EBookingGuestEmailIntegrationType EmailIntegrationType
        {
            get { return _emailIntegrationType; }
            set { _emailIntegrationType = value; }
        }

        /// <summary>
        /// Initial value is overwritten by the constructor argument, since the constructor is the
        /// only one.
        /// </summary>
        EHotelChannelTaxesType _taxes = EHotelChannelTaxesType.ChannelSubchannelDefinition;
        public EHotelChannelTaxesType Taxes
        {
            get { return _taxes; }
            set { _taxes = value; }
        }

        EHotelChannelTaxesType _fixedtaxes = EHotelChannelTaxesType.ChannelSubchannelDefinition;
        public EHotelChannelTaxesType FixedTaxes
        {
            get { return _fixedtaxes; }
            set { _fixedtaxes = value; }
        }

        List<string> _specificFixedTaxes = new List<string>();
        public List<string> SpecificFixedTaxes
        {
            get { return _specificFixedTaxes; }
            set { _specificFixedTaxes = value; }
        }

        EHotelChannelTaxesType _reservationOtherServicesInformation = EHotelChannelTaxesType.ChannelSubchannelDefinition;
        public EHotelChannelTaxesType ReservationOtherServices
        {
            get { return _reservationOtherServicesInformation; }
            set { _reservationOtherServicesInformation = value; }
        }

        List<string> _specificReservationOtherServices = new List<string>();
        public List<string> SpecificReservationOtherServices
        {
            get { return _specificReservationOtherServices; }
            set { _specificReservationOtherServices = value; }
        }

        EHotelChannelTaxesType _reservationTuristicTaxes = EHotelChannelTaxesType.ChannelSubchannelDefinition;
        public EHotelChannelTaxesType ReservationTuristicTaxes
        {
            get { return _reservationTuristicTaxes; }
            set { _reservationTuristicTaxes = value; }
        }

        /// <summary>
        /// Public field backing InvoiceInstruction; the loader builds it from the first character
        /// of a text column.
        /// </summary>
        public EInvoiceInstruction _invoiceInstruction = EInvoiceInstruction.None;
        public EInvoiceInstruction InvoiceInstruction
        {
            get { return _invoiceInstruction; }
            set { _invoiceInstruction = value; }
        }

        public string ReservationDefaultAttentionCode { get; set; }
        public string ReservationDefaultAttentionName { get; set; }

        /// <summary>
        /// Null when the stored column is null; true only for a stored "1".
        /// </summary>
        public bool? OffShorePricesWhenApply { get; set; }
        public EFixPriceType? FixReservationPriceType { get; set; }
        /// <summary>
        /// The HotelWhenOffShore and OffShoreWhenOffShore members are read from separate columns
        /// and may each be null on their own.
        /// </summary>
        public EFixPriceType? FixPriceHotelWhenOffShore { get; set; }
        public EFixPriceType? FixPriceOffShoreWhenOffShore { get; set; }
        public bool? CheckReservationPrice { get; set; }
        public bool? CheckReservationPriceHotelWhenOffShore { get; set; }
        public bool? CheckReservationPriceOffShoreWhenOffShore { get; set; }
        public EPMSInvalidCheckPriceAction? InvalidCheckPriceAction { get; set; }
        public EPMSInvalidCheckPriceAction? InvalidCheckPriceActionHotelWhenOffShore { get; set; }
        public EPMSInvalidCheckPriceAction? InvalidCheckPriceActionOffShoreWhenOffShore { get; set; }
        #endregion
    }
}
