/*
 * ReadSlide passes the node returned by dcg for ElementName to activeSlideWriter, and it creates
 * an ElementSerializer only when dcg finds ElementSerializer.frf on that node. WriteSlide gives
 * the node from dch to the serializer, if one exists, and then to activeSlideWriter.
 */
using Spire.Presentation;
using Spire.Presentation.Collections;

internal class SlideXmlHandler2
{
    internal ElementSerializer elementHandler;
    internal static string ElementName;
    internal ActiveSlideWriter activeSlideWriter = new ActiveSlideWriter((IActiveSlide)null);

    internal void ReadSlide(ElementNode node)
    {
        node = node.dcg(ElementName, node.NamespaceURI);
        activeSlideWriter.atoe(node, TextLineFormatCollection.b("", 10), node.NamespaceURI);
        // elementHandler stays null when this lookup finds nothing, and WriteSlide then skips it.
        if (node.dcg(ElementSerializer.frf, node.NamespaceURI) == null)
            return;
        elementHandler = new ElementSerializer();
        elementHandler.frg(node);
    }

    internal void WriteSlide(ElementNode node)
    {
        node = node.dch(ElementName, node.NamespaceURI);
        if (elementHandler != null)
            elementHandler.frh(node);
        if (activeSlideWriter != null)
            activeSlideWriter.atof(node, TextLineFormatCollection.b("", 2), node.NamespaceURI);
    }

    static SlideXmlHandler2()
    {
        ElementName = TextLineFormatCollection.b("", 17);
    }
}
