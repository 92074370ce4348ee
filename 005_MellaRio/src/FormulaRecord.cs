/*
 * Decodes a 14-byte structured table reference held in a shared byte buffer, either into an area
 * reference token over the resolved table's rows and columns or into formula text. ReadRecord and
 * Tokenize read the same fields: an extern-sheet reference at offset 2, a flag word at 4, a table
 * id at 6 and relative first and last column indexes at 10 and 12. They resolve these through the
 * workbook's extern sheets and the sheet's table list. GetRangeInWorkbook and GetDependFmls pass
 * the call on to the token ReadRecord returns, so each call decodes the bytes again.
 */
using System;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal class FormulaRecord : ByteSegment
{
    /// <summary>
    /// The length passed to the base is fixed at 14 bytes, which ends with the two-byte field read
    /// at offset 12.
    /// </summary>
    public FormulaRecord(byte[] data, int offset)
        : base(data, offset, 14) { }

    /// <summary>
    /// Always returns null, so callers get no binding scope from this record.
    /// </summary>
    public override BindingScope ReadValue(ParseContext ws)
    {
        return null;
    }

    public override Cell ReadRecord(ParseContext ws)
    {
        byte[] data = Buffer();
        int offset = Offset();
        WorkbookContext2 externBook = ws.GetWorkbook();
        // All reads are relative to Offset(); bytes 0 and 1 of the record are not read here.
        ushort expRef = BitConverter.ToUInt16(data, offset + 2);
        int bookIndex = externBook.GetExternSheets().GetBookIndexInRef(expRef);
        int sheetNumber = externBook.GetExternSheets().GetSheetIndexInRef(expRef);

        // A reference to another workbook, or a sheet index outside 0 to Count-1, becomes a
        // reference error before GetSheet is called.
        if (bookIndex != externBook.GetInternalBookIndex() || sheetNumber < 0 || sheetNumber >= externBook.Count)
        {
            return ErrorToken.ReferenceError;
        }

        ushort index = BitConverter.ToUInt16(data, offset + 4);
        int tableId = BitConverter.ToInt32(data, offset + 6);
        RecordGroup sheet = externBook.GetSheet(sheetNumber).GetTables().GetById(tableId);
        // A table id with no matching table, or either of bits 4 and 5 of the flag word's high
        // byte set, also yields a reference error.
        if (sheet == null || (data[offset + 5] & 0x30) != 0)
        {
            return ErrorToken.ReferenceError;
        }

        int col1Flag = BitConverter.ToUInt16(data, offset + 10);
        int col2Flag = BitConverter.ToUInt16(data, offset + 12);
        // The stored first column must index an existing table column.
        if (col1Flag >= sheet.GetColumns().Count)
        {
            return ErrorToken.ReferenceError;
        }

        // Stored columns are relative to the table; adding its first column makes them sheet
        // columns, e.g. table first column 3 and stored 2 give column 5.
        col1Flag = sheet.GetFirstColumn() + col1Flag;
        col2Flag = sheet.GetFirstColumn() + col2Flag;
        int row1Flag = sheet.GetFirstRow();
        int row2Flag = sheet.GetLastRow();
        // The low two bits select column scope and bits 2 to 6 the row selector; e.g. flag word
        // 0x21 gives refFlag 1 and rowType 8.
        int refFlag = index & 3;
        int rowType = index >> 2 & 0x1F;

        // Selector 8 narrows the area to the table's last row and requires IsTotalsRowVisible to
        // be true.
        if (rowType == 8)
        {
            if (!sheet.IsTotalsRowVisible())
            {
                return ErrorToken.ReferenceError;
            }
            row1Flag = row2Flag = sheet.GetLastRow();
        }
        else if (rowType == 16)
        {
            // Selector 16 uses the row of the formula being evaluated, taken from the parse
            // context.
            row1Flag = row2Flag = ws.CurrentRow;
        }
        else
        {
            // Any other selector drops the header row and totals row when present, and refFlag 0
            // widens the columns to the whole table.
            if (sheet.HasHeaderRow())
            {
                row1Flag++;
            }
            if (sheet.HasTotalsRow())
            {
                row2Flag--;
            }
            if (refFlag == 0)
            {
                col1Flag = sheet.GetFirstColumn();
                col2Flag = sheet.GetLastColumn();
            }
        }
        // The sheet stored in the token comes from the extern reference, not from sheetNumber.
        return new AreaReferenceToken(new CellRange7(externBook.GetExternSheets().GetSheetInForRef(expRef), row1Flag, col1Flag, row2Flag, col2Flag));
    }

    public override Cell GetRangeInWorkbook(int row, int column, ParseContext ws)
    {
        // Decodes the record again, then asks the resulting error or area token for the range.
        return ReadRecord(ws).GetRangeInWorkbook(row, column, ws);
    }

    public virtual ArgumentEvaluator GetDependFmls(ParseContext ws, BindingScope b)
    {
        return ReadRecord(ws).GetDependFmls(ws, b);
    }

    /// <summary>
    /// Applies the same checks as ReadRecord, but appends the RecordTableEnumerator.b value
    /// wherever ReadRecord would return a reference error.
    /// </summary>
    public override void Tokenize(StringBuilder builder, ParseContext sheet)
    {
        byte[] data = Buffer();
        int offset = Offset();
        WorkbookContext2 exWorkbook = sheet.GetWorkbook();
        ushort exRef = BitConverter.ToUInt16(data, offset + 2);
        int bookIndex = exWorkbook.GetExternSheets().GetBookIndexInRef(exRef);
        int sheetNumber = exWorkbook.GetExternSheets().GetSheetIndexInRef(exRef);

        if (bookIndex != exWorkbook.GetInternalBookIndex())
        {
            builder.Append(RecordTableEnumerator.b("", 0));
            return;
        }

        if (sheetNumber < 0 || sheetNumber >= exWorkbook.Count)
        {
            builder.Append(RecordTableEnumerator.b("", 0));
            return;
        }

        ushort refIndex = BitConverter.ToUInt16(data, offset + 4);
        int tableId = BitConverter.ToInt32(data, offset + 6);
        RecordGroup exWorksheet = exWorkbook.GetSheet(sheetNumber).GetTables().GetById(tableId);
        if (exWorksheet == null || (data[offset + 5] & 0x30) != 0)
        {
            builder.Append(RecordTableEnumerator.b("", 0));
            return;
        }

        int firstColumn = BitConverter.ToUInt16(data, offset + 10);
        int lastColumn = BitConverter.ToUInt16(data, offset + 12);
        if (firstColumn >= exWorksheet.GetColumns().Count)
        {
            builder.Append(RecordTableEnumerator.b("", 0));
            return;
        }
        // Here an out-of-range last column falls back to the first, so only the single-column form
        // is written.
        if (lastColumn >= exWorksheet.GetColumns().Count)
        {
            lastColumn = firstColumn;
        }

        int refFlag = refIndex & 3;
        int rowType = refIndex >> 2 & 0x1F;

        // Selectors 8 and 16 write the table name, two opening brackets and the column name or
        // names escaped by FormulaWriter2.EscapeName, with RecordTableEnumerator.b values around
        // them.
        if (rowType == 8)
        {
            builder.Append(exWorksheet.GetName());
            builder.Append('[');
            builder.Append('[');
            builder.Append(RecordTableEnumerator.b("", 0));
            builder.Append(RecordTableEnumerator.b("", 0));
            builder.Append(FormulaWriter2.EscapeName(exWorksheet.GetColumns().GetItem(firstColumn).GetName()));
            builder.Append(RecordTableEnumerator.b("", 0));
            if (lastColumn != firstColumn)
            {
                builder.Append(RecordTableEnumerator.b("", 0));
                builder.Append(FormulaWriter2.EscapeName(exWorksheet.GetColumns().GetItem(lastColumn).GetName()));
                builder.Append(RecordTableEnumerator.b("", 0));
            }
            builder.Append(RecordTableEnumerator.b("", 0));
            return;
        }

        if (rowType == 16)
        {
            builder.Append(exWorksheet.GetName());
            builder.Append('[');
            builder.Append('[');
            builder.Append(RecordTableEnumerator.b("", 0));
            builder.Append(RecordTableEnumerator.b("", 0));
            builder.Append(FormulaWriter2.EscapeName(exWorksheet.GetColumns().GetItem(firstColumn).GetName()));
            builder.Append(RecordTableEnumerator.b("", 0));
            if (lastColumn != firstColumn)
            {
                builder.Append(RecordTableEnumerator.b("", 0));
                builder.Append(FormulaWriter2.EscapeName(exWorksheet.GetColumns().GetItem(lastColumn).GetName()));
                builder.Append(RecordTableEnumerator.b("", 0));
            }
            builder.Append(RecordTableEnumerator.b("", 0));
            return;
        }

        // With refFlag 0 only the table name followed by the b value is written.
        if (refFlag == 0)
        {
            builder.Append(exWorksheet.GetName());
            builder.Append(RecordTableEnumerator.b("", 0));
            return;
        }

        // The table name is left out only when the formula's cell is on the same sheet and within
        // the table's row and column bounds.
        bool sameSheet = sheet.CurrentSheetIndex == sheetNumber;
        if (!sameSheet
            || sheet.CurrentRow < exWorksheet.GetFirstRow()
            || sheet.CurrentRow > exWorksheet.GetLastRow()
            || sheet.CurrentColumn < exWorksheet.GetFirstColumn()
            || sheet.CurrentColumn > exWorksheet.GetLastColumn())
        {
            builder.Append(exWorksheet.GetName());
        }

        builder.Append('[');
        // Two different columns give a nested bracket pair around both names; a single column goes
        // inside one bracket pair.
        if (firstColumn != lastColumn)
        {
            builder.Append('[');
            builder.Append(FormulaWriter2.EscapeName(exWorksheet.GetColumns().GetItem(firstColumn).GetName()));
            builder.Append(RecordTableEnumerator.b("", 0));
            builder.Append(FormulaWriter2.EscapeName(exWorksheet.GetColumns().GetItem(lastColumn).GetName()));
            builder.Append(']');
        }
        else
        {
            builder.Append(FormulaWriter2.EscapeName(exWorksheet.GetColumns().GetItem(firstColumn).GetName()));
        }
        builder.Append(']');
    }
}
