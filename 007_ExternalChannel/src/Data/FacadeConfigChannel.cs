/*
 * Plain data holders for a channel reservation: nightly prices per channel pax type, special
 * requests, and services with their internal mappings, price, quantity and rate inclusion.
 * ServiceInformation can copy itself and render one-line text descriptions, falling back to a
 * fixed date format when the given one fails. ChannelReservationInformationBookAssist adds a
 * deposit-payment value to the shared reservation information and extends the base clone so that
 * value is carried over.
 */
using System;
using ExternalChannelsCommon;
using DataObjects;
using CommonTraceLog;

namespace ExternalChannel.Data
{
	/// <summary>
	/// Price for one channel pax type on one date. The ages are kept as strings. PriceAdjusted and
	/// PaxQuantity are nullable, so null means they were not set.
	/// </summary>
	public class ChannelOccupancyPrice
	{
		public string ChannelPaxType {get; set;}
		public string ChannelPaxTypeName {get; set;}
		public DateTime Date {get; set;}
		public string MinAge {get; set;}
		public string MaxAge {get; set;}
		public decimal Price {get; set;}
		public decimal? PriceAdjusted { get; set; }
		public int? PaxQuantity { get; set; }
		public string NHPricePaxTypeCode { get; set; }
		public string NHPricePaxTypeName { get; set; }
	}

	/// <summary>
	/// A special request as sent by the channel, its internal mapping, and whether it is integrated
	/// with the PMS.
	/// </summary>
	[Serializable]
	public class SpecialRequestInformation
	{
		public string RPH { get; set; }
		public string ChannelRequestCode { get; set; }
		public string ChannelRequestName { get; set; }
		public string NhRequestCode { get; set; }
		public string NhRequestName { get; set; }
		public bool PMSIntegrated { get; set; }
	}

	[Serializable]
	public class ServiceInformation
	{
		/// <summary>
		/// These nullable backing fields start as null, meaning no internal account, type or meal
		/// plan has been mapped yet.
		/// </summary>
		private EAccountType? _nhAccount = null;
		private PMSRatePlans? _nhType = null;
		private PMSRatePlans? _nhReservationMealPlan = null;

		public bool IncludedOnRate { get; set; }
		public bool Used { get; set; }
		public string RPH { get; set; }
		public int DecimalPlaces { get; set; }
		public decimal? PriceAfterTax { get; set; }
		public decimal? PriceBeforeTax { get; set; }
		public decimal? FixedPrice { get; set; }
		public DateTime Date { get; set; }
		public int DaysCount { get; set; }
		public int Quantity { get; set; }
		public string NhSectionCode { get; set; }
		public string NhServiceCode { get; set; }
		public string NhSectionName { get; set; }
		public string NhServiceName { get; set; }
		public EAccountType? NhAccount
		{
			get { return _nhAccount; }
			set { _nhAccount = value; }
		}
		public PMSRatePlans? NhType
		{
			get { return _nhType; }
			set { _nhType = value; }
		}
		public bool? NHDaily { get; set; }
		public string Comments { get; set; }
		public string ChannelServiceCode { get; set; }
		public string ChannelServiceName { get; set; }
		public bool PriceByPersons { get; set; }

		public PMSRatePlans? NhReservationMealPlan
		{
			get { return _nhReservationMealPlan; }
			set { _nhReservationMealPlan = value; }
		}

		/// <summary>
		/// Shallow field copy: Guids, enums and strings are shared, which is fine as long as they
		/// are immutable. IncludedOnRate and ChannelServiceName's peers are copied as well.
		/// </summary>
		public ServiceInformation Clone()
		{
			// Every public property is assigned by hand, so a property added to the class must
			// also be added here or clones will silently lose it.
			ServiceInformation siObj = new ServiceInformation();

			siObj.ChannelServiceCode = this.ChannelServiceCode;
			siObj.ChannelServiceName = this.ChannelServiceName;
			siObj.Comments = this.Comments;
			siObj.Date = this.Date;
			siObj.DaysCount = this.DaysCount;
			siObj.DecimalPlaces = this.DecimalPlaces;
			siObj.FixedPrice = this.FixedPrice;
			siObj.NhAccount = this.NhAccount;
			siObj.NHDaily = this.NHDaily;
			siObj.NhSectionCode = this.NhSectionCode;
			siObj.NhSectionName = this.NhSectionName;
			siObj.NhServiceCode = this.NhServiceCode;
			siObj.NhType = this.NhType;
			siObj.PriceAfterTax = this.PriceAfterTax;
			siObj.PriceBeforeTax = this.PriceBeforeTax;
			siObj.PriceByPersons = this.PriceByPersons;
			siObj.Quantity = this.Quantity;
			siObj.RPH = this.RPH;
			siObj.Used = this.Used;
			siObj.IncludedOnRate = this.IncludedOnRate;
			siObj.NhServiceName = this.NhServiceName;
			siObj.NhReservationMealPlan = this.NhReservationMealPlan;

			return siObj;
        }

        public string ServiceIncludeOnRateDescription(string strDateFormat)
        {
            string strDesc = String.Empty;
            string mDateFormatDefault = "dd-MM-yyyy";
            string strDate = String.Empty;
            try
            {
                // DateTime.ToString throws FormatException for an invalid format string. The catch
                // then retries with dd-MM-yyyy, so a bad format never breaks the description.
                strDate = Date.ToString(strDateFormat);
            }
            catch
            {
                strDateFormat = mDateFormatDefault;
                strDate = Date.ToString(strDateFormat);
            }
            // Price shows "none" when PriceAfterTax is null or not above zero. For example,
            // DaysCount 3, Quantity 2 and PriceAfterTax 45.50 give "<date>*  <code>, days: 3,
            // quantity: 2, price: 45.50". A set meal plan appends "(Distribute on rate)" with no
            // space before it.
            strDesc = strDate + "*  " + ChannelServiceCode + ", days: " + DaysCount.ToString() + ", quantity: " + Quantity.ToString() + ", price: " + ((this.PriceAfterTax.HasValue && this.PriceAfterTax.Value > 0) ? this.PriceAfterTax.ToString() : "none") + (this.NhReservationMealPlan != null ? "(Distribute on rate)" : string.Empty);
            strDesc += " (" + (this.IncludedOnRate ? "Included on rate" : "Not included on rate") + ") " + this.Comments;

            return strDesc;
        }

        public string AdditionalIncludeOnRateDescription(string strDateFormat)
        {
            string strDesc = String.Empty;
            string mDateFormatDefault = "dd-MM-yyyy";
            string strDate = String.Empty;
            try
            {
                strDate = Date.ToString(strDateFormat);
            }
            catch
            {
                strDateFormat = mDateFormatDefault;
                strDate = Date.ToString(strDateFormat);
            }
            // The result holds only the inclusion flag in parentheses followed by Comments, for
            // example " (Not included on rate) " plus the comment text.
            strDesc = " (" + (this.IncludedOnRate ? "Included on rate" : "Not included on rate") + ") " + this.Comments;

            return strDesc;
        }
    }

    /// <summary>
    /// Reservation information for this channel type, adding the deposit-payment text the channel
    /// sends.
    /// </summary>
    public class ChannelReservationInformationBookAssist : ChannelReservationInformation
    {
        public string _channelDepositPayment;

        public ChannelReservationInformationBookAssist(HotelChannel hotel)
            : base(hotel)
        {
        }

        public string ChannelDepositPayment
        {
            get { return _channelDepositPayment; }
            set { _channelDepositPayment = value; }
        }

        public override ChannelReservationInformation CloneChannelReservationInformation()
        {
            // The copy is built as the subclass on the same WnhHotel, so the cast below always
            // succeeds.
            ChannelReservationInformation auxCRI = new ChannelReservationInformationBookAssist(this.WnhHotel);

            // CopyData runs first and the deposit payment is set afterwards, because it belongs
            // only to this subclass.
            CopyData(auxCRI);

            ((ChannelReservationInformationBookAssist)auxCRI).ChannelDepositPayment = this.ChannelDepositPayment;

            return auxCRI;
        }
    }
}
