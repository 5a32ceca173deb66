/*
 * A string ID with object-typed Items, so each element's type must be checked.
 */
namespace WSHTML5Support.Models
{
    public partial class TPAMapping
    {
        public string ID { get; set; }

        public object[] Items { get; set; }
    }
}
