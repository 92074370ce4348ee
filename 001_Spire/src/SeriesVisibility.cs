internal class SeriesVisibility
{
    internal static string VisibilityAttributeName = Spire.Presentation.Collections.TextLineFormatCollection.b("", 4);

    internal bool IsVisible = true;

    #region methods
    // internal methods
    internal void ReadVisibility(XmlElementNode A_0)
    {
        A_0 = A_0.dck(VisibilityAttributeName, A_0.NamespaceURI);
        IsVisible = A_0.dck(Spire.Presentation.Collections.TextLineFormatCollection.b("", 14), "", true);
    }

    internal void WriteVisibility(XmlElementNode A_0)
    {
        A_0 = A_0.dcl(VisibilityAttributeName, A_0.NamespaceURI);
        A_0.dcn(Spire.Presentation.Collections.TextLineFormatCollection.b("", 2), "", IsVisible);
    }
    #endregion
}
