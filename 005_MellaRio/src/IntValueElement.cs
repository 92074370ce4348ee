/*
 * Holds an optional 32-bit integer taken from a val attribute. XML output goes through vmethod_23,
 * and the binary form widens the value to a nullable long.
 */
using System.Runtime.CompilerServices;

internal class IntValueElement : ChartElement
{
	internal int? Value;

	internal IntValueElement()
	{
	}

	/// <summary>
	/// The int? is widened to long? with null kept as null: Value 7 becomes 7L, and no value stays
	/// null.
	/// </summary>
	internal override byte[] ToBinary()
	{
		vmethod_27(ElementIds.byte_310, Value.HasValue ? new long?(Value.GetValueOrDefault()) : (long?)null);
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
				// An empty or missing val leaves Value null. Non-numeric or out-of-range text
				// makes int.Parse throw, e.g. "3000000000" exceeds int.MaxValue.
				if (item.LocalName == "val" && !string.IsNullOrEmpty(value))
				{
					method_6(true);
					Value = new int?(int.Parse(value));
				}
			}
		}
	}

	/// <summary>
	/// Writes a self-closing tag, with vmethod_23 handling the val attribute for the nullable
	/// value.
	/// </summary>
	internal override string ToXmlString(string elementName)
	{
		stringBuilder_0.Append("<");
		stringBuilder_0.Append(elementName);
		vmethod_23("val", Value);
		stringBuilder_0.Append("/>");
		return stringBuilder_0.ToString();
	}
}
