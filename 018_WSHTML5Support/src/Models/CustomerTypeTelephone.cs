/*
 * One customer phone with its tech type and formatted flag.
 */
namespace WSHTML5Support.Models
{
    public partial class CustomerTypeTelephone
    {
        public string PhoneNumber { get; set; }

        public string PhoneTechType { get; set; }

        public bool FormattedInd { get; set; }

        /// <summary>
        /// Json.NET writes FormattedInd only when this is true.
        /// </summary>
        public bool FormattedIndSpecified { get; set; }
    }
}
