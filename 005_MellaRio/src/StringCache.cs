/*
 * Holds a cached series: a point count, an ordered list of points, and an extension list. Points
 * starts as an empty list, so it is never null. Each pt child is appended in document order, and
 * ReadXml does not clear entries added earlier. ToXml and GetBytes both write the count first,
 * then each point in list order.
 */
using System.Drawing.Text;
using System.Xml;
using System.Collections.Generic;
using TR = System.Text.RegularExpressions;
using MellaRio.Core;
using MellaRio;

internal class StringCache : ChartElement
{
	/// <summary>
	/// Kept exactly as read from ptCount, independent of how many entries Points holds.
	/// </summary>
	internal IdValue PointCount;

	internal List<NumericPoint> Points;

	internal ExtensionList Extensions;

	internal StringCache()
	{
		this.Points = new List<NumericPoint>();
	}

	/// <summary>
	/// Every point is written under the same element id, one after another.
	/// </summary>
	internal override byte[] GetBytes()
	{
		this.WriteElement(ElementIds.StringCachePointCount, this.PointCount);
		foreach (NumericPoint item in this.Points)
		{
			this.WriteElement(ElementIds.StringCachePoint, item);
		}
		return this.writer.ToArray();
	}

	internal override void ReadXml(XmlNode node)
	{
		base.ReadXml(node);
		foreach (XmlNode xmlNode in node.ChildNodes)
		{
			string localName;
			if ((localName = xmlNode.LocalName) != null)
			{
				if (!(localName == "ptCount"))
				{
					if (!(localName == "pt"))
					{
						if (localName == "extLst")
						{
							this.Extensions = new ExtensionList();
							this.Extensions.ReadXml(xmlNode);
						}
					}
					else
					{
						NumericPoint item = new NumericPoint();
						item.ReadXml(xmlNode);
						// Points are added in the order their elements appear.
						this.Points.Add(item);
					}
				}
				else
				{
					this.PointCount = new IdValue();
					this.PointCount.LoadFromXml(xmlNode);
				}
			}
		}
	}

	/// <summary>
	/// Null children are passed to AppendChildXml along with their c: names, and it decides what to
	/// emit.
	/// </summary>
	internal override string ToXml(string elementName)
	{
		this.xmlBuilder.Append("<").Append(elementName).Append(">");
		this.AppendChildXml(this.PointCount, "c:ptCount");
		foreach (NumericPoint item in this.Points)
		{
			this.AppendChildXml(item, "c:pt");
		}
		this.AppendChildXml(this.Extensions, "c:extLst");
		this.xmlBuilder.Append("</").Append(elementName).Append(">");
		return this.xmlBuilder.ToString();
	}
}
