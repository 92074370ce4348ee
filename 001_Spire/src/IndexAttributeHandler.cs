/*
 * Reads and writes one integer attribute on a child element named tagName, which is located
 * through dck on read and dcl on write.
 */
using Spire.Presentation.Collections;

internal class IndexAttributeHandler
{
    /// <summary>
    /// Starts at 0, the same value given as the last argument of the read lookup.
    /// </summary>
    internal int index;
    internal static string tagName;
    internal void ReadIndex(XmlElementNode node)
    {
        node = node.dck(IndexAttributeHandler.tagName, node.NamespaceURI);
        index = node.dck(TextLineFormatCollection.b(spr9629.biy, 11), spr9629.biy, 0);
    }
    internal void WriteIndex(XmlElementNode node)
    {
        node = node.dcl(IndexAttributeHandler.tagName, node.NamespaceURI);
        node.dcl(TextLineFormatCollection.b(spr9629.biy, 2), spr9629.biy, index);
    }
    static IndexAttributeHandler()
    {
        IndexAttributeHandler.tagName = TextLineFormatCollection.b("", 5);
    }
}
