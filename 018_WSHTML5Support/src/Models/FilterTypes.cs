/*
 * Comparison kinds; Equal is 0 and is the one HTML5.AddFilter uses.
 */
namespace WSHTML5Support.Models
{
    public enum FilterTypes
    {
        Equal,
        NotEqual,
        Contains
    }
}
