/*
 * Models an a:softEdge effect with an optional blend preset and one optional FillProperties child.
 * It converts these among markup text, Open XML and a binary block tagged 10. The binary layout is
 * a marker, an optional tag-0 blend preset, a terminator, and then a child block introduced by a
 * zero byte.
 */
using System.Xml;

internal class SoftEdgeEffect2 : EffectBase
{
	internal FillProperties Children;
	internal BlendMode Blend;

	internal SoftEdgeEffect2()
	{
	}

	internal SoftEdgeEffect2(string elementName)
		: base(elementName)
	{
	}

	internal override string ToMarkup(string elementName)
	{
		markupBuilder.Append("<").Append(elementName);
		if (Blend != null)
		{
			markupBuilder.Append(" blend=\"").Append(Blend.PresetName).Append("\"");
		}
		markupBuilder.Append(">");
		if (Children != null)
		{
			markupBuilder.Append(Children.ToXmlString());
		}
		markupBuilder.Append("</").Append(elementName).Append(">");
		return markupBuilder.ToString();
	}

	internal override void ReadBinary(PacketBuffer buffer)
	{
		buffer.SkipRead(4L);
		buffer.ReadByte();
		long num = buffer.GetReadPosition() + buffer.ReadInt32() + 4;
		buffer.SkipRead(1L);
		byte tag;
		// The loop reads a preset byte after each tag 0. It stops at the terminator or at any
		// nonzero tag.
		while ((tag = buffer.ReadByte()) != OfficeValueConverters.SecondaryByteLimit && tag == 0)
		{
			Blend = new BlendMode();
			Blend.SetPreset(buffer.ReadNextByte());
		}
		// After the terminator, a zero byte introduces a FillProperties block. Any nonzero byte,
		// or reaching the end offset, ends the scan.
		while (buffer.GetReadPosition() < num)
		{
			if (buffer.ReadByte() != 0)
			{
				break;
			}
			Children = new FillProperties();
			Children.ReadBinary(buffer);
		}
		buffer.SeekRead(num);
	}

	internal override void WriteOpenXml(ref XmlWriter writer)
	{
		writer.WriteStartElement("a", "softEdge", OfficeValueConverters.ResolveNamespaceUri("a"));
		if (Blend != null)
		{
			writer.WriteAttributeString("blend", Blend.PresetName);
		}
		if (Children != null)
		{
			Children.WriteXml(ref writer);
		}
		writer.WriteEndElement();
	}

	internal override void ReadXml(XmlNode node)
	{
		base.ReadXml(node);
		foreach (XmlAttribute attribute in node.Attributes)
		{
			if ("blend" == attribute.LocalName)
			{
				Blend = new BlendMode().SetBlend(attribute.Value);
			}
		}
		// A new FillProperties is created for each child node, so Children ends up holding the
		// last one.
		foreach (XmlNode childNode in node.ChildNodes)
		{
			Children = new FillProperties();
			Children.LoadFromXml(childNode);
		}
	}

	internal override byte[] ToBytes()
	{
		packet.BeginTaggedBlock(10);
		packet.WriteByte(OfficeValueConverters.PrimaryByteLimit);
		// Tag 0 here matches the tag that ReadBinary checks for in its blend loop.
		WritePresetValue(0, Blend);
		packet.WriteByte(OfficeValueConverters.SecondaryByteLimit);
		WriteChildBlock(0, Children);
		packet.EndTaggedBlock();
		return packet.GetTrimmedBuffer();
	}
}
