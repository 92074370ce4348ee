/*
 * Turns a rectangular area reference inside a formula expression into a single value, an array
 * view or reference text. Evaluate resolves the sheet range through ResolveSheetRange.
 * LookupInArea then fits the caller's row and column to the area, and ReadCell reads from the
 * current sheet, a sheet index in the cursor, or RangeCalc when the range's iih differs from
 * context.fmj(). Transform builds array views and caches them per area and range through
 * context.fme, and joins per-sheet views into an ArrayExpr when a span covers several sheets.
 * AppendTo writes the reference in R1C1 or A1 style, chosen by context.fls.
 */
using System;
using System.Drawing.Imaging;
using System.Text;

internal   class ExpressionToken : ArrayBase
{
public ExpressionToken(AreaRange area) { SourceArea = area; }

#region Methods

    public AreaRange Area() { return SourceArea; }

    /// <summary>
    /// True only when a resolved range exists and its iih differs from context.fmj(); a null range
    /// counts as local.
    /// </summary>
    internal  bool IsOtherSheet(EvalContext context)
    {
        CellRange range = ResolveSheetRange(context);
        if (range == null)
            return false;
        return range.iih != context.fmj();
    }

    public override TokenKind Kind() { return TokenKind.Area; }

    public override object Source() { return SourceArea; }

    public override ElementType Resolve(EvalContext context) { return ElementType.Reference; }

    public override byte Marker() { return 0xff; }

    public override CellValueHolder Formula()
    {
        return formula;
    }

    public override bool SetFormula(CellValueHolder value)
    {
        formula = value;
        return true;
    }

    public override Element Evaluate(EvalContext context)
    {
        CellRange range = ResolveSheetRange(context);
        // A range spanning more than one sheet index (iii differs from iij) cannot give one value,
        // so it yields EmptyValue.rqg.
        if (range != null && range.iii != range.iij)
            return EmptyValue.rqg;
        // Without a holder the lookup uses the context's current row flv and column flw.
        if (formula == null)
            return LookupInArea(context, range, context.flv, (int)context.flw, true);
        // When the holder's sas(context) is false, its stored value is returned without
        // recomputing.
        if (!formula.sas(context))
            return formula.sap(context);
        // With no sheet range, and the holder's sheet object differing from context.flt, a range
        // is built from that sheet's index so the read targets the holder's sheet.
        if (range == null && (Object)formula.sau().adyw() != (Object)context.flt)
        {
            int sheetIndex = formula.sau().adyw().jva();
            range = context.fme(sheetIndex, sheetIndex);
        }
        Element result = LookupInArea(context, range, formula.sbb(), formula.sbc(), true);
        // The field is cleared while the result is stored, so any reentry into Evaluate during sas
        // sees no holder and takes the plain path above; it is restored afterwards.
        CellValueHolder holder = formula;
        formula = null;
        holder.sas(result, context, true);
        formula = holder;
        return result;
    }

    /// <summary>
    /// Offsets count from the area's first row abbu and first column abbx, and the cell comes back
    /// wrapped by ardd, not evaluated: first row 4, first column 2, offsets 1 and 3 read row 5,
    /// column 5.
    /// </summary>
    public override Element ComputeOffset(int rowOffset, int columnOffset, EvalContext context)
    {
        return ReadCell(context, ResolveSheetRange(context), rowOffset + SourceArea.abbu(), columnOffset + SourceArea.abbx(), false);
    }

    /// <summary>
    /// A single-row area fixes the row and a single-column area fixes the column; any other
    /// coordinate must lie within the bounds or rqh is returned. Example: rows 2 to 6 in column 3,
    /// caller at row 4, column 9, reads row 4, column 3; caller at row 8 gets rqh.
    /// </summary>
    private  Element LookupInArea(EvalContext context, CellRange range, int row, int column, bool readValue)
    {
        if (SourceArea.abbu() == SourceArea.abca())
        {
            if (SourceArea.abbx() == SourceArea.abcc())
            {
                row = SourceArea.abbu();
                column = SourceArea.abbx();
            }
            else
            {
                if (SourceArea.abbx() > column || column > SourceArea.abcc())
                    return EmptyValue.rqh;
                row = SourceArea.abbu();
            }
        }
        else
        {
            if (SourceArea.abbu() > row || row > SourceArea.abca())
                return EmptyValue.rqh;
            if (SourceArea.abbx() == SourceArea.abcc())
                column = SourceArea.abbx();
            else if (SourceArea.abbx() > column || column > SourceArea.abcc())
                return EmptyValue.rqh;
        }
        return ReadCell(context, range, row, column, readValue);
    }

    private  Element ReadCell(EvalContext context, CellRange range, int row, int column, bool readValue)
    {
        CellValueHolder cell;
        if (range != null)
        {
            if (range.iih != context.fmj())
                return ArrayComparer.ardd(RangeCalc.ihw(context.fmg(), range.iih, range.iii, row, column), context);
            // A sheet index at or past the cursor's Count yields rqg instead of indexing out of
            // range.
            if (range.iii >= context.fmg().Count)
                return EmptyValue.rqg;
            cell = context.fmg().rda(range.iii).jst().adyq(row, column);
        }
        else
            cell = context.flt.jst().adyq(row, column);
        // Callers passing false get the wrapped cell; true evaluates it through ReadValue.
        if (!readValue)
            return ArrayComparer.ardd(cell, context);
        return ReadValue(cell, context);
    }

    private  Element ReadValue(CellValueHolder cell, EvalContext context)
    {
        // A missing cell gives a null element, not an empty value.
        if (cell == null)
            return null;
        // arde runs on the cell first only when sbe(), context.fmc and sas all hold; sap then
        // reads the result.
        if (cell.sbe() && context.fmc && cell.sas(context))
            ArrayComparer.arde(cell, context);
        return cell.sap(context);
    }

    private  CellRange ResolveSheetRange(EvalContext context)
    {
        CellRange range = SourceArea.abbt();
        // A range whose iii and iij are both 65534, and whose iih entry in rdb has kind Internal,
        // becomes null, so callers fall back to the current sheet.
        if (range != null && range.iii == 65534 && range.iij == 65534
            && context.fmg().rdb().ahet(range.iih).alme() == CellKind.Internal)
            range = null;
        return range;
    }

    /// <summary>
    /// True only for a local range (iih equals fmj()) whose first sheet index is at or past the
    /// sheet count.
    /// </summary>
    internal  bool Covers(CellRange range, EvalContext context)
    {
        if (range == null)
            return false;
        if (range.iih != context.fmj())
            return false;
        return range.iii >= context.fmg().Count;
    }

    public override Element Simplify(EvalContext context)
    {
        // References that point past the last sheet reduce to rqg.
        if (Covers(ResolveSheetRange(context), context))
            return EmptyValue.rqg;
        return this;
    }

    public override ArrayView Transform(EvalContext context, ElementType type)
    {
        CellRange range = ResolveSheetRange(context);
        if (Covers(range, context))
            return new ResultWrapper((Element)EmptyValue.rqg);
        // Callers asking for a reference get a NameExpr. When the resolved range differs from the
        // stored one, a copy of the area receives it through abbs, so SourceArea itself stays
        // unchanged.
        if (type == ElementType.Reference)
        {
            AreaRange area = SourceArea;
            if ((Object)range != (Object)SourceArea.abbt())
            {
                area = new AreaRange(SourceArea);
                area.abbs(range);
            }
            return new NameExpr(area);
        }
        // When abcd() holds, a single value is taken from the area's first cell on the current
        // sheet, the other iih through RangeCalc, or the local sheet at iii.
        if (SourceArea.abcd())
        {
            Element value;
            if (range == null || (Object)range == (Object)context.fma)
                value = ArrayComparer.ardd(context.flt.jst().adyq(SourceArea.abbu(), SourceArea.abbx()), context);
            else if (range.iih != context.fmj())
                value = ArrayComparer.ardd(RangeCalc.ihw(context.fmg(), range.iih, range.iii, SourceArea.abbu(), SourceArea.abbx()), context);
            else
                value = ArrayComparer.ardd(context.fmg().rda(range.iii).jst().adyq(SourceArea.abbu(), SourceArea.abbx()), context);
            return new ResultWrapper(value, TokenKind.Area);
        }
        // A null range is replaced by context.fma so it works as the cache key below.
        if (range == null)
            range = context.fma;
        // A cached view for this area and range is reused before anything is built.
        ArrayView view = context.fme(SourceArea, range);
        if (view != null)
            return view;
        if ((Object)range == (Object)context.fma)
        {
            view = CreateView(context, context.flt.jst());
            context.fme(SourceArea, range, view);
            return view;
        }
        // Views for a different iih are rebuilt on every call; the cache entry is stored as null.
        if (range.iih != context.fmj())
        {
            view = new ReferenceExpr(context, SourceArea);
            context.fme(SourceArea, range, (ArrayView)null);
            return view;
        }
        SheetCursor sheets = context.fmg();
        if (range.iii == range.iij)
            view = CreateView(context, sheets.rda(range.iii).jst());
        else
        {
            // The span includes both ends: iii 2 and iij 4 give three views, one per sheet.
            ArrayView[] views = new ArrayView[range.iij - range.iii + 1];
            for (int i = 0; i < views.Length; ++i)
                views[i] = CreateView(context, sheets.rda(range.iii + i).jst());
            view = new ArrayExpr(views, SourceArea.abce(), SourceArea.abbs());
        }
        context.fme(SourceArea, range, view);
        return view;
    }

    /// <summary>
    /// When abce() is 1, the row holder at abbu supplies an ArrayRange from abbx to abcc, and a
    /// missing holder gives an EmptyRange. Otherwise a LocalRange spans both corners of the area.
    /// </summary>
    private  ArrayView CreateView(EvalContext context, RefSource source)
    {
        RefHolder holder;
        if (SourceArea.abce() == 1)
        {
            holder = source.adzf(SourceArea.abbu());
            if (holder == null)
                return new EmptyRange((Element[])null, false, 0, SourceArea.abbs(), 0, 1, TokenKind.Area);
            return new ArrayRange(context, holder, SourceArea.abbx(), SourceArea.abcc());
        }
        return new LocalRange(context, source, SourceArea.abbu(), SourceArea.abbx(), SourceArea.abca(), SourceArea.abcc());
    }

    public override void AppendTo(StringBuilder builder, EvalContext context)
    {
        const char rangeSeparator = '\0';
        // A sheet prefix followed by '!' is written only when the area carries a range.
        if (SourceArea.abbt() != null)
        {
            if (context == null)
                TokenWriter.ihq(SourceArea.abbt(), builder);
            else
                TokenWriter.ihq(context, SourceArea.abbt(), builder);
            builder.Append('!');
        }
        // Whole-row form, used when the columns run from 0 to context.fmo() and abby equals abbz.
        // Relative rows are written in brackets as offsets from flv, absolute rows as 1-based
        // numbers: abbu 9 with flv 7 gives R[2], or R10 when absolute.
        if (context != null && SourceArea.abbx() == 0 && SourceArea.abby() == SourceArea.abbz() && SourceArea.abcc() == context.fmo())
        {
            if (!context.fls)
            {
                builder.Append('R');
                if (!SourceArea.abbw())
                {
                    builder.Append('[');
                    builder.Append(SourceArea.abbu() - context.flv);
                    builder.Append(']');
                }
                else
                    builder.Append(SourceArea.abbu() + 1);
                builder.Append(rangeSeparator);
                if (!SourceArea.abcb())
                {
                    builder.Append('[');
                    builder.Append(SourceArea.abca() - context.flv);
                    builder.Append(']');
                }
                else
                    builder.Append(SourceArea.abca() + 1);
            }
            else
            {
                if (SourceArea.abbw())
                    builder.Append('$');
                builder.Append(SourceArea.abbu() + 1);
                builder.Append(':');
                if (SourceArea.abcb())
                    builder.Append('$');
                builder.Append(SourceArea.abca() + 1);
            }
            return;
        }
        // Whole-column form, the column counterpart, used when the rows run from 0 to
        // context.fmn(); offsets are taken from flw.
        if (context != null && SourceArea.abbu() == 0 && SourceArea.abbw() == SourceArea.abcb() && SourceArea.abca() == context.fmn())
        {
            if (!context.fls)
            {
                builder.Append('C');
                if (!SourceArea.abby())
                {
                    builder.Append('[');
                    builder.Append(SourceArea.abbx() - context.flw);
                    builder.Append(']');
                }
                else
                    builder.Append(SourceArea.abbx() + 1);
                builder.Append(rangeSeparator);
                if (!SourceArea.abbz())
                {
                    builder.Append('[');
                    builder.Append(SourceArea.abcc() - context.flw);
                    builder.Append(']');
                }
                else
                    builder.Append(SourceArea.abcc() + 1);
            }
            else
            {
                if (SourceArea.abby())
                    builder.Append('$');
                builder.Append(ColumnLetters.asfy(SourceArea.abbx()));
                builder.Append(':');
                if (SourceArea.abbz())
                    builder.Append('$');
                builder.Append(ColumnLetters.asfy(SourceArea.abcc()));
            }
            return;
        }
        // General R1C1 form for the first corner, followed by the second corner unless the area is
        // one cell.
        if (context != null && !context.fls)
        {
            builder.Append('R');
            if (!SourceArea.abbw())
            {
                builder.Append('[');
                builder.Append(SourceArea.abbu() - context.flv);
                builder.Append(']');
            }
            else
                builder.Append(SourceArea.abbu() + 1);
            builder.Append('C');
            if (!SourceArea.abby())
            {
                builder.Append('[');
                builder.Append(SourceArea.abbx() - context.flw);
                builder.Append(']');
            }
            else
                builder.Append(SourceArea.abbx() + 1);
            // A one-cell area without abcf() writes only its first corner.
            if (!SourceArea.abcf() && SourceArea.abbu() == SourceArea.abca() && SourceArea.abbx() == SourceArea.abcc())
                return;
            builder.Append(rangeSeparator);
            if (!SourceArea.abcb())
            {
                builder.Append('[');
                builder.Append(SourceArea.abca() - context.flv);
                builder.Append(']');
            }
            else
                builder.Append(SourceArea.abca() + 1);
            builder.Append('C');
            if (!SourceArea.abbz())
            {
                builder.Append('[');
                builder.Append(SourceArea.abcc() - context.flw);
                builder.Append(']');
            }
            else
                builder.Append(SourceArea.abcc() + 1);
            return;
        }
        // A1 form, used when there is no context or fls is set; '$' marks the absolute parts, and
        // rows are written 1-based.
        if (SourceArea.abby())
            builder.Append('$');
        builder.Append(ColumnLetters.asfy(SourceArea.abbx()));
        if (SourceArea.abbw())
            builder.Append('$');
        builder.Append(SourceArea.abbu() + 1);
        if (!SourceArea.abcf() && SourceArea.abbu() == SourceArea.abca() && SourceArea.abbx() == SourceArea.abcc())
            return;
        builder.Append(':');
        if (SourceArea.abbz())
            builder.Append('$');
        builder.Append(ColumnLetters.asfy(SourceArea.abcc()));
        if (SourceArea.abcb())
            builder.Append('$');
        builder.Append(SourceArea.abca() + 1);
    }
#endregion

    /// <summary>
    /// The area being referenced, also used as part of the view cache key in Transform.
    /// </summary>
    public AreaRange SourceArea;

    /// <summary>
    /// Optional holder; while null, Evaluate uses the context's coordinates and stores nothing.
    /// </summary>
    CellValueHolder formula;
}
