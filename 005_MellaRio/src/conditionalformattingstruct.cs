/*
 * Defines two binary reference operators, intersection and range, that each override Combine.
 * Combine receives both operand ranges and returns a new ReferenceToken or a shared error token.
 * Intersection keeps the overlap, while the range operator keeps the bounding box of both ranges.
 */
using System;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal class IntersectionToken : TokenBase
{
    public override byte TypeCode
    {
        get { return 15; }
    }

    public override void AppendTo(StringBuilder builder, Context context)
    {
        builder.Append(RecordTableEnumerator.b("⨉", 9));
    }

    public override int Precedence
    {
        get { return 5; }
    }

    protected override Operand Combine(CellRange2 left, CellRange2 right, CellPosition sheet, Context context)
    {
        // A reference spanning several sheets cannot be intersected and yields the value error.
        if (sheet != null && sheet.FirstSheet != sheet.LastSheet)
        {
            return ErrorCodeToken.ValueError;
        }

        // Rows 1–5 and rows 3–10 overlap in rows 3–5. Rows 1–2 and rows 4–6 give first 4 > last 2,
        // so the result is the null error.
        int firstRow = Math.Max(left.FirstRow, right.FirstRow);
        int lastRow = Math.Min(left.LastRow, right.LastRow);
        if (firstRow > lastRow)
        {
            return ErrorCodeToken.NullError;
        }

        int firstColumn = Math.Max(left.FirstColumn, right.FirstColumn);
        int lastColumn = Math.Min(left.LastColumn, right.LastColumn);
        if (firstColumn > lastColumn)
        {
            return ErrorCodeToken.NullError;
        }

        return new ReferenceToken(new CellRange2(sheet, firstRow, firstColumn, lastRow, lastColumn));
    }
}

internal class RangeOperatorToken : TokenBase
{
    public override byte TypeCode
    {
        get { return 17; }
    }

    public override void AppendTo(StringBuilder builder, Context context)
    {
        builder.Append(RecordTableEnumerator.b("〉", 9));
    }

    public override int Precedence
    {
        get { return 1; }
    }

    protected override Operand Combine(CellRange2 left, CellRange2 right, CellPosition sheet, Context context)
    {
        // Both ranges must be valid before their bounds are combined.
        if (!left.IsValid || !right.IsValid)
        {
            return ErrorCodeToken.ValueError;
        }

        // Rows 1–2 in columns 1–2 and rows 4–5 in columns 4–5 combine to rows 1–5 in columns 1–5,
        // so the gaps are included.
        return new ReferenceToken(new CellRange2(sheet, Math.Min(left.FirstRow, right.FirstRow), Math.Min(left.FirstColumn, right.FirstColumn), Math.Max(left.LastRow, right.LastRow), Math.Max(left.LastColumn, right.LastColumn)));
    }
}
