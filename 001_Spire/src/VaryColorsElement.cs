/*
 * Round-trips a vary-colors flag as one boolean attribute on a child element named
 * VaryColorsElementName. Enabled starts as true, and ReadXml passes true as the read default.
 */
using Spire.Presentation.Collections;

internal class VaryColorsElement
{
	internal static string VaryColorsElementName;

	internal bool Enabled = true;

	internal void ReadXml(XmlElementNode node)
	{
		int num = 12;
		node = node.GetChild(VaryColorsElementName, node.NamespaceURI);
		Enabled = node.GetAttribute(TextLineFormatCollection.b("", num), "", true);
	}

	internal void WriteXml(XmlElementNode node)
	{
		int num = 18;
		node = node.AddChild(VaryColorsElementName, node.NamespaceURI);
		node.SetAttribute(TextLineFormatCollection.b("", num), "", Enabled);
	}

	static VaryColorsElement()
	{
		int num = 5;
		VaryColorsElementName = TextLineFormatCollection.b("", num);
	}
}
