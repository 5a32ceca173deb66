/*
 * Extension content as object[]; element types are only known at runtime.
 */
namespace WSHTML5Support.Models
{
    public partial class TPA_ExtensionsType
    {
        public object[] Items { get; set; }
    }
}
