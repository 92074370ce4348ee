/*
 * Keeps a height-percent setting as the unparsed text of its "val" attribute and writes that same
 * text out, to the binary form under ElementIds.byte_607 or as a self-closing XML element.
 */
using System.Xml;

/// <summary>
///  Contain the class for Height Percent.
/// 
/// </summary>
class HeightPercent : ChartElement
{
	internal string Value;


	internal HeightPercent()
	{
	}

	internal override byte[] Serialize()
	{
		this.vmethod_34(ElementIds.byte_607, Value);
		return class61_0.method_92();
	}
	internal override void LoadFromXml(XmlNode node)
	{
		base.LoadFromXml(node);
		string value;
		// All attributes are visited in order, so with more than one val the last value read is
		// kept.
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
