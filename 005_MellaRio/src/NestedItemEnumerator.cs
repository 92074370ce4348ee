/*
 * Walks a RecordList3 row by row and yields each cell of each row's cell list in turn, as one flat
 * sequence. A rowIndex of -1 means iteration has not started, and rows whose cell list is null or
 * empty are skipped.
 */
using System.Collections;

internal class NestedItemEnumerator : IEnumerator
{
    private RecordList3 rows;
    private ArrayList cells;
    private int cellIndex = -1;
    private int rowIndex = -1;

    internal NestedItemEnumerator(RecordList3 rows)
    {
        this.rows = rows;
    }

    /// <summary>
    /// When rows.wcy is zero, nothing is yielded, whatever rows.Count holds.
    /// </summary>
    public bool MoveNext()
    {
        if (this.rows.wcy == 0)
        {
            return false;
        }
        // Once iteration has started, the next cell in the current row is tried before moving on
        // to a later row.
        if (this.rowIndex != -1)
        {
            this.cellIndex++;
            if (this.cellIndex < this.cells.Count)
            {
                return true;
            }
        }
        this.rowIndex++;
        while (this.rowIndex < this.rows.Count)
        {
            CellRow row = this.rows.wdd(this.rowIndex);
            this.cells = row.akdg();
            if ((this.cells != null) && (this.cells.Count > 0))
            {
                this.cellIndex = 0;
                return true;
            }
            this.rowIndex++;
        }
        return false;
    }

    public void Reset()
    {
        this.cellIndex = this.rowIndex = -1;
        this.cells = null;
    }

    object IEnumerator.Current
    {
        get
        {
            // Before the first MoveNext, after Reset, or once past the end, Current gives null
            // instead of throwing.
            if ((this.rowIndex >= 0) && (this.cellIndex >= 0))
            {
                if ((this.cellIndex >= this.cells.Count) || (this.rowIndex >= this.rows.Count))
                {
                    return null;
                }
                return (Cell4) this.cells[this.cellIndex];
            }
            return null;
        }
    }
}
