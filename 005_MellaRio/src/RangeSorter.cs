/*
 * Sorts the rows of a cell range, or its columns when isDescending is set, by an ordered list of
 * SortKey entries, each holding a position and a direction. Attach stores a resolver and range,
 * runs SortRows and then drops the resolver again. SortRows first builds an ordering of positions.
 * CollectRun (rows) or ProcessRange (columns) buckets the positions by value kind for one key and
 * recurses into ties with the next key. SortRows then applies that ordering by copying cells
 * through a buffer, or SortColumns applies it by moving column contents in cycles. isExhausted
 * leaves the first row or column of the range out of the ordering.
 */
using System;
using System.Collections;

internal class RangeSorter {
    /// <summary>
    /// Set by SetSource, either to the StyleSheet itself or to the operand's afcz().kug().
    /// </summary>
    internal StyleSheet currentSheet;
    private object source;
    /// <summary>
    /// Only non-null during Attach or after SetSource with an OperandInfo, and SortRows
    /// dereferences it without a check.
    /// </summary>
    private BlobResolver resolver;
    /// <summary>
    /// Ignored by SortRows and Range when the source is an OperandInfo, which supplies its own
    /// range through afdb().
    /// </summary>
    private CellRange3 range;
    /// <summary>
    /// Ordered SortKey list: index 0 is the primary key, and each later key only orders entries the
    /// earlier keys left tied.
    /// </summary>
    private ArrayList keys;
    internal string label;
    private bool isExhausted;
    /// <summary>
    /// When true, SortRows hands the work to SortColumns, and the key values are then read as row
    /// numbers.
    /// </summary>
    private bool isDescending;
    /// <summary>
    /// When true, text values are upper-cased before grouping, so texts that differ only in case
    /// fall into one group.
    /// </summary>
    private bool isSorted;
    internal RangeSorter(object value) {
        keys = new ArrayList();
        SetSource(value);
    }
    internal ArrayList Items() {
        return keys;
    }
    /// <summary>
    /// For an OperandInfo source the range is read live from the operand each time, not from the
    /// stored field.
    /// </summary>
    internal CellRange3 Range() {
        if (source is OperandInfo) {
            return ((OperandInfo)source).afdb();
        }
        return range;
    }
    /// <summary>
    /// Also discards every sort key, so keys must be added after the range is set.
    /// </summary>
    internal void SetRange(CellRange3 value) {
        range = value;
        keys.Clear();
    }
    internal object Source() {
        return source;
    }
    /// <summary>
    /// Any other kind of value only replaces source; resolver and currentSheet keep whatever they
    /// held before.
    /// </summary>
    internal void SetSource(object value) {
        source = value;
        if (value is StyleSheet) {
            currentSheet = (StyleSheet)value;
            return;
        }
        if (value is OperandInfo) {
            OperandInfo operand = (OperandInfo)value;
            resolver = operand.afcz().kui();
            currentSheet = operand.afcz().kug();
        }
    }
    /// <summary>
    /// Assigns a fresh list instead of clearing, so a list obtained earlier from Items keeps its
    /// old keys; isDescending is left as it was.
    /// </summary>
    public void Reset() {
        isSorted = false;
        isExhausted = false;
        keys = new ArrayList();
    }
    public bool IsExhausted() {
        return isExhausted;
    }
    public void SetIsExhausted(bool value) {
        isExhausted = value;
    }
    public void AddItem(int value, SortDirection direction) {
        SortKey key = new SortKey(this);
        key.qjd(value);
        key.qjd(direction);
        keys.Add(key);
    }
    internal void AddKey(SortKey key) {
        keys.Add(key);
    }
    /// <summary>
    /// Returns -1 when there is no key.
    /// </summary>
    public int FirstValue() {
        if (keys.Count > 0) {
            return ((SortKey)keys[0]).qjd();
        }
        return -1;
    }
    /// <summary>
    /// With an empty list the new key gets only a value, and its direction stays whatever SortKey
    /// starts with.
    /// </summary>
    public void SetFirstValue(int value) {
        if (keys.Count > 0) {
            SortKey existing = (SortKey)keys[0];
            existing.qjd(value);
            return;
        }
        SortKey key = new SortKey(this);
        key.qjd(value);
        keys.Add(key);
    }
    public SortDirection FirstDirection() {
        if (keys.Count > 0) {
            return ((SortKey)keys[0]).qjf();
        }
        return SortDirection.Ascending;
    }
    public void SetFirstDirection(SortDirection value) {
        if (keys.Count > 0) {
            SortKey existing = (SortKey)keys[0];
            existing.qjd(value);
            return;
        }
        SortKey key = new SortKey(this);
        key.qjd(value);
        keys.Add(key);
    }
    public int SecondValue() {
        if (keys.Count > 1) {
            return ((SortKey)keys[1]).qjd();
        }
        return -1;
    }
    /// <summary>
    /// When fewer than two keys exist, the key is appended rather than placed at index 1. For
    /// example, with no keys SetSecondValue(4) creates keys[0] with value 4, and SecondValue still
    /// returns -1.
    /// </summary>
    public void SetSecondValue(int value) {
        SortKey existing;
        if (keys.Count > 1) {
            existing = (SortKey)keys[1];
            existing.qjd(value);
            return;
        }
        SortKey key = new SortKey(this);
        key.qjd(value);
        keys.Add(key);
    }
    public SortDirection SecondDirection() {
        if (keys.Count > 1) {
            return ((SortKey)keys[1]).qjf();
        }
        return SortDirection.Ascending;
    }
    public void SetSecondDirection(SortDirection value) {
        SortKey existing;
        if (keys.Count > 1) {
            existing = (SortKey)keys[1];
            existing.qjd(value);
            return;
        }
        SortKey key = new SortKey(this);
        key.qjd(value);
        keys.Add(key);
    }
    public int ThirdValue() {
        if (keys.Count > 2) {
            return ((SortKey)keys[2]).qjd();
        }
        return -1;
    }
    /// <summary>
    /// Appends when fewer than three keys exist, so the new key may land at index 0 or 1.
    /// </summary>
    public void SetThirdValue(int value) {
        SortKey existing;
        if (keys.Count > 2) {
            existing = (SortKey)keys[2];
            existing.qjd(value);
            return;
        }
        SortKey key = new SortKey(this);
        key.qjd(value);
        keys.Add(key);
    }
    public SortDirection ThirdDirection() {
        if (keys.Count > 2) {
            return ((SortKey)keys[2]).qjf();
        }
        return SortDirection.Ascending;
    }
    public void SetThirdDirection(SortDirection value) {
        SortKey existing;
        if (keys.Count > 2) {
            existing = (SortKey)keys[2];
            existing.qjd(value);
            return;
        }
        SortKey key = new SortKey(this);
        key.qjd(value);
        keys.Add(key);
    }
    public bool IsDescending() {
        return isDescending;
    }
    public void SetIsDescending(bool value) {
        isDescending = value;
    }
    public bool IsSorted() {
        return isSorted;
    }
    public void SetIsSorted(bool value) {
        isSorted = value;
    }
    public void Initialize(BlobResolver target, int firstRow, int firstColumn, int lastRow, int lastColumn) {
        CellRange3 area = default(CellRange3);
        area.acpk = firstRow;
        area.acpm = firstColumn;
        area.acpl = lastRow;
        area.acpn = lastColumn;
        Attach(target, area);
    }
    /// <summary>
    /// The resolver is held only for the length of this sort and is set to null again afterwards.
    /// </summary>
    public void Attach(BlobResolver target, CellRange3 area) {
        resolver = target;
        range = area;
        SortRows();
        resolver = null;
    }
    public void SortRows() {
        if (source is OperandInfo) {
            OperandInfo operand = (OperandInfo)source;
            range = operand.afdb();
        }
        resolver.afcd().sfj().adzf();
        // Keys with a negative value are dropped, and index-- stops the following key from being
        // skipped. With values [-1, 3], index 0 is removed and index returns to 0, where it then
        // checks 3.
        for (int index = 0; index < keys.Count; index++) {
            SortKey key = (SortKey)keys[index];
            if (key.qjd() < 0) {
                keys.RemoveAt(index--);
            }
        }
        // Without any usable key nothing is moved.
        if (keys.Count == 0) {
            return;
        }
        if (isDescending) {
            SortColumns();
            return;
        }
        // order collects the row numbers to be reordered; rows of the block found below are kept
        // out of it.
        ArrayList order = new ArrayList();
        int firstRow = isExhausted ? range.acpk + 1 : range.acpk;
        int nextRow = -1;
        int blockStart = -1;
        int blockEnd = -1;
        int row = firstRow;
        // If a row whose aikx is firstRow or firstRow + 1 has a nonzero ailv(), it starts a block
        // of consecutive nonzero rows. nextRow records the first row after that block, and that
        // row is added to order next.
        while (row <= range.acpl) {
            Cell3 current = resolver.afay().uug(row, true, false);
            if (current != null && current.ailv() != 0 && (current.aikx == firstRow || current.aikx == firstRow + 1)) {
                blockStart = blockEnd = current.aikx;
                row++;
                while (row <= range.acpl) {
                    current = resolver.afay().uug(row, true, false);
                    if (current != null && current.ailv() != 0) {
                        blockEnd = row;
                        row++;
                        continue;
                    }
                    nextRow = row;
                    break;
                }
                // A block that runs to the last row is cancelled: order is rebuilt from firstRow
                // to acpl - 1, and the add below then appends acpl, so every row is sorted.
                if (blockEnd == range.acpl) {
                    blockStart = blockEnd = -1;
                    order.Clear();
                    row = firstRow;
                    while (row < range.acpl) {
                        order.Add(row);
                        row++;
                    }
                }
            }
            order.Add(row);
            row++;
        }
        // CollectRun reorders order in place, and its result is the new top-to-bottom sequence of
        // source rows.
        CollectRun(0, FirstValue(), FirstDirection(), order);
        int targetRow = firstRow;
        ColumnBuffer rows = resolver.afay();
        rows.uui();
        // Snapshot of the merged areas. CopyRow writes the relocated areas into this array, and
        // the loop at the end writes every entry back, so areas that did not move get their own
        // value again.
        ItemList merges = resolver.afaz().kvu();
        CellRange3[] mergedAreas = new CellRange3[merges.Count];
        for (int index = 0; index < mergedAreas.Length; index++) {
            mergedAreas[index] = merges.arwt(index).avcv();
        }
        // Copies of the source rows are held here, so writing rows back in a new order never reads
        // a row that has already been overwritten.
        ColumnBuffer buffer = new ColumnBuffer(resolver, resolver.afat(), range.acpl - range.acpk + 1);
        Cell3 copy = null;
        // Each row's cells inside the column bounds are copied into the buffer. The inner loop
        // breaks at the first cell past acpn, so it relies on a row's cells being ordered by
        // tdh().
        for (int sourceRow = firstRow; sourceRow <= range.acpl; sourceRow++) {
            Cell3 original = resolver.afay().uug(sourceRow, true, false);
            if (original == null) {
                continue;
            }
            copy = buffer.uuh(sourceRow, range.acpn - range.acpm + 1);
            copy.ailg(original);
            // When there is no block, both bounds are -1 and no row at zero or above matches.
            if (original.aikx >= blockStart && original.aikx <= blockEnd) {
                original.ailf((byte)0);
            }
            int firstCell = -1;
            int lastCell = -1;
            for (int cellIndex = 0; cellIndex < original.ailc(); cellIndex++) {
                Cell2 cell = original.ailg(cellIndex);
                if (cell.tdh() < range.acpm) {
                    continue;
                }
                if (cell.tdh() > range.acpn) {
                    break;
                }
                if (firstCell == -1) {
                    firstCell = cellIndex;
                }
                lastCell = cellIndex;
                copy.ailf(cell);
            }
            if (firstCell != -1) {
                original.ailg(firstCell, lastCell - firstCell + 1);
            }
        }
        // Rows are written from firstRow downward in sorted order. When nextRow comes up, the
        // block rows are written first, so the block stays just above that row. For example, with
        // block 1–2, nextRow 3 and sorted order [5,3,4], the writes are 5→1, 1→2, 2→3, 3→4 and
        // 4→5.
        for (int index = 0; index < order.Count; index++) {
            int sourceRow = (int)order[index];
            if (sourceRow == nextRow) {
                for (int blockRow = blockStart; blockRow <= blockEnd; blockRow++) {
                    copy = buffer.uug(blockRow, true, false);
                    CopyRow(copy, targetRow, range.acpm, range.acpn, true, mergedAreas);
                    targetRow++;
                }
            }
            copy = buffer.uug(sourceRow, true, false);
            CopyRow(copy, targetRow, range.acpm, range.acpn, false, mergedAreas);
            targetRow++;
        }
        for (int index = 0; index < mergedAreas.Length; index++) {
            merges.arwt(index).avcu(mergedAreas[index]);
        }
    }
    /// <summary>
    /// Writes one buffered row to targetIndex, restricted to the given columns, and records where
    /// its single-row merges end up.
    /// </summary>
    private void CopyRow(Cell3 sourceRow, int targetIndex, int firstColumn, int lastColumn, bool isBlockRow, CellRange3[] mergedAreas) {
        if (sourceRow == null) {
            return;
        }
        ItemList merges = resolver.afaz().kvu();
        // Matching is against the live merge list, not mergedAreas, so an area already relocated
        // in the array is still found by its original row.
        for (int index = 0; index < merges.Count; index++) {
            CellBuilder merge = merges.arwt(index);
            CellRange3 area = merge.avcv();
            if (area.acpl != area.acpk || area.acpk != sourceRow.ailh() || area.acpm < firstColumn || area.acpn > lastColumn) {
                continue;
            }
            area.acpl = targetIndex;
            area.acpk = targetIndex;
            mergedAreas[index] = area;
        }
        Cell3 targetRow = null;
        // A block row always gets a target row and its ailv() value, even if it holds no cells.
        if (isBlockRow) {
            targetRow = resolver.afay().uug(targetIndex, false, true);
            targetRow.ailf(sourceRow.ailv());
        }
        if (!sourceRow.ailp() && sourceRow.ailc() == 0) {
            return;
        }
        if (targetRow == null) {
            targetRow = resolver.afay().uug(targetIndex, false, true);
        }
        // With ailp() set, every column in the bounds is written, and columns with no source cell
        // receive sourceRow.ailo(). Otherwise only existing cells are copied.
        if (sourceRow.ailp()) {
            for (int column = firstColumn; column <= lastColumn; column++) {
                Cell2 target = targetRow.ailf(column);
                Cell2 original = sourceRow.aill(column);
                if (original != null) {
                    CopyCell(original, target);
                } else {
                    target.tdd(sourceRow.ailo());
                }
            }
            return;
        }
        for (int column = firstColumn; column <= lastColumn; column++) {
            Cell2 original = sourceRow.aill(column);
            if (original == null) {
                continue;
            }
            Cell2 target = targetRow.ailf(column);
            CopyCell(original, target);
        }
    }
    /// <summary>
    /// Linear search that returns -1 when the value is absent; SortColumns uses it to find the next
    /// position in a move cycle.
    /// </summary>
    private int IndexOf(ArrayList list, int value) {
        for (int index = 0; index < list.Count; index++) {
            if ((int)list[index] == value) {
                return index;
            }
        }
        return -1;
    }
    /// <summary>
    /// Non-formula cells (tdk() false) copy their value. Formula cells clear the target, copy the
    /// tep() bytes and, if tda() differs, pass the difference to BlitHelper.andu on the target's
    /// bytes. For example, original tda() 7 and target tda() 3 give -4.
    /// </summary>
    private void CopyCell(Cell2 original, Cell2 target) {
        target.tdd(original.teh());
        if (!original.tdk()) {
            target.tdd(original.tdd());
            return;
        }
        target.tcz((string)null);
        target.tdd(original.tep());
        if (original.tda() == target.tda()) {
            return;
        }
        byte[] formula = target.tep();
        BlitHelper.andu(resolver.afaz(), true, 0, target.tda() - original.tda(), 0, 0, -1, -1, formula);
    }
    /// <summary>
    /// Returns -1 for an empty list; SortRows returns early in that case, so the sort paths always
    /// see at least one key.
    /// </summary>
    private int LastKeyIndex() {
        return keys.Count - 1;
    }
    /// <summary>
    /// Sorts each row into one bucket by its cell in the given column. A null or Blank cell goes to
    /// blanks, a Boolean to trueValues or falseValues, a Number or DateTime to numbers keyed by
    /// tdy(), and anything else to texts keyed by tds(). Rows whose keys the comparer finds equal
    /// share one group list in input order.
    /// </summary>
    internal void GroupByKey(int column, SortDirection direction, ArrayList rows, SortedList texts, SortedList numbers, ArrayList blanks, ArrayList trueValues, ArrayList falseValues) {
        double number;
        string text;
        Cell2 cell = null;
        ArrayList group = null;
        foreach (int row in rows) {
            cell = resolver.afbi(row, column);
            if (cell == null) {
                blanks.Add(row);
                continue;
            }
            switch (cell.tdn()) {
            case ValueKind6.Boolean:
                if (cell.tea()) {
                    trueValues.Add(row);
                } else {
                    falseValues.Add(row);
                }
                break;
            case ValueKind6.Number:
            case ValueKind6.DateTime:
                number = cell.tdy();
                // The SortedList indexer returns null for a missing key, which is how a first
                // occurrence is detected.
                if (numbers[number] != null) {
                    group = (ArrayList)numbers[number];
                    group.Add(row);
                } else {
                    group = new ArrayList();
                    group.Add(row);
                    numbers[number] = group;
                }
                break;
            case ValueKind6.Blank:
                blanks.Add(row);
                break;
            default:
                text = cell.tds();
                if (IsSorted()) {
                    text = text.ToUpper();
                }
                if (texts[text] != null) {
                    group = (ArrayList)texts[text];
                    group.Add(row);
                } else {
                    group = new ArrayList();
                    group.Add(row);
                    texts[text] = group;
                }
                break;
            }
        }
    }
    internal int GetValueAt(int index) {
        return ((SortKey)keys[index]).qjd();
    }
    internal SortDirection GetDirectionAt(int index) {
        return ((SortKey)keys[index]).qjf();
    }
    /// <summary>
    /// Rebuilds rows in place. Ascending gives numbers, texts, false, true, then blanks; descending
    /// gives true, false, texts, numbers, then blanks, so blanks always come last. With keys [col 2
    /// asc, col 5 desc] and rows 4,5,6 holding 10,10,"a", the tied group [4,5] is ordered by column
    /// 5 before 6 is appended.
    /// </summary>
    internal void CollectRun(int keyIndex, int column, SortDirection direction, ArrayList rows) {
        SortedList texts = new SortedList(new SortComparer2(direction == SortDirection.Ascending, false));
        SortedList numbers = new SortedList(new SortComparer2(direction == SortDirection.Ascending, true));
        ArrayList trueValues = new ArrayList();
        ArrayList falseValues = new ArrayList();
        ArrayList blanks = new ArrayList();
        GroupByKey(column, direction, rows, texts, numbers, blanks, trueValues, falseValues);
        bool hasNextKey = false;
        SortDirection nextDirection = SortDirection.Ascending;
        // On the last key column becomes -1, which tells AppendGroups to append ties without
        // sorting them further.
        if (keyIndex >= LastKeyIndex()) {
            column = -1;
        } else {
            keyIndex++;
            column = GetValueAt(keyIndex);
            nextDirection = GetDirectionAt(keyIndex);
            hasNextKey = true;
        }
        rows.Clear();
        if (direction == SortDirection.Ascending) {
            AppendGroups(numbers, keyIndex, column, nextDirection, rows);
            AppendGroups(texts, keyIndex, column, nextDirection, rows);
            if (hasNextKey) {
                CollectRun(keyIndex, column, nextDirection, falseValues);
                CollectRun(keyIndex, column, nextDirection, trueValues);
            }
            rows.AddRange(falseValues);
            rows.AddRange(trueValues);
        } else {
            if (hasNextKey) {
                CollectRun(keyIndex, column, nextDirection, falseValues);
                CollectRun(keyIndex, column, nextDirection, trueValues);
            }
            rows.AddRange(trueValues);
            rows.AddRange(falseValues);
            AppendGroups(texts, keyIndex, column, nextDirection, rows);
            AppendGroups(numbers, keyIndex, column, nextDirection, rows);
        }
        if (hasNextKey) {
            CollectRun(keyIndex, column, nextDirection, blanks);
        }
        rows.AddRange(blanks);
    }
    /// <summary>
    /// Appends each value group in comparer order. A group of one is added directly, and larger
    /// groups are first reordered by CollectRun with the next key.
    /// </summary>
    private void AppendGroups(SortedList groups, int keyIndex, int column, SortDirection direction, ArrayList target) {
        if (column == -1) {
            foreach (ArrayList group in groups.Values) {
                target.AddRange(group);
            }
            return;
        }
        foreach (ArrayList group in groups.Values) {
            if (group.Count == 1) {
                target.Add(group[0]);
            } else {
                CollectRun(keyIndex, column, direction, group);
                target.AddRange(group);
            }
        }
    }
    /// <summary>
    /// Builds the column ordering, then applies it as cycles. order[index] names the source column
    /// for position index, and positions already done or already in place are set to -1. With
    /// firstColumn 0 and order [2,0,1], column 2's cells go to 0, the displaced column 0 cells go
    /// to 1 and column 1's go to 2.
    /// </summary>
    private void SortColumns() {
        resolver.afay().uui();
        ArrayList order = new ArrayList();
        int firstColumn = isExhausted ? range.acpm + 1 : range.acpm;
        for (int column = firstColumn; column <= range.acpn; column++) {
            order.Add(column);
        }
        ProcessRange(0, FirstValue(), FirstDirection(), order);
        for (int index = 0; index < order.Count; index++) {
            int sourceColumn = (int)order[index];
            if (sourceColumn == -1 || sourceColumn == firstColumn + index) {
                order[index] = -1;
                continue;
            }
            ArrayList cells = new ArrayList();
            int targetColumn = firstColumn + index;
            int position = index;
            // Every row of the range is moved, including the first row even when isExhausted skips
            // the first column.
            for (int row = range.acpk; row <= range.acpl; row++) {
                Cell2 cell = resolver.afbi(row, sourceColumn);
                if (cell != null) {
                    cells.Add(cell);
                    resolver.afay().uup(row, sourceColumn);
                }
            }
            // MoveColumn returns the cells it displaced. IndexOf then finds the position that
            // wants them, and the cycle ends when no remaining position asks for the column just
            // filled.
            while (position != -1) {
                cells = MoveColumn(targetColumn, cells, range.acpk, range.acpl);
                order[position] = -1;
                position = IndexOf(order, targetColumn);
                targetColumn = firstColumn + position;
            }
        }
    }
    /// <summary>
    /// Mirrors CollectRun for columns, with each key holding a row number; the bucket order and the
    /// way blanks go last are the same.
    /// </summary>
    internal void ProcessRange(int keyIndex, int row, SortDirection direction, ArrayList columns) {
        SortedList texts = new SortedList(new SortComparer2(direction == SortDirection.Ascending, false));
        SortedList numbers = new SortedList(new SortComparer2(direction == SortDirection.Ascending, true));
        ArrayList trueValues = new ArrayList();
        ArrayList falseValues = new ArrayList();
        ArrayList blanks = new ArrayList();
        GroupColumnsByKey(row, direction, columns, texts, numbers, blanks, trueValues, falseValues);
        bool hasNextKey = false;
        SortDirection nextDirection = SortDirection.Ascending;
        if (keyIndex >= LastKeyIndex()) {
            row = -1;
        } else {
            keyIndex++;
            row = GetValueAt(keyIndex);
            nextDirection = GetDirectionAt(keyIndex);
            hasNextKey = true;
        }
        columns.Clear();
        if (direction == SortDirection.Ascending) {
            AppendColumnGroups(numbers, keyIndex, row, nextDirection, columns);
            AppendColumnGroups(texts, keyIndex, row, nextDirection, columns);
            if (hasNextKey) {
                ProcessRange(keyIndex, row, nextDirection, falseValues);
                ProcessRange(keyIndex, row, nextDirection, trueValues);
            }
            columns.AddRange(falseValues);
            columns.AddRange(trueValues);
        } else {
            if (hasNextKey) {
                ProcessRange(keyIndex, row, nextDirection, falseValues);
                ProcessRange(keyIndex, row, nextDirection, trueValues);
            }
            columns.AddRange(trueValues);
            columns.AddRange(falseValues);
            AppendColumnGroups(texts, keyIndex, row, nextDirection, columns);
            AppendColumnGroups(numbers, keyIndex, row, nextDirection, columns);
        }
        if (hasNextKey) {
            ProcessRange(keyIndex, row, nextDirection, blanks);
        }
        columns.AddRange(blanks);
    }
    /// <summary>
    /// Column counterpart of AppendGroups; row -1 means there is no further key.
    /// </summary>
    private void AppendColumnGroups(SortedList groups, int keyIndex, int row, SortDirection direction, ArrayList target) {
        if (row == -1) {
            foreach (ArrayList group in groups.Values) {
                target.AddRange(group);
            }
            return;
        }
        foreach (ArrayList group in groups.Values) {
            if (group.Count == 1) {
                target.Add(group[0]);
            } else {
                ProcessRange(keyIndex, row, direction, group);
                target.AddRange(group);
            }
        }
    }
    /// <summary>
    /// Column counterpart of GroupByKey: each column is bucketed by its cell in the given row.
    /// </summary>
    internal void GroupColumnsByKey(int row, SortDirection direction, ArrayList columns, SortedList texts, SortedList numbers, ArrayList blanks, ArrayList trueValues, ArrayList falseValues) {
        double number;
        string text;
        Cell2 cell = null;
        ArrayList group = null;
        foreach (int column in columns) {
            cell = resolver.afbi(row, column);
            if (cell == null) {
                blanks.Add(column);
                continue;
            }
            switch (cell.tdn()) {
            case ValueKind6.Boolean:
                if (cell.tea()) {
                    trueValues.Add(column);
                } else {
                    falseValues.Add(column);
                }
                break;
            case ValueKind6.Number:
            case ValueKind6.DateTime:
                number = cell.tdy();
                if (numbers[number] != null) {
                    group = (ArrayList)numbers[number];
                    group.Add(column);
                } else {
                    group = new ArrayList();
                    group.Add(column);
                    numbers[number] = group;
                }
                break;
            case ValueKind6.Blank:
                blanks.Add(column);
                break;
            default:
                text = cell.tds();
                if (IsSorted()) {
                    text = text.ToUpper();
                }
                if (texts[text] != null) {
                    group = (ArrayList)texts[text];
                    group.Add(column);
                } else {
                    group = new ArrayList();
                    group.Add(column);
                    texts[text] = group;
                }
                break;
            }
        }
    }
    /// <summary>
    /// Lifts the column's current cells out first, then places each carried cell in that column at
    /// the row given by its tda(), and returns the lifted cells for the next step of the cycle.
    /// </summary>
    private ArrayList MoveColumn(int column, ArrayList cells, int firstRow, int lastRow) {
        ArrayList removed = new ArrayList();
        for (int row = firstRow; row <= lastRow; row++) {
            Cell2 existing = resolver.afbi(row, column);
            if (existing != null) {
                removed.Add(existing);
                resolver.afay().uup(row, column);
            }
        }
        foreach (Cell2 cell in cells) {
            CopyColumnCell(cell, resolver.afbo(cell.tda(), column, false));
        }
        return removed;
    }
    /// <summary>
    /// Like CopyCell, but the formula offset is the tdh() difference and is passed to
    /// BlitHelper.andr.
    /// </summary>
    private void CopyColumnCell(Cell2 original, Cell2 target) {
        target.tdd(original.teh());
        if (!original.tdk()) {
            target.tdd(original.tdd());
            return;
        }
        target.tcz((string)null);
        target.tdd(original.tep());
        if (original.tdh() == target.tdh()) {
            return;
        }
        byte[] formula = target.tep();
        BlitHelper.andr(resolver.afaz(), true, 0, target.tdh() - original.tdh(), 0, 0, -1, -1, formula);
    }
}
