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
    internal void ReadMarkers(XmlElementNode A_0)
    {
        A_0 = A_0.dck(MarkerNameKey, A_0.NamespaceURI);
        ShowMarkers = A_0.dck(Spire.Presentation.Collections.TextLineFormatCollection.b("", 8), "", true);
    }

    internal void WriteMarkers(XmlElementNode A_0)
    {
        A_0 = A_0.dcl(MarkerNameKey, A_0.NamespaceURI);
        A_0.dcl(Spire.Presentation.Collections.TextLineFormatCollection.b("", 14), "", ShowMarkers, true);
    }
    #endregion
}
