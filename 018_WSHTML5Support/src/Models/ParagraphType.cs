/*
 * Named paragraph with object-typed Items and ItemsChoiceType tags, whose sole member is Text.
 */
namespace WSHTML5Support.Models
{
    public partial class ParagraphType
    {
        public object[] Items { get; set; }

        public ItemsChoiceType[] ItemsElementName { get; set; }

        public string Name { get; set; }
    }
}
