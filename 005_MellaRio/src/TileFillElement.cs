/*
 * Holds tile fill settings: alignment, flip mode, and two scale and two offset integers, each
 * absent when null. WriteBinary and ReadBinary use tags 0 to 3 for sx, sy, tx and ty as 32-bit
 * integers, and tags 4 and 5 for the alignment and flip ids as single bytes. The XML forms use the
 * attributes algn, flip, sx, sy, tx and ty, and WriteXml omits any field that is null.
 */
using System.Xml;

internal class TileFillElement : ChartElement
{
	private AlignmentKind alignment;

	private AxisMode flipMode;

	private int? scaleX;

	private int? scaleY;

	private int? offsetX;

	private int? offsetY;

	internal override byte[] WriteBinary()
	{
		packetBuffer.WriteByte(OfficeValueConverters.PrimaryByteLimit);
		packetBuffer.WriteOptionalInt(0, scaleX);
		packetBuffer.WriteOptionalInt(1, scaleY);
		packetBuffer.WriteOptionalInt(2, offsetX);
		packetBuffer.WriteOptionalInt(3, offsetY);
		WritePresetProperty(4, alignment);
		WritePresetProperty(5, flipMode);
		packetBuffer.WriteByte(OfficeValueConverters.SecondaryByteLimit);
		return packetBuffer.GetTrimmedBuffer();
	}

	internal override void ReadBinary(PacketBuffer reader)
	{
		long end = reader.GetReadPosition() + reader.ReadInt32() + 4;
		reader.SkipRead(1L);
		byte tag;
		while ((tag = reader.ReadByte()) != OfficeValueConverters.SecondaryByteLimit)
		{
			// Unknown tags consume only their tag byte; SeekRead then realigns to the record end.
			switch (tag)
			{
			case 0:
				scaleX = reader.ReadInt32();
				break;
			case 1:
				scaleY = reader.ReadInt32();
				break;
			case 2:
				offsetX = reader.ReadInt32();
				break;
			case 3:
				offsetY = reader.ReadInt32();
				break;
			case 4:
				alignment = new AlignmentKind();
				// Alignment and flip become fresh objects set from a one-byte id, replacing any
				// earlier value.
				alignment.SetPreset(reader.ReadByte());
				break;
			case 5:
				flipMode = new AxisMode();
				flipMode.SetPreset(reader.ReadByte());
				break;
			}
		}
		reader.SeekRead(end);
	}

	internal void WriteXml(ref XmlWriter writer)
	{
		// Attribute order here is algn, flip, sx, sy, tx, ty, unlike WriteBinary, which writes
		// scales and offsets before alignment and flip.
		writer.WriteStartElement("a", "tile", OfficeValueConverters.ResolveNamespaceUri("a"));
		if (alignment != null)
		{
			writer.WriteAttributeString("algn", alignment.PresetName);
		}
		if (flipMode != null)
		{
			writer.WriteAttributeString("flip", flipMode.PresetName);
		}
		if (scaleX.HasValue)
		{
			writer.WriteAttributeString("sx", scaleX.Value.ToString());
		}
		if (scaleY.HasValue)
		{
			writer.WriteAttributeString("sy", scaleY.Value.ToString());
		}
		if (offsetX.HasValue)
		{
			writer.WriteAttributeString("tx", offsetX.Value.ToString());
		}
		if (offsetY.HasValue)
		{
			writer.WriteAttributeString("ty", offsetY.Value.ToString());
		}
		writer.WriteEndElement();
	}

	internal override void ReadXml(XmlNode node)
	{
		base.ReadXml(node);
		foreach (XmlAttribute attribute in node.Attributes)
		{
			string localName = attribute.LocalName;
			// Attributes match by local name; the flip text is stored as given, while algn goes
			// through SetAlignment.
			if (!(localName == "algn"))
			{
				if (!(localName == "flip"))
				{
					if (!(localName == "sx"))
					{
						if (!(localName == "sy"))
						{
							if (!(localName == "tx"))
							{
								if (localName == "ty")
								{
									offsetY = int.Parse(attribute.Value);
								}
							}
							else
							{
								offsetX = int.Parse(attribute.Value);
							}
						}
						else
						{
							scaleY = int.Parse(attribute.Value);
						}
					}
					else
					{
						// int.Parse throws FormatException for text that is not an integer, such
						// as "50%", and OverflowException outside the Int32 range.
						scaleX = int.Parse(attribute.Value);
					}
				}
				else
				{
					flipMode = new AxisMode();
					flipMode.PresetName = attribute.Value;
				}
			}
			else
			{
				alignment = new AlignmentKind().SetAlignment(attribute.Value);
			}
		}
	}

	internal override string ToXmlString(string tagName)
	{
		xmlBuilder.Append("<").Append(tagName);
		base.AppendPresetAttribute("algn", alignment);
		base.AppendPresetAttribute("flip", flipMode);
		base.AppendIntAttribute("sx", scaleX);
		base.AppendIntAttribute("sy", scaleY);
		base.AppendIntAttribute("tx", offsetX);
		base.AppendIntAttribute("ty", offsetY);
		xmlBuilder.Append("/>");
		return xmlBuilder.ToString();
	}
}
