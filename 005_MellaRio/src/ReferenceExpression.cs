using System;
using System.Text;

///
/// The class represents reference to 3D area in NAMEs or cell formulas
///
internal class ReferenceExpression : ElementBase
{
    /// <summary>
    /// Set only by the constructor; ClipToArea, CloneArea, ResolveToken, CreateAreaBinding and
    /// AppendFormula all read their bounds and flags from this one AreaReference.
    /// </summary>
    private AreaReference area;
    /// <summary>
    /// Holds whatever SetOperand last stored; CloneForCell takes its row and column from it and
    /// briefly clears it while handing its result back.
    /// </summary>
    private Cell operand;

    public ReferenceExpression(AreaReference area)
    {
        this.area = area;
    }

    ///
    /// Wrapped area reference
    ///
    public AreaReference Position
    {
        get { return area; }
    }

    internal bool IsExternalReference(EvalContext context)
    {
        var address = GetSheetAddress(context);
        // True only when there is a sheet address and its jun differs from context.gwe(); an
        // address cleared by GetSheetAddress counts as not external.
        return address != null && address.jun != context.gwe();
    }

    public override ValueKind ResultType
    {
        get { return ValueKind.Reference; }
    }

    public override object Reference
    {
        get { return area; }
    }

    public override ArgumentIndex CreateDefaultToken(EvalContext context)
    {
        // The zero converts implicitly to ArgumentIndex, and ResolveToken treats index 0 as the
        // request for a NameRef instead of a value binding.
        return 0;
    }

    public override byte MaxPrecedence
    {
        get { return 255; }
    }

    /// Gets value data (can be null)
    public override Cell Operand
    {
        get { return operand; }
    }

    public override bool SetOperand(Cell value)
    {
        operand = value;
        return true;
    }

    public override FormulaExpression CloneForCell(EvalContext context)
    {
        CellAddress address = GetSheetAddress(context);
        // An address whose juo and jup differ spans several sheets, so one cell value cannot be
        // taken from it and EmptyValue.tea comes back.
        if (address != null && address.juo != address.jup)
            return EmptyValue.tea;

        // Without an operand the context's own gvq and gvr serve as the row and column to clip
        // against the area.
        if (operand == null)
            return ClipToArea(context, address, context.gvq, (int)context.gvr, true);

        if (!operand.tol(context))
        {
            return operand.toi(context);
        }

        // With no sheet address, the sheet is taken from the operand's afnl() when that differs
        // from context.gvo; its lhp() index becomes both bounds, giving a one-sheet address.
        if (address == null && !ReferenceEquals(operand.ton().afnl(), context.gvo))
        {
            int index = operand.ton().afnl().lhp();
            address = context.gvz(index, index);
        }

        FormulaExpression ret = ClipToArea(context, address, operand.tov(), operand.tow(), true);

        // The field is cleared around saved.tol(...) so anything reading Operand on this instance
        // during that call sees null; it is restored afterwards.
        var saved = operand;
        operand = null;
        saved.tol(ret, context, true);
        operand = saved;
        return ret;
    }

    public override FormulaExpression EvaluateAt(int row, int column, EvalContext context)
    {
        // Row and column are offsets from acrc() and acrf(): row 1, column 2 with acrc()=10 and
        // acrf()=3 read cell (11, 5); no clipping is done and prepare is false.
        return CloneArea(context, GetSheetAddress(context), row + this.area.acrc(),
                                 column + this.area.acrf(),
                                 false);
    }

    private FormulaExpression ClipToArea(EvalContext context, CellAddress address, int row, int column, bool prepare)
    {
        // A one-row area fixes the row and a one-column area fixes the column; any dimension wider
        // than one must contain the given index, or EmptyValue.teb is returned.
        if (area.acrc() == area.acri())
        {
            if (area.acrf() == area.acrk())
            {
                row = area.acrc();
                column = area.acrf();
            }
            else
            {
                // Example: acrc()=acri()=4 and acrf()..acrk() = 2..5. Column 7 lies outside and
                // yields teb; column 3 keeps column 3 and forces row 4.
                if (area.acrf() > column || area.acrk() < column)
                {
                    return EmptyValue.teb;
                }
                row = area.acrc();
            }
        }
        else
        {
            if (area.acrc() > row || area.acri() < row)
            {
                return EmptyValue.teb;
            }
            if (area.acrf() == area.acrk())
            {
                column = area.acrf();
            }
            else if (area.acrf() > column || area.acrk() < column)
            {
                return EmptyValue.teb;
            }
        }
        return CloneArea(context, address, row, column, prepare);
    }

    private FormulaExpression CloneArea(EvalContext context, CellAddress address, int row, int column, bool prepare)
    {
        if (address == null)
        {
            // Three sources: no address reads from context.gvo, an address whose jun equals
            // context.gwe() reads sheet juo from context.gwb(), and any other address goes through
            // RangeHelper.juc.
            var r = context.gvo.lfh().afnf(row, column);
            return prepare ? PrepareOperand(r, context) : ArrayHelper.astg(r, context);
        }
        else if (address.jun == context.gwe())
        {
            // A sheet index at or past the bank's Count gives EmptyValue.tea instead of indexing
            // past the end.
            if (address.juo >= context.gwb().Count)
                return EmptyValue.tea;
            var r = context.gwb().sqv((int)address.juo).lfh().afnf(row, column);
            return prepare ? PrepareOperand(r, context) : ArrayHelper.astg(r, context);
        }
        return ArrayHelper.astg(RangeHelper.juc(context.gwb(), (int)address.jun, (int)address.juo, row, column), context);
    }

    private FormulaExpression PrepareOperand(Cell value, EvalContext context)
    {
        if (value == null)
            return null;
        // ArrayHelper.asth is called only when toy(), context.gvx and tol(context) are all true;
        // toi(context) supplies the result either way.
        if (value.toy() && context.gvx && value.tol(context))
        {
            ArrayHelper.asth(value, context);
        }
        return value.toi(context);
    }

    private CellAddress GetSheetAddress(EvalContext context)
    {
        var address = area.acrb();
        // On an External sheet, an address whose juo and jup both equal 65534 is replaced by null,
        // so callers take their no-address branches.
        if (address != null
            && context.gwb().sqw().aito((int)address.jun).anbk() == SheetKind.External
            && address.jup == 65534
            && address.juo == 65534)
        {
            address = null;
        }
        return address;
    }

    internal bool IsOutOfBounds(CellAddress address, EvalContext context)
    {
        return (address != null)
            && address.jun == context.gwe()
            && address.juo >= context.gwb().Count;
    }

    public override FormulaExpression Simplify(EvalContext context)
    {
        // Collapses to EmptyValue.tea when the sheet index is past the bank, using the same test
        // that ResolveToken uses.
        if (this.IsOutOfBounds(GetSheetAddress(context), context))
            return EmptyValue.tea;
        return this;
    }

    public override Binding ResolveToken(EvalContext context, ArgumentIndex argumentIndex)
    {
        var address = GetSheetAddress(context);

        if (IsOutOfBounds(address, context))
        {
            return new ErrorResult(EmptyValue.tea);
        }

        if (argumentIndex == 0)
        {
            var reference = this.area;
            // GetSheetAddress returns either acrb() itself or null, so this differs only when the
            // address was cleared; the area is copied so this.area keeps its own address.
            if (!ReferenceEquals(address, this.area.acrb()))
            {
                reference = new AreaReference(this.area);
                reference.acra(address);
            }
            return new NameRef(reference);
        }

        // When acrl() is true a single value is read at (acrc(), acrf()) from the current,
        // external or bank sheet and wrapped as a Reference-kind ErrorResult, with no caching.
        if (area.acrl())
        {
            FormulaExpression value;
            if (address == null || ReferenceEquals(address, context.gvv))
                value = ArrayHelper.astg(context.gvo.lfh().afnf(area.acrc(), area.acrf()), context);
            else if (address.jun != context.gwe())
                value = ArrayHelper.astg(RangeHelper.juc(context.gwb(), (int)address.jun, (int)address.juo, area.acrc(), area.acrf()), context);
            else
                value = ArrayHelper.astg(context.gwb().sqv((int)address.juo).lfh().afnf(area.acrc(), area.acrf()), context);
            return new ErrorResult(value, ValueKind.Reference);
        }

        // A missing address is replaced by context.gvv, so the cache lookup and the branch below
        // treat it as the current sheet.
        if (address == null)
            address = context.gvv;

        Binding cached = context.gvz(area, address);
        if (cached != null)
            return cached;

        if (ReferenceEquals(address, context.gvv))
        {
            CellArray areaList = context.gvo.lfh();
            Binding ret = CreateAreaBinding(context, areaList);
            context.gvz(area, address, ret);
            return ret;
        }

        if (address.jun != context.gwe())
        {
            var r = new RangeView(context, this.area);
            // The cache entry is written as null, so the next lookup misses and a new RangeView is
            // built every time.
            context.gvz(this.area, address, null);
            return r;
        }

        var bank = context.gwb();
        Binding result;
        if (address.juo == address.jup)
        {
            result = CreateAreaBinding(context, bank.sqv((int)address.juo).lfh());
        }
        else
        {
            // create array
            var bindings = new Binding[address.jup - address.juo + 1];
            for (int i = 0; i < bindings.Length; i++)
                bindings[i] = CreateAreaBinding(context, bank.sqv(address.juo + i).lfh());
            result = new ArrayRangeRef(bindings, area.acrm(), area.acra());
        }
        context.gvz(area, address, result);
        return result;
    }

    private Binding CreateAreaBinding(EvalContext context, CellArray cells)
    {
        // When acrm() is 1 a single afnu lookup on acrc() is used; if it finds nothing, a blank
        // Reference result stands in for the row.
        if (area.acrm() == 1)
        {
            var lookup = cells.afnu(area.acrc());
            if (lookup == null)
            {
                return new BlankResult((FormulaExpression[])null, false, 0, area.acra(), 0, 1, ValueKind.Reference);
            }
            return new ArrayElementRef(context, lookup, area.acrf(), area.acrk());
        }
        return new RelativeRangeRef(context, cells, area.acrc(), area.acrf(), area.acri(), area.acrk());
    }

    ///
    /// Append the current contents to a string representing an Excel formula
    ///
    /// <param name="builder">Destination</param>
    /// <param name="context">The cell to append relative references to</param>
    public override void AppendFormula(System.Text.StringBuilder builder, EvalContext context)
    {
        // A sheet prefix and '!' come first whenever acrb() is set, formatted with the context
        // when one is given.
        if (area.acrb() != null)
        {
            if (context == null)
                FormulaFormatter.jtw(area.acrb(), builder);
            else
                FormulaFormatter.jtw(context, area.acrb(), builder);
            builder.Append('!');
        }

        if (context != null)
        {
            // Row-only form: acrf() is 0, acrk() equals context.gwj() and both column flags match.
            // For example acrc()=2 and acri()=4 print as 3:5 in A1 style.
            if (area.acrf() == 0 && area.acrg() == area.acrh() && area.acrk() == context.gwj())
            {
                if (context.gvn)
                {
                    if (area.acre())
                        builder.Append('$');
                    builder.Append(area.acrc() + 1);
                    builder.Append(':');
                    if (area.acrj())
                        builder.Append('$');
                    builder.Append(area.acri() + 1);
                }
                else
                {
                    builder.Append('R');
                    if (area.acre())
                        builder.Append(area.acrc() + 1);
                    else
                        builder.Append('[').Append(area.acrc() - context.gvq).Append(']');
                    builder.Append("");
                    if (area.acrj())
                        builder.Append(area.acri() + 1);
                    else
                        builder.Append('[').Append(area.acri() - context.gvq).Append(']');
                }
                return;
            }

            // Column-only form, mirroring the row case: acrc() is 0, acri() equals context.gwi()
            // and both row flags match; columns print as letters or as C offsets from gvr.
            if (area.acrc() == 0 && area.acre() == area.acrj() && area.acri() == context.gwi())
            {
                if (context.gvn)
                {
                    if (area.acrg())
                        builder.Append('$');
                    builder.Append(ColumnNameFormatter.atwd(area.acrf()));
                    builder.Append(':');
                    if (area.acrh())
                        builder.Append('$');
                    builder.Append(ColumnNameFormatter.atwd(area.acrk()));
                }
                else
                {
                    builder.Append('C');
                    if (area.acrg())
                        builder.Append(area.acrf() + 1);
                    else
                        builder.Append('[').Append(area.acrf() - context.gvr).Append(']');
                    builder.Append("");
                    if (area.acrh())
                        builder.Append(area.acrk() + 1);
                    else
                        builder.Append('[').Append(area.acrk() - context.gvr).Append(']');
                }
                return;
            }

            // When context.gvn is false the general R1C1 form is written, with absolute parts
            // 1-based and relative parts in brackets.
            if (!context.gvn)
            {
                builder.Append('R');
                if (area.acre())
                    builder.Append(area.acrc() + 1);
                else
                    builder.Append('[').Append(area.acrc() - context.gvq).Append(']');

                builder.Append('C');
                if (area.acrg())
                    builder.Append(area.acrf() + 1);
                else
                    builder.Append('[').Append(area.acrf() - context.gvr).Append(']');

                // A single cell stops after its first corner unless acrn() is set.
                if (!area.acrn() && area.acrc() == area.acri() && area.acrf() == area.acrk())
                    return;

                builder.Append("");
                if (area.acrj())
                    builder.Append(area.acri() + 1);
                else
                    builder.Append('[').Append(area.acri() - context.gvq).Append(']');

                builder.Append('C');
                if (area.acrh())
                    builder.Append(area.acrk() + 1);
                else
                    builder.Append('[').Append(area.acrk() - context.gvr).Append(']');
                return;
            }
        }

        // A1 form, also used when there is no context: each '$' is driven by its own flag, and
        // rows print 1-based, so acrc()=0 appears as 1.
        if (area.acrg())
            builder.Append('$');
        builder.Append(ColumnNameFormatter.atwd(area.acrf()));
        if (area.acre())
            builder.Append('$');
        builder.Append(area.acrc() + 1);

        if (!area.acrn() && area.acrc() == area.acri() && area.acrf() == area.acrk())
            return;

        builder.Append(':');
        if (area.acrh())
            builder.Append('$');
        builder.Append(ColumnNameFormatter.atwd(area.acrk()));
        if (area.acrj())
            builder.Append('$');
        builder.Append(area.acri() + 1);
    }
}
