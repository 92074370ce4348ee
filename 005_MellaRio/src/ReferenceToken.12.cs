/*
 * Holds a rectangular cell reference in akne and uses it three ways: it evaluates it to a cell
 * value, compiles it into a cached expression, and writes it back as formula text. Evaluation runs
 * through __nef2d127de37b942baad06145 to ResolveAt, which fits the requested row and column to the
 * anchor's bounds. It then goes to LookupCell, which reads from context.artt, from
 * ReferenceHelper.awga, or from an indexed entry of context.arug(). Evaluation, Offset, Simplify
 * and Compile all pass the anchor's reference through GetCellRef first. The aknf field holds the
 * CacheEntry attached by SetParent, and when it is set it supplies the row and column.
 */
using System;
using System.Text;

internal class ReferenceToken : BasePtg
{
    public ReferenceToken(CellRange2 anchor)
    {
        akne = anchor;
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public CellRange2 Anchor()
    {
        return this.akne;
    }

    /// <summary>
    /// Returns true only when GetCellRef yields a reference whose arvp differs from context.aruj();
    /// a null reference gives false.
    /// </summary>
    internal bool MatchesSheet(FormulaContext context)
    {
        CellRef cellRef = GetCellRef(context);
        return (cellRef != null) && (cellRef.arvp != context.aruj());
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public override TokenKind GetKind()
    {
        return TokenKind.tmo;
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public override object __n4e07408562bedb8b60ce05c1()
    {
        return this.akne;
    }

    /// <summary>
    /// Always returns CellRange.tlu, the value Compile compares its range argument against.
    /// </summary>
    public override CellRange Resolve(FormulaContext context)
    {
        return CellRange.tlu;
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public override byte GetSlot()
    {
        return 255;
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public override CacheEntry Parent()
    {
        return this.aknf;
    }

    /// <summary>
    /// Stores the entry with no checks and always reports success; passing null detaches it, so
    /// later evaluation takes the direct ResolveAt path.
    /// </summary>
    public override bool SetParent(CacheEntry parent)
    {
        this.aknf = parent;
        return true;
    }

    public override Token __nef2d127de37b942baad06145(FormulaContext context)
    {
        CellRef cellRef = GetCellRef(context);

        // A reference whose arvq differs from arvr is rejected with tnt before any lookup.
        if ((cellRef != null) && (cellRef.arvq != cellRef.arvr))
            return ErrorValue.tnt;

        // With no attached entry, the position comes from context.artv and context.artw.
        if (this.aknf == null)
            return this.ResolveAt(context, cellRef, context.artv, (int)context.artw, true);

        // When lmz(context) is false, the attached entry's own lmw value is returned without
        // resolving the reference again.
        if (!this.aknf.lmz(context))
            return this.aknf.lmw(context);

        // With no reference of its own, the token is resolved through a reference built from the
        // arim() index of the entry's lnb().xmj(), with that index on both sides, but only when
        // that object differs from context.artt.
        if ((cellRef == null) && (this.aknf.lnb().xmj() != context.artt))
        {
            int sheetIndex = this.aknf.lnb().xmj().arim();
            cellRef = context.arue(sheetIndex, sheetIndex);
        }

        Token token = this.ResolveAt(context, cellRef, this.aknf.lni(), this.aknf.lnj(), true);
        // aknf is cleared while entry.lmz stores the result, so a call that re-enters this method
        // meanwhile takes the detached path instead of going through the entry again; it is
        // restored afterwards.
        CacheEntry entry = this.aknf;
        this.aknf = null;
        entry.lmz(token, context, true);
        this.aknf = entry;
        return token;
    }

    /// <summary>
    /// Offsets are added to the anchor's top-left corner (tmn, tmq) with no check against the
    /// anchor's bounds, and the cell is read without evaluation; for example, top-left (2, 3) with
    /// offsets (1, -1) reads row 3, column 2.
    /// </summary>
    public override Token Offset(int rowOffset, int columnOffset, FormulaContext context)
    {
        return LookupCell(context, GetCellRef(context), rowOffset + this.akne.tmn(), columnOffset + this.akne.tmq(), false);
    }

    /// <summary>
    /// Example: for an anchor covering rows 4..4 and columns 1..5, a call with row 9 and column 3
    /// reads row 4, column 3, while column 7 returns tnu.
    /// </summary>
    private Token ResolveAt(FormulaContext context, CellRef cellRef, int row, int column, bool evaluate)
    {
        // A single-row or single-column anchor overrides that argument; on a wider side, the
        // argument must lie inside the bounds or tnu is returned.
        if (akne.tmn() == akne.tmt())
        {
            row = akne.tmn();
            if (akne.tmq() == akne.tmv())
                column = akne.tmq();

            else if ((akne.tmq() > column) || (akne.tmv() < column))
                return ErrorValue.tnu;
        }
        else if ((akne.tmn() > row) || (akne.tmt() < row))
            return ErrorValue.tnu;
        else
            if (akne.tmq() == akne.tmv())
                column = akne.tmq();
            else if ((akne.tmq() > column) || (akne.tmv() < column))
                return ErrorValue.tnu;

        return this.LookupCell(context, cellRef, row, column, evaluate);
    }

    private Token LookupCell(FormulaContext context, CellRef cellRef, int row, int column, bool evaluate)
    {
        CacheEntry entry;
        // A null reference reads from context.artt's table.
        if (cellRef == null)
        {
            entry = context.artt.argf().xmd(row, column);
        }
        else
        {
            // A reference with a different arvp goes through ReferenceHelper.awga and is wrapped
            // by akni unevaluated, even when evaluate is true.
            if (cellRef.arvp != context.aruj())
                return ErrorCodeTable.akni(ReferenceHelper.awga(context.arug(), cellRef.arvp, cellRef.arvq, row, column), context);

            // An arvq at or beyond the Count of context.arug() is rejected with tnt before fgk is
            // called.
            if (cellRef.arvq >= context.arug().Count)
                return ErrorValue.tnt;

            entry = context.arug().fgk(cellRef.arvq).argf().xmd(row, column);
        }
        // When evaluate is false, the entry is wrapped by akni instead of being computed; Offset
        // uses this path.
        if (evaluate)
            return EvaluateEntry(entry, context);
        return ErrorCodeTable.akni(entry, context);
    }

    private Token EvaluateEntry(CacheEntry entry, FormulaContext context)
    {
        // A missing entry yields null, not an error token.
        if (entry == null)
            return null;
        // aknj runs first only when the entry reports lnl(), aruc is set and lmz(context) is true;
        // lmw is read for every non-null entry.
        if (entry.lnl() && context.aruc && entry.lmz(context))
            ErrorCodeTable.aknj(entry, context);
        return entry.lmw(context);
    }

    /// <summary>
    /// Returns the anchor's reference unchanged unless both arvq and arvr equal 65534 and the fgb()
    /// entry for arvp has aofj() equal to CellType.ext; in that case null is returned, so callers
    /// fall back to context.artt or context.arua.
    /// </summary>
    private CellRef GetCellRef(FormulaContext context)
    {
        CellRef cellRef = akne.tmm();
        if (cellRef == null)
            return null;
        if (cellRef.arvq != 65534)
            return cellRef;
        if (cellRef.arvr != 65534)
            return cellRef;
        if (context.arug().fgb().phh(cellRef.arvp).aofj() != CellType.ext)
            return cellRef;
        return null;
    }

    /// <summary>
    /// Only references whose arvp equals context.aruj() are checked against the Count of
    /// context.arug(); null and other references give false.
    /// </summary>
    internal bool IsOutOfRange(CellRef cellRef, FormulaContext context)
    {
        if ((cellRef == null) || (cellRef.arvp != context.aruj()))
            return false;
        return cellRef.arvq >= context.arug().Count;
    }

    /// <summary>
    /// Turns the token into tnt when its reference index is out of range; otherwise the token is
    /// kept as is.
    /// </summary>
    public override Token Simplify(FormulaContext context)
    {
        if (this.IsOutOfRange(this.GetCellRef(context), context))
            return ErrorValue.tnt;
        return this;
    }

    public override CellResult Compile(FormulaContext context, CellRange range)
    {
        CellRef cellRef = GetCellRef(context);
        if (this.IsOutOfRange(cellRef, context))
            return new ErrorResult(ErrorValue.tnt);
        // Any range other than tlu builds a value; tlu falls through to a BoolResult over the
        // anchor.
        if (range != CellRange.tlu)
        {
            // Results are cached through context.arue under the anchor and the reference, so
            // repeated compiles return the stored result.
            if (!this.akne.tmw())
            {
                // A null reference is replaced by context.arua, so the cache key is never null.
                if (cellRef == null)
                    cellRef = context.arua;
                CellResult result = context.arue(this.akne, cellRef);
                if (result != null)
                    return result;
                if (cellRef == context.arua)
                {
                    result = this.BuildExpression(context, context.artt.argf());
                    context.arue(this.akne, cellRef, result);
                    return result;
                }
                // For a differing arvp, null is stored under the key, so the lookup above finds
                // nothing and a new DeferredRef is built on every call.
                if (cellRef.arvp != context.aruj())
                {
                    result = new DeferredRef(context, this.akne);
                    context.arue(this.akne, cellRef, null);
                    return result;
                }
                Sheet sheet = context.arug();
                // A reference with equal arvq and arvr compiles one expression; otherwise one
                // expression is built per entry from arvq to arvr inclusive (arvq 2 and arvr 4
                // give three) and they are combined in an ArrayExpression.
                if (cellRef.arvq == cellRef.arvr)
                {
                    result = this.BuildExpression(context, sheet.fgk(cellRef.arvq).argf());
                }
                else
                {
                    CellResult[] results = new CellResult[cellRef.arvr - cellRef.arvq + 1];
                    for (int i = 0; i < results.Length; i++)
                        results[i] = this.BuildExpression(context, sheet.fgk(cellRef.arvq + i).argf());
                    result = new ArrayExpression(results, this.akne.tmx(), this.akne.tml());
                }
                context.arue(this.akne, cellRef, result);
                return result;
            }
            else
            {
                // When tmw() is set, only the anchor's top-left cell is read, from the same three
                // sources LookupCell uses, and it is returned unevaluated inside an ErrorResult
                // tagged tmo.
                Token token;
                if ((cellRef == null) || (cellRef == context.arua))
                    token = ErrorCodeTable.akni(context.artt.argf().xmd(this.akne.tmn(), this.akne.tmq()), context);
                else if (cellRef.arvp != context.aruj())
                    token = ErrorCodeTable.akni(ReferenceHelper.awga(context.arug(), cellRef.arvp, cellRef.arvq, this.akne.tmn(), this.akne.tmq()), context);
                else
                {
                    Sheet sheet = context.arug();
                    token = ErrorCodeTable.akni(sheet.fgk(cellRef.arvq).argf().xmd(this.akne.tmn(), this.akne.tmq()), context);
                }
                return new ErrorResult(token, TokenKind.tmo);
            }
        }
        CellRange2 anchor = this.akne;
        // When GetCellRef changed the reference, a copy takes the new one through tml, so akne
        // itself is left unaltered.
        if (cellRef != this.akne.tmm())
        {
            anchor = new CellRange2(this.akne);
            anchor.tml(cellRef);
        }
        return new BoolResult(anchor);
    }

    /// <summary>
    /// When tmx() is not 1, the whole rectangle becomes an AreaExpression; otherwise row tmn is
    /// fetched through xms, and a missing row yields an EmptyResult instead of a CellExpression
    /// over columns tmq..tmv.
    /// </summary>
    private CellResult BuildExpression(FormulaContext context, NameTable table)
    {
        if (akne.tmx() != 1)
            return new AreaExpression(context, table, this.akne.tmn(), this.akne.tmq(), this.akne.tmt(), this.akne.tmv());
        NameEntry entry = table.xms(this.akne.tmn());
        if (entry == null)
            return new EmptyResult((Token[])null, false, 0, this.akne.tml(), 0, 1, TokenKind.tmo);
        return new CellExpression(context, entry, this.akne.tmq(), this.akne.tmv());
    }

    /// <summary>
    /// Writes an optional prefix ending in '!' and then the rectangle. With a context, a rectangle
    /// spanning column 0 to aruo() prints rows only, and one spanning row 0 to arun() prints
    /// columns only. context.arts chooses between dollar-marked labels and R/C notation, whose
    /// relative parts are bracketed offsets from context.artv and context.artw; without a context,
    /// only labels are used.
    /// </summary>
    public override void AppendTo(StringBuilder builder, FormulaContext context)
    {
        if (akne.tmm() != null)
        {
            if (context == null)
                ColumnFormatter.arvc(akne.tmm(), builder);
            else
                ColumnFormatter.arvc(context, akne.tmm(), builder);
            builder.Append('!');
        }
        if (context != null)
        {
            // Example in label form: rows 2..6 with tmp set and tmu clear print "$3:7".
            if ((akne.tmq() == 0) && (akne.tmr() == akne.tms()) && (akne.tmv() == context.aruo()))
            {
                if (context.arts)
                {
                    if (akne.tmp())
                        builder.Append('$');
                    builder.Append(akne.tmn() + 1);
                    builder.Append(':');
                    if (akne.tmu())
                        builder.Append('$');
                    builder.Append(akne.tmt() + 1);
                }
                else
                {
                    builder.Append('R');
                    if (akne.tmp())
                        builder.Append(akne.tmn() + 1);
                    else
                    {
                        builder.Append('[');
                        builder.Append(akne.tmn() - context.artv);
                        builder.Append(']');
                    }
                    builder.Append(":");
                    if (akne.tmu())
                        builder.Append(akne.tmt() + 1);
                    else
                    {
                        builder.Append('[');
                        builder.Append(akne.tmt() - context.artv);
                        builder.Append(']');
                    }
                }
                return;
            }
            if ((akne.tmn() == 0) && (akne.tmp() == akne.tmu()) && (akne.tmt() == context.arun()))
            {
                if (context.arts)
                {
                    if (akne.tmr())
                        builder.Append('$');
                    builder.Append(ColumnLabel.anhm(akne.tmq()));
                    builder.Append(':');
                    if (akne.tms())
                        builder.Append('$');
                    builder.Append(ColumnLabel.anhm(akne.tmv()));
                }
                else
                {
                    builder.Append('C');
                    if (akne.tmr())
                        builder.Append(akne.tmq() + 1);
                    else
                    {
                        builder.Append('[');
                        builder.Append(akne.tmq() - context.artw);
                        builder.Append(']');
                    }
                    builder.Append(":");
                    if (akne.tms())
                        builder.Append(akne.tmv() + 1);
                    else
                    {
                        builder.Append('[');
                        builder.Append(akne.tmv() - context.artw);
                        builder.Append(']');
                    }
                }
                return;
            }
            // The R/C form of an ordinary rectangle; a single cell without tmy() stops after its
            // first corner.
            if (!context.arts)
            {
                builder.Append('R');
                if (akne.tmp())
                    builder.Append(akne.tmn() + 1);
                else
                {
                    builder.Append('[');
                    builder.Append(akne.tmn() - context.artv);
                    builder.Append(']');
                }
                builder.Append('C');
                if (akne.tmr())
                    builder.Append(akne.tmq() + 1);
                else
                {
                    builder.Append('[');
                    builder.Append(akne.tmq() - context.artw);
                    builder.Append(']');
                }
                if (!akne.tmy() && (akne.tmn() == akne.tmt()) && (akne.tmq() == akne.tmv()))
                    return;
                builder.Append(":");
                if (akne.tmu())
                    builder.Append(akne.tmt() + 1);
                else
                {
                    builder.Append('[');
                    builder.Append(akne.tmt() - context.artv);
                    builder.Append(']');
                }
                builder.Append('C');
                if (akne.tms())
                    builder.Append(akne.tmv() + 1);
                else
                {
                    builder.Append('[');
                    builder.Append(akne.tmv() - context.artw);
                    builder.Append(']');
                }
                return;
            }
        }
        // Label form: each column label and one-based row number is preceded by '$' when its own
        // flag is set.
        if (akne.tmr())
            builder.Append('$');
        builder.Append(ColumnLabel.anhm(akne.tmq()));
        if (akne.tmp())
            builder.Append('$');
        builder.Append(akne.tmn() + 1);
        // A single cell prints one corner unless tmy() asks for both.
        if (!akne.tmy() && (akne.tmn() == akne.tmt()) && (akne.tmq() == akne.tmv()))
            return;
        builder.Append(':');
        if (akne.tms())
            builder.Append('$');
        builder.Append(ColumnLabel.anhm(akne.tmv()));
        if (akne.tmu())
            builder.Append('$');
        builder.Append(akne.tmt() + 1);
    }
}
