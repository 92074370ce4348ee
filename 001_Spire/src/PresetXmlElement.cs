/*
 * XmlElementNode subclass whose ᜂ override runs the base step first and then calls ᜇ with two
 * fixed strings.
 */
using System.Xml;

internal class PresetXmlElement : XmlElementNode
{
	public PresetXmlElement(string prefix, string localName, string namespaceUri, XmlDocument document) : base(prefix, localName, namespaceUri, document)
	{
	}

	internal override void ᜂ()
	{
		base.ᜂ();
		this.ᜇ("1", "3");
	}

	internal static readonly string DefaultValue = "1 1";
}
