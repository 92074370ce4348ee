/*
 * A formula operator that intersects two cell ranges, giving the overlapping rectangle as a
 * reference or an error node when the ranges do not overlap.
 */
using System;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal class RangeIntersectOperator : FormulaToken2
{
    public override byte GetPrecedence()
    {
        return 15;
    }

    public override void AppendTo(StringBuilder builder, CellContext2 book)
    {
        int start = 1;
        builder.Append(RecordTableEnumerator.b("", start));
    }

    public override int GetSize()
    {
        return 5;
    }

    protected override Expression Intersect(CellRange12 area1, CellRange12 area2, CellAddress sheet, CellContext2 book)
    {
        // A reference spanning more than one sheet gives the Spill error before any overlap is
        // computed.
        if (sheet != null && sheet.FirstSheet != sheet.LastSheet)
        {
            return FormulaErrorValue.Spill;
        }

        // The overlap takes the later start and the earlier end, so rows 2 to 5 and 4 to 9 give
        // rows 4 to 5; the same applies to columns, and an empty overlap in either gives Name2.
        int fr = Math.Max(area1.StartRow(), area2.StartRow());
        int lr = Math.Min(area1.EndRow(), area2.EndRow());
        if (fr > lr)
        {
            return FormulaErrorValue.Name2;
        }

        int fc = Math.Max(area1.StartColumn2(), area2.StartColumn2());
        int lc = Math.Min(area1.EndColumn(), area2.EndColumn());
        if (fc > lc)
        {
            return FormulaErrorValue.Name2;
        }

        return new ReferenceResolver2(new CellRange12(sheet, fr, fc, lr, lc));
    }

    public RangeIntersectOperator()
    {
    }
}
