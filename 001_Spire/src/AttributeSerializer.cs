/*
 * Reads and writes a single on/off setting as a child element named by AttributeName. The text of
 * that element's one attribute maps to the two AttributeMode values.
 */
using Spire.Presentation.Collections;

internal partial class AttributeSerializer
{
	internal static string AttributeName;

	internal AttributeMode Mode;

	internal void ReadXml(XmlElementNode node)
	{
		int num = 4;
		node = node.GetChild(AttributeName, node.NamespaceURI);
		string value = node.GetAttribute(TextLineFormatCollection.b("", num), "", TextLineFormatCollection.b("", num));
		// Any attribute text other than the one compared string yields Off, so exactly one value
		// maps to On.
		Mode = (value == TextLineFormatCollection.b("", num)) ? AttributeMode.On : AttributeMode.Off;
	}

	internal void WriteXml(XmlElementNode node)
	{
		int num = 13;
		node = node.AddChild(AttributeName, node.NamespaceURI);
		string value = (Mode == AttributeMode.On) ? TextLineFormatCollection.b("", num) : TextLineFormatCollection.b("", num);
		node.SetAttribute(TextLineFormatCollection.b("", num), value);
	}

	static AttributeSerializer()
	{
		int num = 8;
		AttributeName = TextLineFormatCollection.b("", num);
	}
}
