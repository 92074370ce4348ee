/*
 * Reads one anchor element of a worksheet drawing's XML into an XlsShape on the sheet. ReadShapes
 * walks the anchor's children and dispatches each one through a cached name-to-index table.
 * Position elements fill rectangles and sizes, while shape, chart and raw-XML elements go to
 * ReadShape, ReadChartShape, ParseShapes or ReadNodeToStream. Afterwards it applies anchors, turns
 * a positive location into column and row anchor values (or into direct coordinates for pictures),
 * and keeps any unconsumed raw XML as the shape's XmlDataStream. The enableAlternateContent field
 * is read by both ReadShapes and ReadShape, and ReadShapes clears it at the end.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.XmlSerialization;

partial class ShapeXmlReader
{
    /// <summary>
    /// Expects the reader on the anchor's start element and leaves it past the matching end
    /// element.
    /// </summary>
    private void ReadShapes(XmlReader reader, XlsWorksheetBase sheet, string path, List<string> names,
        Dictionary<string, object> items)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");
        if (sheet == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 16));
        if (names == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 16));

        // Computed before the reader moves, because it depends on the anchor element's own local
        // name.
        bool anchorFlag = reader.LocalName == RecordTableEnumerator.b("", 16);
        string placement = null;
        if (reader.MoveToAttribute("ShapeType"))
            placement = reader.Value;

        // Steps into the first child. The loop below ends only at an end element, so every case
        // has to move the reader past the element it handles.
        reader.Read();
        Rectangle rectangle = new Rectangle();
        Rectangle rectangle2 = new Rectangle();
        XlsShape xlsShape = null;
        MemoryStream memoryStream = null;
        // Both sizes start at (-1, -1), so the location conversion below is skipped unless an
        // element actually supplies a location.
        Size size = new Size(-1, -1);
        Size location = new Size(-1, -1);

        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }

            string localName = reader.LocalName;
            int index = -1;
            if (localName != null)
            {
                // The map is built lazily on first use and then shared through ElementIndexTable,
                // so later calls reuse the same 11 entries.
                if (ElementIndexTable.ElementIndexMap == null)
                {
                    Dictionary<string, int>
                        dictionary = new Dictionary<string, int>(11);
                    dictionary.Add("TextBox", 0);
                    dictionary.Add("Rectangle", 1);
                    dictionary.Add("Line", 2);
                    dictionary.Add("Class", 3);
                    dictionary.Add("Note", 4);
                    dictionary.Add("Button", 5);
                    dictionary.Add("Spinner", 6);
                    dictionary.Add("Scroll", 7);
                    dictionary.Add("Shape", 8);
                    dictionary.Add("Rect", 9);
                    dictionary.Add("Shape2", 10);
                    ElementIndexTable.ElementIndexMap = dictionary;
                }

                // Names missing from the table fall to the default case, which buffers the element
                // and hands it to ParseShapes.
                if (!ElementIndexTable.ElementIndexMap.TryGetValue(localName, out index))
                    index = -1;
            }

            switch (index)
            {
                case 0:
                    rectangle = ReadRectangle(reader);
                    break;
                case 1:
                    location = ReadExtents(reader);
                    break;
                case 2:
                    rectangle2 = ReadRectangle(reader);
                    break;
                case 3:
                    size = ReadOffset(reader);
                    break;
                case 4:
                    xlsShape = ReadShape(reader, sheet, path, names, items);
                    break;
                case 5:
                    reader.Skip();
                    break;
                case 6:
                    xlsShape = ReadShape(reader, sheet, path, names, ref memoryStream);
                    // The flag is copied onto the shape only when set, so a shape built with the
                    // flag off keeps its own value.
                    if (enableAlternateContent)
                        xlsShape.EnableAlternateContent = enableAlternateContent;
                    break;
                case 7:
                    // Each stream read here is appended to the shape's dne list. A plain shape is
                    // created first if no earlier child produced one.
                    Stream stream = ReadNodeToStream(reader);
                    if (xlsShape == null)
                    {
                        xlsShape = new XlsShape((SpreadsheetApplication)sheet.AppImplementation, sheet.InnerShapes);
                        sheet.InnerShapes.AddShape(xlsShape);
                    }

                    if (xlsShape.dne == null)
                        xlsShape.dne = new List<Stream>();
                    xlsShape.dne.Add(stream);
                    break;
                case 8:
                    // The buffered XML is kept in memoryStream and ends up as the shape's
                    // XmlDataStream after the loop.
                    memoryStream = ReadNodeToStream(reader);
                    if (xlsShape == null)
                    {
                        xlsShape = new XlsShape((SpreadsheetApplication)sheet.AppImplementation, sheet.InnerShapes);
                        sheet.InnerShapes.AddShape(xlsShape);
                    }
                    break;
                case 9:
                    memoryStream = ReadNodeToStream(reader);
                    xlsShape = ReadChartShape(memoryStream, sheet, path);
                    if (xlsShape != null)
                    {
                        // Once the chart has consumed the XML, it is dropped so it is not attached
                        // again as XmlDataStream. On failure a plain shape is added and keeps the
                        // raw XML.
                        memoryStream = null;
                    }
                    else
                    {
                        xlsShape = new XlsShape((SpreadsheetApplication)sheet.AppImplementation, sheet.InnerShapes);
                        sheet.InnerShapes.AddShape(xlsShape);
                    }
                    break;
                default:
                    memoryStream = ReadNodeToStream(reader);
                    xlsShape = ParseShapes(memoryStream, sheet, path, names, items);
                    if (xlsShape != null)
                    {
                        memoryStream = null;
                    }
                    else
                    {
                        xlsShape = new XlsShape((SpreadsheetApplication)sheet.AppImplementation, sheet.InnerShapes);
                        sheet.InnerShapes.AddShape(xlsShape);
                    }
                    break;
            }
        }

        // Consumes the anchor's end element.
        reader.Read();
        if (xlsShape != null)
            ApplyAnchors(xlsShape, rectangle, rectangle2, size, anchorFlag);

        // Only a location read from a child element gets past this check, because the default of
        // -1 fails both comparisons.
        if (location.Height > 0 || location.Width > 10)
        {
            if (xlsShape is ExcelPicture)
            {
                xlsShape.Left = location.Width;
                xlsShape.Top = location.Height;
                xlsShape.Width = size.Width;
                xlsShape.Height = size.Height;
            }
            else
            {
                // Requires the sheet to be a Worksheet; the cast throws InvalidCastException
                // otherwise.
                Worksheet worksheet = (Worksheet)sheet;
                int num = 0;
                int num2 = 0;
                // Widths are summed column by column until they reach x. For example,
                // location.Width 171 gives x ≈ 20.0. With columns of 8.43 the sum goes 8.43,
                // 16.86, 25.29, so num becomes 3 and columnOffset becomes 5.29.
                double x = location.Width / 8.5521;
                double y = 0.0;
                while (y < x)
                {
                    if (num >= worksheet.Columns.Length)
                    {
                        // Past the last defined column, the remaining distance is counted in steps
                        // of 8.38 per column.
                        num += (int)((x - y) / 8.38);
                        break;
                    }

                    y += worksheet.Columns[num].ColumnWidth;
                    num++;
                }

                double columnOffset = y - x;
                y = 0.0;
                // Rows are summed the same way. For example, location.Height 268 gives top ≈
                // 199.8. With rows of 15, the sum reaches 210 after 14 rows, so num2 becomes 14
                // and rowOffset becomes about 10.2.
                double top = location.Height / 1.3415;
                while (y < top)
                {
                    if (num2 >= worksheet.Rows.Length)
                    {
                        num2 += (int)((top - y) / 13.5);
                        break;
                    }

                    y += worksheet.Rows[num2].RowHeight;
                    num2++;
                }

                double rowOffset = y - top;
                ShapeAnchor anchor = xlsShape.ClientAnchor;
                // num and num2 count the columns and rows passed, so one is subtracted to give a
                // zero-based index. With the example, 2 and 13 are passed; a zero count is passed
                // unchanged.
                if (num <= 0)
                    anchor.ajzo(num);
                else
                    anchor.ajzo(num - 1);
                if (num2 <= 0)
                    anchor.ajzq(num2);
                else
                    anchor.ajzq(num2 - 1);

                // These loops continue from num and num2 rather than restarting, so the end
                // indices are measured onward from the start cell by size's width and height.
                y = 0.0;
                double width = size.Width / 8.5521;
                while (y < width)
                {
                    if (num >= worksheet.Columns.Length)
                    {
                        num += (int)((x - y) / 8.38);
                        break;
                    }

                    y += worksheet.Columns[num].ColumnWidth;
                    num++;
                }

                y = 0.0;
                double height = size.Height / 1.3415;
                while (y < height)
                {
                    if (num2 >= worksheet.Rows.Length)
                    {
                        num2 += (int)((top - y) / 13.5);
                        break;
                    }

                    y += worksheet.Rows[num2].RowHeight;
                    num2++;
                }

                // The offsets are scaled before truncation. With the example, 5.29 × 141.8 gives
                // 750 and 10.2 × 18.5 gives 188.
                anchor.ajzv((int)(columnOffset * 141.8));
                anchor.ajzm((int)(rowOffset * 18.5));
                anchor.ajzs(num - 1);
                anchor.ajzn(num2 - 1);
            }
        }

        ApplyPlacementFlags(xlsShape, placement);
        // Holds the raw XML only when no parser consumed it; otherwise memoryStream is null here.
        xlsShape.XmlDataStream = memoryStream;
        enableAlternateContent = false;
    }

    /// <summary>
    /// Needs the reader to be an XmlTextReader, because the cast result is used directly.
    /// Whitespace is kept while the element is buffered, so the stream holds the exact text for the
    /// later readers.
    /// </summary>
    private XlsShape ReadShape(XmlReader reader, XlsWorksheetBase sheet, string path, List<string> names,
        ref MemoryStream stream)
    {
        (reader as XmlTextReader).WhitespaceHandling = WhitespaceHandling.All;
        stream = ReadNodeToStream(reader);
        (reader as XmlTextReader).WhitespaceHandling = WhitespaceHandling.Significant;
        stream.Position = 0L;
        // Makes a first pass over the buffered element to find the text-box flag and, with
        // alternate content on, the shape id and name. Nothing is built during this pass.
        reader = UtilityMethods.bqz(stream);
        ExcelShapeType shapeType = ExcelShapeType.Unknown;
        XlsShape xlsShape = null;
        int? shapeId = null;
        WorksheetDataHolder dataHolder = sheet.DataHolder;
        RelationsCollection relations = dataHolder.uai();
        RelationResolver resolver = dataHolder.uaa();
        string linkedCell = null;
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 17)))
            linkedCell = reader.Value;
        string shapeName = null;

        while (reader.NodeType != XmlNodeType.None)
        {
            reader.Read();
            if (reader.NodeType != XmlNodeType.Element)
                continue;

            if (reader.LocalName == RecordTableEnumerator.b("", 17))
            {
                // XmlConvert.ToBoolean accepts "true", "false", "1" and "0" and throws
                // FormatException for other text.
                if (reader.MoveToAttribute(RecordTableEnumerator.b("", 17)) &&
                    XmlConvert.ToBoolean(reader.Value))
                {
                    shapeType = ExcelShapeType.TextBox;
                }

                break;
            }

            if (enableAlternateContent && reader.LocalName == RecordTableEnumerator.b("", 17) &&
                reader.MoveToAttribute(RecordTableEnumerator.b("", 17)))
            {
                int result;
                // An id that is not numeric is silently ignored, leaving shapeId null.
                if (int.TryParse(reader.Value, out result))
                    shapeId = result;
                if (reader.MoveToAttribute(RecordTableEnumerator.b("", 17)))
                    shapeName = reader.Value;
            }
        }

        // Rewinds the stream and makes a fresh reader, so TextBoxShapeReader.oxi sees the element
        // from its start.
        stream.Position = 0L;
        reader = UtilityMethods.bqz(stream);
        // Without the flag, a plain shape is added and receives any id and name found during the
        // first pass.
        if (shapeType == ExcelShapeType.Unknown)
        {
            xlsShape = new XlsShape((SpreadsheetApplication)sheet.AppImplementation, sheet.InnerShapes);
            if (shapeId.HasValue)
                xlsShape.ShapeId = shapeId.Value;
            if (shapeName != null)
                xlsShape.Name = shapeName;
            sheet.InnerShapes.AddShape(xlsShape);
            return xlsShape;
        }

        if (shapeType != ExcelShapeType.TextBox)
            return xlsShape;

        ITextBoxLinkShape textBox = sheet.Shapes.AddTextBox();
        // The link is set only for a non-empty linked-cell attribute; null and empty leave
        // FormulaLink untouched.
        if (linkedCell != null && linkedCell.Length > 0)
            textBox.FormulaLink = string.Format(RecordTableEnumerator.b("", 17), linkedCell);
        xlsShape = (XlsShape)textBox;
        TextBoxShapeReader.oxi((ITextBox)textBox, reader, relations, path, names, resolver, this);
        if (shapeId.HasValue)
            xlsShape.ShapeId = shapeId.Value;
        return xlsShape;
    }

    /// <summary>
    /// Returns null when the buffered XML does not lead to a "twoCellAnchor" element. ReadShapes
    /// then falls back to a plain shape.
    /// </summary>
    private XlsShape ReadChartShape(MemoryStream A_0, XlsWorksheetBase A_1, string A_2)
    {
        if (A_0 == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 9));
        if (A_1 == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 9));

        A_0.Position = 0L;
        XmlReader xmlReader = UtilityMethods.bqz(A_0);
        xmlReader.Read();
        string name = null;
        // Keeps the text "ID" unless an attribute replaces it. The value must parse as an int at
        // the end, because int.Parse throws FormatException otherwise.
        string a = "ID";
        // Scans forward until a matching local name or the end of the stream, recording the name
        // and id attribute on the way.
        while (xmlReader.LocalName != RecordTableEnumerator.b("", 9) &&
               xmlReader.NodeType != XmlNodeType.None)
        {
            if (xmlReader.LocalName == RecordTableEnumerator.b("", 9) &&
                xmlReader.MoveToAttribute(RecordTableEnumerator.b("", 9)))
            {
                name = xmlReader.Value;
                if (xmlReader.MoveToAttribute(RecordTableEnumerator.b("", 9)))
                    a = xmlReader.Value;
            }

            xmlReader.Read();
        }

        XlsChartShape xlsChartShape = null;
        if (xmlReader.LocalName == "twoCellAnchor")
        {
            xlsChartShape = (XlsChartShape)(object)(A_1.Charts as XlsWorksheetChartsCollection).Add();
            XlsChart chartObject = xlsChartShape.ChartObject;
            WorksheetDataHolder dataHolder = A_1.DataHolder;
            RelationResolver resolver = dataHolder.uaa();
            RelationsCollection relations = dataHolder.uai();
            // The data holder is attached only while ParseChartPart runs and is cleared right
            // afterwards.
            chartObject.DataHolder = dataHolder;
            ParseChartPart(xmlReader, chartObject, relations, resolver, A_2);
            chartObject.DataHolder = null;
            if (name != null)
                xlsChartShape.Name = name;
        }

        if (xlsChartShape != null)
            xlsChartShape.ShapeId = int.Parse(a);

        return xlsChartShape;
    }
}
