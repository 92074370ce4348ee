// ChartLegendNode: an element of a chart series or group that holds one flag in its val attribute (true when absent),
// written from its callers (this fragment holds no definition of it). A series keeps in it whether a negative bar is
// drawn inverted. Its callers read it from and write it to the parent element under two names each.
internal class ChartLegendNode
{
    internal static string qlh;

    internal bool IsSet = true;

    internal static string ElementName { get { return qlh; } }

    internal void qli(ElementNode parent)
    {
        int key = 3;
        ElementNode node = parent.bbg(qlh, parent.NamespaceURI);
        IsSet = node.__nd4735e3a265e16eee03f5971(Spire.Presentation.Collections.AnimationEffectCollection.b("", key), "", true);
    }

    internal void ReadXml(ElementNode parent) { qli(parent); }

    internal void qlj(ElementNode parent)
    {
        int key = 3;
        ElementNode node = parent.__n7902699be42c8a8e46fbbb45(qlh, parent.NamespaceURI);
        node.bbg(Spire.Presentation.Collections.AnimationEffectCollection.b("", key), "", IsSet);
    }

    internal void WriteXml(ElementNode parent) { qlj(parent); }

    static ChartLegendNode()
    {
        qlh = Spire.Presentation.Collections.AnimationEffectCollection.b("", 9);
    }
}
