/*
 * Wraps either an external book or a defined name as a formula operand and turns it into a
 * concrete value on demand. Materialize is the core: it reads the shared per-source cache in
 * EvalContext, otherwise parses the source's formula bytes with ParseFormula, and uses Classify to
 * decide whether the result can be cached. Adjust and CreateContext shape results and child
 * contexts for every evaluation path. An optional successor expression is fed this token's value;
 * while that happens the successor field is briefly set to null, so calls made in between see no
 * successor. AppendTo renders the reference back to formula text.
 */
using System;
using System.Text;

internal class ReferenceToken : Constant {
    /// <summary>
    /// Holds an ExternalBook or a DefinedName; referenceIndex tells which one, and FormulaData,
    /// Adjust and AppendTo cast it on that basis.
    /// </summary>
    private object source;
    /// <summary>
    /// Zero or negative for an ExternalBook source, positive for a DefinedName source. The positive
    /// value minus one indexes the workbook's reference addresses.
    /// </summary>
    private int referenceIndex;
    /// <summary>
    /// Optional slot that Resolve reads before computing and writes after.
    /// </summary>
    private OperandTarget target;
    private Expression successor;

    public ReferenceToken(ExternalBook book, int sheetIndex) {
        source = book;
        if (sheetIndex > -1) {
            // Sheet index 0 gives -1 and 3 gives -4, so any sheet index of 0 or more makes this
            // negative. A negative sheet index leaves it at 0.
            referenceIndex = -sheetIndex - 1;
        }
    }

    public ReferenceToken(DefinedName name, int index) {
        // Index 0 becomes 1, so a non-negative index keeps the value positive, which is what marks
        // the source as a DefinedName.
        referenceIndex = index + 1;
        source = name;
    }

    /// <summary>
    /// True only for DefinedName sources built with a non-negative index.
    /// </summary>
    public bool HasSheetRange {
        get { return referenceIndex > 0; }
    }

    public override ErrorValue Kind {
        get { return ErrorValue.Name; }
    }

    public override object Value {
        get { return source; }
    }

    public override EvalMode Evaluate(EvalContext context) {
        // Defined-name sources report no mode. Other sources take their mode from the cached or
        // freshly parsed value.
        if (HasSheetRange) {
            return EvalMode.None;
        }
        EvalResult2 value = LookupCached(context);
        if (value != null) {
            return value.GetEvalMode(context);
        }
        return EvalMode.None;
    }

    public override byte TokenCode {
        get {
            // Any DefinedName source, and any ExternalBook built with a sheet index of 0 or more,
            // reports 57; only an ExternalBook built with a negative sheet index reports 35.
            if (referenceIndex != 0) {
                return 57;
            }
            return 35;
        }
    }

    public override OperandTarget Target {
        get { return target; }
        set { target = value; }
    }

    public override Expression Successor {
        get { return successor; }
    }

    public override bool SetSuccessor(Expression expression) {
        successor = expression;
        return true;
    }

    public virtual EvalResult2 Resolve(EvalContext context) {
        // A value already stored in the target is returned without any recomputation.
        if (target != null && target.HasValue(context)) {
            return target.GetValue();
        }
        EvalResult2 value;
        if (successor != null) {
            if (successor.NeedsInput(context)) {
                Expression next = successor;
                // With the successor cleared, Materialize and Apply compute the bare reference
                // value. The successor is put back before it computes.
                successor = null;
                next.SetInput(Apply(Materialize(context), context), context, true);
                successor = next;
            }
            value = successor.Compute(context);
        } else {
            value = Apply(Materialize(context), context);
            // Results are resolved further, except when the result is this token itself, which
            // would recurse without end.
            if (value != null && !ReferenceEquals(value, this)) {
                value = value.Resolve(context);
            }
        }
        if (target != null) {
            target.SetValue(context, value);
        }
        return value;
    }

    public override EvalResult2 Materialize(EvalContext context) {
        // A successor that does not need the source value is computed on its own, and cache and
        // parsing are skipped.
        if (successor != null && !successor.RequiresSource(context)) {
            return successor.Compute(context);
        }
        EvalResult2 value = context.GetCached(source);
        if (value != null) {
            // The Unresolved sentinel marks an earlier evaluation that produced null, so null is
            // returned without parsing again.
            if (ReferenceEquals(value, ConstantOperand.Unresolved)) {
                value = null;
            }
        } else {
            value = ParseFormula(context, true);
            // A failed parse is cached as RefError, so later lookups return the error directly.
            if (value == null) {
                value = ConstantOperand.RefError;
                context.SetCached(source, value);
            } else if (!context.IsEvaluating(source)) {
                value = Adjust(value, context);
                // Classify result 0 caches the applied value, 1 caches the value before Apply, and
                // 2 invalidates the cache entry so the next call parses again.
                switch (Classify(context, value, EvalMode.None)) {
                    case 0:
                        value = Adjust(Apply(value, context), context);
                        if (value != null) {
                            context.SetCached(source, value);
                        } else {
                            context.SetCached(source, (EvalResult2)ConstantOperand.Unresolved);
                        }
                        break;
                    case 1:
                        context.SetCached(source, value);
                        break;
                    case 2:
                        context.Invalidate(source);
                        break;
                }
            }
        }
        if (successor != null && successor.RequiresSource(context)) {
            if (value != null) {
                value = Apply(value, context);
            }
            // If the value cannot take the successor itself, the successor receives the value as
            // input instead.
            if (value == null || !value.SetSuccessor(successor)) {
                Expression next = successor;
                successor = null;
                next.SetInput(value, context, true);
                successor = next;
            }
        }
        return value;
    }

    private EvalResult2 Apply(EvalResult2 value, EvalContext context) {
        if (successor != null) {
            // With a successor, its result replaces the value, computed in a child context
            // prepared by that successor.
            context = CreateContext(context);
            Expression next = successor;
            successor = null;
            next.SetInput(value, context, false);
            successor = next;
            return next.Compute(context);
        }
        if (value == null) {
            return null;
        }
        ErrorValue kind = value.GetKind();
        // Node and Function values are materialized in a child context; other kinds use the
        // caller's context.
        if (kind == ErrorValue.Node || kind == ErrorValue.Function) {
            context = CreateContext(context);
        }
        value = value.Materialize(context);
        return Adjust(value, context);
    }

    private EvalResult2 Adjust(EvalResult2 value, EvalContext context) {
        // Changes only Area values from ExternalBook sources whose book sheet index is above 0;
        // every other value passes through unchanged.
        if (value == null || value.GetKind() != ErrorValue.Area || HasSheetRange) {
            return value;
        }
        ExternalBook book = (ExternalBook)source;
        if (book.GetSheetIndex() <= 0) {
            return value;
        }
        AreaRange range = ((AreaReferenceToken)value).GetRange();
        CellAddress first = range.GetFirstCell();
        // Both sheet fields of the first cell must equal 65534, and the sheet found at BookIndex
        // must be a chart; otherwise the value is kept.
        if (first == null || first.FirstSheet != 65534 || first.LastSheet != 65534) {
            return value;
        }
        if (context.GetWorkbook().GetSheets().GetSheet((int)first.BookIndex).GetCellType() != CellType.Chart) {
            return value;
        }
        // The copied range gets the book's sheet (its sheet index minus one) as both first and
        // last sheet, so the original range is left unmodified.
        range = new AreaRange(range);
        int sheet = book.GetSheetIndex() - 1;
        range.SetSheets(context.GetSheetRange(context.GetSheetIndex(), sheet, sheet));
        return new AreaReferenceToken(range);
    }

    private EvalContext CreateContext(EvalContext parent) {
        EvalContext context = new EvalContext(parent);
        if (successor != null) {
            // The successor prepares the new context before the row mode, column mode, owner and
            // flags below are set.
            successor.Prepare(context);
        }
        context.RowMode = 2;
        context.ColumnMode = 2;
        context.Owner = source;
        context.Flags = EvalFlag.Reference;
        return context;
    }

    private EvalResult2 LookupCached(EvalContext context) {
        EvalResult2 value = context.GetCached(source);
        if (value != null) {
            return value;
        }
        // On a cache miss the formula is parsed non-strictly in the caller's context, and the
        // result is not stored in the cache.
        return new ReferenceResolver(context).Parse(FormulaData, 0, -1, false);
    }

    public override EvalResult GetResult(EvalContext context, EvalMode mode) {
        context = CreateContext(context);
        EvalResult2 value = Adjust(Materialize(context), context);
        if (value == null) {
            // A null value becomes an ErrorResult instead of a null result.
            return new ErrorResult((EvalResult2)null);
        }
        return value.GetResult(context, mode);
    }

    public override EvalResult2 GetCell(int row, int column, EvalContext context) {
        EvalResult2 value = Materialize(context);
        if (value == null) {
            return null;
        }
        return value.GetCell(row, column, context);
    }

    private EvalResult2 ParseFormula(EvalContext context, bool strict) {
        byte[] data = FormulaData;
        if (data == null) {
            return ConstantOperand.RefError;
        }
        // Sources other than defined names are parsed in full; defined names are decoded from a
        // single token at a fixed offset.
        if (!HasSheetRange) {
            return new ReferenceResolver(CreateContext(context)).Parse(FormulaData, 0, -1, strict);
        }
        // With a short header the token sits at byte 2, otherwise at byte 4. Every field below is
        // read relative to that offset.
        int offset = context.HasShortHeader() ? 2 : 4;
        byte token = data[offset];
        switch (token) {
            case 28:
                return Evaluator.CreateError(data[offset + 1]);
            case 58:
            case 90:
            case 122: {
                AreaRange cell = new AreaRange();
                // referenceIndex minus one selects the workbook reference whose BookIndex supplies
                // the book for the sheet range.
                int bookIndex = (int)context.GetWorkbook().GetReferences().GetAddress(referenceIndex - 1).BookIndex;
                cell.SetSheets(context.GetSheetRange(bookIndex, BitConverter.ToUInt16(data, offset + 1), BitConverter.ToUInt16(data, offset + 3)));
                cell.SetFirstRow(BitConverter.ToUInt16(data, offset + 5));
                // The column keeps its low 14 bits. The flags byte read next is the high byte of
                // that same 16-bit field, so its bits 128 and 64 are not part of the column.
                cell.SetFirstColumn(BitConverter.ToUInt16(data, offset + 7) & 16383);
                byte flags = data[offset + 8];
                // A cleared bit means absolute: flags 0 give an absolute row and an absolute
                // column.
                cell.SetFirstRowAbsolute((flags & 128) == 0);
                cell.SetFirstColumnAbsolute((flags & 64) == 0);
                // The single-cell range is collapsed after its first row and column are set.
                cell.CollapseToCell();
                return new AreaReferenceToken(cell);
            }
            case 59:
            case 91:
            case 123: {
                AreaRange area = new AreaRange();
                int bookIndex = (int)context.GetWorkbook().GetReferences().GetAddress(referenceIndex - 1).BookIndex;
                area.SetSheets(context.GetSheetRange(bookIndex, BitConverter.ToUInt16(data, offset + 1), BitConverter.ToUInt16(data, offset + 3)));
                area.SetFirstRow(BitConverter.ToUInt16(data, offset + 5));
                // With offset 2, the sheets come from bytes 3 and 5, the rows from 7 and 9, the
                // columns from 11 and 13, and the flags from bytes 12 and 14.
                area.SetLastRow(BitConverter.ToUInt16(data, offset + 7));
                area.SetFirstColumn(BitConverter.ToUInt16(data, offset + 9) & 16383);
                area.SetLastColumn(BitConverter.ToUInt16(data, offset + 11) & 16383);
                byte flags = data[offset + 10];
                area.SetFirstRowAbsolute((flags & 128) == 0);
                area.SetFirstColumnAbsolute((flags & 64) == 0);
                flags = data[offset + 12];
                area.SetLastRowAbsolute((flags & 128) == 0);
                area.SetLastColumnAbsolute((flags & 64) == 0);
                return new AreaReferenceToken(area);
            }
            case 60:
            case 61:
            case 92:
            case 93:
            case 124:
            case 125:
                // The 16-bit value after the token indexes the workbook references, and the
                // address found there is wrapped as a reference constant.
                return new ConstantOperand(ConstantKind.Reference, context.GetWorkbook().GetReferences().GetAddress(BitConverter.ToUInt16(data, offset + 1)));
        }
        return ConstantOperand.RefError;
    }

    private byte[] FormulaData {
        get {
            if (referenceIndex > 0) {
                return ((DefinedName)source).GetFormulaData();
            }
            return ((ExternalBook)source).GetFormulaData();
        }
    }

    /// <summary>
    /// An unavailable value counts as 0, the cacheable case.
    /// </summary>
    private int ClassifyTarget(EvalContext context, EvalMode mode) {
        EvalResult2 value = LookupCached(context);
        if (value == null) {
            return 0;
        }
        return Classify(context, value, mode);
    }

    /// <summary>
    /// Returns 0 when the value may be applied and cached, 1 when it is cached unapplied, and 2
    /// when it must not be cached. Composite values take the highest score of their parts and stop
    /// early at 2.
    /// </summary>
    private int Classify(EvalContext context, EvalResult2 value, EvalMode mode) {
        switch (value.GetKind()) {
            case ErrorValue.Node: {
                NodeSource node = (NodeSource)value;
                EvalResult2 child = node.GetLeft();
                int result = 0;
                if (child != null) {
                    result = Math.Max(Classify(context, child, mode), result);
                    if (result == 2) {
                        return result;
                    }
                }
                child = node.GetRight();
                if (child != null) {
                    result = Math.Max(Classify(context, child, mode), result);
                }
                return result;
            }
            case ErrorValue.Array: {
                if (mode == EvalMode.Array) {
                    return 0;
                }
                EvalResult2[][] rows = ((ArrayParams)value).GetRows();
                // A 1x1 array scores 0. A 2x1 array scores 1 unless array mode is requested.
                if (rows.Length > 1 || rows[0].Length > 1) {
                    return 1;
                }
                return 0;
            }
            case ErrorValue.Function: {
                int result = 0;
                ArrayFormula formula = (ArrayFormula)value;
                RefFlags function = formula.GetDefinition().GetFunction();
                // These functions give the formula a score of at least 1 whatever their arguments
                // are.
                if (function == RefFlags.Trend || function == RefFlags.Growth || function == RefFlags.Rand || function == RefFlags.Extended) {
                    result = 1;
                }
                ValueTable modes = formula.GetDefinition().GetParameterModes();
                EvalResult2[] arguments = formula.GetArguments();
                if (arguments == null) {
                    return result;
                }
                for (int i = 0; i < arguments.Length; i++) {
                    if (arguments[i] == null) {
                        continue;
                    }
                    // An incoming array mode overrides each parameter's own mode from the function
                    // definition.
                    EvalMode argumentMode = mode == EvalMode.Array ? mode : modes.GetMode(i);
                    result = Math.Max(Classify(context, arguments[i], argumentMode), result);
                    if (result == 2) {
                        return result;
                    }
                }
                return result;
            }
            case ErrorValue.Name:
                return ((ReferenceToken)value).ClassifyTarget(context, mode);
            case ErrorValue.Area: {
                AreaRange range = ((AreaReferenceToken)value).GetRange();
                // Any relative row or column edge scores 2, even in array mode.
                if (!range.IsFirstRowAbsolute() || !range.IsLastRowAbsolute() || !range.IsLastColumnAbsolute() || !range.IsFirstColumnAbsolute()) {
                    return 2;
                }
                if (mode == EvalMode.Array) {
                    return 0;
                }
                if (range.GetRowCount() > 1 || range.GetColumnCount() > 1) {
                    return 1;
                }
                return 0;
            }
        }
        return 0;
    }

    public override void AppendTo(StringBuilder builder, EvalContext context) {
        if (referenceIndex > 0) {
            DefinedName name = (DefinedName)source;
            CellType scope = name.GetScope().GetCellType();
            // Worksheet-scoped names get a sheet prefix. Without a context only the '!' is
            // written.
            if (scope == CellType.Worksheet) {
                if (context != null) {
                    CellAddress address = context.GetWorkbook().GetReferences().GetAddress(referenceIndex - 1);
                    CellAddressFormatter.AppendSheetReference(context, (int)address.BookIndex, (int)address.FirstSheet, (int)address.LastSheet, builder);
                }
                builder.Append('!');
            } else if (scope == CellType.External) {
                // Book names are shown in brackets when the context asks for them; otherwise the
                // scope's name parts are written around a fixed separator.
                if (context != null && context.ShowsBookNames()) {
                    builder.Append('[');
                    builder.Append(context.QuoteName(context.GetWorkbook().GetReferences().GetBookName(referenceIndex - 1)));
                    builder.Append(']');
                } else {
                    string prefix;
                    string suffix;
                    name.GetScope().GetNameParts(out prefix, out suffix);
                    builder.Append(prefix);
                    builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("⹑", 1));
                    builder.Append(suffix);
                }
                builder.Append('!');
            }
            // Quoting depends on the context, so without a context the name is always written
            // bare.
            if (context != null && CellAddressFormatter.NeedsQuotes(name.GetName(), context)) {
                builder.Append('\'').Append(name.GetName()).Append('\'');
                return;
            }
            builder.Append(name.GetName());
            return;
        }
        ExternalBook book = (ExternalBook)source;
        if (book.GetSheetIndex() > 0) {
            int sheet = book.GetSheetIndex() - 1;
            // Without a context the sheet name is written unquoted. With a context it is quoted,
            // and it is left out only when the token was built with a negative sheet index and
            // that sheet is the current one.
            if (context == null) {
                builder.Append(book.GetWorkbook().GetSheetInfo(sheet).GetName());
                builder.Append('!');
            } else if (referenceIndex < 0 || context.CurrentSheet != sheet) {
                builder.Append(context.QuoteName(context.GetWorkbook().GetSheetInfo(sheet).GetName()));
                builder.Append('!');
            }
        }
        builder.Append(book.GetName());
    }

    public override bool IsSame(EvalResult2 other) {
        if (other.GetKind() != ErrorValue.Name) {
            return false;
        }
        ReferenceToken token = (ReferenceToken)other;
        // Two tokens count as the same only when they wrap the same source instance.
        return source == token.source;
    }
}
