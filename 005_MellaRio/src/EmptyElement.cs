/*
 * A chart element with no content. It writes only the two marker bytes, reads past its record
 * using the length prefix, and serializes as a self-closing tag.
 */
using System;
using System.Linq;
using System.Xml.Serialization;

internal class EmptyElement : ChartElement
{
	internal override byte[] ToBinary()
	{
		this.Buffer.WriteByte(OfficeValueConverters.PrimaryByteLimit);
		this.Buffer.WriteByte(OfficeValueConverters.SecondaryByteLimit);
		return this.Buffer.GetTrimmedBuffer();
	}

	internal override void ReadBinary(PacketBuffer buffer)
	{
		long end = buffer.GetReadPosition() + (long)buffer.ReadInt32() + 4L;
		buffer.SkipRead(1L);
		buffer.SeekRead(end);
	}

	internal override string ToXmlString(string tagName)
	{
		this.Builder.Append("<").Append(tagName).Append("/>");
		return this.Builder.ToString();
	}
}
