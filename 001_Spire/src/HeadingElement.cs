/*
 * Wraps a presentation XML element and exposes its "cx" attribute, in the element's own namespace,
 * as the read-write Heading string.
 */
using System.Xml;

internal class HeadingElement : PresentationXmlElement2
{
    internal static readonly string[] KnownNames;

    public HeadingElement(string prefix, string localName, string namespaceUri, XmlDocument document) : base(prefix, localName, namespaceUri, document)
    {
    }

    public string Heading
    {
        get
        {
            return this.GetAttribute("cx", this.NamespaceURI);
        }
        set
        {
            this.SetAttribute("cx", this.NamespaceURI, value);
        }
    }

    /// <summary>
    /// Runs once before first use and fills KnownNames with this element's attribute names.
    /// </summary>
    static HeadingElement()
    {
        KnownNames = new[] {"cx", "cy", "cy"};
    }
}
