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
    internal void ReadLines(XmlElementNode A_0)
    {
        A_0 = A_0.dck(LineNameKey, A_0.NamespaceURI);
        ShowLines = A_0.dck(Spire.Presentation.Collections.TextLineFormatCollection.b("", 1), "", true);
    }

    internal void WriteLines(XmlElementNode A_0)
    {
        A_0 = A_0.dcl(LineNameKey, A_0.NamespaceURI);
        A_0.dcl(Spire.Presentation.Collections.TextLineFormatCollection.b("", 14), "", ShowLines, true);
    }
    #endregion
}
