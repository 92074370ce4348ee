/*
 * Holds a text value taken from the val attribute and written back unchanged as XML or bytes.
 */
using System.Xml;

class TextValue : ChartElement
{
	internal string Value;

	internal TextValue()
	{
	}

	internal override byte[] ToBytes()
	{
		vmethod_34(ElementIds.byte_383, Value);
		return class61_0.method_92();
	}

	internal override void ReadXml(XmlNode node)
	{
		string innerText = null;
		base.ReadXml(node);
		// Other attributes are ignored, and with no val attribute Value stays null.
		foreach (XmlAttribute attribute in node.Attributes)
		{
			innerText = attribute.Value;
			if (attribute.LocalName == "val")
			{
				Value = innerText;
			}
		}
	}

	internal override string ToXml(string elementName)
	{
		stringBuilder_0.Append("<");
		stringBuilder_0.Append(elementName);
		vmethod_35("val", Value);
		stringBuilder_0.Append("/>");
		return stringBuilder_0.ToString();
	}
}
