/*
 * Holds the four edge values of a fill rectangle as strings and moves them between a binary
 * record, w14-prefixed XML written through XmlWriter, and an unprefixed XML string. Binary tags 0
 * to 3 stand for Left, Top, Right and Bottom in both WriteBinary and ReadBinary. Both text outputs
 * omit an edge whose value is null or empty.
 */
using System.Xml;

internal class FillRectElement : ChartElement
{
	internal string Top;

	internal string Bottom;

	internal string Left;

	internal string Right;

	internal FillRectElement()
	{
	}

	internal FillRectElement(string tagName)
		: base(tagName)
	{
	}

	internal override void ReadBinary(PacketBuffer reader)
	{
		// End lies at the length prefix's position plus the length plus the prefix's 4 bytes.
		long end = reader.GetReadPosition() + reader.ReadInt32() + 4;
		reader.SkipRead(1L);
		byte tag;
		while ((tag = reader.ReadByte()) != OfficeValueConverters.SecondaryByteLimit)
		{
			// Tags other than 0 to 3 consume only their tag byte; the SeekRead after the loop
			// still lands on the record end.
			switch (tag)
			{
			case 0:
				Left = reader.ReadSizedString();
				break;
			case 1:
				Top = reader.ReadSizedString();
				break;
			case 2:
				Right = reader.ReadSizedString();
				break;
			case 3:
				Bottom = reader.ReadSizedString();
				break;
			}
		}
		reader.SeekRead(end);
	}

	internal void WriteXml(ref XmlWriter writer)
	{
		writer.WriteStartElement("w14", elementName, OfficeValueConverters.ResolveNamespaceUri("w14"));
		if (!string.IsNullOrEmpty(Left))
		{
			writer.WriteAttributeString("w14:l", Left);
		}
		if (!string.IsNullOrEmpty(Top))
		{
			writer.WriteAttributeString("w14:t", Top);
		}
		if (!string.IsNullOrEmpty(Right))
		{
			writer.WriteAttributeString("w14:r", Right);
		}
		if (!string.IsNullOrEmpty(Bottom))
		{
			writer.WriteAttributeString("w14:b", Bottom);
		}
		writer.WriteEndElement();
	}

	internal override string ToXmlString(string tagName)
	{
		xmlBuilder.Append("<").Append(tagName);
		if (!string.IsNullOrEmpty(Left))
		{
			xmlBuilder.Append(" l=\"").Append(Left).Append("\"");
		}
		if (!string.IsNullOrEmpty(Top))
		{
			xmlBuilder.Append(" t=\"").Append(Top).Append("\"");
		}
		if (!string.IsNullOrEmpty(Right))
		{
			xmlBuilder.Append(" r=\"").Append(Right).Append("\"");
		}
		if (!string.IsNullOrEmpty(Bottom))
		{
			xmlBuilder.Append(" b=\"").Append(Bottom).Append("\"");
		}
		xmlBuilder.Append("/>");
		return xmlBuilder.ToString();
	}

	internal override void ReadXml(XmlNode node)
	{
		base.ReadXml(node);
		// Attributes match by local name, so a prefixed w14:l reads the same as l; others are
		// ignored.
		foreach (XmlAttribute attribute in node.Attributes)
		{
			string localName = attribute.LocalName;
			if (!(localName == "t"))
			{
				if (!(localName == "l"))
				{
					if (!(localName == "r"))
					{
						if (localName == "b")
						{
							Bottom = attribute.Value;
						}
					}
					else
					{
						Right = attribute.Value;
					}
				}
				else
				{
					Left = attribute.Value;
				}
			}
			else
			{
				Top = attribute.Value;
			}
		}
	}

	internal override byte[] WriteBinary()
	{
		// ReadBinary skips this leading marker byte and stops its loop at the SecondaryByteLimit
		// one.
		packetBuffer.WriteByte(OfficeValueConverters.PrimaryByteLimit);
		packetBuffer.WriteOptionalTaggedUnicode(0, Left);
		packetBuffer.WriteOptionalTaggedUnicode(1, Top);
		packetBuffer.WriteOptionalTaggedUnicode(2, Right);
		packetBuffer.WriteOptionalTaggedUnicode(3, Bottom);
		packetBuffer.WriteByte(OfficeValueConverters.SecondaryByteLimit);
		return packetBuffer.GetTrimmedBuffer();
	}
}
