/*
 * Element node that, for one fixed local name, adds itself to the owning XmlValueWriter's hyf list
 * on construction.
 */
using System.Xml;

internal class XmlTimingNode : ElementNode
{
	internal static readonly string[] TagNames;

	public XmlTimingNode(string prefix, string localName, string namespaceUri, XmlDocument document)
		: base(prefix, localName, namespaceUri, document)
	{
		if (localName == __(8))
		{
			((XmlValueWriter)document).hyf.Add(this);
		}
	}

	static XmlTimingNode()
	{
		TagNames = new string[1] { __(2) };
	}
}
