/*
 * Stores an axis orientation as a GuideMode and converts it to and from the strings maxMin and
 * minMax. ReadXml and SetOrientation set the has-value flag only for recognised input. ToXml
 * writes a val attribute only when that flag is set. GetBytes writes the enum as a single byte
 * whatever the flag says.
 */
using System.Drawing.Text;
using System.Xml;
using TR = System.Text.RegularExpressions;
using MellaRio.Core;
using MellaRio;

internal class AxisOrientation : ChartElement
{
	internal GuideMode orientation;

	internal AxisOrientation()
	{
	}

	internal override byte[] GetBytes()
	{
		this.WriteByte(ElementIds.OrientationValue, new byte?((byte)this.orientation));
		return this.writer.ToArray();
	}

	/// <summary>
	/// The flag is set first and cleared only when the text is unknown. For example, "minMax" gives
	/// Item1 and returns true. "MinMax" returns false, because the comparison is case-sensitive,
	/// and the stored orientation is left unchanged.
	/// </summary>
	internal bool ParseOrientation(string value)
	{
		this.SetHasValue(true);
		if ("maxMin" == value)
		{
			this.orientation = GuideMode.Item0;
		}
		else
		{
			if ("minMax" == value)
			{
				this.orientation = GuideMode.Item1;
			}
			else
			{
				this.SetHasValue(false);
			}
		}
		return this.HasValue();
	}

	internal string FormatOrientation(GuideMode mode)
	{
		if (GuideMode.Item0 == mode)
		{
			return "maxMin";
		}
		if (GuideMode.Item1 == mode)
		{
			return "minMax";
		}
		// Any other value formats as an empty string, which would produce val="".
		return string.Empty;
	}

	internal override void ReadXml(XmlNode node)
	{
		base.ReadXml(node);
		// If the node has no val attribute, the flag keeps its current state.
		foreach (XmlAttribute xmlAttribute in node.Attributes)
		{
			if (xmlAttribute.LocalName == "val")
			{
				this.ParseOrientation(xmlAttribute.Value);
			}
		}
	}

	internal override string ToXml(string elementName)
	{
		base.xmlBuilder.Append("<");
		base.xmlBuilder.Append(elementName);
		if (this.HasValue())
		{
			base.xmlBuilder.Append(" val=\"");
			base.xmlBuilder.Append(this.FormatOrientation(this.orientation));
			base.xmlBuilder.Append("\"");
		}
		base.xmlBuilder.Append("/>");
		return base.xmlBuilder.ToString();
	}

	/// <summary>
	/// The byte is cast to GuideMode. Only the two known values change the state; any other byte
	/// leaves both the orientation and the flag as they were. Returns this so calls can be chained.
	/// </summary>
	internal AxisOrientation SetOrientation(byte value)
	{
		switch ((GuideMode)value)
		{
		case GuideMode.Item1:
			this.orientation = GuideMode.Item1;
			this.SetHasValue(true);
			break;
		case GuideMode.Item0:
			this.orientation = GuideMode.Item0;
			this.SetHasValue(true);
			break;
		}
		return this;
	}
}
