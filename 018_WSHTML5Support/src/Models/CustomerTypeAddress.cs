/*
 * One customer address; unlike the company address it also carries a state or province.
 */
namespace WSHTML5Support.Models
{
    public partial class CustomerTypeAddress
    {
        public string Type { get; set; }

        /// <summary>
        /// Each street line is one array element.
        /// </summary>
        public string[] AddressLine { get; set; }

        public string CityName { get; set; }

        public string PostalCode { get; set; }

        public StateProvType StateProv { get; set; }

        public CountryNameType CountryName { get; set; }
    }
}
