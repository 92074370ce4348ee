/*
 * Holds one color for a solid fill and carries it between XML, an XML string, a tagged binary
 * block with tag 3 and a w14 XmlWriter. Serialize writes the color as field 0. EncodeElement nests
 * the element's color children in a block 0 inside block 3.
 */
using System.Xml;

internal class SolidFill : ChartElement
{
	internal ColorChoice2 Color;

	internal long EndOffset { get; set; }

	internal SolidFill()
	{
	}

	internal SolidFill(long endOffset, string prefix, string elementName)
	{
		EndOffset = endOffset;
		Prefix = prefix;
		ElementName = elementName;
	}

	internal override void ReadBinary(PacketBuffer reader)
	{
		// Skips the color record's tag byte before the color itself.
		reader.SkipRead(1L);
		Color = ColorChoice2.ReadFrom(reader);
	}

	internal void WriteXml(ref XmlWriter writer)
	{
		writer.WriteStartElement("w14", "solidFill", OfficeValueConverters.ResolveNamespaceUri("w14"));
		if (Color != null && Color.IsSet)
		{
			Color.WriteXml(ref writer);
		}
		writer.WriteEndElement();
	}

	internal override byte[] Serialize()
	{
		buffer.BeginTaggedBlock(3);
		WriteColor(0, Color);
		buffer.EndTaggedBlock();
		return buffer.GetTrimmedBuffer();
	}

	internal void EncodeElement(ref PacketBuffer packet, XmlElement element)
	{
		packet.BeginTaggedBlock(3);
		packet.BeginTaggedBlock(0);
		FillProperties.WriteColorChildren(ref packet, element);
		packet.EndTaggedBlock();
		packet.EndTaggedBlock();
	}

	internal override string ToXmlString(string tagName)
	{
		// Color must be non-null here; WriteXml, by contrast, checks it.
		if (tagName.Contains("w14"))
		{
			Color.ApplyPrefix("w14");
		}
		builder.Append("<").Append(tagName).Append(">");
		builder.Append(Color.GetXml());
		builder.Append("</").Append(tagName).Append(">");
		return builder.ToString();
	}

	internal override void LoadFromXml(XmlNode node)
	{
		base.LoadFromXml(node);
		XmlNodeList childNodes = node.ChildNodes;
		foreach (XmlNode child in childNodes)
		{
			Color = ColorChoice2.FromXml(child);
			// The break keeps only the first child node; with no children, Color is left
			// unchanged.
			break;
		}
	}
}
