using ExternalChannelsCommon;
using System;
using System.Collections.Generic;
using System.Web;

namespace ExternalChannel.Data
{    
    /// <summary>
    /// Container for one export batch, with one list per kind of channel update. Every list starts
    /// empty and is never null unless a setter assigns null, so callers can add items without
    /// checking.
    /// </summary>
    public class ChannelAvailRateInfo
    {
        #region Fields

        /// <summary>
        /// Stays at its default value until a caller sets it. Nothing in this class writes it.
        /// </summary>
        private EErrorGlobal _errorGlobal;
        private List<ChannelDataInfo> _listRTInventory = new List<ChannelDataInfo>();
        private List<ChannelDataInfo> _listRTClosed = new List<ChannelDataInfo>();
        private List<ChannelDataInfo> _listRPClosed = new List<ChannelDataInfo>();
        private List<ChannelDataInfo> _listRPArriveClosed = new List<ChannelDataInfo>();
        private List<ChannelDataInfo> _listRPDepartureClosed = new List<ChannelDataInfo>();
        private List<ChannelDataInfo> _listRPArriveMinNights = new List<ChannelDataInfo>();
        private List<ChannelDataInfo> _listRPArriveMaxNights = new List<ChannelDataInfo>();
        private List<ChannelDataInfo> _listRPMinNights = new List<ChannelDataInfo>();
        private List<ChannelDataInfo> _listRPMaxNights = new List<ChannelDataInfo>();
        private List<ChannelDataInfo> _listRPRates = new List<ChannelDataInfo>();
        #endregion
        #region Properties
        public EErrorGlobal ErrorGlobal
        {
            get { return _errorGlobal; }
            set { _errorGlobal = value; }
        }
        /// <summary>
        /// Lista que manda a actualizar la disponibilidad en el canal a partir de los datos del canal
        /// </summary>
        public List<ChannelDataInfo> ListRTInventory
        {
            get { return _listRTInventory; }
            set { _listRTInventory = value; }
        }
        /// <summary>
        /// Lista que controla las las fechas en la que se puede o no vender en el canal a partir de los datos del canal
        /// </summary>
        public List<ChannelDataInfo> ListRTClosed
        {
            get { return _listRTClosed; }
            set { _listRTClosed = value; }
        }
        /// <summary>
        /// Lista que controla si se activa la venta en una noche para un ratePlan y sus ocupaciones en el canal a partir de los datos del canal
        /// </summary>
        public List<ChannelDataInfo> ListRPClosed
        {
            get { return _listRPClosed; }
            set { _listRPClosed = value; }
        }
        /// <summary>
        /// Lista que controla un arrivalDate de comienzo de venta u otro en el canal a partir de los datos del canal
        /// </summary>
        public List<ChannelDataInfo> ListRPArriveClosed
        {
            get { return _listRPArriveClosed; }
            set { _listRPArriveClosed = value; }
        }
        /// <summary>
        /// Lista que controla un departureDate de fin de venta u otro en el canal a partir de los datos del canal
        /// </summary>
        public List<ChannelDataInfo> ListRPDepartureClosed
        {
            get { return _listRPDepartureClosed; }
            set { _listRPDepartureClosed = value; }
        }
        /// <summary>
        /// Lista que controla el min de noches en el canal a partir de los datos del canal
        /// </summary>
        public List<ChannelDataInfo> ListRPArriveMinNights
        {
            get { return _listRPArriveMinNights; }
            set { _listRPArriveMinNights = value; }
        }
        /// <summary>
        /// Lista que controla el max de noches en el canal a partir de los datos del canal
        /// </summary>
        public List<ChannelDataInfo> ListRPArriveMaxNights
        {
            get { return _listRPArriveMaxNights; }
            set { _listRPArriveMaxNights = value; }
        }
        /// <summary>
        /// Lista que controla el min de noches en el canal a partir de los datos del canal
        /// </summary>
        public List<ChannelDataInfo> ListRPMinNights
        {
            get { return _listRPMinNights; }
            set { _listRPMinNights = value; }
        }
        /// <summary>
        /// Lista que controla el max de noches en el canal a partir de los datos del canal
        /// </summary>
        public List<ChannelDataInfo> ListRPMaxNights
        {
            get { return _listRPMaxNights; }
            set { _listRPMaxNights = value; }
        }
        /// <summary>
        /// Lista que manda a actualizar los precios en el canal a partir de los datos del canal
        /// </summary>
        public List<ChannelDataInfo> ListRPRates
        {
            get { return _listRPRates; }
            set { _listRPRates = value; }
        }


        #endregion
    }

    
    /// <summary>
    /// Sorting uses occupancy type, then count, then price. Equality also compares per-room,
    /// decimal places and every tax field. So two items can sort as equal (CompareTo returns 0)
    /// while Equals is false, for example the same price with a different Tax.
    /// </summary>
    public class OccupancyPrice: IComparable<OccupancyPrice>, IEquatable<OccupancyPrice>
    {
        private int _decimalPlaces = 2;

        public int DecimalPlaces
        {
            get { return _decimalPlaces; }
            set { _decimalPlaces = value; }
        }
        public int OcupancyCount { get; set; }
        public decimal Price { get; set; }
        public decimal PriceBeforeTax { get; set; }
        public decimal Tax { get; set; }
        public decimal FixedTax { get; set; }
        
        /// <summary>
        /// Informa si el precio es perPerson o perRoom
        /// </summary>
        public bool IsPerRoom { get; set; }
        /// <summary>
        /// Informa el tipo de ocupancia que se está utilizando
        /// </summary>
        public EOcupancyType OcupancyType { get; set; }

        /// <summary>
        /// Fields are joined with '|' in a fixed order. The occupancy type is written as its
        /// integer value and the decimals use the current culture. For example type 1, count 2, per
        /// person, price 100.50 gives "1|2|False|2|100.50|...". Changing the order changes every
        /// string produced.
        /// </summary>
        public override string ToString()
        {
            return (((int)OcupancyType).ToString() + "|" + OcupancyCount.ToString() +"|" + IsPerRoom.ToString() + "|" + DecimalPlaces.ToString() + "|" + Price.ToString() + "|" + PriceBeforeTax.ToString() + "|" + Tax.ToString() + "|" + FixedTax.ToString());
        }

        /// <summary>
        /// Throws NullReferenceException if other is null, because other is dereferenced without a
        /// check. Price is the last key, so items with the same type and count are ordered by
        /// ascending price.
        /// </summary>
        public int CompareTo(OccupancyPrice other)
        {
            int OccupancyComparision = this.OcupancyType.CompareTo(other.OcupancyType);
            if (OccupancyComparision == 0)
            {
                int OcupancyCountComparision = this.OcupancyCount.CompareTo(other.OcupancyCount);

                if (OcupancyCountComparision == 0)
                {
                    //Aquí comprobar si el precio es el mismo
                    int PriceComparision = this.Price.CompareTo(other.Price);
                    if (PriceComparision == 0)
                    {
                        return PriceComparision;
                    }
                    else
                    {
                        return PriceComparision;
                    }
                }
                else
                {
                    return OcupancyCountComparision;
                }
            }
            else
            {
                return OccupancyComparision;
            }
        }

        /// <summary>
        /// FixedTax defaults to 0, decimalPlaces to 2 and isPerRoom to false. Callers that omit
        /// them get a per-person price with two decimals.
        /// </summary>
        public OccupancyPrice(int occupancyCount, EOcupancyType occupancyType, decimal price, decimal priceBeforeTax, decimal tax, decimal fixedTax = 0, int decimalPlaces = 2, bool isPerRoom = false)
        {
            this.IsPerRoom = isPerRoom;
            this.OcupancyCount = occupancyCount;
            this.OcupancyType = occupancyType;
            this.Price = price;
            this.PriceBeforeTax = priceBeforeTax;
            this.Tax = tax;
            this.DecimalPlaces = decimalPlaces;
            this.FixedTax = fixedTax;
        }

        /// <summary>
        /// Clona la ocupanciaPrice
        /// </summary>
        /// <returns></returns>
        public OccupancyPrice Clone()
        {
            // Every member is a value type, so this copy shares no state with the source.
            return new OccupancyPrice(this.OcupancyCount, this.OcupancyType, this.Price, this.PriceBeforeTax, this.Tax, this.FixedTax, this.DecimalPlaces, this.IsPerRoom);
        }

        /// <summary>
        /// Miramos si es igual, incluyendo el count y el FixedTax
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public bool Equals(OccupancyPrice other)
        {
            // Throws NullReferenceException if other is null. Equals(object) and GetHashCode are
            // not overridden, so hash-based collections still compare by reference.
            return OcupancyType == other.OcupancyType
                            && OcupancyCount == other.OcupancyCount
                            && IsPerRoom == other.IsPerRoom
                            && DecimalPlaces == other.DecimalPlaces
                            && Price == other.Price
                            && PriceBeforeTax == other.PriceBeforeTax
                            && Tax == other.Tax
                            && FixedTax == other.FixedTax;
        }
    }
    public class ChannelDataInfo
    {
        #region Enums
        /// <summary>
        /// The numeric values are explicit, so they may be stored or sent elsewhere. Renumbering a
        /// member changes what existing values mean.
        /// </summary>
        public enum EDataUpdateType
        {
            None = 5,
            RTInventory = 9,
            RTClosed = 10,
            RPClosed = 11,
            RPArriveClosed = 12,
            RPDepartureClosed = 13,
            RPArriveMinNights = 14,
            RPArriveMaxNights = 15,
            RPRates = 16,
            RPMinNights = 17,
            RPMaxNights = 18
        }

        /// <summary>
        /// The explicit numeric codes may be stored or reported, so keep them stable.
        /// </summary>
        public enum EError
        {
            None = 0,
            InDB = 2001,
            NoNhRoomTypeCode = 2010,
            NoNhRatePlanCode = 2011,
            NoNhCurrencyCode = 2012,
            NoNhCreditCardCode = 2013,
            NoNhCountryCode = 2014,
            ReservationUnknown = 2020,
            NewReservationRepeated = 2021,
            WSMissingData = 2031,
            WSInvalidData = 2032,
            WSGetFailed = 2033,
            ExportNHReseCodeToIdsFailed = 2041
        }

        public enum EType
        {
            ArrivalDate,
            Occupancy,
            DepartureDate
        }

        public enum ERestrictionType
        {
            MinNights,
            MaxNights,
            StopSales            
        }


        #endregion

        
        #region Fields
        private ChannelDataInfo.EError _errorCode;
        private EDataUpdateType _dataUpdateType;
        private string _nhOperatorCode;
        private string _nhAllotmentCode;
        private string _nhRoomTypeCode;
        private string _nhPriceRateCode;
        private string _nhCurrencyCode;
        private string _nhRatePlanCode;
        private DateTime _fromDate;
        private DateTime _toDate;
        private decimal _weekDay;
        private string _weekDays;
        private string _valueIDS;
        private string _valueNH;
        private DateTime _dateUpdate;

        /// <summary>
        /// Null means no export action has been set.
        /// </summary>
        private EExportElementAction? _exportElementAction = null;
        #endregion

        #region Properties


        public EError ErrorCode
        {
            get { return _errorCode; }
            set { _errorCode = value; }
        }

        public EExportElementAction? ExportElementAction
        {
            get { return _exportElementAction; }
            set { _exportElementAction = value; }
        }

        public Guid? WnhConvCurrencyCode { get; set; }
        public EDataUpdateType DataUpdateType
        {
            get { return _dataUpdateType; }
            set { _dataUpdateType = value; }
        }

        public string NhOperatorCode
        {
            get { return _nhOperatorCode; }
            set { _nhOperatorCode = value; }
        }
        public string NhAllotmentCode
        {
            get { return _nhAllotmentCode; }
            set { _nhAllotmentCode = value; }
        }
        public string NhRoomTypeCode
        {
            get { return _nhRoomTypeCode; }
            set { _nhRoomTypeCode = value; }
        }
        public string NhPriceRateCode
        {
            get { return _nhPriceRateCode; }
            set { _nhPriceRateCode = value; }
        }
        public string NhCurrencyCode
        {
            get { return _nhCurrencyCode; }
            set { _nhCurrencyCode = value; }
        }

        public bool TaxIncluded { get; set; }

        public string NhRatePlanCode
        {
            get { return _nhRatePlanCode; }
            set { _nhRatePlanCode = value; }
        }

        public int RoomsCount { get; set; }

        private List<OccupancyPrice> _listOccupancyPrice = new List<OccupancyPrice>();

        public List<OccupancyPrice> ListOccupancyPrice
        {
            get { return _listOccupancyPrice; }
            set { _listOccupancyPrice = value; }
        }
        public Guid? WnhConvRowCode { get; set; }
        public string ChannelConvRoomTypeCode { get; set; }
        public string ChannelConvRatePlanCode { get; set; }
        public string ChannelConvCurrencyCode { get; set; }
        public DateTime FromDate
        {
            get { return _fromDate; }
            set { _fromDate = value; }
        }
        public DateTime ToDate
        {
            get { return _toDate; }
            set { _toDate = value; }
        }
        public decimal WeekDay
        {
            get { return _weekDay; }
            set { _weekDay = value; }
        }
        public string WeekDays
        {
            get { return _weekDays; }
            set { _weekDays = value; }
        }
        public string ValueIDS
        {
            get { return _valueIDS; }
            set { _valueIDS = value; }
        }
        public string ValueNH
        {
            get { return _valueNH; }
            set { _valueNH = value; }
        }
        public DateTime DateUpdate
        {
            get { return _dateUpdate; }
            set { _dateUpdate = value; }
        }
        #endregion

        /// <summary>
        /// Deep-copies ListOccupancyPrice by cloning each item, so editing a price on the clone
        /// leaves the source unchanged. The remaining members are copied as values or string
        /// references, including TaxIncluded, RoomsCount and ExportElementAction.
        /// </summary>
        public ChannelDataInfo Clone()
        {
            var clone = new ChannelDataInfo();

            clone.DataUpdateType = this.DataUpdateType;
            clone.DateUpdate = this.DateUpdate;
            clone.ErrorCode = this.ErrorCode;
            clone.FromDate = this.FromDate;
            clone.ChannelConvCurrencyCode = this.ChannelConvCurrencyCode;
            clone.ChannelConvRatePlanCode = this.ChannelConvRatePlanCode;
            clone.ChannelConvRoomTypeCode = this.ChannelConvRoomTypeCode;
            foreach (var occupancyPrice in this.ListOccupancyPrice)
                clone.ListOccupancyPrice.Add(occupancyPrice.Clone());
            clone.NhAllotmentCode = this.NhAllotmentCode;
            clone.NhCurrencyCode = this.NhCurrencyCode;
            clone.NhOperatorCode = this.NhOperatorCode;
            clone.NhPriceRateCode = this.NhPriceRateCode;
            clone.NhRatePlanCode = this.NhRatePlanCode;
            clone.NhRoomTypeCode = this.NhRoomTypeCode;
            clone.ToDate = this.ToDate;
            clone.ValueIDS = this.ValueIDS;
            clone.ValueNH = this.ValueNH;
            clone.WeekDay = this.WeekDay;
            clone.WeekDays = this.WeekDays;
            clone.WnhConvCurrencyCode = this.WnhConvCurrencyCode;
            clone.WnhConvRowCode = this.WnhConvRowCode;
            clone.TaxIncluded = this.TaxIncluded;
            clone.RoomsCount = this.RoomsCount;
            clone.ExportElementAction = this.ExportElementAction;

            return clone;
        }
    }
}
