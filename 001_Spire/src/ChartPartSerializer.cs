internal partial class ChartPartSerializer
{
    /// <summary>
    /// Each part stays null unless ReadContent found its child element, and WriteContent writes
    /// only non-null parts; a repeated read leaves a part from an earlier read in place when that
    /// child is now absent.
    /// </summary>
    internal SectionPartSerializer FormatPart;
    internal SectionPartSerializer PrimaryPart;
    internal SectionPartSerializer SecondaryPart;
    internal RssSerializer RssPart;
    internal TextSpacingSerializer ExtensionListPart;

    /// <summary>
    /// ReadContent steps into the child with this name before reading any part, and WriteContent
    /// writes every part into the element that dch returns for it.
    /// </summary>
    internal static string ElementName = ncd("");

    internal void ReadContent(ElementNode A_0)
    {
        A_0 = A_0.dcg(ElementName, A_0.NamespaceURI);

        if (A_0.dcg(ncd(""), A_0.NamespaceURI) != null)
        {
            // The three SectionPartSerializer instances read from the same element and differ only
            // in the PageOrientation value given to the constructor.
            FormatPart = new SectionPartSerializer(PageOrientation.aka);
            FormatPart.aijj(A_0);
        }

        if (A_0.dcg(ncd(""), A_0.NamespaceURI) != null)
        {
            PrimaryPart = new SectionPartSerializer(PageOrientation.ajy);
            PrimaryPart.aijj(A_0);
        }

        if (A_0.dcg(ncd(""), A_0.NamespaceURI) != null)
        {
            SecondaryPart = new SectionPartSerializer(PageOrientation.akh);
            SecondaryPart.aijj(A_0);
        }

        if (A_0.dcg(RssSerializer.rss, A_0.NamespaceURI) != null)
        {
            RssPart = new RssSerializer();
            RssPart.rsu(A_0);
        }

        if (A_0.dcg(TextSpacingSerializer.ancp, A_0.NamespaceURI) != null)
        {
            ExtensionListPart = new TextSpacingSerializer();
            ExtensionListPart.ReadSpacing(A_0);
        }
    }

    internal void WriteContent(ElementNode A_0)
    {
        A_0 = A_0.dch(ElementName, A_0.NamespaceURI);

        // PrimaryPart is written before FormatPart, the reverse of the read order; the output
        // element order follows these calls.
        if (PrimaryPart != null)
        {
            PrimaryPart.aijk(A_0);
        }

        if (FormatPart != null)
        {
            FormatPart.aijk(A_0);
        }

        if (SecondaryPart != null)
        {
            SecondaryPart.aijk(A_0);
        }

        if (RssPart != null)
        {
            RssPart.rsv(A_0);
        }

        if (ExtensionListPart != null)
        {
            ExtensionListPart.WriteSpacing(A_0);
        }
    }
}
