using System;
using DataObjects;
using ExternalChannelsCommon;

namespace ExternalChannel.Data
{
    /// <summary>
    /// Plain holder for one payment mapping: the channel's payment and currency codes, the
    /// integration type, and the hotel system's payment, section and account type.
    /// AlmevoAccountType is nullable, so a mapping can exist without an account type. The
    /// constructor takes the additional information last, after the account type, so positional
    /// callers must keep that order.
    /// </summary>
    public class PaymentPMSMapping
    {
        public Guid PaymentConversionCode { get; set; }
        public Guid HotelChannelRelationCode { get; set; }
        public string ChannelPaymentCode { get; set; }
        public string ChannelPaymentAdditionalInformation { get; set; }
        public string ChannelPaymentName { get; set; }
        public string ChannelCurrencyCode { get; set; }
        public string ChannelCurrencyName { get; set; }
        public ExternalChannelsCommon.EBookingChannelPaymentsIntegrationType PMSPaymentIntegrationType { get; set; }
        public string AlmevoPaymentCode { get; set; }
        public string AlmevoPaymentName { get; set; }
        public string AlmevoSectionCode { get; set; }
        public string AlmevoSectionName { get; set; }
        public EAccountType? AlmevoAccountType { get; set; }

        public PaymentPMSMapping(Guid paymentConversionCode, Guid hotelChannelRelationCode,
                          string channelPaymentCode, string channelPaymentName, string channelCurrencyCode, string channelCurrencyName, EBookingChannelPaymentsIntegrationType pmsPaymentIntegrationType,
                          string almevoPaymentCode, string almevoPaymentName, string almevoSectionCode, string almevoSectionName,
                          EAccountType? almevoAccountType, string channelPaymentAdditionalInformation)
        {
            this.PaymentConversionCode = paymentConversionCode;
            this.HotelChannelRelationCode = hotelChannelRelationCode;
            this.ChannelPaymentCode = channelPaymentCode;
            this.ChannelPaymentAdditionalInformation = channelPaymentAdditionalInformation;
            this.ChannelPaymentName = channelPaymentName;
            this.ChannelCurrencyCode = channelCurrencyCode;
            this.ChannelCurrencyName = channelCurrencyName;
            this.PMSPaymentIntegrationType = pmsPaymentIntegrationType;
            this.AlmevoPaymentCode = almevoPaymentCode;
            this.AlmevoPaymentName = almevoPaymentName;
            this.AlmevoSectionCode = almevoSectionCode;
            this.AlmevoSectionName = almevoSectionName;
	        this.AlmevoAccountType = almevoAccountType; 
        }
    }
}
