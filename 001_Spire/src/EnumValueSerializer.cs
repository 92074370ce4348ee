/// <summary>
/// Moves a TextAlignmentType2 to and from an attribute on the child element named
/// AlignmentElementName, carried as an int through the three names in AlignmentNames. Reading casts
/// the int result back to the enum and passes 0 next to the names.
/// </summary>
internal class EnumValueSerializer
{
	internal TextAlignmentType2 AlignmentValue;

	internal static string AlignmentElementName;

	internal static readonly AttributeNameSet AlignmentNames;

	internal void ReadAlignment(XmlElementNode node)
	{
		int num = 18;
		node = node.dck(AlignmentElementName, node.NamespaceURI);
		AlignmentValue = (TextAlignmentType2)(int)node.dck(AlignmentNames, Spire.Presentation.Collections.TextLineFormatCollection.b("", num), "", 0);
	}

	internal void WriteAlignment(XmlElementNode node)
	{
		int num = 8;
		// Writing goes through dcl where reading uses dck, then stores the alignment as its
		// underlying int.
		node = node.dcl(AlignmentElementName, node.NamespaceURI);
		node.dcl(AlignmentNames, Spire.Presentation.Collections.TextLineFormatCollection.b("", num), "", (int)AlignmentValue);
	}

	static EnumValueSerializer()
	{
		int num = 3;
		AlignmentElementName = Spire.Presentation.Collections.TextLineFormatCollection.b("", num);
		AlignmentNames = new AttributeNameSet(new string[3]
		{
			Spire.Presentation.Collections.TextLineFormatCollection.b("", num),
			Spire.Presentation.Collections.TextLineFormatCollection.b("", num),
			Spire.Presentation.Collections.TextLineFormatCollection.b("", num)
		});
	}
}
