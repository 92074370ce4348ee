/*
 * Writes a worksheet's sparkline groups as XML extension content and chooses the version attribute
 * from a settable version field. WriteSparklineGroups checks its arguments, skips sheets with
 * nothing to write, opens two nested wrapper elements and hands each group to WriteSparklineGroup.
 * That method writes every group-level setting as attributes first, then colour elements, an
 * optional date-axis range element and one child per sparkline collection. WriteSparklines and
 * WriteSparkline then emit one element per sparkline holding its data range and location range.
 * All output goes through the same XmlWriter, and each method closes the elements it opens before
 * returning.
 */
using System;
using System.Xml;
using MellaRio;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal class SparklineWorksheetWriter : SheetXmlWriter
{
	/// <summary>
	/// Reads the mutable Version field, so assigning Version before writing changes which branch
	/// WriteVersionAttribute takes.
	/// </summary>
	public override ExcelVersion OutputVersion
	{
		get { return Version; }
	}

	/// <summary>
	/// Version2010 matches neither named case in WriteVersionAttribute, so an unchanged writer
	/// takes the default branch.
	/// </summary>
	internal ExcelVersion Version = ExcelVersion.Version2010;

	public SparklineWorksheetWriter(XlsWorkbook workbook)
		: base(workbook)
	{
	}

	/// <summary>
	/// Does not call the base implementation, so the sparkline groups are the only content this
	/// override adds.
	/// </summary>
	protected override void WriteExtensions(XmlWriter writer, XlsWorksheet sheet)
	{
		WriteSparklineGroups(writer, sheet);
	}

	public void WriteSparklineGroups(XmlWriter writer, XlsWorksheet sheet)
	{
		const int key = 1;
		// The argument checks run before anything is written, so a null argument leaves the
		// XmlWriter untouched.
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", key));
		}
		if (sheet == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", key));
		}
		// A sheet with no groups returns here and produces no wrapper elements at all.
		if (sheet.SparklineGroups.Count == 0)
		{
			return;
		}
		// Emptiness is checked only when there is exactly one group: one group holding no
		// collections, or one empty collection, returns with nothing written. With two or more
		// groups the wrappers are written even if every group is empty.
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

		// Opens the outer wrapper with one plain attribute and one prefixed attribute, then an
		// inner wrapper with its own prefixed attribute; both close after the loop.
		writer.WriteStartElement(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
		writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
		writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), null, RecordTableEnumerator.b("", key));
		writer.WriteStartElement(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
		writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), null, RecordTableEnumerator.b("", key));
		// Each group is passed on without a filter, and WriteSparklineGroup skips any group that
		// turns out to be empty.
		foreach (SparklineGroup sparklineGroup in sheet.SparklineGroups)
		{
			WriteSparklineGroup(writer, sheet, sparklineGroup);
		}
		writer.WriteEndElement();
		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes one group element, with all attributes before any child element. XmlWriter rejects an
	/// attribute written after child content has started, so new attribute writes must stay above
	/// the first colour element.
	/// </summary>
	private void WriteSparklineGroup(XmlWriter writer, XlsWorksheet sheet, SparklineGroup group)
	{
		const int key = 11;
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", key));
		}
		if (sheet == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", key));
		}
		if (group == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", key));
		}
		// These checks match the single-group test in WriteSparklineGroups. With Count 1 and an
		// empty inner collection nothing is written. With two empty collections the group element
		// and its colours are still written, and WriteSparklines skips each empty collection.
		if (group.Count == 0)
		{
			return;
		}
		if (group.Count == 1 && (group[0] as SparklineCollection).Count == 0)
		{
			return;
		}

		OColor oColor;
		writer.WriteStartElement(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));

		// A custom maximum or minimum writes its number through XmlConvert, which gives
		// culture-invariant text, so 2.5 is written as "2.5" in any locale. A null axis object
		// writes nothing here or in the axis-type switches below.
		if (group.VerticalAxisMaximum != null && group.VerticalAxisMaximum.__n6b86b273ff34fce19d6b804e() == SpartlineVerticalAxisType.Custom)
		{
			string maximumName = RecordTableEnumerator.b("", key);
			double maximum = group.VerticalAxisMaximum.__n5feceb66ffc86f38d952786c();
			writer.WriteAttributeString(maximumName, XmlConvert.ToString(maximum));
		}
		if (group.VerticalAxisMinimum != null && group.VerticalAxisMinimum.__n6b86b273ff34fce19d6b804e() == SpartlineVerticalAxisType.Custom)
		{
			string minimumName = RecordTableEnumerator.b("", key);
			double minimum = group.VerticalAxisMinimum.__n5feceb66ffc86f38d952786c();
			writer.WriteAttributeString(minimumName, XmlConvert.ToString(minimum));
		}
		// Line weight is written only for line sparklines; other types ignore group.LineWeight.
		if (group.SparklineType == SparklineType.Line)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", key), XmlConvert.ToString(group.LineWeight));
		}

		// Only Stacked and Column write a type attribute, so a Line group carries no type
		// attribute and relies on the absence of one.
		switch (group.SparklineType)
		{
			case SparklineType.Stacked:
				writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
				break;
			case SparklineType.Column:
				writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
				break;
		}

		// This attribute needs both the flag and a range. The range element further down needs
		// only the range, so it can appear without this attribute.
		if (group.IsHorizontalDateAxis && group.HorizontalDateAxisRange != null)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
		}

		// Zero writes nothing, and Line writes one of two different attributes depending on
		// whether the group itself is a line type.
		switch (group.EmptyCellsType)
		{
			case SparklineEmptyCells.Gaps:
				writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
				break;
			case SparklineEmptyCells.Zero:
				break;
			case SparklineEmptyCells.Line:
				if (group.SparklineType != SparklineType.Line)
				{
					writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
				}
				else
				{
					writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
				}
				break;
		}

		// Markers are written only for line groups even when ShowMarkers is set, matching the
		// markers colour element written only for Line.
		if (group.ShowMarkers && group.SparklineType == SparklineType.Line)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
		}
		if (group.ShowHighPoint)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
		}
		if (group.ShowLowPoint)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
		}
		if (group.ShowFirstPoint)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
		}
		if (group.ShowLastPoint)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
		}
		if (group.ShowNegativePoint)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
		}
		if (group.ShowHorizontalAxis)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
		}
		if (group.IsDisplayHidden)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
		}

		// Automatic adds nothing, while Same and Custom each add one attribute. Custom was already
		// given its numeric value above, so a custom axis produces two attributes.
		if (group.VerticalAxisMaximum != null)
		{
			switch (group.VerticalAxisMaximum.__n6b86b273ff34fce19d6b804e())
			{
				case SpartlineVerticalAxisType.Automatic:
					break;
				case SpartlineVerticalAxisType.Same:
					writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
					break;
				case SpartlineVerticalAxisType.Custom:
					writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
					break;
			}
		}
		if (group.VerticalAxisMinimum != null)
		{
			switch (group.VerticalAxisMinimum.__n6b86b273ff34fce19d6b804e())
			{
				case SpartlineVerticalAxisType.Automatic:
					break;
				case SpartlineVerticalAxisType.Same:
					writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
					break;
				case SpartlineVerticalAxisType.Custom:
					writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
					break;
			}
		}
		if (group.PlotRightToLeft)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
		}

		// From here on only child elements are written. Each colour element builds an OColor from
		// a group colour and writes its Value formatted with the given format string as the
		// element's single attribute.
		writer.WriteStartElement(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
		oColor = new OColor(group.SparklineColor);
		writer.WriteAttributeString(RecordTableEnumerator.b("", key), oColor.Value.ToString(RecordTableEnumerator.b("", key)));
		writer.WriteEndElement();
		writer.WriteStartElement(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
		oColor = new OColor(group.NegativePointColor);
		writer.WriteAttributeString(RecordTableEnumerator.b("", key), oColor.Value.ToString(RecordTableEnumerator.b("", key)));
		writer.WriteEndElement();
		writer.WriteStartElement(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
		oColor = new OColor(group.HorizontalAxisColor);
		writer.WriteAttributeString(RecordTableEnumerator.b("", key), oColor.Value.ToString(RecordTableEnumerator.b("", key)));
		writer.WriteEndElement();

		// For a line group eight colour elements are written; for other types the markers colour
		// element is left out and seven remain.
		if (group.SparklineType == SparklineType.Line)
		{
			writer.WriteStartElement(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
			oColor = new OColor(group.MarkersColor);
			writer.WriteAttributeString(RecordTableEnumerator.b("", key), oColor.Value.ToString(RecordTableEnumerator.b("", key)));
			writer.WriteEndElement();
		}

		writer.WriteStartElement(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
		oColor = new OColor(group.FirstPointColor);
		writer.WriteAttributeString(RecordTableEnumerator.b("", key), oColor.Value.ToString(RecordTableEnumerator.b("", key)));
		writer.WriteEndElement();
		writer.WriteStartElement(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
		oColor = new OColor(group.LastPointColor);
		writer.WriteAttributeString(RecordTableEnumerator.b("", key), oColor.Value.ToString(RecordTableEnumerator.b("", key)));
		writer.WriteEndElement();
		writer.WriteStartElement(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
		oColor = new OColor(group.HighPointColor);
		writer.WriteAttributeString(RecordTableEnumerator.b("", key), oColor.Value.ToString(RecordTableEnumerator.b("", key)));
		writer.WriteEndElement();
		writer.WriteStartElement(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
		oColor = new OColor(group.LastPointColor);
		writer.WriteAttributeString(RecordTableEnumerator.b("", key), oColor.Value.ToString(RecordTableEnumerator.b("", key)));
		writer.WriteEndElement();

		// The range address is written as element text after one substring is removed by Replace.
		if (group.HorizontalDateAxisRange != null)
		{
			writer.WriteStartElement(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
			writer.WriteString(group.HorizontalDateAxisRange.RangeAddress.Replace(RecordTableEnumerator.b("", key), ""));
			writer.WriteEndElement();
		}

		// Sparkline collections are written after the colour and range elements, so they are the
		// group element's last children.
		foreach (SparklineCollection sparklineCollection in group)
		{
			WriteSparklines(writer, sheet, sparklineCollection);
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Wraps one collection's sparklines in a single element; an empty collection returns before
	/// opening it, so no empty wrapper appears.
	/// </summary>
	private void WriteSparklines(XmlWriter writer, XlsWorksheet sheet, SparklineCollection sparklines)
	{
		const int key = 7;
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", key));
		}
		if (sheet == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", key));
		}
		if (sparklines == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", key));
		}
		if (sparklines.Count == 0)
		{
			return;
		}

		writer.WriteStartElement(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
		foreach (Sparkline sparkline in sparklines)
		{
			WriteSparkline(writer, sheet, sparkline);
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes one sparkline as an element with two text children: the data range from
	/// RangeGlobalAddress and the location from RefRange.RangeAddressLocal. Both ranges are
	/// dereferenced without null checks.
	/// </summary>
	private void WriteSparkline(XmlWriter writer, XlsWorksheet sheet, Sparkline sparkline)
	{
		const int key = 6;
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", key));
		}
		if (sheet == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", key));
		}
		if (sparkline == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", key));
		}

		writer.WriteStartElement(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
		writer.WriteStartElement(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
		writer.WriteString(sparkline.DataRange.RangeGlobalAddress);
		writer.WriteEndElement();
		writer.WriteStartElement(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
		writer.WriteString(sparkline.RefRange.RangeAddressLocal);
		writer.WriteEndElement();
		writer.WriteEndElement();
	}

	/// <summary>
	/// Every case calls the same base static helper with a null final argument; only the names
	/// passed differ, chosen by OutputVersion. Version2013 and Version2016 have their own cases,
	/// and every other version shares the default.
	/// </summary>
	protected override void WriteVersionAttribute(XmlWriter writer)
	{
		const int key = 11;
		ExcelVersion excelVersion = OutputVersion;
		switch (excelVersion)
		{
			case ExcelVersion.Version2013:
				SheetXmlWriter.__n5feceb66ffc86f38d952786c(writer, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), (string)null);
				break;
			case ExcelVersion.Version2016:
				SheetXmlWriter.__n5feceb66ffc86f38d952786c(writer, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), (string)null);
				break;
			default:
				SheetXmlWriter.__n5feceb66ffc86f38d952786c(writer, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), (string)null);
				break;
		}
	}
}
