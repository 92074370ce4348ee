/*
 * An XML element type whose static TagName is decoded once, so ThemeColorsPart can register and
 * fetch it by name.
 */
using System.Xml;
using Spire.Presentation.Collections;

internal class NamedXmlElement : ISlideCore {
    internal static readonly string TagName;

    public NamedXmlElement(string prefix, string localName, string namespaceUri, XmlDocument document) : base(prefix, localName, namespaceUri, document) {
    }

    static NamedXmlElement() {
        TagName = TextLineFormatCollection.b("\u7066\u7D13\u7D13\u7D62\u7802", 15);
    }
}
