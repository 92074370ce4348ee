/*
 * This part of StyleNode reads and writes the Style node inside a child element found by
 * ElementName in the parent's namespace.
 */
using System.Xml;
using Collections = Spire.Presentation.Collections;

internal partial class StyleNode
{
    internal static string ElementName = Collections.TextLineFormatCollection.b("㙣㽥⹧Ⱪ㙫䭭㵯♱敳Ἷ摹晻愽爿", 6);
    internal BlipFillData Style;

    internal void ReadStyle(XmlElementNode node)
    {
        node = node.ᜀ(ElementName, node.NamespaceURI);
        // The cast throws InvalidCastException if the found node is not a BlipFillData.
        Style = (BlipFillData)(object)node.ᜀ(Collections.TextLineFormatCollection.b("ణ儥儧", 11), node.NamespaceURI);
    }

    internal void WriteStyle(XmlElementNode node)
    {

        // When Style is null, not even the wrapper element is written.
        if (Style != null)
        {
            node = node.ᜇ(ElementName, node.NamespaceURI);
            node.AppendChild((XmlNode)Style);
        }
    }
}
