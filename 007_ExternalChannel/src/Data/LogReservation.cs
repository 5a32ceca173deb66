using System;
using ExternalChannel;
using ExternalChannelsCommon;

namespace ExternalChannel.Data
{
	/// <summary>
	/// One logged booking received from a sales channel. Each Channel* code is stored beside its
	/// matching AlmeVo* code, so the value as sent and the value it was matched to can be
	/// compared.
	/// </summary>
	public class LogReservation
	{
		public Guid LogReservationCode { get; set; }
		public Guid LogGeneralReservationCode { get; set; }
		public Guid HotelChannelRelationCode { get; set; }
		public string ChannnelHotelCode { get; set; }
		public string AlmeVoReservationCode { get; set; }
        /// <summary>
        /// This propersy gets the PMSReservationId.
        /// </summary>
        public string PMSReservationId { get; set; }
		public string ChannelReservationCode { get; set; }
		public string AlmevoGroupReservationCode { get; set; }
		public string ChannelRoomReservationCode { get; set; }
		public ChannelReservationInformation.EReseState LogReservationState { get; set; }
		public EReseType ChannelReservationType { get; set; }
		public string ChannelCountryCode { get; set; }
		public string AlmeVoCountryCode { get; set; }
		public string ChannelRoomTypeCode { get; set; }
		public string AlmeVoRoomTypeCode { get; set; }
		public string ChannelCreditCardCode { get; set; }
		public string AlmeVoCreditCardCode { get; set; }
		public string ChannelRatePlanCode { get; set; }
		public string AlmeVoRatePlanCode { get; set; }
		public string ChannelCurrencyCode { get; set; }
		public string AlmeVoCurrencyCode { get; set; }
		public DateTime DateUpdate { get; set; }
		public string GuestAddress { get; set; }
		public int Adults { get; set; }
		public string GuestLastName { get; set; }
		public string CreditCardCVC { get; set; }
		/// <summary>
		/// Nullable because a booking may come without these card dates.
		/// </summary>
		public DateTime? CreditCardExpirationDate { get; set; }
		public string CreditCardDCIssueNumber { get; set; }
		public string CreditCardName { get; set; }
		public string CreditCardNumber { get; set; }
		public DateTime? CreditCardDCStartDate { get; set; }
		/// <summary>
		/// Nullable, unlike Adults, so an unknown child count stays distinct from zero.
		/// </summary>
		public int? Childs { get; set; }
		public DateTime CheckIn { get; set; }
		public DateTime CheckOut { get; set; }
		public string Comments { get; set; }
		public string Company { get; set; }
		public string Error { get; set; }
		public string Email { get; set; }
		public string GuestFirstName { get; set; }
		public string Telephone { get; set; }
		public decimal ReservationPrice { get; set; }

		/// <summary>
		/// Combined key built from PMSReservationId first and AlmeVoReservationCode second; it is
		/// recomputed on every read, so it follows later changes to either property.
		/// </summary>
		public string PMSReservationKey
		{
			get 
            { 
                // Empty or null parts become "_" so the key always has two fields around "|". For
                // example, PMSReservationId "A12" with no AlmeVoReservationCode gives "A12|_",
                // and both missing gives "_|_". A part that itself contains "|" makes the split
                // point ambiguous.
                return (!String.IsNullOrEmpty(this.PMSReservationId) ? this.PMSReservationId : "_")
                       + "|" + (!String.IsNullOrEmpty(this.AlmeVoReservationCode) ? this.AlmeVoReservationCode : "_"); 
            }
		}

		/// <summary>
		/// Every property is set from its parameter with no checks, so nulls, empty strings and a
		/// CheckOut earlier than CheckIn are all stored as given. Many parameters share types and
		/// sit next to each other, so swapped arguments of the same type compile without error.
		/// </summary>
		public LogReservation(Guid logReservationCode, Guid logGeneralReservationCode, Guid hotelChannelRelationCode, string channelCountryCode,
								string almeVoCountryCode, string channelCreditCardCode, string almeVoCreditCardCode, string channelCurrencyCode, 
								string almeVoCurrencyCode, DateTime dateUpdate, string guestAddress, int adults, string guestLastName, 
								string creditCardCVC, DateTime? creditCardExpirationDate, string creditCardDCIssueNumber, string creditCardName, 
								string creditCardNumber, DateTime? creditCardDCStartDate, int? childs, DateTime checkIn, DateTime checkOut, 
								string comments, string company, string error, string email, string guestFirstName, string telephone, 
								decimal reservationPrice, string channnelHotelCode, string almevoReservationCode, string channelReservationCode, 
								string almeVoGroupReservationCode, string channelRoomReservationCode, ChannelReservationInformation.EReseState logReservationState,
                                EReseType channelReservationType, string channelRoomTypeCode, string almeVoRoomTypeCode, string channelRatePlanCode, 
                                string almeVoRatePlanCode, string pmsReservationId)
		{
			this.LogReservationCode = logReservationCode;
			this.LogGeneralReservationCode = logGeneralReservationCode;
			this.HotelChannelRelationCode = hotelChannelRelationCode;
			this.ChannelCountryCode = channelCountryCode;
			this.AlmeVoCountryCode = almeVoCountryCode; 
			this.ChannelCreditCardCode = channelCreditCardCode;
			this.AlmeVoCreditCardCode = almeVoCreditCardCode;
			this.ChannelCurrencyCode = channelCurrencyCode;
			this.AlmeVoCurrencyCode = almeVoCurrencyCode; 
			this.DateUpdate = dateUpdate;
			this.GuestAddress = guestAddress;
			this.Adults = adults;
			this.GuestLastName = guestLastName;
			this.CreditCardCVC = creditCardCVC;
			this.CreditCardExpirationDate = creditCardExpirationDate;
			this.CreditCardDCIssueNumber = creditCardDCIssueNumber;
			this.CreditCardName = creditCardName;
			this.CreditCardNumber = creditCardNumber;
			this.CreditCardDCStartDate = creditCardDCStartDate;
			this.Childs = childs;
			this.CheckIn = checkIn;
			this.CheckOut = checkOut;
			this.Comments = comments;
			this.Company = company;
			this.Error = error;
			this.Email = email;
			this.GuestFirstName = guestFirstName;
			this.Telephone = telephone;
			this.ReservationPrice = reservationPrice;
			this.ChannnelHotelCode = channnelHotelCode;
			this.AlmeVoReservationCode = almevoReservationCode;
			this.ChannelReservationCode = channelReservationCode;
			// The parameter is spelled almeVoGroupReservationCode while the property is
			// AlmevoGroupReservationCode; both names are used as they stand.
			this.AlmevoGroupReservationCode = almeVoGroupReservationCode;
			this.ChannelRoomReservationCode = channelRoomReservationCode;
			this.LogReservationState = logReservationState;
            this.ChannelReservationType = channelReservationType;
            this.ChannelRoomTypeCode = channelRoomTypeCode;
            this.AlmeVoRoomTypeCode = almeVoRoomTypeCode;
            this.ChannelRatePlanCode = channelRatePlanCode;
            this.AlmeVoRatePlanCode = almeVoRatePlanCode;
            // Assigned last, but PMSReservationKey reads it on demand, so assignment order does
            // not affect the key.
            this.PMSReservationId = pmsReservationId;
		}
	}
}
