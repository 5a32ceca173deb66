/*
 * One rate of a plan: per-guest and additional-guest amounts, extensions, currency, inventory code
 * and weekday flags.
 */
namespace WSHTML5Support.Models
{
    public partial class HotelRatePlanTypeRate
    {
        public RateUploadTypeBaseByGuestAmt[] BaseByGuestAmts { get; set; }

        public RateUploadTypeAdditionalGuestAmount[] AdditionalGuestAmounts { get; set; }

        public TPA_ExtensionsType TPA_Extensions { get; set; }

        public string CurrencyCode { get; set; }

        public string InvCode { get; set; }

        /// <summary>
        /// Each day flag pairs with its Specified property, and Json.NET writes the day only when
        /// that is true, so leaving MonSpecified false leaves Monday out even if Mon is true.
        /// </summary>
        public bool Mon { get; set; }

        public bool MonSpecified { get; set; }

        public bool Tue { get; set; }

        public bool TueSpecified { get; set; }

        public bool Weds { get; set; }

        public bool WedsSpecified { get; set; }

        public bool Thur { get; set; }

        public bool ThurSpecified { get; set; }

        public bool Fri { get; set; }

        public bool FriSpecified { get; set; }

        public bool Sat { get; set; }

        public bool SatSpecified { get; set; }

        public bool Sun { get; set; }

        public bool SunSpecified { get; set; }
    }
}
