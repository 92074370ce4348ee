/*
 * Holds one extension entry made of a uri attribute and the text of an Any child. ReadFromXml
 * fills the two strings, ToXmlString rebuilds the element from them in the shared Builder, and
 * WriteBinary emits them under their own element ids.
 */
using System.Security;
using System.Xml;

class AnyExtension : ChartElement
{
    internal string AnyContent = null;
    internal string Uri = null;
    internal AnyExtension() : base() { }

    internal override byte[] WriteBinary()
    {
        // The content is written first and the uri second.
        WriteString(ElementIds.AnyExtensionContent, AnyContent);
        WriteString(ElementIds.AnyExtensionUri, Uri);
        return Writer.ToArray();
    }

    internal override void ReadFromXml(XmlNode node)
    {
        base.ReadFromXml(node);
        foreach (XmlAttribute attribute in node.Attributes) {
            if (attribute.LocalName == "uri") {
                this.Uri = attribute.Value;
            }
        }

        foreach (XmlNode child in node.ChildNodes) {
            if (child.LocalName == "Any") {
                // InnerText flattens any markup under Any into plain text. A later Any child
                // replaces an earlier one.
                this.AnyContent = child.InnerText;
            }
        }
    }

    internal override string ToXmlString(string tagName)
    {
        Builder.Append("<");
        Builder.Append(tagName);

        // An empty uri is dropped, so "" and null give the same opening tag.
        if (!string.IsNullOrEmpty(this.Uri)) {
            Builder.Append(" uri=\"");
            Builder.Append(SecurityElement.Escape(this.Uri));
            Builder.Append("\"");
        }

        Builder.Append(">");

        if (!string.IsNullOrEmpty(this.AnyContent)) {
            // Text with a space or a newline, such as "a b", gets xml:space="preserve". A single
            // word such as "abc" uses the plain tag.
            if (-1 == this.AnyContent.IndexOf(' ') && -1 == this.AnyContent.IndexOf('\n')) {
                Builder.Append("<c:Any>");
            } else {
                Builder.Append("<c:Any xml:space=\"preserve\">");
            }

            Builder.Append(SecurityElement.Escape(this.AnyContent));
            Builder.Append("</c:Any>");
        }

        Builder.Append("</");
        Builder.Append(tagName);
        Builder.Append(">");
        return Builder.ToString();
    }
}
