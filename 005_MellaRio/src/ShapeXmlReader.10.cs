/*
 * Reads one drawing anchor element from worksheet XML and turns it into a shape registered on the
 * sheet. The loop walks the element's children and dispatches on each local name through a shared
 * name-to-index table. Along the way it collects two bounds rectangles, an offset, an extent and a
 * shape, which comes from ReadShape, ReadChartShape or ReadShapeFromStream, or else is a
 * placeholder XlsShape added to sheet.InnerShapes. After the end element it applies the anchor and
 * may turn the offset and size into start and end cells by walking column widths and row heights.
 * It then attaches any unconsumed stream and clears the instance flag enableAlternateContent,
 * which is set outside this method.
 */
using MellaRio;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Xml;

internal partial class ShapeXmlReader
{
    /// <summary>
    /// Expects the reader on the start of the anchor element and leaves it just past that element's
    /// end tag.
    /// </summary>
    private void ReadDrawingElement(XmlReader reader, XlsWorksheetBase sheet, string path, List<string> names, Dictionary<string, object> values)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 0x105));
        }
        if (sheet == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 0x106));
        }
        if (names == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 0x107));
        }
        // Taken before any reader move, because it depends on the current element's name;
        // ApplyAnchor receives it later.
        bool flag = reader.LocalName == RecordTableEnumerator.b("", 0x105);
        string str = null;
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 0x105)))
        {
            str = reader.Value;
        }
        // Moves the reader into the element's content so the loop starts at its first child.
        reader.Read();
        Rectangle rectangle = new Rectangle();
        Rectangle rectangle2 = new Rectangle();
        XlsShape shape = null;
        MemoryStream stream = null;
        // -1 marks a missing extent or offset; an offset of (-1, -1) fails the test before the
        // cell conversion, so that block is skipped.
        Size shapeSize = new Size(-1, -1);
        Size shapeOffset = new Size(-1, -1);
        // Every case must move the reader past its child, or this loop never reaches the parent's
        // end tag; text and whitespace nodes are skipped.
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }
            string localName = reader.LocalName;
            int index = 10;
            if (localName != null)
            {
                // Built once on first use and kept in the static LookupTables, so later calls
                // reuse the eleven name-to-index entries.
                if (LookupTables.DrawingElementIndexes == null)
                {
                    LookupTables.DrawingElementIndexes = new Dictionary<string, int>(11) { {
                        RecordTableEnumerator.b("", 12),
                        0
                    }, {
                        RecordTableEnumerator.b("", 13),
                        1
                    }, {
                        RecordTableEnumerator.b("", 14),
                        2
                    }, {
                        RecordTableEnumerator.b("", 15),
                        3
                    }, {
                        RecordTableEnumerator.b("", 0x10),
                        4
                    }, {
                        RecordTableEnumerator.b("", 0x11),
                        5
                    }, {
                        RecordTableEnumerator.b("", 0x12),
                        6
                    }, {
                        RecordTableEnumerator.b("", 0x13),
                        7
                    }, {
                        RecordTableEnumerator.b("", 20),
                        8
                    }, {
                        RecordTableEnumerator.b("", 0x15),
                        9
                    }, {
                        RecordTableEnumerator.b("", 0x16),
                        10
                    } };
                }
                // TryGetValue sets index to 0 on a miss, so it is reset to 10, which routes
                // unknown names to the default case.
                if (!LookupTables.DrawingElementIndexes.TryGetValue(localName, out index))
                {
                    index = 10;
                }
            }
            switch (index)
            {
                // Cases 0 and 2 both read bounds but keep them apart, because ApplyAnchor takes
                // them as separate arguments.
                case 0:
                    rectangle = ReadBounds(reader);
                    break;

                case 1:
                    shapeOffset = ReadOffset(reader);
                    break;

                case 2:
                    rectangle2 = ReadBounds(reader);
                    break;

                case 3:
                    shapeSize = ReadExtent(reader);
                    break;

                case 4:
                    shape = this.ReadShape(reader, sheet, path, names, values);
                    break;

                case 5:
                    reader.Skip();
                    break;

                case 6:
                    // This overload may fill stream by reference; the shared flag is copied onto
                    // the shape only when it is set.
                    shape = this.ReadShape(reader, sheet, path, names, ref stream);
                    if (this.enableAlternateContent)
                    {
                        shape.EnableAlternateContent = this.enableAlternateContent;
                    }
                    break;

                case 7:
                {
                    // All children of this kind pile up in one DataStreams list; a placeholder
                    // shape is created and registered first if none exists yet.
                    Stream dataStream = ReadElementStream(reader);
                    if (shape == null)
                    {
                        shape = new XlsShape((ApplicationHost) sheet.AppImplementation, sheet.InnerShapes);
                        sheet.InnerShapes.AddShape(shape);
                    }
                    if (shape.DataStreams == null)
                    {
                        shape.DataStreams = new List<Stream>();
                    }
                    shape.DataStreams.Add(dataStream);
                    break;
                }
                case 8:
                    // The stream is kept so it becomes the shape's XmlDataStream at the end of the
                    // method.
                    stream = ReadElementStream(reader);
                    if (shape == null)
                    {
                        shape = new XlsShape((ApplicationHost) sheet.AppImplementation, sheet.InnerShapes);
                        sheet.InnerShapes.AddShape(shape);
                    }
                    break;

                case 9:
                    stream = ReadElementStream(reader);
                    shape = this.ReadChartShape(stream, sheet, path);
                    // When the chart reader gives a shape, the stream counts as consumed and is
                    // cleared; otherwise a placeholder keeps the raw stream.
                    if (shape != null)
                    {
                        stream = null;
                    }
                    else
                    {
                        shape = new XlsShape((ApplicationHost) sheet.AppImplementation, sheet.InnerShapes);
                        sheet.InnerShapes.AddShape(shape);
                    }
                    break;

                default:
                    stream = ReadElementStream(reader);
                    shape = this.ReadShapeFromStream(stream, sheet, path, names, values);
                    // Same rule as the chart case: the stream is cleared on success and kept with
                    // a placeholder shape on failure.
                    if (shape != null)
                    {
                        stream = null;
                    }
                    else
                    {
                        shape = new XlsShape((ApplicationHost) sheet.AppImplementation, sheet.InnerShapes);
                        sheet.InnerShapes.AddShape(shape);
                    }
                    break;
            }
        }
        // Consumes the parent's end tag.
        reader.Read();
        if (shape != null)
        {
            this.ApplyAnchor(shape, rectangle, rectangle2, shapeSize, flag);
        }
        if ((shapeOffset.Height > 0) || (shapeOffset.Width > 10))
        {
            // Pictures take the offset and size directly as their position and dimensions.
            if (shape is ExcelPicture)
            {
                shape.Left = shapeOffset.Width;
                shape.Top = shapeOffset.Height;
                shape.Width = shapeSize.Width;
                shape.Height = shapeSize.Height;
            }
            else
            {
                Worksheet worksheet = (Worksheet) sheet;
                int column = 0;
                int row = 0;
                // Walks the columns until their summed widths reach the scaled offset, using a
                // fixed width for columns past the end. For example, offset width 855 gives left ≈
                // 99.97; with every column 8.43 wide, 11 columns sum to 92.73 and 12 to 101.16, so
                // column becomes 12.
                double left = ((double) shapeOffset.Width) / 8.5521;
                double total = 0.0;
                while (total < left)
                {
                    if (column >= worksheet.Columns.Length)
                    {
                        column += (int) ((left - total) / 8.38);
                        break;
                    }
                    total += worksheet.Columns[column].ColumnWidth;
                    column++;
                }
                // How far the last counted column overshoots the target; in the example, 101.16 -
                // 99.97 ≈ 1.19.
                double columnOffset = total - left;
                total = 0.0;
                // Same walk over row heights, with 13.5 standing in for rows past the end.
                double top = ((double) shapeOffset.Height) / 1.3415;
                while (total < top)
                {
                    if (row >= worksheet.Rows.Length)
                    {
                        row += (int) ((top - total) / 13.5);
                        break;
                    }
                    total += worksheet.Rows[row].RowHeight;
                    row++;
                }
                double rowOffset = total - top;
                ClientAnchorRecord anchor = shape.ClientAnchor;
                // column counts the columns crossed, so the start index is one less; zero stays
                // zero.
                if (column <= 0)
                {
                    anchor.SetStartColumn(column);
                }
                else
                {
                    anchor.SetStartColumn(column - 1);
                }
                if (row <= 0)
                {
                    anchor.SetStartRow(row);
                }
                else
                {
                    anchor.SetStartRow(row - 1);
                }
                total = 0.0;
                // column and row are not reset, so the size walk adds cells starting at the start
                // cell and ends on the far edge.
                double width = ((double) shapeSize.Width) / 8.5521;
                while (total < width)
                {
                    if (column >= worksheet.Columns.Length)
                    {
                        column += (int) ((width - total) / 8.38);
                        break;
                    }
                    total += worksheet.Columns[column].ColumnWidth;
                    column++;
                }
                total = 0.0;
                double height = ((double) shapeSize.Height) / 1.3415;
                while (total < height)
                {
                    if (row >= worksheet.Rows.Length)
                    {
                        row += (int) ((height - total) / 13.5);
                        break;
                    }
                    total += worksheet.Rows[row].RowHeight;
                    row++;
                }
                // Scales the overshoot by fixed factors; in the example, 1.19 * 141.8 ≈ 168.7,
                // truncated to 168.
                anchor.SetStartColumnOffset((int) (columnOffset * 141.8));
                anchor.SetStartRowOffset((int) (rowOffset * 18.5));
                // The counts point one past the last cell covered, so one is subtracted to get the
                // end indices.
                anchor.SetEndColumn(column - 1);
                anchor.SetEndRow(row - 1);
            }
        }
        // str holds the attribute read at the start, or null if the element had none.
        this.ApplyAnchorAttribute(shape, str);
        // stream is non-null only when the last stream-producing child left it unconsumed.
        shape.XmlDataStream = stream;
        // Cleared so the flag applies to this element only.
        this.enableAlternateContent = false;
    }
}
