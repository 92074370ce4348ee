/*
 * Evaluates, compiles and prints a formula reference to a rectangular cell area, which may be on
 * the current sheet, on other sheets of the same book, or in an external book. Evaluate reduces
 * the area to one cell by implicit intersection with the evaluating cell's row or column
 * (Intersect, then CreateValue, then GetTokenValue). Compile instead builds operand objects over
 * the whole area and caches them in the context per range and reference. GetSheetReference is
 * consulted first by nearly every path and may drop the range's sheet reference. AppendTo writes
 * the reference in A1 or R1C1 text.
 */
using System.Text;

/// <summary>
/// This expression represents a reference to a contiguous rectangular area.
/// </summary>
internal class AreaReference : BaseValue
{
    /// <summary>
    /// The area this expression covers, including its optional sheet reference and the absolute or
    /// relative flag of each row and column end.
    /// </summary>
    private CellRange range;
    /// <summary>
    /// Cell token set through TrySetToken; when present, Evaluate intersects with this token's row
    /// and column instead of the context's and stores the result back into it.
    /// </summary>
    private RefToken token;

    public AreaReference(CellRange range)
    {
        this.range = range;
    }

    public CellRange Range
    {
        get { return range; }
    }

    /// <summary>
    /// Despite the name, this compares book indices: it is true only when a sheet reference
    /// survives GetSheetReference and points at a book other than the context's. A null reference
    /// yields false.
    /// </summary>
    internal bool IsOtherSheet(EvalContext context)
    {
        CellReference reference = GetSheetReference(context);
        if (reference != null)
        {
            return reference.BookIndex != context.GetBookIndex();
        }
        return false;
    }

    public override ValueKind Kind
    {
        get { return ValueKind.Reference; }
    }

    public override object Value
    {
        get { return range; }
    }

    /// <summary>
    /// Always returns CellValue.Default, whatever the context.
    /// </summary>
    public override CellValue ResolveSource(EvalContext context)
    {
        return CellValue.Default;
    }

    public override byte ClassCode
    {
        get { return 255; }
    }

    public override RefToken Token
    {
        get { return token; }
    }

    /// <summary>
    /// Accepts any token, including null, and always reports success.
    /// </summary>
    public override bool TrySetToken(RefToken value)
    {
        token = value;
        return true;
    }

    /// <summary>
    /// A reference spanning more than one sheet cannot reduce to a single value, so it yields a
    /// #REF! error before any token handling.
    /// </summary>
    public override Expression Evaluate(EvalContext context)
    {
        CellReference reference = GetSheetReference(context);
        if (reference != null && reference.FirstSheet != reference.LastSheet)
        {
            return ErrorValues.RefError;
        }
        // Without a token the evaluating cell's position in the context drives the implicit
        // intersection.
        if (token == null)
        {
            return Intersect(context, reference, context.Row, (int)context.Column, true);
        }
        if (!token.NeedsCalculation(context))
        {
            return token.GetValue(context);
        }
        // When the range names no sheet but the token's owning sheet is not the one being
        // evaluated, the owner's sheet index is turned into a reference so that the intersection
        // reads cells from the token's sheet.
        if (reference == null && !ReferenceEquals(token.GetOwner().GetSheet(), context.CurrentSheet))
        {
            int index = token.GetOwner().GetSheet().GetIndex();
            reference = context.GetReference(index, index);
        }
        Expression result = Intersect(context, reference, token.GetRow(), token.GetColumn(), true);
        // The token is cleared while SetValue runs, so any call back into Evaluate on this
        // instance during that time takes the token-less branch above; it is restored afterwards.
        RefToken current = token;
        token = null;
        current.SetValue(result, context, true);
        token = current;
        return result;
    }

    /// <summary>
    /// Addresses the cell at the given offsets from the area's first corner, e.g. first corner
    /// (3,2) with offsets (1,1) gives (4,3); calculate is false, so the cell is converted with
    /// ArrayUtils.ToExpression rather than evaluated.
    /// </summary>
    public override Expression ShiftReference(int rowOffset, int columnOffset, EvalContext context)
    {
        return CreateValue(context, GetSheetReference(context), rowOffset + range.GetFirstRow(), columnOffset + range.GetFirstColumn(), false);
    }

    /// <summary>
    /// Implicit intersection. A single cell returns itself. A single row keeps its row but needs
    /// the column inside its span. A multi-row area needs the row inside its span; a single column
    /// then keeps its column, a wider area also needs the column inside. Example: rows 0..9,
    /// columns 2..2, row 4 gives cell (4,2), while row 12 gives #VALUE!.
    /// </summary>
    private Expression Intersect(EvalContext context, CellReference reference, int row, int column, bool calculate)
    {
        if (range.GetFirstRow() == range.GetLastRow())
        {
            if (range.GetFirstColumn() == range.GetLastColumn())
            {
                row = range.GetFirstRow();
                column = range.GetFirstColumn();
            }
            else
            {
                if (range.GetFirstColumn() > column || range.GetLastColumn() < column)
                {
                    return ErrorValues.ValueError;
                }
                row = range.GetFirstRow();
            }
        }
        else
        {
            if (range.GetFirstRow() > row || range.GetLastRow() < row)
            {
                return ErrorValues.ValueError;
            }
            if (range.GetFirstColumn() == range.GetLastColumn())
            {
                column = range.GetFirstColumn();
            }
            else if (range.GetFirstColumn() > column || range.GetLastColumn() < column)
            {
                return ErrorValues.ValueError;
            }
        }
        return CreateValue(context, reference, row, column, calculate);
    }

    /// <summary>
    /// Reads the cell token at (row, column) from the sheet chosen by the reference. A null
    /// reference means the current sheet, a different book index goes through
    /// RangeHelper.GetExternalToken, and a sheet index at or beyond the sheet count gives #REF!.
    /// </summary>
    private Expression CreateValue(EvalContext context, CellReference reference, int row, int column, bool calculate)
    {
        RefToken cell;
        if (reference == null)
        {
            cell = context.CurrentSheet.GetSource().GetToken(row, column);
        }
        else
        {
            if (reference.BookIndex != context.GetBookIndex())
            {
                return ArrayUtils.ToExpression(RangeHelper.GetExternalToken(context.GetSheets(), (int)reference.BookIndex, (int)reference.FirstSheet, row, column), context);
            }
            if (reference.FirstSheet >= context.GetSheets().Count)
            {
                return ErrorValues.RefError;
            }
            cell = context.GetSheets().GetSheet((int)reference.FirstSheet).GetSource().GetToken(row, column);
        }
        // With calculate set the cell's value is returned, recalculating it if needed; otherwise
        // the token itself is converted to an expression.
        if (calculate)
        {
            return GetTokenValue(cell, context);
        }
        return ArrayUtils.ToExpression(cell, context);
    }

    /// <summary>
    /// A missing cell gives null rather than an error. A formula cell is recalculated first only
    /// when the context allows recalculation and the cell reports it needs it, so the value
    /// returned is current.
    /// </summary>
    private Expression GetTokenValue(RefToken cell, EvalContext context)
    {
        if (cell == null)
        {
            return null;
        }
        if (cell.HasFormula() && context.Recalculate && cell.NeedsCalculation(context))
        {
            ArrayUtils.Calculate(cell, context);
        }
        return cell.GetValue(context);
    }

    /// <summary>
    /// Returns the range's sheet reference, or null when both sheet indices equal 65534 and the
    /// referenced external book is of kind AddIn. Callers then treat such a range as being on the
    /// current sheet.
    /// </summary>
    private CellReference GetSheetReference(EvalContext context)
    {
        CellReference reference = range.GetReference();
        if (reference != null
            && reference.FirstSheet == 65534
            && reference.LastSheet == 65534
            && context.GetSheets().GetExternalBooks().GetBook((int)reference.BookIndex).GetKind() == CellKind.AddIn)
        {
            reference = null;
        }
        return reference;
    }

    /// <summary>
    /// True only for a non-null reference into the context's own book whose first sheet index is at
    /// or past the sheet count. Validate and Compile both turn that case into #REF!.
    /// </summary>
    internal bool IsValidFor(CellReference reference, EvalContext context)
    {
        if (reference == null)
        {
            return false;
        }
        if (reference.BookIndex != context.GetBookIndex())
        {
            return false;
        }
        return reference.FirstSheet >= context.GetSheets().Count;
    }

    public override Expression Validate(EvalContext context)
    {
        if (IsValidFor(GetSheetReference(context), context))
        {
            return ErrorValues.RefError;
        }
        return this;
    }

    public override FormulaResult Compile(EvalContext context, CellValue mode)
    {
        CellReference reference = GetSheetReference(context);
        if (IsValidFor(reference, context))
        {
            return new ErrorValue((Expression)ErrorValues.RefError);
        }
        // In default mode the range itself becomes the operand. If GetSheetReference dropped the
        // sheet reference, a copy of the range carries the adjusted one, so the stored range is
        // never modified.
        if (mode == CellValue.Default)
        {
            CellRange target = range;
            if (!ReferenceEquals(reference, range.GetReference()))
            {
                target = new CellRange(range);
                target.SetReference(reference);
            }
            return new RangeOperand2(target);
        }
        // A single cell compiles to its converted token wrapped with ValueKind.Reference; the
        // sheet is resolved the same way CreateValue resolves it, but without the sheet-count
        // check.
        if (range.IsSingleCell())
        {
            Expression value;
            if (reference == null || ReferenceEquals(reference, context.CurrentReference))
            {
                value = ArrayUtils.ToExpression(context.CurrentSheet.GetSource().GetToken(range.GetFirstRow(), range.GetFirstColumn()), context);
            }
            else if (reference.BookIndex != context.GetBookIndex())
            {
                value = ArrayUtils.ToExpression(RangeHelper.GetExternalToken(context.GetSheets(), (int)reference.BookIndex, (int)reference.FirstSheet, range.GetFirstRow(), range.GetFirstColumn()), context);
            }
            else
            {
                value = ArrayUtils.ToExpression(context.GetSheets().GetSheet((int)reference.FirstSheet).GetSource().GetToken(range.GetFirstRow(), range.GetFirstColumn()), context);
            }
            return new ErrorValue(value, ValueKind.Reference);
        }
        if (reference == null)
        {
            reference = context.CurrentReference;
        }
        // Later compiles of the same range and reference reuse the operand cached in the context.
        FormulaResult result = context.GetCachedResult(range, reference);
        if (result != null)
        {
            return result;
        }
        if (ReferenceEquals(reference, context.CurrentReference))
        {
            result = CreateOperand(context, context.CurrentSheet.GetSource());
            context.SetCachedResult(range, reference, result);
            return result;
        }
        // External areas become an ExternalReference; null is cached for them, so the lookup above
        // misses and a new ExternalReference is built on each compile.
        if (reference.BookIndex != context.GetBookIndex())
        {
            result = new ExternalReference(context, range);
            context.SetCachedResult(range, reference, null);
            return result;
        }
        Sheet sheets = context.GetSheets();
        if (reference.FirstSheet == reference.LastSheet)
        {
            result = CreateOperand(context, sheets.GetSheet((int)reference.FirstSheet).GetSource());
        }
        else
        {
            // One operand per sheet of a 3D reference; for example FirstSheet 2 and LastSheet 4
            // give an array of three, combined with the area's row and column counts.
            FormulaResult[] results = new FormulaResult[reference.LastSheet - reference.FirstSheet + 1];
            for (int i = 0; i < results.Length; i++)
            {
                results[i] = CreateOperand(context, sheets.GetSheet(reference.FirstSheet + i).GetSource());
            }
            result = new AreaOperand(results, range.GetRowCount(), range.GetColumnCount());
        }
        context.SetCachedResult(range, reference, result);
        return result;
    }

    /// <summary>
    /// A one-row area reads that row's record directly. A missing row gives an empty ArrayOperand
    /// as wide as the area's column count. Taller areas use a SliceOperand over both corners.
    /// </summary>
    private FormulaResult CreateOperand(EvalContext context, SheetSource source)
    {
        if (range.GetRowCount() == 1)
        {
            CellRecord row = source.GetRow(range.GetFirstRow());
            if (row == null)
            {
                return new ArrayOperand((Expression[])null, false, 0, range.GetColumnCount(), 0, 1, ValueKind.Reference);
            }
            return new CellOperand(context, row, range.GetFirstColumn(), range.GetLastColumn());
        }
        return new SliceOperand(context, source, range.GetFirstRow(), range.GetFirstColumn(), range.GetLastRow(), range.GetLastColumn());
    }

    /// <summary>
    /// Writes the sheet prefix followed by '!' when the range has a sheet reference, using the
    /// context-aware formatter only when a context is given.
    /// </summary>
    public override void AppendTo(StringBuilder builder, EvalContext context)
    {
        if (range.GetReference() != null)
        {
            if (context == null)
            {
                NameFormatter.AppendSheetName(range.GetReference(), builder);
            }
            else
            {
                NameFormatter.AppendSheetName(context, range.GetReference(), builder);
            }
            builder.Append('!');
        }
        // Whole-row and whole-column shorthand and R1C1 output need a context, for its maximum
        // column and row and its style flag. Without a context, output always falls through to the
        // A1 corner form at the end.
        if (context != null)
        {
            // Columns 0 through the context's maximum, with matching absolute flags at both ends,
            // count as whole rows. Rows are printed 1-based, so absolute rows 4..6 print as
            // "$5:$7" in A1 style.
            if (range.GetFirstColumn() == 0
                && range.IsFirstColumnAbsolute() == range.IsLastColumnAbsolute()
                && range.GetLastColumn() == context.GetMaxColumn())
            {
                if (context.UseA1Style)
                {
                    if (range.IsFirstRowAbsolute())
                    {
                        builder.Append('$');
                    }
                    builder.Append(range.GetFirstRow() + 1);
                    builder.Append(':');
                    if (range.IsLastRowAbsolute())
                    {
                        builder.Append('$');
                    }
                    builder.Append(range.GetLastRow() + 1);
                    return;
                }
                // In R1C1 an absolute row prints its 1-based index and a relative one prints its
                // offset from context.Row in brackets. For example, row 5 evaluated from row 2
                // prints "[3]".
                builder.Append('R');
                if (range.IsFirstRowAbsolute())
                {
                    builder.Append(range.GetFirstRow() + 1);
                }
                else
                {
                    builder.Append('[');
                    builder.Append(range.GetFirstRow() - context.Row);
                    builder.Append(']');
                }
                builder.Append(":");
                if (range.IsLastRowAbsolute())
                {
                    builder.Append(range.GetLastRow() + 1);
                }
                else
                {
                    builder.Append('[');
                    builder.Append(range.GetLastRow() - context.Row);
                    builder.Append(']');
                }
                return;
            }
            // The mirror case for whole columns: rows 0 through the context's maximum row, with
            // matching absolute flags at both ends.
            if (range.GetFirstRow() == 0
                && range.IsFirstRowAbsolute() == range.IsLastRowAbsolute()
                && range.GetLastRow() == context.GetMaxRow())
            {
                if (context.UseA1Style)
                {
                    if (range.IsFirstColumnAbsolute())
                    {
                        builder.Append('$');
                    }
                    builder.Append(ColumnLabel.GetName(range.GetFirstColumn()));
                    builder.Append(':');
                    if (range.IsLastColumnAbsolute())
                    {
                        builder.Append('$');
                    }
                    builder.Append(ColumnLabel.GetName(range.GetLastColumn()));
                    return;
                }
                builder.Append('C');
                if (range.IsFirstColumnAbsolute())
                {
                    builder.Append(range.GetFirstColumn() + 1);
                }
                else
                {
                    builder.Append('[');
                    builder.Append(range.GetFirstColumn() - context.Column);
                    builder.Append(']');
                }
                builder.Append(":");
                if (range.IsLastColumnAbsolute())
                {
                    builder.Append(range.GetLastColumn() + 1);
                }
                else
                {
                    builder.Append('[');
                    builder.Append(range.GetLastColumn() - context.Column);
                    builder.Append(']');
                }
                return;
            }
            // General R1C1 form. Each end's row and column print as a 1-based index when absolute
            // or as a bracketed offset from the context position when relative.
            if (!context.UseA1Style)
            {
                builder.Append('R');
                if (range.IsFirstRowAbsolute())
                {
                    builder.Append(range.GetFirstRow() + 1);
                }
                else
                {
                    builder.Append('[');
                    builder.Append(range.GetFirstRow() - context.Row);
                    builder.Append(']');
                }
                builder.Append('C');
                if (range.IsFirstColumnAbsolute())
                {
                    builder.Append(range.GetFirstColumn() + 1);
                }
                else
                {
                    builder.Append('[');
                    builder.Append(range.GetFirstColumn() - context.Column);
                    builder.Append(']');
                }
                // A single cell not marked as an explicit area prints only its first corner.
                if (!range.IsExplicitArea()
                    && range.GetFirstRow() == range.GetLastRow()
                    && range.GetFirstColumn() == range.GetLastColumn())
                {
                    return;
                }
                builder.Append(":");
                if (range.IsLastRowAbsolute())
                {
                    builder.Append(range.GetLastRow() + 1);
                }
                else
                {
                    builder.Append('[');
                    builder.Append(range.GetLastRow() - context.Row);
                    builder.Append(']');
                }
                builder.Append('C');
                if (range.IsLastColumnAbsolute())
                {
                    builder.Append(range.GetLastColumn() + 1);
                }
                else
                {
                    builder.Append('[');
                    builder.Append(range.GetLastColumn() - context.Column);
                    builder.Append(']');
                }
                return;
            }
        }
        // A1 corner form, with a '$' before each absolute column label or row number and rows
        // printed 1-based. The second corner is omitted under the same single-cell rule as the
        // R1C1 form.
        if (range.IsFirstColumnAbsolute())
        {
            builder.Append('$');
        }
        builder.Append(ColumnLabel.GetName(range.GetFirstColumn()));
        if (range.IsFirstRowAbsolute())
        {
            builder.Append('$');
        }
        builder.Append(range.GetFirstRow() + 1);
        if (!range.IsExplicitArea()
            && range.GetFirstRow() == range.GetLastRow()
            && range.GetFirstColumn() == range.GetLastColumn())
        {
            return;
        }
        builder.Append(':');
        if (range.IsLastColumnAbsolute())
        {
            builder.Append('$');
        }
        builder.Append(ColumnLabel.GetName(range.GetLastColumn()));
        if (range.IsLastRowAbsolute())
        {
            builder.Append('$');
        }
        builder.Append(range.GetLastRow() + 1);
    }
}
