/*
 * Keeps the hyperlink-like CellFormatting entries of a sheet, each tied to a CellRange, in the
 * CollectionBase inner list, and hands out their list indexes. Add methods compute the range's
 * last row and column from a start and a count, validate it, then set the address and file-path
 * flags before appending. ParseRecord decodes a binary record into a range and address and then
 * adds it through FindOrAddRange. Other methods keep entries in step with sheet edits by shifting,
 * resizing, copying or removing ranges, and removal also clears the link on every affected cell
 * when the parent is a SheetContext3.
 */
using System;
using System.Collections;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class RangeCollection : CollectionBase
{
    /// <summary>
    /// Owner passed to the constructor; only a SheetContext3 owner lets removals reach the sheet's
    /// cells.
    /// </summary>
    private object parent;

    internal RangeCollection(object parent)
    {
        this.parent = parent;
    }

    /// <summary>
    /// Null when the owner is not a SheetContext3, and RemoveRangeAt and ClearRanges then skip the
    /// cell updates.
    /// </summary>
    internal SheetContext3 Worksheet
    {
        get
        {
            if (parent is SheetContext3)
            {
                return (SheetContext3)parent;
            }
            return null;
        }
    }

    /// <summary>
    /// Builds an inclusive range from a start and a size, so row 2 with rowCount 3 covers rows 2 to
    /// 4. The address is kept unchanged as the original address, while the stored address may get a
    /// prefix. The return value is the new entry's index.
    /// </summary>
    public int AddRange(int row, int column, int rowCount, int columnCount, string address)
    {
        NameValidator.CheckRange(row, column, row + rowCount - 1, column + columnCount - 1);
        // The lower-cased copy is used only for the prefix tests, so the address stored on the
        // link keeps its case.
        string lower = address.ToLower();
        CellRange range = new CellRange();
        range.FirstRow = row;
        range.FirstColumn = column;
        range.LastRow = row + rowCount - 1;
        range.LastColumn = column + columnCount - 1;
        CellFormatting link = new CellFormatting(this, range);
        link.SetOriginalAddress(address);
        // An address starting with none of the tested prefixes is treated as a file path.
        if (!lower.StartsWith(RecordTableEnumerator.b("", 3))
            && !lower.StartsWith(RecordTableEnumerator.b("", 3))
            && !lower.StartsWith(RecordTableEnumerator.b("", 3))
            && !lower.StartsWith(RecordTableEnumerator.b("", 3)))
        {
            link.SetIsFilePath(true);
            // A second character of ':' with more than two characters marks an absolute path, so
            // "C:\a" qualifies but "C:" does not.
            if (address.Length > 2 && address[1] == ':')
            {
                link.SetIsAbsolutePath(true);
            }
        }
        // Only this prefix causes another string to be put in front of the stored address.
        if (lower.StartsWith(RecordTableEnumerator.b("", 3)))
        {
            link.SetAddress(RecordTableEnumerator.b("", 3) + address);
        }
        else
        {
            link.SetAddress(address);
        }
        InnerList.Add(link);
        return Count - 1;
    }

    /// <summary>
    /// Unlike AddRange, this also uses the address as the display text and always marks the entry
    /// as a file path.
    /// </summary>
    private int AddFileRange(int row, int column, int rowCount, int columnCount, string address)
    {
        NameValidator.CheckRange(row, column, row + rowCount - 1, column + columnCount - 1);
        CellRange range = new CellRange();
        range.FirstRow = row;
        range.FirstColumn = column;
        range.LastRow = row + rowCount - 1;
        range.LastColumn = column + columnCount - 1;
        CellFormatting link = new CellFormatting(this, range);
        link.SetAddress(address);
        link.SetDisplayText(address);
        link.SetIsFilePath(true);
        if (address.Length > 2 && address[1] == ':')
        {
            link.SetIsAbsolutePath(true);
        }
        InnerList.Add(link);
        return InnerList.Count - 1;
    }

    /// <summary>
    /// Whatever the prefix test finds, a new entry is appended and its index returned; nothing
    /// already in the list is searched.
    /// </summary>
    internal int FindOrAddRange(int row, int column, int rowCount, int columnCount, string address)
    {
        NameValidator.CheckRange(row, column, row + rowCount - 1, column + columnCount - 1);
        string lower = address.ToLower();
        if (!lower.StartsWith(RecordTableEnumerator.b("", 10))
            && !lower.StartsWith(RecordTableEnumerator.b("", 10))
            && !lower.StartsWith(RecordTableEnumerator.b("", 10))
            && !lower.StartsWith(RecordTableEnumerator.b("", 10)))
        {
            return AddFileRange(row, column, rowCount, columnCount, address);
        }
        CellRange range = new CellRange();
        range.FirstRow = row;
        range.FirstColumn = column;
        range.LastRow = row + rowCount - 1;
        range.LastColumn = column + columnCount - 1;
        CellFormatting link = new CellFormatting(this, range);
        link.SetAddress(address);
        link.SetDisplayText(address);
        InnerList.Add(link);
        return InnerList.Count - 1;
    }

    /// <summary>
    /// Turns a cell name into a row and column through DateConverter.ParseCellAddress and then
    /// sizes the range from there.
    /// </summary>
    public int AddRangeByAddress(string cellName, int rowCount, int columnCount, string address)
    {
        int row;
        int column;
        DateConverter.ParseCellAddress(cellName, out row, out column);
        return AddRange(row, column, rowCount, columnCount, address);
    }

    /// <summary>
    /// Both corners are inclusive, so corners at rows 1 and 3 give rowCount 3. Null or empty screen
    /// tip and display text leave those properties unset.
    /// </summary>
    public int SetRange(string topLeft, string bottomRight, string address, string screenTip, string textToDisplay)
    {
        int firstRow;
        int firstColumn;
        int lastRow;
        int lastColumn;
        DateConverter.ParseCellAddress(topLeft, out firstRow, out firstColumn);
        DateConverter.ParseCellAddress(bottomRight, out lastRow, out lastColumn);
        int index = AddRange(firstRow, firstColumn, lastRow - firstRow + 1, lastColumn - firstColumn + 1, address);
        CellFormatting link = this[index];
        if (screenTip != null && screenTip != "")
        {
            link.SetScreenTip(screenTip);
        }
        if (textToDisplay != null && textToDisplay != "")
        {
            link.SetTextToDisplay(textToDisplay);
        }
        return index;
    }

    /// <summary>
    /// Appends as is, with no validation and no address handling.
    /// </summary>
    internal int AddItem(CellFormatting item)
    {
        InnerList.Add(item);
        return InnerList.Count - 1;
    }

    public CellFormatting this[int index]
    {
        get
        {
            return (CellFormatting)InnerList[index];
        }
    }

    /// <summary>
    /// Drops the entry only; unlike RemoveRangeAt, no cell is touched.
    /// </summary>
    internal void RemoveItemAt(int index)
    {
        InnerList.RemoveAt(index);
    }

    /// <summary>
    /// The entry leaves the list first, then every cell in its range has its link set to null. Rows
    /// for which FindOrInsertBlock returns null are skipped, as are missing cells.
    /// </summary>
    public void RemoveRangeAt(int index)
    {
        CellFormatting link = (CellFormatting)InnerList[index];
        InnerList.RemoveAt(index);
        SheetContext3 sheet = Worksheet;
        if (sheet == null)
        {
            return;
        }
        CellRange range = link.GetRange();
        RowBlockCollection rows = sheet.GetCellRecords().GetRows();
        for (int row = range.FirstRow; row <= range.LastRow; row++)
        {
            RowBlock block = rows.FindOrInsertBlock(row, true, false);
            if (block == null)
            {
                continue;
            }
            for (int column = range.FirstColumn; column <= range.LastColumn; column++)
            {
                EvaluationContext cell = block.GetCell(column);
                if (cell != null)
                {
                    cell.SetLink((ChartSeries)null);
                }
            }
        }
    }

    /// <summary>
    /// Clears cell links for every entry and then empties the list. With no SheetContext3 owner it
    /// returns at the first entry and leaves the list unchanged.
    /// </summary>
    public void ClearRanges()
    {
        for (int i = 0; i < Count; i++)
        {
            CellFormatting link = (CellFormatting)InnerList[i];
            SheetContext3 sheet = Worksheet;
            if (sheet == null)
            {
                return;
            }
            CellRange range = link.GetRange();
            RowBlockCollection rows = sheet.GetCellRecords().GetRows();
            for (int row = range.FirstRow; row <= range.LastRow; row++)
            {
                RowBlock block = rows.FindOrInsertBlock(row, true, false);
                if (block == null)
                {
                    continue;
                }
                for (int column = range.FirstColumn; column <= range.LastColumn; column++)
                {
                    EvaluationContext cell = block.GetCell(column);
                    if (cell != null)
                    {
                        cell.SetLink((ChartSeries)null);
                    }
                }
            }
        }
        InnerList.Clear();
    }

    /// <summary>
    /// Appends a copy of each source entry, made with the no-argument constructor and
    /// CellFormatting.CopyFrom rather than with this collection as owner.
    /// </summary>
    internal void CopyFrom(RangeCollection source)
    {
        for (int i = 0; i < source.InnerList.Count; i++)
        {
            CellFormatting original = (CellFormatting)source.InnerList[i];
            CellFormatting link = new CellFormatting();
            link.CopyFrom(original);
            InnerList.Add(link);
        }
    }

    /// <summary>
    /// RangeUtils.ResizeRows returns the adjusted range and sets the flag when the entry must go.
    /// The index is stepped back after a removal so the entry that moved into slot i is not
    /// skipped.
    /// </summary>
    internal void RemoveRangesInRows(int index, int count)
    {
        for (int i = 0; i < InnerList.Count; i++)
        {
            CellFormatting link = this[i];
            CellRange range = link.GetRange();
            bool remove = false;
            range = RangeUtils.ResizeRows(range, index, count, ref remove);
            if (remove)
            {
                RemoveRangeAt(i);
                i--;
            }
            else
            {
                link.SetRange(range);
            }
        }
    }

    /// <summary>
    /// Same pass as RemoveRangesInRows, for columns through RangeUtils.ResizeColumns.
    /// </summary>
    internal void RemoveRangesInColumns(int index, int count)
    {
        for (int i = 0; i < InnerList.Count; i++)
        {
            CellFormatting link = this[i];
            CellRange range = link.GetRange();
            bool remove = false;
            range = RangeUtils.ResizeColumns(range, index, count, ref remove);
            if (remove)
            {
                RemoveRangeAt(i);
                i--;
            }
            else
            {
                link.SetRange(range);
            }
        }
    }

    /// <summary>
    /// Only Down and Right do anything; every other direction leaves all entries unchanged.
    /// </summary>
    internal void ShiftRange(CellRange area, int count, Direction direction)
    {
        Direction value = direction;
        if (value == Direction.Down)
        {
            ShiftRowsDown(area, count);
        }
        else if (value == Direction.Right)
        {
            ShiftColumnsRight(area, count);
        }
    }

    /// <summary>
    /// Only entries whose column span lies inside the area's columns move. With area.FirstRow 5 and
    /// count 2, rows 6 to 8 become 8 to 10, rows 3 to 7 grow to 3 to 9, and rows 1 to 4 stay put.
    /// </summary>
    private void ShiftRowsDown(CellRange area, int count)
    {
        for (int i = 0; i < InnerList.Count; i++)
        {
            CellFormatting link = this[i];
            CellRange range = link.GetRange();
            if (area.FirstColumn > range.FirstColumn || area.LastColumn < range.LastColumn)
            {
                continue;
            }
            // An entry at or below the area's first row moves as a whole.
            if (area.FirstRow <= range.FirstRow)
            {
                range.FirstRow = range.FirstRow + count;
                range.LastRow = range.LastRow + count;
            }
            else if (area.FirstRow <= range.LastRow)
            {
                range.LastRow = range.LastRow + count;
            }
            // Runs even when nothing changed, so unaffected entries are written back unchanged.
            link.SetRange(range);
        }
    }

    /// <summary>
    /// Mirrors ShiftRowsDown with rows and columns swapped. Only entries whose row span lies inside
    /// the area's rows are considered.
    /// </summary>
    private void ShiftColumnsRight(CellRange area, int count)
    {
        for (int i = 0; i < InnerList.Count; i++)
        {
            CellFormatting link = this[i];
            CellRange range = link.GetRange();
            if (area.FirstRow > range.FirstRow || area.LastRow < range.LastRow)
            {
                continue;
            }
            // An entry starting left of the area is skipped if it ends before the area, and grows
            // at its end if it reaches into it.
            if (area.FirstColumn > range.FirstColumn)
            {
                if (area.FirstColumn > range.LastColumn)
                {
                    continue;
                }
                range.LastColumn = range.LastColumn + count;
            }
            else
            {
                range.FirstColumn = range.FirstColumn + count;
                range.LastColumn = range.LastColumn + count;
            }
            link.SetRange(range);
        }
    }

    /// <summary>
    /// Copies only the part of each source entry that overlaps sourceArea, keeping its offset from
    /// the area's corner. With sourceArea starting at row 4, an overlap starting at row 6 and
    /// destinationArea at row 20, the copy starts at row 22.
    /// </summary>
    internal void CopyRangeFrom(RangeCollection source, CellRange sourceArea, CellRange destinationArea)
    {
        int count = source.Count;
        int i = 0;
        while (i < count)
        {
            CellFormatting link = source[i];
            object obj = RangeUtils.IntersectOrNull(link.GetRange(), sourceArea);
            if (obj != null)
            {
                CellRange range = (CellRange)obj;
                int rowOffset = range.FirstRow - sourceArea.FirstRow;
                int columnOffset = range.FirstColumn - sourceArea.FirstColumn;
                int row = destinationArea.FirstRow + rowOffset;
                int column = destinationArea.FirstColumn + columnOffset;
                // Going through AddRange reapplies the prefix handling to the copied address.
                int index = AddRange(row, column, range.LastRow - range.FirstRow + 1, range.LastColumn - range.FirstColumn + 1, link.GetAddress());
                if (link.GetScreenTip() != null)
                {
                    this[index].SetScreenTip(link.GetScreenTip());
                }
                if (link.GetTextToDisplay() != null)
                {
                    this[index].SetTextToDisplay(link.GetTextToDisplay());
                }
            }
            i++;
        }
    }

    /// <summary>
    /// Clips each source entry's columns to the window starting at sourceColumn and keeps its rows.
    /// With sourceColumn 2 and columnCount 3 the window is 2 to 4; an entry at 3 to 6 clips to 3 to
    /// 4, and with destinationColumn 10 it is added as 11 to 12.
    /// </summary>
    internal void ReplaceRange(RangeCollection source, int sourceColumn, int destinationColumn, int columnCount)
    {
        int lastSourceColumn = sourceColumn + columnCount - 1;
        int count = source.Count;
        for (int i = 0; i < count; i++)
        {
            CellFormatting link = source[i];
            CellRange range = link.GetRange();
            int start = (sourceColumn > range.FirstColumn) ? sourceColumn : range.FirstColumn;
            int end = (lastSourceColumn < range.LastColumn) ? lastSourceColumn : range.LastColumn;
            // An entry outside the window gives start above end and is not copied.
            if (start > end)
            {
                continue;
            }
            int offset = start - sourceColumn;
            CellRange newRange = new CellRange();
            newRange.FirstRow = range.FirstRow;
            newRange.LastRow = range.LastRow;
            newRange.FirstColumn = destinationColumn + offset;
            newRange.LastColumn = newRange.FirstColumn + end - start;
            CellFormatting newLink = new CellFormatting(this, newRange);
            newLink.CopyPropertiesFrom(link);
            AddItem(newLink);
        }
    }

    /// <summary>
    /// Rows are little-endian 16-bit values at offsets 0 and 2, and columns single bytes at 4 and
    /// 6.
    /// </summary>
    internal void ParseRecord(byte[] data)
    {
        int firstRow = BitConverter.ToUInt16(data, 0);
        int lastRow = BitConverter.ToUInt16(data, 2);
        int firstColumn = data[4];
        int lastColumn = data[6];
        // Reversed columns are swapped, but rows are not.
        if (lastColumn < firstColumn)
        {
            int temp = lastColumn;
            lastColumn = firstColumn;
            firstColumn = temp;
        }
        string displayName = null;
        // Four flag bytes sit at offset 28, and the optional parts follow them in the order tested
        // below.
        int offset = 28;
        byte[] flags = new byte[4];
        Array.Copy(data, offset, flags, 0, 4);
        offset += 4;
        // Reads a 32-bit count and decodes count times two, minus two, bytes as UTF-16, then skips
        // the final two bytes too. A count of 5 decodes 8 bytes and moves on 10.
        if ((flags[0] & 0x10) != 0)
        {
            int length = BitConverter.ToInt32(data, offset);
            offset += 4;
            int byteCount = length + length - 2;
            displayName = Encoding.Unicode.GetString(data, offset, byteCount);
            offset += byteCount + 2;
        }
        // This part is skipped without decoding: four bytes for its count, then count times two
        // bytes.
        if ((flags[0] & 0x80) != 0)
        {
            int length = BitConverter.ToInt32(data, offset);
            offset += 4 + length + length;
        }
        string address = "";
        if ((flags[0] & 1) != 0)
        {
            // When the second flag byte's low bit is clear, either the bytes 3, 3 start a part
            // read by ReadFileMoniker, or 16 bytes are skipped before a length-prefixed string.
            bool savedAsString = (flags[1] & 1) != 0;
            bool isFile = false;
            if (!savedAsString)
            {
                if (data[offset] == 3 && data[offset + 1] == 3)
                {
                    address = ReadFileMoniker(data, ref offset);
                    isFile = true;
                }
                else
                {
                    offset += 16;
                }
            }
            if (!isFile)
            {
                int length = BitConverter.ToInt32(data, offset);
                offset += 4;
                // The count is a byte total here, except with the savedAsString bit, where it is
                // doubled as in the display name. Two bytes are held back from decoding, and the
                // text is cut at any embedded NUL.
                int byteCount = length - 2;
                if (savedAsString)
                {
                    byteCount += length;
                }
                address = Encoding.Unicode.GetString(data, offset, byteCount);
                int terminator = address.IndexOf('\0');
                if (terminator != -1)
                {
                    address = address.Substring(0, terminator);
                }
                offset += byteCount + 2;
            }
            if ((flags[0] & 8) != 0)
            {
                int locationLength = BitConverter.ToInt32(data, offset);
                // The location is added only when its four-byte count and count times two bytes
                // fit in the data. One character's worth of bytes is held back, and the location
                // is joined to the address with a separator string.
                if (4 + locationLength * 2 + offset <= data.Length)
                {
                    offset += 4;
                    string location = Encoding.Unicode.GetString(data, offset, (locationLength - 1) * 2);
                    address = address + RecordTableEnumerator.b("", 2) + location;
                }
            }
        }
        else if (offset < data.Length)
        {
            int length = BitConverter.ToInt32(data, offset);
            offset += 4;
            int byteCount = length + length - 2;
            address = Encoding.Unicode.GetString(data, offset, byteCount);
        }
        // A non-empty display name from the record replaces the address that FindOrAddRange set as
        // the display text.
        int index = FindOrAddRange(firstRow, firstColumn, lastRow - firstRow + 1, lastColumn - firstColumn + 1, address);
        if (displayName != null && displayName != "")
        {
            this[index].SetDisplayText(displayName);
        }
    }

    /// <summary>
    /// After skipping 16 bytes, reads a 16-bit count and a 32-bit byte length, then decodes length
    /// minus one bytes with Encoding.Default. That text gets one separator string in front for each
    /// unit of the count.
    /// </summary>
    private string ReadFileMoniker(byte[] data, ref int offset)
    {
        offset += 16;
        int parentCount = BitConverter.ToInt16(data, offset);
        offset += 2;
        int length = BitConverter.ToInt32(data, offset);
        offset += 4;
        string text = Encoding.Default.GetString(data, offset, length - 1);
        if (parentCount > 0)
        {
            StringBuilder stringBuilder = new StringBuilder();
            for (int i = 0; i < parentCount; i++)
            {
                stringBuilder.Append(RecordTableEnumerator.b("", 2));
            }
            text = stringBuilder.ToString() + text;
        }
        // Moves past the text and 24 more bytes to a 32-bit size of an extra block.
        offset += length + 24;
        int extraSize = BitConverter.ToInt32(data, offset);
        // When the block exists, its own length at offset plus 4 gives the bytes decoded as UTF-16
        // from offset plus 10. That text replaces the earlier one, including its prefixes.
        if (extraSize != 0)
        {
            length = BitConverter.ToInt32(data, offset + 4);
            text = Encoding.Unicode.GetString(data, offset + 10, length);
        }
        // Leaves offset just past the extra block, where ParseRecord goes on reading.
        offset += 4 + extraSize;
        return text;
    }
}
