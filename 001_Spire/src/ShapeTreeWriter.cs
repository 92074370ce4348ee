internal partial class ShapeTreeWriter {
    internal static string ElementName;
    /// <summary>
    /// Descends into the ElementName child before reading Value from it.
    /// </summary>
    internal void Read(ElementNode element) {
        element = element.dcg(ElementName,element.NamespaceURI);
        Value = element.dcg(Spire.Presentation.Collections.TextLineFormatCollection.b("", 16),"",true);
    }
    internal void Write(ElementNode element) {
        element = element.dch(ElementName,element.NamespaceURI);
        element.dch(Spire.Presentation.Collections.TextLineFormatCollection.b("", 3),"",Value, true);
    }
    /// <summary>
    /// Defaults to true, so an instance written without a prior Read stores true.
    /// </summary>
    internal bool Value = true;
    public ShapeTreeWriter() {
    }
    /// <summary>
    /// ElementName is set once here and shared by all instances.
    /// </summary>
    static ShapeTreeWriter() {
        ElementName = Spire.Presentation.Collections.TextLineFormatCollection.b("",17);
    }
}
