/*
 * Evaluates formula cells on demand, keeping a state byte per cell: 0 means not evaluated, 1 means
 * in progress and 2 means finished. GetOrCreateEntry is the entry point, and a cell met again
 * while in state 1 is a circular reference. Depending on settings, a cycle yields an error or the
 * cached value, or it becomes a slot that ResetState re-evaluates until the values settle.
 * FlushRecords drains a pending list through GetOrCreateEntry and restarts unfinished cells when
 * evaluation runs too deep.
 */
#pragma warning disable
using System;

internal partial class FormulaEvaluator
{
    /// <summary>
    /// Evaluates each cell in the master's range whose formula tokens match the master's, and
    /// returns once the target cell is done.
    /// </summary>
    internal void ProcessRecordRange(EvaluationContext context, EvaluationContext target)
    {
        CellRange range = context.GetRangeInfo().GetRange();
        for (int row = range.FirstRow; row <= range.LastRow; row++)
        {
            RowCells cells = context.GetWorksheet().GetCells().GetRow(row);
            if (cells == null)
            {
                continue;
            }
            for (int column = range.FirstColumn; column <= range.LastColumn; column++)
            {
                EvaluationContext cell = cells.GetCell(column);
                if (cell == null || !cell.HasFormula() || !TokenComparer.AreEqual(cell.GetFormulaTokens(), context.GetFormulaTokens()))
                {
                    continue;
                }
                // A matching cell that is in progress or finished ends the column scan for this
                // row; the row loop then goes on.
                if (cell.GetState() != 0)
                {
                    break;
                }
                // Marking the cell in progress before parsing lets GetOrCreateEntry see any
                // reference back to it as circular.
                cell.SetState((byte)1);
                FormulaNode node = Engine.GetCalcEngine().GetParser().Parse(cell);
                // With pending records, a parse that has errors counts as failed, so the cell is
                // only marked finished.
                if (hasPendingRecords && Engine.GetCalcEngine().GetParser().HasErrors())
                {
                    node = null;
                }
                if (node == null)
                {
                    cell.SetState((byte)2);
                }
                else
                {
                    object value = EvaluateOperand2(node, cell);
                    // A circular cell outside iteration is only marked finished, and the value
                    // just computed is not stored.
                    if (cell.IsCircular() & !isEvaluating)
                    {
                        cell.SetCircular(false);
                        cell.SetState((byte)2);
                    }
                    else
                    {
                        cell.SetValue(value, (byte)2);
                    }
                }
                // This is a reference comparison: the caller needs only the cells up to and
                // including the one it asked for.
                if ((object)cell == (object)target)
                {
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Recomputes every circular slot on each pass, for at most the configured number of passes.
    /// </summary>
    private void ResetState()
    {
        isEvaluating = true;
        // Slots added during these passes come after this count, and only their circular flags are
        // cleared below.
        int initialCount = evaluationStack.Count;
        for (int iteration = 0; iteration < Engine.GetCalcSettings().GetMaxIterations(); iteration++)
        {
            bool converged = true;
            for (int index = 0; index < evaluationStack.Count; index++)
            {
                StateSlot slot = (StateSlot)evaluationStack[index];
                object value = EvaluateOperand2(slot.Handle, slot.Source);
                // Each value is compared with the slot's value from the previous pass, and a pass
                // converges only if every comparison returns true.
                object result = CriteriaComparer.CompareWithCriteria(value, slot.Payload, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", 2), Engine.GetCalcSettings().GetCaseSensitive());
                if (result == null || !(result is bool) || !(bool)result)
                {
                    converged = false;
                }
                // The new value becomes the baseline for the next pass.
                slot.Payload = value;
                slot.Source.SetValue(value, (byte)2);
            }
            if (converged)
            {
                break;
            }
        }
        for (int index = 0; index < pendingEntries.Count; index++)
        {
            ((ArrayRange)pendingEntries[index]).IsActive = false;
        }
        for (int index = initialCount; index < evaluationStack.Count; index++)
        {
            ((StateSlot)evaluationStack[index]).Source.SetCircular(false);
        }
        // Emptying both collections lets a later cycle start fresh.
        cacheTable.Clear();
        evaluationStack.Clear();
        isEvaluating = false;
    }

    internal object GetOrCreateEntry(EvaluationContext context)
    {
        if (!context.HasFormula())
        {
            return context.GetValue();
        }
        byte state = context.GetState();
        // The cell is reached again while its own evaluation is under way, so this is a circular
        // reference.
        if (state == 1)
        {
            if (!Engine.GetCalcSettings().IsIterationEnabled())
            {
                context.SetState((byte)2);
                // Without pending records the cycle yields an error value; with them, the cell is
                // flagged circular and keeps its cached value.
                if (!hasPendingRecords)
                {
                    return ErrorValue.Invalid;
                }
                context.SetCircular(true);
                return context.GetCachedValue();
            }
            // The key is built from the sheet name and the address, so each cell gets at most one
            // slot.
            string key = context.GetWorksheet().GetSheet().GetName() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", 17) + context.GetAddress();
            if (EntryTable[(object)key] != null)
            {
                StateSlot existing = (StateSlot)EntryTable[(object)key];
                // The first repeat of a registered slot starts iteration; repeats during iteration
                // return the slot's last value.
                if (!isEvaluating)
                {
                    ResetState();
                }
                return existing.Payload;
            }
            // The slot is seeded with the cached value, so the first pass compares against the
            // cell's earlier value.
            StateSlot slot = new StateSlot();
            FormulaNode slotNode = Engine.GetCalcEngine().GetParser().Parse(context);
            slot.Handle = slotNode;
            slot.Index = 1;
            slot.Payload = context.GetCachedValue();
            slot.IsDirty = false;
            slot.Count = cacheTable.Count;
            slot.Source = context;
            context.SetCircular(true);
            EntryTable[(object)key] = (object)slot;
            evaluationStack.Add((object)slot);
            EvaluateOperand2(slotNode, context);
            return context.GetValue();
        }
        if (state != 0)
        {
            return context.GetValue();
        }
        // For a shared formula whose master's range is incomplete, the range is evaluated up to
        // this cell, which may finish it.
        if (context.GetFormulaTokens() != null && Engine.GetCalcEngine().GetParser().CanEvaluate((byte)1, context.GetFormulaTokens()))
        {
            EvaluationContext master = context.GetMasterCell();
            if (master != null && master.GetState() == 0 && master.GetRangeInfo() != null && !master.GetRangeInfo().IsComplete())
            {
                ProcessRecordRange(master, context);
            }
        }
        if (context.GetState() != 0)
        {
            return context.GetValue();
        }
        context.SetState((byte)1);
        FormulaNode node = Engine.GetCalcEngine().GetParser().Parse(context);
        if (hasPendingRecords && Engine.GetCalcEngine().GetParser().HasErrors())
        {
            node = null;
        }
        if (node == null)
        {
            context.SetState((byte)2);
            return context.GetCachedValue();
        }
        object value = EvaluateOperand2(node, context);
        if (context.IsCircular() & !isEvaluating)
        {
            context.SetCircular(false);
            context.SetState((byte)2);
            return context.GetValue();
        }
        if (context.IsArrayFormula())
        {
            FormulaCopier.CopyResult(value, context);
        }
        else
        {
            context.SetValue(value, (byte)2);
        }
        // Null and array results fall back to what the cell stored.
        if (value == null || value is Array)
        {
            return context.GetValue();
        }
        return value;
    }

    /// <summary>
    /// Creates the slot table and the evaluation stack together, so evaluationStack is set whenever
    /// it is reached through this property.
    /// </summary>
    internal System.Collections.Hashtable EntryTable
    {
        get
        {
            if (cacheTable == null)
            {
                cacheTable = new System.Collections.Hashtable();
                evaluationStack = new System.Collections.ArrayList();
            }
            return cacheTable;
        }
    }

    internal void FlushRecords()
    {
        bool needsReset = true;
        // Each depth error adds another depth limit: with a limit of 100 and two errors, the value
        // ends 300 above its start and is then reset to 100.
        accumulatedSize += Engine.GetCalcSettings().GetDepthLimit();
        while (pending.Count > 0)
        {
            if (needsReset)
            {
                // Finished cells are dropped, and index-- keeps the loop on the element that
                // shifted down; the others go back to state 0.
                for (int index = 0; index < pending.Count; index++)
                {
                    EvaluationContext context = (EvaluationContext)pending[index];
                    if (context.GetState() == 2)
                    {
                        pending.RemoveAt(index--);
                    }
                    else
                    {
                        context.SetState((byte)0);
                    }
                }
                needsReset = false;
            }
            try
            {
                EvaluationContext last = (EvaluationContext)pending[pending.Count - 1];
                // The cell is removed before evaluation, so it is no longer in the list if
                // evaluation throws.
                pending.RemoveAt(pending.Count - 1);
                GetOrCreateEntry(last);
            }
            catch (EvaluationDepthException)
            {
                needsReset = true;
                accumulatedSize += Engine.GetCalcSettings().GetDepthLimit();
            }
        }
        accumulatedSize = Engine.GetCalcSettings().GetDepthLimit();
    }
}
#pragma warning restore
