/*
 * Represents a grayscale effect with no parameters. It writes a self-closing tag, an empty
 * a:grayscl element or an empty binary block tagged 17, and reading the binary form only skips
 * that block.
 */
using System.Xml;

internal class GrayscaleEffect : EffectBase
{
	internal GrayscaleEffect()
	{
	}

	internal GrayscaleEffect(string elementName)
		: base(elementName)
	{
	}

	internal override string ToMarkup(string elementName)
	{
		markupBuilder.Append("<").Append(elementName).Append("/>");
		return markupBuilder.ToString();
	}

	internal override void ReadBinary(PacketBuffer buffer)
	{
		buffer.SkipRead(4L);
		buffer.ReadByte();
		// The +4 accounts for the length field that ReadInt32 consumes, because the position is
		// taken first. For example, 30 + 2 + 4 = 36.
		long offset = buffer.GetReadPosition() + buffer.ReadInt32() + 4;
		buffer.SeekRead(offset);
	}

	internal override void WriteOpenXml(ref XmlWriter writer)
	{
		writer.WriteStartElement("a", "grayscl", OfficeValueConverters.ResolveNamespaceUri("a"));
		writer.WriteEndElement();
	}

	internal override byte[] ToBytes()
	{
		packet.BeginTaggedBlock(17);
		packet.EndTaggedBlock();
		return packet.GetTrimmedBuffer();
	}
}
