/*
 * Holds the Y rotation as a nullable int parsed from the "val" attribute, written to the binary
 * form widened to a nullable long through vmethod_27 and to XML as a self-closing element.
 */
using System.Xml;

/// <summary>
///  Contain the class for Y rotation.
/// 
/// </summary>
class RotationY : ChartElement
{
	internal int? Value;


	internal RotationY()
	{
	}

	internal override byte[] Serialize()
	{
		this.vmethod_27(ElementIds.byte_606, Value.HasValue ? new long?((long)Value.GetValueOrDefault()) : ((long?)null));
		return class61_0.method_92();
	}
	internal override void LoadFromXml(XmlNode node)
	{
		base.LoadFromXml(node);
		string value;
		foreach (XmlAttribute xmlAttribute in node.Attributes)
		{
			value = xmlAttribute.Value;
			if (xmlAttribute.LocalName == "val" && !string.IsNullOrEmpty(value))
			{
				method_6(true);
				// An empty or missing val leaves Value null; int.Parse throws on text that is not
				// a number or is out of int range, after method_6(true) has run.
				Value = new int?(int.Parse(value));
			}
		}
	}
	internal override string ToXml(string elementName)
	{
		stringBuilder_0.Append("<");
		stringBuilder_0.Append(elementName);
		this.vmethod_23("val", Value);
		stringBuilder_0.Append("/>");
		return stringBuilder_0.ToString();
	}
}
