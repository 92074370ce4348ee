/*
 * Combines two rectangular cell areas into the smallest single area that encloses both. The result
 * is a range reference token rather than a set of separate areas, so cells lying in neither input
 * can be included.
 */
using System;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Union operator between two cell areas.
/// </summary>
internal class AreaUnionOperator : PtgBase
{
    public override byte TokenCode
    {
        get { return 17; }
    }

    public override void AppendTo(StringBuilder builder, FormulaContext context)
    {
        builder.Append(RecordTableEnumerator.b("", 13));
    }

    public override int Precedence
    {
        get { return 1; }
    }

    protected override Cell Apply(CellArea2 left, CellArea2 right, CellAddress sheets, FormulaContext context)
    {
        // Both areas must be valid, otherwise the result is ValueError. Unlike the intersection
        // operator, there is no check here that the areas sit on a single sheet.
        if (left.IsValid && right.IsValid)
        {
            // Rows 1–2, column 1 and rows 5–6, columns 3–4 give rows 1–6, columns 1–4, which
            // includes cells such as row 3, column 2.
            return new RangeReferenceToken(new CellArea2(
                sheets,
                Math.Min(left.FirstRow, right.FirstRow),
                Math.Min(left.FirstColumn, right.FirstColumn),
                Math.Max(left.LastRow, right.LastRow),
                Math.Max(left.LastColumn, right.LastColumn)));
        }
        return ErrorConstant.ValueError;
    }
}
