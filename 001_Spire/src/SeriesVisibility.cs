/// <summary>
/// Keeps one visibility flag and carries it through a named child node. ReadVisibility overwrites
/// the flag with the value dck reads there, passing true as the last argument. WriteVisibility
/// passes the flag to dcn on the node dcl returns.
/// </summary>
internal class SeriesVisibility
{
    internal static string VisibilityAttributeName = Spire.Presentation.Collections.TextLineFormatCollection.b("", 4);

    internal bool IsVisible = true;

    #region methods
    // internal methods
    internal void ReadVisibility(XmlElementNode element)
    {
        element = element.dck(VisibilityAttributeName, element.NamespaceURI);
        IsVisible = element.dck(Spire.Presentation.Collections.TextLineFormatCollection.b("", 14), "", true);
    }

    internal void WriteVisibility(XmlElementNode element)
    {
        element = element.dcl(VisibilityAttributeName, element.NamespaceURI);
        element.dcn(Spire.Presentation.Collections.TextLineFormatCollection.b("", 2), "", IsVisible);
    }
    #endregion
}
