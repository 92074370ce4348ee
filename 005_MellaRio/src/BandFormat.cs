/*
 * Holds one band format, an index plus optional shape properties, read from an XML element and
 * written back as XML text or as bytes. Both writers emit the index before the shape properties.
 */
using System.Xml;

class BandFormat : ChartElement
{
	internal IdValue Index;

	internal ShapeProperties ShapeProperties;

	internal BandFormat()
	{
	}

	internal override byte[] ToBytes()
	{
		vmethod_36(ElementIds.byte_376, Index);
		method_11(ElementIds.byte_377, ShapeProperties);
		return class61_0.method_92();
	}

	internal override void ReadXml(XmlNode node)
	{
		base.ReadXml(node);
		foreach (XmlNode childNode in node.ChildNodes)
		{
			// Children are matched by local name, so the prefix is ignored. Unknown children are
			// skipped, and a repeated child replaces the value read earlier.
			switch (childNode.LocalName)
			{
			case "idx":
				Index = new IdValue();
				Index.LoadFromXml(childNode);
				break;
			case "spPr":
				ShapeProperties = new ShapeProperties();
				ShapeProperties.ParseXml(childNode);
				break;
			}
		}
	}

	internal override string ToXml(string elementName)
	{
		stringBuilder_0.Append("<");
		stringBuilder_0.Append(elementName);
		stringBuilder_0.Append(">");
		if (Index != null)
		{
			stringBuilder_0.Append(Index.ToXml("c:idx"));
		}
		if (ShapeProperties != null)
		{
			stringBuilder_0.Append(ShapeProperties.vmethod_5());
		}
		stringBuilder_0.Append("</");
		stringBuilder_0.Append(elementName);
		stringBuilder_0.Append(">");
		return stringBuilder_0.ToString();
	}
}
