/*
 * Holds a line-chart group: grouping, varyColors, LineSeries list, data labels, drop and high-low
 * lines, up-down bars, marker and smooth flags, axis ids and extensions. ReadXml builds one object
 * per recognised child, and ToXmlString writes the non-null ones back in a fixed order under c:
 * tags. ToBytes passes the same fields, without Extensions, to the inherited byte writers. Unlike
 * the area chart classes, its series are LineSeries and are written through their ToXml method.
 */
using System.Collections.Generic;
using System.Xml;

class LineChart : ChartElement
{
	internal GroupingElement Grouping;

	internal BooleanValue VaryColors;

	internal List<LineSeries> Series;

	internal DataLabels Labels;

	/// <summary>
	/// DropLines and HiLowLines share the Gridlines type. Only the field they are stored in records
	/// which child they came from, and that field decides the tag used on output.
	/// </summary>
	internal Gridlines DropLines;

	internal Gridlines HiLowLines;

	internal UpDownBars UpDown;

	/// <summary>
	/// Marker and Smooth are BooleanValue objects, read with vmethod_7 and written with vmethod_6
	/// under c:marker and c:smooth.
	/// </summary>
	internal BooleanValue Marker;

	internal BooleanValue Smooth;

	internal List<IdValue> AxisIds;

	internal ExtensionList Extensions;

	internal LineChart()
	{
		Series = new List<LineSeries>();
		AxisIds = new List<IdValue>();
	}

	/// <summary>
	/// Scalars go through vmethod_36 and the two lists through vmethod_37, each with its own
	/// ElementIds key. The result is read from class61_0 after the last call.
	/// </summary>
	internal override byte[] ToBytes()
	{
		vmethod_36(ElementIds.byte_535, Grouping);
		vmethod_36(ElementIds.byte_536, VaryColors);
		vmethod_37(ElementIds.byte_537, Series);
		vmethod_36(ElementIds.byte_538, Labels);
		vmethod_36(ElementIds.byte_539, DropLines);
		vmethod_36(ElementIds.byte_540, HiLowLines);
		vmethod_36(ElementIds.byte_541, UpDown);
		vmethod_36(ElementIds.byte_542, Marker);
		vmethod_36(ElementIds.byte_543, Smooth);
		vmethod_37(ElementIds.byte_544, AxisIds);
		return class61_0.method_92();
	}

	internal override void ReadXml(XmlNode xmlNode_0)
	{
		// The base class parses the node itself before its children are examined.
		base.vmethod_7(xmlNode_0);
		foreach (XmlNode childNode in xmlNode_0.ChildNodes)
		{
			string text = childNode.LocalName;
			// The hash narrows the choice and the exact string comparison confirms it. Names
			// matching no case are skipped, so they are lost on a later ToXmlString.
			switch (NameHasher.smethod_0(text))
			{
			case 432835409u:
				if (text == "varyColors")
				{
					VaryColors = new BooleanValue();
					VaryColors.vmethod_7(childNode);
				}
				break;
			case 24442543u:
				if (text == "smooth")
				{
					// A second smooth child replaces the first; only the last one read is kept.
					Smooth = new BooleanValue();
					Smooth.vmethod_7(childNode);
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
			case 777508719u:
				if (text == "extLst")
				{
					Extensions = new ExtensionList();
					Extensions.vmethod_7(childNode);
				}
				break;
			case 2538821771u:
				if (text == "hiLowLines")
				{
					HiLowLines = new Gridlines();
					HiLowLines.ReadXml(childNode);
				}
				break;
			case 3033648167u:
				if (text == "dropLines")
				{
					DropLines = new Gridlines();
					DropLines.ReadXml(childNode);
				}
				break;
			case 3051908126u:
				if (text == "upDownBars")
				{
					UpDown = new UpDownBars();
					UpDown.ReadXml(childNode);
				}
				break;
			case 3086496151u:
				if (text == "marker")
				{
					Marker = new BooleanValue();
					Marker.vmethod_7(childNode);
				}
				break;
			case 3425112181u:
				if (text == "ser")
				{
					// Each ser child is parsed into a new LineSeries and appended, so two ser
					// children give Series.Count of 2 in document order.
					LineSeries series = new LineSeries();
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
		// Children are written in this order: grouping, varyColors, series, dLbls, dropLines,
		// hiLowLines, upDownBars, marker, smooth, axis ids, extLst. For example, a smooth read
		// before the series is still written after them.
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
			LineSeries series = Series[i];
			// Null series entries are skipped.
			if (series != null)
			{
				stringBuilder_0.Append(series.ToXml("c:ser"));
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
		if (HiLowLines != null)
		{
			stringBuilder_0.Append(HiLowLines.ToXml("c:hiLowLines"));
		}
		if (UpDown != null)
		{
			stringBuilder_0.Append(UpDown.ToXml("c:upDownBars"));
		}
		if (Marker != null)
		{
			stringBuilder_0.Append(Marker.vmethod_6("c:marker"));
		}
		if (Smooth != null)
		{
			stringBuilder_0.Append(Smooth.vmethod_6("c:smooth"));
		}
		for (int j = 0; j < AxisIds.Count; j++)
		{
			IdValue axisId = AxisIds[j];
			// Null axis ids are skipped, so only non-null entries produce c:axId elements.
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
