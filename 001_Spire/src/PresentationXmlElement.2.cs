/*
 * XML element built on sprḗ; its static constructor computes TagName once, and LookupIndex reads
 * one integer attribute.
 */
using System.Xml;
using Spire.Presentation.Collections;

internal class PresentationXmlElement : sprḗ
{ 
    internal static readonly string TagName;

    public PresentationXmlElement(
     string prefix, string localName, string namespaceUri, XmlDocument document) : base(prefix, localName, namespaceUri, document) {
    }

    /// <summary>
    /// The attribute is looked up in the element's own NamespaceURI rather than the empty
    /// namespace.
    /// </summary>
    public int LookupIndex => GetIntAttribute(TextLineFormatCollection.b("", 5), this.NamespaceURI, 0);

    static PresentationXmlElement() {
        int x = 6;
        TagName = TextLineFormatCollection.b("", x);
    }
}
