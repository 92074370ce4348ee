/// <summary>
/// Keeps one flag, ShowMarkers, which starts true, and carries it through a named child node.
/// ReadMarkers overwrites the flag with the value dck reads there, passing true as the last
/// argument. WriteMarkers passes the flag and true to the node dcl returns.
/// </summary>
internal class MarkerToggle
{
    #region constants
    // internal constants
    internal static string MarkerNameKey = Spire.Presentation.Collections.TextLineFormatCollection.b("", 17);
    #endregion

    #region fields
    // internal fields

    internal bool ShowMarkers = true;
    #endregion

    #region methods
    // internal methods
    internal void ReadMarkers(XmlElementNode element)
    {
        element = element.dck(MarkerNameKey, element.NamespaceURI);
        ShowMarkers = element.dck(Spire.Presentation.Collections.TextLineFormatCollection.b("", 8), "", true);
    }

    internal void WriteMarkers(XmlElementNode element)
    {
        element = element.dcl(MarkerNameKey, element.NamespaceURI);
        element.dcl(Spire.Presentation.Collections.TextLineFormatCollection.b("", 14), "", ShowMarkers, true);
    }
    #endregion
}
