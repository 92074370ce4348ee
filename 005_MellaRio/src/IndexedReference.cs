/*
 * Represents a reference to a defined name inside a parsed formula and turns it into the token it
 * stands for. The name is either local, backed by a FormulaPart, or external, backed by a
 * NamedReference plus an extern-sheet slot; the sign of index tells which. Reduce parses the
 * stored definition once, classifies it and keeps the outcome in the ParseContext cache keyed by
 * source. Resolve, Prepare and BuildExpression all build on Reduce. When an Operand is attached,
 * it is set to null while it is bound, so the nested Reduce and Prepare calls skip it, and then it
 * is restored.
 */
using System;
using System.Text;

internal class IndexedReference : ArrayTokenBase
{
    /// <summary>
    /// A non-negative sheetPosition is stored as -sheetPosition-1, so 0 becomes -1 and 3 becomes
    /// -4; a negative position leaves index as it was.
    /// </summary>
    public IndexedReference(FormulaPart part, int sheetPosition)
    {
        source = part;
        if (sheetPosition > -1)
        {
            index = -sheetPosition -1;
        }
    }

    public IndexedReference(NamedReference name, int externIndex)
    {
        // Stored one higher than externIndex, so slot 0 becomes 1; later code subtracts 1 to read
        // the extern-sheet entry.
        index = externIndex + 1;
        source = name;
    }

    public bool IsExternal
    {
        get
        {
            return index > 0;
        }
    }

    public override TokenKind Kind
    {
        get
        {
            return TokenKind.Name;
        }
    }

    public override object Source
    {
        get
        {
            return source;
        }
    }

    /// <summary>
    /// External names report no result class. Local ones ask their definition, which comes from the
    /// cache or from a fresh parse.
    /// </summary>
    public override EvalFlags GetResultClass(ParseContext context)
    {
        if (IsExternal)
        {
            return EvalFlags.None;
        }
        Token definition = GetDefinition(context);
        if (definition == null)
        {
            return EvalFlags.None;
        }
        return definition.GetResultClass(context);
    }

    public override byte Code
    {
        get
        {
            // Any non-zero index, external or positioned on a sheet, gives 57. Only an index left
            // at 0 gives 35.
            if (index != 0)
            {
                return 57;
            }
            return 35;
        }
    }

    public override ChildToken Cache
    {
        get
        {
            return cache;
        }
        set
        {
            cache = value;
        }
    }

    public override Operand AttachedOperand
    {
        get
        {
            return operand;
        }
    }

    /// <summary>
    /// Always accepts. The operand is only stored; it is used by Resolve, Reduce, Prepare and
    /// CreateContext.
    /// </summary>
    public override bool TryAttach(Operand value)
    {
        operand = value;
        return true;
    }

    public virtual Token Resolve(ParseContext context)
    {
        // A cached value valid for this context skips all work, including a stale-operand rebind.
        if (cache != null && cache.HasValue(context))
        {
            return cache.GetValue();
        }
        Token result;
        if (operand == null)
        {
            result = Prepare(Reduce(context), context);
            // Evaluation is skipped when Prepare returns null or returns this token itself.
            if (result != null && result != this)
            {
                result = result.Evaluate(context);
            }
        }
        else
        {
            if (operand.IsStale(context))
            {
                // The operand is set to null while binding so that Reduce and Prepare take their
                // no-operand paths instead of calling back into it.
                Operand saved = operand;
                operand = null;
                saved.Bind(Prepare(Reduce(context), context), context, true);
                operand = saved;
            }
            result = operand.GetResult(context);
        }
        if (cache != null)
        {
            cache.SetValue(context, result);
        }
        return result;
    }

    public override Token Reduce(ParseContext context)
    {
        // A non-shared operand stands in for the whole definition, so the name cache is not read.
        if (operand != null && !operand.IsShared(context))
        {
            return operand.GetResult(context);
        }
        Token result = context.GetCachedToken(source);
        if (result != null)
        {
            // Unresolved is the cached marker for a definition that prepared to null; it is
            // returned as null.
            if (result == EmptyValue.Unresolved)
            {
                result = null;
            }
        }
        else
        {
            result = ParseStored(context, true);
            if (result == null)
            {
                result = EmptyValue.Invalid;
                // A missing parse result is cached as Invalid so later calls do not parse again.
                context.SetCachedToken(source, result);
            }
            else if (!context.IsVolatile(source))
            {
                result = AdjustReference(result, context);
                // Classify returns the highest level found in the definition. For example, a
                // single absolute cell gives 0 and is prepared before caching; an absolute 2x3
                // area gives 1 and is cached as parsed; any relative reference gives 2 and marks
                // the source volatile, so nothing is cached and each call parses again.
                switch (Classify(context, result, EvalFlags.None))
                {
                    case 0:
                        result = AdjustReference(Prepare(result, context), context);
                        if (result != null)
                        {
                            context.SetCachedToken(source, result);
                        }
                        else
                        {
                            context.SetCachedToken(source, EmptyValue.Unresolved);
                        }
                        break;
                    case 1:
                        context.SetCachedToken(source, result);
                        break;
                    case 2:
                        context.MarkVolatile(source);
                        break;
                }
            }
        }
        // A shared operand gets the reduced result attached to it if the token accepts it;
        // otherwise the operand is bound to that result, with the operand cleared during the call
        // as in Resolve.
        if (operand != null && operand.IsShared(context))
        {
            if (result != null)
            {
                result = Prepare(result, context);
            }
            if (result == null || !result.TryAttach(operand))
            {
                Operand saved = operand;
                operand = null;
                saved.Bind(result, context, true);
                operand = saved;
            }
        }
        return result;
    }

    private Token Prepare(Token token, ParseContext context)
    {
        // With an operand, the token is bound in a name context with the last argument false, and
        // the operand's result replaces the token.
        if (operand != null)
        {
            context = CreateContext(context);
            Operand saved = operand;
            operand = null;
            saved.Bind(token, context, false);
            operand = saved;
            return saved.GetResult(context);
        }
        if (token == null)
        {
            return null;
        }
        TokenKind kind = token.Kind;
        // Only expressions and functions are reduced in a fresh name context; other kinds use the
        // caller's context.
        if (kind == TokenKind.Expression || kind == TokenKind.Function)
        {
            context = CreateContext(context);
        }
        token = token.Reduce(context);
        return AdjustReference(token, context);
    }

    private Token AdjustReference(Token token, ParseContext context)
    {
        // Only reference tokens from local names are rewritten.
        if (token == null || token.Kind != TokenKind.Reference || IsExternal)
        {
            return token;
        }
        // GetSheetIndex is one-based here; 0 or less means the name is not tied to a sheet.
        if (((FormulaPart)source).GetSheetIndex() <= 0)
        {
            return token;
        }
        CellAddress address = ((ReferenceToken2)token).Anchor;
        CellLocator locator = address.GetLocator();
        // The rewrite applies only when both the first and last sheet are 65534 and the book found
        // by the locator is of Local kind; anything else is returned unchanged.
        if (locator == null || locator.FirstSheet != 65534 || locator.LastSheet != 65534)
        {
            return token;
        }
        if (context.GetWorkbook().GetExternalBooks().GetBook((int)locator.Book).GetKind() != ArrayKind.Local)
        {
            return token;
        }
        address = new CellAddress(address);
        // Both ends of the new locator point at the name's own sheet; for example, sheet index 3
        // gives sheet 2 in the current book.
        int sheet = ((FormulaPart)source).GetSheetIndex() - 1;
        address.SetLocator(context.GetLocator(context.GetBookIndex(), sheet, sheet));
        return new ReferenceToken2(address);
    }

    private ParseContext CreateContext(ParseContext context)
    {
        ParseContext result = new ParseContext(context);
        if (operand != null)
        {
            operand.ApplyTo(result);
        }
        // The child context is marked as evaluating this name: both modes are set to 2, the Source
        // is this name's source and the flags are FlagSet.Name, after any operand settings have
        // been applied.
        result.ReferenceMode = 2;
        result.ValueMode = 2;
        result.Source = source;
        result.Flags = FlagSet.Name;
        return result;
    }

    private Token GetDefinition(ParseContext context)
    {
        // Unlike Reduce, a cache miss here parses with the caller's context and last argument
        // false, and the result is not stored.
        Token result = context.GetCachedToken(source);
        if (result != null)
        {
            return result;
        }
        return new ExpressionParser(context).Parse(FormulaData, 0, -1, false);
    }

    public override Expression BuildExpression(ParseContext context, EvalFlags flags)
    {
        context = CreateContext(context);
        Token result = AdjustReference(Reduce(context), context);
        if (result == null)
        {
            // A null reduction still yields an expression, a constant holding a null token.
            return new ConstantResult((Token)null);
        }
        return result.BuildExpression(context, flags);
    }

    /// <summary>
    /// Shifting is delegated to the reduced definition; null means nothing can be shifted.
    /// </summary>
    public override Token ShiftedReference(int rowOffset, int columnOffset, ParseContext context)
    {
        Token result = Reduce(context);
        if (result == null)
        {
            return null;
        }
        return result.ShiftedReference(rowOffset, columnOffset, context);
    }

    private Token ParseStored(ParseContext context, bool flag)
    {
        byte[] data = FormulaData;
        if (data == null)
        {
            return EmptyValue.Invalid;
        }
        // Local definitions are parsed as formula data in a name context.
        if (!IsExternal)
        {
            return new ExpressionParser(CreateContext(context)).Parse(FormulaData, 0, -1, flag);
        }
        // External data starts with a header of 2 bytes in compact mode and 4 otherwise; the byte
        // after it selects the case.
        int offset = context.IsCompact() ? 2 : 4;
        switch (data[offset])
        {
            case 28:
                return CellFactory.CreateError(data[offset + 1]);
            case 58:
            case 90:
            case 122:
            {
                CellAddress cell = new CellAddress();
                // The book comes from extern-sheet entry index-1. The first and last sheets are
                // the two 16-bit values that follow the selector byte.
                cell.SetLocator(context.GetLocator((int)context.GetWorkbook().GetExternSheets().GetEntry(index - 1).Book, BitConverter.ToUInt16(data, offset + 1), BitConverter.ToUInt16(data, offset + 3)));
                cell.SetFirstRow(BitConverter.ToUInt16(data, offset + 5));
                // The mask keeps the low 14 bits of the column word. On a little-endian machine,
                // the byte read next is that word's high byte, so a word of 0xC005 gives column 5
                // with both flag bits set.
                cell.SetFirstColumn(BitConverter.ToUInt16(data, offset + 7) & 16383);
                byte flags = data[offset + 8];
                // A clear bit means absolute: bit 128 controls the row and bit 64 controls the
                // column.
                cell.SetFirstRowAbsolute((flags & 128) == 0);
                cell.SetFirstColumnAbsolute((flags & 64) == 0);
                cell.MakeSingleCell();
                return new ReferenceToken2(cell);
            }
            case 59:
            case 91:
            case 123:
            {
                CellAddress area = new CellAddress();
                area.SetLocator(context.GetLocator((int)context.GetWorkbook().GetExternSheets().GetEntry(index - 1).Book, BitConverter.ToUInt16(data, offset + 1), BitConverter.ToUInt16(data, offset + 3)));
                area.SetFirstRow(BitConverter.ToUInt16(data, offset + 5));
                area.SetLastRow(BitConverter.ToUInt16(data, offset + 7));
                // The area's two column words are at offsets +9 and +11. Their high bytes, at +10
                // and +12, carry the flags for the first and last corner.
                area.SetFirstColumn(BitConverter.ToUInt16(data, offset + 9) & 16383);
                area.SetLastColumn(BitConverter.ToUInt16(data, offset + 11) & 16383);
                byte flags = data[offset + 10];
                area.SetFirstRowAbsolute((flags & 128) == 0);
                area.SetFirstColumnAbsolute((flags & 64) == 0);
                flags = data[offset + 12];
                area.SetLastRowAbsolute((flags & 128) == 0);
                area.SetLastColumnAbsolute((flags & 64) == 0);
                return new ReferenceToken2(area);
            }
            case 60:
            case 61:
            case 92:
            case 93:
            case 124:
            case 125:
                // These cases give a reference error carrying the extern-sheet entry named by the
                // 16-bit value after the selector.
                return new EmptyValue(ErrorCode2.Reference, context.GetWorkbook().GetExternSheets().GetEntry(BitConverter.ToUInt16(data, offset + 1)));
            default:
                return EmptyValue.Invalid;
        }
    }

    private byte[] FormulaData
    {
        get
        {
            // A positive index means the source is a NamedReference; otherwise it is treated as a
            // FormulaPart.
            if (index > 0)
            {
                return ((NamedReference)source).GetData();
            }
            return ((FormulaPart)source).GetData();
        }
    }

    private int ClassifyDefinition(ParseContext context, EvalFlags flags)
    {
        Token definition = GetDefinition(context);
        if (definition == null)
        {
            return 0;
        }
        return Classify(context, definition, flags);
    }

    /// <summary>
    /// Levels combine by maximum. Once a branch reaches 2, the remaining operands are not examined.
    /// </summary>
    private int Classify(ParseContext context, Token token, EvalFlags flags)
    {
        switch (token.Kind)
        {
            case TokenKind.Expression:
            {
                ExpressionSource expression = (ExpressionSource)token;
                int result = 0;
                Token part = expression.GetLeft();
                if (part != null)
                {
                    result = Math.Max(Classify(context, part, flags), result);
                    if (result == 2)
                    {
                        return result;
                    }
                }
                part = expression.GetRight();
                if (part != null)
                {
                    result = Math.Max(Classify(context, part, flags), result);
                }
                return result;
            }
            case TokenKind.Array:
            {
                // In array context any constant counts as level 0. Otherwise more than one row, or
                // a single row with more than one value, gives 1.
                if (flags == EvalFlags.Array)
                {
                    return 0;
                }
                Token[][] values = ((ArrayConstant)token).GetValues();
                if (values.Length > 1)
                {
                    return 1;
                }
                if (values[0].Length <= 1)
                {
                    return 0;
                }
                return 1;
            }
            case TokenKind.Function:
            {
                int result = 0;
                FunctionCallToken call = (FunctionCallToken)token;
                OpCode code = call.Owner.GetOpCode();
                // These four functions raise the result to at least 1 before their arguments are
                // checked.
                if (code == OpCode.Trend || code == OpCode.Growth || code == OpCode.Rand || code == OpCode.RandBetween)
                {
                    result = 1;
                }
                ArgumentList arguments = call.Owner.GetArguments();
                Token[] operands = call.Operands;
                if (operands == null || operands.Length <= 0)
                {
                    return result;
                }
                for (int i = 0; i < operands.Length; i++)
                {
                    if (operands[i] == null)
                    {
                        continue;
                    }
                    // Array context passes down to every argument; otherwise each argument uses
                    // its own declared flags.
                    EvalFlags argumentFlags = flags == EvalFlags.Array ? flags : arguments.GetArgumentFlags(i);
                    result = Math.Max(Classify(context, operands[i], argumentFlags), result);
                    if (result == 2)
                    {
                        return result;
                    }
                }
                return result;
            }
            case TokenKind.Name:
                // A nested name is classified through its own definition, using the same flags.
                return ((IndexedReference)token).ClassifyDefinition(context, flags);
            case TokenKind.Reference:
            {
                CellAddress address = ((ReferenceToken2)token).Anchor;
                // A relative part in any of the four corners forces level 2, whatever the flags or
                // size.
                if (!address.IsFirstRowAbsolute() || !address.IsFirstColumnAbsolute() || !address.IsLastRowAbsolute() || !address.IsLastColumnAbsolute())
                {
                    return 2;
                }
                if (flags == EvalFlags.Array)
                {
                    return 0;
                }
                if (address.GetRowCount() > 1)
                {
                    return 1;
                }
                if (address.GetColumnCount() <= 1)
                {
                    return 0;
                }
                return 1;
            }
            default:
                return 0;
        }
    }

    public override void AppendAddress(StringBuilder builder, ParseContext context)
    {
        // Local names may get a sheet prefix. Without a context the sheet name is written
        // unquoted. With a context, the prefix is written when index is negative or the sheet
        // differs from the current one.
        if (index <= 0)
        {
            FormulaPart part = (FormulaPart)source;
            if (part.GetSheetIndex() > 0)
            {
                int sheet = part.GetSheetIndex() - 1;
                if (context == null)
                {
                    builder.Append(part.GetWorkbook().GetSheet(sheet).GetName());
                    builder.Append('!');
                }
                else if (index < 0 || context.CurrentSheet != sheet)
                {
                    builder.Append(context.QuoteName(context.GetWorkbook().GetSheet(sheet).GetName()));
                    builder.Append('!');
                }
            }
            builder.Append(part.GetName());
            return;
        }
        NamedReference name = (NamedReference)source;
        ArrayKind kind = name.GetBook().GetKind();
        // Internal books write their sheet range only when a context is given, but the '!' is
        // written either way.
        if (kind == ArrayKind.Internal)
        {
            if (context != null)
            {
                CellLocator locator = context.GetWorkbook().GetExternSheets().GetEntry(index - 1);
                CellAddressFormatter.AppendSheets(context, (int)locator.Book, (int)locator.FirstSheet, (int)locator.LastSheet, builder);
            }
            builder.Append('!');
        }
        else if (kind == ArrayKind.External)
        {
            // External books show the quoted book name in brackets when the context shows book
            // names; otherwise the book's own prefix and suffix are joined.
            if (context != null && context.ShowsBookNames())
            {
                builder.Append('[');
                builder.Append(context.QuoteName(context.GetWorkbook().GetExternSheets().GetBookName(index - 1)));
                builder.Append(']');
            }
            else
            {
                string prefix;
                string suffix;
                name.GetBook().GetNameParts(out prefix, out suffix);
                builder.Append(prefix);
                builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decrypt("╘", 11));
                builder.Append(suffix);
            }
            builder.Append('!');
        }
        // The quote check needs a context; without one the name is written as is.
        if (context != null && CellAddressFormatter.NeedsQuotes(name.GetName(), context))
        {
            builder.Append('\'').Append(name.GetName()).Append('\'');
            return;
        }
        builder.Append(name.GetName());
    }

    public override bool Matches(Token other)
    {
        if (other.Kind != TokenKind.Name)
        {
            return false;
        }
        IndexedReference reference = (IndexedReference)other;
        // Only the source object is compared, by reference; index plays no part.
        return source == reference.source;
    }
}
