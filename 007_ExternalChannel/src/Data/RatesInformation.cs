/*
 * Groups per-date prices with the channel rate plan and meal plan codes and the NH price rate,
 * package, allotment, availability projection and rate plan codes and names that go with them.
 */
using System;
using System.Collections.Generic;

namespace ExternalChannel.Data
{
	[Serializable]
    public class RatesInformation
    {
        public RatesInformation()
        {
        }

        [System.Xml.Serialization.XmlArray("Prices")]
        [System.Xml.Serialization.XmlArrayItem("PriceDate", typeof(PriceDate))]
        private List<PriceDate> _prices = new List<PriceDate>();
        /// <summary>
        /// Starts as an empty list, so readers can add to it or iterate without a null check unless
        /// a caller assigns null through the setter.
        /// </summary>
        public List<PriceDate> Prices
        {
            get
            {
                return this._prices;
            }
            set
            {
                this._prices = value;
            }
        }

        public string ChannelRatePlanCode { get; set; }
        public string ChannelRatePlanName { get; set; }
        public string ChannelMealPlanCode { get; set; }
        public string NhPriceRateCode { get; set; }
        public string NhPriceRateName { get; set; }
        public string NhPackageCode { get; set; }
        public string NhPackageName { get; set; }
        public string NhAllotmentCode { get; set; }
        public string NhAllotmentName { get; set; }
        public string NhVirtualAvailabilityProjectionCode { get; set; }
        public string NhVirtualAvailabilityProjectionName { get; set; }
        public string NhRatePlanCode { get; set; }
        public string NhRatePlanName { get; set; }

        public PMSRatePlans NHRatePlan { get; set; }
        /// <summary>
        /// Nullable, unlike NHRatePlan, so it stays null until a value is assigned, while
        /// NHRatePlan always holds some enum value.
        /// </summary>
        public PMSRatePlans? NHRatePlanInformedByChannel { get; set; }
    }
}
