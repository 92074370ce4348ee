/*
 * Keeps the val attribute of an element as an unparsed string. vmethod_35 writes it back, and
 * vmethod_8 emits it by id.
 */
using System.Xml;
internal class LabelOffset : ChartElement
{
	internal string Value;

	internal LabelOffset()
	{
	}

	internal override byte[] vmethod_8()
	{
		vmethod_34(ElementIds.byte_166, Value);
		return class61_0.method_92();
	}

	internal override void vmethod_7(XmlNode node)
	{
		string value;
		base.vmethod_7(node);
		foreach (XmlAttribute attribute in node.Attributes)
		{
			XmlAttribute xmlAttribute = attribute;
			value = xmlAttribute.Value;
			// The text is stored verbatim, with no parsing or empty check, unlike AxisUnitValue.
			if (xmlAttribute.LocalName == "val")
			{
				Value = value;
			}
		}
	}

	internal override string vmethod_6(string elementName)
	{
		stringBuilder_0.Append("<");
		stringBuilder_0.Append(elementName);
		vmethod_35("val", Value);
		stringBuilder_0.Append("/>");
		return stringBuilder_0.ToString();
	}
}
