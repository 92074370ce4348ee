/*
 * Stores the cell records of one row as packed bytes in a DataProvider, and tracks the first and
 * last column present and how many bytes are used. Reads find a column with SeekRecord, take the
 * record type and length from its first four bytes, and parse the body that follows. Writes go
 * through ParseRecordBlock or InsertRecordData. When the HasMultiRKBlank flag is set,
 * ExpandMultiRecords runs before most column reads, writes and range operations. Duplicate, Slice
 * and CloneWithTables build a new block with the same format, flags and version, and copy the used
 * bytes into a new buffer.
 */
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

#nullable disable
internal partial class BiffRecordBlock : IDisposable, IRecordStorage, CellRecordHandle
{
  private const int BlockLength = 128 /*0x80*/;
  private const int HeaderSize = 6;
  private const int ElementSize = 2;
  private static readonly short[] ShortTable;
  private static readonly TBIFFRecord[] ExpectedRecordTypes;
  /// <summary>
  /// Lowest column held in the buffer. A value of -1 means the block is empty, and the read methods
  /// then return null.
  /// </summary>
  private int startIndex = -1;
  /// <summary>
  /// Highest column held in the buffer, checked against the column argument in the read methods. It
  /// is -1 when the block is empty.
  /// </summary>
  private int LastRow = -1;
  /// <summary>
  /// Number of bytes in use in dataProvider. Reset sets it to 0 and Dispose sets it to -1.
  /// </summary>
  private int dataLength;
  private DataProvider dataProvider;
  /// <summary>
  /// Bit flags behind the HasRKBlank, HasMultiRKBlank and Disposed properties, copied as a whole
  /// into every new block.
  /// </summary>
  private BiffRecordBlock.StorageOptions options;
  /// <summary>
  /// Reset to -1 in blocks built by Slice and CloneWithTables.
  /// </summary>
  private int CurrentColumnIndex = -1;
  private int savedOffset = -1;
  private ExcelVersion Version = ExcelVersion.Version97to2003;
  private XlsWorkbook workbook;
  private IInternalWorksheet worksheet;
  private int sheetIndex;
  private string[] Placeholders = new string[6]
  {
    RecordTableEnumerator.b("", 4),
    RecordTableEnumerator.b("", 4),
    RecordTableEnumerator.b("", 4),
    RecordTableEnumerator.b("", 4),
    RecordTableEnumerator.b("", 4),
    RecordTableEnumerator.b("", 4)
  };
  private bool isReady;
  private ushort rowHeight;
  private RowOptionFlags.OptionFlags optionFlags = RowOptionFlags.OptionFlags.ShowOutlineGroups;
  private ushort xfIndex;

  /// <summary>
  /// Stores the height and format index cast to 16 bits. The bounds stay at -1, so the new block
  /// starts empty.
  /// </summary>
  public BiffRecordBlock(int row, int rowHeight, int formatIndex)
  {
    this.rowHeight = (ushort) rowHeight;
    this.XfIndex((ushort) formatIndex);
  }

  public void Dispose()
  {
    // Checking the Disposed flag makes a second call do nothing.
    if (this.Disposed3)
      return;
    if (this.dataProvider != null)
    {
      this.dataProvider.Dispose();
      this.dataProvider = (DataProvider) null;
      // Resetting the bounds makes the block report no columns once its buffer is gone.
      this.startIndex = -1;
      this.LastRow = -1;
      this.dataLength = -1;
    }
    this.Disposed2 = true;
    // Stops the finalizer from running Dispose again.
    GC.SuppressFinalize((object) this);
  }

  ~BiffRecordBlock() => this.Dispose();

  public int StartIndex
  {
    get => this.startIndex;
    set => this.startIndex = value;
  }

  public int EndIndex
  {
    get => this.LastRow;
    set => this.LastRow = value;
  }

  public int Length => this.dataLength;

  public int Capacity => this.dataProvider != null ? this.dataProvider.Capacity : 0;

  public bool HasRKBlank3 => (this.options & BiffRecordBlock.StorageOptions.HasRKBlank) != 0;

  public bool HasRKBlank2
  {
    set
    {
      if (value)
        this.options |= BiffRecordBlock.StorageOptions.HasRKBlank;
      else
        this.options &= ~BiffRecordBlock.StorageOptions.HasRKBlank;
    }
  }

  public bool HasMultiRKBlank2 => (this.options & BiffRecordBlock.StorageOptions.HasMultiRKBlank) != 0;

  public bool HasMultiRKBlank3
  {
    set
    {
      if (value)
        this.options |= BiffRecordBlock.StorageOptions.HasMultiRKBlank;
      else
        this.options &= ~BiffRecordBlock.StorageOptions.HasMultiRKBlank;
    }
  }

  private bool Disposed3 => (this.options & BiffRecordBlock.StorageOptions.Disposed) != 0;

  private bool Disposed2
  {
    set
    {
      if (value)
        this.options |= BiffRecordBlock.StorageOptions.Disposed;
      else
        this.options &= ~BiffRecordBlock.StorageOptions.Disposed;
    }
  }

  public DataProvider Data => this.dataProvider;

  /// <summary>
  /// Gives 4 for the 97-2003 format and 8 for every other version.
  /// </summary>
  public int StorageUnitSize
  {
    get
    {
      if (this.Version == ExcelVersion.Version97to2003)
        return 4;
      return 8;
    }
  }

  public ExcelVersion Version2 => this.Version;

  internal bool IsReady
  {
    get => this.isReady;
    set => this.isReady = value;
  }

  /// <summary>
  /// Throws when extractor is null. The enumerator walks this block's records and uses extractor to
  /// build them.
  /// </summary>
  public IEnumerator CreateRowEnumerator(RecordExtractor extractor)
  {
    int num = 15;
    if (extractor == null)
      throw new ArgumentNullException(RecordTableEnumerator.b("", num));
    return (IEnumerator) new RowStorageEnumerator(this, extractor);
  }

  /// <summary>
  /// Sets the format of one cell. A missing column gets a new Blank record carrying formatIndex. An
  /// existing record gets its format rewritten in place, and how depends on the record type.
  /// </summary>
  public void WriteCell(int row, int column, int formatIndex, int blockSize)
  {
    bool found;
    int position = this.SeekRecord(column, out found);
    if (!found)
    {
      BiffRecord2 record = UtilityMethods.bva(row, column, TBIFFRecord.Blank);
      record.__n5feceb66ffc86f38d952786c((ushort) formatIndex);
      this.WriteRecord(column, record, blockSize);
      return;
    }
    TBIFFRecord tbiffRecord = (TBIFFRecord) this.dataProvider.ReadInt16(position);
    // Each MulRK entry is 6 bytes (a 2-byte format index plus a 4-byte RK value), while each
    // MulBlank entry holds only the 2-byte index. Any other record type has a single format field.
    if (tbiffRecord == TBIFFRecord.MulRK)
      this.WriteArrayElement(position, (ushort) formatIndex, column, 6);
    else if (tbiffRecord == TBIFFRecord.MulBlank)
      this.WriteArrayElement(position, (ushort) formatIndex, column, 2);
    else
      this.WriteFlagsField(position, (ushort) formatIndex);
  }

  /// <summary>
  /// Parses the record that starts at byte offset. The offset must lie in the range from 0 up to,
  /// but not including, Length.
  /// </summary>
  [CLSCompliant(false)]
  public BiffRecordRaw ReadRecord(int offset)
  {
    int num = 8;
    if (offset >= 0 && offset < this.dataLength)
      return RecordFactory.ngw(this.dataProvider, offset, this.Version2);
    throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", num));
  }

  /// <summary>
  /// Returns null when the column is outside the bounds or has no record. It also returns null when
  /// the parsed record is not a BiffRecord2.
  /// </summary>
  [CLSCompliant(false)]
  public BiffRecord2 ReadCellRecord(int column, int blockSize)
  {
    if (this.HasMultiRKBlank2)
      this.ExpandMultiRecords(false, blockSize);
    if (this.startIndex < 0 || column < this.startIndex || column > this.LastRow)
      return (BiffRecord2) null;
    bool found;
    int position = this.SeekRecord(column, out found);
    BiffRecordRaw biffRecordRaw = (BiffRecordRaw) null;
    if (found)
    {
      // Each stored record starts with a 2-byte type and a 2-byte body length, and its body begins
      // 4 bytes in.
      int recordType = this.dataProvider.ReadInt16(position);
      int length = this.dataProvider.ReadInt16(position + 2);
      biffRecordRaw = RecordFactory.ngw((TBIFFRecord) recordType);
      biffRecordRaw.Length = length;
      biffRecordRaw.ParseStructure(this.dataProvider, position + 4, length, this.Version2);
    }
    return biffRecordRaw as BiffRecord2;
  }

  /// <summary>
  /// Works like ReadCellRecord, but asks extractor for the record instance matching the stored
  /// type.
  /// </summary>
  [CLSCompliant(false)]
  public BiffRecord2 ReadRecordFrom(int column, int blockSize, RecordExtractor extractor)
  {
    if (this.HasMultiRKBlank2)
      this.ExpandMultiRecords(false, blockSize);
    if (this.startIndex < 0 || column < this.startIndex || column > this.LastRow)
      return (BiffRecord2) null;
    bool found;
    int position = this.SeekRecord(column, out found);
    BiffRecordRaw biffRecordRaw = (BiffRecordRaw) null;
    if (found)
    {
      int recordType = this.dataProvider.ReadInt16(position);
      int length = this.dataProvider.ReadInt16(position + 2);
      biffRecordRaw = extractor.brc(recordType);
      biffRecordRaw.Length = length;
      biffRecordRaw.ParseStructure(this.dataProvider, position + 4, length, this.Version2);
    }
    return biffRecordRaw as BiffRecord2;
  }

  /// <summary>
  /// Expands any packed multi-column records first, so the record is written against single-column
  /// entries.
  /// </summary>
  [CLSCompliant(false)]
  public void WriteRecord(int column, BiffRecord2 record, int blockSize)
  {
    if (this.HasMultiRKBlank2)
      this.ExpandMultiRecords(false, blockSize);
    this.ParseRecordBlock(column, record, blockSize);
  }

  /// <summary>
  /// Empties the block while keeping its buffer, so Capacity is unchanged.
  /// </summary>
  public void Reset()
  {
    this.startIndex = -1;
    this.LastRow = -1;
    this.dataLength = 0;
    this.XfIndex(Convert.ToUInt16(0));
  }

  /// <summary>
  /// Stores a String record after the record found for column. A null value throws, and a negative
  /// position leaves the block untouched.
  /// </summary>
  public void WriteString(int column, string value, int blockSize)
  {
    int recordOffset;
    int position = this.FindRecordPosition(column, out recordOffset);
    if (value == null)
      throw new NotSupportedException(RecordTableEnumerator.b("", 9));
    if (position < 0)
      return;
    FormulaRecord.uzg(this.dataProvider, recordOffset, this.Version2);
    StorageRecord storageRecord = (StorageRecord) RecordFactory.ngw(TBIFFRecord.String);
    storageRecord.uuk(value);
    // The 4 added bytes are the type and length header in front of the body.
    int size = storageRecord.GetStoreSize(this.Version2) + 4;
    this.InsertRecordData(position, 0, size, (BiffRecordRaw) storageRecord, blockSize);
  }

  /// <summary>
  /// The column must hold a Formula record, or the method throws. An Array record right after it is
  /// removed first, so a null record only clears it.
  /// </summary>
  [CLSCompliant(false)]
  internal void WriteRecordAt(int column, ArrayFormulaRecord2 record, int blockSize)
  {
    int num = 13;
    bool found;
    int position = this.SeekRecord(column, out found);
    if (!found)
      throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", num), RecordTableEnumerator.b("", num));
    if ((TBIFFRecord) this.dataProvider.ReadInt16(position) != TBIFFRecord.Formula)
      throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", num), RecordTableEnumerator.b("", num));
    position = this.SkipRecord(position);
    if (position < this.dataLength && (TBIFFRecord) this.dataProvider.ReadInt16(position) == TBIFFRecord.Array)
      this.CompactRecords(position);
    if (record == null)
      return;
    int size = 4 + record.GetStoreSize(this.Version2);
    this.InsertRecordData(position, 0, size, (BiffRecordRaw) record, blockSize);
  }

  /// <summary>
  /// Expects offset to point at a Formula record. Returns the Array record that directly follows
  /// it, or null if there is none.
  /// </summary>
  [CLSCompliant(false)]
  public ArrayFormulaRecord2 ReadStorableRecord(int offset)
  {
    if ((TBIFFRecord) this.dataProvider.ReadInt16(offset) != TBIFFRecord.Formula)
      return (ArrayFormulaRecord2) null;
    offset = this.SkipRecord(offset);
    if (offset >= this.dataLength || (TBIFFRecord) this.dataProvider.ReadInt16(offset) != TBIFFRecord.Array)
      return (ArrayFormulaRecord2) null;
    return (ArrayFormulaRecord2) RecordFactory.ngw(this.dataProvider, offset, this.Version2);
  }

  /// <summary>
  /// Throws when the column has no record. Otherwise returns ReadStorableRecord for that record's
  /// position.
  /// </summary>
  [CLSCompliant(false)]
  internal ArrayFormulaRecord2 ReadRecordChecked(int column)
  {
    int num = 19;
    bool found;
    int position = this.SeekRecord(column, out found);
    if (!found)
      throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", num), RecordTableEnumerator.b("", num));
    return this.ReadStorableRecord(position);
  }

  /// <summary>
  /// Uses the heap of the current NativeBuffer, or IntPtr.Zero when the buffer is of another kind.
  /// </summary>
  public object Clone() => this.Duplicate(this.GetNativeHandle());

  private IntPtr GetNativeHandle()
  {
    return this.dataProvider is NativeBuffer ? ((NativeBuffer) this.dataProvider).aefd() : IntPtr.Zero;
  }

  /// <summary>
  /// Bytes are copied only when the block holds data. EnsureStorage gets the source Capacity so
  /// that the copy's capacity matches, and the bounds are copied in every case.
  /// </summary>
  public object Duplicate(IntPtr heapHandle)
  {
    BiffRecordBlock block = new BiffRecordBlock(0, (int) this.rowHeight, (int) this.xfIndex);
    if (this.dataProvider != null && this.dataLength > 0 && this.startIndex >= 0)
    {
      block.dataProvider = UnitConverter.uqb(heapHandle);
      block.EnsureStorage(this.Capacity, 1);
      this.dataProvider.CopyTo(0, block.dataProvider, 0, this.dataLength);
    }
    block.startIndex = this.startIndex;
    block.LastRow = this.LastRow;
    block.dataLength = this.dataLength;
    block.options = this.options;
    block.optionFlags = this.optionFlags;
    block.Version = this.Version;
    block.xfIndex = this.xfIndex;
    block.worksheet = this.worksheet;
    block.workbook = this.workbook;
    return (object) block;
  }

  /// <summary>
  /// Example: a block holding columns 3 to 10, asked for 0 to 5, clamps the range to 3 to 5.
  /// Returns null when the ranges do not overlap or no record lies in them. An empty source gives
  /// an empty block.
  /// </summary>
  public BiffRecordBlock Slice(int firstColumn, int lastColumn, int blockSize)
  {
    BiffRecordBlock block = new BiffRecordBlock(0, (int) this.rowHeight, (int) this.xfIndex);
    block.options = this.options;
    block.optionFlags = this.optionFlags;
    block.Version = this.Version;
    block.xfIndex = this.xfIndex;
    if (this.dataLength > 0)
    {
      firstColumn = Math.Max(this.startIndex, firstColumn);
      lastColumn = Math.Min(this.LastRow, lastColumn);
      if (firstColumn > lastColumn)
        return (BiffRecordBlock) null;
      this.ExpandMultiRecords(false, blockSize);
      // Returns the byte range as X (start) and Y (end), and narrows both column bounds to the
      // columns actually found.
      Point range = this.ResolveRange(firstColumn, lastColumn, out firstColumn, out lastColumn);
      if (firstColumn < 0)
        return (BiffRecordBlock) null;
      int start = range.X;
      int length = range.Y - start;
      if (length > 0)
      {
        // The new buffer is attached to the same native heap as this block's buffer.
        block.AttachBuffer(this.GetNativeHandle());
        block.EnsureStorage(length, blockSize);
        this.dataProvider.CopyTo(start, block.dataProvider, 0, length);
      }
      block.startIndex = firstColumn;
      block.LastRow = lastColumn;
      block.dataLength = length;
    }
    block.CurrentColumnIndex = -1;
    block.savedOffset = -1;
    block.worksheet = this.worksheet;
    block.workbook = this.workbook;
    return block;
  }

  /// <summary>
  /// Copies the block into another workbook. The buffer is allocated on the target workbook's heap,
  /// and the copy is then passed the string tables and index maps.
  /// </summary>
  public BiffRecordBlock CloneWithTables(
    SSTDictionary sourceStrings,
    SSTDictionary targetStrings,
    Dictionary<int, int> xfMap,
    Dictionary<string, string> styleNameMap,
    Dictionary<int, int> fontMap,
    Dictionary<int, int> formatMap,
    Dictionary<int, int> nameMap)
  {
    UnitConverter application = targetStrings.Workbook.AppImplementation;
    BiffRecordBlock block = new BiffRecordBlock(0, (int) application.uqe(), (int) this.xfIndex);
    block.startIndex = this.startIndex;
    block.LastRow = this.LastRow;
    block.dataLength = this.dataLength;
    block.options = this.options;
    // Replaces the height taken from the application in the constructor call with this block's own
    // height.
    block.rowHeight = this.rowHeight;
    block.optionFlags = this.optionFlags;
    block.Version = this.Version;
    block.xfIndex = this.xfIndex;
    if (this.dataProvider != null && this.dataLength > 0 && this.startIndex >= 0)
    {
      block.dataProvider = UnitConverter.uqb(targetStrings.Workbook.HeapHandle);
      block.dataProvider.EnsureCapacity(this.dataLength);
      this.dataProvider.CopyTo(0, block.dataProvider, 0, this.dataLength);
    }
    block.CopyWorkbookRecords(sourceStrings, targetStrings, xfMap, styleNameMap, fontMap, formatMap, nameMap);
    block.CurrentColumnIndex = -1;
    block.savedOffset = -1;
    return block;
  }

  /// <summary>
  /// Removes the records whose columns lie in the range by shifting the trailing bytes down over
  /// them. Example: with Length 100 and a byte range of 20 to 50, the 50 trailing bytes move to
  /// offset 20 and Length becomes 70.
  /// </summary>
  public void MoveRows(int firstColumn, int lastColumn, int blockSize)
  {
    if (this.startIndex < 0)
      return;
    firstColumn = Math.Max(this.startIndex, firstColumn);
    lastColumn = Math.Min(this.LastRow, lastColumn);
    if (firstColumn > lastColumn)
      return;
    this.ExpandMultiRecords(false, blockSize);
    Point range = this.ResolveRange(firstColumn, lastColumn, out firstColumn, out lastColumn);
    int start = range.X;
    int end = range.Y;
    int removed = end - start;
    if (removed <= 0)
      return;
    int remaining = this.dataLength - end;
    if (remaining > 0)
      this.dataProvider.MoveMemory(start, end, remaining);
    this.dataLength -= removed;
    // The stored bounds must be recomputed after the bytes shift.
    this.RefreshBounds();
  }
}
