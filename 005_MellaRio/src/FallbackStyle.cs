using System;
using System.Xml;
using System.Xml.Serialization;

/// <summary>
/// ChartX_style.
/// </summary>
internal class FallbackStyle : ChartElement
{
	internal byte Value;

	/// <summary>
	/// Ctor.
	/// </summary>
	internal FallbackStyle()
	{
	}

	/// <summary>
	/// Convert class ChartX_style to stream.
	/// </summary>
	/// <returns>The byte array to be converteded.</returns>
	internal override byte[] ToBytes()
	{
		// The byte is written as-is under its element id, and zero is written like any other
		// value.
		vmethod_29(ElementIds.byte_644, Value);
		return class61_0.GetTrimmedBuffer();
	}

	/// <summary>
	/// Read info from XML file.
	/// </summary>
	/// <param name="node">XmlNode which is to be parsed.</param>
	internal override void LoadFromXml(XmlNode node)
	{
		base.LoadFromXml(node);
		foreach (XmlAttribute attribute in node.Attributes)
		{
			string value = attribute.Value;
			if (attribute.LocalName == "val")
			{
				// Convert.ToByte throws on text outside 0 to 255 or that is not a number; without
				// a val attribute, Value stays 0.
				Value = Convert.ToByte(value);
			}
		}
	}

	/// <summary>
	/// Get style as XmlNode's OuterXml by native name.
	/// </summary>
	/// <param name="name">Name of result XmlNode.</param>
	/// <returns>XmlNode's OuterXml.</returns>
	internal override string ToXml(string name)
	{
		// The val attribute is always written, so a style with no val on load is written back as
		// val "0".
		this.stringBuilder_0.Append("<");
		this.stringBuilder_0.Append(name);
		this.stringBuilder_0.Append(" val=\"");
		this.stringBuilder_0.Append(this.Value);
		this.stringBuilder_0.Append("\"");
		this.stringBuilder_0.Append("/>");

		return this.stringBuilder_0.ToString();
	}
}
