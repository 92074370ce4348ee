/*
 * Defines an XML element node type that passes its name parts and owning document unchanged to the
 * base constructor, and holds one static string.
 */
using System.Drawing.Text;
using System.Xml;

internal class XmlPresentationPart : ElementNode
{
    internal static readonly string ResourceString;

    public XmlPresentationPart(string prefix, string localName, string namespaceUri, System.Xml.XmlDocument document) : base(prefix, localName, namespaceUri, document)
    {
    }

    /// <summary>
    /// Runs once before the type is first used, so ResourceString is set before any code reads it.
    /// </summary>
    static XmlPresentationPart()
    {
        ResourceString = Spire.Presentation.Collections.TextLineFormatCollection.b("", 19);
    }
}
