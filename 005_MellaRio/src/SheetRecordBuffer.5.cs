/*
 * Reads, scans and re-encodes a sheet's cell records, stored back to back in dataProvider as a
 * 2-byte record code, a 2-byte body length and the body. ScanRecord and ComputeNextOffset find
 * records by row through FindRecord, and ScanRecord caches a hit in PendingRow and cachedOffset.
 * The formula helpers parse Formula and Array records with RecordFactory2.ngu and pass on their
 * Ptg tokens, either per record through ForEachRecord callbacks or into a dictionary.
 * RewriteRecordStream compacts the stream in place to 16-bit row and column fields. RebuildStream
 * first sizes its result with MeasureRecords, then writes a widened copy into a new provider that
 * replaces the old one.
 */
using System;
using System.Collections.Generic;

using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetRecordBuffer : IDisposable, IRecordStorage, IIndexedRecord
{
	/// <summary>
	/// ForEachRecord callback: only Formula and Array records are acted on, and values must be a
	/// bool[] or the cast throws.
	/// </summary>
	public void ApplyBoolArrayFormula(TBIFFRecord recordType, int offset, object values)
	{
		if (recordType == TBIFFRecord.Formula || recordType == TBIFFRecord.Array)
		{
			IFormulaTokenSink sink = RecordFactory2.ngu(dataProvider, offset, Version()) as IFormulaTokenSink;
			FormulaUtil.cor(sink.__n5feceb66ffc86f38d952786c(), (bool[])values);
		}
	}

	/// <summary>
	/// Like ApplyBoolArrayFormula, except that values must be an int[].
	/// </summary>
	public void ApplyIntArrayFormula(TBIFFRecord recordType, int offset, object values)
	{
		if (recordType == TBIFFRecord.Formula || recordType == TBIFFRecord.Array)
		{
			IFormulaTokenSink sink = RecordFactory2.ngu(dataProvider, offset, Version()) as IFormulaTokenSink;
			Ptg[] tokens = sink.__n5feceb66ffc86f38d952786c();
			FormulaUtil.cor(tokens, (int[])values);
		}
	}

	/// <summary>
	/// Only the first handle takes effect; once dataProvider is set, later calls change nothing.
	/// </summary>
	internal void AttachBuffer(IntPtr handle)
	{
		if (dataProvider == null)
		{
			dataProvider = UnitConverter.upy(handle);
		}
	}

	public void EnumerateBoolFormulas(bool[] values)
	{
		ForEachRecord(new RecordCallback(ApplyBoolArrayFormula), values);
	}

	public void EnumerateIntFormulas(int[] values)
	{
		ForEachRecord(new RecordCallback(ApplyIntArrayFormula), values);
	}

	/// <summary>
	/// Returns the row of the first record with code recordType from startRow up to endRow. It
	/// returns endRow + 1 when no such record is in range or the range goes past lastRow.
	/// </summary>
	public int ScanRecord(TBIFFRecord recordType, int startRow, int endRow)
	{
		if (startRow > lastRow || endRow > lastRow)
			return endRow + 1;

		bool found;
		int offset = FindRecord(startRow, out found);
		if (!found && offset >= dataLength)
			return endRow + 1;

		// FindRecord lands either on startRow itself or on the next stored record, whose row is
		// then read from it.
		int row = found ? startRow : ReadRecordCount(offset);
		if (offset >= dataLength)
			row = endRow + 1;

		TBIFFRecord code = (TBIFFRecord)dataProvider.ReadInt16(offset);
		while (row <= endRow && code != recordType)
		{
			offset = SkipRecord(offset);
			if (offset < dataLength)
			{
				code = (TBIFFRecord)dataProvider.ReadInt16(offset);
				// String and Array records keep the row of the cell record before them, so the row
				// is read only from other records.
				if (code != TBIFFRecord.String && code != TBIFFRecord.Array)
					row = ReadRecordCount(offset);
			}
			else
			{
				row = endRow + 1;
			}
		}

		if (row <= endRow && offset < dataLength)
		{
			PendingRow = row;
			cachedOffset = offset;
		}

		return row;
	}

	/// <summary>
	/// Returns the row of the record FindRecord lands on, or defaultRow + 1 when that offset is at
	/// or past ByteCount.
	/// </summary>
	public int ComputeNextOffset(int row, int defaultRow)
	{
		bool found;
		int offset = FindRecord(row, out found);
		return offset < ByteCount ? ReadRecordCount(offset) : defaultRow + 1;
	}

	/// <summary>
	/// Walks every record from offset 0 and, for each Formula or Array record, adds keys to cells
	/// for the tokens it holds.
	/// </summary>
	internal void CollectFormulaCells(Dictionary<int, object> cells)
	{
		if (cells == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 8));

		int offset = 0;
		while (offset < dataLength)
		{
			TBIFFRecord code = (TBIFFRecord)dataProvider.ReadInt16(offset);
			if (code == TBIFFRecord.Formula || code == TBIFFRecord.Array)
			{
				IFormulaTokenSink sink = (IFormulaTokenSink)RecordFactory2.ngu(dataProvider, offset, Version());
				Ptg[] tokens = sink.__n5feceb66ffc86f38d952786c();
				StoreFormulaTokens(cells, tokens);
			}
			offset = SkipRecord(offset);
		}
	}

	/// <summary>
	/// Each FormulaTokenHolder adds its aypo() value minus one as a key with a null value. A
	/// repeated key overwrites the earlier entry, and a null token array adds nothing.
	/// </summary>
	private void StoreFormulaTokens(Dictionary<int, object> cells, Ptg[] tokens)
	{
		if (cells == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 18));

		if (tokens == null)
			return;

		for (int i = tokens.Length - 1; i >= 0; i--)
		{
			FormulaTokenHolder holder = tokens[i] as FormulaTokenHolder;
			if (holder != null)
			{
				cells[holder.aypo() - 1] = null;
			}
		}
	}

	/// <summary>
	/// Writes each record as its code, its store size for Version() and its body. Capacity is not
	/// checked here, so the caller must leave room for all of them.
	/// </summary>
	private void WriteRawRecords(int offset, BiffRecordRaw[] records)
	{
		for (int i = 0; i < records.Length; i++)
		{
			BiffRecordRaw record = records[i];
			dataProvider.WriteInt16(offset, (short)record.RecordCode);
			offset += 2;
			int size = record.GetStoreSize(Version());
			dataProvider.WriteInt16(offset, (short)size);
			offset += 2;
			record.InfillInternalData(dataProvider, offset, Version());
			offset += size;
		}
	}

	/// <summary>
	/// Compacts the stream in place on the same provider. Cell records go from 32-bit to 16-bit row
	/// and column fields, and Formula and Array records are re-encoded from the 2007 layout to the
	/// 97-2003 one.
	/// </summary>
	private void RewriteRecordStream()
	{
		if (OffsetWidth() == 4 || dataLength == 0)
			return;

		int readOffset = 0;
		int writeOffset = 0;
		int maxRow = 65535;
		int maxColumn = 255;

		// In this case the whole stream is dropped: both row bounds and the length become zero.
		if (firstRow > maxColumn)
		{
			firstRow = 0;
			lastRow = 0;
			dataLength = writeOffset;
			return;
		}

		while (readOffset < dataLength)
		{
			TBIFFRecord code = (TBIFFRecord)dataProvider.ReadInt16(readOffset);
			readOffset += 2;
			int length = dataProvider.ReadInt16(readOffset);
			readOffset += 2;

			if (code == TBIFFRecord.Array || code == TBIFFRecord.String)
			{
				if (code != TBIFFRecord.Array)
				{
					dataProvider.CopyTo(readOffset - 4, dataProvider, writeOffset, length + 4);
					writeOffset += length + 4;
				}
				else
				{
					BiffRecordRaw record = RecordFactory2.ngu(dataProvider, readOffset - 4, ExcelVersion.Version2007);
					int size = record.GetStoreSize(ExcelVersion.Version97to2003);
					dataProvider.WriteInt16(writeOffset, (short)code);
					writeOffset += 2;
					dataProvider.WriteInt16(writeOffset, (short)size);
					writeOffset += 2;
					record.InfillInternalData(dataProvider, writeOffset, ExcelVersion.Version97to2003);
					writeOffset += size;
				}
			}
			else
			{
				int row = dataProvider.ReadInt32(readOffset);
				int column = dataProvider.ReadInt32(readOffset + 4);
				// The first cell beyond 65535 rows or 255 columns ends the walk. It and every
				// later record are cut off when dataLength is set to writeOffset.
				if (column > maxColumn || row > maxRow)
					break;

				lastRow = column;
				dataProvider.WriteInt16(writeOffset, (short)code);
				writeOffset += 2;

				if (code == TBIFFRecord.Formula)
				{
					FormulaRecord2 formula = (FormulaRecord2)RecordFactory2.ngu(dataProvider, readOffset - 4, ExcelVersion.Version2007);
					int size = formula.GetStoreSize(ExcelVersion.Version97to2003);
					dataProvider.WriteInt16(writeOffset, (short)size);
					writeOffset += 2;
					FormulaRecord2.uyp(formula.uyu(), true);
					formula.InfillInternalData(dataProvider, writeOffset, ExcelVersion.Version97to2003);
					writeOffset += size;
				}
				else
				{
					// The body shrinks by 4 bytes because row and column each drop from 4 bytes to
					// 2. For length 14, newLength is 10: row 2, column 2 and the 6 remaining
					// bytes. The copy carries 4 extra bytes, which the next record overwrites,
					// since writeOffset advances only by newLength - 4.
					int newLength = length - 4;
					dataProvider.WriteInt16(writeOffset, (short)newLength);
					writeOffset += 2;
					dataProvider.WriteUInt16(writeOffset, (ushort)row);
					writeOffset += 2;
					dataProvider.WriteInt16(writeOffset, (short)column);
					writeOffset += 2;
					dataProvider.CopyTo(readOffset + 8, dataProvider, writeOffset, newLength);
					writeOffset += newLength - 4;
				}
			}

			readOffset += length;
		}

		dataLength = writeOffset;
	}

	/// <summary>
	/// Widens a 16-bit stream into a new provider from GetHandle(), the reverse of
	/// RewriteRecordStream. Capacity is rounded up to whole blocks: size 1000 with blockSize 256
	/// gives (3 + 1) * 256 = 1024.
	/// </summary>
	private void RebuildStream(int blockSize)
	{
		if (OffsetWidth() == 8)
			return;

		if (dataLength == 0)
			return;

		int readOffset = 0;
		int writeOffset = 0;
		DataProvider target = UnitConverter.upy(GetHandle());
		List<FormulaRecord2> formulas = new List<FormulaRecord2>();
		// MeasureRecords parses Formula records in stream order, so formulaIndex below takes them
		// in that same order.
		int size = MeasureRecords(formulas);
		target.EnsureCapacity((size / blockSize + 1) * blockSize);
		int formulaIndex = 0;

		while (readOffset < dataLength)
		{
			TBIFFRecord code = (TBIFFRecord)dataProvider.ReadInt16(readOffset);
			readOffset += 2;
			int length = dataProvider.ReadInt16(readOffset);
			readOffset += 2;

			if (code == TBIFFRecord.Array || code == TBIFFRecord.String)
			{
				if (code != TBIFFRecord.Array)
				{
					int recordSize = length + 4;
					dataProvider.CopyTo(readOffset - 4, target, writeOffset, recordSize);
					writeOffset += recordSize;
				}
				else
				{
					BiffRecordRaw record = RecordFactory2.ngu(dataProvider, readOffset - 4, ExcelVersion.Version97to2003);
					int recordSize = record.GetStoreSize(ExcelVersion.Version2007);
					target.WriteInt16(writeOffset, (short)code);
					writeOffset += 2;
					target.WriteInt16(writeOffset, (short)recordSize);
					writeOffset += 2;
					record.InfillInternalData(target, writeOffset, ExcelVersion.Version2007);
					writeOffset += recordSize;
				}
			}
			else
			{
				int row = dataProvider.ReadUInt16(readOffset);
				int column = dataProvider.ReadUInt16(readOffset + 2);
				target.WriteInt16(writeOffset, (short)code);
				writeOffset += 2;

				if (code == TBIFFRecord.Formula)
				{
					FormulaRecord2 formula = formulas[formulaIndex];
					FormulaRecord2.uyp(formula.uyu(), false);
					formulaIndex++;
					WriteSharedRecord(target, ref writeOffset, formula);
				}
				else
				{
					WriteCellBlock(target, ref writeOffset, readOffset, code, length, row, column);
				}
			}

			readOffset += length;
		}

		// The bytes written must equal the size MeasureRecords predicted; otherwise this throws
		// before the old provider is replaced.
		if (size != writeOffset)
			throw new InvalidOperationException(RecordTableEnumerator.b("", 11));

		dataLength = writeOffset;
		// The cached scan positions point at old offsets, so they are cleared before the old
		// provider is disposed and swapped out.
		PendingRow = -1;
		cachedOffset = -1;
		dataProvider.Dispose();
		dataProvider = target;
	}

	/// <summary>
	/// Writes the length and body of a non-formula cell record, with row and column widened to 32
	/// bits; the caller has already written the code. MulRK and MulBlank also widen their trailing
	/// last-column field. For a MulBlank of length 10, newLength is 16: row 4, column 4, entries 4,
	/// last column 4.
	/// </summary>
	private void WriteCellBlock(DataProvider target, ref int offset, int sourceOffset, TBIFFRecord code, int length, int row, int column)
	{
		bool isMultiple = code == TBIFFRecord.MulRK || code == TBIFFRecord.MulBlank;
		int newLength = length + 4;
		if (isMultiple)
			newLength += 2;

		target.EnsureCapacity(offset + newLength + 2);
		target.WriteInt16(offset, (short)newLength);
		offset += 2;
		target.WriteInt32(offset, row);
		offset += 4;
		target.WriteInt32(offset, column);
		offset += 4;
		dataProvider.CopyTo(sourceOffset + 4, target, offset, length);
		// The copy starts after the 16-bit row and column, but the offset advances only over the
		// length - 4 body bytes that remain.
		offset += length - 4;

		if (isMultiple)
		{
			// The old 16-bit last column is in the final two bytes of the source body, and its
			// 32-bit form is written over that copied value.
			int lastColumn = dataProvider.ReadInt16(sourceOffset + length - 2);
			target.WriteInt32(offset - 2, lastColumn);
			offset += 2;
		}
	}

	/// <summary>
	/// Writes the formula's 2007 store size and then its body; the caller writes the record code.
	/// </summary>
	private void WriteSharedRecord(DataProvider target, ref int offset, FormulaRecord2 formula)
	{
		int size = formula.GetStoreSize(ExcelVersion.Version2007);
		target.WriteInt16(offset, (short)size);
		offset += 2;
		target.EnsureCapacity(offset + size);
		formula.InfillInternalData(target, offset, ExcelVersion.Version2007);
		offset += size;
	}

	/// <summary>
	/// Predicts RebuildStream's output size with the same per-record rules: 4 header bytes each,
	/// cell records grow by 4, and MulRK and MulBlank grow by 6. Strings keep their length, and
	/// Formula and Array records take their 2007 store size. Parsed Formula records are added to
	/// formulas for reuse.
	/// </summary>
	private int MeasureRecords(List<FormulaRecord2> formulas)
	{
		if (formulas == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 5));

		int offset = 0;
		int size = 0;

		while (offset < dataLength)
		{
			TBIFFRecord code = (TBIFFRecord)dataProvider.ReadInt16(offset);
			int length = dataProvider.ReadInt16(offset + 2);

			if (code == TBIFFRecord.String)
			{
				size += length + 4;
			}
			else if (code == TBIFFRecord.Array)
			{
				ArrayFormula arrayFormula = (ArrayFormula)RecordFactory2.ngu(dataProvider, offset, Version());
				size += arrayFormula.GetStoreSize(ExcelVersion.Version2007) + 4;
			}
			else if (code == TBIFFRecord.Formula)
			{
				FormulaRecord2 formula = (FormulaRecord2)RecordFactory2.ngu(dataProvider, offset, Version());
				formulas.Add(formula);
				size += formula.GetStoreSize(ExcelVersion.Version2007) + 4;
			}
			else if (code == TBIFFRecord.MulRK || code == TBIFFRecord.MulBlank)
			{
				size += length + 4 + 6;
			}
			else
			{
				size += length + 4 + 4;
			}

			offset += length + 4;
		}

		return size;
	}

	/// <summary>
	/// Counts records by following each length field from offset 0 up to dataLength.
	/// </summary>
	private int CountRecords()
	{
		int offset = 0;
		int count = 0;

		while (offset < dataLength)
		{
			int length = dataProvider.ReadInt16(offset + 2);
			offset += length + 4;
			count++;
		}

		return count;
	}
}
