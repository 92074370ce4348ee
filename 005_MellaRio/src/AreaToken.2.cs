/*
 * Decodes a 14-byte formula token that refers to columns of a table-like record and turns it into
 * either a cell range or formula text. ParseReference and ParseText read the same fields from the
 * token bytes: a sheet reference at offset 2, flags at 4, a table id at 6 and two column indexes
 * at 10 and 12. Both resolve the reference through sheets.rda() and look the table up by id before
 * using it. Both Calculate overloads call ParseReference again on every call and then evaluate the
 * range it returns.
 */
using System;
using System.Text;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;
internal class AreaToken : FormulaToken
{
    /// <summary>
    /// The fields read below end with the ushort at offset+12, which takes bytes 12 and 13, so they
    /// all fit in the 14 bytes given to the base.
    /// </summary>
    public AreaToken(byte[] data, int offset): base(data, offset, 14)
    {
    }

    public override FormulaValue GetDefaultValue(EvalContext workbook)
    {
        return default(FormulaValue);
    }

    public override EvaluatedValue ParseReference(EvalContext workbook)
    {
        byte[] data = adid();
        int offset = adie();
        SheetData sheets = workbook.fmf();
        ushort reference = BitConverter.ToUInt16(data, offset + 2);
        int bookIndex = sheets.rda().kjd(reference);
        int sheetIndex = sheets.rda().kjc(reference);
        // A reference whose book index differs from sheets.rde() cannot be resolved here, so it
        // evaluates to the error operand.
        if (bookIndex != sheets.rde())
        {
            return ErrorOperand.rpy;
        }
        if (sheetIndex < 0 || sheetIndex > sheets.Count)
        {
            return ErrorOperand.rpy;
        }
        ushort flags = BitConverter.ToUInt16(data, offset + 4);
        int tableId = BitConverter.ToInt32(data, offset + 6);
        CellRecord table = sheets.rcs(sheetIndex).jtk().rlo(tableId);
        if (table == null)
        {
            return ErrorOperand.rpy;
        }
        // Byte offset+5 is the second byte of the flags field read above; if either bit masked by
        // 48 is set, the token gives an error.
        if ((data[offset + 5] & 48) != 0)
        {
            return ErrorOperand.rpy;
        }
        int firstColumn = BitConverter.ToUInt16(data, offset + 10);
        int lastColumn = BitConverter.ToUInt16(data, offset + 12);
        if (firstColumn >= table.otv().Count)
        {
            return ErrorOperand.rpy;
        }
        // The token stores columns relative to the table, so adding otq() makes them absolute; for
        // example, a relative column of 2 with otq() of 5 becomes column 7.
        firstColumn = table.otq() + firstColumn;
        lastColumn = table.otq() + lastColumn;
        int firstRow = table.otp();
        int lastRow = table.ots();
        // Low two bits give the scope and the next five give the row type; for example, flags 0x21
        // gives scope 1 and row type (0x21 >> 2) & 31 = 8.
        int scope = flags & 3;
        int rowType = flags >> 2 & 31;
        // Row type 8 needs oum() to be true and narrows the range to the single row ots().
        if (rowType == 8)
        {
            if (!table.oum())
            {
                return ErrorOperand.rpy;
            }
            firstRow = lastRow = table.ots();
        }
        else if (rowType == 16)
        {
            // Row type 16 takes the workbook's current row flu, so the same token yields a
            // different range for each evaluating row.
            firstRow = lastRow = workbook.flu;
        }
        else
        {
            // Any other row type keeps otp() to ots(), trimming one row at the top when otw()
            // holds and one at the bottom when ott() holds.
            if (table.otw())
            {
                firstRow++;
            }
            if (table.ott())
            {
                lastRow--;
            }
            if (scope == 0)
            {
                // Scope 0 ignores the stored columns and spans every column from otq() to otu().
                firstColumn = table.otq();
                lastColumn = table.otu();
            }
        }
        return new RangeReferenceNode(new AreaReference(sheets.rda().kjb(reference), firstRow, firstColumn, lastRow, lastColumn));
    }

    public override EvaluatedValue Calculate(int row, int column, EvalContext workbook)
    {
        return ParseReference(workbook).Calculate(row, column, workbook);
    }

    public virtual EvalResult Calculate(EvalContext workbook, FormulaValue context)
    {
        return ParseReference(workbook).Calculate(workbook, context);
    }

    /// <summary>
    /// Runs the same checks as ParseReference, but on a failed check it returns after writing to
    /// result instead of returning an error.
    /// </summary>
    public override void ParseText(StringBuilder result, EvalContext workbook)
    {
        byte[] data = adid();
        int offset = adie();
        SheetData sheets = workbook.fmf();
        ushort reference = BitConverter.ToUInt16(data, offset + 2);
        int bookIndex = sheets.rda().kjd(reference);
        int sheetIndex = sheets.rda().kjc(reference);
        if (bookIndex != sheets.rde())
        {
            result.Append("");
            return;
        }
        if (sheetIndex < 0 || sheetIndex > sheets.Count)
        {
            result.Append("");
            return;
        }
        ushort flags = BitConverter.ToUInt16(data, offset + 4);
        int tableId = BitConverter.ToInt32(data, offset + 6);
        CellRecord table = sheets.rcs(sheetIndex).jtk().rlo(tableId);
        if (table == null || (data[offset + 5] & 48) != 0)
        {
            result.Append("");
            return;
        }
        int firstColumn = BitConverter.ToUInt16(data, offset + 10);
        int lastColumn = BitConverter.ToUInt16(data, offset + 12);
        if (firstColumn >= table.otv().Count)
        {
            result.Append("");
        }
        // An out-of-range last column is clamped to the first, so only one column name is written.
        if (lastColumn >= table.otv().Count)
        {
            lastColumn = firstColumn;
        }
        int scope = flags & 3;
        int rowType = flags >> 2 & 31;
        // Rows 8 and 16 both write ove() and the first column's name; the second name is written
        // only when the range spans more than one column.
        if (rowType == 8)
        {
            result.Append(table.ove());
            result.Append('[');
            result.Append('[');
            result.Append("");
            result.Append("");
            result.Append(FormatUtil.ihj(table.otv().aqtq(firstColumn).xxo()));
            result.Append("");
            if (lastColumn != firstColumn)
            {
                result.Append("");
                result.Append(FormatUtil.ihj(table.otv().aqtq(lastColumn).xxo()));
                result.Append("");
            }
            result.Append("");
            return;
        }
        if (rowType == 16)
        {
            result.Append(table.ove());
            result.Append('[');
            result.Append('[');
            result.Append("");
            result.Append("");
            result.Append(FormatUtil.ihj(table.otv().aqtq(firstColumn).xxo()));
            result.Append("");
            if (lastColumn != firstColumn)
            {
                result.Append("");
                result.Append(FormatUtil.ihj(table.otv().aqtq(lastColumn).xxo()));
                result.Append("");
            }
            result.Append("");
            return;
        }
        // Scope 0 writes only ove() with no column part.
        if (scope == 0)
        {
            result.Append(table.ove());
            result.Append("");
            return;
        }
        // The ove() prefix is left out only when the evaluating cell (fly, flu, flv) is on the
        // same sheet and within the table's rows otp() to ots() and columns otq() to otu().
        bool sameSheet = workbook.fly == sheetIndex;
        if (!sameSheet
            || workbook.flu < table.otp()
            || workbook.flu > table.ots()
            || workbook.flv < table.otq()
            || workbook.flv > table.otu())
        {
            result.Append(table.ove());
        }
        result.Append('[');
        // Here firstColumn and lastColumn are still relative indexes into otv(), and each name is
        // passed through FormatUtil.ihj; a span writes "[[first:last]]", a single column writes
        // "[name]".
        if (firstColumn != lastColumn)
        {
            result.Append('[');
            result.Append(FormatUtil.ihj(table.otv().aqtq(firstColumn).xxo()));
            result.Append(":");
            result.Append(FormatUtil.ihj(table.otv().aqtq(lastColumn).xxo()));
            result.Append(']');
        }
        else
        {
            result.Append(FormatUtil.ihj(table.otv().aqtq(firstColumn).xxo()));
        }
        result.Append(']');
    }
}
