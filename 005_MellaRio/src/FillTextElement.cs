/*
 * Wraps one fill description as the single child of an element, which the parameterless
 * constructor names uFillTx with prefix a. The binary form has an empty attribute section between
 * the two markers, followed by the fill as child tag 0.
 */
using System;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;

internal class FillTextElement : ChartElement
{
	internal FillProperties Fill;

	private FillTextElement()
	{
		this.Prefix = "a";
		this.ElementName = "uFillTx";
		this.Fill = new FillProperties();
	}

	internal FillTextElement(string elementName) : base(elementName)
	{
		this.Fill = new FillProperties();
	}

	internal override string ToXmlString(string tagName)
	{
		this.Builder.Append("<").Append(tagName).Append(">");
		this.AppendChildXml(this.Fill, null);
		this.Builder.Append("</").Append(tagName).Append(">");
		return this.Builder.ToString();
	}

	internal override void ReadXml(XmlNode node)
	{
		base.ReadXml(node);
		this.Fill = new FillProperties();
		// The element node itself, not one of its children, is passed to the fill loader.
		this.Fill.LoadFillChild(node);
	}

	internal override byte[] ToBinary()
	{
		this.Buffer.WriteByte(OfficeValueConverters.PrimaryByteLimit);
		this.Buffer.WriteByte(OfficeValueConverters.SecondaryByteLimit);
		this.WriteChild(0, this.Fill);
		return this.Buffer.GetTrimmedBuffer();
	}

	internal override void ReadBinary(PacketBuffer buffer)
	{
		long end = buffer.GetReadPosition() + (long)buffer.ReadInt32() + 4L;
		buffer.SkipRead(1L);
		while (buffer.ReadByte() != OfficeValueConverters.SecondaryByteLimit)
		{
		}
		// Child tags other than 0 are consumed as single bytes; tag 0 reads into the Fill instance
		// the constructor already created.
		while (buffer.GetReadPosition() < end)
		{
			if (buffer.ReadByte() == 0)
			{
				this.Fill.ReadBinary(buffer);
			}
		}
		buffer.SeekRead(end);
	}
}
