// AxisIdElement: the id of an axis (an axId element with its val), written from its callers (this fragment holds no
// definition of it). An axis record holds one (ElementDispatcher.BackgroundFill); a chart group lists the ids of
// the axes it is drawn on (ChartPartBase.csk). Some files name it DataPoint2, which elsewhere is the renderer's point.
internal class AxisIdElement
{
    internal static string hcd;

    internal int hcc;

    internal int AxisId { get { return hcc; } set { hcc = value; } }

    // Reads the id from the axId child of the parent.
    internal void hce(ElementNode parent)
    {
        Read(parent.bbg(hcd, parent.NamespaceURI));
    }

    // Writes the id as a new axId child of the parent.
    internal void hcf(ElementNode parent)
    {
        Write(parent);
    }

    internal void Read(ElementNode element)
    {
        hcc = element.ReadIntAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("", 3), "", 0);
    }

    internal void Write(ElementNode parent)
    {
        ElementNode element = parent.__n7902699be42c8a8e46fbbb45(hcd, parent.NamespaceURI);
        element.WriteIntAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("", 3), "", hcc);
    }

    static AxisIdElement()
    {
        hcd = Spire.Presentation.Collections.AnimationEffectCollection.b("", 5);
    }
}
