using System;
using System.Collections.Generic;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

/// <summary>
/// MulBlank record.
/// </summary>
[CLSCompliant(false)]
[RecordType(TBIFFRecord.MulBlank)]
internal class MulBlankRecord : BiffRecordBase, BiffRecord4
{
    /// <summary>
    /// Array of XF indexes
    /// </summary>
    private List<ushort> iBlank;

    /// <summary>
    /// Right column number
    /// </summary>
    private int iLast;

    /// <summary>
    /// Left column number
    /// </summary>
    public int FirstColumn { get { return m_iColumn; } set { m_iColumn = value; } }

    /// <summary>
    /// Array of XF indexes
    /// </summary>
    [CLSCompliant(false)]
    public List<ushort> XfIndexes
    {
        get { return iBlank; }
        set
        {
            if (value == null)
                throw new ArgumentNullException("value");
            iBlank = value;
        }
    }

    /// <summary>
    /// Right column number (for records with RW and COLFIRST)
    /// </summary>
    public int LastRow { get { return iLast; } set { iLast = value; } }

    /// <summary>
    /// Gets size of the fixed part of the record.
    /// </summary>
    public override int FixedDataSize
    {
        get { return 6; }
    }

    /// <summary>
    /// Gets size of one XF entry.
    /// </summary>
    public int SubRecordSize
    {
        get { return 2; }
    }

    /// <summary>
    /// Gets type of the single cell records.
    /// </summary>
    public TBIFFRecord RecordType
    {
        get { return TBIFFRecord.Blank; }
    }

    #region Constructors
    /// <summary>
    /// Creates new instance of MulBlankRecord class.
    /// </summary>
    public MulBlankRecord()
        :base()
    {
    }
    #endregion
    #region Public Members

    /// <summary>
    /// Reads record data.
    /// </summary>
    protected override void ReadBody(DataProvider provider, int offset, ExcelVersion version)
    {
        offset -= 2;
        if (m_iLength % 2 != 0)
            throw new InvalidRecordException("Wrong record length.");

        int count = m_iLength - 6;
        if (version != ExcelVersion.Version97to2003)
            count -= 6;
        count /= 2;

        iBlank = new List<ushort>(count);
        for (int i = 0; i < count; i++)
        {
            iBlank.Add(provider.ReadUInt16(offset));
            offset += 2;
        }

        if (version != ExcelVersion.Version97to2003)
        {
            LastRow = (int)provider.ReadInt32(offset);
        }
        else
        {
            LastRow = (int)provider.ReadUInt16(offset);
        }
        CheckValues();
    }

    /// <summary>
    /// Writes record data.
    /// </summary>
    protected override void WriteBody(DataProvider provider, int offset, ExcelVersion version)
    {
        m_iLength = GetStoreSize(version);
        offset -= 2;
        int count = iBlank.Count;
        for (int i = 0; i < count; i++)
        {
            provider.WriteUInt16(offset, iBlank[i]);
            offset += 2;
        }
        provider.WriteUInt16(offset, (ushort)iLast);
    }

    private void CheckValues()
    {
        if (iLast - m_iColumn + 1 != iBlank.Count)
            throw new InvalidRecordException("Column indexes and XFs count are different");
    }

    /// <summary>
    /// Gets cell at specific column.
    /// </summary>
    /// <param name="column">Column number.</param>
    /// <returns>Returns cell record at specific column.</returns>
    public BlankCellRecord GetCell(int column)
    {
        if (column < m_iColumn || column > iLast)
            throw new ArgumentOutOfRangeException("column", "specified column is outside of possible bounds.");

        int index = column - m_iColumn;

        ushort xf = iBlank[index];

        BlankCellRecord cell = (BlankCellRecord)RecordFactory.GetRecord(TBIFFRecord.Blank);
        cell.Row = m_iRow;
        cell.Column = column;
        cell.XFIndex = xf;
        return cell;
    }

    /// <summary>
    /// Gets size of the record.
    /// </summary>
    [CLSCompliant(false)]
    public override int GetStoreSize2(ExcelVersion version)
    {
        int retValue = iBlank.Count * 2 + 6;
        if (version != ExcelVersion.Version97to2003)
            retValue += 6;
        return retValue;
    }

    /// <summary>
    /// Adds XF start index to XF field of the record.
    /// </summary>
    /// <param name="data">DataProvider to use.</param>
    /// <param name="offset">Offset of the record.</param>
    /// <param name="iFieldOffset">Offset of the field inside the record.</param>
    /// <param name="version">Excel version.</param>
    /// <param name="iXfStart">Value to add.</param>
    public static void AddToField(DataProvider data, int offset, int iFieldOffset, ExcelVersion version, int iXfStart)
    {
        int offset1 = offset + iFieldOffset + 4;

        switch (version)
        {
            case ExcelVersion.Version97to2003:
                offset1 -= 2;
                data.WriteInt16(offset1, (Int16)(data.ReadInt16(offset1) + iXfStart));
                break;
            case ExcelVersion.Version2007:
            case ExcelVersion.Version2010:
            case ExcelVersion.Version2013:
            case ExcelVersion.Version2016:
                offset1 -= 4;
                data.WriteInt32(offset1, (Int16)(data.ReadInt32(offset1) + iXfStart));
                break;
            default:
                throw new ArgumentOutOfRangeException("version");
        }
    }

    /// <summary>
    /// Gets size of single cell record.
    /// </summary>
    /// <param name="version">Excel version.</param>
    public int StoreSizeFor(ExcelVersion version)
    {
        int retValue = 10;
        if (version != ExcelVersion.Version97to2003)
            retValue += 4;
        return retValue;
    }

    /// <summary>
    /// Sets XF index of the cell, described by specified record.
    /// </summary>
    /// <param name="record">Cell record.</param>
    public void SetEntry(BiffRecord2 record)
    {
        int column = record.Column;
        int row = record.Row;
        ushort xf = record.XFIndex;

        if (Row != row || m_iColumn > column || iLast < column)
            throw new ArgumentOutOfRangeException("record");

        iBlank[column - m_iColumn] = xf;
    }

    /// <summary>
    /// Splits record at specified column.
    /// </summary>
    /// <param name="column">Column to remove.</param>
    /// <returns>Records left after split.</returns>
    public BiffRecord2[] SplitAt(int column)
    {
        if (column < m_iColumn || column > iLast)
            return new BiffRecord2[] { this };

        BiffRecord2 first = CreateRange(m_iColumn, column - 1);
        BiffRecord2 second = CreateRange(column + 1, iLast);
        return new BiffRecord2[] { first, second };
    }

    private BiffRecord2 CreateRange(int firstColumn, int lastColumn)
    {
        if (firstColumn > lastColumn)
            return null;

        if (firstColumn == lastColumn)
            return CreateBlank(firstColumn);

        MulBlankRecord record = (MulBlankRecord)RecordFactory.GetRecord(TBIFFRecord.MulBlank);
        record.m_iColumn = firstColumn;
        record.iLast = lastColumn;
        record.m_iRow = m_iRow;

        int count = lastColumn - firstColumn + 1;
        List<ushort> xfs = new List<ushort>(count);
        record.iBlank = xfs;

        for (int i = 0, index = firstColumn - m_iColumn; i < count; i++, index++)
        {
            xfs.Add(iBlank[index]);
        }
        return record;
    }

    private BiffRecord2 CreateBlank(int column)
    {
        BlankCellRecord cell = (BlankCellRecord)RecordFactory.GetRecord(TBIFFRecord.Blank);
        cell.XFIndex = iBlank[column - m_iColumn];
        cell.Row = Row;
        cell.Column = column;
        return cell;
    }

    /// <summary>
    /// Converts record into single cell records.
    /// </summary>
    public BiffRecordRaw[] ToRawRecords(bool bFlag)
    {
        BiffRecordRaw[] result = new BiffRecordRaw[iLast - m_iColumn + 1];
        for (int column = m_iColumn, i = 0; column <= iLast; column++, i++)
        {
            result[i] = (BiffRecordRaw)CreateBlank(column);
        }
        return result;
    }
    #endregion
}
