/*
 * Keeps a list of validation segments, each holding a list of cell ranges, for one owning
 * ArrayCursor. Adding a segment through AddSegmentTree first removes its cells from every existing
 * segment. The list can also look up or split a segment at one cell, copy or move ranges from
 * another list, and rebuild ranges and formula references after cells shift. The cursor value and
 * the active cell together decide whether Refresh reports true.
 */
using System;
using System.Collections;

internal partial class SegmentList : CollectionBase
{
    #region Fields
    /// <summary>
    /// The owner is passed into segment copies and moves, and its formula context supplies the
    /// workbook limit used when rebuilding.
    /// </summary>
    private ArrayCursor owner;
    /// <summary>
    /// -1 means no cursor is set. Any other value makes Refresh return true at once, and CopyFrom
    /// carries it across from the source list.
    /// </summary>
    private int cursor = -1;
    #endregion

    internal ArrayCursor Owner
    {
        get { return this.owner; }
    }

    internal SegmentList(ArrayCursor owner)
    {
        this.owner = owner;
    }

    /// <summary>
    /// Appends without checking for overlap with other segments and returns the new index, which is
    /// Count - 1 after the add.
    /// </summary>
    internal int AddSegment(ValidationSegment segment)
    {
        base.InnerList.Add(segment);
        return (base.Count - 1);
    }

    public int AddNewSegment()
    {
        base.InnerList.Add(new ValidationSegment(this));
        return (base.Count - 1);
    }

    /// <summary>
    /// Each range of the incoming segment is removed from every segment already in the list, and
    /// any segment left empty is dropped. Only then is the new segment appended, so its cells are
    /// taken out of the older segments. The segment is not in the list during the loop, so its own
    /// ranges are not touched.
    /// </summary>
    public int AddSegmentTree(ValidationSegment segment)
    {
        for (int i = 0; i < segment.GetRanges().Count; i++)
        {
            CellRange range = (CellRange) segment.GetRanges()[i];
            this.RemoveSpanFromAll(range);
        }
        base.InnerList.Add(segment);
        return (base.Count - 1);
    }

    public ValidationSegment this[int index]
    {
        get { return (ValidationSegment) base.InnerList[index]; }
    }

    public void ShiftRange(int rowOffset, int columnOffset)
    {
        foreach (ValidationSegment segment in this)
        {
            segment.Offset(rowOffset, columnOffset);
        }
    }

    /// <summary>
    /// Segments left with no ranges are removed through CollectionBase.RemoveAt.
    /// </summary>
    public void RemoveSpanFromAll(CellRange range)
    {
        for (int i = 0; i < this.Count; i++)
        {
            ValidationSegment segment = this[i];
            segment.RemoveRange(range);
            if (segment.GetRanges().Count <= 0)
            {
                // The i-- step makes the loop revisit slot i, which now holds the element that
                // followed the removed one; without it that element would be skipped.
                this.RemoveAt(i--);
            }
        }
    }

    /// <summary>
    /// Works like RemoveSpanFromAll, except the keep segment stays in the list even when it ends up
    /// empty.
    /// </summary>
    internal void RemoveSpanFrom(CellRange range, ValidationSegment keep)
    {
        for (int i = 0; i < this.Count; i++)
        {
            ValidationSegment segment = this[i];
            segment.RemoveRange(range);
            if (segment == keep)
            {
                continue;
            }
            if (segment.GetRanges().Count <= 0)
            {
                this.RemoveAt(i--);
            }
        }
    }

    /// <summary>
    /// There are three outcomes. An existing single-cell range at exactly this cell returns its own
    /// segment. A larger range containing the cell yields a new segment copied from it, limited to
    /// this one cell. No match yields a fresh segment with just the cell. New segments are built
    /// with this list as owner but are not added to it here. For example, cell (3,2) inside rows
    /// 1–5, columns 1–4 takes the split path.
    /// </summary>
    public ValidationSegment FindOrSplit(int row, int column)
    {
        CellRange cell = new CellRange
        {
            FirstRow = row,
            LastRow = row,
            FirstColumn = column,
            LastColumn = column
        };
        for (int i = 0; i < this.Count; i++)
        {
            ValidationSegment segment = this[i];
            for (int j = 0; j < segment.GetRanges().Count; j++)
            {
                CellRange existing = (CellRange) segment.GetRanges()[j];
                // The cell is outside this range, so the search moves to the next range.
                if (((row > existing.LastRow) || (row < existing.FirstRow)) || ((column > existing.LastColumn) || (column < existing.FirstColumn)))
                {
                    continue;
                }
                if ((existing.FirstRow != existing.LastRow) || (existing.FirstColumn != existing.LastColumn))
                {
                    ValidationSegment split = new ValidationSegment(this);
                    split.CopyFrom(segment, cell, this.Owner, null);
                    return split;
                }
                return segment;
            }
        }
        ValidationSegment created = new ValidationSegment(this);
        created.GetRanges().Add(cell);
        return created;
    }

    /// <summary>
    /// Each source segment is copied into a new segment owned by this list and appended, so later
    /// edits to the copies leave the source alone.
    /// </summary>
    internal void CopyFrom(SegmentList source)
    {
        foreach (ValidationSegment segment in source)
        {
            ValidationSegment copy = new ValidationSegment(this);
            copy.CopyFrom(segment);
            this.AddSegment(copy);
        }
        this.cursor = source.cursor;
    }

    private void ComputeAnchors()
    {
        foreach (ValidationSegment segment in this)
        {
            int column;
            int row;
            segment.GetAnchor(out column, out row);
        }
    }

    /// <summary>
    /// Moves the row slices that IntersectRows finds (null means none) by targetRow - sourceRow and
    /// keeps their columns. For example, found rows 5–7 with sourceRow 4 and targetRow 10 become
    /// rows 11–13.
    /// </summary>
    internal void ShiftForward(SegmentList source, int sourceRow, int targetRow, int count, CopyOptions options)
    {
        this.ComputeAnchors();
        foreach (ValidationSegment segment in source)
        {
            // The range count is read once before the loop, so ranges merged into this same
            // segment later in the pass are not intersected again.
            int num = segment.GetRanges().Count;
            for (int i = 0; i < num; i++)
            {
                CellRange range = (CellRange)segment.GetRanges()[i];
                object obj = RangeUtils.IntersectRows(range, sourceRow, count);
                if (obj != null)
                {
                    CellRange found = (CellRange)obj;
                    CellRange moved = new CellRange {
                        FirstRow = (found.FirstRow - sourceRow) + targetRow,
                        FirstColumn = found.FirstColumn,
                        LastRow = (found.LastRow - sourceRow) + targetRow,
                        LastColumn = found.LastColumn
                    };
                    // A different source gets a new copy of the segment, limited to the moved
                    // range and built with the given options. When source is this list, the moved
                    // range is merged into the original segment instead.
                    if (this != source)
                    {
                        ValidationSegment copy = new ValidationSegment(this);
                        copy.CopyFrom(segment, moved, this.owner, options);
                        base.InnerList.Add(copy);
                        continue;
                    }
                    RangeUtils.MergeInto(segment.GetRanges(), moved);
                }
            }
        }
    }
    
    /// <summary>
    /// Follows the same steps as ShiftForward but on columns. A found slice keeps its rows and
    /// moves by targetColumn - sourceColumn.
    /// </summary>
    internal void ShiftBackward(SegmentList source, int sourceColumn, int targetColumn, int count, CopyOptions options)
    {
        this.ComputeAnchors();
        foreach (ValidationSegment segment in source)
        {
            int num = segment.GetRanges().Count;
            for (int i = 0; i < num; i++)
            {
                CellRange range = (CellRange) segment.GetRanges()[i];
                object obj = RangeUtils.IntersectColumns(range, sourceColumn, count);
                if (obj != null)
                {
                    CellRange found = (CellRange) obj;
                    CellRange moved = new CellRange {
                        FirstRow = found.FirstRow,
                        LastRow = found.LastRow,
                        FirstColumn = (found.FirstColumn - sourceColumn) + targetColumn,
                        LastColumn = (found.LastColumn - sourceColumn) + targetColumn
                    };
                    if (this != source)
                    {
                        ValidationSegment copy = new ValidationSegment(this);
                        copy.CopyFrom(segment, moved, this.owner, options);
                        base.InnerList.Add(copy);
                        continue;
                    }
                    RangeUtils.MergeInto(segment.GetRanges(), moved);
                }
            }
        }
    }

    /// <summary>
    /// Does nothing when skip is true. Otherwise each intersection with sourceRange moves by the
    /// offset between the two top-left corners and keeps its size. For example, with the source
    /// starting at row 2, column 3 and the target at row 10, column 1, a slice at rows 4–5, columns
    /// 3–6 becomes rows 12–13, columns 1–4.
    /// </summary>
    internal void ApplyEdit(SegmentList source, CellRange sourceRange, CellRange targetRange, CopyOptions options, bool skip)
    {
        if (skip)
        {
            return;
        }
        this.ComputeAnchors();
        foreach (ValidationSegment segment in source)
        {
            int num = segment.GetRanges().Count;
            for (int i = 0; i < num; i++)
            {
                CellRange range = (CellRange)segment.GetRanges()[i];
                object obj = RangeUtils.Intersect(range, sourceRange);
                if (obj != null)
                {
                    CellRange found = (CellRange) obj;
                    CellRange moved = new CellRange();
                    moved.FirstRow = (found.FirstRow - sourceRange.FirstRow) + targetRange.FirstRow;
                    moved.FirstColumn = (found.FirstColumn - sourceRange.FirstColumn) + targetRange.FirstColumn;
                    // The last row and column are rebuilt from the slice's own height and width,
                    // so the size of targetRange plays no part.
                    moved.LastRow = (found.LastRow - found.FirstRow) + moved.FirstRow;
                    moved.LastColumn = (found.LastColumn - found.FirstColumn) + moved.FirstColumn;
                    if (this != source)
                    {
                        ValidationSegment copy = new ValidationSegment(this);
                        copy.CopyFrom(segment, moved, this.owner, options);
                        base.InnerList.Add(copy);
                    }
                    else
                    {
                        RangeUtils.MergeInto(segment.GetRanges(), moved);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Each non-empty segment has its ranges split by the RangeUtils shift for this kind into
    /// ranges left in place and ranges moved, within the workbook limit. Its formulas are then
    /// updated. The anchor is read before the ranges change, so the formula update is measured from
    /// the old position.
    /// </summary>
    internal void RebuildTree(CellRange range, int count, EditKind kind, ArrayCursor target, bool force)
    {
        FormulaContext context = this.owner.GetContext();
        int index = 0;
        while (index < this.Count)
        {
            ValidationSegment segment = this[index];
            // Segments with no ranges are skipped and stay in the list.
            if ((segment.GetRanges() == null) || (segment.GetRanges().Count == 0))
            {
                index++;
                continue;
            }
            int column, row;
            segment.GetAnchor(out column, out row);
            bool shared = segment.IsShared();
            ArrayList unchanged = new ArrayList();
            ArrayList shifted = new ArrayList();
            switch (kind)
            {
                case EditKind.Left2:
                    RangeUtils.ShiftLeft(segment.GetRanges(), context.GetWorkbook().GetLimit(), range, count, unchanged, shifted);
                    break;

                case EditKind.Down:
                    RangeUtils.ShiftDown(segment.GetRanges(), context.GetWorkbook().GetLimit(), range, count, unchanged, shifted);
                    break;

                case EditKind.Up:
                    RangeUtils.ShiftUp(segment.GetRanges(), context.GetWorkbook().GetLimit(), range, count, unchanged, shifted);
                    break;

                case EditKind.Right:
                    RangeUtils.ShiftRight(segment.GetRanges(), context.GetWorkbook().GetLimit(), range, count, unchanged, shifted);
                    break;
            }
            // A segment that is not shared keeps both groups together and updates its formulas
            // once, unshifted, against the old anchor.
            if (!shared)
            {
                segment.GetRanges().Clear();
                segment.GetRanges().AddRange(unchanged);
                segment.GetRanges().AddRange(shifted);
                this.UpdateFormula(false, segment, range, count, kind, target, force, column, row);
            }
            else
            {
                segment.GetRanges().Clear();
                // For a shared segment, each group gets its own formula update. If both groups are
                // empty, the segment is left with no ranges.
                if (unchanged.Count != 0)
                {
                    segment.GetRanges().AddRange(unchanged);
                    this.UpdateFormula(false, segment, range, count, kind, target, force, column, row);
                }
                if (shifted.Count != 0)
                {
                    // When both groups exist, a clone inserted before the original takes the
                    // shifted ranges. The extra index++ keeps the loop from visiting the original,
                    // which has moved one slot down, a second time. If no unchanged ranges exist,
                    // the original segment takes the shifted ranges itself.
                    if (unchanged.Count != 0)
                    {
                        ValidationSegment copy = new ValidationSegment(this);
                        copy.CloneFrom(segment);
                        segment = copy;
                        base.InnerList.Insert(index, segment);
                        index++;
                    }
                    segment.GetRanges().AddRange(shifted);
                    // The shifted part is updated using the segment's origin as its anchor in
                    // place of the one read before the split.
                    int[] origin = segment.GetOrigin();
                    column = origin[0];
                    row = origin[1];
                    this.UpdateFormula(true, segment, range, count, kind, target, force, column, row);
                }
            }
            index++;
        }
    }

    /// <summary>
    /// When shifted is true, the anchor moves count cells in the direction of kind. Left2 subtracts
    /// columns, Right adds columns, Down adds rows and Up subtracts rows. For example, anchor row 5
    /// with Down and count 3 gives newRow 8. Both the new and the old anchor are passed on for the
    /// reference update.
    /// </summary>
    private void UpdateFormula(bool shifted, ValidationSegment segment, CellRange range, int count, EditKind kind, ArrayCursor target, bool force, int column, 
        int row)
    {
        int newColumn = column;
        int newRow = row;
        if (shifted)
        {
            switch (kind)
            {
                case EditKind.Left2:
                    newColumn -= count;
                    break;

                case EditKind.Down:
                    newRow += count;
                    break;

                case EditKind.Up:
                    newRow -= count;
                    break;

                case EditKind.Right:
                    newColumn += count;
                    break;
            }
        }
        if (segment.Formula1 != null)
        {
            byte[] formula1 = segment.Formula1;
            // The whole byte array, from index 0 to Length - 1, is passed in, and the array is
            // then written back through the Formula1 setter.
            FormulaEvaluator2.UpdateReferences(range, count, kind, target, force, formula1, 0, formula1.Length - 1, newColumn, newRow, column, row);
            segment.Formula1 = formula1;
        }
        // Formula2 is updated only for the Between and NotBetween operators.
        if ((segment.GetOperator() == FormulaOperator.Between) || (segment.GetOperator() == FormulaOperator.NotBetween))
        {
            if (segment.Formula2 != null)
            {
                byte[] formula2 = segment.Formula2;
                FormulaEvaluator2.UpdateReferences(range, count, kind, target, force, formula2, 0, formula2.Length - 1, newColumn, newRow, column, row);
                segment.Formula2 = formula2;
            }
        }
    }

    /// <summary>
    /// A zero count returns without touching any segment. Otherwise each segment moves forward from
    /// index, with the owner passed along.
    /// </summary>
    internal void PropagateForward(int index, int count)
    {
        if (count != 0)
        {
            foreach (ValidationSegment segment in this)
            {
                segment.MoveForward(index, count, this.owner);
            }
        }
    }

    /// <summary>
    /// This mirrors PropagateForward: a zero count leaves every segment unchanged.
    /// </summary>
    internal void PropagateBackward(int index, int count)
    {
        if (count != 0)
        {
            foreach (ValidationSegment segment in this)
            {
                segment.MoveBackward(index, count, this.owner);
            }
        }
    }

    internal int Cursor
    {
        get { return this.cursor; }
        set { this.cursor = value; }
    }

    /// <summary>
    /// Returns true when the cursor is set. Otherwise, for a non-empty list, it returns true only
    /// if an enabled segment of kind Custom has a range containing the owner's active cell. The
    /// active cell's name is parsed into a row and column first.
    /// </summary>
    internal bool Refresh
    {
        get
        {
            if (this.cursor != -1)
            {
                return true;
            }
            if (this.Count == 0)
            {
                return false;
            }
            string cellName = this.owner.GetActiveCell();
            int row = 0;
            int column = 0;
            DateConverter.ParseCellName(cellName, out row, out column);
            foreach (ValidationSegment segment in this)
            {
                // Segments that are disabled or not of kind Custom are ignored.
                if ((segment.GetKind() != CellKind3.Custom) || !segment.IsEnabled())
                {
                    continue;
                }
                ArrayList ranges = segment.GetRanges();
                if ((ranges == null) || (ranges.Count == 0))
                {
                    continue;
                }
                foreach (CellRange range in ranges)
                {
                    if ((row < range.FirstRow) || 
                        (row > range.LastRow) || 
                        (column < range.FirstColumn) || 
                        (column > range.LastColumn))
                    {
                        continue;
                    }
                    return true;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// Reads a four-byte index starting at offset 10, so data must be at least 14 bytes long or
    /// BitConverter throws. A value of -1 changes nothing. Any other value removes that entry from
    /// the owner's formats and clears the cursor.
    /// </summary>
    internal void LoadFromBytes(byte[] data)
    {
        int index = BitConverter.ToInt32(data, 10);
        if (index != -1)
        {
            this.owner.GetFormats().Remove(index);
            this.cursor = -1;
        }
    }

    /// <summary>
    /// Stops at the first dirty segment and returns true. An empty list returns false.
    /// </summary>
    internal bool Validate()
    {
        for (int i = 0; i < this.Count; i++)
        {
            int column, row;
            this[i].GetAnchor(out column, out row);
            if (this[i].IsDirty())
            {
                return true;
            }
        }
        return false;
    }
}
