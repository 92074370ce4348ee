// ManualLayoutElement: the manual layout inside a chart element's layout, written from its caller ContainerSerializer
// (this fragment holds no definition of it; the caller names it ContainerItem, which elsewhere is a chart element with a
// fill). Nothing reads its content, so it keeps the element as it was read and writes it back.
internal class ManualLayoutElement
{
    internal static string ElementName;

    internal ElementNode Element;

    internal void ReadXml(ElementNode parent)
    {
        Element = parent.GetChildElement(ElementName, parent.NamespaceURI);
    }

    internal void WriteXml(ElementNode parent)
    {
        if (Element != null)
        {
            parent.AppendChild(Element);
        }
    }

    static ManualLayoutElement()
    {
        ElementName = Spire.Presentation.Collections.AnimationEffectCollection.b("", 9);
    }
}
