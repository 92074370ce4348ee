/*
 * Reads a worksheet drawing's XML into an XlsShape that is added to the sheet's InnerShapes before
 * parsing starts and returned at the end. ReadShapeTree walks the reader node by node. Elements it
 * must keep verbatim (pictures, locked canvases, groups, graphic frames, shape properties,
 * hyperlinks) are copied into memory streams by CaptureNodeToStream, and nested groups are handed
 * to ReadShape2. Chart frames and their position and extent attributes feed one XlsChartShape. The
 * remaining helpers turn EMU size attributes into sizes, map anchor mode names onto move and size
 * flags, and convert anchor rectangles into fractions of column width and row height.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.XmlSerialization;
using System.Drawing;
using System.Linq;
using MellaRio.Core.Spreadsheet.Charts;

internal partial class WorksheetReader2
{
    /// <summary>
    /// The shape is registered on the sheet before any XML is read, so child shapes, captured
    /// streams and the dvl entries all attach to an object the sheet already holds. The same
    /// xlsShape is returned even when no element matches.
    /// </summary>
    private XlsShape ReadShapeTree(MemoryStream stream, XlsWorksheetBase sheet, string partName, List<string> relations, Dictionary<string, object> relationMap)
    {
        if (stream == null)
            throw new ArgumentNullException("stream");
        if (sheet == null)
            throw new ArgumentNullException("");

        // The stream is rewound so reading starts at the document's first node whatever position
        // the caller left it at.
        stream.Position = 0;
        XmlReader textReader = UtilityMethods.bur(stream);
        textReader.Read();
        string shapeName = null;
        string shapeId = "";

        Stream imageStream = null, drawingStream = null, groupStream = null, shapeStream = null, nodeStream = null, preservedStream = null;

        XlsChartShape chartShape = null;

        // AddShape's return value is kept, so later steps work on the instance the sheet's
        // collection holds.
        XlsShape xlsShape = sheet.InnerShapes.AddShape(new XlsShape(sheet.AppImplementation, sheet.InnerShapes));
        xlsShape.dvl = new Dictionary<string, object>();

        bool isPreserveStream = false;

        // The loop ends only when the reader runs past the last node, where NodeType becomes None.
        while (textReader.NodeType != XmlNodeType.None)
        {
            switch (textReader.LocalName)
            {
                case "pic":
                    // Captured pictures are stored in the worksheet's ql list, created on first
                    // use, rather than on xlsShape.
                    imageStream = CaptureNodeToStream(textReader);
                    if (((XlsWorksheet)sheet).ql == null)
                        ((XlsWorksheet)sheet).ql = new List<Stream>();
                    ((XlsWorksheet)sheet).ql.Add(imageStream);
                    // WriteNode inside CaptureNodeToStream already moved the reader past the
                    // captured element, so this flag skips the Read at the loop's end, which would
                    // otherwise jump over the element that follows.
                    isPreserveStream = true;
                    break;
                case "lockedCanvas":
                    drawingStream = CaptureNodeToStream(textReader);
                    if (((XlsWorksheet)sheet).ql == null)
                        ((XlsWorksheet)sheet).ql = new List<Stream>();
                    ((XlsWorksheet)sheet).ql.Add(drawingStream);
                    isPreserveStream = true;
                    break;
                case "cNvPr":
                    if (textReader.LocalName == "" && textReader.MoveToAttribute("name"))
                    {
                        shapeName = textReader.Value;
                        if (textReader.MoveToAttribute(""))
                            shapeId = textReader.Value;
                    }
                    break;
                case "grpSp":
                    // The group's XML is captured first, then a separate reader over that copy is
                    // parsed by ReadShape2, so the outer reader is not moved again.
                    groupStream = CaptureNodeToStream(textReader);
                    if (xlsShape.dvc == null)
                        xlsShape.dvc = new List<Stream>();
                    if (groupStream != null && groupStream.Length > 0)
                    {
                        groupStream.Position = 0;
                        XmlReader groupReader = UtilityMethods.bur(groupStream);
                        XlsShape groupShape = ReadShape2(groupReader, sheet, partName, relations, relationMap);
                        if (xlsShape.dvg == null)
                            xlsShape.dvg = new Dictionary<int, List<int>>();
                        if (xlsShape.dvc == null)
                            xlsShape.dvc = new List<Stream>();
                        // dvg maps the index of the most recently captured dvc stream to the
                        // ChildShapes positions of the groups read after it. For example, with two
                        // streams in dvc the key is 1. With no stream yet the key is -1. The value
                        // recorded is the index the group shape takes when it is added below.
                        if (xlsShape.dvg.ContainsKey(xlsShape.dvc.Count - 1))
                        {
                            List<int> childIndexes = xlsShape.dvg[xlsShape.dvc.Count - 1];
                            childIndexes.Add(xlsShape.ChildShapes.Count);
                        }
                        else
                        {
                            List<int> newIndexes = new List<int>();
                            newIndexes.Add(xlsShape.ChildShapes.Count);
                            xlsShape.dvg.Add(xlsShape.dvc.Count - 1, newIndexes);
                        }
                        xlsShape.ChildShapes.Add(groupShape);
                        // The group shape is taken off the sheet's top-level InnerShapes, so it is
                        // reachable only as a child of xlsShape.
                        sheet.InnerShapes.Remove(groupShape);
                    }
                    isPreserveStream = true;
                    break;
                case "graphicFrame":
                    shapeStream = CaptureNodeToStream(textReader);
                    if (xlsShape.dvc == null)
                        xlsShape.dvc = new List<Stream>();
                    xlsShape.dvc.Add(shapeStream);
                    isPreserveStream = true;
                    // The chart shape remembers which dvc entry holds its frame XML. The first
                    // stream captured gives index 0.
                    if (chartShape != null)
                        chartShape.PreservedShapeStreamsIndex = xlsShape.dvc.Count - 1;
                    break;
                case "spPr":
                    // Only the start tag is captured, because the reader can also stop on the
                    // matching end element, which has no content to copy.
                    if (textReader.NodeType != XmlNodeType.EndElement)
                    {
                        nodeStream = CaptureNodeToStream(textReader);
                        if (xlsShape.dvc == null)
                            xlsShape.dvc = new List<Stream>();
                        xlsShape.dvc.Add(nodeStream);
                        isPreserveStream = true;
                    }
                    break;
                case "chartGraphicFrame":
                    if (textReader.LocalName == "")
                    {
                        if (chartShape == null)
                            chartShape = new XlsChartShape(sheet.AppImplementation, xlsShape);
                        xlsShape.ChildShapes.Add(chartShape);
                        XlsChart chart = chartShape.ChartObject;
                        WorksheetDataHolder dataHolder = sheet.DataHolder;
                        // The chart gets the sheet's data holder only for the duration of
                        // ReadChartRelations, and the reference is cleared right afterwards.
                        ChartContext chartContext = dataHolder.uxu();
                        RelationsCollection chartRelations = dataHolder.uyc();
                        chart.DataHolder = dataHolder;
                        ReadChartRelations(textReader, chart, chartRelations, chartContext, partName);
                        ((XlsWorksheetBase)chart).DataHolder = null;
                        if (shapeName != null)
                            chartShape.Name = shapeName;
                    }
                    if (chartShape != null)
                        chartShape.ShapeId = int.Parse(shapeId);
                    // Only the first registry key whose value is an empty string receives this
                    // shape's id. The same key and id are recorded in dvl and the chart is marked
                    // as IsChartEx. The break also means enumeration of the keys does not resume
                    // after the dictionary has been written to.
                    foreach (string key in ValueRegistry.Keys)
                    {
                        if (ValueRegistry[key].Equals(""))
                        {
                            ValueRegistry[key] = shapeId;
                            xlsShape.dvl.Add(key, shapeId);
                            chartShape.IsChartEx = true;
                            break;
                        }
                    }
                    break;
                case "from":
                    // Each from element starts a new chart shape and replaces any earlier one. In
                    // contrast, ext reuses an existing chart shape and only creates one when none
                    // exists.
                    chartShape = new XlsChartShape(sheet.AppImplementation, xlsShape);
                    if (textReader.LocalName == "")
                    {
                        if (textReader.MoveToAttribute(""))
                            chartShape.OffsetX = XmlConvert.ToInt32(textReader.Value);
                        if (textReader.MoveToAttribute(""))
                            chartShape.OffsetY = XmlConvert.ToInt32(textReader.Value);
                    }
                    break;
                case "ext":
                    if (chartShape == null)
                        chartShape = new XlsChartShape(sheet.AppImplementation, xlsShape);
                    if (textReader.LocalName == "")
                    {
                        if (textReader.MoveToAttribute(""))
                            chartShape.ExtentsX = XmlConvert.ToInt32(textReader.Value);
                        if (textReader.MoveToAttribute(""))
                            chartShape.ExtentsY = XmlConvert.ToInt32(textReader.Value);
                    }
                    break;
                case "hlinkClick":
                    preservedStream = CaptureNodeToStream(textReader);
                    if (xlsShape == null)
                    {
                        xlsShape = new XlsShape(sheet.AppImplementation, sheet.InnerShapes);
                        sheet.InnerShapes.AddShape(xlsShape);
                    }
                    if (xlsShape.dvf == null)
                        xlsShape.dvf = new List<Stream>();
                    // Hyperlink XML is kept in its own list dvf, separate from the dvc shape
                    // streams.
                    xlsShape.dvf.Add(preservedStream);
                    isPreserveStream = true;
                    break;
                default:
                    break;
            }
            if (!isPreserveStream)
                textReader.Read();
            // The flag is reset each pass, so only the iteration that captured a node skips the
            // Read.
            isPreserveStream = false;
        }

        return xlsShape;
    }

    /// <summary>
    /// WriteNode copies the reader's current node with its whole subtree and leaves the reader
    /// after it. The returned stream is positioned at its end, so callers must rewind it before
    /// reading, as the group branch does.
    /// </summary>
    private MemoryStream CaptureNodeToStream(XmlReader reader)
    {
        var memoryStream = new MemoryStream();
        XmlWriter writer2 = UtilityMethods.bur(memoryStream, System.Text.Encoding.UTF8);
        writer2.WriteNode(reader, false);
        writer2.Flush();
        return memoryStream;
    }

    /// <summary>
    /// Missing cx or cy attributes keep -1, and that value still goes through the same vbo
    /// conversion. A non-numeric attribute makes int.Parse throw.
    /// </summary>
    private Size ReadEmuExtentSize(XmlReader reader)
    {
        int cx, cy;
        if (reader == null)
        {
            throw new ArgumentNullException("");
        }
        else
        {
            cy = -1;
            cx = -1;

            if (reader.MoveToAttribute("cx"))
                cx = int.Parse(reader.Value);

            if (reader.MoveToAttribute("cy"))
                cy = int.Parse(reader.Value);
        }
        cx = (int)Math.Round(UnitConverter.vbo(cx, MeasureUnits.EMU));
        cy = (int)Math.Round(UnitConverter.vbo(cy, MeasureUnits.EMU));

        return new Size(cx, cy);
    }
    /// <summary>
    /// Reads cx and cy exactly as ReadEmuExtentSize does: -1 when an attribute is absent, then
    /// rounded after the vbo conversion from EMU.
    /// </summary>
    private Size ReadEmuOffsetSize(XmlReader reader)
    {
        int cx, cy;
        if (reader == null)
        {
            throw new ArgumentNullException("");
        }
        else
        {
            cy = -1;
            cx = -1;

            if (reader.MoveToAttribute("cx"))
                cx = int.Parse(reader.Value);

            if (reader.MoveToAttribute("cy"))
                cy = int.Parse(reader.Value);
        }
        cx = (int)Math.Round(UnitConverter.vbo(cx, MeasureUnits.EMU));
        cy = (int)Math.Round(UnitConverter.vbo(cy, MeasureUnits.EMU));

        return new Size(cx, cy);
    }

    /// <summary>
    /// A null mode returns before the shape check, so a null shape is only rejected when a mode is
    /// given. Any name other than the three handled ones throws an XmlException.
    /// </summary>
    private void ApplyAnchorMode(XlsShape shape, string mode)
    {
        if (mode == null)
            return;
        if (shape == null)
            throw new ArgumentNullException("");

        string anchor = mode;
        switch (anchor)
        {
            case "two":
                shape.IsMoveWithCell = true;
                shape.IsSizeWithCell = false;
                break;
            case "one":
                shape.IsMoveWithCell = true;
                shape.IsSizeWithCell = true;
                break;
            case "abs":
                shape.IsMoveWithCell = false;
                shape.IsSizeWithCell = false;
                break;
            default:
                throw new XmlException();
        }
    }

    /// <summary>
    /// Both rectangles carry a zero-based cell index in Left and Top and an EMU offset in Width and
    /// Height. They are converted to the anchor's fractional units before being written into the
    /// client anchor.
    /// </summary>
    private void ApplyAnchorBounds(XlsShape shape, Rectangle topLeft, Rectangle bottomRight, Size size, bool isRelative)
    {
        if (shape == null)
        {
            throw new ArgumentNullException("shape");
        }
        {
            var xlwsh = shape.Worksheet as XlsWorksheet;
            topLeft = ResolveCellRectangle(topLeft, xlwsh); bottomRight = ResolveCellRectangle(bottomRight, xlwsh);

            var clientAnchor = shape.ClientAnchor;
            clientAnchor.also(topLeft.Left);
            clientAnchor.alsv(topLeft.Width);
            clientAnchor.alsq(topLeft.Top);
            clientAnchor.alsm(topLeft.Height);
            clientAnchor.alss(bottomRight.Left);
            clientAnchor.alsy(bottomRight.Width);
            clientAnchor.alsn(bottomRight.Top);
            clientAnchor.alst(bottomRight.Height);
            // IsRelative is set before EvaluateTopLeftPosition so the position is computed with
            // the new mode.
            shape.IsRelative = isRelative;
            shape.EvaluateTopLeftPosition();
        }
        // A negative width, such as the -1 the size readers return when cx is missing, means there
        // is no explicit size. In that case width and height are derived from the anchor instead.
        if (size.Width >= 0)
        {
            shape.Width = size.Width;
            shape.Height = size.Height;
            shape.ClientAnchor.alsy(true);
        }
        else
        {
            shape.UpdateHeight();
            shape.UpdateWidth();
        }
    }

    /// <summary>
    /// Turns the offsets into fractions of a cell, where a full column is 1024 and a full row is
    /// 256. For example, if a converted offset of 32 falls in a column 64 pixels wide, Width
    /// becomes round(32*1024/64) = 512. A null sheet returns the rectangle unchanged.
    /// </summary>
    private Rectangle ResolveCellRectangle(Rectangle rect, IWorksheet sheet)
    {
        if (sheet == null)
            return rect;
        int width, height, col, row;
        width = 0; height = 0; col = rect.Left + 1; row = rect.Top + 1;
        // Columns beyond the workbook's limit are clamped to the last column and given a full-cell
        // width of 1024.
        if (col > sheet.Workbook.MaxColumnCount)
        {
            rect.X = sheet.Workbook.MaxColumnCount - 1;
            width = 1024;
        }
        else
        {
            double width1 = rect.Width;
            width1 = UnitConverter.vbo(width1, MeasureUnits.EMU);
            width = (sheet as XlsWorksheet).GetColumnWidthPixels(col);
            // A zero-width column gives an offset of 0 rather than dividing by zero.
            width = width != 0 ? (int)Math.Round(width1 * 1024 / width) : 0;
        }
        // Rows follow the same rule: past MaxRowCount the row is clamped to the last one with a
        // full 256, and a zero-height row gives 0.
        if (row > sheet.Workbook.MaxRowCount)
        {
            rect.Y = sheet.Workbook.MaxRowCount - 1;
            height = 256;
        }
        else
        {
            double height1 = rect.Height;
            height1 = UnitConverter.vbo(height1, MeasureUnits.EMU);
            height = (sheet as XlsWorksheet).GetRowHeightPixels(row);
            height = height != 0 ? (int)Math.Round(height1 * 256 / height) : 0;
        }
        rect.Width = width; rect.Height = height;
        return rect;
    }
}
