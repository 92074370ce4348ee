/*
 * Models a blend effect: an optional blend mode kept as a preset and an optional nested container.
 * XML reading matches the blend attribute and the cont child by local name. Binary reading takes
 * the mode from tag 0 in the attribute section and a container from tag 0 among the children.
 * ToBinary writes only the mode, between the two marker bytes.
 */
using System.Xml;

internal class BlendEffect : EffectBase
{
	private NamedTypedElement container;

	private BlendMode blendMode;

	internal BlendEffect()
	{
	}

	internal BlendEffect(string name) : base(name)
	{
	}

	internal override string ToXmlString(string tagName)
	{
		xmlBuilder.Append('\u003c').Append(tagName);
		if (blendMode != null)
		{
			xmlBuilder.Append(" blend=\"").Append(blendMode.PresetName).Append('\"');
		}
		xmlBuilder.Append('\u003e');
		if (container != null)
		{
			xmlBuilder.Append(container.ToXml());
		}
		xmlBuilder.Append("</").Append(tagName).Append('\u003e');
		return xmlBuilder.ToString();
	}

	internal override void ReadXml(XmlNode node)
	{
		base.ReadXml(node);
		foreach (XmlAttribute attribute in node.Attributes)
		{
			if (attribute.LocalName == "blend")
			{
				blendMode = new BlendMode().SetBlend(attribute.Value);
			}
		}
		foreach (XmlNode childNode in node.ChildNodes)
		{
			if (childNode.LocalName == "cont")
			{
				// Both read paths name the container a:cont.
				container = new NamedTypedElement("a:cont");
				container.ReadXml(childNode);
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
				blendMode = new BlendMode();
				// The preset is the one byte read right after the tag.
				blendMode.SetPreset(reader.ReadNextByte());
			}
		}
		// Container children follow the marker and run until the computed block end; other tags
		// are passed over byte by byte.
		while (reader.GetReadPosition() < num)
		{
			if (reader.ReadByte() == 0)
			{
				container = new NamedTypedElement("a:cont");
				container.ReadBinaryBody(ref reader);
			}
		}
		reader.SeekRead(num);
	}

	internal override void WriteOpenXml(ref XmlWriter writer)
	{
		writer.WriteStartElement("a", "blend", OfficeValueConverters.ResolveNamespaceUri("a"));
		if (blendMode != null)
		{
			// The attribute must come before the child element, because XmlWriter accepts
			// attributes only while the start tag is still open.
			writer.WriteAttributeString("blend", blendMode.PresetName);
		}
		if (container != null)
		{
			container.WriteOpenXml(ref writer);
		}
		writer.WriteEndElement();
	}

	internal override byte[] ToBinary()
	{
		buffer.BeginTaggedBlock(30);
		buffer.WriteByte(OfficeValueConverters.PrimaryByteLimit);
		WritePresetValue(0, blendMode);
		buffer.WriteByte(OfficeValueConverters.SecondaryByteLimit);
		buffer.EndTaggedBlock();
		return buffer.GetTrimmedBuffer();
	}
}
