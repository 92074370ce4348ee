/*
 * Evaluates formula cells on demand and iterates over cyclic ones. Calculate pops cells from
 * pendingCells into ResolveValue, which evaluates a cell through aaqy. Before that, ResolveValue
 * can let EvaluateCell walk a neighbor's range of cells with matching raw formula bytes. Cells
 * found with ucg() equal to 1 are registered in ParsedFormulas. EvaluatePending then recomputes
 * all registered entries until their values stop changing or the pass limit is reached, and
 * isCalculating keeps it from re-entering itself.
 */
using System;
using System.Collections;

internal partial class FormulaEvaluator2
{
    /// <summary>
    /// Evaluates each cell in the range from cell.ucb().aeeg() whose raw bytes match cell's,
    /// stopping once target is done. aeeg is 1 during the walk, 0 if target was reached and 2 if
    /// the whole range was walked.
    /// </summary>
    internal void EvaluateCell(CellValue8 cell, CellValue8 target)
    {
        CellRange4 range = cell.ucb().aeeg();
        cell.ucb().aeeg((byte)1);
        // A true result walks rows and columns from the high bounds down; a false result walks
        // them from the low bounds up.
        bool reversed = RecordPatcher.CheckRecordBounds(cell.ucb().aeej(), -1, -1,
            cell.uac(), cell.Column(), range);

        if (reversed)
        {
            for (int row = range.aedw; row >= range.aedv; row--)
            {
                CellInfo4 rowCells = cell.Sheet().agpo().wck(row);
                if (rowCells == null)
                    continue;

                for (int column = range.aedy; column >= range.aedx; column--)
                {
                    CellValue8 current = rowCells.akct(column);
                    if (current == null || !current.HasFormula() || !ArrayOperations.BytesEqual(current.GetRawBytes(), cell.GetRawBytes()))
                        continue;
                    // Ends only this row's scan at the first matching cell with a non-zero ucg();
                    // later rows are still scanned.
                    if (current.ucg() != 0)
                        break;

                    current.uac((byte)1);
                    FormulaNode node = Context.afnx().tds().mcq(current);
                    if (node == null)
                    {
                        current.uac((byte)2);
                    }
                    else
                    {
                        object value = aaqy(node, current);
                        current.ApplyValue(value, (byte)2);
                    }

                    if (current == target)
                    {
                        cell.ucb().aeeg((byte)0);
                        return;
                    }
                }
            }
        }
        else
        {
            for (int row = range.aedv; row <= range.aedw; row++)
            {
                CellInfo4 rowCells = cell.Sheet().agpo().wck(row);
                if (rowCells == null)
                    continue;

                for (int column = range.aedx; column <= range.aedy; column++)
                {
                    CellValue8 current = rowCells.akct(column);
                    if (current == null || !current.HasFormula() || !ArrayOperations.BytesEqual(current.GetRawBytes(), cell.GetRawBytes()))
                        continue;
                    if (current.ucg() != 0)
                        break;

                    current.uac((byte)1);
                    FormulaNode node = Context.afnx().tds().mcq(current);
                    if (node == null)
                    {
                        current.uac((byte)2);
                    }
                    else
                    {
                        object value = aaqy(node, current);
                        current.ApplyValue(value, (byte)2);
                    }

                    if (current == target)
                    {
                        cell.ucb().aeeg((byte)0);
                        return;
                    }
                }
            }
        }

        cell.ucb().aeeg((byte)2);
    }

    /// <summary>
    /// entries is indexed by bazz, which ResolveValue assigns as 0, 1, 2 and so on in registration
    /// order, so every slot is filled.
    /// </summary>
    private void EvaluatePending()
    {
        isCalculating = true;
        FormulaEntry[] entries = new FormulaEntry[ParsedFormulas.Count];
        IEnumerator values = ParsedFormulas.Values.GetEnumerator();
        while (values.MoveNext())
        {
            FormulaEntry entry = (FormulaEntry)values.Current;
            entries[entry.bazz] = entry;
            entry.bbaa.uac((byte)2);
        }

        // Stops early after a pass in which ValueComparer.audu found every new value equal to the
        // previous bazx, and a non-bool result counts as a change. Otherwise all zqu() passes run,
        // and when zqu() is 0 none do.
        for (int pass = 0; pass < Context.afnp().zqu(); pass++)
        {
            bool converged = true;
            for (int index = 0; index < entries.Length; index++)
            {
                FormulaEntry entry = entries[index];
                object value = aaqy(entry.bazv, entry.bbaa);
                object same = ValueComparer.audu(value, entry.bazx, "", Context.afnp().zqe());
                if (!(same is bool) || !(bool)same)
                    converged = false;
                entry.bazx = value;
                entry.bbaa.ApplyValue(value, (byte)2);
            }

            if (converged)
                break;
        }

        for (int index = 0; index < entries.Length; index++)
        {
            entries[index].bbaa.uaf(true);
        }

        ParsedFormulas.Clear();
        isCalculating = false;
    }

    /// <summary>
    /// Cells without a formula, and formula cells whose ucg() is neither 0 nor 1, return ucf()
    /// without being evaluated.
    /// </summary>
    internal object ResolveValue(CellValue8 cell)
    {
        if (!cell.HasFormula())
            return cell.ucf();

        switch (cell.ucg())
        {
            case 0:
                {
                    // When mcq(1, raw bytes) is true and the neighbor passes these checks,
                    // EvaluateCell walks the neighbor's range with this cell as target, which may
                    // evaluate this cell.
                    if (cell.GetRawBytes() != null && Context.afnx().tds().mcq((byte)1, cell.GetRawBytes()))
                    {
                        CellValue8 neighbor = cell.GetNeighbor();
                        if (neighbor != null && neighbor.ucg() == 0 && neighbor.ucb() != null
                            && !neighbor.ucb().aeeh() && neighbor.ucb().aeei() == 0)
                        {
                            EvaluateCell(neighbor, cell);
                        }
                    }

                    // When ucg() is no longer 0, as after that walk has evaluated this cell, the
                    // stored value is returned without evaluating again.
                    if (cell.ucg() != 0)
                        return cell.ucf();

                    cell.uac((byte)1);
                    FormulaNode node = Context.afnx().tds().mcq(cell);
                    if (node == null)
                    {
                        cell.uac((byte)2);
                        return cell.ReadValue();
                    }

                    object value = aaqy(node, cell);
                    // When uch() is set after evaluation, the computed value is dropped and the
                    // flag is cleared.
                    if (cell.uch())
                    {
                        cell.uaf(false);
                        cell.uac((byte)2);
                        return cell.ucf();
                    }

                    if (cell.ubk())
                        BinaryEncoder.mcq(value, cell);
                    else
                        cell.ApplyValue(value, (byte)2);

                    if (value == null || value is Array)
                        return cell.ucf();
                    return value;
                }

            case 1:
                {
                    // Without zqs() the cell gets state 2 and a circular error instead of being
                    // iterated.
                    if (!Context.afnp().zqs())
                    {
                        cell.uac((byte)2);
                        return ErrorValue.Circular;
                    }

                    string key = cell.Sheet().agpp().lns() + "" + cell.ToAddress();
                    // On first arrival this registers an entry with the current value as bazx and
                    // the next free index as bazz. It then evaluates the formula once, discards
                    // the result and returns ucf().
                    if (GetParseCache()[key] == null)
                    {
                        FormulaEntry entry = new FormulaEntry();
                        FormulaNode formula = Context.afnx().tds().mcq(cell);
                        entry.bazv = formula;
                        entry.bazw = 1;
                        entry.bazx = cell.ReadValue();
                        entry.bazy = false;
                        entry.bazz = ParsedFormulas.Count;
                        entry.bbaa = cell;
                        GetParseCache()[key] = entry;
                        aaqy(formula, cell);
                        return cell.ucf();
                    }

                    FormulaEntry cached = (FormulaEntry)GetParseCache()[key];
                    // On later arrivals the pending entries are run, unless a run is already in
                    // progress, and the entry's bazx is returned.
                    if (!isCalculating)
                        EvaluatePending();
                    return cached.bazx;
                }
        }

        return cell.ucf();
    }

    internal Hashtable GetParseCache()
    {
        if (ParsedFormulas == null)
            ParsedFormulas = new Hashtable();
        return ParsedFormulas;
    }

    /// <summary>
    /// Pops cells from the end of pendingCells until the list is empty. iterations grows by zra()
    /// at the start and after each CalcException, and is set to zra() at the end.
    /// </summary>
    internal void Calculate()
    {
        bool reset = true;
        iterations += Context.afnp().zra();

        while (pendingCells.Count > 0)
        {
            if (reset)
            {
                // On the first pass and after each CalcException, cells whose ucg() is 2 are
                // dropped and the rest get uac(0). The index-- step keeps the element that slides
                // into the freed slot from being skipped.
                for (int index = 0; index < pendingCells.Count; index++)
                {
                    CellValue8 pending = (CellValue8)pendingCells[index];
                    if (pending.ucg() != 2)
                        pending.uac((byte)0);
                    else
                        pendingCells.RemoveAt(index--);
                }
                reset = false;

                if (pendingCells.Count == 0)
                    break;
            }

            try
            {
                // The cell is removed before ResolveValue runs, so a cell whose resolution throws
                // is not put back on the list.
                CellValue8 cell = (CellValue8)pendingCells[pendingCells.Count - 1];
                pendingCells.RemoveAt(pendingCells.Count - 1);
                ResolveValue(cell);
            }
            catch (CalcException)
            {
                reset = true;
                iterations += Context.afnp().zra();
            }
        }

        iterations = Context.afnp().zra();
    }
}
