/*
 * Two values: Item0 is 0 and Item1 is 1.
 */
namespace WSHTML5Support.Models
{
    public enum DocumentTypeGender
    {
        Item0,
        Item1
    }
}
