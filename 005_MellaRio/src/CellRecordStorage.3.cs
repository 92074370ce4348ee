/*
 * Works on a byte buffer of cell records, each stored as a 2-byte record code, a 2-byte body size
 * and the body, packed back to back up to dataLength. ConvertRecords walks that buffer to remap XF
 * indexes, shared-string indexes and formula tokens from a source workbook to a destination one.
 * Formula records are parsed into objects, changed, and written back through MoveRecordData.
 * MoveRecordData resizes a record's slot in place by shifting every later byte and adjusting
 * dataLength, so any offset held past the changed record is stale after it runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;

internal partial class CellRecordStorage : IDisposable, IRecordStorage, IBlockWriter
{
	#region Functions

	/// <summary>
	/// Gets count of all records in this storage.
	/// </summary>
	private int CountRecords()
	{
		// Walks the headers only: the size at offset+2 plus the 4 header bytes gives the next
		// record; an empty buffer yields 0.
		int j = 0;

		#region Enumerate all records to calculate count

		int l_ptr = 0;
		while (l_ptr < dataLength)
		{
			int l_size = dataProvider.ReadInt16(l_ptr + sizeof(UInt16));
			l_ptr += l_size + 4;
			j++;
		}
		#endregion
		return j;
	}

	private void ConvertRecords(SSTDictionary sourceSst, SSTDictionary destSst, Dictionary<int, int> xfIndexes, Dictionary<string, string> sheetNames, Dictionary<int, int> refIndexes, Dictionary<int, int> fontIndexes, Dictionary<int, int> externIndexes)
	{
		if (sourceSst == null) throw new ArgumentNullException("sourceSst");
		if (destSst == null) throw new ArgumentNullException("destSst");
		// j is the row's current XF index; when it is mapped, the row gets the mapped value only
		// if it has its own format, otherwise the destination workbook's default XF.
		int i = 0, j = GetRowXFIndex();
		// When source and destination share one string table, XF indexes are left as they are, and
		// label records only register another use of their existing string.
		bool k = sourceSst == destSst;
		XlsWorkbook l_wb = destSst.Workbook;
		if (xfIndexes.ContainsKey(j))
		{
			ushort l_index;
			if (HasRowFormat())
			{
				l_index = (ushort)xfIndexes[j];
			}
			else
			{
				l_index = (ushort)l_wb.DefaultXFIndex;
			}
			SetRowXFIndex(l_index);
		}
		while (i < dataLength)
		{
			TBIFFRecord l_recCode = (TBIFFRecord)dataProvider.ReadInt16(i);
			int l_recSize = dataProvider.ReadInt16(i + 2);
			// String and Array records are skipped unchanged; every other record still advances by
			// its header size below.
			if (l_recCode != TBIFFRecord.String && l_recCode != TBIFFRecord.Array)
			{
				if (k)
				{
					if (l_recCode == TBIFFRecord.Formula)
					{
						ConvertFormulaRecord(sourceSst, destSst, i, sheetNames, refIndexes, l_recSize, externIndexes);
					}
					else if (l_recCode == TBIFFRecord.LabelSST)
					{
						WriteSstRecord(sourceSst, destSst, i, true, fontIndexes);
					}
				}
				else
				{
					// MulRK and MulBlank hold one XF index per cell, so they need the loop in
					// RewriteSstIndices; other records carry a single index read through
					// ReadFlags.
					if (xfIndexes != null && xfIndexes.Count > 0)
					{
						if (l_recCode == TBIFFRecord.MulRK)
						{
							RewriteSstIndices(xfIndexes, i, l_recSize, true);
						}
						else if (l_recCode == TBIFFRecord.MulBlank)
						{
							RewriteSstIndices(xfIndexes, i, l_recSize, false);
						}
						else
						{
							int l_xfIndex = ReadFlags(i, false);
							if (xfIndexes.ContainsKey(l_xfIndex))
							{
								l_xfIndex = xfIndexes[l_xfIndex];
								WriteFlags(i, (ushort)l_xfIndex);
							}
						}
					}
					if (l_recCode == TBIFFRecord.Formula)
					{
						ConvertFormulaRecord(sourceSst, destSst, i, sheetNames, refIndexes, l_recSize, externIndexes);
					}
					else if (l_recCode == TBIFFRecord.LabelSST)
					{
						WriteSstRecord(sourceSst, destSst, i, false, fontIndexes);
					}
				}
			}
			//next record
			i += l_recSize + 4;
		}
	}

	private void RewriteSstIndices(Dictionary<int, int> xfIndexes, int offset, int size, bool isRk)
	{
		// Walks the XF fields of a MulRK or MulBlank body, which start after the 4-byte header and
		// two 2-byte fields and stop before the final 2 bytes. For example, a MulBlank at offset 0
		// with size 12 gives l_right 14, so the XF fields at 8, 10 and 12 are visited; MulRK steps
		// 6 because each cell adds 4 bytes after its index.
		int l_right = (offset + 4) + size - 2;
		int l_step = isRk ? 6 : 2;
		int l_ptr = offset + 8;
		while (l_ptr < l_right)
		{
			int l_index = dataProvider.ReadInt16(l_ptr);
			// An index missing from the map is left in place; the out value is only written back
			// on a hit.
			if (xfIndexes.TryGetValue(l_index, out l_index))
			{
				dataProvider.WriteInt16(l_ptr, (Int16)l_index);
			}
			l_ptr += l_step;
		}
	}

	private void WriteSstRecord(SSTDictionary sourceSst, SSTDictionary destSst, int offset, bool increaseOnly, Dictionary<int, int> fontIndexes)
	{
		if (sourceSst == null) throw new ArgumentNullException("sourceSst");
		if (destSst == null) throw new ArgumentNullException("destSst");
		int l_index = LabelSSTHelper.ReadSSTIndex(dataProvider, offset, GetExcelVersion());
		// In the shared-table case the index already points into destSst, so only its use is
		// counted and the record bytes stay as they are.
		if (increaseOnly)
		{
			destSst.AddIncrease(l_index);
			return;
		}
		RichTextRunList lc_rec = sourceSst[l_index];
		object l_litem;
		// Plain text is added as a string; rich text is cloned with its font indexes remapped, and
		// the new destination index is written over the old one.
		if (lc_rec.RunCount() == 0)
		{
			l_litem = lc_rec.GetText();
		}
		else
		{
			l_litem = lc_rec.Clone(fontIndexes);
		}
		l_index = destSst.AddIncrease(l_litem);
		LabelSSTHelper.WriteSSTIndex(dataProvider, offset, l_index, GetExcelVersion());
	}

	private void ConvertFormulaRecord(SSTDictionary sourceSst, SSTDictionary destSst, int offset, Dictionary<string, string> sheetNames, Dictionary<int, int> refIndexes, int size, Dictionary<int, int> externIndexes)
	{
		// The record is rebuilt from its header and then its body, which starts after the 4 header
		// bytes.
		FormulaRecord l_rec = (FormulaRecord)RecordFactory.ParseRecordStructure(dataProvider, offset, GetExcelVersion());
		l_rec.ParseStructure(dataProvider, offset + 4, size, GetExcelVersion());
		XlsWorkbook lc_wb_1 = destSst.Workbook;
		bool l_processed = ConvertFormulaPtgs(l_rec, sheetNames, sourceSst.Workbook, lc_wb_1, refIndexes, externIndexes);
		// Only a changed formula is rewritten: it is flagged for recalculation and its slot is
		// resized from size+4 to its new store size plus 4.
		if (l_processed)
		{
			l_rec.SetRecalculate(true);
			int l_cce = l_rec.GetStoreSize(GetExcelVersion());
			MoveRecordData(offset, size + 4, l_cce + 4, (BiffRecordRaw)l_rec, lc_wb_1.ReservedHandle.GetEncodeVersion());
		}
	}

	private bool UpdateSheetReferences(FormulaRecord formula, IDictionary sheetNames, XlsWorkbook sourceBook, XlsWorkbook destBook)
	{
		if (formula == null) throw new ArgumentNullException("formula");
		if (sourceBook == null) throw new ArgumentNullException("sourceBook");
		Ptg[] l_arr = formula.GetPtgs();
		formula.GetStoreSize(GetExcelVersion());
		bool l_processed = false;
		for (int l_ptr = 0; l_ptr < l_arr.Length; l_ptr++)
		{
			Ptg l_ptg = l_arr[l_ptr];
			// Each sheet token is re-pointed at the destination workbook, with the sheet renamed
			// first when sheetNames maps it.
			if (l_ptg is ExternSheetPtg)
			{
				ExternSheetPtg l_pref = (ExternSheetPtg)l_ptg;
				ushort l_LBIndex = l_pref.ExternSheetIndex();
				string l_sheetName = sourceBook.GetSheetNameByReference(l_LBIndex);
				if (sheetNames != null && sheetNames.Contains(l_sheetName))
				{
					l_sheetName = (string)sheetNames[l_sheetName];
				}
				l_LBIndex = (ushort)destBook.AddSheetReference(l_sheetName);
				l_pref.ExternSheetIndex(l_LBIndex);
				l_processed = true;
			}
		}
		return l_processed;
	}

	private bool RemapNameIndexes(FormulaRecord formula, Dictionary<int, int> indexes)
	{
		if (formula == null) throw new ArgumentNullException("formula");
		if (indexes == null) throw new ArgumentNullException("indexes");
		Ptg[] l_arr = formula.GetPtgs();
		formula.GetStoreSize(GetExcelVersion());
		bool l_processed = false;
		for (int l_ptr = 0; l_ptr < l_arr.Length; l_ptr++)
		{
			CellRefPtg l_ptg = l_arr[l_ptr] as CellRefPtg;
			if (l_ptg != null)
			{
				// Index is 1-based while the map uses 0-based keys, so 5 is looked up as 4, and a
				// mapping 4→7 stores 8. Any cell token sets the result to true, even when it is
				// unmapped.
				int l_row = l_ptg.Index() - 1;
				int l_newRow = indexes.ContainsKey(l_row) ? indexes[l_row] : l_row;
				l_ptg.Index((ushort)(l_newRow + 1));
				l_processed = true;
			}
		}
		return l_processed;
	}

	private bool ConvertFormulaPtgs(FormulaRecord formula, Dictionary<string, string> sheetNames, XlsWorkbook sourceBook, XlsWorkbook destBook, Dictionary<int, int> refIndexes, Dictionary<int, int> externIndexes)
	{
		if (formula == null) throw new ArgumentNullException("formula");
		if (sourceBook == null) throw new ArgumentNullException("sourceBook");
		if (refIndexes == null) throw new ArgumentNullException("refIndexes");
		Ptg[] l_ptgs = formula.GetPtgs();
		formula.GetStoreSize(GetExcelVersion());
		bool l_processed = false;
		for (int l_n = 0; l_n < l_ptgs.Length; l_n++)
		{
			Ptg l_ptg = l_ptgs[l_n];
			if (l_ptg is ExternSheetPtg)
			{
				ExternSheetPtg l_ref = (ExternSheetPtg)l_ptg;
				ushort l_tempIndex = l_ref.ExternSheetIndex();
				// For an external reference, only a NameXPtg has its index remapped, through
				// externIndexes; other external sheet tokens are left untouched.
				if (sourceBook.IsExternalReference(l_tempIndex))
				{
					NameXPtg l_nameRef = l_ptg as NameXPtg;
					if (l_nameRef != null)
					{
						int l_idx = l_nameRef.ExternSheetIndex();
						l_idx = externIndexes.ContainsKey(l_idx) ? externIndexes[l_idx] : l_idx;
						l_nameRef.ExternSheetIndex((ushort)l_idx);
						l_processed = true;
					}
				}
				else
				{
					// An internal sheet reference is resolved to a name in the source, renamed if
					// mapped, and added to or found in the destination's references.
					string l_tempSheetName = sourceBook.GetSheetNameByReference((int)l_tempIndex);
					if (sheetNames != null)
					{
						if (sheetNames.ContainsKey(l_tempSheetName))
						{
							l_tempSheetName = sheetNames[l_tempSheetName];
						}
					}
					var l_dx = destBook.AddSheetReference(l_tempSheetName);
					l_ref.ExternSheetIndex((ushort)l_dx);
					l_processed = true;
				}
			}
			else
			{
				CellRefPtg l_ptg_ref = l_ptg as CellRefPtg;
				if (l_ptg_ref != null)
				{
					// Same 1-based to 0-based conversion as RemapNameIndexes, here using
					// refIndexes.
					int l_col = l_ptg_ref.Index() - 1;
					var l_newCol = refIndexes.ContainsKey(l_col) ? refIndexes[l_col] : l_col;
					l_ptg_ref.Index((ushort)(l_newCol + 1));
					l_processed = true;
				}
			}
		}
		return l_processed;
	}

	private bool MatchesRecordType(BiffRecord2 record, int offset)
	{
		if (record == null) throw new ArgumentNullException("record");
		TBIFFRecord l_recCode = (TBIFFRecord)dataProvider.ReadInt16(offset);
		// recordTypes holds pairs of record code and type code; the first pair whose code matches
		// the buffer decides the result, and no match returns false.
		for (int l_ptr = 0, l_count = recordTypes.Length; l_ptr < l_count; l_ptr += 2)
		{
			if (recordTypes[l_ptr] == l_recCode)
				return recordTypes[l_ptr + 1] ==
			   record.TypeCode;
		}
		return false;
	}

	private int RebuildRecords(int offset, int index, int version)
	{
		int o = 0;
		BiffRecordRaw p = null;
		int r = 0;

		#region Init vars

		BiffRecordRaw l_rec = RecordFactory.ParseRecordStructure(dataProvider, offset, GetExcelVersion());
		IIndexedRecord l_aiv = (IIndexedRecord)l_rec;
		// The old slot size is the parsed record's store size plus header, and l_newSize sums the
		// same for each non-null record returned for index.
		int l_size = l_rec.GetStoreSize(GetExcelVersion()) + 4;
		BiffRecord2[] l_rawList = l_aiv.GetRecords(index);
		int l_rawCount = l_rawList.Length;
		int l_newSize = 0;

		#endregion

		for (o = 0; o < l_rawCount; o++)
		{
			p = (BiffRecordRaw)l_rawList[o];
			if (p != null)
			{
				l_newSize += p.GetStoreSize(GetExcelVersion()) + 4;
			}
		}
		int l_delta = l_newSize - l_size;
		EnsureDataCapacity(dataLength + l_delta, version);
		// The old record is removed first, closing its gap, and then each replacement is inserted
		// at offset. Only the first insertion advances offset, so later records each go in just
		// after the first and push the earlier-inserted ones right.
		MoveRecordData(offset, l_size, 0, null, version);
		//reset array rec pointer and store new array
		for (o = 0; o < l_rawCount; o++)
		{
			p = (BiffRecordRaw)l_rawList[o];
			if (p != null)
			{
				r = p.GetStoreSize(GetExcelVersion()) + 4;
				MoveRecordData(offset, 0, r, p, version);
				if (o == 0)
				{
					offset += r;
				}
			}
		}
		// Returns the position just past the first written record, or the original offset if the
		// first entry is null.
		return offset;
	}

	private void InsertRecordAt(int offset, BiffRecord2 record)
	{
		// The record is parsed fresh from the buffer, and the new record is added to that parsed
		// object.
		IIndexedRecord l_arr = (IIndexedRecord)RecordFactory.ParseRecordStructure(dataProvider, offset, GetExcelVersion());
		l_arr.AddRecord(record);
	}

	private void MoveRecordData(int offset, int oldSize, int newSize, BiffRecordRaw record, int version)
	{
		// Grows capacity before shifting, so moving the tail right stays inside the buffer. For
		// example, with dataLength 100, offset 20 and a change from 10 to 16, the 70 tail bytes
		// move from 30 to 36 and dataLength becomes 106. A newSize of 0 removes the slot.
		int l_delta = newSize - oldSize;
		if (l_delta > 0)
		{
			EnsureDataCapacity(l_delta + dataLength, version);
		}
		if (oldSize != newSize)
		{
			int l_count = dataLength - offset - oldSize;
			if (l_count > 0)
			{
				dataProvider.MoveMemory(offset + newSize, offset + oldSize, l_count);
			}
			dataLength += newSize - oldSize;
		}
		// With a record, the header and body are written from GetExcelVersion, while version is
		// used only for capacity; a null record only resizes the slot.
		if (null != record)
		{
			dataProvider.WriteInt16(offset, (Int16)record.TypeCode);
			var l_version =
			GetExcelVersion();
			dataProvider.WriteInt16(offset + sizeof(UInt16), (Int16)record.GetStoreSize(l_version));

			record.InfillInternalData(dataProvider, offset + 4, l_version);
		}
	}

	#endregion
}
