/// <summary>
/// Reads and writes a container element that holds a list of ColorItem entries, an optional
/// SurfaceChartAttributes block and one retained child node. ReadColors gathers all three from the
/// container. WriteColors puts them back in a fixed order: surface attributes, then colors, then
/// the retained node.
/// </summary>
class ColorListSerializer
{
    internal static string ContainerName = Spire.Presentation.Collections.AnimationEffectCollection.b("", 12);

    internal ElementNode ColorsElement;
    internal SurfaceChartAttributes SurfaceAttributes;
    internal System.Collections.ArrayList Colors = new System.Collections.ArrayList();

    // The levels under the name DataLabelSerializer reads them by.
    internal System.Collections.ArrayList icp { get { return Colors; } }
    internal void ReadColors(ElementNode node)
    {
        node = node.bbg(ContainerName, node.NamespaceURI);
        // The node is kept as found and re-appended as is on write.
        ColorsElement = node.bbg(Spire.Presentation.Collections.AnimationEffectCollection.b("", 4), node.NamespaceURI);
        ElementNode[] items = node.bbj(ColorItem.eaf, node.NamespaceURI);
        // Walking from last to first makes Colors hold the items in reverse. Document items A, B,
        // C give Colors [C, B, A].
        for (int i = items.Length - 1; i >= 0; i--)
        {
            ColorItem item = new ColorItem();
            item.eag(items[i]);
            Colors.Add(item);
        }

        // SurfaceAttributes stays null when this child is absent, and the write then skips it.
        if (node.bbg(SurfaceChartAttributes.surfaceChartTag, node.NamespaceURI) != null)
        {
            SurfaceAttributes = new SurfaceChartAttributes();
            SurfaceAttributes.Load(node);
        }
    }

    internal void WriteColors(ElementNode node)
    {
        node = node.__n7902699be42c8a8e46fbbb45(ContainerName, node.NamespaceURI);

        if (SurfaceAttributes != null)
            SurfaceAttributes.Save(node);
        // The reverse walk undoes the reversal from the read. With Colors [C, B, A], the indexes
        // 2, 1, 0 write A, B, C back in document order.
        for (int i = Colors.Count - 1; i >= 0; i--)
            ((ColorItem)Colors[i]).eah(node);
        // A null ColorsElement adds nothing. Otherwise it is appended last, after the surface
        // attributes and colors.
        if (ColorsElement != null)
            node.AppendChild(ColorsElement);
    }
}
