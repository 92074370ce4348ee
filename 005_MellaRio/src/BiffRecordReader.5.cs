/*
 * Keeps a packed buffer of BIFF records in dataProvider, each a 4-byte header (type code, body
 * size) followed by its body, with dataLength counting the bytes in use. The formula helpers
 * rewrite token and sheet indexes inside parsed formulas through lookup maps. LocateRecord scans
 * record headers, resuming from the cached PendingRow/PendingColumn position when it can, to find
 * where an index falls, and steps into MulRK/MulBlank ranges through TryLocateRecord. The write
 * and move helpers resize a slot in place by shifting the bytes after it and growing capacity in
 * blockSize steps, while TrackRecordIndex keeps the minRow/maxColumn bounds that LocateRecord
 * checks first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;

internal partial class BiffRecordReader : IDisposable, IRecordStorage, IBiffRecordSink
{
	/// <summary>
	/// Tokens store a 1-based index that is mapped as 0-based: a stored 3 becomes key 2, and a map
	/// entry {2→5} writes back 6. Keys missing from the map keep their value. The result is true
	/// whenever any ExpressionToken was visited, even if its value did not change.
	/// </summary>
	private bool ApplyIndexMap(FormulaRecord4 formula, Dictionary<int, int> indexMap)
	{
		if (formula == null)
			throw new ArgumentNullException();
		if (indexMap == null)
			throw new ArgumentNullException();

		bool changed = false;

		Ptg[] ptgs = formula.GetInternalPtgStack();
		formula.GetStoreSize(GetVersion());

		int length = ptgs.Length;
		for (int i = 0; i < length; ++i)
		{
			ExpressionToken token = ptgs[i] as ExpressionToken;
			if (token == null)
				continue;

			int index = token.GetIndex() - 1;
			int newIndex;
			if (indexMap.ContainsKey(index))
				newIndex = indexMap[index];
			else
				newIndex = index;

			token.SetIndex((ushort)(newIndex + 1));
			changed = true;
		}
		return changed;
	}

	/// <summary>
	/// Sheet references are handled before plain tokens. External ones only remap their extern-name
	/// index, which is used as is without the 1-based shift. Local ones are resolved to a sheet
	/// name, optionally renamed through sheetNames, and registered in destinationBook to obtain the
	/// new index.
	/// </summary>
	private bool RemapFormulaSheets(FormulaRecord4 formula, Dictionary<string, string> sheetNames, XlsWorkbook sourceBook, XlsWorkbook destinationBook, Dictionary<int, int> tokenIndexMap, Dictionary<int, int> nameIndexMap)
	{
		if (formula == null)
			throw new ArgumentNullException();
		if (sourceBook == null)
			throw new ArgumentNullException();
		if (tokenIndexMap == null)
			throw new ArgumentNullException();

		bool changed = false;

		Ptg[] ptgs = formula.GetInternalPtgStack();
		formula.GetStoreSize(GetVersion());

		int length = ptgs.Length;
		for (int i = 0; i < length; ++i)
		{
			Ptg ptg = ptgs[i];

			SheetReferencePtg refPtg = ptg as SheetReferencePtg;
			if (refPtg != null)
			{
				ushort sheetReference = refPtg.GetSheetIndex();

				if (sourceBook.IsExternalReference(sheetReference))
				{
					ExternNamePtg externNamePtg = ptg as ExternNamePtg;
					if (externNamePtg == null)
						continue;

					int nameIndex = externNamePtg.GetNameIndex();
					int newNameIndex;
					if (nameIndexMap.ContainsKey(nameIndex))
						newNameIndex = nameIndexMap[nameIndex];
					else
						newNameIndex = nameIndex;

					externNamePtg.SetNameIndex((ushort)newNameIndex);
					changed = true;
					continue;
				}

				string sheetName = sourceBook.GetSheetNameByReference(sheetReference);
				if (sheetNames != null && sheetNames.ContainsKey(sheetName))
					sheetName = sheetNames[sheetName];

				int newIndex = destinationBook.AddSheetReference(sheetName);
				refPtg.SetSheetIndex((ushort)newIndex);
				changed = true;
				continue;
			}

			ExpressionToken token = ptg as ExpressionToken;
			if (token == null)
				continue;

			// Other expression tokens use the same 1-based to 0-based mapping as ApplyIndexMap.
			int index = token.GetIndex() - 1;
			int newTokenIndex;
			if (tokenIndexMap.ContainsKey(index))
				newTokenIndex = tokenIndexMap[index];
			else
				newTokenIndex = index;

			token.SetIndex((ushort)(newTokenIndex + 1));
			changed = true;
		}
		return changed;
	}

	/// <summary>
	/// cellRecordTypes is read as flat pairs of stored record type and cell type code. Only the
	/// first pair whose type matches the code at offset decides the result, and no match gives
	/// false.
	/// </summary>
	private bool ContainsRecordCode(CellRecord7 record, int offset)
	{
		if (record == null)
			throw new ArgumentNullException();

		TBIFFRecord type = (TBIFFRecord)dataProvider.ReadInt16(offset);

		int length = cellRecordTypes.Length;
		for (int i = 0; i < length; i += 2)
		{
			if (cellRecordTypes[i] == type)
				return cellRecordTypes[i + 1] == record.TypeCode;
		}
		return false;
	}

	/// <summary>
	/// The +4 sizes below add the record header to the body size.
	/// </summary>
	private int ShiftRecordBlock(int offset, int column, int blockSize)
	{
		BiffRecordRaw record = RecordFactory2.GetRecord(dataProvider, offset, GetVersion());
		IRecordHolder holder = (IRecordHolder)record;
		int oldSize = record.GetStoreSize(GetVersion()) + 4;
		// The holder record is split at column and its old bytes are removed. Each piece is then
		// inserted at offset, but offset advances only past the first piece, so the returned value
		// points just after that first piece.
		CellRecord7[] cells = holder.Split(column);
		int count = cells.Length;

		int newSize = 0;
		for (int i = 0; i < count; i++)
		{
			if (record != null)
				newSize += record.GetStoreSize(GetVersion()) + 4;
		}

		int increase = newSize - oldSize;
		EnsureCapacity(dataLength + increase, blockSize);
		MoveRecordData(offset, oldSize, 0, null, blockSize);

		for (int i = 0; i < count; i++)
		{
			BiffRecordRaw cell = (BiffRecordRaw)cells[i];
			if (cell == null)
				continue;

			int size = cell.GetStoreSize(GetVersion()) + 4;
			MoveRecordData(offset, 0, size, cell, blockSize);
			if (i == 0)
				offset += size;
		}
		return offset;
	}

	private void WriteRecord(int offset, CellRecord7 cell)
	{
		IRecordHolder holder = (IRecordHolder)RecordFactory2.GetRecord(dataProvider, offset, GetVersion());
		holder.InsertCell(cell);
	}

	/// <summary>
	/// Resizes the slot at offset from oldSize to newSize by moving the tail that follows it and
	/// adjusting dataLength. A null record with newSize 0 deletes the slot, and oldSize 0 opens a
	/// gap. When a record is given, its header and body are written into the slot.
	/// </summary>
	private void MoveRecordData(int offset, int oldSize, int newSize, BiffRecordRaw record, int blockSize)
	{
		int increase = newSize - oldSize;
		if (increase > 0)
			EnsureCapacity(increase + dataLength, blockSize);

		if (oldSize != newSize)
		{
			int tail = dataLength - offset - oldSize;
			if (tail > 0)
				dataProvider.MoveMemory(offset + newSize, offset + oldSize, tail);

			dataLength += newSize - oldSize;
		}

		if (record == null)
			return;

		dataProvider.WriteInt16(offset, (short)record.TypeCode);
		dataProvider.WriteInt16(offset + 2, (short)record.GetStoreSize(GetVersion()));
		record.InfillInternalData(dataProvider, offset + 4, GetVersion());
	}

	/// <summary>
	/// Computes the combined size of the records including their headers, resizes the slot the same
	/// way MoveRecordData does, and then writes the records one after another.
	/// </summary>
	private void WriteRecordList(int offset, int oldSize, IList records, int blockSize)
	{
		if (records == null)
			throw new ArgumentNullException();

		int newSize = 0;
		int count = records.Count;
		for (int i = 0; i < count; i++)
		{
			BiffRecordRaw record = (BiffRecordRaw)records[i];
			int size = record.GetStoreSize(GetVersion());
			newSize += size + 4;
		}

		int increase = newSize - oldSize;
		if (increase > 0)
			EnsureCapacity(increase + dataLength, blockSize);

		if (oldSize != newSize)
		{
			int tail = dataLength - offset - oldSize;
			if (tail > 0)
				dataProvider.MoveMemory(offset + newSize, offset + oldSize, tail);

			dataLength += newSize - oldSize;
		}

		for (int i = 0; i < count; i++)
		{
			BiffRecordRaw record = (BiffRecordRaw)records[i];
			dataProvider.WriteInt16(offset, (short)record.TypeCode);
			dataProvider.WriteInt16(offset + 2, (short)record.GetStoreSize(GetVersion()));
			record.InfillInternalData(dataProvider, offset, GetVersion());
			offset += record.Length + 4;
		}
	}

	private int FindRecordOffset(int index, out bool found)
	{
		bool isInCell;
		return LocateRecord(index, out found, out isInCell, false);
	}

	/// <summary>
	/// Returns the offset of the first record whose address reaches index, or dataLength when none
	/// does. found is true when that address is at most index.
	/// </summary>
	private int LocateRecord(int index, out bool found, out bool isInCell, bool isExact)
	{
		found = false;
		isInCell = false;

		if (index < minRow)
			return 0;
		if (dataLength <= 0)
			return 0;

		int offset;
		int current;

		if (index <= maxColumn)
		{
			offset = 0;
			bool usePending = index >= PendingRow && PendingRow >= 0;
			// Starting size at -4 makes the first step add zero, so the scan begins exactly at the
			// start offset.
			int size = -4;
			bool checkMulRecords = IsMulRecordsEnabled();

			if (usePending)
			{
				offset = PendingColumn;
				current = PendingRow;
			}
			else
			{
				current = minRow;
			}

			while (true)
			{
				offset = offset + (size + 4);
				if (offset >= dataLength)
				{
					current = int.MaxValue;
					break;
				}

				// One 64-bit read takes the type from bytes 0–1, the size from bytes 2–3, and
				// after a total shift of 48 bits the 16-bit address from bytes 6–7.
				long header = dataProvider.ReadInt64(offset);
				TBIFFRecord type = (TBIFFRecord)(header & 0xffff);
				header >>= 16;
				size = (int)(header & 0xffff);

				// String and Array records carry no address, so current keeps the previous
				// record's value.
				if (type != TBIFFRecord.String && type != TBIFFRecord.Array)
				{
					header >>= 32;
					if (GetCellAddressSize() != 4)
						current = dataProvider.ReadInt32(offset + 4 + 4);
					else
						current = (int)(header & 0xffff);

					if (checkMulRecords && (type == TBIFFRecord.MulRK || type == TBIFFRecord.MulBlank))
					{
						if (TryLocateRecord(ref offset, size, current, index, ref isInCell, type, isExact))
							break;
					}
				}

				if (current >= index)
					break;
			}
		}
		else
		{
			offset = dataLength;
			current = int.MaxValue;
		}

		found = current <= index;
		// The cache is updated only when the index lands on a whole record, not inside a Mul
		// record.
		if (found && !isInCell)
		{
			PendingRow = current;
			PendingColumn = offset;
		}
		return offset;
	}

	/// <summary>
	/// The last address is read from the final addressSize/2 bytes of the body, and index must lie
	/// in first..last. With isExact set, offset moves to the item itself: MulRK items take 6 bytes
	/// and MulBlank items 2, so with first=3, index=5 and an addressSize of 4 in a MulRK, offset
	/// grows by 4+4+12.
	/// </summary>
	private bool TryLocateRecord(ref int offset, int size, int first, int index, ref bool isInCell, TBIFFRecord type, bool isExact)
	{
		int addressSize = GetCellAddressSize();
		int lastOffset = offset + 4 + size - addressSize / 2;

		int last;
		if (addressSize == 4)
			last = dataProvider.ReadInt16(lastOffset);
		else
			last = dataProvider.ReadInt32(lastOffset);

		if (first > index)
			return false;
		if (last < index)
			return false;

		isInCell = true;

		int itemSize;
		if (type == TBIFFRecord.MulRK)
			itemSize = 6;
		else
			itemSize = 2;

		if (isExact)
		{
			PendingRow = first;
			PendingColumn = offset;
			int shift = index - first;
			offset = offset + 4 + addressSize + shift * itemSize;
		}
		return true;
	}

	private void EnsureCapacity(int size, int blockSize)
	{
		// Rounds up to the next multiple of blockSize strictly above size: 100 with a block of 64
		// gives 128, and 128 gives 192.
		int capacity = size / blockSize * blockSize + blockSize;
		dataProvider.EnsureCapacity(capacity);
	}

	private void TrackRecordIndex(int index)
	{
		if (index < 0)
			throw new ArgumentOutOfRangeException();

		// A negative minRow means no index has been tracked yet.
		minRow = minRow >= 0 ? Math.Min(minRow, index) : index;
		maxColumn = Math.Max(maxColumn, index);
	}
}
