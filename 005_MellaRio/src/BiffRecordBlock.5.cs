/*
 * Rewrites a buffer of raw BIFF cell records in place when cells are copied within one workbook or
 * into another. CopyWorkbookRecords walks the records in `dataProvider` and remaps their format
 * indexes. It passes shared-string labels and formulas to helpers that re-point them at the
 * destination's string table, sheets, names and rows. A formula that changed is serialized again
 * through InsertRecordData, which resizes its slot and shifts the following bytes. Every method
 * reads and mutates the shared `dataProvider` bytes and the `dataLength` count, so a resize moves
 * the offsets of all later records.
 */
using System;
using System.Collections;
using MellaRio.Core.Spreadsheet;
using System.Collections.Generic;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet.Collections;


/// <summary>
/// Represent a BIFF data provider class.
/// </summary>
internal partial class BiffRecordBlock : IDisposable, IRecordStorage, CellRecordHandle
{
	#region Methods
	/// <summary>
	/// When both string dictionaries are the same object, format indexes are left alone and only
	/// label and formula records are processed. Otherwise each cell record's format index is first
	/// mapped through `xfIndexes`.
	/// </summary>
	private void CopyWorkbookRecords(SSTDictionary sstOriDictionary, SSTDictionary sstDictionary, Dictionary<int, int> xfIndexes, Dictionary<string, string> sheetNames, Dictionary<int, int> rowIndexes, Dictionary<int, int> fontIndexes, Dictionary<int, int> nameIndexes)
	{
		if (sstOriDictionary == null)
		{
			throw new ArgumentNullException("sstOriDictionary");
		}
		if (sstDictionary == null)
		{
			throw new ArgumentNullException("sstDictionary");
		}
		int offset = 0;
		// The block's own format index is remapped first; an unformatted block gets the workbook's
		// default format instead of the mapped one.
		int xfIndex = GetXfIndex();
		bool isSameDictionary = object.ReferenceEquals(sstOriDictionary, sstDictionary);
		XlsWorkbook workbook = sstDictionary.Workbook;
		if (xfIndexes.ContainsKey(xfIndex))
		{
			ushort newXfIndex = Formatted() ? (ushort)xfIndexes[xfIndex] : (ushort)workbook.DefaultXFIndex;
			XfIndex(newXfIndex);
		}
		// Each record is a 2-byte type, a 2-byte body length and the body, so the next record
		// starts length + 4 bytes on; a record at 0 with length 10 is followed by one at 14.
		while (offset < dataLength)
		{
			TBIFFRecord recordType = (TBIFFRecord)dataProvider.ReadInt16(offset);
			int length = dataProvider.ReadInt16(offset + 2);
			// String and Array records are not touched, but the loop still steps over them.
			if (recordType != TBIFFRecord.String && recordType != TBIFFRecord.Array)
			{
				if (isSameDictionary)
				{
					if (recordType == TBIFFRecord.Formula)
					{
						CopyFormulaRecord(sstOriDictionary, sstDictionary, offset, sheetNames, rowIndexes, length, nameIndexes);
					}
					else if (recordType == TBIFFRecord.LabelSST)
					{
						CopyStringRecord(sstOriDictionary, sstDictionary, offset, true, fontIndexes);
					}
				}
				else
				{
					if (xfIndexes != null && xfIndexes.Count > 0)
					{
						if (recordType == TBIFFRecord.MulRK)
						{
							RemapIndexFields(xfIndexes, offset, length, true);
						}
						else if (recordType == TBIFFRecord.MulBlank)
						{
							RemapIndexFields(xfIndexes, offset, length, false);
						}
						else
						{
							// Other cell records carry one index, read through ReadFlagsField; it
							// is rewritten only when the map has an entry for it.
							int cellXfIndex = ReadFlagsField(offset, false);
							if (xfIndexes.ContainsKey(cellXfIndex))
							{
								cellXfIndex = xfIndexes[cellXfIndex];
								WriteFlagsField(offset, (ushort)cellXfIndex);
							}
						}
					}
					if (recordType == TBIFFRecord.Formula)
					{
						CopyFormulaRecord(sstOriDictionary, sstDictionary, offset, sheetNames, rowIndexes, length, nameIndexes);
					}
					else if (recordType == TBIFFRecord.LabelSST)
					{
						CopyStringRecord(sstOriDictionary, sstDictionary, offset, false, fontIndexes);
					}
				}
			}
			offset += length + 4;
		}
	}

	/// <summary>
	/// Rewrites the per-cell index fields of a MulRK or MulBlank record. The scan starts after the
	/// header, row and first column (offset + 8) and stops before the trailing 2-byte last-column
	/// field. MulRK entries are 6 bytes and MulBlank entries are 2 bytes. For a MulBlank of 3 cells
	/// the length is 12, so positions offset+8, +10 and +12 are visited. Indexes missing from the
	/// map are left as they are.
	/// </summary>
	private void RemapIndexFields(Dictionary<int, int> indexes, int offset, int length, bool isMulRK)
	{
		int end = offset + 4 + length - 2;
		int start = offset + 8;
		int step = isMulRK ? 6 : 2;
		for (int position = start; position < end; position += step)
		{
			int index = dataProvider.ReadInt16(position);
			if (!indexes.TryGetValue(index, out index))
			{
				continue;
			}
			dataProvider.WriteInt16(position, (short)index);
		}
	}

	/// <summary>
	/// With a shared dictionary only AddIncrease is called with the existing index and the record
	/// bytes stay unchanged. Otherwise the source entry is added to the destination, as plain text
	/// or as a copy with remapped fonts, and the new index is written back.
	/// </summary>
	private void CopyStringRecord(SSTDictionary sstOriDictionary, SSTDictionary sstDictionary, int offset, bool isSameDictionary, Dictionary<int, int> fontIndexes)
	{
		if (sstOriDictionary == null)
		{
			throw new ArgumentNullException("sstOriDictionary");
		}
		if (sstDictionary == null)
		{
			throw new ArgumentNullException("sstDictionary");
		}
		int index = LabelSstRecord.ReadValue(dataProvider, offset, Version2());
		if (isSameDictionary)
		{
			sstDictionary.AddIncrease(index);
			return;
		}
		CellFormatRecord entry = sstOriDictionary[index];
		object value;
		if (entry.GetFormatRunCount() == 0)
		{
			value = entry.GetText();
		}
		else
		{
			value = entry.CloneWithFonts(fontIndexes);
		}
		index = sstDictionary.AddIncrease(value);
		LabelSstRecord.WriteValue(dataProvider, offset, index, Version2());
	}

	/// <summary>
	/// The record is written back only when remapping changed something; its old length + 4 bytes
	/// are replaced by the new store size + 4, using the destination's reserve size.
	/// </summary>
	private void CopyFormulaRecord(SSTDictionary sstOriDictionary, SSTDictionary sstDictionary, int offset, Dictionary<string, string> sheetNames, Dictionary<int, int> rowIndexes, int length, Dictionary<int, int> nameIndexes)
	{
		FormulaRecord formula = (FormulaRecord)RecordFactory.ReadRecord(dataProvider, offset, Version2());
		formula.ParseStructure(dataProvider, offset + 4, length, Version2());
		XlsWorkbook workbook = sstDictionary.Workbook;
		if (RemapExternalReferences(formula, sheetNames, sstOriDictionary.Workbook, workbook, rowIndexes, nameIndexes))
		{
			formula.SetModified(true);
			int storeSize = formula.GetStoreSize(Version2());
			InsertRecordData(offset, length + 4, storeSize + 4, formula, workbook.ReservedHandle.GetReserveSize());
		}
	}

	/// <summary>
	/// Every sheet token is re-pointed at the destination. The sheet name is renamed through
	/// `sheetNames` when listed and then passed to AddSheetReference. The result is true whenever
	/// any sheet token exists, even if its index ends up the same.
	/// </summary>
	private bool RemapSheetReferences(FormulaRecord formula, IDictionary sheetNames, XlsWorkbook sourceBook, XlsWorkbook destBook)
	{
		if (formula == null)
		{
			throw new ArgumentNullException("formula");
		}
		if (sourceBook == null)
		{
			throw new ArgumentNullException("sourceBook");
		}
		Ptg[] tokens = formula.GetTokens();
		formula.GetStoreSize(Version2());
		bool result = false;
		int index = 0;
		int count = tokens.Length;
		while (index < count)
		{
			Ptg ptg = tokens[index];
			if (ptg is SheetReferencePtg)
			{
				SheetReferencePtg sheetPtg = (SheetReferencePtg)ptg;
				ushort referenceIndex = ((IExternSheetIndex)sheetPtg).GetExternSheetIndex();
				string sheetName = sourceBook.GetSheetNameByReference(referenceIndex);
				if (sheetNames != null && sheetNames.Contains(sheetName))
				{
					sheetName = (string)sheetNames[sheetName];
				}
				int newReference = destBook.AddSheetReference(sheetName);
				sheetPtg.SetExternSheetIndex((ushort)newReference);
				result = true;
			}
			index++;
		}
		return result;
	}

	/// <summary>
	/// Rows go through the map in zero-based form and are stored back one higher: GetRow 5 gives
	/// row 4, and a map {4: 9} sets row 10. Unmapped rows are written back unchanged but still
	/// report a change.
	/// </summary>
	private bool RemapFormulaIndices(FormulaRecord formula, Dictionary<int, int> rowIndexes)
	{
		if (formula == null)
		{
			throw new ArgumentNullException("formula");
		}
		if (rowIndexes == null)
		{
			throw new ArgumentNullException("rowIndexes");
		}
		Ptg[] tokens = formula.GetTokens();
		formula.GetStoreSize(Version2());
		bool result = false;
		int index = 0;
		int count = tokens.Length;
		while (index < count)
		{
			ReferencePtg referencePtg = tokens[index] as ReferencePtg;
			if (referencePtg != null)
			{
				int row = referencePtg.GetRow() - 1;
				int newRow = (rowIndexes.ContainsKey(row) ? rowIndexes[row] : row);
				referencePtg.SetRow((ushort)(newRow + 1));
				result = true;
			}
			index++;
		}
		return result;
	}

	/// <summary>
	/// Combines the sheet and row remapping. A sheet token whose reference is external only has its
	/// name index remapped, and only when it is a name token. An internal sheet token is re-pointed
	/// by sheet name. Row remapping applies only to tokens that are not sheet tokens.
	/// </summary>
	private bool RemapExternalReferences(FormulaRecord formula, Dictionary<string, string> sheetNames, XlsWorkbook sourceBook, XlsWorkbook destBook, Dictionary<int, int> rowIndexes, Dictionary<int, int> nameIndexes)
	{
		if (formula == null)
		{
			throw new ArgumentNullException("formula");
		}
		if (sourceBook == null)
		{
			throw new ArgumentNullException("sourceBook");
		}
		if (rowIndexes == null)
		{
			throw new ArgumentNullException("rowIndexes");
		}
		Ptg[] tokens = formula.GetTokens();
		formula.GetStoreSize(Version2());
		bool result = false;
		int index = 0;
		int count = tokens.Length;
		while (index < count)
		{
			Ptg ptg = tokens[index];
			if (ptg is SheetReferencePtg)
			{
				SheetReferencePtg sheetPtg = (SheetReferencePtg)ptg;
				ushort referenceIndex = ((IExternSheetIndex)sheetPtg).GetExternSheetIndex();
				if (sourceBook.IsExternalReference(referenceIndex))
				{
					NameIndexPtg namePtg = ptg as NameIndexPtg;
					if (namePtg != null)
					{
						int nameIndex = namePtg.GetNameIndex();
						int newNameIndex = (nameIndexes.ContainsKey(nameIndex) ? nameIndexes[nameIndex] : nameIndex);
						namePtg.SetNameIndex((ushort)newNameIndex);
						result = true;
					}
				}
				else
				{
					string sheetName = sourceBook.GetSheetNameByReference(referenceIndex);
					if (sheetNames != null && sheetNames.ContainsKey(sheetName))
					{
						sheetName = sheetNames[sheetName];
					}
					int newReference = destBook.AddSheetReference(sheetName);
					sheetPtg.SetExternSheetIndex((ushort)newReference);
					result = true;
				}
			}
			else
			{
				ReferencePtg referencePtg = ptg as ReferencePtg;
				if (referencePtg != null)
				{
					int row = referencePtg.GetRow() - 1;
					int newRow = (rowIndexes.ContainsKey(row) ? rowIndexes[row] : row);
					referencePtg.SetRow((ushort)(newRow + 1));
					result = true;
				}
			}
			index++;
		}
		return result;
	}

	/// <summary>
	/// `ExpectedRecordTypes` is read as flat pairs of (record type, type code). The first pair
	/// whose record type matches the bytes at `offset` decides the result, and no match returns
	/// false.
	/// </summary>
	private bool MatchesRecordType(BiffRecord2 record, int offset)
	{
		if (record == null)
		{
			throw new ArgumentNullException("record");
		}
		TBIFFRecord recordType = (TBIFFRecord)dataProvider.ReadInt16(offset);
		int index = 0;
		int count = ExpectedRecordTypes.Length;
		while (index < count)
		{
			if (ExpectedRecordTypes[index] == recordType)
			{
				return ExpectedRecordTypes[index + 1] == record.TypeCode;
			}
			index += 2;
		}
		return false;
	}

	/// <summary>
	/// Replaces the container record at `offset` with its filtered subrecords, each written with
	/// its own 4-byte header. Null entries are skipped.
	/// </summary>
	private int WriteRecordAt(int offset, int filter, int reserve)
	{
		BiffRecordRaw record = RecordFactory.ReadRecord(dataProvider, offset, Version2());
		BiffRecord4 container = (BiffRecord4)record;
		int oldSize = record.GetStoreSize(Version2()) + 4;
		BiffRecord2[] subRecords = container.GetSubRecords(filter);
		int count = subRecords.Length;
		int newSize = 0;
		for (int i = 0; i < count; i++)
		{
			BiffRecordRaw subRecord = (BiffRecordRaw)subRecords[i];
			if (subRecord != null)
			{
				newSize += subRecord.GetStoreSize(Version2()) + 4;
			}
		}
		int delta = newSize - oldSize;
		EnsureStorage(dataLength + delta, reserve);
		// Deletes the container's bytes by passing a new size of 0 and no record.
		InsertRecordData(offset, oldSize, 0, null, reserve);
		// Each subrecord is inserted at the current offset, which moves forward only past the
		// first one. The returned offset is just after the first subrecord, or the original offset
		// when that one is null.
		for (int i = 0; i < count; i++)
		{
			BiffRecordRaw subRecord = (BiffRecordRaw)subRecords[i];
			if (subRecord == null)
			{
				continue;
			}
			int size = subRecord.GetStoreSize(Version2()) + 4;
			InsertRecordData(offset, 0, size, subRecord, reserve);
			if (i == 0)
			{
				offset += size;
			}
		}
		return offset;
	}

	/// <summary>
	/// The record is added to the container object parsed from the bytes at `offset`.
	/// </summary>
	private void StoreRecordAt(int offset, BiffRecord2 record)
	{
		BiffRecord4 container = (BiffRecord4)RecordFactory.ReadRecord(dataProvider, offset, Version2());
		container.AddSubRecord(record);
	}

	/// <summary>
	/// Replaces `oldSize` bytes at `offset` with `newSize` bytes, growing storage first when
	/// needed. With dataLength 100, offset 20, old 10 and new 16, the 70 trailing bytes move from
	/// 30 to 36 and dataLength becomes 106. An old size of 0 opens a gap, and a new size of 0 with
	/// a null record deletes bytes.
	/// </summary>
	private void InsertRecordData(int offset, int oldSize, int newSize, BiffRecordRaw record, int reserve)
	{
		int growth = newSize - oldSize;
		if (growth > 0)
		{
			EnsureStorage(growth + dataLength, reserve);
		}
		if (oldSize != newSize)
		{
			int remaining = dataLength - offset - oldSize;
			if (remaining > 0)
			{
				dataProvider.MoveMemory(offset + newSize, offset + oldSize, remaining);
			}
			dataLength += newSize - oldSize;
		}
		if (record != null)
		{
			// The header stores the type code and body length; the body follows 4 bytes in.
			dataProvider.WriteInt16(offset, (short)record.TypeCode);
			dataProvider.WriteInt16(offset + 2, (short)record.GetStoreSize(Version2()));
			record.InfillInternalData(dataProvider, offset + 4, Version2());
		}
	}
	#endregion
}
