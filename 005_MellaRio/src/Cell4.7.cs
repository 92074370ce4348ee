/*
 * Gives a cell its borders, its style and its formula value. MergeRange fills in any border side
 * this cell's style lacks from the facing side of the adjacent cell, and it copies the style once
 * before the first change when asked to. The style-position members read and check a stored
 * position, and ResolveEntry maps that position to a workbook style. WriteTo, ReadRecord and
 * InitializeRecord prepare a ParseContext2 for this cell and resolve or load its formula node, and
 * AssignValue stores the result. Category marks progress: 1 while the cell is resolving, 2 once it
 * is done, so ValidateRecord can report a circular reference.
 */
using System;

internal partial class Cell4
{
    #region MergeRange(CellStyle2 style, bool copyOnWrite)
    /// <summary>
    /// Column is used as the row number and columnIndex as the column. A side is filled only when
    /// this style has no line there and the neighbour's facing side has one. With copyOnWrite, the
    /// first change works on a new CellStyle2 built from style.GetFormat() and later changes reuse
    /// it, so the caller's style is left as it was.
    /// </summary>
    private CellStyle2 MergeRange(CellStyle2 style, bool copyOnWrite)
    {
        // border of the cell above
        if (Column != 0 && !HasBorderLine(style, BorderSide.Top))
        {
            CellRow rowAbove = Book.GetRows().GetRow(Column - 1, true, false);
            if (rowAbove != null && !rowAbove.IsBlank())
            {
                Cell4 cellAbove = rowAbove.GetCellAt(columnIndex);
                if (cellAbove != null)
                {
                    CellStyle2 styleAbove = cellAbove.ResolveRoot();
                    if (HasBorderLine(styleAbove, BorderSide.Bottom))
                    {
                        if (copyOnWrite)
                        {
                            style = new CellStyle2(style.GetFormat());
                            copyOnWrite = false;
                        }
                        CopyBorderLine(style, BorderSide.Top, styleAbove, BorderSide.Bottom);
                    }
                }
            }
        }

        // border of the cell below
        if (Column != 1048575 && !HasBorderLine(style, BorderSide.Bottom))
        {
            CellRow rowBelow = Book.GetRows().GetRow(Column + 1, true, false);
            if (rowBelow != null && !rowBelow.IsBlank())
            {
                Cell4 cellBelow = rowBelow.GetCellAt(columnIndex);
                if (cellBelow != null)
                {
                    CellStyle2 styleBelow = cellBelow.ResolveRoot();
                    if (HasBorderLine(styleBelow, BorderSide.Top))
                    {
                        if (copyOnWrite)
                        {
                            style = new CellStyle2(style.GetFormat());
                            copyOnWrite = false;
                        }
                        CopyBorderLine(style, BorderSide.Bottom, styleBelow, BorderSide.Top);
                    }
                }
            }
        }

        // border of the cell on the left
        CellRow row = null;
        // index carries the left search result over to the right-hand search, so the row is
        // searched at most once for this cell.
        int index = -1;
        if (columnIndex != 0 && !HasBorderLine(style, BorderSide.Left))
        {
            row = Book.GetRows().GetRow(Column, true, false);
            if (row == null)
            {
                // With no row there is no right neighbour either, so 0 (not negative) stops the
                // right-hand branch from fetching the row again.
                index = 0;
            }
            else
            {
                index = row.BinarySearch(columnIndex, 0, row.GetCellCount() - 1);
                // The left neighbour sits at index - 1, so index must be above 0. Even then it
                // counts only if its column is exactly one less, since cells in a row need not be
                // adjacent.
                if (index > 0)
                {
                    Cell4 leftCell = row.GetCellByIndex(index - 1);
                    if (leftCell.columnIndex == columnIndex - 1)
                    {
                        CellStyle2 leftStyle = leftCell.ResolveRoot();
                        if (HasBorderLine(leftStyle, BorderSide.Right))
                        {
                            if (copyOnWrite)
                            {
                                style = new CellStyle2(style.GetFormat());
                                copyOnWrite = false;
                            }
                            CopyBorderLine(style, BorderSide.Left, leftStyle, BorderSide.Right);
                        }
                    }
                }
            }
        }

        // border of the cell on the right
        if (columnIndex != 16383 && !HasBorderLine(style, BorderSide.Right))
        {
            Cell4 rightCell = null;
            if (row != null)
            {
                if (index >= 0)
                {
                    // The right neighbour is the next stored cell, taken only if its column is
                    // columnIndex + 1. Example: this cell is found at index 3, so index 4 is
                    // checked.
                    index++;
                    if (index < row.GetCellCount())
                    {
                        rightCell = row.GetCellByIndex(index);
                        if (rightCell.columnIndex != columnIndex + 1)
                            rightCell = null;
                    }
                }
                else
                {
                    // A negative left result does not locate this cell, so the right cell is
                    // looked up by its own column instead.
                    index = row.BinarySearch(columnIndex + 1, 0, row.GetCellCount() - 1);
                    if (index >= 0)
                        rightCell = row.GetCellByIndex(index);
                }
            }
            else if (index < 0)
            {
                row = Book.GetRows().GetRow(Column, true, false);
                if (row != null)
                {
                    index = row.BinarySearch(columnIndex + 1, 0, row.GetCellCount() - 1);
                    if (index >= 0)
                        rightCell = row.GetCellByIndex(index);
                }
            }

            if (rightCell != null)
            {
                CellStyle2 rightStyle = rightCell.ResolveRoot();
                if (HasBorderLine(rightStyle, BorderSide.Left))
                {
                    if (copyOnWrite)
                    {
                        style = new CellStyle2(style.GetFormat());
                        copyOnWrite = false;
                    }
                    CopyBorderLine(style, BorderSide.Right, rightStyle, BorderSide.Left);
                }
            }
        }

        return style;
    }
    #endregion

    #region HasBorderLine(CellStyle2 style, BorderSide side)
    /// <summary>
    /// No border set counts as no line, and line style 0 also counts as no line.
    /// </summary>
    private static bool HasBorderLine(CellStyle2 style, BorderSide side)
    {
        return style.PeekBorders() != null && style.GetBorders().GetBorder(side).GetLineStyle() != 0;
    }
    #endregion

    #region CopyBorderLine(CellStyle2 target, BorderSide targetSide, CellStyle2 source, BorderSide sourceSide)
    /// <summary>
    /// Copies both the line style and the colour, so the filled side matches the neighbour's side.
    /// </summary>
    private static void CopyBorderLine(CellStyle2 target, BorderSide targetSide, CellStyle2 source, BorderSide sourceSide)
    {
        target.GetBorders().GetBorder(targetSide).SetLineStyle(source.GetBorders().GetBorder(sourceSide).GetLineStyle());
        target.GetBorders().GetBorder(targetSide).Color.CopyFrom(source.GetBorders().GetBorder(sourceSide).Color);
    }
    #endregion

    #region ResolveRoot()
    /// <summary>
    /// Uses the workbook's default style as the fallback when this cell maps to no style in the
    /// collection.
    /// </summary>
    internal CellStyle2 ResolveRoot()
    {
        return ResolveEntry(Book.Book().GetDefaultStyle());
    }
    #endregion

    #region ResolveEntry(CellStyle2 style)
    /// <summary>
    /// Returns the fallback when the position is 15, negative, or not below the collection count.
    /// Otherwise it returns the collection entry at that position.
    /// </summary>
    internal CellStyle2 ResolveEntry(CellStyle2 style)
    {
        if (Ordinal == 15)
            return style;

        int index = ComputePosition();
        if (index == 15)
            return style;
        if (index < 0)
            return style;
        if (index < Book.Book().GetCellStyles().Count)
            return Book.Book().GetCellStyles().GetStyle(index);
        return style;
    }
    #endregion

    #region IsPositionSet()
    /// <summary>
    /// True only when the stored value is neither -1 nor 15.
    /// </summary>
    internal bool IsPositionSet()
    {
        if (Ordinal != -1)
            return Ordinal != 15;
        return false;
    }
    #endregion

    #region ReadPosition()
    public int ReadPosition()
    {
        return ComputePosition();
    }
    #endregion

    #region ComputePosition()
    /// <summary>
    /// -1 means nothing is stored, so the position is looked up by row and column, and a failed
    /// lookup gives 15.
    /// </summary>
    internal int ComputePosition()
    {
        if (Ordinal != -1)
            return Ordinal;

        int index = Book.FindIndex(this, Column, columnIndex);
        if (index == -1)
            return 15;
        return index;
    }
    #endregion

    #region GetStoredPosition()
    internal int GetStoredPosition()
    {
        return Ordinal;
    }
    #endregion

    #region SetPosition(int value)
    /// <summary>
    /// A value not below the style count is ignored and the old value kept.
    /// </summary>
    internal void SetPosition(int value)
    {
        if (value < Book.Book().GetCellStyles().Count)
            Ordinal = value;
    }
    #endregion

    #region MatchesRecord(CellRow row)
    /// <summary>
    /// A cell with an attached block never matches. With no stored position it always matches.
    /// Otherwise the expected position comes from the row's custom format if there is one, then
    /// from the column record's format, and 15 when neither gives one.
    /// </summary>
    internal bool MatchesRecord(CellRow row)
    {
        if (AttachedTag != null)
            return false;

        int position = GetStoredPosition();
        if (position == -1)
            return true;

        if (row != null && row.HasCustomFormat())
            return position == row.GetFormatIndex();

        int recordIndex = Book.Styles().IndexOfColumn(columnIndex);
        if (recordIndex == -1)
            return position == 15;

        CellRecord5 record = Book.Styles().GetColumnRecord(recordIndex);
        if (!record.HasFormat())
            return position == 15;

        return record.GetFormatIndex() == position;
    }
    #endregion

    #region WriteTo(IWorkbookNode node, ParseContext2 context, bool useOwnContext)
    internal void WriteTo(IWorkbookNode node, ParseContext2 context, bool useOwnContext)
    {
        // Already-resolved or null nodes skip straight to AssignValue.
        if (node != null && !node.IsResolved())
        {
            // A copied context set up for this cell leaves the caller's context unchanged.
            if (useOwnContext)
            {
                context = new ParseContext2(context);
                InitializeRecord(context);
            }

            if (!context.IgnoreErrors)
            {
                // Category 1 stays set during Resolve, so re-entering this cell is seen by
                // ValidateRecord as circular.
                context.EnterCell(this);
                Category((byte)1);
                node = node.Resolve(context);
                context.LeaveCell();
            }
            else
            {
                try
                {
                    context.EnterCell(this);
                    Category((byte)1);
                    node = node.Resolve(context);
                    context.LeaveCell();
                }
                catch (ValidationException)
                {
                    // Validation failures propagate even when other errors are ignored.
                    throw;
                }
                catch (FormulaException ex)
                {
                    // Circular references log only the message. Other formula errors also log the
                    // code, sheet name and cell position.
                    if (ex.GetCode() == ErrorCode3.CircularReference)
                    {
                        ErrorLog.Log(ex.Message);
                    }
                    else
                    {
                        ErrorLog.Log(string.Concat(new object[]
                        {
                            "", ex.GetCode(), "", ex.Message, "", GetWorksheet().GetName(), "", FormatPosition(), ""
                        }));
                    }
                    // The cell is marked done but AssignValue is skipped, so the block keeps its
                    // previous value.
                    Category((byte)2);
                    context.LeaveCell();
                    return;
                }
                catch (Exception ex)
                {
                    ErrorLog.Log(string.Concat(new string[]
                    {
                        "", GetWorksheet().GetName(), "", FormatPosition(), "", ErrorLog.Describe(ex)
                    }));
                    Category((byte)2);
                    context.LeaveCell();
                    return;
                }
            }
        }

        AssignValue(node);
    }
    #endregion

    #region AssignValue(IWorkbookNode node)
    /// <summary>
    /// AttachedTag must be a CellBlock3 here, because the cast precedes any null check.
    /// </summary>
    private void AssignValue(IWorkbookNode node)
    {
        Category((byte)2);
        CellBlock3 block = (CellBlock3)AttachedTag;

        if (node == null)
        {
            block.Value = AngleUnits.Empty;
            return;
        }

        TokenKind3 kind = node.GetKind();
        if (kind == TokenKind3.Error)
        {
            ErrorToken error = (ErrorToken)node;
            // The Num error stores an empty string, and other errors store their formatted code.
            if (error.ErrorCode() != ErrorValue.Num)
            {
                block.Value = CodeConverter.FormatKind(error.ErrorCode());
                return;
            }
            block.Value = "";
            return;
        }

        if (kind == TokenKind3.Number)
        {
            double number = ((ConstantExpression)node).Value();
            // Example: 1.0 / 0 gives infinity, which is stored as an empty string rather than the
            // number.
            if (double.IsInfinity(number) || double.IsNaN(number))
            {
                block.Value = "";
                return;
            }
            block.Value = number;
            return;
        }

        block.Value = node.GetValue();
    }
    #endregion

    #region CheckLeadingByte(ParseContext2 context)
    /// <summary>
    /// True while the cell is unstarted (0) or resolving (1), false once it is done.
    /// </summary>
    internal bool CheckLeadingByte(ParseContext2 context)
    {
        switch (Category())
        {
            case 0:
            case 1:
                return true;
        }
        return false;
    }
    #endregion

    #region ValidateRecord(ParseContext2 context)
    internal bool ValidateRecord(ParseContext2 context)
    {
        switch (Category())
        {
            case 0:
                return true;
            case 1:
                // On a cell still resolving, a request for its value means a cycle. It is logged
                // and marked done when errors are ignored, and it throws otherwise.
                if (context.IgnoreErrors)
                {
                    ErrorLog.Log(DescribeCell(this));
                    Category((byte)2);
                    return false;
                }
                throw new FormulaException(ErrorCode3.CircularReference, DescribeCell(this));
        }
        return false;
    }
    #endregion

    #region ReadRecord(ParseContext2 context)
    internal IWorkbookNode ReadRecord(ParseContext2 context)
    {
        IWorkbookNode node = null;

        if (HasStyleFlag())
        {
            // Shared-formula tokens are rebased by this cell's offset from the anchor. Example:
            // anchor row 2, column 1 and this cell at row 5, column 3 give offsets 3 and 2.
            SharedFormula shared = FindSharedFormula(context, false);
            if (shared != null)
            {
                node = CreateFromShared(shared.Tokens, context, Column - shared.Anchor.Row, columnIndex - shared.Anchor.Col);
                // A shared formula that yields no node stores the empty value.
                if (node == null)
                    AssignValue(node);
            }
        }
        else
        {
            InitializeRecord(context);
            node = LoadFormula(context, true);
        }

        // With no formula node, the stored value is wrapped as a constant.
        if (node == null)
            return FormulaEvaluator7.WrapObjectValue(UnwrapValue(), context);

        // If binding to this cell fails, the node's value is stored straight away.
        if (!node.Bind(this))
        {
            AssignValue(node);
            return node;
        }

        node.Bind(new ElementOptions());
        return node;
    }
    #endregion

    #region CreateRecord(ParseContext2 context)
    /// <summary>
    /// Wraps the stored value without loading any formula.
    /// </summary>
    internal IWorkbookNode CreateRecord(ParseContext2 context)
    {
        return FormulaEvaluator7.WrapObjectValue(UnwrapValue(), context);
    }
    #endregion

    #region InitializeRecord(ParseContext2 context)
    internal void InitializeRecord(ParseContext2 context)
    {
        // The sheet is changed only when it differs, so repeated calls on one sheet keep the
        // context's sheet.
        if (!object.ReferenceEquals(context.Sheet, Book.GetSheet()))
        {
            context.SetSheet(Book.GetSheet());
        }

        context.CurrentCell = this;
        context.RefStyle = ReferenceStyle.Default;
        context.Row = Column;
        context.Column = columnIndex;

        // Both modes are 1 when HasStyleFlag is set (the flag that also selects the shared-formula
        // path in ReadRecord) and 0 otherwise.
        if (HasStyleFlag())
        {
            context.RowMode = 1;
            context.ColumnMode = 1;
            return;
        }

        context.RowMode = 0;
        context.ColumnMode = 0;
    }
    #endregion
}
