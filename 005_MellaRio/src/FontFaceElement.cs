/*
 * Carries a font's typeface, panose, pitch family and charset as strings, and copies them between
 * XML attributes and a tagged binary record. ToBinary and ReadBinary share one tag scheme: 0
 * charset, 1 panose, 2 pitch family, 3 typeface. A value written under a tag is therefore read
 * back into the same field.
 */
using System;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;

internal class FontFaceElement : ChartElement
{
	internal string Charset;

	internal string Panose;

	internal string PitchFamily;

	internal string Typeface;

	internal FontFaceElement()
	{
	}

	internal FontFaceElement(string elementName) : base(elementName)
	{
	}

	internal override string ToXmlString(string tagName)
	{
		// The XML attributes are written in the order typeface, panose, pitchFamily, charset,
		// which differs from the binary tag order.
		this.Builder.Append("<").Append(tagName);
		this.AppendAttribute("typeface", this.Typeface);
		this.AppendAttribute("panose", this.Panose);
		this.AppendAttribute("pitchFamily", this.PitchFamily);
		this.AppendAttribute("charset", this.Charset);
		this.Builder.Append("/>");
		return this.Builder.ToString();
	}

	internal override void ReadXml(XmlNode node)
	{
		base.ReadXml(node);
		// Unknown attributes are ignored, and a missing one leaves its field as it was.
		foreach (XmlAttribute item in node.Attributes)
		{
			string localName = item.LocalName;
			if (!(localName == "charset"))
			{
				if (!(localName == "panose"))
				{
					if (!(localName == "pitchFamily"))
					{
						if (localName == "typeface")
						{
							this.Typeface = item.Value;
						}
					}
					else
					{
						this.PitchFamily = item.Value;
					}
				}
				else
				{
					this.Panose = item.Value;
				}
			}
			else
			{
				this.Charset = item.Value;
			}
		}
	}

	internal override byte[] ToBinary()
	{
		this.Buffer.WriteByte(OfficeValueConverters.PrimaryByteLimit);
		this.Buffer.WriteOptionalTaggedUnicode(0, this.Charset);
		this.Buffer.WriteOptionalTaggedUnicode(1, this.Panose);
		this.Buffer.WriteOptionalTaggedUnicode(2, this.PitchFamily);
		this.Buffer.WriteOptionalTaggedUnicode(3, this.Typeface);
		this.Buffer.WriteByte(OfficeValueConverters.SecondaryByteLimit);
		return this.Buffer.GetTrimmedBuffer();
	}

	internal override void ReadBinary(PacketBuffer buffer)
	{
		// The end is the read position plus the 4-byte length field plus its value; the final seek
		// lands there however much the loop consumed.
		long end = buffer.GetReadPosition() + (long)buffer.ReadInt32() + 4L;
		buffer.SkipRead(1L);
		byte tag;
		while ((tag = buffer.ReadByte()) != OfficeValueConverters.SecondaryByteLimit)
		{
			switch (tag)
			{
			case 0:
				this.Charset = buffer.ReadSizedString();
				break;
			case 1:
				this.Panose = buffer.ReadSizedString();
				break;
			case 2:
				this.PitchFamily = buffer.ReadSizedString();
				break;
			case 3:
				this.Typeface = buffer.ReadSizedString();
				break;
			}
		}
		buffer.SeekRead(end);
	}
}
