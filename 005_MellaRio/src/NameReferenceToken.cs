/*
 * Represents a reference to a defined name inside a parsed formula, either a book-level definition
 * held by a BookData or a sheet-level one held by a SheetData. Evaluation, building and formatting
 * all go through Dereference, which reads the definition from the context's stored value for
 * bookSource or parses DefinitionBytes. It then decides whether to store the definition itself,
 * its dereferenced target or nothing, based on GetArrayRank. An optional Comparand resolver can
 * take over the result, and it is cleared while its own callbacks run so that the inner
 * Dereference calls do not feed it again.
 */
using System;
using System.Text;

internal class NameReferenceToken : FormulaToken
{
    /// <summary>
    /// A BookData when built by the first constructor and a SheetData when built by the second; the
    /// casts in DefinitionBytes, AdjustArea and Format depend on this pairing.
    /// </summary>
    private object bookSource;
    /// <summary>
    /// Encodes both the source kind and the index: the book constructor stores -index-1 (index 0
    /// gives -1, index 5 gives -6) or leaves 0 for negative input, and the sheet constructor stores
    /// index+1 (index 0 gives 1), so only positive values mean a sheet index.
    /// </summary>
    private int sheetIndex;
    private LayoutOptions cachedValue;
    /// <summary>
    /// Set through TrySetSheet; while it is non-null, Resolve, Dereference and DereferenceTarget
    /// hand their results to it instead of returning them directly.
    /// </summary>
    private Comparand resolver;

    #region Constructors
    public NameReferenceToken(BookData book, int index)
    {
        this.bookSource = book;
        if (index > -1)
        {
            this.sheetIndex = -index - 1;
        }
    }

    public NameReferenceToken(SheetData sheet, int index)
    {
        this.sheetIndex = index + 1;
        this.bookSource = sheet;
    }
    #endregion

    #region Methods

    public bool HasIndex
    {
        // True only for tokens built from a SheetData with an index of 0 or more, because only
        // that constructor stores a positive value.
        get { return this.sheetIndex > 0; }
    }

    public override NodeKind Kind
    {
        get { return NodeKind.Name; }
    }

    public override object Sink
    {
        get { return this.bookSource; }
    }

    public override byte TokenSize
    {
        get
        {
            // Any token whose constructor stored a nonzero index reports the larger size.
            if (this.sheetIndex != 0)
            {
                return 57;
            }
            return 35;
        }
    }

    public override LayoutOptions Cache
    {
        get { return this.cachedValue; }
        set { this.cachedValue = value; }
    }

    public override Comparand Resolver
    {
        get { return this.resolver; }
    }

    /// <summary>
    /// Accepts every comparand unconditionally, which lets Dereference on an outer token pass its
    /// resolver into this one without falling back to rzt.
    /// </summary>
    public override bool TrySetSheet(Comparand comparand)
    {
        this.resolver = comparand;
        return true;
    }

    public override CompositionMode Evaluate(EvalContext context)
    {
        // Sheet-indexed tokens are not evaluated here and always yield CompositionMode.Default.
        if (!this.HasIndex)
        {
            Expression definition = this.GetDefinition(context);
            if (definition != null)
            {
                return definition.Evaluate(context);
            }
        }
        return CompositionMode.Default;
    }

    public virtual Expression Resolve(EvalContext context)
    {
        // A stored value that reports itself valid for this context through pal(context)
        // short-circuits all resolution.
        if (this.cachedValue != null && this.cachedValue.pal(context))
        {
            return this.cachedValue.pal();
        }
        Expression result;
        if (this.resolver != null)
        {
            if (this.resolver.rzt(context))
            {
                // The resolver is cleared before the arguments of the rzt call are evaluated, so
                // Dereference and DereferenceTarget run their plain branches; it is restored
                // before rzq reads the result.
                Comparand saved = this.resolver;
                this.resolver = null;
                saved.rzt(this.DereferenceTarget(this.Dereference(context), context), context, true);
                this.resolver = saved;
            }
            result = this.resolver.rzq(context);
        }
        else
        {
            result = this.DereferenceTarget(this.Dereference(context), context);
            // Skipping a result that is this token itself prevents Resolve from calling itself
            // forever.
            if (result != null && (object)result != this)
            {
                result = result.Resolve(context);
            }
        }
        if (this.cachedValue != null)
        {
            this.cachedValue.pal(context, result);
        }
        return result;
    }

    public override Expression Dereference(EvalContext context)
    {
        // With a resolver that answers false to saa, the resolver's value replaces the whole
        // lookup.
        if (this.resolver != null && !this.resolver.saa(context))
        {
            return this.resolver.rzq(context);
        }
        Expression result = context.flm(this.bookSource);
        if (result == null)
        {
            // Nothing is stored for this source yet, so the definition is parsed; a missing
            // definition is recorded as rpe so later calls skip the parse.
            result = this.ReadDefinition(context, true);
            if (result == null)
            {
                result = EmptyResult.rpe;
                context.flm(this.bookSource, result);
            }
            else if (!context.flz(this.bookSource))
            {
                result = this.AdjustArea(result, context);
                // Rank 0 stores the fully dereferenced target, rank 1 stores the definition
                // unchanged so it is re-dereferenced per use, and rank 2 stores nothing and calls
                // fma instead.
                switch (this.GetArrayRank(context, result, CompositionMode.Default))
                {
                    case 0:
                        result = this.AdjustArea(this.DereferenceTarget(result, context), context);
                        if (result != null)
                        {
                            context.flm(this.bookSource, result);
                        }
                        else
                        {
                            // rpj is stored as a marker for a target that dereferenced to null,
                            // and it is turned back into null when read later.
                            context.flm(this.bookSource, (Expression)EmptyResult.rpj);
                        }
                        break;
                    case 1:
                        context.flm(this.bookSource, result);
                        break;
                    case 2:
                        context.fma(this.bookSource);
                        break;
                }
            }
        }
        else if (ReferenceEquals(result, EmptyResult.rpj))
        {
            result = null;
        }
        // For a resolver that answers true to saa, the target is offered to the resolver through
        // TrySetSheet, and rzt with the resolver cleared is used when that is refused or there is
        // no target.
        if (this.resolver != null && this.resolver.saa(context))
        {
            if (result != null)
            {
                result = this.DereferenceTarget(result, context);
            }
            if (result == null || !result.TrySetSheet(this.resolver))
            {
                Comparand saved = this.resolver;
                this.resolver = null;
                saved.rzt(result, context, true);
                this.resolver = saved;
            }
        }
        return result;
    }

    private Expression DereferenceTarget(Expression expression, EvalContext context)
    {
        // With a resolver, the expression is given to it under a new context and the resolver's
        // rzq answer replaces the plain dereference.
        if (this.resolver != null)
        {
            context = this.CreateContext(context);
            Comparand saved = this.resolver;
            this.resolver = null;
            saved.rzt(expression, context, false);
            this.resolver = saved;
            return saved.rzq(context);
        }
        if (expression == null)
        {
            return null;
        }
        NodeKind kind = expression.Kind;
        // Operations and blocks are dereferenced under a context built by CreateContext, while
        // other kinds use the caller's context.
        if (kind == NodeKind.Operation || kind == NodeKind.Block)
        {
            context = this.CreateContext(context);
        }
        expression = expression.Dereference(context);
        return this.AdjustArea(expression, context);
    }

    private Expression AdjustArea(Expression expression, EvalContext context)
    {
        // Applies only to areas reached from a book-level name with a positive xso() value.
        if (expression != null && expression.Kind == NodeKind.Area && !this.HasIndex && ((BookData)this.bookSource).xso() > 0)
        {
            CellArea area = ((AreaPtg)expression).Area();
            CellLocation location = area.abat();
            // The area is replaced only when both ihj and ihk of its first location are 65534 and
            // the column kind for ihi is Sheet.
            if (location != null && location.ihj == 65534 && location.ihk == 65534
                && context.flo().rcc().ahdu((int)location.ihi).allf() == ColumnKind.Sheet)
            {
                area = new CellArea(area);
                // xso() is one-based here, so a value of 3 gives index 2, used as both bounds
                // passed to flq.
                int index = ((BookData)this.bookSource).xso() - 1;
                area.abas(context.flq(context.flr(), index, index));
                // A new AreaPtg is returned in place of the input expression.
                expression = new AreaPtg(area);
            }
        }
        return expression;
    }

    private EvalContext CreateContext(EvalContext context)
    {
        // Builds a derived context so the field changes below do not touch the caller's context;
        // the resolver, if any, applies its own settings through sba before flf, flg, flc and fky
        // are set.
        EvalContext result = new EvalContext(context);
        if (this.resolver != null)
        {
            this.resolver.sba(result);
        }
        result.flf = 2;
        result.flg = 2;
        result.flc = this.bookSource;
        result.fky = CellType.Formula;
        return result;
    }

    private Expression GetDefinition(EvalContext context)
    {
        // Prefers the value stored for this source and otherwise parses DefinitionBytes under the
        // caller's context with the array flag off, unlike ReadDefinition, which uses
        // CreateContext.
        Expression definition = context.flm(this.bookSource);
        if (definition != null)
        {
            return definition;
        }
        return new ReferenceResolver(context).rpt(this.DefinitionBytes, 0, -1, false);
    }

    public override ComputeResult Build(EvalContext context, CompositionMode mode)
    {
        context = this.CreateContext(context);
        Expression target = this.AdjustArea(this.Dereference(context), context);
        if (target == null)
        {
            // A missing target still yields a result, an ElementWrapper around null, rather than
            // null itself.
            return new ElementWrapper((Expression)null);
        }
        return target.Build(context, mode);
    }

    public override Expression Offset(int rowOffset, int columnOffset, EvalContext context)
    {
        Expression target = this.Dereference(context);
        if (target == null)
        {
            return null;
        }
        return target.Offset(rowOffset, columnOffset, context);
    }

    /// <summary>
    /// Parses the definition bytes. For a sheet index, it reads a single token at offset 2 or 4,
    /// chosen by context.flp(), and builds the matching expression.
    /// </summary>
    private Expression ReadDefinition(EvalContext context, bool isArrayFormula)
    {
        byte[] data = this.DefinitionBytes;
        if (data == null)
        {
            return EmptyResult.rpe;
        }
        if (!this.HasIndex)
        {
            return new ReferenceResolver(this.CreateContext(context)).rpt(this.DefinitionBytes, 0, -1, isArrayFormula);
        }
        // With flp() true the token byte is data[2], and its fields start at data[3].
        int offset = context.flp() ? 2 : 4;
        byte token = data[offset];
        switch (token)
        {
            case 28:
                // The byte after the token is handed to ErrorFactory.arce as-is.
                return ErrorFactory.arce(data[offset + 1]);
            case 58:
            case 90:
            case 122:
            {
                CellArea cell = new CellArea();
                // The sheet location comes from kik(sheetIndex - 1), undoing the +1 stored by the
                // sheet constructor, and the two 16-bit values after the token are passed to flq
                // with that location.
                cell.abas(context.flq((int)context.flo().rcj().kik(this.sheetIndex - 1).ihi, BitConverter.ToUInt16(data, offset + 1), BitConverter.ToUInt16(data, offset + 3)));
                cell.abav((int)BitConverter.ToUInt16(data, offset + 5));
                // Masking with 16383 keeps the low 14 bits; on little-endian hosts the byte read
                // next at offset+8 is the high byte of this same value, so its bits 128 and 64 are
                // exactly the two bits masked off.
                cell.abax(BitConverter.ToUInt16(data, offset + 7) & 16383);
                byte flags = data[offset + 8];
                cell.abav((flags & 128) == 0);
                cell.abaz((flags & 64) == 0);
                cell.abav();
                return new AreaPtg(cell);
            }
            case 59:
            case 91:
            case 123:
            {
                CellArea area = new CellArea();
                area.abas(context.flq((int)context.flo().rcj().kik(this.sheetIndex - 1).ihi, BitConverter.ToUInt16(data, offset + 1), BitConverter.ToUInt16(data, offset + 3)));
                area.abav((int)BitConverter.ToUInt16(data, offset + 5));
                area.abas((int)BitConverter.ToUInt16(data, offset + 7));
                // As in the single-cell case, the two 14-bit values at offset+9 and offset+11
                // share their high bytes with the flag bytes read at offset+10 and offset+12.
                area.abax(BitConverter.ToUInt16(data, offset + 9) & 16383);
                area.abaz(BitConverter.ToUInt16(data, offset + 11) & 16383);
                byte flags = data[offset + 10];
                area.abav((flags & 128) == 0);
                area.abaz((flags & 64) == 0);
                flags = data[offset + 12];
                area.abax((flags & 128) == 0);
                area.abau((flags & 64) == 0);
                return new AreaPtg(area);
            }
            case 60:
            case 61:
            case 92:
            case 93:
            case 124:
            case 125:
                // These tokens yield a Reference error that carries the location from kik for the
                // 16-bit value after the token.
                return new EmptyResult(ErrorCode.Reference, context.flo().rcj().kik(BitConverter.ToUInt16(data, offset + 1)));
            default:
                return EmptyResult.rpe;
        }
    }

    private byte[] DefinitionBytes
    {
        get
        {
            // The sign of sheetIndex selects the source type, matching the constructor that set
            // bookSource.
            if (this.sheetIndex > 0)
            {
                return ((SheetData)this.bookSource).ausr();
            }
            return ((BookData)this.bookSource).xrr();
        }
    }

    private int GetDefinitionRank(EvalContext context, CompositionMode mode)
    {
        Expression definition = this.GetDefinition(context);
        if (definition == null)
        {
            return 0;
        }
        return this.GetArrayRank(context, definition, mode);
    }

    /// <summary>
    /// Returns 0, 1 or 2, combining sub-expressions with Math.Max and stopping as soon as 2 is
    /// reached. For example, an operation whose first operand is a 2x1 array and whose second is a
    /// scalar gives 1.
    /// </summary>
    private int GetArrayRank(EvalContext context, Expression expression, CompositionMode mode)
    {
        switch (expression.Kind)
        {
            case NodeKind.Operation:
            {
                ArrayToken operation = (ArrayToken)expression;
                int rank = 0;
                Expression operand = operation.roy();
                if (operand != null)
                {
                    rank = Math.Max(this.GetArrayRank(context, operand, mode), rank);
                    if (rank == 2)
                    {
                        return rank;
                    }
                }
                operand = operation.rpa();
                if (operand != null)
                {
                    rank = Math.Max(this.GetArrayRank(context, operand, mode), rank);
                }
                return rank;
            }
            case NodeKind.Array:
            {
                // Under Array mode, arrays and well-formed areas count as rank 0.
                if (mode == CompositionMode.Array)
                {
                    return 0;
                }
                Expression[][] rows = ((ArrayHolder)expression).ajmx();
                // Any array with more than one row or more than one column counts as rank 1.
                if (rows.Length > 1 || rows[0].Length > 1)
                {
                    return 1;
                }
                return 0;
            }
            case NodeKind.Block:
            {
                int rank = 0;
                Block block = (Block)expression;
                ElementKind kind = block.alzy().fkt();
                // These function kinds make the block rank at least 1 even when every argument is
                // scalar.
                if (kind == ElementKind.Trend || kind == ElementKind.Growth || kind == ElementKind.Rand || kind == ElementKind.RandBetween)
                {
                    rank = 1;
                }
                ArgumentInfo info = block.alzy().fku();
                Expression[] arguments = block.amab();
                if (arguments != null && arguments.Length > 0)
                {
                    for (int i = 0; i < arguments.Length; i++)
                    {
                        if (arguments[i] == null)
                        {
                            continue;
                        }
                        // Array mode is inherited by every argument; otherwise the function's
                        // ArgumentInfo supplies each argument's mode by position.
                        CompositionMode argumentMode = mode == CompositionMode.Array ? mode : info.__n6b86b273ff34fce19d6b804e(i);
                        rank = Math.Max(this.GetArrayRank(context, arguments[i], argumentMode), rank);
                        if (rank == 2)
                        {
                            return rank;
                        }
                    }
                }
                return rank;
            }
            case NodeKind.Name:
                return ((NameReferenceToken)expression).GetDefinitionRank(context, mode);
            case NodeKind.Area:
            {
                CellArea area = ((AreaPtg)expression).Area();
                // An area with any of these four checks false is rank 2, whatever the mode.
                if (!area.abaw() || !area.abay() || !area.abbb() || !area.abaz())
                {
                    return 2;
                }
                if (mode == CompositionMode.Array)
                {
                    return 0;
                }
                if (area.abbe() > 1 || area.abas() > 1)
                {
                    return 1;
                }
                return 0;
            }
            default:
                return 0;
        }
    }

    public override void Format(StringBuilder builder, EvalContext context)
    {
        // Sheet-level names are written as an optional workbook or sheet prefix, '!', then the
        // name, quoted when FormulaWriter.igr reports the name needs it.
        if (this.sheetIndex > 0)
        {
            SheetData sheet = (SheetData)this.bookSource;
            ColumnKind kind = sheet.ausm().allf();
            if (kind == ColumnKind.Internal)
            {
                if (context != null)
                {
                    CellLocation location = context.flo().rcj().kik(this.sheetIndex - 1);
                    FormulaWriter.igr(context, (int)location.ihi, (int)location.ihj, (int)location.ihk, builder);
                }
                builder.Append('!');
            }
            else if (kind == ColumnKind.External)
            {
                if (context != null && context.fly())
                {
                    builder.Append('[');
                    builder.Append(context.flz(context.flo().rcj().kim(this.sheetIndex - 1)));
                    builder.Append(']');
                }
                else
                {
                    string prefix;
                    string suffix;
                    sheet.ausm().allh(out prefix, out suffix);
                    builder.Append(prefix);
                    builder.Append("");
                    builder.Append(suffix);
                }
                builder.Append('!');
            }
            if (context != null && FormulaWriter.igr(sheet.aust(), context))
            {
                builder.Append('\'').Append(sheet.aust()).Append('\'');
                return;
            }
            builder.Append(sheet.aust());
            return;
        }
        BookData book = (BookData)this.bookSource;
        // Book-level names get a prefix only when xso() is positive, using index xso() - 1.
        if (book.xso() > 0)
        {
            int index = book.xso() - 1;
            if (context == null)
            {
                builder.Append(book.xsb().rcb(index).jsb());
                builder.Append('!');
            }
            else if (this.sheetIndex < 0 || context.flh != index)
            {
                builder.Append(context.flz(context.flo().rcb(index).jsb()));
                builder.Append('!');
            }
        }
        builder.Append(book.xsc());
    }

    /// <summary>
    /// Only tokens of kind Name can match, and two match when they share the same bookSource
    /// object, so sheetIndex is not compared.
    /// </summary>
    public override bool EqualsTo(Expression other)
    {
        if (other.Kind != NodeKind.Name)
        {
            return false;
        }
        NameReferenceToken token = (NameReferenceToken)other;
        return this.bookSource == token.bookSource;
    }

    #endregion
}
