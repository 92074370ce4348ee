/// <summary>
/// Carries one named element between node trees: ReadContainer keeps an optional ElementSerializer
/// and the raw ExtensionElement node, and WriteContainer emits both again, serializer output first,
/// under the node dch returns.
/// </summary>
internal class ContainerSerializer2 {
    internal ElementSerializer Elements;

    static internal string ElementName = Spire.Presentation.Collections.TextLineFormatCollection.b("", 10);

    internal void ReadContainer(ElementNode node) {
        ElementNode element = node.dcg(ContainerSerializer2.ElementName, node.NamespaceURI);
        if (element.dcg(ElementSerializer.frf, element.NamespaceURI) != null)
        {
            this.Elements = new ElementSerializer();
            this.Elements.frg(element);
        }
        ExtensionElement = element.dcg(Spire.Presentation.Collections.TextLineFormatCollection.b("", 1), element.NamespaceURI);
    }

    internal void WriteContainer(ElementNode node) {
        ElementNode element = node.dch(ContainerSerializer2.ElementName, node.NamespaceURI);
        if (this.Elements != null)
            this.Elements.frh(element);
        // The stored node itself is appended rather than rebuilt, and after the serializer's
        // output, so it always ends up last.
        if (ExtensionElement != null)
            element.AppendChild(ExtensionElement);
    }
    internal ElementNode ExtensionElement;
}
