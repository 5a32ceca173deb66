/*
 * Maps a channel payment code and currency for one hotel channel to a PMS payment code and
 * section. It keeps the names for display and the source lists for the drop-downs that pick each
 * side.
 */
using ExternalChannelsCommon;
using BririRo;
using System;

namespace WebBusiness.Objects
{
    public class PaymentRelation : BaseObject
    {
        protected EBookingChannelPaymentsIntegrationType _paymentsIntegrationType = EBookingChannelPaymentsIntegrationType.None;

        public Guid HotelChannelId { get; set; }
        /// <summary>
        /// Codes on both sides are strings, and the Name property beside each code holds its
        /// display text.
        /// </summary>
        public string ChannelPaymentCode { get; set; }
        public string ChannelPaymentName { get; set; }
        public string ChannelCurrency { get; set; }
        public string ChannelCurrencyName { get; set; }
        public string ChannelPaymentAdditionalInformation { get; set; }
        public string PMSPaymentCode { get; set; }
        public string PMSPaymentName { get; set; }
        public string PMSPaymentSectionCode { get; set; }
        public string PMSPaymentSectionName { get; set; }
        public EBookingChannelPaymentsIntegrationType PaymentsIntegrationType { get; set; }
        // Listas desplegables
        public System.Collections.IEnumerable PMSPaymentsList { get; set; }
        public System.Collections.IEnumerable PMSSectionsList { get; set; }
        public System.Collections.IEnumerable ChannelPaymentsList { get; set; }
        public System.Collections.IEnumerable ChannelCurrenciesList { get; set; }

        /// <summary>
        /// Nullable, so a relation can carry no account type for its PMS payment.
        /// </summary>
        public EAccountType? PMSPaymentAccountType { get; set; }

    }
}
