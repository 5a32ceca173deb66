/*
 * A currency mapping entry holding only a string value.
 */
namespace WSHTML5Support.Models
{
    public partial class CurrencyMapping
    {
        public string value { get; set; }
    }
}
