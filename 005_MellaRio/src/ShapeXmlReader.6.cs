/*
 * Reads worksheet extension XML from an XmlReader into an XlsWorksheet. A "CFRuleList" element is
 * walked child by child: "cfRule" children go to ReadFormatRule along with the worksheet's
 * conditional formats, and "cfRuleList" children go to ReadSparklineGroups. ReadSparklineGroups
 * builds one SparklineGroup for each "sparklineGroup" child through ReadSparklineGroup and adds it
 * to the worksheet. Each group takes its settings from attributes first and then from child
 * elements, which are matched through a shared name-to-index table built on first use.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;

partial class ShapeXmlReader
{
    private void ReadWorksheetExtensions(XlsWorksheet worksheet, XmlReader reader)
    {
        if (worksheet == null)
            throw new ArgumentNullException("worksheet");
        if (reader == null)
            throw new ArgumentNullException("reader");
        // The name comparison is case-sensitive, so this method accepts only "CFRuleList" and the
        // nested "cfRuleList" is routed to ReadSparklineGroups.
        if (reader.LocalName != "CFRuleList")
            throw new XmlException();
        // An empty element has no children and no end tag, so only the final Read below is needed
        // to move past it.
        if (!reader.IsEmptyElement)
        {
            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                // Text, whitespace and comment nodes between children are skipped whole so the
                // switch only sees elements.
                if (reader.NodeType != XmlNodeType.Element)
                {
                    reader.Skip();
                    continue;
                }
                switch (reader.LocalName)
                {
                    case "cfRuleList":
                        this.ReadSparklineGroups(worksheet, reader);
                        break;
                    case "cfRule":
                        // The reader is advanced past the cfRule start tag before the rule reader
                        // is called.
                        reader.Read();
                        ChartDataRecords chartDataRecords = worksheet.DataHolder.uwk();
                        List<ConditionalFormatGroup> conditionalFormatGroups = chartDataRecords.alms();
                        this.ReadFormatRule(reader, worksheet.ConditionalFormats, conditionalFormatGroups, true);
                        break;
                    default:
                        reader.Skip();
                        break;
                }
            }
        }
        // Consumes either the empty element or the closing tag, so the reader ends just past this
        // element.
        reader.Read();
    }

    private void ReadSparklineGroups(XlsWorksheet worksheet, XmlReader reader)
    {
        if (worksheet == null)
            throw new ArgumentNullException("worksheet");
        if (reader == null)
            throw new ArgumentNullException("reader");
        if (reader.LocalName != "cfRuleList")
            throw new XmlException();
        // An empty list adds no groups; the single Read moves past the self-closing tag.
        if (reader.IsEmptyElement)
        {
            reader.Read();
            return;
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }
            // Any child other than "sparklineGroup" is skipped with its whole subtree.
            if (reader.LocalName == "sparklineGroup")
            {
                worksheet.SparklineGroups.Add((ISparklineGroup)this.ReadSparklineGroup(reader, worksheet));
                reader.Read();
            }
            else
            {
                reader.Skip();
            }
        }
    }

    private SparklineGroup ReadSparklineGroup(XmlReader reader, XlsWorksheet worksheet)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");
        if (worksheet == null)
            throw new ArgumentNullException("worksheet");
        if (reader.LocalName != "sparklineGroup")
            throw new XmlException();

        // The new group is bound to the worksheet's parent workbook and keeps its default values
        // for any attribute or child that is absent.
        SparklineGroup sparklineGroup = new SparklineGroup(worksheet.ParentWorkbook);

        if (reader.MoveToAttribute("LineWeight"))
            sparklineGroup.LineWeight = XmlConvert.ToDouble(reader.Value);

        // A Type value other than the three listed leaves the default sparkline type in place.
        if (reader.MoveToAttribute("Type"))
        {
            switch (reader.Value)
            {
                case "line":
                    sparklineGroup.SparklineType = SparklineType.Line;
                    break;
                case "column":
                    sparklineGroup.SparklineType = SparklineType.Column;
                    break;
                case "stacked":
                    sparklineGroup.SparklineType = SparklineType.Stacked;
                    break;
            }
        }

        // Only the presence of the attribute is tested, so DateAxis="0" still sets the flag to
        // true; RightToLeft below works the same way.
        if (reader.MoveToAttribute("DateAxis"))
            sparklineGroup.IsHorizontalDateAxis = true;

        if (reader.MoveToAttribute("DisplayEmptyCellsAs"))
        {
            switch (reader.Value)
            {
                case "span":
                    sparklineGroup.EmptyCellsType = SparklineEmptyCells.Line;
                    break;
                case "gaps":
                    sparklineGroup.EmptyCellsType = SparklineEmptyCells.Gaps;
                    break;
                case "zero":
                    sparklineGroup.EmptyCellsType = SparklineEmptyCells.Zero;
                    break;
            }
        }

        // XmlConvert.ToBoolean accepts "true", "false", "1" and "0" and throws on any other value.
        if (reader.MoveToAttribute("Markers"))
            sparklineGroup.ShowMarkers = XmlConvert.ToBoolean(reader.Value);
        if (reader.MoveToAttribute("High"))
            sparklineGroup.ShowHighPoint = XmlConvert.ToBoolean(reader.Value);
        if (reader.MoveToAttribute("Low"))
            sparklineGroup.ShowLowPoint = XmlConvert.ToBoolean(reader.Value);
        if (reader.MoveToAttribute("First"))
            sparklineGroup.ShowFirstPoint = XmlConvert.ToBoolean(reader.Value);
        if (reader.MoveToAttribute("Last"))
            sparklineGroup.ShowLastPoint = XmlConvert.ToBoolean(reader.Value);
        if (reader.MoveToAttribute("Negative"))
            sparklineGroup.ShowNegativePoint = XmlConvert.ToBoolean(reader.Value);
        if (reader.MoveToAttribute("Axis"))
            sparklineGroup.ShowHorizontalAxis = XmlConvert.ToBoolean(reader.Value);
        if (reader.MoveToAttribute("DisplayHiddenAsGap"))
            sparklineGroup.IsDisplayHidden = XmlConvert.ToBoolean(reader.Value);

        if (reader.MoveToAttribute("MaxAxisType"))
        {
            switch (reader.Value)
            {
                case "automatic":
                    sparklineGroup.VerticalAxisMaximum = SpartlineVerticalAxisType.Automatic;
                    break;
                case "same":
                    sparklineGroup.VerticalAxisMaximum = SpartlineVerticalAxisType.Same;
                    break;
                case "custom":
                    sparklineGroup.VerticalAxisMaximum = SpartlineVerticalAxisType.Custom;
                    break;
            }
        }

        if (reader.MoveToAttribute("MinAxisType"))
        {
            switch (reader.Value)
            {
                case "automatic":
                    sparklineGroup.VerticalAxisMinimum = SpartlineVerticalAxisType.Automatic;
                    break;
                case "same":
                    sparklineGroup.VerticalAxisMinimum = SpartlineVerticalAxisType.Same;
                    break;
                case "custom":
                    sparklineGroup.VerticalAxisMinimum = SpartlineVerticalAxisType.Custom;
                    break;
            }
        }

        // Max and Min are read after the axis-type attributes and are assigned to the same
        // properties, so when both kinds are present the numeric value is applied last.
        if (reader.MoveToAttribute("Max"))
            sparklineGroup.VerticalAxisMaximum = XmlConvert.ToDouble(reader.Value);
        if (reader.MoveToAttribute("Min"))
            sparklineGroup.VerticalAxisMinimum = XmlConvert.ToDouble(reader.Value);
        if (reader.MoveToAttribute("RightToLeft"))
            sparklineGroup.PlotRightToLeft = true;

        if (reader.IsEmptyElement)
        {
            reader.Read();
            return sparklineGroup;
        }

        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            // Non-element nodes are stepped over one node at a time with Read rather than Skip.
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
                continue;
            }
            string localName = reader.LocalName;
            if (localName == null)
            {
                reader.Read();
                continue;
            }
            // The table is created once and then reused by every later call, mapping a child
            // element name to the case handled in the switch.
            if (LookupTables.bcwx == null)
                LookupTables.bcwx = new Dictionary<string, int>(10)
                {
                    { "ColorSeries", 0 },
                    { "ColorNegative", 1 },
                    { "ColorAxis", 2 },
                    { "ColorMarkers", 3 },
                    { "ColorFirst", 4 },
                    { "ColorLast", 5 },
                    { "ColorHigh", 6 },
                    { "ColorLow", 7 },
                    { "MinAxisType", 8 },
                    { "MaxAxisType", 9 }
                };
            int index;
            // An unrecognised name only advances one node, so that element's children are examined
            // in turn by this same loop instead of being skipped.
            if (!LookupTables.bcwx.TryGetValue(localName, out index))
            {
                reader.Read();
                continue;
            }
            switch (index)
            {
                case 0:
                    // Each color child is parsed by ReadColor and then converted against the
                    // workbook before it is stored on the group.
                    sparklineGroup.SparklineColor = ReadColor(reader).ake((IWorkbook)workbook);
                    break;
                case 1:
                    sparklineGroup.NegativePointColor = ReadColor(reader).ake((IWorkbook)workbook);
                    break;
                case 2:
                    sparklineGroup.HorizontalAxisColor = ReadColor(reader).ake((IWorkbook)workbook);
                    break;
                case 3:
                    sparklineGroup.MarkersColor = ReadColor(reader).ake((IWorkbook)workbook);
                    break;
                case 4:
                    sparklineGroup.FirstPointColor = ReadColor(reader).ake((IWorkbook)workbook);
                    break;
                case 5:
                    sparklineGroup.LastPointColor = ReadColor(reader).ake((IWorkbook)workbook);
                    break;
                case 6:
                    sparklineGroup.HighPointColor = ReadColor(reader).ake((IWorkbook)workbook);
                    break;
                case 7:
                    sparklineGroup.LowPointColor = ReadColor(reader).ake((IWorkbook)workbook);
                    break;
                case 8:
                    // The text of a "MinAxisType" child is used as a range address on this
                    // worksheet. For example, with <MinAxisType>A1:A5</MinAxisType>, the Read
                    // moves to the text node "A1:A5", the range is looked up, the first Skip lands
                    // on the closing tag, and the second Skip moves past it.
                    bool isEmpty = reader.IsEmptyElement;
                    if (!isEmpty)
                        reader.Read();
                    sparklineGroup.HorizontalDateAxisRange = (CellRange)worksheet.Range[reader.Value];
                    if (!isEmpty)
                        reader.Skip();
                    reader.Skip();
                    break;
                case 9:
                    // A "MaxAxisType" child is handed to ReadSparklines with the worksheet, and
                    // the result is added to this group.
                    sparklineGroup.Add((ISparklines)ReadSparklines(reader, worksheet));
                    break;
                default:
                    reader.Read();
                    break;
            }
        }
        // Moves past the group's closing tag before the filled group is returned.
        reader.Read();
        return sparklineGroup;
    }
}
