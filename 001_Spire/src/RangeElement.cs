// RangeElement: a literal of a chart's category data source, written from its caller (this fragment holds no
// definition of it). Nothing reads its content, so it keeps the element as it was read and writes it back.
internal class RangeElement
{
    internal static string han;

    internal ElementNode Element;

    internal void hao(ElementNode parent)
    {
        Element = parent.bbg(han, parent.NamespaceURI);
    }

    internal void hap(ElementNode parent)
    {
        if (Element != null)
        {
            parent.AppendChild(Element);
        }
    }

    static RangeElement()
    {
        han = Spire.Presentation.Collections.AnimationEffectCollection.b("", 7);
    }
}
