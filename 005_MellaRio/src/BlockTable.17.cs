/*
 * Reads, compares and rewrites cells in this sheet's row table. ReadCellBlock copies the value
 * types of a rectangle into an array. FindMatchingRuns flags rows that repeat an earlier row over
 * a column span and deletes each contiguous run of flagged rows through WriteRange. CollectCells
 * first marks the matching records from Settings().sth() in a hashtable, then hands that table to
 * Matcher.anup while scanning cells on this sheet or on every sheet. CreateNode builds a
 * CellComment whose index comes from MeasureSpan, then fills its empty border edges from adjacent
 * cells.
 */
using System;
using System.Collections;
using System.Collections.Generic;

internal partial class BlockTable : IEnumerable
{
    public CellValueType2[,] ReadCellBlock(int firstRow, int firstColumn, int rowCount, int columnCount)
    {
        // A zero count in either direction yields null rather than an empty array.
        if (rowCount == 0)
        {
            return null;
        }
        if (columnCount == 0)
        {
            return null;
        }
        // The range passed is inclusive: firstRow 3 with rowCount 2 covers rows 3 to 4.
        RangeHelper.babo(firstRow, firstColumn, firstRow + rowCount - 1, firstColumn + columnCount - 1);
        CellValueType2[,] result = new CellValueType2[rowCount, columnCount];
        for (int rowIndex = 0; rowIndex < rowCount; rowIndex++)
        {
            Row2 row = nodes.viw(firstRow + rowIndex, true, false);
            // A missing row or a row with no cells fills the whole result row with Blank, so
            // callers never see a default entry.
            if (row == null || row.ajbj() == 0)
            {
                for (int columnIndex = 0; columnIndex < columnCount; columnIndex++)
                {
                    result[rowIndex, columnIndex] = CellValueType2.Blank;
                }
                continue;
            }
            for (int columnIndex = 0; columnIndex < columnCount; columnIndex++)
            {
                // Result column c is read from sheet column c + firstColumn, so the array is
                // always zero-based whatever the start column.
                Cell2 cell = row.ajbw(columnIndex + firstColumn);
                if (cell == null)
                {
                    result[rowIndex, columnIndex] = CellValueType2.Blank;
                }
                else
                {
                    result[rowIndex, columnIndex] = cell.tse();
                }
            }
        }
        return result;
    }

    public void RenderRange(Bounds2 bounds, int index, FormulaSource source, int[] rows)
    {
        // Passes true, false and true as the three flags.
        RenderRange(bounds, index, source, rows, true, false, true);
    }

    public void RenderRange(Bounds2 bounds, int index, FormulaSource source, int[] rows, bool firstFlag, bool secondFlag, bool thirdFlag)
    {
        // A null row list does nothing.
        if (rows == null)
        {
            return;
        }
        // The flag from Settings().stw().aeqd() picks the pass: FallbackPass when it is false,
        // RowShifter otherwise, and never both.
        if (!Settings().stw().aeqd())
        {
            new FallbackPass(this).atzs(bounds, index, source, rows, firstFlag, secondFlag, thirdFlag);
            return;
        }
        new RowShifter(this).ShiftRows(bounds, index, source, rows, firstFlag, secondFlag, thirdFlag);
    }

    public void RefreshRows()
    {
        for (int rowIndex = 0; rowIndex < afqt().Count; rowIndex++)
        {
            Row2 row = afqt().vix(rowIndex);
            int count = row.ajbj();
            for (int cellIndex = 0; cellIndex < count; cellIndex++)
            {
                Cell2 cell = row.ajbq(cellIndex);
                // Only cells whose tsb() is true are touched; each gets its own ttv() result
                // passed back through trw.
                if (cell.tsb())
                {
                    cell.trw(cell.ttv());
                }
            }
        }
    }

    public void FindMatchingRuns(int firstRow, int firstColumn, int lastRow, int lastColumn)
    {
        // lastRow is clamped to GetSpanCount(0); a result of -1 or a range ending before firstRow
        // makes the call a no-op.
        if (lastRow > GetSpanCount(0))
        {
            lastRow = GetSpanCount(0);
        }
        if (lastRow == -1 || lastRow < firstRow)
        {
            return;
        }
        // Flags are indexed relative to firstRow; a true entry marks a row that repeats an earlier
        // row in the range.
        bool[] duplicates = new bool[lastRow - firstRow + 1];
        for (int rowIndex = firstRow; rowIndex <= lastRow; rowIndex++)
        {
            // A row already flagged is not used as a source, since any row it matches was already
            // compared against the earlier row it repeats.
            if (duplicates[rowIndex - firstRow])
            {
                continue;
            }
            Row2 source = afrd(rowIndex);
            for (int otherIndex = rowIndex + 1; otherIndex <= lastRow; otherIndex++)
            {
                if (duplicates[otherIndex - firstRow])
                {
                    continue;
                }
                bool same = true;
                Row2 target = afrd(otherIndex);
                // Two missing rows count as equal without any column check.
                if (source == null && target == null)
                {
                    duplicates[otherIndex - firstRow] = true;
                    continue;
                }
                for (int column = firstColumn; column <= lastColumn; column++)
                {
                    Cell2 left = source != null ? source.ajbw(column) : null;
                    Cell2 right = target != null ? target.ajbw(column) : null;
                    // A missing cell and a Blank cell are treated alike, so a missing left cell
                    // matches a blank right one but not a cell holding a value.
                    if (left == null || left.tse() == CellValueType2.Blank)
                    {
                        if (right == null || right.tse() == CellValueType2.Blank)
                        {
                            continue;
                        }
                        same = false;
                        break;
                    }
                    if (right == null)
                    {
                        same = false;
                        break;
                    }
                    CellValueType2 type = left.tse();
                    if (type != right.tse())
                    {
                        same = false;
                        break;
                    }
                    // Equal ttv() results settle the match at once; otherwise the value is
                    // compared through the getter for its type.
                    if (left.ttv() == right.ttv())
                    {
                        continue;
                    }
                    bool equal;
                    switch (type)
                    {
                        case CellValueType2.Number:
                            equal = left.tss() == right.tss();
                            break;
                        case CellValueType2.DateTime:
                            equal = left.trs() == right.trs();
                            break;
                        case CellValueType2.String:
                            equal = left.tsj() == right.tsj();
                            break;
                        case CellValueType2.Blank:
                            equal = true;
                            break;
                        case CellValueType2.Boolean:
                            equal = left.tsq() == right.tsq();
                            break;
                        case CellValueType2.Error:
                            equal = left.tsj() == right.tsj();
                            break;
                        default:
                            equal = false;
                            break;
                    }
                    if (!equal)
                    {
                        same = false;
                        break;
                    }
                }
                if (same)
                {
                    duplicates[otherIndex - firstRow] = true;
                }
            }
        }
        // removed counts rows already deleted, and each later run's start is shifted back by it.
        // Example: firstRow 10 with flags F,T,T,F,T deletes rows 11 to 12, then row 10+4-2 = 12.
        int removed = 0;
        for (int index = 0; index < duplicates.Length; index++)
        {
            if (!duplicates[index])
            {
                continue;
            }
            int start = index;
            int count = 1;
            while (index + 1 < duplicates.Length && duplicates[index + 1])
            {
                count++;
                index++;
            }
            int first = firstRow + start - removed;
            int last = first + count - 1;
            // Each run of adjacent flagged rows is deleted in one call over the column span given.
            WriteRange(first, firstColumn, last, lastColumn, MergeMode.Delete);
            removed += count;
        }
    }

    public void WriteRowTexts()
    {
        for (int rowIndex = 0; rowIndex < afqt().Count; rowIndex++)
        {
            Row2 row = afqt().vix(rowIndex);
            // The cell count is reread on every pass of the inner loop.
            for (int cellIndex = 0; cellIndex < row.ajbj(); cellIndex++)
            {
                Cell2 cell = row.ajbq(cellIndex);
                // Only Text cells are rewritten; a null or empty text is skipped, and any other
                // text is written back through tro with true.
                if (cell.tsf() != AxisKind2.Text)
                {
                    continue;
                }
                string text = cell.tsj();
                if (text == null)
                {
                    continue;
                }
                if (text == "")
                {
                    continue;
                }
                cell.tro(text, true);
            }
        }
    }

    public Cell2[] CollectCells(bool allSheets, int row, int column)
    {
        // The reference is built from Settings().suj() and this table's bucket id, then reused by
        // every Matcher.anup call below.
        var reference = Settings().suf().lyj(Settings().suj(), bucket.ljz(), bucket.ljz());
        // Keys are record indices into Settings().sth(); the table is filled here and then passed
        // into every Matcher.anup call in the cell scan.
        Hashtable hashtable = new Hashtable();
        for (int index = 0; index < Settings().sth().Count; index++)
        {
            CellRecord2 record = Settings().sth().qhr(index);
            // Records whose zkf() is null are never marked.
            if (record.zkf() == null)
            {
                continue;
            }
            Observer range = record.zli();
            // Containment test on the same bucket: lov/lor give the start row and row count,
            // low/los the start column and column count. Example: lov 5 and lor 3 cover rows 5 to
            // 7.
            if (range != null
                && range.loq().ljz() == bucket.ljz()
                && range.lov() <= row
                && range.lov() + range.lor() - 1 >= row
                && range.low() <= column
                && range.low() + range.los() - 1 >= column)
            {
                hashtable[index] = true;
                continue;
            }
            if (Matcher.anup(0, 0, record.zkf(), -1, -1, row, column, reference, this, false, hashtable))
            {
                hashtable[index] = true;
            }
        }
        ArrayList cells = new ArrayList();
        for (int sheetIndex = 0; sheetIndex < Settings().Count; sheetIndex++)
        {
            BlockTable table = Settings().stx(sheetIndex).lhr();
            // Only this table is scanned unless allSheets is set; isCurrent tells Matcher whether
            // the cell lies on this sheet.
            bool isCurrent = table == this;
            if (!isCurrent && !allSheets)
            {
                continue;
            }
            for (int rowIndex = 0; rowIndex < table.afqt().Count; rowIndex++)
            {
                Row2 current = table.afqt().vja(rowIndex);
                ArrayList rowCells = current.ajbk();
                for (int cellIndex = 0; cellIndex < rowCells.Count; cellIndex++)
                {
                    Cell2 cell = (Cell2)rowCells[cellIndex];
                    // Only cells whose tsb() is true are candidates.
                    if (!cell.tsb())
                    {
                        continue;
                    }
                    if (Matcher.anup(cell.trx(), cell.trz(), cell.trk(), -1, -1, row, column, reference, table, isCurrent, hashtable))
                    {
                        cells.Add(cell);
                    }
                }
            }
        }
        // The matches are copied into a typed array in scan order.
        Cell2[] result = new Cell2[cells.Count];
        for (int index = 0; index < cells.Count; index++)
        {
            result[index] = (Cell2)cells[index];
        }
        cells.Clear();
        return result;
    }

    private void LinkNodeNeighbors(CellComment node, int row, int column)
    {
        // An edge is filled from a neighbour only when the node has no anxo() or that edge's
        // aztt() is 0, so a value already set is kept.
        if (node.anxo() == null || node.anxw().aafu(BorderEdge.Top).aztt() == 0)
        {
            // Above and below, the neighbour is read only when afrf on that row returns false;
            // left and right have no such check.
            if (!afrf(row - 1))
            {
                Cell2 above = afqo(row - 1, column);
                if (above != null)
                {
                    CellComment neighbor = above.tsu();
                    // The neighbour's facing edge supplies both the aztt() value, through aztr,
                    // and its azto data, through gzu. Example: a bottom edge with a nonzero aztt()
                    // in the cell above becomes this node's top edge.
                    if (neighbor.anxo() != null && neighbor.anxw().aafu(BorderEdge.Bottom).aztt() != 0)
                    {
                        node.anxw().aafu(BorderEdge.Top).aztr(neighbor.anxw().aafu(BorderEdge.Bottom).aztt());
                        node.anxw().aafu(BorderEdge.Top).azto.gzu(neighbor.anxw().aafu(BorderEdge.Bottom).azto);
                    }
                }
            }
        }
        if (node.anxo() == null || node.anxw().aafu(BorderEdge.Bottom).aztt() == 0)
        {
            if (!afrf(row + 1))
            {
                Cell2 below = afqo(row + 1, column);
                if (below != null)
                {
                    CellComment neighbor = below.tsu();
                    if (neighbor.anxo() != null && neighbor.anxw().aafu(BorderEdge.Top).aztt() != 0)
                    {
                        node.anxw().aafu(BorderEdge.Bottom).aztr(neighbor.anxw().aafu(BorderEdge.Top).aztt());
                        node.anxw().aafu(BorderEdge.Bottom).azto.gzu(neighbor.anxw().aafu(BorderEdge.Top).azto);
                    }
                }
            }
        }
        // The four edges are handled independently, each from the cell sharing that side.
        if (node.anxo() == null || node.anxw().aafu(BorderEdge.Left).aztt() == 0)
        {
            Cell2 before = afqo(row, column - 1);
            if (before != null)
            {
                CellComment neighbor = before.tsu();
                if (neighbor.anxo() != null && neighbor.anxw().aafu(BorderEdge.Right).aztt() != 0)
                {
                    node.anxw().aafu(BorderEdge.Left).aztr(neighbor.anxw().aafu(BorderEdge.Right).aztt());
                    node.anxw().aafu(BorderEdge.Left).azto.gzu(neighbor.anxw().aafu(BorderEdge.Right).azto);
                }
            }
        }
        if (node.anxo() == null || node.anxw().aafu(BorderEdge.Right).aztt() == 0)
        {
            Cell2 after = afqo(row, column + 1);
            if (after != null)
            {
                CellComment neighbor = after.tsu();
                if (neighbor.anxo() != null && neighbor.anxw().aafu(BorderEdge.Left).aztt() != 0)
                {
                    node.anxw().aafu(BorderEdge.Right).aztr(neighbor.anxw().aafu(BorderEdge.Left).aztt());
                    node.anxw().aafu(BorderEdge.Right).azto.gzu(neighbor.anxw().aafu(BorderEdge.Left).azto);
                }
            }
        }
    }

    public CellComment CreateNode(int row, int column)
    {
        // When MeasureSpan returns -1, index 15 is used instead.
        int index = MeasureSpan(row, column);
        if (index == -1)
        {
            index = 15;
        }
        CellComment node = new CellComment(Settings());
        node.anxr(Settings(), index);
        // Neighbour linking runs after anxr has initialised the node with Settings() and the
        // index.
        LinkNodeNeighbors(node, row, column);
        return node;
    }

    internal int MeasureSpan(int row, int column)
    {
        // The cell at the position is looked up with fixed flags, and IndexOf2 turns the cell, row
        // and column into the index.
        Cell2 cell = nodes.viw(row, column, true, false, false);
        return IndexOf2(cell, row, column);
    }
}
