/// <summary>
/// Holds one boolean, Visible, and reads or writes it on the VisibilityName child, with the akr
/// members forwarding to the same field and methods.
/// </summary>
internal class DisplayEquationTrendline {
    internal static string VisibilityName = Spire.Presentation.Collections.TextLineFormatCollection.b("", 10);

    internal void ReadVisible(ElementNode node)
    {
        node = node.dcg(VisibilityName, node.NamespaceURI);
        // The trailing true matches Visible's initial value, and WriteVisible passes true as its
        // last argument as well.
        Visible = node.dcg(Spire.Presentation.Collections.TextLineFormatCollection.b("", 14), "", true);
    }

    internal void WriteVisible(ElementNode node)
    {
        node = node.dch(VisibilityName, node.NamespaceURI);
        node.dch(Spire.Presentation.Collections.TextLineFormatCollection.b("", 3), "", Visible, true);
    }

    /// <summary>
    /// Starts true, so an instance that is never read still writes true.
    /// </summary>
    internal bool Visible = true;

    // The names TrendlinesPart calls the same members by.
    internal static string akrc { get { return VisibilityName; } }
    internal bool akrb { get { return Visible; } set { Visible = value; } }
    internal void akrd(ElementNode node) { ReadVisible(node); }
    internal void akre(ElementNode node) { WriteVisible(node); }
}
