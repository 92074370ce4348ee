/*
 * Evaluates formula cells using a per-cell state from tqw(): 0 means not started, 1 means being
 * calculated and 2 means done. ReadCell dispatches on that state. A cell in state 1 that is read
 * again is a circular reference. It either yields a Div0 error, or it becomes a PendingEntry that
 * LoadEntries recalculates in repeated passes. WriteCellRange evaluates the cells of a shared
 * range owner in order up to a requested cell. FlushPending drains pendingRecords through ReadCell
 * and resets states after a RecordException.
 */
using System;
using System.Collections;

internal partial class FormulaEvaluator
{
    internal void WriteCellRange(EvalContext source, EvalContext target)
    {
        RangeBounds bounds = source.tqs().adct();
        // Marks the range as in progress. It becomes 0 when the target is reached and 2 when the
        // whole range is walked, and ReadCell only calls this method while it is 0.
        source.tqs().adcs((byte)1);
        // When tff returns true, the walk goes from the last row and column back to the first.
        bool reverse = SheetScanner.tff(source.tqs().adcv(), -1, -1, source.tpc(), source.tpd(), bounds);

        if (!reverse)
        {
            for (int row = bounds.adch; row <= bounds.adci; row++)
            {
                ColumnData cells = source.tov().afnw().vge(row);
                if (cells == null)
                {
                    continue;
                }
                for (int column = bounds.adcj; column <= bounds.adck; column++)
                {
                    EvalContext cell = cells.aiyy(column);
                    // Skips missing cells, cells without tpf (ReadCell returns those values
                    // directly) and cells for which aeyl on the two too() values is false.
                    if (cell == null || !cell.tpf() || !AddressHelper.aeyl(cell.too(), source.too()))
                    {
                        continue;
                    }
                    // A cell that is already in progress or done ends the current row, and the
                    // walk continues with the next row.
                    if (cell.tqw() != 0)
                    {
                        break;
                    }
                    // Setting state 1 before evaluating lets a re-entrant ReadCell on this cell
                    // take the circular-reference branch.
                    cell.tot((byte)1);
                    FormulaNode3 node = Context.aemh().ssg().luc(cell);
                    if (node == null)
                    {
                        cell.tot((byte)2);
                    }
                    else
                    {
                        object value = zuf(node, cell);
                        cell.tot(value, (byte)2);
                    }
                    // Stops once the requested cell is computed and leaves the rest of the range
                    // uncomputed.
                    if (ReferenceEquals(cell, target))
                    {
                        source.tqs().adcs((byte)0);
                        return;
                    }
                }
            }
        }
        else
        {
            // Same steps as the forward walk, starting from the bottom-right corner.
            for (int row = bounds.adci; row >= bounds.adch; row--)
            {
                ColumnData cells = source.tov().afnw().vge(row);
                if (cells == null)
                {
                    continue;
                }
                for (int column = bounds.adck; column >= bounds.adcj; column--)
                {
                    EvalContext cell = cells.aiyy(column);
                    if (cell == null || !cell.tpf() || !AddressHelper.aeyl(cell.too(), source.too()))
                    {
                        continue;
                    }
                    if (cell.tqw() != 0)
                    {
                        break;
                    }
                    cell.tot((byte)1);
                    FormulaNode3 node = Context.aemh().ssg().luc(cell);
                    if (node == null)
                    {
                        cell.tot((byte)2);
                    }
                    else
                    {
                        object value = zuf(node, cell);
                        cell.tot(value, (byte)2);
                    }
                    if (ReferenceEquals(cell, target))
                    {
                        source.tqs().adcs((byte)0);
                        return;
                    }
                }
            }
        }

        // The range was walked to its end without meeting the target.
        source.tqs().adcs((byte)2);
    }

    private void LoadEntries()
    {
        // The loading flag keeps ReadCell from starting a nested LoadEntries while this one runs.
        loading = true;
        PendingEntry[] entries = new PendingEntry[entryCache.Count];
        IEnumerator enumerator = entryCache.Values.GetEnumerator();
        while (enumerator.MoveNext())
        {
            PendingEntry entry = (PendingEntry)enumerator.Current;
            // azpa is the cache size at insertion, so entries go to slots 0 to n-1 in the order
            // they were first met.
            entries[entry.azpa] = entry;
            // Marking each cell done makes reads during the passes return the stored value instead
            // of recursing.
            entry.azpb.tot((byte)2);
        }

        // Repeat the calculation until every value has settled or the iteration limit is reached.
        for (int iteration = 0; iteration < Context.aely().yua(); iteration++)
        {
            bool settled = true;
            for (int index = 0; index < entries.Length; index++)
            {
                PendingEntry entry = entries[index];
                object value = zuf(entry.azow, entry.azpb);
                // Only a boolean true result from asvd counts as unchanged. A null or non-boolean
                // result forces another pass.
                object unchanged = LookupHelper.asvd(value, entry.azoy, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), Context.aely().ytl());
                if (unchanged == null || !(unchanged is bool) || !(bool)unchanged)
                {
                    settled = false;
                }
                entry.azoy = value;
                entry.azpb.tot(value, (byte)2);
            }
            // For example, with a limit of 100 passes where every value matches its previous one
            // on the third pass, the loop stops after three.
            if (settled)
            {
                break;
            }
        }

        for (int index = 0; index < entries.Length; index++)
        {
            entries[index].azpb.tot(true);
        }
        // Clearing the cache lets a later circular reference start with fresh entries.
        entryCache.Clear();
        loading = false;
    }

    internal object ReadCell(EvalContext cell)
    {
        // Cells without tpf hold plain values and bypass the state logic.
        if (!cell.tpf())
        {
            return cell.tqv();
        }

        switch (cell.tqw())
        {
            case 0:
            {
                // If the cell lies under a range owner that has not been walked (adcs 0 and adcu
                // false), WriteCellRange evaluates the range in order up to this cell.
                if (cell.too() != null && Context.aemh().ssg().luc((byte)1, cell.too()))
                {
                    EvalContext owner = cell.tou();
                    if (owner != null && owner.tqw() == 0 && owner.tqs() != null
                        && !owner.tqs().adcu() && owner.tqs().adcs() == 0)
                    {
                        WriteCellRange(owner, cell);
                    }
                }

                // WriteCellRange may already have computed this cell.
                if (cell.tqw() != 0)
                {
                    return cell.tqv();
                }

                cell.tot((byte)1);
                FormulaNode3 node = Context.aemh().ssg().luc(cell);
                if (node == null)
                {
                    cell.tot((byte)2);
                    return cell.tqz();
                }

                object value = zuf(node, cell);
                // When tqx is set after evaluation, the flag is cleared and the stored value is
                // returned instead of the new one.
                if (cell.tqx())
                {
                    cell.tot(false);
                    cell.tot((byte)2);
                    return cell.tqv();
                }

                if (cell.tqm())
                {
                    ValueWriter.luc(value, cell);
                }
                else
                {
                    cell.tot(value, (byte)2);
                }

                // For null or array results, the caller gets the stored cell value rather than the
                // raw result.
                if (value == null || value is Array)
                {
                    return cell.tqv();
                }
                return value;
            }
            case 1:
            {
                // The cell is already being calculated: a circular reference.
                if (!Context.aely().yty())
                {
                    cell.tot((byte)2);
                    return ErrorValue.Div0;
                }

                // The key combines afnx().lfg() of the cell's tov() with tpl(), giving one cache
                // entry per key.
                string key = cell.tov().afnx().lfg() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12) + cell.tpl();
                // On the first re-entry, the cell's current tqz() value becomes the starting guess
                // and the formula is evaluated once more. A nested re-entry during that evaluation
                // finds the entry.
                if (GetEntryCache()[key] == null)
                {
                    PendingEntry entry = new PendingEntry();
                    FormulaNode3 node = Context.aemh().ssg().luc(cell);
                    entry.azow = node;
                    entry.azox = 1;
                    entry.azoy = cell.tqz();
                    entry.azoz = false;
                    entry.azpa = entryCache.Count;
                    entry.azpb = cell;
                    GetEntryCache()[key] = entry;
                    zuf(node, cell);
                    return cell.tqv();
                }

                PendingEntry cached = (PendingEntry)GetEntryCache()[key];
                // Later re-entries run the iteration unless it is already running, then return the
                // latest value.
                if (!loading)
                {
                    LoadEntries();
                }
                return cached.azoy;
            }
            default:
                return cell.tqv();
        }
    }

    internal Hashtable GetEntryCache()
    {
        // Created lazily. LoadEntries uses the field directly and is only reached after an entry
        // was added here.
        if (entryCache == null)
        {
            entryCache = new Hashtable();
        }
        return entryCache;
    }

    internal void FlushPending()
    {
        bool reset = true;
        // byteCount rises by yuf() at the start and after each RecordException, and is set back to
        // yuf() at the end.
        byteCount += Context.aely().yuf();

        while (pendingRecords.Count > 0)
        {
            if (reset)
            {
                // Runs first and after each RecordException: pending cells that are not done are
                // reset to state 0, and done cells are dropped.
                for (int index = 0; index < pendingRecords.Count; index++)
                {
                    EvalContext record = (EvalContext)pendingRecords[index];
                    if (record.tqw() != 2)
                    {
                        record.tot((byte)0);
                    }
                    else
                    {
                        // Decrementing index keeps the element that shifts into the removed slot
                        // from being skipped.
                        pendingRecords.RemoveAt(index--);
                    }
                }
                reset = false;
            }

            try
            {
                // Cells are taken from the end of the list, so the most recently added is computed
                // first.
                EvalContext last = (EvalContext)pendingRecords[pendingRecords.Count - 1];
                pendingRecords.RemoveAt(pendingRecords.Count - 1);
                ReadCell(last);
            }
            catch (RecordException)
            {
                // The failing cell was already removed, so it is not retried here, while the
                // remaining cells are reset and processed.
                reset = true;
                byteCount += Context.aely().yuf();
            }
        }

        byteCount = Context.aely().yuf();
    }
}
