/*
 * Represents a reference to a rectangular cell area inside a formula, optionally tied to a
 * CellLocation (the ihi, ihj and ihk values from area.abat()) or to an explicit Comparand held in
 * the sheet field. Calculate and Offset read a single value: ResolveIntersection folds the area
 * onto the evaluating row and column, and ReadValue picks the source, which is the local
 * context.flb, another ihi through AreaBuilder.igx, or the entry ihj of context.flo(). Build
 * instead produces operand objects and caches them in context.flm keyed by area and location.
 * GetLocation is called first in each path, so a self-reference location is treated as none.
 * Format writes the reference as A1-style or R1C1-style text depending on context.fla.
 */
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal class AreaPtg : FormulaToken
{
    private CellArea area;

    /// <summary>
    /// Set only through TrySetSheet. When null, Calculate intersects with the evaluating position
    /// from the context instead of positions from this Comparand.
    /// </summary>
    private Comparand sheet;

    public AreaPtg(CellArea area)
    {
        this.area = area;
    }

    public CellArea Area
    {
        get
        {
            return area;
        }
    }

    /// <summary>
    /// Returns false when there is no location, including when GetLocation discards a
    /// self-reference location.
    /// </summary>
    internal bool IsOtherSheet(EvalContext context)
    {
        CellLocation location = GetLocation(context);
        if (location == null)
            return false;

        return location.ihi != context.flr();
    }

    public override NodeKind Kind
    {
        get
        {
            return NodeKind.Reference;
        }
    }

    public override object Data
    {
        get
        {
            return area;
        }
    }

    /// <summary>
    /// Always returns CompositionMode.None, whatever the context.
    /// </summary>
    public override CompositionMode Convert(EvalContext context)
    {
        return CompositionMode.None;
    }

    /// <summary>
    /// Returns the fixed value 255 for every area reference.
    /// </summary>
    public override byte Precedence
    {
        get
        {
            return 255;
        }
    }

    public override Comparand Sheet
    {
        get
        {
            return sheet;
        }
    }

    /// <summary>
    /// Accepts any value, including null, and always reports success.
    /// </summary>
    public override bool TrySetSheet(Comparand value)
    {
        sheet = value;
        return true;
    }

    /// <summary>
    /// A location whose ihj and ihk differ spans several entries and cannot yield one value, so
    /// NoValue is returned before any lookup.
    /// </summary>
    public override Expression Calculate(EvalContext context)
    {
        CellLocation location = GetLocation(context);
        if (location != null && location.ihj != location.ihk)
            return EmptyResult.NoValue;

        if (sheet == null)
            return ResolveIntersection(context, location, context.fld, (int)context.fle, true);

        // When rzt(context) fails on the sheet Comparand, the result of its own rzq is returned
        // and the area is not read.
        if (!sheet.rzt(context))
            return sheet.rzq(context);

        // With no location but a sheet whose rzv().adxx() is a different object from context.flb,
        // a location is built from that object's jub() index, used for both ends.
        if (location == null && (object)sheet.rzv().adxx() != (object)context.flb)
        {
            int index = sheet.rzv().adxx().jub();
            location = context.flm(index, index);
        }

        Expression result = ResolveIntersection(context, location, sheet.sac(), sheet.sad(), true);
        // The sheet field is null while saved.rzt runs, so any read of Sheet during that call sees
        // null. The field is restored only after the call returns.
        Comparand saved = sheet;
        sheet = null;
        saved.rzt(result, context, true);
        sheet = saved;
        return result;
    }

    /// <summary>
    /// The offsets are relative to the area's top-left corner, abau() and abax(). For example,
    /// abau()=3 with rowOffset 2 reads row 5. Resolve is passed as false, so the raw value is
    /// wrapped by ErrorFactory.arce instead of being resolved.
    /// </summary>
    public override Expression Offset(int rowOffset, int columnOffset, EvalContext context)
    {
        return ReadValue(context, GetLocation(context), rowOffset + area.abau(), columnOffset + area.abax(), false);
    }

    /// <summary>
    /// Implements implicit intersection. A single-cell area ignores row and column. A one-row area
    /// keeps the caller's column if it falls within abax()..abbc(). A one-column area keeps the
    /// caller's row if it falls within abau()..abba(). Example: rows 2..5 in column 3, evaluated at
    /// row 4, reads (4,3), while row 7 gives BadReference.
    /// </summary>
    private Expression ResolveIntersection(EvalContext context, CellLocation location, int row, int column, bool resolve)
    {
        if (area.abau() == area.abba())
        {
            if (area.abax() == area.abbc())
            {
                row = area.abau();
                column = area.abax();
            }
            else
            {
                if (area.abax() > column || area.abbc() < column)
                    return EmptyResult.BadReference;

                row = area.abau();
            }
        }
        else
        {
            // For a multi-row area, the caller's row must lie inside abau()..abba(). The column is
            // then either forced to the single column or range-checked.
            if (area.abau() > row || area.abba() < row)
                return EmptyResult.BadReference;

            if (area.abax() == area.abbc())
                column = area.abax();
            else if (area.abax() > column || area.abbc() < column)
                return EmptyResult.BadReference;
        }

        return ReadValue(context, location, row, column, resolve);
    }

    /// <summary>
    /// Chooses among three sources. With no location it reads context.flb. A location whose ihi
    /// differs from context.flr() goes through AreaBuilder.igx. Otherwise it reads the flo() entry
    /// at ihj, and an ihj at or beyond flo().Count gives NoValue.
    /// </summary>
    private Expression ReadValue(EvalContext context, CellLocation location, int row, int column, bool resolve)
    {
        if (location == null)
        {
            Comparand local = context.flb.jru().adxr(row, column);
            if (!resolve)
                return ErrorFactory.arce(local, context);

            return Resolve(local, context);
        }

        if (location.ihi != context.flr())
            return ErrorFactory.arce(AreaBuilder.igx(context.flo(), (int)location.ihi, (int)location.ihj, row, column), context);

        if (location.ihj >= context.flo().Count)
            return EmptyResult.NoValue;

        Comparand value = context.flo().rcb((int)location.ihj).jru().adxr(row, column);
        if (!resolve)
            return ErrorFactory.arce(value, context);

        return Resolve(value, context);
    }

    /// <summary>
    /// A null value passes through as null. ErrorFactory.arcf is called only when saf(),
    /// context.flk and rzt(context) all hold, and its return value is not used. The value's rzq
    /// result is always what is returned.
    /// </summary>
    private Expression Resolve(Comparand value, EvalContext context)
    {
        if (value == null)
            return null;

        if (value.saf() && context.flk && value.rzt(context))
            ErrorFactory.arcf(value, context);

        return value.rzq(context);
    }

    /// <summary>
    /// A location whose ihj and ihk both equal 65534, and whose column kind for ihi is
    /// SelfReference, is replaced with null. Every caller then takes the no-location path that
    /// reads context.flb.
    /// </summary>
    private CellLocation GetLocation(EvalContext context)
    {
        CellLocation location = area.abat();
        if (location != null && location.ihj == 65534 && location.ihk == 65534
            && context.flo().rcc().ahdu((int)location.ihi).allf() == ColumnKind.SelfReference)
        {
            location = null;
        }

        return location;
    }

    /// <summary>
    /// True only when the location's ihi equals context.flr() and its ihj is at or beyond
    /// flo().Count. Evaluate and Build then answer NoValue.
    /// </summary>
    internal bool IsValidCell(CellLocation location, EvalContext context)
    {
        if (location == null)
            return false;

        if (location.ihi != context.flr())
            return false;

        return location.ihj >= context.flo().Count;
    }

    public override Expression Evaluate(EvalContext context)
    {
        if (IsValidCell(GetLocation(context), context))
            return EmptyResult.NoValue;

        return this;
    }

    public override ComputeResult Build(EvalContext context, CompositionMode mode)
    {
        CellLocation location = GetLocation(context);
        if (IsValidCell(location, context))
            return new ElementWrapper((Expression)EmptyResult.NoValue);

        // With mode None the area is returned as a CellOperand. If GetLocation changed the
        // location, a new CellArea built from area receives it through abas, so this token's area
        // field keeps the original object.
        if (mode == CompositionMode.None)
        {
            CellArea target = area;
            if ((object)location != (object)area.abat())
            {
                target = new CellArea(area);
                target.abas(location);
            }

            return new CellOperand(target);
        }

        // When abbd() holds, only the top-left cell (abau(), abax()) is read, from the same three
        // sources ReadValue uses, and it is returned as a Reference element.
        if (area.abbd())
        {
            Expression value;
            if (location == null || (object)location == (object)context.fli)
                value = ErrorFactory.arce(context.flb.jru().adxr(area.abau(), area.abax()), context);
            else if (location.ihi != context.flr())
                value = ErrorFactory.arce(AreaBuilder.igx(context.flo(), (int)location.ihi, (int)location.ihj, area.abau(), area.abax()), context);
            else
                value = ErrorFactory.arce(context.flo().rcb((int)location.ihj).jru().adxr(area.abau(), area.abax()), context);

            return new ElementWrapper(value, NodeKind.Reference);
        }

        // A null location is mapped to context.fli before the cache lookup, so local references
        // share one cache key.
        if (location == null)
            location = context.fli;

        ComputeResult result = context.flm(area, location);
        if (result != null)
            return result;

        if ((object)location == (object)context.fli)
        {
            result = CreateOperand(context, context.flb.jru());
            context.flm(area, location, result);
            return result;
        }

        // A reference with another ihi gets a fresh DeferredReference. The cache entry is stored
        // as null, so later lookups build a new one each time.
        if (location.ihi != context.flr())
        {
            result = new DeferredReference(context, area);
            context.flm(area, location, (ComputeResult)null);
            return result;
        }

        SheetTable sheets = context.flo();
        if (location.ihj == location.ihk)
        {
            result = CreateOperand(context, sheets.rcb((int)location.ihj).jru());
        }
        else
        {
            // One operand per entry from ihj to ihk inclusive. For example, ihj=2 and ihk=4 give
            // three items.
            ComputeResult[] items = new ComputeResult[location.ihk - location.ihj + 1];
            for (int i = 0; i < items.Length; i++)
            {
                items[i] = CreateOperand(context, sheets.rcb(location.ihj + i).jru());
            }

            result = new ArrayExpression(items, area.abbe(), area.abas());
        }

        context.flm(area, location, result);
        return result;
    }

    /// <summary>
    /// When abbe() is not 1, a ReferenceOperand covers the full rectangle. Otherwise the row abau()
    /// is fetched through adyg, and a missing row yields an empty ArrayOperand instead of an
    /// AreaOperand over columns abax()..abbc().
    /// </summary>
    private ComputeResult CreateOperand(EvalContext context, RangeProvider provider)
    {
        if (area.abbe() != 1)
            return new ReferenceOperand(context, provider, area.abau(), area.abax(), area.abba(), area.abbc());

        RefTarget target = provider.adyg(area.abau());
        if (target == null)
            return new ArrayOperand((Expression[])null, false, 0, area.abas(), 0, 1, NodeKind.Reference);

        return new AreaOperand(context, target, area.abax(), area.abbc());
    }

    public override void Format(StringBuilder builder, EvalContext context)
    {
        int key = 19;

        if (area.abat() != null)
        {
            if (context == null)
                FormulaWriter.igr(area.abat(), builder);
            else
                FormulaWriter.igr(context, area.abat(), builder);

            builder.Append('!');
        }

        // Columns running from 0 to context.flw(), with matching abay() and abaz() flags, are
        // written as rows only. For example, rows 0..4 print as 1:5 in A1 style, or as R1 and R5
        // around a separator in R1C1 style.
        if (context != null)
        {
            if (area.abax() == 0 && area.abay() == area.abaz() && area.abbc() == context.flw())
            {
                if (context.fla)
                {
                    if (area.abaw())
                        builder.Append('$');
                    builder.Append(area.abau() + 1);
                    builder.Append(':');
                    if (area.abbb())
                        builder.Append('$');
                    builder.Append(area.abba() + 1);
                    return;
                }

                builder.Append('R');
                if (area.abaw())
                {
                    builder.Append(area.abau() + 1);
                }
                else
                {
                    builder.Append('[');
                    // A relative row is written as its distance from context.fld. For example,
                    // abau()=5 with fld=3 gives R[2].
                    builder.Append(area.abau() - context.fld);
                    builder.Append(']');
                }

                builder.Append(RecordTableEnumerator.b("", key));
                if (area.abbb())
                {
                    builder.Append(area.abba() + 1);
                }
                else
                {
                    builder.Append('[');
                    builder.Append(area.abba() - context.fld);
                    builder.Append(']');
                }

                return;
            }

            // Rows running from 0 to context.flv(), with matching abaw() and abbb() flags, are
            // written as columns only, mirroring the whole-row case.
            if (area.abau() == 0 && area.abaw() == area.abbb() && area.abba() == context.flv())
            {
                if (context.fla)
                {
                    if (area.abay())
                        builder.Append('$');
                    builder.Append(ColumnLabel.asez(area.abax()));
                    builder.Append(':');
                    if (area.abaz())
                        builder.Append('$');
                    builder.Append(ColumnLabel.asez(area.abbc()));
                    return;
                }

                builder.Append('C');
                if (area.abay())
                {
                    builder.Append(area.abax() + 1);
                }
                else
                {
                    builder.Append('[');
                    builder.Append(area.abax() - context.fle);
                    builder.Append(']');
                }

                builder.Append(RecordTableEnumerator.b("", key));
                if (area.abaz())
                {
                    builder.Append(area.abbc() + 1);
                }
                else
                {
                    builder.Append('[');
                    builder.Append(area.abbc() - context.fle);
                    builder.Append(']');
                }

                return;
            }

            if (!context.fla)
            {
                builder.Append('R');
                if (area.abaw())
                {
                    builder.Append(area.abau() + 1);
                }
                else
                {
                    builder.Append('[');
                    builder.Append(area.abau() - context.fld);
                    builder.Append(']');
                }

                builder.Append('C');
                if (area.abay())
                {
                    builder.Append(area.abax() + 1);
                }
                else
                {
                    builder.Append('[');
                    builder.Append(area.abax() - context.fle);
                    builder.Append(']');
                }

                // A single cell without abbf() stops after the first R..C.. pair, so no second
                // corner is printed.
                if (!area.abbf() && area.abau() == area.abba() && area.abax() == area.abbc())
                    return;

                builder.Append(RecordTableEnumerator.b("", key));
                if (area.abbb())
                {
                    builder.Append(area.abba() + 1);
                }
                else
                {
                    builder.Append('[');
                    builder.Append(area.abba() - context.fld);
                    builder.Append(']');
                }

                builder.Append('C');
                if (area.abaz())
                {
                    builder.Append(area.abbc() + 1);
                }
                else
                {
                    builder.Append('[');
                    builder.Append(area.abbc() - context.fle);
                    builder.Append(']');
                }

                return;
            }
        }

        // A1 style writes an optional $, the column label and the 1-based row. The second corner
        // follows only for multi-cell areas or when abbf() holds.
        if (area.abay())
            builder.Append('$');
        builder.Append(ColumnLabel.asez(area.abax()));
        if (area.abaw())
            builder.Append('$');
        builder.Append(area.abau() + 1);

        if (area.abbf() || area.abau() != area.abba() || area.abax() != area.abbc())
        {
            builder.Append(':');
            if (area.abaz())
                builder.Append('$');
            builder.Append(ColumnLabel.asez(area.abbc()));
            if (area.abbb())
                builder.Append('$');
            builder.Append(area.abba() + 1);
        }
    }
}
