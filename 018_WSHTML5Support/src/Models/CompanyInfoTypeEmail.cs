/*
 * Wraps one company email address as a plain string Value.
 */
namespace WSHTML5Support.Models
{
    public partial class CompanyInfoTypeEmail
    {
        public string Value { get; set; }
    }
}
