/*
 * Parses sparkline markup from an XmlReader into a worksheet's sparkline groups.
 * ReadSparklineGroups walks a container element and passes each matching child to
 * ReadSparklineGroup. ReadSparklineGroup copies that element's attributes onto a new
 * SparklineGroup, then dispatches its child elements through a name-to-index table cached in
 * ElementIndexTable.Indices. Colour children go through ReadColor, a range child is resolved
 * against the sheet, and a nested list is read by ReadSparklines, which calls ReadSparkline for
 * each entry. Each method checks the current local name first and throws XmlException on a
 * mismatch, so the reader must already sit on the expected start tag.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using MellaRio;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class ShapeXmlReader
{
    /// <summary>
    /// Adds one group to sheet.SparklineGroups for each matching child, in document order, and
    /// skips other children whole. An empty container returns with nothing added, and the loop
    /// stops on the container's end tag without consuming it.
    /// </summary>
    private void ReadSparklineGroups(XlsWorksheet sheet, XmlReader reader)
    {
        if (sheet == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 5));
        }
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 5));
        }
        if (reader.LocalName != RecordTableEnumerator.b("", 5))
        {
            throw new XmlException();
        }
        if (reader.IsEmptyElement)
        {
            return;
        }
        // Steps from the start tag to its first child node, so the loop sees the children rather
        // than the container.
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType == XmlNodeType.Element && reader.LocalName == RecordTableEnumerator.b("", 5))
            {
                sheet.SparklineGroups.Add(ReadSparklineGroup(reader, sheet));
                reader.Read();
            }
            else
            {
                reader.Skip();
            }
        }
    }

    /// <summary>
    /// Builds a group bound to sheet.ParentWorkbook. Attributes fill its scalar settings, then
    /// child elements supply the colours, the date-axis range and the sparklines; on return the
    /// reader is past the group's end tag or past its empty element.
    /// </summary>
    private SparklineGroup ReadSparklineGroup(XmlReader reader, XlsWorksheet sheet)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 17));
        }
        if (sheet == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 17));
        }
        if (reader.LocalName != RecordTableEnumerator.b("", 17))
        {
            throw new XmlException();
        }
        SparklineGroup sparklineGroup = new SparklineGroup(sheet.ParentWorkbook);
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 17)))
        {
            sparklineGroup.LineWeight = XmlConvert.ToDouble(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 17)))
        {
            // A value matching none of the three names leaves SparklineType unchanged; the ==
            // comparison is ordinal and case-sensitive.
            string type = reader.Value;
            if (type == RecordTableEnumerator.b("", 17))
            {
                sparklineGroup.SparklineType = SparklineType.Line;
            }
            else if (type == RecordTableEnumerator.b("", 17))
            {
                sparklineGroup.SparklineType = SparklineType.Column;
            }
            else if (type == RecordTableEnumerator.b("", 17))
            {
                sparklineGroup.SparklineType = SparklineType.Stacked;
            }
        }
        // Only presence is tested and the value is never read, so even "false" sets
        // IsHorizontalDateAxis to true.
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 17)))
        {
            sparklineGroup.IsHorizontalDateAxis = true;
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 17)))
        {
            string emptyCells = reader.Value;
            if (emptyCells == RecordTableEnumerator.b("", 17))
            {
                sparklineGroup.EmptyCellsType = SparklineEmptyCells.Line;
            }
            else if (emptyCells == RecordTableEnumerator.b("", 17))
            {
                sparklineGroup.EmptyCellsType = SparklineEmptyCells.Gaps;
            }
            else if (emptyCells == RecordTableEnumerator.b("", 17))
            {
                sparklineGroup.EmptyCellsType = SparklineEmptyCells.Zero;
            }
        }
        // XmlConvert.ToBoolean accepts only "true", "false", "1" or "0", with surrounding
        // whitespace allowed; anything else, such as "True", throws FormatException.
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 17)))
        {
            sparklineGroup.ShowMarkers = XmlConvert.ToBoolean(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 17)))
        {
            sparklineGroup.ShowHighPoint = XmlConvert.ToBoolean(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 17)))
        {
            sparklineGroup.ShowLowPoint = XmlConvert.ToBoolean(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 17)))
        {
            sparklineGroup.ShowFirstPoint = XmlConvert.ToBoolean(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 17)))
        {
            sparklineGroup.ShowLastPoint = XmlConvert.ToBoolean(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 17)))
        {
            sparklineGroup.ShowNegativePoint = XmlConvert.ToBoolean(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 17)))
        {
            sparklineGroup.ShowHorizontalAxis = XmlConvert.ToBoolean(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 17)))
        {
            sparklineGroup.IsDisplayHidden = XmlConvert.ToBoolean(reader.Value);
        }
        // Unmatched text leaves VerticalAxisMaximum untouched, as with the other enumerated
        // attributes.
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 17)))
        {
            string maxType = reader.Value;
            if (maxType == RecordTableEnumerator.b("", 17))
            {
                sparklineGroup.VerticalAxisMaximum.__n5feceb66ffc86f38d952786c(SpartlineVerticalAxisType.Automatic);
            }
            else if (maxType == RecordTableEnumerator.b("", 17))
            {
                sparklineGroup.VerticalAxisMaximum.__n5feceb66ffc86f38d952786c(SpartlineVerticalAxisType.Same);
            }
            else if (maxType == RecordTableEnumerator.b("", 17))
            {
                sparklineGroup.VerticalAxisMaximum.__n5feceb66ffc86f38d952786c(SpartlineVerticalAxisType.Custom);
            }
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 17)))
        {
            string minType = reader.Value;
            if (minType == RecordTableEnumerator.b("", 17))
            {
                sparklineGroup.VerticalAxisMinimum.__n5feceb66ffc86f38d952786c(SpartlineVerticalAxisType.Automatic);
            }
            else if (minType == RecordTableEnumerator.b("", 17))
            {
                sparklineGroup.VerticalAxisMinimum.__n5feceb66ffc86f38d952786c(SpartlineVerticalAxisType.Same);
            }
            else if (minType == RecordTableEnumerator.b("", 17))
            {
                sparklineGroup.VerticalAxisMinimum.__n5feceb66ffc86f38d952786c(SpartlineVerticalAxisType.Custom);
            }
        }
        // The numeric bounds come after both kind attributes, so when both are present each axis
        // object receives its kind before its value.
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 17)))
        {
            sparklineGroup.VerticalAxisMaximum.__n5feceb66ffc86f38d952786c(XmlConvert.ToDouble(reader.Value));
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 17)))
        {
            sparklineGroup.VerticalAxisMinimum.__n5feceb66ffc86f38d952786c(XmlConvert.ToDouble(reader.Value));
        }
        // This is presence-only like the date-axis flag: PlotRightToLeft becomes true whatever the
        // value text is.
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 17)))
        {
            sparklineGroup.PlotRightToLeft = true;
        }
        // An empty group element has no children, so only the final Read below runs.
        if (!reader.IsEmptyElement)
        {
            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                // Whitespace, comments and other non-element nodes are stepped over one node at a
                // time.
                if (reader.NodeType != XmlNodeType.Element)
                {
                    reader.Read();
                    continue;
                }
                string name = reader.LocalName;
                // The table is built once, on the first child element, and cached in the static
                // ElementIndexTable.Indices for all later calls. Its ten entries map element names
                // to the switch cases 0 to 9.
                if (name != null && ElementIndexTable.Indices == null)
                {
                    Dictionary<string, int> indices = new Dictionary<string, int>(10);
                    indices.Add(RecordTableEnumerator.b("", 17), 0);
                    indices.Add(RecordTableEnumerator.b("", 17), 1);
                    indices.Add(RecordTableEnumerator.b("", 17), 2);
                    indices.Add(RecordTableEnumerator.b("", 17), 3);
                    indices.Add(RecordTableEnumerator.b("", 17), 4);
                    indices.Add(RecordTableEnumerator.b("", 17), 5);
                    indices.Add(RecordTableEnumerator.b("", 17), 6);
                    indices.Add(RecordTableEnumerator.b("", 17), 7);
                    indices.Add(RecordTableEnumerator.b("", 17), 8);
                    indices.Add(RecordTableEnumerator.b("", 17), 9);
                    ElementIndexTable.Indices = indices;
                }
                int index;
                if (name == null || !ElementIndexTable.Indices.TryGetValue(name, out index))
                {
                    reader.Read();
                    continue;
                }
                // Cases 0 to 7 each read one colour element with ReadColor, convert it with ahp
                // against workbook, and store it in the matching colour property.
                switch (index)
                {
                    case 0:
                        sparklineGroup.SparklineColor = ReadColor(reader).ahp(workbook);
                        break;
                    case 1:
                        sparklineGroup.NegativePointColor = ReadColor(reader).ahp(workbook);
                        break;
                    case 2:
                        sparklineGroup.HorizontalAxisColor = ReadColor(reader).ahp(workbook);
                        break;
                    case 3:
                        sparklineGroup.MarkersColor = ReadColor(reader).ahp(workbook);
                        break;
                    case 4:
                        sparklineGroup.FirstPointColor = ReadColor(reader).ahp(workbook);
                        break;
                    case 5:
                        sparklineGroup.LastPointColor = ReadColor(reader).ahp(workbook);
                        break;
                    case 6:
                        sparklineGroup.HighPointColor = ReadColor(reader).ahp(workbook);
                        break;
                    case 7:
                        sparklineGroup.LowPointColor = ReadColor(reader).ahp(workbook);
                        break;
                    case 8:
                        {
                            // For a non-empty element, Read steps onto the text node so that
                            // reader.Value holds the range text for sheet.Range. The cast throws
                            // InvalidCastException if the indexer returns another type. The first
                            // Skip leaves the text node and the second leaves the element.
                            bool isEmpty = reader.IsEmptyElement;
                            if (!isEmpty)
                            {
                                reader.Read();
                            }
                            sparklineGroup.HorizontalDateAxisRange = (CellRange)sheet.Range[reader.Value];
                            if (!isEmpty)
                            {
                                reader.Skip();
                            }
                            reader.Skip();
                            break;
                        }
                    case 9:
                        sparklineGroup.Add(ReadSparklines(reader, sheet));
                        break;
                    default:
                        reader.Read();
                        break;
                }
            }
        }
        // Consumes the group's end tag, or the empty element itself, so the caller continues from
        // the following node.
        reader.Read();
        return sparklineGroup;
    }

    /// <summary>
    /// Reads one sparkline for each matching child through ReadSparkline and skips other children
    /// whole. An empty element yields an empty collection rather than null. Otherwise the method
    /// returns with the reader on the list's end tag, not past it.
    /// </summary>
    private SparklineCollection ReadSparklines(XmlReader reader, XlsWorksheet sheet)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 0));
        }
        if (sheet == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 0));
        }
        if (reader.LocalName != RecordTableEnumerator.b("", 0))
        {
            throw new XmlException();
        }
        SparklineCollection sparklineCollection = new SparklineCollection();
        if (reader.IsEmptyElement)
        {
            return sparklineCollection;
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType == XmlNodeType.Element && reader.LocalName == RecordTableEnumerator.b("", 0))
            {
                sparklineCollection.Add(ReadSparkline(reader, sheet));
                reader.Read();
            }
            else
            {
                reader.Skip();
            }
        }
        return sparklineCollection;
    }
}
