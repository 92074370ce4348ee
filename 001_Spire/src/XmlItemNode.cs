/*
 * Adds nothing to ElementNode; its constructor forwards all four arguments to the base.
 */
using System.Xml;

internal class XmlItemNode : ElementNode
{
    public XmlItemNode(string prefix, string localName, string namespaceUri, XmlDocument document) : base(prefix, localName, namespaceUri, document)
    {
    }
}
