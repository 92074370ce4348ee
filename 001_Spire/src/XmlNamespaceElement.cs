/*
 * An XML element type with a static NamespaceTag, which ThemeColorsPart registers. It extends
 * WriteNamespaceAttribute and fetches a NamespaceNode child keyed by its NamespaceURI.
 */
using System.Xml;
using Spire.Presentation.Collections;

internal class XmlNamespaceElement : XmlElementNode {
    internal static readonly string NamespaceTag;

    static XmlNamespaceElement() {
        int length = 3;

        NamespaceTag = TextLineFormatCollection.b("\u7500\u7A6C\u7C79\u7C5B\u74A6\u786D\u785C\u7948\u71B3\u7C53\u7C57\u7C49\u7C6B\u7151", length);
    }

    public XmlNamespaceElement(string prefix, string localName, string namespaceUri, XmlDocument document) : base(prefix, localName, namespaceUri, document) {
    }

    internal override void WriteNamespaceAttribute() {
        // The base output comes first. Then a decoded name and this element's NamespaceURI go to
        // the inherited ᜇ.
        base.WriteNamespaceAttribute();

        string ns;
        int length = 19;
        ns = this.NamespaceURI;
        this.ᜇ(TextLineFormatCollection.b("\u750B\u71B3\u7900\u717D\u71BA\u71BA\u717F\u7D62\u7802\u7B48\u7C69\u7C57\u7139\u7375\u71E3\u7D6F\u6282\u7446\u7451\u7150\u7525\u6DF9\u7A56\u6DE7\u764C\u734D\u7B83\u7C7D\u7B50\u7D5F\u6864", length), ns);
    }

    internal NamespaceNode NamespaceNode() {
        int length = 10;

        // The cast throws if the lookup returns another type, while null passes through.
        return (NamespaceNode)this.ᜀ(TextLineFormatCollection.b("\u750B\u71B3\u7900\u717D\u71BA\u71BA\u717F\u7D62\u7802\u721B\u5643", length), this.NamespaceURI);
    }
}
