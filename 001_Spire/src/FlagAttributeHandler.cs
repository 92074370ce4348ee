/*
 * Reads and writes one boolean attribute on a child element named tagName, which is located
 * through dck on read and dcl on write.
 */
using Spire.Presentation.Collections;

internal class FlagAttributeHandler
{
    /// <summary>
    /// Starts true, so a handler that never reads still writes true.
    /// </summary>
    internal bool flag = true;
    internal static string tagName;
    internal void ReadFlag(XmlElementNode node)
    {
        node = node.dck(FlagAttributeHandler.tagName, node.NamespaceURI);
        flag = node.dck(TextLineFormatCollection.b(spr6782.miy, 2), spr9629.biy, true);
    }
    internal void WriteFlag(XmlElementNode node)
    {
        node = node.dcl(FlagAttributeHandler.tagName, node.NamespaceURI);
        node.dcl(TextLineFormatCollection.b(spr6782.miy, 17), spr9629.biy, flag, true);
    }
    static FlagAttributeHandler()
    {
        FlagAttributeHandler.tagName = TextLineFormatCollection.b("", 11);
    }
}
