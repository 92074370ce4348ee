internal partial class IntValueSerializer
{
	/// <summary>
	/// Starts at 150, the same number that ReadSpacing and WriteSpacing pass next to the attribute
	/// name.
	/// </summary>
	internal int Spacing = 150;

	internal static string ElementName;

	internal void ReadSpacing(XmlElementNode node)
	{
		int num = 0;
		// node is replaced by its ElementName child, so the attribute is read from that child, not
		// from the element passed in.
		node = node.dck(ElementName, node.NamespaceURI);
		Spacing = node.dck(Spire.Presentation.Collections.TextLineFormatCollection.b("", num), "", 150);
	}

	internal void WriteSpacing(XmlElementNode node)
	{
		int num = 12;
		node = node.dcl(ElementName, node.NamespaceURI);
		node.dck(Spire.Presentation.Collections.TextLineFormatCollection.b("", num), "", Spacing, 150);
	}

	static IntValueSerializer()
	{
		int num = 8;
		ElementName = Spire.Presentation.Collections.TextLineFormatCollection.b("", num);
	}
}
