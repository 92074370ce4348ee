// ColorItem: one level of a chart's multi-level string cache (its points), written from its caller ColorListSerializer
// (this fragment holds no definition of it). It reads itself from its own element and writes itself as a new level
// under the cache.
using System.Collections;

internal class ColorItem
{
    internal static string eaf;

    internal ArrayList Points = new ArrayList();

    internal void eag(ElementNode level)
    {
        Points.Clear();
        foreach (ElementNode child in level.bbj(CellNode.ibz, level.NamespaceURI))
        {
            CellNode point = new CellNode();
            point.ica(child);
            Points.Add(point);
        }
    }

    internal void eah(ElementNode cache)
    {
        ElementNode level = cache.__n7902699be42c8a8e46fbbb45(eaf, cache.NamespaceURI);
        foreach (CellNode point in Points)
        {
            point.icb(level);
        }
    }

    static ColorItem()
    {
        eaf = Spire.Presentation.Collections.AnimationEffectCollection.b("", 6);
    }
}
