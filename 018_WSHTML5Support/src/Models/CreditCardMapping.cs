/*
 * A credit card mapping entry holding only a string value.
 */
namespace WSHTML5Support.Models
{
    public partial class CreditCardMapping
    {
        public string value { get; set; }
    }
}
