/*
 * Stores an axis position as a ReadMode and converts it to and from the single letters b, l, r and
 * t, which map to Item0 through Item3. Parsing from XML and setting from a byte both raise the
 * has-value flag only for one of those four values. ToXml emits the val attribute only while the
 * flag is set. GetBytes writes the enum as one byte regardless of the flag.
 */
using System.Drawing.Text;
using System.Xml;
using TR = System.Text.RegularExpressions;
using MellaRio.Core;
using MellaRio;

internal class AxisPosition : ChartElement
{
	internal ReadMode position;

	internal AxisPosition()
	{
	}

	internal override byte[] GetBytes()
	{
		this.WriteByte(ElementIds.AxisPositionValue, new byte?((byte)this.position));
		return this.writer.ToArray();
	}

	/// <summary>
	/// Bytes outside Item0 to Item3 fall through the switch and change nothing. The method returns
	/// this for chaining.
	/// </summary>
	internal AxisPosition SetPosition(byte value)
	{
		switch ((ReadMode)value)
		{
		case ReadMode.Item0:
			this.position = ReadMode.Item0;
			this.SetHasValue(true);
			break;
		case ReadMode.Item1:
			this.position = ReadMode.Item1;
			this.SetHasValue(true);
			break;
		case ReadMode.Item2:
			this.position = ReadMode.Item2;
			this.SetHasValue(true);
			break;
		case ReadMode.Item3:
			this.position = ReadMode.Item3;
			this.SetHasValue(true);
			break;
		}
		return this;
	}

	/// <summary>
	/// The flag is raised up front and dropped if no letter matches. For example, "r" stores Item2
	/// and returns true. "R" or "x" return false and keep the previous position, since the
	/// comparison is exact.
	/// </summary>
	internal bool ParsePosition(string value)
	{
		this.SetHasValue(true);
		if ("b" == value)
		{
			this.position = ReadMode.Item0;
		}
		else
		{
			if ("l" == value)
			{
				this.position = ReadMode.Item1;
			}
			else
			{
				if ("r" == value)
				{
					this.position = ReadMode.Item2;
				}
				else
				{
					if ("t" == value)
					{
						this.position = ReadMode.Item3;
					}
					else
					{
						this.SetHasValue(false);
					}
				}
			}
		}
		return this.HasValue();
	}

	internal string FormatPosition(ReadMode mode)
	{
		if (ReadMode.Item0 == mode)
		{
			return "b";
		}
		if (ReadMode.Item1 == mode)
		{
			return "l";
		}
		if (ReadMode.Item2 == mode)
		{
			return "r";
		}
		if (ReadMode.Item3 == mode)
		{
			return "t";
		}
		// An unmapped mode yields an empty string.
		return string.Empty;
	}

	internal override void ReadXml(XmlNode node)
	{
		base.ReadXml(node);
		foreach (XmlAttribute xmlAttribute in node.Attributes)
		{
			if (xmlAttribute.LocalName == "val")
			{
				this.ParsePosition(xmlAttribute.Value);
			}
		}
	}

	/// <summary>
	/// Always produces a self-closing tag. Without a value it is just &lt;name/&gt;.
	/// </summary>
	internal override string ToXml(string elementName)
	{
		base.xmlBuilder.Append("<");
		base.xmlBuilder.Append(elementName);
		if (this.HasValue())
		{
			base.xmlBuilder.Append(" val=\"");
			base.xmlBuilder.Append(this.FormatPosition(this.position));
			base.xmlBuilder.Append("\"");
		}
		base.xmlBuilder.Append("/>");
		return base.xmlBuilder.ToString();
	}
}
