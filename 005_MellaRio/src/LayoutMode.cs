/*
 * Maps the strings edge and factor to MarkerKind Item0 and Item1 and back. Unlike the similar
 * types, ParseMode leaves the has-value flag alone. ReadXml raises the flag only when parsing
 * succeeds, so an unrecognised val keeps the flag and the mode as they were.
 */
using System.Drawing.Text;
using System.Xml;
using TR = System.Text.RegularExpressions;
using MellaRio.Core;
using MellaRio;

internal class LayoutMode : ChartElement
{
	internal MarkerKind mode;

	internal LayoutMode()
	{
	}

	internal override byte[] GetBytes()
	{
		this.WriteByte(ElementIds.LayoutModeValue, new byte?((byte)this.mode));
		return this.writer.ToArray();
	}

	/// <summary>
	/// For example, "factor" stores Item1 and returns true. "" or "Edge" return false and leave the
	/// mode untouched.
	/// </summary>
	internal bool ParseMode(string value)
	{
		bool result = true;
		if ("edge" == value)
		{
			this.mode = MarkerKind.Item0;
		}
		else
		{
			if ("factor" != value)
			{
				result = false;
			}
			else
			{
				this.mode = MarkerKind.Item1;
			}
		}
		return result;
	}

	internal string FormatMode(MarkerKind kind)
	{
		if (MarkerKind.Item0 == kind)
		{
			return "edge";
		}
		if (MarkerKind.Item1 == kind)
		{
			return "factor";
		}
		return string.Empty;
	}

	internal override void ReadXml(XmlNode node)
	{
		base.ReadXml(node);
		foreach (XmlAttribute xmlAttribute in node.Attributes)
		{
			if (xmlAttribute.LocalName == "val")
			{
				// The flag is raised only on success and is never cleared here.
				if (this.ParseMode(xmlAttribute.Value))
				{
					this.SetHasValue(true);
				}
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
			base.xmlBuilder.Append(this.FormatMode(this.mode));
			base.xmlBuilder.Append("\"");
		}
		base.xmlBuilder.Append("/>");
		return base.xmlBuilder.ToString();
	}

	/// <summary>
	/// Only Item0 and Item1 change state and raise the flag; other bytes are ignored. The method
	/// returns this.
	/// </summary>
	internal LayoutMode SetMode(byte value)
	{
		switch ((MarkerKind)value)
		{
		case MarkerKind.Item1:
			this.mode = MarkerKind.Item1;
			this.SetHasValue(true);
			break;
		case MarkerKind.Item0:
			this.mode = MarkerKind.Item0;
			this.SetHasValue(true);
			break;
		}
		return this;
	}
}
