/*
 * Holds one chart part element and round-trips it; the element's tag must be one of three accepted
 * names. ReadXml keeps two child elements as raw nodes and parses the layout and text-body
 * children into their own serializers. WriteXml re-emits whatever was read under a new element
 * with the same name. Children missing on read stay null and are skipped on write.
 */
using Spire.Presentation.Collections;

internal partial class ChartPartSerializer
{
	internal XmlElementNode ShapeElement;

	internal LayoutSerializerBase LayoutSerializer;

	internal DrawingTextLink TextBodyInfo;

	internal BlipFillData Extension;

	internal string Name;

	internal ChartPartSerializer(string name)
	{
		int num = 17;
		// A name outside the three accepted ones throws, so after construction Name is one of
		// them.
		if (name != TextLineFormatCollection.b("", num) && name != TextLineFormatCollection.b("", num) && name != TextLineFormatCollection.b("", num))
		{
			throw new MissingElementException();
		}
		Name = name;
	}

	internal void ReadXml(XmlElementNode node)
	{
		int num = 9;
		node = node.GetChild(Name, node.NamespaceURI);
		ShapeElement = node.GetChild(TextLineFormatCollection.b("", num), node.NamespaceURI);
		if (node.GetChild(LayoutSerializerBase.ElementName, node.NamespaceURI) != null)
		{
			LayoutSerializer = new LayoutSerializerBase();
			LayoutSerializer.ReadXml(node);
		}
		if (node.GetChild(DrawingTextLink.ElementName, node.NamespaceURI) != null)
		{
			TextBodyInfo = new DrawingTextLink();
			TextBodyInfo.ReadXml(node);
		}
		Extension = (BlipFillData)node.GetChild(TextLineFormatCollection.b("", num), node.NamespaceURI);
	}

	internal void WriteXml(XmlElementNode node)
	{
		node = node.AddChild(Name, node.NamespaceURI);
		if (TextBodyInfo != null)
		{
			TextBodyInfo.WriteXml(node);
		}
		if (Extension != null)
		{
			node.AppendChild(Extension);
		}
		if (LayoutSerializer != null)
		{
			LayoutSerializer.WriteXml(node);
		}
		if (ShapeElement != null)
		{
			node.AppendChild(ShapeElement);
		}
	}
}
