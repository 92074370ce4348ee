/*
 * Builds a worksheet shape from a drawing XML stream and converts anchor data into cell-relative
 * positions for it. ReadDrawingShape walks the XML once and fills a single XlsShape that is added
 * to the sheet up front. Depending on the element, it copies whole elements into MemoryStreams
 * with CopyElementToStream, or records chart geometry and hands the chart subtree to
 * ParseChartRelations. ReadAnchorRect, ReadExtentSize, ApplyPlacement, ApplyAnchors and
 * NormalizeCellRect form a separate path for anchored shapes. Cell indexes and offsets are read
 * into Rectangle values, rescaled against real row heights and column widths, and then written
 * onto the shape's client anchor.
 */
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal partial class WorkbookXmlReader
{
    /// <summary>
    /// Returns the shape even when no element matches, because it is created and registered in
    /// sheet.InnerShapes before any parsing. Throws ArgumentNullException for a null stream or
    /// sheet. The sheet is cast to XlsWorksheet in the stream-copy branches, so those branches need
    /// that concrete type.
    /// </summary>
    private MellaRio.Core.Spreadsheet.Shapes.XlsShape ReadDrawingShape(System.IO.MemoryStream stream, MellaRio.Core.Spreadsheet.XlsWorksheetBase sheet, string itemPath)
    {
        if (stream == null)
        {
            throw new System.ArgumentNullException(RecordTableEnumerator.b("", 4));
        }

        if (sheet == null)
        {
            throw new System.ArgumentNullException(RecordTableEnumerator.b("", 4));
        }

        // Rewinds first, since the caller may hand over a stream whose position is already at its
        // end.
        stream.Position = 0L;
        System.Xml.XmlReader reader = MellaRio.Core.Spreadsheet.UtilityMethods.ᜀ((System.IO.Stream)stream);
        // Moves onto the first node so that LocalName and NodeType are meaningful when the loop
        // test runs for the first time.
        reader.Read();
        string name = null;
        // Default id text, used when no id attribute is found. It goes through int.Parse when a
        // chart is present, which throws if this text is not an integer.
        string shapeId = RecordTableEnumerator.b("", 4);
        MellaRio.Core.Spreadsheet.Shapes.XlsChartShape chartShape = null;
        MellaRio.Core.Spreadsheet.Shapes.XlsShape shape = sheet.InnerShapes.AddShape(new MellaRio.Core.Spreadsheet.Shapes.XlsShape((ApplicationImplementation)sheet.AppImplementation, sheet.InnerShapes));
        // Set to true by any branch that consumed the current element itself, so the loop does not
        // call Read again and skip the following node.
        bool readerAdvanced = false;

        // Stops either at a named closing element or when the reader reaches the end of input
        // (NodeType None). This ensures a truncated document cannot loop forever.
        while (reader.LocalName != RecordTableEnumerator.b("", 4) && reader.NodeType != System.Xml.XmlNodeType.None)
        {
            string localName = reader.LocalName;
            if (localName != null)
            {
                // Builds the name-to-branch lookup lazily, once, and caches it in a static table
                // shared by every later call.
                if (StringIndexTables.StringIndexTable36 == null)
                {
                    System.Collections.Generic.Dictionary<string, int> table = new System.Collections.Generic.Dictionary<string, int>(8);
                    table.Add(RecordTableEnumerator.b("", 4), 0);
                    table.Add(RecordTableEnumerator.b("", 4), 1);
                    table.Add(RecordTableEnumerator.b("", 4), 2);
                    table.Add(RecordTableEnumerator.b("", 4), 3);
                    table.Add(RecordTableEnumerator.b("", 4), 4);
                    table.Add(RecordTableEnumerator.b("", 4), 5);
                    table.Add(RecordTableEnumerator.b("", 4), 6);
                    table.Add(RecordTableEnumerator.b("", 4), 7);
                    StringIndexTables.StringIndexTable36 = table;
                }

                int index;
                if (StringIndexTables.StringIndexTable36.TryGetValue(localName, out index))
                {
                    switch (index)
                    {
                        case 0:
                            {
                                // WriteNode copies this element and all its children, leaving the
                                // reader on the node after it. That is why readerAdvanced is
                                // raised here and below.
                                System.IO.Stream firstStream = CopyElementToStream(reader);
                                // The sheet's st list is created on first use, so repeated
                                // elements of this kind accumulate in document order.
                                if (((MellaRio.Core.Spreadsheet.XlsWorksheet)sheet).st == null)
                                {
                                    ((MellaRio.Core.Spreadsheet.XlsWorksheet)sheet).st = new System.Collections.Generic.List<System.IO.Stream>();
                                }

                                ((MellaRio.Core.Spreadsheet.XlsWorksheet)sheet).st.Add(firstStream);
                                readerAdvanced = true;
                                break;
                            }
                        case 1:
                            {
                                System.IO.Stream secondStream = CopyElementToStream(reader);
                                if (((MellaRio.Core.Spreadsheet.XlsWorksheet)sheet).st == null)
                                {
                                    ((MellaRio.Core.Spreadsheet.XlsWorksheet)sheet).st = new System.Collections.Generic.List<System.IO.Stream>();
                                }

                                ((MellaRio.Core.Spreadsheet.XlsWorksheet)sheet).st.Add(secondStream);
                                readerAdvanced = true;
                                break;
                            }
                        case 2:
                            {
                                // Captures the name and id attributes for a chart that may appear
                                // later. The id is read only when the name attribute exists.
                                if (reader.LocalName == RecordTableEnumerator.b("", 4) && reader.MoveToAttribute(RecordTableEnumerator.b("", 4)))
                                {
                                    name = reader.Value;
                                    if (reader.MoveToAttribute(RecordTableEnumerator.b("", 4)))
                                    {
                                        shapeId = reader.Value;
                                    }
                                }

                                break;
                            }
                        case 3:
                            {
                                System.IO.Stream thirdStream = CopyElementToStream(reader);
                                if (shape.ᜫ == null)
                                {
                                    shape.ᜫ = new System.Collections.Generic.List<System.IO.Stream>();
                                }

                                shape.ᜫ.Add(thirdStream);
                                readerAdvanced = true;
                                break;
                            }
                        case 4:
                            {
                                System.IO.Stream fourthStream = CopyElementToStream(reader);
                                if (shape.ᜩ == null)
                                {
                                    shape.ᜩ = new System.Collections.Generic.List<System.IO.Stream>();
                                }

                                shape.ᜩ.Add(fourthStream);
                                readerAdvanced = true;
                                break;
                            }
                        case 5:
                            {
                                // Only a matching element name triggers chart parsing. The id
                                // assignment below still runs whenever a chart shape exists from
                                // an earlier branch.
                                if (reader.LocalName == RecordTableEnumerator.b("", 4))
                                {
                                    // Reuses a chart shape already made by an offset or extent
                                    // element, so geometry read earlier carries over to this
                                    // child. Offsets read after this point land on a new,
                                    // unattached object.
                                    if (chartShape == null)
                                    {
                                        chartShape = new MellaRio.Core.Spreadsheet.Shapes.XlsChartShape((ApplicationImplementation)sheet.AppImplementation, shape);
                                    }

                                    shape.ChildShapes.Add(chartShape);
                                    MellaRio.Core.Spreadsheet.Charts.XlsChart chart = chartShape.ChartObject;
                                    WorksheetDataHolder dataHolder = sheet.DataHolder;
                                    ChartContext context = dataHolder.ᜋ();
                                    MellaRio.Core.Spreadsheet.XmlSerialization.RelationsCollection relations = dataHolder.ᜈ();
                                    ((MellaRio.Core.Spreadsheet.XlsWorksheetBase)chart).DataHolder = dataHolder;
                                    this.ParseChartRelations(reader, chart, relations, context, itemPath);
                                    ((MellaRio.Core.Spreadsheet.XlsWorksheetBase)chart).DataHolder = null;
                                    if (name != null)
                                    {
                                        chartShape.Name = name;
                                    }
                                }

                                if (chartShape != null)
                                {
                                    // Parsed on every pass through this branch once a chart shape
                                    // exists, using the last id captured by the name/id branch or
                                    // the default text.
                                    chartShape.ShapeId = int.Parse(shapeId);
                                }

                                break;
                            }
                        case 6:
                            {
                                // Always replaces any existing chart shape, unlike the extent
                                // branch, so an offset element starts a fresh chart shape.
                                chartShape = new MellaRio.Core.Spreadsheet.Shapes.XlsChartShape((ApplicationImplementation)sheet.AppImplementation, shape);
                                if (reader.LocalName == RecordTableEnumerator.b("", 4))
                                {
                                    if (reader.MoveToAttribute(RecordTableEnumerator.b("", 4)))
                                    {
                                        // XmlConvert.ToInt32 throws on non-integer text, so
                                        // malformed offsets abort the whole read.
                                        chartShape.OffsetX = System.Xml.XmlConvert.ToInt32(reader.Value);
                                    }

                                    if (reader.MoveToAttribute(RecordTableEnumerator.b("", 4)))
                                    {
                                        chartShape.OffsetY = System.Xml.XmlConvert.ToInt32(reader.Value);
                                    }
                                }

                                break;
                            }
                        case 7:
                            {
                                if (chartShape == null)
                                {
                                    chartShape = new MellaRio.Core.Spreadsheet.Shapes.XlsChartShape((ApplicationImplementation)sheet.AppImplementation, shape);
                                }

                                if (reader.LocalName == RecordTableEnumerator.b("", 4))
                                {
                                    if (reader.MoveToAttribute(RecordTableEnumerator.b("", 4)))
                                    {
                                        chartShape.ExtentsX = System.Xml.XmlConvert.ToInt32(reader.Value);
                                    }

                                    if (reader.MoveToAttribute(RecordTableEnumerator.b("", 4)))
                                    {
                                        chartShape.ExtentsY = System.Xml.XmlConvert.ToInt32(reader.Value);
                                    }
                                }

                                break;
                            }
                    }
                }
            }

            // Advances only when the current node was not already consumed. This covers unmatched
            // names, null names and the attribute-only branches.
            if (!readerAdvanced)
            {
                reader.Read();
            }

            readerAdvanced = false;
        }

        return shape;
    }

    /// <summary>
    /// Serializes the reader's current node and its subtree as UTF-8 into a new MemoryStream. It
    /// returns the stream without rewinding it, so its position is wherever the writer left it
    /// after flushing.
    /// </summary>
    private System.IO.MemoryStream CopyElementToStream(System.Xml.XmlReader reader)
    {
        System.IO.MemoryStream result = new System.IO.MemoryStream();
        System.Xml.XmlWriter writer = MellaRio.Core.Spreadsheet.UtilityMethods.ᜀ((System.IO.Stream)result, System.Text.Encoding.UTF8);
        writer.WriteNode(reader, false);
        // Flush pushes buffered output into the MemoryStream. The writer is not closed, so the
        // stream stays usable.
        writer.Flush();
        return result;
    }

    /// <summary>
    /// Reads two integer attributes and returns them as a Size after each passes through
    /// SheetStore.ᜁ with MeasureUnits.EMU and is rounded. Throws ArgumentNullException for a null
    /// reader.
    /// </summary>
    private System.Drawing.Size ReadExtentSize(System.Xml.XmlReader reader)
    {
        if (reader == null)
        {
            throw new System.ArgumentNullException(RecordTableEnumerator.b("", 5));
        }

        // Both start at -1, so a missing attribute still goes through the same conversion.
        // ApplyAnchors applies the size only when the resulting width is non-negative.
        int width = -1;
        int height = -1;
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 5)))
        {
            // int.Parse is culture-sensitive and throws on non-integer text, unlike the XmlConvert
            // calls used elsewhere in this class.
            width = int.Parse(reader.Value);
        }

        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 5)))
        {
            height = int.Parse(reader.Value);
        }

        width = (int)System.Math.Round(SheetStore.ᜁ((double)width, MellaRio.MeasureUnits.EMU));
        height = (int)System.Math.Round(SheetStore.ᜁ((double)height, MellaRio.MeasureUnits.EMU));
        return new System.Drawing.Size(width, height);
    }

    /// <summary>
    /// Maps a placement keyword onto the two cell-following flags: both true, move only, or
    /// neither. Any other keyword throws XmlException.
    /// </summary>
    private void ApplyPlacement(MellaRio.Core.Spreadsheet.Shapes.XlsShape shape, string placement)
    {
        // A null placement returns before the shape check, so a null shape goes unreported in that
        // case and the shape's flags keep their current values.
        if (placement == null)
        {
            return;
        }

        if (shape == null)
        {
            throw new System.ArgumentNullException(RecordTableEnumerator.b("", 14));
        }

        if (placement == RecordTableEnumerator.b("", 14))
        {
            shape.IsMoveWithCell = true;
            shape.IsSizeWithCell = true;
        }
        else if (placement == RecordTableEnumerator.b("", 14))
        {
            shape.IsMoveWithCell = true;
            shape.IsSizeWithCell = false;
        }
        else if (placement == RecordTableEnumerator.b("", 14))
        {
            shape.IsMoveWithCell = false;
            shape.IsSizeWithCell = false;
        }
        else
        {
            throw new System.Xml.XmlException();
        }
    }

    /// <summary>
    /// Writes the from and to cell positions onto the shape's client anchor, then sizes the shape.
    /// Each rectangle carries cell column in X, cell row in Y, and offsets in Width and Height.
    /// </summary>
    private void ApplyAnchors(MellaRio.Core.Spreadsheet.Shapes.XlsShape shape, System.Drawing.Rectangle fromRect, System.Drawing.Rectangle toRect, System.Drawing.Size extent, bool relative)
    {
        if (shape == null)
        {
            throw new System.ArgumentNullException(RecordTableEnumerator.b("", 5));
        }

        // The as-cast yields null for any other worksheet type, and NormalizeCellRect then returns
        // both rectangles unchanged.
        MellaRio.Core.IWorksheet worksheet = shape.Worksheet as MellaRio.Core.Spreadsheet.XlsWorksheet;
        fromRect = this.NormalizeCellRect(fromRect, worksheet);
        toRect = this.NormalizeCellRect(toRect, worksheet);
        ClientAnchorEditor anchor = shape.ClientAnchor;
        anchor.ᜇ(fromRect.Left);
        anchor.ᜀ(fromRect.Width);
        anchor.ᜆ(fromRect.Top);
        anchor.ᜁ(fromRect.Height);
        anchor.ᜂ(toRect.Left);
        anchor.ᜃ(toRect.Width);
        anchor.ᜅ(toRect.Top);
        anchor.ᜄ(toRect.Height);
        // Runs after all eight anchor values are set, because the top-left position is derived
        // from them.
        shape.EvaluateTopLeftPosition();
        // A non-negative extent width means an explicit size was read, so both dimensions are
        // applied directly. Otherwise width and height are recomputed from the anchor cells.
        if (extent.Width >= 0)
        {
            shape.Width = extent.Width;
            shape.Height = extent.Height;
            anchor.ᜂ(true);
        }
        else
        {
            shape.UpdateHeight();
            shape.UpdateWidth();
        }
    }

    /// <summary>
    /// Turns absolute offsets into fractions of the target cell: 0 to 256 for rows and 0 to 1024
    /// for columns. For example, a converted height of 10 in a row 20 pixels high gives
    /// round(10*256/20) = 128. A converted width of 16 in a 64-pixel column gives round(16*1024/64)
    /// = 256.
    /// </summary>
    private System.Drawing.Rectangle NormalizeCellRect(System.Drawing.Rectangle rect, MellaRio.Core.IWorksheet worksheet)
    {
        if (worksheet == null)
        {
            return rect;
        }

        int columnOffset = 0;
        int rowOffset = 0;
        // Stored indexes are zero-based, while the height and width lookups and the Max counts are
        // compared one-based.
        int column = rect.Left + 1;
        int row = rect.Top + 1;

        if (row <= worksheet.Workbook.MaxRowCount)
        {
            double height = rect.Height;
            height = SheetStore.ᜁ(height, MellaRio.MeasureUnits.EMU);
            rowOffset = (worksheet as MellaRio.Core.Spreadsheet.XlsWorksheet).GetRowHeightPixels(row);
            int scaledHeight;
            // A zero-height row would divide by zero, so the offset collapses to 0 instead.
            if (rowOffset != 0)
            {
                scaledHeight = (int)System.Math.Round(height * 256d / rowOffset);
            }
            else
            {
                scaledHeight = 0;
            }

            rowOffset = scaledHeight;
        }
        else
        {
            // A row past the sheet limit is clamped to the last row, and the offset is set to the
            // full 256, which pins the anchor to that row's far edge.
            rect.Y = worksheet.Workbook.MaxRowCount - 1;
            rowOffset = 256;
        }

        if (column <= worksheet.Workbook.MaxColumnCount)
        {
            double width = rect.Width;
            width = SheetStore.ᜁ(width, MellaRio.MeasureUnits.EMU);
            columnOffset = (worksheet as MellaRio.Core.Spreadsheet.XlsWorksheet).GetColumnWidthPixels(column);
            int scaledWidth;
            if (columnOffset != 0)
            {
                scaledWidth = (int)System.Math.Round(width * 1024d / columnOffset);
            }
            else
            {
                scaledWidth = 0;
            }

            columnOffset = scaledWidth;
        }
        else
        {
            // Same clamp for columns: the last column with a full offset of 1024.
            rect.X = worksheet.Workbook.MaxColumnCount - 1;
            columnOffset = 1024;
        }

        // Width and Height now hold the scaled offsets rather than sizes. ApplyAnchors reads them
        // that way.
        rect.Width = columnOffset;
        rect.Height = rowOffset;
        return rect;
    }

    /// <summary>
    /// Reads the child elements of the current anchor element into a Rectangle and leaves the
    /// reader past its end tag. Non-element nodes such as whitespace are skipped. An unknown
    /// element name throws XmlException.
    /// </summary>
    private System.Drawing.Rectangle ReadAnchorRect(System.Xml.XmlReader reader)
    {
        if (reader == null)
        {
            throw new System.ArgumentNullException(RecordTableEnumerator.b("", 10));
        }

        System.Drawing.Rectangle result = default(System.Drawing.Rectangle);
        reader.Read();
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            if (reader.NodeType != System.Xml.XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }

            string elementName = reader.LocalName;
            // ReadElementContentAsString consumes the element and moves the reader on, so the loop
            // needs no separate Read for element nodes.
            string value = reader.ReadElementContentAsString();
            if (elementName == null)
            {
                throw new System.Xml.XmlException(RecordTableEnumerator.b("", 10));
            }

            // Lazily built and cached in a shared static table, like the lookup used by
            // ReadDrawingShape.
            if (StringIndexTables.StringIndexTable37 == null)
            {
                System.Collections.Generic.Dictionary<string, int> table = new System.Collections.Generic.Dictionary<string, int>(6);
                table.Add(RecordTableEnumerator.b("", 10), 0);
                table.Add(RecordTableEnumerator.b("", 10), 1);
                table.Add(RecordTableEnumerator.b("", 10), 2);
                table.Add(RecordTableEnumerator.b("", 10), 3);
                table.Add(RecordTableEnumerator.b("", 10), 4);
                table.Add(RecordTableEnumerator.b("", 10), 5);
                StringIndexTables.StringIndexTable37 = table;
            }

            int index;
            if (!StringIndexTables.StringIndexTable37.TryGetValue(elementName, out index))
            {
                throw new System.Xml.XmlException(RecordTableEnumerator.b("", 10));
            }

            switch (index)
            {
                // Cases 0 to 3 fill X, Width, Y and Height from integer text. A repeated element
                // overwrites the earlier value.
                case 0:
                    result.X = System.Xml.XmlConvert.ToInt32(value);
                    break;
                case 1:
                    result.Width = System.Xml.XmlConvert.ToInt32(value);
                    break;
                case 2:
                    result.Y = System.Xml.XmlConvert.ToInt32(value);
                    break;
                case 3:
                    result.Height = System.Xml.XmlConvert.ToInt32(value);
                    break;
                // The decimal forms are scaled by 1000 and truncated toward zero, so 1.5 becomes
                // 1500 and -0.0009 becomes 0. They also overwrite X or Y from the integer cases
                // when both appear.
                case 4:
                    result.X = (int)(System.Xml.XmlConvert.ToDouble(value) * 1000d);
                    break;
                case 5:
                    result.Y = (int)(System.Xml.XmlConvert.ToDouble(value) * 1000d);
                    break;
                default:
                    throw new System.Xml.XmlException(RecordTableEnumerator.b("", 10));
            }
        }

        // Steps past the closing tag that ended the loop, leaving the caller on the next sibling
        // node.
        reader.Read();
        return result;
    }
}
