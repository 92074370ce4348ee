/*
 * Wraps a bullet color that is either a TextColorTx (from a buClrTx element) or an SrgbColor (from
 * a buClr element), chosen by element name when loading XML and by a leading byte when reading
 * binary. The channel accessors return 0 unless the color is an SrgbColor.
 */
using System.Xml;

internal class BulletColor : ChartElement
{
	internal ChartElement color;

	internal override void LoadFromXml(XmlNode node)
	{
		base.LoadFromXml(node);
		string localName = node.LocalName;
		if (!(localName == "buClrTx"))
		{
			if (localName == "buClr")
			{
				color = new SrgbColor("a:buClr");
			}
		}
		else
		{
			color = new TextColorTx("a:buClrTx");
		}
		if (color != null)
		{
			color.LoadFromXml(node);
		}
	}

	internal override byte[] ToBytes()
	{
		if (color != null)
		{
			return color.ToBytes();
		}
		// With no color loaded, the binary form is an empty array.
		return new byte[0];
	}

	internal override void ReadBinary(PacketBuffer reader)
	{
		long end = reader.GetReadPosition() + reader.ReadInt32() + 4;
		if (reader.GetReadPosition() != end)
		{
			// A leading 1 means TextColorTx, and nothing more is read for it. For any other byte,
			// 5 bytes are skipped before SrgbColor reads its own record.
			if (reader.ReadByte() == 1)
			{
				color = new TextColorTx();
			}
			else
			{
				reader.SkipRead(5L);
				color = new SrgbColor();
				color.ReadBinary(reader);
			}
			reader.SeekRead(end);
		}
	}

	internal override string ToXml(string elementName)
	{
		AppendElement(color, elementName);
		return builder.ToString();
	}

	private bool IsSrgbColor()
	{
		return color is SrgbColor;
	}

	internal long RedValue()
	{
		if (IsSrgbColor())
		{
			return ((SrgbColor)color).RedValue();
		}
		return 0L;
	}

	internal long GreenValue()
	{
		if (IsSrgbColor())
		{
			return ((SrgbColor)color).GreenValue();
		}
		return 0L;
	}

	internal long BlueValue()
	{
		if (IsSrgbColor())
		{
			return ((SrgbColor)color).BlueValue();
		}
		return 0L;
	}

	internal long AlphaValue()
	{
		if (IsSrgbColor())
		{
			return ((SrgbColor)color).AlphaValue();
		}
		return 0L;
	}
}
