/*
 * Represents the closing segment of a drawing path, which carries no data; its binary output is an
 * empty block with code 3.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

internal class CloseCommand : PathCommand
{
	internal CloseCommand() : base(":close")
	{
	}

	internal CloseCommand(string elementName) : base(elementName)
	{
	}

	internal string GetMarkup()
	{
		return "<close/>";
	}

	internal override void ReadXml(XmlNode node)
	{
		base.ReadXml(node);
	}

	internal override byte[] ToBinary()
	{
		this.Buffer.BeginTaggedBlock(3);
		this.Buffer.EndTaggedBlock();
		return this.Buffer.GetTrimmedBuffer();
	}

	internal override string ToXmlString(string tagName)
	{
		// The tag name is ignored, and the output is always an unprefixed close element.
		return "<close/>";
	}
}
