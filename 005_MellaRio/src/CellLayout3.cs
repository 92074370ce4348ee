/*
 * Reorders the rows, or the columns, of a rectangular block of a worksheet by an ordered list of
 * sort keys. Each key is a Slot that pairs a line index with an order value, and the first Slot is
 * the primary key. LayoutCells first drops keys with a negative index. For rows it sorts a list of
 * row numbers with CollectRows, moves the block's cells into a CellBlock2 buffer and writes them
 * back in the new order. For columns it sorts column numbers with CollectRange and moves whole
 * columns in place, one permutation cycle at a time, and formula bytes are shifted by the move
 * distance.
 */
using System;
using System.Collections;

internal class CellLayout3
{
    internal Workbook3 Owner;
    /// <summary>
    /// Either a Workbook3 or a CellContext; when it is a CellContext, Bounds() and LayoutCells read
    /// the live range from it instead of the bounds field.
    /// </summary>
    private object sourceObject;
    /// <summary>
    /// Needed by every layout step; it is set by Source with a CellContext or for the length of
    /// AttachTable, which clears it again afterwards.
    /// </summary>
    private Worksheet2 sheet;
    private CellRange4 bounds;
    /// <summary>
    /// Slot objects in key priority order: position 0 is the primary key and later positions only
    /// break ties among equal values of earlier keys.
    /// </summary>
    private ArrayList slots;

    internal string Name;

    /// <summary>
    /// Exposed as IsDirty (hasHeader, skips the first line of the block), IsLocked (sortColumns,
    /// sorts columns instead of rows) and IsCommitted (ignoreCase, upper-cases text keys before
    /// grouping).
    /// </summary>
    private bool hasHeader, sortColumns, ignoreCase;

    internal CellLayout3(object value)
    {
        slots = new ArrayList();

        Source(value);
    }

    internal ArrayList SlotList()
    {
        return slots;
    }

    /// <summary>
    /// A CellContext source wins over any value stored with the setter.
    /// </summary>
    internal CellRange4 Bounds()
    {
        if (sourceObject is CellContext)
            return ((CellContext)sourceObject).agrb();
        else
            return bounds;
    }

    internal void Bounds(CellRange4 value)
    {
        bounds = value;
        // Changing the range discards all sort keys, so keys must be added after the bounds are
        // set.
        slots.Clear();
    }

    internal object Source()
    {
        return sourceObject;
    }

    /// <summary>
    /// The value is always stored; Owner and sheet are only filled when its type is recognised, and
    /// otherwise keep their earlier values.
    /// </summary>
    internal void Source(object value)
    {
        if (value is Workbook3)
            Owner = (Workbook3)value;
        else if (value is CellContext)
        {
            CellContext context = (CellContext)value;
            sheet = context.agqz().lmx();
            Owner = context.agqz().lmv();
        }
        sourceObject = value;
    }

    /// <summary>
    /// sortColumns is left unchanged, and the slot list is replaced, not cleared.
    /// </summary>
    public void Reset()
    {
        ignoreCase = false;
        hasHeader = false;
        slots = new ArrayList();
    }

    public bool IsDirty()
    {
        return hasHeader;
    }

    public void IsDirty(bool value)
    {
        hasHeader = value;
    }

    public void AppendSlot(int index, CellValue3 value)
    {
        Slot slot = new Slot(this);
        slot.reg(index);
        slot.reg(value);
        slots.Add(slot);
    }

    internal void AddSlot(Slot slot)
    {
        this.slots.Add(slot);
    }

    /// <summary>
    /// Returns -1 when no key exists; LayoutCells treats a negative index as a key to drop.
    /// </summary>
    public int FirstIndex()
    {
        if (this.slots.Count > 0)
            return ((Slot)this.slots[0]).reg();
        else
            return -1;
    }

    /// <summary>
    /// When the list is empty the new Slot is appended, so it becomes the primary key.
    /// </summary>
    public void FirstIndex(int value)
    {
        if (this.slots.Count > 0)
        {
            Slot slot = (Slot)this.slots[0];
            slot.reg(value);
        }
        else
        {
            Slot slot = new Slot(this);
            slot.reg(value);
            this.slots.Add(slot);
        }
    }

    /// <summary>
    /// With no keys, 0 is returned.
    /// </summary>
    public CellValue3 FirstValue()
    {
        if (this.slots.Count > 0)
            return ((Slot)this.slots[0]).rei();
        else
            return 0;
    }

    public void FirstValue(CellValue3 value)
    {
        if (this.slots.Count > 0)
        {
            Slot slot = (Slot)this.slots[0];
            slot.reg(value);
        }
        else
        {
            Slot slot = new Slot(this);
            slot.reg(value);
            this.slots.Add(slot);
        }
    }

    public int SecondIndex()
    {
        if (this.slots.Count > 1)
            return ((Slot)this.slots[1]).reg();
        else
            return -1;
    }

    /// <summary>
    /// If fewer than two keys exist, the new Slot is appended at the end of the list, so with an
    /// empty list it lands at position 0, not 1.
    /// </summary>
    public void SecondIndex(int value)
    {
        if (this.slots.Count > 1)
        {
            Slot slot = (Slot)this.slots[1];
            slot.reg(value);
        }
        else
        {
            Slot slot = new Slot(this);
            slot.reg(value);
            this.slots.Add(slot);
        }
    }

    public CellValue3 SecondValue()
    {
        if (this.slots.Count > 1)
            return ((Slot)this.slots[1]).rei();
        else
            return 0;
    }

    /// <summary>
    /// As with SecondIndex, a missing key is appended at the next free position.
    /// </summary>
    public void SecondValue(CellValue3 value)
    {
        if (this.slots.Count > 1)
        {
            Slot slot = (Slot)this.slots[1];
            slot.reg(value);
        }
        else
        {
            Slot slot = new Slot(this);
            slot.reg(value);
            this.slots.Add(slot);
        }
    }

    public int ThirdIndex()
    {
        if (this.slots.Count > 2)
            return ((Slot)this.slots[2]).reg();
        else
            return -1;
    }

    /// <summary>
    /// If fewer than three keys exist, the new Slot is appended at the end of the list, at whatever
    /// position is next free.
    /// </summary>
    public void ThirdIndex(int value)
    {
        if (this.slots.Count > 2)
        {
            Slot slot = (Slot)this.slots[2];
            slot.reg(value);
        }
        else
        {
            Slot slot = new Slot(this);
            slot.reg(value);
            this.slots.Add(slot);
        }
    }

    public CellValue3 ThirdValue()
    {
        if (this.slots.Count > 2)
            return ((Slot)this.slots[2]).rei();
        else
            return 0;
    }

    public void ThirdValue(CellValue3 value)
    {
        if (this.slots.Count > 2)
        {
            Slot slot = (Slot)this.slots[2];
            slot.reg(value);
        }
        else
        {
            Slot slot = new Slot(this);
            slot.reg(value);
            this.slots.Add(slot);
        }
    }

    public bool IsLocked()
    {
        return sortColumns;
    }

    public void IsLocked(bool value)
    {
        sortColumns = value;
    }

    public bool IsCommitted()
    {
        return ignoreCase;
    }

    public void IsCommitted(bool value)
    {
        ignoreCase = value;
    }

    /// <summary>
    /// The two first values become FirstColumn and FirstRow and the two last values become aedg and
    /// aedi, the same fields LayoutCells reads.
    /// </summary>
    public void AttachRange(Worksheet2 worksheet, int firstColumn, int firstRow, int lastColumn, int lastRow)
    {
        CellRange4 range = default(CellRange4);
        range.FirstColumn = firstColumn;
        range.FirstRow = firstRow;
        range.aedg = lastColumn;
        range.aedi = lastRow;

        this.AttachTable(worksheet, range);
    }

    /// <summary>
    /// Lays out synchronously and then sets sheet back to null, so LayoutCells cannot be called
    /// again afterwards without a CellContext source.
    /// </summary>
    public void AttachTable(Worksheet2 worksheet, CellRange4 range)
    {
        sheet = worksheet;
        bounds = range;
        LayoutCells();
        sheet = null;
    }

    public void LayoutCells()
    {
        if (sourceObject is CellContext)
        {
            CellContext context = (CellContext)sourceObject;
            bounds = context.agrb();
        }

        sheet.agqe().tby().afnf();
        // i-- makes the loop test again the slot that moved into the freed position.
        for (int i = 0; i < slots.Count; i++)
        {
            Slot slot = (Slot)slots[i];
            if (slot.reg() < 0)
                slots.RemoveAt(i--);
        }
        if (slots.Count == 0)
            return;

        // Column sorting runs its own path, without the block handling and buffer used below.
        if (sortColumns)
        {
            SortColumns();
            return;
        }

        // Row numbers to sort; rows in the block found below are left out and are later written
        // back just before nextRow.
        ArrayList rows = new ArrayList();
        int start = hasHeader ? bounds.FirstColumn + 1 : bounds.FirstColumn;
        int nextRow = -1;
        int blockFirst = -1;
        int blockLast = -1;
        int index = start;
        while (index <= bounds.aedg)
        {
            CellRange7 row = sheet.agoy().wbs(index, true, false);
            // A run of rows whose akco() is nonzero, starting at start or start+1, is treated as
            // one block that stays together.
            if (row != null && row.akco() != 0 && (row.akbo == start || row.akbo == start + 1))
            {
                blockFirst = blockLast = row.akbo;
                index++;
                while (index <= bounds.aedg)
                {
                    row = sheet.agoy().wbs(index, true, false);
                    if (row == null || row.akco() == 0)
                    {
                        nextRow = index;
                        break;
                    }
                    blockLast = index;
                    index++;
                }
                // If the block reaches the last row, no row is left to anchor it, so the block is
                // dropped and every row from start is sorted on its own; index ends at aedg, which
                // the Add after this if supplies.
                if (blockLast == bounds.aedg)
                {
                    blockFirst = blockLast = -1;
                    rows.Clear();
                    index = start;
                    while (index < bounds.aedg)
                    {
                        rows.Add(index);
                        index++;
                    }
                }
            }
            rows.Add(index);
            index++;
        }

        // Sorts rows in place by the primary key, and the recursion applies later keys.
        CollectRows(0, FirstIndex(), FirstValue(), rows);
        int targetRow = start;
        sheet.agoy().wbu();
        ApplicationHost2 entries = sheet.agoz().lok();
        // Entry locations are taken before any row moves; CopyRow matches entries against their
        // old positions and writes new ones only into this array, so a moved entry is not matched
        // a second time.
        CellRange4[] locations = new CellRange4[entries.Count];
        for (int i = 0; i < locations.Length; i++)
        {
            locations[i] = entries.attd(i).Location();
        }

        // The buffer holds one row per line of the block; every in-range cell is moved into it
        // before any write, so writes cannot overwrite cells still to be read.
        CellBlock2 copy = new CellBlock2(sheet, sheet.agot(), bounds.aedg - bounds.FirstColumn + 1);
        CellRange7 copied = null;
        for (int i = start; i <= bounds.aedg; i++)
        {
            CellRange7 row = sheet.agoy().wbs(i, true, false);
            if (row == null)
                continue;

            copied = copy.wbt(i, bounds.aedi - bounds.FirstRow + 1);
            copied.akby(row);
            // Block rows have this value set to 0 here; CopyRow restores it on the target row from
            // the buffered copy.
            if (row.akbo >= blockFirst && row.akbo <= blockLast)
                row.akbx((byte)0);

            int first = -1;
            int last = -1;
            for (int j = 0; j < row.akbu(); j++)
            {
                Cell5 cell = row.akby(j);
                // Cells are taken only between FirstRow and aedi; the break relies on the row's
                // cells being in rising ColumnIndex order.
                if (cell.ColumnIndex() < bounds.FirstRow)
                    continue;
                if (cell.ColumnIndex() > bounds.aedi)
                    break;
                if (first == -1)
                    first = j;
                last = j;
                copied.akbx(cell);
            }
            // Passes the position and count of the cells that went into the buffer.
            if (first != -1)
                row.akby(first, last - first + 1);
        }

        for (int i = 0; i < rows.Count; i++)
        {
            int rowIndex = (int)rows[i];
            // Block rows are written just before the row that ended the block, wherever the sort
            // put it. Example: start 1, rows 1-2 are a block and row 3 ends it; if row 3 sorts to
            // second place, the targets are: first sorted row to 1, block rows to 2 and 3, row 3
            // to 4.
            if (rowIndex == nextRow)
            {
                for (int k = blockFirst; k <= blockLast; k++)
                {
                    copied = copy.wbs(k, true, false);
                    CopyRow(copied, targetRow, bounds.FirstRow, bounds.aedi, true, locations);
                    targetRow++;
                }
            }
            copied = copy.wbs(rowIndex, true, false);
            CopyRow(copied, targetRow, bounds.FirstRow, bounds.aedi, false, locations);
            targetRow++;
        }

        // The new locations are written only now, after every row has been placed.
        for (int i = 0; i < locations.Length; i++)
        {
            entries.attd(i).axah(locations[i]);
        }
    }

    /// <summary>
    /// Writes one buffered row to targetIndex; the firstColumn and lastColumn values are compared
    /// with cell ColumnIndex and with the FirstRow and aedi of locations.
    /// </summary>
    private void CopyRow(CellRange7 row, int targetIndex, int firstColumn, int lastColumn, bool applyStyle, CellRange4[] locations)
    {
        if (row == null)
            return;

        ApplicationHost2 entries = sheet.agoz().lok();
        for (int i = 0; i < entries.Count; i++)
        {
            CellRange4 location = entries.attd(i).Location();
            // Only entries that span a single line (aedg equals FirstColumn) equal to the source
            // row's akbz() and that lie wholly inside the copied range move with the row.
            if (location.aedg != location.FirstColumn || location.FirstColumn != row.akbz()
                || location.FirstRow < firstColumn || location.aedi > lastColumn)
                continue;

            location.aedg = location.FirstColumn = targetIndex;
            locations[i] = location;
        }

        CellRange7 target = null;
        if (applyStyle)
        {
            target = sheet.agoy().wbs(targetIndex, false, true);
            target.akbx(row.akco());
        }

        // Without akch() and without cells there is nothing to write, though a block row still got
        // its target row and akco value above.
        if (!row.akch() && row.akbu() == 0)
            return;

        if (target == null)
            target = sheet.agoy().wbs(targetIndex, false, true);

        if (row.akch())
        {
            // With akch() every column in the range gets a cell; columns that have no source cell
            // get the row's akcg() value.
            for (int column = firstColumn; column <= lastColumn; column++)
            {
                Cell5 cell = target.akbx(column);
                Cell5 source = row.akcd(column);
                if (source != null)
                    CopyCellAcrossRows(source, cell);
                else
                    cell.tzq(row.akcg());
            }
        }
        else
        {
            for (int column = firstColumn; column <= lastColumn; column++)
            {
                Cell5 source = row.akcd(column);
                if (source == null)
                    continue;
                Cell5 cell = target.akbx(column);
                CopyCellAcrossRows(source, cell);
            }
        }
    }

    /// <summary>
    /// Linear search that returns the first position holding value, or -1.
    /// </summary>
    private int IndexOf(ArrayList items, int value)
    {
        for (var i = 0; i < items.Count; i++)
        {
            if ((int)items[i] == value)
                return i;
        }
        return -1;
    }

    /// <summary>
    /// Cells without content copy only their slot and tzq value; content cells take the source raw
    /// bytes and, when the row changes, pass the row delta to aoxu. Example: source row 7 to target
    /// row 3 passes -4.
    /// </summary>
    private void CopyCellAcrossRows(Cell5 source, Cell5 target)
    {
        target.SetSlot(source.Slot());
        if (!source.HasContent())
        {
            target.tzq(source.tzq());
            return;
        }

        target.SetStringValue(null);
        target.SetRawBytes(source.GetRawBytes());
        if (source.RowIndex() != target.RowIndex())
        {
            byte[] formula = target.GetRawBytes();
            CellWriter2.aoxu(sheet.agoz(), true, 0, target.RowIndex() - source.RowIndex(), 0, 0, -1, -1, formula);
        }
    }

    /// <summary>
    /// Gives -1 when there are no keys; LayoutCells returns before sorting in that case.
    /// </summary>
    private int LastSlotIndex()
    {
        return slots.Count - 1;
    }

    /// <summary>
    /// Sorts each row into one bucket by the type of its cell in the given column: a missing or
    /// blank cell into blanks, booleans into trueValues or falseValues, numbers and dates grouped
    /// by their double value, and anything else grouped by display text. The order argument is not
    /// read here.
    /// </summary>
    internal void SplitSlots(int column, CellValue3 order,
        ArrayList rows, SortedList strings, SortedList numbers,
        ArrayList blanks, ArrayList trueValues, ArrayList falseValues)
    {
        Cell5 cell = null;
        ArrayList group = null;

        foreach (object item in rows)
        {
            int row = (int)item;
            cell = sheet.agpi(row, column);
            if (cell == null)
            {
                blanks.Add(row);
                continue;
            }

            switch (cell.ValueKind())
            {
                case StepKind.Boolean:
                    if (cell.BoolValue())
                        trueValues.Add(row);
                    else
                        falseValues.Add(row);
                    break;

                case StepKind.Number:
                case StepKind.DateTime:
                    {
                        double number = cell.DoubleValue();
                        // The SortedList indexer returns null for an absent key, so the first row
                        // with a value starts a new group.
                        if (numbers[number] != null)
                        {
                            group = (ArrayList)numbers[number];
                            group.Add(row);
                        }
                        else
                        {
                            group = new ArrayList();
                            group.Add(row);
                            numbers[number] = group;
                        }
                        break;
                    }

                case StepKind.Blank:
                    blanks.Add(row);
                    break;

                case StepKind.String:
                default:
                    {
                        string text = cell.DisplayText();
                        // With ignoreCase set, texts that differ only in case share one group.
                        if (IsCommitted())
                            text = text.ToUpper();
                        if (strings[text] != null)
                        {
                            group = (ArrayList)strings[text];
                            group.Add(row);
                        }
                        else
                        {
                            group = new ArrayList();
                            group.Add(row);
                            strings[text] = group;
                        }
                        break;
                    }
            }
        }
    }

    /// <summary>
    /// No range check: callers reach this only after comparing with LastSlotIndex.
    /// </summary>
    internal int GetIndex(int slotIndex)
    {
        return ((Slot)slots[slotIndex]).reg();
    }

    internal CellValue3 GetValue(int slotIndex)
    {
        return ((Slot)slots[slotIndex]).rei();
    }

    /// <summary>
    /// Sorts items in place by the cell in column index: it buckets the rows, clears items and
    /// refills it. Order 0 gives numbers, texts, false, true; any other order gives true, false,
    /// texts, numbers. Blanks always come last. Example: rows 5 to 8 holding 3, "b", true and an
    /// empty cell give 5,6,7,8 for order 0 and 7,6,5,8 otherwise.
    /// </summary>
    internal void CollectRows(int slotIndex, int index, CellValue3 order, ArrayList items)
    {
        // The comparer gets whether order is 0, so both sorted lists follow the same direction.
        SortedList strings = new SortedList(new CellComparer(order == 0, false));
        SortedList numbers = new SortedList(new CellComparer(order == 0, true));
        ArrayList trueValues = new ArrayList();
        ArrayList falseValues = new ArrayList();
        ArrayList blanks = new ArrayList();

        SplitSlots(index, order, items, strings, numbers, blanks, trueValues, falseValues);
        bool hasNext = false;
        CellValue3 nextOrder = 0;

        // index -1 tells AppendRowGroups that no key is left to break ties.
        if (slotIndex >= LastSlotIndex())
        {
            index = -1;
        }
        else
        {
            slotIndex++;
            index = GetIndex(slotIndex);
            nextOrder = GetValue(slotIndex);
            hasNext = true;
        }

        // Clearing is safe here because SplitSlots has already read every row.
        items.Clear();

        if (order == 0)
        {
            AppendRowGroups(numbers, slotIndex, index, nextOrder, items);
            AppendRowGroups(strings, slotIndex, index, nextOrder, items);
            if (hasNext)
            {
                // Every row in a boolean list has the same value, so the whole list is re-sorted
                // by the next key.
                CollectRows(slotIndex, index, nextOrder, falseValues);
                CollectRows(slotIndex, index, nextOrder, trueValues);
            }
            items.AddRange(falseValues);
            items.AddRange(trueValues);
        }
        else
        {
            if (hasNext)
            {
                CollectRows(slotIndex, index, nextOrder, falseValues);
                CollectRows(slotIndex, index, nextOrder, trueValues);
            }
            items.AddRange(trueValues);
            items.AddRange(falseValues);
            AppendRowGroups(strings, slotIndex, index, nextOrder, items);
            AppendRowGroups(numbers, slotIndex, index, nextOrder, items);
        }

        if (hasNext)
            CollectRows(slotIndex, index, nextOrder, blanks);
        items.AddRange(blanks);
    }

    /// <summary>
    /// Appends groups in their sorted order; groups of two or more rows are first re-sorted in
    /// place by the next key, and single rows need no tie-break.
    /// </summary>
    private void AppendRowGroups(SortedList groups, int slotIndex, int index, CellValue3 order, ArrayList items)
    {
        if (index == -1)
        {
            foreach (object item in groups.Values)
            {
                ArrayList group = (ArrayList)item;
                items.AddRange(group);
            }
            return;
        }

        foreach (object item in groups.Values)
        {
            ArrayList group = (ArrayList)item;
            if (group.Count == 1)
            {
                items.Add(group[0]);
                continue;
            }
            CollectRows(slotIndex, index, order, group);
            items.AddRange(group);
        }
    }

    /// <summary>
    /// Columns are sorted by the cells in the key rows, then moved on the sheet. Position i of the
    /// sorted list names the column whose cells go to column start + i.
    /// </summary>
    private void SortColumns()
    {
        sheet.agoy().wbu();
        ArrayList columns = new ArrayList();
        int start = hasHeader ? bounds.FirstRow + 1 : bounds.FirstRow;
        for (int column = start; column <= bounds.aedi; column++)
        {
            columns.Add(column);
        }

        CollectRange(0, FirstIndex(), FirstValue(), columns);

        for (int i = 0; i < columns.Count; i++)
        {
            int sourceColumn = (int)columns[i];
            // -1 marks a position already filled by an earlier cycle; a column already at its
            // place is skipped.
            if (sourceColumn == -1 || sourceColumn == start + i)
            {
                columns[i] = -1;
                continue;
            }

            ArrayList moved = new ArrayList();
            int current = start + i;
            int position = i;
            // FirstColumn to aedg are the row numbers passed to agpi, matching the row loop in
            // LayoutCells.
            for (int row = bounds.FirstColumn; row <= bounds.aedg; row++)
            {
                Cell5 cell = sheet.agpi(row, sourceColumn);
                if (cell != null)
                {
                    moved.Add(cell);
                    sheet.agoy().wcb(row, sourceColumn);
                }
            }

            // Follows one cycle of the permutation: each move returns the cells it displaced,
            // which go to the position that wants that column. Example: start 1 and list [3,1,2]
            // put column 3 into 1, old 1 into 2, old 2 into 3; IndexOf then finds no 3, which ends
            // the cycle.
            while (position != -1)
            {
                moved = MoveColumnCells(current, moved, bounds.FirstColumn, bounds.aedg);
                columns[position] = -1;
                position = IndexOf(columns, current);
                current = start + position;
            }
        }
    }

    /// <summary>
    /// Column counterpart of CollectRows, using the same type order and tie-break recursion, but
    /// keyed by the cell in row index and sorting column numbers.
    /// </summary>
    internal void CollectRange(int slotIndex, int index, CellValue3 order, ArrayList items)
    {
        SortedList strings = new SortedList(new CellComparer(order == 0, false));
        SortedList numbers = new SortedList(new CellComparer(order == 0, true));
        ArrayList trueValues = new ArrayList();
        ArrayList falseValues = new ArrayList();
        ArrayList blanks = new ArrayList();

        GatherSlots(index, order, items, strings, numbers, blanks, trueValues, falseValues);
        bool hasNext = false;
        CellValue3 nextOrder = 0;

        if (slotIndex >= LastSlotIndex())
        {
            index = -1;
        }
        else
        {
            slotIndex++;
            index = GetIndex(slotIndex);
            nextOrder = GetValue(slotIndex);
            hasNext = true;
        }

        items.Clear();

        if (order == 0)
        {
            AppendRangeGroups(numbers, slotIndex, index, nextOrder, items);
            AppendRangeGroups(strings, slotIndex, index, nextOrder, items);
            if (hasNext)
            {
                CollectRange(slotIndex, index, nextOrder, falseValues);
                CollectRange(slotIndex, index, nextOrder, trueValues);
            }
            items.AddRange(falseValues);
            items.AddRange(trueValues);
        }
        else
        {
            if (hasNext)
            {
                CollectRange(slotIndex, index, nextOrder, falseValues);
                CollectRange(slotIndex, index, nextOrder, trueValues);
            }
            items.AddRange(trueValues);
            items.AddRange(falseValues);
            AppendRangeGroups(strings, slotIndex, index, nextOrder, items);
            AppendRangeGroups(numbers, slotIndex, index, nextOrder, items);
        }

        if (hasNext)
            CollectRange(slotIndex, index, nextOrder, blanks);
        items.AddRange(blanks);
    }

    /// <summary>
    /// Same as AppendRowGroups, but re-sorts groups with CollectRange.
    /// </summary>
    private void AppendRangeGroups(SortedList groups, int slotIndex, int index, CellValue3 order, ArrayList items)
    {
        if (index == -1)
        {
            foreach (object item in groups.Values)
            {
                ArrayList group = (ArrayList)item;
                items.AddRange(group);
            }
            return;
        }

        foreach (object item in groups.Values)
        {
            ArrayList group = (ArrayList)item;
            if (group.Count == 1)
            {
                items.Add(group[0]);
                continue;
            }
            CollectRange(slotIndex, index, order, group);
            items.AddRange(group);
        }
    }

    /// <summary>
    /// Column counterpart of SplitSlots: the row is fixed and each column is sorted into a bucket
    /// by the type of its cell in that row.
    /// </summary>
    internal void GatherSlots(int row, CellValue3 order,
        ArrayList columns, SortedList strings, SortedList numbers,
        ArrayList blanks, ArrayList trueValues, ArrayList falseValues)
    {
        Cell5 cell = null;
        ArrayList group = null;

        foreach (object item in columns)
        {
            int column = (int)item;
            cell = sheet.agpi(row, column);
            if (cell == null)
            {
                blanks.Add(column);
                continue;
            }

            switch (cell.ValueKind())
            {
                case StepKind.Boolean:
                    if (cell.BoolValue())
                        trueValues.Add(column);
                    else
                        falseValues.Add(column);
                    break;

                case StepKind.Number:
                case StepKind.DateTime:
                    {
                        double number = cell.DoubleValue();
                        if (numbers[number] != null)
                        {
                            group = (ArrayList)numbers[number];
                            group.Add(column);
                        }
                        else
                        {
                            group = new ArrayList();
                            group.Add(column);
                            numbers[number] = group;
                        }
                        break;
                    }

                case StepKind.Blank:
                    blanks.Add(column);
                    break;

                case StepKind.String:
                default:
                    {
                        string text = cell.DisplayText();
                        if (IsCommitted())
                            text = text.ToUpper();
                        if (strings[text] != null)
                        {
                            group = (ArrayList)strings[text];
                            group.Add(column);
                        }
                        else
                        {
                            group = new ArrayList();
                            group.Add(column);
                            strings[text] = group;
                        }
                        break;
                    }
            }
        }
    }

    /// <summary>
    /// Takes out the cells now in the target column over the row span, writes the incoming cells
    /// into it at their own rows, and returns the cells it took out for the next step of the cycle.
    /// </summary>
    private ArrayList MoveColumnCells(int column, ArrayList cells, int firstRow, int lastRow)
    {
        ArrayList removed = new ArrayList();
        for (int row = firstRow; row <= lastRow; row++)
        {
            Cell5 existing = sheet.agpi(row, column);
            if (existing != null)
            {
                removed.Add(existing);
                sheet.agoy().wcb(row, column);
            }
        }

        foreach (object item in cells)
        {
            Cell5 cell = (Cell5)item;
            CopyCellAcrossColumns(cell, sheet.agpo(cell.RowIndex(), column, false));
        }
        return removed;
    }

    /// <summary>
    /// Column counterpart of CopyCellAcrossRows: the column delta goes to aoxr. Example: a cell
    /// moved from column 5 to column 2 passes -3.
    /// </summary>
    private void CopyCellAcrossColumns(Cell5 source, Cell5 target)
    {
        target.SetSlot(source.Slot());
        if (!source.HasContent())
        {
            target.tzq(source.tzq());
            return;
        }

        target.SetStringValue(null);
        target.SetRawBytes(source.GetRawBytes());
        if (source.ColumnIndex() != target.ColumnIndex())
        {
            byte[] formula = target.GetRawBytes();
            CellWriter2.aoxr(sheet.agoz(), true, 0, target.ColumnIndex() - source.ColumnIndex(), 0, 0, -1, -1, formula);
        }
    }
}
