/*
 * Reads sparkline and conditional-format data for a worksheet from XML with a forward-only
 * XmlReader, filling a worksheet's collections as it goes. The outer ReadConditionalFormats walks
 * the children of a container element, sends one kind of child to ReadSparklineGroups and another
 * to a ReadConditionalFormats overload that also receives a style list from the sheet's data
 * holder. ReadSparklineGroups adds each SparklineGroup built by ReadSparklineGroup to
 * sheet.SparklineGroups. The methods share no state except the reader's position: each one must be
 * called with the reader on its own start element, and each loop moves on only after a child has
 * been read or skipped.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using MellaRio;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class WorksheetXmlReader
{
    /// <summary>
    /// Checks the arguments and the current element, then walks the direct children until the
    /// parent's closing tag. Non-element nodes and unrecognised elements are skipped whole. The
    /// final Read moves past the end tag, or past the element itself when it is empty.
    /// </summary>
    private void ReadConditionalFormats(XlsWorksheet sheet, XmlReader reader)
    {
        string name;
        ChartSeriesCollection holder;
        List<CellStyle4> styles;
        if (sheet == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 14));
        }
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 14));
        }
        // Precondition: the reader must sit on the expected start element. Any other element
        // throws XmlException instead of being parsed.
        if (reader.LocalName != RecordTableEnumerator.b("", 14))
        {
            throw new XmlException();
        }
        if (!reader.IsEmptyElement)
        {
            // Step onto the first child node; the loop then stops at the parent's EndElement.
            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                if (reader.NodeType != XmlNodeType.Element)
                {
                    reader.Skip();
                    continue;
                }
                if ((name = reader.LocalName) != null)
                {
                    if (name == RecordTableEnumerator.b("", 14))
                    {
                        // ReadSparklineGroups must advance the reader itself, because the loop
                        // continues without skipping.
                        this.ReadSparklineGroups(sheet, reader);
                        continue;
                    }
                    if (name == RecordTableEnumerator.b("", 14))
                    {
                        // Move into this child's content before the overload reads it. The
                        // overload also receives the target collection, the styles list from
                        // holder.akkf(), and true as its last argument.
                        reader.Read();
                        holder = sheet.DataHolder.umj();
                        styles = holder.akkf();
                        this.ReadConditionalFormats(reader, sheet.ConditionalFormats, styles, true);
                        continue;
                    }
                }
                // Reached for elements that match neither branch. Skip consumes the whole subtree,
                // so nested content is not read as if it were a sibling.
                reader.Skip();
            }
        }
        reader.Read();
    }

    /// <summary>
    /// Adds each matching child to sheet.SparklineGroups in document order and skips every other
    /// element.
    /// </summary>
    private void ReadSparklineGroups(XlsWorksheet sheet, XmlReader reader)
    {
        string name;
        if (sheet == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 11));
        }
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 11));
        }
        if (reader.LocalName != RecordTableEnumerator.b("", 11))
        {
            throw new XmlException();
        }
        // An empty container returns at once, leaving the reader on that element.
        if (reader.IsEmptyElement)
        {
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
            if ((name = reader.LocalName) != null)
            {
                if (name == RecordTableEnumerator.b("", 11))
                {
                    sheet.SparklineGroups.Add(ReadSparklineGroup(reader, sheet));
                    // ReadSparklineGroup returns with the reader already past the group element,
                    // so this Read moves one further node before the next check.
                    reader.Read();
                    continue;
                }
            }
            reader.Skip();
        }
    }

    /// <summary>
    /// Builds a SparklineGroup in two passes. First it reads attributes, each looked up on its own
    /// with MoveToAttribute, so a missing attribute leaves the group's default in place. Then it
    /// reads child elements through a name lookup table. It returns with the reader past the group
    /// element.
    /// </summary>
    private SparklineGroup ReadSparklineGroup(XmlReader reader, XlsWorksheet sheet)
    {
        SparklineGroup group;
        bool isEmpty;
        string value;
        string name;
        int index;
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 13));
        }
        if (sheet == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 13));
        }
        if (reader.LocalName != RecordTableEnumerator.b("", 13))
        {
            throw new XmlException();
        }
        group = new SparklineGroup(sheet.ParentWorkbook);
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 13)))
        {
            group.LineWeight = XmlConvert.ToDouble(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 13)))
        {
            value = reader.Value;
            // A value that matches none of the three strings leaves SparklineType unchanged.
            if (value == RecordTableEnumerator.b("", 13))
            {
                group.SparklineType = SparklineType.Line;
            }
            else if (value == RecordTableEnumerator.b("", 13))
            {
                group.SparklineType = SparklineType.Column;
            }
            else if (value == RecordTableEnumerator.b("", 13))
            {
                group.SparklineType = SparklineType.Stacked;
            }
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 13)))
        {
            // Only the presence of the attribute is checked; its value is never read, so any value
            // sets this to true.
            group.IsHorizontalDateAxis = true;
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 13)))
        {
            value = reader.Value;
            if (value == RecordTableEnumerator.b("", 13))
            {
                group.EmptyCellsType = SparklineEmptyCells.Line;
            }
            else if (value == RecordTableEnumerator.b("", 13))
            {
                group.EmptyCellsType = SparklineEmptyCells.Gaps;
            }
            else if (value == RecordTableEnumerator.b("", 13))
            {
                group.EmptyCellsType = SparklineEmptyCells.Zero;
            }
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 13)))
        {
            // XmlConvert.ToBoolean accepts "true", "false", "1" and "0"; any other text throws
            // FormatException. The same parsing applies to the display flags below.
            group.ShowMarkers = XmlConvert.ToBoolean(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 13)))
        {
            group.ShowHighPoint = XmlConvert.ToBoolean(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 13)))
        {
            group.ShowLowPoint = XmlConvert.ToBoolean(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 13)))
        {
            group.ShowFirstPoint = XmlConvert.ToBoolean(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 13)))
        {
            group.ShowLastPoint = XmlConvert.ToBoolean(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 13)))
        {
            group.ShowNegativePoint = XmlConvert.ToBoolean(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 13)))
        {
            group.ShowHorizontalAxis = XmlConvert.ToBoolean(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 13)))
        {
            group.IsDisplayHidden = XmlConvert.ToBoolean(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 13)))
        {
            value = reader.Value;
            if (value == RecordTableEnumerator.b("", 13))
            {
                // The axis type strings select Automatic, Same or Custom for the maximum. An
                // unmatched value passes nothing to __n5feceb66ffc86f38d952786c.
                group.VerticalAxisMaximum.__n5feceb66ffc86f38d952786c(SpartlineVerticalAxisType.Automatic);
            }
            else if (value == RecordTableEnumerator.b("", 13))
            {
                group.VerticalAxisMaximum.__n5feceb66ffc86f38d952786c(SpartlineVerticalAxisType.Same);
            }
            else if (value == RecordTableEnumerator.b("", 13))
            {
                group.VerticalAxisMaximum.__n5feceb66ffc86f38d952786c(SpartlineVerticalAxisType.Custom);
            }
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 13)))
        {
            value = reader.Value;
            if (value == RecordTableEnumerator.b("", 13))
            {
                group.VerticalAxisMinimum.__n5feceb66ffc86f38d952786c(SpartlineVerticalAxisType.Automatic);
            }
            else if (value == RecordTableEnumerator.b("", 13))
            {
                group.VerticalAxisMinimum.__n5feceb66ffc86f38d952786c(SpartlineVerticalAxisType.Same);
            }
            else if (value == RecordTableEnumerator.b("", 13))
            {
                group.VerticalAxisMinimum.__n5feceb66ffc86f38d952786c(SpartlineVerticalAxisType.Custom);
            }
        }
        // These are read after both axis type attributes, so each numeric limit is passed to
        // __n5feceb66ffc86f38d952786c after its axis type has been handled.
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 13)))
        {
            group.VerticalAxisMaximum.__n5feceb66ffc86f38d952786c(XmlConvert.ToDouble(reader.Value));
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 13)))
        {
            group.VerticalAxisMinimum.__n5feceb66ffc86f38d952786c(XmlConvert.ToDouble(reader.Value));
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 13)))
        {
            // As with the date axis flag, the presence of the attribute alone turns this on.
            group.PlotRightToLeft = true;
        }
        // An empty group element has no children, so one Read moves past it and the group returns
        // holding only attribute data.
        if (reader.IsEmptyElement)
        {
            reader.Read();
            return group;
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
                continue;
            }
            if ((name = reader.LocalName) != null)
            {
                // The name-to-index table is built on first use and cached in LookupTables.bbno
                // for all later calls. Its indices 0 to 9 select the cases of the switch below.
                if (LookupTables.bbno == null)
                {
                    Dictionary<string, int> table = new Dictionary<string, int>(10);
                    table.Add(RecordTableEnumerator.b("", 13), 0);
                    table.Add(RecordTableEnumerator.b("", 13), 1);
                    table.Add(RecordTableEnumerator.b("", 13), 2);
                    table.Add(RecordTableEnumerator.b("", 13), 3);
                    table.Add(RecordTableEnumerator.b("", 13), 4);
                    table.Add(RecordTableEnumerator.b("", 13), 5);
                    table.Add(RecordTableEnumerator.b("", 13), 6);
                    table.Add(RecordTableEnumerator.b("", 13), 7);
                    table.Add(RecordTableEnumerator.b("", 13), 8);
                    table.Add(RecordTableEnumerator.b("", 13), 9);
                    LookupTables.bbno = table;
                }
                if (LookupTables.bbno.TryGetValue(name, out index))
                {
                    switch (index)
                    {
                        case 0:
                            // Cases 0 to 7 each read a color child with ReadColor and pass the
                            // result through apf with the workbook field. The loop continues
                            // straight afterwards, so it relies on ReadColor to advance the
                            // reader.
                            group.SparklineColor = ReadColor(reader).apf(workbook);
                            break;
                        case 1:
                            group.NegativePointColor = ReadColor(reader).apf(workbook);
                            break;
                        case 2:
                            group.HorizontalAxisColor = ReadColor(reader).apf(workbook);
                            break;
                        case 3:
                            group.MarkersColor = ReadColor(reader).apf(workbook);
                            break;
                        case 4:
                            group.FirstPointColor = ReadColor(reader).apf(workbook);
                            break;
                        case 5:
                            group.LastPointColor = ReadColor(reader).apf(workbook);
                            break;
                        case 6:
                            group.HighPointColor = ReadColor(reader).apf(workbook);
                            break;
                        case 7:
                            group.LowPointColor = ReadColor(reader).apf(workbook);
                            break;
                        case 8:
                            // Case 8 carries a range reference as text. isEmpty is saved first
                            // because the Read below moves the reader off the element.
                            isEmpty = reader.IsEmptyElement;
                            if (!isEmpty)
                            {
                                reader.Read();
                            }
                            // For a non-empty element the reader now sits on the content node, and
                            // its Value is used as an address for sheet.Range. The result is cast
                            // to CellRange.
                            group.HorizontalDateAxisRange = (CellRange)(object)sheet.Range[reader.Value];
                            if (!isEmpty)
                            {
                                // For a non-empty element this first Skip moves past the content
                                // node. The Skip that follows then moves past the closing tag, or
                                // past the element itself when it is empty.
                                reader.Skip();
                            }
                            reader.Skip();
                            break;
                        case 9:
                            // Each matching child adds one collection returned by
                            // ReadSparklineCollection to the group.
                            group.Add(ReadSparklineCollection(reader, sheet));
                            break;
                        default:
                            reader.Read();
                            break;
                    }
                    continue;
                }
            }
            // An unknown child is stepped over one node at a time. Its nested nodes are then
            // visited by this loop instead of being skipped as a subtree.
            reader.Read();
        }
        // Consume the group's EndElement so the caller's next check sees the node after the group.
        reader.Read();
        return group;
    }
}
