/*
 * Handles an effect with no parameters. It emits a self-closing tag, an empty a:alphaFloor element
 * or an empty binary block tagged 12, and reading the binary form only jumps past that block.
 */
using System.Xml;

internal class AlphaFloorEffect : EffectBase
{
	internal AlphaFloorEffect()
	{
	}

	internal AlphaFloorEffect(string elementName)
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
		// The end offset is the position before the length, plus the length, plus 4 for the Int32
		// length field. For example, 9 + 0 + 4 = 13.
		long offset = buffer.GetReadPosition() + buffer.ReadInt32() + 4;
		buffer.SeekRead(offset);
	}

	internal override void WriteOpenXml(ref XmlWriter writer)
	{
		writer.WriteStartElement("a", "alphaFloor", OfficeValueConverters.ResolveNamespaceUri("a"));
		writer.WriteEndElement();
	}

	internal override byte[] ToBytes()
	{
		packet.BeginTaggedBlock(12);
		packet.EndTaggedBlock();
		return packet.GetTrimmedBuffer();
	}
}
