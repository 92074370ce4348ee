/*
 * Holds the optional angle and rotate-with-shape flag of a linear gradient and converts them
 * between XML attributes and a binary attribute section with tags 0 and 1. The string form
 * prefixes both attributes with w14 when the tag name contains w14, and WriteExtension always
 * emits a w14:lin element. The element has no children, so every output is an empty element.
 */
using System.Xml;

internal class LinearGradient : ChartElement
{
	private int? angle;

	private bool? rotateWithShape;

	internal LinearGradient()
	{
	}

	internal LinearGradient(string name) : base(name)
	{
	}

	internal override string ToXmlString(string tagName)
	{
		xmlBuilder.Append('\u003c').Append(tagName);
		if (angle.HasValue)
		{
			if (tagName.Contains("w14"))
			{
				xmlBuilder.Append(" w14:ang=\"").Append(angle.Value).Append('\"');
			}
			else
			{
				xmlBuilder.Append(" ang=\"").Append(angle.Value).Append('\"');
			}
		}
		if (rotateWithShape.HasValue)
		{
			if (tagName.Contains("w14"))
			{
				xmlBuilder.Append(" w14:rotWithShape=\"").Append(rotateWithShape.Value).Append('\"');
			}
			else
			{
				xmlBuilder.Append(" rotWithShape=\"").Append(rotateWithShape.Value).Append('\"');
			}
		}
		xmlBuilder.Append("/>");
		return xmlBuilder.ToString();
	}

	internal override void ReadBinary(PacketBuffer reader)
	{
		// Unlike the effect classes, no header bytes are skipped first, so the reader must already
		// sit on the four-byte length.
		long num = reader.GetReadPosition() + reader.ReadInt32() + 4;
		reader.SkipRead(1);
		byte b;
		// Tag 0 carries a 32-bit angle and tag 1 a boolean; other tags are passed over.
		while ((b = reader.ReadByte()) != OfficeValueConverters.SecondaryByteLimit)
		{
			if (b == 0)
			{
				angle = reader.ReadInt32();
			}
			else if (1 == b)
			{
				rotateWithShape = reader.ReadBool();
			}
		}
		reader.SeekRead(num);
	}

	internal void WriteExtension(ref XmlWriter writer)
	{
		writer.WriteStartElement("w14", "lin", OfficeValueConverters.ResolveNamespaceUri("w14"));
		if (angle.HasValue)
		{
			writer.WriteAttributeString("w14:ang", angle.Value.ToString());
		}
		if (rotateWithShape.HasValue)
		{
			writer.WriteAttributeString("w14:scaled", rotateWithShape.Value.ToString());
		}
		writer.WriteEndElement();
	}

	internal override void ReadXml(XmlNode node)
	{
		base.ReadXml(node);
		foreach (XmlAttribute attribute in node.Attributes)
		{
			string localName = attribute.LocalName;
			if (!(localName == "ang"))
			{
				if (localName == "rotWithShape")
				{
					rotateWithShape = ParseBool(attribute.Value);
				}
			}
			else
			{
				// int.Parse throws on a non-numeric or out-of-range angle.
				angle = int.Parse(attribute.Value);
			}
		}
	}

	internal override byte[] ToBinary()
	{
		buffer.WriteByte(OfficeValueConverters.PrimaryByteLimit);
		WriteInt32Value(0, angle);
		WriteBoolValue(1, rotateWithShape);
		buffer.WriteByte(OfficeValueConverters.SecondaryByteLimit);
		return buffer.GetTrimmedBuffer();
	}
}
