/*
 * Works out a cell's effective format and evaluates and stores its formula result. FindCell
 * borrows border settings from the four neighbouring cells so that a shared edge shows even when
 * only the neighbour sets it. CurrentCell, ResolveCell and ComputeIndex turn the stored format
 * index into a format object, falling back to the index 15 when nothing is set. SaveRecord,
 * CheckState and ApplyValue share the Status byte: 0 before evaluation, 1 while evaluating, 2 once
 * finished. A cell found at status 1 during evaluation is reported as a circular reference. Read
 * and Attach prepare the EvalContext for this cell before a value is loaded or computed.
 */
using System;
using LanvoDex;
using Spire.License;

internal partial class Cell3
{
    /// <summary>
    /// Fills each side of format that has no border (azri() == 0, or no anvg() data) from the
    /// facing side of the adjacent cell. For example, an empty top takes the bottom border of the
    /// cell at Row - 1 in the same column. When copyOnWrite is set, the first borrowed side
    /// replaces format with a new CellFormat7 built from anvp(). The flag is then cleared, so later
    /// sides write to that same new instance. Both the border value (azrg) and its azrd data are
    /// copied.
    /// </summary>
    private CellFormat7 FindCell(CellFormat7 format, bool copyOnWrite)
    {
        // Row 0 has no row above it, so the upward lookup is skipped there.
        if (Row != 0 && (format.anvg() == null || format.anvo().aado(FieldId.Top).azri() == 0))
        {
            CellCursor aboveRow = Book.afon().vgq(Row - 1, true, false);

            if (aboveRow != null && !aboveRow.aizf())
            {
                Cell3 aboveCell = aboveRow.aizo(Column);

                if (aboveCell != null)
                {
                    CellFormat7 aboveFormat = aboveCell.CurrentCell();

                    if (aboveFormat.anvg() != null && aboveFormat.anvo().aado(FieldId.Bottom).azri() != 0)
                    {
                        if (copyOnWrite)
                        {
                            format = new CellFormat7(format.anvp());
                            copyOnWrite = false;
                        }

                        format.anvo().aado(FieldId.Top).azrg(aboveFormat.anvo().aado(FieldId.Bottom).azri());
                        format.anvo().aado(FieldId.Top).azrd.gxn(aboveFormat.anvo().aado(FieldId.Bottom).azrd);
                    }
                }
            }
        }

        // 1048575 is used as the final row index, so no row below it is looked up.
        if (Row != 1048575 && (format.anvg() == null || format.anvo().aado(FieldId.Bottom).azri() == 0))
        {
            CellCursor belowRow = Book.afon().vgq(Row + 1, true, false);

            if (belowRow != null && !belowRow.aizf())
            {
                Cell3 belowCell = belowRow.aizo(Column);

                if (belowCell != null)
                {
                    CellFormat7 belowFormat = belowCell.CurrentCell();

                    if (belowFormat.anvg() != null && belowFormat.anvo().aado(FieldId.Top).azri() != 0)
                    {
                        if (copyOnWrite)
                        {
                            format = new CellFormat7(format.anvp());
                            copyOnWrite = false;
                        }

                        format.anvo().aado(FieldId.Bottom).azrg(belowFormat.anvo().aado(FieldId.Top).azri());
                        format.anvo().aado(FieldId.Bottom).azrd.gxn(belowFormat.anvo().aado(FieldId.Top).azrd);
                    }
                }
            }
        }

        // rowCells and position are kept for the right-hand lookup below, so the row can be reused
        // without a second search.
        CellCursor rowCells = null;

        int position = -1;

        if (Column != 0 && (format.anvg() == null || format.anvo().aado(FieldId.Left).azri() == 0))
        {
            rowCells = Book.afon().vgq(Row, true, false);

            if (rowCells == null)
            {
                // A row with no cursor is marked with position 0. This makes the right-hand branch
                // skip its own search, because the row has no cells to find.
                position = 0;
            }
            else
            {
                position = rowCells.aize(Column, 0, rowCells.aizb() - 1);

                if (position > 0)
                {
                    Cell3 leftCell = rowCells.aizi(position - 1);

                    // The cell before the search position is used only if it sits in the column
                    // directly to the left. A gap in the row means there is no neighbour.
                    if (leftCell.Column == Column - 1)
                    {
                        CellFormat7 leftFormat = leftCell.CurrentCell();

                        if (leftFormat.anvg() != null && leftFormat.anvo().aado(FieldId.Right).azri() != 0)
                        {
                            if (copyOnWrite)
                            {
                                format = new CellFormat7(format.anvp());
                                copyOnWrite = false;
                            }

                            format.anvo().aado(FieldId.Left).azrg(leftFormat.anvo().aado(FieldId.Right).azri());
                            format.anvo().aado(FieldId.Left).azrd.gxn(leftFormat.anvo().aado(FieldId.Right).azrd);
                        }
                    }
                }
            }
        }

        // 16383 is used as the final column index, and a cell there has no right neighbour.
        if (Column == 16383)
        {
            return format;
        }

        // The cell already has its own right border, so the neighbour on the right is not
        // consulted.
        if (format.anvg() != null && format.anvo().aado(FieldId.Right).azri() != 0)
        {
            return format;
        }

        Cell3 rightCell = null;

        if (rowCells != null)
        {
            // position came from the left-hand search, so the next entry is the candidate. It
            // counts only if its column is exactly Column + 1.
            if (position >= 0)
            {
                position++;

                if (position < rowCells.aizb())
                {
                    rightCell = rowCells.aizi(position);

                    if (rightCell.Column != Column + 1)
                    {
                        rightCell = null;
                    }
                }
            }
            else
            {
                // The left-hand search returned a negative position, so the row is searched again
                // for Column + 1 directly.
                position = rowCells.aize(Column + 1, 0, rowCells.aizb() - 1);

                if (position >= 0)
                {
                    rightCell = rowCells.aizi(position);
                }
            }
        }
        else if (position < 0)
        {
            rowCells = Book.afon().vgq(Row, true, false);

            if (rowCells != null)
            {
                position = rowCells.aize(Column + 1, 0, rowCells.aizb() - 1);

                if (position >= 0)
                {
                    rightCell = rowCells.aizi(position);
                }
            }
        }

        if (rightCell == null)
        {
            return format;
        }

        CellFormat7 rightFormat = rightCell.CurrentCell();

        if (rightFormat.anvg() == null || rightFormat.anvo().aado(FieldId.Left).azri() == 0)
        {
            return format;
        }

        if (copyOnWrite)
        {
            format = new CellFormat7(format.anvp());
            copyOnWrite = false;
        }

        format.anvo().aado(FieldId.Right).azrg(rightFormat.anvo().aado(FieldId.Left).azri());
        format.anvo().aado(FieldId.Right).azrd.gxn(rightFormat.anvo().aado(FieldId.Left).azrd);

        return format;
    }

    /// <summary>
    /// Resolves this cell's format, using the book's default format (afpv().stf()) as the fallback.
    /// </summary>
    internal CellFormat7 CurrentCell()
    {
        return ResolveCell(Book.afpv().stf());
    }

    /// <summary>
    /// Returns the format list entry for this cell's index. format is returned unchanged for index
    /// 15, for negative indexes and for indexes past the end of std().
    /// </summary>
    internal CellFormat7 ResolveCell(CellFormat7 format)
    {
        if (Index == 15)
        {
            return format;
        }

        int index = ComputeIndex();

        if (index == 15 || index < 0)
        {
            return format;
        }

        if (index >= Book.afpv().std().Count)
        {
            return format;
        }

        return Book.afpv().std().aacm(index);
    }

    /// <summary>
    /// Returns false both when no index is set (-1) and when the index is 15, the value that
    /// ResolveCell treats as the fallback.
    /// </summary>
    internal bool HasIndex()
    {
        if (Index == -1)
        {
            return false;
        }

        return Index != 15;
    }

    public int GetResolvedIndex()
    {
        return ComputeIndex();
    }

    /// <summary>
    /// An explicit Index wins. When it is -1, the book is asked for an index by cell position
    /// through afpb. If that also gives -1, the result is 15.
    /// </summary>
    internal int ComputeIndex()
    {
        if (Index != -1)
        {
            return Index;
        }

        int index = Book.afpb(this, Row, Column);

        if (index != -1)
        {
            return index;
        }

        return 15;
    }

    internal int GetIndex()
    {
        return Index;
    }

    /// <summary>
    /// Indexes at or past the end of the format list are dropped without notice, so the old Index
    /// stays. Negative values are not checked.
    /// </summary>
    internal void SetIndex(int index)
    {
        if (index >= Book.afpv().std().Count)
        {
            return;
        }

        Index = index;
    }

    /// <summary>
    /// Cells holding a value never match. An unset index always matches. Otherwise the index is
    /// compared with the cursor's index when ajaa() holds, or else with the column's layout item,
    /// defaulting to 15 when the column has none.
    /// </summary>
    internal bool MatchesRecord(CellCursor cursor)
    {
        if (CellValue != null)
        {
            return false;
        }

        int index = GetIndex();

        if (index == -1)
        {
            return true;
        }

        if (cursor != null && cursor.ajaa())
        {
            return index == cursor.aizq();
        }

        int columnIndex = Book.afqa().apvv(Column);

        if (columnIndex == -1)
        {
            return index == 15;
        }

        LayoutItem item = Book.afqa().apvq(columnIndex);

        if (!item.wzs())
        {
            return index == 15;
        }

        return item.wzp() == index;
    }

    /// <summary>
    /// A null value, or one whose parameterless __n4e07408562bedb8b60ce05c1 check is true, is
    /// stored directly without evaluation. Otherwise the value is evaluated inside the context,
    /// with Status set to 1 so that re-entry can be detected as a cycle.
    /// </summary>
    internal void SaveRecord(CellValue6 value, EvalContext context, bool copyContext)
    {
        object[] details;

        string[] parts;

        int stringKey = 5;

        if (value == null || value.__n4e07408562bedb8b60ce05c1())
        {
            ApplyValue(value);
            return;
        }

        // With copyContext, a new EvalContext is made from the given one and attached to this
        // cell, so the changes Attach makes land on the copy.
        if (copyContext)
        {
            context = new EvalContext(context);

            Attach(context);
        }

        // When gvu is false there is no try block, so any exception from evaluation reaches the
        // caller.
        if (!context.gvu)
        {
            context.gwk(this);

            Status = 1;

            value = value.__n4e07408562bedb8b60ce05c1(context);

            context.gwn();

            ApplyValue(value);
            return;
        }

        try
        {
            context.gwk(this);

            Status = 1;

            value = value.__n4e07408562bedb8b60ce05c1(context);

            context.gwn();
        }
        catch (FatalException)
        {
            throw;
        }
        catch (FormulaException formulaError)
        {
            // Circular references are logged with the exception's own message. Other formula
            // errors are logged with the error code, the message, the sheet name from lft() and
            // the cell name.
            if (formulaError.rho() == ErrorCode3.CircularReference)
            {
                ExceptionFormatter.ajki(formulaError.Message);
            }
            else
            {
                details = new object[9];

                details[0] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
                details[1] = formulaError.rho();

                details[2] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
                details[3] = formulaError.Message;

                details[4] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
                details[5] = GetWorksheet().lft();

                details[6] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
                details[7] = GetCellName();

                details[8] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
                ExceptionFormatter.ajki(string.Concat(details));
            }

            // The error paths mark the cell as finished and close the context with gwn(), but
            // never call ApplyValue. The stored value is left as it was.
            Status = 2;

            context.gwn();

            return;
        }
        catch (System.Exception error)
        {
            parts = new string[6];

            parts[0] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
            parts[1] = GetWorksheet().lft();

            parts[2] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
            parts[3] = GetCellName();

            parts[4] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
            parts[5] = ExceptionFormatter.ajkh(error);

            ExceptionFormatter.ajki(string.Concat(parts));

            Status = 2;

            context.gwn();

            return;
        }

        ApplyValue(value);
    }

    /// <summary>
    /// Writes the result into the cell's CellRecord7. null becomes BlankValue.mao. Errors go
    /// through ValueConverter.xmb, except ErrorValue.Null, which gets a fixed string. Infinite and
    /// NaN numbers are replaced by a fixed string.
    /// </summary>
    private void ApplyValue(CellValue6 value)
    {
        int stringKey = 16;

        Status = 2;

        CellRecord7 record = (CellRecord7)CellValue;

        if (value == null)
        {
            record.aezi = BlankValue.mao;
            return;
        }

        NodeKind3 kind = value.__nc2356069e9d1e79ca9243781();

        if (kind == NodeKind3.Error)
        {
            EmptyValue2 errorCell = (EmptyValue2)value;

            if (errorCell.tfb() != ErrorValue.Null)
            {
                record.aezi = ValueConverter.xmb(errorCell.tfb());
                return;
            }

            record.aezi = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
            return;
        }

        if (kind == NodeKind3.Number)
        {
            double number = ((DoubleCell)value).vra();

            if (double.IsInfinity(number) || double.IsNaN(number))
            {
                record.aezi = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
                return;
            }

            record.aezi = number;
            return;
        }

        record.aezi = value.__nb7a56873cd771f2c446d369b();
    }

    /// <summary>
    /// True while the cell is unevaluated (0) or being evaluated (1).
    /// </summary>
    internal bool CanAdvance(EvalContext context)
    {
        byte status = Status;

        return status == 0 || status == 1;
    }

    /// <summary>
    /// Returns true only for an unevaluated cell. A cell already in evaluation (status 1) is part
    /// of a cycle. That cycle is logged, and the cell is marked finished, when gvu is set;
    /// otherwise a FormulaException is thrown.
    /// </summary>
    internal bool CheckState(EvalContext context)
    {
        byte status = Status;

        if (status == 0)
        {
            return true;
        }

        if (status != 1)
        {
            return false;
        }

        if (context.gvu)
        {
            ExceptionFormatter.ajki(DescribeCircularReference(this));

            Status = 2;

            return false;
        }

        throw new FormulaException(ErrorCode3.CircularReference, DescribeCircularReference(this));
    }

    internal CellValue6 Read(EvalContext context)
    {
        CellValue6 value = null;

        // Cells flagged IsDirty are evaluated from their block, using offsets from the block's
        // origin. For example, a block starting at row 10, column 2 gives the cell at row 12,
        // column 5 the offsets 2 and 3.
        if (IsDirty)
        {
            CellBlock block = FindBlock(context, false);

            if (block != null)
            {
                value = EvaluateBlock(block.odh, context, Row - block.ode.adcy, Column - block.ode.adda);

                if (value == null)
                {
                    ApplyValue(null);
                }
            }
        }
        else
        {
            Attach(context);

            value = LoadRecord(context, true);
        }

        // With no value, the raw stored value is wrapped through ArrayHelper2.asux instead.
        if (value == null)
        {
            return ArrayHelper2.asux(GetRawValue(), context);
        }

        if (!value.__n5feceb66ffc86f38d952786c(this))
        {
            ApplyValue(value);

            return value;
        }

        value.__n5feceb66ffc86f38d952786c(new CancelToken());

        return value;
    }

    internal CellValue6 CreateDefault(EvalContext context)
    {
        return ArrayHelper2.asux(GetRawValue(), context);
    }

    /// <summary>
    /// Switches the context to this book's afoo() only when it differs, then points the context at
    /// this cell. gvq and gvr are set to 1 for dirty cells and 0 otherwise.
    /// </summary>
    internal void Attach(EvalContext context)
    {
        if (!object.ReferenceEquals(context.gvm, Book.afoo()))
        {
            context.gvx(Book.afoo());
        }

        context.gvn = this;

        context.gvj = CellFlag.None;

        context.gvo = Row;

        context.gvp = Column;

        if (IsDirty)
        {
            context.gvq = 1;

            context.gvr = 1;

            return;
        }

        context.gvq = 0;

        context.gvr = 0;
    }
}
