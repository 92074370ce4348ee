/*
 * Holds an optional 64-bit integer taken from a val attribute. The same nullable value is passed
 * unchanged to the binary writer and, through vmethod_30, to the XML writer.
 */
using System.Runtime.CompilerServices;

internal class LongValueElement : ChartElement
{
	internal long? Value;

	internal LongValueElement()
	{
	}

	/// <summary>
	/// Value is passed straight through as long?, so null is given to vmethod_27 as null.
	/// </summary>
	internal override byte[] ToBinary()
	{
		vmethod_27(ElementIds.byte_311, Value);
		return class61_0.method_92();
	}

	internal override void LoadFromXml(System.Xml.XmlNode node)
	{
		base.LoadFromXml(node);
		System.Xml.XmlAttributeCollection attributes = node.Attributes;
		if (attributes != null)
		{
			System.Xml.XmlAttributeCollection xmlAttributeCollections = attributes;
			for (int i = 0; i < xmlAttributeCollections.Count; i++)
			{
				System.Xml.XmlAttribute item = xmlAttributeCollections[i];
				string value = item.Value;
				// Empty or absent val leaves Value null. Text that is not a valid long makes
				// long.Parse throw, e.g. "1.5" or "abc".
				if (item.LocalName == "val" && !string.IsNullOrEmpty(value))
				{
					method_6(true);
					Value = new long?(long.Parse(value));
				}
			}
		}
	}

	/// <summary>
	/// Emits a self-closing tag, with vmethod_30 handling the val attribute.
	/// </summary>
	internal override string ToXmlString(string elementName)
	{
		stringBuilder_0.Append("<");
		stringBuilder_0.Append(elementName);
		vmethod_30("val", Value);
		stringBuilder_0.Append("/>");
		return stringBuilder_0.ToString();
	}
}
