/*
 * Models a pattern fill made of a preset pattern plus foreground and background colors. In binary,
 * an attribute section (preset field 0) ends at SecondaryByteLimit, and color records follow up to
 * EndOffset, with record 0 holding the foreground and record 1 the background. Serialize writes
 * block tag 5 from the fields. EncodeElement builds the same record tags from an XmlElement's prst
 * attribute and its fgClr and bgClr children. LoadFromXml reads the same names back into the
 * fields.
 */
using System.Xml;

internal class PatternFill : ChartElement
{
	internal PatternStyle Pattern;

	internal ColorChoice2 ForegroundColor;

	internal ColorChoice2 BackgroundColor;

	/// <summary>
	/// Absolute position where the color records end; it must be set before ReadBinary runs.
	/// </summary>
	internal long EndOffset { get; set; }

	internal PatternFill()
	{
	}

	internal PatternFill(long endOffset, string prefix, string elementName)
		: this()
	{
		EndOffset = endOffset;
		Prefix = prefix;
		ElementName = elementName;
	}

	internal override void ReadBinary(PacketBuffer reader)
	{
		byte tag;
		while ((tag = reader.ReadByte()) != OfficeValueConverters.SecondaryByteLimit)
		{
			// Tag bytes other than 0 are passed over one byte at a time.
			if (tag == 0)
			{
				Pattern = new PatternStyle();
				Pattern.SetPreset(reader.ReadByte());
			}
		}
		while (reader.GetReadPosition() < EndOffset)
		{
			switch (reader.ReadByte())
			{
			case 1:
				BackgroundColor = ColorChoice2.ReadFrom(reader);
				break;
			case 0:
				ForegroundColor = ColorChoice2.ReadFrom(reader);
				break;
			default:
				reader.SkipPrefixedBlock();
				break;
			}
		}
	}

	internal void WriteXml(ref XmlWriter writer)
	{
		// The element's prefix and namespace come from Prefix, not from a fixed w14.
		writer.WriteStartElement(Prefix, "pattFill", OfficeValueConverters.ResolveNamespaceUri(Prefix));
		if (Pattern != null)
		{
			writer.WriteAttributeString("prst", Pattern.PresetName);
		}
		if (ForegroundColor != null && ForegroundColor.IsSet)
		{
			// The colors are given an empty writer prefix before they are written.
			ForegroundColor.SetWriterPrefix("");
			ForegroundColor.WriteXml(ref writer);
		}
		if (BackgroundColor != null && BackgroundColor.IsSet)
		{
			BackgroundColor.SetWriterPrefix("");
			BackgroundColor.WriteXml(ref writer);
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
	}

	internal override byte[] Serialize()
	{
		buffer.BeginTaggedBlock(5);
		buffer.WriteByte(OfficeValueConverters.PrimaryByteLimit);
		WritePreset(0, Pattern);
		buffer.WriteByte(OfficeValueConverters.SecondaryByteLimit);
		WriteChild(0, ForegroundColor);
		WriteChild(1, BackgroundColor);
		buffer.EndTaggedBlock();
		return buffer.GetTrimmedBuffer();
	}

	internal void EncodeElement(ref PacketBuffer packet, XmlElement element)
	{
		packet.BeginTaggedBlock(5);
		packet.WriteByte(OfficeValueConverters.PrimaryByteLimit);
		foreach (XmlAttribute attribute in element.Attributes)
		{
			if (attribute.LocalName == "prst")
			{
				packet.WriteByte(0);
				packet.WriteByte(OfficeValueConverters.ParsePatternFill(attribute.Value));
			}
		}
		packet.WriteByte(OfficeValueConverters.SecondaryByteLimit);
		foreach (XmlNode child in element.ChildNodes)
		{
			switch (child.LocalName)
			{
			case "fgClr":
				EncodeChild(0, (XmlElement)child, EncodeForeground, packet);
				break;
			case "bgClr":
				EncodeChild(1, (XmlElement)child, EncodeBackground, packet);
				break;
			}
		}
		packet.EndTaggedBlock();
	}

	/// <summary>
	/// Both helpers write the color the same way; the record tag passed to EncodeChild tells
	/// foreground from background.
	/// </summary>
	internal void EncodeForeground(ref PacketBuffer packet, XmlElement element)
	{
		FillProperties.WriteColorChildren(ref packet, element);
	}

	internal void EncodeBackground(ref PacketBuffer packet, XmlElement element)
	{
		FillProperties.WriteColorChildren(ref packet, element);
	}

	internal override string ToXmlString(string tagName)
	{
		// For w14 tags, the colors are given the w14 prefix before their XML is built.
		if (tagName.Contains("w14"))
		{
			ForegroundColor?.ApplyPrefix("w14");
			BackgroundColor?.ApplyPrefix("w14");
		}
		builder.Append("<").Append(tagName);
		// Pattern must be non-null here, unlike in WriteXml, which checks for null.
		builder.Append(" prst=\"").Append(Pattern.PresetName).Append("\">");
		if (ForegroundColor != null)
		{
			// The fgClr and bgClr wrappers always use the "a" prefix, whatever tagName is.
			builder.Append("<a:fgClr>");
			builder.Append(ForegroundColor.GetXml());
			builder.Append("</a:fgClr>");
		}
		if (BackgroundColor != null)
		{
			builder.Append("<a:bgClr>");
			builder.Append(BackgroundColor.GetXml());
			builder.Append("</a:bgClr>");
		}
		builder.Append("</").Append(tagName).Append(">");
		return builder.ToString();
	}

	internal override void LoadFromXml(XmlNode node)
	{
		base.LoadFromXml(node);
		foreach (XmlAttribute attribute in node.Attributes)
		{
			if (attribute.LocalName == "prst")
			{
				Pattern = new PatternStyle();
				Pattern.PresetName = attribute.Value;
			}
		}
		foreach (XmlNode child in node.ChildNodes)
		{
			switch (child.LocalName)
			{
			case "fgClr":
				// Only the first child node of fgClr or bgClr is read as the color.
				ForegroundColor = ColorChoice2.FromXml(child.ChildNodes[0]);
				break;
			case "bgClr":
				BackgroundColor = ColorChoice2.FromXml(child.ChildNodes[0]);
				break;
			}
		}
	}
}
