/*
 * Reads ColumnIndex through ᜁ on the child element found by ElementName in the node's own
 * namespace, and writes it through ᜀ onto a child made with ᜇ under that name.
 */
using Collections = Spire.Presentation.Collections;

internal class ColumnIndexElement
{
    internal int ColumnIndex;

    internal static string ElementName = Collections.TextLineFormatCollection.b("㙣㽥⹧Ⱪ㙫㥭悯ℱ戳ถּ㩿ㅁ㭣幅湇減梉挋燍灏商扑敓歕㱗⍙⅝㭟", 19);

    internal void ReadColumnIndex(XmlElementNode node)
    {
        node = node.ᜀ(ElementName, node.NamespaceURI);
        ColumnIndex = node.ᜁ(Collections.TextLineFormatCollection.b("戀瀂", 6), "", 0);
    }

    internal void WriteColumnIndex(XmlElementNode node)
    {
        node = node.ᜇ(ElementName, node.NamespaceURI);
        node.ᜀ(Collections.TextLineFormatCollection.b("顀颂", 19), "", ColumnIndex);
    }
}
