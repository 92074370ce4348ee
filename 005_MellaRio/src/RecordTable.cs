/*
 * Keeps a list of CellRecord11 items together with a shared list of CellBounds rectangles that
 * those records apply to, and belongs to one Worksheet2. New records take a sequence number from
 * the worksheet's counter through lol() and lom(). The Copy methods rebuild both lists from
 * another table, binding every copied record to the new table. Predicate methods scan the records
 * and stop at the first one that decides the answer. Range methods add, remove, intersect and cut
 * rectangles, and the byte methods read and write them as 8-byte blocks.
 */
using System;
using System.Collections;

internal class RecordTable
{

    /// <summary>
    /// Owning section list; the Worksheet2-only constructor leaves it null.
    /// </summary>
    internal SectionList Sheet;

    /// <summary>
    /// Holds CellRecord11 objects only; the indexer and the loops cast every entry to that type.
    /// </summary>
    private ArrayList records;

    /// <summary>
    /// Set from bit 0 of byte 2 by LoadFromBytes and carried over by every Copy method.
    /// </summary>
    internal bool NeedsRecalc;

    /// <summary>
    /// Boxed CellBounds values, since CellBounds is a struct. Going by SubtractRange, Left is the
    /// first row, aees the first column, aeer the last row and Bottom the last column, all
    /// inclusive.
    /// </summary>
    internal ArrayList Ranges;

    /// <summary>
    /// Only copied between tables here, never read for any decision.
    /// </summary>
    internal bool SecondaryFlag;

    internal Worksheet2 Worksheet;

    /// <summary>
    /// Takes the worksheet from sheet.apho, so sheet must not be null.
    /// </summary>
    internal RecordTable(SectionList sheet)
    {

        this.Sheet = sheet;
        this.Ranges = new ArrayList(4);
        this.records = new ArrayList(3);
        this.NeedsRecalc = false;
        this.Worksheet = sheet.apho;
    }

    internal RecordTable(Worksheet2 worksheet)
    {
        this.Ranges = new ArrayList(4);
        this.records = new ArrayList(3);
        this.NeedsRecalc = false;
        this.Worksheet = worksheet;
    }

    /// <summary>
    /// Hands out the live list itself, so callers that edit it change this table.
    /// </summary>
    internal ArrayList GetRecords()
    {
        return this.records;
    }

    /// <summary>
    /// Each source record is copied into a new CellRecord11 built with this table as owner, with no
    /// RenderState. Ranges starts empty here and nothing from the source's ranges is copied.
    /// </summary>
    internal void CopyFrom(RecordTable source)
    {
        this.NeedsRecalc = source.NeedsRecalc;
        this.Ranges = new ArrayList(source.Ranges.Count);
        this.records = new ArrayList(source.RecordCount());
        this.SecondaryFlag = source.SecondaryFlag;
        int index = 0;
        while (index < source.RecordCount())
        {

            CellRecord11 item = new CellRecord11(this);
            item.xur(source[index], (RenderState)null);
            this.records.Add(item);
            ++index;
        }
    }

    /// <summary>
    /// Same record copy as CopyFrom, but the range list ends up holding only the given range.
    /// </summary>
    internal void CopyFromWithRange(RecordTable source, CellBounds range)
    {
        this.NeedsRecalc = source.NeedsRecalc;
        this.Ranges = new ArrayList(source.Ranges.Count);
        this.records = new ArrayList(source.RecordCount());
        this.SecondaryFlag = source.SecondaryFlag;
        this.Ranges.Add(range);
        int index = 0;
        while (index < source.RecordCount())
        {

            CellRecord11 item = new CellRecord11(this);
            item.xur(source[index], (RenderState)null);
            this.records.Add(item);
            ++index;
        }
    }

    /// <summary>
    /// The caller's list becomes Ranges by reference, so later edits to either one are seen by
    /// both.
    /// </summary>
    internal void CopyFromWithRanges(RecordTable source, ArrayList list)
    {
        this.NeedsRecalc = source.NeedsRecalc;
        this.Ranges = new ArrayList(source.Ranges.Count);
        this.records = new ArrayList(source.RecordCount());
        this.SecondaryFlag = source.SecondaryFlag;
        this.Ranges = list;
        int index = 0;
        while (index < source.RecordCount())
        {

            CellRecord11 item = new CellRecord11(this);
            item.xur(source[index], (RenderState)null);
            this.records.Add(item);
            ++index;
        }
    }

    /// <summary>
    /// Replaces the entry in place; an index outside the list makes ArrayList throw once the table
    /// is non-empty.
    /// </summary>
    internal void SetRecordAt(CellRecord11 record, int index)
    {
        if (this.RecordCount() > 0)
        {
            this.GetRecords()[index] = record;
        }
    }

    /// <summary>
    /// Moves every record whose xvn() is true into a new table and registers that table through
    /// Worksheet.lrl().AddSection. Nothing happens for a single record, or when all or none of the
    /// records pass. For records A(pass), B(fail), C(pass), A and C move and B stays. The new table
    /// shares this table's Ranges list object.
    /// </summary>
    internal void ExtractRecords()
    {
        if (this.RecordCount() == 1)
        {
            return;
        }
        if (this.AllRecordsValid())
        {
            return;
        }
        if (!this.AnyRecordValid())
        {
            return;
        }
        RecordTable extracted = new RecordTable(this.Sheet);
        extracted.Ranges = this.Ranges;
        for (int index = 0; index < this.RecordCount(); ++index)
        {
            CellRecord11 record = new CellRecord11(extracted);
            if (this[index].xvn())
            {
                record = this[index];
                extracted.records.Add(record);
                // After RemoveAt the next record shifts down into this slot, so the index steps
                // back to test it.
                this.records.RemoveAt(index);
                --index;
            }
        }
        this.Worksheet.lrl().AddSection(extracted);
    }

    /// <summary>
    /// An empty table returns true, because the loop never runs.
    /// </summary>
    internal bool AllRecordsValid()
    {
        foreach (CellRecord11 record in this.records)
        {
            if (!record.xvn())
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Returns true as soon as any record's xvi().ora() is true.
    /// </summary>
    internal bool AnyRecordRequiresCheck()
    {
        if (this.RecordCount() <= 0)
        {
            return false;
        }
        foreach (CellRecord11 record in this.records)
        {
            if (record.xvi().ora())
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Drives ExtractRecords: with none of the records passing xvn(), there is nothing to move.
    /// </summary>
    internal bool AnyRecordValid()
    {
        if (this.RecordCount() <= 0)
        {
            return false;
        }
        foreach (CellRecord11 record in this.records)
        {
            if (record.xvn())
            {
                return true;
            }
        }
        return false;
    }

    internal bool AnyRecordNeedsRefresh()
    {
        if (this.RecordCount() <= 0)
        {
            return false;
        }
        foreach (CellRecord11 record in this.records)
        {
            if (record.xvo())
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// The first record of a deciding kind settles the result. A DataBar record returns flag at
    /// once, even if a later record would have returned true. An IconSet record counts when xvn()
    /// or xvi().ora() is true.
    /// </summary>
    internal bool MatchRecordText(bool flag)
    {
        if (this.RecordCount() <= 0)
        {
            return false;
        }
        foreach (CellRecord11 record in this.records)
        {
            switch (record.xvg())
            {
                case ScriptArea.DataBar:
                    return flag;
                case ScriptArea.IconSet:
                    if (record.xvn() || record.xvi().ora())
                    {
                        return true;
                    }
                    break;
                case ScriptArea.ContainsText:
                case ScriptArea.NotContainsText:
                case ScriptArea.BeginsWith:
                case ScriptArea.EndsWith:
                    string token = record.xvl();
                    // A value of just "=" does not count; it needs at least one character after
                    // the '='.
                    if (token != null && token.Length > 1 && token[0] == '=')
                    {
                        return true;
                    }
                    break;
            }
        }
        return false;
    }

    /// <summary>
    /// Ranges are rebuilt field by field into new CellBounds values, and state is passed to each
    /// record copy.
    /// </summary>
    internal void CopyFromWithOptions(RecordTable source, RenderState state)
    {
        this.NeedsRecalc = source.NeedsRecalc;
        this.Ranges = new ArrayList(source.Ranges.Count);
        this.records = new ArrayList(source.RecordCount());
        this.SecondaryFlag = source.SecondaryFlag;
        foreach (CellBounds range in source.Ranges)
        {
            CellBounds copy = default(CellBounds);
            copy.Left = range.Left;
            copy.aees = range.aees;
            copy.aeer = range.aeer;
            copy.Bottom = range.Bottom;
            this.Ranges.Add(copy);
        }
        int index = 0;
        while (index < source.RecordCount())
        {

            CellRecord11 item = new CellRecord11(this);
            item.xur(source[index], state);
            this.records.Add(item);
            ++index;
        }
    }

    /// <summary>
    /// Returns the new record's index in slot 0 and the new range's index in slot 1.
    /// </summary>
    public int[] AddRecordWithRange(CellBounds range, ScriptArea type, MellaRio.ValidationComparisonOperator kind, string errMsg, string errTitle)
    {
        int[] numArray = new int[2];
        numArray[0] = this.AddRecord(type, kind, errMsg, errTitle);
        numArray[1] = this.Ranges.Add(range);
        return numArray;
    }

    /// <summary>
    /// When this is the first range (index 0), xuv() is called on every existing record.
    /// </summary>
    public int AddRange(CellBounds range)
    {
        int num = this.Ranges.Add(range);
        if (num == 0)
        {
            for (int index = 0; index < this.GetRecords().Count; ++index)
            {
                ((CellRecord11)this.GetRecords()[index]).xuv();
            }
        }
        return num;
    }

    /// <summary>
    /// The record gets the worksheet's current counter value, and the counter then goes up by one.
    /// The return is the record's index, taken after it has been added.
    /// </summary>
    public int AddRecord(ScriptArea type, MellaRio.ValidationComparisonOperator kind, string errorMessage, string errorTitle)
    {
        CellRecord11 record = new CellRecord11(this);
        record.xur(type);
        record.xur(kind);
        record.xux(errorMessage);
        record.xuz(errorTitle);
        this.records.Add(record);
        record.xur(this.Worksheet.lol());
        this.Worksheet.lom(this.Worksheet.lol() + 1);
        return this.records.Count - 1;
    }

    /// <summary>
    /// Same numbering as AddRecord, without an operator or messages; ArrayList.Add returns the same
    /// index.
    /// </summary>
    public int AddSimpleRecord(ScriptArea type)
    {
        CellRecord11 record = new CellRecord11(this);
        record.xur(type);
        record.xur(this.Worksheet.lol());
        this.Worksheet.lom(this.Worksheet.lol() + 1);
        return this.records.Add(record);
    }

    internal int AppendRecord(CellRecord11 record)
    {
        return this.records.Add(record);
    }

    public int RecordCount()
    {
        return this.records.Count;
    }

    public int RangeCount()
    {
        return this.Ranges.Count;
    }

    /// <summary>
    /// An index that is negative or not below RecordCount throws ArgumentException with the index
    /// appended to the message.
    /// </summary>
    public CellRecord11 this[int index]
    {
        get
        {
            if (index >= 0 && index < this.RecordCount())
            {
                return (CellRecord11)this.records[index];
            }
            throw new ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15) + index);
        }
    }

    /// <summary>
    /// ValidateRangeIndex throws before the list is touched when index is out of range.
    /// </summary>
    public CellBounds GetRangeAt(int index)
    {
        this.ValidateRangeIndex(index);
        return (CellBounds)this.Ranges[index];
    }

    public void RemoveRangeAt(int index)
    {
        this.ValidateRangeIndex(index);
        this.Ranges.RemoveAt(index);
    }

    /// <summary>
    /// Cuts the rectangle (firstRow, firstCol) of rowCount by colCount out of every range, and
    /// returns true when no ranges remain. Range rows 1-10 with columns 1-10, cut at 4,3 with 2 by
    /// 2, gives overlap rows 4-5 and columns 3-4. That yields top rows 1-3 and bottom rows 6-10,
    /// both across columns 1-10, then left columns 1-2 and right columns 5-10 on rows 4-5. The
    /// original range is removed, leaving four pieces.
    /// </summary>
    public bool SubtractRange(int firstRow, int firstCol, int rowCount, int colCount)
    {
        // With no ranges there is nothing to cut, and the table already counts as empty.
        if (this.Ranges == null || this.Ranges.Count == 0)
        {
            return true;
        }
        CellBounds cut = default(CellBounds);
        cut.Left = firstRow;
        cut.aees = firstCol;
        // Both bounds are inclusive, so a count of 1 gives equal first and last rows.
        cut.aeer = firstRow + rowCount - 1;
        cut.Bottom = firstCol + colCount - 1;
        // Walking backwards means pieces appended at the end are never visited again, and
        // RemoveAt(index) only shifts entries above the loop's position.
        for (int index = this.Ranges.Count - 1; index >= 0; --index)
        {
            CellBounds cell = (CellBounds)this.Ranges[index];
            bool isEmpty = false;
            CellBounds overlap = IntersectRanges(cut, cell, out isEmpty);
            if (isEmpty)
            {
                continue;
            }
            if (overlap.Left > cell.Left)
            {
                CellBounds top = default(CellBounds);
                top.Left = cell.Left;
                top.aeer = overlap.Left - 1;
                top.aees = cell.aees;
                top.Bottom = cell.Bottom;
                this.Ranges.Add(top);
            }
            if (overlap.aeer < cell.aeer)
            {
                CellBounds bottom = default(CellBounds);
                bottom.Left = overlap.aeer + 1;
                bottom.aeer = cell.aeer;
                bottom.aees = cell.aees;
                bottom.Bottom = cell.Bottom;
                this.Ranges.Add(bottom);
            }
            // The left and right pieces only cover the overlap's rows, so the top and bottom
            // strips are not counted twice. Here cell is a local struct copy and the list entry
            // does not change.
            cell.Left = overlap.Left;
            cell.aeer = overlap.aeer;
            if (overlap.aees > cell.aees)
            {
                CellBounds left = default(CellBounds);
                left.Left = cell.Left;
                left.aeer = cell.aeer;
                left.aees = cell.aees;
                left.Bottom = overlap.aees - 1;
                this.Ranges.Add(left);
            }
            if (overlap.Bottom < cell.Bottom)
            {
                CellBounds right = default(CellBounds);
                right.Left = cell.Left;
                right.aeer = cell.aeer;
                right.aees = overlap.Bottom + 1;
                right.Bottom = cell.Bottom;
                this.Ranges.Add(right);
            }
            this.Ranges.RemoveAt(index);
        }
        return this.Ranges.Count == 0;
    }

    /// <summary>
    /// Takes the larger of each start and the smaller of each end. Rows 1-5 and rows 3-8 give rows
    /// 3-5; rows 1-2 and rows 4-6 give start 4 after end 2, so isEmpty is true. The result's fields
    /// are still filled in when it is empty.
    /// </summary>
    internal static CellBounds IntersectRanges(CellBounds first, CellBounds second, out bool isEmpty)
    {
        CellBounds result = default(CellBounds);
        result.Left = first.Left < second.Left ? second.Left : first.Left;
        result.aees = first.aees < second.aees ? second.aees : first.aees;
        result.aeer = first.aeer < second.aeer ? first.aeer : second.aeer;
        result.Bottom = first.Bottom < second.Bottom ? first.Bottom : second.Bottom;
        isEmpty = result.Left > result.aeer || result.aees > result.Bottom;
        return result;
    }

    public void RemoveRecordAt(int index)
    {
        this.records.RemoveAt(index);
    }

    internal bool HasSpecialRecord()
    {
        foreach (CellRecord11 record in this.records)
        {
            switch (record.xvg())
            {
                case ScriptArea.ContainsText:
                case ScriptArea.NotContainsText:
                case ScriptArea.TimePeriod:
                case ScriptArea.Errors:
                    return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Runs CheckRange on the worksheet's loe() value with the record's xuq() bytes. For Between
    /// and NotBetween it also checks the xuu() bytes, and returns true on the first match.
    /// </summary>
    internal bool HasTextRecord()
    {
        foreach (CellRecord11 record in this.records)
        {
            byte[] numArray = record.xuq();
            if (numArray != null && BinaryCodecHelper.CheckRange(this.Sheet.apho.loe(), numArray, -1, numArray.Length - 1))
            {
                return true;
            }
            if (record.xva() == MellaRio.ValidationComparisonOperator.Between || record.xva() == MellaRio.ValidationComparisonOperator.NotBetween)
            {
                if (record.xuu() != null)
                {
                    numArray = record.xuu();
                    if (numArray != null && BinaryCodecHelper.CheckRange(this.Sheet.apho.loe(), numArray, -1, numArray.Length - 1))
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the smallest Left and the smallest aees across all ranges, which is the top-left
    /// corner only, or null when there are no ranges. Ranges starting at (5,2) and (3,7) give
    /// {3,2}.
    /// </summary>
    internal int[] GetBoundingBox()
    {
        int num1 = 0;
        int num2 = 0;
        if (this.Ranges.Count == 0)
        {
            return null;
        }
        for (int index = 0; index < this.Ranges.Count; ++index)
        {
            CellBounds range = (CellBounds)this.Ranges[index];
            if (index == 0)
            {
                num1 = range.Left;
                num2 = range.aees;
                continue;
            }
            if (num1 > range.Left)
            {
                num1 = range.Left;
            }
            if (num2 > range.aees)
            {
                num2 = range.aees;
            }
        }
        int[] array = new int[2];
        array[0] = num1;
        array[1] = num2;
        return array;
    }

    /// <summary>
    /// Ranges start at offset 14 as 8-byte blocks: Left, aeer, aees, Bottom, each an unsigned
    /// 16-bit value in the platform byte order of BitConverter. Each loop step needs 8 bytes from
    /// index to be inside data.
    /// </summary>
    internal void LoadFromBytes(byte[] data, int length)
    {
        this.NeedsRecalc = (data[2] & 1) != 0;
        System.BitConverter.ToInt16(data, 12);
        int index = 14;
        while (index < length)
        {
            CellBounds range = default(CellBounds);
            range.Left = BitConverter.ToUInt16(data, index);
            range.aees = BitConverter.ToUInt16(data, index + 4);
            range.aeer = BitConverter.ToUInt16(data, index + 2);
            range.Bottom = BitConverter.ToUInt16(data, index + 6);
            this.Ranges.Add(range);
            index += 8;
        }
    }

    /// <summary>
    /// Writes the same field order that LoadFromBytes reads. Values are cut to 16 bits, and the
    /// return value is the number of bytes written.
    /// </summary>
    internal static int WriteRange(byte[] bytes, int index, CellBounds range)
    {
        System.Array.Copy(System.BitConverter.GetBytes((ushort)range.Left), 0, bytes, index, 2);
        System.Array.Copy(System.BitConverter.GetBytes((ushort)range.aeer), 0, bytes, index + 2, 2);
        System.Array.Copy(System.BitConverter.GetBytes((ushort)range.aees), 0, bytes, index + 4, 2);
        System.Array.Copy(System.BitConverter.GetBytes((ushort)range.Bottom), 0, bytes, index + 6, 2);
        return 8;
    }

    internal void RefreshRecords()
    {
        foreach (CellRecord11 record in this.records)
        {
            record.xuv();
        }
    }

    private void ValidateRangeIndex(int index)
    {
        if (index >= 0 && index < this.Ranges.Count)
        {
            return;
        }
        throw new ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18) + index);
    }

    /// <summary>
    /// Passes flag and the top-left corner from GetBoundingBox to each non-null record, and does
    /// nothing when there are no ranges.
    /// </summary>
    internal void ApplyRangeStyle(bool flag)
    {
        int[] rowAndCol = this.GetBoundingBox();
        if (rowAndCol == null)
        {
            return;
        }
        int firstRow = rowAndCol[0];
        int firstColumn = rowAndCol[1];
        foreach (CellRecord11 record in this.GetRecords())
        {
            if (record != null)
            {
                record.xur(flag, firstRow, firstColumn);
            }
        }
    }

}
