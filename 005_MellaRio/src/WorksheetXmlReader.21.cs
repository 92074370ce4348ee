/*
 * Reads worksheet XML with a forward-only XmlReader and turns it into spreadsheet objects. A
 * borders element becomes an XlsBordersCollection holding one Border2 per child element. A row
 * element becomes row formatting plus cell records in the sheet's CellRecords. ReadRow passes each
 * child named cellTag to ReadCells, and the column it returns sets the default position of the
 * next cell. Each loop advances children with Skip and stops at the parent's EndElement, so a
 * child reader has to leave the reader on its own element or that element's end tag.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class WorksheetXmlReader
{
    private XlsBordersCollection ReadBorders(XmlReader reader)
    {
        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 18));
        if (reader.NodeType != XmlNodeType.Element)
            throw new XmlException(RecordTableEnumerator.b("", 18) + reader.LocalName);
        if (reader.LocalName != RecordTableEnumerator.b("", 18))
            throw new XmlException(RecordTableEnumerator.b("", 18) + reader.LocalName);

        XlsBordersCollection fmt = new XlsBordersCollection(this.asmd.AppImplementation, this.asmd, true);
        bool fmtOutline = false;
        bool fmtStart = false;
        // Both flags are read before the children because they apply to a diagonal child that
        // comes later; a missing attribute leaves its flag false.
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 18)))
            fmtOutline = XmlConvert.ToBoolean(reader.Value);
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 18)))
            fmtStart = XmlConvert.ToBoolean(reader.Value);

        // Read moves past the self-closing tag, so the caller resumes at the next sibling and gets
        // a collection with no entries added.
        if (reader.IsEmptyElement)
        {
            reader.Read();
            return fmt;
        }

        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                XLSXBorderIndex type;
                // ReadBorder leaves the reader on the empty child or on the child's EndElement,
                // and the Skip below moves past it in both cases.
                Border2 style = ReadBorder(reader, out type);
                if (type != XLSXBorderIndex.diagonal)
                {
                    // The cast works by underlying numeric value, so each non-diagonal
                    // XLSXBorderIndex lands on the BordersLineType with the same number.
                    BordersLineType key = (BordersLineType)type;
                    fmt.eoj(key, style);
                }
                else
                {
                    // One diagonal child produces two entries: the original gets the first parent
                    // flag and is stored as DiagonalUp, and the clone gets the second flag and is
                    // stored as DiagonalDown.
                    Border2 styleStart = (Border2)style.Clone();
                    style.__n5feceb66ffc86f38d952786c(fmtOutline);
                    styleStart.__n5feceb66ffc86f38d952786c(fmtStart);
                    fmt.eoj(BordersLineType.DiagonalUp, style);
                    fmt.eoj(BordersLineType.DiagonalDown, styleStart);
                }
            }
            reader.Skip();
        }
        // The reader now sits on the parent's EndElement, and this Skip moves past it.
        reader.Skip();
        return fmt;
    }

    private Border2 ReadBorder(XmlReader reader, out XLSXBorderIndex borderIndex)
    {
        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 2));
        if (reader.NodeType != XmlNodeType.Element)
            throw new XmlException(RecordTableEnumerator.b("", 2) + reader.NodeType);

        // Two specific element names map to fixed enum names; any other local name is parsed as
        // the enum name itself, ignoring case, and Enum.Parse throws ArgumentException on an
        // unknown name.
        if (reader.LocalName == RecordTableEnumerator.b("", 2))
            borderIndex = (XLSXBorderIndex)Enum.Parse(typeof(XLSXBorderIndex), RecordTableEnumerator.b("", 2), true);
        else if (reader.LocalName == RecordTableEnumerator.b("", 2))
            borderIndex = (XLSXBorderIndex)Enum.Parse(typeof(XLSXBorderIndex), RecordTableEnumerator.b("", 2), true);
        else
            borderIndex = (XLSXBorderIndex)Enum.Parse(typeof(XLSXBorderIndex), reader.LocalName, true);

        Border2 style = new Border2();
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 2)))
        {
            // The attribute text is parsed case-insensitively into XLSXBorderLineStyle, then cast
            // to LineStyleType by numeric value. MoveToElement puts the reader back on the element
            // so that IsEmptyElement and Read act on it.
            XLSXBorderLineStyle lineStyle = (XLSXBorderLineStyle)Enum.Parse(typeof(XLSXBorderLineStyle), reader.Value, true);
            style.__n5feceb66ffc86f38d952786c((LineStyleType)lineStyle);
            reader.MoveToElement();
        }

        // When the LineStyleType value is not None but the ExcelColors value is still None,
        // ExcelColors.Black is passed to ajp.
        if (style.__n4b227777d4dd1fc61c6f884f() != LineStyleType.None && style.__nd4735e3a265e16eee03f5971() == ExcelColors.None)
            style.__ne7f6c011776e8db7cd330b54().ajp(ExcelColors.Black);

        // An empty element returns with the reader still on it, and ReadBorders' Skip then moves
        // past it.
        if (reader.IsEmptyElement)
            return style;

        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            // Only children with this one name are read into the color object; every child, read
            // or not, is passed over by the Skip.
            if (reader.NodeType == XmlNodeType.Element && reader.LocalName == RecordTableEnumerator.b("", 2))
                this.ReadThemeColor(reader, style.__ne7f6c011776e8db7cd330b54());
            reader.Skip();
        }
        return style;
    }

    private int ReadRow(XmlReader reader, IInternalWorksheet sheet, List<int> styleIndexes, string cellTag, int rowIndex)
    {
        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 13));
        if (sheet == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 13));
        if (reader.LocalName != RecordTableEnumerator.b("", 13))
            throw new XmlException(RecordTableEnumerator.b("", 13));

        int row = 0;
        int xfIndex = this.asmd.DefaultXFIndex;
        int height = sheet.DefaultPrintRowHeight;
        bool isCustomHeight = false;

        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 13)))
        {
            row = XmlConvert.ToInt32(reader.Value);
            // Row numbers are 1-based, and an attribute value of 0 is treated as 1. The returned
            // rowIndex takes the attribute value when present and otherwise stays as passed.
            if (row == 0)
                row = 1;
            rowIndex = row;
        }
        else
        {
            row = rowIndex;
        }

        // The zero-based index is passed, so a row attribute of "5" gives 4 here.
        BiffRecordReader format = RowFactory.njv(sheet, row - 1, true);

        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 13)))
            format.IsHidden(XmlConvert.ToBoolean(reader.Value));

        // The custom-height flag is kept in a local and applied only after the cells have been
        // read.
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 13)))
            isCustomHeight = XmlConvert.ToBoolean(reader.Value);
        else
            isCustomHeight = false;

        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 13)))
            format.IsLocked(XmlConvert.ToBoolean(reader.Value));

        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 13)))
            format.__n5feceb66ffc86f38d952786c(XmlConvert.ToUInt16(reader.Value));

        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 13)))
        {
            // The height is capped at 409.5 points and stored in twentieths, truncated: 15 gives
            // 300, and 500 is capped to give 8190.
            double dHeight = XmlConvert.ToDouble(reader.Value);
            if (dHeight > 409.5)
                dHeight = 409.5;
            height = (int)(dHeight * 20d);
            format.__nef2d127de37b942baad06145(true);
        }

        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 13)))
        {
            // The attribute indexes styleIndexes; an index at or beyond Count keeps
            // DefaultXFIndex.
            if (styleIndexes.Count > XmlConvert.ToInt32(reader.Value))
                xfIndex = styleIndexes[XmlConvert.ToInt32(reader.Value)];
        }

        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 13)))
            format.IsMerged(XmlConvert.ToBoolean(reader.Value));

        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 13)))
            format.IsExtended(XmlConvert.ToBoolean(reader.Value));

        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 13)))
            format.IsDirty(XmlConvert.ToBoolean(reader.Value));

        // With no height attribute, sheet.DefaultPrintRowHeight is written unchanged.
        format.RecordKind((ushort)xfIndex);
        format.RecordSize((ushort)height);

        // A negative FirstRow means no row has been recorded yet, so the first row read sets it.
        if (sheet.FirstRow < 0 || sheet.FirstRow > row)
            sheet.FirstRow = row;
        if (sheet.LastRow < row)
            sheet.LastRow = row;

        // The reader may still be on an attribute, so it returns to the element before
        // IsEmptyElement is tested.
        reader.MoveToElement();
        // ReadCells returns the column it used, and the increment gives the default for the next
        // cell. Cells without addresses land in columns 1, 2 and 3; a cell addressed to column 5
        // makes the next unaddressed cell column 6.
        int column = 1;
        if (!reader.IsEmptyElement)
        {
            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                if (reader.LocalName == cellTag)
                {
                    column = this.ReadCells(reader, sheet, styleIndexes, row, column);
                    column++;
                }
                reader.Skip();
            }
        }

        format.IsShared(isCustomHeight);
        return rowIndex;
    }

    private int ReadCells(XmlReader reader, IInternalWorksheet sheet, List<int> styleIndexes, int rowIndex, int columnIndex)
    {
        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 1));
        if (sheet == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 1));

        bool hasValue = false;
        int row = rowIndex;
        int column = columnIndex;
        int style = this.asmd.DefaultXFIndex;
        AttributePairWriter.CellType type = AttributePairWriter.CellType.Number;
        XlsCellRecordCollection cellRecords = sheet.CellRecords;

        // When this attribute is present, AddressHelper.kr overwrites both row and column,
        // replacing the position passed in.
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 1)))
            AddressHelper.kr(reader.Value, out row, out column);

        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 1)))
        {
            if (styleIndexes.Count > XmlConvert.ToInt32(reader.Value))
                style = styleIndexes[XmlConvert.ToInt32(reader.Value)];
        }

        // When this attribute is absent, the cell type stays Number.
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 1)))
            type = this.ParseCellKind(reader.Value);

        reader.MoveToElement();

        if (!reader.IsEmptyElement)
        {
            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                if (reader.LocalName == RecordTableEnumerator.b("", 1))
                {
                    string inl = string.Empty;
                    // The cell stores the returned SST index, and non-null inline text is also
                    // kept in the active sheet's InlineStrings under the key built from column and
                    // row.
                    int sstId = this.ReadIndexedSstItem(reader, out inl);
                    SSTDictionary sst = this.asmd.InnerSST;
                    cellRecords.SetSingleStringValue(row, column, style, sstId);
                    if (inl != null)
                    {
                        string key = AddressHelper.kp(column, row);
                        this.ActiveSheet().InlineStrings.Add(key, inl);
                        if (!this.asmd.HasInlineStrings)
                            this.asmd.HasInlineStrings = true;
                    }
                    sst.RemoveDecrease(sstId);
                    hasValue = true;
                }

                if (reader.LocalName == RecordTableEnumerator.b("", 1))
                {
                    this.ReadFormulaCell(reader, sheet, row, column, style);
                    hasValue = true;
                }

                if (reader.LocalName == RecordTableEnumerator.b("", 1))
                {
                    // For a non-empty element, Read moves onto its content so reader.Value gives
                    // the text; an empty element's Value is the empty string.
                    bool isEmpty = reader.IsEmptyElement;
                    if (!isEmpty)
                        reader.Read();

                    // When RowFactory.njv returns true for this cell, the text goes to
                    // SetFormulaValue; otherwise it is stored according to the type attribute.
                    if (RowFactory.njv(sheet, row, column))
                        this.SetFormulaValue(sheet, type, reader.Value, row, column);
                    else
                        this.SetCellValueByType(type, reader.Value, cellRecords, row, column, style);
                    hasValue = true;

                    // The reader is either on this element's EndElement (empty content), on the
                    // empty element, or on a text node; the text case needs two Skips, one past
                    // the text and one past the end tag.
                    if (reader.LocalName == RecordTableEnumerator.b("", 1) && reader.NodeType == XmlNodeType.EndElement)
                    {
                        reader.Skip();
                    }
                    else if (isEmpty)
                    {
                        reader.Skip();
                    }
                    else
                    {
                        reader.Skip();
                        reader.Skip();
                    }
                }
                else
                {
                    // Children handled by the first two branches also end up here, so their Skip
                    // happens in this else.
                    reader.Skip();
                }
            }
        }

        if (!hasValue)
        {
            // A cell with no value child gets a Number value from a fixed string on an
            // XlsExternWorksheet and a styled blank cell on any other sheet.
            if (cellRecords.sheet is XlsExternWorksheet)
                this.SetCellValueByType(AttributePairWriter.CellType.Number, RecordTableEnumerator.b("", 1), cellRecords, row, column, style);
            else
                cellRecords.SetBlank(row, column, style);
        }

        // The column actually used is returned, whether it came from the address attribute or was
        // passed in, so ReadRow continues after it.
        return column;
    }
}
