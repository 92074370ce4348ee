/*
 * Models a path gradient: an optional path kind kept as a geometry preset and an optional fill
 * rectangle. XML reading takes the path attribute and a child named rect. Binary reading takes the
 * preset from attribute tag 0 and the rectangle from child tag 0, naming it a:fillToRect. ToBinary
 * writes only the preset, between the marker bytes.
 */
using System;
using System.Xml;

internal class PathGradient : ChartElement
{
	private FillRectElement fillRect;

	private GeometryKind pathKind;

	internal PathGradient()
	{
	}

	internal PathGradient(string name) : base(name)
	{
	}

	internal override string ToXmlString(string tagName)
	{
		xmlBuilder.Append('\u003c').Append(tagName);
		if (pathKind != null)
		{
			if (tagName.Contains("w14"))
			{
				xmlBuilder.Append(" w14:path=\"").Append(pathKind.PresetName).Append('\"');
			}
			else
			{
				xmlBuilder.Append(" path=\"").Append(pathKind.PresetName).Append('\"');
			}
		}
		xmlBuilder.Append('\u003e');
		if (fillRect != null)
		{
			// With a w14 tag name, both the path attribute and the rectangle take the w14 prefix.
			if (tagName.Contains("w14"))
			{
				fillRect.SetPrefix("w14");
			}
			xmlBuilder.Append(fillRect.ToXml());
		}
		xmlBuilder.Append("</").Append(tagName).Append('\u003e');
		return xmlBuilder.ToString();
	}

	internal override void ReadBinary(PacketBuffer reader)
	{
		// The reader must already sit on the length field, since no header bytes are skipped.
		long num = reader.GetReadPosition() + reader.ReadInt32() + 4;
		reader.SkipRead(1);
		byte b;
		while ((b = reader.ReadByte()) != OfficeValueConverters.SecondaryByteLimit)
		{
			// Any tag other than 0 ends the attribute loop at once and leaves the following bytes
			// to the child loop.
			if (b != 0)
			{
				break;
			}
			pathKind = new GeometryKind();
			// The preset is the single byte after tag 0.
			pathKind.SetPreset(reader.ReadByte());
		}
		while (reader.GetReadPosition() < num)
		{
			if (reader.ReadByte() == 0)
			{
				fillRect = new FillRectElement("a:fillToRect");
				fillRect.ReadBinary(reader);
			}
		}
		reader.SeekRead(num);
	}

	internal void WriteExtension(ref XmlWriter writer)
	{
		writer.WriteStartElement("w14", "path", OfficeValueConverters.ResolveNamespaceUri("w14"));
		if (pathKind != null)
		{
			writer.WriteAttributeString("w14:path", pathKind.PresetName);
		}
		if (fillRect != null)
		{
			fillRect.WriteXml(ref writer);
		}
		writer.WriteEndElement();
	}

	internal override void ReadXml(XmlNode node)
	{
		base.ReadXml(node);
		foreach (XmlAttribute attribute in node.Attributes)
		{
			if (attribute.LocalName == "path")
			{
				pathKind = new GeometryKind().SetGeometry(attribute.Value);
			}
		}
		foreach (XmlNode childNode in node.ChildNodes)
		{
			if (childNode.LocalName == "rect")
			{
				fillRect = new FillRectElement("a:rect");
				fillRect.ReadXml(childNode);
			}
		}
	}

	internal override byte[] ToBinary()
	{
		buffer.WriteByte(OfficeValueConverters.PrimaryByteLimit);
		WritePresetValue(0, pathKind);
		buffer.WriteByte(OfficeValueConverters.SecondaryByteLimit);
		return buffer.GetTrimmedBuffer();
	}
}
