/*
 * An element that adds only a static TagName, set once by the static constructor. Its constructor
 * passes all four arguments straight to the base.
 */
using System.Xml;
using Spire.Presentation.Collections;

internal class TagElement : XmlElementBase
{
    internal static readonly string TagName;

    public TagElement(string prefix, string localName, string namespaceUri, XmlDocument document)
        : base(prefix, localName, namespaceUri, document)
    {
    }

    static TagElement()
    {
        TagName = TextLineFormatCollection.b("", 9);
    }
}
