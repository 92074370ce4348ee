/*
 * Keeps a sheet's list of merged rectangles, each a CellRange with inclusive first and last row
 * and column, and keeps that list consistent as cells are merged, unmerged, shifted, moved, copied
 * or clamped. Every lookup is a linear scan in insertion order, and no method sorts the list. The
 * two merge methods first settle any overlap with existing entries, then pull the first non-blank
 * cell of the area into its top-left cell and clear the others through the workbook, and only then
 * append the area. Row and column edits rewrite entries in place and drop those that vanish or lie
 * inside an affected block.
 */
using System;
using System.Collections;
using System.Text;

using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Stores entries in CollectionBase's untyped InnerList, and every read casts back to CellRange, so
/// only CellRange values may be put into it.
/// </summary>
internal class MergedCellCollection : CollectionBase
{
    /// <summary>
    /// Read-only by index; changes go through Replace or the editing methods below.
    /// </summary>
    public CellRange this[int index]
    {
        get
        {
            return (CellRange)InnerList[index];
        }
    }

    internal void Add(CellRange range)
    {
        InnerList.Add(range);
    }

    /// <summary>
    /// Overwrites the slot directly, with no check for overlap against other entries.
    /// </summary>
    internal void Replace(int index, CellRange range)
    {
        InnerList[index] = range;
    }

    /// <summary>
    /// ClipRectangle.ResizeRows returns the adjusted range and sets the flag when the entry should
    /// disappear; entries with the flag set are removed, and all others are written back.
    /// </summary>
    internal void ExcludeRows(int row, int count)
    {
        if (InnerList.Count == 0)
            return;
        for (int index = 0; index < InnerList.Count; ++index)
        {
            CellRange range = (CellRange)InnerList[index];
            bool flag = false;
            range = ClipRectangle.ResizeRows(range, row, count, ref flag);
            if (flag)
            {
                // Stepping the index back makes the element that slid into this slot get checked
                // next instead of being skipped.
                InnerList.RemoveAt(index);
                --index;
            }
            else
                InnerList[index] = range;
        }
    }

    /// <summary>
    /// Same as ExcludeRows, but adjusts columns through ClipRectangle.ResizeColumns.
    /// </summary>
    internal void ExcludeColumns(int column, int count)
    {
        if (InnerList.Count == 0)
            return;
        for (int index = 0; index < InnerList.Count; ++index)
        {
            CellRange range = (CellRange)InnerList[index];
            bool flag = false;
            range = ClipRectangle.ResizeColumns(range, column, count, ref flag);
            if (flag)
            {
                InnerList.RemoveAt(index);
                --index;
            }
            else
                InnerList[index] = range;
        }
    }

    /// <summary>
    /// Bounds are inclusive on both ends, so an entry for rows 2..4 and columns 1..3 contains (4,
    /// 3) but not (5, 3).
    /// </summary>
    internal bool ContainsCell(int row, int column)
    {
        for (int index = 0; index < InnerList.Count; ++index)
        {
            CellRange range = (CellRange)InnerList[index];
            if (range.FirstRow <= row && range.LastRow >= row && range.FirstColumn <= column && range.LastColumn >= column)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Returns the workbook range of the first entry that holds the cell, or null if none does. The
    /// size is last minus first plus one, so rows 2..4 give a height of 3.
    /// </summary>
    public CellRange5 GetMergedRange(Workbook3 workbook, int row, int column)
    {
        for (int index = 0; index < InnerList.Count; ++index)
        {
            CellRange range = (CellRange)InnerList[index];
            if (range.FirstRow <= row && range.LastRow >= row && range.FirstColumn <= column && range.LastColumn >= column)
                return workbook.GetRange(range.FirstRow, range.FirstColumn, range.LastRow - range.FirstRow + 1, range.LastColumn - range.FirstColumn + 1);
        }
        return null;
    }

    /// <summary>
    /// Removes a merge and never adds one. It removes at most one entry: a 1x1 request drops the
    /// first entry containing the cell, while a larger request drops only an entry whose four
    /// bounds match exactly.
    /// </summary>
    public void Assign(int row, int column, int rowCount, int columnCount)
    {
        if (rowCount == 0 || columnCount == 0)
            throw new ArgumentException(RecordTableEnumerator.b("", 1));
        // The checked last row and column are inclusive: row 2 with rowCount 3 gives a last row of
        // 4.
        NameValidator.CheckRange(row, column, row + rowCount - 1, column + columnCount - 1);
        if (rowCount == 1 && columnCount == 1)
        {
            for (int index = 0; index < InnerList.Count; ++index)
            {
                CellRange range = (CellRange)InnerList[index];
                if (range.FirstRow <= row && range.LastRow >= row && range.FirstColumn <= column && range.LastColumn >= column)
                {
                    InnerList.RemoveAt(index);
                    return;
                }
            }
            return;
        }
        for (int index = 0; index < InnerList.Count; ++index)
        {
            CellRange range = (CellRange)InnerList[index];
            // For row 2, column 3 and a 2x2 size, only an entry spanning rows 2..3 and columns
            // 3..4 matches; one that merely contains that block is kept.
            if (range.FirstRow == row && range.FirstColumn == column && (range.LastRow == row + rowCount - 1 && range.LastColumn == column + columnCount - 1))
            {
                InnerList.RemoveAt(index);
                return;
            }
        }
    }

    /// <summary>
    /// Merges the given block. Existing entries that lie wholly inside it are absorbed, a partial
    /// overlap throws, and afterwards the cell contents are collapsed into the top-left cell.
    /// </summary>
    public void SetCells(Workbook3 workbook, int row, int column, int rowCount, int columnCount)
    {
        if (rowCount == 0 || columnCount == 0)
            throw new ArgumentException(RecordTableEnumerator.b("", 2));
        NameValidator.CheckRange(row, column, row + rowCount - 1, column + columnCount - 1);
        CellRange area = new CellRange();
        area.FirstRow = row;
        area.FirstColumn = column;
        area.LastRow = row + rowCount - 1;
        area.LastColumn = column + columnCount - 1;
        for (int index = 0; index < InnerList.Count; ++index)
        {
            CellRange existing = (CellRange)InnerList[index];
            // The intersection equals the existing entry only when that entry lies wholly inside
            // the new area. Example: for area rows 0..2 and columns 0..2, an entry at rows 1..1
            // and columns 1..1 is absorbed, while one at rows 2..4 gives the intersection rows
            // 2..2 and throws.
            object overlap = ClipRectangle.IntersectOrNull(area, existing);
            if (overlap == null)
                continue;
            CellRange common = (CellRange)overlap;
            if (common.FirstRow != existing.FirstRow || common.FirstColumn != existing.FirstColumn || common.LastRow != existing.LastRow || common.LastColumn != existing.LastColumn)
            {
                StringBuilder message = new StringBuilder();
                message.Append(RecordTableEnumerator.b("", 2));
                message.Append(DateConverter.GetCellName(area.FirstRow, area.FirstColumn));
                message.Append(':');
                message.Append(DateConverter.GetCellName(area.LastRow, area.LastColumn));
                message.Append(RecordTableEnumerator.b("", 2));
                message.Append(DateConverter.GetCellName(existing.FirstRow, existing.FirstColumn));
                message.Append(':');
                message.Append(DateConverter.GetCellName(existing.LastRow, existing.LastColumn));
                message.Append(RecordTableEnumerator.b("", 2));
                // The message names both the new area and the conflicting entry as cell-name
                // spans.
                throw new FormulaException(ErrorCode2.InvalidRange, message.ToString());
            }
            // The post-decrement removes the current slot, then the loop increment revisits the
            // same index, which now holds the next entry.
            InnerList.RemoveAt(index--);
        }
        bool found = false;
        EvaluationContext topLeft = workbook.GetCell(row, column, false);
        for (int currentRow = row; currentRow < row + rowCount; ++currentRow)
        {
            // Rows that come back null are skipped, so rows with no stored cells cost nothing
            // here.
            CellRow cellRow = workbook.GetRows().GetRow(currentRow, true, false);
            if (cellRow == null)
                continue;
            for (int currentColumn = column; currentColumn < column + columnCount; ++currentColumn)
            {
                EvaluationContext cell = cellRow.GetCell(currentColumn);
                if (cell == null || cell.GetKind() == CellKind7.Blank)
                    continue;
                // Only the first non-blank cell in row-major order is kept. Its content is copied
                // by kind: text, number, formula tokens, or the formula text stored as a string
                // when it has no tokens. Its value is copied too.
                if (!found)
                {
                    // When the top-left cell is itself the first non-blank cell, nothing needs
                    // copying.
                    if (!object.ReferenceEquals(cell, topLeft))
                    {
                        switch (cell.GetKind())
                        {
                            case CellKind7.Text:
                                topLeft.SetString(cell.GetText());
                                break;
                            case CellKind7.Number:
                                topLeft.SetNumber(cell.GetNumber());
                                break;
                            case CellKind7.Formula:
                                if (cell.HasFormulaTokens())
                                    topLeft.CopyFormulaFrom(cell, null);
                                else
                                    topLeft.SetString(cell.GetFormulaText());
                                break;
                        }
                        topLeft.SetValue(cell.GetValue());
                    }
                    found = true;
                }
                // Every non-blank cell except the top-left one is cleared, including the one just
                // copied from.
                if (currentRow != row || currentColumn != column)
                    cell.SetString(null);
            }
        }
        // The area is appended only after overlap handling and the cell pass have finished.
        InnerList.Add(area);
    }

    /// <summary>
    /// Like SetCells, but checkOverlaps can skip overlap handling entirely, and expandOverlaps
    /// grows the area instead of throwing. With checkOverlaps false, the area is appended even if
    /// it overlaps existing entries.
    /// </summary>
    public void SetCellsWithFlags(Workbook3 workbook, int row, int column, int rowCount, int columnCount, bool checkOverlaps, bool expandOverlaps)
    {
        if (rowCount == 0 || columnCount == 0)
            throw new ArgumentException(RecordTableEnumerator.b("", 9));
        NameValidator.CheckRange(row, column, row + rowCount - 1, column + columnCount - 1);
        CellRange area = new CellRange();
        area.FirstRow = row;
        area.FirstColumn = column;
        area.LastRow = row + rowCount - 1;
        area.LastColumn = column + columnCount - 1;
        if (checkOverlaps)
        {
            for (int index = 0; index < InnerList.Count; ++index)
            {
                CellRange existing = (CellRange)InnerList[index];
                object overlap = ClipRectangle.IntersectOrNull(area, existing);
                if (overlap == null)
                    continue;
                CellRange common = (CellRange)overlap;
                if (common.FirstRow != existing.FirstRow || common.FirstColumn != existing.FirstColumn || common.LastRow != existing.LastRow || common.LastColumn != existing.LastColumn)
                {
                    if (!expandOverlaps)
                    {
                        StringBuilder message = new StringBuilder();
                        message.Append(RecordTableEnumerator.b("", 9));
                        message.Append(DateConverter.GetCellName(area.FirstRow, area.FirstColumn));
                        message.Append(':');
                        message.Append(DateConverter.GetCellName(area.LastRow, area.LastColumn));
                        message.Append(RecordTableEnumerator.b("", 9));
                        message.Append(DateConverter.GetCellName(existing.FirstRow, existing.FirstColumn));
                        message.Append(':');
                        message.Append(DateConverter.GetCellName(existing.LastRow, existing.LastColumn));
                        message.Append(RecordTableEnumerator.b("", 9));
                        throw new FormulaException(ErrorCode2.InvalidRange, message.ToString());
                    }
                    // The area grows to the bounding box of itself and the overlapping entry, e.g.
                    // rows 0..2 and rows 2..5 give rows 0..5. Later entries are tested against the
                    // grown area, but entries already passed are not checked again.
                    if (area.FirstRow > existing.FirstRow)
                        area.FirstRow = existing.FirstRow;
                    if (area.FirstColumn > existing.FirstColumn)
                        area.FirstColumn = existing.FirstColumn;
                    if (area.LastColumn < existing.LastColumn)
                        area.LastColumn = existing.LastColumn;
                    if (area.LastRow < existing.LastRow)
                        area.LastRow = existing.LastRow;
                }
                // The overlapping entry is removed whether it was fully contained or merged into
                // the grown area.
                InnerList.RemoveAt(index--);
            }
        }
        bool found = false;
        // The cell pass uses the original row, column and counts, not the possibly expanded area,
        // so cells brought in by expansion are neither copied nor cleared.
        for (int currentRow = row; currentRow < row + rowCount; ++currentRow)
        {
            CellRow cellRow = workbook.GetRows().GetRow(currentRow, true, false);
            if (cellRow == null)
                continue;
            for (int currentColumn = column; currentColumn < column + columnCount; ++currentColumn)
            {
                EvaluationContext cell = cellRow.GetCell(currentColumn);
                if (cell == null || cell.GetKind() == CellKind7.Blank)
                    continue;
                if (!found)
                {
                    // Here the top-left cell is recognised by position, and it is fetched only
                    // when a copy is actually needed.
                    if (currentRow != row || currentColumn != column)
                    {
                        EvaluationContext topLeft = workbook.GetCell(row, column, false);
                        switch (cell.GetKind())
                        {
                            case CellKind7.Text:
                                topLeft.SetString(cell.GetText());
                                break;
                            case CellKind7.Number:
                                topLeft.SetNumber(cell.GetNumber());
                                break;
                            case CellKind7.Formula:
                                if (cell.HasFormulaTokens())
                                    topLeft.CopyFormulaFrom(cell, null);
                                else
                                    topLeft.SetString(cell.GetFormulaText());
                                break;
                        }
                        topLeft.SetValue(cell.GetValue());
                    }
                    found = true;
                }
                if (currentRow != row || currentColumn != column)
                    cell.SetString(null);
            }
        }
        InnerList.Add(area);
    }

    /// <summary>
    /// Returns a new ArrayList, so callers can add or remove items without changing this
    /// collection's membership.
    /// </summary>
    internal ArrayList ToArrayList()
    {
        ArrayList arrayList = new ArrayList();
        arrayList.AddRange(InnerList);
        return arrayList;
    }

    /// <summary>
    /// Entries that start past row 65535 or column 255 are dropped. Entries that only extend past
    /// those limits are cut back, e.g. rows 65530..70000 become 65530..65535.
    /// </summary>
    internal void ClampToLimits()
    {
        // Walking backwards means RemoveAt shifts only slots that have already been visited.
        for (int index = InnerList.Count - 1; index >= 0; --index)
        {
            CellRange range = (CellRange)InnerList[index];
            if (range.FirstRow > ushort.MaxValue || range.FirstColumn > byte.MaxValue)
            {
                InnerList.RemoveAt(index);
                continue;
            }
            bool changed = false;
            if (range.LastRow > ushort.MaxValue)
            {
                range.LastRow = ushort.MaxValue;
                changed = true;
            }
            if (range.LastColumn > byte.MaxValue)
            {
                range.LastColumn = byte.MaxValue;
                changed = true;
            }
            if (changed)
                InnerList[index] = range;
        }
    }

    /// <summary>
    /// Works on columns. An entry that starts at or left of the area's last column is removed only
    /// if it lies wholly inside the area. An entry further right whose rows fit within the area's
    /// rows moves left by count. Example: area rows 0..9, count 3, entry rows 1..2 and columns 6..7
    /// become columns 3..4.
    /// </summary>
    internal void ShiftRowsBack(CellRange area, int count)
    {
        for (int index = 0; index < InnerList.Count; ++index)
        {
            CellRange range = (CellRange)InnerList[index];
            if (range.FirstColumn <= area.LastColumn)
            {
                if (range.FirstRow >= area.FirstRow && range.LastRow <= area.LastRow && range.FirstColumn >= area.FirstColumn && range.LastColumn <= area.LastColumn)
                {
                    InnerList.RemoveAt(index);
                    --index;
                }
            }
            else if (range.FirstRow >= area.FirstRow && range.LastRow <= area.LastRow)
            {
                range.FirstColumn = range.FirstColumn - count;
                range.LastColumn = range.LastColumn - count;
                InnerList[index] = range;
            }
        }
    }

    /// <summary>
    /// Mirror of ShiftRowsBack with rows and columns swapped. Entries below the area whose columns
    /// fit inside the area's columns move up by count, and entries starting at or above its last
    /// row are removed only if they lie wholly inside it.
    /// </summary>
    internal void ShiftColumnsBack(CellRange area, int count)
    {
        for (int index = 0; index < InnerList.Count; ++index)
        {
            CellRange range = (CellRange)InnerList[index];
            if (range.FirstRow <= area.LastRow)
            {
                if (range.FirstRow >= area.FirstRow && range.LastRow <= area.LastRow && range.FirstColumn >= area.FirstColumn && range.LastColumn <= area.LastColumn)
                {
                    InnerList.RemoveAt(index);
                    --index;
                }
            }
            else if (range.FirstColumn >= area.FirstColumn && range.LastColumn <= area.LastColumn)
            {
                range.FirstRow = range.FirstRow - count;
                range.LastRow = range.LastRow - count;
                InnerList[index] = range;
            }
        }
    }

    /// <summary>
    /// Moves right by count every entry that starts at or beyond the area's last column and whose
    /// rows lie within the area's rows. Example: area columns 0..4 and count 2 turn an entry at
    /// columns 4..5 into 6..7.
    /// </summary>
    internal void ShiftRowsForward(CellRange area, int count)
    {
        for (int index = 0; index < InnerList.Count; ++index)
        {
            CellRange range = (CellRange)InnerList[index];
            if (range.FirstColumn >= area.LastColumn && range.FirstRow >= area.FirstRow && range.LastRow <= area.LastRow)
            {
                range.FirstColumn = range.FirstColumn + count;
                range.LastColumn = range.LastColumn + count;
                InnerList[index] = range;
            }
        }
    }

    /// <summary>
    /// Mirror of ShiftRowsForward: an entry starting at or below the area's last row, whose columns
    /// lie within the area's columns, moves down by count.
    /// </summary>
    internal void ShiftColumnsForward(CellRange area, int count)
    {
        for (int index = 0; index < InnerList.Count; ++index)
        {
            CellRange range = (CellRange)InnerList[index];
            if (range.FirstRow >= area.LastRow && range.FirstColumn >= area.FirstColumn && range.LastColumn <= area.LastColumn)
            {
                range.FirstRow = range.FirstRow + count;
                range.LastRow = range.LastRow + count;
                InnerList[index] = range;
            }
        }
    }

    /// <summary>
    /// Copies only entries that lie wholly within the source columns, rebased to the destination
    /// with rows kept. Example: sourceColumn 2 and columnCount 3 cover columns 2..4, so an entry at
    /// columns 3..4 copied to destinationColumn 10 lands at 11..12. No overlap check is made.
    /// </summary>
    internal void CopyFrom(MergedCellCollection source, int sourceColumn, int destinationColumn, int columnCount)
    {
        for (int index = 0; index < source.Count; ++index)
        {
            CellRange sourceRange = source[index];
            if (sourceRange.FirstColumn >= sourceColumn && sourceRange.LastColumn <= sourceColumn + columnCount - 1)
            {
                CellRange range = new CellRange();
                range.FirstRow = sourceRange.FirstRow;
                range.LastRow = sourceRange.LastRow;
                range.FirstColumn = destinationColumn + sourceRange.FirstColumn - sourceColumn;
                range.LastColumn = range.FirstColumn + sourceRange.LastColumn - sourceRange.FirstColumn;
                InnerList.Add(range);
            }
        }
    }

    /// <summary>
    /// Appends a CellRange.Clone of each source entry and keeps the entries already here.
    /// </summary>
    internal void CloneFrom(MergedCellCollection source)
    {
        for (int index = 0; index < source.Count; ++index)
            InnerList.Add(CellRange.Clone(source[index]));
    }

    /// <summary>
    /// Copies each source entry whose rows fit in the band from sourceRow to sourceRow + rowCount -
    /// 1 to the same offset from destinationRow, keeping its columns. Example: sourceRow 5,
    /// rowCount 3 and destinationRow 20 move rows 6..7 to 21..22. The count is read once, so
    /// entries appended during the loop are not visited when source is this collection.
    /// </summary>
    internal void RemoveArea(MergedCellCollection source, int sourceRow, int destinationRow, int rowCount)
    {
        int count = source.Count;
        CellRange previous = new CellRange();
        for (int index = 0; index < count; ++index)
        {
            CellRange range = source[index];
            // previous begins with all four bounds at zero, which is read as no copy having been
            // made yet.
            bool hasPrevious = previous.FirstRow > 0 || previous.LastRow > 0 || previous.FirstColumn > 0 || previous.LastColumn > 0;
            if (hasPrevious && range.FirstRow >= previous.FirstRow && range.LastRow <= previous.LastRow)
                InnerList.Remove(range);
            if (range.FirstRow >= sourceRow && range.LastRow < sourceRow + rowCount)
            {
                CellRange moved = new CellRange();
                int rowOffset = range.FirstRow - sourceRow;
                int rowSpan = range.LastRow - range.FirstRow;
                moved.FirstRow = destinationRow + rowOffset;
                moved.LastRow = moved.FirstRow + rowSpan;
                moved.FirstColumn = range.FirstColumn;
                moved.LastColumn = range.LastColumn;
                InnerList.Add(moved);
                previous = moved;
            }
        }
    }

    /// <summary>
    /// Entries wholly inside source are offset by the distance from the source's top-left to the
    /// destination, e.g. source at (0,0) to (5,5) turns rows 0..1 and columns 0..1 into 5..6 and
    /// 5..6. Otherwise, entries wholly inside the destination block are removed.
    /// </summary>
    internal void MoveTo(CellRange source, int rowCount, int columnCount, int destinationRow, int destinationColumn)
    {
        for (int index = 0; index < Count; ++index)
        {
            CellRange range = this[index];
            if (source.FirstRow <= range.FirstRow && source.LastRow >= range.LastRow && source.FirstColumn <= range.FirstColumn && source.LastColumn >= range.LastColumn)
            {
                range.FirstRow = range.FirstRow + (destinationRow - source.FirstRow);
                range.LastRow = range.LastRow + (destinationRow - source.FirstRow);
                range.FirstColumn = range.FirstColumn + (destinationColumn - source.FirstColumn);
                range.LastColumn = range.LastColumn + (destinationColumn - source.FirstColumn);
                InnerList[index] = range;
            }
            else if (destinationRow <= range.FirstRow && destinationRow + rowCount - 1 >= range.LastRow && destinationColumn <= range.FirstColumn && destinationColumn + columnCount - 1 >= range.LastColumn)
            {
                // The post-decrement keeps the loop on the slot that now holds the next entry.
                InnerList.RemoveAt(index--);
            }
        }
    }
}
