/*
 * Keeps the ordered list of point indices read from secondPiePt children and writes it back as XML
 * or bytes in list order.
 */
using System.Collections.Generic;
using System.Xml;

class SecondPieList : ChartElement
{
	internal List<IdValue> SecondPiePoints;

	internal SecondPieList()
	{
		SecondPiePoints = new List<IdValue>();
	}

	internal override byte[] ToBytes()
	{
		foreach (IdValue item in SecondPiePoints)
		{
			vmethod_36(ElementIds.byte_386, item);
		}
		return class61_0.method_92();
	}

	internal override void ReadXml(XmlNode node)
	{
		IdValue item = default(IdValue);
		base.ReadXml(node);
		foreach (XmlNode childNode in node.ChildNodes)
		{
			// Each secondPiePt child is appended as a new IdValue, so duplicates and document
			// order are kept. Other children are ignored.
			if (childNode.LocalName == "secondPiePt")
			{
				item = new IdValue();
				item.LoadFromXml(childNode);
				SecondPiePoints.Add(item);
			}
		}
	}

	internal override string ToXml(string elementName)
	{
		int index = 0;
		IdValue point = null;
		stringBuilder_0.Append("<");
		stringBuilder_0.Append(elementName);
		stringBuilder_0.Append(">");
		for (index = 0; index < SecondPiePoints.Count; index++)
		{
			point = SecondPiePoints[index];
			// Skipping nulls keeps a hand-edited list from throwing here. Each remaining entry
			// becomes one c:secondPiePt element.
			if (point != null)
			{
				stringBuilder_0.Append(point.ToXml("c:secondPiePt"));
			}
		}
		stringBuilder_0.Append("</");
		stringBuilder_0.Append(elementName);
		stringBuilder_0.Append(">");
		return stringBuilder_0.ToString();
	}
}
