using System.Text;
using System.Xml;

/// <summary>
/// Written from its callers: a chart element whose only content is a boolean "val" attribute (c:varyColors,
/// c:delete, c:invertIfNegative, c:bubble3D, c:autoUpdate, c:overlay, c:noEndCap, the data labels' show
/// flags...). The value stays null until the markup or the binary chart part gives one (ChartPartReader sets
/// nullable_0); a null value writes the bare element, as the other one-value chart elements (AxisUnitValue)
/// leave out an unset "val". The chart elements' shared base (the xml builder, the parsed flag and the binary
/// writer that ChartElement gives its other elements) is not built yet, so the class reads and writes its own
/// markup; its callers' versions name the same reader and writer differently (ReadXml / vmethod_7 /
/// LoadFromXml / ReadFromXml, ToXml / vmethod_6 / ToXmlString), each over the same value.
/// </summary>
internal class BooleanValue
{
	internal bool? nullable_0;

	internal BooleanValue()
	{
	}

	/// <summary>Reads the element's "val" attribute ("1" or "true" is true); an absent or empty val leaves the value unset.</summary>
	internal void ReadXml(XmlNode node)
	{
		if (node == null || node.Attributes == null)
			return;
		foreach (XmlAttribute attribute in node.Attributes)
		{
			if (attribute.LocalName == "val" && !string.IsNullOrEmpty(attribute.Value))
			{
				string value = attribute.Value.Trim();
				nullable_0 = value == "1" || string.Equals(value, "true", System.StringComparison.OrdinalIgnoreCase);
			}
		}
	}

	internal void vmethod_7(XmlNode node)
	{
		ReadXml(node);
	}

	internal void LoadFromXml(XmlNode node)
	{
		ReadXml(node);
	}

	internal void ReadFromXml(XmlNode node)
	{
		ReadXml(node);
	}

	/// <summary>The element under the given name, with val="1" or val="0" when the value is set.</summary>
	internal string ToXml(string elementName)
	{
		StringBuilder builder = new StringBuilder();
		builder.Append('<').Append(elementName);
		if (nullable_0.HasValue)
			builder.Append(" val=\"").Append(nullable_0.Value ? "1" : "0").Append('"');
		builder.Append("/>");
		return builder.ToString();
	}

	internal string vmethod_6(string elementName)
	{
		return ToXml(elementName);
	}

	internal string ToXmlString(string elementName)
	{
		return ToXml(elementName);
	}
}
