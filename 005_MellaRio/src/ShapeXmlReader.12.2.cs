internal partial class ShapeXmlReader
{
    /// <summary>
    /// Reads a drawing part from the start of the stream and builds one group shape, which is
    /// registered in sheet.InnerShapes before any XML is read, so it is returned even when the
    /// input holds no recognised elements. The loop walks every node until NodeType is None. Known
    /// element names map to an index 0–9 through the lazily built table. Elements that are copied
    /// out with ReadNodeToStream set skipRead, because that copy already moves the reader past
    /// them. Chart data is collected into one chart shape that later cases reuse or replace.
    /// </summary>
    private MellaRio.Core.Spreadsheet.Shapes.XlsShape ParseShapes(System.IO.MemoryStream stream, MellaRio.Core.Spreadsheet.XlsWorksheetBase sheet, string partName, System.Collections.Generic.List<string> names, System.Collections.Generic.Dictionary<string, object> objects)
    {
        int stringKey = 3;
        if (stream == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
        }
        if (sheet == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
        }

        // The reader must start from the beginning even if the caller has already written to or
        // read from the stream.
        stream.Position = 0L;
        System.Xml.XmlReader reader = MellaRio.Core.Spreadsheet.UtilityMethods.bqz(stream);
        // Moves onto the first node so that the loop condition sees a real NodeType; with empty
        // input the type stays None and the loop never runs.
        reader.Read();
        string shapeName = null;
        // The default id is kept until a matching element supplies one, and case 6 passes it to
        // int.Parse.
        string shapeId = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
        MellaRio.Core.Spreadsheet.Shapes.XlsChartShape chartShape = null;
        MellaRio.Core.Spreadsheet.Shapes.XlsShape groupShape = sheet.InnerShapes.AddShape(new MellaRio.Core.Spreadsheet.Shapes.XlsShape((SpreadsheetApplication)sheet.AppImplementation, sheet.InnerShapes));
        // Set by every case that consumes its element through ReadNodeToStream. The reader then
        // already sits on the following node, and another Read would silently drop that sibling.
        bool skipRead = false;

        while (reader.NodeType != System.Xml.XmlNodeType.None)
        {
            string localName = reader.LocalName;
            int elementIndex;
            if (localName != null)
            {
                // The name-to-index table is built once and kept in the static field bawy. Ten
                // names map to indices 0 through 9, and each index selects one case below. This
                // check and assignment have no locking.
                if (ElementIndexTable.bawy == null)
                {
                    System.Collections.Generic.Dictionary<string, int> table = new System.Collections.Generic.Dictionary<string, int>(10);
                    table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 0);
                    table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 1);
                    table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 2);
                    table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 3);
                    table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 4);
                    table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 5);
                    table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 6);
                    table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 7);
                    table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 8);
                    table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 9);
                    ElementIndexTable.bawy = table;
                }

                // Names that are not in the table are not handled here; the reader simply advances
                // past them at the bottom of the loop.
                if (ElementIndexTable.bawy.TryGetValue(localName, out elementIndex))
                {
                    switch (elementIndex)
                    {
                        case 0:
                        {
                            // The whole element, including its children, is copied and kept on the
                            // worksheet for later use. The list is created on first use. The cast
                            // assumes that sheet is an XlsWorksheet and throws otherwise.
                            System.IO.Stream nodeStream = ReadNodeToStream(reader);
                            MellaRio.Core.Spreadsheet.XlsWorksheet worksheet = (MellaRio.Core.Spreadsheet.XlsWorksheet)sheet;
                            if (worksheet.oo == null)
                            {
                                worksheet.oo = new System.Collections.Generic.List<System.IO.Stream>();
                            }
                            worksheet.oo.Add(nodeStream);
                            skipRead = true;
                            break;
                        }
                        case 1:
                        {
                            // Same handling as case 0: the element is copied and appended to the
                            // worksheet's list of captured streams.
                            System.IO.Stream nodeStream = ReadNodeToStream(reader);
                            MellaRio.Core.Spreadsheet.XlsWorksheet worksheet = (MellaRio.Core.Spreadsheet.XlsWorksheet)sheet;
                            if (worksheet.oo == null)
                            {
                                worksheet.oo = new System.Collections.Generic.List<System.IO.Stream>();
                            }
                            worksheet.oo.Add(nodeStream);
                            skipRead = true;
                            break;
                        }
                        case 2:
                            // Only records the name and id. The id attribute is tried only when
                            // the name attribute was found, so an element with an id but no name
                            // leaves both values unchanged.
                            if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey))
                            {
                                if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)))
                                {
                                    shapeName = reader.Value;
                                    if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)))
                                    {
                                        shapeId = reader.Value;
                                    }
                                }
                            }
                            break;
                        case 3:
                        {
                            // Copies the element, then parses that copy as a separate shape with
                            // ReadShape. This keeps the outer reader positioned just after the
                            // element.
                            System.IO.Stream shapeStream = ReadNodeToStream(reader);
                            if (groupShape.dnd == null)
                            {
                                groupShape.dnd = new System.Collections.Generic.List<System.IO.Stream>();
                            }
                            // An empty or missing copy adds no child, but the reader has still
                            // moved past the element, so skipRead is set below either way.
                            if (shapeStream != null && shapeStream.Length > 0L)
                            {
                                // ReadNodeToStream leaves the position at the end of what it
                                // wrote, so it is rewound before the copy is read.
                                shapeStream.Position = 0L;
                                System.Xml.XmlReader shapeReader = MellaRio.Core.Spreadsheet.UtilityMethods.bqz(shapeStream);
                                MellaRio.Core.Spreadsheet.Shapes.XlsShape childShape = this.ReadShape(shapeReader, sheet, partName, names, objects);
                                if (groupShape.dnh == null)
                                {
                                    groupShape.dnh = new System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<int>>();
                                }
                                if (groupShape.dnd == null)
                                {
                                    groupShape.dnd = new System.Collections.Generic.List<System.IO.Stream>();
                                }
                                // Child indexes are grouped under the index of the most recently
                                // captured stream in dnd. For example, with three streams in dnd
                                // and two existing children, key 2 receives index 2. Before any
                                // stream has been captured, the key is -1.
                                if (!groupShape.dnh.ContainsKey(groupShape.dnd.Count - 1))
                                {
                                    System.Collections.Generic.List<int> childIndexes = new System.Collections.Generic.List<int>();
                                    // The index is taken before the Add on the next lines, so it
                                    // is the position the new child will occupy in ChildShapes.
                                    childIndexes.Add(groupShape.ChildShapes.Count);
                                    groupShape.dnh.Add(groupShape.dnd.Count - 1, childIndexes);
                                }
                                else
                                {
                                    System.Collections.Generic.List<int> childIndexes = groupShape.dnh[groupShape.dnd.Count - 1];
                                    childIndexes.Add(groupShape.ChildShapes.Count);
                                }
                                groupShape.ChildShapes.Add(childShape);
                                // The child stays reachable only through the group's ChildShapes,
                                // not as a separate entry in the sheet's InnerShapes.
                                sheet.InnerShapes.Remove(childShape);
                            }
                            skipRead = true;
                            break;
                        }
                        case 4:
                        {
                            // The element is stored unparsed in the group's dnd list. Its position
                            // in that list is the key that case 3 uses in dnh.
                            System.IO.Stream nodeStream = ReadNodeToStream(reader);
                            if (groupShape.dnd == null)
                            {
                                groupShape.dnd = new System.Collections.Generic.List<System.IO.Stream>();
                            }
                            groupShape.dnd.Add(nodeStream);
                            skipRead = true;
                            break;
                        }
                        case 5:
                            // Only a start or empty element is captured. An end element with this
                            // name falls through to the normal Read at the bottom of the loop.
                            if (reader.NodeType != System.Xml.XmlNodeType.EndElement)
                            {
                                System.IO.Stream nodeStream = ReadNodeToStream(reader);
                                if (groupShape.dnd == null)
                                {
                                    groupShape.dnd = new System.Collections.Generic.List<System.IO.Stream>();
                                }
                                groupShape.dnd.Add(nodeStream);
                                skipRead = true;
                            }
                            break;
                        case 6:
                            // Reuses the chart shape created by case 7 or 8 if there is one, and
                            // adds it to the group. The chart is then parsed with the sheet's data
                            // holder, relations and resolver. The data holder is attached only for
                            // the duration of ParseChartPart and then cleared.
                            if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey))
                            {
                                if (chartShape == null)
                                {
                                    chartShape = new MellaRio.Core.Spreadsheet.Shapes.XlsChartShape((SpreadsheetApplication)sheet.AppImplementation, groupShape);
                                }
                                groupShape.ChildShapes.Add((MellaRio.Core.Spreadsheet.Shapes.XlsShape)chartShape);
                                MellaRio.Core.Spreadsheet.Charts.XlsChart chart = chartShape.ChartObject;
                                WorksheetDataHolder dataHolder = sheet.DataHolder;
                                RelationResolver resolver = dataHolder.uaa();
                                MellaRio.Core.Spreadsheet.XmlSerialization.RelationsCollection relations = dataHolder.uai();
                                chart.DataHolder = dataHolder;
                                this.ParseChartPart(reader, chart, relations, resolver, partName);
                                ((MellaRio.Core.Spreadsheet.XlsWorksheetBase)chart).DataHolder = null;
                                if (shapeName != null)
                                {
                                    chartShape.Name = shapeName;
                                }
                            }
                            // This runs whenever index 6 is hit and a chart shape exists, even if
                            // the inner name check failed. int.Parse throws FormatException when
                            // shapeId is not an integer string.
                            if (chartShape != null)
                            {
                                chartShape.ShapeId = int.Parse(shapeId);
                            }
                            break;
                        case 7:
                            // Always starts a new chart shape, replacing any earlier one, so the
                            // offsets belong to the chart that follows. XmlConvert.ToInt32 throws
                            // on non-numeric attribute values.
                            chartShape = new MellaRio.Core.Spreadsheet.Shapes.XlsChartShape((SpreadsheetApplication)sheet.AppImplementation, groupShape);
                            if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey))
                            {
                                if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)))
                                {
                                    chartShape.OffsetX = System.Xml.XmlConvert.ToInt32(reader.Value);
                                }
                                if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)))
                                {
                                    chartShape.OffsetY = System.Xml.XmlConvert.ToInt32(reader.Value);
                                }
                            }
                            break;
                        case 8:
                            // Unlike case 7, this keeps an existing chart shape and only creates
                            // one when none exists yet, so the extents attach to the same chart as
                            // the offsets.
                            if (chartShape == null)
                            {
                                chartShape = new MellaRio.Core.Spreadsheet.Shapes.XlsChartShape((SpreadsheetApplication)sheet.AppImplementation, groupShape);
                            }
                            if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey))
                            {
                                if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)))
                                {
                                    chartShape.ExtentsX = System.Xml.XmlConvert.ToInt32(reader.Value);
                                }
                                if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)))
                                {
                                    chartShape.ExtentsY = System.Xml.XmlConvert.ToInt32(reader.Value);
                                }
                            }
                            break;
                        case 9:
                        {
                            // The element is copied into the group's dng list. The null check on
                            // groupShape cannot be true here, because groupShape is assigned
                            // before the loop starts.
                            System.IO.Stream nodeStream = ReadNodeToStream(reader);
                            if (groupShape == null)
                            {
                                groupShape = new MellaRio.Core.Spreadsheet.Shapes.XlsShape((SpreadsheetApplication)sheet.AppImplementation, sheet.InnerShapes);
                                sheet.InnerShapes.AddShape(groupShape);
                            }
                            if (groupShape.dng == null)
                            {
                                groupShape.dng = new System.Collections.Generic.List<System.IO.Stream>();
                            }
                            groupShape.dng.Add(nodeStream);
                            skipRead = true;
                            break;
                        }
                    }
                }
            }

            if (!skipRead)
            {
                reader.Read();
            }
            // The flag is cleared after each node, so a skipped Read affects only the node just
            // consumed.
            skipRead = false;
        }

        return groupShape;
    }

    /// <summary>
    /// Copies the reader's current node and its whole subtree, as UTF‑8 XML, into a new memory
    /// stream. WriteNode with false leaves out default attributes and moves the reader past the
    /// node. The returned stream's position is at its end, so callers must rewind it before
    /// reading.
    /// </summary>
    private System.IO.MemoryStream ReadNodeToStream(System.Xml.XmlReader reader)
    {
        System.IO.MemoryStream stream = new System.IO.MemoryStream();
        System.Xml.XmlWriter writer = MellaRio.Core.Spreadsheet.UtilityMethods.bqz((System.IO.Stream)stream, System.Text.Encoding.UTF8);
        writer.WriteNode(reader, false);
        writer.Flush();
        return stream;
    }

    /// <summary>
    /// Reads two integer attributes from the current element and converts each with udr from EMU. A
    /// missing attribute keeps the value -1, which is passed through the same conversion. int.Parse
    /// throws on non-numeric text. The result is returned as a Size of width and height.
    /// </summary>
    private System.Drawing.Size ReadExtents(System.Xml.XmlReader reader)
    {
        int stringKey = 11;
        if (reader == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
        }
        int width = -1;
        int height = -1;
        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)))
        {
            width = int.Parse(reader.Value);
        }
        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)))
        {
            height = int.Parse(reader.Value);
        }
        width = (int)System.Math.Round(FeatureFlags.udr(width, MellaRio.MeasureUnits.EMU));
        height = (int)System.Math.Round(FeatureFlags.udr(height, MellaRio.MeasureUnits.EMU));
        return new System.Drawing.Size(width, height);
    }

    /// <summary>
    /// Same pattern as ReadExtents: two attributes are parsed with -1 as the default for a missing
    /// one, converted from EMU with udr, rounded and packed into a Size. Here the pair is the x and
    /// y offset.
    /// </summary>
    private System.Drawing.Size ReadOffset(System.Xml.XmlReader reader)
    {
        int stringKey = 4;
        if (reader == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
        }
        int x = -1;
        int y = -1;
        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)))
        {
            x = int.Parse(reader.Value);
        }
        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)))
        {
            y = int.Parse(reader.Value);
        }
        x = (int)System.Math.Round(FeatureFlags.udr(x, MellaRio.MeasureUnits.EMU));
        y = (int)System.Math.Round(FeatureFlags.udr(y, MellaRio.MeasureUnits.EMU));
        return new System.Drawing.Size(x, y);
    }

    /// <summary>
    /// Maps the text value to the two cell-following flags, giving three combinations: move and
    /// size with cells, move only, or neither. A null value returns before the shape is checked,
    /// leaving the flags untouched. Any other string throws XmlException.
    /// </summary>
    private void ApplyPlacementFlags(MellaRio.Core.Spreadsheet.Shapes.XlsShape shape, string editAs)
    {
        int stringKey = 8;
        if (editAs == null)
        {
            return;
        }
        if (shape == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
        }
        if (editAs == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey))
        {
            shape.IsMoveWithCell = true;
            shape.IsSizeWithCell = true;
            return;
        }
        if (editAs == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey))
        {
            shape.IsMoveWithCell = true;
            shape.IsSizeWithCell = false;
            return;
        }
        if (editAs == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey))
        {
            shape.IsMoveWithCell = false;
            shape.IsSizeWithCell = false;
            return;
        }
        throw new System.Xml.XmlException();
    }

    /// <summary>
    /// Converts both corner rectangles against the shape's worksheet and writes their eight values
    /// into the shape's ClientAnchor. Then it sets IsRelative and recomputes the top-left position
    /// before applying a size.
    /// </summary>
    private void ApplyAnchors(MellaRio.Core.Spreadsheet.Shapes.XlsShape shape, System.Drawing.Rectangle fromRectangle, System.Drawing.Rectangle toRectangle, System.Drawing.Size size, bool isRelative)
    {
        int stringKey = 5;
        if (shape == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
        }
        // The as-cast yields null for any other worksheet type. ConvertToPixelRectangle then
        // returns both rectangles unchanged.
        MellaRio.Core.IWorksheet worksheet = shape.Worksheet as MellaRio.Core.Spreadsheet.XlsWorksheet;
        fromRectangle = this.ConvertToPixelRectangle(fromRectangle, worksheet);
        toRectangle = this.ConvertToPixelRectangle(toRectangle, worksheet);
        ShapeAnchor anchor = shape.ClientAnchor;
        anchor.ajzo(fromRectangle.Left);
        anchor.ajzv(fromRectangle.Width);
        anchor.ajzq(fromRectangle.Top);
        anchor.ajzm(fromRectangle.Height);
        anchor.ajzs(toRectangle.Left);
        anchor.ajzy(toRectangle.Width);
        anchor.ajzn(toRectangle.Top);
        anchor.ajzt(toRectangle.Height);
        // IsRelative is assigned before EvaluateTopLeftPosition, so the position is computed with
        // the new setting.
        shape.IsRelative = isRelative;
        shape.EvaluateTopLeftPosition();
        // A non-negative width means an explicit size was supplied. Both dimensions are then
        // applied and the anchor is flagged through ajzy(true). Otherwise the height and width are
        // recalculated from the anchor.
        if (size.Width >= 0)
        {
            shape.Width = size.Width;
            shape.Height = size.Height;
            anchor.ajzy(true);
        }
        else
        {
            shape.UpdateHeight();
            shape.UpdateWidth();
        }
    }

    /// <summary>
    /// Treats Left and Top as zero-based column and row indexes. Width and Height are converted
    /// with udr and scaled to the target cell's pixel size: 1024 units across a column and 256 down
    /// a row. X and Y are kept, except that an index past the workbook limit is clamped to the last
    /// column or row with a full-cell value.
    /// </summary>
    private System.Drawing.Rectangle ConvertToPixelRectangle(System.Drawing.Rectangle rectangle, MellaRio.Core.IWorksheet worksheet)
    {
        if (worksheet == null)
        {
            return rectangle;
        }
        int width = 0;
        int height = 0;
        // Converts to the one-based numbering used by GetColumnWidthPixels, GetRowHeightPixels and
        // the Max counts. A Left of 0 becomes column 1.
        int column = rectangle.Left + 1;
        int row = rectangle.Top + 1;

        if (row <= worksheet.Workbook.MaxRowCount)
        {
            double heightValue = rectangle.Height;
            heightValue = FeatureFlags.udr(heightValue, MellaRio.MeasureUnits.EMU);
            height = (worksheet as MellaRio.Core.Spreadsheet.XlsWorksheet).GetRowHeightPixels(row);
            if (height != 0)
            {
                // Scales to 1/256 of the row's pixel height. For example, a udr result of 10 in a
                // 20‑pixel row gives round(10 × 256 / 20) = 128. A zero-height row yields 0
                // instead of dividing by zero.
                height = (int)System.Math.Round(heightValue * 256d / height);
            }
            else
            {
                height = 0;
            }
        }
        else
        {
            // For a row past the workbook limit, the row is clamped to the last zero-based index
            // and given a full-row height of 256.
            rectangle.Y = worksheet.Workbook.MaxRowCount - 1;
            height = 256;
        }

        if (column <= worksheet.Workbook.MaxColumnCount)
        {
            double widthValue = rectangle.Width;
            widthValue = FeatureFlags.udr(widthValue, MellaRio.MeasureUnits.EMU);
            width = (worksheet as MellaRio.Core.Spreadsheet.XlsWorksheet).GetColumnWidthPixels(column);
            if (width != 0)
            {
                // Scales to 1/1024 of the column's pixel width. For example, a udr result of 32 in
                // a 64‑pixel column gives round(32 × 1024 / 64) = 512. A zero-width column yields
                // 0.
                width = (int)System.Math.Round(widthValue * 1024d / width);
            }
            else
            {
                width = 0;
            }
        }
        else
        {
            // For a column past the limit, the column is clamped to the last zero-based index and
            // given a full-column width of 1024.
            rectangle.X = worksheet.Workbook.MaxColumnCount - 1;
            width = 1024;
        }

        // Only the size fields are replaced. Left and Top keep their cell indexes unless they were
        // clamped above.
        rectangle.Width = width;
        rectangle.Height = height;
        return rectangle;
    }
}
