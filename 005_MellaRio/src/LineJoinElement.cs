/*
 * Represents how line segments are joined (round, bevel or miter, with an optional miter limit)
 * and converts that choice between XML elements and a tagged binary record. PanMode Item1, Item2
 * and Item3 stand for round, bevel and miter in both directions. Binary tag 0 holds the mode as an
 * Int32 and tag 1 the limit.
 */
using System;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;

internal class LineJoinElement : ChartElement
{
	internal PanMode JoinStyle;

	internal int? MiterLimit;

	internal override void ReadBinary(PacketBuffer buffer)
	{
		long end = buffer.GetReadPosition() + (long)buffer.ReadInt32() + 4L;
		buffer.SkipRead(1L);
		byte tag;
		while ((tag = buffer.ReadByte()) != OfficeValueConverters.SecondaryByteLimit)
		{
			switch (tag)
			{
			case 1:
				this.MiterLimit = new int?(buffer.ReadInt32());
				break;
			case 0:
				this.JoinStyle = (PanMode)buffer.ReadInt32();
				break;
			}
		}
		buffer.SeekRead(end);
	}

	internal override string ToXmlString(string tagName)
	{
		// The tag name is ignored, the element name comes from the mode, and any other mode
		// produces an empty string.
		switch (this.JoinStyle)
		{
		case PanMode.Item1:
			return "<a:round/>";
		case PanMode.Item2:
			return "<a:bevel/>";
		case PanMode.Item3:
			this.Builder.Append("<a:miter");
			if (this.MiterLimit.HasValue)
			{
				this.Builder.Append(" lim=\"").Append(this.MiterLimit.Value).Append("\"");
			}
			this.Builder.Append("/>");
			return this.Builder.ToString();
		default:
			return "";
		}
	}

	internal override void ReadXml(XmlNode node)
	{
		base.ReadXml(node);
		// The join style comes from the node's own local name; an unrecognised name leaves both
		// fields unchanged.
		string localName = node.LocalName;
		if (!(localName == "round"))
		{
			if (!(localName == "bevel"))
			{
				if (!(localName == "miter"))
				{
					return;
				}
				this.JoinStyle = PanMode.Item3;
				foreach (XmlAttribute current in node.Attributes)
				{
					if (current.LocalName == "lim")
					{
						// int.Parse throws FormatException on a non-numeric lim value.
						this.MiterLimit = new int?(int.Parse(current.Value));
					}
				}
				return;
			}
			this.JoinStyle = PanMode.Item2;
		}
		else
		{
			this.JoinStyle = PanMode.Item1;
		}
	}

	internal override byte[] ToBinary()
	{
		this.Buffer.WriteByte(OfficeValueConverters.PrimaryByteLimit);
		int num = (int)this.JoinStyle;
		this.Buffer.WriteTaggedInt32Sized(0, num);
		this.Buffer.WriteOptionalInt(1, this.MiterLimit);
		this.Buffer.WriteByte(OfficeValueConverters.SecondaryByteLimit);
		return this.Buffer.GetTrimmedBuffer();
	}
}
