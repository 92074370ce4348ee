/// <summary>
/// Handles the chart element named by the constant "serAx", adding a raw extra node, a sort order
/// and an index to the shared children of ChartElementSerializer. Reading takes the element itself
/// and hands the shared children to ReadCommon. Writing gets the element through dch under the
/// given parent and writes the shared children before its own.
/// </summary>
internal class FrameItemKind : ChartElementSerializer {
    internal const string ElementName = "serAx";
    internal override void ReadXmlContent(ElementNode element) {
        ReadCommon(element);
        ExtraNode = element.dcg(Spire.Presentation.Collections.TextLineFormatCollection.b("", 12), element.NamespaceURI);
        if(element.dcg(SortOrderSetting.SortOrderElementName, element.NamespaceURI) != null) {SortOrder = new SortOrderSetting();SortOrder.ReadSortOrder(element);}
        if(element.dcg(IndexSerializer.IndexName, element.NamespaceURI) != null) {Index = new IndexSerializer();Index.ReadIndex(element);}
    }
    internal override void WriteXmlContent(ElementNode element) {
        element = element.dch(Spire.Presentation.Collections.TextLineFormatCollection.b("", 17),element.NamespaceURI);
        WriteCommon(element);
        if(SortOrder != null)SortOrder.WriteSortOrder(element);
        if(Index != null)Index.WriteIndex(element);
        // The raw extra node is appended last, after the parsed children.
        if(ExtraNode != null)element.AppendChild((System.Xml.XmlNode)ExtraNode);
    }
    internal ElementNode ExtraNode;
    internal SortOrderSetting SortOrder;
    internal IndexSerializer Index;
    public FrameItemKind() {
    }
}
