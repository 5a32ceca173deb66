/*
 * Wraps a single string Value with no validation.
 */
namespace WSHTML5Support.Models
{
    public partial class StateProvType
    {
        public string Value { get; set; }
    }
}
