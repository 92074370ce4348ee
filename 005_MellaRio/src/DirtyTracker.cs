/*
 * Collects a set of cells and their dependents without duplicates, then hands them out one at a
 * time. Cells enter through Track, either directly or from Propagate. Propagate seeds the set with
 * every cell in DirtyCells, then follows each tracked cell's Enumerate() and Elements() results
 * until nothing new appears. A packed ulong key in trackedKeys detects repeats, and trackedCells
 * keeps insertion order for Next and Remaining. Reset and FlushDependents empty the set but leave
 * DirtyCells untouched.
 */
using System.Collections;
using System;

internal class DirtyTracker
{
    /// <summary>
    /// Keys are the packed ulongs built in Contains and Track. This table grows in step with
    /// trackedCells, so both always have the same Count.
    /// </summary>
    private Hashtable trackedKeys = new Hashtable(8);
    internal Hashtable DirtyCells = new Hashtable(8);
    private ArrayList trackedCells = new ArrayList(8);
    private int nextIndex;

    public void Reset()
    {
        trackedKeys.Clear();
        trackedCells.Clear();
        nextIndex = 0;
    }

    public void FlushDependents()
    {
        if (trackedCells.Count > 0)
        {
            foreach (CellValue8 cell in trackedCells)
                cell.ClearChildren();
        }
        trackedKeys.Clear();
        trackedCells.Clear();
        nextIndex = 0;
    }

    public bool Contains(CellValue8 cell)
    {
        // Packs lpx() into bits from 34 up, uac() from bit 14 and Column() below that; for example
        // 1, 2 and 3 give 17179869184 + 32768 + 3 = 17179901955. Keys stay distinct only while
        // Column() is below 16384 and uac() is below 2^20.
        return trackedKeys.Contains(((((
            (((ulong)cell.Sheet().agpp().lpx()) << 34) +
            (((ulong)cell.uac()) << 14)) +
            (((ulong)cell.Column()))))));
    }

    public void Track(CellValue8 cell)
    {
        ulong key = ((((
            (((ulong)cell.Sheet().agpp().lpx()) << 34) +
            (((ulong)cell.uac()) << 14)) +
            (((ulong)cell.Column())))));
        if (!trackedKeys.Contains(key))
        {
            trackedKeys[key] = 0;
            trackedCells.Add(cell);
            cell.uac((byte)0);
        }
    }

    public void AddDirty(CellValue8 cell)
    {
        DirtyCells[cell] = 0;
    }

    public CellValue8 Next()
    {
        if (trackedKeys.Count == 0 || nextIndex == trackedCells.Count)
            return null;
        CellValue8 next = (CellValue8)trackedCells[nextIndex];
        nextIndex++;
        return next;
    }

    public int Count()
    {
        return trackedKeys.Count;
    }

    public int Remaining()
    {
        return (trackedKeys.Count - nextIndex);
    }

    public void Propagate()
    {
        if (DirtyCells.Count > 0)
        {
            IEnumerator dirty = DirtyCells.Keys.GetEnumerator();
            while (dirty.MoveNext())
            {
                CellValue8 cell = (CellValue8)dirty.Current;
                cell.uac((byte)0);
                Track(cell);
            }
        }

        // The bound is reread on each iteration, so cells tracked inside this loop are visited
        // too; the loop ends only when the index catches up with the set.
        for (int index = 0; index < trackedKeys.Count; index++)
        {
            CellValue8 cell = (CellValue8)trackedCells[index];
            IEnumerator dependents = cell.Enumerate();
            if (dependents != null)
            {
                while (dependents.MoveNext())
                {
                    Track((CellValue8)dependents.Current);
                }
            }

            ArrayList elements = cell.Elements();
            if (elements.Count > 0)
            {
                foreach (CellValue8 element in elements)
                    Track(element);
            }
        }
    }
}
