/*
 * Stores an optional radius for an alpha-outset effect as a long and serializes it as the rad
 * attribute in XML string, XmlWriter and binary form, omitting it when unset. ReadXml skips an
 * empty rad value and lets long.Parse throw on text that is not a whole number.
 */
using System.Xml;

internal class AlphaOutsetEffect : EffectBase
{
	private long? radius;

	internal AlphaOutsetEffect()
	{
	}

	internal AlphaOutsetEffect(string name) : base(name)
	{
	}

	internal override string ToXmlString(string tagName)
	{
		xmlBuilder.Append('\u003c').Append(tagName);
		if (radius.HasValue)
		{
			xmlBuilder.Append(" rad=\"").Append(radius.Value).Append('\"');
		}
		xmlBuilder.Append("/>");
		return xmlBuilder.ToString();
	}

	internal override void ReadXml(XmlNode node)
	{
		base.ReadXml(node);
		foreach (XmlAttribute attribute in node.Attributes)
		{
			string name = attribute.Name;
			string value = attribute.Value;
			if ("rad" == name && !string.IsNullOrEmpty(value))
			{
				radius = long.Parse(value);
			}
		}
	}

	internal override void ReadBinary(PacketBuffer reader)
	{
		reader.SkipRead(4);
		reader.ReadByte();
		long num = reader.GetReadPosition() + reader.ReadInt32() + 4;
		reader.SkipRead(1);
		byte b;
		while ((b = reader.ReadByte()) != OfficeValueConverters.SecondaryByteLimit)
		{
			if (b == 0)
			{
				// The value is read as an unsigned 32-bit integer and widened to long, so it is
				// never negative on this path.
				radius = reader.ReadUInt32();
			}
		}
		reader.SeekRead(num);
	}

	internal override void WriteOpenXml(ref XmlWriter writer)
	{
		writer.WriteStartElement("a", "alphaOutset", OfficeValueConverters.ResolveNamespaceUri("a"));
		if (radius.HasValue)
		{
			writer.WriteAttributeString("rad", radius.Value.ToString());
		}
		writer.WriteEndElement();
	}

	internal override byte[] ToBinary()
	{
		buffer.BeginTaggedBlock(20);
		buffer.WriteByte(OfficeValueConverters.PrimaryByteLimit);
		// The nullable radius goes to WriteInt64Value as is, tagged 0 between the two marker
		// bytes.
		WriteInt64Value(0, radius);
		buffer.WriteByte(OfficeValueConverters.SecondaryByteLimit);
		buffer.EndTaggedBlock();
		return buffer.GetTrimmedBuffer();
	}
}
