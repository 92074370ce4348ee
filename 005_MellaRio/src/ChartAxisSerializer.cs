/*
 * Writes chart axes to an XmlWriter as nested elements. WriteAxis is the entry point: it picks the
 * category, date, value or series writer from the axis type, and each of these opens its element,
 * calls WriteAxisCommon for the children every axis shares, adds its own children and closes the
 * element. WriteAxisCommon fixes the order of the shared children: id, scaling, deletion flag,
 * position, gridlines, title, number format, tick marks, label position, frame, text properties,
 * crossing axis and crossing value. Two static tables turn tick-mark and tick-label-position enums
 * into text. For value axes, a 100%-stacked series type on the same primary or secondary group
 * scales written values by 0.01.
 */
using System;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.XmlSerialization;
using MellaRio.Core.Spreadsheet;
using System.Collections.Generic;

internal class ChartAxisSerializer
{
    /// <summary>
    /// Factor applied to a whole-degree rotation before it is written as an attribute, so 45
    /// degrees becomes 2,700,000 and -90 becomes -5,400,000.
    /// </summary>
    internal const int AngleUnitsPerDegree = 60000;

    /// <summary>
    /// Maps each tick label position to its text. The indexer lookup throws KeyNotFoundException
    /// for any value not added in the static constructor.
    /// </summary>
    private static Dictionary<TickLabelPositionType, string> tickLabelPositionNames;

    /// <summary>
    /// Maps each tick mark style to its text. As with the label table, a value missing from the
    /// table throws on lookup rather than writing a default.
    /// </summary>
    private static Dictionary<TickMarkType, string> tickMarkNames;

    /// <summary>
    /// Runs once before the first use of the class and fills each table with exactly four entries.
    /// Both tables are only read afterwards.
    /// </summary>
    static ChartAxisSerializer()
    {
        tickLabelPositionNames = new Dictionary<TickLabelPositionType, string>(4);
        tickMarkNames = new Dictionary<TickMarkType, string>(4);
        tickLabelPositionNames.Add(TickLabelPositionType.TickLabelPositionHigh, "high");
        tickLabelPositionNames.Add(TickLabelPositionType.TickLabelPositionLow, "low");
        tickLabelPositionNames.Add(TickLabelPositionType.TickLabelPositionNextToAxis, "nextTo");
        tickLabelPositionNames.Add(TickLabelPositionType.TickLabelPositionNone, "none");
        tickMarkNames.Add(TickMarkType.TickMarkNone, "none");
        tickMarkNames.Add(TickMarkType.TickMarkInside, "in");
        tickMarkNames.Add(TickMarkType.TickMarkOutside, "out");
        tickMarkNames.Add(TickMarkType.TickMarkCross, "cross");
    }

    /// <summary>
    /// A null writer throws, but a null axis writes nothing, so callers can pass an absent axis.
    /// Category axes on bubble or scatter charts are cast to XlsChartValueAxis and written as value
    /// axes, which requires the object to be of that type. An AxisType outside the three handled
    /// cases throws NotSupportedException.
    /// </summary>
    public void WriteAxis(XmlWriter writer, IChartAxis axis, RelationsCollection relations)
    {
        if (writer == null)
        {
            throw new ArgumentNullException("writer");
        }
        if (axis == null)
        {
            return;
        }
        AxisType axisType = axis.AxisType;
        switch (axisType)
        {
            case AxisType.Category:
                {
                    XlsChartCategoryAxis xlsChartCategoryAxis = (XlsChartCategoryAxis)axis;
                    if (xlsChartCategoryAxis.IsChartBubbleOrScatter)
                    {
                        WriteValueAxis(writer, (XlsChartValueAxis)axis, relations);
                    }
                    else
                    {
                        // Only the Time category type goes to the date writer. Every other
                        // category type is written as a plain category axis, and the break leaves
                        // the switch at once.
                        if (xlsChartCategoryAxis.CategoryType != CategoryType.Time)
                        {
                            WriteCategoryAxis(writer, xlsChartCategoryAxis);
                            break;
                        }
                        WriteDateAxis(writer, xlsChartCategoryAxis);
                    }
                    break;
                }
            case AxisType.Value:
                {
                    WriteValueAxis(writer, (XlsChartValueAxis)axis, relations);
                    break;
                }
            case AxisType.Serie:
                {
                    WriteSeriesAxis(writer, (XlsChartSeriesAxis)axis);
                    break;
                }
            default:
                {
                    throw new NotSupportedException();
                }
        }
    }

    /// <summary>
    /// Writes the common children first, then the offset. It writes the base unit only when it is
    /// not automatic. Major and minor units are each written as a value followed by its scale name,
    /// and only when that unit is manual.
    /// </summary>
    private void WriteDateAxis(XmlWriter writer, XlsChartCategoryAxis axis)
    {
        if (writer == null)
        {
            throw new ArgumentNullException("writer");
        }
        if (axis != null)
        {
            writer.WriteStartElement("c", "timeUnit");
            WriteAxisCommon(writer, axis);
            ChartTextWriter.WriteStringElement(writer, "val", axis.Offset.ToString());
            if (!axis.BaseUnitIsAuto)
            {
                string val = GetUnitName(axis.BaseUnit);
                ChartTextWriter.WriteStringElement(writer, "val", val);
            }
            if (!axis.IsAutoMajor)
            {
                ChartTextWriter.WriteStringElement(writer, "val", XmlConvert.ToString(axis.MajorUnit));
                string val2 = GetUnitName(axis.MajorUnitScale);
                ChartTextWriter.WriteStringElement(writer, "val", val2);
            }
            if (!axis.IsAutoMinor)
            {
                ChartTextWriter.WriteStringElement(writer, "val", XmlConvert.ToString(axis.MinorUnit));
                string val3 = GetUnitName(axis.MinorUnitScale);
                ChartTextWriter.WriteStringElement(writer, "val", val3);
            }
            writer.WriteEndElement();
            return;
        }
        // Reached only when the axis is null. The writer check above runs first, so a null writer
        // reports that argument instead.
        throw new ArgumentNullException("wironfigy");
    }

    /// <summary>
    /// Builds a unit name from the enum member's name, lowercased with an "s" appended, so a member
    /// named Month would give "months".
    /// </summary>
    private string GetUnitName(ChartBaseUnitType unit)
    {
        return $"{unit}".ToLower() + 's';
    }

    /// <summary>
    /// Tick label spacing is written when major units are manual or when the spacing differs from
    /// 1. For example, a spacing of 2 is still written when major is automatic.
    /// </summary>
    private void WriteCategoryAxis(XmlWriter writer, XlsChartCategoryAxis axis)
    {
        if (writer == null)
        {
            throw new ArgumentNullException("writer");
        }
        if (axis != null)
        {
            writer.WriteStartElement("c", "catAx");
            WriteAxisCommon(writer, axis);
            ChartTextWriter.WriteStringElement(writer, "val", axis.Offset.ToString());
            if (!axis.IsAutoMajor || axis.TickLabelSpacing != 1)
            {
                ChartTextWriter.WriteStringElement(writer, "val", axis.TickLabelSpacing.ToString());
            }
            // Tick mark spacing is written when minor units are manual or when automatic tick mark
            // spacing is off.
            if (!axis.IsAutoMinor || !axis.AutoTickMarkSpacing)
            {
                ChartTextWriter.WriteStringElement(writer, "val", axis.TickMarkSpacing.ToString());
            }
            // The label text depends only on MultiLevelLable: false writes "b" and true writes
            // "none".
            if (!axis.MultiLevelLable)
            {
                ChartTextWriter.WriteStringElement(writer, "val", "b");
            }
            else
            {
                ChartTextWriter.WriteStringElement(writer, "val", "none");
            }
            writer.WriteEndElement();
            return;
        }
        throw new ArgumentNullException("wironfigy");
    }

    /// <summary>
    /// The value axis reads the series of its parent chart. The flag found from those series both
    /// scales the written numbers and is passed down to WriteAxisCommon for the scaling and
    /// crossing values.
    /// </summary>
    private void WriteValueAxis(XmlWriter writer, XlsChartValueAxis axis, RelationsCollection relations)
    {
        if (writer == null)
        {
            throw new ArgumentNullException("writer");
        }
        if (axis == null)
        {
            throw new ArgumentNullException("wironfigy");
        }
        writer.WriteStartElement("c", "valAx");
        // Stays BarClustered when no series is on this axis group. That default is not
        // percent-stacked, so the values are written unscaled.
        ExcelChartType excelChartType = ExcelChartType.BarClustered;
        XlsChart parentXlsChart = axis.ParentXlsChart;
        XlsChartSeries series = parentXlsChart.Series;
        // Takes the type of the first series whose UsePrimaryAxis matches this axis's IsPrimary
        // and stops there. Later series on the same group are not checked.
        for (int i = 0; i < series.Count; i++)
        {
            XlsChartSerie xlsChartSerie = (XlsChartSerie)series[i];
            if (xlsChartSerie.UsePrimaryAxis != axis.IsPrimary)
            {
                continue;
            }
            excelChartType = xlsChartSerie.SerieType;
            break;
        }
        bool isPercentStacked = false;
        // Each of the fourteen 100%-stacked chart types listed sets the flag. Every other type
        // leaves it false.
        switch (excelChartType)
        {
            case ExcelChartType.Bar100PercentStacked:
            case ExcelChartType.Column100PercentStacked:
            case ExcelChartType.Area100PercentStacked:
            case ExcelChartType.Line100PercentStacked:
            case ExcelChartType.LineMarkers100PercentStacked:
            case ExcelChartType.Pyramid100PercentStacked:
            case ExcelChartType.Bar3D100PercentStacked:
            case ExcelChartType.Column3D100PercentStacked:
            case ExcelChartType.Area3D100PercentStacked:
            case ExcelChartType.Cone100PercentStacked:
            case ExcelChartType.Cylinder100PercentStacked:
            case ExcelChartType.ConeBar100PercentStacked:
            case ExcelChartType.CylinderBar100PercentStacked:
            case ExcelChartType.PyramidBar100PercentStacked:
                isPercentStacked = true;
                break;
        }
        WriteAxisCommon(writer, axis, isPercentStacked);
        IChartCategoryAxis categoryAxis = axis.IsPrimary ? parentXlsChart.PrimaryCategoryAxis : parentXlsChart.SecondaryCategoryAxis;
        // The crossBetween mode comes from the category axis of the same group. It is "between"
        // when that axis places values between categories, and "midCat" otherwise.
        ChartTextWriter.WriteStringElement(writer, "crossBetween", categoryAxis.AxisBetweenCategories ? "between" : "midCat");
        if (!axis.IsAutoMajor || !axis.IsAutoMinor)
        {
            // A percent-stacked axis stores percentages, so a manual major unit of 20 is written
            // as 0.2. Units left automatic are not written at all.
            double num = isPercentStacked ? (1.0 / 100.0) : 1.0;
            if (!axis.IsAutoMajor)
            {
                ChartTextWriter.WriteStringElement(writer, "val", XmlConvert.ToString(axis.MajorUnit * num));
            }
            if (!axis.IsAutoMinor)
            {
                ChartTextWriter.WriteStringElement(writer, "val", XmlConvert.ToString(axis.MinorUnit * num));
            }
        }
        // Display units come last, inside the value-axis element, just before it is closed.
        WriteDisplayUnits(writer, axis, relations);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Series axes write only the shared children plus the label and mark spacing. Each spacing is
    /// written only when its automatic flag is off.
    /// </summary>
    private void WriteSeriesAxis(XmlWriter writer, XlsChartSeriesAxis axis)
    {
        if (writer == null)
        {
            throw new ArgumentNullException("writer");
        }
        if (axis == null)
        {
            throw new ArgumentNullException("wironfigy");
        }
        writer.WriteStartElement("c", "");
        WriteAxisCommon(writer, axis);
        if (!axis.AutoTickLabelSpacing)
        {
            ChartTextWriter.WriteStringElement(writer, "val", axis.TickLabelSpacing.ToString());
        }
        if (!axis.AutoTickMarkSpacing)
        {
            ChartTextWriter.WriteStringElement(writer, "val", axis.TickMarkSpacing.ToString());
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Returns true only when all twelve listed properties match, and Size is compared with exact
    /// equality. It dereferences both fonts, so neither may be null.
    /// </summary>
    private bool FontsEqual(IFont font, IFont other)
    {
        return font.VerticalAlignment == other.VerticalAlignment
            && font.Underline == other.Underline
            && font.Size == other.Size
            && font.KnownColor == other.KnownColor
            && font.IsSuperscript == other.IsSuperscript
            && font.IsSubscript == other.IsSubscript
            && font.IsStrikethrough == other.IsStrikethrough
            && font.IsItalic == other.IsItalic
            && font.IsBold == other.IsBold
            && font.IsAutoColor == other.IsAutoColor
            && font.FontName == other.FontName
            && font.Color == other.Color;
    }

    /// <summary>
    /// Non-value axes use this overload, so their scaling and crossing values are never divided by
    /// 100.
    /// </summary>
    private void WriteAxisCommon(XmlWriter writer, XlsChartAxis axis)
    {
        WriteAxisCommon(writer, axis, false);
    }

    private void WriteAxisCommon(XmlWriter writer, XlsChartAxis axis, bool isPercentStacked)
    {
        if (writer == null)
        {
            throw new ArgumentNullException("writer");
        }
        if (axis == null)
        {
            throw new ArgumentNullException("wironfigy");
        }
        // The chart's serializer and relations are read here for the title and border calls
        // further down.
        XlsChart parentXlsChart = axis.ParentXlsChart;
        ChartDataHolder dataHolder = parentXlsChart.DataHolder;
        WorkbookSerializer serializer = dataHolder.umg();
        RelationsCollection relations = parentXlsChart.Relations;
        // The axis id is written first. WriteCrossAxisId later writes the id of the partner axis,
        // which links the two.
        ChartTextWriter.WriteStringElement(writer, "val", axis.AxisId.ToString());
        WriteScaling(writer, axis, isPercentStacked);
        ChartTextWriter.WriteBoolElement(writer, "delete", axis.Deleted);
        WriteAxisPosition(writer, axis);
        WriteGridLines(writer, axis);
        // The title is written only when the axis has one, with 10.0 passed as the default font
        // size.
        if (axis.HasAxisTitle)
        {
            ChartTextWriter.WriteChartTextArea(writer, axis.TitleArea, parentXlsChart.ParentWorkbook, relations, 10.0);
        }
        WriteNumberFormat(writer, axis);
        WriteTickMark(writer, "majorTickMark", axis.MajorTickMark);
        WriteTickMark(writer, "minorTickMark", axis.MinorTickMark);
        WriteTickLabelPosition(writer, axis);
        // A frame with an interior whose pattern is not None is written as fill and border
        // together. Failing that, a frame with line properties gets only a border wrapped in its
        // own element. Otherwise no frame is written.
        if (axis.FrameFormat.HasInterior && axis.FrameFormat.Interior.Pattern != ExcelPatternType.None)
        {
            ChartTextWriter.WriteFillBorder(writer, axis.FrameFormat, parentXlsChart, false);
        }
        else if (axis.FrameFormat.HasLineProperties)
        {
            writer.WriteStartElement("c", "");
            ChartTextWriter.WriteChartBorder(writer, axis.FrameFormat.Border, serializer.akix());
            writer.WriteEndElement();
        }
        // For workbooks of the 97-2003 version, the rotation stored on the axis object is negated
        // in place. Each call therefore flips its sign again.
        if (parentXlsChart.ParentWorkbook.cdd == ExcelVersion.Version97to2003)
        {
            axis.TextRotationAngle = -axis.TextRotationAngle;
        }
        // Text properties are written when the paragraph type is Default, when the rotation is
        // manual, or when the paragraph type is the enum's default value and the axis font differs
        // from the workbook's first font.
        if (axis.ParagraphType == ChartParagraphType.Default
            || (axis.ParagraphType == default(ChartParagraphType) && !FontsEqual(axis.Font, parentXlsChart.ParentWorkbook.InnerFonts[0]))
            || !axis.IsAutoTextRotation)
        {
            WriteTextProperties(writer, axis);
        }
        WriteCrossAxisId(writer, axis);
        string crossesValue = "";
        string crossesName = "";
        // The crossing value comes from the chart's own primary or secondary value axis, found by
        // GetAxisInterface, not from the object passed in. Category and series axes get null here
        // and write nothing for it.
        XlsChartValueAxis xlsChartValueAxis = GetAxisInterface(axis) as XlsChartValueAxis;
        double num = isPercentStacked ? (1.0 / 100.0) : 1.0;
        if (xlsChartValueAxis != null)
        {
            // IsMaxCross takes precedence over a manual crossing point. A manual CrossesAt of 50
            // on a percent-stacked axis is written as 0.5.
            if (xlsChartValueAxis.IsMaxCross)
            {
                crossesValue = "";
            }
            else if (!xlsChartValueAxis.IsAutoCross)
            {
                crossesValue = XmlConvert.ToString(xlsChartValueAxis.CrossesAt * num);
                crossesName = "crossAx";
            }
        }
        ChartTextWriter.WriteStringElement(writer, crossesName, crossesValue);
        // This element is skipped entirely when the field is null.
        if (axis.dqm != null)
        {
            ChartTextWriter.WriteStringElement(writer, "", axis.dqm);
        }
        if (axis.AxisType == AxisType.Category)
        {
            XlsChartCategoryAxis categoryAxis = axis as XlsChartCategoryAxis;
            if (categoryAxis != null && categoryAxis.CategoryType == CategoryType.Automatic)
            {
                ChartTextWriter.WriteStringElement(writer, "", "");
            }
            else
            {
                ChartTextWriter.WriteStringElement(writer, "", "");
            }
        }
    }

    /// <summary>
    /// Returns the chart's primary or secondary axis of the same type as the argument. It returns
    /// null for a null argument and for series axes.
    /// </summary>
    public static IChartAxis GetAxisInterface(XlsChartAxis axis)
    {
        if (axis == null)
        {
            return null;
        }
        XlsChart parentXlsChart = axis.ParentXlsChart;
        switch (axis.AxisType)
        {
            case AxisType.Category:
                if (axis.IsPrimary)
                {
                    return parentXlsChart.PrimaryCategoryAxis;
                }
                return parentXlsChart.SecondaryCategoryAxis;
            case AxisType.Value:
                if (axis.IsPrimary)
                {
                    return parentXlsChart.PrimaryValueAxis;
                }
                return parentXlsChart.SecondaryValueAxis;
            default:
                return null;
        }
    }

    /// <summary>
    /// A category axis points at the value axis of its own group and a value axis at the category
    /// axis of its group. A series axis always points at the primary value axis, and any other type
    /// throws InvalidOperationException.
    /// </summary>
    private void WriteCrossAxisId(XmlWriter writer, XlsChartAxis axis)
    {
        if (writer == null)
        {
            throw new ArgumentNullException("writer");
        }
        if (axis == null)
        {
            throw new ArgumentNullException("wironfigy");
        }
        XlsChart parentXlsChart = axis.ParentXlsChart;
        bool isPrimary = axis.IsPrimary;
        XlsChartAxis xlsChartAxis;
        switch (axis.AxisType)
        {
            case AxisType.Category:
                xlsChartAxis = isPrimary ? (XlsChartAxis)parentXlsChart.PrimaryValueAxis : (XlsChartAxis)parentXlsChart.SecondaryValueAxis;
                break;
            case AxisType.Value:
                xlsChartAxis = isPrimary ? (XlsChartAxis)parentXlsChart.PrimaryCategoryAxis : (XlsChartAxis)parentXlsChart.SecondaryCategoryAxis;
                break;
            case AxisType.Serie:
                xlsChartAxis = (XlsChartAxis)parentXlsChart.PrimaryValueAxis;
                break;
            default:
                throw new InvalidOperationException();
        }
        ChartTextWriter.WriteStringElement(writer, "val", xlsChartAxis.AxisId.ToString());
    }

    /// <summary>
    /// The element name comes from the caller and must not be null or empty. WriteAxisCommon calls
    /// this once for the major marks and once for the minor marks.
    /// </summary>
    private void WriteTickMark(XmlWriter writer, string name, TickMarkType tickMark)
    {
        if (writer == null)
        {
            throw new ArgumentNullException("writer");
        }
        if (name == null || name.Length == 0)
        {
            throw new ArgumentException("name");
        }
        string val = tickMarkNames[tickMark];
        ChartTextWriter.WriteStringElement(writer, name, val);
    }

    private void WriteTickLabelPosition(XmlWriter writer, XlsChartAxis axis)
    {
        if (writer == null)
        {
            throw new ArgumentNullException("writer");
        }
        if (axis == null)
        {
            throw new ArgumentNullException("wironfigy");
        }
        // Looks up the position text in the static table. A position without an entry throws
        // KeyNotFoundException.
        string val = tickLabelPositionNames[axis.TickLabelPosition];
        ChartTextWriter.WriteStringElement(writer, "val", val);
    }

    /// <summary>
    /// Always writes one element with two attributes: the axis number format string, and "1" or "0"
    /// for whether that format is linked to the source data.
    /// </summary>
    private void WriteNumberFormat(XmlWriter writer, XlsChartAxis axis)
    {
        if (writer == null)
        {
            throw new ArgumentNullException("writer");
        }
        if (axis == null)
        {
            throw new ArgumentNullException("wironfigy");
        }
        writer.WriteStartElement("c", "numFmt");
        writer.WriteAttributeString("formatCode", axis.NumberFormat);
        writer.WriteAttributeString("sourceLinked", axis.IsSourceLinked ? "1" : "0");
        writer.WriteEndElement();
    }

    /// <summary>
    /// The major gridlines are written before the minor ones, and each only when its flag is set.
    /// </summary>
    private void WriteGridLines(XmlWriter writer, XlsChartAxis axis)
    {
        if (writer == null)
        {
            throw new ArgumentNullException("writer");
        }
        if (axis == null)
        {
            throw new ArgumentNullException("wironfigy");
        }
        if (axis.HasMajorGridLines)
        {
            XlsWorkbook parentWorkbook = axis.ParentXlsChart.ParentWorkbook;
            WriteGridLine(writer, axis.MajorGridLines, "majorGridlines", parentWorkbook);
        }
        if (axis.HasMinorGridLines)
        {
            XlsWorkbook parentWorkbook2 = axis.ParentXlsChart.ParentWorkbook;
            WriteGridLine(writer, axis.MinorGridLines, "minorGridlines", parentWorkbook2);
        }
    }

    /// <summary>
    /// Always opens the element named by the caller. When the border is missing or uses the default
    /// format, that element is closed empty.
    /// </summary>
    private void WriteGridLine(XmlWriter writer, IChartGridLine gridLine, string element, IWorkbook workbook)
    {
        if (writer == null)
        {
            throw new ArgumentNullException("writer");
        }
        if (gridLine == null)
        {
            throw new ArgumentNullException("wironfigy");
        }
        if (element == null || element.Length == 0)
        {
            throw new ArgumentOutOfRangeException("element");
        }
        writer.WriteStartElement(element, "spPr");
        IChartBorder border = gridLine.Border;
        if (border == null || border.UseDefaultFormat)
        {
            writer.WriteEndElement();
            return;
        }
        // A custom border is nested one level deeper, so two end calls are needed to close both
        // elements.
        writer.WriteStartElement("c", "spPr");
        ChartTextWriter.WriteChartBorder(writer, border, workbook);
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    private void WriteAxisPosition(XmlWriter writer, XlsChartAxis axis)
    {
        if (writer == null)
        {
            throw new ArgumentNullException("writer");
        }
        if (axis == null)
        {
            throw new ArgumentNullException("wironfigy");
        }
        // An explicit position is written as its enum name. When no position is set, a default is
        // chosen from the type and group: a primary category axis gets "l" and a secondary one
        // "r", while a primary value axis gets "b" and a secondary one "t".
        ChartAxisPos? value = axis.AxisPosition;
        string val = value.HasValue ? axis.AxisPosition.ToString() : null;
        if (val == null)
        {
            switch (axis.AxisType)
            {
                case AxisType.Category:
                    val = axis.IsPrimary ? "l" : "r";
                    break;
                case AxisType.Value:
                    val = axis.IsPrimary ? "b" : "t";
                    break;
                case AxisType.Serie:
                    val = axis.IsPrimary ? "l" : "";
                    break;
            }
        }
        // A null value remains only for an axis type not covered by the switch. In that case the
        // position element is omitted.
        if (val != null)
        {
            ChartTextWriter.WriteStringElement(writer, "val", val);
        }
    }

    /// <summary>
    /// The log base is written only for value axes set to logarithmic scale. Orientation is always
    /// written, as "0" for normal and "1" for reversed.
    /// </summary>
    private void WriteScaling(XmlWriter writer, XlsChartAxis axis, bool isPercentStacked)
    {
        if (writer == null)
        {
            throw new ArgumentNullException("writer");
        }
        if (axis == null)
        {
            throw new ArgumentNullException("wironfigy");
        }
        writer.WriteStartElement("c", "");
        XlsChartValueAxis xlsChartValueAxis = axis as XlsChartValueAxis;
        double num = isPercentStacked ? (1.0 / 100.0) : 1.0;
        if (xlsChartValueAxis != null && xlsChartValueAxis.IsLogScale)
        {
            double logBase = xlsChartValueAxis.LogBase;
            ChartTextWriter.WriteStringElement(writer, "val", XmlConvert.ToString(logBase));
        }
        if (!axis.IsReversed)
        {
            ChartTextWriter.WriteStringElement(writer, "val", "0");
        }
        else
        {
            ChartTextWriter.WriteStringElement(writer, "val", "1");
        }
        // Manual bounds are written scaled, so a maximum of 100 on a percent-stacked axis becomes
        // 1. Automatic bounds are omitted.
        if (xlsChartValueAxis != null)
        {
            if (!xlsChartValueAxis.IsAutoMax)
            {
                ChartTextWriter.WriteStringElement(writer, "val", XmlConvert.ToString(xlsChartValueAxis.MaxValue * num));
            }
            if (!xlsChartValueAxis.IsAutoMin)
            {
                ChartTextWriter.WriteStringElement(writer, "val", XmlConvert.ToString(xlsChartValueAxis.MinValue * num));
            }
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes nothing when the display unit is None. The axis is not null-checked here; its only
    /// caller has already checked it.
    /// </summary>
    private void WriteDisplayUnits(XmlWriter writer, XlsChartValueAxis axis, RelationsCollection relations)
    {
        if (writer == null)
        {
            throw new ArgumentNullException("writer");
        }
        ChartDisplayUnitType displayUnit = axis.DisplayUnit;
        if (displayUnit == ChartDisplayUnitType.None)
        {
            return;
        }
        bool hasDisplayUnitLabel = axis.HasDisplayUnitLabel;
        writer.WriteStartElement("c", "");
        if (displayUnit == ChartDisplayUnitType.Custom)
        {
            string customUnit = XmlConvert.ToString(axis.DisplayUnitCustom);
            ChartTextWriter.WriteStringElement(writer, "", customUnit);
        }
        else
        {
            // A built-in unit is cast to XLSXChartDisplayUnit by its numeric value and written as
            // that enum's name. This depends on the two enums sharing the same numbers.
            string builtInUnit = ((XLSXChartDisplayUnit)displayUnit).ToString();
            ChartTextWriter.WriteStringElement(writer, "", builtInUnit);
        }
        if (hasDisplayUnitLabel)
        {
            XlsChart parentXlsChart = axis.ParentXlsChart;
            XlsWorkbook parentWorkbook = parentXlsChart.ParentWorkbook;
            // The label area is cast from DisplayUnitLabel and used without a null check. Its
            // frame is always written, while text properties are added only for the Default
            // paragraph type.
            XlsChartTextArea labelArea = axis.DisplayUnitLabel as XlsChartTextArea;
            writer.WriteStartElement("c", "");
            ChartTextWriter.WriteFillBorder(writer, labelArea.FrameFormat, parentXlsChart, false);
            if (labelArea.ParagraphType == ChartParagraphType.Default)
            {
                // The label area itself serves as the font, and rotation is passed as manual with
                // angle 0, so a rotation attribute of 0 is written.
                WriteTextProperties(writer, parentWorkbook, labelArea, false, 0);
            }
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Collects the axis font, rotation flag, angle and vertical setting, then defers to the full
    /// overload.
    /// </summary>
    private void WriteTextProperties(XmlWriter writer, XlsChartAxis axis)
    {
        if (axis == null)
        {
            throw new ArgumentNullException("wironfigy");
        }
        WriteTextProperties(writer, axis.ParentXlsChart.ParentWorkbook, axis.Font, axis.IsAutoTextRotation, axis.TextRotationAngle, axis.Vert);
    }

    /// <summary>
    /// Writes an outer element containing a body element and a two-level wrapper around the font.
    /// The font is written with 10.0 as its default size, and the three end calls close the wrapper
    /// levels and the outer element.
    /// </summary>
    private void WriteTextProperties(XmlWriter writer, IWorkbook workbook, IFont font, bool isAutoRotation, int rotationAngle, string vertical)
    {
        if (writer == null)
        {
            throw new ArgumentNullException("writer");
        }
        writer.WriteStartElement("c", "");
        writer.WriteStartElement("c", "");
        // Rotation attributes appear only for manual rotation, for example 90 degrees written as
        // 5400000. The vertical attribute is added only when it is also non-null.
        if (!isAutoRotation)
        {
            int rotation = rotationAngle * AngleUnitsPerDegree;
            writer.WriteAttributeString("", rotation.ToString());
            if (vertical != null)
            {
                writer.WriteAttributeString("", vertical);
            }
        }
        writer.WriteEndElement();
        writer.WriteStartElement("c", "");
        writer.WriteStartElement("c", "");
        ChartTextWriter.WriteFont(writer, font, "", workbook, 10.0);
        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    /// <summary>
    /// Used for text areas that have no vertical setting, so null is passed and no vertical
    /// attribute is written.
    /// </summary>
    private void WriteTextProperties(XmlWriter writer, IWorkbook workbook, IFont font, bool isAutoRotation, int rotationAngle)
    {
        WriteTextProperties(writer, workbook, font, isAutoRotation, rotationAngle, null);
    }
}
