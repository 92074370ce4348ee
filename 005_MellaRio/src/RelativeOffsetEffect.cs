/*
 * Holds optional tx and ty offsets for an a:relOff effect and moves them among XML attributes,
 * markup text and a tagged binary block. The loaders fill whichever values are present, and each
 * writer emits only non-null values. In binary, tag 0 carries tx and tag 1 carries ty.
 */
using System.Xml;

internal class RelativeOffsetEffect : EffectBase
{
	private int? offsetX;

	private int? offsetY;

	internal RelativeOffsetEffect()
	{
	}

	internal RelativeOffsetEffect(string elementName)
		: base(elementName)
	{
	}

	internal override string ToMarkup(string elementName)
	{
		markupBuilder.Append("<").Append(elementName);
		if (offsetX.HasValue)
		{
			markupBuilder.Append(" tx=\"").Append(offsetX.Value).Append("\"");
		}
		if (offsetY.HasValue)
		{
			markupBuilder.Append(" ty=\"").Append(offsetY.Value).Append("\"");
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
			case "tx":
				// int.Parse throws FormatException on non-integer text. Attributes other than tx
				// and ty are ignored.
				offsetX = int.Parse(attribute.Value);
				break;
			case "ty":
				offsetY = int.Parse(attribute.Value);
				break;
			}
		}
	}

	internal override void ReadBinary(PacketBuffer buffer)
	{
		buffer.SkipRead(4L);
		buffer.ReadByte();
		// The end offset is the position before the length, plus the length, plus 4 for the length
		// field. For example, 40 + 10 + 4 = 54.
		long num = buffer.GetReadPosition() + buffer.ReadInt32() + 4;
		// Steps over the PrimaryByteLimit marker that ToBytes places before the tagged values.
		buffer.SkipRead(1L);
		byte tag;
		// Each tag is followed by an Int32, and the loop ends at the SecondaryByteLimit byte.
		while ((tag = buffer.ReadByte()) != OfficeValueConverters.SecondaryByteLimit)
		{
			switch (tag)
			{
			case 0:
				offsetX = buffer.ReadInt32();
				break;
			case 1:
				offsetY = buffer.ReadInt32();
				break;
			}
		}
		// Repositions to the computed end of this block.
		buffer.SeekRead(num);
	}

	internal override void WriteOpenXml(ref XmlWriter writer)
	{
		int value = 0;
		writer.WriteStartElement("a", "relOff", OfficeValueConverters.ResolveNamespaceUri("a"));
		if (offsetX.HasValue)
		{
			XmlWriter obj = writer;
			string name = "tx";
			value = offsetX.Value;
			obj.WriteAttributeString(name, value.ToString());
		}
		if (offsetY.HasValue)
		{
			XmlWriter obj2 = writer;
			string name2 = "ty";
			value = offsetY.Value;
			obj2.WriteAttributeString(name2, value.ToString());
		}
		writer.WriteEndElement();
	}

	internal override byte[] ToBytes()
	{
		packet.BeginTaggedBlock(14);
		// ReadBinary parses exactly this sequence: the marker, the tagged ints, then the
		// terminator.
		packet.WriteByte(OfficeValueConverters.PrimaryByteLimit);
		WriteOptionalInt(0, offsetX);
		WriteOptionalInt(1, offsetY);
		packet.WriteByte(OfficeValueConverters.SecondaryByteLimit);
		packet.EndTaggedBlock();
		return packet.GetTrimmedBuffer();
	}
}
