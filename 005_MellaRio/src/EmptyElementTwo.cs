/*
 * Stands for an element with no attributes or content: binary output is an empty tagged block with
 * tag 2, string output is a self-closing tag, and reading and XML writing do nothing.
 */
using System.Xml;

internal class EmptyElementTwo : ChartElement
{
	internal EmptyElementTwo()
	{
	}

	internal EmptyElementTwo(string prefix, string elementName)
	{
		Prefix = prefix;
		ElementName = elementName;
	}

	internal override void ReadBinary(PacketBuffer reader)
	{
	}

	internal void WriteXml(ref XmlWriter writer)
	{
	}

	internal override byte[] Serialize()
	{
		buffer.BeginTaggedBlock(2);
		buffer.EndTaggedBlock();
		return buffer.GetTrimmedBuffer();
	}

	/// <summary>
	/// The element is ignored; the block written matches Serialize's.
	/// </summary>
	internal void EncodeElement(ref PacketBuffer packet, XmlElement element)
	{
		packet.BeginTaggedBlock(2);
		packet.EndTaggedBlock();
	}

	internal override string ToXmlString(string tagName)
	{
		return "<" + tagName + "/>";
	}
}
