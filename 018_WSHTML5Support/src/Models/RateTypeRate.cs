/*
 * Rate total with dates, time unit and string multiplier; dates default to DateTime.MinValue and
 * unit to Day, each with a Specified flag.
 */
namespace WSHTML5Support.Models
{
    public partial class RateTypeRate
    {
        public TotalType Total { get; set; }

        public System.DateTime EffectiveDate { get; set; }

        public bool EffectiveDateSpecified { get; set; }

        public System.DateTime ExpireDate { get; set; }

        public bool ExpireDateSpecified { get; set; }

        public TimeUnitType RateTimeUnit { get; set; }

        public bool RateTimeUnitSpecified { get; set; }

        public string UnitMultiplier { get; set; }
    }
}
