/*
 * Reads one drawing-anchor element from the XML reader, consumes its child elements and builds or
 * fills in an XlsShape on the sheet. Geometry children are collected into local rectangles and
 * sizes, and shape children go to the matching helper; elements with no dedicated branch are
 * captured as raw XML streams. After the loop, ApplyAnchor sets the shape's anchor, and when a
 * positive extent was read, non-picture shapes also get a column and row anchor found by walking
 * the sheet's column widths and row heights. The instance field alternateContentEnabled is read
 * while parsing and reset at the end, so each anchor starts without it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Xml;

using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class WorksheetXmlReader
{
    private void ReadShapes(XmlReader reader, XlsWorksheetBase sheet, string id, List<string> allShapes, Dictionary<string, object> dicImages)
    {
        // The same key goes to every name lookup below; only reader, sheet and allShapes are
        // null-checked, while id and dicImages are passed on unchecked.
        int stringKey = 8;
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", stringKey));
        }
        if (sheet == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", stringKey));
        }
        if (allShapes == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", stringKey));
        }

        // Computed before the reader moves, while it is still on the anchor element itself; the
        // flag later decides how ApplyAnchor treats the bounds.
        bool anchorFlag = reader.LocalName == RecordTableEnumerator.b("", stringKey);
        string editAs = null;
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", stringKey)))
        {
            editAs = reader.Value;
        }
        // Steps off the anchor element onto its first child, so the loop below sees only the
        // children.
        reader.Read();

        Rectangle bounds = default(Rectangle);
        Rectangle prstGeom = default(Rectangle);
        XlsShape shape = null;
        MemoryStream modelStream = null;
        // The -1 values mark "not read"; the positioning block at the end runs only if location
        // was filled with a positive height or a width over 10.
        Size size = new Size(-1, -1);
        Size location = new Size(-1, -1);

        // Each branch must leave the reader past its element, or the loop would not advance;
        // non-element nodes such as whitespace are skipped.
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }

            string localName = reader.LocalName;
            if (localName == RecordTableEnumerator.b("", stringKey))
            {
                bounds = ReadShapeBounds(reader);
            }
            else if (localName == RecordTableEnumerator.b("", stringKey))
            {
                location = ReadExtentSize(reader);
            }
            else if (localName == RecordTableEnumerator.b("", stringKey))
            {
                prstGeom = ReadShapeBounds(reader);
            }
            else if (localName == RecordTableEnumerator.b("", stringKey))
            {
                size = ReadOffsetSize(reader);
            }
            else if (localName == RecordTableEnumerator.b("", stringKey))
            {
                shape = ReadPictureShape(reader, sheet, id, allShapes, dicImages);
            }
            else if (localName == RecordTableEnumerator.b("", stringKey))
            {
                reader.Skip();
            }
            else if (localName == RecordTableEnumerator.b("", stringKey))
            {
                // This overload may set modelStream through the ref argument, and that stream ends
                // up on the shape at the end.
                shape = ReadShape(reader, sheet, id, allShapes, ref modelStream);
                if (alternateContentEnabled)
                {
                    shape.EnableAlternateContent = alternateContentEnabled;
                }
            }
            else if (localName == RecordTableEnumerator.b("", stringKey))
            {
                // If no shape has been read yet, an empty placeholder is created and registered so
                // the captured XML has an owner; repeated elements of this kind accumulate in the
                // list.
                Stream xmlStream = CaptureNodeToStream(reader);
                if (shape == null)
                {
                    shape = new XlsShape(sheet.AppImplementation, sheet.InnerShapes);
                    sheet.InnerShapes.AddShape(shape);
                }
                if (shape.ear == null)
                {
                    shape.ear = new List<Stream>();
                }
                shape.ear.Add(xmlStream);
            }
            else if (localName == RecordTableEnumerator.b("", stringKey))
            {
                modelStream = CaptureNodeToStream(reader);
                if (shape == null)
                {
                    shape = new XlsShape(sheet.AppImplementation, sheet.InnerShapes);
                    sheet.InnerShapes.AddShape(shape);
                }
            }
            else if (localName == RecordTableEnumerator.b("", stringKey))
            {
                modelStream = CaptureNodeToStream(reader);
                // If the chart parses, the raw stream is dropped; otherwise an empty shape is
                // added and the raw XML is kept for XmlDataStream.
                shape = ReadChartShape(modelStream, sheet, id);
                if (shape != null)
                {
                    modelStream = null;
                }
                else
                {
                    shape = new XlsShape(sheet.AppImplementation, sheet.InnerShapes);
                    sheet.InnerShapes.AddShape(shape);
                }
            }
            else
            {
                // Any unrecognised element is tried as a shape from its captured XML, with the
                // same fallback as the chart branch.
                modelStream = CaptureNodeToStream(reader);
                shape = ReadShape(modelStream, sheet, id, allShapes, dicImages);
                if (shape != null)
                {
                    modelStream = null;
                }
                else
                {
                    shape = new XlsShape(sheet.AppImplementation, sheet.InnerShapes);
                    sheet.InnerShapes.AddShape(shape);
                }
            }
        }
        // Consumes the anchor's end element so the caller continues with the next sibling.
        reader.Read();

        if (shape != null)
        {
            ApplyAnchor(shape, bounds, prstGeom, size, anchorFlag);
        }

        if (location.Height > 0 || location.Width > 10)
        {
            // Pictures take the read values directly as position and size, with no cell mapping.
            if (shape is MellaRio.ExcelPicture)
            {
                shape.Left = location.Width;
                shape.Top = location.Height;
                shape.Width = size.Width;
                shape.Height = size.Height;
            }
            else
            {
                // The cast throws InvalidCastException if the sheet is not a MellaRio.Worksheet.
                MellaRio.Worksheet excelSheet = (MellaRio.Worksheet)sheet;
                int columnWidthIndex = 0;
                int rowHeightIndex = 0;

                double cellsWidth = location.Width / 8.5521;
                double currCells = 0d;
                // Adds whole column widths until the target is reached; for example, with widths
                // 10 and 10 and a target of 15, the loop stops at index 2 with a total of 20.
                while (currCells < cellsWidth)
                {
                    if (columnWidthIndex >= excelSheet.Columns.Length)
                    {
                        // Once the sheet's column array runs out, the remaining width is turned
                        // into an estimated count of further columns at a fixed width.
                        columnWidthIndex += (int)((cellsWidth - currCells) / 8.38);
                        break;
                    }
                    currCells += excelSheet.Columns[columnWidthIndex].ColumnWidth;
                    columnWidthIndex++;
                }
                // How far the last counted column overshoots the target; in the example above, 20
                // - 15 = 5.
                double columnOffset = currCells - cellsWidth;

                currCells = 0d;
                double cellsHeight = location.Height / 1.3415;
                while (currCells < cellsHeight)
                {
                    if (rowHeightIndex >= excelSheet.Rows.Length)
                    {
                        rowHeightIndex += (int)((cellsHeight - currCells) / 13.5);
                        break;
                    }
                    currCells += excelSheet.Rows[rowHeightIndex].RowHeight;
                    rowHeightIndex++;
                }
                double rowOffset = currCells - cellsHeight;

                ClientAnchorRecord spAnchor = shape.ClientAnchor;
                // The walk's index has already moved past the last counted entry, so one is
                // subtracted, but never below zero.
                if (columnWidthIndex > 0)
                {
                    spAnchor.SetRightColumn(columnWidthIndex - 1);
                }
                else
                {
                    spAnchor.SetRightColumn(columnWidthIndex);
                }
                if (rowHeightIndex > 0)
                {
                    spAnchor.SetLeftColumn(rowHeightIndex - 1);
                }
                else
                {
                    spAnchor.SetLeftColumn(rowHeightIndex);
                }

                // The end walk continues from the start indices instead of zero, so the size is
                // counted from the start cell onward.
                currCells = 0d;
                double endCellsWidth = size.Width / 8.5521;
                while (currCells < endCellsWidth)
                {
                    if (columnWidthIndex >= excelSheet.Columns.Length)
                    {
                        columnWidthIndex += (int)((endCellsWidth - currCells) / 8.38);
                        break;
                    }
                    currCells += excelSheet.Columns[columnWidthIndex].ColumnWidth;
                    columnWidthIndex++;
                }

                currCells = 0d;
                double endCellsHeight = size.Height / 1.3415;
                while (currCells < endCellsHeight)
                {
                    if (rowHeightIndex >= excelSheet.Rows.Length)
                    {
                        rowHeightIndex += (int)((endCellsHeight - currCells) / 13.5);
                        break;
                    }
                    currCells += excelSheet.Rows[rowHeightIndex].RowHeight;
                    rowHeightIndex++;
                }

                // Both overshoots are scaled by fixed factors and truncated to int; the end values
                // get the same minus-one step as the start values.
                spAnchor.SetRightOffset((int)(columnOffset * 141.8));
                spAnchor.SetLeftOffset((int)(rowOffset * 18.5));
                spAnchor.SetBottomRow(columnWidthIndex - 1);
                spAnchor.SetTopRow(rowHeightIndex - 1);
            }
        }

        ApplyEditAs(shape, editAs);
        // Null whenever a helper turned the captured XML into a shape, so raw XML is kept only for
        // content that was not parsed.
        shape.XmlDataStream = modelStream;
        alternateContentEnabled = false;
    }
}
