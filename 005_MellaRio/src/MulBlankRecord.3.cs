/*
 * Holds a run of adjacent blank cells in one row, keeping one 16-bit XF value per column from
 * FirstColumn through LastColumn. Reading sizes the list from the record length and then requires
 * its count to equal the column span. Writing emits the list followed by the last column. The run
 * can be turned into single Blank cells, split around one column, or have one cell's XF replaced
 * in place, and every one of these indexes the list by column minus FirstColumn.
 */
using System;
using System.Collections.Generic;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[CLSCompliant(false)]
[BiffRecordAttribute(TBIFFRecord.MulBlank)]
internal class MulBlankRecord : BaseRecord, IRecordBlock
{
    /// <summary>
    /// Entry i belongs to column FirstColumn + i, so the list length must equal LastColumn -
    /// FirstColumn + 1.
    /// </summary>
    private List<ushort> xfs;

    private int m_iLastColumn;

    public MulBlankRecord()
    {
    }

    public int FirstColumn
    {
        get { return m_iColumn; }
        set { m_iColumn = value; }
    }

    public List<ushort> XfIndexes
    {
        get { return xfs; }
        set
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            xfs = value;
        }
    }

    public int LastColumn
    {
        get { return m_iLastColumn; }
        set { m_iLastColumn = value; }
    }

    public override int DataSize
    {
        get { return 6; }
    }

    public int SubRecordSize
    {
        get { return 2; }
    }

    public TBIFFRecord RecordType
    {
        get { return TBIFFRecord.Blank; }
    }

    protected override void WriteRecordData(DataProvider provider, int iOffset, ExcelVersion version)
    {
        m_iLength = GetStoreSize(version);
        // Steps back 2 bytes before the first XF entry, the same adjustment ReadRecordData makes,
        // so reading and writing agree on where the list starts.
        iOffset -= 2;

        //write xfs
        int columnCount = xfs.Count;
        for (int i = 0; i < columnCount; i++)
        {
            provider.WriteUInt16(iOffset, xfs[i]);
            iOffset += 2;
        }

        //write Last Column
        provider.WriteUInt16(iOffset, (ushort)m_iLastColumn);
    }

    protected override void ReadRecordData(DataProvider provider, int iOffset, ExcelVersion version)
    {
        iOffset -= 2;

        // An odd length cannot hold whole 16-bit entries, so it is rejected before any parsing.
        if (m_iLength % 2 != 0)
        {
            throw new RecordFormatException("Wrong length of MulBlank record.");
        }

        // Subtracts the 6 fixed bytes, plus 6 more outside 97 to 2003, then halves the rest. For
        // example, a 97 to 2003 length of 12 leaves 6 bytes, which is 3 entries.
        int iReminded = m_iLength - 6;//4 + 2

        if (version != ExcelVersion.Version97to2003)
        {
            iReminded -= 6;
        }

        iReminded /= 2;//ushort
        xfs = new List<ushort>(iReminded);

        int i = 0;

        while (i < iReminded)
        {
            xfs.Add(provider.ReadUInt16(iOffset));
            iOffset += 2;
            i++;
        }

        // The last column takes 16 bits in 97 to 2003 and 32 bits in other versions, matching the
        // extra bytes removed above.
        if (version == ExcelVersion.Version97to2003)
        {
            m_iLastColumn = provider.ReadUInt16(iOffset);
        }
        else
        {
            m_iLastColumn = provider.ReadInt32(iOffset);
        }

        CheckRecord();
    }

    /// <summary>
    /// Requires the column span to match the entry count; for example, columns 2 to 4 need exactly
    /// 3 entries, otherwise RecordFormatException is thrown.
    /// </summary>
    private void CheckRecord()
    {
        if (m_iLastColumn - m_iColumn + 1 != xfs.Count)
        {
            throw new RecordFormatException("Mismatch length of MulBlank record and FIRST/LAST columns.");
        }
    }

    /// <summary>
    /// Builds a new Blank cell for one column using that column's XF. A column outside the run
    /// throws, and the message shows one-based column numbers.
    /// </summary>
    public CellValueRecord GetCell(int iCol)
    {
        if (iCol < m_iColumn || iCol > m_iLastColumn)
            throw new ArgumentOutOfRangeException("iCol", String.Format("Column ({0}) is outside the FirstColumn({1}) - LastColumn({2}).",
                (iCol + 1).ToString(), (m_iColumn + 1).ToString(), (m_iLastColumn + 1).ToString()));

        int index = iCol - m_iColumn;
        ushort xfIndex = xfs[index];

        CellValueRecord result = (CellValueRecord)RecordFactory.GetRecord(TBIFFRecord.Blank);
        result.Row = m_iRow;
        result.Column = iCol;
        result.XfIndex = xfIndex;

        return result;
    }

    /// <summary>
    /// Counts 2 bytes per entry plus 6 fixed bytes, and 6 more outside 97 to 2003, the same amounts
    /// ReadRecordData subtracts.
    /// </summary>
    public override int GetStoreSize2(ExcelVersion version)
    {
        int iSize = xfs.Count * 2 + 6;

        if (version != ExcelVersion.Version97to2003)
        {
            iSize += 6;
        }

        return iSize;
    }

    /// <summary>
    /// Adds iShift in place to the value stored at the end of the record. It steps back 2 bytes for
    /// 97 to 2003 and 4 bytes for the listed later versions, and any other version throws.
    /// </summary>
    public static void OffsetStoredIndex(DataProvider provider, int iRecordOffset, int iRecordLength,
        ExcelVersion version, int iShift)
    {
        int iOffset = iRecordOffset + iRecordLength + 4;
        int iValue;

        switch (version)
        {
            case ExcelVersion.Version97to2003:
                iOffset -= 2;
                iValue = provider.ReadInt16(iOffset) + iShift;
                provider.WriteInt16(iOffset, (short)iValue);
                break;

            case ExcelVersion.Version2007:
            case ExcelVersion.Version2010:
            case ExcelVersion.Version2013:
            case ExcelVersion.Version2016:
                iOffset -= 4;
                iValue = provider.ReadInt32(iOffset) + iShift;
                provider.WriteInt32(iOffset, (short)iValue);
                break;

            default:
                throw new ArgumentOutOfRangeException("version");
        }
    }

    public int GetSizeForVersion(ExcelVersion version)
    {
        int iSize = 10;

        if (version != ExcelVersion.Version97to2003)
        {
            iSize += 4;
        }

        return iSize;
    }

    /// <summary>
    /// Replaces the XF for one column. The cell must be in this row and inside the column span,
    /// otherwise ArgumentOutOfRangeException is thrown.
    /// </summary>
    public void ApplyCellXf(RecordBlock cell)
    {
        int iColumn = cell.Column;
        int iRow = cell.Row;
        ushort xfIndex = cell.XfIndex;

        if (Row != iRow || m_iColumn > iColumn || m_iLastColumn < iColumn)
        {
            throw new ArgumentOutOfRangeException("cell");
        }

        xfs[iColumn - m_iColumn] = xfIndex;
    }

    /// <summary>
    /// Drops column iColumn from the run and returns the parts before and after it. A column
    /// outside the run returns this record itself. A part is null at an edge: splitting columns 2
    /// to 5 at column 2 gives null and a run of 3 to 5.
    /// </summary>
    public RecordBlock[] SplitAt(int iColumn)
    {
        if (iColumn < m_iColumn || iColumn > m_iLastColumn)
        {
            return new RecordBlock[] { this };
        }

        RecordBlock left = CreatePart(m_iColumn, iColumn - 1);
        RecordBlock right = CreatePart(iColumn + 1, m_iLastColumn);

        return new RecordBlock[] { left, right };
    }

    /// <summary>
    /// An empty range yields null, a single column yields a Blank cell, and a longer range yields a
    /// new MulBlank holding the matching slice of XF entries.
    /// </summary>
    private RecordBlock CreatePart(int iFirstColumn, int iLastColumn)
    {
        if (iFirstColumn > iLastColumn)
        {
            return null;
        }

        if (iFirstColumn == iLastColumn)
        {
            return CreateBlankCell(iFirstColumn);
        }

        MulBlankRecord result = (MulBlankRecord)RecordFactory.GetRecord(TBIFFRecord.MulBlank);
        result.m_iColumn = iFirstColumn;
        result.m_iLastColumn = iLastColumn;
        result.m_iRow = m_iRow;

        int iCount = iLastColumn - iFirstColumn + 1;
        List<ushort> list = new List<ushort>(iCount);
        result.xfs = list;

        int iSource = iFirstColumn - m_iColumn;
        for (int i = 0; i < iCount; i++)
        {
            list.Add(xfs[iSource]);
            iSource++;
        }

        return result;
    }

    private RecordBlock CreateBlankCell(int iColumn)
    {
        CellValueRecord cell = (CellValueRecord)RecordFactory.GetRecord(TBIFFRecord.Blank);
        cell.XfIndex = xfs[iColumn - m_iColumn];
        cell.Row = Row;
        cell.Column = iColumn;

        return cell;
    }

    /// <summary>
    /// Produces one Blank record per column in ascending column order, each carrying that column's
    /// XF.
    /// </summary>
    public BiffRecordRaw[] ToRawRecords(bool useMin)
    {
        BiffRecordRaw[] result = new BiffRecordRaw[m_iLastColumn - m_iColumn + 1];
        int iCol = m_iColumn;

        for (int i = 0; iCol <= m_iLastColumn; i++)
        {
            RecordBlock cell = CreateBlankCell(iCol);
            result[i] = (BiffRecordRaw)cell;

            iCol++;
        }

        return result;
    }
}
