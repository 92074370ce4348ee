/*
 * Evaluates and prints a single-sheet or multi-sheet cell or range reference inside formulas.
 * Values come through ResolveReference, which takes the cell in the anchor that lines up with the
 * calling row or column (ResolveRange) and then reads it from the current sheet, another sheet or
 * another book (ResolveCell). BuildFormula turns the reference into formula nodes and caches them
 * in the context, keyed by anchor and bounds. AppendTo writes the reference in A1 or R1C1
 * notation. GetBounds is called first on each path, so certain self-referencing bounds behave as
 * if there were no bounds.
 */
using System.Text;

internal partial class ReferenceCellRecord : CellReferenceBase {
    public ReferenceCellRecord(CellAnchor cellAnchor) {
        anchor = cellAnchor;
    }

    public CellAnchor Anchor() {
        return anchor;
    }

    internal bool IsOnSameSheet(ParseContext context) {
        ArrayBounds bounds = GetBounds(context);
        if (bounds != null) {
            return !(bounds.BookIndex == context.CurrentBookIndex());
        }
        return false;
    }

    public override CellKind Kind() {
        return CellKind.Reference;
    }

    /// <summary>
    /// The boxed value is the anchor itself, not the contents of the cells it covers.
    /// </summary>
    public override object Value() {
        return anchor;
    }

    public override PageSource ResolveKind(ParseContext context) {
        return PageSource.Default;
    }

    /// <summary>
    /// Always returns byte.MaxValue, whatever the anchor holds.
    /// </summary>
    public override byte NoIndex() {
        return byte.MaxValue;
    }

    public override EvaluationContext CachedEntry() {
        return cachedEntry;
    }

    /// <summary>
    /// Any entry is accepted, including null, and the call always reports success; the entry is
    /// then used by ResolveReference.
    /// </summary>
    public override bool TrySetCachedEntry(EvaluationContext entry) {
        cachedEntry = entry;
        return true;
    }

    /// <summary>
    /// Bounds that span more than one sheet cannot be reduced to one value, so they yield a
    /// reference error before any cache lookup.
    /// </summary>
    public override Token ResolveReference(ParseContext context) {
        ArrayBounds bounds = GetBounds(context);
        if (bounds != null && bounds.FirstSheet != bounds.LastSheet) {
            return ResultKind.ReferenceError;
        }
        // With no cached entry, the caller's current row and column are used to pick the cell.
        if (cachedEntry == null) {
            return ResolveRange(context, bounds, context.Row, context.Column, true);
        }
        // An up-to-date cached entry short-circuits resolution and returns its stored value.
        if (!cachedEntry.NeedsUpdate(context)) {
            return cachedEntry.GetValue(context);
        }
        // With no explicit bounds, ResolveCell would read the context's sheet, so bounds are built
        // for the sheet that owns the cached entry and the value is read from that sheet.
        if (bounds == null && cachedEntry.Owner().Sheet() != context.Sheet) {
            int sheetIndex = cachedEntry.Owner().Sheet().Index();
            bounds = context.CreateBounds(sheetIndex, sheetIndex);
        }
        Token value = ResolveRange(context, bounds, cachedEntry.RowIndex(), cachedEntry.ColumnIndex(), true);
        // The cache is cleared while SetValue runs and restored afterwards, so a call back into
        // this record during SetValue finds no cached entry and takes the uncached path.
        EvaluationContext entry = cachedEntry;
        cachedEntry = null;
        entry.SetValue(value, context, true);
        cachedEntry = entry;
        return value;
    }

    /// <summary>
    /// The offsets move from the anchor's top-left cell, with no check against the anchor's extent.
    /// Evaluate is false, so the cell's value is read without recalculation.
    /// </summary>
    public override Token ResolveOffset(int rowOffset, int columnOffset, ParseContext context) {
        return ResolveCell(context, GetBounds(context), rowOffset + anchor.FirstRow(), columnOffset + anchor.FirstColumn(), false);
    }

    /// <summary>
    /// Implicit intersection: a dimension of size one takes the anchor's own index, and a longer
    /// dimension must contain the caller's index, or the result is a value error. For example, with
    /// rows 2..5 and a single column 3, caller row 4 resolves to cell (4,3) and caller row 7 gives
    /// a value error. When both dimensions are longer, the caller's row and column are used
    /// unchanged once both are inside.
    /// </summary>
    private Token ResolveRange(ParseContext context, ArrayBounds bounds, int row, int column, bool evaluate) {
        if (anchor.FirstRow() == anchor.LastRow()) {
            if (anchor.FirstColumn() == anchor.LastColumn()) {
                row = anchor.FirstRow();
                column = anchor.FirstColumn();
            }
            else {
                if (anchor.FirstColumn() > column || anchor.LastColumn() < column) {
                    return ResultKind.ValueError;
                }
                row = anchor.FirstRow();
            }
        }
        else {
            if (anchor.FirstRow() > row || anchor.LastRow() < row) {
                return ResultKind.ValueError;
            }
            if (anchor.FirstColumn() == anchor.LastColumn()) {
                column = anchor.FirstColumn();
            }
            else if (anchor.FirstColumn() > column || anchor.LastColumn() < column) {
                return ResultKind.ValueError;
            }
        }
        return ResolveCell(context, bounds, row, column, evaluate);
    }

    /// <summary>
    /// With null bounds, the context's own sheet is read. A different book index is resolved
    /// through AreaFactory. In the same book only FirstSheet is used, and a sheet index at or past
    /// the workbook's sheet count gives a reference error.
    /// </summary>
    private Token ResolveCell(ParseContext context, ArrayBounds bounds, int row, int column, bool evaluate) {
        if (bounds == null) {
            EvaluationContext entry = context.Sheet.Cells().Get(row, column);
            if (!evaluate) {
                return TokenFactory.GetValue(entry, context);
            }
            return EvaluateEntry(entry, context);
        }
        if (bounds.BookIndex != context.CurrentBookIndex()) {
            return TokenFactory.GetValue(AreaFactory.Create(context.Workbook(), bounds.BookIndex, bounds.FirstSheet, row, column), context);
        }
        if (bounds.FirstSheet < context.Workbook().Count) {
            EvaluationContext sheetEntry = context.Workbook().GetSheet(bounds.FirstSheet).Cells().Get(row, column);
            if (!evaluate) {
                return TokenFactory.GetValue(sheetEntry, context);
            }
            return EvaluateEntry(sheetEntry, context);
        }
        return ResultKind.ReferenceError;
    }

    /// <summary>
    /// A missing cell yields a null token rather than an error. A stale formula is recalculated
    /// first, but only when automatic calculation is on.
    /// </summary>
    private Token EvaluateEntry(EvaluationContext entry, ParseContext context) {
        if (entry == null) {
            return null;
        }
        if (entry.HasFormula() && context.AutoCalculate && entry.NeedsUpdate(context)) {
            TokenFactory.Recalculate(entry, context);
        }
        return entry.GetValue(context);
    }

    /// <summary>
    /// Bounds whose first and last sheet both equal 65534, and whose book entry has kind
    /// SelfReference, are replaced by null, so callers treat them like an unqualified reference to
    /// the current sheet.
    /// </summary>
    private ArrayBounds GetBounds(ParseContext context) {
        ArrayBounds bounds = anchor.Bounds();
        if (bounds != null
            && bounds.FirstSheet == 65534
            && bounds.LastSheet == 65534
            && context.Workbook().ExternalBooks().Get(bounds.BookIndex).Kind() == TokenKind.SelfReference) {
            bounds = null;
        }
        return bounds;
    }

    /// <summary>
    /// Only a same-book sheet index at or beyond the workbook's sheet count counts as out of
    /// bounds. Null bounds and other books always pass.
    /// </summary>
    internal bool IsOutOfBounds(ArrayBounds bounds, ParseContext context) {
        if (bounds == null) {
            return false;
        }
        if (bounds.BookIndex != context.CurrentBookIndex()) {
            return false;
        }
        return bounds.FirstSheet >= context.Workbook().Count;
    }

    public override Token Simplify(ParseContext context) {
        if (IsOutOfBounds(GetBounds(context), context)) {
            return ResultKind.ReferenceError;
        }
        return this;
    }

    /// <summary>
    /// With the default page source, the reference is kept as a node over its anchor. Value
    /// references are turned into constant results. All other references become range nodes that
    /// are cached per anchor and bounds.
    /// </summary>
    public override FormulaNode BuildFormula(ParseContext context, PageSource source) {
        ArrayBounds bounds = GetBounds(context);
        if (IsOutOfBounds(bounds, context)) {
            return new ResultNode(ResultKind.ReferenceError);
        }
        if (source == PageSource.Default) {
            CellAnchor target = anchor;
            // GetBounds only returns something different from the anchor's bounds when it dropped
            // them to null, so a copy gets the null bounds and the shared anchor is left
            // unchanged.
            if (bounds != anchor.Bounds()) {
                target = new CellAnchor(anchor);
                target.SetBounds(bounds);
            }
            return new ErrorNode(target);
        }
        // A value reference always reads the anchor's top-left cell, using the same three sources
        // as ResolveCell: current sheet, another book, or another sheet of this book.
        if (anchor.IsValueReference()) {
            Token value;
            if (bounds == null || bounds == context.DefaultBounds) {
                value = TokenFactory.GetValue(context.Sheet.Cells().Get(anchor.FirstRow(), anchor.FirstColumn()), context);
            }
            else if (bounds.BookIndex != context.CurrentBookIndex()) {
                value = TokenFactory.GetValue(AreaFactory.Create(context.Workbook(), bounds.BookIndex, bounds.FirstSheet, anchor.FirstRow(), anchor.FirstColumn()), context);
            }
            else {
                value = TokenFactory.GetValue(context.Workbook().GetSheet(bounds.FirstSheet).Cells().Get(anchor.FirstRow(), anchor.FirstColumn()), context);
            }
            return new ResultNode(value, CellKind.Reference);
        }
        // Null bounds are turned into DefaultBounds so that unqualified and default-qualified
        // references share one cache key.
        if (bounds == null) {
            bounds = context.DefaultBounds;
        }
        FormulaNode node = context.GetCachedNode(anchor, bounds);
        if (node != null) {
            return node;
        }
        if (bounds == context.DefaultBounds) {
            node = BuildNode(context, context.Sheet.Cells());
            context.SetCachedNode(anchor, bounds, node);
            return node;
        }
        // Other-book references store null in the cache, so the lookup above never hits for them
        // and a new ProxyNode is built on each call.
        if (bounds.BookIndex != context.CurrentBookIndex()) {
            node = new ProxyNode(context, anchor);
            context.SetCachedNode(anchor, bounds, null);
            return node;
        }
        FormulaContext workbook = context.Workbook();
        if (bounds.FirstSheet == bounds.LastSheet) {
            node = BuildNode(context, workbook.GetSheet(bounds.FirstSheet).Cells());
        }
        else {
            // One node is built per sheet in the inclusive span, for example sheets 2..4 give
            // three nodes.
            FormulaNode[] nodes = new FormulaNode[bounds.LastSheet - bounds.FirstSheet + 1];
            for (int i = 0; i < nodes.Length; i++) {
                nodes[i] = BuildNode(context, workbook.GetSheet(bounds.FirstSheet + i).Cells());
            }
            node = new SheetSpanNode(nodes, anchor.ReferenceType(), anchor.Options());
        }
        context.SetCachedNode(anchor, bounds, node);
        return node;
    }

    /// <summary>
    /// Reference type 1 is built from a single row record: the anchor's first row, covering first
    /// to last column. A row that does not exist yields an empty array node. Every other type
    /// becomes a rectangular sub-range over the given cells.
    /// </summary>
    private FormulaNode BuildNode(ParseContext context, CellRange2 cells) {
        if (anchor.ReferenceType() != 1) {
            return new SubRangeNode(context, cells, anchor.FirstRow(), anchor.FirstColumn(), anchor.LastRow(), anchor.LastColumn());
        }
        RowRecord row = cells.GetRow(anchor.FirstRow());
        if (row == null) {
            return new ArrayValueNode(null, false, 0, anchor.Options(), 0, 1, CellKind.Reference);
        }
        return new ReferenceRange(context, row, anchor.FirstColumn(), anchor.LastColumn());
    }

    /// <summary>
    /// A qualifier is written first, followed by '!', when the anchor carries bounds. Without a
    /// context, only plain A1 form can be written, because the R1C1 branches need the context's
    /// current row, column and limits.
    /// </summary>
    public override void AppendTo(StringBuilder builder, ParseContext context) {
        if (anchor.Bounds() != null) {
            if (context == null) {
                ReferenceWriter.Write(anchor.Bounds(), builder);
            }
            else {
                ReferenceWriter.Write(context, anchor.Bounds(), builder);
            }
            builder.Append('!');
        }
        if (context != null) {
            // A range spanning column 0 through the context's maximum column, with matching column
            // absoluteness, is written as rows only.
            if (anchor.FirstColumn() == 0
                && anchor.IsFirstColumnAbsolute() == anchor.IsLastColumnAbsolute()
                && anchor.LastColumn() == context.MaxColumn()) {
                if (context.IsA1Style) {
                    if (anchor.IsFirstRowAbsolute()) {
                        builder.Append('$');
                    }
                    // Stored rows are zero-based and printed one-based, for example stored row 4
                    // prints as 5.
                    builder.Append(anchor.FirstRow() + 1);
                    builder.Append(':');
                    if (anchor.IsLastRowAbsolute()) {
                        builder.Append('$');
                    }
                    builder.Append(anchor.LastRow() + 1);
                    return;
                }
                builder.Append('R');
                if (anchor.IsFirstRowAbsolute()) {
                    builder.Append(anchor.FirstRow() + 1);
                }
                else {
                    builder.Append('[');
                    // Relative R1C1 offsets are measured from the context row, for example stored
                    // row 6 with context row 2 prints R[4].
                    builder.Append(anchor.FirstRow() - context.Row);
                    builder.Append(']');
                }
                builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
                if (anchor.IsLastRowAbsolute()) {
                    builder.Append(anchor.LastRow() + 1);
                }
                else {
                    builder.Append('[');
                    builder.Append(anchor.LastRow() - context.Row);
                    builder.Append(']');
                }
                return;
            }
            // A range spanning row 0 through the context's maximum row, with matching row
            // absoluteness, is written as columns only, like the row case above.
            if (anchor.FirstRow() == 0
                && anchor.IsFirstRowAbsolute() == anchor.IsLastRowAbsolute()
                && anchor.LastRow() == context.MaxRow()) {
                if (context.IsA1Style) {
                    if (anchor.IsFirstColumnAbsolute()) {
                        builder.Append('$');
                    }
                    builder.Append(DateConverter.ToColumnName(anchor.FirstColumn()));
                    builder.Append(':');
                    if (anchor.IsLastColumnAbsolute()) {
                        builder.Append('$');
                    }
                    builder.Append(DateConverter.ToColumnName(anchor.LastColumn()));
                    return;
                }
                builder.Append('C');
                if (anchor.IsFirstColumnAbsolute()) {
                    builder.Append(anchor.FirstColumn() + 1);
                }
                else {
                    builder.Append('[');
                    builder.Append(anchor.FirstColumn() - context.Column);
                    builder.Append(']');
                }
                builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
                if (anchor.IsLastColumnAbsolute()) {
                    builder.Append(anchor.LastColumn() + 1);
                }
                else {
                    builder.Append('[');
                    builder.Append(anchor.LastColumn() - context.Column);
                    builder.Append(']');
                }
                return;
            }
            // General R1C1 form: the start cell is written, then the end cell unless the anchor is
            // a single cell and not flagged as an area.
            if (!context.IsA1Style) {
                builder.Append('R');
                if (anchor.IsFirstRowAbsolute()) {
                    builder.Append(anchor.FirstRow() + 1);
                }
                else {
                    builder.Append('[');
                    builder.Append(anchor.FirstRow() - context.Row);
                    builder.Append(']');
                }
                builder.Append('C');
                if (anchor.IsFirstColumnAbsolute()) {
                    builder.Append(anchor.FirstColumn() + 1);
                }
                else {
                    builder.Append('[');
                    builder.Append(anchor.FirstColumn() - context.Column);
                    builder.Append(']');
                }
                if (!anchor.IsArea() && anchor.FirstRow() == anchor.LastRow() && anchor.FirstColumn() == anchor.LastColumn()) {
                    return;
                }
                builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
                if (anchor.IsLastRowAbsolute()) {
                    builder.Append(anchor.LastRow() + 1);
                }
                else {
                    builder.Append('[');
                    builder.Append(anchor.LastRow() - context.Row);
                    builder.Append(']');
                }
                builder.Append('C');
                if (anchor.IsLastColumnAbsolute()) {
                    builder.Append(anchor.LastColumn() + 1);
                }
                else {
                    builder.Append('[');
                    builder.Append(anchor.LastColumn() - context.Column);
                    builder.Append(']');
                }
                return;
            }
        }
        // A1 form, also reached whenever the context is null. Each '$' goes before the part it
        // makes absolute, and the ':' end part is skipped under the same single-cell rule as the
        // R1C1 form.
        if (anchor.IsFirstColumnAbsolute()) {
            builder.Append('$');
        }
        builder.Append(DateConverter.ToColumnName(anchor.FirstColumn()));
        if (anchor.IsFirstRowAbsolute()) {
            builder.Append('$');
        }
        builder.Append(anchor.FirstRow() + 1);
        if (!anchor.IsArea() && anchor.FirstRow() == anchor.LastRow() && anchor.FirstColumn() == anchor.LastColumn()) {
            return;
        }
        builder.Append(':');
        if (anchor.IsLastColumnAbsolute()) {
            builder.Append('$');
        }
        builder.Append(DateConverter.ToColumnName(anchor.LastColumn()));
        if (anchor.IsLastRowAbsolute()) {
            builder.Append('$');
        }
        builder.Append(anchor.LastRow() + 1);
    }
}
