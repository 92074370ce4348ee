/*
 * Builds fixed-size binary records and the helper structures used when writing spreadsheet data.
 * FontIndexRecord and RangeIndexRecord fill a raw byte payload in the constructor, and
 * RangeIndexRecord then gets a sheet index and a cell count from TryFillIndexes.
 * RectangleCollection takes cells one at a time, merges each into the last one-cell-wide or
 * one-cell-tall rectangle where it can, and then turns the list into one range or a ranges
 * collection on a worksheet. SheetLayoutRecord parses and writes six fields at fixed offsets in a
 * 20-byte record.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal class FontIndexRecord : RecordBase
{
    internal FontIndexRecord(int fontIndex)
    {
        SetRecordId((short)4134);
        SetLength(2);
        data = new byte[2];
        // The index is cast to ushort, so values above 65535 wrap: 70000 is stored as 4464. The
        // byte order follows BitConverter, which uses the machine's endianness.
        Array.Copy(BitConverter.GetBytes((ushort)fontIndex), data, 2);
    }
}

internal class RangeIndexRecord : RecordBase
{
    internal RangeIndexRecord()
    {
        SetRecordId((short)434);
        SetLength(18);
        data = new byte[18];
        data[0] = 4;
        // Bytes 10 to 13 start as 0xFF and are overwritten later by TryFillIndexes with the sheet
        // index.
        for (int i = 10; i < 14; i++)
        {
            data[i] = 255;
        }
    }

    /// <summary>
    /// Counts cells, not items: the break stops at the first CellBounds, so a cell adds at most one
    /// to the total. Empty cells are skipped.
    /// </summary>
    internal bool TryFillIndexes(SelectionRanges ranges)
    {
        int found = 0;
        for (int i = 0; i < ranges.Count; i++)
        {
            Cell cell = ranges.GetCell(i);
            if (cell.IsEmpty())
            {
                continue;
            }
            for (int j = 0; j < cell.GetItems().Count; j++)
            {
                object item = cell.GetItems()[j];
                if (item is CellBounds)
                {
                    found++;
                    break;
                }
            }
        }
        // The sheet index is written before the zero check, so bytes 10 to 13 are set even when
        // this returns false. In that case bytes 14 to 17 stay zero.
        Array.Copy(BitConverter.GetBytes(ranges.GetSheetIndex()), 0, data, 10, 4);
        if (found == 0)
        {
            return false;
        }
        Array.Copy(BitConverter.GetBytes(found), 0, data, 14, 4);
        return true;
    }
}

internal class RangeLocation
{
    private XlsRange m_range;
    private CellPosition m_owner;

    public RangeLocation()
    {
    }

    public XlsRange Range
    {
        get { return m_range; }
        set { m_range = value; }
    }

    internal CellPosition Owner
    {
        get { return m_owner; }
        set { m_owner = value; }
    }
}

internal partial class RectangleCollection
{
    private List<Rectangle> m_rectangles = new List<Rectangle>();

    public RectangleCollection()
    {
    }

    public Rectangle this[int index]
    {
        get { return m_rectangles[index]; }
    }

    public int Count
    {
        get { return m_rectangles.Count; }
    }

    /// <summary>
    /// Only the last rectangle is compared with the new cell. Cells (5,2) then (6,2) give Top 5,
    /// Bottom 6. Cells (5,2) then (5,3) miss the column test and widen the rectangle to Right 3. A
    /// column that matches but a row that is not adjacent skips the row test and appends a new
    /// rectangle. Adding the same cell twice also appends a duplicate.
    /// </summary>
    public void AddSpan(int row, int column)
    {
        int count = Count;
        bool addNew = true;
        Rectangle last = Rectangle.Empty;
        if (count > 0)
        {
            last = this[count - 1];
            if (last.Width == 0 && last.Left == column)
            {
                addNew = false;
                if (last.Top - 1 == row)
                {
                    last.Height += 1;
                    // Growing upward lowers Y and raises Height together, so Bottom does not move.
                    last.Y -= 1;
                }
                else if (last.Bottom + 1 == row)
                {
                    last.Height += 1;
                }
                else
                {
                    addNew = true;
                }
            }
            else if (last.Height == 0 && last.Top == row)
            {
                addNew = false;
                if (last.Left - 1 == column)
                {
                    last.Width += 1;
                    last.X -= 1;
                }
                else if (last.Right + 1 == column)
                {
                    last.Width += 1;
                }
                else
                {
                    addNew = true;
                }
            }
        }
        if (addNew)
        {
            m_rectangles.Add(MakeRectangle(row, column));
            return;
        }
        // Rectangle is a struct, so the changed copy must be stored back into the list.
        m_rectangles[count - 1] = last;
    }

    public void Clear()
    {
        m_rectangles.Clear();
    }

    /// <summary>
    /// Returns null for an empty collection. Several rectangles need the sheet to be an
    /// XlsWorksheet and CreateRanges to return an XlsRangesCollection, because both casts are
    /// unchecked. Each rectangle is looked up through AllocatedRange.
    /// </summary>
    public IXLSRange ToRange(IWorksheet sheet)
    {
        if (sheet == null)
        {
            throw new ArgumentNullException("sheet");
        }
        int count = m_rectangles.Count;
        if (count == 0)
        {
            return null;
        }
        if (count == 1)
        {
            Rectangle single = this[0];
            return sheet[single.Top, single.Left, single.Bottom, single.Right];
        }
        IXLSRanges ranges = ((XlsWorksheet)sheet).CreateRanges();
        for (int i = 0; i < count; i++)
        {
            Rectangle rect = this[i];
            ((XlsRangesCollection)ranges).Add(sheet.AllocatedRange[rect.Top, rect.Left, rect.Bottom, rect.Right]);
        }
        return ranges;
    }

    /// <summary>
    /// FromLTRB with equal edges gives width and height 0, so Right equals Left and Bottom equals
    /// Top for a single cell.
    /// </summary>
    public static Rectangle MakeRectangle(int row, int column)
    {
        return Rectangle.FromLTRB(column, row, column, row);
    }
}

[CLSCompliant(false)]
[RecordTypeAttribute2(TBIFFRecord.SheetLayout)]
internal partial class SheetLayoutRecord : BiffRecordRaw, IRecordStorage
{
    public const int RecordSize = 20;

    /// <summary>
    /// The offsets 0, 2, 6, 10, 12 and 16 cover the 20 bytes with no gaps. m_thirdValue sits at 12
    /// even though it is declared after the field at 16.
    /// </summary>
    [FieldLayout(0, 2, true)]
    private short m_recordId;
    [FieldLayout(2, 4, true)]
    private int m_firstValue;
    [FieldLayout(6, 4, true)]
    private int m_secondValue;
    [FieldLayout(10, 2, true)]
    private short m_flag;
    [FieldLayout(16, 4, true)]
    private int m_fourthValue;
    [FieldLayout(12, 4, true)]
    private int m_thirdValue = 20;

    public SheetLayoutRecord()
    {
        // Only this constructor sets the record id from TypeCode; the stream and length
        // constructors leave it to the base or to parsing.
        m_recordId = (short)TypeCode;
    }

    public SheetLayoutRecord(Stream stream, out int offset) : base(stream, out offset)
    {
    }

    public SheetLayoutRecord(int length) : base(length)
    {
    }

    public short RecordId
    {
        get { return m_recordId; }
        set { m_recordId = value; }
    }

    public int FirstValue
    {
        get { return m_firstValue; }
        set { m_firstValue = value; }
    }

    public int SecondValue
    {
        get { return m_secondValue; }
        set { m_secondValue = value; }
    }

    public short Flag
    {
        get { return m_flag; }
        set { m_flag = value; }
    }

    public int ThirdValue
    {
        get { return m_thirdValue; }
        set { m_thirdValue = value; }
    }

    public int FourthValue
    {
        get { return m_fourthValue; }
        set { m_fourthValue = value; }
    }

    public override int MinimumSize
    {
        get { return 20; }
    }

    public override int MaximumSize
    {
        get { return 20; }
    }

    public override int DefaultSize
    {
        get { return 20; }
    }

    public override void ParseStructure(DataProvider provider, int offset, int length, ExcelVersion version)
    {
        // The length and version arguments are ignored; every field is read from its fixed offset.
        m_recordId = provider.ReadInt16(offset);
        m_firstValue = provider.ReadInt32(offset + 2);
        m_secondValue = provider.ReadInt32(offset + 6);
        m_flag = provider.ReadInt16(offset + 10);
        m_thirdValue = provider.ReadInt32(offset + 12);
        m_fourthValue = provider.ReadInt32(offset + 16);
    }

    public override void InfillInternalData(DataProvider provider, int offset, ExcelVersion version)
    {
        provider.WriteInt16(offset, m_recordId);
        provider.WriteInt32(offset + 2, m_firstValue);
        provider.WriteInt32(offset + 6, m_secondValue);
        provider.WriteInt16(offset + 10, m_flag);
        provider.WriteInt32(offset + 12, m_thirdValue);
        provider.WriteInt32(offset + 16, m_fourthValue);
        // Sets the stored length to the fixed 20 bytes after writing.
        m_iLength = 20;
    }

    public override int GetStoreSize(ExcelVersion version)
    {
        return 20;
    }

    int IRecordStorage.GetStoreSize(ExcelVersion version)
    {
        // Forwards to the override, so both interface and class callers get 20.
        return GetStoreSize(version);
    }
}
