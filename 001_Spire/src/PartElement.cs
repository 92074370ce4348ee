/*
 * An abstract element node that can fetch a child element in its own namespace and return it as a
 * ContentElement.
 */
using System.Xml;
using Spire.Presentation.Collections;
internal abstract class PartElement : XmlElementNode
{
    protected PartElement(string prefix, string localName, string namespaceUri, XmlDocument document)
    : base(prefix, localName, namespaceUri, document)
    {
    }

    internal ContentElement AsRelationship()
    {
        return (ContentElement)dck(TextLineFormatCollection.b("ࠉࠐࠉखऊछ ऐ", 1440997240), base.NamespaceURI);
    }
}
