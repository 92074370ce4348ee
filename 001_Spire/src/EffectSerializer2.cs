/// <summary>
/// Maps the ImageFormat2 value Effect to and from the type attribute of a child element named by
/// ElementName, converting through the four names in QualifiedNames. ReadEffect passes 3 along with
/// the attribute name, and WriteEffect stores the value's integer index.
/// </summary>
internal class EffectSerializer2 {
    internal ImageFormat2 Effect;
    internal static string ElementName;
    internal static readonly NamedIndexList QualifiedNames;
    internal void ReadEffect(ElementNode node) {
        node = node.bbg(ElementName, node.NamespaceURI);
        Effect = (ImageFormat2)node.bbg(QualifiedNames, "type", "", 3);
    }
    internal void WriteEffect(ElementNode node) {
        node = node.__n7902699be42c8a8e46fbbb45(ElementName, node.NamespaceURI);
        node.bbi(QualifiedNames, "type", "", (int)Effect);
    }
    static EffectSerializer2() {
        ElementName = "a";
        QualifiedNames = new NamedIndexList(new string[] {
            "val",
            "verticalOnly",
            "horizontalOnly",
            "both"});
    }
}
