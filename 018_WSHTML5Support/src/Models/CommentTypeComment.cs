/*
 * A named comment whose parts are untyped Items, each tagged with $type.
 */
namespace WSHTML5Support.Models
{
    public partial class CommentTypeComment
    {
        public object[] Items { get; set; }

        public ItemsChoiceType[] ItemsElementName { get; set; }

        public string Name { get; set; }
    }
}
