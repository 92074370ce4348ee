internal partial class ShapeSerializer
{
	internal ParagraphPropertiesSerializer CharacterProperties;

	internal XmlElementNode ChildNode;

	internal static string ContainerName;

	/// <summary>
	/// CharacterProperties is built only when a child named ParagraphPropertiesSerializer.frj
	/// exists, so a null field marks that part as absent and WriteContent then skips it.
	/// </summary>
	internal void ReadContent(XmlElementNode node)
	{
		int num = 4;
		node = node.dck(ContainerName, node.NamespaceURI);
		if (node.dck(ParagraphPropertiesSerializer.frj, node.NamespaceURI) != null)
		{
			CharacterProperties = new ParagraphPropertiesSerializer();
			CharacterProperties.frk(node);
		}
		ChildNode = node.dck(Spire.Presentation.Collections.TextLineFormatCollection.b("", num), node.NamespaceURI);
	}

	internal void WriteContent(XmlElementNode node)
	{
		node = node.dcl(ContainerName, node.NamespaceURI);
		if (CharacterProperties != null)
		{
			CharacterProperties.frl(node);
		}
		if (ChildNode != null)
		{
			// The other child is kept as the raw node found while reading and is appended
			// unchanged after the properties.
			node.AppendChild(ChildNode);
		}
	}

	static ShapeSerializer()
	{
		int num = 13;
		ContainerName = Spire.Presentation.Collections.TextLineFormatCollection.b("", num);
	}
}
