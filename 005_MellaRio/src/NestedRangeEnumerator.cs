/*
 * Walks the cells of a grid that fall inside a rectangular range, one row block at a time, by
 * moving block and cell indexes over the blocks taken at construction. MoveNext positions on the
 * next cell within the range. Current reads the cell at that position. Reset rewinds the indexes
 * but keeps the same block collection.
 */
using System;
using System.Collections;

/// <summary>
/// Enumerates the cells of a range, row block by row block.
/// </summary>
internal class NestedRangeEnumerator:IEnumerator
{
    private bool finished=false;
    private int cellIndex = -1;
    private int blockIndex = -1;
    private CellRange4 range;
    private ArrayList cells = null;
    private CellBlockCollection blocks;
    /// <summary>
    /// The block collection is fetched once here, so Reset does not fetch it again.
    /// </summary>
    internal NestedRangeEnumerator(CellGrid clay,CellRange4 _SortOption)
    {
        range=_SortOption;
        blocks = clay.GetBlocks();
    }


    #region IEnumerator Members

    public bool MoveNext()
    {
        if (finished) return false;
        if (blocks.CellCount == 0)
        {
            finished = true;
            return false;
        }
        // On the first call, the scan starts at block 0 instead of advancing a cell.
        if (blockIndex == -1)
        {
            blockIndex++;
        }
        else
        {
            cellIndex++;
            bool nextBlock = false;
            // The block is left once its cells run out or a column passes LastColumn. The column
            // is not re-checked against FirstColumn, because the cell before it was already in
            // range.
            if (cellIndex >= cells.Count)
                nextBlock = true;
            else if (((CellValue8)cells[cellIndex]).Column > range.LastColumn)
                nextBlock = true;
            if (!nextBlock) return true;
            blockIndex++;
        }
        while(blockIndex<blocks.Count)
        {
            CellInfo4 cc=blocks.GetBlock(blockIndex);
            // Blocks above FirstRow are skipped, and the first block below LastRow ends the whole
            // walk.
            if(cc.Row<range.FirstRow) {blockIndex++;continue;}
            if(cc.Row>range.LastRow) break;
            cells=cc.Cells;
            if (cells != null && cells.Count > 0)
            {
                cellIndex = 0;
                while(cellIndex<cells.Count)
                {
                    CellValue8 ri=(CellValue8)cells[cellIndex];
                    if(ri.Column<range.FirstColumn) {cellIndex++;continue;}
                    // The first cell past LastColumn ends the scan of this block, so later cells
                    // in the block are not visited.
                    if(ri.Column>range.LastColumn) break;
                    return true;
                }
            }
            blockIndex++;
        }
        finished=true;
        return false;
    }

    object IEnumerator.Current
    {
        get
        {
            while (true)
            {
                while(true)
                {
                    if (finished) break;
                    // Current returns null before the first MoveNext, after the end, or after
                    // Reset.
                    if (cellIndex == -1) break;
                    if (blockIndex == -1) break;
                    if (cellIndex < 0) break;
                    if (cellIndex >= cells.Count) break;
                    return (CellValue8)cells[cellIndex];
                }
                break;
            }
            return null;
        }
    }

    public void Reset()
    {
        cellIndex = -1;
        blockIndex = -1;
        cells = null;
        finished=false;
    }

    #endregion


}
