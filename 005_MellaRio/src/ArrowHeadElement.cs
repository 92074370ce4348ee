/*
 * Models the arrowhead at a line end as three preset values: a type, a width and a length. It
 * moves them between XML attributes and a tagged binary record. The binary form places tags 0
 * (type), 1 (width) and 2 (length) between the two marker bytes, each tag followed by one preset
 * byte. The XML form uses the type, w and len attributes, which hold preset names.
 */
using System;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;

internal class ArrowHeadElement : ChartElement
{
	internal LineEndType Type;

	internal LineEndSize Width;

	internal LineEndSize Length;

	internal ArrowHeadElement(string elementName) : base(elementName)
	{
	}

	internal override void ReadBinary(PacketBuffer buffer)
	{
		// The Int32 length counts the bytes after its own 4-byte field, so with the read position
		// at 10 and a length of 20 the record ends at 34; the one byte skipped next precedes the
		// tag loop.
		long end = buffer.GetReadPosition() + (long)buffer.ReadInt32() + 4L;
		buffer.SkipRead(1L);
		byte tag;
		while ((tag = buffer.ReadByte()) != OfficeValueConverters.SecondaryByteLimit)
		{
			switch (tag)
			{
			case 0:
				this.Type = new LineEndType();
				this.Type.SetPreset(buffer.ReadByte());
				break;
			case 1:
				this.Width = new LineEndSize();
				this.Width.SetPreset(buffer.ReadByte());
				break;
			case 2:
				this.Length = new LineEndSize();
				this.Length.SetPreset(buffer.ReadByte());
				break;
			}
		}
		// Jumping to the computed end skips whatever the tag loop did not consume.
		buffer.SeekRead(end);
	}

	internal override string ToXmlString(string tagName)
	{
		this.Builder.Append("<").Append(tagName);
		this.AppendPresetAttribute("w", this.Width);
		this.AppendPresetAttribute("type", this.Type);
		this.AppendPresetAttribute("len", this.Length);
		this.Builder.Append("/>");
		return this.Builder.ToString();
	}

	internal override void ReadXml(XmlNode node)
	{
		base.ReadXml(node);
		foreach (XmlAttribute item in node.Attributes)
		{
			string localName = item.LocalName;
			if (!(localName == "type"))
			{
				if (!(localName == "w"))
				{
					if (localName == "len")
					{
						this.Length = new LineEndSize();
						this.Length.PresetName = item.Value;
					}
				}
				else
				{
					this.Width = new LineEndSize();
					this.Width.PresetName = item.Value;
				}
			}
			else
			{
				this.Type = new LineEndType();
				this.Type.PresetName = item.Value;
			}
		}
	}

	internal override byte[] ToBinary()
	{
		this.Buffer.WriteByte(OfficeValueConverters.PrimaryByteLimit);
		this.WritePreset(0, this.Type);
		this.WritePreset(1, this.Width);
		this.WritePreset(2, this.Length);
		this.Buffer.WriteByte(OfficeValueConverters.SecondaryByteLimit);
		return this.Buffer.GetTrimmedBuffer();
	}
}
