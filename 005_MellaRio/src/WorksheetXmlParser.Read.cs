/*
 * Builds a SparklineGroup from a sparklineGroup XML element and the sparkline elements nested
 * inside it. ReadSparklineGroup first maps the element's attributes onto axis, type and display
 * settings. It then walks the child elements: sparklines goes to ReadSparklines, which calls
 * ReadSparkline for each sparkline child, and color children go through ReadColor and ToArgb. Each
 * reader method expects the reader on the start tag of its own element and throws XmlException if
 * the local name differs. Cell references in the text of f and sqref elements are resolved through
 * parent.Range and cast to CellRange.
 */
using System;
using System.Xml;
using MellaRio;
using MellaRio.Core.Spreadsheet;

partial class WorksheetXmlParser
{
    /// <summary>
    /// Reads one sparklineGroup element, starting on its start tag, and leaves the reader on the
    /// node after its end tag, or after the tag itself when the element is empty.
    /// </summary>
    private SparklineGroup ReadSparklineGroup(XmlReader reader, XlsWorksheet parent)
    {
        SparklineGroup group = null;
        if (reader == null)
            throw new ArgumentNullException("reader");
        if (parent == null)
            throw new ArgumentNullException("parent");
        if (reader.LocalName != "sparklineGroup")
            throw new XmlException();

        group = new SparklineGroup(parent.ParentWorkbook);

        // The body ends in break, so this loop runs at most once and acts as an if on the
        // attribute being present.
        while (reader.MoveToAttribute("manualMax"))
        {
            group.VerticalAxisMaximum.SetCustomValue(Convert.ToDouble(reader.Value));
            break;
        }
        while (reader.MoveToAttribute("manualMin"))
        {
            group.VerticalAxisMinimum.SetCustomValue(Convert.ToDouble(reader.Value));
            break;
        }

        // Only the presence of dateAxis sets the flag; its value is not read.
        if (reader.MoveToAttribute("dateAxis"))
        {
            group.IsHorizontalDateAxis = true;
        }

        // A value other than gap, span or zero leaves EmptyCellsType as the constructor set it.
        if (reader.MoveToAttribute("displayEmptyCellsAs"))
        {
            switch (reader.Value)
            {
                case "gap":
                    group.EmptyCellsType = SparklineEmptyCells.Gaps;
                    break;
                case "span":
                    group.EmptyCellsType = SparklineEmptyCells.Line;
                    break;
                case "zero":
                    group.EmptyCellsType = SparklineEmptyCells.Zero;
                    break;
            }
        }

        // Unrecognised type values leave SparklineType unchanged.
        if (reader.MoveToAttribute("type"))
        {
            String culturestring = reader.Value;
            switch (culturestring)
            {
                case "column":
                    group.SparklineType = SparklineType.Column;
                    break;

                case "stacked":
                    group.SparklineType = SparklineType.Stacked;
                    break;

                case "line":
                    group.SparklineType = SparklineType.Line;
                    break;
            }
        }

        // Maps custom to Custom, group to Same and individual to Automatic on the minimum axis;
        // any other value makes no call.
        while (reader.MoveToAttribute("minAxisType"))
        {
            switch (reader.Value)
            {
                case "custom":
                    group.VerticalAxisMinimum.SetCustomValue(SpartlineVerticalAxisType.Custom);
                    break;
                case "group":
                    group.VerticalAxisMinimum.SetCustomValue(SpartlineVerticalAxisType.Same);
                    break;
                case "individual":
                    group.VerticalAxisMinimum.SetCustomValue(SpartlineVerticalAxisType.Automatic);
                    break;
            }
            break;
        }

        // Same mapping as minAxisType, applied to the maximum axis.
        while (reader.MoveToAttribute("maxAxisType"))
        {
            switch (reader.Value)
            {
                case "custom":
                    group.VerticalAxisMaximum.SetCustomValue(SpartlineVerticalAxisType.Custom);
                    break;
                case "group":
                    group.VerticalAxisMaximum.SetCustomValue(SpartlineVerticalAxisType.Same);
                    break;
                case "individual":
                    group.VerticalAxisMaximum.SetCustomValue(SpartlineVerticalAxisType.Automatic);
                    break;
            }
            break;
        }

        // XmlConvert uses XML Schema formats, so lineWeight must look like "0.75" regardless of
        // culture, and a malformed value throws FormatException.
        if (reader.MoveToAttribute("lineWeight"))
        {
            group.LineWeight = XmlConvert.ToDouble(reader.Value);
        }

        // XmlConvert.ToBoolean accepts "true", "false", "1" and "0", with surrounding whitespace
        // allowed; any other text throws FormatException.
        if (reader.MoveToAttribute("displayXAxis"))
        {
            group.ShowHorizontalAxis = XmlConvert.ToBoolean(reader.Value);
        }

        if (reader.MoveToAttribute("displayHidden"))
        {
            group.IsDisplayHidden = XmlConvert.ToBoolean(reader.Value);
        }

        if (reader.MoveToAttribute("markers"))
        {
            group.ShowMarkers = XmlConvert.ToBoolean(reader.Value);
        }

        if (reader.MoveToAttribute("negative"))
        {
            group.ShowNegativePoint = XmlConvert.ToBoolean(reader.Value);
        }

        if (reader.MoveToAttribute("last"))
        {
            group.ShowLastPoint = XmlConvert.ToBoolean(reader.Value);
        }

        if (reader.MoveToAttribute("high"))
        {
            group.ShowHighPoint = XmlConvert.ToBoolean(reader.Value);
        }

        if (reader.MoveToAttribute("first"))
        {
            group.ShowFirstPoint = XmlConvert.ToBoolean(reader.Value);
        }

        if (reader.MoveToAttribute("low"))
        {
            group.ShowLowPoint = XmlConvert.ToBoolean(reader.Value);
        }

        // As with dateAxis, the presence of rightToLeft alone turns the setting on.
        if (reader.MoveToAttribute("rightToLeft"))
        {
            group.PlotRightToLeft = true;
        }

        // An empty element has no children, so one Read moves past it and the group holds only the
        // attribute settings.
        if (reader.IsEmptyElement)
        {
            reader.Read();
            return group;
        }

        reader.Read();

        // Every branch below must move the reader forward, or this loop would never reach the
        // group's end tag.
        while (!(reader.NodeType == XmlNodeType.EndElement))
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                switch (reader.LocalName)
                {
                    case "sparklines":
                    {
                        // ReadSparklines reads the whole sparklines child and returns the
                        // collection that is added to the group.
                        group.Add(ReadSparklines(reader, parent));
                        break;
                    }
                    case "colorLow":
                    {
                        // ReadColor parses the color child, and ToArgb resolves it against
                        // workbook into the stored ARGB value; the other color cases work the same
                        // way.
                        group.LowPointColor = ReadColor(reader).ToArgb(workbook);
                        break;
                    }
                    case "colorSeries":
                    {
                        group.SparklineColor = ReadColor(reader).ToArgb(workbook);
                        break;
                    }
                    case "colorAxis":
                    {
                        group.HorizontalAxisColor = ReadColor(reader).ToArgb(workbook);
                        break;
                    }
                    case "colorMarkers":
                    {
                        group.MarkersColor = ReadColor(reader).ToArgb(workbook);
                        break;
                    }
                    case "colorLast":
                    {
                        group.LastPointColor = ReadColor(reader).ToArgb(workbook);
                        break;
                    }
                    case "colorNegative":
                    {
                        group.NegativePointColor = ReadColor(reader).ToArgb(workbook);
                        break;
                    }
                    case "colorFirst":
                    {
                        group.FirstPointColor = ReadColor(reader).ToArgb(workbook);
                        break;
                    }
                    case "colorHigh":
                    {
                        group.HighPointColor = ReadColor(reader).ToArgb(workbook);
                        break;
                    }
                    // For a non-empty f element the reader steps onto its text node, so Value
                    // holds the reference text that parent.Range resolves. The Skip calls then
                    // move on past the text and the element.
                    case "f":
                    {
                        bool isEmptyElement = reader.IsEmptyElement;
                        if (!isEmptyElement)
                            reader.Read();
                        group.HorizontalDateAxisRange = (CellRange)parent.Range[reader.Value];
                        if (!isEmptyElement)
                            reader.Skip();
                        reader.Skip();
                        break;
                    }
                    default:
                    {
                        // Unknown children are walked one node at a time through this loop rather
                        // than skipped as a whole subtree.
                        reader.Read();
                        break;
                    }
                }
            }
            else
            {
                reader.Read();
            }
        }

        // Consumes the group's end tag, so the caller continues at the next sibling.
        reader.Read();
        return group;
    }

    /// <summary>
    /// Collects each sparkline child in document order into a new SparklineCollection; any other
    /// node is skipped along with its subtree.
    /// </summary>
    private SparklineCollection ReadSparklines(XmlReader reader, XlsWorksheet parent)
    {
        SparklineCollection arrSparklineCollections = null;
        if (reader == null)
            throw new ArgumentNullException("reader");
        if (parent == null)
            throw new ArgumentNullException("parent");
        if (reader.LocalName != "sparklines")
            throw new XmlException();

        arrSparklineCollections = new SparklineCollection();

        // An empty sparklines element gives an empty collection, and one Read moves past the tag.
        if (reader.IsEmptyElement)
        {
            reader.Read();

            return arrSparklineCollections;
        }

        reader.Read();
        while (!(reader.NodeType == XmlNodeType.EndElement))
        {
            if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "sparkline")
            {
                // ReadSparkline returns with the reader on the sparkline's end tag, and this Read
                // moves past it to the next sibling.
                arrSparklineCollections.Add(ReadSparkline(reader, parent));
                reader.Read();
            }
            else
            {
                // Skip passes over a foreign element together with all of its descendants, or over
                // a single non-element node such as whitespace.
                reader.Skip();
            }
        }
        return arrSparklineCollections;
    }

    /// <summary>
    /// Reads one sparkline element, mapping sqref to DataRange and f to RefRange. For a non-empty
    /// element it returns with the reader on the sparkline's end tag.
    /// </summary>
    private Sparkline ReadSparkline(XmlReader reader, XlsWorksheet parent)
    {
        Sparkline sp = null;
        bool isEmptyElement;
        if (reader == null)
            throw new ArgumentNullException("reader");
        if (parent == null)
            throw new ArgumentNullException("parent");
        if (reader.LocalName != "sparkline")
            throw new XmlException();

        sp = new Sparkline();

        if (reader.IsEmptyElement)
            return sp;

        reader.Read();
        while (!(reader.NodeType == XmlNodeType.EndElement))
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                switch (reader.LocalName)
                {
                    case "sqref":
                    {
                        // The empty flag is taken before any Read, because after the Read the
                        // reader sits on the text node rather than the element.
                        isEmptyElement = reader.IsEmptyElement;
                        if (!isEmptyElement)
                            reader.Read();
                        // The sqref text is resolved as a range on the parent worksheet, so a
                        // reference such as "B2:F2" becomes the cells the sparkline plots.
                        sp.DataRange = (CellRange)parent.Range[reader.Value];
                        if (!isEmptyElement)
                            reader.Skip();
                        reader.Skip();
                        break;
                    }
                    case "f":
                    {
                        isEmptyElement = reader.IsEmptyElement;
                        if (!isEmptyElement)
                            reader.Read();
                        // The f text goes to RefRange through the same lookup on the parent
                        // worksheet's Range.
                        sp.RefRange = (CellRange)parent.Range[reader.Value];
                        if (!isEmptyElement)
                            reader.Skip();
                        reader.Read();
                        break;
                    }
                    default:
                    {
                        // Unrecognised child elements are skipped together with all of their
                        // content.
                        reader.Skip();
                        break;
                    }
                }
            }
            else
            {
                reader.Skip();
            }
        }

        return sp;
    }
}
