/*
 * Resolves and formats a formula token that refers to a rectangular cell area. GetAddress first
 * turns the area's optional address into the source to read, where null means the context's own
 * gvb source. Evaluate and EvaluateAt then pick one cell: ResolveInArea fits the caller's row and
 * column to the area, and GetCellValue reads that cell from gvb, from a RangeHelper sub-range or
 * from an indexed entry of gvo(). BuildReference builds an Evaluator for the whole area and caches
 * it in the context, keyed by area and address. AppendAddress writes the area back as A1 or R1C1
 * text.
 */
using System;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class CellReferenceToken : FormulaToken3
{
    /// <summary>
    /// Shared area. BuildReference copies it before changing its address, so the token's own area
    /// is never altered there.
    /// </summary>
    private CellArea2 area;
    /// <summary>
    /// Optional evaluation state set through SetState. While it is null, Evaluate reads directly
    /// from the area using the context's current row and column.
    /// </summary>
    private EvalContext state;

    public CellReferenceToken(CellArea2 area)
    {
        this.area = area;
    }

    public CellArea2 Area
    {
        get { return this.area; }
    }

    /// <summary>
    /// True only when the resolved address is non-null and its jub differs from context.gvr(). A
    /// null address counts as the same row.
    /// </summary>
    internal bool IsOtherRow(FormulaContext context)
    {
        CellAddress address = this.GetAddress(context);
        return address != null && address.jub != context.gvr();
    }

    public override CellKind Kind
    {
        get { return CellKind.Reference; }
    }

    public override object Value
    {
        get { return this.area; }
    }

    public override ColumnType GetZeroValue(FormulaContext context)
    {
        return ColumnType.None;
    }

    public override byte MaxDepth
    {
        get { return 255; }
    }

    public override EvalContext State
    {
        get { return this.state; }
    }

    public override bool SetState(EvalContext value)
    {
        this.state = value;
        return true;
    }

    public override Cell Evaluate(FormulaContext context)
    {
        CellAddress address = this.GetAddress(context);
        // An address whose juc and jud differ spans several indexes, so no single cell can be
        // returned and the result is Empty2.
        if (address != null && address.juc != address.jud)
        {
            return CellDefaults.Empty2;
        }

        // Without state, the context's gvd and gve act as the row and column for the intersection
        // in ResolveInArea.
        if (this.state == null)
        {
            return this.ResolveInArea(context, address, context.gvd, (int)context.gve, true);
        }

        // If the state's tot(context) check fails, the state's own value is returned and the area
        // is not read.
        if (!this.state.tot(context))
        {
            return this.state.toq(context);
        }

        // With no address, and a state whose source differs from gvb, an address is built from
        // that source's lhh() index, used as both ends.
        if (address == null && this.state.tov().afnx() != context.gvb)
        {
            int num = this.state.tov().afnx().lhh();
            address = context.gvm(num, num);
        }

        Cell result = this.ResolveInArea(context, address, this.state.tpc(), this.state.tpd(), true);
        // State is cleared while saved.tot runs, so any nested Evaluate on this token takes the
        // stateless path. It is then put back.
        EvalContext saved = this.state;
        this.state = null;
        saved.tot(result, context, true);
        this.state = saved;
        return result;
    }

    /// <summary>
    /// Offsets are relative to the area's top-left (acro(), acrr()). ResolveInArea is skipped, so
    /// no range check is made. Because evaluate is false, the cell context comes back wrapped and
    /// is not evaluated.
    /// </summary>
    public override Cell EvaluateAt(int rowOffset, int columnOffset, FormulaContext context)
    {
        return this.GetCellValue(context, this.GetAddress(context), rowOffset + this.area.acro(), columnOffset + this.area.acrr(), false);
    }

    /// <summary>
    /// Picks one cell by intersecting the requested row and column with the area. A dimension of
    /// size one always supplies its own coordinate. Otherwise the requested value must fall within
    /// the area's bounds, or RefError is returned.
    /// </summary>
    private Cell ResolveInArea(FormulaContext context, CellAddress address, int row, int column, bool evaluate)
    {
        // For a single row: if the area is one cell, the request is ignored. For rows 3..3 and
        // columns 2..5, column 4 gives (3,4), but column 7 gives RefError.
        if (this.area.acro() == this.area.acru())
        {
            if (this.area.acrr() == this.area.acrw())
            {
                row = this.area.acro();
                column = this.area.acrr();
            }
            else
            {
                if (this.area.acrr() > column || this.area.acrw() < column)
                {
                    return CellDefaults.RefError;
                }
                row = this.area.acro();
            }
        }
        else
        {
            // For several rows, the requested row must lie within acro()..acru(). For rows 1..4,
            // row 6 fails.
            if (this.area.acro() > row || this.area.acru() < row)
            {
                return CellDefaults.RefError;
            }
            if (this.area.acrr() == this.area.acrw())
            {
                column = this.area.acrr();
            }
            else if (this.area.acrr() > column || this.area.acrw() < column)
            {
                return CellDefaults.RefError;
            }
        }
        return this.GetCellValue(context, address, row, column, evaluate);
    }

    /// <summary>
    /// Reads from one of three sources. A null address means gvb. A jub different from gvr() means
    /// a RangeHelper sub-range. Otherwise gvo() entry juc is used, and only while juc is below its
    /// Count.
    /// </summary>
    private Cell GetCellValue(FormulaContext context, CellAddress address, int row, int column, bool evaluate)
    {
        if (address == null)
        {
            EvalContext cellContext = context.gvb.lez().afnr(row, column);
            if (evaluate)
            {
                return this.EvaluateContext(cellContext, context);
            }
            return ArrayComparer.Wrap(cellContext, context);
        }

        // The sub-range result is always wrapped and never evaluated, whatever the evaluate flag
        // says.
        if (address.jub != context.gvr())
        {
            return ArrayComparer.Wrap(RangeHelper.GetSubRange(context.gvo(), (int)address.jub, (int)address.juc, row, column), context);
        }

        if (address.juc < context.gvo().Count)
        {
            EvalContext cellContext = context.gvo().src((int)address.juc).lez().afnr(row, column);
            if (evaluate)
            {
                return this.EvaluateContext(cellContext, context);
            }
            return ArrayComparer.Wrap(cellContext, context);
        }
        // An index at or past the end of gvo() gives Empty2 and not an error.
        return CellDefaults.Empty2;
    }

    /// <summary>
    /// Returns null when the source has no context at that cell.
    /// </summary>
    private Cell EvaluateContext(EvalContext cellContext, FormulaContext context)
    {
        if (cellContext == null)
        {
            return null;
        }
        // Attaches the cell context to the formula context only when all three checks pass. The
        // cell's value is returned either way.
        if (cellContext.tpf() && context.gvk && cellContext.tot(context))
        {
            ArrayComparer.Attach(cellContext, context);
        }
        return cellContext.toq(context);
    }

    /// <summary>
    /// Only when both juc and jud are 65534 does the code look up entry jub. If that entry is
    /// Internal, the address becomes null, so reads go to the local gvb source.
    /// </summary>
    private CellAddress GetAddress(FormulaContext context)
    {
        CellAddress address = this.area.acrn();
        if (address != null && address.juc == 65534 && address.jud == 65534)
        {
            if (context.gvo().srd().aiua((int)address.jub).ancg() == CellKind2.Internal)
            {
                address = null;
            }
        }
        return address;
    }

    /// <summary>
    /// Despite the name, this returns true for an address on the current gvr() whose juc is at or
    /// past gvo().Count.
    /// </summary>
    internal bool IsWithinSheet(CellAddress address, FormulaContext context)
    {
        return address != null && address.jub == context.gvr() && address.juc >= context.gvo().Count;
    }

    /// <summary>
    /// Such an address collapses to Empty2. Any other token is returned unchanged.
    /// </summary>
    public override Cell Normalize(FormulaContext context)
    {
        if (this.IsWithinSheet(this.GetAddress(context), context))
        {
            return CellDefaults.Empty2;
        }
        return this;
    }

    /// <summary>
    /// Produces an Evaluator for the whole area. Which kind depends on columnType, acrx() and where
    /// the address points.
    /// </summary>
    public override Evaluator BuildReference(FormulaContext context, ColumnType columnType)
    {
        CellAddress address = this.GetAddress(context);
        if (this.IsWithinSheet(address, context))
        {
            return new EvaluationResult((Cell)CellDefaults.Empty2);
        }

        // When the resolved address differs from the stored one, a copy of the area carries the
        // new address. For example, an Internal address that became null gets a copy with a null
        // address.
        if (columnType == ColumnType.None)
        {
            CellArea2 target = this.area;
            if (address != this.area.acrn())
            {
                target = new CellArea2(this.area);
                target.acrm(address);
            }
            return new AreaReference(target);
        }

        // When acrx() is true, only the area's top-left cell is read. It is wrapped and marked as
        // a Reference.
        if (this.area.acrx())
        {
            Cell cell;
            if (address == null || address == context.gvi)
            {
                cell = ArrayComparer.Wrap(context.gvb.lez().afnr(this.area.acro(), this.area.acrr()), context);
            }
            else if (address.jub != context.gvr())
            {
                cell = ArrayComparer.Wrap(RangeHelper.GetSubRange(context.gvo(), (int)address.jub, (int)address.juc, this.area.acro(), this.area.acrr()), context);
            }
            else
            {
                cell = ArrayComparer.Wrap(context.gvo().src((int)address.juc).lez().afnr(this.area.acro(), this.area.acrr()), context);
            }
            return new EvaluationResult(cell, CellKind.Reference);
        }

        // From here on, a null address is replaced by gvi, so it can act as a cache key.
        if (address == null)
        {
            address = context.gvi;
        }

        // A cached evaluator for this area and address is reused.
        Evaluator evaluator = context.gvm(this.area, address);
        if (evaluator != null)
        {
            return evaluator;
        }

        if (address == context.gvi)
        {
            evaluator = this.CreateLookup(context, context.gvb.lez());
        }
        else if (address.jub != context.gvr())
        {
            // For another gvr(), a CellRangeView is returned. The cache gets a null entry instead
            // of the view.
            evaluator = new CellRangeView(context, this.area);
            context.gvm(this.area, address, (Evaluator)null);
            return evaluator;
        }
        else
        {
            ReferenceContext references = context.gvo();
            // For a span of indexes, one lookup is built per index. For example, juc 2 to jud 4
            // gives an array of three.
            if (address.juc == address.jud)
            {
                evaluator = this.CreateLookup(context, references.src((int)address.juc).lez());
            }
            else
            {
                Evaluator[] array = new Evaluator[address.jud - address.juc + 1];
                int num = 0;
                while (num < array.Length)
                {
                    array[num] = this.CreateLookup(context, references.src(address.juc + num).lez());
                    num++;
                }
                evaluator = new ArrayConstant(array, this.area.acry(), this.area.acrm());
            }
        }
        // The new evaluator is cached so later calls with the same area and address return it.
        context.gvm(this.area, address, evaluator);
        return evaluator;
    }

    private Evaluator CreateLookup(FormulaContext context, ArrayLookupSource source)
    {
        // A single-row area reads that row's column data from afog. If the row is missing, an
        // EmptyReference is returned.
        if (this.area.acry() == 1)
        {
            ColumnData column = source.afog(this.area.acro());
            if (column == null)
            {
                return new EmptyReference((Cell[])null, false, 0, this.area.acrm(), 0, 1, CellKind.Reference);
            }
            return new OffsetReference(context, column, this.area.acrr(), this.area.acrw());
        }
        return new ExtendedReference(context, source, this.area.acro(), this.area.acrr(), this.area.acru(), this.area.acrw());
    }

    public override void AppendAddress(StringBuilder builder, FormulaContext context)
    {
        const int StringKey = 13;

        // A named address is written first, followed by '!'. The context-aware AppendName is used
        // whenever a context exists.
        if (this.area.acrn() != null)
        {
            if (context == null)
            {
                FormulaWriter.AppendName(this.area.acrn(), builder);
            }
            else
            {
                FormulaWriter.AppendName(context, this.area.acrn(), builder);
            }
            builder.Append('!');
        }

        if (context != null)
        {
            // An area that starts at column 0, ends at gvw() and has matching column flags is
            // written as a whole-row range.
            if (this.area.acrr() == 0 && this.area.acrs() == this.area.acrt() && this.area.acrw() == context.gvw())
            {
                // In A1 mode, rows are written as 1-based numbers. For example, rows 0..2 with
                // acrq() and acrv() set give $1:$3.
                if (context.gva)
                {
                    if (this.area.acrq())
                    {
                        builder.Append('$');
                    }
                    builder.Append(this.area.acro() + 1);
                    builder.Append(':');
                    if (this.area.acrv())
                    {
                        builder.Append('$');
                    }
                    builder.Append(this.area.acru() + 1);
                    return;
                }

                builder.Append('R');
                if (this.area.acrq())
                {
                    builder.Append(this.area.acro() + 1);
                }
                else
                {
                    builder.Append('[');
                    // Relative rows are offsets from gvd. For example, acro() 5 with gvd 3 gives
                    // R[2].
                    builder.Append(this.area.acro() - context.gvd);
                    builder.Append(']');
                }
                // The separator between the two row parts comes from RecordTableEnumerator.
                builder.Append(RecordTableEnumerator.b("", StringKey));
                if (this.area.acrv())
                {
                    builder.Append(this.area.acru() + 1);
                }
                else
                {
                    builder.Append('[');
                    builder.Append(this.area.acru() - context.gvd);
                    builder.Append(']');
                }
                return;
            }

            // The column version of the whole-row case: the area starts at row 0, ends at gvv(),
            // and has matching row flags.
            if (this.area.acro() == 0 && this.area.acrq() == this.area.acrv() && this.area.acru() == context.gvv())
            {
                if (context.gva)
                {
                    if (this.area.acrs())
                    {
                        builder.Append('$');
                    }
                    builder.Append(DateConverter2.ToLetters(this.area.acrr()));
                    builder.Append(':');
                    if (this.area.acrt())
                    {
                        builder.Append('$');
                    }
                    builder.Append(DateConverter2.ToLetters(this.area.acrw()));
                    return;
                }

                builder.Append('C');
                if (this.area.acrs())
                {
                    builder.Append(this.area.acrr() + 1);
                }
                else
                {
                    builder.Append('[');
                    // Relative columns are offsets from gve.
                    builder.Append(this.area.acrr() - context.gve);
                    builder.Append(']');
                }
                builder.Append(RecordTableEnumerator.b("", StringKey));
                if (this.area.acrt())
                {
                    builder.Append(this.area.acrw() + 1);
                }
                else
                {
                    builder.Append('[');
                    builder.Append(this.area.acrw() - context.gve);
                    builder.Append(']');
                }
                return;
            }

            // The general R1C1 form. Row and column are each absolute (1-based) or bracketed
            // offsets.
            if (!context.gva)
            {
                builder.Append('R');
                if (this.area.acrq())
                {
                    builder.Append(this.area.acro() + 1);
                }
                else
                {
                    builder.Append('[');
                    builder.Append(this.area.acro() - context.gvd);
                    builder.Append(']');
                }
                builder.Append('C');
                if (this.area.acrs())
                {
                    builder.Append(this.area.acrr() + 1);
                }
                else
                {
                    builder.Append('[');
                    builder.Append(this.area.acrr() - context.gve);
                    builder.Append(']');
                }
                // A single cell stops after its first corner unless acrz() is set.
                if (!this.area.acrz() && this.area.acro() == this.area.acru() && this.area.acrr() == this.area.acrw())
                {
                    return;
                }
                builder.Append(RecordTableEnumerator.b("", StringKey));
                if (this.area.acrv())
                {
                    builder.Append(this.area.acru() + 1);
                }
                else
                {
                    builder.Append('[');
                    builder.Append(this.area.acru() - context.gvd);
                    builder.Append(']');
                }
                builder.Append('C');
                if (this.area.acrt())
                {
                    builder.Append(this.area.acrw() + 1);
                }
                else
                {
                    builder.Append('[');
                    builder.Append(this.area.acrw() - context.gve);
                    builder.Append(']');
                }
                return;
            }
        }

        // A1 form, also used when there is no context. Column letters come before the 1-based row,
        // and '$' marks the absolute parts. For example, acro() 4 writes row 5.
        if (this.area.acrs())
        {
            builder.Append('$');
        }
        builder.Append(DateConverter2.ToLetters(this.area.acrr()));
        if (this.area.acrq())
        {
            builder.Append('$');
        }
        builder.Append(this.area.acro() + 1);
        // The same single-cell rule as R1C1: the second corner is omitted unless acrz() is set.
        if (!this.area.acrz() && this.area.acro() == this.area.acru() && this.area.acrr() == this.area.acrw())
        {
            return;
        }
        builder.Append(':');
        if (this.area.acrt())
        {
            builder.Append('$');
        }
        builder.Append(DateConverter2.ToLetters(this.area.acrw()));
        if (this.area.acrv())
        {
            builder.Append('$');
        }
        builder.Append(this.area.acru() + 1);
    }
}
