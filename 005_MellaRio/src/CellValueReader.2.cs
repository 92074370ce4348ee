/*
 * Resolves a 14-byte formula token naming columns of a list on a sheet, either to a cell area or
 * to formula text. ReadCell and AppendText decode the same fields in the same order: a ushort
 * index for book and sheet, an options word, an int list id and two ushort columns relative to the
 * list. Both reject a token whose book differs from the current one, whose sheet index is out of
 * range or whose list is absent. GetElement and Evaluate resolve the area anew on every call.
 */
using System;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Reads a reference to the columns of a sheet table stored in a formula.
/// </summary>
internal partial class CellValueReader : spr3125
{
    public CellValueReader(byte[] data, int offset) : base(data, offset, 14)
    {
    }

    public override TokenKind6 ReadKind(EvalContext context)
    {
        return default(TokenKind6);
    }

    /// <summary>
    /// Resolves the table reference to a cell area.
    /// </summary>
    public override Expression ReadCell(EvalContext context)
    {
        byte[] data = adkm();
        int offset = adkn();
        SheetTable table = context.fnd();
        // One ushort at offset+2 yields the book index, the sheet index and, through kkh, the
        // owner of the resulting area.
        int index = BitConverter.ToUInt16(data, offset + 2);
        int bookIndex = table.rew().kkj(index);
        int sheetIndex = table.rew().kki(index);

        if (bookIndex != table.rfa())
            return ErrorValue.rrt;
        // A sheet index equal to Count passes; only negatives and values above Count fail.
        if (sheetIndex < 0 || sheetIndex > table.Count)
            return ErrorValue.rrt;

        ushort options = BitConverter.ToUInt16(data, offset + 4);
        int listId = BitConverter.ToInt32(data, offset + 6);
        spr485 list = table.reo(sheetIndex).jup().rnj(listId);
        // Byte offset+5 is the high byte of options, so 0x30 tests bits 12 and 13 of that word;
        // either bit set gives the error.
        if (list == null || (data[offset + 5] & 0x30) != 0)
            return ErrorValue.rrt;

        int firstColumn = BitConverter.ToUInt16(data, offset + 10);
        int lastColumn = BitConverter.ToUInt16(data, offset + 12);
        // Only the first column is checked against the list's column count; the last is used as
        // stored.
        if (firstColumn >= list.ovg().Count)
            return ErrorValue.rrt;

        // Stored columns are relative to the list, so ovb() is added: with ovb() = 3 and stored
        // columns 0 and 2, the area spans columns 3 to 5.
        firstColumn = list.ovb() + firstColumn;
        lastColumn = list.ovb() + lastColumn;
        int firstRow = list.ova();
        int lastRow = list.ovd();
        // Bits 0-1 give rowType and bits 2-6 the item specifier; options 0x21 gives rowType 1 and
        // specifier 8.
        int rowType = options & 3;
        int itemSpecifier = (options >> 2) & 31;

        if (itemSpecifier == 8)
        {
            // Specifier 8 requires ovx() to be true and narrows the area to the list's last row,
            // ovd().
            if (!list.ovx())
                return ErrorValue.rrt;
            firstRow = lastRow = list.ovd();
        }
        else if (itemSpecifier == 16)
        {
            // Specifier 16 takes the row of the cell being evaluated from context.fms.
            firstRow = lastRow = context.fms;
        }
        else
        {
            // Otherwise the row span loses its top row when ovh() holds and its bottom row when
            // ove() holds, and rowType 0 widens the columns to ovb()..ovf().
            if (list.ovh())
                firstRow++;
            if (list.ove())
                lastRow--;
            if (rowType == 0)
            {
                firstColumn = list.ovb();
                lastColumn = list.ovf();
            }
        }

        return new ReferenceNode(new ExpressionBuilder(table.rew().kkh(index), firstRow, firstColumn, lastRow, lastColumn));
    }

    public override Expression GetElement(int row, int column, EvalContext context)
    {
        return ReadCell(context).GetElement(row, column, context);
    }

    public virtual EvalResult Evaluate(EvalContext context, TokenKind6 kind)
    {
        return ReadCell(context).Evaluate(context, kind);
    }

    /// <summary>
    /// Writes the table reference as formula text.
    /// </summary>
    public override void AppendText(StringBuilder builder, EvalContext context)
    {
        byte[] data = adkm();
        int offset = adkn();
        SheetTable table = context.fnd();
        int index = BitConverter.ToUInt16(data, offset + 2);
        int bookIndex = table.rew().kkj(index);
        int sheetIndex = table.rew().kki(index);

        if (bookIndex != table.rfa())
        {
            builder.Append(RecordTableEnumerator.b("", 5));
            return;
        }
        if (sheetIndex < 0 || sheetIndex > table.Count)
        {
            builder.Append(RecordTableEnumerator.b("", 5));
            return;
        }

        ushort options = BitConverter.ToUInt16(data, offset + 4);
        int listId = BitConverter.ToInt32(data, offset + 6);
        spr485 list = table.reo(sheetIndex).jup().rnj(listId);
        if (list == null || (data[offset + 5] & 0x30) != 0)
        {
            builder.Append(RecordTableEnumerator.b("", 5));
            return;
        }

        int firstColumn = BitConverter.ToUInt16(data, offset + 10);
        int lastColumn = BitConverter.ToUInt16(data, offset + 12);
        if (firstColumn >= list.ovg().Count)
            builder.Append(RecordTableEnumerator.b("", 5));
        // An out-of-range last column is replaced by the first, so only one column name is
        // written.
        if (lastColumn >= list.ovg().Count)
            lastColumn = firstColumn;

        int rowType = options & 3;
        int itemSpecifier = (options >> 2) & 31;

        // Specifiers 8 and 16 write the same shape: list name, two opening brackets, fixed pieces
        // and one or two column names.
        if (itemSpecifier == 8)
        {
            builder.Append(list.owo());
            builder.Append('[');
            builder.Append('[');
            builder.Append(RecordTableEnumerator.b("", 5));
            builder.Append(RecordTableEnumerator.b("", 5));
            builder.Append(FormulaWriter.iio(list.ovg().aqwp(firstColumn).xzw()));
            builder.Append(RecordTableEnumerator.b("", 5));
            if (lastColumn != firstColumn)
            {
                builder.Append(RecordTableEnumerator.b("", 5));
                builder.Append(FormulaWriter.iio(list.ovg().aqwp(lastColumn).xzw()));
                builder.Append(RecordTableEnumerator.b("", 5));
            }
            builder.Append(RecordTableEnumerator.b("", 5));
            return;
        }

        if (itemSpecifier == 16)
        {
            builder.Append(list.owo());
            builder.Append('[');
            builder.Append('[');
            builder.Append(RecordTableEnumerator.b("", 5));
            builder.Append(RecordTableEnumerator.b("", 5));
            builder.Append(FormulaWriter.iio(list.ovg().aqwp(firstColumn).xzw()));
            builder.Append(RecordTableEnumerator.b("", 5));
            if (lastColumn != firstColumn)
            {
                builder.Append(RecordTableEnumerator.b("", 5));
                builder.Append(FormulaWriter.iio(list.ovg().aqwp(lastColumn).xzw()));
                builder.Append(RecordTableEnumerator.b("", 5));
            }
            builder.Append(RecordTableEnumerator.b("", 5));
            return;
        }

        if (rowType == 0)
        {
            builder.Append(list.owo());
            builder.Append(RecordTableEnumerator.b("", 5));
            return;
        }

        // The list name is left out when the formula's own cell (sheet fmw, row fms, column fmt)
        // lies within rows ova()..ovd() and columns ovb()..ovf() of the list.
        bool insideTable = context.fmw == sheetIndex
            && context.fms >= list.ova()
            && context.fms <= list.ovd()
            && context.fmt >= list.ovb()
            && context.fmt <= list.ovf();
        if (!insideTable)
            builder.Append(list.owo());

        builder.Append('[');
        // A column range is nested in an extra bracket pair with a separator between the two
        // names; a single column gets one pair.
        if (firstColumn != lastColumn)
        {
            builder.Append('[');
            builder.Append(FormulaWriter.iio(list.ovg().aqwp(firstColumn).xzw()));
            builder.Append(RecordTableEnumerator.b("", 5));
            builder.Append(FormulaWriter.iio(list.ovg().aqwp(lastColumn).xzw()));
            builder.Append(']');
        }
        else
        {
            builder.Append(FormulaWriter.iio(list.ovg().aqwp(firstColumn).xzw()));
        }
        builder.Append(']');
    }
}
