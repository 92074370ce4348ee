/*
 * Holds one dash style preset, stored as a val attribute in XML and as tag 0 followed by one
 * preset byte in binary. ReadXml sets the preset by name and ReadBinary by byte.
 */
using System;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;

internal class ValueElement : ChartElement
{
	internal PenDashStyle Val;

	internal override void ReadBinary(PacketBuffer buffer)
	{
		long end = buffer.GetReadPosition() + (long)buffer.ReadInt32() + 4L;
		buffer.SkipRead(1L);
		byte tag;
		while ((tag = buffer.ReadByte()) != OfficeValueConverters.SecondaryByteLimit)
		{
			// Tags other than 0 are skipped as single bytes.
			if (tag == 0)
			{
				this.Val = new PenDashStyle();
				this.Val.SetPreset(buffer.ReadByte());
			}
		}
		buffer.SeekRead(end);
	}

	internal override string ToXmlString(string tagName)
	{
		this.Builder.Append("<").Append(tagName);
		// Val must be set first, since its PresetName is read without a null check.
		this.Builder.Append(" val=\"").Append(this.Val.PresetName).Append("\"/>");
		return this.Builder.ToString();
	}

	internal override void ReadXml(XmlNode node)
	{
		base.ReadXml(node);
		foreach (XmlAttribute item in node.Attributes)
		{
			if (item.LocalName == "val")
			{
				this.Val = new PenDashStyle();
				this.Val.PresetName = item.Value;
			}
		}
	}

	internal override byte[] ToBinary()
	{
		this.Buffer.WriteByte(OfficeValueConverters.PrimaryByteLimit);
		this.WritePreset(0, this.Val);
		this.Buffer.WriteByte(OfficeValueConverters.SecondaryByteLimit);
		return this.Buffer.GetTrimmedBuffer();
	}
}
