/*
 * Holds the end point of a straight path segment as string x and y values. It reads them from a pt
 * child in XML and writes block code 2, with x under tag 0 and y under tag 1.
 */
using System;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;

internal class LineToCommand : PathCommand
{
	internal string X;

	internal string Y;

	internal LineToCommand() : base("a:lnTo")
	{
	}

	internal LineToCommand(string elementName) : base(elementName)
	{
	}

	internal override string ToXmlString(string tagName)
	{
		this.Builder.Append("<").Append(tagName).Append(">");
		this.Builder.Append("<a:pt").Append(" x=\"").Append(this.X).Append("\"");
		this.Builder.Append(" y=\"").Append(this.Y).Append("\"></a:pt>");
		this.Builder.Append("</").Append(tagName).Append(">");
		return this.Builder.ToString();
	}

	internal override void ReadXml(XmlNode node)
	{
		// The foreach casts every child to XmlElement, so a non-element child throws
		// InvalidCastException; if several pt children occur, the last value read for each
		// coordinate wins.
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

	internal override byte[] ToBinary()
	{
		this.Buffer.BeginTaggedBlock(2);
		this.Buffer.WriteByte(OfficeValueConverters.PrimaryByteLimit);
		this.Buffer.WriteOptionalTaggedUnicode(0, this.X);
		this.Buffer.WriteOptionalTaggedUnicode(1, this.Y);
		this.Buffer.WriteByte(OfficeValueConverters.SecondaryByteLimit);
		this.Buffer.EndTaggedBlock();
		return this.Buffer.GetTrimmedBuffer();
	}
}
