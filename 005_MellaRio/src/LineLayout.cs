/*
 * Sorts a rectangular block of a RecordTable3 by an ordered list of keys. It reorders whole rows,
 * or columns when IsWrapped is set. Each ParsedOperand in items names a key column (or key row)
 * through Position and a direction through Scope, with item 0 as the primary key. Rebuild drops
 * keys with a negative Position, computes the new order with the recursive CollectOrdered or
 * CollectBatch, and then moves cells, adjusting merged ranges and the copied record bytes. The
 * table must be set, by SetSource with a SheetRangeModel or for one call by ApplyLayout, before
 * Rebuild runs.
 */
using System;
using System.Collections;

internal class LineLayout
{
    /// <summary>
    /// Set from the source: the source itself when it is a WorkbookContext3, or the context of its
    /// workbook when it is a SheetRangeModel.
    /// </summary>
    internal WorkbookContext3 root;

    /// <summary>
    /// Only WorkbookContext3 and SheetRangeModel change other state; with a SheetRangeModel the
    /// range is re-read from NextRange on each Range and Rebuild call.
    /// </summary>
    private object source;

    /// <summary>
    /// Table whose rows and cells are moved; Rebuild dereferences it without a null check, so it
    /// must be set before sorting.
    /// </summary>
    private RecordTable3 table;

    /// <summary>
    /// As Rebuild and RebuildColumns read it, Left and Right bound the rows and Top and Bottom
    /// bound the columns, both inclusive.
    /// </summary>
    private CellBounds range;

    /// <summary>
    /// Sort keys as ParsedOperand entries, primary key first; each later entry only breaks ties
    /// left by the ones before it.
    /// </summary>
    private ArrayList items;

    internal string label;

    /// <summary>
    /// When true the first row of the range, or its first column when wrapped, is left out of the
    /// sort and stays where it is.
    /// </summary>
    private bool dirty;

    /// <summary>
    /// Selects RebuildColumns, which reorders columns by the values in the key rows, instead of the
    /// row sort.
    /// </summary>
    private bool wrapped;

    /// <summary>
    /// When true, text is upper-cased before grouping, so texts differing only in case fall into
    /// one group and keep their listed order.
    /// </summary>
    private bool isSealed;

    internal LineLayout(object source)
    {
        // Created first so the accessors never see a null list.
        this.items = new ArrayList();
        this.SetSource(source);
    }

    internal ArrayList Items()
    {
        return this.items;
    }

    /// <summary>
    /// With a SheetRangeModel source the stored range is ignored and the model's NextRange result
    /// is returned instead.
    /// </summary>
    internal CellBounds Range()
    {
        if (this.source is SheetRangeModel)
        {
            return ((SheetRangeModel)this.source).NextRange();
        }
        return this.range;
    }

    /// <summary>
    /// Assigning a range also discards every sort key, so keys must be added again afterwards.
    /// </summary>
    internal void SetRange(CellBounds value)
    {
        this.range = value;
        this.items.Clear();
    }

    internal object Source()
    {
        return this.source;
    }

    /// <summary>
    /// A source of any other type is stored but leaves root and table as they were.
    /// </summary>
    internal void SetSource(object value)
    {
        this.source = value;
        if (value is WorkbookContext3)
        {
            this.root = (WorkbookContext3)value;
            return;
        }
        if (value is SheetRangeModel)
        {
            SheetRangeModel model = (SheetRangeModel)value;
            this.table = model.Workbook().Table();
            this.root = model.Workbook().Context();
            return;
        }
    }

    /// <summary>
    /// Replaces the key list with a new one instead of clearing it, so a list obtained earlier from
    /// Items keeps its entries; IsWrapped is not reset.
    /// </summary>
    public void Reset()
    {
        this.isSealed = false;
        this.dirty = false;
        this.items = new ArrayList();
    }

    public bool IsDirty
    {
        get
        {
            return this.dirty;
        }
        set
        {
            this.dirty = value;
        }
    }

    /// <summary>
    /// Appends a key after the existing ones, so it ranks one level below the last key added.
    /// </summary>
    public void AddEntry(int position, FormatFlag scope)
    {
        ParsedOperand value = new ParsedOperand(this);
        value.Position = position;
        value.Scope = scope;
        this.items.Add(value);
    }

    internal void Append(ParsedOperand operand)
    {
        this.items.Add(operand);
    }

    /// <summary>
    /// Returns -1 when no key exists; Rebuild drops keys with negative positions.
    /// </summary>
    public int FirstIndex()
    {
        if (this.items.Count > 0)
        {
            return ((ParsedOperand)this.items[0]).Position;
        }
        return -1;
    }

    /// <summary>
    /// Updates the primary key in place, or appends a new entry when the list is empty.
    /// </summary>
    public void SetFirstIndex(int position)
    {
        if (this.items.Count > 0)
        {
            ParsedOperand operand = (ParsedOperand)this.items[0];
            operand.Position = position;
            return;
        }
        ParsedOperand value = new ParsedOperand(this);
        value.Position = position;
        this.items.Add(value);
    }

    /// <summary>
    /// With no key the direction reads as Ascending.
    /// </summary>
    public FormatFlag FirstValue()
    {
        if (this.items.Count > 0)
        {
            return ((ParsedOperand)this.items[0]).Scope;
        }
        return FormatFlag.Ascending;
    }

    public void SetFirstValue(FormatFlag scope)
    {
        if (this.items.Count > 0)
        {
            ParsedOperand operand = (ParsedOperand)this.items[0];
            operand.Scope = scope;
            return;
        }
        ParsedOperand value = new ParsedOperand(this);
        value.Scope = scope;
        this.items.Add(value);
    }

    public int SecondIndex()
    {
        if (this.items.Count > 1)
        {
            return ((ParsedOperand)this.items[1]).Position;
        }
        return -1;
    }

    /// <summary>
    /// When fewer than two entries exist the new entry is appended at the end, so on an empty list
    /// it becomes the primary key.
    /// </summary>
    public void SetSecondIndex(int position)
    {
        if (this.items.Count > 1)
        {
            ParsedOperand operand = (ParsedOperand)this.items[1];
            operand.Position = position;
            return;
        }
        ParsedOperand value = new ParsedOperand(this);
        value.Position = position;
        this.items.Add(value);
    }

    public FormatFlag SecondValue()
    {
        if (this.items.Count > 1)
        {
            return ((ParsedOperand)this.items[1]).Scope;
        }
        return FormatFlag.Ascending;
    }

    public void SetSecondValue(FormatFlag scope)
    {
        if (this.items.Count > 1)
        {
            ParsedOperand operand = (ParsedOperand)this.items[1];
            operand.Scope = scope;
            return;
        }
        ParsedOperand value = new ParsedOperand(this);
        value.Scope = scope;
        this.items.Add(value);
    }

    public int ThirdIndex()
    {
        if (this.items.Count > 2)
        {
            return ((ParsedOperand)this.items[2]).Position;
        }
        return -1;
    }

    /// <summary>
    /// Same pattern as the second key: with fewer than three entries the new one goes to the end of
    /// the list, whatever its length.
    /// </summary>
    public void SetThirdIndex(int position)
    {
        if (this.items.Count > 2)
        {
            ParsedOperand operand = (ParsedOperand)this.items[2];
            operand.Position = position;
            return;
        }
        ParsedOperand value = new ParsedOperand(this);
        value.Position = position;
        this.items.Add(value);
    }

    public FormatFlag ThirdValue()
    {
        if (this.items.Count > 2)
        {
            return ((ParsedOperand)this.items[2]).Scope;
        }
        return FormatFlag.Ascending;
    }

    public void SetThirdValue(FormatFlag scope)
    {
        if (this.items.Count > 2)
        {
            ParsedOperand operand = (ParsedOperand)this.items[2];
            operand.Scope = scope;
            return;
        }
        ParsedOperand value = new ParsedOperand(this);
        value.Scope = scope;
        this.items.Add(value);
    }

    public bool IsWrapped
    {
        get
        {
            return this.wrapped;
        }
        set
        {
            this.wrapped = value;
        }
    }

    public bool IsSealed
    {
        get
        {
            return this.isSealed;
        }
        set
        {
            this.isSealed = value;
        }
    }

    /// <summary>
    /// Packs the four coordinates into a CellBounds; left and right become row numbers and top and
    /// bottom column numbers, as Rebuild reads them.
    /// </summary>
    public void ApplyRange(RecordTable3 sheet, int left, int top, int right, int bottom)
    {
        CellBounds bounds = default(CellBounds);
        bounds.Left = left;
        bounds.Top = top;
        bounds.Right = right;
        bounds.Bottom = bottom;
        this.ApplyLayout(sheet, bounds);
    }

    /// <summary>
    /// The table is held only for the duration of the sort; the table held before is restored
    /// afterwards.
    /// </summary>
    public void ApplyLayout(RecordTable3 sheet, CellBounds bounds)
    {
        RecordTable3 previousTable = this.table;
        this.table = sheet;
        // The range is not restored afterwards, and with a SheetRangeModel source Rebuild replaces
        // it with NextRange anyway.
        this.range = bounds;
        this.Rebuild();
        // If Rebuild throws, this assignment does not run and sheet remains the held table.
        this.table = previousTable;
    }

    /// <summary>
    /// For rows it lists the row numbers, orders them with CollectOrdered, moves each row's cells
    /// in the column span into a buffer, and writes them back to consecutive rows in the new order.
    /// </summary>
    public void Rebuild()
    {
        if (this.source is SheetRangeModel)
        {
            SheetRangeModel model = (SheetRangeModel)this.source;
            this.range = model.NextRange();
        }
        this.table.Book().Calculator().Invalidate();
        // Keys with a negative Position are removed; the index-- after RemoveAt re-checks the slot
        // the next entry slid into, so positions [3,-1,5] lose -1 and 5 is still visited.
        for (int index = 0; index < this.items.Count; index++)
        {
            ParsedOperand operand = (ParsedOperand)this.items[index];
            if (operand.Position < 0)
            {
                this.items.RemoveAt(index--);
            }
        }
        // With no keys left nothing is moved.
        if (this.items.Count == 0)
        {
            return;
        }
        if (this.wrapped)
        {
            this.RebuildColumns();
            return;
        }
        ArrayList order = new ArrayList();
        // With IsDirty the first row acts as a header and is neither sorted nor moved.
        int first = this.dirty ? this.range.Left + 1 : this.range.Left;
        int stopRow = -1;
        int blockStart = -1;
        int blockEnd = -1;
        int row = first;
        // Adds every row number from first to Right to order, except a run of rows with nonzero
        // Flags that begins at first or first+1 and ends before Right. That run is held out,
        // stopRow records the row right after it, and the run is later written immediately before
        // wherever stopRow lands.
        while (row <= this.range.Right)
        {
            CellRow current = this.table.Rows().GetRow(row, true, false);
            if (current != null && current.Flags() != 0 && (current.Index == first || current.Index == first + 1))
            {
                blockStart = blockEnd = current.Index;
                row++;
                while (row <= this.range.Right)
                {
                    current = this.table.Rows().GetRow(row, true, false);
                    if (current == null || current.Flags() == 0)
                    {
                        stopRow = row;
                        break;
                    }
                    blockEnd = row;
                    row++;
                }
                // A run reaching Right is not held out: all its rows go back into order and
                // blockStart and blockEnd are reset to -1. The inner loop leaves row at Right,
                // which the add below then appends.
                if (blockEnd == this.range.Right)
                {
                    row = blockStart;
                    blockStart = blockEnd = -1;
                    while (row < this.range.Right)
                    {
                        order.Add(row);
                        row++;
                    }
                }
            }
            order.Add(row);
            row++;
        }
        // Sorts order in place by the primary key, with ties going down the remaining keys
        // recursively.
        this.CollectOrdered(0, this.FirstIndex(), this.FirstValue(), order);
        int target = first;
        RecordList3 rows = this.table.Rows();
        rows.Prepare();
        // Merged bounds are snapshotted so CopyRow can record new positions in the array while
        // still matching against the unchanged live ranges; the live ranges change only after all
        // rows are copied.
        RangeCollection merged = this.table.Session().MergedCells();
        CellBounds[] array = new CellBounds[merged.Count];
        for (int index = 0; index < array.Length; index++)
        {
            array[index] = merged.ItemAt(index).Bounds();
        }
        // Staging list with room for one row per row of the range, each sized to the column span.
        RecordList3 buffer = new RecordList3(this.table, this.table.RowSettings(), this.range.Right - this.range.Left + 1);
        CellRow copy = null;
        // For every existing row, moves the cells inside the column span into a buffer row,
        // leaving cells outside the span on the original row.
        for (int rowIndex = first; rowIndex <= this.range.Right; rowIndex++)
        {
            CellRow original = this.table.Rows().GetRow(rowIndex, true, false);
            if (original == null)
            {
                continue;
            }
            copy = buffer.CreateRow(rowIndex, this.range.Bottom - this.range.Top + 1);
            copy.CopyFrom(original);
            // Held-out block rows lose their flags here; the buffer copy was taken first, so
            // CopyRow can put those flags on the rows the block is written to.
            if (original.Index >= blockStart && original.Index <= blockEnd)
            {
                original.SetFlags((byte)0);
            }
            int startIndex = -1;
            int endIndex = -1;
            // Assumes cells are in column order: it skips those left of Top and stops at the first
            // beyond Bottom, so the taken cells form one contiguous index run that RemoveCells
            // drops in one call.
            for (int cellIndex = 0; cellIndex < original.CellCount(); cellIndex++)
            {
                Cell4 cell = original.CellAt(cellIndex);
                if (cell.Column() < this.range.Top)
                {
                    continue;
                }
                if (cell.Column() > this.range.Bottom)
                {
                    break;
                }
                if (startIndex == -1)
                {
                    startIndex = cellIndex;
                }
                endIndex = cellIndex;
                copy.AddCell(cell);
            }
            if (startIndex != -1)
            {
                original.RemoveCells(startIndex, endIndex - startIndex + 1);
            }
        }
        // Writes buffer rows to first, first+1 and onward in sorted order. Example: first=2,
        // Right=6, rows 2 and 3 flagged and row 4 not, so the block is 2..3, stopRow is 4 and
        // order is [4,5,6]. If that sorts to [6,4,5], row 6 goes to 2, the block to 3 and 4, row 4
        // to 5 and row 5 to 6.
        for (int index = 0; index < order.Count; index++)
        {
            int sourceRow = (int)order[index];
            if (sourceRow == stopRow)
            {
                for (int blockRow = blockStart; blockRow <= blockEnd; blockRow++)
                {
                    copy = buffer.GetRow(blockRow, true, false);
                    this.CopyRow(copy, target, this.range.Top, this.range.Bottom, true, array);
                    target++;
                }
            }
            copy = buffer.GetRow(sourceRow, true, false);
            this.CopyRow(copy, target, this.range.Top, this.range.Bottom, false, array);
            target++;
        }
        // Ranges CopyRow did not re-target are written back with their original bounds.
        for (int index = 0; index < array.Length; index++)
        {
            merged.ItemAt(index).SetBounds(array[index]);
        }
    }

    /// <summary>
    /// Writes one buffered row to targetRow within the column span. Merged ranges one row high on
    /// the buffered row's RowNumber and lying wholly inside the span are moved to targetRow in the
    /// bounds array. keepFlags copies the row's flags to the target, which is how held-out block
    /// rows keep theirs.
    /// </summary>
    private void CopyRow(CellRow row, int targetRow, int firstColumn, int lastColumn, bool keepFlags, CellBounds[] bounds)
    {
        if (row == null)
        {
            return;
        }
        RangeCollection merged = this.table.Session().MergedCells();
        for (int i = 0; i < merged.Count; i++)
        {
            CellAddress2 address = merged.ItemAt(i);
            CellBounds recordCellRange = address.Bounds();
            if (recordCellRange.Right == recordCellRange.Left && recordCellRange.Left == row.RowNumber() && recordCellRange.Top >= firstColumn && recordCellRange.Bottom <= lastColumn)
            {
                recordCellRange.Right = recordCellRange.Left = targetRow;
                bounds[i] = recordCellRange;
            }
        }
        CellRow destination = null;
        if (keepFlags)
        {
            destination = this.table.Rows().GetRow(targetRow, false, true);
            destination.SetFlags(row.Flags());
        }
        // A row with no formatting and no cells writes nothing more, though its flags may already
        // have been set above.
        if (!row.IsFormatted() && row.CellCount() == 0)
        {
            return;
        }
        if (destination == null)
        {
            destination = this.table.Rows().GetRow(targetRow, false, true);
        }
        // A formatted row fills every column of the span: columns with no source cell get the
        // row's StyleIndex through SetPosition, so row formatting carries over to the new
        // position.
        if (row.IsFormatted())
        {
            for (int column = firstColumn; column <= lastColumn; column++)
            {
                Cell4 destCell = destination.GetCell(column);
                Cell4 cell = row.FindCell(column);
                if (cell != null)
                {
                    this.CopyCellByRow(cell, destCell);
                }
                else
                {
                    destCell.SetPosition(row.StyleIndex());
                }
            }
            return;
        }
        // An unformatted row writes only the columns where the source has a cell.
        for (int column = firstColumn; column <= lastColumn; column++)
        {
            Cell4 cell = row.FindCell(column);
            if (cell != null)
            {
                Cell4 destCell = destination.GetCell(column);
                this.CopyCellByRow(cell, destCell);
            }
        }
    }

    /// <summary>
    /// Linear search for a boxed int, -1 when absent; RebuildColumns uses it to find the slot whose
    /// source column was just overwritten.
    /// </summary>
    private int IndexOf(ArrayList values, int value)
    {
        for (int index = 0; index < values.Count; index++)
        {
            if ((int)values[index] == value)
            {
                return index;
            }
        }
        return -1;
    }

    /// <summary>
    /// Copies the stored position, then either the display value as raw text when the source holds
    /// no cell value, or its record bytes with formula text cleared.
    /// </summary>
    private void CopyCellByRow(Cell4 sourceCell, Cell4 destCell)
    {
        destCell.SetPosition(sourceCell.GetStoredPosition());
        if (!sourceCell.HasCellValue())
        {
            destCell.SetRawText(sourceCell.GetDisplayValue());
            return;
        }
        destCell.SetFormulaText(null);
        destCell.SetRecordBytes(sourceCell.GetRecordBytes());
        // When the row changes, the destination's record bytes go to WriteSessionRef with the row
        // distance; moving from row 10 to row 4 passes -6.
        if (sourceCell.Row() != destCell.Row())
        {
            byte[] preTokens = destCell.GetRecordBytes();
            BinaryCodecHelper.WriteSessionRef(this.table.Session(), true, 0, destCell.Row() - sourceCell.Row(), 0, 0, -1, -1, preTokens);
        }
    }

    /// <summary>
    /// Index of the lowest-priority key; CollectOrdered and CollectBatch stop recursing at this
    /// level.
    /// </summary>
    private int LastIndex()
    {
        return this.items.Count - 1;
    }

    /// <summary>
    /// Reads each listed row's cell in the key column and files the row number by kind. Missing and
    /// Blank cells go to blanks, Booleans to trueValues or falseValues, Number and DateTime to
    /// numbers keyed by their double, and everything else to texts keyed by Text. Rows with equal
    /// keys share one list in listed order.
    /// </summary>
    internal void CollectRuns(int column, FormatFlag order, ArrayList rows, SortedList texts, SortedList numbers, ArrayList blanks, ArrayList trueValues, ArrayList falseValues)
    {
        ArrayList arrayList = null;
        foreach (int num in rows)
        {
            Cell4 cell = this.table.CellAt(num, column);
            if (cell == null)
            {
                blanks.Add(num);
                continue;
            }
            switch (cell.GetKind())
            {
                case CellKind6.Boolean:
                    {
                        if (!cell.ToBoolean())
                        {
                            falseValues.Add(num);
                        }
                        else
                        {
                            trueValues.Add(num);
                        }
                        break;
                    }
                case CellKind6.Number:
                case CellKind6.DateTime:
                    {
                        double key = cell.ToDouble();
                        if (numbers[key] != null)
                        {
                            arrayList = (ArrayList)numbers[key];
                            arrayList.Add(num);
                        }
                        else
                        {
                            arrayList = new ArrayList();
                            arrayList.Add(num);
                            numbers[key] = arrayList;
                        }
                        break;
                    }
                case CellKind6.Blank:
                    blanks.Add(num);
                    break;
                case CellKind6.String:
                default:
                    {
                        string text = cell.Text();
                        // Upper-casing makes "abc" and "ABC" one key.
                        if (this.IsSealed)
                        {
                            text = text.ToUpper();
                        }
                        if (texts[text] != null)
                        {
                            arrayList = (ArrayList)texts[text];
                            arrayList.Add(num);
                        }
                        else
                        {
                            arrayList = new ArrayList();
                            arrayList.Add(num);
                            texts[text] = arrayList;
                        }
                        break;
                    }
            }
        }
    }

    internal int GetKey(int index)
    {
        return ((ParsedOperand)this.items[index]).Position;
    }

    internal FormatFlag GetValue(int index)
    {
        return ((ParsedOperand)this.items[index]).Scope;
    }

    /// <summary>
    /// Reorders rows in place by the key at level and then by each later key. Ascending output is
    /// numbers, texts, false, true, blanks; any other direction gives true, false, texts, numbers,
    /// blanks. Example: key column 2 ascending, rows 3, 4, 7 holding 1, "a", 1 give numbers
    /// {1:[3,7]} and texts {"a":[4]}. The pair [3,7] is then ordered by the next key, and 4 follows
    /// it.
    /// </summary>
    internal void CollectOrdered(int level, int key, FormatFlag order, ArrayList rows)
    {
        SortedList texts = new SortedList(new OrderComparer(order == FormatFlag.Ascending, false));
        SortedList numbers = new SortedList(new OrderComparer(order == FormatFlag.Ascending, true));
        ArrayList trueValues = new ArrayList();
        ArrayList falseValues = new ArrayList();
        ArrayList blanks = new ArrayList();
        this.CollectRuns(key, order, rows, texts, numbers, blanks, trueValues, falseValues);
        bool flag = false;
        FormatFlag nextOrder = FormatFlag.Ascending;
        // At the last key, key becomes -1 so AppendGroups appends groups as they are; otherwise
        // level and key advance to the next key for tie-breaking.
        if (level >= this.LastIndex())
        {
            key = -1;
        }
        else
        {
            level++;
            key = this.GetKey(level);
            nextOrder = this.GetValue(level);
            flag = true;
        }
        // rows is both input and output: its contents are already filed into the groups, so it is
        // cleared and refilled in the new order.
        rows.Clear();
        if (order != FormatFlag.Ascending)
        {
            if (flag)
            {
                // All members of a Boolean list tie on this key, so each list is ordered by the
                // next key before it is appended.
                this.CollectOrdered(level, key, nextOrder, falseValues);
                this.CollectOrdered(level, key, nextOrder, trueValues);
            }
            rows.AddRange(trueValues);
            rows.AddRange(falseValues);
            this.AppendGroups(texts, level, key, nextOrder, rows);
            this.AppendGroups(numbers, level, key, nextOrder, rows);
        }
        else
        {
            this.AppendGroups(numbers, level, key, nextOrder, rows);
            this.AppendGroups(texts, level, key, nextOrder, rows);
            if (flag)
            {
                this.CollectOrdered(level, key, nextOrder, falseValues);
                this.CollectOrdered(level, key, nextOrder, trueValues);
            }
            rows.AddRange(falseValues);
            rows.AddRange(trueValues);
        }
        // Blanks also tie and are sorted by the next key, but come last whatever the direction.
        if (flag)
        {
            this.CollectOrdered(level, key, nextOrder, blanks);
        }
        rows.AddRange(blanks);
    }

    /// <summary>
    /// Appends groups in the SortedList's key order; with a next key, groups of two or more are
    /// sorted by it first, while single rows need no tie-break.
    /// </summary>
    private void AppendGroups(SortedList groups, int level, int key, FormatFlag order, ArrayList result)
    {
        if (key == -1)
        {
            foreach (ArrayList group in groups.Values)
            {
                result.AddRange(group);
            }
            return;
        }
        foreach (ArrayList arrayList in groups.Values)
        {
            if (arrayList.Count == 1)
            {
                result.Add(arrayList[0]);
            }
            else
            {
                this.CollectOrdered(level, key, order, arrayList);
                result.AddRange(arrayList);
            }
        }
    }

    /// <summary>
    /// Column counterpart of the row sort: key Positions are read as row numbers, and CollectBatch
    /// orders the column numbers from first to Bottom. No buffer is used; the resulting permutation
    /// is applied by following its cycles.
    /// </summary>
    private void RebuildColumns()
    {
        this.table.Rows().Prepare();
        ArrayList arrayList = new ArrayList();
        // With IsDirty the first column of the range stays in place.
        int first = this.dirty ? this.range.Top + 1 : this.range.Top;
        for (int column = first; column <= this.range.Bottom; column++)
        {
            arrayList.Add(column);
        }
        this.CollectBatch(0, this.FirstIndex(), this.FirstValue(), arrayList);
        // After sorting, slot index holds the source column that belongs at column first+index; -1
        // marks slots already in place or already filled.
        for (int index = 0; index < arrayList.Count; index++)
        {
            int sourceColumn = (int)arrayList[index];
            if (sourceColumn == -1 || sourceColumn == first + index)
            {
                arrayList[index] = -1;
                continue;
            }
            // The source column's cells are lifted out. Each MoveCells call drops them into the
            // target and returns the cells it displaced, which are carried to where that column
            // belongs. Example with first=0 and order [2,0,1]: column 2 goes to 0, displaced
            // column 0 goes to 1, and displaced column 1 goes to the emptied column 2.
            ArrayList moving = new ArrayList();
            int target = first + index;
            int position = index;
            for (int row = this.range.Left; row <= this.range.Right; row++)
            {
                Cell4 cell = this.table.CellAt(row, sourceColumn);
                if (cell != null)
                {
                    moving.Add(cell);
                    this.table.Rows().RemoveCell(row, sourceColumn);
                }
            }
            while (position != -1)
            {
                moving = this.MoveCells(target, moving, this.range.Left, this.range.Right);
                arrayList[position] = -1;
                // Finds the slot whose source is the column just overwritten; -1 means the cycle
                // is closed, as when no slot still waits for column 2 in the example above.
                position = this.IndexOf(arrayList, target);
                target = first + position;
            }
        }
    }

    /// <summary>
    /// Same ordering as CollectOrdered, but the list holds column numbers and key names the row
    /// whose cells are compared.
    /// </summary>
    internal void CollectBatch(int level, int key, FormatFlag order, ArrayList columns)
    {
        SortedList texts = new SortedList(new OrderComparer(order == FormatFlag.Ascending, false));
        SortedList numbers = new SortedList(new OrderComparer(order == FormatFlag.Ascending, true));
        ArrayList trueValues = new ArrayList();
        ArrayList falseValues = new ArrayList();
        ArrayList blanks = new ArrayList();
        this.CollectColumnRuns(key, order, columns, texts, numbers, blanks, trueValues, falseValues);
        bool flag = false;
        FormatFlag nextOrder = FormatFlag.Ascending;
        if (level >= this.LastIndex())
        {
            key = -1;
        }
        else
        {
            level++;
            key = this.GetKey(level);
            nextOrder = this.GetValue(level);
            flag = true;
        }
        columns.Clear();
        if (order != FormatFlag.Ascending)
        {
            if (flag)
            {
                this.CollectBatch(level, key, nextOrder, falseValues);
                this.CollectBatch(level, key, nextOrder, trueValues);
            }
            columns.AddRange(trueValues);
            columns.AddRange(falseValues);
            this.AppendBatchGroups(texts, level, key, nextOrder, columns);
            this.AppendBatchGroups(numbers, level, key, nextOrder, columns);
        }
        else
        {
            this.AppendBatchGroups(numbers, level, key, nextOrder, columns);
            this.AppendBatchGroups(texts, level, key, nextOrder, columns);
            if (flag)
            {
                this.CollectBatch(level, key, nextOrder, falseValues);
                this.CollectBatch(level, key, nextOrder, trueValues);
            }
            columns.AddRange(falseValues);
            columns.AddRange(trueValues);
        }
        if (flag)
        {
            this.CollectBatch(level, key, nextOrder, blanks);
        }
        columns.AddRange(blanks);
    }

    /// <summary>
    /// Column counterpart of AppendGroups, recursing into CollectBatch for tied groups.
    /// </summary>
    private void AppendBatchGroups(SortedList groups, int level, int key, FormatFlag order, ArrayList result)
    {
        if (key == -1)
        {
            foreach (ArrayList rhs in groups.Values)
            {
                result.AddRange(rhs);
            }
            return;
        }
        foreach (ArrayList arrayList in groups.Values)
        {
            if (arrayList.Count == 1)
            {
                result.Add(arrayList[0]);
            }
            else
            {
                this.CollectBatch(level, key, order, arrayList);
                result.AddRange(arrayList);
            }
        }
    }

    /// <summary>
    /// Same filing as CollectRuns, reading for each listed column the cell in the key row.
    /// </summary>
    internal void CollectColumnRuns(int row, FormatFlag order, ArrayList columns, SortedList texts, SortedList numbers, ArrayList blanks, ArrayList trueValues, ArrayList falseValues)
    {
        ArrayList arrayList = null;
        foreach (int num in columns)
        {
            Cell4 cell = this.table.CellAt(row, num);
            if (cell == null)
            {
                blanks.Add(num);
                continue;
            }
            switch (cell.GetKind())
            {
                case CellKind6.Boolean:
                    {
                        if (!cell.ToBoolean())
                        {
                            falseValues.Add(num);
                        }
                        else
                        {
                            trueValues.Add(num);
                        }
                        break;
                    }
                case CellKind6.Number:
                case CellKind6.DateTime:
                    {
                        double key = cell.ToDouble();
                        if (numbers[key] != null)
                        {
                            arrayList = (ArrayList)numbers[key];
                            arrayList.Add(num);
                        }
                        else
                        {
                            arrayList = new ArrayList();
                            arrayList.Add(num);
                            numbers[key] = arrayList;
                        }
                        break;
                    }
                case CellKind6.Blank:
                    blanks.Add(num);
                    break;
                case CellKind6.String:
                default:
                    {
                        string text = cell.Text();
                        if (this.IsSealed)
                        {
                            text = text.ToUpper();
                        }
                        if (texts[text] != null)
                        {
                            arrayList = (ArrayList)texts[text];
                            arrayList.Add(num);
                        }
                        else
                        {
                            arrayList = new ArrayList();
                            arrayList.Add(num);
                            texts[text] = arrayList;
                        }
                        break;
                    }
            }
        }
    }

    /// <summary>
    /// Removes and returns the cells now in column between firstRow and lastRow, then writes each
    /// given cell into column on its own row. Removing first keeps the old contents for the next
    /// step of the cycle in RebuildColumns.
    /// </summary>
    private ArrayList MoveCells(int column, ArrayList cells, int firstRow, int lastRow)
    {
        ArrayList arrayList = new ArrayList();
        for (int i = firstRow; i <= lastRow; i++)
        {
            Cell4 cell = this.table.CellAt(i, column);
            if (cell != null)
            {
                arrayList.Add(cell);
                this.table.Rows().RemoveCell(i, column);
            }
        }
        foreach (object obj in cells)
        {
            Cell4 moved = (Cell4)obj;
            this.CopyCellByColumn(moved, this.table.GetCell(moved.Row(), column, false));
        }
        return arrayList;
    }

    /// <summary>
    /// Mirror of CopyCellByRow for a column move: the column distance goes to WriteSessionPlain
    /// instead of a row distance to WriteSessionRef.
    /// </summary>
    private void CopyCellByColumn(Cell4 sourceCell, Cell4 destCell)
    {
        destCell.SetPosition(sourceCell.GetStoredPosition());
        if (!sourceCell.HasCellValue())
        {
            destCell.SetRawText(sourceCell.GetDisplayValue());
            return;
        }
        destCell.SetFormulaText(null);
        destCell.SetRecordBytes(sourceCell.GetRecordBytes());
        if (sourceCell.Column() != destCell.Column())
        {
            byte[] preTokens = destCell.GetRecordBytes();
            BinaryCodecHelper.WriteSessionPlain(this.table.Session(), true, 0, destCell.Column() - sourceCell.Column(), 0, 0, -1, -1, preTokens);
        }
    }
}
