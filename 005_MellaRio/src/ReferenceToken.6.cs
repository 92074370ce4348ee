/*
 * Decodes a fixed 14-byte structured reference to a table, either resolving it to a cell range or
 * writing it as formula text. Resolve and AppendTo read the same layout: an extern index at +2,
 * flags at +4, a table id at +6, and first and last columns relative to the table at +10 and +12.
 * A different book, a sheet index below zero or above the workbook count, a missing table or a set
 * bit under mask 48 in byte +5 gives an error value in Resolve and fallback text in AppendTo. The
 * flag bits choose a last-row form, a current-row form or the table's rows. GetItem and
 * ToExpression resolve first and delegate to the resulting range.
 */
using System;
using System.Text;

using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// A structured reference to columns of a table.
/// </summary>
internal class ReferenceToken : ByteSpanToken
{
    #region Ctor

    /// <summary>
    /// The length is fixed at 14 so IsSameAs compares the whole encoded reference.
    /// </summary>
    public ReferenceToken(byte[] data, int offset)
        : base(data, offset, 14)
    {
    }

    #endregion

    #region Methods

    public override BorderStyle Category(ParseContext context)
    {
        return default(BorderStyle);
    }

    public override ArrayElement Resolve(ParseContext context)
    {
        byte[] data = Data;
        int offset = Offset;
        WorkbookContext workbook = context.gol();
        int externIndex = BitConverter.ToUInt16(data, offset + 2);
        int bookIndex = workbook.sft().lkz(externIndex);
        int sheetIndex = workbook.sft().llb(externIndex);
        // The reference is accepted only when its book index equals the workbook's own index from
        // sfx.
        if (bookIndex != workbook.sfx())
        {
            return ErrorValues.ssl;
        }
        if (sheetIndex < 0 || sheetIndex > workbook.Count)
        {
            return ErrorValues.ssl;
        }
        ushort flags = BitConverter.ToUInt16(data, offset + 4);
        int tableId = BitConverter.ToInt32(data, offset + 6);
        CellRef2 table = workbook.sfk(sheetIndex).kvk().sob(tableId);
        if (table == null)
        {
            return ErrorValues.ssl;
        }
        if ((data[offset + 5] & 48) != 0)
        {
            return ErrorValues.ssl;
        }
        int firstColumn = BitConverter.ToUInt16(data, offset + 10);
        int lastColumn = BitConverter.ToUInt16(data, offset + 12);
        // Only the first column is checked against the table's column count here.
        if (firstColumn >= table.pwd().Count)
        {
            return ErrorValues.ssl;
        }
        // Stored columns are relative to the table; a table starting at column 3 with a stored
        // first column of 2 gives absolute column 5.
        firstColumn = table.pvz() + firstColumn;
        lastColumn = table.pvz() + lastColumn;
        int firstRow = table.pvx();
        int lastRow = table.pvy();
        // The low two bits form the row mode and bits 2 to 6 the special form; flags 33 give row
        // mode 1 and special 8.
        int rowMode = flags & 3;
        int special = flags >> 2 & 31;
        if (special == 8)
        {
            // Special form 8 requires pwv to hold and then collapses the range to the table's last
            // row.
            if (!table.pwv())
            {
                return ErrorValues.ssl;
            }
            firstRow = lastRow = table.pvy();
        }
        else if (special == 16)
        {
            // Special form 16 takes the single row from the context's goa value.
            firstRow = lastRow = context.goa;
        }
        else
        {
            // Otherwise the row span shrinks by one at the start when pwe holds and by one at the
            // end when pwi holds, and row mode 0 widens the columns to the whole table from pvz to
            // pwb.
            if (table.pwe())
            {
                firstRow++;
            }
            if (table.pwi())
            {
                lastRow--;
            }
            if (rowMode == 0)
            {
                firstColumn = table.pvz();
                lastColumn = table.pwb();
            }
        }
        return new SheetReferenceFormatter(new CellCursor(workbook.sft().lla(externIndex), firstRow, firstColumn, lastRow, lastColumn));
    }

    /// <summary>
    /// Each call resolves again from the bytes; nothing is cached.
    /// </summary>
    public override ArrayElement GetItem(int row, int column, ParseContext context)
    {
        return Resolve(context).GetItem(row, column, context);
    }

    public virtual Expression2 ToExpression(ParseContext context, BorderStyle style)
    {
        return Resolve(context).ToExpression(context, style);
    }

    public override void AppendTo(StringBuilder builder, ParseContext context)
    {
        byte[] data = Data;
        int offset = Offset;
        WorkbookContext workbook = context.gol();
        int externIndex = BitConverter.ToUInt16(data, offset + 2);
        int bookIndex = workbook.sft().lkz(externIndex);
        int sheetIndex = workbook.sft().llb(externIndex);
        if (bookIndex != workbook.sfx())
        {
            builder.Append(RecordTableEnumerator.b("", 2));
            return;
        }
        if (sheetIndex < 0 || sheetIndex > workbook.Count)
        {
            builder.Append(RecordTableEnumerator.b("", 2));
            return;
        }
        ushort flags = BitConverter.ToUInt16(data, offset + 4);
        int tableId = BitConverter.ToInt32(data, offset + 6);
        CellRef2 table = workbook.sfk(sheetIndex).kvk().sob(tableId);
        if (table == null || (data[offset + 5] & 48) != 0)
        {
            builder.Append(RecordTableEnumerator.b("", 2));
            return;
        }
        int firstColumn = BitConverter.ToUInt16(data, offset + 10);
        int lastColumn = BitConverter.ToUInt16(data, offset + 12);
        if (firstColumn >= table.pwd().Count)
        {
            builder.Append(RecordTableEnumerator.b("", 2));
        }
        // An out-of-range last column is replaced by the first, so only one column name is
        // written.
        if (lastColumn >= table.pwd().Count)
        {
            lastColumn = firstColumn;
        }
        int columnMode = flags & 3;
        int special = flags >> 2 & 31;
        // Special forms 8 and 16 write the same text: the pxl value, two opening brackets, the
        // first column name through FormulaHelper.jji, and a second name only when the columns
        // differ.
        if (special == 8)
        {
            builder.Append(table.pxl());
            builder.Append('[');
            builder.Append('[');
            builder.Append(RecordTableEnumerator.b("", 2));
            builder.Append(RecordTableEnumerator.b("", 2));
            builder.Append(FormulaHelper.jji(table.pwd().arwp(firstColumn).zah()));
            builder.Append(RecordTableEnumerator.b("", 2));
            if (lastColumn != firstColumn)
            {
                builder.Append(RecordTableEnumerator.b("", 2));
                builder.Append(FormulaHelper.jji(table.pwd().arwp(lastColumn).zah()));
                builder.Append(RecordTableEnumerator.b("", 2));
            }
            builder.Append(RecordTableEnumerator.b("", 2));
            return;
        }
        if (special == 16)
        {
            builder.Append(table.pxl());
            builder.Append('[');
            builder.Append('[');
            builder.Append(RecordTableEnumerator.b("", 2));
            builder.Append(RecordTableEnumerator.b("", 2));
            builder.Append(FormulaHelper.jji(table.pwd().arwp(firstColumn).zah()));
            builder.Append(RecordTableEnumerator.b("", 2));
            if (lastColumn != firstColumn)
            {
                builder.Append(RecordTableEnumerator.b("", 2));
                builder.Append(FormulaHelper.jji(table.pwd().arwp(lastColumn).zah()));
                builder.Append(RecordTableEnumerator.b("", 2));
            }
            builder.Append(RecordTableEnumerator.b("", 2));
            return;
        }
        // Column mode 0 writes the pxl value followed by fixed text and no column names.
        if (columnMode == 0)
        {
            builder.Append(table.pxl());
            builder.Append(RecordTableEnumerator.b("", 2));
            return;
        }
        // The pxl prefix is left out only when the context is on the same sheet and its goa and
        // gob values lie inside the table's rows pvx to pvy and columns pvz to pwb.
        bool sameSheet = context.goe == sheetIndex;
        if (!sameSheet
            || context.goa < table.pvx()
            || context.goa > table.pvy()
            || context.gob < table.pvz()
            || context.gob > table.pwb())
        {
            builder.Append(table.pxl());
        }
        builder.Append('[');
        // A column span gets an inner bracket pair holding both names; a single column is written
        // bare inside the outer bracket closed at the end.
        if (firstColumn != lastColumn)
        {
            builder.Append('[');
            builder.Append(FormulaHelper.jji(table.pwd().arwp(firstColumn).zah()));
            builder.Append(RecordTableEnumerator.b("", 2));
            builder.Append(FormulaHelper.jji(table.pwd().arwp(lastColumn).zah()));
            builder.Append(']');
        }
        else
        {
            builder.Append(FormulaHelper.jji(table.pwd().arwp(firstColumn).zah()));
        }
        builder.Append(']');
    }

    #endregion
}
