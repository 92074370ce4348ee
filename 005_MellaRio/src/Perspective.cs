/*
 * Holds the perspective setting as a nullable byte parsed from the "val" attribute, written to the
 * binary form through vmethod_29 and to XML as a self-closing element whose value is widened to
 * int.
 */
using System.Xml;

/// <summary>
///  Contain the class for perspective.
/// 
/// </summary>
class Perspective : ChartElement
{
	internal byte? Value;


	internal Perspective()
	{
	}

	internal override byte[] Serialize()
	{
		this.vmethod_29(ElementIds.byte_604, Value);
		return class61_0.method_92();
	}
	internal override void LoadFromXml(XmlNode node)
	{
		base.LoadFromXml(node);
		string value;
		foreach (XmlAttribute xmlAttribute in node.Attributes)
		{
			value = xmlAttribute.Value;
			// An empty or missing val leaves Value null; byte.Parse throws for text that is not a
			// number from 0 to 255, and by then method_6(true) has already run.
			if (xmlAttribute.LocalName == "val" && !string.IsNullOrEmpty(value))
			{
				method_6(true);
				Value = new byte?(byte.Parse(value));
			}
		}
	}

	internal override string ToXml(string elementName)
	{
		stringBuilder_0.Append("<");
		stringBuilder_0.Append(elementName);
		this.vmethod_23("val", Value.HasValue ? new int?((int)Value.GetValueOrDefault()) : ((int?)null));
		stringBuilder_0.Append("/>");
		return stringBuilder_0.ToString();
	}
}
