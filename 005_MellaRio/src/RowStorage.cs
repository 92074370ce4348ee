/*
 * RowStorage keeps one row's cell records as packed bytes in a DataProvider, with the used column
 * range in m_firstIndex/m_lastIndex and the used byte length in m_currentRecordCount. Reads and
 * writes find a record by column through FindRecordOffset, then either parse it in place with
 * RecordFactory or a RecordExtractor, or patch, insert or remove bytes in the buffer. While the
 * HasMultiRkBlank option is set, ReadRecord, ReadRecordFrom and WriteRecord call FlushBlock first,
 * so they see the buffer after the pending block has been flushed. All option bits, including the
 * disposed flag, share one StorageOptions field. Clone, Slice and CloneWithDictionaries copy raw
 * record bytes into a new provider, optionally on a given heap handle.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class RowStorage : IDisposable, IRecordStorage, IBlockWriter
{
    #region Constants

    private const int DEF_CAPACITY = 128;
    /// <summary>
    /// Stride passed when patching a MulRK record in WriteCell: each column entry there is a 2-byte
    /// XF index plus a 4-byte RK value.
    /// </summary>
    private const int SIZE_OF_INDEXED_RECORD = 6;
    /// <summary>
    /// Stride passed when patching a MulBlank record, whose column entries are 2-byte XF indexes
    /// only.
    /// </summary>
    private const int SIZE_OF_FATT = 2;
    private static readonly short[] FORBIDDEN_RECORD_IDS;
    private static readonly TBIFFRecord[] RECORD_TYPES;

    #endregion
    #region Fields

    /// <summary>
    /// -1 in both range fields means the row has no used columns; ReadRecord and RemoveRange test
    /// m_firstIndex &lt; 0 for this.
    /// </summary>
    private int m_firstIndex = -1;
    private int m_lastIndex = -1;
    /// <summary>
    /// Used as a byte count of the packed records: it bounds byte offsets in GetRecordAt and is the
    /// length given to CopyTo and MoveMemory.
    /// </summary>
    private int m_currentRecordCount;

    private DataProvider m_data;
    private StorageOptions m_options;

    /// <summary>
    /// Both row markers are set back to -1 on storages produced by Slice and CloneWithDictionaries.
    /// </summary>
    private int LastDefinedRow = -1;
    private int LastCheckRow = -1;
    private ExcelVersion m_version = ExcelVersion.Version97to2003;

    private XlsWorkbook m_book;
    private IInternalWorksheet m_sheet;
    private int m_currenquasaVoorRow;
    private string[] m_currentRefStrings = new string[] { "", "", "", "", "", "" };
    private bool m_isDirty;

    private ushort m_defaultHeight;
    private RecordType520.OptionFlags m_options2 = RecordType520.OptionFlags.ShowOutlineGroups;
    private ushort m_defaultStyle;
    #endregion

    #region RowStorage members
    /// <summary>
    /// The firstIndex argument is not stored, so a new storage starts with the empty range -1..-1
    /// and no data provider.
    /// </summary>
    public RowStorage(int firstIndex, int defaultHeight, int defaultStyle)
    {
        m_defaultHeight = (ushort)defaultHeight;
        ParseDefaults((ushort)defaultStyle);
    }

    #endregion

    #region Dispose

    /// <summary>
    /// Disposes internal data holder.
    /// </summary>
    public void Dispose()
    {
        if (Disposed)
            return;

        // m_data is null when nothing was ever allocated; the range fields are then left as they
        // are.
        if (m_data != null)
        {
            m_data.Dispose();

            m_data = null;

            m_firstIndex = -1;
            m_lastIndex = -1;
            // After disposal the byte count is -1, whereas Reset sets it to 0.
            m_currentRecordCount = -1;
        }

        Disposed = true;
        // The finalizer calls Dispose too, so suppressing finalization here keeps the provider
        // from being disposed a second time.
        System.GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Finalizer. Calls <see cref="Dispose"/>.
    /// </summary>
    ~RowStorage()
    {
        Dispose();
    }

    #endregion

    #region Properties

    /// <summary>
    /// Returns first used index
    /// </summary>
    public int GetFirstRow()
    {
        return m_firstIndex;
    }

    public void SetFirstRow(int value)
    {
        m_firstIndex = value;
    }

    /// <summary>
    /// Returns last used index
    /// </summary>
    public int GetLastRow()
    {
        return m_lastIndex;
    }

    public void SetLastRow(int value)
    {
        m_lastIndex = value;
    }

    /// <summary>
    /// Returns length of used data.
    /// </summary>
    public int GetDataLength()
    {
        return m_currentRecordCount;
    }

    /// <summary>
    /// Returns total amount of memory used by storage records.
    /// </summary>
    public int GetCapacity()
    {
        // Reports the provider's allocated size, not the used length; 0 when no buffer exists.
        return m_data == null ? 0 : m_data.Capacity;
    }

    public bool GetHasRkBlank()
    {
        return ((m_options & StorageOptions.HasRKBlank) != 0);
    }

    public void SetHasRkBlank(bool value)
    {
        if (value)
            m_options |= StorageOptions.HasRKBlank;
        else
            m_options &= ~StorageOptions.HasRKBlank;
    }

    public bool GetHasMultiRkBlank()
    {
        return ((m_options & StorageOptions.HasMultiRKBlank) != 0);
    }

    public void SetHasMultiRkBlank(bool value)
    {
        if (value)
            m_options |= StorageOptions.HasMultiRKBlank;
        else
            m_options &= ~StorageOptions.HasMultiRKBlank;
    }

    /// <summary>
    /// The disposed state is a bit in m_options, so anything that copies m_options copies this bit
    /// along with it.
    /// </summary>
    private bool Disposed
    {
        get { return ((m_options & StorageOptions.Disposed) != 0); }
        set
        {
            if (value)
                m_options |= StorageOptions.Disposed;
            else
                m_options &= ~StorageOptions.Disposed;
        }
    }

    #endregion

    #region Internal

    public DataProvider GetDataProvider()
    {
        return this.m_data;
    }

    /// <summary>
    /// BIFF8 headers are 4 bytes (2-byte code, 2-byte length); every other version reports 8.
    /// </summary>
    public int GetRecordHeaderSize()
    {
        if (m_version != ExcelVersion.Version97to2003)
            return 8;

        return 4;
    }

    public ExcelVersion GetVersion()
    {
        return m_version;
    }

    internal bool GetIsDirty()
    {
        return m_isDirty;
    }

    internal void SetIsDirty(bool value)
    {
        m_isDirty = value;
    }

    #endregion

    #region Records

    public IEnumerator GetRowEnumerator(RecordExtractor recordExtractor)
    {
        if (recordExtractor == null)
            throw new ArgumentNullException("recordExtractor");

        return new RowStorageEnumerator(this, recordExtractor);
    }

    /// <summary>
    /// An existing record keeps its type and only its XF index is rewritten; a column with no
    /// record gets a new Blank record inserted through WriteRecord.
    /// </summary>
    public void WriteCell(int iRow, int col, int xfIndex, int maxWidth)
    {
        bool bExists;
        int iPos = FindRecordOffset(col, out bExists);

        if (bExists)
        {
            TBIFFRecord t1 = (TBIFFRecord)m_data.ReadInt16(iPos);

            // Multi-column records hold one entry per column, so the XF index is written into the
            // entry for col using the stride that matches the record type.
            if (t1 == TBIFFRecord.MulRK)
            {
                WriteStridedValue(iPos, (ushort)xfIndex, col, SIZE_OF_INDEXED_RECORD);
            }
            else if (t1 == TBIFFRecord.MulBlank)
            {
                WriteStridedValue(iPos, (ushort)xfIndex, col, SIZE_OF_FATT);
            }
            else
            {
                WriteFlags(iPos, (ushort)xfIndex);
            }
        }
        else
        {
            BiffRecord2 record = UtilityMethods.CreateCellRecord(iRow, col, TBIFFRecord.Blank);
            record.SetXFIndex((ushort)xfIndex);
            WriteRecord(col, record, maxWidth);
        }
    }

    #endregion

    #region IRecordStorage Members

    [CLSCompliant(false)]
    public BiffRecordRaw GetRecordAt(int index)
    {
        // index is a byte offset into the buffer, not an ordinal, so it is checked against the
        // used byte length.
        if (index < 0 || index >= m_currentRecordCount)
            throw new ArgumentOutOfRangeException("index");

        return RecordFactory.ParseRecordStructure(m_data, index, GetVersion());
    }

    [CLSCompliant(false)]
    public BiffRecord2 ReadRecord(int col, int maxWidth)
    {
        if (GetHasMultiRkBlank())
            FlushBlock(false, maxWidth);

        // Columns outside the used range return null without searching the buffer.
        if (m_firstIndex < 0 || col < m_firstIndex || col > m_lastIndex)
            return null;

        bool found;
        int index = FindRecordOffset(col, out found);
        BiffRecordRaw record = null;

        if (found)
        {
            // Record layout in the buffer: code at offset 0, body size at offset 2, body from
            // offset 4.
            int iCode = m_data.ReadInt16(index);
            int iSize = m_data.ReadInt16(index + 2);

            record = RecordFactory.CreateRecord(iCode);
            record.Length = iSize;
            record.ParseStructure(m_data, index + 4, iSize, GetVersion());
        }

        // The cast yields null when the parsed record is not a BiffRecord2.
        return record as BiffRecord2;
    }

    [CLSCompliant(false)]
    public BiffRecord2 ReadRecordFrom(int col, int maxWidth, RecordExtractor recordExtractor)
    {
        if (GetHasMultiRkBlank())
            FlushBlock(false, maxWidth);

        if (m_firstIndex < 0 || col < m_firstIndex || col > m_lastIndex)
            return null;

        bool found;
        int index = FindRecordOffset(col, out found);
        BiffRecordRaw record = null;

        if (found)
        {
            int iCode = m_data.ReadInt16(index);
            int iSize = m_data.ReadInt16(index + 2);

            // Same lookup as ReadRecord, except that the caller's extractor supplies the record
            // instance for the code.
            record = recordExtractor.Create(iCode);
            record.Length = iSize;
            record.ParseStructure(m_data, index + 4, iSize, GetVersion());
        }

        return record as BiffRecord2;
    }

    [CLSCompliant(false)]
    public void WriteRecord(int col, BiffRecord2 record, int maxWidth)
    {
        if (GetHasMultiRkBlank())
            FlushBlock(false, maxWidth);

        CopyRecords(col, record, maxWidth);
    }

    #endregion

    /// <summary>
    /// Resets used range and defaults.
    /// </summary>
    public void Reset()
    {
        m_firstIndex = -1;
        m_lastIndex = -1;
        m_currentRecordCount = 0;
        ParseDefaults((ushort)0);
    }

    public void WriteString(int col, string strValue, int maxWidth)
    {
        int index, formulaEnd;
        // FindRecordEnd is called before the null check, so it runs even when strValue is null; a
        // negative index means no place for the string was found.
        index = FindRecordEnd(col, out formulaEnd);

        if (strValue == null)
            return;

        if (index < 0)
            throw new NotSupportedException("");

        // The formula at formulaEnd is flagged as having a string result, then a String record
        // (store size plus the 4-byte header) is inserted right after it, replacing 0 existing
        // bytes.
        FormulaRecord.MarkStringResult(m_data, formulaEnd, GetVersion());
        LabelRecord record =
            (LabelRecord)RecordFactory.CreateRecord(TBIFFRecord.String);
        record.SetValue(strValue);

        int length = record.GetStoreSize(GetVersion()) + 4;
        MoveRecordData(index, 0, length, record, maxWidth);
    }

    [CLSCompliant(false)]
    internal void WriteRecordValue(int col, ArrayFormulaRecord2 record, int maxWidth)
    {
        bool found;
        int index = FindRecordOffset(col, out found);

        // The column must already hold a Formula record; anything else throws.
        if (!found)
            throw new ArgumentOutOfRangeException("", "");

        TBIFFRecord code = (TBIFFRecord)m_data.ReadInt16(index);

        if (code != TBIFFRecord.Formula)
            throw new ArgumentOutOfRangeException("", "");

        // Any Array record right after the formula is removed by CompactRecords before the new one
        // is inserted, so a null record only clears it.
        index = SkipRecord2(index);

        if (index < m_currentRecordCount)
        {
            code = (TBIFFRecord)m_data.ReadInt16(index);

            if (code == TBIFFRecord.Array)
                CompactRecords(index);
        }

        if (record != null)
        {
            int length = 4 + record.GetStoreSize(GetVersion());
            MoveRecordData(index, 0, length, record, maxWidth);
        }
    }

    [CLSCompliant(false)]
    public ArrayFormulaRecord2 ReadRecordAt(int index)
    {
        // index must be the byte offset of a record; null is returned unless it is a Formula
        // record directly followed by an Array record inside the used bytes.
        TBIFFRecord code = (TBIFFRecord)m_data.ReadInt16(index);

        if (code != TBIFFRecord.Formula)
            return null;

        index = SkipRecord2(index);

        if (index >= m_currentRecordCount)
            return null;

        code = (TBIFFRecord)m_data.ReadInt16(index);

        if (code != TBIFFRecord.Array)
            return null;

        return (ArrayFormulaRecord2)RecordFactory.ParseRecordStructure(m_data, index, GetVersion());
    }

    [CLSCompliant(false)]
    internal ArrayFormulaRecord2 ReadRecordByIndex(int col)
    {
        bool found;
        int index = FindRecordOffset(col, out found);

        if (!found)
            throw new ArgumentOutOfRangeException("", "");

        return ReadRecordAt(index);
    }

    #region Cloning

    public object Clone()
    {
        // IntPtr.Zero is used when the provider is not a HeapDataProvider.
        IntPtr heapHandle = GetHeapHandle();
        return CloneWithHeap(heapHandle);
    }

    private IntPtr GetHeapHandle()
    {
        HeapDataProvider provider = m_data as HeapDataProvider;

        if (provider == null)
            return IntPtr.Zero;

        return provider.GetHeapHandle();
    }

    public object CloneWithHeap(IntPtr heapHandle)
    {
        RowStorage result = new RowStorage(0, m_defaultHeight, m_defaultStyle);

        // A buffer is allocated only when the source has used bytes and a used range; otherwise
        // the clone copies just the fields below and has no provider.
        if (m_data != null && m_currentRecordCount > 0 && m_firstIndex >= 0)
        {
            result.m_data = ApplicationImpl.CreateDataProvider(heapHandle);
            // The clone is sized to the source's full capacity, not only to its used length.
            result.EnsureDataCapacity(GetCapacity(), 1);
            m_data.CopyTo(0, result.m_data, 0, m_currentRecordCount);
        }

        result.m_firstIndex = m_firstIndex;
        result.m_lastIndex = m_lastIndex;
        result.m_currentRecordCount = m_currentRecordCount;
        result.m_options = m_options;
        result.m_options2 = m_options2;
        result.m_version = m_version;
        result.m_defaultStyle = m_defaultStyle;
        return result;
    }

    public RowStorage Slice(int firstCol, int lastCol, int maxWidth)
    {
        RowStorage result = new RowStorage(0, m_defaultHeight, m_defaultStyle);
        result.m_options = m_options;
        result.m_options2 = m_options2;
        result.m_version = m_version;
        result.m_defaultStyle = m_defaultStyle;

        if (m_currentRecordCount > 0)
        {
            // The request is clamped to the used range; for example, used columns 3..10 and a
            // request of 0..5 give 3..5.
            firstCol = Math.Max(m_firstIndex, firstCol);
            lastCol = Math.Min(m_lastIndex, lastCol);

            if (firstCol > lastCol)
                return null;

            FlushBlock(false, maxWidth);
            // FindRecordRange returns the byte span [X, Y) of the records in the range and updates
            // firstCol/lastCol to the columns found; a negative firstCol means none were found.
            Point range = FindRecordRange(firstCol, lastCol, out firstCol, out lastCol);

            if (firstCol < 0)
                return null;

            int start = range.X;
            int end = range.Y;
            int length = end - start;

            if (length > 0)
            {
                // The slice's buffer is created on the same heap as the source buffer, and it
                // holds only the copied span, starting at offset 0.
                result.AttachBuffer(GetHeapHandle());
                result.EnsureDataCapacity(length, maxWidth);
                m_data.CopyTo(start, result.m_data, 0, length);
            }

            result.m_firstIndex = firstCol;
            result.m_lastIndex = lastCol;
            result.m_currentRecordCount = length;
        }

        result.LastDefinedRow = -1;
        result.LastCheckRow = -1;
        return result;
    }

    public RowStorage CloneWithDictionaries(SSTDictionary sourceSst, SSTDictionary destSst,
        Dictionary<int, int> styleIndexes, Dictionary<string, string> worksheetNames,
        Dictionary<int, int> nameIndexes, Dictionary<int, int> fontIndexes,
        Dictionary<int, int> externSheetIndexes)
    {
        ApplicationImpl application = destSst.Workbook.AppImplementation;
        // The constructor receives the destination application's default row height, but
        // m_defaultHeight is overwritten with the source value just below.
        RowStorage result = new RowStorage(0, application.GetDefaultRowHeight(), m_defaultStyle);
        result.m_firstIndex = m_firstIndex;
        result.m_lastIndex = m_lastIndex;
        result.m_currentRecordCount = m_currentRecordCount;
        result.m_options = m_options;
        result.m_defaultHeight = m_defaultHeight;
        result.m_options2 = m_options2;
        result.m_version = m_version;
        result.m_defaultStyle = m_defaultStyle;

        if (m_data != null && m_currentRecordCount > 0 && m_firstIndex >= 0)
        {
            result.m_data = ApplicationImpl.CreateDataProvider(destSst.Workbook.HeapHandle);
            result.m_data.EnsureCapacity(m_currentRecordCount);
            m_data.CopyTo(0, result.m_data, 0, m_currentRecordCount);
        }

        // ConvertRecords runs on the copied bytes with the SST, style, sheet name, name, font and
        // extern sheet maps, so the records fit the destination workbook.
        result.ConvertRecords(sourceSst, destSst, styleIndexes, worksheetNames, nameIndexes, fontIndexes, externSheetIndexes);
        result.LastDefinedRow = -1;
        result.LastCheckRow = -1;
        return result;
    }

    #endregion

    /// <summary>
    /// Columns are clamped to the used range and the pending block is flushed first, so the span
    /// from FindRecordRange matches the bytes in the buffer.
    /// </summary>
    public void RemoveRange(int firstCol, int lastCol, int maxWidth)
    {
        if (m_firstIndex < 0)
            return;

        firstCol = Math.Max(m_firstIndex, firstCol);
        lastCol = Math.Min(m_lastIndex, lastCol);

        if (firstCol > lastCol)
            return;

        FlushBlock(false, maxWidth);
        Point range = FindRecordRange(firstCol, lastCol, out firstCol, out lastCol);
        int start = range.X;
        int end = range.Y;
        int length = end - start;

        if (length <= 0)
            return;

        int tailLength = m_currentRecordCount - end;

        // Bytes after the removed span shift down over it; for example, with 100 used bytes and
        // span 20..50, the 50 tail bytes move to offset 20 and the count becomes 70.
        if (tailLength > 0)
            m_data.MoveMemory(start, end, tailLength);

        m_currentRecordCount -= length;
        // The first and last columns are derived again from the records that are left.
        ReadRowRange();
    }
}
