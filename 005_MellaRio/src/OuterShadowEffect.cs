/*
 * Holds the colors of an outer shadow (outerShdw) effect and carries them between XML, an XML
 * string, a tagged binary block with tag 3 and an XmlWriter. LoadFromXml turns every child node
 * into a color. ReadBinary and WriteOpenXml keep or write only colors whose IsSet is true.
 */
using System.Collections.Generic;
using System.Xml;

internal class OuterShadowEffect : EffectBase
{
	internal List<ColorChoice2> Colors;

	internal OuterShadowEffect()
	{
	}

	internal OuterShadowEffect(string name)
		: base(name)
	{
	}

	internal override void LoadFromXml(XmlNode node)
	{
		base.LoadFromXml(node);
		XmlNodeList childNodes = node.ChildNodes;
		// Each load replaces the list, so colors from an earlier load are not kept.
		Colors = new List<ColorChoice2>();
		foreach (XmlNode child in childNodes)
		{
			ColorChoice2 color = ColorChoice2.FromXml(child);
			Colors.Add(color);
		}
	}

	internal override string ToXmlString(string tagName)
	{
		builder.Append("<").Append(tagName).Append(">");
		if (Colors != null)
		{
			foreach (ColorChoice2 color in Colors)
			{
				builder.Append(color.GetXml());
			}
		}
		builder.Append("</").Append(tagName).Append(">");
		return builder.ToString();
	}

	internal override void ReadBinary(PacketBuffer reader)
	{
		reader.SkipRead(4L);
		reader.ReadByte();
		// end is computed from the length prefix, so SeekRead(end) lands after the block however
		// much the colors consumed.
		long end = reader.GetReadPosition() + reader.ReadInt32() + 4;
		long count = reader.ReadUInt32();
		for (int i = 0; i < count; i++)
		{
			reader.SkipRead(1L);
			ColorChoice2 color = ColorChoice2.ReadFrom(reader);
			// Unset colors are dropped, and Colors stays null when none are set.
			if (color != null && color.IsSet)
			{
				if (Colors == null)
				{
					Colors = new List<ColorChoice2>();
				}
				Colors.Add(color);
			}
		}
		reader.SeekRead(end);
	}

	internal override void WriteOpenXml(ref XmlWriter writer)
	{
		writer.WriteStartElement("a", "outerShdw", OfficeValueConverters.ResolveNamespaceUri("a"));
		// An empty or null list still yields an empty outerShdw element.
		if (Colors != null && Colors.Count > 0)
		{
			foreach (ColorChoice2 color in Colors)
			{
				if (color.IsSet)
				{
					color.WriteXml(ref writer);
				}
			}
		}
		writer.WriteEndElement();
	}

	internal override byte[] Serialize()
	{
		buffer.BeginTaggedBlock(3);
		if (Colors != null)
		{
			buffer.WriteInt32(Colors.Count);
			WriteList(0, Colors);
			buffer.EndTaggedBlock();
		}
		return buffer.GetTrimmedBuffer();
	}
}
