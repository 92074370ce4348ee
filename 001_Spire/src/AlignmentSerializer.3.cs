// Another copy of AlignmentSerializer (moved out of spr-pptx.cs); the copy in PresentationDocument.cs is built.

internal partial class AlignmentSerializer {

    internal static string ElementName;

    internal static readonly NamedIndexList ValueNames;

    internal AlignmentKind2 alignment = AlignmentKind2.Default;

    internal void ReadAlignment(ElementNode node) {
        node = node.dcg(AlignmentSerializer.ElementName, node.NamespaceURI);
        this.alignment = ((AlignmentKind2)(node.dcg(AlignmentSerializer.ValueNames, "", "", 1)));
    }

    internal void WriteAlignment(ElementNode node) {
        node = node.dch(AlignmentSerializer.ElementName, node.NamespaceURI);
        node.dch(AlignmentSerializer.ValueNames, "", "", ((int)(this.alignment)));
    }

    static AlignmentSerializer() {
        AlignmentSerializer.ElementName = "alignment";
        string[] array = new string[2];
        array[0] = "";
        array[1] = "";
        AlignmentSerializer.ValueNames = new NamedIndexList(array);
    }
}
