/// <summary>
/// Represents a formula operand that stands for a defined name, which comes either from a
/// DefinedName (through a reference index) or from an ExternalBook (optionally tied to a sheet),
/// and turns it into an evaluated operand. The sign of the index field records which source was
/// given, and FormulaData, AppendTo and the casts of source all branch on it. Materialize parses
/// the stored formula bytes and stores the outcome in the context cache keyed by source.
/// ComputeRank decides whether the outcome is cached as a value or as a parsed expression, or not
/// cached at all. An optional PageLayout target and a DependencyInfo sit around Resolve, and the
/// layout is set to null while it is being refreshed so that nested calls take the plain path.
/// </summary>
internal class ReferenceToken : FormulaToken2
{
    public ReferenceToken(ExternalBook book, int sheetIndex)
    {
        source = book;
        // A sheet index of -1 or less leaves index at its default of zero; otherwise sheet 0
        // becomes -1 and sheet 3 becomes -4, so a book-sourced token's index is never positive.
        if (sheetIndex > -1)
        {
            index = -sheetIndex - 1;
        }
    }

    public ReferenceToken(DefinedName name, int referenceIndex)
    {
        // Shifted by one so the index is at least 1 for reference index 0 or above, which keeps it
        // apart from book tokens; the code reads it back as index - 1.
        index = referenceIndex + 1;
        source = name;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool HasExternalIndex()
    {
        return index > 0;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override NodeKind Kind()
    {
        return NodeKind.Name;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override object Source()
    {
        return source;
    }

    public override ResolveMode Evaluate(EvalContext context)
    {
        // Tokens built from a DefinedName report Value without parsing anything.
        if (HasExternalIndex())
        {
            return ResolveMode.Value;
        }
        Operand operand = GetCachedOrParse(context);
        if (operand != null)
        {
            return operand.Evaluate(context);
        }
        return ResolveMode.Value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override byte ValueClassCode()
    {
        // The code is chosen only by whether index is zero, so name tokens and book tokens given a
        // sheet index both take the first branch.
        if (index != 0)
        {
            return 57;
        }
        return 35;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override DependencyInfo Dependency()
    {
        return dependency;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override void SetDependency(DependencyInfo value)
    {
        dependency = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override PageLayout Store()
    {
        return layout;
    }

    public override bool SetTarget(PageLayout target)
    {
        layout = target;
        return true;
    }

    public virtual Operand Resolve(EvalContext context)
    {
        // A valid dependency short-circuits all evaluation and returns its stored value.
        if (dependency != null && dependency.IsValid(context))
        {
            return dependency.Value();
        }
        Operand result;
        if (layout != null)
        {
            // While the layout is null, the Materialize and EvaluateResult calls made for the
            // Refresh argument skip their layout branches, so they cannot re-enter this refresh.
            // The layout is then restored so GetResult can read it.
            if (layout.NeedsRefresh(context))
            {
                PageLayout saved = layout;
                layout = null;
                saved.Refresh(EvaluateResult(Materialize(context), context), context, true);
                layout = saved;
            }
            result = layout.GetResult(context);
        }
        else
        {
            result = EvaluateResult(Materialize(context), context);
            if (result != null && (object)result != this)
            {
                result = result.Resolve(context);
            }
        }
        // Any freshly computed result, null included, is passed to the dependency so a later call
        // can reuse it.
        if (dependency != null)
        {
            dependency.Update(context, result);
        }
        return result;
    }

    public override Operand Materialize(EvalContext context)
    {
        // A layout that cannot evaluate in this context supplies its stored result, and the cache
        // is not touched.
        if (layout != null && !layout.CanEvaluate(context))
        {
            return layout.GetResult(context);
        }
        Operand result = context.GetCached(source);
        if (result != null)
        {
            // The Unresolved sentinel marks a name that was already found to give nothing; it is
            // reported as null without parsing again.
            if ((object)result == ElementConstants.Unresolved)
            {
                result = null;
            }
        }
        else
        {
            result = ParseDefinition(context, true);
            if (result != null)
            {
                // When source is already being evaluated, the parsed result is returned as it is
                // and nothing is cached, so a name that refers to itself is not cached halfway.
                if (!context.IsEvaluating(source))
                {
                    result = AdjustReference(result, context);
                    int rank = ComputeRank(context, result, ResolveMode.Value);
                    // Rank 0 caches the evaluated value, or Unresolved if it is null. Rank 1
                    // caches the unevaluated expression, so it is evaluated again each time. Rank
                    // 2 removes any cache entry, because relative references depend on where the
                    // name is used.
                    switch (rank)
                    {
                        case 0:
                            result = AdjustReference(EvaluateResult(result, context), context);
                            if (result != null)
                            {
                                context.SetCached(source, result);
                            }
                            else
                            {
                                context.SetCached(source, ElementConstants.Unresolved);
                            }
                            break;
                        case 1:
                            context.SetCached(source, result);
                            break;
                        case 2:
                            context.RemoveCached(source);
                            break;
                    }
                }
            }
            else
            {
                // A null from the parser is recorded as a reference error, so later lookups return
                // the error without parsing again.
                result = ElementConstants.RefError;
                context.SetCached(source, result);
            }
        }
        if (layout != null && layout.CanEvaluate(context))
        {
            if (result != null)
            {
                result = EvaluateResult(result, context);
            }
            // If the result cannot take the layout as its target, the layout is filled directly
            // from the result, with the layout field cleared for the same re-entry reason as in
            // Resolve.
            if (result == null || !result.SetTarget(layout))
            {
                PageLayout saved = layout;
                layout = null;
                saved.Refresh(result, context, true);
                layout = saved;
            }
        }
        return result;
    }

    private Operand EvaluateResult(Operand operand, EvalContext context)
    {
        // With a layout, the operand is computed into the layout inside a name context, and the
        // layout's stored result is returned instead of the operand.
        if (layout != null)
        {
            context = CreateContext(context);
            PageLayout saved = layout;
            layout = null;
            saved.Refresh(operand, context, false);
            layout = saved;
            return saved.GetResult(context);
        }
        if (operand == null)
        {
            return null;
        }
        NodeKind kind = operand.Kind();
        switch (kind)
        {
            // Only operators and functions get a fresh name-scoped context; other operands are
            // materialized in the caller's context.
            case NodeKind.Operator:
            case NodeKind.Function:
                context = CreateContext(context);
                break;
        }
        operand = operand.Materialize(context);
        return AdjustReference(operand, context);
    }

    private Operand AdjustReference(Operand operand, EvalContext context)
    {
        // This only applies when HasExternalIndex is false, where source is treated as an
        // ExternalBook with a sheet scope. A cell reference whose sheet range has both bounds
        // equal to 65534 in a self-referencing book is copied and pointed at the scoped sheet. For
        // example, scope 3 targets sheet index 2.
        if (operand != null && operand.Kind() == NodeKind.Cell && !HasExternalIndex() && ((ExternalBook)source).SheetScope() > 0)
        {
            CellArea area = ((CellReference)operand).Location();
            SheetRange sheets = area.Sheets();
            if (sheets != null && sheets.FirstSheet == 65534 && sheets.LastSheet == 65534 && context.Workbook().SupportingBooks().GetBook((int)sheets.BookIndex).Kind() == CellKind.SelfReferencing)
            {
                // The area is copied before its sheets are changed, so the operand that was passed
                // in stays unchanged.
                area = new CellArea(area);
                int sheetIndex = ((ExternalBook)source).SheetScope() - 1;
                area.SetSheets(context.GetSheetRange(context.CurrentSheet(), sheetIndex, sheetIndex));
                operand = new CellReference(area);
            }
        }
        return operand;
    }

    private EvalContext CreateContext(EvalContext context)
    {
        // A new context is built on top of the caller's, so the settings below are not seen by the
        // caller after return.
        context = new EvalContext(context);
        if (layout != null)
        {
            layout.Configure(context);
        }
        context.RowMode = 2;
        context.ColumnMode = 2;
        context.Owner = source;
        context.Scope = EvalScope.Name;
        return context;
    }

    private Operand GetCachedOrParse(EvalContext context)
    {
        Operand operand = context.GetCached(source);
        if (operand != null)
        {
            return operand;
        }
        // The parse passes false for name resolution, and its result is not stored in the cache.
        return new FormulaParser(context).Parse(FormulaData(), 0, -1, false);
    }

    public override Expression Materialize(EvalContext context, ResolveMode mode)
    {
        context = CreateContext(context);
        Operand operand = AdjustReference(Materialize(context), context);
        if (operand == null)
        {
            // A null materialization is still returned as a wrapper and not as null, so callers
            // always get an Expression.
            return new ElementWrapper((Operand)null);
        }
        return operand.Materialize(context, mode);
    }

    public override Operand Shift(int rowOffset, int columnOffset, EvalContext context)
    {
        Operand operand = Materialize(context);
        if (operand == null)
        {
            return null;
        }
        return operand.Shift(rowOffset, columnOffset, context);
    }

    private Operand ParseDefinition(EvalContext context, bool resolveNames)
    {
        // The data is fetched here only to test for null; the name-sourced branch fetches it again
        // for the parser.
        byte[] data = FormulaData();
        if (data == null)
        {
            return ElementConstants.RefError;
        }
        if (!HasExternalIndex())
        {
            return new FormulaParser(CreateContext(context)).Parse(FormulaData(), 0, -1, resolveNames);
        }
        // The first token sits 2 or 4 bytes into the data, depending on the header size the
        // context reports.
        int offset = (context.HasShortHeader() ? 2 : 4);
        byte token = data[offset];
        switch (token)
        {
            case 28:
                {
                    return EvalUtil.ErrorFromCode(data[offset + 1]);
                }
            case 58:
            case 90:
            case 122:
                {
                    CellArea area = new CellArea();
                    // Sheet bounds come from the two 16-bit words after the token, and the book
                    // comes from the reference range at index - 1. The row is at +5, and the low
                    // 14 bits of the word at +7 give the column.
                    area.SetSheets(context.GetSheetRange((int)context.Workbook().References().GetRange(index - 1).BookIndex, System.BitConverter.ToUInt16(data, offset + 1), System.BitConverter.ToUInt16(data, offset + 3)));
                    area.SetFirstRow(System.BitConverter.ToUInt16(data, offset + 5));
                    area.SetFirstColumn(System.BitConverter.ToUInt16(data, offset + 7) & 0x3FFF);
                    // On little-endian hosts this byte is the upper byte of the column word, so it
                    // holds the two bits the 0x3FFF mask removed; a clear bit means absolute.
                    byte flags = data[offset + 8];
                    area.SetFirstRowAbsolute((flags & 0x80) == 0);
                    area.SetFirstColumnAbsolute((flags & 0x40) == 0);
                    // The single-cell form reads only first-row and first-column fields, and the
                    // collapse is applied to the area before it is wrapped.
                    area.CollapseToCell();
                    return new CellReference(area);
                }
            case 59:
            case 91:
            case 123:
                {
                    CellArea area = new CellArea();
                    // Area form: the rows are at +5 and +7, the columns at +9 and +11, and the
                    // flags are in the bytes at +10 and +12, which are the upper bytes of the two
                    // column words.
                    area.SetSheets(context.GetSheetRange((int)context.Workbook().References().GetRange(index - 1).BookIndex, System.BitConverter.ToUInt16(data, offset + 1), System.BitConverter.ToUInt16(data, offset + 3)));
                    area.SetFirstRow(System.BitConverter.ToUInt16(data, offset + 5));
                    area.SetLastRow(System.BitConverter.ToUInt16(data, offset + 7));
                    area.SetFirstColumn(System.BitConverter.ToUInt16(data, offset + 9) & 0x3FFF);
                    area.SetLastColumn(System.BitConverter.ToUInt16(data, offset + 11) & 0x3FFF);
                    byte flags = data[offset + 10];
                    area.SetFirstRowAbsolute((flags & 0x80) == 0);
                    area.SetFirstColumnAbsolute((flags & 0x40) == 0);
                    flags = data[offset + 12];
                    area.SetLastRowAbsolute((flags & 0x80) == 0);
                    area.SetLastColumnAbsolute((flags & 0x40) == 0);
                    return new CellReference(area);
                }
            case 60:
            case 61:
            case 92:
            case 93:
            case 124:
            case 125:
                {
                    // These tokens give a deleted-reference constant built from the reference
                    // range whose index is the word after the token.
                    return new ElementConstants(ConstantKind.DeletedReference, context.Workbook().References().GetRange(System.BitConverter.ToUInt16(data, offset + 1)));
                }
        }
        // Any token byte not listed above gives a reference error.
        return ElementConstants.RefError;
    }

    [System.Runtime.CompilerServices.SpecialName]
    private byte[] FormulaData()
    {
        // A positive index means the token was built from a DefinedName; zero or negative means an
        // ExternalBook.
        if (index > 0)
        {
            return ((DefinedName)source).FormulaData();
        }
        return ((ExternalBook)source).FormulaData();
    }

    private int ComputeRank(EvalContext context, ResolveMode mode)
    {
        Operand operand = GetCachedOrParse(context);
        // A null parse counts as rank 0, so the name does not raise its parent's rank.
        if (operand == null)
        {
            return 0;
        }
        return ComputeRank(context, operand, mode);
    }

    private int ComputeRank(EvalContext context, Operand operand, ResolveMode mode)
    {
        NodeKind kind = operand.Kind();
        switch (kind)
        {
            case NodeKind.Operator:
                {
                    // An operator takes the highest rank of its operands and stops after the left
                    // side if that side is already 2. For example, an absolute single cell (0)
                    // combined with an absolute two-by-two area (1) gives 1.
                    OperatorNode node = (OperatorNode)operand;
                    int rank = 0;
                    Operand child = node.Left();
                    if (child != null)
                    {
                        rank = System.Math.Max(ComputeRank(context, child, mode), rank);
                        if (rank == 2)
                        {
                            return rank;
                        }
                    }
                    child = node.Right();
                    if (child != null)
                    {
                        rank = System.Math.Max(ComputeRank(context, child, mode), rank);
                    }
                    return rank;
                }
            case NodeKind.Array:
                {
                    // In Reference mode an array constant never raises the rank; otherwise any
                    // array with more than one row or column is rank 1.
                    if (mode == ResolveMode.Reference)
                    {
                        return 0;
                    }
                    Operand[][] rows = ((ArrayOperand)operand).Rows();
                    if (rows.Length > 1)
                    {
                        return 1;
                    }
                    if (rows[0].Length > 1)
                    {
                        return 1;
                    }
                    return 0;
                }
            case NodeKind.Function:
                {
                    int rank = 0;
                    NodeBuilder function = (NodeBuilder)operand;
                    ElementType type = function.Definition().Type();
                    // These function types are at least rank 1 whatever their arguments are, so
                    // their value is never cached as a constant.
                    if ((type == ElementType.Trend) || (type == ElementType.Growth) || (type == ElementType.Rand) || (type == ElementType.Sequence))
                    {
                        rank = 1;
                    }
                    ResolveInfo info = function.Definition().ArgumentModes();
                    Operand[] arguments = function.Arguments();
                    if (arguments != null)
                    {
                        for (int i = 0; i < arguments.Length; i++)
                        {
                            if (arguments[i] != null)
                            {
                                // Reference mode is passed down to every argument unchanged;
                                // otherwise each argument uses the mode the function definition
                                // gives for its position.
                                ResolveMode argumentMode = (mode == ResolveMode.Reference) ? mode : info.GetMode(i);
                                rank = System.Math.Max(ComputeRank(context, arguments[i], argumentMode), rank);
                                if (rank == 2)
                                {
                                    return rank;
                                }
                            }
                        }
                    }
                    return rank;
                }
            case NodeKind.Name:
                {
                    // A nested name is ranked on its own definition, which is parsed or taken from
                    // the cache.
                    return ((ReferenceToken)operand).ComputeRank(context, mode);
                }
            case NodeKind.Cell:
                {
                    CellArea area = ((CellReference)operand).Location();
                    // Any relative corner makes the reference rank 2, because its target changes
                    // with the cell that uses it.
                    if (!area.IsRowAbsolute())
                    {
                        return 2;
                    }
                    if (!area.IsColumnAbsolute())
                    {
                        return 2;
                    }
                    if (!area.IsLastRowAbsolute())
                    {
                        return 2;
                    }
                    if (!area.IsLastColumnAbsolute())
                    {
                        return 2;
                    }
                    // With all corners absolute, Reference mode counts any area as 0; otherwise
                    // only a single cell is 0.
                    if (mode == ResolveMode.Reference)
                    {
                        return 0;
                    }
                    if (area.RowCount() > 1)
                    {
                        return 1;
                    }
                    if (area.ColumnCount() > 1)
                    {
                        return 1;
                    }
                    return 0;
                }
        }
        return 0;
    }

    public override void AppendTo(System.Text.StringBuilder builder, EvalContext context)
    {
        if (index > 0)
        {
            DefinedName name = (DefinedName)source;
            CellKind kind = name.Book().Kind();
            if (kind == CellKind.Internal)
            {
                // Without a context, an internal name is written with only the '!' separator and
                // no sheet prefix.
                if (context != null)
                {
                    SheetRange range = context.Workbook().References().GetRange(index - 1);
                    FormulaFormatter.AppendSheetPrefix(context, (int)range.BookIndex, (int)range.FirstSheet, (int)range.LastSheet, builder);
                }
                builder.Append('!');
            }
            else if (kind == CellKind.External)
            {
                // An external name is written either as the bracketed book name from the reference
                // table or as the book's path and file name.
                if (context != null && context.UsesBookNames())
                {
                    builder.Append('[');
                    builder.Append(context.FormatName(context.Workbook().References().GetBookName(index - 1)));
                    builder.Append(']');
                }
                else
                {
                    string path;
                    string fileName;
                    name.Book().GetPathParts(out path, out fileName);
                    builder.Append(path);
                    builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", 10));
                    builder.Append(fileName);
                }
                builder.Append('!');
            }
            // Quotes are applied only when a context is present to decide whether they are needed.
            if (context != null && FormulaFormatter.NeedsQuotes(name.Name(), context))
            {
                builder.Append('\'').Append(name.Name()).Append('\'');
            }
            else
            {
                builder.Append(name.Name());
            }
        }
        else
        {
            ExternalBook book = (ExternalBook)source;
            if (book.SheetScope() > 0)
            {
                int sheetIndex = book.SheetScope() - 1;
                if (context == null)
                {
                    builder.Append(book.Workbook().GetSheet(sheetIndex).Name());
                    builder.Append('!');
                }
                else if (index < 0 || context.SheetIndex != sheetIndex)
                {
                    builder.Append(context.FormatName(context.Workbook().GetSheet(sheetIndex).Name()));
                    builder.Append('!');
                }
            }
            builder.Append(book.Name());
        }
    }

    public override bool IsEquivalent(Operand other)
    {
        // Any operand of Name kind is cast to ReferenceToken here. Two tokens match when they
        // share the same source object, whatever their index.
        if (other.Kind() != NodeKind.Name)
        {
            return false;
        }
        return source == ((ReferenceToken)other).source;
    }
}
