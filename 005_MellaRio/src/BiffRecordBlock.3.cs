/*
 * Keeps one row's cell records in one growable byte buffer, each stored as a 2-byte code, a 2-byte
 * body length and the body, so every walk steps `length + 4` bytes until `dataLength`. Methods
 * append or insert records, rewrite shared-string indexes and flag fields in place, and expand or
 * pack multi-cell records. `ExpandMultiRecords` and `PackRecords` share the RK/blank flags, and
 * `ExpandMultiRecords` invalidates the cached lookup positions. The row's first and last index,
 * height, options and XF index are also held here and copied to and from a Row record.
 */
using System;
using System.Collections.Generic;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet;

internal partial class BiffRecordBlock : IDisposable, IRecordStorage, CellRecordHandle
{
	/// <summary>
	/// Skips Array and String records and rewrites any other record's flag field that is at least
	/// `minValue`; with `minValue` 20, a record holding 25 gets `newValue` and one holding 19 is
	/// left alone.
	/// </summary>
	public void ReplaceFlagsFrom(int minValue, int newValue)
	{
		int i = 0;
		while (i < dataLength)
		{
			TBIFFRecord tBIFFRecord = (TBIFFRecord)dataProvider.ReadInt16(i);
			int length = dataProvider.ReadInt16(i + 2);
			if (tBIFFRecord != TBIFFRecord.Array && tBIFFRecord != TBIFFRecord.String)
			{
				ushort value = ReadFlagsField(i, false);
				if (value >= minValue)
				{
					WriteFlagsField(i, (ushort)newValue);
				}
			}
			i += length + 4;
		}
	}

	public void RemapSharedStrings(Dictionary<int, int> map, AddIncreaseHandler onRemapped)
	{
		if (map == null)
		{
			// An empty map returns before the scan. A LabelSST index found as a key is overwritten
			// in place and the callback receives the new index: with map {3→7}, index 3 becomes 7
			// and `onRemapped(7)` fires.
			throw new ArgumentNullException("dict");
		}
		if (map.Count == 0)
		{
			return;
		}
		int i = 0;
		while (i < dataLength)
		{
			TBIFFRecord tBIFFRecord = (TBIFFRecord)dataProvider.ReadInt16(i);
			int length = dataProvider.ReadInt16(i + 2);
			if (tBIFFRecord == TBIFFRecord.LabelSST)
			{
				int stringIndex = LabelSstRecord.ReadValue(dataProvider, i, Version2());
				if (map.TryGetValue(stringIndex, out int value))
				{
					stringIndex = value;
					LabelSstRecord.WriteValue(dataProvider, i, stringIndex, Version2());
					onRemapped.Invoke(stringIndex);
				}
			}
			i += length + 4;
		}
	}

	/// <summary>
	/// Grows `dataLength` by the 4 header bytes plus the body; a 10-byte body adds 14.
	/// </summary>
	public void AppendRecord(short recordCode, short recordLength, BiffRecordRaw record, int growBy)
	{
		EnsureStorage(dataLength + 4 + recordLength, growBy);
		dataProvider.WriteInt16(dataLength, recordCode);
		dataLength += 2;
		dataProvider.WriteInt16(dataLength, recordLength);
		dataLength += 2;
		record.InfillInternalData(dataProvider, dataLength, Version2());
		dataLength += recordLength;
	}

	[CLSCompliant(false)]
	public void AppendRecord(short recordCode, short recordLength, byte[] data, int growBy)
	{
		EnsureStorage(dataLength + 4 + recordLength, growBy);
		dataProvider.WriteInt16(dataLength, recordCode);
		dataLength += 2;
		dataProvider.WriteInt16(dataLength, recordLength);
		dataLength += 2;
		dataProvider.WriteBytes(dataLength, data, 0, recordLength);
		dataLength += recordLength;
	}

	/// <summary>
	/// Writes no header, so `data` must already hold a whole record and `length` must cover it.
	/// </summary>
	public void AppendBytes(int length, byte[] data, int growBy)
	{
		EnsureStorage(dataLength + length, growBy);
		dataProvider.WriteBytes(dataLength, data, 0, length);
		dataLength += length;
	}

	public void InsertRecordBytes(int cellKey, int length, byte[] data, int growBy)
	{
		EnsureStorage(dataLength + length, growBy);
		int offset = SeekRecord(cellKey, out bool found);
		// When the key already has a record, `CompactRecords` is called at that offset and the
		// insert is retried.
		if (found)
		{
			CompactRecords(offset);
			InsertRecordBytes(cellKey, length, data, growBy);
			return;
		}
		// Shifts the tail right by `length` to open a gap at the sorted position before writing
		// into it.
		dataProvider.MoveMemory(offset + length, offset, dataLength - offset);
		dataProvider.WriteBytes(offset, data, 0, length);
		dataLength += length;
	}

	[CLSCompliant(false)]
	public void AppendRecords(BiffRecordRaw[] records, byte[] buffer, bool option, int growBy)
	{
		int count = records.Length;
		int totalSize = 0;
		// Sums every header and body first so storage grows once. The later `AppendRecord` calls
		// then find room already reserved.
		for (int i = 0; i < count; i++)
		{
			BiffRecordRaw record = records[i];
			totalSize += 4 + record.GetStoreSize(Version2());
		}
		EnsureStorage(dataLength + totalSize, growBy);
		for (int j = 0; j < count; j++)
		{
			BiffRecordRaw record = records[j];
			AppendRecord((short)record.RecordCode, (short)record.GetStoreSize(Version2()), record, growBy);
		}
	}

	public void ExpandMultiRecords(bool option, int growBy)
	{
		// The multi-record flag is set by `ExtractSharedFormulas` when it sees MulRK or MulBlank.
		if (!HasMultiRKBlank2())
		{
			return;
		}
		MulBlankRecord mulBlank = (MulBlankRecord)RecordFactory.GetRecord(TBIFFRecord.MulBlank);
		MulRkRecord mulRk = (MulRkRecord)RecordFactory.GetRecord(TBIFFRecord.MulRK);
		List<int> offsets = ComputeRecordOffsets(mulBlank, mulRk, out int extraSize);
		// Zero extra bytes means nothing to expand, so the flags are left unchanged.
		if (extraSize == 0)
		{
			return;
		}
		EnsureStorage(dataLength + extraSize, growBy);
		ShiftRecordData(offsets, extraSize, mulBlank, mulRk, option);
		HasMultiRKBlank3(false);
		HasRKBlank2(true);
		// Record offsets have moved, so the cached column and offset are reset to -1 to force
		// fresh lookups.
		CurrentColumnIndex = -1;
		savedOffset = -1;
	}

	public void PackRecords()
	{
		// Runs only after `ExpandMultiRecords` has set the RK/blank flag. The scan writes packed
		// records from the start of the buffer and leaves the new used length in `bounds.End`.
		if (dataLength > 0 && HasRKBlank3())
		{
			CellBounds bounds = new CellBounds();
			bounds.End = 0;
			KeySelector skipSelector = new KeySelector(SkipRecordRange);
			KeySelector writeSelector = new KeySelector(WriteRecordBlock);
			KeySelector copySelector = new KeySelector(CopyRecordToBuffer);
			ScanRecords(skipSelector, writeSelector, copySelector, bounds);
			dataLength = bounds.End;
			HasRKBlank2(false);
		}
	}

	public bool ExtractSharedFormulas(SSTDictionary sst, ref Dictionary<long, CellRange2> sharedFormulas)
	{
		if (sst == null)
		{
			throw new ArgumentNullException(nameof(sst));
		}
		int formulaIndex = -1;
		int formulaField = -1;
		int offset = 0;
		List<int> sharedOffsets = new List<int>();
		bool result = true;
		while (offset < dataLength)
		{
			if (offset < 0)
			{
				result = false;
				break;
			}
			// Reads the header as one little-endian Int32: the low 16 bits are the code and the
			// high 16 bits are the length.
			int header = dataProvider.ReadInt32(offset);
			TBIFFRecord tBIFFRecord = (TBIFFRecord)(header & 0xFFFF);
			int length = header >> 16;
			if (tBIFFRecord == TBIFFRecord.LabelSST)
			{
				// The string index sits 10 bytes into the record: 4 header bytes plus 6 body
				// bytes.
				int stringIndex = dataProvider.ReadInt32(offset + 6 + 4);
				sst.AddIncrease(stringIndex);
			}
			else if (tBIFFRecord == TBIFFRecord.SharedFormula2)
			{
				sharedOffsets.Add(offset);
				if (sharedFormulas == null)
				{
					sharedFormulas = new Dictionary<long, CellRange2>();
				}
				CellRange2 range = (CellRange2)RecordFactory.GetRecord(dataProvider, offset, Version2());
				// The key comes from the most recent Formula record (-1, -1 if none came before).
				// A second shared formula with the same key makes `Dictionary.Add` throw.
				long key = CellKeyFactory.GetCellKey(formulaField, formulaIndex);
				sharedFormulas.Add(key, range);
			}
			else if (tBIFFRecord == TBIFFRecord.Formula)
			{
				formulaIndex = ReadVersionedIndex(offset);
				formulaField = ReadRecordField(offset);
			}
			else if (tBIFFRecord == TBIFFRecord.MulRK || tBIFFRecord == TBIFFRecord.MulBlank)
			{
				options |= StorageOptions.HasMultiRKBlank;
			}
			offset += length + 4;
		}
		// Works from the last collected offset back, so changes at a later offset leave the
		// earlier saved offsets in place.
		for (int i = sharedOffsets.Count - 1; i >= 0; i--)
		{
			CompactRecords(sharedOffsets[i]);
		}
		return result;
	}

	[CLSCompliant(false)]
	internal void LoadRowRecord(RowOptionFlags row, bool readBounds)
	{
		if (readBounds)
		{
			neg = (int)row.FirstIndex();
			LastRow = row.LastIndex();
		}
		optionFlags = (RowOptionFlags.OptionFlags)row.Options();
		net = row.Height();
		xfIndex = row.GetXfIndex();
	}

	[CLSCompliant(false)]
	internal RowOptionFlags CreateRowRecord(XlsWorkbook workbook)
	{
		RowOptionFlags row = (RowOptionFlags)RecordFactory.GetRecord(TBIFFRecord.Row);
		// Bounds are -1 on an empty row, so they are clamped to 0 before the ushort cast.
		row.SetFirstIndex((ushort)Math.Max(0, neg));
		row.SetLastIndex((ushort)Math.Max(0, LastRow));
		row.SetHeight(net);
		row.SetOptions((int)optionFlags);
		// An XF index above the workbook's maximum is replaced with the workbook default.
		row.SetXfIndex((xfIndex <= workbook.MaxXFCount) ? xfIndex : ((ushort)workbook.DefaultXFIndex));
		return row;
	}

	/// <summary>
	/// Copies height, options and XF index but not the row bounds.
	/// </summary>
	public void CopyRowOptions(BiffRecordBlock source)
	{
		net = source.net;
		optionFlags = source.optionFlags;
		xfIndex = source.GetXfIndex();
	}

	public void ResetRowOptions()
	{
		// Replaces the whole options value, clearing every flag except ShowOutlineGroups.
		optionFlags = RowOptionFlags.OptionFlags.ShowOutlineGroups;
	}

	public void ExtendBounds(int first, int last)
	{
		// An empty block or unset start takes `first` as is; otherwise it keeps the smaller value,
		// so with `neg` 5 and `first` 3 the start becomes 3.
		neg = (((dataLength == 0) || (neg < 0)) ? first : (neg = Math.Min(neg, first)));
		LastRow = Math.Max(last, LastRow);
	}

	public void SetStorageUnitSize(int unitSize, int growBy, ExcelVersion version)
	{
		// A unit size of 4 compacts the records and 8 rebuilds the stream, matching the BIFF8 and
		// 2007+ branches of `ChangeVersion`. Any other size throws.
		if (StorageUnitSize() == unitSize)
		{
			return;
		}
		switch (unitSize)
		{
		case 4:
			CompactRecords();
			break;
		case 8:
			RebuildStream(growBy);
			break;
		default:
			throw new NotSupportedException();
		}
		Version = version;
	}

	public int GetCellXfIndex(int column)
	{
		int offset = LocateRecord(column, out bool found, out bool extended, true);
		if (!found)
		{
			// `int.MinValue` signals that no record exists for this column.
			return int.MinValue;
		}
		return ReadFlagsField(offset, extended);
	}

	public void RegisterSharedStrings(SSTDictionary sst)
	{
		int labelSstCode = 253;
		int i = 0;
		while (i < dataLength)
		{
			int code = dataProvider.ReadInt16(i);
			int length = dataProvider.ReadInt16(i + 2);
			// Counts each record whose code equals `labelSstCode` once in the shared-string table.
			if (code == labelSstCode)
			{
				int key = LabelSstRecord.ReadValue(dataProvider, i, Version2());
				sst.AddIncrease(key);
			}
			i += length + 4;
		}
	}

	public void ChangeVersion(ExcelVersion version, int growBy)
	{
		// Nothing changes when the version already matches. An unlisted version throws before
		// `Version` is updated.
		if (Version2() != version)
		{
			switch (version)
			{
			case ExcelVersion.Version97to2003:
				CompactRecords();
				break;
			case ExcelVersion.Version2007:
			case ExcelVersion.Version2010:
			case ExcelVersion.Version2013:
			case ExcelVersion.Version2016:
				RebuildStream(growBy);
				break;
			default:
				throw new ArgumentOutOfRangeException("version");
			}
			Version = version;
		}
	}

	private void RecalculateBounds()
	{
		// Both bounds start at -1 and are widened by `UpdateRange` for each counted column.
		neg = (LastRow = -1);
		int offset = 0;
		while (offset < dataLength)
		{
			short value = dataProvider.ReadInt16(offset);
			TBIFFRecord tBIFFRecord = (TBIFFRecord)value;
			int length = dataProvider.ReadInt16(offset + 2);
			int column = ReadRecordField(offset);
			if (tBIFFRecord != TBIFFRecord.Array && tBIFFRecord != TBIFFRecord.String)
			{
				UpdateRange(column);
				if (tBIFFRecord == TBIFFRecord.MulRK || tBIFFRecord == TBIFFRecord.MulBlank)
				{
					// A multi-cell record's last column is its final 2 body bytes; a record at
					// offset 0 with length 20 is read at offset 22.
					int lastColumn = dataProvider.ReadInt16(offset + length + 4 - 2);
					UpdateRange(lastColumn);
				}
			}
			offset += length + 4;
		}
	}

	/// <summary>
	/// Calls the callback once per record, in buffer order, with the record type and its header
	/// offset.
	/// </summary>
	public void ForEachRecord(RecordCallback callback, object state)
	{
		int i = 0;
		while (i < dataLength)
		{
			TBIFFRecord value = (TBIFFRecord)dataProvider.ReadInt16(i);
			int length = dataProvider.ReadInt16(i + 2);
			callback.Invoke(value, i, state);
			i += length + 4;
		}
	}
}
