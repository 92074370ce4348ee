/*
 * Carries an optional integer alpha for an alpha-replace effect. It is written as attribute a on
 * an a:alphaRepl element or a hand-built string, or as tag 0 in the binary attribute section. A
 * missing or empty attribute leaves alpha null, and null suppresses the attribute on every output
 * path.
 */
using System.Xml;

internal class AlphaReplaceEffect : EffectBase
{
	private int? alpha;

	internal AlphaReplaceEffect()
	{
	}

	internal AlphaReplaceEffect(string name) : base(name)
	{
	}

	internal override string ToXmlString(string tagName)
	{
		xmlBuilder.Append('\u003c').Append(tagName);
		if (alpha.HasValue)
		{
			xmlBuilder.Append(" a=\"").Append(alpha.Value).Append('\"');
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
			// The name is compared in full, so a prefixed attribute does not match.
			if ("a" == name && !string.IsNullOrEmpty(value))
			{
				alpha = int.Parse(value);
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
		// Tag bytes are read until the SecondaryByteLimit marker, and only tag 0 is followed by a
		// value, a 32-bit integer.
		while ((b = reader.ReadByte()) != OfficeValueConverters.SecondaryByteLimit)
		{
			if (b == 0)
			{
				alpha = reader.ReadInt32();
			}
		}
		reader.SeekRead(num);
	}

	internal override void WriteOpenXml(ref XmlWriter writer)
	{
		writer.WriteStartElement("a", "alphaRepl", OfficeValueConverters.ResolveNamespaceUri("a"));
		if (alpha.HasValue)
		{
			writer.WriteAttributeString("a", alpha.Value.ToString());
		}
		writer.WriteEndElement();
	}

	internal override byte[] ToBinary()
	{
		buffer.BeginTaggedBlock(19);
		buffer.WriteByte(OfficeValueConverters.PrimaryByteLimit);
		WriteInt32Value(0, alpha);
		buffer.WriteByte(OfficeValueConverters.SecondaryByteLimit);
		buffer.EndTaggedBlock();
		return buffer.GetTrimmedBuffer();
	}
}
