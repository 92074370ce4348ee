/// <summary>
/// Reads and writes a child element that holds a TextFrame2's properties and an optional nested
/// transition child. SlideOwnerHolder is created up front, so it exists even when nothing has been
/// read.
/// </summary>
internal class TimingElementReader
{
    internal ThreeDXmlNode TransitionParser;
    internal static string SlideNamespace;

    internal void ReadTiming(ElementNode node)
    {
        int key = 3;

        node = node.bbg(SlideNamespace, node.NamespaceURI);
        SlideOwnerHolder.ReadProperties(node, Spire.Presentation.Collections.AnimationEffectCollection.b("", key), node.NamespaceURI);

        // The nested parser is created only when its child is present; otherwise TransitionParser
        // stays null and WriteTiming skips it.
        if (node.bbg(ThreeDXmlNode.listName, node.NamespaceURI) != null)
        {
            TransitionParser = new ThreeDXmlNode();
            TransitionParser.ReadXml(node);
        }
    }

    internal void WriteTiming(ElementNode node)
    {
        int key = 5;

        node = node.__n7902699be42c8a8e46fbbb45(SlideNamespace, node.NamespaceURI);
        if (TransitionParser != null)
        {
            // The transition child is written before the holder's content, which is the reverse of
            // the read order.
            TransitionParser.WriteXml(node);
        }
        if (SlideOwnerHolder != null)
        {
            SlideOwnerHolder.Initialize(node, Spire.Presentation.Collections.AnimationEffectCollection.b("", key), node.NamespaceURI);
        }
    }

    internal TextFrame2 SlideOwnerHolder = new TextFrame2((Spire.Presentation.IActiveSlide)null);

    static TimingElementReader()
    {
        int key = 9;

        SlideNamespace = Spire.Presentation.Collections.AnimationEffectCollection.b("", key);
    }
}
