/*
 * Element node type whose static EmptyValue field is set to the empty string.
 */
using System.Xml;

internal class BlankElement : ElementNode
{
	internal static readonly string EmptyValue;

	public BlankElement(string prefix, string localName, string namespaceURI, XmlDocument doc)
		: base(prefix, localName, namespaceURI, doc)
	{
	}

	static BlankElement()
	{
		EmptyValue = string.Empty;
	}
}
