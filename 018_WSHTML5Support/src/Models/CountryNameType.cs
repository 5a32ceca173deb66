/*
 * A country as a Code string plus a Value string.
 */
namespace WSHTML5Support.Models
{
    public partial class CountryNameType
    {
        public string Code { get; set; }

        public string Value { get; set; }
    }
}
