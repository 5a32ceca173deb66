/*
 * Card code, number and expiry, each kept as a plain string.
 */
namespace WSHTML5Support.Models
{
    public partial class PaymentCardType
    {
        public string CardCode { get; set; }

        public string CardNumber { get; set; }

        public string ExpireDate { get; set; }
    }
}
