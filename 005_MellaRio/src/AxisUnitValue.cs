/*
 * Holds one optional double taken from a val attribute. vmethod_7 parses it from XML, vmethod_6
 * writes it back as a self-closing element, and vmethod_8 emits it under an ElementIds id.
 */
using System.Globalization;
using System.Xml;
internal class AxisUnitValue : ChartElement
{
	internal double? NumericValue;

	internal override byte[] vmethod_8()
	{
		vmethod_31(ElementIds.byte_167, NumericValue);
		return class61_0.method_92();
	}

	internal AxisUnitValue()
	{
	}

	/// <summary>
	/// Returns this so calls can be chained; unlike vmethod_7, it does not call method_6.
	/// </summary>
	internal AxisUnitValue SetNumericValue(double value)
	{
		NumericValue = value;
		return this;
	}

	internal override void vmethod_7(XmlNode node)
	{
		string value;
		base.vmethod_7(node);
		foreach (XmlAttribute attribute in node.Attributes)
		{
			XmlAttribute xmlAttribute = attribute;
			value = xmlAttribute.Value;
			// An absent or empty val leaves NumericValue as it was, and a non-numeric one makes
			// double.Parse throw.
			if (xmlAttribute.LocalName == "val" && !string.IsNullOrEmpty(value))
			{
				method_6(bool_2: true);
				// Parsed with the invariant culture, so "0.5" reads as one half under any
				// current culture.
				NumericValue = double.Parse(value, CultureInfo.InvariantCulture);
			}
		}
	}

	internal override string vmethod_6(string elementName)
	{
		stringBuilder_0.Append("<");
		stringBuilder_0.Append(elementName);
		vmethod_32("val", NumericValue);
		stringBuilder_0.Append("/>");
		return stringBuilder_0.ToString();
	}
}
