/*
 * Single-member enum; Text is 0, so every default value is Text.
 */
namespace WSHTML5Support.Models
{
    public enum ItemsChoiceType
    {
        Text
    }
}
