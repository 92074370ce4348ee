/*
 * Evaluates a formula reference that points either at an external-book entry or at a named
 * definition, by turning that target's token bytes into an operand. Calculate is the hub. It reads
 * a per-context cache keyed by source and parses on a miss. GetArrayRank then decides whether to
 * cache the evaluated value, the raw expression, or nothing, and the result can be pushed into an
 * attached cell. Resolve wraps Calculate with the resolver's lookup and store, and Substitute
 * evaluates in a derived context from CreateContext. Whenever the attached cell is given a value,
 * the cell field is cleared around that call and restored afterwards, so the nested evaluation
 * takes the cell-free path.
 */
using System;
using System.Text;

internal class RangeReference : ConstantBase
{
    /// <summary>
    /// Holds an ExternalBook or a StringValue, depending on which constructor ran; GetTokens,
    /// AdjustArea and AppendFormula choose the cast from the sign of index.
    /// </summary>
    private object source;
    /// <summary>
    /// Encodes both kind and position. A positive value is nameIndex + 1, a negative value is
    /// -sheetIndex - 1 for a book with a sheet, and zero means a book built with a negative sheet
    /// index.
    /// </summary>
    private int index;
    private NameResolver resolver;
    private ICellValue cell;

    /// <summary>
    /// Example: sheetIndex 0 gives index -1 and sheetIndex 3 gives -4, while sheetIndex -1 leaves
    /// index at 0. Both book forms stay non-positive, so IsRange is false for them.
    /// </summary>
    public RangeReference(ExternalBook book, int sheetIndex)
    {
        source = book;
        if (sheetIndex > -1)
        {
            index = -sheetIndex - 1;
        }
    }

    /// <summary>
    /// Adding one keeps index positive even for nameIndex 0; Parse and AppendFormula undo it with
    /// index - 1 when calling kjd.
    /// </summary>
    public RangeReference(StringValue name, int nameIndex)
    {
        index = nameIndex + 1;
        source = name;
    }

    public bool IsRange()
    {
        return index > 0;
    }

    public override ValueKind GetKind()
    {
        return ValueKind.Reference;
    }

    public override object GetValue()
    {
        return source;
    }

    /// <summary>
    /// Name-based references report Value directly. Book references reuse the cached operand or
    /// parse one and delegate to it, falling back to Value when nothing parses.
    /// </summary>
    public override ArgumentScope Evaluate(EvalContext context)
    {
        if (IsRange())
        {
            return ArgumentScope.Value;
        }
        Operand expression = GetCachedOrParse(context);
        if (expression == null)
        {
            return ArgumentScope.Value;
        }
        return expression.Evaluate(context);
    }

    /// <summary>
    /// Returns 57 for any nonzero index and 35 only for a book reference built with a negative
    /// sheet index.
    /// </summary>
    public override byte Precedence()
    {
        if (index != 0)
        {
            return 57;
        }
        return 35;
    }

    public override NameResolver Resolver()
    {
        return resolver;
    }

    public override void SetResolver(NameResolver value)
    {
        resolver = value;
    }

    public override ICellValue Operation()
    {
        return cell;
    }

    public override bool TrySetParent(ICellValue value)
    {
        cell = value;
        return true;
    }

    /// <summary>
    /// The resolver is asked first and its stored operand is returned when pbf(context) is true;
    /// otherwise the value is computed and recorded through resolver.pbf(context, result).
    /// </summary>
    public virtual Operand Resolve(EvalContext context)
    {
        Operand result;
        if (resolver != null && resolver.pbf(context))
        {
            return resolver.pbf();
        }
        if (cell != null)
        {
            // The cell is nulled around sbc so that Calculate and Substitute, which both branch on
            // cell, evaluate directly instead of routing back into the same cell.
            if (cell.sbc(context))
            {
                ICellValue saved = cell;
                cell = null;
                saved.sbc(Substitute(Calculate(context), context), context, true);
                cell = saved;
            }
            result = cell.saz(context);
        }
        else
        {
            result = Substitute(Calculate(context), context);
            // A result that is this reference itself is not resolved again, which would otherwise
            // recurse without end.
            if (result != null && !ReferenceEquals(result, this))
            {
                result = result.Resolve(context);
            }
        }
        if (resolver != null)
        {
            resolver.pbf(context, result);
        }
        return result;
    }

    /// <summary>
    /// The cache is read with context.flx(source) and written with flx(source, value). A parse
    /// failure stores ParseResult.rqn, and a null substitution stores the sentinel ParseResult.rqs,
    /// which later reads turn back into null.
    /// </summary>
    public override Operand Calculate(EvalContext context)
    {
        // When a cell is attached and sbj is false, the cell's current value is returned with no
        // parsing or caching.
        if (cell != null && !cell.sbj(context))
        {
            return cell.saz(context);
        }
        Operand result = context.flx(source);
        if (result == null)
        {
            result = Parse(context, true);
            if (result == null)
            {
                result = ParseResult.rqn;
                context.flx(source, result);
            }
            else if (!context.fmk(source))
            {
                result = AdjustArea(result, context);
                // Rank 0 caches the evaluated value, and rank 1 caches the unevaluated expression
                // so each use recomputes it. Rank 2 calls fml(source) and stores nothing. When
                // fmk(source) is true, the cache is left untouched.
                switch (GetArrayRank(context, result, ArgumentScope.Value))
                {
                    case 0:
                        result = AdjustArea(Substitute(result, context), context);
                        if (result != null)
                        {
                            context.flx(source, result);
                        }
                        else
                        {
                            context.flx(source, (Operand)ParseResult.rqs);
                        }
                        break;
                    case 1:
                        context.flx(source, result);
                        break;
                    case 2:
                        context.fml(source);
                        break;
                }
            }
        }
        else if (ReferenceEquals(result, ParseResult.rqs))
        {
            result = null;
        }
        // Only with a cell whose sbj is true is the result evaluated again and attached to that
        // cell.
        if (cell == null || !cell.sbj(context))
        {
            return result;
        }
        if (result != null)
        {
            result = Substitute(result, context);
        }
        // If the result is null or refuses the cell as parent, it is written into the cell
        // instead, with the field cleared so the write does not re-enter this reference.
        if (result == null || !result.TrySetParent(cell))
        {
            ICellValue saved = cell;
            cell = null;
            saved.sbc(result, context, true);
            cell = saved;
        }
        return result;
    }

    /// <summary>
    /// With a cell, the expression is written into the cell in a derived context, with a final
    /// argument of false unlike the true used elsewhere, and read back with saz. Without a cell,
    /// only Node and Function operands get a derived context.
    /// </summary>
    private Operand Substitute(Operand expression, EvalContext context)
    {
        if (cell != null)
        {
            context = CreateContext(context);
            ICellValue saved = cell;
            cell = null;
            saved.sbc(expression, context, false);
            cell = saved;
            return saved.saz(context);
        }
        if (expression == null)
        {
            return null;
        }
        ValueKind kind = expression.GetKind();
        if (kind == ValueKind.Node || kind == ValueKind.Function)
        {
            context = CreateContext(context);
        }
        expression = expression.Calculate(context);
        return AdjustArea(expression, context);
    }

    /// <summary>
    /// An area is rebound only if every check passes: area kind, book-based reference, xun() above
    /// 0, iib and iic both 65534, and a Self type at iia. Example: xun() of 3 maps both sheet
    /// bounds to index 2. The area is copied first, so the parsed operand keeps its bounds.
    /// </summary>
    private Operand AdjustArea(Operand expression, EvalContext context)
    {
        if (expression == null || expression.GetKind() != ValueKind.Area || IsRange())
        {
            return expression;
        }
        ExternalBook book = (ExternalBook)source;
        if (book.xun() <= 0)
        {
            return expression;
        }
        CellArea area = ((CellAreaFormula)expression).Area();
        SheetRef sheet = area.abcu();
        if (sheet == null || sheet.iib != 65534 || sheet.iic != 65534)
        {
            return expression;
        }
        if (context.flz().rdl().ahfv((int)sheet.iia).alnh() != CellType.Self)
        {
            return expression;
        }
        area = new CellArea(area);
        int sheetIndex = book.xun() - 1;
        area.abct(context.fmb(context.fmc(), sheetIndex, sheetIndex));
        return new CellAreaFormula(area);
    }

    /// <summary>
    /// The attached cell applies scj first; then fixed flq and flr values, this source in fln and
    /// the DefinedName kind in flj are set.
    /// </summary>
    private EvalContext CreateContext(EvalContext context)
    {
        EvalContext result = new EvalContext(context);
        if (cell != null)
        {
            cell.scj(result);
        }
        result.flq = 2;
        result.flr = 2;
        result.fln = source;
        result.flj = spr3036.DefinedName;
        return result;
    }

    /// <summary>
    /// Unlike Parse, a miss here parses in the caller's context with flag false and stores nothing.
    /// </summary>
    private Operand GetCachedOrParse(EvalContext context)
    {
        Operand cached = context.flx(source);
        if (cached != null)
        {
            return cached;
        }
        return new spr3726(context).rrc(GetTokens(), 0, -1, false);
    }

    /// <summary>
    /// A null value becomes an ExpressionResult around a null operand instead of a null return.
    /// </summary>
    public override Expression GetAreaExpression(EvalContext context, ArgumentScope scope)
    {
        context = CreateContext(context);
        Operand expression = AdjustArea(Calculate(context), context);
        if (expression == null)
        {
            return new ExpressionResult((Operand)null);
        }
        return expression.Build(context, scope);
    }

    public override Operand EvaluateOffset(int row, int column, EvalContext context)
    {
        Operand expression = Calculate(context);
        if (expression == null)
        {
            return null;
        }
        return expression.EvaluateOffset(row, column, context);
    }

    /// <summary>
    /// Book tokens go to the full parser in a derived context. Name tokens are decoded by hand from
    /// offset 2 or 4, chosen by context.fma(), and any unlisted token byte yields ParseResult.rqn.
    /// </summary>
    private Operand Parse(EvalContext context, bool flag)
    {
        byte[] tokens = GetTokens();
        if (tokens == null)
        {
            return ParseResult.rqn;
        }
        if (!IsRange())
        {
            return new spr3726(CreateContext(context)).rrc(GetTokens(), 0, -1, flag);
        }
        int offset = context.fma() ? 2 : 4;
        byte token = tokens[offset];
        if (token == 28)
        {
            return CriteriaHelper.arez(tokens[offset + 1]);
        }
        switch (token)
        {
            case 58:
            case 90:
            case 122:
                // The little-endian ushorts at offset+1 and offset+3 give the sheet bounds, and
                // offset+5 gives the row. The ushort at offset+7 spans bytes offset+7 and
                // offset+8, so the 16383 mask strips the two flag bits that are read separately
                // from offset+8. Example: bytes 0x05 and 0xC0 give 0xC005, which masks to 5, and
                // both flags come out false.
                CellArea cellRef = new CellArea();
                cellRef.abct(context.fmb((int)context.flz().rds().kjd(index - 1).iia, BitConverter.ToUInt16(tokens, offset + 1), BitConverter.ToUInt16(tokens, offset + 3)));
                cellRef.abcw(BitConverter.ToUInt16(tokens, offset + 5));
                cellRef.abcy(BitConverter.ToUInt16(tokens, offset + 7) & 16383);
                byte cellFlags = tokens[offset + 8];
                cellRef.abcw((cellFlags & 128) == 0);
                cellRef.abda((cellFlags & 64) == 0);
                cellRef.abcw();
                return new CellAreaFormula(cellRef);
            case 59:
            case 91:
            case 123:
                // This is the single-cell layout widened to two corners. Rows are at offset+5 and
                // offset+7 and columns at offset+9 and offset+11, and each column's high byte
                // (offset+10, offset+12) also carries that corner's flag bits.
                CellArea area = new CellArea();
                area.abct(context.fmb((int)context.flz().rds().kjd(index - 1).iia, BitConverter.ToUInt16(tokens, offset + 1), BitConverter.ToUInt16(tokens, offset + 3)));
                area.abcw(BitConverter.ToUInt16(tokens, offset + 5));
                area.abct(BitConverter.ToUInt16(tokens, offset + 7));
                area.abcy(BitConverter.ToUInt16(tokens, offset + 9) & 16383);
                area.abda(BitConverter.ToUInt16(tokens, offset + 11) & 16383);
                byte areaFlags = tokens[offset + 10];
                area.abcw((areaFlags & 128) == 0);
                area.abda((areaFlags & 64) == 0);
                areaFlags = tokens[offset + 12];
                area.abcy((areaFlags & 128) == 0);
                area.abcv((areaFlags & 64) == 0);
                return new CellAreaFormula(area);
            case 60:
            case 61:
            case 92:
            case 93:
            case 124:
            case 125:
                // The ushort at offset+1 selects the sheet reference attached to the RefError
                // result.
                return new ParseResult(spr6166.RefError, context.flz().rds().kjd(BitConverter.ToUInt16(tokens, offset + 1)));
            default:
                return ParseResult.rqn;
        }
    }

    private byte[] GetTokens()
    {
        if (index > 0)
        {
            return ((StringValue)source).auvm();
        }
        return ((ExternalBook)source).xtq();
    }

    /// <summary>
    /// Ranks run from 0 to 2. A 1 comes from a multi-cell area or array or one of the listed
    /// functions, and a 2 from an area failing a flag check; reaching 2 ends the search early.
    /// </summary>
    private int GetArrayRank(EvalContext context, ArgumentScope scope)
    {
        Operand expression = GetCachedOrParse(context);
        if (expression == null)
        {
            return 0;
        }
        return GetArrayRank(context, expression, scope);
    }

    /// <summary>
    /// Node children and function arguments are combined with Math.Max. Example: a one-row array of
    /// three items gives 1, but gives 0 under Reference scope.
    /// </summary>
    private int GetArrayRank(EvalContext context, Operand expression, ArgumentScope scope)
    {
        switch (expression.GetKind())
        {
            case ValueKind.Node:
            {
                SourceNode node = (SourceNode)expression;
                Operand child = node.rqh();
                int rank = 0;
                if (child != null)
                {
                    rank = Math.Max(GetArrayRank(context, child, scope), rank);
                    if (rank == 2)
                    {
                        return rank;
                    }
                }
                child = node.rqj();
                if (child != null)
                {
                    rank = Math.Max(GetArrayRank(context, child, scope), rank);
                }
                return rank;
            }
            case ValueKind.Array:
            {
                if (scope == ArgumentScope.Reference)
                {
                    return 0;
                }
                Operand[][] rows = ((spr4807)expression).ajoy();
                if (rows.Length > 1)
                {
                    return 1;
                }
                return rows[0].Length <= 1 ? 0 : 1;
            }
            case ValueKind.Function:
            {
                int rank = 0;
                spr5230 function = (spr5230)expression;
                spr67 id = function.amca().fle();
                switch (id)
                {
                    // These four functions start at rank 1 whatever their arguments, so Calculate
                    // caches their expression unevaluated.
                    case spr67.Trend:
                    case spr67.Growth:
                    case spr67.Rand:
                    case spr67.RandBetween:
                        rank = 1;
                        break;
                }
                spr5818 info = function.amca().flf();
                Operand[] arguments = function.amcd();
                if (arguments == null)
                {
                    return rank;
                }
                for (int i = 0; i < arguments.Length; i++)
                {
                    if (arguments[i] == null)
                    {
                        continue;
                    }
                    // Each argument takes the scope info gives for its position, but a Reference
                    // scope is passed down unchanged.
                    ArgumentScope argumentScope = scope == ArgumentScope.Reference ? scope : info.__n6b86b273ff34fce19d6b804e(i);
                    rank = Math.Max(GetArrayRank(context, arguments[i], argumentScope), rank);
                    if (rank == 2)
                    {
                        return rank;
                    }
                }
                return rank;
            }
            case ValueKind.Reference:
                // Another reference is ranked by its own cached or parsed expression.
                return ((RangeReference)expression).GetArrayRank(context, scope);
            case ValueKind.Area:
            {
                CellArea area = ((CellAreaFormula)expression).Area();
                if (!area.abcx() || !area.abcz() || !area.abdc() || !area.abda())
                {
                    return 2;
                }
                if (scope == ArgumentScope.Reference)
                {
                    return 0;
                }
                // Example: abdf 1 with abct 4 gives 1, while abdf 1 with abct 1 gives 0.
                if (area.abdf() > 1)
                {
                    return 1;
                }
                return area.abct() <= 1 ? 0 : 1;
            }
            default:
                return 0;
        }
    }

    /// <summary>
    /// Book references print an optional sheet prefix followed by book.xub(). Name references print
    /// a local sheet prefix or an external part, then the name, which is single-quoted when
    /// FormulaPrinter.ihj reports it needs quoting.
    /// </summary>
    public override void AppendFormula(StringBuilder builder, EvalContext context)
    {
        if (index <= 0)
        {
            ExternalBook book = (ExternalBook)source;
            if (book.xun() > 0)
            {
                int sheetIndex = book.xun() - 1;
                if (context == null)
                {
                    builder.Append(book.xua().rdk(sheetIndex).jst());
                    builder.Append('!');
                }
                else if (index < 0 || context.fls != sheetIndex)
                {
                    builder.Append(context.fmk(context.flz().rdk(sheetIndex).jst()));
                    builder.Append('!');
                }
            }
            builder.Append(book.xub());
            return;
        }
        StringValue name = (StringValue)source;
        CellType type = name.auvh().alnh();
        if (type == CellType.Local)
        {
            if (context != null)
            {
                SheetRef sheet = context.flz().rds().kjd(index - 1);
                FormulaPrinter.ihj(context, (int)sheet.iia, (int)sheet.iib, (int)sheet.iic, builder);
            }
            // The separator is written even when context is null and no sheet text came before it.
            builder.Append('!');
        }
        else if (type == CellType.External)
        {
            if (context != null && context.fmj())
            {
                builder.Append('[');
                builder.Append(context.fmk(context.flz().rds().kjf(index - 1)));
                builder.Append(']');
            }
            else
            {
                // Without fmj, the two strings from alnj are joined by a fixed string.
                string left;
                string right;
                name.auvh().alnj(out left, out right);
                builder.Append(left);
                builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14));
                builder.Append(right);
            }
            builder.Append('!');
        }
        if (context != null && FormulaPrinter.ihj(name.auvo(), context))
        {
            builder.Append('\'').Append(name.auvo()).Append('\'');
            return;
        }
        builder.Append(name.auvo());
    }

    /// <summary>
    /// Only the source objects are compared, by reference, so two references to one book with
    /// different index values count as equivalent.
    /// </summary>
    public override bool IsEquivalent(Operand other)
    {
        if (other.GetKind() != ValueKind.Reference)
        {
            return false;
        }
        RangeReference reference = (RangeReference)other;
        return source == reference.source;
    }
}
