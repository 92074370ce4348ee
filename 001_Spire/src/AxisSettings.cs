// AxisSettings: the gap width of a bar, pie-of-pie or up/down-bars group (a percentage in its val attribute, 150 when
// absent), written from its callers (this fragment holds no definition of it). Callers name the value, the reading
// and the writing step in several ways.
internal class AxisSettings
{
    internal static string ElementName;

    internal int Size = 150;

    internal static string vbv { get { return ElementName; } }
    internal int Value { get { return Size; } set { Size = value; } }
    internal int vbu { get { return Size; } set { Size = value; } }

    internal void Read(ElementNode parent)
    {
        int key = 3;
        ElementNode node = parent.bbg(ElementName, parent.NamespaceURI);
        Size = node.bbi(Spire.Presentation.Collections.AnimationEffectCollection.b("", key), "", 150);
    }

    internal void Write(ElementNode parent)
    {
        int key = 3;
        ElementNode node = parent.__n7902699be42c8a8e46fbbb45(ElementName, parent.NamespaceURI);
        node.bbj(Spire.Presentation.Collections.AnimationEffectCollection.b("", key), "", Size, 150);
    }

    internal void ReadXml(ElementNode parent) { Read(parent); }
    internal void ReadSettings(ElementNode parent) { Read(parent); }
    internal void vbw(ElementNode parent) { Read(parent); }
    internal void WriteXml(ElementNode parent) { Write(parent); }
    internal void WriteSettings(ElementNode parent) { Write(parent); }
    internal void vbx(ElementNode parent) { Write(parent); }

    static AxisSettings()
    {
        ElementName = Spire.Presentation.Collections.AnimationEffectCollection.b("", 8);
    }
}
