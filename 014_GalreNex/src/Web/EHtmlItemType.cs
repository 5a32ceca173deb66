/*
 * The kinds of item an HTML scanner yields: comments, opening tags, closing tags and text.
 */
namespace GalreNex.Web
{
    public enum EHtmlItemType
    {
        Comment = 0,
        OpenTag = 1,
        CloseTag = 2,
        Text = 3,
    }
}
