/*
 * Rewrites the raw record bytes held by a sheet buffer in place. Each record starts with a 16-bit
 * code and a 16-bit body length, so every scan loop moves ahead by length + 4. Records are parsed
 * through RecordFactory2.ngu, changed as objects and put back with WriteRecordAt, which gets the
 * old and new total sizes. The loops then move ahead by the new size, so a record that grows or
 * shrinks does not throw the scan off. AppendBuffer merges another buffer's bytes and row span,
 * and then clears the cached lookup state that FindRecord-based methods share.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetRecordBuffer : IDisposable, IRecordStorage, IIndexedRecord
{
  /// <summary>
  /// Acts only when cellIndex finds a Formula record whose first token is a SharedExpPtg. The row
  /// and column are written into that token and the record is stored again. The + 4 adds the record
  /// header, and the new size is passed as both the old and the new length.
  /// </summary>
  public void UpdateFormulaRecord(int cellIndex, int row, int column, int addToHandle)
  {
    bool flag;
    int index = FindRecord(cellIndex, out flag);
    if (!flag)
      return;
    TBIFFRecord recordCode = (TBIFFRecord) this.dataProvider.ReadInt16(index);
    if (recordCode != TBIFFRecord.Formula)
      return;
    FormulaRecord2 formulaRecord = RecordFactory2.ngu(this.dataProvider, index, Version()) as FormulaRecord2;
    Ptg[] tokens = formulaRecord.uyu();
    if (tokens == null || tokens.Length == 0)
      return;
    SharedExpPtg ptgExp = tokens[0] as SharedExpPtg;
    if (ptgExp == null)
      return;
    ptgExp.__nef2d127de37b942baad06145(row);
    ptgExp.__ne7f6c011776e8db7cd330b54(column);
    formulaRecord.uyv(tokens);
    int storeSize = formulaRecord.GetStoreSize(Version()) + 4;
    this.WriteRecordAt(index, storeSize, storeSize, (BiffRecordRaw) formulaRecord, addToHandle);
  }

  /// <summary>
  /// Runs FindRecord only for its found flag and throws away the position it returns.
  /// </summary>
  public bool CheckRecordFlag(int offset)
  {
    bool flag;
    FindRecord(offset, out flag);
    return flag;
  }

  public void AppendBuffer(SheetRecordBuffer recordCollection, int offset, IntPtr handle)
  {
    if (recordCollection == null)
      throw new ArgumentNullException(RecordTableEnumerator.b("", 17));
    if (recordCollection.neg <= 0)
      return;
    // The version, worksheet and workbook references are taken from the source before any bytes
    // are copied, so Version() matches the incoming records.
    excelVersion = recordCollection.excelVersion;
    worksheet = recordCollection.worksheet;
    workbook = recordCollection.workbook;
    int startRow = recordCollection.FirstRow;
    int endRow = recordCollection.LastRow;
    // If this buffer already holds records, the incoming block is spliced in at its row position.
    // Otherwise the buffer is attached to handle and simply receives a full copy.
    if (this.dataProvider != null && neg > 0)
    {
      // Clears this buffer's records in the incoming row span first, so those rows are not stored
      // twice after the splice.
      RemoveRange(startRow, endRow, offset);
      bool found;
      int position = FindRecord(startRow, out found);
      // Example: neg = 100 and position = 40, with storeLength = 30. Capacity grows to 130, the
      // 60-byte tail moves from 40 to 70, the new bytes fill 40 to 69, and neg becomes 130.
      int tailLength = neg - position;
      int storeLength = recordCollection.neg;
      EnsureStorageCapacity(neg + storeLength, offset);
      if (tailLength > 0)
        this.dataProvider.MoveMemory(position + storeLength, position, tailLength);
      recordCollection.dataProvider.CopyTo(0, this.dataProvider, position, storeLength);
      neg += storeLength;
    }
    else
    {
      neg = recordCollection.neg;
      AttachBuffer(handle);
      EnsureStorageCapacity(neg, offset);
      recordCollection.dataProvider.CopyTo(0, this.dataProvider, 0, neg);
    }
    // A negative firstRow marks a buffer with no rows yet, so the incoming span is taken as it
    // stands. Otherwise the span is widened; for example, 0–10 merged with 5–7 stays 0–10.
    if (this.firstRow < 0)
    {
      this.firstRow = startRow;
      this.lastRow = endRow;
    }
    else
    {
      this.firstRow = Math.Min(this.firstRow, startRow);
      this.lastRow = Math.Max(this.lastRow, endRow);
    }
    // Resetting these to -1 drops any cached position, since the byte offsets before the splice no
    // longer hold.
    cachedOffset = -1;
    PendingRow = -1;
  }

  public void ShiftFormulaRanges(
    int sourceSheetIndex,
    int destSheetIndex,
    Rectangle sourceRect,
    int destIndex,
    Rectangle destRect,
    int addToHandle,
    XlsWorkbook book)
  {
    // Nothing is done for an unattached buffer, an empty buffer or one with no rows.
    if (this.dataProvider == null || neg <= 0 || this.firstRow < 0)
      return;
    int index = 0;
    while (index < neg)
    {
      TBIFFRecord recordCode = (TBIFFRecord) this.dataProvider.ReadInt16(index);
      int recordLength = this.dataProvider.ReadInt16(index + 2);
      if (recordCode == TBIFFRecord.Formula)
      {
        FormulaRecord2 formulaRecord = RecordFactory2.ngu(this.dataProvider, index, Version()) as FormulaRecord2;
        Ptg[] tokens = formulaRecord.uyu();
        // The two values passed to cor are the record's own position read through its accessors,
        // raised by 1.
        formulaRecord.uyv(book.FormulaUtil.cor(tokens, sourceSheetIndex, destSheetIndex, sourceRect, destIndex, destRect, formulaRecord.__n4b227777d4dd1fc61c6f884f() + 1, formulaRecord.__nef2d127de37b942baad06145() + 1));
        // The matching CellRangeRecord is moved along with the formula only for a copy within the
        // same sheet, when uyn is 1 and uym is a key of the cell table.
        if (sourceSheetIndex == destSheetIndex && formulaRecord.uyn == 1 && this.worksheet.CellRecords.Table.aylq().ContainsKey((long) formulaRecord.uym))
        {
          CellRangeRecord cellRecord = this.worksheet.CellRecords.Table.aylq()[(long) formulaRecord.uym];
          cellRecord.__n5feceb66ffc86f38d952786c(tokens);
          // Example: sourceRect.Top = 2 and destRect.Top = 5 give rowOffset 3. A bound of 4
          // becomes 7, while a bound of 2, which is not past Top, stays at 2.
          int rowOffset = destRect.Top - sourceRect.Top;
          int columnOffset = destRect.Left - sourceRect.Left;
          cellRecord.__nd4735e3a265e16eee03f5971(cellRecord.__n5feceb66ffc86f38d952786c() > sourceRect.Top ? cellRecord.__n5feceb66ffc86f38d952786c() + rowOffset : cellRecord.__n5feceb66ffc86f38d952786c());
          cellRecord.__n6b86b273ff34fce19d6b804e(cellRecord.__n6b86b273ff34fce19d6b804e() > sourceRect.Top ? cellRecord.__n6b86b273ff34fce19d6b804e() + rowOffset : cellRecord.__n6b86b273ff34fce19d6b804e());
          cellRecord.__nd4735e3a265e16eee03f5971(cellRecord.__n2c624232cdd221771294dfbb() > sourceRect.Left ? cellRecord.__n2c624232cdd221771294dfbb() + columnOffset : cellRecord.__n2c624232cdd221771294dfbb());
          cellRecord.__n4e07408562bedb8b60ce05c1(cellRecord.__n4e07408562bedb8b60ce05c1() > sourceRect.Left ? cellRecord.__n4e07408562bedb8b60ce05c1() + columnOffset : cellRecord.__n4e07408562bedb8b60ce05c1());
        }
        // The old size (recordLength + 4) and the new size are both passed because the rewritten
        // tokens can change the record length. recordLength is then set to the new size so the
        // scan lands on the next record.
        this.WriteRecordAt(index, recordLength + 4, formulaRecord.GetStoreSize(Version()) + 4, (BiffRecordRaw) formulaRecord, addToHandle);
        recordLength = formulaRecord.GetStoreSize(Version());
      }
      else if (recordCode == TBIFFRecord.Array)
      {
        ArrayFormula arrayRecord = RecordFactory2.ngu(this.dataProvider, index, Version()) as ArrayFormula;
        Ptg[] tokens = arrayRecord.__nef2d127de37b942baad06145();
        arrayRecord.__n5feceb66ffc86f38d952786c(book.FormulaUtil.cor(tokens, sourceSheetIndex, destSheetIndex, sourceRect, destIndex, destRect, arrayRecord.__n5feceb66ffc86f38d952786c() + 1, arrayRecord.__n2c624232cdd221771294dfbb() + 1));
        this.WriteRecordAt(index, recordLength + 4, arrayRecord.GetStoreSize(Version()) + 4, (BiffRecordRaw) arrayRecord, addToHandle);
        recordLength = arrayRecord.GetStoreSize(Version());
      }
      index += recordLength + 4;
    }
  }

  public void OffsetRowRecords(int sheetOffset, int rowOffset, int addToHandle)
  {
    int index = 0;
    // The stored row span is moved first, before the records are walked, and nothing checks for
    // negative results.
    this.firstRow += rowOffset;
    this.lastRow += rowOffset;
    while (index < neg)
    {
      TBIFFRecord recordCode = (TBIFFRecord) this.dataProvider.ReadInt16(index);
      int recordLength = this.dataProvider.ReadInt16(index + 2);
      // Array records are parsed and changed as objects and written back at their existing length.
      // String records are left as they are.
      if (recordCode == TBIFFRecord.Array)
      {
        ArrayFormula arrayRecord = (ArrayFormula) RecordFactory2.ngu(this.dataProvider, index, Version());
        arrayRecord.__nd4735e3a265e16eee03f5971(arrayRecord.__n2c624232cdd221771294dfbb() + rowOffset);
        arrayRecord.__n4e07408562bedb8b60ce05c1(arrayRecord.__n5feceb66ffc86f38d952786c() + rowOffset);
        arrayRecord.__nd4735e3a265e16eee03f5971(arrayRecord.__n5feceb66ffc86f38d952786c() + sheetOffset);
        arrayRecord.__n5feceb66ffc86f38d952786c(arrayRecord.__n3fdba35f04dc8c462986c992() + sheetOffset);
        int length = recordLength + 4;
        this.WriteRecordAt(index, length, length, (BiffRecordRaw) arrayRecord, addToHandle);
      }
      else if (recordCode != TBIFFRecord.String)
      {
        // For all other record types, the value read by ReadVersionedValue is raised by
        // sheetOffset and the count from ReadRecordCount is raised by rowOffset, both directly in
        // the bytes.
        int value = ReadVersionedValue(index);
        WriteSheetIndex(index, value + sheetOffset);
        int count = ReadRecordCount(index);
        WriteRecordCount(index, count + rowOffset);
        // MulBlank and MulRK records also get their inner row data moved by
        // MulBlankRecord.AdjustRowIndex.
        if (recordCode == TBIFFRecord.MulBlank || recordCode == TBIFFRecord.MulRK)
          MulBlankRecord.AdjustRowIndex(this.dataProvider, index, recordLength, Version(), rowOffset);
      }
      index += recordLength + 4;
    }
  }

  /// <summary>
  /// Parses formula records.
  /// </summary>
  /// <param name="book"></param>
  /// <param name="ptgs"></param>
  /// <param name="columnOrder"></param>
  public void RemapFormulaIndexes(XlsWorkbook book, int[] ptgs, int columnOrder)
  {
    // An empty buffer (neg = 0) skips the loop, but a null ptgs array throws even then.
    if (ptgs == null)
      throw new ArgumentNullException(RecordTableEnumerator.b("", 11));
    int index1 = 0;
    while (index1 < neg)
    {
      TBIFFRecord tbiffRecord = (TBIFFRecord) this.dataProvider.ReadInt16(index1);
      int length = this.dataProvider.ReadInt16(index1 + 2);
      if (tbiffRecord == TBIFFRecord.Formula || tbiffRecord == TBIFFRecord.Array)
      {
        IFormulaTokenSink record = (IFormulaTokenSink) RecordFactory2.ngu(this.dataProvider, index1, Version());
        Ptg[] tokens = record.__n5feceb66ffc86f38d952786c();
        // The token setter runs only when coq returns true. Every Formula and Array record is
        // still written back, and columnOrder is passed in WriteRecordAt's final slot.
        if (book.FormulaUtil.coq(tokens, ptgs))
          record.__n5feceb66ffc86f38d952786c(tokens);
        BiffRecordRaw biffRecord = (BiffRecordRaw) record;
        this.WriteRecordAt(index1, length + 4, biffRecord.GetStoreSize(Version()) + 4, biffRecord, columnOrder);
        length = biffRecord.GetStoreSize(Version());
      }
      index1 += length + 4;
    }
  }

  /// <summary>
  /// Parses formula records.
  /// </summary>
  /// <param name="book"></param>
  /// <param name="columnDic"></param>
  /// <param name="columnOrder"></param>
  public void RemapFormulaIndexMap(
    XlsWorkbook book,
    IDictionary<int, int> columnDic,
    int columnOrder)
  {
    // It works like RemapFormulaIndexes, except the tokens go through cor with a dictionary
    // instead of an index array.
    if (columnDic == null)
      throw new ArgumentNullException(RecordTableEnumerator.b("", 2));
    int index1 = 0;
    while (index1 < neg)
    {
      TBIFFRecord tbiffRecord = (TBIFFRecord) this.dataProvider.ReadInt16(index1);
      int length = this.dataProvider.ReadInt16(index1 + 2);
      if (tbiffRecord == TBIFFRecord.Formula || tbiffRecord == TBIFFRecord.Array)
      {
        IFormulaTokenSink record = (IFormulaTokenSink) RecordFactory2.ngu(this.dataProvider, index1, Version());
        Ptg[] tokens = record.__n5feceb66ffc86f38d952786c();
        if (book.FormulaUtil.cor(tokens, columnDic))
          record.__n5feceb66ffc86f38d952786c(tokens);
        BiffRecordRaw biffRecord = (BiffRecordRaw) record;
        this.WriteRecordAt(index1, length + 4, biffRecord.GetStoreSize(Version()) + 4, biffRecord, columnOrder);
        length = biffRecord.GetStoreSize(Version());
      }
      index1 += length + 4;
    }
  }

  [CLSCompliant(false)]
  internal void ReplaceFormulaTokens(
    XlsWorkbook book,
    int preSheetIndex,
    int column,
    CellRangeRecord cellRecord)
  {
    int handle = book.ReservedHandle.__n811786ad1ae74adfdd20dd03();
    // When HasMultiRkBlank is set, FlushCellBlock runs before the byte scan, using the handle
    // taken from the workbook.
    if (HasMultiRkBlank)
      FlushCellBlock(false, handle);
    // Returns early when this buffer's row span does not overlap the range bounded by the cell
    // record's two row accessors.
    if (this.firstRow > cellRecord.__n4e07408562bedb8b60ce05c1() || this.lastRow < cellRecord.__n2c624232cdd221771294dfbb())
      return;
    bool flag;
    int index = FindRecord(cellRecord.__n2c624232cdd221771294dfbb(), out flag);
    int row = -1;
    while (index < neg)
    {
      TBIFFRecord recordCode = (TBIFFRecord) this.dataProvider.ReadInt16(index);
      int recordLength = this.dataProvider.ReadInt16(index + 2);
      if (recordCode != TBIFFRecord.Array && recordCode != TBIFFRecord.String)
      {
        // Rows come in rising order from the FindRecord position, so the first row past the upper
        // bound ends the whole scan.
        row = ReadRecordCount(index);
        if (row > cellRecord.__n4e07408562bedb8b60ce05c1())
          return;
        if (row >= cellRecord.__n2c624232cdd221771294dfbb() && recordCode == TBIFFRecord.Formula)
        {
          FormulaRecord2 formulaRecord = (FormulaRecord2) RecordFactory2.ngu(this.dataProvider, index, Version());
          // These flag changes are made only on the parsed object. They reach the buffer only if
          // the matching branch below writes the record back.
          formulaRecord.uys(true);
          formulaRecord.uyp(true);
          formulaRecord.uyt(false);
          Ptg[] tokens = formulaRecord.uyu();
          // Only a formula made of a single tExp token that points at preSheetIndex and column
          // gets new tokens built from cellRecord.
          if (tokens != null && tokens.Length == 1 && tokens[0].TokenCode == FormulaToken.tExp)
          {
            SharedExpPtg ptgExp = (SharedExpPtg) tokens[0];
            if (ptgExp.__n19581e27de7ced00ff1ce50b() == preSheetIndex && ptgExp.__n2c624232cdd221771294dfbb() == column)
            {
              tokens = FormulaUtil.cor(cellRecord, (IWorkbook) book, formulaRecord.__n4b227777d4dd1fc61c6f884f(), row);
              formulaRecord.uyv(tokens);
              int length = formulaRecord.GetStoreSize(Version());
              this.WriteRecordAt(index, recordLength + 4, length + 4, (BiffRecordRaw) formulaRecord, handle);
              recordLength = length;
            }
          }
        }
      }
      index += recordLength + 4;
    }
  }

  /// <summary>
  /// Remaps the shared string indexes of the label records.
  /// </summary>
  /// <param name="sheetIndexes"></param>
  public void MeasureRecords(List<int> sheetIndexes)
  {
    if (sheetIndexes == null)
      throw new ArgumentNullException(RecordTableEnumerator.b("", 3));
    // Indexes are written back in place with no size change, so the scan steps by the original
    // lengths.
    int offset = 0;
    while (offset < neg)
    {
      TBIFFRecord recordCode = (TBIFFRecord) this.dataProvider.ReadInt16(offset);
      int recordLength = this.dataProvider.ReadInt16(offset + 2);
      if (recordCode == TBIFFRecord.LabelSST)
      {
        int index = LabelSstRecord.ReadIndex(this.dataProvider, offset, Version());
        // Example: a stored index of 2 with sheetIndexes [7, 4, 9] becomes 9. An index of 3 or
        // more is left unchanged.
        if (index < sheetIndexes.Count)
        {
          index = sheetIndexes[index];
          LabelSstRecord.WriteIndex(this.dataProvider, offset, index, Version());
        }
      }
      offset += recordLength + 4;
    }
  }

  /// <summary>
  /// Finds with the specified string in all worksheet on cell basis.
  /// </summary>
  /// <param name="pos"></param>
  /// <param name="rowIndex"></param>
  /// <param name="value"></param>
  /// <param name="flags"></param>
  /// <param name="col"></param>
  /// <param name="RegArray"></param>
  /// <param name="book"></param>
  /// <returns></returns>
  public List<long> FindCellAddresses(
    int pos,
    int rowIndex,
    string value,
    FindType flags,
    int col,
    bool RegArray,
    XlsWorkbook book)
  {
    // Forwards to FindCells with ExcelFindOptions.None and passes the other arguments unchanged.
    return FindCells(pos, rowIndex, value, flags, ExcelFindOptions.None, col, RegArray, book);
  }
}
