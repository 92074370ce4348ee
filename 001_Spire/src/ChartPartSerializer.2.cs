internal partial class ChartPartSerializer
{
    /// <summary>
    /// RootNode and DataLabelsPart hold raw nodes from ReadChildren, and the other two parts stay
    /// null unless their element was found.
    /// </summary>
    internal ElementNode RootNode;
    internal BarSerializer PlotAreaPart;
    internal ExtensionElement DataLabelsPart;
    internal MarkerProperties AxisSetPart;
    internal static string ElementName;

    /// <summary>
    /// Steps down to the node bbg returns for ElementName first. If that is null, the
    /// element.NamespaceURI on the next line throws, so the caller needs that node to exist, and
    /// the parts then read from it.
    /// </summary>
    internal void ReadChildren(ElementNode element)
    {
        int key = 16;
        element = element.bbg(ElementName, element.NamespaceURI);
        RootNode = element.bbg(Spire.Presentation.Collections.AnimationEffectCollection.b("", key), element.NamespaceURI);
        if (element.bbg(BarSerializer.BarElementName, element.NamespaceURI) != null)
        {
            PlotAreaPart = new BarSerializer();
            PlotAreaPart.ReadAxis(element);
        }
        if (element.bbg(MarkerProperties.PlotElementName, element.NamespaceURI) != null)
        {
            AxisSetPart = new MarkerProperties();
            AxisSetPart.boo(element);
        }
        DataLabelsPart = (ExtensionElement)(object)element.bbg(Spire.Presentation.Collections.AnimationEffectCollection.b("", key), element.NamespaceURI);
    }
    /// <summary>
    /// Everything is written beneath the node returned for ElementName. AxisSetPart is written
    /// before PlotAreaPart even though reading checks PlotAreaPart first, and the raw nodes are
    /// appended last.
    /// </summary>
    internal void WriteChildren(ElementNode element)
    {
        element = element.__n7902699be42c8a8e46fbbb45(ElementName, element.NamespaceURI);
        if (AxisSetPart != null)
        {
            AxisSetPart.bop(element);
        }
        if (PlotAreaPart != null)
        {
            PlotAreaPart.WriteAxis(element);
        }
        if (DataLabelsPart != null)
        {
            element.AppendChild(DataLabelsPart);
        }
        if (RootNode != null)
        {
            element.AppendChild(RootNode);
        }
    }
    static ChartPartSerializer()
    {
        int key = 12;
        ElementName = Spire.Presentation.Collections.AnimationEffectCollection.b("", key);
    }
}
