using System;
using System.Xml;
using System.Xml.Serialization;

/// <summary>
/// ChartX_Choice.
/// </summary>
internal class AlternateChoice : ChartElement
{
	internal ChoiceStyle Style;

	internal string Requires;

	/// <summary>
	/// Ctor.
	/// </summary>
	internal AlternateChoice()
	{
	}

	/// <summary>
	/// Convert class to stream.
	/// </summary>
	/// <returns>The byte array to be converteded.</returns>
	internal override byte[] ToBytes()
	{
		// The choice's style is written before its Requires text.
		vmethod_36(ElementIds.byte_649, Style);
		vmethod_34(ElementIds.byte_650, Requires);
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
			// A Requires attribute marks the element as set; without one, Requires stays null.
			if (attribute.LocalName == "Requires")
			{
				method_6(true);
				Requires = attribute.Value;
			}
		}
		foreach (XmlNode childNode in node.ChildNodes)
		{
			if (childNode.LocalName == "style")
			{
				Style = new ChoiceStyle();
				Style.LoadFromXml(childNode);
			}
		}
	}

	/// <summary>
	/// Get Choice as XmlNode's OuterXml by native name.
	/// </summary>
	/// <param name="name">Name of result XmlNode.</param>
	/// <returns>XmlNode's OuterXml.</returns>
	internal override string ToXml(string name)
	{
		this.stringBuilder_0.Append("<");
		this.stringBuilder_0.Append(name);
		// Requires is placed on the opening tag before it is closed, so it must be written before
		// the closing bracket.
		vmethod_35("Requires", this.Requires);
		this.stringBuilder_0.Append(">");
		if (this.Style != null)
		{
			// The choice style goes out under the c14 prefix, unlike the fallback's c prefix.
			this.stringBuilder_0.Append(this.Style.ToXml("c14:style"));
		}
		this.stringBuilder_0.Append("</");
		this.stringBuilder_0.Append(name);
		this.stringBuilder_0.Append(">");

		return this.stringBuilder_0.ToString();
	}
}
