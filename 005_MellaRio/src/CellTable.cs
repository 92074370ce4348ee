/*
 * Keeps a list of Cell3 records together with a list of CellRange4 rectangles they apply to, plus
 * protection and frozen flags and a WorkbookContext that hands out cell ids. A table is filled by
 * one of the copy methods, which build new Cell3 objects bound to this table, by the Add methods,
 * or by ReadRanges from a byte record. SubtractRegion and IntersectRanges cut ranges apart
 * geometrically, and FindBoundaries supplies the top-left corner that ApplyToCells passes to every
 * cell. Clone moves unstored cells into a second table that shares the same range list and appends
 * it to the workbook's row list.
 */
using System;
using System.Collections;

/// <summary>
/// Holds a set of cells and the ranges they apply to.
/// </summary>
internal partial class CellTable
{
    #region Fields

    /// <summary>
    /// Owning row list.
    /// </summary>
    internal RowList rowList;

    /// <summary>
    /// Set of cells.
    /// </summary>
    private ArrayList cells;

    /// <summary>
    /// Set of ranges the cells apply to.
    /// </summary>
    internal ArrayList ranges;

    /// <summary>
    /// Set from bit 0 of byte 2 in ReadRanges and carried over by every copy method.
    /// </summary>
    internal bool isProtected;
    /// <summary>
    /// Carried over by every copy method along with isProtected.
    /// </summary>
    internal bool isFrozen;

    /// <summary>
    /// Source of the running id counter used by AddTypedCell and AddCellOfType, and of the row list
    /// that Clone appends to.
    /// </summary>
    internal WorkbookContext context;

    #endregion

    #region Constructors

    /// <summary>
    /// The workbook context is read from owner.Owner, so owner must not be null.
    /// </summary>
    internal CellTable(RowList owner)
    {
        rowList = owner;
        ranges = new ArrayList(4);
        cells = new ArrayList(3);
        isProtected = false;
        context = owner.Owner;
    }

    /// <summary>
    /// Leaves rowList null, and IsCellMatchingKey and Clone both read rowList, so those methods
    /// need a table built by the other constructor.
    /// </summary>
    internal CellTable(WorkbookContext workbookContext)
    {
        ranges = new ArrayList(4);
        cells = new ArrayList(3);
        isProtected = false;
        context = workbookContext;
    }

    #endregion

    /// <summary>
    /// Set of cells.
    /// </summary>
    internal ArrayList CellList
    {
        get
        {
            // Returns the live internal list, so a caller that edits it changes this table
            // directly.
            return cells;
        }
    }

    /// <summary>
    /// Copy from other table.
    /// </summary>
    internal void CopyFrom(CellTable source)
    {
        // The range list is reset to empty and the source ranges are not taken over. Each cell is
        // a new Cell3 bound to this table and copied with null options.
        isProtected = source.isProtected;
        ranges = new ArrayList(source.ranges.Count);
        cells = new ArrayList(source.CellCount);
        isFrozen = source.isFrozen;

        for (int i = 0; i < source.CellCount; i++)
        {
            Cell3 cell = new Cell3(this);
            cell.CopyFrom(source[i], null);
            cells.Add(cell);
        }
    }

    /// <summary>
    /// Copy from other table and apply the copy to one range.
    /// </summary>
    internal void CopyFromWithRange(CellTable source, CellRange4 range)
    {
        isProtected = source.isProtected;
        ranges = new ArrayList(source.ranges.Count);
        cells = new ArrayList(source.CellCount);
        isFrozen = source.isFrozen;
        // The given range becomes the only range of the copy. The same object is stored, not a
        // duplicate.
        ranges.Add(range);

        for (int i = 0; i < source.CellCount; i++)
        {
            Cell3 cell = new Cell3(this);
            cell.CopyFrom(source[i], null);
            cells.Add(cell);
        }
    }

    /// <summary>
    /// Copy from other table and use the given ranges.
    /// </summary>
    internal void CopyFromRanges(CellTable source, ArrayList rangeList)
    {
        isProtected = source.isProtected;
        ranges = new ArrayList(source.ranges.Count);
        cells = new ArrayList(source.CellCount);
        isFrozen = source.isFrozen;
        // The caller's list replaces the new one, so it is shared by reference: later RemoveRange
        // or SubtractRegion calls on this table edit that list too.
        ranges = rangeList;

        for (int i = 0; i < source.CellCount; i++)
        {
            Cell3 cell = new Cell3(this);
            cell.CopyFrom(source[i], null);
            cells.Add(cell);
        }
    }

    internal void SetCellAt(Cell3 cell, int index)
    {
        // An empty table ignores the call. A non-empty table with a bad index still throws from
        // the ArrayList indexer.
        if (CellCount > 0)
            CellList[index] = cell;
    }

    /// <summary>
    /// Move the unstored cells into a new table that shares the ranges.
    /// </summary>
    internal void Clone()
    {
        // Taken together, the three guards let the split run only when there are at least two
        // cells and some, but not all, of them are unstored.
        if (CellCount == 1)
            return;
        if (ContainsEmptyCell())
            return;
        if (!HasUnstoredCells())
            return;

        CellTable split = new CellTable(rowList);
        // The new table shares this table's range list object, so a range change through either
        // table is seen by both.
        split.ranges = ranges;

        for (int i = 0; i < CellCount; i++)
        {
            Cell3 cell = new Cell3(split);
            // Unstored cells are moved: the same instance goes to split and is removed here. i--
            // makes the loop look again at the cell that shifted into slot i. Example: [A stored,
            // B unstored, C unstored] leaves this table with [A] and gives split [B, C].
            if (this[i].IsUnstored())
            {
                cell = this[i];
                split.cells.Add(cell);
                cells.RemoveAt(i);
                i--;
            }
        }

        // Registers the new table with the workbook's row list through the context.
        context.GetRowList().AppendRow(split);
    }

    /// <summary>
    /// Returns true when every cell is unstored, and also for an empty list. It stops with false at
    /// the first stored cell.
    /// </summary>
    internal bool ContainsEmptyCell()
    {
        foreach (Cell3 cell in cells)
        {
            if (!cell.IsUnstored())
                return false;
        }
        return true;
    }

    /// <summary>
    /// True as soon as one cell's format reports pending. An empty table gives false.
    /// HasUnstoredCells and HasCellsWithValue below use the same pattern with other cell tests.
    /// </summary>
    internal bool HasPendingCells()
    {
        if (CellCount > 0)
        {
            foreach (Cell3 cell in cells)
            {
                if (cell.GetFormat().IsPending())
                    return true;
            }
        }
        return false;
    }

    internal bool HasUnstoredCells()
    {
        if (CellCount > 0)
        {
            foreach (Cell3 cell in cells)
            {
                if (cell.IsUnstored())
                    return true;
            }
        }
        return false;
    }

    internal bool HasCellsWithValue()
    {
        if (CellCount > 0)
        {
            foreach (Cell3 cell in cells)
            {
                if (cell.HasValue())
                    return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Cells are scanned in order and the first cell that decides ends the scan. An Expression cell
    /// returns strict at once, so later cells are never looked at. A CellValue cell decides only
    /// when it is unstored or its format is pending. Kinds that are not listed are passed over. The
    /// result is false when no cell decides.
    /// </summary>
    internal bool ValidateCells(bool strict)
    {
        if (CellCount > 0)
        {
            foreach (Cell3 cell in cells)
            {
                RecordKind2 kind = cell.GetKind();
                switch (kind)
                {
                    case RecordKind2.Expression:
                        return strict;
                    case RecordKind2.CellValue:
                        if (cell.IsUnstored() || cell.GetFormat().IsPending())
                            return true;
                        break;
                    case RecordKind2.ColorScale:
                    case RecordKind2.DataBar:
                    case RecordKind2.IconSet:
                        break;
                    case RecordKind2.ContainsText:
                    case RecordKind2.NotContainsText:
                    case RecordKind2.BeginsWith:
                    case RecordKind2.EndsWith:
                        string formula = cell.GetFormula();
                        // Needs a leading '=' and at least one more character. "=A1" gives true,
                        // while "=" and "abc" pass through.
                        if (formula != null && formula.Length > 1 && formula[0] == '=')
                            return true;
                        break;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Copy from other table with the given copy options.
    /// </summary>
    internal void CopyWithFormat(CellTable source, CopyOptions options)
    {
        isProtected = source.isProtected;
        ranges = new ArrayList(source.ranges.Count);
        cells = new ArrayList(source.CellCount);
        isFrozen = source.isFrozen;

        // The four bounds of each range are copied into new CellRange4 objects, so trimming the
        // copy's ranges leaves the source ranges untouched.
        foreach (CellRange4 range in source.ranges)
        {
            CellRange4 copy = new CellRange4();
            copy.FirstRow = range.FirstRow;
            copy.FirstColumn = range.FirstColumn;
            copy.LastRow = range.LastRow;
            copy.LastColumn = range.LastColumn;
            ranges.Add(copy);
        }

        for (int i = 0; i < source.CellCount; i++)
        {
            Cell3 cell = new Cell3(this);
            // Unlike the other copy methods, the caller's options reach Cell3.CopyFrom.
            cell.CopyFrom(source[i], options);
            cells.Add(cell);
        }
    }

    /// <summary>
    /// Returns {cell index, range index}. The cell is added before the range.
    /// </summary>
    public int[] AddCellWithIndices(CellRange4 range, RecordKind2 kind, DataKind dataKind, string formula1, string formula2)
    {
        int[] result = new int[2];
        result[0] = AddTypedCell(kind, dataKind, formula1, formula2);
        result[1] = ranges.Add(range);
        return result;
    }

    public int AddRange(CellRange4 range)
    {
        int index = ranges.Add(range);
        // An index of 0 means the range list was empty before this call. Only then is Release
        // called on every existing cell.
        if (index == 0)
        {
            for (int i = 0; i < CellList.Count; i++)
                ((Cell3)CellList[i]).Release();
        }
        return index;
    }

    public int AddTypedCell(RecordKind2 kind, DataKind dataKind, string formula1, string formula2)
    {
        Cell3 cell = new Cell3(this);
        cell.SetKind(kind);
        cell.SetDataKind(dataKind);
        cell.SetFormula(formula1);
        cell.SetSecondFormula(formula2);
        cells.Add(cell);
        // The cell takes the context's current id and the counter moves up by one. With the
        // counter at 7, the cell gets id 7 and the counter becomes 8. The return value is the
        // cell's position in this table, not its id.
        cell.SetIndex(context.GetNextId());
        WorkbookContext workbookContext = context;
        workbookContext.SetNextId(workbookContext.GetNextId() + 1);
        return cells.Count - 1;
    }

    public int AddCellOfType(RecordKind2 kind)
    {
        Cell3 cell = new Cell3(this);
        cell.SetKind(kind);
        // Same id allocation as AddTypedCell, but the id is set before the cell is added. The
        // return value is the position from ArrayList.Add.
        cell.SetIndex(context.GetNextId());
        WorkbookContext workbookContext = context;
        workbookContext.SetNextId(workbookContext.GetNextId() + 1);
        return cells.Add(cell);
    }

    internal int AppendCell(Cell3 cell)
    {
        // Adds the cell as it is. No id is taken from the context.
        return cells.Add(cell);
    }

    public int CellCount
    {
        get { return cells.Count; }
    }

    public int RangeCount
    {
        get { return ranges.Count; }
    }

    /// <summary>
    /// Indexer.
    /// <para>Gets the cell at the given index.</para>
    /// </summary>
    public Cell3 this[int index]
    {
        get
        {
            // A bad index raises ArgumentException, with a resource message followed by the index,
            // instead of the ArrayList's own exception.
            if (index < 0 || index >= CellCount)
            {
                throw new ArgumentException(Resources.ResHelper.GetString(this, 6) + index);
            }

            return (Cell3)cells[index];
        }
    }

    public CellRange4 GetRange(int index)
    {
        // Validated by CheckRangeIndex, so bad indices raise ArgumentException. RemoveRange works
        // the same way.
        CheckRangeIndex(index);
        return (CellRange4)ranges[index];
    }

    public void RemoveRange(int index)
    {
        CheckRangeIndex(index);
        ranges.RemoveAt(index);
    }

    /// <summary>
    /// Removes the given region from all ranges.
    /// </summary>
    /// <returns>True if no range is left.</returns>
    public bool SubtractRegion(int rowIndex, int colIndex, int rowCount, int colCount)
    {
        // Returns true when there is no range list or it is empty.
        if (ranges == null || ranges.Count == 0)
            return true;

        // The removed region uses inclusive bounds. A rowCount or colCount of 0 leaves Last below
        // First, so no range can overlap it.
        CellRange4 removed = new CellRange4();
        removed.FirstRow = rowIndex;
        removed.FirstColumn = colIndex;
        removed.LastRow = rowIndex + rowCount - 1;
        removed.LastColumn = colIndex + colCount - 1;

        // Runs backwards because new pieces are appended at the end, beyond i, so they are never
        // revisited, and RemoveAt(i) shifts only entries that were already handled.
        for (int i = ranges.Count - 1; i >= 0; i--)
        {
            CellRange4 dest = (CellRange4)ranges[i];
            bool noOverlap = false;
            CellRange4 overlap = IntersectRanges(removed, dest, out noOverlap);
            if (noOverlap)
                continue;

            // The top and bottom strips span dest's full width. Dest is then trimmed to the
            // overlap rows, so the left and right strips cover only those rows and no two pieces
            // overlap. Example: dest rows 0–9, cols 0–9, removed rows 3–4, cols 2–5 gives top 0–2,
            // bottom 5–9, left rows 3–4 cols 0–1, and right rows 3–4 cols 6–9.
            if (overlap.FirstRow > dest.FirstRow)
            {
                CellRange4 topPart = new CellRange4();
                topPart.FirstRow = dest.FirstRow;
                topPart.LastRow = overlap.FirstRow - 1;
                topPart.FirstColumn = dest.FirstColumn;
                topPart.LastColumn = dest.LastColumn;
                ranges.Add(topPart);
            }

            if (overlap.LastRow < dest.LastRow)
            {
                CellRange4 bottomPart = new CellRange4();
                bottomPart.FirstRow = overlap.LastRow + 1;
                bottomPart.LastRow = dest.LastRow;
                bottomPart.FirstColumn = dest.FirstColumn;
                bottomPart.LastColumn = dest.LastColumn;
                ranges.Add(bottomPart);
            }

            // Dest is changed in place before it is removed, so any other holder of that
            // CellRange4 object sees the trimmed rows.
            dest.FirstRow = overlap.FirstRow;
            dest.LastRow = overlap.LastRow;

            if (overlap.FirstColumn > dest.FirstColumn)
            {
                CellRange4 leftPart = new CellRange4();
                leftPart.FirstRow = dest.FirstRow;
                leftPart.LastRow = dest.LastRow;
                leftPart.FirstColumn = dest.FirstColumn;
                leftPart.LastColumn = overlap.FirstColumn - 1;
                ranges.Add(leftPart);
            }

            if (overlap.LastColumn < dest.LastColumn)
            {
                CellRange4 rightPart = new CellRange4();
                rightPart.FirstRow = dest.FirstRow;
                rightPart.LastRow = dest.LastRow;
                rightPart.FirstColumn = overlap.LastColumn + 1;
                rightPart.LastColumn = dest.LastColumn;
                ranges.Add(rightPart);
            }

            // The original range goes; only the pieces outside the removed region stay.
            ranges.RemoveAt(i);
        }

        return ranges.Count == 0;
    }

    /// <summary>
    /// Takes the larger of the first bounds and the smaller of the last bounds. Rows 2–5 with rows
    /// 4–9 give rows 4–5. When either axis is inverted, noOverlap is true and the inverted range is
    /// still returned.
    /// </summary>
    internal static CellRange4 IntersectRanges(CellRange4 first, CellRange4 second, out bool noOverlap)
    {
        CellRange4 result = new CellRange4();
        result.FirstRow = Math.Max(first.FirstRow, second.FirstRow);
        result.FirstColumn = Math.Max(first.FirstColumn, second.FirstColumn);
        result.LastRow = Math.Min(first.LastRow, second.LastRow);
        result.LastColumn = Math.Min(first.LastColumn, second.LastColumn);
        noOverlap = result.FirstRow > result.LastRow || result.FirstColumn > result.LastColumn;
        return result;
    }

    public void RemoveCell(int index)
    {
        // Only the cell is removed. Ids already taken from the context are not given back.
        cells.RemoveAt(index);
    }

    /// <summary>
    /// True when any cell is ContainsText, NotContainsText, DuplicateValues or TimePeriod.
    /// </summary>
    internal bool IsAnyCellFlagged
    {
        get
        {
            foreach (Cell3 cell in cells)
            {
                RecordKind2 kind = cell.GetKind();
                switch (kind)
                {
                    case RecordKind2.ContainsText:
                    case RecordKind2.NotContainsText:
                    case RecordKind2.DuplicateValues:
                    case RecordKind2.TimePeriod:
                        return true;
                }
            }
            return false;
        }
    }

    internal bool IsCellMatchingKey()
    {
        foreach (Cell3 cell in cells)
        {
            byte[] bytes = cell.GetFormulaBytes();
            // The first formula's bytes are checked against the workbook's marker key. The second
            // formula is checked only for Between and NotBetween cells.
            if (bytes != null && MessageRouter.HasMarkerAt(rowList.Owner.GetMarkerKey(), bytes, -1, bytes.Length - 1))
                return true;

            if (cell.GetDataKind() == DataKind.Between || cell.GetDataKind() == DataKind.NotBetween)
            {
                if (cell.GetSecondFormulaBytes() != null)
                {
                    bytes = cell.GetSecondFormulaBytes();
                    if (bytes != null && MessageRouter.HasMarkerAt(rowList.Owner.GetMarkerKey(), bytes, -1, bytes.Length - 1))
                        return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Get the smallest row and column index of all ranges [row, col].
    /// </summary>
    internal int[] FindBoundaries()
    {
        int firstRow = 0;
        int firstCol = 0;

        if (ranges.Count == 0)
            return null;

        for (int i = 0; i < ranges.Count; i++)
        {
            CellRange4 range = (CellRange4)ranges[i];
            if (i == 0)
            {
                firstRow = range.FirstRow;
                firstCol = range.FirstColumn;
            }
            else
            {
                if (firstRow > range.FirstRow)
                    firstRow = range.FirstRow;
                if (firstCol > range.FirstColumn)
                    firstCol = range.FirstColumn;
            }
        }

        return new int[] { firstRow, firstCol };
    }

    /// <summary>
    /// Read the ranges from the record data.
    /// </summary>
    internal void ReadRanges(byte[] bytes, int end)
    {
        // Appends to the existing ranges rather than replacing them.
        isProtected = (bytes[2] & 1) != 0;

        // Ranges start at offset 14 in 8-byte blocks: first row, last row, first column, last
        // column, each a ushort in BitConverter's byte order. A block that starts before end is
        // read whole, so end should be 14 plus a multiple of 8.
        for (int pos = 14; pos < end; pos += 8)
        {
            CellRange4 range = new CellRange4();
            range.FirstRow = BitConverter.ToUInt16(bytes, pos);
            range.FirstColumn = BitConverter.ToUInt16(bytes, pos + 4);
            range.LastRow = BitConverter.ToUInt16(bytes, pos + 2);
            range.LastColumn = BitConverter.ToUInt16(bytes, pos + 6);
            ranges.Add(range);
        }
    }

    /// <summary>
    /// Write one range into the record data.
    /// </summary>
    /// <returns>Number of bytes written.</returns>
    internal static int WriteRange(byte[] bytes, int pos, CellRange4 range)
    {
        // Writes the same layout that ReadRanges reads. The casts keep only the low 16 bits, so a
        // bound of 65536 is written as 0.
        Array.Copy(BitConverter.GetBytes((ushort)range.FirstRow), 0, bytes, pos, 2);
        Array.Copy(BitConverter.GetBytes((ushort)range.LastRow), 0, bytes, pos + 2, 2);
        Array.Copy(BitConverter.GetBytes((ushort)range.FirstColumn), 0, bytes, pos + 4, 2);
        Array.Copy(BitConverter.GetBytes((ushort)range.LastColumn), 0, bytes, pos + 6, 2);
        return 8;
    }

    /// <summary>
    /// Calls Release on every cell. AddRange does the same when the first range is added.
    /// </summary>
    internal void ReleaseCells()
    {
        foreach (Cell3 cell in cells)
        {
            cell.Release();
        }
    }

    private void CheckRangeIndex(int index)
    {
        if (index < 0 || index >= ranges.Count)
        {
            // Raises ArgumentException with a resource message followed by the index.
            throw new ArgumentException(Resources.ResHelper.GetString(this, 22) + index);
        }
    }

    internal void ApplyToCells(bool value)
    {
        int[] bounds = FindBoundaries();
        // A table with no ranges leaves its cells untouched.
        if (bounds == null)
            return;

        int firstRow = bounds[0];
        int firstCol = bounds[1];
        foreach (Cell3 cell in CellList)
        {
            // Null entries are skipped. Each other cell gets the value and the minimum row and
            // column from FindBoundaries.
            if (cell != null)
                cell.Apply(value, firstRow, firstCol);
        }
    }
}
