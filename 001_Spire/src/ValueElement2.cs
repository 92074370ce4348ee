/*
 * Reads and writes one enum-valued attribute on a named child node, using a four-name map that the
 * static constructor builds once.
 */
using Spire.Presentation.Collections;

internal class ValueElement2
{
	internal spr᩹ elementValue;
	internal static string elementName;
	internal static readonly StringIndexMap qualifiedName;

	internal void ReadXml(XmlElementNode node)
	{
		node = node.ᜀ(elementName, node.NamespaceURI);
		// Passes 3 as the last argument and casts the result to spr᩹.
		elementValue = (spr᩹)node.ᜀ(
			qualifiedName, TextLineFormatCollection.b("", 7), "", 3);
	}

	internal void WriteXml(XmlElementNode node)
	{
		// Creates the child node and stores the value as an integer.
		node = node.ᜇ(elementName, node.NamespaceURI);
		node.ᜁ(
			qualifiedName, TextLineFormatCollection.b("", 12), "", (int)elementValue);
	}

	static ValueElement2()
	{
		elementName = TextLineFormatCollection.b("", 16);
		string[] names = new string[] {
			TextLineFormatCollection.b("", 16),
			TextLineFormatCollection.b("", 16),
			TextLineFormatCollection.b("", 16),
			TextLineFormatCollection.b("", 16),
		};
		qualifiedName = new StringIndexMap(names);
	}
}
