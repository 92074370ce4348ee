/*
 * Represents one numeric data point: an optional idx attribute plus the text of a v child.
 * vmethod_7 reads both, and vmethod_6 writes them back as an element that wraps a c:v element.
 */
using System;
using System.Xml;
internal class NumericPoint : ChartElement
{
	internal string PointText;

	internal long? PointIndex;

	internal NumericPoint()
	{
	}

	internal override byte[] vmethod_8()
	{
		vmethod_34(ElementIds.byte_133, PointText);
		vmethod_27(ElementIds.byte_134, PointIndex);
		return class61_0.method_92();
	}

	internal override void vmethod_7(XmlNode node)
	{
		XmlAttribute xmlAttribute;
		base.vmethod_7(node);
		foreach (XmlAttribute attribute in node.Attributes)
		{
			if (!(attribute.LocalName == "idx"))
			{
				continue;
			}
			xmlAttribute = attribute;
			// An empty idx leaves PointIndex unchanged. Otherwise long.Parse uses the current
			// culture and throws on text that is not an integer in long range.
			if (!string.IsNullOrEmpty(xmlAttribute.Value))
			{
				method_6(bool_2: true);
				PointIndex = long.Parse(xmlAttribute.Value);
			}
		}
		foreach (XmlNode childNode in node.ChildNodes)
		{
			// If several v children appear, the last one's inner text is kept; with none,
			// PointText stays null and no c:v is written.
			if ("v" == childNode.LocalName)
			{
				PointText = childNode.InnerText;
			}
		}
	}

	internal override string vmethod_6(string elementName)
	{
		stringBuilder_0.Append("<").Append(elementName);
		if (PointIndex.HasValue)
		{
			vmethod_35("idx", PointIndex.ToString());
		}
		stringBuilder_0.Append(">");
		if (PointText != null)
		{
			// Text containing a space gets xml:space="preserve" so the spaces survive a round
			// trip; the text itself is escaped before it is appended.
			if (-1 != PointText.IndexOf(' '))
			{
				stringBuilder_0.Append("<c:v xml:space=\"preserve\">");
			}
			else
			{
				stringBuilder_0.Append("<c:v>");
			}
			// For example, escaping turns a<b into a&lt;b.
			stringBuilder_0.Append(System.Security.SecurityElement.Escape(PointText));
			stringBuilder_0.Append("</c:v>");
		}
		stringBuilder_0.Append("</").Append(elementName).Append(">");
		return stringBuilder_0.ToString();
	}
}
