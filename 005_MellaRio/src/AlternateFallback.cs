using System;
using System.Xml;
using System.Xml.Serialization;

/// <summary>
/// ChartX_Fallback.
/// </summary>
internal class AlternateFallback : ChartElement
{
	internal FallbackStyle Style;

	/// <summary>
	/// Ctor.
	/// </summary>
	internal AlternateFallback()
	{
	}

	/// <summary>
	/// Convert class to stream.
	/// </summary>
	/// <returns>The byte array to be converteded.</returns>
	internal override byte[] ToBytes()
	{
		vmethod_36(ElementIds.byte_651, Style);

		return class61_0.GetTrimmedBuffer();
	}

	/// <summary>
	/// Read info from XML file.
	/// </summary>
	/// <param name="node">XmlNode which is to be parsed.</param>
	internal override void LoadFromXml(XmlNode node)
	{
		base.LoadFromXml(node);
		// Only style children are read, and the last one wins.
		foreach (XmlNode childNode in node.ChildNodes)
		{
			if (childNode.LocalName == "style")
			{
				Style = new FallbackStyle();
				Style.LoadFromXml(childNode);
			}
		}
	}

	/// <summary>
	/// Get Fallback as XmlNode's OuterXml by native name.
	/// </summary>
	/// <param name="name">Name of result XmlNode.</param>
	/// <returns>XmlNode's OuterXml.</returns>
	internal override string ToXml(string name)
	{
		this.stringBuilder_0.Append("<");
		this.stringBuilder_0.Append(name);
		this.stringBuilder_0.Append(">");
		if (this.Style != null)
		{
			// The fallback style is written under the plain c prefix, so consumers that do not
			// know c14 can read it.
			this.stringBuilder_0.Append(this.Style.ToXml("c:style"));
		}
		this.stringBuilder_0.Append("</");
		this.stringBuilder_0.Append(name);
		this.stringBuilder_0.Append(">");

		return this.stringBuilder_0.ToString();
	}
}
