namespace Formatting
{
    /// <summary>
    /// The report e-mail HTML builders under the name some callers use (Formatting.Html); the
    /// builders themselves are ExternalChannel.Business.Html.
    /// </summary>
    public class Html : ExternalChannel.Business.Html
    {
    }
}
