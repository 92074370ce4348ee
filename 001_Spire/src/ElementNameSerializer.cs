/// <summary>
/// Reads and writes an element whose name is chosen at construction from a small allowed set. Known
/// children are kept as sub-serializers, and two other children are kept as raw nodes. Reading
/// finds each part by name. Writing rebuilds the element and emits the parts in a fixed order,
/// skipping any that are null.
/// </summary>
internal class ElementNameSerializer
{
	internal ElementNode ParagraphElement;
	internal ChartPartSerializer ParagraphWriter;
	internal ColorModeSettings RawNode;
	internal IntValueElement StrokeColor;
	internal string ElementName;

	internal ElementNameSerializer(string name)
	{
		if (name != "" && name != "" && name != "")
		{
			throw new ValidationException();
		}
		ElementName = name;
	}

	internal void ReadElement(ElementNode node)
	{
		node = node.GetChild(ElementName, node.NamespaceURI);
		ParagraphElement = node.GetChild("", node.NamespaceURI);
		if (node.GetChild(ChartPartSerializer.ChartPartName, node.NamespaceURI) != null)
		{
			ParagraphWriter = new ChartPartSerializer();
			ParagraphWriter.ReadContent(node);
		}
		if (node.GetChild(IntValueElement.PageIndexName, node.NamespaceURI) != null)
		{
			StrokeColor = new IntValueElement();
			StrokeColor.ReadPageIndex(node);
		}
		RawNode = (ColorModeSettings)(object)node.GetChild("", node.NamespaceURI);
	}

	/// <summary>
	/// The order of children on output is fixed here and does not depend on the order in which they
	/// were read.
	/// </summary>
	internal void WriteElement(ElementNode node)
	{
		node = node.AddChild(ElementName, node.NamespaceURI);
		if (StrokeColor != null)
		{
			StrokeColor.WritePageIndex(node);
		}
		if (RawNode != null)
		{
			node.AppendChild(RawNode);
		}
		if (ParagraphWriter != null)
		{
			ParagraphWriter.WriteContent(node);
		}
		if (ParagraphElement != null)
		{
			node.AppendChild(ParagraphElement);
		}
	}
}
