/*
 * Wraps a company name as a single string Value.
 */
namespace WSHTML5Support.Models
{
    public partial class CompanyNameType
    {
        public string Value { get; set; }
    }
}
