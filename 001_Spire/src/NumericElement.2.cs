/*
 * Reads and writes one enum-valued attribute on a named child node, using a three-name map that
 * the static constructor builds once.
 */
using Spire.Presentation.Collections;

internal class NumericElement
{
	internal ValueRecord elementValue;
	internal static string elementName;
	internal static readonly StringIndexMap qualifiedName;

	internal void ReadXml(XmlElementNode node)
	{
		// Reads the attribute through the name map and casts the integer result to ValueRecord.
		node = node.ᜀ(elementName, node.NamespaceURI);
		elementValue = (ValueRecord)node.ᜀ(
			qualifiedName, TextLineFormatCollection.b("", 1), "", 0);
	}

	internal void WriteXml(XmlElementNode node)
	{
		// Creates the child node and writes the enum value as an integer.
		node = node.ᜇ(elementName, node.NamespaceURI);
		node.ᜁ(
			qualifiedName, TextLineFormatCollection.b("", 19), "",
			(int)elementValue);
	}

	static NumericElement()
	{
		elementName = TextLineFormatCollection.b("", 16);
		string[] names = new string[] {
			TextLineFormatCollection.b("", 16),
			TextLineFormatCollection.b("", 16),
			TextLineFormatCollection.b("", 16),
		};
		qualifiedName = new StringIndexMap(names);
	}
}
