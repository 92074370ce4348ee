/*
 * Element node whose Document gives its owner as an XmlPresetRegistry, or null otherwise.
 */
using System.Xml;

internal class PartElement : ElementNode
{
	internal XmlPresetRegistry Document
	{
		get
		{
			return base.OwnerDocument as XmlPresetRegistry;
		}
	}

	public PartElement(string prefix, string localName, string namespaceURI, XmlDocument doc)
		: base(prefix, localName, namespaceURI, doc)
	{
	}
}
