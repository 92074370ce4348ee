/// <summary>
/// Round-trips a single boolean, ShouldApply, through a named child element: ReadFormat gets it
/// from dcg and WriteFormat hands it to dch.
/// </summary>
internal class FormatSettingSerializer {
    static internal string ElementName = Spire.Presentation.Collections.TextLineFormatCollection.b("", 16);

    /// <summary>
    /// Starts as true, so an instance that was never read writes true.
    /// </summary>
    internal bool ShouldApply = true;

    internal void ReadFormat(ElementNode node) {
        ElementNode element = node.dcg(FormatSettingSerializer.ElementName, node.NamespaceURI);
        this.ShouldApply = element.dcg(Spire.Presentation.Collections.TextLineFormatCollection.b("", 6), "", true);
    }

    internal void WriteFormat(ElementNode node) {
        ElementNode element = node.dch(FormatSettingSerializer.ElementName, node.NamespaceURI);
        element.dch(Spire.Presentation.Collections.TextLineFormatCollection.b("", 10), "", this.ShouldApply, true);
    }
}
