/// <summary>
/// Converts the TrendlineType enum to and from a named child element: reading passes
/// TrendlineTypeNames, a key and the value 1 to dcg and casts the int it returns, while writing
/// gives dch the enum's int value.
/// </summary>
internal class TrendlineTypeSerializer {
    internal Spire.Presentation.Charts.TrendlinesType TrendlineType;

    static internal string ElementName = Spire.Presentation.Collections.TextLineFormatCollection.b("", 19);

    // The element name under the name TrendlinesPart reads it by.
    static internal string avun { get { return ElementName; } }

    /// <summary>
    /// Read and write both hand this same list to dcg and dch, so any change to its entries or
    /// their order affects both directions.
    /// </summary>
    static internal readonly NamedIndexList TrendlineTypeNames = new NamedIndexList(new string[] {
            Spire.Presentation.Collections.TextLineFormatCollection.b("", 19),
            Spire.Presentation.Collections.TextLineFormatCollection.b("", 19),
            Spire.Presentation.Collections.TextLineFormatCollection.b("", 19),
            Spire.Presentation.Collections.TextLineFormatCollection.b("", 19),
            Spire.Presentation.Collections.TextLineFormatCollection.b("", 19),
            Spire.Presentation.Collections.TextLineFormatCollection.b("", 19)});

    internal void ReadTrendlineType(ElementNode node) {
        ElementNode element = node.dcg(TrendlineTypeSerializer.ElementName, node.NamespaceURI);
        this.TrendlineType = (Spire.Presentation.Charts.TrendlinesType)element.dcg(TrendlineTypeSerializer.TrendlineTypeNames, Spire.Presentation.Collections.TextLineFormatCollection.b("", 19), "", 1);
    }

    internal void WriteTrendlineType(ElementNode node) {
        ElementNode element = node.dch(TrendlineTypeSerializer.ElementName, node.NamespaceURI);
        // The int cast sends the enum's underlying value, mirroring the cast back to
        // TrendlinesType on read.
        element.dch(TrendlineTypeSerializer.TrendlineTypeNames, Spire.Presentation.Collections.TextLineFormatCollection.b("", 1), "", (int)this.TrendlineType);
    }
}
