/*
 * Holds the children of a chart-group XML element that includes a gap depth, and converts them
 * between three forms. ReadXml fills the fields from an XmlNode's children. ToXmlString writes the
 * fields back as c:-prefixed XML inside a tag the caller names. ToBytes hands them, keyed by
 * ElementIds entries, to the inherited vmethod_36 and vmethod_37 writers. The constructor creates
 * Series and AxisIds empty, so reading can append to them and writing can loop over them without
 * null checks.
 */
using System.Collections.Generic;
using System.Xml;

class Area3DChart : ChartElement
{
	internal GroupingElement Grouping;

	internal BooleanValue VaryColors;

	/// <summary>
	/// One entry per ser child, kept in document order.
	/// </summary>
	internal List<ChartSeries7> Series;

	internal DataLabels Labels;

	internal Gridlines DropLines;

	internal GapWidth GapDepth;

	/// <summary>
	/// Every axId child is appended, so two axId children give two entries, written back in the
	/// same order.
	/// </summary>
	internal List<IdValue> AxisIds;

	internal ExtensionList Extensions;

	internal Area3DChart()
	{
		Series = new List<ChartSeries7>();
		AxisIds = new List<IdValue>();
	}

	/// <summary>
	/// Scalar fields go through vmethod_36 and lists through vmethod_37, each under its own
	/// ElementIds key. The result is read from the inherited class61_0 after all the calls.
	/// </summary>
	internal override byte[] ToBytes()
	{
		vmethod_36(ElementIds.byte_546, Grouping);
		vmethod_36(ElementIds.byte_547, VaryColors);
		vmethod_37(ElementIds.byte_548, Series);
		vmethod_36(ElementIds.byte_549, Labels);
		vmethod_36(ElementIds.byte_550, DropLines);
		vmethod_37(ElementIds.byte_552, AxisIds);
		return class61_0.method_92();
	}

	internal override void ReadXml(XmlNode xmlNode_0)
	{
		// Base parsing of the node itself runs before any child is examined.
		base.vmethod_7(xmlNode_0);
		foreach (XmlNode childNode in xmlNode_0.ChildNodes)
		{
			string text = childNode.LocalName;
			// The hash only narrows the candidates. The string comparison in each case stops a
			// different name with the same hash from being read, and any child matching no case is
			// ignored.
			switch (NameHasher.smethod_0(text))
			{
			case 3340986984u:
				if (text == "gapDepth")
				{
					// A repeated single-valued child replaces the earlier one, so the last
					// gapDepth read is the one kept.
					GapDepth = new GapWidth();
					GapDepth.ReadXml(childNode);
				}
				break;
			case 777508719u:
				if (text == "extLst")
				{
					Extensions = new ExtensionList();
					Extensions.vmethod_7(childNode);
				}
				break;
			case 432835409u:
				if (text == "varyColors")
				{
					VaryColors = new BooleanValue();
					VaryColors.vmethod_7(childNode);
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
			case 1065574956u:
				if (text == "grouping")
				{
					Grouping = new GroupingElement();
					Grouping.ReadXml(childNode);
				}
				break;
			case 3033648167u:
				if (text == "dropLines")
				{
					DropLines = new Gridlines();
					DropLines.ReadXml(childNode);
				}
				break;
			case 3425112181u:
				if (text == "ser")
				{
					ChartSeries7 series = new ChartSeries7();
					series.ReadXml(childNode);
					Series.Add(series);
				}
				break;
			case 3636786672u:
				if (text == "dLbls")
				{
					Labels = new DataLabels();
					Labels.ReadXml(childNode);
				}
				break;
			}
		}
	}

	internal override string ToXmlString(string tagName)
	{
		// Children are written in this fixed order whatever order they were read in. For example,
		// an axId read before a ser is still written after it.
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
			// Null list entries are skipped rather than written as empty elements.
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
		if (GapDepth != null)
		{
			stringBuilder_0.Append(GapDepth.ToXmlString("c:gapDepth"));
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
