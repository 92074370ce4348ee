/*
 * Reads and writes a record listing merged cell areas: a 16-bit count followed by one 8-byte entry
 * per area, holding first row, last row, first column and last column as 16-bit values. Parsing
 * checks the record length against the count before it reads any entry, and writing emits the same
 * layout from the stored array. The ranges are mutable objects with inclusive bounds, and they are
 * shared by reference with callers through SetRanges, GetRanges and CopyRanges.
 */
using System;
using System.Drawing;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Collections;
[RecordTypeAttribute(TBIFFRecord.MergeCells)]
internal partial class MergeCellsRecord : BiffRecordRaw, IRecordStorage
{
    public const int RecordId = 1027;
    const int CountSize = 2;
    const int RangeSize = 8;
    [RecordFieldAttribute(0, CountSize)]
    ushort m_count = 0;
    CellRange2[] m_ranges = null;
    public ushort GetRangeCount() { return m_count; }
    public CellRange2[] GetRanges() { return m_ranges; }
    /// <summary>
    /// Stores the caller's array itself, so later changes to that array or its ranges show up in
    /// the record.
    /// </summary>
    public void SetRanges(CellRange2[] ranges)
    {
        m_ranges = ranges;
        m_count = (ushort)m_ranges.Length;
    }

    public override int GetCountSize() { return CountSize; }
    public MergeCellsRecord() : base() { }
    public MergeCellsRecord(System.IO.Stream stream, out int itemSize) : base(stream, out itemSize) { }
    public MergeCellsRecord(int recordLength) : base(recordLength) { }
    public override void ParseStructure(DataProvider provider, int offset, int length, MellaRio.ExcelVersion version)
    {
        m_count = provider.ReadUInt16(offset);
        offset += CountSize;
        m_ranges = new CellRange2[m_count];
        // The length is checked before any entry is read, so a count that does not fit the record
        // throws instead of reading past it. For example, an 18-byte record holds 2 entries, so a
        // count of 3 throws.
        ValidateLength();
        for (int i = 0; i < m_count; i++)
        {
            m_ranges[i] = new CellRange2(provider.ReadUInt16(offset), provider.ReadUInt16(offset + 2), provider.ReadUInt16(offset + 4), provider.ReadUInt16(offset + 6));
            offset += RangeSize;
        }
    }

    public override void InfillInternalData(DataProvider provider, int offset, MellaRio.ExcelVersion version)
    {
        provider.WriteUInt16(offset, m_count);
        m_iLength = GetStoreSize(version);
        offset += CountSize;
        // Writes m_count entries, casting each coordinate to ushort, so the array must hold at
        // least that many ranges.
        for (int i = 0; i < m_count; i++)
        {
            provider.WriteUInt16(offset, (ushort)m_ranges[i].GetFirstRow());
            provider.WriteUInt16(offset + 2, (ushort)m_ranges[i].GetLastRow());
            provider.WriteUInt16(offset + 4, (ushort)m_ranges[i].GetFirstCol());
            provider.WriteUInt16(offset + 6, (ushort)m_ranges[i].GetLastCol());
            offset += RangeSize;
        }
    }

    void ValidateLength()
    {
        if (m_iLength != m_count * RangeSize + CountSize || (m_iLength - CountSize) % RangeSize != 0)
        {
            throw new RecordFormatException(RecordTableEnumerator.b("", 6));
        }
    }

    /// <summary>
    /// Two count bytes plus eight per range: 3 ranges give 26 bytes.
    /// </summary>
    public override int ComputeStoreSize(MellaRio.ExcelVersion version) { return CountSize + m_ranges.Length * RangeSize; }
    /// <summary>
    /// Copies count range references starting at sourceIndex, without cloning them. The array is
    /// reallocated only when count changes; otherwise the existing array, which may be one a caller
    /// passed to SetRanges, is overwritten in place. For example, 5 input ranges with sourceIndex 3
    /// and count 3 throw, because 3 + 3 &gt; 5.
    /// </summary>
    public void CopyRanges(int sourceIndex, int count, CellRange2[] ranges)
    {
        if (ranges == null) throw new ArgumentNullException(RecordTableEnumerator.b("", 18));
        int sourceLength = ranges.Length;
        if (sourceIndex < 0) throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 18));
        if (count < 0) throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 18));
        if (sourceIndex + count > sourceLength) throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 18));
        if (m_count != count)
        {
            m_ranges = new CellRange2[count];
            m_count = (ushort)count;
        }
        Array.Copy(ranges, sourceIndex, m_ranges, 0, count);
    }

    internal class CellRange2 : ICloneable
    {
        int m_firstRow;
        int m_lastRow;
        int m_firstCol;
        int m_lastCol;
        private CellRange2() { }
        public CellRange2(CellRange2 range) : this(range.GetFirstRow(), range.GetLastRow(), range.GetFirstCol(), range.GetLastCol()) { }
        public CellRange2(int firstRow, int lastRow, int firstCol, int lastCol)
        {
            m_firstRow = firstRow;
            m_lastRow = lastRow;
            m_firstCol = firstCol;
            m_lastCol = lastCol;
        }

        public int GetFirstRow() { return m_firstRow; }
        public int GetLastRow() { return m_lastRow; }
        public void SetLastRow(int value)
        {
            m_lastRow = value;
        }

        public int GetFirstCol() { return m_firstCol; }
        public int GetLastCol() { return m_lastCol; }
        public void SetLastCol(int value)
        {
            m_lastCol = value;
        }

        /// <summary>
        /// Bounds are inclusive: rows 2 to 4 and columns 1 to 3 give 3 × 3 = 9 cells.
        /// </summary>
        public int GetCellCount() { return (m_lastRow - m_firstRow + 1) * (m_lastCol - m_firstCol + 1); }
        public void Offset(int rowDelta, int colDelta)
        {
            m_lastRow += rowDelta;
            m_firstRow += rowDelta;
            m_firstCol += colDelta;
            m_lastCol += colDelta;
        }

        /// <summary>
        /// Right and bottom are the last column and row, so width and height are one less than the
        /// cell counts: columns 1 to 3 give a width of 2.
        /// </summary>
        internal Rectangle ToRectangle() { return Rectangle.FromLTRB(m_firstCol, m_firstRow, m_lastCol, m_lastRow); }
        /// <summary>
        /// All fields are ints, so the shallow copy is independent of the source.
        /// </summary>
        public object Clone() { return MemberwiseClone(); }
        public static bool AreEqual(CellRange2 first, CellRange2 second)
        {
            if (first == null)
            {
                return (second == null);
            }
            else
            {
                if (second != null) return (first.Equals(second));
                return false;
            }
        }

        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            CellRange2 other = obj as CellRange2;
            // A null argument gives false, but a non-null object of another type throws rather
            // than returning false.
            if (other == null) throw new ArgumentException(RecordTableEnumerator.b("", 19));
            return m_lastRow == other.m_lastRow && m_lastCol == other.m_lastCol && m_firstRow == other.m_firstRow && m_firstCol == other.m_firstCol;
        }

        /// <summary>
        /// Equal ranges always share a hash, since the same four values are combined with OR.
        /// </summary>
        public override int GetHashCode() { return m_firstCol.GetHashCode() | m_lastCol.GetHashCode() | m_lastRow.GetHashCode() | m_firstRow.GetHashCode(); }
    }
}
