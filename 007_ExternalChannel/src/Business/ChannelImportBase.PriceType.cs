/*
 * Declares, within this part of ChannelImportBase, a minimum-difference constant and a price-type
 * enum for derived channel importers to share.
 */
using RateGainMessages.Availability;

namespace ExternalChannel.Business
{
    public abstract partial class ChannelImportBase : ChannelBase
    {
        protected const decimal MINDIFF = 0.01M;

        /// <summary>
        /// Both is the first member, so an unset EPriceType defaults to Both.
        /// </summary>
        public enum EPriceType
        {
            /// <summary>
            /// Both
            /// </summary>
            Both,

            /// <summary>
            /// BeforeTax
            /// </summary>
            BeforeTax,

            /// <summary>
            /// AfterTax
            /// </summary>
            AfterTax
        }
    }
}
