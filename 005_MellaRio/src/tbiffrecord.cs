/*
 * Reads and writes the payloads of three fixed-layout binary spreadsheet records: a list of merged
 * cell ranges, a single group count, and a chart series descriptor. For each record,
 * ParseStructure reads little 16-bit fields from a DataProvider at a given offset into private
 * fields. InfillInternalData writes the same fields back in the same order and sets m_iLength.
 * Merged ranges are held as CellRange2 objects, which also support shifting, comparing and
 * conversion to a Rectangle.
 */
using System;
using System.Drawing;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Collections;

[RecordType(TBIFFRecord.MergeCells)]
internal partial class MergeCellsRecord : BiffRecordRaw, IRecordStorage
{
    public const int MaxRangeCount = 1027;

    /// <summary>
    /// A payload is a 2-byte count followed by 8 bytes per range, so 3 ranges take 2 + 3 * 8 = 26
    /// bytes.
    /// </summary>
    private const int MinimumSize = 2;
    private const int RangeSize = 8;

    #region Variables
    /// <summary>
    /// Count stored at payload offset 0; SetRanges and CopyRanges keep it equal to the length of
    /// m_areas.
    /// </summary>
    [FieldLayout(0, 2)]
    private ushort m_cmounts;

    private CellRange2[] m_areas;

    #endregion Variables

    #region Properties
    public ushort RangeCount
    {
        get
        {
            return m_cmounts;
        }
    }

    public CellRange2[] Ranges
    {
        get
        {
            return m_areas;
        }
    }

    /// <summary>
    /// Stores the caller's array itself, so later edits to it show through Ranges. The length is
    /// cast to 16 bits, so 65536 ranges would be stored as a count of 0.
    /// </summary>
    public void SetRanges(CellRange2[] value)
    {
        m_areas = value;
        m_cmounts = (ushort)(m_areas.Length);
    }

    public override int FixedDataSize
    {
        get
        {
            return MinimumSize;
        }
    }

    #endregion Properties

    #region Constructors
    public MergeCellsRecord()
    {
    }

    public MergeCellsRecord(Stream iStream, out int i_streamPos)
        : base(iStream, out i_streamPos)
    {
    }

    public MergeCellsRecord(int length)
        : base(length)
    {
    }
    #endregion Constructors

    #region Methods
    /// <summary>
    /// The count is read first, the total length is checked against it, and only then are the
    /// ranges read, four 16-bit values each in the order first row, last row, first column, last
    /// column.
    /// </summary>
    public override void ParseStructure(DataProvider iStorage, int i_offset, int i_recordLength, ExcelVersion i_version)
    {
        m_cmounts = iStorage.ReadUInt16(i_offset);
        i_offset += 2;
        m_areas = new CellRange2[m_cmounts];
        // Runs before the loop so that a payload whose length disagrees with the count throws
        // before any range is read past its end.
        CheckLength();

        for (int iCounter = 0; iCounter < m_cmounts; iCounter++)
        {
            m_areas[iCounter] = new CellRange2(
                iStorage.ReadUInt16(i_offset),
                iStorage.ReadUInt16(i_offset + 2),
                iStorage.ReadUInt16(i_offset + 4),
                iStorage.ReadUInt16(i_offset + 6));
            i_offset += RangeSize;
        }
    }

    /// <summary>
    /// Writes the same layout ParseStructure reads; each bound is cast to 16 bits, so a row above
    /// 65535 keeps only its low bits.
    /// </summary>
    public override void InfillInternalData(DataProvider iStorage, int i_offset, ExcelVersion i_version)
    {
        iStorage.WriteUInt16(i_offset, m_cmounts);
        m_iLength = GetStoreSize(i_version);
        i_offset += 2;

        for (int iCounter = 0; iCounter < m_cmounts; iCounter++)
        {
            iStorage.WriteUInt16(i_offset, (ushort)(m_areas[iCounter].FirstRow));
            iStorage.WriteUInt16(i_offset + 2, (ushort)(m_areas[iCounter].LastRow));
            iStorage.WriteUInt16(i_offset + 4, (ushort)(m_areas[iCounter].FirstColumn));
            iStorage.WriteUInt16(i_offset + 6, (ushort)(m_areas[iCounter].LastColumn));
            i_offset += RangeSize;
        }
    }

    /// <summary>
    /// The record length must be exactly 2 plus 8 per range: a count of 2 needs 18 bytes, and 17 or
    /// 20 throws RecordException.
    /// </summary>
    private void CheckLength()
    {
        int iParserState = 11;

        if (m_iLength != 2 + m_cmounts * RangeSize || (m_iLength - 2) % RangeSize != 0)
        {
            throw new RecordException(RecordTableEnumerator.b(
                "00EC326B445701DA322E50A333235C2D2026CF420D72F632306675BD6632F32B0CDCED386D5B8FCA48335EA033BD4D5C", iParserState));
        }
    }

    /// <summary>
    /// Sized from the array length rather than the stored count, so both must agree for the written
    /// payload to match.
    /// </summary>
    public override int GetStoreSize6(ExcelVersion i_version)
    {
        return 2 + (m_areas.Length * RangeSize);
    }

    /// <summary>
    /// Copies count ranges from source starting at startIndex. With a source of 5, startIndex 3 and
    /// count 2 pass, while count 3 throws. The references are copied, not the ranges themselves.
    /// </summary>
    public void CopyRanges(int startIndex, int count, CellRange2[] source)
    {
        int iStringIndex = 16;

        if (source == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", iStringIndex));
        }

        int iLength = source.Length;

        if (startIndex < 0)
        {
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", iStringIndex));
        }

        if (count < 0 || startIndex + count > iLength)
        {
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", iStringIndex));
        }

        // An array of the same size is reused and overwritten in place, so a caller holding the
        // old Ranges array sees the new entries.
        if (m_cmounts != count)
        {
            m_areas = new CellRange2[count];
            m_cmounts = (ushort)count;
        }

        Array.Copy(source, startIndex, m_areas, 0, count);
    }
    #endregion Methods

    /// <summary>
    /// Rectangular cell block with inclusive bounds; the first row and first column change only
    /// through Shift.
    /// </summary>
    internal class CellRange2 : ICloneable
    {
        private int m_firstRow;
        private int m_lastRow;
        private int m_firstColumn;
        private int m_lastColumn;

        private CellRange2()
        {
        }

        public CellRange2(CellRange2 range)
            : this(range.FirstRow, range.LastRow, range.FirstColumn, range.LastColumn)
        {
        }

        public CellRange2(int firstRow, int lastRow, int firstColumn, int lastColumn)
        {
            m_firstRow = firstRow;
            m_lastRow = lastRow;
            m_firstColumn = firstColumn;
            m_lastColumn = lastColumn;
        }

        public int FirstRow
        {
            get
            {
                return m_firstRow;
            }
        }

        public int LastRow
        {
            get
            {
                return m_lastRow;
            }
            set
            {
                m_lastRow = value;
            }
        }

        public int FirstColumn
        {
            get
            {
                return m_firstColumn;
            }
        }

        public int LastColumn
        {
            get
            {
                return m_lastColumn;
            }
            set
            {
                m_lastColumn = value;
            }
        }

        /// <summary>
        /// Bounds are inclusive: rows 2 to 4 and column 1 alone give (4 - 2 + 1) * (1 - 1 + 1) = 3
        /// cells.
        /// </summary>
        public int Area
        {
            get
            {
                return (m_lastRow - m_firstRow + 1) * (m_lastColumn - m_firstColumn + 1);
            }
        }

        /// <summary>
        /// Moves both ends of each axis by the same offset, so the block keeps its size.
        /// </summary>
        public void Shift(int rowOffset, int columnOffset)
        {
            m_lastRow += rowOffset;
            m_firstRow += rowOffset;
            m_firstColumn += columnOffset;
            m_lastColumn += columnOffset;
        }

        /// <summary>
        /// Columns map to X and rows to Y. Rectangle.FromLTRB makes the width last minus first, one
        /// less than the cell count.
        /// </summary>
        internal Rectangle ToRectangle()
        {
            return Rectangle.FromLTRB(m_firstColumn, m_firstRow, m_lastColumn, m_lastRow);
        }

        /// <summary>
        /// A shallow copy is a full copy here, since every field is an int.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }

        /// <summary>
        /// Two nulls count as equal, and one null against a range as unequal; otherwise Equals
        /// decides.
        /// </summary>
        public static bool IsEqual(CellRange2 left, CellRange2 right)
        {
            if (left == null && right == null)
            {
                return true;
            }

            if (left == null || right == null)
            {
                return false;
            }

            return left.Equals(right);
        }

        /// <summary>
        /// A null argument gives false, but a non-null object of another type throws
        /// ArgumentException instead of returning false.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            CellRange2 range = obj as CellRange2;

            if (range == null)
            {
                throw new ArgumentException(RecordTableEnumerator.b("", 2));
            }

            if (m_firstColumn != range.m_firstColumn)
            {
                return false;
            }

            if (m_lastColumn != range.m_lastColumn)
            {
                return false;
            }

            if (m_firstRow != range.m_firstRow)
            {
                return false;
            }

            return m_lastRow == range.m_lastRow;
        }

        /// <summary>
        /// Equal ranges always hash alike because int hashes are the values themselves; (first row
        /// 1, last row 2, first column 3, last column 4) gives 3 | 4 | 2 | 1 = 7.
        /// </summary>
        public override int GetHashCode()
        {
            return m_firstColumn.GetHashCode() | m_lastColumn.GetHashCode() | m_lastRow.GetHashCode() | m_firstRow.GetHashCode();
        }
    }
}

/// <summary>
/// Holds a single 16-bit group count; its payload is always 2 bytes whether read, written or sized.
/// </summary>
[CLSCompliant(false)]
[RecordType(TBIFFRecord.FnGroupCount)]
internal class FnGroupCountRecord : BiffRecordRaw, IRecordStorage
{
    #region Consts
    const int DefaultDataSize = 2;
    #endregion Consts

    #region Variables
    /// <summary>
    /// A new instance carries 14 until parsing or the setter replaces it.
    /// </summary>
    [FieldLayout(0, 2)]
    ushort m_cmounts = 14;
    #endregion Variables

    #region Properties
    public ushort GroupCount
    {
        get
        {
            return m_cmounts;
        }
        set
        {
            m_cmounts = value;
        }
    }

    public override int RecordSize
    {
        get
        {
            return DefaultDataSize;
        }
    }

    public override int DataLength
    {
        get
        {
            return DefaultDataSize;
        }
    }
    #endregion Properties

    #region Constructors
    public FnGroupCountRecord()
    {
    }

    public FnGroupCountRecord(Stream iStream, out int iStreamPos)
        : base(iStream, out iStreamPos)
    {
    }

    public FnGroupCountRecord(int length)
        : base(length)
    {
    }
    #endregion Constructors

    #region Methods
    /// <summary>
    /// Reads only the first two bytes; the passed record length is not checked.
    /// </summary>
    public override void ParseStructure(DataProvider iStorage, int i_offset, int i_recordLength, ExcelVersion i_version)
    {
        m_cmounts = iStorage.ReadUInt16(i_offset);
    }

    public override void InfillInternalData(DataProvider iStorage, int i_offset, ExcelVersion i_version)
    {
        iStorage.WriteUInt16(i_offset, m_cmounts);
        m_iLength = DefaultDataSize;
    }

    public override int GetStoreSize(ExcelVersion i_version)
    {
        return DefaultDataSize;
    }
    #endregion Methods
}

[RecordType(TBIFFRecord.ChartSeries)]
internal partial class ChartSeriesRecord : BiffRecordRaw, IRecordStorage
{
    #region Enums
    /// <summary>
    /// Stored as 16-bit values in the type fields. The casts in the properties do no checking, so a
    /// number outside this list round-trips unchanged.
    /// </summary>
    public enum SeriesKind : int
    {
        Unknown = 0,
        Category = 1,
        Sequence = 2,
        Text = 3
    }
    #endregion Enums

    #region Consts
    /// <summary>
    /// Six 2-byte fields make the fixed 12-byte payload.
    /// </summary>
    public const int recordLength = 12;
    #endregion Consts

    #region Variables
    [FieldLayout(0, 2)]
    ushort m_iCategoriesDataType;
    [FieldLayout(2, 2)]
    ushort m_iValuesDataType;
    [FieldLayout(4, 2)]
    ushort m_iCategoriesDataCount;
    [FieldLayout(6, 2)]
    ushort m_iValuesDataCount;
    [FieldLayout(8, 2)]
    ushort m_iBubbleSizesDataType;
    [FieldLayout(10, 2)]
    ushort m_iBubbleSizeDataCount;
    #endregion Variables

    #region Properties
    public SeriesKind CategoryKind
    {
        get
        {
            return (SeriesKind)m_iCategoriesDataType;
        }
        set
        {
            m_iCategoriesDataType = (ushort)value;
        }
    }

    public SeriesKind ValueKind
    {
        get
        {
            return (SeriesKind)m_iValuesDataType;
        }
        set
        {
            m_iValuesDataType = (ushort)value;
        }
    }

    public ushort CategoryCount
    {
        get
        {
            return m_iCategoriesDataCount;
        }
        set
        {
            m_iCategoriesDataCount = value;
        }
    }

    public ushort ValueCount
    {
        get
        {
            return m_iValuesDataCount;
        }
        set
        {
            m_iValuesDataCount = value;
        }
    }

    public SeriesKind BubbleKind
    {
        get
        {
            return (SeriesKind)m_iBubbleSizesDataType;
        }
        set
        {
            m_iBubbleSizesDataType = (ushort)value;
        }
    }

    /// <summary>
    /// Reads and writes the field at payload offset 10, the same one ParseStructure fills last.
    /// </summary>
    public ushort Flags
    {
        get
        {
            return m_iBubbleSizeDataCount;
        }
        set
        {
            m_iBubbleSizeDataCount = value;
        }
    }

    public override int GetDataSize
    {
        get
        {
            return recordLength;
        }
    }

    public override int GetRecordSize
    {
        get
        {
            return recordLength;
        }
    }
    #endregion Properties

    #region Constructors
    public ChartSeriesRecord()
    {
    }
    public ChartSeriesRecord(Stream iStream, out int iStreamPos)
        : base(iStream, out iStreamPos)
    {
    }
    public ChartSeriesRecord(int length)
        : base(length)
    {
    }
    #endregion Constructors

    #region Methods
    /// <summary>
    /// Reads the six fields one after another at offsets 0 to 10, matching their FieldLayout
    /// attributes; the record length is not checked against 12.
    /// </summary>
    public override void ParseStructure(DataProvider iStorage, int i_offset, int i_recordLength, ExcelVersion i_version)
    {
        this.m_iCategoriesDataType = iStorage.ReadUInt16(i_offset);
        i_offset += 2;

        this.m_iValuesDataType = iStorage.ReadUInt16(i_offset);
        i_offset += 2;

        this.m_iCategoriesDataCount = iStorage.ReadUInt16(i_offset);
        i_offset += 2;

        this.m_iValuesDataCount = iStorage.ReadUInt16(i_offset);
        i_offset += 2;

        this.m_iBubbleSizesDataType = iStorage.ReadUInt16(i_offset);
        i_offset += 2;

        this.m_iBubbleSizeDataCount = iStorage.ReadUInt16(i_offset);
    }

    /// <summary>
    /// The length is set before the writes, which then follow the read order exactly so a parsed
    /// record writes back the same bytes.
    /// </summary>
    public override void InfillInternalData(DataProvider iStorage, int i_offset, ExcelVersion i_version)
    {
        m_iLength = GetStoreSize(i_version);
        iStorage.WriteUInt16(i_offset, this.m_iCategoriesDataType);
        i_offset += 2;
        iStorage.WriteUInt16(i_offset, this.m_iValuesDataType);
        i_offset += 2;
        iStorage.WriteUInt16(i_offset, this.m_iCategoriesDataCount);
        i_offset += 2;
        iStorage.WriteUInt16(i_offset, this.m_iValuesDataCount);
        i_offset += 2;
        iStorage.WriteUInt16(i_offset, this.m_iBubbleSizesDataType);
        i_offset += 2;
        iStorage.WriteUInt16(i_offset, this.m_iBubbleSizeDataCount);
    }

    public override int GetStoreSize4(ExcelVersion i_version)
    {
        return recordLength;
    }
    #endregion Methods
}
