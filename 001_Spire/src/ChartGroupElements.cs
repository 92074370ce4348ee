// Elements of a chart group and its axes, written from their callers (this fragment holds no definition of them).
// Each reads itself from the parent element and writes itself as a new child of it; a caller names each step in its
// own way. Where no caller reads an element's content, the element is kept as it was read and written back.
using Spire.Presentation.Collections;

// The series lines of a bar or pie-of-pie group (their shape properties kept as read).
internal class ChartAxisModel
{
    internal static string ElementName;
    internal ElementNode Content;

    internal static string tbw { get { return ElementName; } }

    internal void ReadXml(ElementNode parent) { Content = parent.bbg(ElementName, parent.NamespaceURI); }
    internal void WriteXml(ElementNode parent)
    {
        if (Content != null)
        {
            parent.AppendChild(Content);
        }
        else
        {
            parent.__n7902699be42c8a8e46fbbb45(ElementName, parent.NamespaceURI);
        }
    }
    internal void tbx(ElementNode parent) { ReadXml(parent); }
    internal void tby(ElementNode parent) { WriteXml(parent); }

    static ChartAxisModel() { ElementName = AnimationEffectCollection.b("", 11); }
}

// The angle of the first slice of a pie or doughnut group, in degrees (0 when absent).
internal class ChartOptions
{
    internal static string ElementName;
    internal ushort FirstSliceAngle;

    internal static string tcv { get { return ElementName; } }
    internal ushort tcu { get { return FirstSliceAngle; } set { FirstSliceAngle = value; } }

    internal void Read(ElementNode parent)
    {
        int key = 3;
        ElementNode node = parent.bbg(ElementName, parent.NamespaceURI);
        FirstSliceAngle = (ushort)node.bbi(AnimationEffectCollection.b("", key), "", 0);
    }

    internal void Write(ElementNode parent)
    {
        int key = 3;
        ElementNode node = parent.__n7902699be42c8a8e46fbbb45(ElementName, parent.NamespaceURI);
        node.bbj(AnimationEffectCollection.b("", key), "", (int)FirstSliceAngle, 0);
    }

    internal void tcw(ElementNode parent) { Read(parent); }
    internal void tcx(ElementNode parent) { Write(parent); }

    static ChartOptions() { ElementName = AnimationEffectCollection.b("", 12); }
}

// The hole size of a doughnut group, as a percentage of its size (10 when absent).
internal class HoleFormat
{
    internal static string rme;
    internal int rmd = 10;

    internal void rmf(ElementNode parent)
    {
        int key = 3;
        ElementNode node = parent.bbg(rme, parent.NamespaceURI);
        rmd = node.bbi(AnimationEffectCollection.b("", key), "", 10);
    }

    internal void rmg(ElementNode parent)
    {
        int key = 3;
        ElementNode node = parent.__n7902699be42c8a8e46fbbb45(rme, parent.NamespaceURI);
        node.bbj(AnimationEffectCollection.b("", key), "", rmd, 10);
    }

    static HoleFormat() { rme = AnimationEffectCollection.b("", 13); }
}

// The overlap of the bars of a bar group, as a percentage (0 when absent).
internal class ChartLegendModel
{
    internal static string ucy;
    internal int ucx;

    internal void ucz(ElementNode parent)
    {
        int key = 3;
        ElementNode node = parent.bbg(ucy, parent.NamespaceURI);
        ucx = node.bbi(AnimationEffectCollection.b("", key), "", 0);
    }

    internal void uda(ElementNode parent)
    {
        int key = 3;
        ElementNode node = parent.__n7902699be42c8a8e46fbbb45(ucy, parent.NamespaceURI);
        node.bbj(AnimationEffectCollection.b("", key), "", ucx, 0);
    }

    static ChartLegendModel() { ucy = AnimationEffectCollection.b("", 14); }
}

// The band formats of a surface group (kept as read).
internal class SurfaceViewPart
{
    internal static string ElementName;
    internal ElementNode Content;

    internal void ReadXml(ElementNode parent) { Content = parent.SelectChild(ElementName, parent.NamespaceURI); }
    internal void WriteXml(ElementNode parent)
    {
        if (Content != null)
        {
            parent.AppendChild(Content);
        }
    }

    static SurfaceViewPart() { ElementName = AnimationEffectCollection.b("", 15); }
}

// A child of a date axis that no caller reads (kept as read).
internal class AxisLabelElement
{
    internal static string ElementName;
    internal ElementNode Content;

    internal void Read(ElementNode parent) { Content = parent.FindChild(ElementName, parent.NamespaceURI); }
    internal void Write(ElementNode parent)
    {
        if (Content != null)
        {
            parent.AppendChild(Content);
        }
    }

    static AxisLabelElement() { ElementName = AnimationEffectCollection.b("", 16); }
}

// A child of the chart part that no caller reads (kept as read).
internal class ItemCollectionSerializer
{
    internal static string hav;
    internal ElementNode Content;

    internal void haw(ElementNode parent) { Content = parent.bbg(hav, parent.NamespaceURI); }
    internal void hax(ElementNode parent)
    {
        if (Content != null)
        {
            parent.AppendChild(Content);
        }
    }

    static ItemCollectionSerializer() { hav = AnimationEffectCollection.b("", 17); }
}

// A child of a chart group element of the XmlElementNode model that no caller reads (kept as read).
internal class FormatSerializer
{
    internal static string dpr;
    internal XmlElementNode Content;

    internal void dps(XmlElementNode parent) { Content = parent.dck(dpr, parent.NamespaceURI); }
    internal void dpt(XmlElementNode parent)
    {
        if (Content != null)
        {
            parent.AppendChild(Content);
        }
    }

    static FormatSerializer() { dpr = TextLineFormatCollection.b("", 18); }
}

// A child of the chart part's options that no caller reads (kept as read).
internal class TypeElement
{
    internal static string TypeElementName;
    internal ElementNode Content;

    internal void ReadKind(ElementNode parent) { Content = parent.bbg(TypeElementName, parent.NamespaceURI); }
    internal void WriteKind(ElementNode parent)
    {
        if (Content != null)
        {
            parent.AppendChild(Content);
        }
    }

    static TypeElement() { TypeElementName = AnimationEffectCollection.b("", 18); }
}

// One data label of a series (dLbl), read from its own element by the label list (ElementCollection) or from its
// parent; nothing reads its content, so it keeps the element as it was read and writes it back.
internal class ChartXmlSerializer
{
    internal static string cuy;
    internal ElementNode Content;

    internal ChartXmlSerializer() { }
    internal ChartXmlSerializer(ElementNode element) { Content = element; }

    internal void cva(ElementNode parent) { Content = parent.bbg(cuy, parent.NamespaceURI); }
    internal void cvb(ElementNode parent)
    {
        if (Content != null)
        {
            parent.AppendChild(Content);
        }
    }

    static ChartXmlSerializer() { cuy = AnimationEffectCollection.b("", 19); }
}
