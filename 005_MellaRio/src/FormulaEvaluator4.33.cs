/*
 * Resolves formula cell values while marking each cell's progress in Category (0 not yet visited,
 * 1 being evaluated, 2 finished), so that reaching a cell still marked 1 reveals a circular
 * reference. When Context.afok().zrn() returns false, such a cell yields
 * ErrorValue.CircularReference or its display value; otherwise it is recorded in a cache entry,
 * and ResetTracking then re-evaluates the cached cells until their values stop changing or
 * Context.afok().zrp() passes run out. SyncCell evaluates cells that share a source cell's record
 * bytes before the requested one. ProcessPendingQueue drains a pending list and restarts after a
 * ValidationException.
 */
#region Using directives
using System;
using System.Collections;
using System.Text.RegularExpressions;
#endregion

/// <summary>
/// Evaluates cell formulas with tracking of circular references.
/// </summary>
internal partial class FormulaEvaluator4
{
    /// <summary>
    /// Recalculates the cells that share the formula of the source cell, up to the target cell.
    /// </summary>
    /// <param name="source">The source cell.</param>
    /// <param name="target">The cell that ends the recalculation.</param>
    internal void SyncCell(Cell4 source, Cell4 target)
    {
        // The bounds give the range of rows and, within each row, the range of cells to scan; wdf
        // and akdo return null for absent entries, which are skipped.
        CellBounds bounds = source.Binding.aefb();
        for (int i = bounds.Left; i <= bounds.aeer; i++)
        {
            CellRow cellRow = source.uay().agqj().wdf(i);
            if (cellRow == null)
                continue;

            for (int j = bounds.aees; j <= bounds.Bottom; j++)
            {
                Cell4 cell = cellRow.akdo(j);
                if (cell == null || !cell.HasCellValue())
                    continue;
                // Only cells whose record bytes equal the source's are treated as sharing its
                // formula.
                if (!NestedArrayZalnenor.BytesEqual(cell.GetRecordBytes(), source.GetRecordBytes()))
                    continue;
                // A matching cell that is already in progress or finished ends the scan of this
                // row only, and the outer loop moves on to the next row.
                if (cell.Category != 0)
                    break;

                cell.Category = 1;
                RecordNode node = Context.afos().ten().mdl(cell);
                // While tracking, a true mdm() drops the node, so the cell is marked finished
                // without being evaluated.
                if (isTracking && Context.afos().ten().mdm())
                    node = null;

                if (node == null)
                {
                    cell.Category = 2;
                }
                else
                {
                    object value = xgw(node, cell);
                    // A cell flagged IsEnabled as part of a cycle is marked finished and keeps its
                    // value unless ResetTracking is iterating; the flag is cleared in the process.
                    if (cell.IsEnabled & !isCacheEnabled)
                    {
                        cell.IsEnabled = false;
                        cell.Category = 2;
                    }
                    else
                    {
                        cell.ApplyValue(value, 2);
                    }
                }

                // The target is evaluated too before returning, so in ResolveCellValue its
                // Category is no longer 0 and the freshly applied value is returned.
                if (ReferenceEquals(cell, target))
                    return;
            }
        }
    }

    /// <summary>
    /// Iterates the cached entries until their values settle, then clears the cache.
    /// </summary>
    private void ResetTracking()
    {
        // Setting isCacheEnabled first stops nested ResolveCellValue calls from re-entering this
        // method and from discarding cycle values at its IsEnabled check.
        isCacheEnabled = true;
        // Entries added after this count were created during the iteration; their IsEnabled flag
        // is cleared afterwards.
        int initialCount = cachedEntryList.Count;
        for (int i = 0; i < Context.afok().zrp(); i++)
        {
            bool converged = true;
            for (int j = 0; j < cachedEntryList.Count; j++)
            {
                CacheEntry2 entry = (CacheEntry2)cachedEntryList[j];
                object value = xgw(entry.bbaq, entry.bbav);
                object result = CellValueComparer.CompareValuesWithCulture(value, entry.bbas, "", Context.afok().zqz());
                // Only a comparison that returns the boolean true counts as settled, so any other
                // result forces another pass. With an empty list the first pass converges and the
                // loop stops.
                if (!(result is bool) || !(bool)result)
                    converged = false;

                entry.bbas = value;
                entry.bbav.ApplyValue(value, 2);
            }
            if (converged)
                break;
        }

        for (int i = 0; i < trackedItems.Count; i++)
        {
            ((SheetState)trackedItems[i]).IsLocked = false;
        }

        for (int i = initialCount; i < cachedEntryList.Count; i++)
        {
            ((CacheEntry2)cachedEntryList[i]).bbav.IsEnabled = false;
        }

        // Called only after EntryTable has created both collections, so both are non-null here.
        cacheEntries.Clear();
        cachedEntryList.Clear();
        isCacheEnabled = false;
    }

    /// <summary>
    /// Resolves the value of the cell.
    /// </summary>
    /// <param name="cell">The cell.</param>
    /// <returns>The resolved value.</returns>
    internal object ResolveCellValue(Cell4 cell)
    {
        if (!cell.HasCellValue())
            return cell.ConvertValue();

        switch (cell.Category)
        {
            case 0:
                {
                    // If the cell shares a formula whose source cell is unvisited, SyncCell
                    // evaluates the shared range up to this cell first.
                    if (cell.GetRecordBytes() != null && Context.afos().ten().mdl(1, cell.GetRecordBytes()))
                    {
                        Cell4 sourceCell = cell.GetSourceCell();
                        if (sourceCell != null && sourceCell.Category == 0
                            && sourceCell.Binding != null && !sourceCell.Binding.aefc())
                        {
                            SyncCell(sourceCell, cell);
                        }
                    }

                    if (cell.Category != 0)
                        return cell.ConvertValue();

                    cell.Category = 1;
                    RecordNode node = Context.afos().ten().mdl(cell);
                    if (isTracking && Context.afos().ten().mdm())
                        node = null;

                    if (node == null)
                    {
                        cell.Category = 2;
                        return cell.GetDisplayValue();
                    }

                    object value = xgw(node, cell);
                    if (cell.IsEnabled & !isCacheEnabled)
                    {
                        cell.IsEnabled = false;
                        cell.Category = 2;
                        return cell.ConvertValue();
                    }

                    if (cell.HasValue())
                        ArrayHelper.mdl(value, cell);
                    else
                        cell.ApplyValue(value, 2);

                    // Null and array results are replaced by the cell's converted value.
                    if (value == null || value is Array)
                        return cell.ConvertValue();
                    return value;
                }
            case 1:
                {
                    if (!Context.afok().zrn())
                    {
                        cell.Category = 2;
                        // Without tracking, the cycle is reported as an error; with tracking, the
                        // cell is flagged as a cycle member and its current display value is
                        // returned.
                        if (!isTracking)
                            return ErrorValue.CircularReference;
                        cell.IsEnabled = true;
                        return cell.GetDisplayValue();
                    }

                    // The key joins the loo() result with the cell position, giving one cache
                    // entry per cell.
                    string key = cell.uay().agqk().loo() + "" + cell.FormatPosition();
                    if (EntryTable[key] == null)
                    {
                        CacheEntry2 entry = new CacheEntry2();
                        RecordNode node = Context.afos().ten().mdl(cell);
                        entry.bbaq = node;
                        entry.bbar = 1;
                        entry.bbas = cell.GetDisplayValue();
                        entry.bbat = false;
                        // The count before insertion, so bbau holds the entry's index.
                        entry.bbau = cacheEntries.Count;
                        entry.bbav = cell;
                        cell.IsEnabled = true;
                        EntryTable[key] = entry;
                        cachedEntryList.Add(entry);
                        // The entry is registered before evaluating, so if evaluation reaches this
                        // cell again, the lookup above finds it and returns the cached value
                        // instead of recursing. The result is discarded here.
                        xgw(node, cell);
                        return cell.ConvertValue();
                    }

                    CacheEntry2 cached = (CacheEntry2)EntryTable[key];
                    if (!isCacheEnabled)
                        ResetTracking();
                    return cached.bbas;
                }
            default:
                return cell.ConvertValue();
        }
    }

    /// <summary>
    /// Gets the table of cached entries.
    /// </summary>
    internal Hashtable EntryTable
    {
        get
        {
            // Both collections are created together, so cachedEntryList is ready whenever the
            // table is.
            if (cacheEntries == null)
            {
                cacheEntries = new Hashtable();
                cachedEntryList = new ArrayList();
            }
            return cacheEntries;
        }
    }

    /// <summary>
    /// Resolves the cells waiting in the pending queue.
    /// </summary>
    internal void ProcessPendingQueue()
    {
        bool resetStates = true;
        retryCount += Context.afok().zrv();
        while (pendingCells.Count > 0)
        {
            if (resetStates)
            {
                // Finished cells are dropped and the rest are reset to 0 so they are evaluated
                // afresh; i-- keeps the index on the element that shifted into the removed slot.
                // For example, with [A(2), B(1), C(0)], A is removed, B and C become 0, and C is
                // resolved first.
                for (int i = 0; i < pendingCells.Count; i++)
                {
                    Cell4 cell = (Cell4)pendingCells[i];
                    if (cell.Category == 2)
                        pendingCells.RemoveAt(i--);
                    else
                        cell.Category = 0;
                }
                resetStates = false;
            }

            try
            {
                // Cells are taken from the end, and a cell whose resolution throws is not put
                // back.
                Cell4 last = (Cell4)pendingCells[pendingCells.Count - 1];
                pendingCells.RemoveAt(pendingCells.Count - 1);
                ResolveCellValue(last);
            }
            catch (ValidationException)
            {
                resetStates = true;
                retryCount += Context.afok().zrv();
            }
        }
        // retryCount grows by zrv() at the start and after each failure, then is reset to a single
        // zrv() once the list is empty.
        retryCount = Context.afok().zrv();
    }

    #region Private methods

    private static string DecodeTokenFirst(Match m)
    {
        char chr = ""[m.Value[0] - 45];
        return chr.ToString().Replace("", "");
    }

    private static string DecodeTokenSecond(Match m)
    {
        char chr = ""[m.Value[0] - 45];
        return chr.ToString().Replace("", "");
    }

    #endregion
}
