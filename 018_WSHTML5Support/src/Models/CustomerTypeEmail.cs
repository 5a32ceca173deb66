/*
 * Wraps one customer email address as a plain string Value.
 */
namespace WSHTML5Support.Models
{
    public partial class CustomerTypeEmail
    {
        public string Value { get; set; }
    }
}
