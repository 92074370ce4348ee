/*
 * Holds an optional integer amount for an alphaModFix effect and carries it between an XML
 * attribute, a tagged binary block, an XML string and an XmlWriter. LoadFromXml fills Amount from
 * "amt". Serialize writes it as optional field 0 inside block tag 21. ReadBinary steps through
 * that block and then seeks to its end, using the block's length prefix.
 */
using System.Xml;

internal class AlphaModFixEffect : EffectBase
{
	internal int? Amount;

	internal AlphaModFixEffect()
	{
	}

	internal AlphaModFixEffect(string name)
		: base(name)
	{
	}

	internal override void LoadFromXml(XmlNode node)
	{
		base.LoadFromXml(node);
		foreach (XmlAttribute attribute in node.Attributes)
		{
			string value = attribute.Value;
			// A missing or empty "amt" leaves Amount null, so ToXmlString and WriteOpenXml then
			// omit it; non-numeric text makes int.Parse throw.
			if ("amt" == attribute.Name && !string.IsNullOrEmpty(value))
			{
				Amount = int.Parse(value);
			}
		}
	}

	internal override byte[] Serialize()
	{
		buffer.BeginTaggedBlock(21);
		buffer.WriteByte(OfficeValueConverters.PrimaryByteLimit);
		WriteOptionalInt32(0, Amount);
		buffer.WriteByte(OfficeValueConverters.PrimaryByteLimit);
		buffer.EndTaggedBlock();
		return buffer.GetTrimmedBuffer();
	}

	internal override string ToXmlString(string tagName)
	{
		builder.Append("<").Append(tagName);
		if (Amount.HasValue)
		{
			builder.Append(" amt=\"").Append(Amount.Value).Append("\"");
		}
		builder.Append("/>");
		return builder.ToString();
	}

	internal override void ReadBinary(PacketBuffer reader)
	{
		reader.SkipRead(4L);
		reader.ReadByte();
		// The position is taken before the 4-byte length is read, so end is the first byte after
		// the payload: at position 10 with length 6, end is 10 + 6 + 4 = 20.
		long end = reader.GetReadPosition() + reader.ReadInt32() + 4;
		reader.SkipRead(1L);
		byte tag;
		// Only field tag 0 consumes a 4-byte value; any other tag ends the loop, and SeekRead(end)
		// then puts the reader after the block.
		while ((tag = reader.ReadByte()) != OfficeValueConverters.SecondaryByteLimit && tag == 0)
		{
			reader.ReadInt32();
		}
		reader.SeekRead(end);
	}

	internal override void WriteOpenXml(ref XmlWriter writer)
	{
		// With no Amount, no alphaModFix element is written at all.
		if (Amount.HasValue)
		{
			writer.WriteStartElement("a", "alphaModFix", OfficeValueConverters.ResolveNamespaceUri("a"));
			writer.WriteAttributeString("amt", Amount.Value.ToString());
			writer.WriteEndElement();
		}
	}
}
