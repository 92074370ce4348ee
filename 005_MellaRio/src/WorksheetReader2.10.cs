/*
 * Reads one drawing anchor element and turns it into an XlsShape on the sheet. Each child element
 * is mapped to a case through a name-to-index table that is built once and cached in
 * LookupTables.bcyl. Anchor and extent children fill local rectangles and sizes, and shape
 * children produce or create the XlsShape. After the closing tag the collected bounds are applied
 * and, for shapes that are not pictures, the extents are converted into cell positions by walking
 * column widths and row heights. The field asng can mark the shape for alternate content and is
 * cleared at the end.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Xml;
using MellaRio;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;

internal partial class WorksheetReader2
{
    private void ReadShape(XmlReader reader, XlsWorksheetBase sheet, string parentPath, List<string> relationIds, Dictionary<string, object> items)
    {
        const int stringKey = 13;

        // Only reader, sheet and relationIds are checked; parentPath and items are passed on to
        // the child readers unchecked.
        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", stringKey));
        if (sheet == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", stringKey));
        if (relationIds == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", stringKey));

        // The element's own local name decides this flag, which ApplyAnchorBounds receives later;
        // editAs stays null when the attribute is absent.
        bool isAbsolute = reader.LocalName == RecordTableEnumerator.b("", stringKey);
        string editAs = null;
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", stringKey)))
            editAs = reader.Value;

        // Moves from the anchor element to its first child, so the loop below starts on the
        // children.
        reader.Read();
        Rectangle fromAnchor = default(Rectangle);
        Rectangle toAnchor = default(Rectangle);
        XlsShape shape = null;
        MemoryStream shapeStream = null;
        // The -1 values are sentinels: if no extent child sets position, the cell conversion below
        // is skipped.
        Size size = new Size(-1, -1);
        Size position = new Size(-1, -1);

        // The loop stops at the anchor's closing tag; whitespace, comments and other non-element
        // nodes are skipped.
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }

            string name = reader.LocalName;
            int elementIndex = -1;
            if (name != null)
            {
                // The table is filled on first use and then reused by every later call.
                if (LookupTables.bcyl == null)
                {
                    Dictionary<string, int> elementIndexes = new Dictionary<string, int>(11);
                    elementIndexes.Add(RecordTableEnumerator.b("", stringKey), 0);
                    elementIndexes.Add(RecordTableEnumerator.b("", stringKey), 1);
                    elementIndexes.Add(RecordTableEnumerator.b("", stringKey), 2);
                    elementIndexes.Add(RecordTableEnumerator.b("", stringKey), 3);
                    elementIndexes.Add(RecordTableEnumerator.b("", stringKey), 4);
                    elementIndexes.Add(RecordTableEnumerator.b("", stringKey), 5);
                    elementIndexes.Add(RecordTableEnumerator.b("", stringKey), 6);
                    elementIndexes.Add(RecordTableEnumerator.b("", stringKey), 7);
                    elementIndexes.Add(RecordTableEnumerator.b("", stringKey), 8);
                    elementIndexes.Add(RecordTableEnumerator.b("", stringKey), 9);
                    elementIndexes.Add(RecordTableEnumerator.b("", stringKey), 10);
                    LookupTables.bcyl = elementIndexes;
                }
                if (!LookupTables.bcyl.TryGetValue(name, out elementIndex))
                    elementIndex = -1;
            }

            // A name missing from the table gives -1 and falls into the default case together with
            // index 10.
            switch (elementIndex)
            {
                case 0:
                    fromAnchor = ReadAnchor(reader);
                    break;
                case 1:
                    position = ReadEmuExtentSize(reader);
                    break;
                case 2:
                    toAnchor = ReadAnchor(reader);
                    break;
                case 3:
                    size = ReadEmuOffsetSize(reader);
                    break;
                case 4:
                    shape = ReadShape2(reader, sheet, parentPath, relationIds, items);
                    break;
                case 5:
                    reader.Skip();
                    break;
                case 6:
                    // This overload can hand back a captured stream through shapeStream, which
                    // ends up in XmlDataStream at the end.
                    shape = ReadShape(reader, sheet, parentPath, relationIds, ref shapeStream);
                    if (asng)
                        shape.EnableAlternateContent = asng;
                    break;
                case 7:
                    // Each such child is appended to shape.dvd, so several of them build up on the
                    // same shape; a placeholder shape is created if none exists yet.
                    Stream extraStream = CaptureNodeToStream(reader);
                    if (shape == null)
                    {
                        shape = new XlsShape((IWorkbookApplication)sheet.AppImplementation, (object)sheet.InnerShapes);
                        sheet.InnerShapes.AddShape(shape);
                    }
                    if (shape.dvd == null)
                        shape.dvd = new List<Stream>();
                    shape.dvd.Add(extraStream);
                    break;
                case 8:
                    // The captured XML is kept as the shape's XmlDataStream; only a placeholder
                    // shape is created here.
                    shapeStream = CaptureNodeToStream(reader);
                    if (shape == null)
                    {
                        shape = new XlsShape((IWorkbookApplication)sheet.AppImplementation, (object)sheet.InnerShapes);
                        sheet.InnerShapes.AddShape(shape);
                    }
                    break;
                case 9:
                    shapeStream = CaptureNodeToStream(reader);
                    shape = ReadChartShape(shapeStream, sheet, parentPath);
                    // A recognised chart takes over the XML, so the stream is cleared; otherwise a
                    // placeholder shape is created and the raw XML is kept on it.
                    if (shape != null)
                    {
                        shapeStream = null;
                    }
                    else
                    {
                        shape = new XlsShape((IWorkbookApplication)sheet.AppImplementation, (object)sheet.InnerShapes);
                        sheet.InnerShapes.AddShape(shape);
                    }
                    break;
                case 10:
                default:
                    shapeStream = CaptureNodeToStream(reader);
                    shape = ReadShapeTree(shapeStream, sheet, parentPath, relationIds, items);
                    if (shape != null)
                    {
                        shapeStream = null;
                    }
                    else
                    {
                        shape = new XlsShape((IWorkbookApplication)sheet.AppImplementation, (object)sheet.InnerShapes);
                        sheet.InnerShapes.AddShape(shape);
                    }
                    break;
            }
        }

        // Consumes the anchor's closing tag so the caller resumes after this element.
        reader.Read();
        if (shape != null)
            ApplyAnchorBounds(shape, fromAnchor, toAnchor, size, isAbsolute);

        if (position.Height > 0 || position.Width > 10)
        {
            // Pictures take the extents as plain left, top, width and height values.
            if (shape is ExcelPicture)
            {
                shape.Left = position.Width;
                shape.Top = position.Height;
                shape.Width = size.Width;
                shape.Height = size.Height;
            }
            else
            {
                Worksheet worksheet = (Worksheet)sheet;
                int column = 0;
                int row = 0;
                double left = position.Width / 8.5521;
                double current = 0d;
                // Sums column widths until the scaled left edge is reached. Example: Width 171
                // gives left ≈ 19.99; with widths of 8.43 the sums are 8.43, 16.86 and 25.29, so
                // column ends at 3. When the sheet runs out of columns, the rest of the distance
                // divided by 8.38 is added as whole columns.
                while (current < left)
                {
                    if (column >= worksheet.Columns.Length)
                    {
                        column += (int)((left - current) / 8.38);
                        break;
                    }
                    current += worksheet.Columns[column].ColumnWidth;
                    column++;
                }
                // The overshoot past the target, here 25.29 - 19.99 ≈ 5.3, becomes the start
                // offset below.
                double columnOffset = current - left;

                current = 0d;
                double top = position.Height / 1.3415;
                while (current < top)
                {
                    if (row >= worksheet.Rows.Length)
                    {
                        row += (int)((top - current) / 13.5);
                        break;
                    }
                    current += worksheet.Rows[row].RowHeight;
                    row++;
                }
                double rowOffset = current - top;

                ShapeAnchor anchor = shape.ClientAnchor;
                // The walk leaves column one past the column that holds the edge, so one is taken
                // off unless no column was walked at all.
                if (column > 0)
                    anchor.also(column - 1);
                else
                    anchor.also(column);
                if (row > 0)
                    anchor.alsq(row - 1);
                else
                    anchor.alsq(row);

                current = 0d;
                double width = size.Width / 8.5521;
                // column and row are not reset, so the size walks continue from where the position
                // walks stopped and end on the far cell.
                while (current < width)
                {
                    if (column >= worksheet.Columns.Length)
                    {
                        column += (int)((width - current) / 8.38);
                        break;
                    }
                    current += worksheet.Columns[column].ColumnWidth;
                    column++;
                }

                current = 0d;
                double height = size.Height / 1.3415;
                while (current < height)
                {
                    if (row >= worksheet.Rows.Length)
                    {
                        row += (int)((height - current) / 13.5);
                        break;
                    }
                    current += worksheet.Rows[row].RowHeight;
                    row++;
                }

                // The offsets are scaled and truncated to integers; in the example above 5.3 *
                // 141.8 gives 751.
                anchor.alsv((int)(columnOffset * 141.8));
                anchor.alsm((int)(rowOffset * 18.5));
                anchor.alss(column - 1);
                anchor.alsn(row - 1);
            }
        }

        // Runs for every shape, including pictures and shapes with no extents, using editAs as
        // read from the attribute or null.
        ApplyAnchorMode(shape, editAs);
        shape.XmlDataStream = shapeStream;
        // Cleared so the alternate-content flag does not carry over into the next call.
        asng = false;
    }
}
