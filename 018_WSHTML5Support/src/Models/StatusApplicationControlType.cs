/*
 * Names a Start–End date range, an inventory code and rate plan, and one bool per weekday, each
 * with a separate Specified partner. Nothing checks the range order or ties a day to its flag, so
 * setting Mon alone leaves MonSpecified false.
 */
namespace WSHTML5Support.Models
{
    public partial class StatusApplicationControlType
    {
        public System.DateTime Start { get; set; }

        public System.DateTime End { get; set; }

        public string InvCode { get; set; }

        public string RatePlanCode { get; set; }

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

        public TPA_ExtensionsType TPA_Extensions { get; set; }
    }
}
