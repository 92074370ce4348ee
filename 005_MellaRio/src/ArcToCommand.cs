/*
 * Holds the four attribute values of an arc segment in a drawing path as raw strings and converts
 * them between XML attributes and a tagged binary block. ReadXml fills the fields from matching
 * attributes. ToXmlString writes them back as attributes of an element with no content. ToBinary
 * writes them into a block with code 5, the code this path-command family uses for arcs.
 */
using System;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;

internal class ArcToCommand : PathCommand
{
	internal string WidthRadius;

	internal string HeightRadius;

	internal string StartAngle;

	internal string SwingAngle;

	internal ArcToCommand() : base("a:arcTo")
	{
	}

	internal ArcToCommand(string elementName) : base(elementName)
	{
	}

	internal override void ReadXml(XmlNode node)
	{
		base.ReadXml(node);
		// Attributes other than wR, hR, stAng and swAng are ignored, and a missing one leaves its
		// field unchanged.
		foreach (XmlAttribute item in node.Attributes)
		{
			string localName = item.LocalName;
			if (!(localName == "wR"))
			{
				if (!(localName == "hR"))
				{
					if (!(localName == "stAng"))
					{
						if (localName == "swAng")
						{
							this.SwingAngle = item.Value;
						}
					}
					else
					{
						this.StartAngle = item.Value;
					}
				}
				else
				{
					this.HeightRadius = item.Value;
				}
			}
			else
			{
				this.WidthRadius = item.Value;
			}
		}
	}

	internal override string ToXmlString(string tagName)
	{
		this.Builder.Append("<").Append(tagName);
		// The XML order is wR, stAng, swAng, hR, while the binary tags number them wR 0, hR 1,
		// stAng 2, swAng 3.
		this.Builder.Append(" wR=\"").Append(this.WidthRadius).Append("\"");
		this.Builder.Append(" stAng=\"").Append(this.StartAngle).Append("\"");
		this.Builder.Append(" swAng=\"").Append(this.SwingAngle).Append("\"");
		this.Builder.Append(" hR=\"").Append(this.HeightRadius).Append("\">");
		this.Builder.Append("</").Append(tagName).Append(">");
		return this.Builder.ToString();
	}

	internal override byte[] ToBinary()
	{
		this.Buffer.BeginTaggedBlock(5);
		this.Buffer.WriteByte(OfficeValueConverters.PrimaryByteLimit);
		this.Buffer.WriteOptionalTaggedUnicode(0, this.WidthRadius);
		this.Buffer.WriteOptionalTaggedUnicode(1, this.HeightRadius);
		this.Buffer.WriteOptionalTaggedUnicode(2, this.StartAngle);
		this.Buffer.WriteOptionalTaggedUnicode(3, this.SwingAngle);
		this.Buffer.WriteByte(OfficeValueConverters.SecondaryByteLimit);
		this.Buffer.EndTaggedBlock();
		return this.Buffer.GetTrimmedBuffer();
	}
}
