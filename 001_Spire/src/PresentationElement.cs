/*
 * Defines an XML element node that adds only a static ElementName string to ElementNode. The
 * constructor passes prefix, local name, namespace and owner document through unchanged.
 */
using Spire.Presentation.OpenXmlExpand;
using Spire.Presentation.OpenXml.Packaging;

using System.Xml;

using Spire.Presentation.OpenXml;

internal class PresentationElement : ElementNode
{
    internal static readonly string ElementName = Spire.Presentation.Collections.TextLineFormatCollection.b("", 19);

    public PresentationElement(string prefix, string localName, string namespaceUri, XmlDocument document)
        : base(prefix, localName, namespaceUri, document)
    {
    }
}
