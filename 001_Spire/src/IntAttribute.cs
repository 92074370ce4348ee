/*
 * Keeps one int, CountValue, starting at 0. Reading and writing both first reach the node named by
 * the static AttributeName, then read it or write CountValue through a named attribute.
 */
using Spire.Presentation.Charts;

class IntAttribute
{
    internal int CountValue = 0;
    internal static string AttributeName;

    internal void ReadCount(XmlElementNode node)
    {
        int key = 2;
        node = node.dck(AttributeName, node.NamespaceURI);
        // 0 is passed as the last argument, matching the field's starting value.
        CountValue = node.dck(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), "", 0);
    }

    internal void WriteCount(XmlElementNode node)
    {
        int key = 13;
        node = node.dcl(AttributeName, node.NamespaceURI);
        // CountValue is always passed to dcl, including when it is 0.
        node.dcl(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), "", CountValue);
    }

    static IntAttribute()
    {
        AttributeName = Spire.Presentation.Collections.TextLineFormatCollection.b("", 13);
    }
}
