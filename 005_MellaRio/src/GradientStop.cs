/*
 * Represents one gradient stop: an optional integer position and an optional color. ToXmlString
 * switches to w14-prefixed attributes and a w14 color prefix whenever the tag name contains w14.
 * WriteExtension always writes a w14:gs element, and ToBinary writes the position between the
 * marker bytes, followed by the color as child tag 0.
 */
using System;
using System.Xml;

internal partial class GradientStop : ChartElement
{
	internal ColorChoice2 Color;

	internal int? Position;

	internal GradientStop()
	{
	}

	internal GradientStop(string name) : base(name)
	{
	}

	internal override string ToXmlString(string tagName)
	{
		xmlBuilder.Append('\u003c').Append(tagName);
		if (Position.HasValue)
		{
			// For tag w14:gs and position 5000 this yields <w14:gs w14:pos="5000">, and for a:gs
			// it yields <a:gs pos="5000">.
			if (tagName.Contains("w14"))
			{
				xmlBuilder.Append(" w14:pos=\"").Append(Position.Value).Append('\"');
			}
			else
			{
				xmlBuilder.Append(" pos=\"").Append(Position.Value).Append('\"');
			}
		}
		xmlBuilder.Append('\u003e');
		if (Color != null)
		{
			if (tagName.Contains("w14"))
			{
				Color.SetNamespacePrefix("w14");
			}
			xmlBuilder.Append(Color.ToXml());
		}
		xmlBuilder.Append("</").Append(tagName).Append('\u003e');
		return xmlBuilder.ToString();
	}

	internal void WriteExtension(ref XmlWriter writer)
	{
		writer.WriteStartElement("w14", "gs", OfficeValueConverters.ResolveNamespaceUri("w14"));
		if (Position.HasValue)
		{
			writer.WriteAttributeString("gs", Position.Value.ToString());
		}
		if (Color != null)
		{
			Color.WriteXml(ref writer);
		}
		writer.WriteEndElement();
	}

	internal override void ReadXml(XmlNode node)
	{
		base.ReadXml(node);
		foreach (XmlAttribute attribute in node.Attributes)
		{
			if (attribute.LocalName == "pos")
			{
				Position = int.Parse(attribute.Value);
			}
		}
		foreach (XmlNode childNode in node.ChildNodes)
		{
			Color = ColorChoice2.FromXml(childNode);
			// Only the first child node is taken as the color.
			break;
		}
	}

	internal override byte[] ToBinary()
	{
		buffer.WriteByte(OfficeValueConverters.PrimaryByteLimit);
		WriteInt32Value(0, Position);
		buffer.WriteByte(OfficeValueConverters.SecondaryByteLimit);
		WriteChild(0, Color);
		return buffer.GetTrimmedBuffer();
	}
}
