internal partial class FlagSerializer3 {
    internal static string ElementName;
    /// <summary>
    /// Starts as true, and ReadFlag also passes true to the attribute read.
    /// </summary>
    internal bool ShowValue = true;
    internal void ReadFlag(ElementNode node) {
        // Moves to the dPt child, then reads its varyColors attribute as a boolean.
        node = node.bbg(ElementName, node.NamespaceURI);
        ShowValue = node.__nd4735e3a265e16eee03f5971("varyColors", "", true);
    }
    internal void WriteFlag(ElementNode node) {
        node = node.__n7902699be42c8a8e46fbbb45(ElementName, node.NamespaceURI);
        node.bbg("varyColors", "", ShowValue);
    }
    static FlagSerializer3() {
        ElementName = "dPt";
    }
}
