/*
 * A named value typed as object, so readers must cast or check its runtime type.
 */
namespace WSHTML5Support.Models
{
    public partial class NameValueResponse
    {
        public string Name { get; set; }

        public object Value { get; set; }
    }
}
