internal partial class ElementSerializer {
    internal ElementNode PrimaryNode;
    internal ElementNode SecondaryNode;
    internal TextRunList TextRuns;
    internal static string ElementName;
    /// <summary>
    /// Descends into the child named ElementName first, so callers pass the parent. The nodes and
    /// text runs are then looked up under that child.
    /// </summary>
    internal void Read(ElementNode element) {
        element = element.dcg(ElementName, element.NamespaceURI);
        PrimaryNode = element.dcg(Spire.Presentation.Collections.TextLineFormatCollection.b("", 16),element.NamespaceURI);
        SecondaryNode = element.dcg(Spire.Presentation.Collections.TextLineFormatCollection.b("", 16),element.NamespaceURI);
        if(element.dcg(TextRunList.rqu, element.NamespaceURI) != null) {TextRuns = new TextRunList();TextRuns.rqv(element);}
    }
    /// <summary>
    /// Works on the node returned by dch for ElementName. It emits SecondaryNode, then the text
    /// runs, then PrimaryNode, each only when non-null.
    /// </summary>
    internal void Write(ElementNode element) {
        element = element.dch(ElementName,element.NamespaceURI);
        if(SecondaryNode != null)element.AppendChild((System.Xml.XmlNode)SecondaryNode);
        if(TextRuns != null)TextRuns.rqw(element);
        if(PrimaryNode != null)element.AppendChild((System.Xml.XmlNode)PrimaryNode);
    }
    internal bool Enabled = true;
    public ElementSerializer() {
    }
    /// <summary>
    /// ElementName is static, set once here and shared by all instances.
    /// </summary>
    static ElementSerializer() {
        ElementName = Spire.Presentation.Collections.TextLineFormatCollection.b("",1);
    }
}
