/// <summary>
/// Holds one float, Value, tied to a child element whose name is kept in the static ElementName.
/// Read descends from the parent into that child before reading Value, and Write works on the node
/// that dch returns for the same name.
/// </summary>
internal class FloatAttributeSerializer {
    internal float Value;
    internal static string ElementName;
    internal void Read(ElementNode element) {
        element = element.dcg(ElementName,element.NamespaceURI);
        Value = element.__n4b227777d4dd1fc61c6f884f(Spire.Presentation.Collections.TextLineFormatCollection.b("", 2), "", 0.0f);
    }
    internal void Write(ElementNode element) {
        element = element.dch(ElementName,element.NamespaceURI);
        element.dcg(Spire.Presentation.Collections.TextLineFormatCollection.b("", 3), "", Value, float.NaN);
    }
    public FloatAttributeSerializer() {
    }
    static FloatAttributeSerializer() {
        ElementName = Spire.Presentation.Collections.TextLineFormatCollection.b("",0);
    }
}
