/*
 * Holds a bubble scale value as raw text, read from the val attribute and written back unchanged
 * as XML or bytes.
 */
using System.Xml;

class BubbleScale : ChartElement
{
	internal string Value;

	internal BubbleScale()
	{
	}

	internal override byte[] ToBytes()
	{
		vmethod_34(ElementIds.byte_363, Value);
		return class61_0.method_92();
	}

	internal override void ReadXml(XmlNode node)
	{
		string innerText = null;
		base.ReadXml(node);
		foreach (XmlAttribute attribute in node.Attributes)
		{
			innerText = attribute.Value;
			// Only val is kept, so other attributes are skipped, and a missing val leaves Value
			// null.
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
