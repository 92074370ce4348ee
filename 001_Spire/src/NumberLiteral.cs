// NumberLiteral: the number literal of a chart's category data source, written from its caller DataLabelSerializer
// (this fragment holds no definition of it; the caller names it RunElement, which elsewhere is a text run). Nothing
// reads its content, so it keeps the element as it was read and writes it back.
internal class NumberLiteral
{
    internal static string vbm;

    internal ElementNode Element;

    internal void vbn(ElementNode parent)
    {
        Element = parent.bbg(vbm, parent.NamespaceURI);
    }

    internal void vbo(ElementNode parent)
    {
        if (Element != null)
        {
            parent.AppendChild(Element);
        }
    }

    static NumberLiteral()
    {
        vbm = Spire.Presentation.Collections.AnimationEffectCollection.b("", 11);
    }
}
