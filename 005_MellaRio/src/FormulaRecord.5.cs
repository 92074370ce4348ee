/*
 * Turns a fixed fourteen-byte formula token that points into a table into either a cell range or
 * formula text. Parse and AppendFormula read the same layout: an extern-sheet index at byte 2, a
 * flag word at 4, a table id at 6 and two table-relative column numbers at 10 and 12. Both look up
 * the table on the resolved worksheet and stop early when the book, sheet, table, flag bits or
 * first column do not fit. EvaluateAt and ToExpression run Parse again on each call, so nothing is
 * cached.
 */
using System;
using System.Text;

internal class FormulaRecord : ByteRecord
{
    // Methods
    public FormulaRecord(byte[] data, int offset) : base(data, offset, 14)
    {
    }

    public override PrintScope GetNullValue(FormulaContext context)
    {
        return default(PrintScope);
    }

    /// <summary>
    /// Resolves the token to an absolute range on the table's sheet, or to EmptyCell.Instance when
    /// any lookup or check fails.
    /// </summary>
    public override Operand Parse(FormulaContext context)
    {
        byte[] data = Data();
        int offset = Offset();
        SheetCollection2 sheets = context.GetSheets();
        int externIndex = BitConverter.ToUInt16(data, offset + 2);
        int bookIndex = sheets.GetExternSheets().GetBookIndex(externIndex);
        int sheetIndex = sheets.GetExternSheets().GetFirstSheetIndex(externIndex);
        // References into another workbook are not resolved; only the local book's tables are
        // searched.
        if (bookIndex != sheets.GetLocalBookIndex())
        {
            return EmptyCell.Instance;
        }
        if (sheetIndex < 0 || sheetIndex > sheets.Count)
        {
            return EmptyCell.Instance;
        }
        ushort flags = BitConverter.ToUInt16(data, offset + 4);
        int tableId = BitConverter.ToInt32(data, offset + 6);
        CellEntry2 table = sheets.GetWorksheet(sheetIndex).GetTables().FindById(tableId);
        if (table == null)
        {
            return EmptyCell.Instance;
        }
        // Offset+5 is the high byte of the flag word, so 0x30 tests flag bits 12 and 13; a token
        // with either bit set resolves to nothing.
        if ((data[offset + 5] & 0x30) != 0)
        {
            return EmptyCell.Instance;
        }
        int firstColumn = BitConverter.ToUInt16(data, offset + 10);
        int lastColumn = BitConverter.ToUInt16(data, offset + 12);
        if (firstColumn >= table.GetColumns().Count)
        {
            return EmptyCell.Instance;
        }
        // Stored columns are relative to the table: a table starting at column 3 with stored
        // columns 1 and 2 gives columns 4 to 5.
        firstColumn = table.GetFirstColumn() + firstColumn;
        lastColumn = table.GetFirstColumn() + lastColumn;
        int firstRow = table.GetFirstRow();
        int lastRow = table.GetLastRow();
        // The low two flag bits select the column mode and the next five the row mode; flags 0x21
        // gives column mode 1 and row mode 8.
        int columnMode = flags & 3;
        int rowMode = (flags >> 2) & 0x1f;
        // Row mode 8 means the totals row alone, and the table must be showing that row.
        if (rowMode == 8)
        {
            if (!table.ShowsTotalsRow())
            {
                return EmptyCell.Instance;
            }
            firstRow = lastRow = table.GetLastRow();
        }
        else if (rowMode == 16)
        {
            // Row mode 16 narrows the range to the context's current row.
            firstRow = lastRow = context.CurrentRow;
        }
        else
        {
            // Otherwise the data body is used: a table spanning rows 4 to 20 with header and
            // totals rows gives rows 5 to 19.
            if (table.HasHeaderRow())
            {
                firstRow++;
            }
            if (table.HasTotalsRow())
            {
                lastRow--;
            }
            // Column mode 0 ignores the stored columns and takes every column of the table.
            if (columnMode == 0)
            {
                firstColumn = table.GetFirstColumn();
                lastColumn = table.GetLastColumn();
            }
        }
        return new ResultRecord(new CellRange(sheets.GetExternSheets().GetSheet(externIndex), firstRow, firstColumn, lastRow, lastColumn));
    }

    /// <summary>
    /// Parses the token again on every call and evaluates the resulting range at the given cell.
    /// </summary>
    public override Operand EvaluateAt(int row, int column, FormulaContext context)
    {
        return Parse(context).EvaluateAt(row, column, context);
    }

    public virtual Expression ToExpression(FormulaContext context, PrintScope scope)
    {
        return Parse(context).ToExpression(context, scope);
    }

    /// <summary>
    /// Writes the reference in structured-reference form after repeating Parse's checks; here the
    /// column numbers stay table-relative and index the table's column list.
    /// </summary>
    public override void AppendFormula(StringBuilder builder, FormulaContext context)
    {
        byte[] data = Data();
        int offset = Offset();
        SheetCollection2 sheets = context.GetSheets();
        int externIndex = BitConverter.ToUInt16(data, offset + 2);
        int bookIndex = sheets.GetExternSheets().GetBookIndex(externIndex);
        int sheetIndex = sheets.GetExternSheets().GetFirstSheetIndex(externIndex);
        if (bookIndex != sheets.GetLocalBookIndex())
        {
            builder.Append(string.Empty);
            return;
        }
        if (sheetIndex < 0 || sheetIndex > sheets.Count)
        {
            builder.Append(string.Empty);
            return;
        }
        ushort flags = BitConverter.ToUInt16(data, offset + 4);
        int tableId = BitConverter.ToInt32(data, offset + 6);
        CellEntry2 table = sheets.GetWorksheet(sheetIndex).GetTables().FindById(tableId);
        if (table == null)
        {
            builder.Append(string.Empty);
            return;
        }
        if ((data[offset + 5] & 0x30) != 0)
        {
            builder.Append(string.Empty);
            return;
        }
        int firstColumn = BitConverter.ToUInt16(data, offset + 10);
        int lastColumn = BitConverter.ToUInt16(data, offset + 12);
        if (firstColumn >= table.GetColumns().Count)
        {
            builder.Append(string.Empty);
        }
        // An out-of-range last column collapses the reference to the first column alone.
        if (lastColumn >= table.GetColumns().Count)
        {
            lastColumn = firstColumn;
        }
        int columnMode = flags & 3;
        int rowMode = (flags >> 2) & 0x1f;
        // Row modes 8 and 16 both write the table name, a doubled bracket and the first column's
        // escaped name, and add the last column's name only when it differs.
        if (rowMode == 8)
        {
            builder.Append(table.GetName());
            builder.Append('[');
            builder.Append('[');
            builder.Append(string.Empty);
            builder.Append(string.Empty);
            builder.Append(RefWriter.EscapeQuotes(table.GetColumns().GetColumn(firstColumn).GetName()));
            builder.Append(string.Empty);
            if (lastColumn != firstColumn)
            {
                builder.Append(string.Empty);
                builder.Append(RefWriter.EscapeQuotes(table.GetColumns().GetColumn(lastColumn).GetName()));
                builder.Append(string.Empty);
            }
            builder.Append(string.Empty);
            return;
        }
        if (rowMode == 16)
        {
            builder.Append(table.GetName());
            builder.Append('[');
            builder.Append('[');
            builder.Append(string.Empty);
            builder.Append(string.Empty);
            builder.Append(RefWriter.EscapeQuotes(table.GetColumns().GetColumn(firstColumn).GetName()));
            builder.Append(string.Empty);
            if (lastColumn != firstColumn)
            {
                builder.Append(string.Empty);
                builder.Append(RefWriter.EscapeQuotes(table.GetColumns().GetColumn(lastColumn).GetName()));
                builder.Append(string.Empty);
            }
            builder.Append(string.Empty);
            return;
        }
        // Column mode 0 with a data-body row mode refers to the whole table by its name.
        if (columnMode == 0)
        {
            builder.Append(table.GetName());
            builder.Append(string.Empty);
            return;
        }
        // The table name is left out only when the formula's current cell lies on the same sheet
        // inside the table's bounds, so such a reference starts directly with the bracket.
        bool sameSheet = context.CurrentSheetIndex == sheetIndex;
        if (!sameSheet
            || context.CurrentRow < table.GetFirstRow()
            || context.CurrentRow > table.GetLastRow()
            || context.CurrentColumn < table.GetFirstColumn()
            || context.CurrentColumn > table.GetLastColumn())
        {
            builder.Append(table.GetName());
        }
        builder.Append('[');
        // A span of two or more columns is wrapped in an inner bracket pair, while a single column
        // is written by its escaped name alone.
        if (firstColumn != lastColumn)
        {
            builder.Append('[');
            builder.Append(RefWriter.EscapeQuotes(table.GetColumns().GetColumn(firstColumn).GetName()));
            builder.Append(string.Empty);
            builder.Append(RefWriter.EscapeQuotes(table.GetColumns().GetColumn(lastColumn).GetName()));
            builder.Append(']');
        }
        else
        {
            builder.Append(RefWriter.EscapeQuotes(table.GetColumns().GetColumn(firstColumn).GetName()));
        }
        builder.Append(']');
    }
}
