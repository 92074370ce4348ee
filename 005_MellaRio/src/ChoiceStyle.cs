using System;
using System.Xml;
using System.Xml.Serialization;

/// <summary>
/// ChartX_style_14.
/// </summary>
internal class ChoiceStyle : ChartElement
{
	internal byte Value;

	/// <summary>
	/// Ctor.
	/// </summary>
	internal ChoiceStyle()
	{
	}

	/// <summary>
	/// Convert class to stream.
	/// </summary>
	/// <returns>The byte array to be converteded.</returns>
	internal override byte[] ToBytes()
	{
		// Written under a different element id from the fallback style, so the two kinds stay
		// distinct in the binary form.
		vmethod_29(ElementIds.byte_645, Value);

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
				// Values outside 0 to 255 or text that is not a number throw, and a missing val
				// leaves Value at 0.
				Value = Convert.ToByte(value);
			}
		}
	}

	/// <summary>
	/// Get style_14 as XmlNode's OuterXml by native name.
	/// </summary>
	/// <param name="name">Name of result XmlNode.</param>
	/// <returns>XmlNode's OuterXml.</returns>
	internal override string ToXml(string name)
	{
		// val is always written, even when it was absent on load.
		this.stringBuilder_0.Append("<");
		this.stringBuilder_0.Append(name);
		this.stringBuilder_0.Append(" val=\"");
		this.stringBuilder_0.Append(this.Value);
		this.stringBuilder_0.Append("\"");
		this.stringBuilder_0.Append("/>");

		return this.stringBuilder_0.ToString();
	}
}
