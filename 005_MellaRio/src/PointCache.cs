/*
 * Keeps an ordered list of numeric points read from pt children and written back in the same order
 * as XML or bytes.
 */
using System.Collections.Generic;
using System.Xml;

class PointCache : ChartElement
{
	internal List<NumericPoint> Points;

	internal PointCache()
	{
		Points = new List<NumericPoint>();
	}

	internal override byte[] ToBytes()
	{
		foreach (NumericPoint item in Points)
		{
			vmethod_36(ElementIds.byte_350, item);
		}
		return class61_0.method_92();
	}

	internal override void ReadXml(XmlNode node)
	{
		NumericPoint item = default(NumericPoint);
		base.ReadXml(node);
		foreach (XmlNode childNode in node.ChildNodes)
		{
			// Only pt children count, and any other element is skipped.
			if (childNode.LocalName == "pt")
			{
				item = new NumericPoint();
				item.ReadXml(childNode);
				Points.Add(item);
			}
		}
	}

	internal override string ToXml(string elementName)
	{
		int index = 0;
		NumericPoint point = null;
		stringBuilder_0.Append("<");
		stringBuilder_0.Append(elementName);
		stringBuilder_0.Append(">");
		for (index = 0; index < Points.Count; index++)
		{
			point = Points[index];
			// Null entries are skipped. They can only come from direct list edits, since ReadXml
			// adds only new instances.
			if (point != null)
			{
				stringBuilder_0.Append(point.ToXml("c:pt"));
			}
		}
		stringBuilder_0.Append("</");
		stringBuilder_0.Append(elementName);
		stringBuilder_0.Append(">");
		return stringBuilder_0.ToString();
	}
}
