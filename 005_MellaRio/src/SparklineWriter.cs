/*
 * Serializes a worksheet's sparkline groups to XML as an extension block: an outer ext element, a
 * sparklineGroups list, then one sparklineGroup per group, each holding its settings, color
 * children, an optional date-axis formula and its sparklines. Control runs from
 * SerializeSparklineGroups to WriteSparklineGroup, then WriteSparklineCollection, then
 * WriteSparkline, one nesting level each. Each level checks for empty input and writes nothing for
 * it. The excelVersion field backs Version, and WriteNamespaces switches on Version.
 */
using System;
using System.Xml;

using MellaRio;
using MellaRio.Core.Spreadsheet;

internal class SparklineWriter : AttributePairWriter
{
	/// <summary>
	/// Internal and writable, so code in the same assembly can change the value Version reports; it
	/// starts at Version2010.
	/// </summary>
	internal ExcelVersion excelVersion = ExcelVersion.Version2010;

	public override ExcelVersion Version
	{
		get
		{
			return excelVersion;
		}
	}

	public SparklineWriter(XlsWorkbook workbook)
		: base(workbook)
	{
	}

	/// <summary>
	/// Overrides the base writer's sparkline step and hands all the work to
	/// SerializeSparklineGroups, which may write nothing.
	/// </summary>
	protected override void WriteSparklines(XmlWriter writer, XlsWorksheet sheet)
	{
		SerializeSparklineGroups(writer, sheet);
	}

	public void SerializeSparklineGroups(XmlWriter writer, XlsWorksheet sheet)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
		if (sheet == null)
		{
			throw new ArgumentNullException("sheet");
		}
		// With no groups, not even the ext wrapper is written.
		if (sheet.SparklineGroups.Count == 0)
		{
			return;
		}
		// A single group that is empty, or holds one empty collection, also suppresses the
		// wrapper. With two or more groups the wrapper is written, and WriteSparklineGroup then
		// skips each empty group on its own.
		if (sheet.SparklineGroups.Count == 1)
		{
			SparklineGroup firstGroup = sheet.SparklineGroups[0] as SparklineGroup;
			if (firstGroup.Count == 0)
			{
				return;
			}
			if (firstGroup.Count == 1 && (firstGroup[0] as SparklineCollection).Count == 0)
			{
				return;
			}
		}
		// The ext element and its uri attribute use the same namespace string. Declaring x14 here
		// and xme on sparklineGroups lets the nested elements in those namespaces be written with
		// these prefixes.
		writer.WriteStartElement("ext", "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main");
		writer.WriteAttributeString("uri", "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main");
		writer.WriteAttributeString("xmlns", "x14", null, "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main");
		writer.WriteStartElement("sparklineGroups", "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main");
		writer.WriteAttributeString("xmlns", "xme", null, "http://schemas.microsoft.com/office/excel/2006/main");
		foreach (SparklineGroup sparklineGroup in sheet.SparklineGroups)
		{
			WriteSparklineGroup(writer, sheet, sparklineGroup);
		}
		// The first call closes sparklineGroups and the second closes ext.
		writer.WriteEndElement();
		writer.WriteEndElement();
	}

	private void WriteSparklineGroup(XmlWriter writer, XlsWorksheet sheet, SparklineGroup group)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
		if (sheet == null)
		{
			throw new ArgumentNullException("sheet");
		}
		if (group == null)
		{
			throw new ArgumentNullException("group");
		}
		if (group.Count == 0)
		{
			return;
		}
		// Same emptiness test as the caller, so an empty group produces no sparklineGroup element.
		if (group.Count == 1 && (group[0] as SparklineCollection).Count == 0)
		{
			return;
		}
		writer.WriteStartElement("sparklineGroup", "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main");
		// manualMax is written only for a Custom axis. maxAxisType further down is written for
		// both Same and Custom.
		if (group.VerticalAxisMaximum != null && group.VerticalAxisMaximum.Type == SpartlineVerticalAxisType.Custom)
		{
			writer.WriteAttributeString("manualMax", XmlConvert.ToString(group.VerticalAxisMaximum.Value));
		}
		if (group.VerticalAxisMinimum != null && group.VerticalAxisMinimum.Type == SpartlineVerticalAxisType.Custom)
		{
			writer.WriteAttributeString("manualMin", XmlConvert.ToString(group.VerticalAxisMinimum.Value));
		}
		// lineWeight is written only for Line type.
		if (group.SparklineType == SparklineType.Line)
		{
			writer.WriteAttributeString("lineWeight", XmlConvert.ToString(group.LineWeight));
		}
		SparklineType sparklineType = group.SparklineType;
		// Only Stacked and Column produce a type attribute. Line and any other value leave it out.
		switch (sparklineType)
		{
		case SparklineType.Stacked:
			writer.WriteAttributeString("type", "operator");
			break;
		case SparklineType.Column:
			writer.WriteAttributeString("type", "column");
			break;
		}
		// dateAxis needs both the flag and a range. The f element further down depends only on the
		// range being non-null.
		if (group.IsHorizontalDateAxis && group.HorizontalDateAxisRange != null)
		{
			writer.WriteAttributeString("dateAxis", "1");
		}
		// Any EmptyCellsType other than Gaps or Line writes no displayEmptyCellsAs.
		switch (group.EmptyCellsType)
		{
		case SparklineEmptyCells.Gaps:
			writer.WriteAttributeString("displayEmptyCellsAs", "gap");
			break;
		case SparklineEmptyCells.Line:
			writer.WriteAttributeString("displayEmptyCellsAs", "span");
			break;
		}
		// Markers are written only for Line groups, whatever ShowMarkers says for other types.
		if (group.ShowMarkers && group.SparklineType == SparklineType.Line)
		{
			writer.WriteAttributeString("markers", "1");
		}
		// Each flag is written as "1" when true and left out when false.
		if (group.ShowHighPoint)
		{
			writer.WriteAttributeString("high", "1");
		}
		if (group.ShowLowPoint)
		{
			writer.WriteAttributeString("low", "1");
		}
		if (group.ShowFirstPoint)
		{
			writer.WriteAttributeString("first", "1");
		}
		if (group.ShowLastPoint)
		{
			writer.WriteAttributeString("last", "1");
		}
		if (group.ShowNegativePoint)
		{
			writer.WriteAttributeString("negative", "1");
		}
		if (group.ShowHorizontalAxis)
		{
			writer.WriteAttributeString("displayXAxis", "1");
		}
		if (group.IsDisplayHidden)
		{
			writer.WriteAttributeString("displayHidden", "1");
		}
		// Axis types other than Same or Custom write no maxAxisType. The minimum side below
		// follows the same rule.
		if (group.VerticalAxisMaximum != null)
		{
			switch (group.VerticalAxisMaximum.Type)
			{
			case SpartlineVerticalAxisType.Same:
				writer.WriteAttributeString("maxAxisType", "group");
				break;
			case SpartlineVerticalAxisType.Custom:
				writer.WriteAttributeString("maxAxisType", "custom");
				break;
			}
		}
		if (group.VerticalAxisMinimum != null)
		{
			switch (group.VerticalAxisMinimum.Type)
			{
			case SpartlineVerticalAxisType.Same:
				writer.WriteAttributeString("minAxisType", "group");
				break;
			case SpartlineVerticalAxisType.Custom:
				writer.WriteAttributeString("minAxisType", "custom");
				break;
			}
		}
		if (group.PlotRightToLeft)
		{
			writer.WriteAttributeString("rightToLeft", "1");
		}
		// All attributes must be written before this first child, because XmlWriter cannot add
		// attributes to an element once its content has started. Each color is formatted with "X",
		// which gives uppercase hex with no padding: a Value of 255 becomes "FF".
		writer.WriteStartElement("colorSeries", "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main");
		OColor sparklineColor = new OColor(group.SparklineColor);
		writer.WriteAttributeString("rgb", sparklineColor.Value.ToString("X"));
		writer.WriteEndElement();
		writer.WriteStartElement("colorNegative", "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main");
		OColor negativePointColor = new OColor(group.NegativePointColor);
		writer.WriteAttributeString("rgb", negativePointColor.Value.ToString("X"));
		writer.WriteEndElement();
		writer.WriteStartElement("colorAxis", "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main");
		OColor horizontalAxisColor = new OColor(group.HorizontalAxisColor);
		writer.WriteAttributeString("rgb", horizontalAxisColor.Value.ToString("X"));
		writer.WriteEndElement();
		// For Line groups an extra color element for markers goes between the axis color and the
		// first-point color.
		if (group.SparklineType == SparklineType.Line)
		{
			writer.WriteStartElement("colorSeries", "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main");
			OColor markersColor = new OColor(group.MarkersColor);
			writer.WriteAttributeString("rgb", markersColor.Value.ToString("X"));
			writer.WriteEndElement();
		}
		writer.WriteStartElement("colorSeries", "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main");
		OColor firstPointColor = new OColor(group.FirstPointColor);
		writer.WriteAttributeString("rgb", firstPointColor.Value.ToString("X"));
		writer.WriteEndElement();
		writer.WriteStartElement("colorSeries", "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main");
		OColor lastPointColor = new OColor(group.LastPointColor);
		writer.WriteAttributeString("rgb", lastPointColor.Value.ToString("X"));
		writer.WriteEndElement();
		writer.WriteStartElement("colorSeries", "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main");
		OColor highPointColor = new OColor(group.HighPointColor);
		writer.WriteAttributeString("rgb", highPointColor.Value.ToString("X"));
		writer.WriteEndElement();
		writer.WriteStartElement("colorSeries", "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main");
		OColor lastPointColor2 = new OColor(group.LastPointColor);
		writer.WriteAttributeString("rgb", lastPointColor2.Value.ToString("X"));
		writer.WriteEndElement();
		// Dollar signs are removed, so "$A$1:$A$5" is written as "A1:A5".
		if (group.HorizontalDateAxisRange != null)
		{
			writer.WriteStartElement("f", "http://schemas.microsoft.com/office/excel/2006/main");
			writer.WriteString(group.HorizontalDateAxisRange.RangeAddress.Replace("$", ""));
			writer.WriteEndElement();
		}
		// Empty collections are skipped inside WriteSparklineCollection, so only non-empty ones
		// produce output.
		foreach (SparklineCollection item in group)
		{
			WriteSparklineCollection(writer, sheet, item);
		}
		// Closes sparklineGroup after its attributes, colors, formula and sparklines.
		writer.WriteEndElement();
	}

	private void WriteSparklineCollection(XmlWriter writer, XlsWorksheet sheet, SparklineCollection sparklines)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
		if (sheet == null)
		{
			throw new ArgumentNullException("sheet");
		}
		if (sparklines == null)
		{
			throw new ArgumentNullException("sparklines");
		}
		// An empty collection writes no sparklines element.
		if (sparklines.Count == 0)
		{
			return;
		}
		writer.WriteStartElement("sparklines", "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main");
		foreach (Sparkline item in sparklines)
		{
			WriteSparkline(writer, sheet, item);
		}
		writer.WriteEndElement();
	}

	private void WriteSparkline(XmlWriter writer, XlsWorksheet sheet, Sparkline sparkline)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
		if (sheet == null)
		{
			throw new ArgumentNullException("sheet");
		}
		if (sparkline == null)
		{
			throw new ArgumentNullException("sparkline");
		}
		// Each sparkline holds two children in order. f gets the data range's global address, and
		// sqref gets the reference range's local address, both in the xme namespace.
		writer.WriteStartElement("sparkline", "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main");
		writer.WriteStartElement("f", "http://schemas.microsoft.com/office/excel/2006/main");
		writer.WriteString(sparkline.DataRange.RangeGlobalAddress);
		writer.WriteEndElement();
		writer.WriteStartElement("sqref", "http://schemas.microsoft.com/office/excel/2006/main");
		writer.WriteString(sparkline.RefRange.RangeAddressLocal);
		writer.WriteEndElement();
		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes the x14 and ac attribute pair through the base class's static helper, choosing the
	/// branch by Version, which comes from excelVersion.
	/// </summary>
	protected override void WriteNamespaces(XmlWriter writer)
	{
		switch (Version)
		{
		case ExcelVersion.Version2013:
		case ExcelVersion.Version2016:
			AttributePairWriter.WriteAttributePair(writer, "x14", "ac", null);
			break;
		default:
			AttributePairWriter.WriteAttributePair(writer, "x14", "ac", null);
			break;
		}
	}
}
