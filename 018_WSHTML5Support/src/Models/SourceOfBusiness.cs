/*
 * Three strings, Value, PrimaryCode and SourceOfBusinessCode, none checked against each other.
 */
namespace WSHTML5Support.Models
{
    public partial class SourceOfBusiness
    {
        public string Value { get; set; }

        public string PrimaryCode { get; set; }

        public string SourceOfBusinessCode { get; set; }
    }
}
