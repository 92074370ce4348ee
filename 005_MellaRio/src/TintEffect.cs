/*
 * Stores optional amount and hue integers for an a:tint effect and moves them among XML
 * attributes, markup text and a tagged binary block. The readers set only what they find, and the
 * writers output only non-null values. In binary, tag 0 carries amount and tag 1 carries hue.
 */
using System.Xml;

internal class TintEffect : EffectBase
{
	private int? amount;

	private int? hue;

	internal TintEffect()
	{
	}

	internal TintEffect(string elementName)
		: base(elementName)
	{
	}

	internal override string ToMarkup(string elementName)
	{
		markupBuilder.Append("<").Append(elementName);
		if (amount.HasValue)
		{
			markupBuilder.Append(" amt=\"").Append(amount.Value).Append("\"");
		}
		if (hue.HasValue)
		{
			markupBuilder.Append(" hue=\"").Append(hue.Value).Append("\"");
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
			case "amt":
				// int.Parse throws FormatException on non-integer text. Attributes other than amt
				// and hue are ignored.
				amount = int.Parse(attribute.Value);
				break;
			case "hue":
				hue = int.Parse(attribute.Value);
				break;
			}
		}
	}

	internal override void ReadBinary(PacketBuffer buffer)
	{
		buffer.SkipRead(4L);
		buffer.ReadByte();
		// The +4 adds the length field's own size, because the position is taken before ReadInt32.
		// For example, 8 + 6 + 4 = 18.
		long num = buffer.GetReadPosition() + buffer.ReadInt32() + 4;
		// Skips the PrimaryByteLimit marker.
		buffer.SkipRead(1L);
		byte tag;
		while ((tag = buffer.ReadByte()) != OfficeValueConverters.SecondaryByteLimit)
		{
			switch (tag)
			{
			case 0:
				amount = buffer.ReadInt32();
				break;
			case 1:
				hue = buffer.ReadInt32();
				break;
			}
		}
		// Seeks to the end of the block regardless of what the loop consumed.
		buffer.SeekRead(num);
	}

	internal override void WriteOpenXml(ref XmlWriter writer)
	{
		int value = 0;
		writer.WriteStartElement("a", "tint", OfficeValueConverters.ResolveNamespaceUri("a"));
		// Hue is written before amt here, while ToMarkup writes amt first.
		if (hue.HasValue)
		{
			XmlWriter obj = writer;
			string name = "hue";
			value = hue.Value;
			obj.WriteAttributeString(name, value.ToString());
		}
		if (amount.HasValue)
		{
			XmlWriter obj2 = writer;
			string name2 = "amt";
			value = amount.Value;
			obj2.WriteAttributeString(name2, value.ToString());
		}
		writer.WriteEndElement();
	}

	internal override byte[] ToBytes()
	{
		packet.BeginTaggedBlock(13);
		// The marker, the tags 0 and 1 and the terminator follow the order that ReadBinary
		// expects.
		packet.WriteByte(OfficeValueConverters.PrimaryByteLimit);
		WriteOptionalInt(0, amount);
		WriteOptionalInt(1, hue);
		packet.WriteByte(OfficeValueConverters.SecondaryByteLimit);
		packet.EndTaggedBlock();
		return packet.GetTrimmedBuffer();
	}
}
