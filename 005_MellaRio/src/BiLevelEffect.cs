/*
 * Holds an optional integer threshold for a bi-level effect and converts it between XML and the
 * tagged binary block, using thresh as the attribute and tag 0 in binary. When the threshold is
 * unset, ToXmlString adds no element, while WriteOpenXml still writes an empty a:biLevel.
 */
using System.Xml;

internal class BiLevelEffect : EffectBase
{
	private int? threshold;

	internal BiLevelEffect()
	{
	}

	internal BiLevelEffect(string name) : base(name)
	{
	}

	internal override string ToXmlString(string tagName)
	{
		// With the threshold null, the builder is returned without anything appended.
		if (threshold.HasValue)
		{
			xmlBuilder.Append('\u003c').Append(tagName);
			xmlBuilder.Append(" thresh=\"").Append(threshold.Value).Append('\"');
			xmlBuilder.Append("/>");
		}
		return xmlBuilder.ToString();
	}

	internal override void ReadXml(XmlNode node)
	{
		base.ReadXml(node);
		foreach (XmlAttribute attribute in node.Attributes)
		{
			string name = attribute.Name;
			string value = attribute.Value;
			if ("thresh" == name && !string.IsNullOrEmpty(value))
			{
				threshold = int.Parse(value);
			}
		}
	}

	internal override void ReadBinary(PacketBuffer reader)
	{
		reader.SkipRead(4);
		reader.ReadByte();
		// The block end is the position before the length, plus the length, plus the four bytes of
		// the length field.
		long num = reader.GetReadPosition() + reader.ReadInt32() + 4;
		reader.SkipRead(1);
		byte b;
		while ((b = reader.ReadByte()) != OfficeValueConverters.SecondaryByteLimit)
		{
			if (b == 0)
			{
				threshold = reader.ReadInt32();
			}
		}
		reader.SeekRead(num);
	}

	internal override void WriteOpenXml(ref XmlWriter writer)
	{
		writer.WriteStartElement("a", "biLevel", OfficeValueConverters.ResolveNamespaceUri("a"));
		if (threshold.HasValue)
		{
			writer.WriteAttributeString("thresh", threshold.Value.ToString());
		}
		writer.WriteEndElement();
	}

	internal override byte[] ToBinary()
	{
		buffer.BeginTaggedBlock(23);
		buffer.WriteByte(OfficeValueConverters.PrimaryByteLimit);
		WriteInt32Value(0, threshold);
		buffer.WriteByte(OfficeValueConverters.SecondaryByteLimit);
		buffer.EndTaggedBlock();
		return buffer.GetTrimmedBuffer();
	}
}
