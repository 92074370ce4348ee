using System;
using System.Collections.Generic;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

/// <summary>
/// BIFF MulRK record: several RK values for adjacent columns
/// </summary>
[RecordType(TBIFFRecord.MulRK)]
[CLSCompliant(false)]
internal partial class MulRkRecord : BiffRecordBase, IBiffRecord
{
    /// <summary>
    /// One RK item of the record
    /// </summary>
    [CLSCompliant(false)]
    internal class MulRkEntry
    {
        private MulRkEntry()
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="usXfIndex">xf index</param>
        /// <param name="nData">real data</param>
        public MulRkEntry(UInt16 usXfIndex, Int32 nData)
        {
            m_usXfIndex = usXfIndex;
            m_nData = nData;
        }

        /// <summary>
        /// Index stored in the first two bytes of the item
        /// </summary>
        public UInt16 ColumnIndex
        {
            get { return m_usXfIndex; }
            set { m_usXfIndex = value; }
        }

        /// <summary>
        /// Real data
        /// </summary>
        public Int32 RkValue
        {
            get { return m_nData; }
            set { m_nData = value; }
        }

        /// <summary>
        /// Gets the double value
        /// </summary>
        public double NumericValue
        {
            get
            {
                double value;

                Boolean bInteger = ((m_nData & 0x2) == 0x2);
                Boolean bDiv100 = ((m_nData & 0x1) == 0x1);
                Int64 nVal = m_nData >> 2;

                if (bInteger)
                {
                    value = nVal;
                }
                else
                {
                    value = DoubleBitConverter.BitsToDouble(nVal << 34);
                }

                if (bDiv100)
                {
                    value = value / 100.0;
                }
                return value;
            }
        }

        # region Fields

        UInt16 m_usXfIndex;
        Int32 m_nData;

        # endregion

    }

    #region Constants

    public const Int32 EntrySize = 6;
    
    public const Int32 RecordSize = 6;

    #endregion //Constants

    #region Constructors

    public MulRkRecord()
    {
    }

    #endregion

    #region Properties

    /// <summary>
    /// Index of the first column
    /// </summary>
    public int FirstColumn
    {
        get { return jcg; }
        set { jcg = value; }
    }

    /// <summary>
    /// Index of last column
    /// </summary>
    public int LastColumn
    {
        get { return m_iLastColumn; }
        set { m_iLastColumn = value; }
    }

    /// <summary>
    /// Collection of <see cref="MulRkEntry">MulRkEntry</see>
    /// </summary>
    public List<MulRkEntry> ItemList
    {
        get { return m_arrItems; }
        set { m_arrItems = value; }
    }

    public override int DataSize
    {
        get { return 6; }
    }

    public int MinimumRecordSize
    {
        get { return 6; }
    }

    public TBIFFRecord SubRecordType
    {
        get { return TBIFFRecord.RK; }
    }

    #endregion

    #region BiffRecordRaw Members

    protected override void ParseStructure(DataProvider A_0, int offset, ExcelVersion version)
    {
        offset -= 2;
        int itemCount = Length - 6;
        if (version != ExcelVersion.Version97to2003)
        {
            itemCount -= 6;
        }
        itemCount /= 6;
        m_arrItems = new List<MulRkEntry>(itemCount);

        if (Length % 6 != 0)
        {
            throw new RecordFormatException();
        }

        int iPos = offset;
        for (int i = 0; i < itemCount; i++)
        {
            MulRkEntry item = new MulRkEntry(A_0.ReadUInt16(iPos), A_0.ReadInt32(iPos + 2));
            m_arrItems.Add(item);
            iPos += 6;
        }

        if (version != ExcelVersion.Version97to2003)
        {
            m_iLastColumn = A_0.ReadInt32(iPos);
        }
        else
        {
            m_iLastColumn = A_0.ReadUInt16(iPos);
        }

        if ((long)m_iLastColumn - jcg + 1 != itemCount)
        {
            throw new RecordFormatException();
        }
    }

    protected override void WriteContent(DataProvider A_0, int A_1, ExcelVersion version)
    {
        m_iLength = GetStoreSize(version);
        A_1 -= 2;

        int count = m_arrItems.Count;
        for (int i = 0; i < count; i++)
        {
            MulRkEntry item = m_arrItems[i];
            A_0.WriteUInt16(A_1, item.ColumnIndex);
            A_0.WriteInt32(A_1 + 2, item.RkValue);
            A_1 += 6;
        }

        if (version != ExcelVersion.Version97to2003)
        {
            A_0.WriteInt32(A_1, m_iLastColumn);
        }
        else
        {
            A_0.WriteUInt16(A_1, (ushort)m_iLastColumn);
        }
    }

    /// <summary>
    /// Computes the size of the record data for the given file version.
    /// </summary>
    /// <param name="version">Excel file version - affects Worksheet Cell Record</param>
    /// <returns>size of the record data in bytes</returns>
    public override int CalculateStoreSize(ExcelVersion version)
    {
        int num = m_arrItems.Count * 6 + 6;
        if (version != ExcelVersion.Version97to2003)
        {
            num += 6;
        }
        return num;
    }

    public int GetStoreSizeLegacy(ExcelVersion version)
    {
        int num = 14;
        if (version != ExcelVersion.Version97to2003)
        {
            num += 4;
        }
        return num;
    }

    #endregion

    #region Non-Static Functions

    public void Merge(CellRecord10 record)
    {
        if (record.TypeCode == TypeCode)
        {
            MergeMulRk((MulRkRecord)record);
            return;
        }
        MergeCell(record);
    }

    private MulRkEntry CreateEntry(RkValueRecord rkRecord)
    {
        if (rkRecord == null)
        {
            throw new ArgumentNullException("rkRecord");
        }
        return new MulRkEntry(rkRecord.__ne7f6c011776e8db7cd330b54(), rkRecord.GetRawValue());
    }

    /// <summary>
    /// Splits the record at the given column, leaving that column out
    /// </summary>
    /// <param name="column">column index</param>
    /// <returns>records for the columns before and after the given column</returns>
    public CellRecord10[] SplitAtColumn(int column)
    {
        if (column >= jcg && column <= m_iLastColumn)
        {
            CellRecord10 before = CreateRange(jcg, column - 1);
            CellRecord10 after = CreateRange(column + 1, m_iLastColumn);
            return new CellRecord10[] { before, after };
        }
        return new CellRecord10[] { this };
    }

    private CellRecord10 CreateRange(int firstColumn, int lastColumn)
    {
        if (firstColumn > lastColumn)
        {
            return null;
        }
        if (firstColumn == lastColumn)
        {
            return CreateCellRecord(firstColumn);
        }

        MulRkRecord record = (MulRkRecord)BiffRecordFactory.CreateRecord(TBIFFRecord.MulRK);
        record.jcg = firstColumn;
        record.m_iLastColumn = lastColumn;
        record.jcf = jcf;
        int count = lastColumn - firstColumn + 1;
        List<MulRkEntry> items = new List<MulRkEntry>(count);
        record.m_arrItems = items;
        for (int i = 0, j = firstColumn - jcg; i < count; i++, j++)
        {
            items.Add(m_arrItems[j]);
        }
        return record;
    }

    /// <summary>
    /// Gets one record for each column
    /// </summary>
    /// <param name="option">not used</param>
    /// <returns>records of the single cells</returns>
    public BiffRecordRaw[] GetRecords(bool option)
    {
        BiffRecordRaw[] records = new BiffRecordRaw[m_iLastColumn - jcg + 1];
        for (int i = jcg, j = 0; i <= m_iLastColumn; i++, j++)
        {
            CellRecord10 cell = CreateCellRecord(i);
            records[j] = (BiffRecordRaw)cell;
        }
        return records;
    }

    #endregion

    #region Fields

    /// <summary>
    /// Index to column of the last item. 
    /// </summary>
    int m_iLastColumn;

    /// <summary>
    /// Collection of <see cref="MulRkEntry">MulRkEntry</see>
    /// </summary>
    List<MulRkEntry> m_arrItems;

    #endregion //Fields
}
