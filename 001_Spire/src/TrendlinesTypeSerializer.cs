/*
 * Moves a TrendlinesType to and from an attribute on the child element named ElementName, carried
 * as an int through the six names in TypeNames. Reading casts the int result to the enum and
 * passes 1 next to the names; writing casts the enum back to int.
 */
using Spire.Presentation.Charts;

internal class TrendlinesTypeSerializer
{
	internal TrendlinesType Trendline;

	internal static string ElementName;

	internal static readonly AttributeNameSet TypeNames;

	internal void ReadValue(XmlElementNode node)
	{
		int num = 9;
		node = node.dck(ElementName, node.NamespaceURI);
		Trendline = (TrendlinesType)(int)node.dck(TypeNames, Spire.Presentation.Collections.TextLineFormatCollection.b("", num), "", 1);
	}

	internal void WriteValue(XmlElementNode node)
	{
		int num = 10;
		node = node.dcl(ElementName, node.NamespaceURI);
		node.dcl(TypeNames, Spire.Presentation.Collections.TextLineFormatCollection.b("", num), "", (int)Trendline);
	}

	static TrendlinesTypeSerializer()
	{
		int num = 1;
		ElementName = Spire.Presentation.Collections.TextLineFormatCollection.b("", num);
		// All six names are set once in the static constructor, before any read or write can use
		// TypeNames.
		TypeNames = new AttributeNameSet(new string[6]
		{
			Spire.Presentation.Collections.TextLineFormatCollection.b("", num),
			Spire.Presentation.Collections.TextLineFormatCollection.b("", num),
			Spire.Presentation.Collections.TextLineFormatCollection.b("", num),
			Spire.Presentation.Collections.TextLineFormatCollection.b("", num),
			Spire.Presentation.Collections.TextLineFormatCollection.b("", num),
			Spire.Presentation.Collections.TextLineFormatCollection.b("", num)
		});
	}
}
