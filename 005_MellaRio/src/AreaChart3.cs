/*
 * Holds a chart-group element's grouping, varyColors, ChartSeries7 list, data labels, drop lines,
 * axis ids and extension list. ReadXml parses them from XML children, ToXmlString writes them back
 * under fixed c: tag names, and ToBytes passes them to the inherited byte writers under ElementIds
 * keys. Fields stay null until a matching child is read, and null fields are left out of the XML.
 * The two lists start empty so that parsing only ever appends to them.
 */
using System.Collections.Generic;
using System.Xml;

internal class AreaChart3 : ChartElement
{
	internal GroupingElement Grouping;

	internal BooleanValue VaryColors;

	internal List<ChartSeries7> Series;

	internal DataLabels Labels;

	internal Gridlines DropLines;

	internal List<IdValue> AxisIds;

	internal ExtensionList Extensions;

	internal AreaChart3()
	{
		Series = new List<ChartSeries7>();
		AxisIds = new List<IdValue>();
	}

	/// <summary>
	/// Each scalar goes through vmethod_36 and each list through vmethod_37, with its own
	/// ElementIds key. The bytes are taken from class61_0 once every field has been passed.
	/// </summary>
	internal override byte[] ToBytes()
	{
		vmethod_36(ElementIds.byte_566, Grouping);
		vmethod_36(ElementIds.byte_567, VaryColors);
		vmethod_37(ElementIds.byte_568, Series);
		vmethod_36(ElementIds.byte_569, Labels);
		vmethod_36(ElementIds.byte_570, DropLines);
		vmethod_37(ElementIds.byte_571, AxisIds);
		return class61_0.method_92();
	}

	internal override void ReadXml(XmlNode xmlNode_0)
	{
		// The base class reads the node itself first; the loop then handles only its children.
		base.vmethod_7(xmlNode_0);
		foreach (XmlNode childNode in xmlNode_0.ChildNodes)
		{
			string text = childNode.LocalName;
			// A matching hash is confirmed by the exact string comparison in each case. Children
			// with any other local name are skipped, and the namespace prefix plays no part in
			// matching.
			switch (NameHasher.smethod_0(text))
			{
			case 3425112181u:
				if (text == "ser")
				{
					ChartSeries7 series = new ChartSeries7();
					series.ReadXml(childNode);
					// Each ser child gets its own ChartSeries7, parsed before it is appended, so
					// Series keeps document order.
					Series.Add(series);
				}
				break;
			case 432835409u:
				if (text == "varyColors")
				{
					VaryColors = new BooleanValue();
					VaryColors.vmethod_7(childNode);
				}
				break;
			case 3033648167u:
				if (text == "dropLines")
				{
					DropLines = new Gridlines();
					DropLines.ReadXml(childNode);
				}
				break;
			case 1065574956u:
				if (text == "grouping")
				{
					Grouping = new GroupingElement();
					Grouping.ReadXml(childNode);
				}
				break;
			case 777508719u:
				if (text == "extLst")
				{
					Extensions = new ExtensionList();
					Extensions.vmethod_7(childNode);
				}
				break;
			case 3636786672u:
				if (text == "dLbls")
				{
					Labels = new DataLabels();
					Labels.ReadXml(childNode);
				}
				break;
			case 1551582481u:
				if (text == "axId")
				{
					IdValue axisId = new IdValue();
					axisId.LoadFromXml(childNode);
					AxisIds.Add(axisId);
				}
				break;
			}
		}
	}

	internal override string ToXmlString(string tagName)
	{
		// The output order is fixed: grouping, varyColors, series, dLbls, dropLines, axis ids,
		// then extLst, regardless of input order.
		stringBuilder_0.Append("<");
		stringBuilder_0.Append(tagName);
		stringBuilder_0.Append(">");
		if (Grouping != null)
		{
			stringBuilder_0.Append(Grouping.ToXml("c:grouping"));
		}
		if (VaryColors != null)
		{
			stringBuilder_0.Append(VaryColors.vmethod_6("c:varyColors"));
		}
		for (int i = 0; i < Series.Count; i++)
		{
			ChartSeries7 series = Series[i];
			// Null entries in the list are skipped.
			if (series != null)
			{
				stringBuilder_0.Append(series.ToXmlString("c:ser"));
			}
		}
		if (Labels != null)
		{
			stringBuilder_0.Append(Labels.ToXml("c:dLbls"));
		}
		if (DropLines != null)
		{
			stringBuilder_0.Append(DropLines.ToXml("c:dropLines"));
		}
		for (int j = 0; j < AxisIds.Count; j++)
		{
			IdValue axisId = AxisIds[j];
			if (axisId != null)
			{
				stringBuilder_0.Append(axisId.ToXml("c:axId"));
			}
		}
		if (Extensions != null)
		{
			stringBuilder_0.Append(Extensions.vmethod_6("c:extLst"));
		}
		stringBuilder_0.Append("</");
		stringBuilder_0.Append(tagName);
		stringBuilder_0.Append(">");
		return stringBuilder_0.ToString();
	}
}
