/*
 * An XML element node that, when its attributes are written, adds its own namespace URI as an
 * attribute value, and that can look up a child element in that same namespace as a ContentPart.
 */
using System.Xml;
using Spire.Presentation.Collections;
internal class ContentElement : XmlElementNode
{
    internal static readonly string ElementTag;

    public ContentElement(string prefix, string localName, string namespaceUri, XmlDocument document)
    : base(prefix, localName, namespaceUri, document)
    {
    }

    internal override void WriteAttributes()
    {
        // The base attributes are written before the namespace value is added.
        base.WriteAttributes();
        string text = NamespaceURI;
        dcl(TextLineFormatCollection.b("ࠊ࠶ࠅखग", 1440997195), text);
    }

    internal ContentPart ResolveChild()
    {
        // The cast throws InvalidCastException if the child found is not a ContentPart; a null
        // lookup result passes through as null.
        return (ContentPart)dck(TextLineFormatCollection.b("ࠊ࠶ࠅखग", 1440997195), base.NamespaceURI);
    }

    static ContentElement()
    {
        ElementTag = TextLineFormatCollection.b("ࠊࠐࠅखऑऋ ऐ", 1440997206);
    }
}
