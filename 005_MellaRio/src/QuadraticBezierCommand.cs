/*
 * Holds the two points of a quadratic Bezier path segment as strings in parallel X and Y arrays,
 * and converts them between XML and binary. ReadXml fills slot n from the nth child node.
 * ToXmlString writes one a:pt element per slot. ToBinary writes block code 6, with tags 0 to 3
 * alternating the x and y of each point.
 */
using System;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;

internal class QuadraticBezierCommand : PathCommand
{
	internal string[] XPoints = new string[2];

	internal string[] YPoints = new string[2];

	internal QuadraticBezierCommand() : base("a:quadBezTo")
	{
	}

	internal QuadraticBezierCommand(string elementName) : base(elementName)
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
		this.Builder.Append("</").Append(tagName).Append(">");
		return this.Builder.ToString();
	}

	internal override void ReadXml(XmlNode node)
	{
		base.ReadXml(node);
		int num = 0;
		// Fewer than two child nodes means nothing is read.
		if (node.ChildNodes.Count >= 2)
		{
			foreach (XmlNode child in node.ChildNodes)
			{
				// A non-element child makes this cast throw InvalidCastException.
				XmlElement current = (XmlElement)child;
				if (num >= 2)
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
				// The slot advances for each child whatever its name, so the children ext, pt
				// leave slot 0 unset and put the pt into slot 1.
				num++;
			}
		}
	}

	internal override byte[] ToBinary()
	{
		this.Buffer.BeginTaggedBlock(6);
		this.Buffer.WriteByte(OfficeValueConverters.PrimaryByteLimit);
		this.Buffer.WriteOptionalTaggedUnicode(0, this.XPoints[0]);
		this.Buffer.WriteOptionalTaggedUnicode(1, this.YPoints[0]);
		this.Buffer.WriteOptionalTaggedUnicode(2, this.XPoints[1]);
		this.Buffer.WriteOptionalTaggedUnicode(3, this.YPoints[1]);
		this.Buffer.WriteByte(OfficeValueConverters.SecondaryByteLimit);
		this.Buffer.EndTaggedBlock();
		return this.Buffer.GetTrimmedBuffer();
	}
}
