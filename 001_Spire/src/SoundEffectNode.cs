// SoundEffectNode: an element of a chart series that holds one whole number in its val attribute (the series order),
// written from its callers (this fragment holds no definition of it). Its callers read it from and write it to the
// parent element under two names each.
internal class SoundEffectNode
{
    internal static string nsf;

    internal int Value;

    internal static string ElementName { get { return nsf; } }

    internal void nsg(ElementNode parent)
    {
        int key = 3;
        ElementNode node = parent.bbg(nsf, parent.NamespaceURI);
        Value = node.bbi(Spire.Presentation.Collections.AnimationEffectCollection.b("", key), "", 0);
    }

    internal void ReadXml(ElementNode parent) { nsg(parent); }

    internal void nsh(ElementNode parent)
    {
        int key = 3;
        ElementNode node = parent.__n7902699be42c8a8e46fbbb45(nsf, parent.NamespaceURI);
        node.bbg(Spire.Presentation.Collections.AnimationEffectCollection.b("", key), "", Value);
    }

    internal void WriteXml(ElementNode parent) { nsh(parent); }

    static SoundEffectNode()
    {
        nsf = Spire.Presentation.Collections.AnimationEffectCollection.b("", 6);
    }
}
