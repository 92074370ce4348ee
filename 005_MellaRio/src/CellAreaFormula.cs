/*
 * Represents a rectangular cell area inside a formula and turns it into values, expressions or
 * formula text. Evaluate resolves the area's sheet and then picks one cell: for a multi-cell area
 * it uses the row or column of the owning cell or the evaluation position. Build yields a
 * reference, a single value or a cached expression for one or more sheets. AppendFormula writes
 * the area in A1 or R1C1 style. The owning cell is kept in parent, and Evaluate writes its result
 * back into that cell.
 */
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Formula token that refers to a rectangular area of cells.
/// </summary>
internal class CellAreaFormula : ConstantBase
{
    #region Fields

    private const int NoSheetIndex = 65534;

    /// <summary>
    /// The referenced rectangle; its Sheet may be null, and a null sheet means the evaluation
    /// context's worksheet throughout.
    /// </summary>
    private CellArea area;
    /// <summary>
    /// Owning cell set through TrySetParent; Evaluate reads its position and stores results into
    /// it.
    /// </summary>
    private ICellValue parent;

    #endregion Fields

    #region Constructors

    public CellAreaFormula(CellArea area)
    {
        this.area = area;
    }

    #endregion Constructors

    #region Properties

    public CellArea Area
    {
        get { return area; }
    }

    public override ICellValue Parent
    {
        get { return parent; }
    }

    #endregion Properties

    #region Methods

    public override ValueKind GetValueType()
    {
        return ValueKind.Area;
    }

    public override object GetValue()
    {
        return area;
    }

    public override ArgumentScope GetDefaultResult(EvalContext context)
    {
        return ArgumentScope.Reference;
    }

    public override byte GetPrecedence()
    {
        return 255;
    }

    /// <summary>
    /// Always accepts the cell and reports success; a later call replaces the earlier parent.
    /// </summary>
    public override bool TrySetParent(ICellValue cell)
    {
        parent = cell;
        return true;
    }

    /// <summary>
    /// True only when a resolved sheet exists and belongs to a different book than the context; a
    /// null or self-referencing sheet counts as local.
    /// </summary>
    internal bool IsExternalSheet(EvalContext context)
    {
        SheetRef sheet = ResolveSheet(context);
        if (sheet != null)
            return sheet.BookIndex != context.GetBookIndex();
        return false;
    }

    public override Operand Evaluate(EvalContext context)
    {
        SheetRef sheet = ResolveSheet(context);
        // An area spanning several sheets cannot be narrowed to one value, so it evaluates to a
        // reference error.
        if (sheet != null && sheet.FirstSheetIndex != sheet.LastSheetIndex)
            return ParseResult.RefError;

        if (parent == null)
            return EvaluateAt(context, sheet, context.Row, context.Column, true);

        // An up-to-date owner already holds this token's result, so it is returned without reading
        // the area again.
        if (!parent.NeedsCalculation(context))
            return parent.GetValue(context);

        // With no explicit sheet, the area belongs to the owner's worksheet. If that is not the
        // context's worksheet, a sheet reference is built for the owner's sheet index so the cell
        // is read from there.
        if (sheet == null
            && !object.ReferenceEquals(parent.GetContainer().GetWorksheet(), context.Worksheet))
        {
            int index = parent.GetContainer().GetWorksheet().GetIndex();
            sheet = context.GetSheetRef(index, index);
        }

        Operand result = EvaluateAt(context, sheet, parent.GetRow(), parent.GetColumn(), true);
        ICellValue cell = parent;
        // Parent is cleared while the result is stored and restored afterwards. If SetValue leads
        // back into Evaluate, that call takes the parentless branch instead of writing into the
        // owner again.
        parent = null;
        cell.SetValue(result, context, true);
        parent = cell;
        return result;
    }

    /// <summary>
    /// Offsets are added to the top-left corner, so (1, 2) on an area starting at row 3, column 4
    /// reads row 4, column 6. Reading happens without recalculating the target.
    /// </summary>
    public override Operand EvaluateOffset(int rowOffset, int columnOffset, EvalContext context)
    {
        return EvaluateCell(context, ResolveSheet(context),
            rowOffset + area.FirstRow, columnOffset + area.FirstColumn, false);
    }

    /// <summary>
    /// Narrows the area to one cell using the given position. For rows 0–4 in column 0 at row 2,
    /// the result is cell (2, 0). At row 7 the result is a value error. A single cell ignores the
    /// position, and a single row or column fixes that coordinate.
    /// </summary>
    private Operand EvaluateAt(EvalContext context, SheetRef sheet, int row, int column, bool calculate)
    {
        if (area.FirstRow == area.LastRow)
        {
            if (area.FirstColumn == area.LastColumn)
            {
                row = area.FirstRow;
                column = area.FirstColumn;
            }
            else
            {
                if (area.FirstColumn > column || area.LastColumn < column)
                    return ParseResult.ValueError;
                row = area.FirstRow;
            }
        }
        else
        {
            if (area.FirstRow > row || area.LastRow < row)
                return ParseResult.ValueError;
            if (area.FirstColumn == area.LastColumn)
                column = area.FirstColumn;
            else if (area.FirstColumn > column || area.LastColumn < column)
                return ParseResult.ValueError;
        }

        return EvaluateCell(context, sheet, row, column, calculate);
    }

    /// <summary>
    /// Reads from the context worksheet, an external book, or another local sheet. Only the local
    /// paths honour calculate; external cells are read as stored, using the first sheet index.
    /// </summary>
    private Operand EvaluateCell(EvalContext context, SheetRef sheet, int row, int column, bool calculate)
    {
        if (sheet == null)
        {
            ICellValue cell = context.Worksheet.GetCells().GetCell(row, column);
            if (calculate)
                return ResolveValue(cell, context);
            return CriteriaHelper.GetCellValue(cell, context);
        }

        if (sheet.BookIndex != context.GetBookIndex())
        {
            return CriteriaHelper.GetCellValue(RangeHelper.GetExternalCell(context.GetSheets(),
                sheet.BookIndex, sheet.FirstSheetIndex, row, column), context);
        }

        // A sheet index past the end of the sheet table yields a reference error instead of a
        // lookup.
        if (sheet.FirstSheetIndex >= context.GetSheets().Count)
            return ParseResult.RefError;

        ICellValue target = context.GetSheets().GetSheet(sheet.FirstSheetIndex).GetCells().GetCell(row, column);
        if (calculate)
            return ResolveValue(target, context);
        return CriteriaHelper.GetCellValue(target, context);
    }

    /// <summary>
    /// A missing cell gives null. A formula cell is recalculated first only when auto-calculation
    /// is on and the cell reports it needs calculation.
    /// </summary>
    private Operand ResolveValue(ICellValue cell, EvalContext context)
    {
        if (cell == null)
            return null;

        if (cell.HasFormula() && context.AutoCalculate && cell.NeedsCalculation(context))
            CriteriaHelper.Calculate(cell, context);

        return cell.GetValue(context);
    }

    /// <summary>
    /// A sheet whose first and last indices both equal NoSheetIndex is turned into null when its
    /// book has type SelfReference, so such references read from the current worksheet.
    /// </summary>
    private SheetRef ResolveSheet(EvalContext context)
    {
        SheetRef sheet = area.Sheet;
        if (sheet != null
            && sheet.FirstSheetIndex == NoSheetIndex
            && sheet.LastSheetIndex == NoSheetIndex
            && context.GetSheets().GetExternalBooks().GetBook(sheet.BookIndex).GetBookType() == CellType.SelfReference)
        {
            sheet = null;
        }
        return sheet;
    }

    /// <summary>
    /// True only for a sheet in the current book whose first index is at or beyond the sheet count.
    /// EvaluateOrError and Build turn that case into a reference error.
    /// </summary>
    internal bool IsReferenceInRange(SheetRef sheet, EvalContext context)
    {
        if (sheet == null)
            return false;
        if (sheet.BookIndex != context.GetBookIndex())
            return false;
        return sheet.FirstSheetIndex >= context.GetSheets().Count;
    }

    public override Operand EvaluateOrError(EvalContext context)
    {
        if (IsReferenceInRange(ResolveSheet(context), context))
            return ParseResult.RefError;
        return this;
    }

    public override Expression Build(EvalContext context, ArgumentScope scope)
    {
        SheetRef sheet = ResolveSheet(context);
        if (IsReferenceInRange(sheet, context))
            return new ExpressionResult((Operand)ParseResult.RefError);

        // In reference scope the area is returned as is. When ResolveSheet replaced the sheet, a
        // copy carries the resolved sheet so the original area stays unchanged.
        if (scope == ArgumentScope.Reference)
        {
            CellArea target = area;
            if (!object.ReferenceEquals(sheet, area.Sheet))
            {
                target = new CellArea(area);
                target.Sheet = sheet;
            }
            return new CellArrayResult(target);
        }

        // A single cell is read immediately as a value, without recalculation. The read goes to
        // the current worksheet, another local sheet or an external book depending on the resolved
        // sheet.
        if (area.IsSingleCell)
        {
            Operand value;
            if (sheet == null || object.ReferenceEquals(sheet, context.SheetReference))
            {
                value = CriteriaHelper.GetCellValue(
                    context.Worksheet.GetCells().GetCell(area.FirstRow, area.FirstColumn), context);
            }
            else if (sheet.BookIndex == context.GetBookIndex())
            {
                value = CriteriaHelper.GetCellValue(context.GetSheets().GetSheet(sheet.FirstSheetIndex)
                    .GetCells().GetCell(area.FirstRow, area.FirstColumn), context);
            }
            else
            {
                value = CriteriaHelper.GetCellValue(RangeHelper.GetExternalCell(context.GetSheets(),
                    sheet.BookIndex, sheet.FirstSheetIndex, area.FirstRow, area.FirstColumn), context);
            }
            return new ExpressionResult(value, ValueKind.Area);
        }

        if (sheet == null)
            sheet = context.SheetReference;

        // Expressions are cached per area and sheet, so a repeated Build on the same context
        // reuses the stored result.
        Expression result = context.GetCachedExpression(area, sheet);
        if (result != null)
            return result;

        if (object.ReferenceEquals(sheet, context.SheetReference))
        {
            result = CreateReference(context, context.Worksheet.GetCells());
            context.SetCachedExpression(area, sheet, result);
            return result;
        }

        if (sheet.BookIndex != context.GetBookIndex())
        {
            result = new DeferredReference(context, area);
            context.SetCachedExpression(area, sheet, null);
            return result;
        }

        SheetTable sheets = context.GetSheets();
        if (sheet.FirstSheetIndex == sheet.LastSheetIndex)
        {
            result = CreateReference(context, sheets.GetSheet(sheet.FirstSheetIndex).GetCells());
        }
        else
        {
            // One expression is built per sheet in the span; sheets 2 to 4 give 2 − 2 + 1 = 3
            // items. They are combined with the area's row and column counts.
            Expression[] items = new Expression[sheet.LastSheetIndex - sheet.FirstSheetIndex + 1];
            for (int i = 0; i < items.Length; i++)
                items[i] = CreateReference(context, sheets.GetSheet(sheet.FirstSheetIndex + i).GetCells());
            result = new ArrayExpression(items, area.RowCount, area.ColumnCount);
        }

        context.SetCachedExpression(area, sheet, result);
        return result;
    }

    private Expression CreateReference(EvalContext context, ArrayReference cells)
    {
        // Multi-row areas become a full area reference. A single row is read through the row's own
        // lookup, limited to the first through last column.
        if (area.RowCount != 1)
        {
            return new AreaReference(context, cells, area.FirstRow, area.FirstColumn,
                area.LastRow, area.LastColumn);
        }

        ArgumentRef row = cells.GetRow(area.FirstRow);
        // A row absent from the cell store gives an error expression one row high and as wide as
        // the area.
        if (row == null)
            return new ErrorExpression((Operand[])null, false, 0, area.ColumnCount, 0, 1, ValueKind.Area);

        return new OffsetExpression(context, row, area.FirstColumn, area.LastColumn);
    }

    public override void AppendFormula(StringBuilder builder, EvalContext context)
    {
        // With no context the sheet name is written from the sheet alone; otherwise the context
        // helps format it.
        if (area.Sheet != null)
        {
            if (context == null)
                FormulaPrinter.AppendSheetName(area.Sheet, builder);
            else
                FormulaPrinter.AppendSheetName(context, area.Sheet, builder);
            builder.Append('!');
        }

        if (context != null)
        {
            //Whole rows
            if (area.FirstColumn == 0
                && area.IsFirstColumnAbsolute == area.IsLastColumnAbsolute
                && area.LastColumn == context.GetMaxColumn())
            {
                if (context.IsA1Style)
                {
                    if (area.IsFirstRowAbsolute)
                        builder.Append('$');
                    builder.Append(area.FirstRow + 1);
                    builder.Append(':');
                    if (area.IsLastRowAbsolute)
                        builder.Append('$');
                    builder.Append(area.LastRow + 1);
                }
                else
                {
                    builder.Append('R');
                    AppendIndex(builder, area.FirstRow, area.IsFirstRowAbsolute, context.Row);
                    builder.Append(RecordTableEnumerator.b("", 15));
                    AppendIndex(builder, area.LastRow, area.IsLastRowAbsolute, context.Row);
                }
                return;
            }

            //Whole columns
            if (area.FirstRow == 0
                && area.IsFirstRowAbsolute == area.IsLastRowAbsolute
                && area.LastRow == context.GetMaxRow())
            {
                if (context.IsA1Style)
                {
                    if (area.IsFirstColumnAbsolute)
                        builder.Append('$');
                    builder.Append(ColumnNames.GetColumnName(area.FirstColumn));
                    builder.Append(':');
                    if (area.IsLastColumnAbsolute)
                        builder.Append('$');
                    builder.Append(ColumnNames.GetColumnName(area.LastColumn));
                }
                else
                {
                    builder.Append('C');
                    AppendIndex(builder, area.FirstColumn, area.IsFirstColumnAbsolute, context.Column);
                    builder.Append(RecordTableEnumerator.b("", 15));
                    AppendIndex(builder, area.LastColumn, area.IsLastColumnAbsolute, context.Column);
                }
                return;
            }

            // R1C1 style writes both corners unless IsSingleCellText allows the single-corner
            // form.
            if (!context.IsA1Style)
            {
                builder.Append('R');
                AppendIndex(builder, area.FirstRow, area.IsFirstRowAbsolute, context.Row);
                builder.Append('C');
                AppendIndex(builder, area.FirstColumn, area.IsFirstColumnAbsolute, context.Column);
                if (IsSingleCellText())
                    return;
                builder.Append(RecordTableEnumerator.b("", 15));
                AppendIndex(builder, area.LastRow, area.IsLastRowAbsolute, context.Row);
                builder.Append('C');
                AppendIndex(builder, area.LastColumn, area.IsLastColumnAbsolute, context.Column);
                return;
            }
        }

        // A1 style, which is also the fallback when no context is given: "$" precedes each
        // absolute part, and rows are printed one-based.
        if (area.IsFirstColumnAbsolute)
            builder.Append('$');
        builder.Append(ColumnNames.GetColumnName(area.FirstColumn));
        if (area.IsFirstRowAbsolute)
            builder.Append('$');
        builder.Append(area.FirstRow + 1);
        if (IsSingleCellText())
            return;
        builder.Append(':');
        if (area.IsLastColumnAbsolute)
            builder.Append('$');
        builder.Append(ColumnNames.GetColumnName(area.LastColumn));
        if (area.IsLastRowAbsolute)
            builder.Append('$');
        builder.Append(area.LastRow + 1);
    }

    /// <summary>
    /// A single cell that was not written as an explicit area prints as one corner rather than as a
    /// pair of identical corners.
    /// </summary>
    private bool IsSingleCellText()
    {
        return !area.IsExplicitArea
            && area.FirstRow == area.LastRow
            && area.FirstColumn == area.LastColumn;
    }

    /// <summary>
    /// Absolute indices print one-based, so 5 gives "6". Relative indices print in brackets as the
    /// distance from the current position, so 5 at current 3 gives "[2]" and 1 at current 3 gives
    /// "[-2]".
    /// </summary>
    private static void AppendIndex(StringBuilder builder, int index, bool isAbsolute, int current)
    {
        if (isAbsolute)
        {
            builder.Append(index + 1);
        }
        else
        {
            builder.Append('[');
            builder.Append(index - current);
            builder.Append(']');
        }
    }

    #endregion Methods
}
