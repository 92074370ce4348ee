/*
 * Holds the x and y strings of a path move command, read from a pt child in XML. ToBinary writes
 * block code 1, the code that distinguishes this record from the otherwise identical line-to
 * record, which uses 2.
 */
using System;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;

internal class MoveToCommand : PathCommand
{
	internal string X;

	internal string Y;

	internal MoveToCommand() : base("a:moveTo")
	{
	}

	internal MoveToCommand(string elementName) : base(elementName)
	{
	}

	internal override void ReadXml(XmlNode node)
	{
		// Any non-element child makes this typed foreach throw InvalidCastException, and a later
		// pt child overwrites the coordinates an earlier one set.
		foreach (XmlElement item in node.ChildNodes)
		{
			if (item.LocalName == "pt")
			{
				foreach (XmlAttribute item2 in item.Attributes)
				{
					string localName = item2.LocalName;
					if (!(localName == "x"))
					{
						if (localName == "y")
						{
							this.Y = item2.Value;
						}
					}
					else
					{
						this.X = item2.Value;
					}
				}
			}
		}
	}

	internal override string ToXmlString(string tagName)
	{
		this.Builder.Append("<").Append(tagName).Append(">");
		this.Builder.Append("<a:pt").Append(" x=\"").Append(this.X).Append("\"");
		this.Builder.Append(" y=\"").Append(this.Y).Append("\"></a:pt>");
		this.Builder.Append("</").Append(tagName).Append(">");
		return this.Builder.ToString();
	}

	internal override byte[] ToBinary()
	{
		this.Buffer.BeginTaggedBlock(1);
		this.Buffer.WriteByte(OfficeValueConverters.PrimaryByteLimit);
		this.Buffer.WriteOptionalTaggedUnicode(0, this.X);
		this.Buffer.WriteOptionalTaggedUnicode(1, this.Y);
		this.Buffer.WriteByte(OfficeValueConverters.SecondaryByteLimit);
		this.Buffer.EndTaggedBlock();
		return this.Buffer.GetTrimmedBuffer();
	}
}
