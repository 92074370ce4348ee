/*
 * Models an effect with no parameters. It writes a self-closing tag, an empty a:alphaCeiling
 * element or an empty binary block tagged 11, and reading the binary form only steps past that
 * block.
 */
using System.Xml;

internal class AlphaCeilingEffect : EffectBase
{
	internal AlphaCeilingEffect()
	{
	}

	internal AlphaCeilingEffect(string elementName)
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
		// GetReadPosition runs before ReadInt32, so the +4 counts the length field itself. For
		// example, position 5 and length 8 give an end offset of 17.
		long offset = buffer.GetReadPosition() + buffer.ReadInt32() + 4;
		buffer.SeekRead(offset);
	}

	internal override void WriteOpenXml(ref XmlWriter writer)
	{
		writer.WriteStartElement("a", "alphaCeiling", OfficeValueConverters.ResolveNamespaceUri("a"));
		writer.WriteEndElement();
	}

	internal override byte[] ToBytes()
	{
		packet.BeginTaggedBlock(11);
		packet.EndTaggedBlock();
		return packet.GetTrimmedBuffer();
	}
}
