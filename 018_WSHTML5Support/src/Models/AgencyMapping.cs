/*
 * Pairs an agency mapping value with a name, both plain strings.
 */
namespace WSHTML5Support.Models
{
    public partial class AgencyMapping
    {
        public string value { get; set; }

        public string name { get; set; }
    }
}
