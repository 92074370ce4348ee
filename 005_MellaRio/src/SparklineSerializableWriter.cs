/*
 * Writes a worksheet's sparkline groups as XML, using x14-prefixed elements and xm-prefixed
 * formula and reference elements, for a writer that reports Excel 2010 as its version. The base
 * writer's WriteSheetExtras hook calls WriteSparklineGroups, which opens the wrapper elements and
 * hands each group to WriteSparklineGroup. That method writes the group's attributes, then its
 * color elements, then an optional date axis range, and then one sparklines element per collection
 * through WriteSparklineLine. WriteSparklineLine writes each sparkline through WriteSparkline. A
 * sheet with no groups produces no output at all.
 */
using System.Xml;
using System;
using MellaRio;
using MellaRio.Core.Spreadsheet;

internal class SparklineSerializableWriter : BaseWriterV2
{
    public override ExcelVersion GetVersion()
    {
        return ExcelVersion.Version2010;
    }
    /// <summary>
    /// This one string is used both as the namespace of the outer element and as the value of the
    /// uri and xmlns attributes written below.
    /// </summary>
    private const string _topXmlNs = "14.0300";
    public SparklineSerializableWriter(XlsWorkbook book)
        : base(book)
    {
    }
    /// <summary>
    /// Sparkline output is the only per-sheet extra this writer adds.
    /// </summary>
    protected override void WriteSheetExtras(XmlWriter writer, XlsWorksheet sheet)
    {
        WriteSparklineGroups(writer, sheet);
    }
    public void WriteSparklineGroups(XmlWriter writer, XlsWorksheet sheet)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");
        if (sheet == null)
            throw new ArgumentNullException("sheet");

        // An empty collection returns before anything is written, so no empty wrapper elements
        // appear in the output.
        if (sheet.SparklineGroups.Count == 0)
            return;

        // Three elements are opened here and closed by the three WriteEndElement calls after the
        // loop, innermost first. Adding or removing a start element here must be matched by an end
        // element there.
        writer.WriteStartElement("sparklineGroups", _topXmlNs);
        writer.WriteStartElement("xmlns", "x14");
        writer.WriteAttributeString("uri", _topXmlNs);
        writer.WriteAttributeString("xmlns", "xm", null, _topXmlNs);
        writer.WriteStartElement("x14", "sparklineGroups");
        writer.WriteAttributeString("xmlns", "x14", null, _topXmlNs);

        foreach (SparklineGroup group in sheet.SparklineGroups)
            WriteSparklineGroup(writer, sheet, group);

        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.WriteEndElement();
    }
    /// <summary>
    /// Every attribute is written before the first child element because XmlWriter throws
    /// InvalidOperationException when an attribute follows element content. New attributes must
    /// therefore go above the colorSeries element.
    /// </summary>
    private void WriteSparklineGroup(XmlWriter writer, XlsWorksheet sheet, SparklineGroup group)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");
        if (sheet == null)
            throw new ArgumentNullException("sheet");
        if (group == null)
            throw new ArgumentNullException("group");

        writer.WriteStartElement("x14", "sparklineGroup");

        // A manual bound is written only for a Custom axis type. A null maximum or minimum skips
        // both this attribute and the matching AxisType attribute further down.
        if (group.VerticalAxisMaximum != null && group.VerticalAxisMaximum.Type == SpartlineVerticalAxisType.Custom)
            writer.WriteAttributeString("manualMax", XmlConvert.ToString(group.VerticalAxisMaximum.Value));

        if (group.VerticalAxisMinimum != null && group.VerticalAxisMinimum.Type == SpartlineVerticalAxisType.Custom)
            writer.WriteAttributeString("manualMin", XmlConvert.ToString(group.VerticalAxisMinimum.Value));

        if (group.SparklineType == SparklineType.Line)
            writer.WriteAttributeString("lineWeight", XmlConvert.ToString(group.LineWeight));

        // Only Stacked and Column write a type attribute, so a Line group and any other value
        // write none.
        switch (group.SparklineType)
        {
            case SparklineType.Stacked:
                writer.WriteAttributeString("type", "stacked");
                break;
            case SparklineType.Column:
                writer.WriteAttributeString("type", "column");
                break;
        }

        // The dateAxis flag needs both the flag and a range. A range without the flag still
        // produces the dateAxisRange element further down.
        if (group.IsHorizontalDateAxis && group.HorizontalDateAxisRange != null)
            writer.WriteAttributeString("dateAxis", "1");

        // Gaps maps to gap. Line maps to span for line sparklines and falls back to gap for other
        // types. Any other value writes no displayEmptyCellsAs attribute.
        SparklineEmptyCells emptyCells = group.EmptyCellsType;
        switch (emptyCells)
        {
            case SparklineEmptyCells.Gaps:
                writer.WriteAttributeString("displayEmptyCellsAs", "gap");
                break;
            case SparklineEmptyCells.Line:
                if (group.SparklineType == SparklineType.Line)
                    writer.WriteAttributeString("displayEmptyCellsAs", "span");
                else
                    writer.WriteAttributeString("displayEmptyCellsAs", "gap");
                break;
        }

        // Markers are written only for line sparklines, even when ShowMarkers is set on another
        // type.
        if (group.ShowMarkers && group.SparklineType == SparklineType.Line)
            writer.WriteAttributeString("markers", "1");

        // Each boolean option from here down is written as "1" when true and is left out entirely
        // when false.
        if (group.ShowHighPoint)
            writer.WriteAttributeString("high", "1");

        if (group.ShowLowPoint)
            writer.WriteAttributeString("low", "1");

        if (group.ShowFirstPoint)
            writer.WriteAttributeString("first", "1");

        if (group.ShowLastPoint)
            writer.WriteAttributeString("last", "1");

        if (group.ShowNegativePoint)
            writer.WriteAttributeString("negative", "1");

        if (group.ShowHorizontalAxis)
            writer.WriteAttributeString("displayXAxis", "1");

        if (group.IsDisplayHidden)
            writer.WriteAttributeString("displayHidden", "1");

        // Same maps to same and Custom maps to custom. Any other axis type writes no maxAxisType,
        // and the same mapping is repeated for the minimum.
        if (group.VerticalAxisMaximum != null)
        {
            switch (group.VerticalAxisMaximum.Type)
            {
                case SpartlineVerticalAxisType.Same:
                    writer.WriteAttributeString("maxAxisType", "same");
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
                    writer.WriteAttributeString("minAxisType", "same");
                    break;
                case SpartlineVerticalAxisType.Custom:
                    writer.WriteAttributeString("minAxisType", "custom");
                    break;
            }
        }

        if (group.PlotRightToLeft)
            writer.WriteAttributeString("rightToLeft", "1");

        // Colors are formatted with X8 as eight uppercase hex digits padded with zeros, so a value
        // of 255 becomes 000000FF.
        OColor sparklineColor = new OColor(group.SparklineColor);
        writer.WriteStartElement("x14", "colorSeries");
        writer.WriteAttributeString("rgb", sparklineColor.Value.ToString("X8"));
        writer.WriteEndElement();

        OColor negativeColor = new OColor(group.NegativePointColor);
        writer.WriteStartElement("x14", "colorNegative");
        writer.WriteAttributeString("rgb", negativeColor.Value.ToString("X8"));
        writer.WriteEndElement();

        OColor axisColor = new OColor(group.HorizontalAxisColor);
        writer.WriteStartElement("x14", "colorAxis");
        writer.WriteAttributeString("rgb", axisColor.Value.ToString("X8"));
        writer.WriteEndElement();

        // This markersColor element, taken from MarkersColor, is written only for line sparklines.
        if (group.SparklineType == SparklineType.Line)
        {
            writer.WriteStartElement("x14", "markersColor");
            OColor markersColor = new OColor(group.MarkersColor);
            writer.WriteAttributeString("rgb", markersColor.Value.ToString("X8"));
            writer.WriteEndElement();
        }

        // The first and last marker colors are written for every sparkline type.
        writer.WriteStartElement("x14", "firstMarkerColor");
        OColor color = new OColor(group.FirstPointColor);
        writer.WriteAttributeString("rgb", color.Value.ToString("X8"));
        writer.WriteEndElement();

        writer.WriteStartElement("x14", "lastMarkerColor");
        color = new OColor(group.LastPointColor);
        writer.WriteAttributeString("rgb", color.Value.ToString("X8"));
        writer.WriteEndElement();

        writer.WriteStartElement("x14", "markersColor");
        color = new OColor(group.HighPointColor);
        writer.WriteAttributeString("rgb", color.Value.ToString("X8"));
        writer.WriteEndElement();

        writer.WriteStartElement("x14", "markersColor");
        color = new OColor(group.LastPointColor);
        writer.WriteAttributeString("rgb", color.Value.ToString("X8"));
        writer.WriteEndElement();

        // Dollar signs are removed before writing, so $A$1:$A$5 is written as A1:A5.
        if (group.HorizontalDateAxisRange != null)
        {
            writer.WriteStartElement("x14", "dateAxisRange");
            writer.WriteString(group.HorizontalDateAxisRange.RangeAddress.Replace("$", ""));
            writer.WriteEndElement();
        }

        // Each collection yielded by the group becomes its own sparklines element.
        foreach (SparklineCollection collection in group)
            WriteSparklineLine(writer, sheet, collection);

        writer.WriteEndElement();
    }
    /// <summary>
    /// Wraps one collection's sparklines in a single sparklines element and writes them in
    /// enumeration order.
    /// </summary>
    private void WriteSparklineLine(XmlWriter writer, XlsWorksheet sheet, SparklineCollection collection)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");
        if (sheet == null)
            throw new ArgumentNullException("sheet");
        if (collection == null)
            throw new ArgumentNullException("collection");

        writer.WriteStartElement("x14", "sparklines");

        foreach (Sparkline sparkline in collection)
            WriteSparkline(writer, sheet, sparkline);

        writer.WriteEndElement();
    }
    private void WriteSparkline(XmlWriter writer, XlsWorksheet sheet, Sparkline sparkline)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");
        if (sheet == null)
            throw new ArgumentNullException("sheet");
        if (sparkline == null)
            throw new ArgumentNullException("sparkline");

        writer.WriteStartElement("x14", "sparkline");

        // The data range is written with its global address, while the sqref below uses the
        // reference range's local address.
        writer.WriteStartElement("xm", "f");
        writer.WriteString(sparkline.DataRange.RangeGlobalAddress);
        writer.WriteEndElement();

        writer.WriteStartElement("xm", "sqref");
        writer.WriteString(sparkline.RefRange.RangeAddressLocal);
        writer.WriteEndElement();
        // This closes the sparkline element after both of its children, f and sqref.
        writer.WriteEndElement();
    }
    /// <summary>
    /// Passes the fixed arguments workbook, main and null to WriteStringElementIfChanged and reads
    /// nothing from the workbook or its sheets.
    /// </summary>
    protected override void WriteFallbackProperty(XmlWriter writer)
    {
        WriteStringElementIfChanged(writer, "workbook", "main", null);
    }
}
