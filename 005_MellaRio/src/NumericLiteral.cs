/*
 * Holds a list of numbers given in place as a format code, a point count, a list of points and an
 * extension list. LoadFromXml appends a NumericPoint2 for every pt child, in document order, while
 * the other children replace single fields. ToXmlString writes the format code with escaping, the
 * count, every non-null point and the extension list. ToBinary writes the format code, the count
 * and each point with its own tag.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Xml;

internal class NumericLiteral : ChartElement
{
	internal string FormatCode;

	internal IdValue PointCount;

	internal List<NumericPoint2> Points;

	internal ExtensionList ExtensionList;

	/// <summary>
	/// Points starts as an empty list, so callers can add to it, and serialisation can loop over
	/// it, without a null check.
	/// </summary>
	internal NumericLiteral()
	{
		Points = new List<NumericPoint2>();
	}

	internal override byte[] ToBinary()
	{
		vmethod_34(ElementIds.byte_332, FormatCode);
		vmethod_36(ElementIds.byte_333, PointCount);
		// Every point is written under the same tag, once per list entry, so the binary form keeps
		// the list's order and length.
		foreach (NumericPoint2 point in Points)
		{
			vmethod_36(ElementIds.byte_334, point);
		}
		return class61_0.method_92();
	}

	internal override void LoadFromXml(XmlNode node)
	{
		base.LoadFromXml(node);
		XmlNodeList childNodes = node.ChildNodes;
		if (childNodes != null)
		{
			XmlNodeList xmlNodeLists = childNodes;
			for (int i = 0; i < xmlNodeLists.Count; i++)
			{
				XmlNode item = xmlNodeLists[i];
				string localName = item.LocalName;
				if (localName != null)
				{
					// formatCode comes from the child element's inner text here, not from an
					// attribute as in NumericPoint2.
					if (localName == "formatCode")
					{
						FormatCode = item.InnerText;
						continue;
					}
					else if (localName == "ptCount")
					{
						PointCount = new IdValue();
						PointCount.LoadFromXml(item);
						continue;
					}
					else if (localName == "pt")
					{
						NumericPoint2 point = new NumericPoint2();
						point.LoadFromXml(item);
						Points.Add(point);
						continue;
					}
					else
					{
						if (localName == "extLst")
						{
							ExtensionList = new ExtensionList();
							ExtensionList.vmethod_7(item);
							continue;
						}
						else
						{
							continue;
						}
					}
				}
			}
		}
	}

	internal override string ToXmlString(string elementName)
	{
		stringBuilder_0.Append("<");
		stringBuilder_0.Append(elementName);
		stringBuilder_0.Append(">");
		if (FormatCode != null)
		{
			// A space or newline in the format code triggers xml:space="preserve", e.g. "0.00 %".
			// A format code of "0.00" is written plainly.
			if (-1 == FormatCode.IndexOf(' ') && -1 == FormatCode.IndexOf('\n'))
			{
				stringBuilder_0.Append("<c:formatCode>");
			}
			else
			{
				stringBuilder_0.Append("<c:formatCode xml:space=\"preserve\">");
			}
			stringBuilder_0.Append(FormatCode.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;"));
			stringBuilder_0.Append("</c:formatCode>");
		}
		if (PointCount != null)
		{
			stringBuilder_0.Append(PointCount.ToXml("c:ptCount"));
		}
		// Null entries in Points are skipped in the XML output, but the count written from
		// PointCount is not adjusted to match.
		for (int i = 0; i < Points.Count; i++)
		{
			NumericPoint2 point = Points[i];
			if (point != null)
			{
				stringBuilder_0.Append(point.ToXmlString("c:pt"));
			}
		}
		if (ExtensionList != null)
		{
			stringBuilder_0.Append(ExtensionList.vmethod_6("c:extLst"));
		}
		stringBuilder_0.Append("</");
		stringBuilder_0.Append(elementName);
		stringBuilder_0.Append(">");
		return stringBuilder_0.ToString();
	}
}
