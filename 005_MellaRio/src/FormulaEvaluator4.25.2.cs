/*
 * Tracks which cells depend on which and recalculates them. RegisterReference records the cell
 * being evaluated (held in aico) under each cell it references, in the dependency map. Recalculate
 * walks that map. It re-evaluates a cell when its stamp differs from aick, marks the cell's
 * dependents stale, and then recurses through the reference map. Both methods read the
 * SheetContext of the current engine aidw. Recalculate temporarily swaps aidw, aico and aidx and
 * restores them. Numeric and string helpers for variance and marker removal sit alongside.
 */
using System;
using System.Collections.Generic;
internal partial class FormulaEvaluator4 : System.IDisposable
{
    /// <summary>
    /// Orders objects by string length, longest first: Compare("A1","AB12") returns 4-2=2, so
    /// "AB12" sorts before "A1".
    /// </summary>
    private class LengthDescendingComparer : System.Collections.IComparer
    {
        public int Compare(object A_0, object A_1)
        {
            return A_1.ToString().Length - A_0.ToString().Length;
        }
    }
    private delegate double DoubleFunction(double A_0);
    public delegate string FormulaFunction(string A_0);
    /// <summary>
    /// Adds aico to the dependency list keyed by A_0, and to the list of every key in A_0's
    /// reference-map entry. It does nothing when aiep is set or no sheet contexts exist.
    /// </summary>
    internal void RegisterReference(string A_0)
    {
        if (this.aiep)
        {
            return;
        }
        if (!this.HasSheetContexts())
        {
            return;
        }
        SheetContext sheetContext = this.GetContext(this.aidw);
        string text = this.aico;
        // When a sheet lookup exists, names without '!' get the current engine's prefix, so the
        // same cell name on different sheets maps to different keys.
        if (sheetContext.sheetLookup != null && text.IndexOf('!') == -1)
        {
            text = (sheetContext.enginePrefixes[this.aidw] as string) + text;
        }
        if (sheetContext.sheetLookup != null && A_0.IndexOf('!') == -1)
        {
            A_0 = (sheetContext.enginePrefixes[this.aidw] as string) + A_0;
        }
        if (this.GetDependencyMap().ContainsKey(A_0))
        {
            System.Collections.ArrayList arrayList = (System.Collections.ArrayList)this.GetDependencyMap()[A_0];
            // Duplicates are skipped, so registering the same reference twice leaves a single
            // entry.
            if (arrayList.IndexOf(text) == -1)
            {
                arrayList.Add(text);
            }
            this.TrackCell(A_0);
            if (!this.GetReferenceMap().ContainsKey(A_0))
            {
                return;
            }
            System.Collections.Hashtable hashtable = (System.Collections.Hashtable)this.GetReferenceMap()[A_0];
            if (hashtable == null)
            {
                return;
            }
            foreach (object current in hashtable.Keys)
            {
                string text2 = current as string;
                System.Collections.ArrayList arrayList2 = (System.Collections.ArrayList)this.GetDependencyMap()[text2];
                // A key from the reference map may have no dependency list yet, so one is created
                // on demand.
                if (arrayList2 == null)
                {
                    arrayList2 = new System.Collections.ArrayList();
                    this.GetDependencyMap().Add(text2, arrayList2);
                }
                if (arrayList2.IndexOf(text) == -1)
                {
                    arrayList2.Add(text);
                }
            }
            return;
        }
        // This is the first reference to A_0, so its list is created and seeded with the current
        // cell.
        System.Collections.ArrayList arrayList3 = new System.Collections.ArrayList();
        this.GetDependencyMap().Add(A_0, arrayList3);
        arrayList3.Add(text);
        if (this.GetReferenceMap().ContainsKey(A_0))
        {
            System.Collections.Hashtable hashtable2 = (System.Collections.Hashtable)this.GetReferenceMap()[A_0];
            if (hashtable2 != null)
            {
                foreach (object current2 in hashtable2.Keys)
                {
                    string text3 = current2 as string;
                    System.Collections.ArrayList arrayList4 = (System.Collections.ArrayList)this.GetDependencyMap()[text3];
                    if (arrayList4 == null)
                    {
                        arrayList4 = new System.Collections.ArrayList();
                        this.GetDependencyMap().Add(text3, arrayList4);
                    }
                    if (arrayList4.IndexOf(text) == -1)
                    {
                        arrayList4.Add(text);
                    }
                }
            }
        }
        this.TrackCell(A_0);
        if (!this.GetDependencyMap().ContainsKey(text))
        {
            return;
        }
        System.Collections.ArrayList arrayList5 = (System.Collections.ArrayList)this.GetDependencyMap()[text];
        // If aico's list is the one just created (A_0 equals text), copying would add to the list
        // being enumerated, which ArrayList rejects with an exception.
        if (arrayList5 == null || arrayList5 == arrayList3)
        {
            return;
        }
        // Appends every cell that depends on the current cell to A_0's new list, without duplicate
        // checks.
        foreach (object current3 in arrayList5)
        {
            arrayList3.Add(current3 as string);
        }
    }
    /// <summary>
    /// Re-evaluates cell A_0 if stale and pushes its value to the engine. It then recursively
    /// recalculates each key in its reference-map entry. Once a cell is in aife it is not expanded
    /// again, which stops endless recursion on cycles.
    /// </summary>
    public void Recalculate(string A_0)
    {
        MellaRio.Calculation.IFormulaEngine aidw = this.aidw;
        SheetContext sheetContext = this.GetContext(this.aidw);
        string text2 = this.GetSheetName(A_0);
        // A sheet-qualified name switches aidw to that sheet's engine. The caller's engine is
        // restored before recursing.
        if (text2.Length > 0)
        {
            this.aidw = (sheetContext.formulaEngines[text2] as MellaRio.Calculation.IFormulaEngine);
        }
        if (!this.GetCalculatedCells().ContainsKey(A_0))
        {
            return;
        }
        CalculatedCell calculatedCell = this.GetCalculatedCells()[A_0] as CalculatedCell;
        // A stamp equal to aick means the cell is already current for this pass, so only the
        // engine update below runs.
        if (calculatedCell.CalculationStamp != this.aick)
        {
            string aico = this.aico;
            this.aico = A_0;
            // While depth is above zero and the cell is listed in activeNames, RecalculateCell is
            // used instead of resolving the formula directly.
            if (this.depth > 0 && this.activeNames.IndexOf(this.aico) > -1)
            {
                this.RecalculateCell(calculatedCell);
            }
            else
            {
                calculatedCell.SetValue(this.ResolveReference(calculatedCell.GetFormula()));
            }
            if (this.GetDependencyMap().ContainsKey(A_0))
            {
                System.Collections.ArrayList arrayList = (System.Collections.ArrayList)this.GetDependencyMap()[A_0];
                foreach (string text in arrayList)
                {
                    CalculatedCell dependentCell = this.GetCalculatedCells()[text] as CalculatedCell;
                    if (dependentCell != null)
                    {
                        // Setting a dependent's stamp to int.MinValue makes it differ from aick
                        // (unless aick is int.MinValue), so the dependent's next Recalculate
                        // re-evaluates it.
                        dependentCell.CalculationStamp = int.MinValue;
                    }
                }
            }
            calculatedCell.CalculationStamp = this.aick;
            this.aico = aico;
        }
        // aidx is forced to true only around the engine update, then set back.
        bool aidx = this.aidx;
        this.aidx = true;
        int rowIndex = this.GetRowIndex(A_0);
        int columnIndex = this.ColumnNumber(A_0);
        if (this.IsUpdateEnabled())
        {
            this.aidw.SetCaculateValue(calculatedCell.GetValue(), rowIndex, columnIndex);
        }
        this.aidx = aidx;
        this.aidw = aidw;
        if (this.aife.Contains(A_0))
        {
            return;
        }
        this.aife.Add(A_0);
        if (!this.GetReferenceMap().ContainsKey(A_0))
        {
            return;
        }
        System.Collections.Hashtable hashtable = (System.Collections.Hashtable)this.GetReferenceMap()[A_0];
        foreach (string text3 in hashtable.Keys)
        {
            this.Recalculate(text3);
        }
    }
    /// <summary>
    /// Computes sample variance: the mean, then the sum of squared deviations divided by n-1. For
    /// {2,4,6}: mean 4, squares 4+0+4=8, result 8/2=4. One element gives 0/0, which is NaN. An
    /// empty array gives 0/-1, which is zero.
    /// </summary>
    private double ComputeVariance(double[] A_0)
    {
        int i;
        int count;
        int j;
        double mean;
        mean = 0.0;
        count = A_0.GetLength(0);
        for (j = 0; j < count; j++)
        {
            mean += A_0[j];
        }
        mean /= (double)count;
        double sum = 0.0;
        for (i = 0; i < count; i++)
        {
            double num2 = A_0[i] - mean;
            sum += num2 * num2;
        }
        return sum / (double)(count - 1);
    }
    private string RemoveMarkers(string A_0)
    {
        if (A_0.IndexOf('\u0092') <= -1)
        {
            return A_0;
        }
        int num = 0;
        int i = A_0.Length - 1;
        while (i > 0)
        {
            if (A_0[i] == this.aifu)
            {
                num--;
            }
            else
            {
                if (A_0[i] == this.SecondDelimiter)
                {
                    num++;
                }
                else
                {
                    if (A_0[i] == '\u0092')
                    {
                        if (num == 0)
                        {
                            A_0 = A_0.Remove(i, 1);
                        }
                    }
                }
            }
            i--;
        }
        return A_0;
    }
    private string NormalizeReference(string A_0)
    {
        int num = A_0.IndexOf(this.aigl);
        while (num > -1)
        {
            int num3 = A_0.Substring(num + 1).IndexOf(this.aigl);
            if (num3 > -1)
            {
                int num2 = A_0.Substring(num + 1).IndexOf(':');
                while (num2 > -1 && num2 < num3)
                {
                    A_0 = A_0.Substring(num2 + num) + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0) + A_0.Substring(num2 + num + 1);
                    num2 = A_0.Substring(num + 1).IndexOf(':');
                }
            }
            num = num3;
        }
        return A_0;
    }
}
