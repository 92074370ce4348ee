/*
 * Turns a shape's XML into an XlsShape attached to a worksheet, along with the helpers that size
 * and anchor shapes. ReadShape adds one container shape to the sheet and walks the XML node by
 * node, choosing a branch by element name. Depending on the branch, it copies the subtree into
 * streams kept on the worksheet or the shape, parses a picture or chart into a child shape, or
 * reads name, id, offset and extent attributes. chartName, shapeId and chartShape carry state
 * across loop passes, so a later branch sees the values set by earlier elements. The other helpers
 * read EMU sizes, map an edit-as mode onto move and size flags, and write positions into the
 * shape's ClientAnchorRecord.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal partial class WorksheetXmlReader
{
    /// <summary>
    /// Returns the container shape; every branch attaches its children, streams or attributes to
    /// it.
    /// </summary>
    private XlsShape ReadShape(MemoryStream stream, XlsWorksheetBase sheet, string path, List<string> names, Dictionary<string, object> objects)
    {
        if (stream == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 15));
        }
        if (sheet == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 15));
        }
        // The caller may hand over a stream already written or read to its end, so it is rewound
        // before the reader is created.
        stream.Position = 0L;
        XmlReader reader = UtilityMethods.bva(stream);
        reader.Read();
        string chartName = null;
        string shapeId = RecordTableEnumerator.b("", 15);
        XlsChartShape chartShape = null;
        // The container is registered with the sheet before any child is read, and AddShape's
        // return value is what gets filled and returned.
        XlsShape shape = sheet.InnerShapes.AddShape(new XlsShape((AppContext) sheet.AppImplementation, sheet.InnerShapes));
        // Set when CaptureNodeToStream has already moved the reader past the node, so the loop
        // must not call Read again and skip the next sibling.
        bool consumed = false;
        // NodeType becomes None only once the reader has gone past the end of the input, so the
        // loop runs to the end of the document.
        while (reader.NodeType != XmlNodeType.None)
        {
            string localName = reader.LocalName;
            if (localName != null)
            {
                if (localName == RecordTableEnumerator.b("", 15))
                {
                    Stream controlStream = this.CaptureNodeToStream(reader);
                    // The cast throws InvalidCastException unless the sheet really is an
                    // XlsWorksheet; the captured XML is kept raw in the lazily created wl list.
                    XlsWorksheet worksheet = (XlsWorksheet) sheet;
                    if (worksheet.wl == null)
                    {
                        worksheet.wl = new List<Stream>();
                    }
                    worksheet.wl.Add(controlStream);
                    consumed = true;
                }
                else if (localName == RecordTableEnumerator.b("", 15))
                {
                    Stream controlStream = this.CaptureNodeToStream(reader);
                    XlsWorksheet worksheet = (XlsWorksheet) sheet;
                    if (worksheet.wl == null)
                    {
                        worksheet.wl = new List<Stream>();
                    }
                    worksheet.wl.Add(controlStream);
                    consumed = true;
                }
                else if (localName == RecordTableEnumerator.b("", 15))
                {
                    // Only if the name attribute is present does the id get read, so an element
                    // without a name leaves shapeId at its initial value.
                    if ((reader.LocalName == RecordTableEnumerator.b("", 15)) && reader.MoveToAttribute(RecordTableEnumerator.b("", 15)))
                    {
                        chartName = reader.Value;
                        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 15)))
                        {
                            shapeId = reader.Value;
                        }
                    }
                }
                else if (localName == RecordTableEnumerator.b("", 15))
                {
                    MemoryStream pictureStream = this.CaptureNodeToStream(reader);
                    // eaq is created even when the picture is empty, so the key computation below
                    // always has a list to count.
                    if (shape.eaq == null)
                    {
                        shape.eaq = new List<Stream>();
                    }
                    if (pictureStream.Length > 0L)
                    {
                        pictureStream.Position = 0L;
                        XmlReader pictureReader = UtilityMethods.bva(pictureStream);
                        // The captured copy is parsed on its own reader, so ReadPictureShape can't
                        // move the outer reader.
                        XlsShape picture = this.ReadPictureShape(pictureReader, sheet, path, names, objects);
                        if (shape.eau == null)
                        {
                            shape.eau = new Dictionary<int, List<int>>();
                        }
                        // The key is the index of the most recently captured object stream, or -1
                        // if none yet; for example, with two streams in eaq and three children,
                        // index 3 is filed under key 1.
                        if (shape.eau.ContainsKey(shape.eaq.Count - 1))
                        {
                            List<int> indexes = shape.eau[shape.eaq.Count - 1];
                            indexes.Add(shape.ChildShapes.Count);
                        }
                        else
                        {
                            List<int> indexes = new List<int>();
                            indexes.Add(shape.ChildShapes.Count);
                            shape.eau.Add(shape.eaq.Count - 1, indexes);
                        }
                        shape.ChildShapes.Add(picture);
                        // Removing the picture from the sheet's top-level collection leaves it
                        // held only as a child of the container.
                        sheet.InnerShapes.Remove(picture);
                    }
                    consumed = true;
                }
                else if (localName == RecordTableEnumerator.b("", 15))
                {
                    Stream objectStream = this.CaptureNodeToStream(reader);
                    if (shape.eaq == null)
                    {
                        shape.eaq = new List<Stream>();
                    }
                    shape.eaq.Add(objectStream);
                    consumed = true;
                }
                else if (localName == RecordTableEnumerator.b("", 15))
                {
                    // An end tag reached under this name is not captured; the loop steps past it
                    // with Read instead.
                    if (reader.NodeType != XmlNodeType.EndElement)
                    {
                        Stream objectStream = this.CaptureNodeToStream(reader);
                        if (shape.eaq == null)
                        {
                            shape.eaq = new List<Stream>();
                        }
                        shape.eaq.Add(objectStream);
                        consumed = true;
                    }
                }
                else if (localName == RecordTableEnumerator.b("", 15))
                {
                    if (reader.LocalName == RecordTableEnumerator.b("", 15))
                    {
                        // A chartShape made earlier by the offset or extents branch is reused, so
                        // the position read there stays on the chart.
                        if (chartShape == null)
                        {
                            chartShape = new XlsChartShape((AppContext) sheet.AppImplementation, shape);
                        }
                        shape.ChildShapes.Add(chartShape);
                        XlsChart chart = chartShape.ChartObject;
                        WorksheetDataHolder dataHolder = sheet.DataHolder;
                        ChartSeriesCollection series = dataHolder.umj();
                        RelationsCollection relations = dataHolder.umr();
                        // The data holder is set only for the time ParseChartPart runs and is
                        // cleared right after, so the chart keeps no link to the sheet's holder.
                        chart.DataHolder = dataHolder;
                        this.ParseChartPart(reader, chart, relations, series, path);
                        chart.DataHolder = null;
                        if (chartName != null)
                        {
                            chartShape.Name = chartName;
                        }
                    }
                    // This runs whenever a chart shape exists, even if the inner name check
                    // failed; int.Parse throws FormatException if shapeId holds no integer.
                    if (chartShape != null)
                    {
                        chartShape.ShapeId = int.Parse(shapeId);
                    }
                }
                else if (localName == RecordTableEnumerator.b("", 15))
                {
                    // A new chart shape is created unconditionally, replacing any earlier one, so
                    // extents or a chart read before this element would be lost; it must come
                    // first.
                    chartShape = new XlsChartShape((AppContext) sheet.AppImplementation, shape);
                    if (reader.LocalName == RecordTableEnumerator.b("", 15))
                    {
                        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 15)))
                        {
                            // XmlConvert.ToInt32 throws on values that are not integers or do not
                            // fit in 32 bits.
                            chartShape.OffsetX = XmlConvert.ToInt32(reader.Value);
                        }
                        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 15)))
                        {
                            chartShape.OffsetY = XmlConvert.ToInt32(reader.Value);
                        }
                    }
                }
                else if (localName == RecordTableEnumerator.b("", 15))
                {
                    // Unlike the offset branch, an existing chart shape is kept, so offsets read
                    // before stay with the extents.
                    if (chartShape == null)
                    {
                        chartShape = new XlsChartShape((AppContext) sheet.AppImplementation, shape);
                    }
                    if (reader.LocalName == RecordTableEnumerator.b("", 15))
                    {
                        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 15)))
                        {
                            chartShape.ExtentsX = XmlConvert.ToInt32(reader.Value);
                        }
                        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 15)))
                        {
                            chartShape.ExtentsY = XmlConvert.ToInt32(reader.Value);
                        }
                    }
                }
                else if (localName == RecordTableEnumerator.b("", 15))
                {
                    // The captured subtree is appended to eat, separate from the object streams in
                    // eaq and the worksheet's wl list.
                    MemoryStream dataStream = this.CaptureNodeToStream(reader);
                    if (shape == null)
                    {
                        shape = new XlsShape((AppContext) sheet.AppImplementation, sheet.InnerShapes);
                        sheet.InnerShapes.AddShape(shape);
                    }
                    if (shape.eat == null)
                    {
                        shape.eat = new List<Stream>();
                    }
                    shape.eat.Add(dataStream);
                    consumed = true;
                }
            }
            if (!consumed)
            {
                reader.Read();
            }
            consumed = false;
        }
        return shape;
    }

    /// <summary>
    /// WriteNode copies the current node and its subtree and moves the reader past it; default
    /// attributes are not written. The writer is flushed but not disposed, so the stream stays open
    /// with its position at the end, and callers must rewind it before reading.
    /// </summary>
    private MemoryStream CaptureNodeToStream(XmlReader reader)
    {
        MemoryStream stream = new MemoryStream();
        XmlWriter writer = UtilityMethods.bva(stream, Encoding.UTF8);
        writer.WriteNode(reader, false);
        writer.Flush();
        return stream;
    }

    /// <summary>
    /// Width and height default to -1 when their attributes are absent, and that value also goes
    /// through the EMU conversion; int.Parse throws on text that is not an integer.
    /// </summary>
    private Size ReadExtentSize(XmlReader reader)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 10));
        }
        int width = -1;
        int height = -1;
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 10)))
        {
            width = int.Parse(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 10)))
        {
            height = int.Parse(reader.Value);
        }
        // Both values are converted from EMU and rounded to the nearest integer.
        width = (int) Math.Round(UnitConverter.uqc((double) width, MeasureUnits.EMU));
        height = (int) Math.Round(UnitConverter.uqc((double) height, MeasureUnits.EMU));
        return new Size(width, height);
    }

    /// <summary>
    /// Reads a second pair of attributes the same way as ReadExtentSize, with the same -1 defaults,
    /// parsing and EMU conversion.
    /// </summary>
    private Size ReadOffsetSize(XmlReader reader)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 4));
        }
        int width = -1;
        int height = -1;
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 4)))
        {
            width = int.Parse(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 4)))
        {
            height = int.Parse(reader.Value);
        }
        width = (int) Math.Round(UnitConverter.uqc((double) width, MeasureUnits.EMU));
        height = (int) Math.Round(UnitConverter.uqc((double) height, MeasureUnits.EMU));
        return new Size(width, height);
    }

    /// <summary>
    /// A null mode leaves the shape unchanged and returns before the shape is checked, so a null
    /// shape only throws when a mode is given.
    /// </summary>
    private void ApplyEditAs(XlsShape shape, string editAs)
    {
        if (editAs == null)
        {
            return;
        }
        if (shape == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 2));
        }
        // The three recognised modes give move and size flags of (true, true), (true, false) and
        // (false, false); any other value throws XmlException.
        if (editAs == RecordTableEnumerator.b("", 2))
        {
            shape.IsMoveWithCell = true;
            shape.IsSizeWithCell = true;
        }
        else if (editAs == RecordTableEnumerator.b("", 2))
        {
            shape.IsMoveWithCell = true;
            shape.IsSizeWithCell = false;
        }
        else if (editAs == RecordTableEnumerator.b("", 2))
        {
            shape.IsMoveWithCell = false;
            shape.IsSizeWithCell = false;
        }
        else
        {
            throw new XmlException();
        }
    }

    /// <summary>
    /// Each rectangle packs a zero-based column in Left, a column offset in Width, a zero-based row
    /// in Top and a row offset in Height, with offsets in EMU before conversion.
    /// </summary>
    private void ApplyAnchor(XlsShape shape, Rectangle from, Rectangle to, Size size, bool isRelative)
    {
        if (shape == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 7));
        }
        // Without an XlsWorksheet the as-cast yields null, and ConvertToPixels then returns the
        // rectangles unchanged.
        IWorksheet worksheet = shape.Worksheet as XlsWorksheet;
        from = this.ConvertToPixels(from, worksheet);
        to = this.ConvertToPixels(to, worksheet);
        ClientAnchorRecord clientAnchor = shape.ClientAnchor;
        clientAnchor.SetRightColumn(from.Left);
        clientAnchor.SetRightOffset(from.Width);
        clientAnchor.SetLeftColumn(from.Top);
        clientAnchor.SetLeftOffset(from.Height);
        clientAnchor.SetBottomRow(to.Left);
        clientAnchor.SetBottomOffset(to.Width);
        clientAnchor.SetTopRow(to.Top);
        clientAnchor.SetTopOffset(to.Height);
        shape.IsRelative = isRelative;
        // The top-left position is evaluated from the anchor after all eight anchor values are
        // set.
        shape.EvaluateTopLeftPosition();
        // A width of zero or more counts as an explicit size: the size is applied and the anchor
        // is locked. Otherwise width and height are recomputed from the anchor.
        if (size.Width >= 0)
        {
            shape.Width = size.Width;
            shape.Height = size.Height;
            clientAnchor.SetLocked(true);
            return;
        }
        shape.UpdateHeight();
        shape.UpdateWidth();
    }

    /// <summary>
    /// Turns the EMU offsets into fractions of the target cell, in 1/256ths of row height and
    /// 1/1024ths of column width, while Left and Top keep their indexes.
    /// </summary>
    private Rectangle ConvertToPixels(Rectangle rect, IWorksheet sheet)
    {
        if (sheet == null)
        {
            return rect;
        }
        int columnWidth = 0;
        int rowHeight = 0;
        // Indexes are zero-based, and the +1 gives the one-based row and column that the bounds
        // checks and the pixel lookups use.
        int column = rect.Left + 1;
        int row = rect.Top + 1;
        if (row <= sheet.Workbook.MaxRowCount)
        {
            double height = rect.Height;
            height = UnitConverter.uqc(height, MeasureUnits.EMU);
            rowHeight = (sheet as XlsWorksheet).GetRowHeightPixels(row);
            // Example: an offset that converts to 10 in a row 20 pixels high gives 10*256/20 =
            // 128, half the row; a zero row height leaves 0 and avoids division by zero.
            if (rowHeight != 0)
            {
                rowHeight = (int) Math.Round((double) ((height * 256.0) / ((double) rowHeight)));
            }
        }
        else
        {
            // A row past the workbook limit is clamped to the last row, with the offset set to
            // 256, the full row height.
            rect.Y = sheet.Workbook.MaxRowCount - 1;
            rowHeight = 256;
        }
        if (column <= sheet.Workbook.MaxColumnCount)
        {
            double width = rect.Width;
            width = UnitConverter.uqc(width, MeasureUnits.EMU);
            columnWidth = (sheet as XlsWorksheet).GetColumnWidthPixels(column);
            if (columnWidth != 0)
            {
                // Example: an offset of 16 in a column 64 pixels wide gives 16*1024/64 = 256, a
                // quarter of the column.
                columnWidth = (int) Math.Round((double) ((width * 1024.0) / ((double) columnWidth)));
            }
        }
        else
        {
            // A column past the limit is clamped to the last column, with the offset set to 1024,
            // the full column width.
            rect.X = sheet.Workbook.MaxColumnCount - 1;
            columnWidth = 1024;
        }
        rect.Width = columnWidth;
        rect.Height = rowHeight;
        return rect;
    }
}
