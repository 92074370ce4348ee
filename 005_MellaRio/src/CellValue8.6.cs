/*
 * Resolves a cell's style and evaluates its formula into a bound value. FindCell fills the empty
 * border sides of a style from the facing sides of the four adjacent cells. It reads each
 * neighbour's style through LoadFirstCell and NormalizeCell, which use the index stored in
 * CompareResult or ask Workbook.IndexOf2. WriteRecord and ReadRecord evaluate through a
 * CellContext2 and push and pop this cell as a record around each Evaluate. A state byte set to 1
 * during evaluation and to 2 once settled lets TryWrite and CanRead detect cycles, and ApplyValue
 * stores the final value on the CellBinding held in DataSource.
 */
using System;

internal partial class CellValue8
{
    /// <summary>
    /// Copies the border lines of the neighbouring cells onto the sides of
    /// <paramref name="style" /> that have no line of their own.
    /// </summary>
    private CellStyle5 FindCell(CellStyle5 style, bool clone)
    {
        // Top side: skipped on row 0, and skipped when this style already has a top line. The
        // above cell's bottom line is used only if its line style is non-zero.
        if (row != 0 && (style.GetBordersOrNull() == null || (int)style.GetBorders().GetSide(BorderSide2.Top).GetLineStyle() == 0)) {
            CellInfo4 above = Workbook.GetRows().GetRow(row - 1, true, false);
            if (above != null && !above.IsEmpty()) {
                CellValue8 aboveCell = above.GetCell((int)column);
                if (aboveCell != null) {
                    CellStyle5 aboveStyle = aboveCell.LoadFirstCell();
                    if (aboveStyle.GetBordersOrNull() != null && (int)aboveStyle.GetBorders().GetSide(BorderSide2.Bottom).GetLineStyle() != 0) {
                        // Copy on write: the first side taken from a neighbour replaces style with
                        // a new CellStyle5 built from its base. Clearing clone makes later sides
                        // write into that same new object instead of building another one.
                        if (clone) {
                            style = new CellStyle5(style.GetBase());
                            clone = false;
                        }
                        style.GetBorders().GetSide(BorderSide2.Top).SetLineStyle(aboveStyle.GetBorders().GetSide(BorderSide2.Bottom).GetLineStyle());
                        style.GetBorders().GetSide(BorderSide2.Top).Color.CopyFrom(aboveStyle.GetBorders().GetSide(BorderSide2.Bottom).Color);
                    }
                }
            }
        }

        // Bottom side mirrors the top: there is no lookup below row 1048575, and the lower cell's
        // top line fills an empty bottom line.
        if (row != 1048575 && (style.GetBordersOrNull() == null || (int)style.GetBorders().GetSide(BorderSide2.Bottom).GetLineStyle() == 0)) {
            CellInfo4 below = Workbook.GetRows().GetRow(row + 1, true, false);
            if (below != null && !below.IsEmpty()) {
                CellValue8 belowCell = below.GetCell((int)column);
                if (belowCell != null) {
                    CellStyle5 belowStyle = belowCell.LoadFirstCell();
                    if (belowStyle.GetBordersOrNull() != null && (int)belowStyle.GetBorders().GetSide(BorderSide2.Top).GetLineStyle() != 0) {
                        if (clone) {
                            style = new CellStyle5(style.GetBase());
                            clone = false;
                        }
                        style.GetBorders().GetSide(BorderSide2.Bottom).SetLineStyle(belowStyle.GetBorders().GetSide(BorderSide2.Top).GetLineStyle());
                        style.GetBorders().GetSide(BorderSide2.Bottom).Color.CopyFrom(belowStyle.GetBorders().GetSide(BorderSide2.Top).Color);
                    }
                }
            }
        }

        // currentRow and index carry over into the right-side search. index stays -1 when the left
        // check was skipped, is 0 when the row does not exist, and otherwise holds the FindIndex
        // result for this column.
        CellInfo4 currentRow = null;
        int index = -1;
        if (column != 0 && (style.GetBordersOrNull() == null || (int)style.GetBorders().GetSide(BorderSide2.Left).GetLineStyle() == 0)) {
            currentRow = Workbook.GetRows().GetRow(row, true, false);
            if (currentRow == null) {
                index = 0;
            } else {
                index = currentRow.FindIndex((int)column, 0, currentRow.Count() - 1);
                // The entry at index - 1 is the left neighbour only if its column is exactly one
                // less. For example, for column 5 an entry at column 3 is ignored.
                if (index > 0) {
                    CellValue8 leftCell = currentRow.GetAt(index - 1);
                    if (leftCell.column == column - 1) {
                        CellStyle5 leftStyle = leftCell.LoadFirstCell();
                        if (leftStyle.GetBordersOrNull() != null && (int)leftStyle.GetBorders().GetSide(BorderSide2.Right).GetLineStyle() != 0) {
                            if (clone) {
                                style = new CellStyle5(style.GetBase());
                                clone = false;
                            }
                            style.GetBorders().GetSide(BorderSide2.Left).SetLineStyle(leftStyle.GetBorders().GetSide(BorderSide2.Right).GetLineStyle());
                            style.GetBorders().GetSide(BorderSide2.Left).Color.CopyFrom(leftStyle.GetBorders().GetSide(BorderSide2.Right).Color);
                        }
                    }
                }
            }
        }

        // Right side: there is no lookup past column 16383, and an existing right line is kept, so
        // both cases return before any row lookup.
        if (column == 16383) {
            return style;
        }
        if (style.GetBordersOrNull() != null && (int)style.GetBorders().GetSide(BorderSide2.Right).GetLineStyle() != 0) {
            return style;
        }

        CellValue8 rightCell = null;
        // Reuses the left-side search where it can. With a non-negative index, the next entry is
        // tried and accepted only if it sits at column + 1. With a negative index, the row is
        // searched again for column + 1.
        if (currentRow != null) {
            if (index >= 0) {
                index++;
                if (index < currentRow.Count()) {
                    rightCell = currentRow.GetAt(index);
                    if (rightCell.column != column + 1) {
                        rightCell = null;
                    }
                }
            } else {
                index = currentRow.FindIndex(column + 1, 0, currentRow.Count() - 1);
                if (index >= 0) {
                    rightCell = currentRow.GetAt(index);
                }
            }
        } else if (index < 0) {
            // The left check did not run, so the row is fetched here. When currentRow is null and
            // index is 0, the row was already found missing and no right neighbour is looked for.
            currentRow = Workbook.GetRows().GetRow(row, true, false);
            if (currentRow != null) {
                index = currentRow.FindIndex(column + 1, 0, currentRow.Count() - 1);
                if (index >= 0) {
                    rightCell = currentRow.GetAt(index);
                }
            }
        }

        if (rightCell != null) {
            CellStyle5 rightStyle = rightCell.LoadFirstCell();
            if (rightStyle.GetBordersOrNull() != null && (int)rightStyle.GetBorders().GetSide(BorderSide2.Left).GetLineStyle() != 0) {
                if (clone) {
                    style = new CellStyle5(style.GetBase());
                    clone = false;
                }
                style.GetBorders().GetSide(BorderSide2.Right).SetLineStyle(rightStyle.GetBorders().GetSide(BorderSide2.Left).GetLineStyle());
                style.GetBorders().GetSide(BorderSide2.Right).Color.CopyFrom(rightStyle.GetBorders().GetSide(BorderSide2.Left).Color);
            }
        }
        return style;
    }

    /// <summary>
    /// Resolves this cell's style with the workbook default as the fallback; FindCell calls it on
    /// each neighbour.
    /// </summary>
    internal CellStyle5 LoadFirstCell()
    {
        return NormalizeCell(Workbook.Styles().DefaultStyle());
    }

    /// <summary>
    /// Returns the style this cell refers to, or <paramref name="style" /> when there is none.
    /// </summary>
    internal CellStyle5 NormalizeCell(CellStyle5 style)
    {
        // A CompareResult of 15 returns the fallback before ComputeIndex runs. A computed index of
        // 15, a negative one, or one at or past the end of Items() also yields the fallback.
        if (CompareResult == 15) {
            return style;
        }
        int index = ComputeIndex();
        if (index == 15 || index < 0 || index >= Workbook.Styles().Items().Count) {
            return style;
        }
        return Workbook.Styles().Items().Get(index);
    }

    internal bool HasRecord()
    {
        // False both when no index is stored (-1) and when the stored index is 15.
        return CompareResult != -1 && CompareResult != 15;
    }

    public int CurrentIndex()
    {
        return ComputeIndex();
    }

    internal int ComputeIndex()
    {
        // A stored CompareResult wins. Only -1 asks the workbook through IndexOf2, and a -1
        // returned from there is reported as 15.
        if (CompareResult != -1) {
            return CompareResult;
        }
        int index = Workbook.IndexOf2(this, row, (int)column);
        if (index == -1) {
            return 15;
        }
        return index;
    }

    internal int GetStatus()
    {
        return CompareResult;
    }

    internal void SetStatus(int value)
    {
        // Values at or above Items().Count are dropped and the old status is kept; smaller values,
        // including -1, are stored.
        if (value < Workbook.Styles().Items().Count) {
            CompareResult = value;
        }
    }

    internal bool MatchesRow(CellInfo4 rowInfo)
    {
        // A bound cell never matches, and an unset status (-1) always matches. Otherwise the
        // status must equal the row's format index if the row has a format, else the column's
        // format index, or 15 when neither has one.
        if (DataSource != null) {
            return false;
        }
        int status = GetStatus();
        if (status == -1) {
            return true;
        }
        if (rowInfo != null && rowInfo.HasFormat()) {
            return status == rowInfo.FormatIndex();
        }
        int columnIndex = Workbook.Cells().IndexOfColumn(column);
        if (columnIndex == -1) {
            return status == 15;
        }
        BlockInfo columnInfo = Workbook.Cells().GetColumnInfo(columnIndex);
        if (!columnInfo.HasFormat()) {
            return status == 15;
        }
        return columnInfo.FormatIndex() == status;
    }

    /// <summary>
    /// Evaluates <paramref name="expression" /> for this cell and stores the result.
    /// </summary>
    internal void WriteRecord(Expression expression, CellContext2 context, bool isolate)
    {
        if (expression != null && !expression.IsConstant()) {
            // With isolate, evaluation runs in a new CellContext2 built from the caller's, and
            // Attach sets this cell's position on that new object rather than on the caller's.
            if (isolate) {
                context = new CellContext2(context);
                Attach(context);
            }
            // In a context that is not dirty nothing is caught. An exception propagates with state
            // still 1 and the record still pushed.
            if (!context.IsDirty) {
                context.PushRecord(this);
                // State 1 marks this cell as being evaluated, so re-entering it through TryWrite
                // during Evaluate is seen as a cycle.
                SetState(1);
                expression = expression.Evaluate(context);
                context.PopRecord();
            } else {
                // In a dirty context, errors other than CalcException are logged instead of
                // thrown. The cell is set to state 2, the record is popped and ApplyValue is
                // skipped.
                try {
                    context.PushRecord(this);
                    SetState(1);
                    expression = expression.Evaluate(context);
                    context.PopRecord();
                } catch (CalcException ex) {
                    throw ex;
                } catch (RecordException ex) {
                    // A circular reference logs only its message; other codes log the code, the
                    // message, the workbook name and the cell address.
                    if (ex.Record() != ErrorCode.CircularReference) {
                        ExceptionHelper.LogMessage(string.Concat(new object[] { "", ex.Record(), "", ex.Message, "", Workbook2().GetName(), "", ToAddress(), "" }));
                    } else {
                        ExceptionHelper.LogMessage(ex.Message);
                    }
                    SetState(2);
                    context.PopRecord();
                    return;
                } catch (Exception ex) {
                    ExceptionHelper.LogMessage(string.Concat(new string[] { "", Workbook2().GetName(), "", ToAddress(), "", ExceptionHelper.GetMessage(ex) }));
                    SetState(2);
                    context.PopRecord();
                    return;
                }
            }
        }
        // Null and constant expressions reach this point without being evaluated.
        ApplyValue(expression);
    }

    /// <summary>
    /// Writes the value of <paramref name="expression" /> into the bound data source.
    /// </summary>
    private void ApplyValue(Expression expression)
    {
        // State 2 is set first, so the cell counts as settled whatever value follows. The cast
        // throws if DataSource is not a CellBinding.
        SetState(2);
        CellBinding binding = (CellBinding)DataSource;
        if (expression == null) {
            binding.Value = AmPmMarkers.Blank;
            return;
        }
        ValueKind kind = expression.Descriptor();
        // A divide-by-zero error becomes an empty string, as do infinite and NaN numbers. Other
        // errors are stored as the name RecordKindToName gives for their code.
        if (kind == ValueKind.Error) {
            FormulaErrorValue error = (FormulaErrorValue)expression;
            if (error.GetErrorCode() == ErrorValue.DivideByZero) {
                binding.Value = "";
                return;
            }
            binding.Value = RecordCodeLookup.RecordKindToName(error.GetErrorCode());
            return;
        }
        if (kind == ValueKind.Number) {
            double number = ((ConstantExpression)expression).Value();
            if (double.IsInfinity(number) || double.IsNaN(number)) {
                binding.Value = "";
                return;
            }
            binding.Value = number;
            return;
        }
        binding.Value = expression.GetValue();
    }

    internal bool CanRead(CellContext2 context)
    {
        // Readable before and during evaluation (states 0 and 1), and not once state 2 is set.
        byte state = GetState();
        return state == 0 || state == 1;
    }

    internal bool TryWrite(CellContext2 context)
    {
        // State 0 means the cell is free to evaluate. State 1 means it is already being evaluated,
        // which is a cycle: a dirty context logs it, settles the cell and returns false, while a
        // clean one throws a circular-reference RecordException. Any other state returns false.
        switch (GetState()) {
        case 0:
            return true;
        case 1:
            if (context.IsDirty) {
                ExceptionHelper.LogMessage(DescribeItem(this));
                SetState(2);
                return false;
            }
            throw new RecordException(ErrorCode.CircularReference, DescribeItem(this));
        }
        return false;
    }

    internal Expression ReadRecord(CellContext2 context)
    {
        Expression result = null;
        // A spanning cell takes its expression from the range source at its offset from the range
        // origin. For example, origin row 3, column 2 with this cell at row 5, column 4 gives
        // offsets 2 and 2. A null result writes Blank through ApplyValue.
        if (HasSpan()) {
            CellRange2 range = ReadItem(context, false);
            if (range != null) {
                result = ResolveCell(range.Source, context, row - range.Origin.Row, column - range.Origin.Column);
                if (result == null) {
                    ApplyValue(result);
                }
            }
        } else {
            // Other cells attach the context to themselves before parsing their own expression.
            Attach(context);
            result = ParseExpression(context, true);
        }
        // With no expression, the stored cell value is wrapped by CellFactory, as CreateRecord
        // does.
        if (result == null) {
            return CellFactory.Create(GetCellValue(), context);
        }
        // When Accept(this) returns false, the result is written to the binding. When it returns
        // true, the result is passed to Accept with a new OperationException and returned without
        // being written.
        if (!result.Accept(this)) {
            ApplyValue(result);
            return result;
        }
        result.Accept(new OperationException());
        return result;
    }

    internal Expression CreateRecord(CellContext2 context)
    {
        return CellFactory.Create(GetCellValue(), context);
    }

    internal void Attach(CellContext2 context)
    {
        // BindSheet is called only when the context points at a different sheet.
        if (context.Sheet != Workbook.Sheet()) {
            context.BindSheet(Workbook.Sheet());
        }
        context.Tag = this;
        context.Kind = Key.Cell;
        context.RowIndex = row;
        context.ColumnIndex = column;
        // Level and Flags are both 1 for spanning cells and 0 otherwise.
        if (HasSpan()) {
            context.Level = 1;
            context.Flags = 1;
        } else {
            context.Level = 0;
            context.Flags = 0;
        }
    }
}
