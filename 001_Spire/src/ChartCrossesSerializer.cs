/*
 * Moves a ChartCrossesType to and from an attribute on the child element named CrossesElementName,
 * carried as an int through the three names in CrossesNames. Reading casts the int result back to
 * the enum and passes 2 next to the names; writing casts the enum to int.
 */
using Spire.Presentation.Charts;

internal class ChartCrossesSerializer
{
	internal ChartCrossesType CrossesValue;

	internal static string CrossesElementName;

	internal static readonly AttributeNameSet CrossesNames;

	internal void ReadCrosses(XmlElementNode node)
	{
		int num = 9;
		node = node.dck(CrossesElementName, node.NamespaceURI);
		CrossesValue = (ChartCrossesType)(int)node.dck(CrossesNames, Spire.Presentation.Collections.TextLineFormatCollection.b("", num), "", 2);
	}

	internal void WriteCrosses(XmlElementNode node)
	{
		int num = 16;
		node = node.dcl(CrossesElementName, node.NamespaceURI);
		node.dcl(CrossesNames, Spire.Presentation.Collections.TextLineFormatCollection.b("", num), "", (int)CrossesValue);
	}

	static ChartCrossesSerializer()
	{
		int num = 11;
		CrossesElementName = Spire.Presentation.Collections.TextLineFormatCollection.b("", num);
		// The static constructor sets both statics before any instance method can run, so reads
		// and writes always find the element name and the three-name set filled in.
		CrossesNames = new AttributeNameSet(new string[3]
		{
			Spire.Presentation.Collections.TextLineFormatCollection.b("", num),
			Spire.Presentation.Collections.TextLineFormatCollection.b("", num),
			Spire.Presentation.Collections.TextLineFormatCollection.b("", num)
		});
	}
}
