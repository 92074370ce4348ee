/*
 * Holds the three points of a cubic Bezier path segment as string coordinates in parallel X and Y
 * arrays, and converts them between XML and binary. ReadXml fills slot n from the nth child node.
 * ToXmlString writes one a:pt element per slot. ToBinary writes block code 4, with tags 0 to 5
 * alternating the x and y of each point.
 */
using System;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;

internal class CubicBezierCommand : PathCommand
{
	internal string[] XPoints = new string[3];

	internal string[] YPoints = new string[3];

	internal CubicBezierCommand() : base("a:cubicBezTo")
	{
	}

	internal CubicBezierCommand(string elementName) : base(elementName)
	{
	}

	internal override string ToXmlString(string tagName)
	{
		this.Builder.Append("<").Append(tagName).Append(">");
		this.Builder.Append("<a:pt").Append(" x=\"").Append(this.XPoints[0]).Append("\"")
			.Append(" y=\"")
			.Append(this.YPoints[0])
			.Append("\"></a:pt>");
		this.Builder.Append("<a:pt").Append(" x=\"").Append(this.XPoints[1]).Append("\"")
			.Append(" y=\"")
			.Append(this.YPoints[1])
			.Append("\"></a:pt>");
		this.Builder.Append("<a:pt").Append(" x=\"").Append(this.XPoints[2]).Append("\"")
			.Append(" y=\"")
			.Append(this.YPoints[2])
			.Append("\"></a:pt>");
		this.Builder.Append("</").Append(tagName).Append(">");
		return this.Builder.ToString();
	}

	internal override void ReadXml(XmlNode node)
	{
		int num = 0;
		// With fewer than three child nodes nothing is read, and the arrays keep their previous
		// values.
		if (node.ChildNodes.Count >= 3)
		{
			foreach (XmlNode child in node.ChildNodes)
			{
				// Each child node is cast to XmlElement, so a non-element child such as a comment
				// throws InvalidCastException.
				XmlElement current = (XmlElement)child;
				if (num >= 3)
				{
					break;
				}
				if (current.LocalName == "pt")
				{
					foreach (XmlAttribute current2 in current.Attributes)
					{
						string localName = current2.LocalName;
						if (!(localName == "x"))
						{
							if (localName == "y")
							{
								this.YPoints[num] = current2.Value;
							}
						}
						else
						{
							this.XPoints[num] = current2.Value;
						}
					}
				}
				// The slot advances for every child, not only pt ones: the children pt, ext, pt
				// fill slots 0 and 2 and leave slot 1 unchanged.
				num++;
			}
		}
	}

	internal override byte[] ToBinary()
	{
		this.Buffer.BeginTaggedBlock(4);
		this.Buffer.WriteByte(OfficeValueConverters.PrimaryByteLimit);
		this.Buffer.WriteOptionalTaggedUnicode(0, this.XPoints[0]);
		this.Buffer.WriteOptionalTaggedUnicode(1, this.YPoints[0]);
		this.Buffer.WriteOptionalTaggedUnicode(2, this.XPoints[1]);
		this.Buffer.WriteOptionalTaggedUnicode(3, this.YPoints[1]);
		this.Buffer.WriteOptionalTaggedUnicode(4, this.XPoints[2]);
		this.Buffer.WriteOptionalTaggedUnicode(5, this.YPoints[2]);
		this.Buffer.WriteByte(OfficeValueConverters.SecondaryByteLimit);
		this.Buffer.EndTaggedBlock();
		return this.Buffer.GetTrimmedBuffer();
	}
}
