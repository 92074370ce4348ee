/*
 * Represents a cell-range reference inside a parsed formula: it evaluates the range to one cell
 * value, builds expression nodes for the area, and writes the reference back as text in A1 or R1C1
 * style. Every path starts from ResolvePosition, which yields either null, meaning the current
 * grid context.gwc, or a CellPosition whose jvd is compared with context.gws() to choose between a
 * sheet in the session and a foreign sheet read through RangeFactory2.jus. Evaluate and
 * ShiftedReference both end in ReadCell, while CreateTokenFor caches the nodes it builds through
 * context.gwn. The handler set by SetHandler changes which row and column Evaluate uses.
 */
using System;
using System.Text;

internal class ReferenceToken : ParsedToken
{
    /// <summary>
    /// The referenced area, returned as is by Area and Value; CreateTokenFor copies it only when
    /// the resolved position differs from the stored one.
    /// </summary>
    private CellRange2 range;
    /// <summary>
    /// Cell set through SetHandler; when non-null, Evaluate takes the row and column from tqg and
    /// tqh instead of context.gwe and gwf.
    /// </summary>
    private Cell handler;

    public ReferenceToken(CellRange2 range)
    {
        this.range = range;
    }

    public CellRange2 Area
    {
        get { return range; }
    }

    /// <summary>
    /// True only when the resolved position names a sheet other than context.gws(); a null
    /// position, the current grid, counts as local.
    /// </summary>
    internal bool IsForeignSheet(Context context)
    {
        CellPosition position = ResolvePosition(context);
        if (position != null)
        {
            return position.jvd != context.gws();
        }
        return false;
    }

    public override ValueKind3 Category
    {
        get { return ValueKind3.Reference; }
    }

    public override object Value
    {
        get { return range; }
    }

    /// <summary>
    /// Returns the default flag for every reference token.
    /// </summary>
    public override CellFlag ResolveToken(Context context)
    {
        return default(CellFlag);
    }

    public override byte InvalidIndex
    {
        get { return 255; }
    }

    public override Cell Handler
    {
        get { return handler; }
    }

    /// <summary>
    /// Replaces any earlier handler, null included, and always reports success.
    /// </summary>
    public override bool SetHandler(Cell cell)
    {
        handler = cell;
        return true;
    }

    public override Operand Evaluate(Context context)
    {
        CellPosition position = ResolvePosition(context);
        // A position spanning several sheets (jve differs from jvf) is rejected with tfl before
        // any handler logic runs.
        if (position != null && position.jve != position.jvf)
        {
            return ErrorCodeToken.tfl;
        }
        // Without a handler, the context's current row and column pick the cell when the range is
        // more than one row or column wide.
        if (handler == null)
        {
            return Resolve(context, position, context.gwe, (int)context.gwf, true);
        }
        // When tpx(context) is false, the handler's own value from tpu is returned and the range
        // is not read.
        if (!handler.tpx(context))
        {
            return handler.tpu(context);
        }
        // With no explicit sheet and a handler whose afpe() owner is not context.gwc, the position
        // is rebuilt from that owner's sheet index so the read targets the handler's sheet.
        if (position == null && !object.ReferenceEquals(handler.tpz().afpe(), context.gwc))
        {
            int sheetIndex = handler.tpz().afpe().lij();
            position = context.gwn(sheetIndex, sheetIndex);
        }
        Operand result = Resolve(context, position, handler.tqg(), handler.tqh(), true);
        // handler reads null while current.tpx(result, ...) runs, so any Evaluate on this token
        // reached from inside that call takes the handler-null path; it is restored afterwards.
        Cell current = handler;
        handler = null;
        current.tpx(result, context, true);
        handler = current;
        return result;
    }

    public override Operand ShiftedReference(int rowOffset, int columnOffset, Context context)
    {
        // Reads the cell offset from the range's acsv, acsy corner, e.g. offsets 2 and 1 on a
        // corner at 5,3 read 7,4; the offsets are not checked against the range, and the plain
        // asvm path is used.
        return ReadCell(context, ResolvePosition(context), rowOffset + range.acsv(), columnOffset + range.acsy(), false);
    }

    /// <summary>
    /// Picks one cell from the range: a single cell ignores row and column; a one-row range keeps
    /// its row and needs column within acsy..actd; a taller range needs row within acsv..actb and,
    /// unless one column wide, column within acsy..actd. Any miss returns tfm. Example: rows 2..9
    /// in column 4 with row 5 reads 5,4, while row 12 gives tfm.
    /// </summary>
    private Operand Resolve(Context context, CellPosition position, int row, int column, bool useHandler)
    {
        if (range.acsv() == range.actb())
        {
            if (range.acsy() == range.actd())
            {
                row = range.acsv();
                column = range.acsy();
            }
            else
            {
                if (range.acsy() > column || range.actd() < column)
                {
                    return ErrorCodeToken.tfm;
                }
                row = range.acsv();
            }
        }
        else
        {
            if (range.acsv() > row || range.actb() < row)
            {
                return ErrorCodeToken.tfm;
            }
            if (range.acsy() == range.actd())
            {
                column = range.acsy();
            }
            else if (range.acsy() > column || range.actd() < column)
            {
                return ErrorCodeToken.tfm;
            }
        }
        return ReadCell(context, position, row, column, useHandler);
    }

    /// <summary>
    /// Chooses the grid: a null position reads context.gwc, a foreign jvd goes through
    /// RangeFactory2.jus, a local index below the session Count reads that sheet, and an index at
    /// or past Count gives tfl.
    /// </summary>
    private Operand ReadCell(Context context, CellPosition position, int row, int column, bool useHandler)
    {
        Cell cell;
        if (position == null)
        {
            cell = context.gwc.lgb().afoy(row, column);
        }
        else if (position.jvd != context.gws())
        {
            // Foreign reads take the asvm path whatever useHandler says.
            return ArrayComparer.asvm(RangeFactory2.jus(context.gwp(), (int)position.jvd, (int)position.jve, row, column), context);
        }
        else if (position.jve < context.gwp().Count)
        {
            cell = context.gwp().ssg((int)position.jve).lgb().afoy(row, column);
        }
        else
        {
            return ErrorCodeToken.tfl;
        }
        // With useHandler the value comes from ReadValue, which returns null for a missing cell;
        // otherwise asvm receives the cell as found.
        if (useHandler)
        {
            return ReadValue(cell, context);
        }
        return ArrayComparer.asvm(cell, context);
    }

    /// <summary>
    /// When tqj holds, context.gwl is set and tpx(context) is true, asvn runs on the cell before
    /// tpu takes its value.
    /// </summary>
    private Operand ReadValue(Cell cell, Context context)
    {
        if (cell == null)
        {
            return null;
        }
        if (cell.tqj() && context.gwl && cell.tpx(context))
        {
            ArrayComparer.asvn(cell, context);
        }
        return cell.tpu(context);
    }

    /// <summary>
    /// Starts from the range's own position; when both jve and jvf equal 65534 and the sheet kind
    /// at jvd is AddIn, the position becomes null so reads go to the current grid.
    /// </summary>
    private CellPosition ResolvePosition(Context context)
    {
        CellPosition position = range.acsu();
        if (position != null
            && position.jve == 65534
            && position.jvf == 65534
            && context.gwp().ssh().aivh((int)position.jvd).andn() == CellKind2.AddIn)
        {
            position = null;
        }
        return position;
    }

    /// <summary>
    /// Returns true only for a non-null position on the local sheet whose index jve is at or past
    /// the session Count; null and foreign positions give false.
    /// </summary>
    internal bool IsCellValid(CellPosition position, Context context)
    {
        if (position == null)
        {
            return false;
        }
        if (position.jvd != context.gws())
        {
            return false;
        }
        return position.jve >= context.gwp().Count;
    }

    /// <summary>
    /// Replaces this token with tfl when IsCellValid flags its position, otherwise keeps it.
    /// </summary>
    public override Operand Normalize(Context context)
    {
        if (IsCellValid(ResolvePosition(context), context))
        {
            return ErrorCodeToken.tfl;
        }
        return this;
    }

    public override FormulaExpression CreateTokenFor(Context context, CellFlag flag)
    {
        CellPosition position = ResolvePosition(context);
        if (IsCellValid(position, context))
        {
            return new ErrorResult((Operand)ErrorCodeToken.tfl);
        }
        // With the default flag the area is wrapped in ErrorPart; when ResolvePosition changed the
        // position, a copy of the range receives it through acst so the shared range stays
        // untouched.
        if (flag == default(CellFlag))
        {
            CellRange2 area = range;
            if (!object.ReferenceEquals(position, range.acsu()))
            {
                area = new CellRange2(range);
                area.acst(position);
            }
            return new ErrorPart(area);
        }
        // When acte() holds, one value is read at the acsv, acsy corner, choosing the sheet as
        // ReadCell does, except that context.gwj also counts as the current grid and no index
        // bound is checked.
        if (range.acte())
        {
            Operand value;
            if (position == null || object.ReferenceEquals(position, context.gwj))
            {
                value = ArrayComparer.asvm(context.gwc.lgb().afoy(range.acsv(), range.acsy()), context);
            }
            else if (position.jvd != context.gws())
            {
                value = ArrayComparer.asvm(RangeFactory2.jus(context.gwp(), (int)position.jvd, (int)position.jve, range.acsv(), range.acsy()), context);
            }
            else
            {
                value = ArrayComparer.asvm(context.gwp().ssg((int)position.jve).lgb().afoy(range.acsv(), range.acsy()), context);
            }
            return new ErrorResult(value, ValueKind3.Reference);
        }
        // From here a null position is treated as context.gwj, and built nodes are stored per
        // range and position through context.gwn.
        if (position == null)
        {
            position = context.gwj;
        }
        FormulaExpression expression = context.gwn(range, position);
        if (expression != null)
        {
            return expression;
        }
        if (object.ReferenceEquals(position, context.gwj))
        {
            expression = BuildExpression(context, context.gwc.lgb());
            context.gwn(range, position, expression);
            return expression;
        }
        // For a foreign sheet a new ReferencePart is returned, while null, not the node, is stored
        // under the key.
        if (position.jvd != context.gws())
        {
            expression = new ReferencePart(context, range);
            context.gwn(range, position, (FormulaExpression)null);
            return expression;
        }
        Session session = context.gwp();
        if (position.jve == position.jvf)
        {
            expression = BuildExpression(context, session.ssg((int)position.jve).lgb());
        }
        else
        {
            // A multi-sheet position builds one node per sheet from jve through jvf inclusive,
            // e.g. jve 2 and jvf 4 give three parts joined in an ArrayPart.
            FormulaExpression[] parts = new FormulaExpression[position.jvf - position.jve + 1];
            for (int i = 0; i < parts.Length; i++)
            {
                parts[i] = BuildExpression(context, session.ssg(position.jve + i).lgb());
            }
            expression = new ArrayPart(parts, range.actf(), range.acst());
        }
        context.gwn(range, position, expression);
        return expression;
    }

    private FormulaExpression BuildExpression(Context context, CellWriter writer)
    {
        // When actf() is not 1 an AreaPart covers acsv..actb by acsy..actd; otherwise row acsv is
        // fetched from writer.afpn and spanned from acsy to actd, or a NullPart stands in when
        // afpn returns null.
        if (range.actf() != 1)
        {
            return new AreaPart(context, writer, range.acsv(), range.acsy(), range.actb(), range.actd());
        }
        SheetRef sheetRef = writer.afpn(range.acsv());
        if (sheetRef == null)
        {
            return new NullPart((Operand[])null, false, 0, range.acst(), 0, 1, ValueKind3.Reference);
        }
        return new SpanPart(context, sheetRef, range.acsy(), range.actd());
    }

    public override void AppendTo(StringBuilder builder, Context context)
    {
        // key goes with an empty string to RecordTableEnumerator.b, whose text is appended between
        // the two ends of each R1C1 form below.
        int key = 13;
        // A sheet prefix and '!' are written only when the range has a position; a null context
        // uses the overload without context.
        if (range.acsu() != null)
        {
            if (context == null)
            {
                TokenWriter.jum(range.acsu(), builder);
            }
            else
            {
                TokenWriter.jum(context, range.acsu(), builder);
            }
            builder.Append('!');
        }

        // A range starting at column 0 and ending at column context.gwx(), with acsz equal to
        // acta, is written as whole rows; in A1 style absolute rows 0..2 print $1:$3.
        if (context != null
            && range.acsy() == 0
            && range.acsz() == range.acta()
            && range.actd() == context.gwx())
        {
            // Whole rows
            if (context.gwb)
            {
                if (range.acsx())
                {
                    builder.Append('$');
                }
                builder.Append(range.acsv() + 1);
                builder.Append(':');
                if (range.actc())
                {
                    builder.Append('$');
                }
                builder.Append(range.actb() + 1);
                return;
            }
            // In R1C1 style absolute rows print 1-based, relative rows as a bracketed offset from
            // context.gwe, e.g. row 7 with gwe 4 gives R[3].
            builder.Append('R');
            if (range.acsx())
            {
                builder.Append(range.acsv() + 1);
            }
            else
            {
                builder.Append('[');
                builder.Append(range.acsv() - context.gwe);
                builder.Append(']');
            }
            builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            if (range.actc())
            {
                builder.Append(range.actb() + 1);
            }
            else
            {
                builder.Append('[');
                builder.Append(range.actb() - context.gwe);
                builder.Append(']');
            }
            return;
        }

        // A range starting at row 0 and ending at row context.gww(), with acsx equal to actc, is
        // written as whole columns, letters from atyj in A1 style or offsets from context.gwf in
        // R1C1 style.
        if (context != null
            && range.acsv() == 0
            && range.acsx() == range.actc()
            && range.actb() == context.gww())
        {
            // Whole columns
            if (context.gwb)
            {
                if (range.acsz())
                {
                    builder.Append('$');
                }
                builder.Append(AddressFormatter.atyj(range.acsy()));
                builder.Append(':');
                if (range.acta())
                {
                    builder.Append('$');
                }
                builder.Append(AddressFormatter.atyj(range.actd()));
                return;
            }
            builder.Append('C');
            if (range.acsz())
            {
                builder.Append(range.acsy() + 1);
            }
            else
            {
                builder.Append('[');
                builder.Append(range.acsy() - context.gwf);
                builder.Append(']');
            }
            builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            if (range.acta())
            {
                builder.Append(range.actd() + 1);
            }
            else
            {
                builder.Append('[');
                builder.Append(range.actd() - context.gwf);
                builder.Append(']');
            }
            return;
        }

        // A1 form, also used when context is null; the second end is left out for a single cell
        // unless actg() holds.
        if (context == null || context.gwb)
        {
            if (range.acsz())
            {
                builder.Append('$');
            }
            builder.Append(AddressFormatter.atyj(range.acsy()));
            if (range.acsx())
            {
                builder.Append('$');
            }
            builder.Append(range.acsv() + 1);
            if (!range.actg() && range.acsv() == range.actb() && range.acsy() == range.actd())
            {
                return;
            }
            builder.Append(':');
            if (range.acta())
            {
                builder.Append('$');
            }
            builder.Append(AddressFormatter.atyj(range.actd()));
            if (range.actc())
            {
                builder.Append('$');
            }
            builder.Append(range.actb() + 1);
            return;
        }

        // R1C1 form of a general area, with the same single-cell shortcut and offsets taken from
        // context.gwe and gwf.
        builder.Append('R');
        if (range.acsx())
        {
            builder.Append(range.acsv() + 1);
        }
        else
        {
            builder.Append('[');
            builder.Append(range.acsv() - context.gwe);
            builder.Append(']');
        }
        builder.Append('C');
        if (range.acsz())
        {
            builder.Append(range.acsy() + 1);
        }
        else
        {
            builder.Append('[');
            builder.Append(range.acsy() - context.gwf);
            builder.Append(']');
        }
        if (!range.actg() && range.acsv() == range.actb() && range.acsy() == range.actd())
        {
            return;
        }
        builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        if (range.actc())
        {
            builder.Append(range.actb() + 1);
        }
        else
        {
            builder.Append('[');
            builder.Append(range.actb() - context.gwe);
            builder.Append(']');
        }
        builder.Append('C');
        if (range.acta())
        {
            builder.Append(range.actd() + 1);
        }
        else
        {
            builder.Append('[');
            builder.Append(range.actd() - context.gwf);
            builder.Append(']');
        }
    }
}
