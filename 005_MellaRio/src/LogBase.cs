/*
 * Holds an optional floating-point log base for an axis scale. ReadXml parses a non-empty val with
 * the invariant culture and raises the has-value flag. ToXml prints the value back with the
 * invariant culture, so "10" reads as 10.0 and writes as "10". GetBytes writes the nullable double
 * as it stands.
 */
using System.Drawing.Text;
using System.Xml;
using TR = System.Text.RegularExpressions;
using MellaRio.Core;
using MellaRio;

internal class LogBase : ChartElement
{
	private double? value;

	/// <summary>
	/// Parses with the current culture and leaves the has-value flag unchanged, unlike ReadXml.
	/// </summary>
	internal void ParseValue(string text)
	{
		this.value = new double?(double.Parse(text));
	}

	internal override byte[] GetBytes()
	{
		this.WriteDouble(ElementIds.LogBaseValue, this.value);
		return this.writer.ToArray();
	}

	internal override void ReadXml(XmlNode node)
	{
		base.ReadXml(node);
		foreach (XmlAttribute xmlAttribute in node.Attributes)
		{
			if (xmlAttribute.LocalName == "val" && !string.IsNullOrEmpty(xmlAttribute.Value))
			{
				this.SetHasValue(true);
				// Malformed text throws FormatException from double.Parse. The flag has already
				// been set by then.
				this.value = new double?(double.Parse(xmlAttribute.Value, System.Globalization.CultureInfo.InvariantCulture));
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
			base.xmlBuilder.Append(this.value?.ToString(System.Globalization.CultureInfo.InvariantCulture));
			base.xmlBuilder.Append("\"");
		}
		base.xmlBuilder.Append("/>");
		return base.xmlBuilder.ToString();
	}

	/// <summary>
	/// Sets the value without touching the flag, so ToXml emits it only if the flag is already set.
	/// </summary>
	internal LogBase WithValue(double newValue)
	{
		this.value = new double?(newValue);
		return this;
	}
}
