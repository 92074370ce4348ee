/*
 * Keeps the BIFF records for a run of worksheet rows packed end to end in a byte store held by a
 * DataProvider, together with the first and last row covered and the number of bytes in use.
 * Lookups go through FindRecord, which yields an offset and whether a record was found; reads then
 * parse the 2-byte code and 2-byte length at that offset, and writes go through WriteRecordBlock
 * or WriteRecordAt. Disposal and the RK/blank markers are bits of storageOptions, and while
 * HasMultiRkBlank is set, record reads and writes call FlushCellBlock before doing anything else.
 * Clone, Slice and CopyWithSst build new buffers from a byte range plus the row bounds, and
 * RemoveRange cuts rows out by shifting the trailing bytes down.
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

internal partial class SheetRecordBuffer
    : IDisposable, IRecordStorage, IIndexedRecord
{
    #region fields

    private const int chunkSize = 128;
    private const int headerLength = 6;
    private const int shortLength = 2;

    private static readonly short[] SharedRecordCodes;
    private static readonly TBIFFRecord[] BlankAndRkRecords;

    /// <summary>
    /// A value of -1 in firstRow and lastRow marks a buffer with no rows; ReadRecord and
    /// RemoveRange test firstRow &lt; 0 for that case.
    /// </summary>
    private int firstRow;
    private int lastRow;
    private int byteCount;
    private DataProvider dataProvider;
    private StorageOptions storageOptions;
    /// <summary>
    /// Both start at -1 and are set back to -1 in every new buffer that Slice and CopyWithSst
    /// return, so a copy never starts with the source's values.
    /// </summary>
    private int PendingRow;
    private int cachedOffset;
    private ExcelVersion excelVersion;
    private XlsWorkbook workbook;
    private IInternalWorksheet worksheet;
    private int sheetIndex;
    private string[] labels;
    private bool isLoaded;
    private ushort height;
    private RowFlags.OptionFlags optionFlags;
    private ushort level;

    #endregion

    #region ctor

    /// <summary>
    /// A new buffer has no DataProvider and no rows; iHeight is narrowed to ushort and iLevel goes
    /// through SetLevel rather than straight into the field.
    /// </summary>
    public SheetRecordBuffer(int iEstimatedSize, int iHeight, int iLevel)
    {
        firstRow = -1;
        lastRow = -1;
        PendingRow = -1;
        cachedOffset = -1;

        excelVersion = ExcelVersion.Version97to2003;
        // All six entries are produced by the same call with the same arguments.
        labels = new string[6]{ RecordTableEnumerator.b("", 17)
            , RecordTableEnumerator.b("", 17)
            , RecordTableEnumerator.b("", 17)
            , RecordTableEnumerator.b("", 17)
            , RecordTableEnumerator.b("", 17)
            , RecordTableEnumerator.b("", 17) };

        optionFlags = RowFlags.OptionFlags.ShowOutlineGroups;

        height = (ushort)iHeight;
        SetLevel((ushort)iLevel);
    }

    #endregion

    #region IDisposable Members

    /// <summary>
    /// Releases resources.
    /// </summary>
    public void Dispose()
    {
        // The Disposed bit makes a second call, including one from the finalizer, return at once.
        if (IsDisposed)
            return;

        if (dataProvider != null)
        {
            dataProvider.Dispose();
            dataProvider = null;
            // Row bounds and byteCount become -1 only when a provider was released, whereas Reset
            // sets byteCount to 0.
            firstRow = -1;
            lastRow = -1;
            byteCount = -1;
        }

        SetDisposed(true);
        GC.SuppressFinalize(this);
    }

    ~SheetRecordBuffer()
    {
        // Dispose calls GC.SuppressFinalize, so after an explicit Dispose this finalizer does not
        // run.
        Dispose();
    }

    #endregion

    #region properties

    public int FirstRow
    {
        get { return firstRow; }
        set { firstRow = value; }
    }

    public int LastRow
    {
        get { return lastRow; }
        set { lastRow = value; }
    }

    /// <summary>
    /// Represents the total byte size of records.
    /// </summary>
    public int ByteCount
    {
        get
        {
            return byteCount;
        }
    }

    public int Capacity
    {
        get
        {
            // A buffer that never received storage reports zero capacity instead of throwing.
            if (dataProvider == null)
                return 0;
            return dataProvider.Capacity;
        }
    }

    public bool HasRkBlank
    {
        get
        {
            return (storageOptions & StorageOptions.HasRKBlank) != 0;
        }
        set
        {
            // This bit shares storageOptions with the Disposed bit and HasMultiRkBlank, so the
            // copy methods that assign storageOptions carry all of them over together.
            if (value)
                storageOptions |= StorageOptions.HasRKBlank;
            else
                storageOptions &= (StorageOptions)(~StorageOptions.HasRKBlank);
        }
    }

    public bool HasMultiRkBlank
    {
        get
        {
            return (storageOptions & StorageOptions.HasMultiRKBlank) != 0;
        }
        set
        {
            if (value)
                storageOptions |= StorageOptions.HasMultiRKBlank;
            else
                storageOptions &= (StorageOptions)(~StorageOptions.HasMultiRKBlank);
        }
    }

    private bool IsDisposed
    {
        get
        {
            return (storageOptions & StorageOptions.Disposed) != 0;
        }
    }

    private void SetDisposed(bool value)
    {
        if (value)
            storageOptions |= StorageOptions.Disposed;
        else
            storageOptions &= (StorageOptions)(~StorageOptions.Disposed);
    }

    public DataProvider Buffer
    {
        get
        {
            return dataProvider;
        }
    }

    public int OffsetWidth
    {
        get
        {
            // Offsets are 4 bytes wide for the 97–2003 format and 8 bytes for every other
            // ExcelVersion.
            if (excelVersion != ExcelVersion.Version97to2003)
                return 8;
            return 4;
        }
    }

    public ExcelVersion Version
    {
        get
        {
            return excelVersion;
        }
    }

    internal bool IsLoaded
    {
        get { return isLoaded; }
        set { isLoaded = value; }
    }

    #endregion

    #region Enumerator support

    /// <summary>
    /// Creates enumerator object used by Foreach
    /// </summary>
    public IEnumerator GetEnumerator(RecordExtractor handler)
    {
        // A null handler is rejected here, before any enumerator exists.
        if (handler == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 11));

        return new RowStorageEnumerator(this, handler);
    }

    #endregion

    #region record access

    /// <summary>
    /// This applies xfIndex to the cell at column rather than returning anything: an existing
    /// record has the index written into it, and a missing one is created as a Blank record.
    /// </summary>
    public void ReadCellRecords(int row, int column, int xfIndex, int options)
    {
        bool found;
        int offset = FindRecord(column, out found);

        if (found)
        {
            TBIFFRecord code = (TBIFFRecord)dataProvider.ReadInt16(offset);

            // Multi-cell records hold one index per cell, so WriteWordIndexed gets the column plus
            // a per-record value (6 for MulRK, 2 for MulBlank); any other record code has a single
            // field written through WriteWordField.
            if (code == TBIFFRecord.MulRK)
                WriteWordIndexed(offset, (ushort)xfIndex, column, 6);
            else if (code == TBIFFRecord.MulBlank)
                WriteWordIndexed(offset, (ushort)xfIndex, column, 2);
            else
                WriteWordField(offset, (ushort)xfIndex);
            return;
        }

        // With no record at this column, a Blank record is built for row and column, given
        // xfIndex, and stored through WriteRecord, which flushes first when the multi RK/blank
        // flag is set.
        BiffRecord2 blank = UtilityMethods.bwe(row, column, TBIFFRecord.Blank);
        blank.__n5feceb66ffc86f38d952786c((ushort)xfIndex);
        WriteRecord(column, blank, options);
    }

    /// <summary>
    /// Retrieves the record at the provided offset.
    /// </summary>
    [CLSCompliant(false)]
    public BiffRecordRaw GetRecord(int offset)
    {
        // Valid offsets lie in the range 0 to byteCount - 1; for an empty buffer every offset
        // fails.
        if (offset < 0 || offset >= byteCount)
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 4));

        return RecordFactory2.ngu(dataProvider, offset, Version);
    }

    [CLSCompliant(false)]
    public BiffRecord2 ReadRecord(int index, int options)
    {
        // The flush runs before the bounds check, so it happens even when the call then returns
        // null.
        if (HasMultiRkBlank)
            FlushCellBlock(false, options);

        // An index outside the stored rows gives null; for example, with rows 3 to 7, index 8
        // returns null without a lookup.
        if (firstRow < 0 || index < firstRow || index > lastRow)
            return null;

        bool found;
        int offset = FindRecord(index, out found);
        BiffRecordRaw result = null;

        if (found)
        {
            // Each record is laid out as a 2-byte code at offset, a 2-byte payload length at
            // offset + 2 and the payload from offset + 4.
            int code = dataProvider.ReadInt16(offset);
            int length = dataProvider.ReadInt16(offset + 2);

            result = RecordFactory2.ngu(code);
            result.Length = length;
            result.ParseStructure(dataProvider, offset + 4, length, Version);
        }

        // The "as" cast gives null when the parsed record is not a BiffRecord2, and also when
        // nothing was found.
        return result as BiffRecord2;
    }

    [CLSCompliant(false)]
    public BiffRecord2 ReadRecordWith(int index, int options, RecordExtractor extractor)
    {
        if (HasMultiRkBlank)
            FlushCellBlock(false, options);

        if (firstRow < 0 || index < firstRow || index > lastRow)
            return null;

        bool found;
        int offset = FindRecord(index, out found);
        BiffRecordRaw result = null;

        if (found)
        {
            int code = dataProvider.ReadInt16(offset);
            int length = dataProvider.ReadInt16(offset + 2);

            // This differs from ReadRecord only in that the extractor, not RecordFactory2, creates
            // the record instance from its code.
            result = extractor.bsc(code);
            result.Length = length;
            result.ParseStructure(dataProvider, offset + 4, length, Version);
        }

        return result as BiffRecord2;
    }

    [CLSCompliant(false)]
    public void WriteRecord(int index, BiffRecord2 record, int options)
    {
        if (HasMultiRkBlank)
            FlushCellBlock(false, options);

        WriteRecordBlock(index, record, options);
    }

    public void Reset()
    {
        firstRow = -1;
        lastRow = -1;
        byteCount = 0;
        SetLevel((ushort)0);
    }

    public void WriteString(int index, string value, int options)
    {
        bool found;
        // The lookup runs before the null check, so a null value returns only after FindRecord has
        // been called.
        int offset = FindRecord(index, out found);

        if (value == null)
            return;

        // A negative offset from FindRecord gives NotSupportedException.
        if (offset < 0)
            throw new NotSupportedException(RecordTableEnumerator.b("", 19));

        FormulaRecord2.uzd(dataProvider, found, Version);

        FormulaRecord record = (FormulaRecord)RecordFactory2.ngu(TBIFFRecord.String);
        record.uuh(value);

        // The stored size excludes the 4-byte code and length header, so it is added here to get
        // the full byte count written.
        int count = record.GetStoreSize(Version) + 4;
        WriteRecordAt(offset, 0, count, record, options);
    }

    [CLSCompliant(false)]
    internal void WriteRecordPayload(int index, ArrayFormula arrayRecord, int options)
    {
        bool found;
        int offset = FindRecord(index, out found);

        // The record at index must both exist and be a Formula; each check throws
        // ArgumentOutOfRangeException.
        if (!found)
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6));

        TBIFFRecord code = (TBIFFRecord)dataProvider.ReadInt16(offset);
        if (code != TBIFFRecord.Formula)
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6));

        // Array data sits in the record directly after its Formula, so the offset moves past the
        // Formula first.
        offset = SkipRecord(offset);

        if (offset < byteCount)
        {
            code = (TBIFFRecord)dataProvider.ReadInt16(offset);
            // The record after the Formula is only read while the offset is still inside
            // byteCount; if it is an Array, CompactRecords is called at that offset before
            // anything new is written there.
            if (code == TBIFFRecord.Array)
                CompactRecords(offset);
        }

        // Passing null runs only the Array check above and writes nothing.
        if (arrayRecord != null)
        {
            int count = 4 + arrayRecord.GetStoreSize(Version);
            WriteRecordAt(offset, 0, count, arrayRecord, options);
        }
    }

    [CLSCompliant(false)]
    public ArrayFormula ReadFormulaAt(int offset)
    {
        // Null is returned unless the record at offset is a Formula, another record follows inside
        // byteCount, and that record is an Array.
        TBIFFRecord code = (TBIFFRecord)dataProvider.ReadInt16(offset);
        if (code != TBIFFRecord.Formula)
            return null;

        offset = SkipRecord(offset);
        if (offset >= byteCount)
            return null;

        code = (TBIFFRecord)dataProvider.ReadInt16(offset);
        if (code != TBIFFRecord.Array)
            return null;

        return (ArrayFormula)RecordFactory2.ngu(dataProvider, offset, Version);
    }

    [CLSCompliant(false)]
    internal ArrayFormula ReadFormulaChecked(int index)
    {
        bool found;
        int offset = FindRecord(index, out found);

        if (!found)
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 1), RecordTableEnumerator.b("", 1));

        return ReadFormulaAt(offset);
    }

    #endregion

    #region cloning and copying

    public object Clone()
    {
        IntPtr handle = GetHandle();
        return CloneFromHandle(handle);
    }

    private IntPtr GetHandle()
    {
        // Providers that are not a HandleSource give IntPtr.Zero, which CloneFromHandle passes on
        // unchanged.
        HandleSource source = dataProvider as HandleSource;
        if (source == null)
            return IntPtr.Zero;

        return source.aefa();
    }

    public object CloneFromHandle(IntPtr heapHandle)
    {
        SheetRecordBuffer result = new SheetRecordBuffer(0, height, level);

        // Bytes are copied only when there is storage, data and at least one row; otherwise the
        // clone has no provider, though it still takes the bounds and byteCount below.
        if (dataProvider != null && byteCount > 0 && firstRow >= 0)
        {
            result.dataProvider = UnitConverter.upy(heapHandle);
            // The clone's storage is sized to this buffer's full capacity, not just byteCount,
            // before the used bytes are copied.
            result.EnsureStorageCapacity(Capacity, 1);
            dataProvider.CopyTo(0, result.dataProvider, 0, byteCount);
        }

        result.firstRow = firstRow;
        result.lastRow = lastRow;
        result.byteCount = byteCount;
        result.storageOptions = storageOptions;
        result.optionFlags = optionFlags;
        result.excelVersion = excelVersion;
        result.level = level;
        // The clone is given the same worksheet and workbook references as this buffer.
        result.worksheet = worksheet;
        result.workbook = workbook;
        return result;
    }

    public SheetRecordBuffer Slice(int first, int last, int options)
    {
        SheetRecordBuffer result = new SheetRecordBuffer(0, height, level);
        result.storageOptions = storageOptions;
        result.optionFlags = optionFlags;
        result.excelVersion = excelVersion;
        result.level = level;

        if (byteCount > 0)
        {
            // The requested range is clamped to the stored rows; for example, with rows 10 to 20,
            // a request for 5 to 15 becomes 10 to 15, and one for 25 to 30 returns null.
            first = Math.Max(firstRow, first);
            last = Math.Min(lastRow, last);

            if (first > last)
                return null;

            FlushCellBlock(false, options);
            // GetRecordBounds gives the start and end byte offsets of the range as X and Y and can
            // replace first and last; a negative first means null is returned.
            Point bounds = GetRecordBounds(first, last, out first, out last);

            if (first < 0)
                return null;

            int start = bounds.X;
            int end = bounds.Y;
            int length = end - start;

            if (length > 0)
            {
                // The slice takes its storage from this buffer's handle and holds only the bytes
                // from start to end, so its offsets begin at zero.
                result.AttachBuffer(GetHandle());
                result.EnsureStorageCapacity(length, options);
                dataProvider.CopyTo(start, result.dataProvider, 0, length);
            }

            result.firstRow = first;
            result.lastRow = last;
            result.byteCount = length;
        }

        // An empty source (byteCount 0) returns a buffer with no provider, and its row bounds stay
        // at the -1 the constructor set.
        result.PendingRow = -1;
        result.cachedOffset = -1;
        result.worksheet = worksheet;
        result.workbook = workbook;
        return result;
    }

    public SheetRecordBuffer CopyWithSst(SSTDictionary sourceSst, SSTDictionary destinationSst,
        Dictionary<int, int> dicXfIndexes, Dictionary<string, string> dicNames,
        Dictionary<int, int> dicFontIndexes, Dictionary<int, int> dicExternSheets,
        Dictionary<int, int> dicNameIndexes)
    {
        UnitConverter application = destinationSst.Workbook.AppImplementation;
        // The height given to the constructor comes from the application, but it is overwritten
        // with this buffer's height just below.
        SheetRecordBuffer result = new SheetRecordBuffer(0, application.uqb(), level);
        result.firstRow = firstRow;
        result.lastRow = lastRow;
        result.byteCount = byteCount;
        result.storageOptions = storageOptions;
        result.height = height;
        result.optionFlags = optionFlags;
        result.excelVersion = excelVersion;
        result.level = level;

        if (dataProvider != null && byteCount > 0 && firstRow >= 0)
        {
            // Storage comes from the destination workbook's heap handle, so the copy is tied to
            // the destination workbook.
            result.dataProvider = UnitConverter.upy(destinationSst.Workbook.HeapHandle);
            result.dataProvider.EnsureCapacity(byteCount);
            dataProvider.CopyTo(0, result.dataProvider, 0, byteCount);
        }

        // Relinking runs on the copied bytes, with the dictionaries remapping indexes from the
        // source workbook to the destination.
        result.RelinkSheetRecords(sourceSst, destinationSst, dicXfIndexes, dicNames,
            dicFontIndexes, dicExternSheets, dicNameIndexes);
        result.PendingRow = -1;
        result.cachedOffset = -1;
        return result;
    }

    public void RemoveRange(int first, int last, int options)
    {
        // Nothing happens when the buffer is empty, when the range does not meet the stored rows,
        // or when no bytes fall inside it.
        if (firstRow < 0)
            return;

        first = Math.Max(firstRow, first);
        last = Math.Min(lastRow, last);

        if (first > last)
            return;

        FlushCellBlock(false, options);
        Point bounds = GetRecordBounds(first, last, out first, out last);
        int start = bounds.X;
        int end = bounds.Y;
        int removed = end - start;

        if (removed <= 0)
            return;

        // The bytes after the range are moved down onto it; for example, with byteCount 100 and
        // the range covering bytes 40 to 60, the 40 bytes from 60 move to 40 and byteCount becomes
        // 80.
        int tail = byteCount - end;
        if (tail > 0)
            dataProvider.MoveMemory(start, end, tail);

        byteCount -= removed;
        // ReadRowBlock is called only after byteCount has been reduced.
        ReadRowBlock();
    }

    #endregion
}
