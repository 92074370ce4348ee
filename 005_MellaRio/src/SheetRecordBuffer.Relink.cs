/*
 * Rewrites the records held in this sheet buffer so they fit a target workbook. RelinkSheetRecords
 * walks the bytes in dataProvider one record at a time, each with a 4-byte header of a 16-bit type
 * code and a 16-bit body length. XF indexes are remapped in place, LabelSST indexes are re-added
 * to the target string table, and formula tokens get new sheet, name and extern-sheet references.
 * A formula whose size changes is written back through WriteRecordAt, which shifts the later bytes
 * and keeps the field neg equal to the number of bytes in use. Every offset here assumes neg is
 * kept in step with dataProvider.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;

internal partial class SheetRecordBuffer : IDisposable, IRecordStorage, IIndexedRecord
{
	private void RelinkSheetRecords(SSTDictionary sourceSst, SSTDictionary targetSst,
		Dictionary<int, int> xfIndexes,
		Dictionary<string, string> sheetNames,
		Dictionary<int, int> nameIndexes,
		Dictionary<int, int> fontIndexes,
		Dictionary<int, int> externSheetIndexes)
	{
		if (sourceSst == null)
			throw new ArgumentNullException("");
		if (targetSst == null)
			throw new ArgumentNullException("");

		int offset = 0;
		// When this value has an entry in xfIndexes, the level is set to the mapped XF if
		// IsFormatted is true, or to the target workbook's default XF if not.
		int rowXFIndex = __n4e07408562bedb8b60ce05c1();
		// Reference equality picks the mode: with one shared string table, XF values are left as
		// they are and only formulas and LabelSST records are handled.
		bool sameSst = (object)sourceSst == (object)targetSst;
		XlsWorkbook workbook = targetSst.Workbook;

		if (xfIndexes.ContainsKey(rowXFIndex))
		{
			ushort xfIndex;
			if (IsFormatted())
				xfIndex = (ushort)xfIndexes[rowXFIndex];
			else
				xfIndex = (ushort)workbook.DefaultXFIndex;
			SetLevel(xfIndex);
		}

		while (offset < neg)
		{
			// Each step reads the header at offset and moves past the 4 header bytes plus the body
			// length, so the loop stops once offset reaches neg.
			TBIFFRecord code = (TBIFFRecord)dataProvider.ReadInt16(offset);
			int length = dataProvider.ReadInt16(offset + 2);

			// String and Array records are skipped in both modes.
			if (code != TBIFFRecord.String && code != TBIFFRecord.Array)
			{
				if (sameSst)
				{
					if (code == TBIFFRecord.Formula)
						CopyRecordWithRemaps(sourceSst, targetSst, offset, sheetNames, nameIndexes, length, externSheetIndexes);
					else if (code == TBIFFRecord.LabelSST)
						AddSharedStringRecord(sourceSst, targetSst, offset, true, fontIndexes);
				}
				else
				{
					// An empty or null map skips XF remapping but still lets formulas and labels
					// be relinked below.
					if (xfIndexes != null && xfIndexes.Count > 0)
					{
						if (code == TBIFFRecord.MulRK)
						{
							RemapSstIndexesInRange(xfIndexes, offset, length, true);
						}
						else if (code == TBIFFRecord.MulBlank)
						{
							RemapSstIndexesInRange(xfIndexes, offset, length, false);
						}
						else
						{
							// Records other than MulRK and MulBlank have a single 16-bit field,
							// read by ReadWordField. It is rewritten only when the map has an
							// entry for it.
							int xf = ReadWordField(offset, false);
							if (xfIndexes.ContainsKey(xf))
							{
								xf = xfIndexes[xf];
								WriteWordField(offset, (ushort)xf);
							}
						}
					}

					if (code == TBIFFRecord.Formula)
						CopyRecordWithRemaps(sourceSst, targetSst, offset, sheetNames, nameIndexes, length, externSheetIndexes);
					else if (code == TBIFFRecord.LabelSST)
						AddSharedStringRecord(sourceSst, targetSst, offset, false, fontIndexes);
				}
			}

			offset += length + 4;
		}
	}

	private void RemapSstIndexesInRange(Dictionary<int, int> indexMap, int offset, int length, bool isRk)
	{
		// The scan covers the cell entries between the 4-byte header plus the 2-byte row and
		// first-column fields and the 2-byte last-column field at the end. For example, a MulBlank
		// with body length 10 gives positions offset+8 and offset+10, with end at offset+12.
		int end = offset + 4 + length - 2;
		int position = offset + 8;
		// MulRK entries are a 2-byte XF followed by a 4-byte RK value, so they step by 6. MulBlank
		// entries are a bare 2-byte XF, so they step by 2.
		int step = isRk ? 6 : 2;

		while (position < end)
		{
			int index = dataProvider.ReadInt16(position);
			// Values missing from the map are left unwritten. On a miss, TryGetValue overwrites
			// index, but that value is then unused.
			if (indexMap.TryGetValue(index, out index))
				dataProvider.WriteInt16(position, (short)index);
			position += step;
		}
	}

	private void AddSharedStringRecord(SSTDictionary sourceSst, SSTDictionary targetSst, int offset, bool sameSst, Dictionary<int, int> fontIndexes)
	{
		if (sourceSst == null)
			throw new ArgumentNullException("");
		if (targetSst == null)
			throw new ArgumentNullException("");

		int index = LabelSstRecord.ReadIndex(dataProvider, offset, Version());
		// With one shared table, the string is only counted again by index and the record keeps
		// its index.
		if (sameSst)
		{
			targetSst.AddIncrease(index);
			return;
		}

		// Otherwise the source string is added to the target table, or counted again if already
		// there, and its new index is written over the old one. When ikb() is nonzero, fontIndexes
		// is used to build the value.
		RichTextString2 text = sourceSst[index];
		object value;
		if (text.ikb() == 0)
			value = text.ijw();
		else
			value = text.ijx(fontIndexes);

		index = targetSst.AddIncrease(value);
		LabelSstRecord.WriteIndex(dataProvider, offset, index, Version());
	}

	private void CopyRecordWithRemaps(SSTDictionary sourceSst, SSTDictionary targetSst, int offset,
		Dictionary<string, string> sheetNames, Dictionary<int, int> nameIndexes, int length, Dictionary<int, int> externSheetIndexes)
	{
		// The formula is parsed from the buffer at offset, with its body starting after the 4-byte
		// header. It is written back only if a token was remapped.
		FormulaRecord2 formula = (FormulaRecord2)RecordFactory2.ngu(dataProvider, offset, Version());
		formula.ParseStructure(dataProvider, offset + 4, length, Version());
		XlsWorkbook targetBook = targetSst.Workbook;
		bool changed = RemapFormulaReferences(formula, sheetNames, sourceSst.Workbook, targetBook, nameIndexes, externSheetIndexes);

		if (changed)
		{
			formula.uyy(true);
			int size = formula.GetStoreSize(Version());
			// The old record of length + 4 bytes is replaced by one of size + 4 bytes, so
			// everything after it moves by the difference.
			WriteRecordAt(offset, length + 4, size + 4, formula, targetBook.ReservedHandle.__n811786ad1ae74adfdd20dd03());
		}
	}

	private bool RemapSheetReferences(FormulaRecord2 formula, IDictionary sheetNames, XlsWorkbook sourceBook, XlsWorkbook targetBook)
	{
		if (formula == null)
			throw new ArgumentNullException("");
		if (sourceBook == null)
			throw new ArgumentNullException("");

		// changed becomes true for any INameXReference token, even when the new reference equals
		// the old one.
		Ptg[] tokens = formula.uyu();
		formula.GetStoreSize(Version());
		bool changed = false;

		for (int i = 0; i < tokens.Length; i++)
		{
			Ptg token = tokens[i];
			if (!(token is INameXReference))
				continue;

			INameXReference reference = (INameXReference)token;
			ushort sheetReference = ((ISheetIndexed)reference).__n5feceb66ffc86f38d952786c();
			string sheetName = sourceBook.GetSheetNameByReference((int)sheetReference);

			// The sheet name is looked up in the source book and renamed if sheetNames maps it.
			// AddSheetReference then gives the reference used in the target book.
			if (sheetNames != null && sheetNames.Contains(sheetName))
				sheetName = (string)sheetNames[sheetName];

			int newReference = targetBook.AddSheetReference(sheetName);
			reference.__n6b86b273ff34fce19d6b804e((ushort)newReference);
			changed = true;
		}

		return changed;
	}

	private bool RemapFormulaIndexes(FormulaRecord2 formula, Dictionary<int, int> indexMap)
	{
		if (formula == null)
			throw new ArgumentNullException("");
		if (indexMap == null)
			throw new ArgumentNullException("");

		Ptg[] tokens = formula.uyu();
		formula.GetStoreSize(Version());
		bool changed = false;

		for (int i = 0; i < tokens.Length; i++)
		{
			FormulaTokenHolder holder = tokens[i] as FormulaTokenHolder;
			if (holder == null)
				continue;

			// Holders store a 1-based index while the map is keyed 0-based. For example, a stored
			// 3 looks up 2, and with map {2:5} it stores 6. Unmapped indexes are kept.
			int index = holder.aypo() - 1;
			int newIndex = indexMap.ContainsKey(index) ? indexMap[index] : index;
			holder.aypo((ushort)(newIndex + 1));
			changed = true;
		}

		return changed;
	}

	private bool RemapFormulaReferences(FormulaRecord2 formula, Dictionary<string, string> sheetNames, XlsWorkbook sourceBook, XlsWorkbook targetBook,
		Dictionary<int, int> nameIndexes, Dictionary<int, int> externSheetIndexes)
	{
		if (formula == null)
			throw new ArgumentNullException("");
		if (sourceBook == null)
			throw new ArgumentNullException("");
		if (nameIndexes == null)
			throw new ArgumentNullException("");

		Ptg[] tokens = formula.uyu();
		formula.GetStoreSize(Version());
		bool changed = false;

		for (int i = 0; i < tokens.Length; i++)
		{
			Ptg token = tokens[i];

			if (token is INameXReference)
			{
				INameXReference reference = (INameXReference)token;
				ushort sheetReference = ((ISheetIndexed)reference).__n5feceb66ffc86f38d952786c();

				// For an external reference, only a NameXToken has its extern-sheet index moved
				// through externSheetIndexes. An unmapped index keeps its value.
				if (sourceBook.IsExternalReference(sheetReference))
				{
					NameXToken nameX = token as NameXToken;
					if (nameX != null)
					{
						int externIndex = nameX.__n5feceb66ffc86f38d952786c();
						int newExternIndex = externSheetIndexes.ContainsKey(externIndex) ? externSheetIndexes[externIndex] : externIndex;
						nameX.ExternSheetIndex((ushort)newExternIndex);
						changed = true;
					}
				}
				else
				{
					string sheetName = sourceBook.GetSheetNameByReference((int)sheetReference);
					if (sheetNames != null && sheetNames.ContainsKey(sheetName))
						sheetName = sheetNames[sheetName];

					int newReference = targetBook.AddSheetReference(sheetName);
					reference.__n6b86b273ff34fce19d6b804e((ushort)newReference);
					changed = true;
				}
			}
			else
			{
				// Tokens that are neither references nor holders are left untouched.
				FormulaTokenHolder holder = token as FormulaTokenHolder;
				if (holder != null)
				{
					int index = holder.aypo() - 1;
					int newIndex = nameIndexes.ContainsKey(index) ? nameIndexes[index] : index;
					holder.aypo((ushort)(newIndex + 1));
					changed = true;
				}
			}
		}

		return changed;
	}

	private bool MatchesRecordType(BiffRecord2 record, int offset)
	{
		if (record == null)
			throw new ArgumentNullException("");

		// BlankAndRkRecords is read as flat pairs. The first pair whose even entry equals the
		// buffered code decides the result, by comparing its partner with record.TypeCode. If no
		// pair matches, the result is false.
		TBIFFRecord code = (TBIFFRecord)dataProvider.ReadInt16(offset);
		for (int i = 0; i < BlankAndRkRecords.Length; i += 2)
		{
			if (BlankAndRkRecords[i] == code)
				return BlankAndRkRecords[i + 1] == record.TypeCode;
		}

		return false;
	}

	private int ShiftRecordBlock(int offset, int index, int reserve)
	{
		BiffRecordRaw record = RecordFactory2.ngu(dataProvider, offset, Version());
		BiffRecord4 container = (BiffRecord4)record;
		int oldSize = record.GetStoreSize(Version()) + 4;
		BiffRecord2[] parts = container.__nd4735e3a265e16eee03f5971(index);
		int newSize = 0;

		for (int i = 0; i < parts.Length; i++)
		{
			BiffRecordRaw current = (BiffRecordRaw)parts[i];
			if (record != null)
				newSize += record.GetStoreSize(Version()) + 4;
		}

		int growth = newSize - oldSize;
		EnsureStorageCapacity(neg + growth, reserve);
		// The container is first removed by resizing it to zero bytes. Each non-null part is then
		// inserted at offset with an old size of 0.
		WriteRecordAt(offset, oldSize, 0, null, reserve);

		for (int n = 0; n < parts.Length; n++)
		{
			BiffRecordRaw part = (BiffRecordRaw)parts[n];
			if (part == null)
				continue;

			int size = part.GetStoreSize(Version()) + 4;
			WriteRecordAt(offset, 0, size, part, reserve);
			// Only the first part moves the insertion point. Later parts each go in right after
			// it, ahead of those inserted before them. The returned offset is the one just past
			// the first part, or the unchanged offset if parts[0] is null.
			if (n == 0)
				offset += size;
		}

		return offset;
	}

	private void ApplyRecordDescriptor(int offset, BiffRecord2 descriptor)
	{
		BiffRecord4 record = (BiffRecord4)RecordFactory2.ngu(dataProvider, offset, Version());
		record.__n5feceb66ffc86f38d952786c(descriptor);
	}

	private void WriteRecordAt(int offset, int oldSize, int newSize, BiffRecordRaw record, int reserve)
	{
		// Capacity is ensured only when the record grows. Shrinking just moves the tail back.
		int growth = newSize - oldSize;
		if (growth > 0)
			EnsureStorageCapacity(growth + neg, reserve);

		if (oldSize != newSize)
		{
			// tail is the number of bytes after the old record. For example, with neg 100, offset
			// 40, old size 10 and new size 16, bytes 50 to 99 move to 56 to 105 and neg becomes
			// 106.
			int tail = neg - offset - oldSize;
			if (tail > 0)
				dataProvider.MoveMemory(offset + newSize, offset + oldSize, tail);
			neg += newSize - oldSize;
		}

		// A null record makes this a plain resize or removal.
		if (record == null)
			return;

		dataProvider.WriteInt16(offset, (short)(int)record.TypeCode);
		Version();
		// The length field is recomputed from GetStoreSize, so callers must pass newSize equal to
		// that size plus 4 for the bytes to line up.
		dataProvider.WriteInt16(offset + 2, (short)record.GetStoreSize(Version()));
		record.InfillInternalData(dataProvider, offset + 4, Version());
	}
}
