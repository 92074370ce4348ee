/// <summary>
/// Keeps one flag, ShowLines, which starts true, and carries it through a named child node.
/// ReadLines overwrites the flag with the value dck reads there, passing true as the last argument.
/// WriteLines passes the flag and true to the node dcl returns.
/// </summary>
internal class LineToggle
{
    #region constants
    // internal constants
    internal static string LineNameKey = Spire.Presentation.Collections.TextLineFormatCollection.b("", 8);
    #endregion

    #region fields
    // internal fields

    internal bool ShowLines = true;
    #endregion

    #region methods
    // internal methods
    internal void ReadLines(XmlElementNode element)
    {
        element = element.dck(LineNameKey, element.NamespaceURI);
        ShowLines = element.dck(Spire.Presentation.Collections.TextLineFormatCollection.b("", 1), "", true);
    }

    internal void WriteLines(XmlElementNode element)
    {
        element = element.dcl(LineNameKey, element.NamespaceURI);
        element.dcl(Spire.Presentation.Collections.TextLineFormatCollection.b("", 14), "", ShowLines, true);
    }
    #endregion
}
