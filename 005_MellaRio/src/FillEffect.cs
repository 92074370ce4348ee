/*
 * Holds one optional color for a fill effect and serializes it as the single child of a:fill in
 * XML, or as child tag 0 of the binary block. The attribute section is skipped when reading.
 */
using System.Xml;

internal class FillEffect : EffectBase
{
	private ColorChoice2 color;

	internal FillEffect()
	{
	}

	internal FillEffect(string name) : base(name)
	{
	}

	internal override string ToXmlString(string tagName)
	{
		xmlBuilder.Append('\u003c').Append(tagName).Append('\u003e');
		if (color != null)
		{
			xmlBuilder.Append(color.ToXml());
		}
		xmlBuilder.Append("</").Append(tagName).Append('\u003e');
		return xmlBuilder.ToString();
	}

	internal override void ReadXml(XmlNode node)
	{
		base.ReadXml(node);
		foreach (XmlNode childNode in node.ChildNodes)
		{
			color = ColorChoice2.FromXml(childNode);
		}
	}

	internal override void ReadBinary(PacketBuffer reader)
	{
		reader.SkipRead(4);
		reader.ReadByte();
		long num = reader.GetReadPosition() + reader.ReadInt32() + 4;
		reader.SkipRead(1);
		while (reader.ReadByte() != OfficeValueConverters.SecondaryByteLimit)
		{
		}
		// Bytes are read as child tags until the position reaches the block end computed from the
		// length field.
		while (reader.GetReadPosition() < num)
		{
			if (reader.ReadByte() == 0)
			{
				color = ColorChoice2.FromBinary(reader);
			}
		}
		reader.SeekRead(num);
	}

	internal override void WriteOpenXml(ref XmlWriter writer)
	{
		writer.WriteStartElement("a", "fill", OfficeValueConverters.ResolveNamespaceUri("a"));
		// IsSet is checked only here; ToXmlString writes any non-null color.
		if (color != null && color.IsSet)
		{
			color.WriteXml(ref writer);
		}
		writer.WriteEndElement();
	}

	internal override byte[] ToBinary()
	{
		buffer.BeginTaggedBlock(25);
		WriteChild(0, color);
		buffer.EndTaggedBlock();
		return buffer.GetTrimmedBuffer();
	}
}
