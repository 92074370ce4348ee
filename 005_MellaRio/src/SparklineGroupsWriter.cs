/*
 * Serializes a worksheet's sparkline groups into XML through a supplied XmlWriter.
 * WriteSparklineGroups is the entry point. It opens two wrapper elements and then hands each group
 * to WriteSparklineGroup. That method writes the group's attributes and colour child elements,
 * then passes each of its collections to WriteSparklines, which writes one element per Sparkline
 * through WriteSparkline. The only state is TargetVersion, which decides which namespaces
 * WriteVersionNamespaces emits.
 */
using System;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet;

class SparklineGroupsWriter : WorksheetXmlWriter
{
	/// <summary>
	/// Defaults to 2010. Being internal, other code in the assembly can change it before writing,
	/// which switches the namespace pair that WriteVersionNamespaces chooses.
	/// </summary>
	internal ExcelVersion TargetVersion = ExcelVersion.Version2010;
    
    public override ExcelVersion GetExcelVersion()
    {
        return TargetVersion;
    }
	public SparklineGroupsWriter(XlsWorkbook wb)
		: base(wb)
	{

	}
	/// <summary>
	/// The base worksheet writer calls this hook. For this writer the worksheet body consists only
	/// of the sparkline group markup.
	/// </summary>
	protected override void WriteWorksheet2(XmlWriter writer, XlsWorksheet sheet)
	{
		WriteSparklineGroups(writer, sheet);
		
	}
	/// <summary>
	/// Writes nothing at all when there are no groups. A maintainer can call it directly, but both
	/// arguments must be non-null.
	/// </summary>
	public void WriteSparklineGroups(XmlWriter writer, XlsWorksheet sheet)
	{
		if (writer == null)
			throw new ArgumentNullException(RecordTableEnumerator.b(3, 15));
		if (sheet == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 15));
		if (sheet.SparklineGroups.Count == 0)
			return;
		// With exactly one group, an empty group is skipped before any wrapper element is opened.
		// A group holding a single empty collection is also skipped. For example, one group with
		// one collection of zero sparklines produces no output. With two or more groups, the
		// wrappers are always written, even if every group turns out empty.
		if (sheet.SparklineGroups.Count == 1)
		{
			SparklineGroup firstGroup = sheet.SparklineGroups[0] as SparklineGroup;
			if (firstGroup.Count == 0)
				return;
			if (firstGroup.Count == 1 && (firstGroup[0] as SparklineCollection).Count == 0)
				return;
		}
		// The outer element gets a plain attribute and a namespaced attribute. The inner container
		// gets its own namespaced attribute. The two WriteEndElement calls below close them in
		// reverse order.
		writer.WriteStartElement(RecordTableEnumerator.b(77, 15), RecordTableEnumerator.b(37, 15));
		writer.WriteAttributeString(RecordTableEnumerator.b(59, 15),
			RecordTableEnumerator.b(122, 15));
		writer.WriteAttributeString(RecordTableEnumerator.b(114, 15), RecordTableEnumerator.b(122, 15), null,
			RecordTableEnumerator.b(153, 15));
		writer.WriteStartElement(RecordTableEnumerator.b(190, 15), RecordTableEnumerator.b(199, 15));
		writer.WriteAttributeString(RecordTableEnumerator.b(241, 15), RecordTableEnumerator.b(199, 15), null,
			RecordTableEnumerator.b(294, 15));
		// Each group does its own emptiness check, so an empty group inside a multi-group sheet is
		// silently skipped.
		foreach (SparklineGroup g in sheet.SparklineGroups)
		{
			WriteSparklineGroup(writer, sheet, g);
		}
		writer.WriteEndElement();
		writer.WriteEndElement();
        return;
	}
	/// <summary>
	/// Attribute writes must all happen before the first child element starts, because XmlWriter
	/// cannot add attributes to an element once it has content. That is why every flag is handled
	/// first and the colours come after.
	/// </summary>
	private void WriteSparklineGroup(XmlWriter writer, XlsWorksheet sheet, SparklineGroup group)
	{
		if (writer == null)
			throw new ArgumentNullException(RecordTableEnumerator.b(3, 2));
		if (sheet == null)
			throw new ArgumentNullException(RecordTableEnumerator.b(621, 2));
		if (group == null)
			throw new ArgumentNullException(RecordTableEnumerator.b(635, 2));
		// These are the same emptiness rules as the single-group shortcut in WriteSparklineGroups,
		// applied here to every group.
		if (group.Count == 0)
			return;
		if (group.Count == 1 && (group[0] as SparklineCollection).Count == 0)
			return;
		writer.WriteStartElement(RecordTableEnumerator.b("", 2), RecordTableEnumerator.b("", 2));
		// A numeric bound is written only when the axis type is Custom. XmlConvert formats it
		// culture-invariantly, so a value like 2.5 never becomes "2,5".
		if (group.VerticalAxisMaximum != null && group.VerticalAxisMaximum.AxisType == SpartlineVerticalAxisType.Custom)
			writer.WriteAttributeString(RecordTableEnumerator.b(593, 2), XmlConvert.ToString(group.VerticalAxisMaximum.Value));
		if (group.VerticalAxisMinimum != null && group.VerticalAxisMinimum.AxisType == SpartlineVerticalAxisType.Custom)
			writer.WriteAttributeString(RecordTableEnumerator.b(562, 2), XmlConvert.ToString(group.VerticalAxisMinimum.Value));
		// Line weight only applies to line sparklines, so column and stacked groups leave it out.
		if(group.SparklineType == SparklineType.Line)
			writer.WriteAttributeString(RecordTableEnumerator.b(750, 2), System.Xml.XmlConvert.ToString(group.LineWeight));
		// Stacked and Column write the same attribute with different values. Any other type writes
		// no type attribute.
		SparklineType vv = group.SparklineType;
        if (vv == SparklineType.Stacked)
            writer.WriteAttributeString(RecordTableEnumerator.b(375, 2), RecordTableEnumerator.b(193, 2));
        else
        {
            if (vv == SparklineType.Column)
            {
                writer.WriteAttributeString(RecordTableEnumerator.b(375, 2), RecordTableEnumerator.b(191, 2));
            }
        }
		// The date-axis flag needs both the setting and a range. The range itself is written later
		// as a child element only when it is non-null.
		if (group.IsHorizontalDateAxis && group.HorizontalDateAxisRange != null)
			writer.WriteAttributeString(RecordTableEnumerator.b(623, 2), RecordTableEnumerator.b(436, 2));
		// Gaps writes one attribute. Line writes one of two attributes depending on whether the
		// group itself is a line sparkline. Any other empty-cell setting writes nothing.
		switch (group.EmptyCellsType)
		{
			case SparklineEmptyCells.Gaps:
				writer.WriteAttributeString(RecordTableEnumerator.b(677, 2), RecordTableEnumerator.b(436, 2));
				break;
			case SparklineEmptyCells.Line:
				if (group.SparklineType != SparklineType.Line)
					writer.WriteAttributeString(RecordTableEnumerator.b(649, 2), RecordTableEnumerator.b(191, 2));
				else
					writer.WriteAttributeString(RecordTableEnumerator.b(687, 2), RecordTableEnumerator.b(436, 2));
				break;
		}
		// Markers are emitted only for line sparklines, even if ShowMarkers is set on another
		// type.
		if (group.ShowMarkers && group.SparklineType == SparklineType.Line)
			writer.WriteAttributeString(RecordTableEnumerator.b(466, 2), RecordTableEnumerator.b(436, 2));
		if (group.ShowHighPoint)
			writer.WriteAttributeString(RecordTableEnumerator.b(427, 2), RecordTableEnumerator.b(436, 2));
		if (group.ShowLowPoint)
			writer.WriteAttributeString(RecordTableEnumerator.b(448, 2), RecordTableEnumerator.b(436, 2));
		if (group.ShowFirstPoint)
			writer.WriteAttributeString(RecordTableEnumerator.b(483, 2), RecordTableEnumerator.b(436, 2));
		if (group.ShowLastPoint)
			writer.WriteAttributeString(RecordTableEnumerator.b(503, 2), RecordTableEnumerator.b(436, 2));
		if (group.ShowNegativePoint)
			writer.WriteAttributeString(RecordTableEnumerator.b(528, 2), RecordTableEnumerator.b(436, 2));
		if (group.ShowHorizontalAxis)
			writer.WriteAttributeString(RecordTableEnumerator.b(547, 2), RecordTableEnumerator.b(436, 2));
		if (group.IsDisplayHidden)
			writer.WriteAttributeString(RecordTableEnumerator.b(406, 2), RecordTableEnumerator.b(436, 2));
		// These switches only act on the Same and Custom axis types. Other types, or a null axis,
		// add no attribute.
		if (group.VerticalAxisMaximum != null)
		{
			switch (group.VerticalAxisMaximum.AxisType)
			{
				case SpartlineVerticalAxisType.Same:
					writer.WriteAttributeString(RecordTableEnumerator.b("", 2), RecordTableEnumerator.b("", 2));
					break;
				case SpartlineVerticalAxisType.Custom:
					writer.WriteAttributeString(RecordTableEnumerator.b("", 2), RecordTableEnumerator.b("", 2));
					break;
			}
		}
		if (group.VerticalAxisMinimum != null)
		{
			switch (group.VerticalAxisMinimum.AxisType)
			{
				case SpartlineVerticalAxisType.Same:
					writer.WriteAttributeString(RecordTableEnumerator.b("", 2), RecordTableEnumerator.b("", 2));
					break;
				case SpartlineVerticalAxisType.Custom:
					writer.WriteAttributeString(RecordTableEnumerator.b("", 2), RecordTableEnumerator.b("", 2));
					break;
			}
		}
		if (group.PlotRightToLeft)
			writer.WriteAttributeString(RecordTableEnumerator.b(738, 2), RecordTableEnumerator.b(436, 2));
		// Each colour is wrapped in OColor and its Value is formatted with a fixed format string
		// into one attribute of its own child element. Three colour elements are always written at
		// this point.
		writer.WriteStartElement(RecordTableEnumerator.b(15, 2), RecordTableEnumerator.b(37, 2));
		OColor colors = new OColor(group.SparklineColor);
		writer.WriteAttributeString(RecordTableEnumerator.b(615, 2),
				colors.Value.ToString(RecordTableEnumerator.b(832, 2)));
		writer.WriteEndElement();

		writer.WriteStartElement(RecordTableEnumerator.b(15, 2), RecordTableEnumerator.b(37, 2));
		colors = new OColor(group.NegativePointColor);
		writer.WriteAttributeString(RecordTableEnumerator.b(615, 2),
				colors.Value.ToString(RecordTableEnumerator.b(832, 2)));
		writer.WriteEndElement();

		writer.WriteStartElement(RecordTableEnumerator.b(15, 2), RecordTableEnumerator.b(37, 2));
		colors = new OColor(group.HorizontalAxisColor);
		writer.WriteAttributeString(RecordTableEnumerator.b(615, 2),
				colors.Value.ToString(RecordTableEnumerator.b(832, 2)));
		writer.WriteEndElement();
		// The markers colour element appears only for line sparklines, matching the markers
		// attribute above. This changes how many colour elements a group contains.
		if(group.SparklineType == SparklineType.Line)
		{
			writer.WriteStartElement(RecordTableEnumerator.b(15, 2), RecordTableEnumerator.b(37, 2));
			OColor color = new OColor(group.MarkersColor);
			writer.WriteAttributeString(RecordTableEnumerator.b(615, 2),
				color.Value.ToString(RecordTableEnumerator.b(832, 2)));
			writer.WriteEndElement();
		}
		{
			// These four colour elements are written for every group type, after the optional
			// markers colour.
			writer.WriteStartElement(RecordTableEnumerator.b(15, 2), RecordTableEnumerator.b(37, 2));
			OColor color = new OColor(group.FirstPointColor);
			writer.WriteAttributeString(RecordTableEnumerator.b(615, 2),
				color.Value.ToString(RecordTableEnumerator.b(832, 2)));
			writer.WriteEndElement();

			writer.WriteStartElement(RecordTableEnumerator.b(15, 2), RecordTableEnumerator.b(37, 2));
			color = new OColor(group.LastPointColor);
			writer.WriteAttributeString(RecordTableEnumerator.b(615, 2),
				color.Value.ToString(RecordTableEnumerator.b(832, 2)));
			writer.WriteEndElement();

			writer.WriteStartElement(RecordTableEnumerator.b(15, 2), RecordTableEnumerator.b(37, 2));
			color = new OColor(group.HighPointColor);
			writer.WriteAttributeString(RecordTableEnumerator.b(615, 2),
				color.Value.ToString(RecordTableEnumerator.b(832, 2)));
			writer.WriteEndElement();

			writer.WriteStartElement(RecordTableEnumerator.b(15, 2), RecordTableEnumerator.b(37, 2));
			color = new OColor(group.LastPointColor);
			writer.WriteAttributeString(RecordTableEnumerator.b(615, 2),
				color.Value.ToString(RecordTableEnumerator.b(832, 2)));
			writer.WriteEndElement();
		}
		if(group.HorizontalDateAxisRange != null)
		{
			writer.WriteStartElement(RecordTableEnumerator.b(703, 2), RecordTableEnumerator.b(37, 2));
			// Every occurrence of a fixed substring is stripped from the range address before it
			// is written as element text.
			writer.WriteString(group.HorizontalDateAxisRange.RangeAddress.Replace(RecordTableEnumerator.b(715, 2), ""));
			writer.WriteEndElement();
		}
		// Each collection becomes its own nested block inside the group element, which is closed
		// only after all of them.
		foreach(SparklineCollection collection in group)
		{
			WriteSparklines(writer, sheet, collection);
		}
		writer.WriteEndElement();
	}
	/// <summary>
	/// An empty collection writes nothing, not even its container. This keeps the group free of
	/// empty blocks.
	/// </summary>
	private void WriteSparklines(XmlWriter writer, XlsWorksheet sheet, SparklineCollection collection)
	{
		if (writer == null)
			throw new ArgumentNullException(RecordTableEnumerator.b(3, 2));
		if (sheet == null)
			throw new ArgumentNullException(RecordTableEnumerator.b(621, 2));
		if (collection == null)
			throw new ArgumentNullException(RecordTableEnumerator.b(717, 2));
		if (collection.Count == 0)
			return;
		writer.WriteStartElement(RecordTableEnumerator.b(834, 2), RecordTableEnumerator.b(199, 2));
		foreach (Sparkline p in collection)
			WriteSparkline(writer, sheet, p);
		writer.WriteEndElement();
	}
	/// <summary>
	/// Each sparkline writes the global address of its data range first and the local address of
	/// its reference range second. Either range being null would fail at the property access.
	/// </summary>
	private void WriteSparkline(XmlWriter writer, XlsWorksheet sheet, Sparkline sparkline)
	{
		if (writer == null)
			throw new ArgumentNullException(RecordTableEnumerator.b(3, 8));
		if (sheet == null)
			throw new ArgumentNullException(RecordTableEnumerator.b(621, 8));
		if (sparkline == null)
			throw new ArgumentNullException(RecordTableEnumerator.b(726, 8));
		writer.WriteStartElement(RecordTableEnumerator.b(834, 8), RecordTableEnumerator.b(199, 8));
		writer.WriteStartElement(RecordTableEnumerator.b(892, 8), RecordTableEnumerator.b(199, 8));
		writer.WriteString(sparkline.DataRange.RangeGlobalAddress);
		writer.WriteEndElement();
		writer.WriteStartElement(RecordTableEnumerator.b(969, 8), RecordTableEnumerator.b(199, 8));
		writer.WriteString(sparkline.RefRange.RangeAddressLocal);
		writer.WriteEndElement();
		writer.WriteEndElement();
	}

    /// <summary>
    /// Only 2013 and 2016 get their own namespace arguments. Every other version, including the
    /// 2010 default, falls through to the default branch. The default shares its second argument
    /// with 2013.
    /// </summary>
    protected override void WriteVersionNamespaces(XmlWriter writer)
    {
        switch (GetExcelVersion())
        {
            case ExcelVersion.Version2013:
                {
                    WriteNamespaces(writer, RecordTableEnumerator.b(1087, 16), RecordTableEnumerator.b(1104, 16), null); break;
                }
            case ExcelVersion.Version2016:
                {
                    WriteNamespaces(writer, RecordTableEnumerator.b(1092, 16), RecordTableEnumerator.b(1120, 16), null); break;
                }
            default:
                {
                    WriteNamespaces(writer, RecordTableEnumerator.b(1074, 16), RecordTableEnumerator.b(1104, 16), null); break;
                }
        }
    }
}
