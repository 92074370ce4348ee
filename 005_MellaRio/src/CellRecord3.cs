/*
 * Holds one cell's record: its row, column, owning sheet, a payload and a lazily built list of
 * dependent cells, and turns the cell's stored formula bytes into a result. ReadRecord comes
 * first: it splits a raw record into a cached value and the formula bytes after offset 20, and
 * wraps both in the CellData payload that WriteCell and BuildCellBlock later parse. WriteFormatted
 * builds a FormulaContext and calls WriteCell, which either stores a single parsed cell or finds a
 * source cell whose format bounds define a block. BuildCellBlock evaluates that source once and
 * spreads the result over the block's cells. Parsed cells and blocks are cached in the context by
 * key, so other cells pointing at the same source reuse them.
 */
using System;
using System.Collections;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class CellRecord3
{
    private int row;
    private short column;
    private Worksheet2 workbook;
    internal object Payload;
    /// <summary>
    /// Stays null until the first successful AddDependent, so readers must allow for null;
    /// GetEnumerator2 returns null in that case.
    /// </summary>
    internal ArrayList dependents;

    public IEnumerator GetEnumerator2()
    {
        if (dependents == null)
            return null;
        return dependents.GetEnumerator();
    }

    /// <summary>
    /// Ignores null, this cell itself and duplicates, and adds nothing when the workbook-level
    /// check fails; the list is created only when an add gets past these checks.
    /// </summary>
    internal void AddDependent(CellRecord3 cell)
    {
        if (cell == null)
            return;
        if (!workbook.afpy().srs().aems().yun())
            return;
        if (cell == this)
            return;
        if (dependents == null)
            dependents = new ArrayList();
        if (dependents.Contains(cell))
            return;
        dependents.Add(cell);
    }

    internal void RemoveDependent(CellRecord3 cell)
    {
        if (dependents != null)
        {
            dependents.Remove(cell);
        }
    }

    internal void ClearDependents()
    {
        if (dependents != null)
        {
            dependents.Clear();
        }
    }

    internal ArrayList GetRangeDependents
    {
        // Recomputed on every read from this cell's row and column; nothing is cached here.
        get { return workbook.afpy().srs().aemb.wrx(workbook.afor(), row, (int)column); }
    }

    internal Worksheet2 Sheet
    {
        get { return workbook; }
    }

    public Workbook4 Book
    {
        get { return workbook.afor(); }
    }

    internal void WriteFormatted(bool ignoreCircular, CellFormat6 format, bool reuseResults)
    {
        FormulaContext context = new FormulaContext(workbook.afor());
        context.gwa = reuseResults;
        context.gwc(format);
        context.gvz = ignoreCircular;
        // Resets the state to 0 before evaluating, so a state left by an earlier run does not
        // block this one.
        tpk((byte)0);
        WriteCell(context);
    }

    internal void WriteCell(FormulaContext context)
    {
        // Cells with a formula record are handled wholly by BuildCellBlock with per-cell
        // evaluation on; the block it returns is not used here.
        if (HasFormulaRecord())
        {
            BuildCellBlock(context, true);
            return;
        }

        tqr(context);
        RangeAccessor accessor = new RangeAccessor(context);
        byte[] data = ((CellData)Payload).aezj;
        // First attempt: parse the whole formula as a single cell; on success it is stored
        // directly and no source lookup happens.
        Cell cell = accessor.tfk(data, 0, -1, true);
        if (cell != null)
        {
            tpk(cell, context, false);
            return;
        }

        Cursor cursor = accessor.tfk();
        cursor.__n5feceb66ffc86f38d952786c(data, 0, -1);
        // Second attempt: the formula must start with a token of value 1, followed by an area
        // reference that uses up the rest; any other shape stores state 2 and, when logging is on,
        // writes a log line.
        if (!cursor.anpt())
        {
            tpk((byte)2);
            return;
        }

        byte token = data[cursor.anpr()];
        if (token != 1)
        {
            if (Logger.ajkn())
                Logger.ajkn(AppendDescription(null, this).Append(RecordTableEnumerator.b("", 15)).Append(token).Append(']').ToString());
            tpk((byte)2);
            return;
        }

        CellArea2 area = cursor.__n5feceb66ffc86f38d952786c(context);
        if (cursor.anpt())
        {
            if (Logger.ajkn())
                Logger.ajkn(AppendDescription(null, this).Append(RecordTableEnumerator.b("", 15)).ToString());
            tpk((byte)2);
            return;
        }

        // The key combines context.gvx with the area's row and column, so cells that refer to the
        // same source share one cached CellState.
        object key = context.gwc(context.gvx, area.acsi(), area.acsl());
        CellState state = (CellState)context.gwg(key);
        if (state != null)
        {
            // On a cache hit the stored cell is shifted by the distance from the position that
            // last used it, then the state records this position; last used at row 5 and now at
            // row 8 means a shift of 3 rows.
            cell = state.tff;
            cell.__n5feceb66ffc86f38d952786c(row - state.tfg, column - state.tfh);
            state.tfg = row;
            state.tfh = column;
            tpk(cell, context, false);
            return;
        }

        CellRecord3 source = workbook.afol(area.acsi(), area.acsl());
        // The source must exist and, unless it is this cell, must pass tpw().
        if (source == null || (source != this && !source.tpw()))
        {
            if (Logger.ajkn())
                Logger.ajkn(AppendDescription(null, this).Append(RecordTableEnumerator.b("", 15)).ToString());
            tpk((byte)2);
            return;
        }

        CellFormat4 format = source.trk();
        if (format == null)
        {
            if (Logger.ajkn())
                Logger.ajkn(AppendDescription(null, this).Append(RecordTableEnumerator.b("", 15)).ToString());
            tpk((byte)2);
            return;
        }

        cell = accessor.tfk(format.addp(), 0, -1, true);
        // Caches only when the bounds span more than one row or column; bounds of a single cell
        // are not stored.
        if (format.addn().addc > format.addn().addb || format.addn().adde > format.addn().addd)
        {
            state = new CellState(format.addn(), cell);
            context.gwc(key, (ChunkRecord)state);
        }
        tpk(cell, context, false);
    }

    private CellBlock BuildCellBlock(FormulaContext context, bool evaluateEach)
    {
        tqr(context);
        RangeAccessor accessor = new RangeAccessor(context);
        Cursor cursor = accessor.tfk();
        byte[] data = ((CellData)Payload).aezj;
        cursor.__n5feceb66ffc86f38d952786c(data, 0, -1);
        CellArea2 area = cursor.__n5feceb66ffc86f38d952786c(context);
        CellRecord3 source = workbook.afol(area.acsi(), area.acsl());
        if (source == null || !source.tpw())
        {
            tpk((byte)2);
            return null;
        }

        Worksheet2 sheet = workbook;
        context.gvt = area.acsi();
        context.gvu = (short)area.acsl();
        CellFormat4 format = source.trk();
        CellBounds bounds = format.addn();
        int firstRow = bounds.addb;
        int firstColumn = bounds.addd;
        // Block height and width are inclusive: rows 3 to 5 give gvv = 3.
        context.gvv = bounds.addc - firstRow + 1;
        context.gvw = (short)(bounds.adde - firstColumn + 1);
        object key = context.gwc(context.gvt, (int)context.gvu, context.gvx);
        ChunkRecord block = context.gwg(key);
        Expression expression = null;

        if (block == null)
        {
            Cell cell = accessor.tfk(format.addp(), 0, -1, true);
            int state = source.tro();
            // State 1 means the source is already being evaluated, because it is set at the start
            // of evaluation below and cleared after. Unless gvz, which WriteFormatted sets from
            // ignoreCircular, this throws; otherwise it logs and continues as state 2.
            switch (state)
            {
                case 1:
                    if (!context.gvz)
                    {
                        string suffix = source == this ? "" : string.Concat(RecordTableEnumerator.b("", 3), tqc());
                        throw new FormulaException(ErrorCode2.FormulaError, string.Concat(DescribeNode(source), suffix));
                    }
                    Logger.ajkn(DescribeNode(source));
                    state = 2;
                    break;
                case 2:
                    {
                        string suffix = source == this ? "" : string.Concat(RecordTableEnumerator.b("", 3), tqc());
                        Logger.ajkn(string.Concat(RecordTableEnumerator.b("", 3), DescribeNode(source), suffix));
                    }
                    break;
            }

            // With no parsed cell or in state 2, every cell of the block gets state 2 and nothing
            // is returned.
            if (cell == null || state == 2)
            {
                for (int i = 0; i < context.gvv; i++)
                {
                    ChannelGroup group = sheet.afoq().vgv(firstRow + i);
                    for (int j = 0; j < context.gvw; j++)
                        group.aizq(firstColumn + j).tpk((byte)2);
                }
                return null;
            }

            context.gwp(source);
            // Marks the source for the length of evaluation so that a re-entry lands in case 1
            // above; it is cleared to 0 right after the loop.
            source.tpk((byte)1);
            expression = cell.__n5feceb66ffc86f38d952786c(context, BindingOptions.Reference);
            // Follows single-cell results until a cell binds as a value; it stops on a null or
            // self-referring inner cell so the loop cannot spin, and a cell that resolves to null
            // becomes an empty range.
            while (expression.__n2c624232cdd221771294dfbb() && cell.__n5feceb66ffc86f38d952786c(context) != BindingOptions.Value)
            {
                Cell inner = expression.__n76a50887d8f1c2e930175542(0, 0);
                if (inner == null || inner == cell)
                    break;
                cell = inner.__nd4735e3a265e16eee03f5971(context);
                if (cell == null)
                {
                    expression = new EmptyRange((Cell)null);
                    break;
                }
                expression = cell.__n5feceb66ffc86f38d952786c(context, BindingOptions.Value);
            }

            source.tpk((byte)0);
            context.gws();
            switch (expression.__n7a61b53701befdae0eeeffae())
            {
                case ValueKind2.Array:
                case ValueKind2.Range:
                case ValueKind2.Area:
                    // Array, range and area results are cached as a CellBlock when the caller
                    // skips per-cell evaluation or the block is bigger than 1x1; any other result
                    // forces per-cell evaluation.
                    if (!evaluateEach || context.gvv > 1 || context.gvw > 1)
                    {
                        block = new CellBlock(bounds, expression);
                        context.gwc(key, block);
                    }
                    break;
                default:
                    evaluateEach = true;
                    break;
            }
        }

        if (!evaluateEach)
            return (CellBlock)block;

        for (int i = 0; i < context.gvv; i++)
        {
            ChannelGroup group = sheet.afoq().vgv(firstRow + i);
            for (int j = 0; j < context.gvw; j++)
            {
                CellRecord3 target = group.aizq(firstColumn + j);
                // Writes only cells still in state 0, so cells already resolved or being evaluated
                // keep their values; each gets the result at its own row and column offset.
                if (target.tro() == 0)
                    target.tpk(ResolveCell(expression, context, i, j), context, false);
            }
        }
        // Removes the block's key from the context after its cells are written.
        if (block != null)
            context.gwr(key);
        return null;
    }

    private string DescribeNode(CellRecord3 node)
    {
        return AppendDescription(new StringBuilder().Append(RecordTableEnumerator.b("", 0)), node).ToString();
    }

    private StringBuilder AppendDescription(StringBuilder builder, CellRecord3 node)
    {
        if (builder == null)
            builder = new StringBuilder();
        builder.Append(node.workbook.afor().lfv()).Append(RecordTableEnumerator.b("", 11)).Append(node.tqc());
        return builder;
    }

    /// <summary>
    /// Evaluates at the given offset, then keeps following non-value cells to their expressions
    /// until a value binds, a cell resolves to null, or a single-cell expression points back to the
    /// same cell, which is returned as is to end the loop.
    /// </summary>
    private Cell ResolveCell(Expression expression, FormulaContext context, int rowOffset, int columnOffset)
    {
        Cell cell = FormulaEvaluator2.asvc(expression, context, BindingOptions.Value, rowOffset, columnOffset);
        while (cell != null && cell.__n5feceb66ffc86f38d952786c(context) != BindingOptions.Value)
        {
            cell = cell.__nd4735e3a265e16eee03f5971(context);
            if (cell == null)
                return null;
            expression = cell.__n5feceb66ffc86f38d952786c(context, BindingOptions.Value);
            if (expression.__n2c624232cdd221771294dfbb() && expression.__n76a50887d8f1c2e930175542(0, 0) == cell)
                return cell;
            cell = FormulaEvaluator2.asvc(expression, context, BindingOptions.Value, rowOffset, columnOffset);
        }
        return cell;
    }

    internal void WriteWithErrorLog(bool suppressErrors, CellFormat6 format)
    {
        // Does nothing for cells that fail tpw(); the exported value is stored with state 2.
        if (!tpw())
            return;
        try
        {
            Exporter exporter = new Exporter(workbook.afpy().srs());
            exporter.ajlv(suppressErrors, format);
            exporter.ajlv(ExportOption.Value);
            object value = exporter.ajlx(this);
            StoreValue(value, (byte)2);
        }
        catch (Exception ex)
        {
            if (!suppressErrors)
            {
                string[] parts = new string[5];
                parts[0] = Logger.ajkm(ex);
                parts[1] = RecordTableEnumerator.b("", 6);
                parts[2] = tqc();
                parts[3] = RecordTableEnumerator.b("", 6);
                parts[4] = workbook.afor().lfv();
                throw new FormulaException(ErrorCode2.FormulaError, string.Concat(parts));
            }
        }
    }

    internal void ReadRecord(byte[] data, ExportMode mode)
    {
        // Bytes 0 to 19 are the record header and the formula starts at offset 20; the check below
        // reads three formula bytes, so data must be at least 23 bytes long.
        byte[] formula = new byte[data.Length - 20];
        Array.Copy(data, 20, formula, 0, formula.Length);

        // When bytes 12 and 13 are both 255, byte 6 selects the kind: 0 leaves Payload unchanged,
        // 1 gives a boolean from byte 8, 2 an error from byte 8, 3 null, and any other value a
        // double.
        if (data[12] == 255 && data[13] == 255)
        {
            switch (data[6])
            {
                case 0:
                    break;
                case 1:
                    Payload = data[8] != 0 ? ValueConstants.man : ValueConstants.mao;
                    break;
                case 2:
                    Payload = ErrorFactory.xmg(data[8]);
                    break;
                case 3:
                    Payload = null;
                    break;
                default:
                    {
                        // The double spans bytes 6 to 13, and zero is replaced by
                        // ValueConstants.map.
                        double number = BitConverter.ToDouble(data, 6);
                        Payload = number == 0d ? ValueConstants.map : (object)number;
                    }
                    break;
            }
        }
        else
        {
            double number = BitConverter.ToDouble(data, 6);
            Payload = number == 0d ? ValueConstants.map : (object)number;
        }

        // The value read above is kept inside the CellData together with the formula bytes.
        Payload = new CellData((string)null, formula, Payload);

        // Only formulas starting with the bytes 5, 0, 1 are checked further; for them the source
        // position is read from the formula, and the flag is set only when that source exists,
        // passes tpw() and its format reports addo().
        if (formula[0] != 5 || formula[1] != 0 || formula[2] != 1)
            return;

        int sourceRow = 0;
        int sourceColumn = 0;
        workbook.afpy().ssx().lur(formula, out sourceRow, out sourceColumn);
        CellRecord3 source = workbook.afol(sourceRow, sourceColumn);
        if (source == null || !source.tpw())
            return;
        if (source.trk() == null || !source.trk().addo())
            return;
        ((CellData)Payload).aezr(true);
    }
}
