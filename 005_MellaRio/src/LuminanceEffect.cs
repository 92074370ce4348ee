/*
 * Keeps optional brightness and contrast integers for an a:lum effect and converts them among XML
 * attributes, markup text and a tagged binary block. The readers set only the fields they find,
 * and the writers skip any field that is null. In binary, tag 0 carries brightness and tag 1
 * carries contrast.
 */
using System.Xml;

internal class LuminanceEffect : EffectBase
{
	private int? brightness;

	private int? contrast;

	internal LuminanceEffect()
	{
	}

	internal LuminanceEffect(string elementName)
		: base(elementName)
	{
	}

	internal override string ToMarkup(string elementName)
	{
		markupBuilder.Append("<").Append(elementName);
		if (brightness.HasValue)
		{
			markupBuilder.Append(" bright=\"").Append(brightness.Value).Append("\"");
		}
		if (contrast.HasValue)
		{
			markupBuilder.Append(" contrast=\"").Append(contrast.Value).Append("\"");
		}
		markupBuilder.Append("/>");
		return markupBuilder.ToString();
	}

	internal override void ReadXml(XmlNode node)
	{
		base.ReadXml(node);
		foreach (XmlAttribute attribute in node.Attributes)
		{
			switch (attribute.LocalName)
			{
			case "bright":
				// int.Parse throws FormatException on non-integer text. Attributes other than
				// bright and contrast are ignored.
				brightness = int.Parse(attribute.Value);
				break;
			case "contrast":
				contrast = int.Parse(attribute.Value);
				break;
			}
		}
	}

	internal override void ReadBinary(PacketBuffer buffer)
	{
		buffer.SkipRead(4L);
		buffer.ReadByte();
		// The +4 covers the Int32 length field, since the position is read first. For example, 10
		// + 14 + 4 = 28.
		long num = buffer.GetReadPosition() + buffer.ReadInt32() + 4;
		// Skips the PrimaryByteLimit marker written by ToBytes.
		buffer.SkipRead(1L);
		byte tag;
		// Reads tag and value pairs until the SecondaryByteLimit terminator.
		while ((tag = buffer.ReadByte()) != OfficeValueConverters.SecondaryByteLimit)
		{
			switch (tag)
			{
			case 0:
				brightness = buffer.ReadInt32();
				break;
			case 1:
				contrast = buffer.ReadInt32();
				break;
			}
		}
		// Seeks to the block end so the stream is positioned after this effect.
		buffer.SeekRead(num);
	}

	internal override void WriteOpenXml(ref XmlWriter writer)
	{
		int value = 0;
		writer.WriteStartElement("a", "lum", OfficeValueConverters.ResolveNamespaceUri("a"));
		if (brightness.HasValue)
		{
			XmlWriter obj = writer;
			string name = "bright";
			value = brightness.Value;
			obj.WriteAttributeString(name, value.ToString());
		}
		if (contrast.HasValue)
		{
			XmlWriter obj2 = writer;
			string name2 = "contrast";
			value = contrast.Value;
			obj2.WriteAttributeString(name2, value.ToString());
		}
		writer.WriteEndElement();
	}

	internal override byte[] ToBytes()
	{
		packet.BeginTaggedBlock(15);
		// The marker, the tagged ints and the terminator must stay in the order that ReadBinary
		// consumes them.
		packet.WriteByte(OfficeValueConverters.PrimaryByteLimit);
		WriteOptionalInt(0, brightness);
		WriteOptionalInt(1, contrast);
		packet.WriteByte(OfficeValueConverters.SecondaryByteLimit);
		packet.EndTaggedBlock();
		return packet.GetTrimmedBuffer();
	}
}
