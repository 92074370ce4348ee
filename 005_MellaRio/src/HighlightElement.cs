/*
 * Holds one color choice under a fixed element name, highlight, with prefix a. XML reading hands
 * the whole node to ColorChoice2.FromXml. Binary writing emits an empty attribute section between
 * the two markers and then the color as child tag 0, which ReadBinary reads back through
 * ColorChoice2.ReadFromBuffer.
 */
using System;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;

internal class HighlightElement : ChartElement
{
	internal ColorChoice2 ColorChoice;

	internal HighlightElement()
	{
		this.Prefix = "a";
		this.ElementName = "highlight";
	}

	internal override string ToXmlString(string tagName)
	{
		this.Builder.Append("<").Append(tagName).Append(">");
		this.AppendChildXml(this.ColorChoice, null);
		this.Builder.Append("</").Append(tagName).Append(">");
		return this.Builder.ToString();
	}

	internal override void ReadXml(XmlNode node)
	{
		base.ReadXml(node);
		this.ColorChoice = ColorChoice2.FromXml(node);
	}

	internal override byte[] ToBinary()
	{
		this.Buffer.WriteByte(OfficeValueConverters.PrimaryByteLimit);
		this.Buffer.WriteByte(OfficeValueConverters.SecondaryByteLimit);
		this.WriteChild(0, this.ColorChoice);
		return this.Buffer.GetTrimmedBuffer();
	}

	internal override void ReadBinary(PacketBuffer buffer)
	{
		long end = buffer.GetReadPosition() + (long)buffer.ReadInt32() + 4L;
		buffer.SkipRead(1L);
		while (buffer.ReadByte() != OfficeValueConverters.SecondaryByteLimit)
		{
		}
		// Child tags other than 0 are read as single bytes and skipped.
		while (buffer.GetReadPosition() < end)
		{
			if (buffer.ReadByte() == 0)
			{
				this.ColorChoice = ColorChoice2.ReadFromBuffer(buffer);
			}
		}
		buffer.SeekRead(end);
	}
}
