/*
 * Walks the rows of a record table and yields each Cell4 inside a CellBounds window. A row
 * qualifies when its akdk() is between context.Left and context.aeer, and a cell when its ube() is
 * between context.aees and context.Bottom. rowIdx, colIdx and cells keep the position between
 * MoveNext calls, and Current reads it.
 */
using System;
using System.Collections;

internal class NestedEnumerator : System.Collections.IEnumerator
{
    bool finished;
    CellBounds context;
    System.Collections.ArrayList cells;
    int colIdx = -1;
    int rowIdx = -1;

    RecordList3 rows;

    internal NestedEnumerator(RecordTable3 block, CellBounds context)
    {
        this.context = context;
        this.rows = block.agqj();
    }

    public bool MoveNext()
    {
        if (finished)
            return false;

        if (rows.wcy == 0)
        {
            finished = true;
            return false;
        }

        // After a hit, the next call tries the following cell in the same row, checking only
        // context.Bottom, before it scans later rows.
        if (rowIdx != -1)
        {
            colIdx++;
            if (colIdx < this.cells.Count)
            {
                CellRow current = null;
                Cell4 next = (Cell4)this.cells[colIdx];
                if (next.ube() <= context.Bottom)
                    return true;
            }
        }

        rowIdx++;
        while (rowIdx < rows.Count)
        {
            CellRow r = rows.wdd(rowIdx);
            if (r.akdk() >= context.Left)
            {
                // The scan ends at the first row past context.aeer, so rows after it are never
                // visited.
                if (r.akdk() > context.aeer)
                    break;

                this.cells = r.akdg();
                if (this.cells != null && this.cells.Count > 0)
                {
                    colIdx = 0;
                    while (colIdx < this.cells.Count)
                    {
                        Cell4 cell = (Cell4)this.cells[colIdx];
                        if (cell.ube() < context.aees)
                        {
                            colIdx++;
                            continue;
                        }

                        // A cell past context.Bottom ends the scan of this row, and the search
                        // moves on to the next row.
                        if (cell.ube() > context.Bottom)
                            break;

                        return true;
                    }
                }
            }
            rowIdx++;
        }

        finished = true;
        return false;
    }

    public void Reset()
    {
        cells = null;
        finished = false;
        rowIdx = -1;
        colIdx = -1;
    }

    object IEnumerator.Current
    {
        get
        {
            if (finished)
                return null;
            // The colIdx check comes before any use of cells, which is null before the first hit
            // and after Reset.
            if (colIdx == -1)
                return null;
            if (rowIdx == -1)
                return null;
            if (colIdx < 0)
                return null;
            if (colIdx >= this.cells.Count)
                return null;
            return (Cell4)this.cells[colIdx];
        }
    }
}
