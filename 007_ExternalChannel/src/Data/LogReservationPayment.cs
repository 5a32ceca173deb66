/*
 * Extends ReservationPayment with log keys that tie a payment to a logged general reservation and,
 * optionally, to one reservation within it, plus a Used flag. The constructor copies each of its
 * arguments onto a same-named inherited or local property and sets nothing else.
 */
using System;

namespace ExternalChannel.Data
{
	[Serializable]
    public class LogReservationPayment : ReservationPayment
    {
        public LogReservationPayment(Guid logPaymentCode, Guid logGeneralReservationCode,
            Guid? logReservationCode, Guid integrationPaymentIdentifier, string channelPaymentIdentifier,
            string channelPaymentReference, string channelPaymentType, string channelCurrency,
            string almeVoCurrency, string almeVoPaymentCode, string almeVoSectionCode,
            decimal paymentValue, ExternalChannelsCommon.EBookingChannelPaymentsIntegrationType pmsPaymentIntegrationType,
            ExternalChannelsCommon.EPMSPaymentOperationType pmsPaymentOperationType, ExternalChannelsCommon.EAccountType? almeVoAccountType)
        {
			this.LogGeneralReservationCode = logGeneralReservationCode;
			this.LogReservationCode = logReservationCode;
			this.LogPaymentCode = logPaymentCode;
			this.IntegrationPaymentIdentifier  = integrationPaymentIdentifier;
			this.ChannelPaymentIdentifier = channelPaymentIdentifier;
			this.ChannelPaymentReference = channelPaymentReference;
			this.ChannelPaymentType = channelPaymentType;
			this.ChannelCurrency = channelCurrency;
			this.AlmeVoCurrency = almeVoCurrency;
			this.AlmeVoPaymentCode = almeVoPaymentCode;
			this.AlmeVoSectionCode = almeVoSectionCode;
			this.AlmeVoSectionCode = almeVoSectionCode;
			this.PaymentValue = paymentValue;
			this.PMSPaymentIntegrationType = pmsPaymentIntegrationType;
			this.PMSPaymentOperationType = pmsPaymentOperationType;
			this.AlmeVoAccountType = almeVoAccountType;
        }

        /// <summary>
        /// The constructor never assigns this, so every new instance starts with Used set to false.
        /// </summary>
        public bool Used { get; set; }

        public Guid LogGeneralReservationCode { get; set; }

        /// <summary>
        /// Nullable, unlike the general reservation code, so a payment can be logged with no single
        /// reservation; the constructor stores whatever value it receives, null included.
        /// </summary>
        public Guid? LogReservationCode { get; set; }

        public Guid LogPaymentCode { get; set; }
    }
}
