/*
 * Reorders the rows or columns of a rectangular block so that the values in one or more key lines
 * end up ascending or descending; the block is given by a start and a count in each direction.
 * Each Sort overload checks its keys, wraps every cell of the first key line in a cf and orders
 * that list with List.Sort through cf's own comparison. ArrangeByKey then moves whole lines into
 * place by swapping pairs of them. With several keys, SortGroups finds runs that tie on the
 * previous key and sorts each run by the next key, recursing until no keys remain. The orientation
 * set at construction decides throughout whether rows move (Vertical) or columns move
 * (Horizontal).
 */
using System;
using System.Collections.Generic;
using Spire.Spreadsheet.Forms;

internal class RangeSorter {
    /// <summary>
    /// Passed into every cf that is built, and used by SwapCells for every exchange.
    /// </summary>
    private bm owner;
    private int firstRow;
    private int firstColumn;
    private int rowCount;
    private int columnCount;
    private bool caseSensitive;
    /// <summary>
    /// The constructor always overwrites this default. Vertical means key indexes name columns and
    /// rows are moved; Horizontal is the reverse.
    /// </summary>
    private SortOrientation orientation = SortOrientation.Vertical;

    public RangeSorter(bm owner, int firstRow, int firstColumn, int rowCount, int columnCount, SortOrientation orientation, bool caseSensitive) {
        this.owner = owner;
        this.firstRow = firstRow;
        this.firstColumn = firstColumn;
        this.rowCount = rowCount;
        this.columnCount = columnCount;
        this.orientation = orientation;
        this.caseSensitive = caseSensitive;
        // This runs after every field is assigned because IsValid reads the fields. A negative
        // start or a zero count throws, so no sorter exists over an empty block.
        if (!IsValid()) {
            throw new ArgumentException();
        }
    }

    public void Sort(int keyIndex) {
        Sort(keyIndex, SortOrder.Ascending);
    }

    /// <summary>
    /// keyIndex is an absolute sheet index, not one relative to the block. For example, Vertical
    /// with firstColumn 2 and columnCount 3 accepts only 2, 3 or 4.
    /// </summary>
    public void Sort(int keyIndex, SortOrder order) {
        List<cf> cells = null;
        if (!IsKeyInRange(keyIndex)) {
            throw new ArgumentOutOfRangeException(nameof(keyIndex));
        }
        cells = new List<cf>();
        if (orientation.Equals(SortOrientation.Vertical)) {
            // The loop builds one cf per row of the block from the key column. For example,
            // firstRow 5 with rowCount 3 visits rows 5, 6 and 7.
            for (int row = firstRow; row < rowCount + firstRow; row++) {
                cells.Add(new cf(owner, row, keyIndex, caseSensitive));
            }
        } else if (orientation.Equals(SortOrientation.Horizontal)) {
            for (int column = firstColumn; column < columnCount + firstColumn; column++) {
                cells.Add(new cf(owner, keyIndex, column, caseSensitive));
            }
        }
        ArrangeByKey(cells, keyIndex, firstRow, firstColumn, rowCount, columnCount, order);
    }

    /// <summary>
    /// Every key defaults to ascending. An empty array reaches the two-array overload, which throws
    /// ArgumentException.
    /// </summary>
    public void Sort(int[] keyIndexes) {
        SortOrder[] orders = new SortOrder[keyIndexes.Length];
        for (int i = 0; i < keyIndexes.Length; i++) {
            orders[i] = SortOrder.Ascending;
        }
        Sort(keyIndexes, orders);
    }

    /// <summary>
    /// Keys are applied in priority order, and orders[i] belongs to keyIndexes[i]. All keys are
    /// range-checked before anything moves, so a bad key leaves the block unchanged.
    /// </summary>
    public void Sort(int[] keyIndexes, SortOrder[] orders) {
        if (keyIndexes.Length != orders.Length) {
            throw new ArgumentException(nameof(keyIndexes), nameof(orders));
        }
        if (keyIndexes.Length <= 0) {
            throw new ArgumentException(nameof(keyIndexes), nameof(orders));
        }
        for (int i = 0; i < keyIndexes.Length; i++) {
            if (!IsKeyInRange(keyIndexes[i])) {
                throw new ArgumentOutOfRangeException(nameof(keyIndexes));
            }
        }
        List<cf> cells = new List<cf>();
        int primaryKey = keyIndexes[0];
        if (orientation.Equals(SortOrientation.Vertical)) {
            for (int row = firstRow; row < rowCount + firstRow; row++) {
                cells.Add(new cf(owner, row, primaryKey, caseSensitive));
            }
        } else if (orientation.Equals(SortOrientation.Horizontal)) {
            for (int column = firstColumn; column < columnCount + firstColumn; column++) {
                cells.Add(new cf(owner, primaryKey, column, caseSensitive));
            }
        }
        // The first pass reorders the whole block by the primary key. Later keys only reorder
        // lines inside runs that tie on an earlier key.
        ArrangeByKey(cells, primaryKey, firstRow, firstColumn, rowCount, columnCount, orders[0]);
        if (keyIndexes.Length <= 1) {
            return;
        }
        // The first key and its order are dropped. keyIndexes[0] is passed on as previousKey so
        // that SortGroups can find ties on it.
        int[] restKeys = new int[keyIndexes.Length - 1];
        for (int i = 1; i < keyIndexes.Length; i++) {
            restKeys[i - 1] = keyIndexes[i];
        }
        SortOrder[] restOrders = new SortOrder[orders.Length - 1];
        for (int i = 1; i < orders.Length; i++) {
            restOrders[i - 1] = orders[i];
        }
        SortGroups(restKeys, keyIndexes[0], firstRow, firstColumn, rowCount, columnCount, restOrders);
    }

    private bool IsValid() {
        if (firstRow < 0) {
            return false;
        }
        if (firstColumn < 0) {
            return false;
        }
        if (rowCount <= 0) {
            return false;
        }
        if (columnCount > 0) {
            return true;
        } else {
            return false;
        }
    }

    private bool IsKeyInRange(int keyIndex) {
        if (orientation.Equals(SortOrientation.Vertical)) {
            if (keyIndex < firstColumn) {
                return false;
            }
            if (keyIndex < firstColumn + columnCount) {
                return true;
            }
            return false;
        } else if (orientation.Equals(SortOrientation.Horizontal)) {
            if (keyIndex < firstRow) {
                return false;
            }
            if (keyIndex < firstRow + rowCount) {
                return true;
            }
            return false;
        }
        // Any other orientation value accepts every key.
        return true;
    }

    /// <summary>
    /// These parameters shadow the fields of the same names, so the passed bounds, not the whole
    /// block, limit the work; that lets SortGroups reuse this method on one run. The owner,
    /// orientation and caseSensitive fields still apply.
    /// </summary>
    private void ArrangeByKey(List<cf> cells, int keyIndex, int firstRow, int firstColumn, int rowCount, int columnCount, SortOrder order) {
        // This ascending sort uses cf's default comparison. Descending order is made by reversing
        // the result, so tied entries come out in the reverse of their ascending order.
        cells.Sort();
        List<cf> sorted = null;
        if (order.Equals(SortOrder.Descending)) {
            sorted = new List<cf>();
            for (int i = cells.Count - 1; i >= 0; i--) {
                sorted.Add(cells[i]);
            }
        } else {
            sorted = cells;
        }
        if (orientation.Equals(SortOrientation.Vertical)) {
            // Position i receives the i-th sorted entry by swapping two whole rows across the
            // column span. displaced is built for the target row before the swap. After the swap,
            // that row's former content sits at currentRow, so any later entry that Equals
            // displaced is handed currentRow through ᜁ. For example, when the entry found at row 7
            // belongs at row 5, rows 5 and 7 are swapped, and the entry matching the old row 5 is
            // given 7.
            for (int i = 0; i < sorted.Count; i++) {
                cf cell = sorted[i];
                int targetRow = firstRow + i;
                int currentRow = cell.ᜀ();
                cf displaced = new cf(owner, targetRow, keyIndex, caseSensitive);
                // The entry is already in place, so nothing moves and no later entry needs
                // updating.
                if (targetRow == currentRow) {
                    continue;
                }
                SwapRows(targetRow, currentRow, firstColumn, columnCount);
                cell.ᜁ(targetRow);
                for (int j = i + 1; j < sorted.Count; j++) {
                    cf other = sorted[j];
                    if (displaced.Equals(other)) {
                        other.ᜁ(currentRow);
                    }
                }
            }
        } else if (orientation.Equals(SortOrientation.Horizontal)) {
            // This is the column version of the same swap-into-place pass. displaced is built from
            // the key row at the target column.
            for (int i = 0; i < sorted.Count; i++) {
                cf cell = sorted[i];
                int targetColumn = firstColumn + i;
                int currentColumn = cell.ᜅ();
                cf displaced = new cf(owner, keyIndex, targetColumn, caseSensitive);
                if (targetColumn == currentColumn) {
                    continue;
                }
                SwapColumns(targetColumn, currentColumn, firstRow, rowCount);
                cell.ᜀ(targetColumn);
                for (int j = i + 1; j < sorted.Count; j++) {
                    cf other = sorted[j];
                    if (displaced.Equals(other)) {
                        other.ᜀ(currentColumn);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Walks the bounds along previousKey and compares each cell with the first cell of the current
    /// run; a run ends at a nonzero CompareTo or at the last line. For example, values a, a, b, b,
    /// b in rows 5 to 9 give the run 5 to 6 and the run 7 to 9, and each run is sorted by
    /// keyIndexes[0].
    /// </summary>
    private void SortGroups(int[] keyIndexes, int previousKey, int firstRow, int firstColumn, int rowCount, int columnCount, SortOrder[] orders) {
        List<cf> group = new List<cf>();
        if (orientation.Equals(SortOrientation.Vertical)) {
            group.Add(new cf(owner, firstRow, previousKey, caseSensitive));
            for (int row = firstRow + 1; row < rowCount + firstRow; row++) {
                cf head = group[0];
                cf cell = new cf(owner, row, previousKey, caseSensitive);
                if (head.CompareTo(cell) == 0) {
                    group.Add(cell);
                    // At the last line a matching cell joins the run and falls through, so the
                    // final run is handled before the loop ends.
                    if (row != rowCount + firstRow - 1) {
                        continue;
                    }
                }
                // A run of one line needs no sorting at the next key.
                if (group.Count > 1) {
                    head = group[0];
                    int groupRow = head.ᜀ();
                    int groupCount = group.Count;
                    List<cf> keyCells = new List<cf>();
                    // The key cells cover only the run, which starts at the head's ᜀ() value and
                    // spans group.Count lines.
                    for (int r = groupRow; r < groupCount + groupRow; r++) {
                        keyCells.Add(new cf(owner, r, keyIndexes[0], caseSensitive));
                    }
                    ArrangeByKey(keyCells, keyIndexes[0], groupRow, firstColumn, groupCount, columnCount, orders[0]);
                    int[] restKeys = new int[keyIndexes.Length - 1];
                    for (int i = 1; i < keyIndexes.Length; i++) {
                        restKeys[i - 1] = keyIndexes[i];
                    }
                    SortOrder[] restOrders = new SortOrder[orders.Length - 1];
                    for (int i = 1; i < orders.Length; i++) {
                        restOrders[i - 1] = orders[i];
                    }
                    // Recursion stops when the keys run out. Each level passes its own key as the
                    // previousKey of the next level.
                    if (restKeys.Length > 0) {
                        SortGroups(restKeys, keyIndexes[0], groupRow, firstColumn, groupCount, columnCount, restOrders);
                    }
                }
                // The cell that broke the run becomes the first cell of the next run.
                group.Clear();
                group.Add(cell);
            }
        } else if (orientation.Equals(SortOrientation.Horizontal)) {
            // This mirrors the vertical branch with columns: ties are read along the previousKey
            // row, and whole columns are rearranged.
            group.Add(new cf(owner, previousKey, firstColumn, caseSensitive));
            for (int column = firstColumn + 1; column < columnCount + firstColumn; column++) {
                cf head = group[0];
                cf cell = new cf(owner, previousKey, column, caseSensitive);
                if (head.CompareTo(cell) == 0) {
                    group.Add(cell);
                    if (column != columnCount + firstColumn - 1) {
                        continue;
                    }
                }
                if (group.Count > 1) {
                    head = group[0];
                    int groupColumn = head.ᜅ();
                    int groupCount = group.Count;
                    List<cf> keyCells = new List<cf>();
                    for (int c = groupColumn; c < groupCount + groupColumn; c++) {
                        keyCells.Add(new cf(owner, keyIndexes[0], c, caseSensitive));
                    }
                    ArrangeByKey(keyCells, keyIndexes[0], firstRow, groupColumn, rowCount, groupCount, orders[0]);
                    int[] restKeys = new int[keyIndexes.Length - 1];
                    for (int i = 1; i < keyIndexes.Length; i++) {
                        restKeys[i - 1] = keyIndexes[i];
                    }
                    SortOrder[] restOrders = new SortOrder[orders.Length - 1];
                    for (int i = 1; i < orders.Length; i++) {
                        restOrders[i - 1] = orders[i];
                    }
                    if (restKeys.Length > 0) {
                        SortGroups(restKeys, keyIndexes[0], firstRow, groupColumn, rowCount, groupCount, restOrders);
                    }
                }
                group.Clear();
                group.Add(cell);
            }
        }
    }

    /// <summary>
    /// Only cells inside the given column span are exchanged, so cells outside the block stay where
    /// they are.
    /// </summary>
    private void SwapRows(int row1, int row2, int firstColumn, int columnCount) {
        if (row1 == row2) {
            return;
        }
        owner.ᜡ();
        for (int column = firstColumn; column < columnCount + firstColumn; column++) {
            SwapCells(row1, column, row2, column);
        }
    }

    private void SwapColumns(int column1, int column2, int firstRow, int rowCount) {
        if (column1 == column2) {
            return;
        }
        owner.ᜡ();
        for (int row = firstRow; row < rowCount + firstRow; row++) {
            SwapCells(row, column1, row, column2);
        }
    }

    /// <summary>
    /// Every swap in the sorter ends here. Each of the six objects reached from owner receives the
    /// same ᜀ call with both coordinate pairs, in this fixed order.
    /// </summary>
    private void SwapCells(int row1, int column1, int row2, int column2) {
        owner.ᜡ().ᜀ(row1, column1, row2, column2);
        owner.ᜦ().ᜀ(row1, column1, row2, column2);
        owner.ᝂ().ᜀ(row1, column1, row2, column2);
        owner.ᜊ().ᜀ(row1, column1, row2, column2);
        owner.ᜥ().ᜀ(row1, column1, row2, column2);
        owner.vo().ᜀ(row1, column1, row2, column2);
    }
}
