/*
 * Resolves a named reference inside a formula token tree. The definition comes from a SheetTable
 * when nameIndex is zero or negative, and from a NameTable when it is positive. Fetch is the
 * central path: it checks the context's cache keyed by owner, otherwise parses the stored
 * definition bytes, adjusts area references and classifies the result to decide whether to
 * evaluate and cache it, cache it unevaluated, or pass the owner to fms. Evaluate, Transform and
 * ComputeOffset build on Fetch. An optional CellValueHolder can supply or receive the value and is
 * cleared while its own calls run, then restored. AppendTo writes the name back as formula text.
 */
using System;
using System.Text;

internal class NameToken : ArrayBase
{
    /// <summary>
    /// Either a SheetTable or a NameTable; the sign of nameIndex decides which cast the methods
    /// apply. It is also the cache key passed to context.fme and the identity compared by Matches.
    /// </summary>
    private object owner;

    /// <summary>
    /// Encodes both the source and the position: the SheetTable constructor stores -index-1, so
    /// index 0 gives -1 and index 3 gives -4, and index -1 leaves 0. The NameTable constructor
    /// stores index+1, so index 0 gives 1.
    /// </summary>
    private int nameIndex;

    /// <summary>
    /// Optional node that Evaluate consults first and then writes its result back to.
    /// </summary>
    private Node node;

    /// <summary>
    /// Optional holder that Fetch and EvaluateArgument route values through; it is set to null
    /// around each call into it and then restored.
    /// </summary>
    private CellValueHolder valueHolder;

    public NameToken(SheetTable sheets, int index)
    {
        owner = sheets;
        // A negative index leaves nameIndex at 0, which GetFormulaBytes still treats as
        // sheet-backed.
        if (index > -1)
        {
            nameIndex = -index - 1;
        }
    }

    public NameToken(NameTable names, int index)
    {
        nameIndex = index + 1;
        owner = names;
    }

    /// <summary>
    /// True only for tokens built from a NameTable.
    /// </summary>
    public bool HasPositiveIndex()
    {
        return nameIndex > 0;
    }

    public override TokenKind Kind()
    {
        return TokenKind.Name;
    }

    public override object Value()
    {
        return owner;
    }

    public override ElementType Resolve(EvalContext context)
    {
        Element element = null;
        // Only sheet-backed tokens look up their definition; name-table tokens always report
        // Value.
        if (!HasPositiveIndex())
        {
            element = LookupCached(context);
            if (element != null)
            {
                return element.Resolve(context);
            }
        }
        return ElementType.Value;
    }

    public override byte ClassCode()
    {
        // Only a SheetTable token built with index -1 keeps nameIndex at 0 and gets the second
        // code.
        if (nameIndex != 0)
        {
            return 57;
        }
        return 35;
    }

    public override Node Reference()
    {
        return node;
    }

    public override void SetReference(Node value)
    {
        node = value;
    }

    public override CellValueHolder Argument()
    {
        return valueHolder;
    }

    public override bool SetFormula(CellValueHolder holder)
    {
        valueHolder = holder;
        return true;
    }

    public virtual Element Evaluate(EvalContext context)
    {
        Element element = null;
        CellValueHolder holder;
        // A node that already holds a result for this context short-circuits all evaluation.
        if (node != null && node.pbk(context))
        {
            return node.pbk();
        }
        // Without a holder, the fetched definition is evaluated. The result is evaluated once more
        // unless it is null or this token itself, which would recurse.
        if (valueHolder == null)
        {
            element = EvaluateArgument(Fetch(context), context);
            if (element != null && element != this)
            {
                element = element.Evaluate(context);
            }
        }
        else
        {
            // The holder is cleared while its input is computed so that Fetch and EvaluateArgument
            // take their no-holder paths instead of calling back into it.
            if (valueHolder.sas(context))
            {
                holder = valueHolder;

                valueHolder = null;

                holder.sas(EvaluateArgument(Fetch(context), context), context, true);

                valueHolder = holder;
            }
            element = valueHolder.sap(context);
        }
        if (node != null)
        {
            node.pbk(context, element);
        }
        return element;
    }

    public override Element Fetch(EvalContext context)
    {
        Element element;
        // A holder that returns false from saz already has the value, so the cache and the parse
        // are skipped.
        if (valueHolder != null && !valueHolder.saz(context))
        {
            element = valueHolder.sap(context);
            return element;
        }
        element = context.fme(owner);
        if (element != null)
        {
            // EmptyValue.rqi is the cached marker for "evaluated to null", so a hit on it becomes
            // null and is not reparsed.
            if ((object)element == EmptyValue.rqi)
            {
                element = null;
            }
        }
        else
        {
            element = Parse(context, true);
            if (element == null)
            {
                // A definition that parses to null is cached as EmptyValue.rqd, so the parse is
                // not repeated for this context.
                element = EmptyValue.rqd;

                context.fme(owner, element);
            }
            else if (!context.fmr(owner))
            {
                element = AdjustArea(element, context);
                // A result of 0 means evaluate now and cache the value, or rqi if it is null. A
                // result of 1 means cache the unevaluated expression. A result of 2 hands the
                // owner to fms without caching.
                switch (Classify(context, element, ElementType.Value))
                {
                    case 0:
                        element = AdjustArea(EvaluateArgument(element, context), context);
                        if (element != null)
                        {
                            context.fme(owner, element);
                        }
                        else
                        {
                            context.fme(owner, (Element)EmptyValue.rqi);
                        }
                        break;
                    case 1:
                        context.fme(owner, element);
                        break;
                    case 2:
                        context.fms(owner);
                        break;
                }
            }
        }
        // A holder that answers true to saz receives the element. If the element accepts the
        // holder through SetFormula, no push is needed; otherwise sas is called with the holder
        // cleared meanwhile.
        if (valueHolder != null && valueHolder.saz(context))
        {
            if (element != null)
            {
                element = EvaluateArgument(element, context);
            }
            if (element == null || !element.SetFormula(valueHolder))
            {
                CellValueHolder holder = valueHolder;

                valueHolder = null;

                holder.sas(element, context, true);

                valueHolder = holder;
            }
        }
        return element;
    }

    private Element EvaluateArgument(Element element, EvalContext context)
    {
        // With a holder, evaluation runs in a derived context and the value is read back from the
        // holder rather than taken from the element.
        if (valueHolder != null)
        {
            context = CreateContext(context);

            CellValueHolder holder = valueHolder;

            valueHolder = null;

            holder.sas(element, context, false);

            valueHolder = holder;

            return holder.sap(context);
        }
        // Lists and functions are fetched in a derived context built by CreateContext; other kinds
        // use the caller's context.
        switch (element.Kind())
        {
            case TokenKind.List:
            case TokenKind.Function:
                context = CreateContext(context);
                break;
        }
        element = element.Fetch(context);
        return AdjustArea(element, context);
    }

    private Element AdjustArea(Element element, EvalContext context)
    {
        // Applies only to sheet-backed tokens whose SheetTable reports xto() above zero, and only
        // to area elements.
        if (element != null && element.Kind() == TokenKind.Area && !HasPositiveIndex() && ((SheetTable)owner).xto() > 0)
        {
            AreaRange area = ((ExpressionToken)element).Area();
            CellRange range = area.abbt();
            // Matches a range whose iii and iij are both 65534 and whose iih entry is of kind
            // AddIn.
            if (range != null && range.iii == 65534 && range.iij == 65534 && context.fmg().rdb().ahet((int)range.iih).alme() == CellKind.AddIn)
            {
                // The area is copied so the parsed definition is not mutated. For example, xto() =
                // 3 gives last = 2, and the copy is rebound through fmi(fmj(), 2, 2).
                area = new AreaRange(area);
                int last = ((SheetTable)owner).xto() - 1;
                area.abbs(context.fmi(context.fmj(), last, last));
                element = new ExpressionToken(area);
            }
        }
        return element;
    }

    private EvalContext CreateContext(EvalContext context)
    {
        // A child of the caller's context, so changes to its fields do not leak back to the
        // caller.
        EvalContext result = new EvalContext(context);
        if (valueHolder != null)
        {
            // The holder may prepare the new context before the fixed fields below are set.
            valueHolder.sbz(result);
        }
        result.flx = 2;
        result.fly = 2;
        result.flu = owner;
        result.flq = ValueKind.Array;
        return result;
    }

    private Element LookupCached(EvalContext context)
    {
        // Unlike Fetch, a parse here is neither adjusted nor cached, and it runs with the caller's
        // context and formulaEvaluation set to false.
        Element element = context.fme(owner);
        if (element != null)
        {
            return element;
        }
        return new RangeResolver(context).rqs(GetFormulaBytes(), 0, -1, false);
    }

    public override ArrayView Transform(EvalContext context, ElementType type)
    {
        context = CreateContext(context);
        Element element = AdjustArea(Fetch(context), context);
        // A missing definition yields a wrapper around null rather than a null view.
        if (element == null)
        {
            return new ResultWrapper((Element)null);
        }
        return element.Transform(context, type);
    }

    /// <summary>
    /// Returns null when the definition fetches to nothing; otherwise the offset is delegated to
    /// the fetched element.
    /// </summary>
    public override Element ComputeOffset(int row, int column, EvalContext context)
    {
        Element element = Fetch(context);
        if (element == null)
        {
            return null;
        }
        return element.ComputeOffset(row, column, context);
    }

    private Element Parse(EvalContext context, bool formulaEvaluation)
    {
        byte[] array = GetFormulaBytes();
        if (array == null)
        {
            return EmptyValue.rqd;
        }
        // Sheet-backed definitions are parsed in full by RangeResolver. Name-table definitions are
        // decoded here from a single leading token byte.
        if (!HasPositiveIndex())
        {
            return new RangeResolver(CreateContext(context)).rqs(GetFormulaBytes(), 0, -1, formulaEvaluation);
        }
        // The token byte sits at offset 2 when context.fmh() is true and at offset 4 otherwise.
        int num = context.fmh() ? 2 : 4;
        switch (array[num])
        {
            case 58:
            case 90:
            case 122:
                AreaRange area = new AreaRange();
                // The sheet comes from the kjj entry at nameIndex-1. The two 16-bit fields at
                // num+1 and num+3 complete the fmi lookup.
                area.abbs(context.fmi((int)context.fmg().rdi().kjj(nameIndex - 1).iih, BitConverter.ToUInt16(array, num + 1), BitConverter.ToUInt16(array, num + 3)));
                area.abbv(BitConverter.ToUInt16(array, num + 5));
                // The 0x3FFF mask keeps the low 14 bits. The byte at num+8 is the second byte of
                // this same field, and its top two bits, cleared by the mask, are read below as
                // flags.
                area.abbx(BitConverter.ToUInt16(array, num + 7) & 0x3FFF);
                byte b = array[num + 8];
                // A flag bit that is clear yields true.
                area.abbv((b & 0x80) == 0);
                area.abbz((b & 0x40) == 0);
                area.abbv();
                return new ExpressionToken(area);
            case 60:
            case 61:
            case 92:
            case 93:
            case 124:
            case 125:
                // This case indexes kjj directly with the 16-bit value at num+1, not with
                // nameIndex-1.
                return new EmptyValue(ErrorCode.Ref, context.fmg().rdi().kjj(BitConverter.ToUInt16(array, num + 1)));
            case 28:
                return ArrayComparer.ardd(array[num + 1]);
            case 59:
            case 91:
            case 123:
                AreaRange range = new AreaRange();
                // Same layout as the single-reference case, extended. With num = 4, the fields are
                // read at offsets 5, 7, 9, 11, 13 and 15, and the flag bytes at 14 and 16.
                range.abbs(context.fmi((int)context.fmg().rdi().kjj(nameIndex - 1).iih, BitConverter.ToUInt16(array, num + 1), BitConverter.ToUInt16(array, num + 3)));
                range.abbv(BitConverter.ToUInt16(array, num + 5));
                range.abbs(BitConverter.ToUInt16(array, num + 7));
                range.abbx(BitConverter.ToUInt16(array, num + 9) & 0x3FFF);
                range.abbz(BitConverter.ToUInt16(array, num + 11) & 0x3FFF);
                byte b2 = array[num + 10];
                range.abbv((b2 & 0x80) == 0);
                range.abbz((b2 & 0x40) == 0);
                b2 = array[num + 12];
                range.abbx((b2 & 0x80) == 0);
                range.abbu((b2 & 0x40) == 0);
                return new ExpressionToken(range);
            default:
                return EmptyValue.rqd;
        }
    }

    private byte[] GetFormulaBytes()
    {
        // Includes nameIndex 0, so a SheetTable token built with index -1 still reads xsr().
        if (nameIndex <= 0)
        {
            return ((SheetTable)owner).xsr();
        }
        return ((NameTable)owner).autr();
    }

    private int ClassifyName(EvalContext context, ElementType type)
    {
        // Used when a Name element is classified: that token's own definition is classified, and
        // an unresolved one counts as 0.
        Element element = LookupCached(context);
        if (element == null)
        {
            return 0;
        }
        return Classify(context, element, type);
    }

    private int Classify(EvalContext context, Element element, ElementType type)
    {
        // Results combine by maximum, so one part that needs 2 decides the whole. For example,
        // list parts giving 1 and 2 return 2, and a 2 returns early without visiting the remaining
        // parts.
        switch (element.Kind())
        {
            case TokenKind.Name:
                return ((NameToken)element).ClassifyName(context, type);
            case TokenKind.Area:
                {
                    AreaRange area = ((ExpressionToken)element).Area();
                    // If any of the four area checks fails, the result is 2.
                    if (!area.abbw() || !area.abby() || !area.abcb() || !area.abbz())
                    {
                        return 2;
                    }
                    if (type == ElementType.Array)
                    {
                        return 0;
                    }
                    // When Array is not requested, an area larger than one in either dimension
                    // counts as 1, and a single cell as 0.
                    if (area.abce() > 1 || area.abbs() > 1)
                    {
                        return 1;
                    }
                    return 0;
                }
            case TokenKind.List:
                {
                    ArrayToken list = (ArrayToken)element;
                    Element item = list.rpx();
                    int result = 0;
                    if (item != null)
                    {
                        result = Math.Max(Classify(context, item, type), result);
                        if (result == 2)
                        {
                            return result;
                        }
                    }
                    item = list.rpz();
                    if (item != null)
                    {
                        result = Math.Max(Classify(context, item, type), result);
                    }
                    return result;
                }
            case TokenKind.Function:
                {
                    int result = 0;
                    FunctionToken2 function = (FunctionToken2)element;
                    FunctionId id = function.amax().fll();
                    // These four functions raise the result to at least 1 before their arguments
                    // are examined.
                    if (id == FunctionId.Trend || id == FunctionId.Growth || id == FunctionId.Rand || id == FunctionId.RandArray)
                    {
                        result = 1;
                    }
                    var info = function.amax().flm();
                    Element[] arguments = function.amba();
                    if (arguments == null)
                    {
                        return result;
                    }
                    for (int i = 0; i < arguments.Length; i++)
                    {
                        if (arguments[i] == null)
                        {
                            continue;
                        }
                        // An Array request is passed down to every argument; otherwise each
                        // argument is classified with the type that flm reports for its position.
                        ElementType argumentType = type == ElementType.Array ? type : info.GetParameterType(i);
                        result = Math.Max(Classify(context, arguments[i], argumentType), result);
                        if (result == 2)
                        {
                            return result;
                        }
                    }
                    return result;
                }
            case TokenKind.Array:
                {
                    if (type == ElementType.Array)
                    {
                        return 0;
                    }
                    Element[][] values = ((JaggedArrayValue)element).Values();
                    // Reads values[0] to test the column count of the literal, so the first row
                    // must exist.
                    if (values.Length > 1 || values[0].Length > 1)
                    {
                        return 1;
                    }
                    return 0;
                }
            default:
                return 0;
        }
    }

    public override void AppendTo(StringBuilder builder, EvalContext context)
    {
        // A name-table token may write a book or sheet prefix and '!' before the name itself.
        if (nameIndex > 0)
        {
            NameTable names = (NameTable)owner;
            CellKind kind = names.autl().alme();
            if (kind == CellKind.Internal)
            {
                if (context != null)
                {
                    CellRange range = context.fmg().rdi().kjj(nameIndex - 1);
                    TokenWriter.ihq(context, (int)range.iih, (int)range.iii, (int)range.iij, builder);
                }
                builder.Append('!');
            }
            else if (kind == CellKind.External)
            {
                // With fmq() true, the prefix is written as "[" followed by fmr of the kjl entry
                // and "]". Otherwise the two strings from almg are written joined by "#".
                if (context != null && context.fmq())
                {
                    builder.Append('[');
                    builder.Append(context.fmr(context.fmg().rdi().kjl(nameIndex - 1)));
                    builder.Append(']');
                }
                else
                {
                    string first;
                    string last;
                    names.autl().almg(out first, out last);
                    builder.Append(first);
                    builder.Append("#");
                    builder.Append(last);
                }
                builder.Append('!');
            }
            // The name is quoted in single quotes only when a context exists and TokenWriter.ihq
            // accepts the name.
            if (context == null || !TokenWriter.ihq(names.autt(), context))
            {
                builder.Append(names.autt());
                return;
            }
            builder.Append('\'').Append(names.autt()).Append('\'');
            return;
        }
        SheetTable sheets = (SheetTable)owner;
        if (sheets.xto() > 0)
        {
            int lastSheet = sheets.xto() - 1;
            if (context == null)
            {
                builder.Append(sheets.xtb().rda(lastSheet).jta());
                builder.Append('!');
            }
            else if (nameIndex < 0 || context.flz != lastSheet)
            {
                builder.Append(context.fmr(context.fmg().rda(lastSheet).jta()));
                builder.Append('!');
            }
        }
        builder.Append(sheets.xtc());
    }

    public override bool Matches(Element other)
    {
        if (other.Kind() != TokenKind.Name)
        {
            return false;
        }
        NameToken token = (NameToken)other;
        // Compares owners by reference only, so two tokens over the same table match even if their
        // nameIndex differs.
        return owner == token.owner;
    }
}
