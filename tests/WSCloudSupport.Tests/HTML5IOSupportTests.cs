/*
 * Checks HTML5IOSupport's conversions between the HTML5 model's settings and the
 * ExternalChannelsCommon ones, using each pair both ways. The pairs are account types to and from
 * their string codes, booking voucher types, rate plan additionals and invoice instructions.
 */
using ExternalChannelsCommon;
using WSHTML5Support;
using WSHTML5Support.Models;
using Xunit;

namespace WSCloudSupport.Tests
{
    public class HTML5IOSupportTests
    {
        [Fact]
        public void HTML5ModelSettingsConvertBothWays()
        {
            Assert.Equal(DailyAccountType.Extra2, HTML5IOSupport.GetHTML5AccountType("3"));
            Assert.Equal("3", HTML5IOSupport.GetAccountType(DailyAccountType.Extra2));
            Assert.Equal(DailyAccountType.Extra1, HTML5IOSupport.GetHTML5AccountType(ExternalChannelsCommon.EAccountType.Extra1));

            Assert.Equal(EBookingVoucherType.OriginalCodeAndPromotion, HTML5IOSupport.GetBookingVoucherType(BookingVoucherType.Both));
            Assert.Equal(BookingVoucherType.Both, HTML5IOSupport.GetHTML5BookingVoucherType(EBookingVoucherType.OriginalCodeAndPromotion));
            // ItineraryCode has no HTML5 booking voucher type and maps to null.
            Assert.Null(HTML5IOSupport.GetHTML5BookingVoucherType(EBookingVoucherType.ItineraryCode));

            Assert.Equal("4", HTML5IOSupport.GetRatePlanAdditional(AdditionalEntryType.Dinner));
            Assert.Equal(AdditionalEntryTypeHTML5.Dinner, HTML5IOSupport.GetHTML5RatePlanAdditional("4"));
            // Converting Entity out and back in gives Entity again.
            Assert.Equal(InvoiceInstructionType.Entity, HTML5IOSupport.GetHTML5InvoiceInstruction(HTML5IOSupport.GetInvoiceInstruction(InvoiceInstructionType.Entity)));
        }
    }
}
