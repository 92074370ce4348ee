/*
 * Represents a name token in a formula tree whose definition comes from an ExternalBook or, when
 * built from a DefinedName with a non-negative index, from that name reached through an
 * extern-sheet entry. Materialize is the central path: it parses the stored formula bytes, binds
 * references to a sheet, classifies the result with GetResultShape and caches it in the
 * EvalContext under the source object. Reduce, Compile, Shift and Prepare all build on
 * Materialize. An optional Evaluator, the resolver, runs over prepared expressions; the field is
 * set to null during each run and restored afterwards, so nested calls in that run skip the
 * resolver branches. AppendTo writes the name back as formula text.
 */
using System;
using System.Text;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Formula;
using MellaRio.Core.Spreadsheet.Format;
using MellaRio.Core.Spreadsheet.Shapes;
internal partial class SheetReference : FormulaNode
{
    /// <summary>
    /// Either an ExternalBook or a DefinedName, chosen by the sign of sheetIndex; it is also the
    /// key for the context's cache and tracking.
    /// </summary>
    private object source;
    /// <summary>
    /// Encodes both the source kind and the index: a positive value means a DefinedName with index
    /// sheetIndex - 1, a negative value means an ExternalBook built with index -sheetIndex - 1, and
    /// zero means an ExternalBook built with no index.
    /// </summary>
    private int sheetIndex;
    /// <summary>
    /// Holds the value cached by Reduce; when it reports a cached value for the context, Reduce
    /// returns it without re-evaluating.
    /// </summary>
    private ValueNode operand;
    /// <summary>
    /// Optional evaluator run over prepared definitions; every method that runs it clears this
    /// field first and restores it afterwards.
    /// </summary>
    private Evaluator resolver;

    /// <summary>
    /// An index of -1 or below leaves sheetIndex at 0; otherwise it is stored negated and offset by
    /// one, so index 0 becomes -1 and index 3 becomes -4, keeping it distinct from zero and from
    /// DefinedName values.
    /// </summary>
    public SheetReference(ExternalBook book, int index)
    {
        source = book;
        if (index > -1)
        {
            sheetIndex = -index - 1;
        }
    }
    /// <summary>
    /// Stores index + 1, so index 0 becomes 1 and IsIndexed holds; later lookups subtract the one
    /// again to reach the extern-sheet entry.
    /// </summary>
    public SheetReference(DefinedName name, int index)
    {
        sheetIndex = index + 1;
        source = name;
    }
    /// <summary>
    /// True only for a DefinedName source built with a non-negative index.
    /// </summary>
    public bool IsIndexed()
    {
        return sheetIndex > 0;
    }
    public override TokenKind NodeKind()
    {
        return TokenKind.Name;
    }
    public override object Source()
    {
        return source;
    }
    /// <summary>
    /// Indexed names report a value result without parsing anything; otherwise the definition from
    /// GetDefinition decides, and a missing definition also counts as a value.
    /// </summary>
    public override TokenKind6 Evaluate(EvalContext context)
    {
        if (IsIndexed())
        {
            return TokenKind6.Value;
        }
        Expression definition = GetDefinition(context);
        return (definition != null) ? definition.Evaluate(context) : TokenKind6.Value;
    }
    public override byte TokenId()
    {
        // Chooses between two token ids depending only on whether sheetIndex is non-zero, so an
        // ExternalBook built without an index gets the second id.
        return (sheetIndex != 0) ? (byte)0x39 : (byte)0x23;
    }
    public override ValueNode Operand()
    {
        return operand;
    }
    public override void SetOperand(ValueNode value)
    {
        operand = value;
    }
    public override Evaluator Resolver()
    {
        return resolver;
    }
    public override bool TrySetTarget(Evaluator evaluator)
    {
        resolver = evaluator;
        return true;
    }
    /// <summary>
    /// Returns the operand's cached value when there is one; otherwise it computes the result
    /// through the resolver or by preparing and reducing the definition, and then stores the result
    /// in the operand.
    /// </summary>
    public virtual Expression Reduce(EvalContext context)
    {
        if (operand != null && operand.IsCached(context))
        {
            return operand.Value();
        }
        Expression result;
        if (resolver != null)
        {
            if (resolver.NeedsRun(context))
            {
                // The resolver is cleared while it runs so that Materialize and Prepare, called
                // here, take their plain paths instead of running it again.
                Evaluator current = resolver;
                resolver = null;
                current.Run(Prepare(Materialize(context), context), context, true);
                resolver = current;
            }
            result = resolver.GetResult(context);
        }
        else
        {
            result = Prepare(Materialize(context), context);
            // Reducing this node again would recurse into this method with nothing gained, so a
            // definition that resolves to this same node is returned as it is.
            if (result != null && (object)result != (object)this)
            {
                result = result.Reduce(context);
            }
        }
        if (operand != null)
        {
            operand.Store(context, result);
        }
        return result;
    }
    /// <summary>
    /// An inactive resolver answers directly. Otherwise the cached definition is used, or the
    /// definition is parsed and cached according to its shape, and an active resolver then gets a
    /// chance to run over the result.
    /// </summary>
    public override Expression Materialize(EvalContext context)
    {
        if (resolver != null && !resolver.IsActive(context))
        {
            return resolver.GetResult(context);
        }
        Expression result = context.GetCached(source);
        if (result == null)
        {
            // A parse result of null is cached as a NameError, so later calls find that error
            // instead of parsing again.
            result = ParseDefinition(context, true);
            if (result == null)
            {
                result = ErrorValue.NameError;
                context.SetCached(source, result);
            }
            else if (!context.IsTracked(source))
            {
                result = BindToSheet(result, context);
                // Shape 0 is prepared and cached. Shape 1 is cached as bound. Shape 2 is only
                // marked as tracked and left out of the cache, so later calls parse it again and
                // skip this classification.
                switch (GetResultShape(context, result, TokenKind6.Value))
                {
                    case 0:
                        result = BindToSheet(Prepare(result, context), context);
                        if (result != null)
                        {
                            context.SetCached(source, result);
                        }
                        else
                        {
                            // ErrorValue.Missing is cached as a marker for a prepared result of
                            // null; the branch at the end of the if statement turns it back into
                            // null, which keeps it apart from "not cached yet".
                            context.SetCached(source, (Expression)ErrorValue.Missing);
                        }
                        break;
                    case 1:
                        context.SetCached(source, result);
                        break;
                    case 2:
                        context.Track(source);
                        break;
                }
            }
        }
        else if ((object)result == (object)ErrorValue.Missing)
        {
            result = null;
        }
        if (resolver != null && resolver.IsActive(context))
        {
            if (result != null)
            {
                result = Prepare(result, context);
            }
            // If the result accepts the resolver as its own target, the resolver is handed on and
            // not run here; otherwise it runs over the result with the field cleared.
            if (result != null && result.TrySetTarget(resolver))
            {
                return result;
            }
            Evaluator current = resolver;
            resolver = null;
            current.Run(result, context, true);
            resolver = current;
        }
        return result;
    }
    /// <summary>
    /// With a resolver, the definition is run in a derived context and the resolver's result is
    /// returned. Without one, operators and functions are materialized in a derived context, other
    /// nodes in the given one, and the result is bound to a sheet.
    /// </summary>
    private Expression Prepare(Expression expression, EvalContext context)
    {
        if (resolver != null)
        {
            // CreateContext is called before the field is cleared, so the new context still gets
            // the resolver attached.
            context = CreateContext(context);
            Evaluator current = resolver;
            resolver = null;
            current.Run(expression, context, false);
            resolver = current;
            return current.GetResult(context);
        }
        if (expression == null)
        {
            return null;
        }
        TokenKind kind = expression.NodeKind();
        if (kind == TokenKind.Operator || kind == TokenKind.Function)
        {
            context = CreateContext(context);
        }
        expression = expression.Materialize(context);
        return BindToSheet(expression, context);
    }
    /// <summary>
    /// Rewrites only references produced by an unindexed ExternalBook that has a positive
    /// SheetNumber; every other expression is returned unchanged.
    /// </summary>
    private Expression BindToSheet(Expression expression, EvalContext context)
    {
        if (expression == null || expression.NodeKind() != TokenKind.Reference || IsIndexed() || ((ExternalBook)source).SheetNumber() <= 0)
        {
            return expression;
        }
        ExpressionBuilder builder = ((ReferenceNode)expression).Cursor();
        CellAddress address = builder.SheetRange();
        // Only a sheet range whose first and last sheets both equal 65534, in a book of kind
        // SelfReference, is replaced; any other range keeps its own sheets.
        if (address == null || address.FirstSheet != 65534 || address.LastSheet != 65534
            || context.Workbook().Books().GetBook((int)address.Book).Kind() != CellKind.SelfReference)
        {
            return expression;
        }
        // The builder is copied before its sheet range is set, so the original reference node
        // keeps its range. SheetNumber is one-based: a SheetNumber of 3 binds the reference to
        // sheet 2 on both ends.
        builder = new ExpressionBuilder(builder);
        int sheet = ((ExternalBook)source).SheetNumber() - 1;
        builder.SetSheetRange(context.GetSheetRange(context.CurrentSheet(), sheet, sheet));
        return new ReferenceNode(builder);
    }
    /// <summary>
    /// Copies the context, attaches the resolver if one is set, and marks the copy as owned by this
    /// source with defined-name scope, so the definition is compiled and evaluated within that
    /// scope.
    /// </summary>
    private EvalContext CreateContext(EvalContext context)
    {
        EvalContext result = new EvalContext(context);
        if (resolver != null)
        {
            resolver.Attach(result);
        }
        result.EvalMode = 2;
        result.RefMode = 2;
        result.Owner = source;
        result.NameScope = NameKind.Defined;
        return result;
    }
    /// <summary>
    /// Unlike Materialize, a fresh parse here uses the caller's context, passes false for the last
    /// Parse argument, and does not store the result in the cache.
    /// </summary>
    private Expression GetDefinition(EvalContext context)
    {
        Expression cached = context.GetCached(source);
        if (cached != null)
        {
            return cached;
        }
        return new FormulaCompiler(context).Parse(FormulaData(), 0, -1, false);
    }
    /// <summary>
    /// A definition that materializes to null compiles to an EmptyResult holding null.
    /// </summary>
    public override EvalResult Compile(EvalContext context, TokenKind6 mode)
    {
        context = CreateContext(context);
        Expression expression = BindToSheet(Materialize(context), context);
        if (expression == null)
        {
            return new EmptyResult((Expression)null);
        }
        return expression.Compile(context, mode);
    }
    /// <summary>
    /// Shifting applies to the materialized definition and returns a new expression; a null
    /// definition gives null.
    /// </summary>
    public override Expression Shift(int rows, int columns, EvalContext context)
    {
        Expression expression = Materialize(context);
        if (expression == null)
        {
            return null;
        }
        return expression.Shift(rows, columns, context);
    }
    /// <summary>
    /// Unindexed sources compile their whole byte array. Indexed names decode a single leading
    /// token, which starts 2 bytes in when the context is compact and 4 bytes in otherwise.
    /// </summary>
    private Expression ParseDefinition(EvalContext context, bool asReference)
    {
        byte[] data = FormulaData();
        if (data == null)
        {
            return ErrorValue.NameError;
        }
        if (!IsIndexed())
        {
            return new FormulaCompiler(CreateContext(context)).Parse(data, 0, -1, asReference);
        }
        // Every field below is read relative to this offset, so a compact context reads each one
        // two bytes earlier.
        int offset = context.IsCompact() ? 2 : 4;
        byte token = data[offset];
        switch (token)
        {
            // The byte after the token is passed to ErrorFactory.FromCode as an error code.
            case 28:
                return ErrorFactory.FromCode(data[offset + 1]);
            case 58:
            case 90:
            case 122:
                {
                    ExpressionBuilder cell = new ExpressionBuilder();
                    // The book comes from the extern-sheet entry at sheetIndex - 1, and the first
                    // and last sheets are the two 16-bit values after the token.
                    cell.SetSheetRange(context.GetSheetRange(
                        (int)context.Workbook().ExternSheets().GetEntry(sheetIndex - 1).Book,
                        BitConverter.ToUInt16(data, offset + 1),
                        BitConverter.ToUInt16(data, offset + 3)));
                    cell.SetFirstRow(BitConverter.ToUInt16(data, offset + 5));
                    // Masking with 0x3FFF keeps the low 14 bits of the column word. Its top two
                    // bits lie in the byte at offset + 8, read next, where a cleared bit marks the
                    // row or the column as absolute.
                    cell.SetFirstColumn(BitConverter.ToUInt16(data, offset + 7) & 0x3FFF);
                    byte flags = data[offset + 8];
                    cell.SetFirstRowAbsolute((flags & 128) == 0);
                    cell.SetFirstColumnAbsolute((flags & 64) == 0);
                    cell.CollapseToCell();
                    return new ReferenceNode(cell);
                }
            case 59:
            case 91:
            case 123:
                {
                    ExpressionBuilder area = new ExpressionBuilder();
                    area.SetSheetRange(context.GetSheetRange(
                        (int)context.Workbook().ExternSheets().GetEntry(sheetIndex - 1).Book,
                        BitConverter.ToUInt16(data, offset + 1),
                        BitConverter.ToUInt16(data, offset + 3)));
                    area.SetFirstRow(BitConverter.ToUInt16(data, offset + 5));
                    area.SetLastRow(BitConverter.ToUInt16(data, offset + 7));
                    area.SetFirstColumn(BitConverter.ToUInt16(data, offset + 9) & 0x3FFF);
                    area.SetLastColumn(BitConverter.ToUInt16(data, offset + 11) & 0x3FFF);
                    // As in the single-cell case, the flag bytes at offset + 10 and offset + 12
                    // are the upper bytes of the first and last column words, whose top two bits
                    // the 0x3FFF mask removed.
                    byte flags = data[offset + 10];
                    area.SetFirstRowAbsolute((flags & 128) == 0);
                    area.SetFirstColumnAbsolute((flags & 64) == 0);
                    flags = data[offset + 12];
                    area.SetLastRowAbsolute((flags & 128) == 0);
                    area.SetLastColumnAbsolute((flags & 64) == 0);
                    return new ReferenceNode(area);
                }
            case 60:
            case 61:
            case 92:
            case 93:
            case 124:
            case 125:
                // These tokens produce a RefError carrying the extern-sheet entry whose index is
                // the 16-bit value after the token.
                return new ErrorValue(ValueKind.RefError,
                    context.Workbook().ExternSheets().GetEntry(BitConverter.ToUInt16(data, offset + 1)));
            default:
                return ErrorValue.NameError;
        }
    }
    /// <summary>
    /// The sign of sheetIndex decides which cast applies, matching the two constructors.
    /// </summary>
    private byte[] FormulaData()
    {
        return (sheetIndex > 0)
            ? ((DefinedName)source).FormulaData()
            : ((ExternalBook)source).FormulaData();
    }
    /// <summary>
    /// A missing definition counts as shape 0.
    /// </summary>
    private int GetDefinitionShape(EvalContext context, TokenKind6 mode)
    {
        Expression definition = GetDefinition(context);
        return (definition == null) ? 0
            : GetResultShape(context, definition, mode);
    }
    /// <summary>
    /// Returns 0, 1 or 2. Nested parts take the largest value, and a 2 returns at once. In
    /// Materialize, 0 leads to preparing and caching, 1 to caching as bound, and 2 to tracking
    /// without caching.
    /// </summary>
    private int GetResultShape(EvalContext context, Expression expression, TokenKind6 mode)
    {
        switch (expression.NodeKind())
        {
            case TokenKind.Operator:
                {
                    ParameterList pair = (ParameterList)expression;
                    int shape = 0;
                    Expression side = pair.Left();
                    if (side != null)
                    {
                        shape = Math.Max(GetResultShape(context, side, mode), shape);
                        if (shape == 2)
                        {
                            return shape;
                        }
                    }
                    side = pair.Right();
                    if (side != null)
                    {
                        shape = Math.Max(GetResultShape(context, side, mode), shape);
                    }
                    return shape;
                }
            case TokenKind.Array:
                {
                    // In Array mode an array constant counts as 0; otherwise any constant with
                    // more than one element, such as one row of three values, counts as 1.
                    if (mode == TokenKind6.Array)
                    {
                        return 0;
                    }
                    Expression[][] rows = ((ArrayConstant2)expression).Rows();
                    if (rows.Length > 1)
                    {
                        return 1;
                    }
                    return (rows[0].Length <= 1) ? 0 : 1;
                }
            case TokenKind.Function:
                {
                    ArrayFormula call = (ArrayFormula)expression;
                    Opcode opcode = call.Function().Opcode();
                    int shape = 0;
                    // These four opcodes count as at least 1 before their arguments are checked.
                    if (opcode == Opcode.Trend || opcode == Opcode.Growth || opcode == Opcode.Rand || opcode == Opcode.RandBetween)
                    {
                        shape = 1;
                    }
                    ArrayDescriptor parameters = call.Function().Parameters();
                    Expression[] arguments = call.Arguments();
                    if (arguments == null)
                    {
                        return shape;
                    }
                    for (int i = 0; i < arguments.Length; i++)
                    {
                        if (arguments[i] == null)
                        {
                            continue;
                        }
                        // An Array mode from the caller overrides each parameter's own argument
                        // kind.
                        TokenKind6 argumentMode = (mode == TokenKind6.Array) ? mode : parameters.ArgumentKind(i);
                        shape = Math.Max(GetResultShape(context, arguments[i], argumentMode), shape);
                        if (shape == 2)
                        {
                            return shape;
                        }
                    }
                    return shape;
                }
            case TokenKind.Name:
                return ((SheetReference)expression).GetDefinitionShape(context, mode);
            case TokenKind.Reference:
                {
                    ExpressionBuilder cursor = ((ReferenceNode)expression).Cursor();
                    // A reference lacking sheets, rows or columns, or one that is not valid,
                    // counts as 2 in every mode.
                    if (!cursor.HasSheets() || !cursor.HasRows() || !cursor.HasColumns() || !cursor.IsValid())
                    {
                        return 2;
                    }
                    if (mode == TokenKind6.Array)
                    {
                        return 0;
                    }
                    if (cursor.ColumnCount() > 1)
                    {
                        return 1;
                    }
                    // Outside Array mode, a range of 3 rows by 1 column passes the column test and
                    // then returns 1 because its row count exceeds 1; a single cell returns 0.
                    return (cursor.RowCount() <= 1) ? 0 : 1;
                }
            default:
                return 0;
        }
    }
    /// <summary>
    /// An indexed DefinedName is written with a sheet or book prefix before its name. An
    /// ExternalBook writes its own name, preceded by a sheet name when it has a SheetNumber.
    /// </summary>
    public override void AppendTo(StringBuilder builder, EvalContext context)
    {
        if (sheetIndex > 0)
        {
            DefinedName name = (DefinedName)source;
            CellKind kind = name.Book().Kind();
            if (kind == CellKind.Internal)
            {
                // Without a context no sheet prefix can be written, but the '!' is still appended.
                if (context != null)
                {
                    CellAddress entry = context.Workbook().ExternSheets().GetEntry(sheetIndex - 1);
                    FormulaWriter.WriteSheetReference(context, (int)entry.Book, (int)entry.FirstSheet, (int)entry.LastSheet, builder);
                }
                builder.Append('!');
            }
            else if (kind == CellKind.External)
            {
                // When book names are shown, the formatted book name goes in square brackets.
                // Otherwise the book's path and file are written, with the string from
                // RecordTableEnumerator.b between them.
                if (context != null && context.ShowBookNames())
                {
                    builder.Append('[');
                    builder.Append(context.FormatSheetName(context.Workbook().ExternSheets().GetBookName(sheetIndex - 1)));
                    builder.Append(']');
                }
                else
                {
                    string path;
                    string file;
                    name.Book().SplitPath(out path, out file);
                    builder.Append(path);
                    builder.Append(RecordTableEnumerator.b("", 1));
                    builder.Append(file);
                }
                builder.Append('!');
            }
            // The name is quoted only when a context is given and FormulaWriter says quotes are
            // needed.
            if (context != null && FormulaWriter.NeedsQuotes(name.Name(), context))
            {
                builder.Append('\'').Append(name.Name()).Append('\'');
            }
            else
            {
                builder.Append(name.Name());
            }
            return;
        }
        ExternalBook book = (ExternalBook)source;
        if (book.SheetNumber() > 0)
        {
            int sheet = book.SheetNumber() - 1;
            if (context == null)
            {
                builder.Append(book.Workbook().GetSheet(sheet).Name());
                builder.Append('!');
            }
            else if (sheetIndex < 0 || context.SheetIndex != sheet)
            {
                builder.Append(context.FormatSheetName(context.Workbook().GetSheet(sheet).Name()));
                builder.Append('!');
            }
        }
        builder.Append(book.Name());
    }
    /// <summary>
    /// Two name nodes are the same only when they share the same source object by reference.
    /// </summary>
    public override bool IsSameAs(Expression other)
    {
        return other.NodeKind() == TokenKind.Name &&
            source == ((SheetReference)other).source;
    }
}
