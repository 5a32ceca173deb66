/*
 * Pairs an entity mapping value with a name, both strings.
 */
namespace WSHTML5Support.Models
{
    public partial class EntityMapping
    {
        public string value { get; set; }

        public string name { get; set; }
    }
}
