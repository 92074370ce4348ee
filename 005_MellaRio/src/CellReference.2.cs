/*
 * Represents a cell or area reference inside a formula and turns it into values, expression nodes
 * or formula text. ResolveSheetRange chooses which sheet or sheets the reference reads from.
 * Evaluate picks one cell by intersection through ResolveCell and then reads it through ReadCell.
 * Materialize builds expression nodes and caches them through context.fok. AppendTo writes the
 * reference in A1 or R1C1 form, chosen by context.fny. The target field holds an optional
 * PageLayout that Evaluate uses as the position to evaluate from and hands the result back to.
 */
using System.Text;

internal class CellReference : FormulaToken2
{
    private CellArea location;
    /// <summary>
    /// Set only through SetTarget, and briefly cleared inside Evaluate while the result is handed
    /// back.
    /// </summary>
    private PageLayout target;

    public CellReference(CellArea area)
    {
        location = area;
    }

    public CellArea Location
    {
        get { return location; }
    }

    internal bool IsDifferentSheet(EvalContext context)
    {
        SheetRange range = ResolveSheetRange(context);
        if (range != null)
            return range.ikp != context.fop();
        return false;
    }

    public override NodeKind ValueType
    {
        get { return NodeKind.Reference; }
    }

    public override object Value
    {
        get { return location; }
    }

    public override ResolveMode ResolveValue(EvalContext context)
    {
        return ResolveMode.Reference;
    }

    public override byte DefaultRank
    {
        get { return 255; }
    }

    public override PageLayout Target
    {
        get { return target; }
    }

    public override bool SetTarget(PageLayout layout)
    {
        target = layout;
        return true;
    }

    public override Operand Evaluate(EvalContext context)
    {
        SheetRange range = ResolveSheetRange(context);
        if (range != null && range.ikq != range.ikr)
            return ElementConstants.rtg;

        // With no target, the caller's position (context.fob, context.foc) is the row and column
        // used for intersection.
        if (target == null)
            return ResolveCell(context, range, context.fob, (int)context.foc, true);

        // If target.sdr(context) is false, the target's own value is returned and the reference is
        // not read.
        if (!target.sdr(context))
            return target.sdo(context);

        // A reference with no sheet range, evaluated for a target whose sheet is not context.fnz,
        // is bound to the target's sheet index so that it reads that sheet and not the current
        // one.
        if (range == null && (object)target.sdt().aecl() != (object)context.fnz)
        {
            int sheetIndex = target.sdt().aecl().jxi();
            range = context.fok(sheetIndex, sheetIndex);
        }

        Operand value = ResolveCell(context, range, target.sea(), target.seb(), true);
        // target is set to null while the value is handed back, so any re-entrant Evaluate on this
        // token during sdr takes the no-target path; it is restored afterwards.
        PageLayout layout = target;
        target = null;
        layout.sdr(value, context, true);
        target = layout;
        return value;
    }

    public override Operand Shift(int rowOffset, int columnOffset, EvalContext context)
    {
        return ReadCell(context, ResolveSheetRange(context), rowOffset + location.abfk(), columnOffset + location.abfn(), false);
    }

    private Operand ResolveCell(EvalContext context, SheetRange range, int row, int column, bool fromTarget)
    {
        if (location.abfk() == location.abfq())
        {
            // A single cell always wins, whatever the position passed in.
            if (location.abfn() == location.abfs())
            {
                row = location.abfk();
                column = location.abfn();
            }
            else
            {
                // A single-row area keeps its own row, but the column must lie inside abfn..abfs.
                if (location.abfn() > column || location.abfs() < column)
                    return ElementConstants.rth;
                row = location.abfk();
            }
        }
        else
        {
            if (location.abfk() > row || location.abfq() < row)
                return ElementConstants.rth;
            if (location.abfn() == location.abfs())
                column = location.abfn();
            else if (location.abfn() > column || location.abfs() < column)
                return ElementConstants.rth;
        }
        return ReadCell(context, range, row, column, fromTarget);
    }

    private Operand ReadCell(EvalContext context, SheetRange range, int row, int column, bool fromTarget)
    {
        PageLayout cell;
        if (range == null)
        {
            cell = context.fnz.jva().aecf(row, column);
        }
        else
        {
            if (range.ikp != context.fop())
                return EvalUtil.arhm(RangeHelper.ike(context.fom(), (int)range.ikp, (int)range.ikq, row, column), context);
            // A sheet index past the end of the collection gives rtg instead of an indexing
            // failure.
            if (range.ikq >= context.fom().Count)
                return ElementConstants.rtg;
            cell = context.fom().rga((int)range.ikq).jva().aecf(row, column);
        }

        // Callers outside the target path get the raw cell through arhm. The target path goes
        // through GetLayoutValue.
        if (!fromTarget)
            return EvalUtil.arhm(cell, context);
        return GetLayoutValue(cell, context);
    }

    private Operand GetLayoutValue(PageLayout cell, EvalContext context)
    {
        if (cell == null)
            return null;
        if (cell.sed() && context.foi && cell.sdr(context))
            EvalUtil.arhn(cell, context);
        return cell.sdo(context);
    }

    private SheetRange ResolveSheetRange(EvalContext context)
    {
        SheetRange range = location.abfj();
        if (range != null && range.ikq == 65534 && range.ikr == 65534
            && context.fom().rgc().ahii((int)range.ikp).alpu() == CellKind.Internal)
        {
            range = null;
        }
        return range;
    }

    internal bool IsInRange(SheetRange range, EvalContext context)
    {
        if (range == null || range.ikp != context.fop())
            return false;
        return range.ikq >= context.fom().Count;
    }

    public override Operand Normalize(EvalContext context)
    {
        if (IsInRange(ResolveSheetRange(context), context))
            return ElementConstants.rtg;
        return this;
    }

    public override Expression Materialize(EvalContext context, ResolveMode mode)
    {
        SheetRange range = ResolveSheetRange(context);
        if (IsInRange(range, context))
            return new ElementWrapper((Operand)ElementConstants.rtg);

        if (mode == ResolveMode.Reference)
        {
            CellArea area = location;
            // When ResolveSheetRange dropped the range, a copy of the area gets the new range, so
            // the shared location is never changed.
            if ((object)range != (object)location.abfj())
            {
                area = new CellArea(location);
                area.abfi(range);
            }
            return new ReferenceNode(area);
        }

        // When abft() is true, the top-left cell value is read at once and wrapped, tagged as a
        // reference, instead of building a node.
        if (location.abft())
        {
            Operand value;
            if (range == null || (object)range == (object)context.fog)
                value = EvalUtil.arhm(context.fnz.jva().aecf(location.abfk(), location.abfn()), context);
            else if (range.ikp != context.fop())
                value = EvalUtil.arhm(RangeHelper.ike(context.fom(), (int)range.ikp, (int)range.ikq, location.abfk(), location.abfn()), context);
            else
                value = EvalUtil.arhm(context.fom().rga((int)range.ikq).jva().aecf(location.abfk(), location.abfn()), context);
            return new ElementWrapper(value, NodeKind.Reference);
        }

        // context.fog is used as the key for the current sheet, so both the cache and the branch
        // below have a non-null range.
        if (range == null)
            range = context.fog;

        Expression node = context.fok(location, range);
        if (node != null)
            return node;

        if ((object)range == (object)context.fog)
        {
            node = BuildNode(context, context.fnz.jva());
        }
        else if (range.ikp != context.fop())
        {
            // A reference with a different ikp gets a DeferredNode; null is stored in the cache
            // for it, so the lookup above misses the next time and builds a fresh DeferredNode.
            node = new DeferredNode(context, location);
            context.fok(location, range, null);
            return node;
        }
        else
        {
            SheetCollection sheets = context.fom();
            if (range.ikq == range.ikr)
            {
                node = BuildNode(context, sheets.rga((int)range.ikq).jva());
            }
            else
            {
                // One node per sheet from ikq to ikr inclusive. For sheets 2..4 the array holds 3
                // nodes.
                Expression[] nodes = new Expression[range.ikr - range.ikq + 1];
                for (int i = 0; i < nodes.Length; i++)
                    nodes[i] = BuildNode(context, sheets.rga(range.ikq + i).jva());
                node = new ArrayNode(nodes, location.abfu(), location.abfi());
            }
        }

        // Caches the built node under the location and range, so later Materialize calls return it
        // from the lookup above.
        context.fok(location, range, node);
        return node;
    }

    private Expression BuildNode(EvalContext context, RangeResolver resolver)
    {
        if (location.abfu() != 1)
            return new RangeNode(context, resolver, location.abfk(), location.abfn(), location.abfq(), location.abfs());

        RangeSource source = resolver.aecu(location.abfk());
        if (source == null)
            return new ErrorNode((Operand[])null, false, 0, location.abfi(), 0, 1, NodeKind.Reference);
        return new CellNode(context, source, location.abfn(), location.abfs());
    }

    public override void AppendTo(StringBuilder builder, EvalContext context)
    {
        int key = 9;

        // The sheet prefix and '!' are written only when the location carries a sheet range; a
        // null context uses the formatter overload without context.
        if (location.abfj() != null)
        {
            if (context == null)
                FormulaFormatter.ijy(location.abfj(), builder);
            else
                FormulaFormatter.ijy(context, location.abfj(), builder);
            builder.Append('!');
        }

        if (context != null)
        {
            // A row-only form is used when the area starts at column 0, ends at context.fov(), and
            // both column absolute flags agree. In A1 style it prints abfk+1 and abfq+1, each with
            // '$' when absolute.
            if (location.abfn() == 0 && location.abfo() == location.abfp() && location.abfs() == context.fov())
            {
                if (context.fny)
                {
                    if (location.abfm())
                        builder.Append('$');
                    builder.Append(location.abfk() + 1);
                    builder.Append(':');
                    if (location.abfr())
                        builder.Append('$');
                    builder.Append(location.abfq() + 1);
                }
                else
                {
                    builder.Append('R');
                    if (location.abfm())
                    {
                        builder.Append(location.abfk() + 1);
                    }
                    else
                    {
                        builder.Append('[');
                        // A relative row is printed as the offset from context.fob. For abfk 4 and
                        // fob 2 this gives "R[2]".
                        builder.Append(location.abfk() - context.fob);
                        builder.Append(']');
                    }
                    builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                    if (location.abfr())
                    {
                        builder.Append(location.abfq() + 1);
                    }
                    else
                    {
                        builder.Append('[');
                        builder.Append(location.abfq() - context.fob);
                        builder.Append(']');
                    }
                }
                return;
            }

            // The column-only form mirrors the row-only one. It needs row 0 through context.fou(),
            // and prints column names from ColumnNames.askf or offsets from context.foc.
            if (location.abfk() == 0 && location.abfm() == location.abfr() && location.abfq() == context.fou())
            {
                if (context.fny)
                {
                    if (location.abfo())
                        builder.Append('$');
                    builder.Append(ColumnNames.askf(location.abfn()));
                    builder.Append(':');
                    if (location.abfp())
                        builder.Append('$');
                    builder.Append(ColumnNames.askf(location.abfs()));
                }
                else
                {
                    builder.Append('C');
                    if (location.abfo())
                    {
                        builder.Append(location.abfn() + 1);
                    }
                    else
                    {
                        builder.Append('[');
                        builder.Append(location.abfn() - context.foc);
                        builder.Append(']');
                    }
                    builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                    if (location.abfp())
                    {
                        builder.Append(location.abfs() + 1);
                    }
                    else
                    {
                        builder.Append('[');
                        builder.Append(location.abfs() - context.foc);
                        builder.Append(']');
                    }
                }
                return;
            }

            // The general R1C1 form, used when context.fny is false, prints the first corner and,
            // unless it is a lone cell, the separator and the second corner.
            if (!context.fny)
            {
                builder.Append('R');
                if (location.abfm())
                {
                    builder.Append(location.abfk() + 1);
                }
                else
                {
                    builder.Append('[');
                    builder.Append(location.abfk() - context.fob);
                    builder.Append(']');
                }
                builder.Append('C');
                if (location.abfo())
                {
                    builder.Append(location.abfn() + 1);
                }
                else
                {
                    builder.Append('[');
                    builder.Append(location.abfn() - context.foc);
                    builder.Append(']');
                }

                // A single cell prints only one corner unless abfv() is set.
                if (!location.abfv() && location.abfk() == location.abfq() && location.abfn() == location.abfs())
                    return;

                builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                if (location.abfr())
                {
                    builder.Append(location.abfq() + 1);
                }
                else
                {
                    builder.Append('[');
                    builder.Append(location.abfq() - context.fob);
                    builder.Append(']');
                }
                builder.Append('C');
                if (location.abfp())
                {
                    builder.Append(location.abfs() + 1);
                }
                else
                {
                    builder.Append('[');
                    builder.Append(location.abfs() - context.foc);
                    builder.Append(']');
                }
                return;
            }
        }

        // The A1 form is also used whenever context is null, because every R1C1 and row-only or
        // column-only branch above needs a context.
        if (location.abfo())
            builder.Append('$');
        builder.Append(ColumnNames.askf(location.abfn()));
        if (location.abfm())
            builder.Append('$');
        builder.Append(location.abfk() + 1);

        if (!location.abfv() && location.abfk() == location.abfq() && location.abfn() == location.abfs())
            return;

        builder.Append(':');
        if (location.abfp())
            builder.Append('$');
        builder.Append(ColumnNames.askf(location.abfs()));
        if (location.abfr())
            builder.Append('$');
        builder.Append(location.abfq() + 1);
    }
}
