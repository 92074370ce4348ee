/*
 * Serializes one chart axis into XML through an XmlWriter. WriteAxis chooses a date, category,
 * value or series writer from the axis type. Each of those opens its element, calls
 * WriteAxisCommon for the shared child nodes, appends nodes specific to its type, then closes the
 * element. WriteAxisCommon calls the smaller helpers in a fixed order, so the order of child nodes
 * in the output follows the order of those calls. Two static dictionaries, filled once by the
 * static constructor, supply the text written for tick marks and tick label positions. Every
 * method that starts an element ends it, so the writer is left at the nesting depth it had on
 * entry.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.XmlSerialization;

/// <summary>
/// Represents a axes'' writer class.
/// </summary>
internal class AxisXmlSerializer
{
	#region constants

	/// <summary>
	/// WriteTextProperties multiplies TextRotationAngle by this value, so an angle of 45 is written
	/// as 45 * 60000 = 2700000.
	/// </summary>
	internal const int MillisecondsPerMinute = 60000;

	/// <summary>
	/// Filled only in the static constructor and read only by WriteTickLabelPosition, which indexes
	/// it directly, so a TickLabelPositionType value without an entry raises KeyNotFoundException.
	/// </summary>
	private static Dictionary<TickLabelPositionType, string> tickLabelPositionNames;
	/// <summary>
	/// Filled only in the static constructor and read by WriteTickMark for both the major and the
	/// minor tick mark, so a TickMarkType value without one of the four entries raises
	/// KeyNotFoundException.
	/// </summary>
	private static Dictionary<TickMarkType, string> tickMarkNames;

	#endregion //constants

	#region constructors

	#region static

	/// <summary>
	/// Initializes the <see cref="AxisXmlSerializer"/> class.
	/// </summary>
	static AxisXmlSerializer()
	{
		// The same key argument is passed to FilePassRecord.b for all eight dictionary values
		// below.
		int key = 1;

		// The capacity of 4 matches the four entries each dictionary gets; Dictionary.Add throws
		// on a duplicate key, which would make the type fail to initialize.
		tickLabelPositionNames = new Dictionary<TickLabelPositionType, string>(4);
		tickMarkNames = new Dictionary<TickMarkType, string>(4);

		tickLabelPositionNames.Add(TickLabelPositionType.TickLabelPositionHigh,
			FilePassRecord.b("PÆ8¦ËìB£¥ÀëÉ«È±ý\\V×ÔZ\0ÑóG¦ÕHÂOõª´×û*Ü<;ú£³ØBìý}\rªó1ü&Ø¡KJÇ1P\0ì\rÒ", key));
		tickLabelPositionNames.Add(TickLabelPositionType.TickLabelPositionLow,
			FilePassRecord.b("PÆ8¦ËìB£¥ÀëÉÀÈ­íä[PÔT\\\0Çï@ãôHÙü¾¿Ô*à&", key));
		tickLabelPositionNames.Add(TickLabelPositionType.TickLabelPositionNextToAxis,
			FilePassRecord.b("PÆ8¦ËìB¿¥ê×ôÆÉÀÈ²è×À__§AÓÉ¥óÒ×©ÀÑ\"H", key));
		tickLabelPositionNames.Add(TickLabelPositionType.TickLabelPositionNone,
			FilePassRecord.b("PÆ8¦ËìBÄ¦ìçóèîÒãêâÖ¬þMóá'Â½ÍÌ¯\"°¬Íù§ôMÛÜû)<ÌÇð8¶µK¡ÃmÉ ", key));

		tickMarkNames.Add(TickMarkType.TickMarkNone,
			FilePassRecord.b("RÙ¨\\Ø»©AËÍ¨ÚöÒÑäløK¿ö®Ø³½ÕÍ¥&ØºáÏ¶«÷\\¿ë×<ÈÃöÝ¦ÁêòÆ²£Ú*È", key));
		tickMarkNames.Add(TickMarkType.TickMarkInside,
			FilePassRecord.b("RÙ¨\\Ø»©AËÍ¨ÚôÝÞèLÀí¡ÊçÉ\0Ì§¤ìÛú¦úÝôÅ", key));
		tickMarkNames.Add(TickMarkType.TickMarkOutside,
			FilePassRecord.b("RÙ¨\\Ø»©AËÍ¨ØñÈÜêeÚë\\Áó¦Ë°×ÆýÅ¿ù~¹ÿÜÊËÉÉ¿²", key));
		tickMarkNames.Add(TickMarkType.TickMarkCross,
			FilePassRecord.b("RÙ¨A×Ê°Ù¬úÎùìBÐîäO¸ð¢ÕíÛ­³ØØüÂÒú¹áÜ", key));
	}

	#endregion //static

	#endregion //constructors

	#region methods

	/// <summary>
	/// Writes the chart axis xml.
	/// </summary>
	/// <param name="writer">The writer.</param>
	/// <param name="axis">The axis.</param>
	/// <param name="relations">The relations.</param>
	public void WriteAxis(XmlWriter writer, IChartAxis axis, RelationsCollection relations)
	{
		// A null writer throws, but a null axis returns before anything is written, so callers may
		// pass an absent axis without a check.
		if (writer == null)
		{
			throw new ArgumentNullException(
				FilePassRecord.b("RÙ¨\\ØòÅEÚò¨H±ô²\\´è»Ú Éñ«NÚó©K¾\\ÒìË", 18));
		}

		if (axis == null)
		{
			return;
		}

		switch (axis.AxisType)
		{
			case AxisType.Category:
				XlsChartCategoryAxis categoryAxis = (XlsChartCategoryAxis)axis;

				// Bubble and scatter charts send their category axis through WriteValueAxis after
				// a cast to XlsChartValueAxis; time categories go to WriteDateAxis and every other
				// category type goes to WriteCategoryAxis.
				if (categoryAxis.IsChartBubbleOrScatter)
				{
					WriteValueAxis(writer, (XlsChartValueAxis)axis, relations);
				}
				else if (categoryAxis.CategoryType != CategoryType.Time)
				{
					WriteCategoryAxis(writer, categoryAxis);
				}
				else
				{
					WriteDateAxis(writer, categoryAxis);
				}
				break;
			case AxisType.Value:
				WriteValueAxis(writer, (XlsChartValueAxis)axis, relations);
				break;
			case AxisType.Serie:
				WriteSeriesAxis(writer, (XlsChartSeriesAxis)axis);
				break;
			// Dispatch happens before any element is started, so an unknown AxisType throws
			// without leaving a half-written element.
			default:
				throw new NotSupportedException();
		}
	}

	/// <summary>
	/// Writes the date axis xml.
	/// </summary>
	/// <param name="writer">The writer.</param>
	/// <param name="axis">The axis.</param>
	private void WriteDateAxis(XmlWriter writer, XlsChartCategoryAxis axis)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(FilePassRecord.b("", 13));
		}

		if (axis == null)
		{
			throw new ArgumentNullException(FilePassRecord.b("", 13));
		}

		writer.WriteStartElement(FilePassRecord.b("", 13), FilePassRecord.b("", 13));
		// After the common nodes come the offset, which is always written, then the base unit only
		// when it is not automatic, then the major and minor units only when they are set
		// manually.
		WriteAxisCommon(writer, axis);
		FillWriter.ajqv(writer, FilePassRecord.b("", 13), axis.Offset.ToString());

		if (!axis.BaseUnitIsAuto)
		{
			string baseUnit = GetTimeUnitName(axis.BaseUnit);
			FillWriter.ajqv(writer, FilePassRecord.b("", 13), baseUnit);
		}

		if (!axis.IsAutoMajor)
		{
			// The numeric unit and its time scale share one IsAutoMajor check, so they are written
			// as a pair or not at all; the same holds for the minor pair below.
			FillWriter.ajqv(writer, FilePassRecord.b("", 13), XmlConvert.ToString(axis.MajorUnit));
			string majorUnitScale = GetTimeUnitName(axis.MajorUnitScale);
			FillWriter.ajqv(writer, FilePassRecord.b("", 13), majorUnitScale);
		}

		if (!axis.IsAutoMinor)
		{
			FillWriter.ajqv(writer, FilePassRecord.b("", 13), XmlConvert.ToString(axis.MinorUnit));
			string minorUnitScale = GetTimeUnitName(axis.MinorUnitScale);
			FillWriter.ajqv(writer, FilePassRecord.b("", 13), minorUnitScale);
		}

		writer.WriteEndElement();
	}

	/// <summary>
	/// Gets the name of the time unit.
	/// </summary>
	private string GetTimeUnitName(ChartBaseUnitType unit)
	{
		// Lower-cases the enum member name and appends "s", so a member named Month would give
		// "months".
		return unit.ToString().ToLower() + "s";
	}

	/// <summary>
	/// Writes the specified category axis to XML writer.
	/// </summary>
	/// <param name="writer">The writer.</param>
	/// <param name="axis">The axis.</param>
	private void WriteCategoryAxis(XmlWriter writer, XlsChartCategoryAxis axis)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(FilePassRecord.b("", 16));
		}

		if (axis == null)
		{
			throw new ArgumentNullException(FilePassRecord.b("", 16));
		}

		writer.WriteStartElement(FilePassRecord.b("", 16), FilePassRecord.b("", 16));
		WriteAxisCommon(writer, axis);

		// Only the Automatic category type adds this boolean node; Time axes never reach this
		// method because WriteAxis routes them to WriteDateAxis.
		if (axis.CategoryType == CategoryType.Automatic)
		{
			FillWriter.ajqv(writer, FilePassRecord.b("", 16), true);
		}

		FillWriter.ajqv(writer, FilePassRecord.b("", 16), axis.Offset.ToString());

		if (!axis.IsAutoMajor)
		{
			FillWriter.ajqv(writer, FilePassRecord.b("", 16), axis.TickLabelSpacing.ToString());
		}

		// Tick mark spacing is written when either the minor unit or the tick mark spacing is set
		// manually, whereas tick label spacing above depends only on IsAutoMajor.
		if (!axis.IsAutoMinor || !axis.AutoTickMarkSpacing)
		{
			FillWriter.ajqv(writer, FilePassRecord.b("", 16), axis.TickMarkSpacing.ToString());
		}

		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes the value axis xml.
	/// </summary>
	/// <param name="writer">The writer.</param>
	/// <param name="axis">The axis.</param>
	/// <param name="relations">The relations.</param>
	private void WriteValueAxis(XmlWriter writer, XlsChartValueAxis axis, RelationsCollection relations)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(FilePassRecord.b("", 0));
		}

		if (axis == null)
		{
			throw new ArgumentNullException(FilePassRecord.b("", 0));
		}

		writer.WriteStartElement(FilePassRecord.b("", 0), FilePassRecord.b("", 0));
		WriteAxisCommon(writer, axis);
		XlsChart chart = axis.ParentXlsChart;

		// The cross-between choice is taken from the category axis on the same primary or
		// secondary side, not from this value axis.
		IChartCategoryAxis mainCategoryAxis = axis.IsPrimary
			? chart.PrimaryCategoryAxis
			: chart.SecondaryCategoryAxis;

		string crossBetween = mainCategoryAxis.AxisBetweenCategories
			? FilePassRecord.b("", 0)
			: FilePassRecord.b("", 0);
		FillWriter.ajqv(writer, FilePassRecord.b("", 0), crossBetween);

		if (!axis.IsAutoMajor || !axis.IsAutoMinor)
		{
			// The chart type is taken from the first series plotted on the same side as this axis.
			// If none matches, BarClustered stays, which is not in the percent-stacked list, so
			// the multiplier remains 1.
			ExcelChartType chartType = ExcelChartType.BarClustered;
			XlsChartSeries series = chart.Series;
			int count = series.Count;

			for (int i = 0; i < count; i++)
			{
				XlsChartSerie serie = (XlsChartSerie)series[i];

				if (serie.UsePrimaryAxis == axis.IsPrimary)
				{
					chartType = serie.SerieType;
					break;
				}
			}

			double multiplier = 1d;
			bool isPercentStacked;

			switch (chartType)
			{
				case ExcelChartType.Bar100PercentStacked:
				case ExcelChartType.Bar3D100PercentStacked:
				case ExcelChartType.Column100PercentStacked:
				case ExcelChartType.Column3D100PercentStacked:
				case ExcelChartType.Line100PercentStacked:
				case ExcelChartType.LineMarkers100PercentStacked:
				case ExcelChartType.Area100PercentStacked:
				case ExcelChartType.Area3D100PercentStacked:
				case ExcelChartType.Cone100PercentStacked:
				case ExcelChartType.ConeBar100PercentStacked:
				case ExcelChartType.Pyramid100PercentStacked:
				case ExcelChartType.PyramidBar100PercentStacked:
				case ExcelChartType.Cylinder100PercentStacked:
				case ExcelChartType.CylinderBar100PercentStacked:
					isPercentStacked = true;
					break;
				default:
					isPercentStacked = false;
					break;
			}

			// For the percent-stacked types in a 97-2003 workbook the units are scaled by 0.01, so
			// a major unit of 20 is written as 0.2; in every other case they are written
			// unchanged.
			if (isPercentStacked && chart.Workbook.Version == ExcelVersion.Version97to2003)
			{
				//Added for compatiable with Excel 2003
				multiplier = 0.01;
			}

			if (!axis.IsAutoMajor)
			{
				FillWriter.ajqv(writer, FilePassRecord.b("", 0),
					XmlConvert.ToString(axis.MajorUnit * multiplier));
			}

			if (!axis.IsAutoMinor)
			{
				FillWriter.ajqv(writer, FilePassRecord.b("", 0),
					XmlConvert.ToString(axis.MinorUnit * multiplier));
			}
		}

		// Display units are the last child, after any unit nodes, so they must be written before
		// the element is closed.
		WriteDisplayUnits(writer, axis, relations);
		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes the specified series axis to XML writer.
	/// </summary>
	/// <param name="writer">The writer.</param>
	/// <param name="axis">The axis.</param>
	private void WriteSeriesAxis(XmlWriter writer, XlsChartSeriesAxis axis)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(FilePassRecord.b("", 12));
		}

		if (axis == null)
		{
			throw new ArgumentNullException(FilePassRecord.b("", 12));
		}

		writer.WriteStartElement(FilePassRecord.b("", 12), FilePassRecord.b("", 12));
		WriteAxisCommon(writer, axis);

		// Both spacing nodes are optional and depend only on the matching Auto flag of the series
		// axis.
		if (!axis.AutoTickLabelSpacing)
		{
			FillWriter.ajqv(writer, FilePassRecord.b("", 12), axis.TickLabelSpacing.ToString());
		}

		if (!axis.AutoTickMarkSpacing)
		{
			FillWriter.ajqv(writer, FilePassRecord.b("", 12), axis.TickMarkSpacing.ToString());
		}

		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes the nodes shared by all axis types.
	/// </summary>
	private void WriteAxisCommon(XmlWriter writer, XlsChartAxis axis)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(FilePassRecord.b("", 13));
		}

		if (axis == null)
		{
			throw new ArgumentNullException(FilePassRecord.b("", 13));
		}

		// The data cache is used only in the branch that writes the border alone, and the
		// relations only for the axis title.
		XlsChart chart = axis.ParentXlsChart;
		ChartDataHolder dataHolder = chart.DataHolder;
		ChartDataCache dataCache = dataHolder.aqsi();
		RelationsCollection relations = chart.Relations;

		FillWriter.ajqv(writer, FilePassRecord.b("", 13), axis.AxisId.ToString());
		WriteScaling(writer, axis);
		FillWriter.ajqv(writer, FilePassRecord.b("", 13), axis.Deleted);
		WriteAxisPosition(writer, axis);
		WriteGridLines(writer, axis);

		if (axis.HasAxisTitle)
		{
			FillWriter.ajqv(writer, axis.TitleArea, chart.ParentWorkbook, relations, 10d);
		}

		WriteNumberFormat(writer, axis);
		WriteTickMark(writer, FilePassRecord.b("", 13), axis.MajorTickMark);
		WriteTickMark(writer, FilePassRecord.b("", 13), axis.MinorTickMark);
		WriteTickLabelPosition(writer, axis);

		// A frame with an interior pattern other than None is written as a full fill-and-border
		// node. Failing that, if only line properties exist, the border alone is wrapped in its
		// own element. With neither, no frame node is written.
		if (axis.FrameFormat.HasInterior && axis.FrameFormat.Interior.Pattern != ExcelPatternType.None)
		{
			FillWriter.ajqv(writer, (IChartFillBorder)axis.FrameFormat, axis.ParentXlsChart, false);
		}
		else if (axis.FrameFormat.HasLineProperties)
		{
			writer.WriteStartElement(FilePassRecord.b("", 13), FilePassRecord.b("", 13));
			FillWriter.ajqv(writer, (IChartBorder)axis.Border, (IWorkbook)dataCache.myo());
			writer.WriteEndElement();
		}

		// Text properties are written only for the Default paragraph type; other paragraph types
		// get no text properties node here.
		if (axis.ParagraphType == ChartParagraphType.Default)
		{
			WriteAxisTextProperties(writer, axis);
		}

		WriteCrossAxisId(writer, axis);

		// These defaults are written unchanged unless the resolved crossing axis is an
		// XlsChartValueAxis. For a series axis ResolveAxis returns null, so the defaults apply.
		string crossesValue = FilePassRecord.b("", 13);
		string crossesName = FilePassRecord.b("", 13);
		XlsChartValueAxis crossAxis = ResolveAxis(axis) as XlsChartValueAxis;

		if (crossAxis != null)
		{
			// Crossing at the maximum replaces only the value, while a manual crossing point
			// writes the CrossesAt number under a different node name; an automatic crossing keeps
			// both defaults.
			if (crossAxis.IsMaxCross)
			{
				crossesValue = FilePassRecord.b("", 13);
			}
			else if (!crossAxis.IsAutoCross)
			{
				crossesValue = XmlConvert.ToString(crossAxis.CrossesAt);
				crossesName = FilePassRecord.b("", 13);
			}
		}

		FillWriter.ajqv(writer, crossesName, crossesValue);

		if (axis.cvq != null)
		{
			FillWriter.ajqv(writer, FilePassRecord.b("", 13), axis.cvq);
		}
	}

	/// <summary>
	/// Gets the axis that crosses the specified axis.
	/// </summary>
	public static IChartAxis ResolveAxis(XlsChartAxis axis)
	{
		// Pairs an axis with the opposite kind on the same side: a category axis gets its value
		// axis, a value axis gets its category axis, and series axes or a null argument give null.
		if (axis == null)
		{
			return null;
		}

		XlsChart chart = axis.ParentXlsChart;

		switch (axis.AxisType)
		{
			case AxisType.Category:
				return axis.IsPrimary ? chart.PrimaryValueAxis : chart.SecondaryValueAxis;
			case AxisType.Value:
				return axis.IsPrimary ? chart.PrimaryCategoryAxis : chart.SecondaryCategoryAxis;
			default:
				return null;
		}
	}

	/// <summary>
	/// Writes the id of the crossing axis.
	/// </summary>
	private void WriteCrossAxisId(XmlWriter writer, XlsChartAxis axis)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(FilePassRecord.b("", 9));
		}

		if (axis == null)
		{
			throw new ArgumentNullException(FilePassRecord.b("", 9));
		}

		XlsChart chart = axis.ParentXlsChart;
		bool isPrimary = axis.IsPrimary;
		XlsChartAxis crossAxis;

		// Unlike ResolveAxis, a series axis is paired with the primary value axis whatever its
		// side, and an unknown axis type throws instead of yielding null.
		switch (axis.AxisType)
		{
			case AxisType.Category:
				crossAxis = (XlsChartAxis)(isPrimary ? chart.PrimaryValueAxis : chart.SecondaryValueAxis);
				break;
			case AxisType.Value:
				crossAxis = (XlsChartAxis)(isPrimary ? chart.PrimaryCategoryAxis : chart.SecondaryCategoryAxis);
				break;
			case AxisType.Serie:
				crossAxis = (XlsChartAxis)chart.PrimaryValueAxis;
				break;
			default:
				throw new InvalidOperationException();
		}

		FillWriter.ajqv(writer, FilePassRecord.b("", 9), crossAxis.AxisId.ToString());
	}

	/// <summary>
	/// Writes the specified tick mark node.
	/// </summary>
	private void WriteTickMark(XmlWriter writer, string tagName, TickMarkType tickMark)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(FilePassRecord.b("", 10));
		}

		// The tag name comes from the caller, so the major and minor tick marks share one lookup
		// but are written under different names.
		if (tagName == null || tagName.Length == 0)
		{
			throw new ArgumentException(FilePassRecord.b("", 10));
		}

		string value = tickMarkNames[tickMark];
		FillWriter.ajqv(writer, tagName, value);
	}

	/// <summary>
	/// Writes the tick label position node.
	/// </summary>
	private void WriteTickLabelPosition(XmlWriter writer, XlsChartAxis axis)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(FilePassRecord.b("", 2));
		}

		if (axis == null)
		{
			throw new ArgumentNullException(FilePassRecord.b("", 2));
		}

		string value = tickLabelPositionNames[axis.TickLabelPosition];
		FillWriter.ajqv(writer, FilePassRecord.b("", 2), value);
	}

	/// <summary>
	/// Writes the number format node.
	/// </summary>
	private void WriteNumberFormat(XmlWriter writer, XlsChartAxis axis)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(FilePassRecord.b("", 13));
		}

		if (axis == null)
		{
			throw new ArgumentNullException(FilePassRecord.b("", 13));
		}

		writer.WriteStartElement(FilePassRecord.b("", 13), FilePassRecord.b("", 13));
		// The format code is written as one attribute; the second attribute takes one of two
		// values depending on IsSourceLinked.
		writer.WriteAttributeString(FilePassRecord.b("", 13), axis.NumberFormat);
		bool isSourceLinked = axis.IsSourceLinked;

		if (isSourceLinked)
		{
			writer.WriteAttributeString(FilePassRecord.b("", 13), FilePassRecord.b("", 13));
		}
		else
		{
			writer.WriteAttributeString(FilePassRecord.b("", 13), FilePassRecord.b("", 13));
		}

		writer.WriteEndElement();
	}

	/// <summary>
	/// Serializes the gridlines.
	/// </summary>
	private void WriteGridLines(XmlWriter writer, XlsChartAxis axis)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(FilePassRecord.b("", 1));
		}

		if (axis == null)
		{
			throw new ArgumentNullException(FilePassRecord.b("", 1));
		}

		XlsWorkbook workbook = axis.ParentXlsChart.ParentWorkbook;

		// Major gridlines are written before minor ones, each only when the axis has them, both
		// using the workbook of the parent chart.
		if (axis.HasMajorGridLines)
		{
			WriteGridLine(writer, axis.MajorGridLines, FilePassRecord.b("", 1), (IWorkbook)workbook);
		}

		if (axis.HasMinorGridLines)
		{
			WriteGridLine(writer, axis.MinorGridLines, FilePassRecord.b("", 1), (IWorkbook)workbook);
		}
	}

	/// <summary>
	/// Writes the specified gridline node.
	/// </summary>
	private void WriteGridLine(XmlWriter writer, IChartGridLine gridLine, string tagName, IWorkbook workbook)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(FilePassRecord.b("", 1));
		}

		if (gridLine == null)
		{
			throw new ArgumentNullException(FilePassRecord.b("", 1));
		}

		if (tagName == null || tagName.Length == 0)
		{
			// An empty tag name raises ArgumentOutOfRangeException here, where WriteTickMark
			// raises ArgumentException for the same case.
			throw new ArgumentOutOfRangeException(FilePassRecord.b("", 1));
		}

		writer.WriteStartElement(tagName, FilePassRecord.b("", 1));
		IChartBorder border = gridLine.Border;

		// The gridline element is always written; the inner border element is added only when a
		// border exists and does not use the default format.
		if (border != null && !border.UseDefaultFormat)
		{
			writer.WriteStartElement(FilePassRecord.b("", 1), FilePassRecord.b("", 1));
			FillWriter.ajqv(writer, border, workbook);
			writer.WriteEndElement();
		}

		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes the axis position node.
	/// </summary>
	private void WriteAxisPosition(XmlWriter writer, XlsChartAxis axis)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(FilePassRecord.b("", 17));
		}

		if (axis == null)
		{
			throw new ArgumentNullException(FilePassRecord.b("", 17));
		}

		string axPos = null;
		// An explicit AxisPosition takes precedence. Otherwise the position is chosen from the
		// axis type and side. For any other type axPos stays null and no position node is written.
		Nullable<ChartAxisPos> axisPosition = axis.AxisPosition;

		if (axisPosition.HasValue)
		{
			axPos = axis.AxisPosition.ToString();
		}

		if (axPos == null)
		{
			switch (axis.AxisType)
			{
				case AxisType.Category:
					axPos = axis.IsPrimary ? FilePassRecord.b("", 17) : FilePassRecord.b("", 17);
					break;
				case AxisType.Value:
					axPos = axis.IsPrimary ? FilePassRecord.b("", 17) : FilePassRecord.b("", 17);
					break;
				case AxisType.Serie:
					axPos = axis.IsPrimary ? FilePassRecord.b("", 17) : FilePassRecord.b("", 17);
					break;
			}
		}

		if (axPos != null)
		{
			FillWriter.ajqv(writer, FilePassRecord.b("", 17), axPos);
		}
	}

	/// <summary>
	/// Writes the axis scaling node.
	/// </summary>
	private void WriteScaling(XmlWriter writer, XlsChartAxis axis)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(FilePassRecord.b("", 15));
		}

		if (axis == null)
		{
			throw new ArgumentNullException(FilePassRecord.b("", 15));
		}

		writer.WriteStartElement(FilePassRecord.b("", 15), FilePassRecord.b("", 15));
		XlsChartValueAxis valueAxis = axis as XlsChartValueAxis;

		// A log scale is always written with base 10, and only for value axes.
		if (valueAxis != null && valueAxis.IsLogScale)
		{
			FillWriter.ajqv(writer, FilePassRecord.b("", 15), XmlConvert.ToString(10));
		}

		string orientation = axis.IsReversed
			? FilePassRecord.b("", 15)
			: FilePassRecord.b("", 15);
		FillWriter.ajqv(writer, FilePassRecord.b("", 15), orientation);

		// Maximum is written before minimum, each only for value axes and only when it is set
		// manually.
		if (valueAxis != null)
		{
			if (!valueAxis.IsAutoMax)
			{
				FillWriter.ajqv(writer, FilePassRecord.b("", 15), XmlConvert.ToString(valueAxis.MaxValue));
			}

			if (!valueAxis.IsAutoMin)
			{
				FillWriter.ajqv(writer, FilePassRecord.b("", 15), XmlConvert.ToString(valueAxis.MinValue));
			}
		}

		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes the display units of the specified axis to XML writer.
	/// </summary>
	private void WriteDisplayUnits(XmlWriter writer, XlsChartValueAxis axis, RelationsCollection relations)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(FilePassRecord.b("H±¬AÛÔJÂKê¸S¹ï£^U½¾µ¹Ú/¤ñ³\"¯Áÿµ¶ç¶³", 13));
		}

		ChartDisplayUnitType displayUnit = axis.DisplayUnit;

		// With no display unit the method returns before starting any element, so nothing at all
		// is written.
		if (displayUnit == ChartDisplayUnitType.None)
		{
			return;
		}

		bool hasDisplayUnitLabel = axis.HasDisplayUnitLabel;
		writer.WriteStartElement(FilePassRecord.b("", 13), FilePassRecord.b("", 13));

		string value;

		// A custom unit is written as its number. Any other unit is cast by numeric value to
		// XLSXChartDisplayUnit, and that type's member name is written.
		if (displayUnit == ChartDisplayUnitType.Custom)
		{
			double displayUnitCustom = axis.DisplayUnitCustom;
			value = XmlConvert.ToString(displayUnitCustom);
		}
		else
		{
			value = ((XLSXChartDisplayUnit)displayUnit).ToString();
		}

		FillWriter.ajqv(writer, FilePassRecord.b("", 13), value);

		if (hasDisplayUnitLabel)
		{
			XlsChart parentXlsChart = axis.ParentXlsChart;
			XlsWorkbook parentWorkbook = parentXlsChart.ParentWorkbook;
			// The label's frame and, for the Default paragraph type, its text properties are
			// nested inside the label element.
			XlsChartTextArea displayUnitLabel = axis.DisplayUnitLabel as XlsChartTextArea;

			writer.WriteStartElement(FilePassRecord.b("", 13), FilePassRecord.b("", 13));
			FillWriter.ajqv(writer, (IChartFillBorder)displayUnitLabel.FrameFormat, parentXlsChart, false);

			if (displayUnitLabel.ParagraphType == ChartParagraphType.Default)
			{
				// Passing false and 0 means the rotation attribute is still written, with the
				// value 0 * 60000 = 0.
				WriteTextProperties(writer, (IWorkbook)parentWorkbook, (IFont)displayUnitLabel, false, 0);
			}

			writer.WriteEndElement();
		}

		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes the text properties of the specified axis.
	/// </summary>
	private void WriteAxisTextProperties(XmlWriter writer, XlsChartAxis axis)
	{
		if (axis == null)
		{
			throw new ArgumentNullException(FilePassRecord.b("", 9));
		}

		// Axis text uses the axis font and its own rotation settings; when IsAutoTextRotation is
		// true, no rotation attribute is written.
		WriteTextProperties(writer, (IWorkbook)axis.ParentXlsChart.ParentWorkbook, axis.Font,
			axis.IsAutoTextRotation, axis.TextRotationAngle);
	}

	/// <summary>
	/// Writes the text properties node.
	/// </summary>
	private void WriteTextProperties(XmlWriter writer, IWorkbook workbook, IFont font,
		bool isAutoTextRotation, int textRotationAngle)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(FilePassRecord.b("", 7));
		}

		// Opens the outer element, then a first child that holds the optional rotation attribute
		// and is closed at once. Two more nested elements wrap the font node. The three final
		// EndElement calls close them innermost first.
		writer.WriteStartElement(FilePassRecord.b("", 7), FilePassRecord.b("", 7));
		writer.WriteStartElement(FilePassRecord.b("", 7), FilePassRecord.b("", 7));

		if (!isAutoTextRotation)
		{
			int rotation = textRotationAngle * MillisecondsPerMinute;
			writer.WriteAttributeString(FilePassRecord.b("", 7), rotation.ToString());
		}

		writer.WriteEndElement();
		writer.WriteStartElement(FilePassRecord.b("", 7), FilePassRecord.b("", 7));
		writer.WriteStartElement(FilePassRecord.b("", 7), FilePassRecord.b("", 7));
		FillWriter.ajqv(writer, font, FilePassRecord.b("", 7), workbook, 10d);
		writer.WriteEndElement();
		writer.WriteEndElement();
		writer.WriteEndElement();
	}

	#endregion //methods
}
