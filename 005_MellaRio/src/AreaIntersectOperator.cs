/*
 * Computes the overlap of two rectangular cell areas for a formula. It returns a range reference
 * token covering the shared rows and columns, or a shared error constant when the areas cannot be
 * intersected. Its precedence value is 5, against 1 for the union operator.
 */
using System;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Intersection operator between two cell areas.
/// </summary>
internal class AreaIntersectOperator : PtgBase
{
    public override byte TokenCode
    {
        get { return 15; }
    }

    public override void AppendTo(StringBuilder builder, FormulaContext context)
    {
        builder.Append(RecordTableEnumerator.b("", 15));
    }

    public override int Precedence
    {
        get { return 5; }
    }

    protected override Cell Apply(CellArea2 left, CellArea2 right, CellAddress sheets, FormulaContext context)
    {
        // A reference whose first and last sheets differ spans several sheets, so no single
        // overlapping area can be built.
        if (sheets != null && sheets.FirstSheet != sheets.LastSheet)
            return ErrorConstant.ValueError;

        // The overlap runs from the larger first index to the smaller last one. For example, rows
        // 1–5 and 3–8 give rows 3–5, while rows 1–2 and 4–6 give 4 > 2, which returns NullError.
        int firstRow = Math.Max(left.FirstRow, right.FirstRow);
        int lastRow = Math.Min(left.LastRow, right.LastRow);
        if (firstRow > lastRow)
            return ErrorConstant.NullError;

        int firstColumn = Math.Max(left.FirstColumn, right.FirstColumn);
        int lastColumn = Math.Min(left.LastColumn, right.LastColumn);
        if (firstColumn > lastColumn)
            return ErrorConstant.NullError;

        return new RangeReferenceToken(new CellArea2(sheets, firstRow, firstColumn, lastRow, lastColumn));
    }
}
