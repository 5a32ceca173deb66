/*
 * Two members, Item0 = 0 and Item1 = 1; Item0 is the default.
 */
namespace WSHTML5Support.Models
{
    public enum YesNoType
    {
        Item0,
        Item1
    }
}
