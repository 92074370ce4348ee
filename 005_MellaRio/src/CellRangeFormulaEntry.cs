/*
 * Represents a cell-range reference inside a formula expression tree. It holds a CellInfo2 with
 * the range bounds and an optional CellTarget, and answers queries against a ParseContext. Every
 * method first calls GetExternalRange, which reads info.abfq() and discards it in the add-in case.
 * Resolve narrows the range to one cell through Clamp, then ResolveAt, while ShiftTo goes straight
 * to ResolveAt. Compile builds a CellCollection2 operand and stores it back through context.foo.
 * AppendAddress writes the reference as A1-style or R/C-style text.
 */
using System;
using System.Text;

internal class CellRangeFormulaEntry : Expression
{
    /// <summary>
    /// Range description given to the constructor; Owner and Data return this same instance, and
    /// Compile may pass it unchanged to a RangeNode.
    /// </summary>
    private CellInfo2 info;
    /// <summary>
    /// Optional target set through SetTarget; when it is null, Resolve takes its row and column
    /// from context.fof and context.fog instead.
    /// </summary>
    private CellTarget target;

    public CellRangeFormulaEntry(CellInfo2 cellInfo)
    {
        info = cellInfo;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public CellInfo2 Owner()
    {
        return info;
    }

    /// <summary>
    /// True only when a position exists and its ikw differs from context.fou(); with no position
    /// the answer is false.
    /// </summary>
    internal bool IsRowChanged(ParseContext context)
    {
        CellPosition position;

        position = GetExternalRange(context);

        if (position != null)
        {
            return (position.ikw != context.fou());
        }

        return false;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override TokenKind ValueType() //獲取
    {
        return TokenKind.Range;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override object Data()
    {
        return info;
    }

    public override CellValue Evaluate(ParseContext context)
    {
        return CellValue.None;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override byte Sentinel() //獲取
    {
        return 0xFF;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override CellTarget Target() //獲取
    {
        return this.target;
    }

    /// <summary>
    /// Every value is accepted, including null, and the method always reports success.
    /// </summary>
    public override bool SetTarget(CellTarget value)
    {
        target = value;
        return true;
    }

    /// <summary>
    /// The order of checks matters: a multi-entry position fails first, then the no-target case,
    /// then a target whose sdy(context) is false, which returns its own sdv value unchanged.
    /// </summary>
    public override ExpressionNode Resolve(ParseContext context)
    {
        CellPosition position;

        position = GetExternalRange(context);
        // When ikx and iky differ, the position spans several entries of context.foq(), so no
        // single value can be produced and ErrorValue.Empty is returned.
        if ((position != null) && (position.ikx != position.iky))
        {
            return ErrorValue.Empty;
        }

        if (target == null)
        {
            return Clamp(context, position, context.fof, (int)context.fog, true);
        }

        if (!target.sdy(context))
        {
            return target.sdv(context);
        }

        // With no explicit position, a target whose sea().aecu() is a different object from
        // context.fod gets a position built from that object's jxq() index, so the lookup happens
        // there and not in context.fod.
        if ((position == null) && ((object)target.sea().aecu() != (object)context.fod))
        {
            int index;

            index = target.sea().aecu().jxq();
            position = context.foo(index, index);
        }

        ExpressionNode result;
        CellTarget saved;

        result = Clamp(context, position, target.seh(), target.sei(), true);

        // While saved.sdy runs, Target() returns null here, so any Resolve on this entry reached
        // during that call takes the fof/fog path instead of going back through the same target;
        // the target is put back afterwards.
        saved = target;
        target = null;
        saved.sdy(result, context, true);
        target = saved;

        return result;
    }

    /// <summary>
    /// Offsets are added to the range's starting abfr() and abfu() values and passed to ResolveAt
    /// without Clamp or evaluation; for example abfr()=4 with rowOffset=2 asks for row 6.
    /// </summary>
    public override ExpressionNode ShiftTo(int rowOffset, int columnOffset, ParseContext context)
    {
        return ResolveAt(context, GetExternalRange(context), (rowOffset + this.info.abfr()), (columnOffset + this.info.abfu()), false);
    }

    /// <summary>
    /// On each axis, a range one cell wide forces the requested value to that fixed bound;
    /// otherwise the request must lie within the bounds or ErrorValue.rto is returned. Example:
    /// rows 2..5 with a single column 3, request (4, 9), becomes (4, 3); request (7, 3) fails.
    /// </summary>
    private ExpressionNode Clamp(ParseContext context, CellPosition position,
        int row, int column,
        bool evaluate)
    {
        if (this.info.abfr() == this.info.abfx())
        {
            if (this.info.abfu() == this.info.abfz())
            {
                row = this.info.abfr();
                column = this.info.abfu();
            }
            else
            {
                if (this.info.abfu() > column)
                {
                    return ErrorValue.rto;
                }

                if (this.info.abfz() < column)
                {
                    return ErrorValue.rto;
                }

                row = this.info.abfr();
            }
        }
        else
        {
            if (this.info.abfr() > row)
            {
                return ErrorValue.rto;
            }

            if (this.info.abfx() < row)
            {
                return ErrorValue.rto;
            }

            if (this.info.abfu() == this.info.abfz())
            {
                column = this.info.abfu();
            }
            else
            {
                if (this.info.abfu() > column)
                {
                    return ErrorValue.rto;
                }

                if (this.info.abfz() < column)
                {
                    return ErrorValue.rto;
                }
            }
        }

        return ResolveAt(context, position, row, column, evaluate);
    }

    /// <summary>
    /// Chooses among three sources. A position with a different ikw goes through RangeHelpers.ikl,
    /// and there the evaluate flag is ignored. A position with an in-bounds ikx uses that entry of
    /// context.foq(). No position uses context.fod.
    /// </summary>
    private ExpressionNode ResolveAt(ParseContext context, CellPosition position,
        int row, int column,
        bool evaluate)
    {
        CellTarget localCell = null, sheetCell = null;

        if (position != null)
        {
            if (position.ikw != context.fou())
            {
                return ConstantFactory.arhw(RangeHelpers.ikl(context.foq(), (int)position.ikw, (int)position.ikx, row, column), context);
            }

            if (position.ikx < context.foq().Count)
            {
                sheetCell = context.foq().rgi((int)position.ikx).jvi().aeco(row, column);

                if (!evaluate)
                {
                    return ConstantFactory.arhw(sheetCell, context);
                }

                return EvaluateTarget(sheetCell, context);
            }

            // The ikx index is at or past context.foq().Count, so there is no entry to read.
            return ErrorValue.Empty;
        }

        localCell = context.fod.jvi().aeco(row, column);

        if (!evaluate)
        {
            return ConstantFactory.arhw(localCell, context);
        }

        return EvaluateTarget(localCell, context);
    }

    /// <summary>
    /// A null cell yields null, not an error value. ConstantFactory.arhx runs only when sek(),
    /// context.fom and sdy(context) all hold; short-circuiting means sdy is not called unless the
    /// first two are true.
    /// </summary>
    private ExpressionNode EvaluateTarget(CellTarget cell, ParseContext context)
    {
        if (cell != null)
        {
            if (cell.sek() && context.fom && cell.sdy(context))
            {
                ConstantFactory.arhx(cell, context);
            }

            return cell.sdv(context);
        }

        return null;
    }

    /// <summary>
    /// The position is dropped only when ikx and iky are both 0xFFFE and the function kind looked
    /// up by ikw is AddIn; callers then treat the reference as having no position.
    /// </summary>
    private CellPosition GetExternalRange(ParseContext context)
    {
        CellPosition position;

        position = info.abfq();

        if ((position != null)
            && (position.ikx == 0xFFFE)
            && (position.iky == 0xFFFE)
            && (context.foq().rgj().ahir((int)position.ikw).alqd() == FunctionKind.AddIn))
        {
            position = null;
        }

        return position;
    }

    /// <summary>
    /// True only for a position whose ikw matches context.fou() and whose ikx is at or beyond
    /// context.foq().Count, meaning no entry exists at that index; Collapse and Compile turn this
    /// case into ErrorValue.Empty.
    /// </summary>
    internal bool IsInRange(CellPosition position, ParseContext context)
    {
        if (position != null)
        {
            if (position.ikw != context.fou())
            {
                return false;
            }

            return (position.ikx >= context.foq().Count);
        }

        return false;
    }

    public override ExpressionNode Collapse(ParseContext context)
    {
        if (this.IsInRange(this.GetExternalRange(context), context))
        {
            return ErrorValue.Empty;
        }

        return this;
    }

    public override CellCollection2 Compile(ParseContext context, CellValue valueKind)
    {
        CellInfo2 ptr = null;

        ExpressionNode eval = null;
        CellCollection2 operand = null;

        CellPosition SRange = this.GetExternalRange(context);

        if (this.IsInRange(SRange, context))
        {
            return new EmptyResult((ExpressionNode)ErrorValue.Empty);
        }

        // For CellValue.None the range itself becomes the operand.
        if (valueKind == CellValue.None)
        {
            ptr = info;

            // This differs only when GetExternalRange dropped the position; a copy then receives
            // the null position through abfp, so the shared info stays unchanged.
            if ((object)SRange != (object)info.abfq())
            {
                ptr = new CellInfo2(info);
                ptr.abfp(SRange);
            }

            return new RangeNode(ptr);
        }

        // When abga() holds, the start cell at abfr()/abfu() is wrapped as one value. It is read
        // from context.fod, from an entry of context.foq(), or through RangeHelpers.ikl, chosen
        // the same way ResolveAt chooses.
        if (this.info.abga())
        {
            if ((SRange == null) || ((object)SRange == (object)context.fok))
            {
                eval = ConstantFactory.arhw(context.fod.jvi().aeco(this.info.abfr(), this.info.abfu()), context);
            }
            else if (SRange.ikw == context.fou())
            {
                eval = ConstantFactory.arhw(
                    context.foq().rgi((int)SRange.ikx).jvi().aeco(this.info.abfr(), this.info.abfu()),
                    context);
            }
            else
            {
                eval = ConstantFactory.arhw(
                    RangeHelpers.ikl(context.foq(), (int)SRange.ikw, (int)SRange.ikx,
                        this.info.abfr(), this.info.abfu()),
                    context);
            }

            return new EmptyResult(eval, TokenKind.Range);
        }

        // A missing position is replaced by context.fok, so the lookup and store below always use
        // a non-null key.
        if (SRange == null)
        {
            SRange = context.fok;
        }

        // A non-null result stored earlier for this info and position is returned as is, and no
        // new node is built.
        operand = context.foo(info, SRange);

        if (operand != null)
        {
            return operand;
        }

        if ((object)SRange == (object)context.fok)
        {
            operand = CreateNode(context, context.fod.jvi());

            context.foo(info, SRange, operand);

            return operand;
        }

        if (SRange.ikw != context.fou()) // remote ref err
        {
            operand = new ReferenceNode(context, this.info);

            context.foo(info, SRange, (CellCollection2)null); // remote ref err

            return operand;
        }

        RangeCursor sheets = context.foq();

        // One index builds one node. Otherwise there is one node per index from ikx to iky
        // inclusive; for example ikx=1 and iky=3 gives three nodes for entries 1, 2 and 3,
        // combined into an ArrayNode.
        if (SRange.ikx == SRange.iky)
        {
            operand = CreateNode(context, sheets.rgi((int)SRange.ikx).jvi());
        }
        else
        {
            CellCollection2[] nodes = new CellCollection2[SRange.iky - SRange.ikx + 1];

            for (int i = 0; i < nodes.Length; i++)
            {
                nodes[i] = CreateNode(context, sheets.rgi((int)SRange.ikx + i).jvi());
            }

            operand = new ArrayNode(nodes, info.abgb(), info.abfp());
        }

        context.foo(info, SRange, operand);

        return operand;
    }

    /// <summary>
    /// When abgb() is not 1, an OffsetNode covers all four bounds. Otherwise, the row at abfr() is
    /// fetched and, if present, a CellNode spans columns abfu()..abfz(). A missing row gives an
    /// EmptyNode.
    /// </summary>
    private CellCollection2 CreateNode(ParseContext context, AreaSource source)
    {
        AreaCell ap = null;

        if (info.abgb() != 1)
        {
            return new OffsetNode(context, source, info.abfr(), info.abfu(), info.abfx(), info.abfz());
        }

        if (null != (ap = source.aedd(info.abfr())))
        {
            return new CellNode(context, ap, info.abfu(), info.abfz());
        }

        return new EmptyNode((ExpressionNode[])null, false, 0, info.abfp(), 0, 1, TokenKind.Range);
    }

    public override void AppendAddress(StringBuilder builder, ParseContext context)
    {
        // A position prefix is written first, followed by '!'; without a context the formatter
        // overload that takes no context is used.
        if (info.abfq() != null)
        {
            if (context == null)
            {
                NodeFormatter.ikf(info.abfq(), builder);
            }
            else
            {
                NodeFormatter.ikf(context, info.abfq(), builder);
            }

            builder.Append('!');
        }

        if (context != null)
        {
            // Spans starting at column 0 and ending at context.foz(), with matching abfv()/abfw()
            // flags, are written as rows only. Example: abfr()=2 and abfx()=4 give "3:5" in A1
            // style. In R style, relative with context.fof=5, abfr() gives "R[-3]".
            if ((info.abfu() == 0) && (info.abfv() == info.abfw()) && (info.abfz() == context.foz()))
            {
                if (context.foc)
                {
                    if (info.abft())
                    {
                        builder.Append('$');
                    }

                    builder.Append(info.abfr() + 1);
                    builder.Append(':');

                    if (info.abfy())
                    {
                        builder.Append('$');
                    }

                    builder.Append(info.abfx() + 1);
                }
                else
                {
                    builder.Append('R');

                    if (info.abft())
                    {
                        builder.Append(info.abfr() + 1);
                    }
                    else
                    {
                        builder.Append('[');
                        builder.Append(info.abfr() - context.fof);
                        builder.Append(']');
                    }

                    builder.Append(":");

                    if (info.abfy())
                    {
                        builder.Append(info.abfx() + 1);
                    }
                    else
                    {
                        builder.Append('[');
                        builder.Append(info.abfx() - context.fof);
                        builder.Append(']');
                    }
                }

                return;
            }

            // Spans starting at row 0 and ending at context.foy(), with matching abft()/abfy()
            // flags, are written as columns only, using ColumnNames.askp for the column text.
            if ((info.abfr() == 0) && (info.abft() == info.abfy()) && (info.abfx() == context.foy()))
            {
                if (context.foc)
                {
                    if (info.abfv())
                    {
                        builder.Append('$');
                    }

                    builder.Append(ColumnNames.askp(info.abfu()));
                    builder.Append(':');

                    if (info.abfw())
                    {
                        builder.Append('$');
                    }

                    builder.Append(ColumnNames.askp(info.abfz()));
                }
                else
                {
                    builder.Append('C');

                    if (info.abfv())
                    {
                        builder.Append(info.abfu() + 1);
                    }
                    else
                    {
                        builder.Append('[');
                        builder.Append(info.abfu() - context.fog);
                        builder.Append(']');
                    }

                    builder.Append(":");

                    if (info.abfw())
                    {
                        builder.Append(info.abfz() + 1);
                    }
                    else
                    {
                        builder.Append('[');
                        builder.Append(info.abfz() - context.fog);
                        builder.Append(']');
                    }
                }

                return;
            }

            if (!context.foc)
            {
                builder.Append('R');

                if (info.abft())
                {
                    builder.Append(info.abfr() + 1);
                }
                else
                {
                    builder.Append('[');
                    builder.Append(info.abfr() - context.fof);
                    builder.Append(']');
                }

                builder.Append('C');

                if (info.abfv())
                {
                    builder.Append(info.abfu() + 1);
                }
                else
                {
                    builder.Append('[');
                    builder.Append(info.abfu() - context.fog);
                    builder.Append(']');
                }

                // A single cell stops after its first R/C part unless abgc() is set, which forces
                // the ":" second part.
                if (!info.abgc() && (info.abfr() == info.abfx()) && (info.abfu() == info.abfz()))
                {
                    return;
                }

                builder.Append(":");

                if (info.abfy())
                {
                    builder.Append(info.abfx() + 1);
                }
                else
                {
                    builder.Append('[');
                    builder.Append(info.abfx() - context.fof);
                    builder.Append(']');
                }

                builder.Append('C');

                if (info.abfw())
                {
                    builder.Append(info.abfz() + 1);
                }
                else
                {
                    builder.Append('[');
                    builder.Append(info.abfz() - context.fog);
                    builder.Append(']');
                }

                return;
            }
        }

        // Reached for A1 style and also whenever context is null. In that case the whole-row and
        // whole-column shortcuts are skipped, so the full start and end cells are written.
        if (info.abfv())
        {
            builder.Append('$');
        }

        builder.Append(ColumnNames.askp(info.abfu()));

        if (info.abft())
        {
            builder.Append('$');
        }

        builder.Append(info.abfr() + 1);

        if (!info.abgc() && (info.abfr() == info.abfx()) && (info.abfu() == info.abfz()))
        {
            return;
        }

        builder.Append(':');

        if (info.abfw())
        {
            builder.Append('$');
        }

        builder.Append(ColumnNames.askp(info.abfz()));

        if (info.abfy())
        {
            builder.Append('$');
        }

        builder.Append(info.abfx() + 1);
    }
}
