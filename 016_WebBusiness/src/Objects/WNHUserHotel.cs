/*
 * Extends a user-hotel link with payment and loyalty settings. The loyalty price properties use
 * the link's own LoyaltyEntity when it is non-empty and otherwise fall back to the hotel's. The
 * Hotel setter accepts only WNHotel, which keeps the casts in those getters valid.
 */
namespace WebBusiness.Objects
{
    public class WNHUserHotel : UserHotel
    {
        #region Properties

        public bool DeferPayment { get; set; }

        public bool AgencyDeposits { get; set; }

        public string LoyaltyEntity { get; set; }

        public bool VerifyLoyaltyUsers { get; set; }

        public bool HasLoyaltyPrices
        {
            get { return !string.IsNullOrEmpty(LoyaltyEntity); }
        }

        /// <summary>
        /// True if either this link or its hotel has loyalty prices.
        /// </summary>
        public bool UseLoyaltyPrices
        {
            get { return HasLoyaltyPrices || ((WNHotel) Hotel).HasLoyaltyPrices; }
        }

        public string LoyaltyPricesEntity
        {
            get { return HasLoyaltyPrices ? LoyaltyEntity : ((WNHotel) Hotel).LoyaltyEntity; }
        }

        public override Hotel Hotel
        {
            get { return base.Hotel; }
            set
            {
                if (!(value is WNHotel)) throw new System.ArgumentException("Only objects of type WebBusiness.Objects.WNHotel are allowed");
                base.Hotel = value;
            }
        }

        #endregion Properties
    }
}
