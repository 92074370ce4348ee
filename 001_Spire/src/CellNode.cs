// CellNode: one point of a chart's string cache (its index and its value element), written from its callers (this
// fragment holds no definition of it). EffectListXml reads it from the point element and writes it under the cache.
internal class CellNode
{
    internal static string ibz;

    internal int ibx;
    internal ElementNode iby;

    internal int Index { get { return ibx; } set { ibx = value; } }
    internal ElementNode ValueElement { get { return iby; } set { iby = value; } }
    internal ElementNode Value { get { return iby; } set { iby = value; } }

    // Reads the point from its own element.
    internal void ica(ElementNode point)
    {
        int key = 13;
        ibx = point.bbi(Spire.Presentation.Collections.AnimationEffectCollection.b("", key), "", 0);
        iby = point.bbg(Spire.Presentation.Collections.AnimationEffectCollection.b("", key), point.NamespaceURI);
    }

    // Writes the point as a new element under the cache.
    internal void icb(ElementNode cache)
    {
        int key = 9;
        ElementNode point = cache.__n7902699be42c8a8e46fbbb45(ibz, cache.NamespaceURI);
        point.bbg(Spire.Presentation.Collections.AnimationEffectCollection.b("", key), "", ibx);
        if (iby != null)
        {
            point.AppendChild(iby);
        }
    }

    static CellNode()
    {
        ibz = Spire.Presentation.Collections.AnimationEffectCollection.b("", 5);
    }
}
