// SeriesData: the number cache of a chart's number reference (its format code, its point count and its points),
// written from its callers (this fragment holds no definition of it). Each point is an AttributeSerializer (index and
// value element).
using System.Collections;

internal class SeriesData
{
    internal static string ElementName;
    internal static string FormatCodeName;

    internal ElementNode FormatElement;
    internal SurfaceChartAttributes CountAttributes;
    internal ArrayList Points = new ArrayList();
    internal ElementNode Extension;

    internal ElementNode FormatCode { get { return FormatElement; } set { FormatElement = value; } }

    internal void Read(ElementNode parent)
    {
        int key = 2;
        ElementNode node = parent.bbg(ElementName, parent.NamespaceURI);
        FormatElement = node.bbg(FormatCodeName, node.NamespaceURI);
        if (node.bbg(SurfaceChartAttributes.surfaceChartTag, node.NamespaceURI) != null)
        {
            CountAttributes = new SurfaceChartAttributes();
            CountAttributes.Load(node);
        }
        Points.Clear();
        foreach (ElementNode child in node.bbj(AttributeSerializer.ElementTag, node.NamespaceURI))
        {
            AttributeSerializer point = new AttributeSerializer();
            point.ReadAttributes(child);
            Points.Add(point);
        }
        Extension = node.bbg(Spire.Presentation.Collections.AnimationEffectCollection.b("", key), node.NamespaceURI);
    }

    internal void Write(ElementNode parent)
    {
        ElementNode node = parent.__n7902699be42c8a8e46fbbb45(ElementName, parent.NamespaceURI);
        if (FormatElement != null)
        {
            node.AppendChild(FormatElement);
        }
        if (CountAttributes != null)
        {
            CountAttributes.Save(node);
        }
        foreach (AttributeSerializer point in Points)
        {
            point.WriteAttributes(node);
        }
        if (Extension != null)
        {
            node.AppendChild(Extension);
        }
    }

    static SeriesData()
    {
        ElementName = Spire.Presentation.Collections.AnimationEffectCollection.b("", 4);
        FormatCodeName = Spire.Presentation.Collections.AnimationEffectCollection.b("", 6);
    }
}
