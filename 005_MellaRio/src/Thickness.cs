/*
 * Keeps the thickness as the raw text of its "val" attribute, unparsed, and writes it back either
 * under ElementIds.byte_599 for the binary form or as a self-closing XML element.
 */
using System.Xml;

/// <summary>
///  Contain the class for thickness of chart.
/// 
/// </summary>
class Thickness : ChartElement
{
	internal string Value;


	internal Thickness()
	{
	}

	internal override byte[] Serialize()
	{
		this.vmethod_34(ElementIds.byte_599, Value);
		return class61_0.method_92();
	}
	internal override void LoadFromXml(XmlNode node)
	{
		base.LoadFromXml(node);
		string value;
		// Each attribute is checked, so if more than one has the local name val the last one read
		// is kept.
		foreach (XmlAttribute xmlAttribute in node.Attributes)
		{
			value = xmlAttribute.Value;
			if (xmlAttribute.LocalName == "val")
			{
				Value = value;
			}
		}
	}
	internal override string ToXml(string elementName)
	{
		stringBuilder_0.Append("<");
		stringBuilder_0.Append(elementName);
		this.vmethod_35("val", Value);
		stringBuilder_0.Append("/>");
		return stringBuilder_0.ToString();
	}
}
