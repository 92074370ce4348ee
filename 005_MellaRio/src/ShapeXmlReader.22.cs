/*
 * Reads spreadsheet XML for a cell-border collection and for worksheet rows and their cells into
 * the workbook model held in the shared workbook field. Each reader method expects the XmlReader
 * to be on its start element and leaves it past that element, so callers can loop over siblings.
 * ReadBorders2 calls ReadBorder once per child element. ReadRow calls ReadCells once per cell
 * element and passes a running column number between them. Style indexes found in the XML go
 * through writeXFCache, a list that maps file style positions to workbook style indexes.
 */
using System;
using System.Collections.Generic;

using System.Xml;

using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class ShapeXmlReader
{
    /// <summary>
    /// Builds a borders collection from one element. The two boolean attributes are read before the
    /// children because they only apply to a diagonal child, which may come after other sides.
    /// </summary>
    private XlsBordersCollection ReadBorders2(XmlReader reader)
    {
        XlsBordersCollection borders = null;
        bool bDiagonalUp = false;
        bool bDiagonalDown = false;

        if (reader == null) throw new ArgumentNullException(RecordTableEnumerator.b("", 8));

        if ((reader.NodeType != XmlNodeType.Element) || (reader.LocalName != RecordTableEnumerator.b("", 8)))
            throw new XmlException(RecordTableEnumerator.b("", 8) + reader.LocalName);

        borders = new XlsBordersCollection((ApplicationHost)workbook.AppImplementation, workbook, true);

        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 8)))
            bDiagonalUp = XmlConvert.ToBoolean(reader.Value);

        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 8)))
            bDiagonalDown = XmlConvert.ToBoolean(reader.Value);

        reader.MoveToElement();
        // An empty element still yields a collection with no borders set. The Read moves past the
        // self-closing tag, so the caller sees the same reader position as after the final Skip.
        if (reader.IsEmptyElement)
        {
            reader.Read();
            return borders;
        }

        reader.Read();

        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                XLSXBorderIndex index;

                BorderInfo border = ReadBorder(reader, out index);

                // A side's enum value is cast straight to BordersLineType, so both enums must keep
                // matching numeric values for every non-diagonal side.
                if (index != XLSXBorderIndex.diagonal)
                {
                    BordersLineType line = (BordersLineType)index;
                    borders.SetBorder(line, border);
                }
                else
                {
                    // The file has one diagonal element, but the collection stores up and down
                    // separately. The clone lets each copy take its own show flag without changing
                    // the other.
                    BorderInfo diagonalDown = (BorderInfo)border.Clone();
                    border.ShowDiagonalLine = bDiagonalUp;
                    diagonalDown.ShowDiagonalLine = bDiagonalDown;
                    borders.SetBorder(BordersLineType.DiagonalUp, border);
                    borders.SetBorder(BordersLineType.DiagonalDown, diagonalDown);
                }
            }
            // Skip advances past whatever ReadBorder left the reader on: the child start tag if it
            // was empty, or its end tag otherwise.
            reader.Skip();
        }

        // Moves past the collection's end tag so the caller resumes at the next sibling.
        reader.Skip();

        return borders;
    }

    /// <summary>
    /// Reads the border from reader.
    /// </summary>
    /// <param name="reader">The children of border's reader.<see cref="XmlReader"/></param>
    /// <param name="index">The side of the cell the border belongs to.</param>
    /// <returns>The border that was read.</returns>
    private BorderInfo ReadBorder(XmlReader reader, out XLSXBorderIndex index)
    {
        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 14));

        if (reader.NodeType != XmlNodeType.Element)
            throw new XmlException(RecordTableEnumerator.b("", 14) + reader.NodeType);

        if (reader.LocalName == RecordTableEnumerator.b("", 14))
        {
            index = (XLSXBorderIndex)Enum.Parse(typeof(XLSXBorderIndex), RecordTableEnumerator.b("", 14), true);
        }
        else if (reader.LocalName == RecordTableEnumerator.b("", 14))
        {
            index = (XLSXBorderIndex)Enum.Parse(typeof(XLSXBorderIndex), RecordTableEnumerator.b("", 14), true);
        }
        else
        {
            index = (XLSXBorderIndex)Enum.Parse(typeof(XLSXBorderIndex), reader.LocalName, true);
        }

        BorderInfo border = new BorderInfo();

        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 14)))
        {
            // The file's line style is parsed by name and then cast by numeric value to
            // LineStyleType, so the two enums must stay aligned.
            XLSXBorderLineStyle xlsLineStyle = (XLSXBorderLineStyle)
                Enum.Parse(typeof(XLSXBorderLineStyle), reader.Value, true);
            border.LineStyle = (LineStyleType)xlsLineStyle;
            reader.MoveToElement();
        }

        // A visible line with no color yet defaults to black. A color child read below can still
        // override it, because this default is applied first.
        if (border.LineStyle != LineStyleType.None && border.Color == ExcelColors.None)
            border.OColor.SetKnownColor(ExcelColors.Black);

        if (!reader.IsEmptyElement)
        {
            reader.Read();

            while (reader.NodeType != XmlNodeType.EndElement)
            {
                // Only the color child is read. Every other child, and any whitespace, falls
                // through to Skip.
                if (reader.NodeType == XmlNodeType.Element && reader.LocalName == RecordTableEnumerator.b("", 14))
                {
                    ReadColorInto(reader, border.OColor);
                }
                reader.Skip();
            }
        }

        return border;
    }

    /// <summary>
    /// Reads one row's attributes into its record and then its cells. It returns the row number
    /// actually used, which comes from the attribute when present and otherwise from the row passed
    /// in.
    /// </summary>
    private int ReadRow(XmlReader reader, IInternalWorksheet worksheet, List<int> writeXFCache, string cellTagName, int row)
    {
        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 12));

        if (worksheet == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 12));

        if (reader.LocalName != RecordTableEnumerator.b("", 12))
            throw new XmlException(RecordTableEnumerator.b("", 12));

        int r = 0;
        int xf_index = workbook.DefaultXFIndex;
        int height = worksheet.DefaultPrintRowHeight;
        double printHeight;
        bool bCollapsed = false;

        #region Read Attributes

        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 12)))
        {
            r = XmlConvert.ToInt32(reader.Value);
            // A row number of 0 is treated as 1, keeping r one-based. The record lookup below uses
            // r - 1, so 0 would otherwise give index -1.
            if (r == 0)
                r = 1;
            row = r;
        }
        else
            r = row;

        CellRecordList xlsRowModel = WorksheetRangeUtil.GetCellRecords(worksheet, r - 1, true);

        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 12)))
            xlsRowModel.Hidden = XmlConvert.ToBoolean(reader.Value);

        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 12)))
            bCollapsed = XmlConvert.ToBoolean(reader.Value);

        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 12)))
            xlsRowModel.HasCustomHeight = XmlConvert.ToBoolean(reader.Value);

        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 12)))
            xlsRowModel.OutlineLevel = XmlConvert.ToUInt16(reader.Value);

        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 12)))
        {
            printHeight = XmlConvert.ToDouble(reader.Value);
            // Height is capped at 409.5 points and stored in twentieths of a point. For example,
            // 15 becomes 300, and 500 is capped to 8190.
            if (printHeight > 409.5)
                printHeight = 409.5;
            height = (int)(printHeight * 20);
            xlsRowModel.IsBadFontHeight = true;
        }

        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 12)))
        {
            // A style position is used only when it is below the cache count. Otherwise the
            // workbook default style index stays.
            if (XmlConvert.ToInt32(reader.Value) < writeXFCache.Count)
                xf_index = writeXFCache[XmlConvert.ToInt32(reader.Value)];
        }

        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 12)))
            xlsRowModel.IsFormatted = XmlConvert.ToBoolean(reader.Value);

        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 12)))
            xlsRowModel.HasThickTop = XmlConvert.ToBoolean(reader.Value);

        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 12)))
            xlsRowModel.HasThickBottom = XmlConvert.ToBoolean(reader.Value);

        xlsRowModel.XFormatIndex = (ushort)xf_index;
        xlsRowModel.Height = (ushort)height;

        // A negative FirstRow means no row has been recorded yet, so the first row read sets it.
        if (worksheet.FirstRow < 0 || worksheet.FirstRow > r)
            worksheet.FirstRow = r;
        if (worksheet.LastRow < r)
            worksheet.LastRow = r;

        #endregion

        reader.MoveToElement();
        // Cells without a reference are placed in consecutive columns starting at 1. ReadCells
        // returns the column it used, so a referenced cell such as column 5 makes the next
        // unreferenced cell go to column 6.
        int column = 1;

        if (!reader.IsEmptyElement)
        {
            reader.Read();

            while (reader.NodeType != XmlNodeType.EndElement)
            {
                // Any other child, including whitespace with an empty name, is passed over by the
                // Skip below.
                if (reader.LocalName == cellTagName)
                {
                    column = ReadCells(reader, worksheet, writeXFCache, r, column);
                    column++;
                }

                reader.Skip();
            }
        }

        // The collapsed flag is read with the other attributes but applied to the row record only
        // after all cells are read.
        xlsRowModel.IsCollapsed = bCollapsed;

        return row;
    }

    /// <summary>
    /// Creates one cell from a cell element. The row and column arguments are defaults that a
    /// reference attribute overrides, and the column used is returned to ReadRow.
    /// </summary>
    private int ReadCells(XmlReader reader, IInternalWorksheet worksheet, List<int> writeXFCache, int row, int column)
    {
        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 18));

        if (worksheet == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 18));

        bool hasValue = false;
        int iRow = row;
        int iCol = column;
        int iXFIndex = workbook.DefaultXFIndex;
        // Number is the data type when no type attribute is present.
        AttributeWriter.CellDataType2 cellType = AttributeWriter.CellDataType2.Number;
        XlsCellRecordCollection cells = worksheet.CellRecords;

        #region Read Attributes

        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 18)))
            CellReferenceHelper.ParseCellReference(reader.Value, out iRow, out iCol);

        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 18)))
        {
            if (XmlConvert.ToInt32(reader.Value) < writeXFCache.Count)
                iXFIndex = writeXFCache[XmlConvert.ToInt32(reader.Value)];
        }

        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 18)))
            cellType = ParsePatternKind(reader.Value);

        #endregion

        reader.MoveToElement();

        if (!reader.IsEmptyElement)
        {
            reader.Read();

            while (reader.NodeType != XmlNodeType.EndElement)
            {
                if (reader.LocalName == RecordTableEnumerator.b("", 18))
                {
                    string inlineString = string.Empty;
                    // The string child gives a shared-string index that is stored in the cell. A
                    // non-null inline string is also recorded by cell name on the active
                    // worksheet, and the workbook is flagged as having inline strings.
                    int ssIndex = ReadCellValueIndex(reader, out inlineString);
                    SSTDictionary sst = workbook.InnerSST;
                    cells.SetSingleStringValue(iRow, iCol, iXFIndex, ssIndex);

                    if (inlineString != null)
                    {
                        string ssCellName = CellReferenceHelper.GetCellName(iCol, iRow);
                        ActiveWorksheet().InlineStrings.Add(ssCellName, inlineString);

                        if (!workbook.HasInlineStrings)
                        {
                            workbook.HasInlineStrings = true;
                        }
                    }

                    sst.RemoveDecrease(ssIndex);
                    hasValue = true;
                }

                if (reader.LocalName == RecordTableEnumerator.b("", 18))
                {
                    ReadFormulaCell(reader, worksheet, iRow, iCol, iXFIndex);
                    hasValue = true;
                }

                if (reader.LocalName == RecordTableEnumerator.b("", 18))
                {
                    bool isEmpty = reader.IsEmptyElement;
                    if (!isEmpty)
                        reader.Read();

                    // If no cell exists yet, the text becomes the cell's value. If one exists,
                    // such as a cell just created by the formula branch, the text is stored as
                    // that formula's value instead.
                    if (!WorksheetRangeUtil.CellExists(worksheet, iRow, iCol))
                        SetCellValue(cellType, reader.Value, cells, iRow, iCol, iXFIndex);
                    else
                        SetFormulaValue(worksheet, cellType, reader.Value, iRow, iCol);

                    hasValue = true;

                    // An element written with separate start and end tags but no text puts the
                    // reader straight on its end tag after the Read. That end tag is skipped here,
                    // and the loop continues so the Skip at the bottom does not also consume the
                    // next sibling.
                    if (reader.LocalName == RecordTableEnumerator.b("", 18) && reader.NodeType == XmlNodeType.EndElement)
                    {
                        reader.Skip();
                        continue;
                    }

                    // After a text node, this Skip moves onto the end tag, and the Skip at the
                    // bottom then moves past it.
                    if (!isEmpty)
                        reader.Skip();
                }

                reader.Skip();
            }
        }

        // A cell with no value child still gets a record. External worksheets get a Number value
        // from a constant string, and other sheets get a blank cell that keeps the style index.
        if (!hasValue)
        {
            if (cells.sheet is XlsExternWorksheet)
                SetCellValue(AttributeWriter.CellDataType2.Number, RecordTableEnumerator.b("", 18), cells, iRow, iCol, iXFIndex);
            else
                cells.SetBlank(iRow, iCol, iXFIndex);
        }

        return iCol;
    }
}
