/*
 * Reads worksheet XML through an XmlReader into the workbook model: sets of borders for styles,
 * and rows with their cells for a sheet. ReadBorders walks a border element's children and passes
 * each one to ReadBorder, which builds one XlsBorder and reports which edge it belongs to. ReadRow
 * applies the row attributes to the row record, widens the sheet's first and last row, and calls
 * ReadCell for each cell child. It threads a running column number through, so a cell without an
 * explicit position follows the one before it. ReadBorder, ReadRow and ReadCell stop on their own
 * element's start or end tag and leave the caller's Skip to move past it, while ReadBorders moves
 * past its own element.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class WorksheetXmlParser
{
    /// <summary>
    /// Checks that the reader sits on the expected start element, then builds a collection from the
    /// workbook's AppImplementation and workbook. Returns it empty for an empty element, and
    /// otherwise fills it from the child edge elements.
    /// </summary>
    private XlsBordersCollection ReadBorders(XmlReader reader)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(FilePassRecord.b("", 19));
        }
        if (reader.NodeType != XmlNodeType.Element)
        {
            throw new XmlException(FilePassRecord.b("", 19) + reader.LocalName);
        }
        if (reader.LocalName != FilePassRecord.b("", 19))
        {
            throw new XmlException(FilePassRecord.b("", 19) + reader.LocalName);
        }

        XlsBordersCollection borders = new XlsBordersCollection((ParentContainer)workbook.AppImplementation, workbook, true);
        // Both diagonal flags default to false when their attributes are absent, and are used only
        // if a diagonal child appears.
        bool diagonalUp = false;
        bool diagonalDown = false;
        if (reader.MoveToAttribute(FilePassRecord.b("", 19)))
        {
            diagonalUp = XmlConvert.ToBoolean(reader.Value);
        }
        if (reader.MoveToAttribute(FilePassRecord.b("", 19)))
        {
            diagonalDown = XmlConvert.ToBoolean(reader.Value);
        }
        // Returns from the attributes to the element so that IsEmptyElement and Read work on the
        // element itself.
        reader.MoveToElement();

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
                // Children with either of these two names carry no edge and are consumed here
                // without being parsed; the continue skips the shared Skip below because the
                // reader is already past them.
                if (reader.LocalName == FilePassRecord.b("", 19) || reader.LocalName == FilePassRecord.b("", 19))
                {
                    if (!reader.IsEmptyElement)
                    {
                        reader.Read();
                        while (reader.NodeType != XmlNodeType.EndElement)
                        {
                            reader.Read();
                        }
                    }
                    reader.Read();
                    continue;
                }

                XLSXBorderIndex borderIndex;
                XlsBorder border = ReadBorder(reader, out borderIndex);
                // A single diagonal element serves both directions. It is cloned so that the up
                // and down entries are separate objects, each given its own flag through the same
                // setter before both are passed to edq.
                if (borderIndex == XLSXBorderIndex.diagonal)
                {
                    XlsBorder downBorder = (XlsBorder)border.Clone();
                    border.__n5feceb66ffc86f38d952786c(diagonalUp);
                    downBorder.__n5feceb66ffc86f38d952786c(diagonalDown);
                    borders.edq(BordersLineType.DiagonalUp, border);
                    borders.edq(BordersLineType.DiagonalDown, downBorder);
                }
                else
                {
                    // This cast relies on the edge values of XLSXBorderIndex matching the
                    // BordersLineType values for every edge except diagonal.
                    BordersLineType lineType = (BordersLineType)borderIndex;
                    borders.edq(lineType, border);
                }
            }
            // ReadBorder leaves the reader on the child's start or end tag, so Skip moves on to
            // the next sibling.
            reader.Skip();
        }
        // Moves past the closing tag, so the caller continues after the whole element.
        reader.Skip();
        return borders;
    }

    private XlsBorder ReadBorder(XmlReader reader, out XLSXBorderIndex borderIndex)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(FilePassRecord.b("", 14));
        }
        if (reader.NodeType != XmlNodeType.Element)
        {
            throw new XmlException(FilePassRecord.b("", 14) + reader.NodeType);
        }

        // The element's local name chooses the edge, matched case-insensitively; a name that is
        // not an XLSXBorderIndex member makes Enum.Parse throw ArgumentException.
        borderIndex = (XLSXBorderIndex)Enum.Parse(typeof(XLSXBorderIndex), reader.LocalName, true);
        XlsBorder border = new XlsBorder();
        if (reader.MoveToAttribute(FilePassRecord.b("", 14)))
        {
            // The style text is parsed case-insensitively into XLSXBorderLineStyle and then cast
            // to LineStyleType, so the two enums must share numeric values.
            XLSXBorderLineStyle lineStyle = (XLSXBorderLineStyle)Enum.Parse(typeof(XLSXBorderLineStyle), reader.Value, true);
            border.__n5feceb66ffc86f38d952786c((LineStyleType)lineStyle);
            reader.MoveToElement();
        }

        // When the line style is nonzero and no colour is set, ExcelColors.Black is supplied.
        // Child colour elements are read afterwards into the same object, so this default comes
        // first.
        if ((int)border.__n4b227777d4dd1fc61c6f884f() != 0 && border.__nd4735e3a265e16eee03f5971() == ExcelColors.None)
        {
            border.__ne7f6c011776e8db7cd330b54().xe(ExcelColors.Black);
        }

        // An empty element returns without advancing, on its start tag; the caller's Skip moves
        // past it.
        if (reader.IsEmptyElement)
        {
            return border;
        }

        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            // Only the child with this name is read, into the border's colour object; all other
            // children are skipped.
            if (reader.NodeType == XmlNodeType.Element && reader.LocalName == FilePassRecord.b("", 14))
            {
                ReadColorAttributes(reader, border.__ne7f6c011776e8db7cd330b54());
            }
            reader.Skip();
        }
        return border;
    }

    /// <summary>
    /// Returns the row number to use as rowIndex: the row attribute when present, otherwise the
    /// rowIndex passed in, unchanged.
    /// </summary>
    private int ReadRow(XmlReader reader, IInternalWorksheet sheet, List<int> styleIndexes, string cellTagName, int rowIndex)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(FilePassRecord.b("", 10));
        }
        if (sheet == null)
        {
            throw new ArgumentNullException(FilePassRecord.b("", 10));
        }
        if (reader.LocalName != FilePassRecord.b("", 10))
        {
            throw new XmlException(FilePassRecord.b("", 10));
        }

        int row = 0;
        // Style and height start from the workbook's default XF and the sheet's
        // DefaultPrintRowHeight, and are written to the row record only at the end.
        int xfIndex = workbook.DefaultXFIndex;
        int height = sheet.DefaultPrintRowHeight;
        bool deferredFlag = false;

        if (reader.MoveToAttribute(FilePassRecord.b("", 10)))
        {
            row = XmlConvert.ToInt32(reader.Value);
            // A row attribute of zero is treated as row 1, so row - 1 below never becomes
            // negative.
            if (row == 0)
            {
                row = 1;
            }
            rowIndex = row;
        }
        else
        {
            row = rowIndex;
        }

        // Row numbers in the XML start at 1, while GetCellRecord takes a zero-based index.
        CellFormat2 rowFormat = WorksheetBounds.GetCellRecord(sheet, row - 1, true);
        if (reader.MoveToAttribute(FilePassRecord.b("", 10)))
        {
            rowFormat.enw(XmlConvert.ToBoolean(reader.Value));
        }
        if (reader.MoveToAttribute(FilePassRecord.b("", 10)))
        {
            deferredFlag = XmlConvert.ToBoolean(reader.Value);
        }
        else
        {
            // The flag is reset to false when the attribute is absent, and is applied only after
            // all cells have been read.
            deferredFlag = false;
        }
        if (reader.MoveToAttribute(FilePassRecord.b("", 10)))
        {
            rowFormat.enk(XmlConvert.ToBoolean(reader.Value));
        }
        if (reader.MoveToAttribute(FilePassRecord.b("", 10)))
        {
            rowFormat.__n5feceb66ffc86f38d952786c(XmlConvert.ToUInt16(reader.Value));
        }
        if (reader.MoveToAttribute(FilePassRecord.b("", 10)))
        {
            double rowHeight = XmlConvert.ToDouble(reader.Value);
            // Heights are capped at 409.5 points and stored in twentieths of a point, truncated:
            // 15 becomes 300, 12.75 becomes 255, and anything above the cap becomes 8190.
            if (rowHeight > 409.5)
            {
                rowHeight = 409.5;
            }
            height = (int)(rowHeight * 20d);
            rowFormat.__nef2d127de37b942baad06145(true);
        }
        if (reader.MoveToAttribute(FilePassRecord.b("", 10)))
        {
            // The attribute indexes styleIndexes, which maps it to the workbook XF index; an index
            // out of range throws ArgumentOutOfRangeException.
            xfIndex = styleIndexes[XmlConvert.ToInt32(reader.Value)];
        }
        if (reader.MoveToAttribute(FilePassRecord.b("", 10)))
        {
            rowFormat.enq(XmlConvert.ToBoolean(reader.Value));
        }
        if (reader.MoveToAttribute(FilePassRecord.b("", 10)))
        {
            rowFormat.enz(XmlConvert.ToBoolean(reader.Value));
        }
        if (reader.MoveToAttribute(FilePassRecord.b("", 10)))
        {
            rowFormat.ent(XmlConvert.ToBoolean(reader.Value));
        }

        rowFormat.__n6b86b273ff34fce19d6b804e((ushort)xfIndex);
        rowFormat.enp((ushort)height);

        // A negative FirstRow is read as not yet set, so the first row read always claims it.
        if (sheet.FirstRow < 0 || sheet.FirstRow > row)
        {
            sheet.FirstRow = row;
        }
        if (sheet.LastRow < row)
        {
            sheet.LastRow = row;
        }

        reader.MoveToElement();
        // Column numbering restarts at 1 for each row. ReadCell returns the column it actually
        // used, and the increment makes the next implicit cell follow it: a cell placed at column
        // 5 means a following cell without a reference lands in column 6.
        int column = 1;
        if (!reader.IsEmptyElement)
        {
            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                if (reader.LocalName == cellTagName)
                {
                    column = ReadCell(reader, sheet, styleIndexes, row, column);
                    column++;
                }
                reader.Skip();
            }
        }

        rowFormat.eny(deferredFlag);
        return rowIndex;
    }

    /// <summary>
    /// Returns the column the cell ended up in, which differs from columnIndex when the cell
    /// carries its own reference.
    /// </summary>
    private int ReadCell(XmlReader reader, IInternalWorksheet sheet, List<int> styleIndexes, int rowIndex, int columnIndex)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(FilePassRecord.b("", 10));
        }
        if (sheet == null)
        {
            throw new ArgumentNullException(FilePassRecord.b("", 10));
        }

        bool hasValue = false;
        int row = rowIndex;
        int column = columnIndex;
        int xfIndex = workbook.DefaultXFIndex;
        // Without a type attribute the cell type stays n.
        CellTypes.CellType cellType = CellTypes.CellType.n;
        XlsCellRecordCollection records = sheet.CellRecords;

        if (reader.MoveToAttribute(FilePassRecord.b("", 10)))
        {
            // The reference attribute is split by kkw into row and column and replaces the
            // positions passed in.
            CellIndexHelper.kkw(reader.Value, out row, out column);
        }
        if (reader.MoveToAttribute(FilePassRecord.b("", 10)))
        {
            xfIndex = styleIndexes[XmlConvert.ToInt32(reader.Value)];
        }
        if (reader.MoveToAttribute(FilePassRecord.b("", 10)))
        {
            cellType = ParseCellType(reader.Value);
        }
        reader.MoveToElement();

        if (!reader.IsEmptyElement)
        {
            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                if (reader.LocalName == FilePassRecord.b("", 10))
                {
                    string inlineText;
                    // The string index is stored in the cell first. Inline text is also recorded
                    // under the cell name from kku and the workbook is marked as having inline
                    // strings, and RemoveDecrease is then called on the SST with the same index.
                    int stringIndex = ReadStringIndex(reader, out inlineText);
                    SSTDictionary sst = workbook.InnerSST;
                    records.SetSingleStringValue(row, column, xfIndex, stringIndex);
                    if (inlineText != null)
                    {
                        string cellName = CellIndexHelper.kku(column, row);
                        adut().InlineStrings.Add(cellName, inlineText);
                        if (!workbook.HasInlineStrings)
                        {
                            workbook.HasInlineStrings = true;
                        }
                    }
                    sst.RemoveDecrease(stringIndex);
                    hasValue = true;
                }
                if (reader.LocalName == FilePassRecord.b("", 10))
                {
                    ReadCell(reader, sheet, row, column, xfIndex);
                    hasValue = true;
                }
                if (reader.LocalName == FilePassRecord.b("", 10))
                {
                    bool isEmpty = reader.IsEmptyElement;
                    if (!isEmpty)
                    {
                        // On a non-empty value element, Read moves onto its text node so that
                        // reader.Value is the cell text; the inner Skip then leaves that node.
                        reader.Read();
                    }
                    // When a cell already exists at this position, the text goes to
                    // SetFormulaValue; otherwise SetCellValue creates the cell with the parsed
                    // type and style.
                    if (WorksheetBounds.HasCell(sheet, row, column))
                    {
                        SetFormulaValue(sheet, cellType, reader.Value, row, column);
                    }
                    else
                    {
                        SetCellValue(cellType, reader.Value, records, row, column, xfIndex);
                    }
                    hasValue = true;
                    if (!isEmpty)
                    {
                        reader.Skip();
                    }
                }
                reader.Skip();
            }
        }

        // A cell element with none of the three recognised children still occupies its position.
        // Extern worksheets get an n-typed value, and every other sheet gets a blank cell carrying
        // the style.
        if (!hasValue)
        {
            if (records.sheet is XlsExternWorksheet)
            {
                SetCellValue(CellTypes.CellType.n, FilePassRecord.b("", 10), records, row, column, xfIndex);
            }
            else
            {
                records.SetBlank(row, column, xfIndex);
            }
        }
        return column;
    }

    /// <summary>
    /// Maps the type attribute's text to a CellTypes.CellType through a lookup table built on the
    /// first call and cached in LookupTables.baiu. A null or unknown value throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    private static CellTypes.CellType ParseCellType(string value)
    {
        string key = value;
        int position;
        if (key != null)
        {
            if (LookupTables.baiu == null)
            {
                Dictionary<string, int> table = new Dictionary<string, int>(6);
                table.Add(FilePassRecord.b("", 8), 0);
                table.Add(FilePassRecord.b("", 8), 1);
                table.Add(FilePassRecord.b("", 8), 2);
                table.Add(FilePassRecord.b("", 8), 3);
                table.Add(FilePassRecord.b("", 8), 4);
                table.Add(FilePassRecord.b("", 8), 5);
                LookupTables.baiu = table;
            }
            if (LookupTables.baiu.TryGetValue(key, out position))
            {
                // Each key in the table maps to one of positions 0 to 5, and this switch turns
                // that position into the matching cell type.
                switch (position)
                {
                    case 0:
                        return CellTypes.CellType.b;
                    case 1:
                        return CellTypes.CellType.e;
                    case 2:
                        return CellTypes.CellType.inlineStr;
                    case 3:
                        return CellTypes.CellType.n;
                    case 4:
                        return CellTypes.CellType.s;
                    case 5:
                        return CellTypes.CellType.str;
                }
            }
        }
        throw new ArgumentOutOfRangeException();
    }
}
