/*
 * Defines an XML element node that exposes a static AttributeName string and reads one attribute
 * value. The attribute is looked up in the element's own namespace.
 */
using Spire.Presentation.OpenXml;

using System.Xml;

internal class PresentationAttributeElement : ElementNode
{
    internal static readonly string AttributeName = Spire.Presentation.Collections.TextLineFormatCollection.b("", 15);

    public PresentationAttributeElement(string prefix, string localName, string namespaceUri, XmlDocument document)
        : base(prefix, localName, namespaceUri, document)
    {
    }

    internal string AttributeValue
    {
        get
        {
            // The attribute is looked up under the element's NamespaceURI, so an attribute in no
            // namespace or another namespace is not found.
            return this.GetAttribute(Spire.Presentation.Collections.TextLineFormatCollection.b("", 12), this.NamespaceURI);
        }
    }
}
