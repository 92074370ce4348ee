internal partial class BiffRecordBlock : System.IDisposable, MellaRio.Core.Parser.Biff_Records.IRecordStorage, CellRecordHandle
{
	/// <summary>
	/// Rewrites the shared-formula reference of one formula record, found by SeekRecord from index;
	/// it returns without change when no record is found, when the record is not a Formula, when
	/// the formula has no tokens, or when its first token is not a SharedFormulaRef.
	/// </summary>
	public void RebaseRecord(int index, int row, int column, int reservedHandle)
	{
		bool found;
		int offset = SeekRecord(index, out found);
		if (!found)
		{
			return;
		}
		MellaRio.Core.Parser.Biff_Records.TBIFFRecord recordType = (MellaRio.Core.Parser.Biff_Records.TBIFFRecord)dataProvider.ReadInt16(offset);
		if (recordType == MellaRio.Core.Parser.Biff_Records.TBIFFRecord.Formula)
		{
			FormulaRecord formula = RecordFactory.ngw(dataProvider, offset, Version2()) as FormulaRecord;
			MellaRio.Core.Parser.Biff_Records.Formula.Ptg[] tokens = formula.uyx();
			if (tokens == null || tokens.Length == 0)
			{
				return;
			}
			SharedFormulaRef sharedRef = tokens[0] as SharedFormulaRef;
			if (sharedRef != null)
			{
				// Row and column are stored into the first token and then written back through
				// uyy, so the re-serialized record carries the new position.
				sharedRef.__nef2d127de37b942baad06145(row);
				sharedRef.__ne7f6c011776e8db7cd330b54(column);
				formula.uyy(tokens);
				// The record size adds 4 for the type and length header that precedes every record
				// body; the same value is passed as both the old and the new size.
				int recordSize = formula.GetStoreSize(Version2()) + 4;
				InsertRecordData(offset, recordSize, recordSize, formula, reservedHandle);
			}
		}
	}

	/// <summary>
	/// Runs SeekRecord only for its found flag and discards the offset it returns.
	/// </summary>
	public bool ContainsRecord(int index)
	{
		bool found;
		SeekRecord(index, out found);
		return found;
	}

	public void CopyRecordsFrom(BiffRecordBlock source, int reservedHandle, nint buffer)
	{
		if (source == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("懠暢晤捦", 10));
		}
		// An empty source leaves this block untouched, including its Version, worksheet and
		// workbook.
		if (source.dataLength <= 0)
		{
			return;
		}
		Version = source.Version;
		worksheet = source.worksheet;
		workbook = source.workbook;
		int startIndex = source.StartIndex();
		int endIndex = source.EndIndex();
		// When this block has no data yet, the source bytes are copied whole from offset 0 after
		// storage of the same length is prepared.
		if (dataProvider == null || dataLength <= 0)
		{
			dataLength = source.dataLength;
			AttachBuffer(buffer);
			EnsureStorage(dataLength, reservedHandle);
			source.dataProvider.CopyTo(0, dataProvider, 0, dataLength);
		}
		else
		{
			// Otherwise a gap is opened at the offset of the source's first index. Example:
			// dataLength 200, insertOffset 80, source length 50 gives a 120-byte tail moved from
			// 80 to 130, the source copied into bytes 80 to 129, and dataLength becoming 250.
			MoveRows(startIndex, endIndex, reservedHandle);
			bool found;
			int insertOffset = SeekRecord(startIndex, out found);
			int tailLength = dataLength - insertOffset;
			int sourceLength = source.dataLength;
			// Storage is grown before MoveMemory, because the tail is shifted past the old
			// dataLength.
			EnsureStorage(dataLength + sourceLength, reservedHandle);
			if (tailLength > 0)
			{
				dataProvider.MoveMemory(insertOffset + sourceLength, insertOffset, tailLength);
			}
			source.dataProvider.CopyTo(0, dataProvider, insertOffset, sourceLength);
			dataLength += sourceLength;
		}
		// A negative neg marks a block with no span yet, so it takes the source span as is;
		// otherwise the span is widened to cover both.
		if (neg < 0)
		{
			neg = startIndex;
			LastRow = endIndex;
		}
		else
		{
			neg = System.Math.Min(neg, startIndex);
			LastRow = System.Math.Max(LastRow, endIndex);
		}
		// Byte offsets have moved, so both values are set to -1 and no position held from before
		// the copy is reused.
		savedOffset = -1;
		CurrentColumnIndex = -1;
	}

	public void MoveCellRange(int sourceSheetIndex, int targetSheetIndex, System.Drawing.Rectangle sourceRect, int targetIndex, System.Drawing.Rectangle targetRect, int reservedHandle, MellaRio.Core.Spreadsheet.XlsWorkbook book)
	{
		// Does nothing for a block with no data or a negative neg.
		if (dataProvider != null && dataLength > 0 && neg >= 0)
		{
			int offset = 0;
			// Each record is a 2-byte type, a 2-byte body length and the body, so the next record
			// starts at offset + length + 4.
			while (offset < dataLength)
			{
				MellaRio.Core.Parser.Biff_Records.TBIFFRecord recordType = (MellaRio.Core.Parser.Biff_Records.TBIFFRecord)dataProvider.ReadInt16(offset);
				int length = dataProvider.ReadInt16(offset + 2);
				if (recordType == MellaRio.Core.Parser.Biff_Records.TBIFFRecord.Formula)
				{
					FormulaRecord formula = RecordFactory.ngw(dataProvider, offset, Version2()) as FormulaRecord;
					MellaRio.Core.Parser.Biff_Records.Formula.Ptg[] tokens = formula.uyx();
					// The tokens are adjusted by the workbook's FormulaUtil with both sheet
					// indexes and rectangles, plus two values read from the record, each
					// incremented by one.
					formula.uyy(book.FormulaUtil.cnf(tokens, sourceSheetIndex, targetSheetIndex, sourceRect, targetIndex, targetRect, formula.__n4b227777d4dd1fc61c6f884f() + 1, formula.__nef2d127de37b942baad06145() + 1));
					// On a same-sheet move, when uyq is 1 and the cell table has an entry for uyp,
					// the bounds of that entry are shifted too.
					if (sourceSheetIndex == targetSheetIndex && formula.uyq == 1 && worksheet.CellRecords.Table.ayly().ContainsKey(formula.uyp))
					{
						CellRange2 range = worksheet.CellRecords.Table.ayly()[formula.uyp];
						range.__n5feceb66ffc86f38d952786c(tokens);
						// Only bounds past the source rectangle move. Example: sourceRect.Top 5
						// and targetRect.Top 12 give rowShift 7, so a bound of 8 becomes 15 while
						// a bound of 3 stays.
						int rowShift = targetRect.Top - sourceRect.Top;
						int columnShift = targetRect.Left - sourceRect.Left;
						range.__nd4735e3a265e16eee03f5971((range.__n5feceb66ffc86f38d952786c() > sourceRect.Top) ? (range.__n5feceb66ffc86f38d952786c() + rowShift) : range.__n5feceb66ffc86f38d952786c());
						range.__n6b86b273ff34fce19d6b804e((range.__n6b86b273ff34fce19d6b804e() > sourceRect.Top) ? (range.__n6b86b273ff34fce19d6b804e() + rowShift) : range.__n6b86b273ff34fce19d6b804e());
						range.__nd4735e3a265e16eee03f5971((range.__n2c624232cdd221771294dfbb() > sourceRect.Left) ? (range.__n2c624232cdd221771294dfbb() + columnShift) : range.__n2c624232cdd221771294dfbb());
						range.__n4e07408562bedb8b60ce05c1((range.__n4e07408562bedb8b60ce05c1() > sourceRect.Left) ? (range.__n4e07408562bedb8b60ce05c1() + columnShift) : range.__n4e07408562bedb8b60ce05c1());
					}
					// The record is replaced using its old size and its new store size; length
					// then takes the new size so the loop steps past the rewritten record, not the
					// old one.
					InsertRecordData(offset, length + 4, formula.GetStoreSize(Version2()) + 4, formula, reservedHandle);
					length = formula.GetStoreSize(Version2());
				}
				else if (recordType == MellaRio.Core.Parser.Biff_Records.TBIFFRecord.Array)
				{
					ArrayFormulaRecord2 arrayRecord = RecordFactory.ngw(dataProvider, offset, Version2()) as ArrayFormulaRecord2;
					MellaRio.Core.Parser.Biff_Records.Formula.Ptg[] arrayTokens = arrayRecord.__nef2d127de37b942baad06145();
					arrayRecord.__n5feceb66ffc86f38d952786c(book.FormulaUtil.cnf(arrayTokens, sourceSheetIndex, targetSheetIndex, sourceRect, targetIndex, targetRect, arrayRecord.__n5feceb66ffc86f38d952786c() + 1, arrayRecord.__n2c624232cdd221771294dfbb() + 1));
					int recordSize = length + 4;
					InsertRecordData(offset, recordSize, arrayRecord.GetStoreSize(Version2()) + 4, arrayRecord, reservedHandle);
					length = arrayRecord.GetStoreSize(Version2());
				}
				offset += length + 4;
			}
		}
	}

	/// <summary>
	/// Moves every record by the given deltas in place, after first moving neg and LastRow by
	/// rowDelta.
	/// </summary>
	public void ShiftRows(int columnDelta, int rowDelta, int reservedHandle)
	{
		int offset = 0;
		neg += rowDelta;
		LastRow += rowDelta;
		while (offset < dataLength)
		{
			short value = dataProvider.ReadInt16(offset);
			MellaRio.Core.Parser.Biff_Records.TBIFFRecord recordType = (MellaRio.Core.Parser.Biff_Records.TBIFFRecord)value;
			int length = dataProvider.ReadInt16(offset + 2);
			// Array records are parsed, changed and written back with their old size as both the
			// old and the new size.
			if (recordType == MellaRio.Core.Parser.Biff_Records.TBIFFRecord.Array)
			{
				ArrayFormulaRecord2 arrayRecord = (ArrayFormulaRecord2)RecordFactory.ngw(dataProvider, offset, Version2());
				arrayRecord.__nd4735e3a265e16eee03f5971(arrayRecord.__n2c624232cdd221771294dfbb() + rowDelta);
				arrayRecord.__n4e07408562bedb8b60ce05c1(arrayRecord.__n5feceb66ffc86f38d952786c() + rowDelta);
				arrayRecord.__nd4735e3a265e16eee03f5971(arrayRecord.__n5feceb66ffc86f38d952786c() + columnDelta);
				arrayRecord.__n5feceb66ffc86f38d952786c(arrayRecord.__n3fdba35f04dc8c462986c992() + columnDelta);
				int recordSize = length + 4;
				InsertRecordData(offset, recordSize, recordSize, arrayRecord, reservedHandle);
			}
			else if (recordType != MellaRio.Core.Parser.Biff_Records.TBIFFRecord.String)
			{
				int column = ReadVersionedIndex(offset);
				WriteRecordField(offset, column + columnDelta);
				int row = ReadRecordField(offset);
				WriteTrailingField(offset, row + rowDelta);
				// MulBlank and MulRK records also get rowDelta applied through
				// MulBlankRecord.AddToField over their body length.
				if (recordType == MellaRio.Core.Parser.Biff_Records.TBIFFRecord.MulBlank || recordType == MellaRio.Core.Parser.Biff_Records.TBIFFRecord.MulRK)
				{
					MulBlankRecord.AddToField(dataProvider, offset, length, Version2(), rowDelta);
				}
			}
			offset += length + 4;
		}
	}

	/// <summary>
	/// Every Formula and Array record is parsed and written back; the tokens are replaced only when
	/// FormulaUtil.cne reports a change for the given sheet indexes.
	/// </summary>
	public void RemapArrayFormulas(MellaRio.Core.Spreadsheet.XlsWorkbook book, int[] sheetIndexes, int reservedHandle)
	{
		if (sheetIndexes == null)
		{
			throw new System.ArgumentNullException(nameof(sheetIndexes));
		}
		int offset = 0;
		while (offset < dataLength)
		{
			MellaRio.Core.Parser.Biff_Records.TBIFFRecord recordType = (MellaRio.Core.Parser.Biff_Records.TBIFFRecord)dataProvider.ReadInt16(offset);
			int length = dataProvider.ReadInt16(offset + 2);
			if (recordType == MellaRio.Core.Parser.Biff_Records.TBIFFRecord.Formula || recordType == MellaRio.Core.Parser.Biff_Records.TBIFFRecord.Array)
			{
				ArrayFormulaRecord record = (ArrayFormulaRecord)RecordFactory.ngw(dataProvider, offset, Version2());
				MellaRio.Core.Parser.Biff_Records.Formula.Ptg[] tokens = record.__n5feceb66ffc86f38d952786c();
				if (book.FormulaUtil.cne(tokens, sheetIndexes))
				{
					record.__n5feceb66ffc86f38d952786c(tokens);
				}
				MellaRio.Core.Parser.Biff_Records.BiffRecordRaw rawRecord = (MellaRio.Core.Parser.Biff_Records.BiffRecordRaw)record;
				InsertRecordData(offset, length + 4, rawRecord.GetStoreSize(Version2()) + 4, rawRecord, reservedHandle);
				// length takes the re-serialized size so the next offset is computed from the
				// bytes now in the buffer.
				length = rawRecord.GetStoreSize(Version2());
			}
			offset += length + 4;
		}
	}

	/// <summary>
	/// Works like RemapArrayFormulas, but the tokens are passed to FormulaUtil.cnf with the index
	/// map; the record is written back whether or not cnf reports a change.
	/// </summary>
	public void RemapFormulaReferences(MellaRio.Core.Spreadsheet.XlsWorkbook book, System.Collections.Generic.IDictionary<int, int> indexMap, int reservedHandle)
	{
		if (indexMap == null)
		{
			throw new System.ArgumentNullException(nameof(indexMap));
		}
		int offset = 0;
		while (offset < dataLength)
		{
			MellaRio.Core.Parser.Biff_Records.TBIFFRecord recordType = (MellaRio.Core.Parser.Biff_Records.TBIFFRecord)dataProvider.ReadInt16(offset);
			int length = dataProvider.ReadInt16(offset + 2);
			if (recordType == MellaRio.Core.Parser.Biff_Records.TBIFFRecord.Formula || recordType == MellaRio.Core.Parser.Biff_Records.TBIFFRecord.Array)
			{
				ArrayFormulaRecord record = (ArrayFormulaRecord)RecordFactory.ngw(dataProvider, offset, Version2());
				MellaRio.Core.Parser.Biff_Records.Formula.Ptg[] tokens = record.__n5feceb66ffc86f38d952786c();
				if (book.FormulaUtil.cnf(tokens, indexMap))
				{
					record.__n5feceb66ffc86f38d952786c(tokens);
				}
				MellaRio.Core.Parser.Biff_Records.BiffRecordRaw rawRecord = (MellaRio.Core.Parser.Biff_Records.BiffRecordRaw)record;
				InsertRecordData(offset, length + 4, rawRecord.GetStoreSize(Version2()) + 4, rawRecord, reservedHandle);
				length = rawRecord.GetStoreSize(Version2());
			}
			offset += length + 4;
		}
	}

	[System.CLSCompliant(false)]
	internal void ApplyRangeFormulas(MellaRio.Core.Spreadsheet.XlsWorkbook book, int row, int column, CellRange2 range)
	{
		int reservedHandle = book.ReservedHandle.__n811786ad1ae74adfdd20dd03();
		// nfh is called before any offsets are read, since it may change the stored records that
		// the scan below walks.
		if (HasMultiRKBlank2())
		{
			nfh(false, reservedHandle);
		}
		// Returns early when the span from neg to LastRow lies outside the two bounds of the
		// range, since no record can then match.
		if (neg > range.__n4e07408562bedb8b60ce05c1() || LastRow < range.__n2c624232cdd221771294dfbb())
		{
			return;
		}
		bool found;
		// The scan starts at the range's lower bound and stops at the first record whose row is
		// past the upper bound, so it relies on records being stored in row order.
		int offset = SeekRecord(range.__n2c624232cdd221771294dfbb(), out found);
		while (offset < dataLength)
		{
			MellaRio.Core.Parser.Biff_Records.TBIFFRecord recordType = (MellaRio.Core.Parser.Biff_Records.TBIFFRecord)dataProvider.ReadInt16(offset);
			int length = dataProvider.ReadInt16(offset + 2);
			// Array and String records are skipped without reading a row field.
			if (recordType != MellaRio.Core.Parser.Biff_Records.TBIFFRecord.Array && recordType != MellaRio.Core.Parser.Biff_Records.TBIFFRecord.String)
			{
				int recordRow = ReadRecordField(offset);
				if (recordRow > range.__n4e07408562bedb8b60ce05c1())
				{
					return;
				}
				if (recordRow >= range.__n2c624232cdd221771294dfbb() && recordType == MellaRio.Core.Parser.Biff_Records.TBIFFRecord.Formula)
				{
					FormulaRecord formula = (FormulaRecord)RecordFactory.ngw(dataProvider, offset, Version2());
					formula.uyv(true);
					formula.uys(true);
					formula.uyw(false);
					MellaRio.Core.Parser.Biff_Records.Formula.Ptg[] tokens = formula.uyx();
					// Only a formula made of exactly one tExp token whose two values equal row and
					// column is rebuilt from the range; other formulas in the range are left as
					// stored.
					if (tokens != null && tokens.Length == 1 && tokens[0].TokenCode == MellaRio.Core.Parser.Biff_Records.Formula.FormulaToken.tExp)
					{
						SharedFormulaRef sharedRef = (SharedFormulaRef)tokens[0];
						if (sharedRef.__n19581e27de7ced00ff1ce50b() == row && sharedRef.__n2c624232cdd221771294dfbb() == column)
						{
							tokens = MellaRio.Core.Spreadsheet.FormulaUtil.cnf(range, (MellaRio.Core.IWorkbook)book, formula.__n4b227777d4dd1fc61c6f884f(), recordRow);
							formula.uyy(tokens);
							int storeSize = formula.GetStoreSize(Version2());
							// The rebuilt formula replaces the old bytes, and length takes the new
							// store size so the scan stays aligned.
							InsertRecordData(offset, length + 4, storeSize + 4, formula, reservedHandle);
							length = storeSize;
						}
					}
				}
			}
			offset += length + 4;
		}
	}

	/// <summary>
	/// Rewrites the string index of every LabelSST record through indexMap. Example: a stored index
	/// 3 with indexMap 0, 2, 1, 5 becomes 5.
	/// </summary>
	public void MeasureRecords(System.Collections.Generic.List<int> indexMap)
	{
		if (indexMap == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("睋晏晜晐晇晌晏捌", 0));
		}
		int offset = 0;
		while (offset < dataLength)
		{
			MellaRio.Core.Parser.Biff_Records.TBIFFRecord recordType = (MellaRio.Core.Parser.Biff_Records.TBIFFRecord)dataProvider.ReadInt16(offset);
			int length = dataProvider.ReadInt16(offset + 2);
			if (recordType == MellaRio.Core.Parser.Biff_Records.TBIFFRecord.LabelSST)
			{
				int stringIndex = LabelSstRecord.ReadValue(dataProvider, offset, Version2());
				// Indexes at or beyond indexMap.Count are kept as stored.
				if (stringIndex < indexMap.Count)
				{
					LabelSstRecord.WriteValue(dataProvider, offset, indexMap[stringIndex], Version2());
				}
			}
			offset += length + 4;
		}
	}

	/// <summary>
	/// Delegates to FindMatchingRecords with ExcelFindOptions.None, so no extra find options apply.
	/// </summary>
	public System.Collections.Generic.List<long> FindCells(int firstRow, int lastRow, string text, MellaRio.FindType findType, int reservedHandle, bool firstOnly, MellaRio.Core.Spreadsheet.XlsWorkbook book)
	{
		return FindMatchingRecords(firstRow, lastRow, text, findType, MellaRio.ExcelFindOptions.None, reservedHandle, firstOnly, book);
	}
}
