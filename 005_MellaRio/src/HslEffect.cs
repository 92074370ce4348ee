/*
 * Stores optional hue, saturation and luminance integers for an a:hsl effect and carries them
 * between XML attributes, markup text and a tagged binary block. ReadXml or ReadBinary fill the
 * fields, and ToMarkup, WriteOpenXml and ToBytes emit only the fields that have a value. In the
 * binary form, tag 0 is hue, tag 1 is luminance and tag 2 is saturation, in both directions.
 */
using System.Xml;

internal class HslEffect : EffectBase
{
	/// <summary>
	/// A null value means the attribute or binary entry is absent, and it is left out on output.
	/// </summary>
	private int? hue;

	private int? luminance;

	private int? saturation;

	internal HslEffect()
	{
	}

	internal HslEffect(string elementName)
		: base(elementName)
	{
	}

	internal override string ToMarkup(string elementName)
	{
		markupBuilder.Append("<").Append(elementName);
		if (hue.HasValue)
		{
			markupBuilder.Append(" hue=\"").Append(hue.Value).Append("\"");
		}
		if (saturation.HasValue)
		{
			markupBuilder.Append(" sat=\"").Append(saturation.Value).Append("\"");
		}
		if (luminance.HasValue)
		{
			markupBuilder.Append(" lum=\"").Append(luminance.Value).Append("\"");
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
			case "hue":
				// int.Parse throws FormatException on non-integer text. Attributes other than hue,
				// sat and lum are ignored.
				hue = int.Parse(attribute.Value);
				break;
			case "sat":
				saturation = int.Parse(attribute.Value);
				break;
			case "lum":
				luminance = int.Parse(attribute.Value);
				break;
			}
		}
	}

	internal override void ReadBinary(PacketBuffer buffer)
	{
		buffer.SkipRead(4L);
		buffer.ReadByte();
		// The end of the block is the position before the length, plus the length, plus 4 for the
		// length field. For example, 20 + 12 + 4 = 36.
		long num = buffer.GetReadPosition() + buffer.ReadInt32() + 4;
		// Steps over the marker byte that ToBytes writes as PrimaryByteLimit.
		buffer.SkipRead(1L);
		byte tag;
		// Each tag byte is followed by an Int32 value. The loop stops at the SecondaryByteLimit
		// terminator.
		while ((tag = buffer.ReadByte()) != OfficeValueConverters.SecondaryByteLimit)
		{
			switch (tag)
			{
			case 0:
				hue = buffer.ReadInt32();
				break;
			case 1:
				luminance = buffer.ReadInt32();
				break;
			case 2:
				saturation = buffer.ReadInt32();
				break;
			}
		}
		// Moves to the computed end, so the caller resumes after this block whatever was left
		// unread.
		buffer.SeekRead(num);
	}

	internal override void WriteOpenXml(ref XmlWriter writer)
	{
		int value = 0;
		// Attributes are written in the order hue, lum, sat, which differs from ToMarkup's hue,
		// sat, lum.
		writer.WriteStartElement("a", "hsl", OfficeValueConverters.ResolveNamespaceUri("a"));
		if (hue.HasValue)
		{
			XmlWriter obj = writer;
			string name = "hue";
			value = hue.Value;
			obj.WriteAttributeString(name, value.ToString());
		}
		if (luminance.HasValue)
		{
			XmlWriter obj2 = writer;
			string name2 = "lum";
			value = luminance.Value;
			obj2.WriteAttributeString(name2, value.ToString());
		}
		if (saturation.HasValue)
		{
			XmlWriter obj3 = writer;
			string name3 = "sat";
			value = saturation.Value;
			obj3.WriteAttributeString(name3, value.ToString());
		}
		writer.WriteEndElement();
	}

	internal override byte[] ToBytes()
	{
		packet.BeginTaggedBlock(16);
		// The layout is a PrimaryByteLimit marker, then tagged optional ints, then a
		// SecondaryByteLimit terminator. ReadBinary expects exactly this layout.
		packet.WriteByte(OfficeValueConverters.PrimaryByteLimit);
		WriteOptionalInt(0, hue);
		WriteOptionalInt(1, luminance);
		WriteOptionalInt(2, saturation);
		packet.WriteByte(OfficeValueConverters.SecondaryByteLimit);
		packet.EndTaggedBlock();
		return packet.GetTrimmedBuffer();
	}
}
