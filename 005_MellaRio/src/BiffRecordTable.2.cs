/*
 * Keeps BIFF records in one byte store reached through dataProvider, each as a two-byte type and a
 * two-byte length followed by that many payload bytes, with dataEnd marking the end of used data.
 * The search methods start at an offset from ReadNextOffset, step from record to record with
 * FindNextCell, pass over Array and String records that follow a formula, and return 1-based cell
 * indices from CellReference.GetCellIndex. Other methods rewrite cell style or SST indices in
 * place while walking the store from offset zero. Each append or insert calls
 * EnsureAdditionalCapacity before writing and then moves dataEnd forward by the bytes written.
 * FindMatchingCells first calls FlushPendingRecords, which moves record data and then marks the
 * table as sorted with no pending records.
 */
using System;
using System.Collections.Generic;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet;

/// <summary>
/// Represents simple table of records.
/// </summary>
internal partial class BiffRecordTable : System.IDisposable, IRecordStorage, CellBase
{
	public List<long> FindMatchingCells(int firstRow, int lastRow, double doubleValue, FindType findType, bool findFirst, XlsWorkbook book)
	{
		// The flags are tested bit by bit, so a FindType holding both FormulaValue and Number
		// searches formula results and plain numbers in one pass; a value with neither flag
		// throws.
		bool findFormulas = (findType & FindType.FormulaValue) != 0;
		bool findNumbers = (findType & FindType.Number) != 0;
		if (!findFormulas && !findNumbers)
		{
			throw new ArgumentException("", "");
		}
		List<long> result = new List<long>();
		// A table with no data, or a requested row range that lies wholly outside minRow..maxRow,
		// yields an empty list without reading any record.
		if (dataProvider == null || dataEnd <= 0 || lastRow < minRow || firstRow > maxRow)
		{
			return result;
		}
		// Pending records are flushed before reading, so the scan sees the store after
		// ShiftRecordData has run.
		FlushPendingRecords(false, book.ReservedHandle.GetAllocationMask());
		bool found;
		int pos = ReadNextOffset(firstRow, out found);
		while (pos < dataEnd)
		{
			TBIFFRecord type = (TBIFFRecord)dataProvider.ReadInt16(pos);
			int length = dataProvider.ReadInt16(pos + 2);
			int row = ReadRowIndex(pos);
			int column = ReadColumnIndex(pos);
			found = false;
			if (column > lastRow)
			{
				return result;
			}
			if (type == TBIFFRecord.Formula)
			{
				if (findFormulas)
				{
					FormulaRecord3 formula = (FormulaRecord3)BiffRecordFactory.ParseRecord(dataProvider, pos, GetInputVersion());
					// The cached double result of the formula is compared with exact equality, so
					// values that differ only by rounding do not match.
					found = formula.GetDoubleValue() == doubleValue;
				}
				// A record spans its 4-byte header plus its payload, so a formula at offset 100
				// with length 20 is followed by the next record at 124.
				int next = pos + length + 4;
				if (next < dataEnd)
				{
					TBIFFRecord nextType = (TBIFFRecord)dataProvider.ReadInt16(next);
					// Array and String records after a formula belong to that formula; pos moves
					// onto the last of them so the FindNextCell call at the end of the loop lands
					// on the next real cell.
					while (nextType == TBIFFRecord.Array || nextType == TBIFFRecord.String)
					{
						pos = next;
						next = FindNextCell(next);
						nextType = (TBIFFRecord)dataProvider.ReadInt16(next);
					}
				}
			}
			else if ((type == TBIFFRecord.Number || type == TBIFFRecord.RK) && findNumbers)
			{
				IValueRecord valueRecord = (IValueRecord)BiffRecordFactory.ParseRecord(dataProvider, pos, GetInputVersion());
				found = valueRecord.GetDoubleValue() == doubleValue;
			}
			if (found)
			{
				// Row and column are stored zero-based here and passed to GetCellIndex one-based.
				result.Add(CellReference.GetCellIndex(column + 1, row + 1));
				// With findFirst set, the list holds at most one index.
				if (findFirst)
				{
					return result;
				}
			}
			pos = FindNextCell(pos);
		}
		return result;
	}

	/// <summary>
	/// Unlike FindMatchingCells, this search takes no type flags and does not flush pending records
	/// before scanning.
	/// </summary>
	public List<long> FindMatchingBoolCells(int firstRow, int lastRow, byte nValue, bool bIsError, bool findFirst, XlsWorkbook wrkb)
	{
		List<long> result = new List<long>();
		if (dataProvider == null || dataEnd <= 0 || lastRow < minRow || firstRow > maxRow)
		{
			return result;
		}
		bool found;
		int pos = ReadNextOffset(firstRow, out found);
		while (pos < dataEnd)
		{
			TBIFFRecord type = (TBIFFRecord)dataProvider.ReadInt16(pos);
			int length = dataProvider.ReadInt16(pos + 2);
			int row = ReadRowIndex(pos);
			int column = ReadColumnIndex(pos);
			found = false;
			if (column > lastRow)
			{
				return result;
			}
			if (type == TBIFFRecord.Formula)
			{
				// Formula cells are never matched here; they are only stepped over together with
				// their trailing Array and String records.
				int next = pos + length + 4;
				if (next < dataEnd)
				{
					TBIFFRecord nextType = (TBIFFRecord)dataProvider.ReadInt16(next);
					while ((next < dataEnd && nextType == TBIFFRecord.Array) || nextType == TBIFFRecord.String)
					{
						pos = next;
						next = FindNextCell(next);
						nextType = (TBIFFRecord)dataProvider.ReadInt16(next);
					}
				}
			}
			else if (type == TBIFFRecord.BoolErr)
			{
				BoolErrCell boolError = (BoolErrCell)BiffRecordFactory.ParseRecord(dataProvider, pos, GetInputVersion());
				// A match needs both the error flag and the stored byte to agree, so a boolean and
				// an error code with the same byte value stay apart.
				found = boolError.IsError() == bIsError && boolError.GetValue() == nValue;
			}
			if (found)
			{
				result.Add(CellReference.GetCellIndex(column + 1, row + 1));
				if (findFirst)
				{
					return result;
				}
			}
			pos = FindNextCell(pos);
		}
		return result;
	}

	/// <summary>
	/// Walks every record from offset zero and adds the 1-based index of each LabelSST cell whose
	/// string index is a key of sstTable; a null or empty table leaves cells unchanged.
	/// </summary>
	public void CollectRowRanges(Dictionary<int, object> sstTable, List<long> cells)
	{
		if (sstTable == null || sstTable.Count == 0 || dataEnd <= 0)
		{
			return;
		}
		int pos = 0;
		while (pos < dataEnd)
		{
			TBIFFRecord type = (TBIFFRecord)dataProvider.ReadInt16(pos);
			if (type == TBIFFRecord.LabelSST)
			{
				int sstIndex = LabelSstRecord.ReadSstIndex(dataProvider, pos, GetInputVersion());
				if (sstTable.ContainsKey(sstIndex))
				{
					int row = ReadRowIndex(pos) + 1;
					int column = ReadColumnIndex(pos) + 1;
					cells.Add(CellReference.GetCellIndex(column, row));
				}
			}
			pos = FindNextCell(pos);
		}
	}

	/// <summary>
	/// Returns the offset just past the record at pos and past any Array or String records right
	/// after it; the result can equal or exceed dataEnd when the store ends there.
	/// </summary>
	public int SkipRecord(int pos)
	{
		if (pos >= dataEnd)
		{
			return pos;
		}
		TBIFFRecord type;
		do
		{
			int length = dataProvider.ReadInt16(pos + 2);
			pos += 4 + length;
			if (pos >= dataEnd)
			{
				return pos;
			}
			type = (TBIFFRecord)dataProvider.ReadInt16(pos);
		}
		while (type == TBIFFRecord.Array || type == TBIFFRecord.String);
		return pos;
	}

	/// <summary>
	/// Every cell record whose style index is minIndex or higher gets newIndex, so several styles
	/// can collapse onto one value; Array and String records carry no style and are left alone.
	/// </summary>
	public void AdvanceRecords(int minIndex, int newIndex)
	{
		int pos = 0;
		while (pos < dataEnd)
		{
			TBIFFRecord type = (TBIFFRecord)dataProvider.ReadInt16(pos);
			int length = dataProvider.ReadInt16(pos + 2);
			if (type != TBIFFRecord.Array && type != TBIFFRecord.String)
			{
				ushort style = ReadCellStyle(pos, false);
				if (style >= minIndex)
				{
					WriteCellStyle(pos, (ushort)newIndex);
				}
			}
			// Steps by header plus payload length rather than FindNextCell, so every record,
			// including Array and String ones, is visited.
			pos += length + 4;
		}
	}

	/// <summary>
	/// Remaps string indices of LabelSST records in place through sstMap and reports each new index
	/// to proc; indices missing from the map are left as they are.
	/// </summary>
	public void InvokeForEachRecord(Dictionary<int, int> sstMap, RowVisitHandler proc)
	{
		if (sstMap == null)
		{
			throw new ArgumentNullException("");
		}
		if (sstMap.Count == 0)
		{
			return;
		}
		int pos = 0;
		while (pos < dataEnd)
		{
			TBIFFRecord type = (TBIFFRecord)dataProvider.ReadInt16(pos);
			int length = dataProvider.ReadInt16(pos + 2);
			if (type == TBIFFRecord.LabelSST)
			{
				int index = LabelSstRecord.ReadSstIndex(dataProvider, pos, GetInputVersion());
				int newIndex;
				if (sstMap.TryGetValue(index, out newIndex))
				{
					index = newIndex;
					LabelSstRecord.WriteSstIndex(dataProvider, pos, index, GetInputVersion());
					proc.Invoke(index);
				}
			}
			pos += length + 4;
		}
	}

	/// <summary>
	/// The header is written at the old dataEnd and the payload right after it, e.g. length 10 at
	/// dataEnd 100 puts the header at 100..103, data at 104..113 and leaves dataEnd at 114;
	/// InfillInternalData must write exactly length bytes or later records are misread.
	/// </summary>
	public void AppendRecord(short index, short length, BiffRecordRaw record, int formulaFunctionEventsRealizationMask)
	{
		EnsureAdditionalCapacity(dataEnd + 4 + length, formulaFunctionEventsRealizationMask);
		dataProvider.WriteInt16(dataEnd, index);
		dataEnd += 2;
		dataProvider.WriteInt16(dataEnd, length);
		dataEnd += 2;
		record.InfillInternalData(dataProvider, dataEnd, GetInputVersion());
		dataEnd += length;
	}

	/// <summary>
	/// Adds record to the end of this record table.
	/// </summary>
	/// <param name="index">BIFF-record's index.</param>
	/// <param name="length">Length of data stored in record.</param>
	/// <param name="data">Record data.</param>
	[CLSCompliant(false)]
	public void AppendRawRecord(short index, short length, byte[] data, int formulaFunctionEventsRealizationMask)
	{
		EnsureAdditionalCapacity(dataEnd + 4 + length, formulaFunctionEventsRealizationMask);
		dataProvider.WriteInt16(dataEnd, index);
		dataEnd += 2;
		dataProvider.WriteInt16(dataEnd, length);
		dataEnd += 2;
		// Exactly length bytes are copied from data, so data must hold at least that many.
		dataProvider.WriteBytes(dataEnd, data, 0, (int)length);
		dataEnd += length;
	}

	/// <summary>
	/// Adds some raw data to this record table.
	/// </summary>
	/// <param name="iLength">Length of raw data.</param>
	/// <param name="rawData">Raw data array.</param>
	/// <remarks>You can't use this method without understanding Excel's binary records format.</remarks>
	public void AppendBytes(int iLength, byte[] rawData, int formulaFunctionEventsRealizationMask)
	{
		// No header is written, so rawData must already hold complete records or the table can no
		// longer be walked.
		EnsureAdditionalCapacity(dataEnd + iLength, formulaFunctionEventsRealizationMask);
		dataProvider.WriteBytes(dataEnd, rawData, 0, iLength);
		dataEnd += iLength;
	}

	/// <summary>
	/// Adds some raw data to this record table.
	/// </summary>
	/// <param name="iPosition">Position of insertion.</param>
	/// <param name="iLength">Length of raw data.</param>
	/// <param name="rawData">Raw data array.</param>
	/// <remarks>You can't use this method without understanding Excel's binary records format.</remarks>
	public void InsertBytes(int iPosition, int iLength, byte[] rawData, int formulaFunctionEventsRealizationMask)
	{
		EnsureAdditionalCapacity(dataEnd + iLength, formulaFunctionEventsRealizationMask);
		bool bMove;
		// bMove set from ReadNextOffset makes the method call ProtectWriteAccess on that offset
		// and start again from the top.
		int pos = ReadNextOffset(iPosition, out bMove);
		if (bMove)
		{
			ProtectWriteAccess(pos);
			InsertBytes(iPosition, iLength, rawData, formulaFunctionEventsRealizationMask);
			return;
		}
		// The tail from pos to dataEnd is moved up by iLength first so the inserted bytes
		// overwrite nothing.
		dataProvider.MoveMemory(pos + iLength, pos, dataEnd - pos);
		dataProvider.WriteBytes(pos, rawData, 0, iLength);
		dataEnd += iLength;
	}

	/// <summary>
	/// Adds multiple records to this record table.
	/// </summary>
	/// <param name="records">Records to add.</param>
	[CLSCompliant(false)]
	public void WriteRecords(BiffRecordRaw[] records, byte[] rawData, bool cacheRecords, int formulaFunctionEventsRealizationMask)
	{
		int count = records.Length;
		int recordsSize = 0;
		int recordsCount = 0;
		// Totals header plus store size for all records first, so capacity is reserved once before
		// any record is appended.
		while (recordsCount < count)
		{
			BiffRecordRaw record = records[recordsCount];
			recordsSize += 4 + record.GetStoreSize(GetInputVersion());
			recordsCount++;
		}
		EnsureAdditionalCapacity(dataEnd + recordsSize, formulaFunctionEventsRealizationMask);
		for (int recordIndex = 0; recordIndex < count; recordIndex++)
		{
			BiffRecordRaw record = records[recordIndex];
			// Record code and store size are cast to short to fill the two-byte header fields.
			AppendRecord((short)record.RecordCode, (short)record.GetStoreSize(GetInputVersion()), record, formulaFunctionEventsRealizationMask);
		}
	}

	public void FlushPendingRecords(bool preserve, int formulaFunctionEventsRealizationMask)
	{
		if (!HasPendingRecords())
		{
			return;
		}
		MulBlankRecord mulBlank = (MulBlankRecord)BiffRecordFactory.CreateRecord(TBIFFRecord.MulBlank);
		MulRkRecord mulRk = (MulRkRecord)BiffRecordFactory.CreateRecord(TBIFFRecord.MulRK);
		int size;
		List<int> offsets = CollectRowOffsets(mulBlank, mulRk, out size);
		// When CollectRowOffsets reports no extra bytes, nothing is moved and the pending flag
		// stays as it was.
		if (size == 0)
		{
			return;
		}
		EnsureAdditionalCapacity(dataEnd + size, formulaFunctionEventsRealizationMask);
		ShiftRecordData(offsets, size, mulBlank, mulRk, preserve);
		SetHasPendingRecords(false);
		SetSorted(true);
		// cachedIndex and cachedColumn are set to -1 after the data has been shifted, so no
		// position computed before the shift is kept in them.
		cachedIndex = -1;
		cachedColumn = -1;
	}
}
