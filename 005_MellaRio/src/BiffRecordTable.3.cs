/*
 * Reads, rewrites and indexes a row's block of BIFF cell records stored back to back in a byte
 * buffer reached through dataProvider, where each record is a 2-byte code, a 2-byte size and then
 * that many body bytes. Almost every method walks the buffer from offset 0 to dataEnd, stepping
 * size + 4 per record, so dataEnd must mark the end of valid records. Row metadata (bounds,
 * options, height, outline level) moves between this table and RowRecord objects. The version and
 * block-type switches rebuild the buffer before storing the new version.
 */
using System;
using System.Collections.Generic;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;

internal partial class BiffRecordTable : IDisposable, IRecordStorage, CellBase
{
	public void Flush()
	{
		RecordCursor cursor;
		RecordSink readSink;
		RecordSink writeSink;
		RecordSink copySink;
		// Runs only when there is data and a conversion is needed; the three sinks read, write and
		// copy records while the cursor tracks the output position, and its final position becomes
		// the new dataEnd.
		if (this.dataEnd > 0 && this.NeedsConversion())
		{
			cursor = new RecordCursor();
			cursor.Position = 0;
			readSink = new RecordSink(this.ReadRecordBlock);
			writeSink = new RecordSink(this.WriteRecordBlock);
			copySink = new RecordSink(this.CopyRawRecord);
			this.ProcessRecords(readSink, writeSink, copySink, cursor);
			this.dataEnd = cursor.Position;
			this.SetRewritePending(false);
		}
	}

	public bool ReadCells(SSTDictionary sst, ref Dictionary<long, CellBlock2> sharedFormulas)
	{
		if (sst == null)
		{
			throw new ArgumentNullException("record");
		}
		int row = -1;
		int column = -1;
		int offset = 0;
		List<int> sharedOffsets = new List<int>();
		bool result = true;
		// Reads the code and size as one 32-bit value: the low 16 bits are the record code and the
		// high 16 bits the body size. A negative offset ends the scan and makes the method return
		// false.
		while (offset < this.dataEnd)
		{
			if (offset < 0)
			{
				result = false;
				break;
			}
			int header = this.dataProvider.ReadInt32(offset);
			TBIFFRecord recordType = (TBIFFRecord)(header & 65535);
			int size = header >> 16;
			if (recordType == TBIFFRecord.LabelSST)
			{
				// The shared-string index sits 10 bytes past the record start.
				int index = this.dataProvider.ReadInt32(offset + 6 + 4);
				sst.AddIncrease(index);
			}
			else if (recordType == TBIFFRecord.SharedFormula2)
			{
				sharedOffsets.Add(offset);
				if (sharedFormulas == null)
				{
					sharedFormulas = new Dictionary<long, CellBlock2>();
				}
				CellBlock2 block = (CellBlock2)BiffRecordFactory.ParseRecord(this.dataProvider, offset, this.GetExcelVersion());
				// The shared formula is keyed by the row and column of the most recent Formula
				// record, which stays -1, -1 if none came before it.
				long key = CellReference.GetCellIndex(column, row);
				sharedFormulas.Add(key, block);
			}
			else if (recordType == TBIFFRecord.Formula)
			{
				row = this.ReadRowIndex(offset);
				column = this.ReadColumnIndex(offset);
			}
			else if (recordType == TBIFFRecord.MulRK || recordType == TBIFFRecord.MulBlank)
			{
				this.flags |= RowBlockFlags.HasMultiCellRecords;
			}
			offset += size + 4;
		}
		// Offsets were gathered in buffer order and are handled from last to first.
		for (int i = sharedOffsets.Count - 1; i >= 0; i--)
		{
			offset = sharedOffsets[i];
			this.ProcessSharedFormula(offset);
		}
		return result;
	}

	internal void LoadRow(RowRecord row, bool readBounds)
	{
		if (readBounds)
		{
			this.minRow = row.GetFirstCell();
			this.maxRow = row.GetLastCell();
		}
		this.flags2 = (RowRecord.RecordFlags)row.GetOptions();
		this.recordSize = row.GetHeight();
		this.outlineLevel = row.GetOutlineLevel();
	}

	internal RowRecord CreateRowRecord(XlsWorkbook workbook)
	{
		RowRecord row = (RowRecord)BiffRecordFactory.CreateRecord(TBIFFRecord.Row);
		// An unset bound of -1 is written as 0.
		row.SetFirstCell((ushort)Math.Max(0, this.minRow));
		row.SetLastCell((ushort)Math.Max(0, this.maxRow));
		row.SetHeight(this.recordSize);
		row.SetOptions((int)this.flags2);
		ushort level;
		// A level above the workbook's MaxXFCount is replaced by its DefaultXFIndex.
		if (this.outlineLevel <= workbook.MaxXFCount)
		{
			level = this.outlineLevel;
		}
		else
		{
			level = (ushort)workbook.DefaultXFIndex;
		}
		row.SetOutlineLevel(level);
		return row;
	}

	public void CopyFrom(BiffRecordTable source)
	{
		this.recordSize = source.recordSize;
		this.flags2 = source.flags2;
		this.outlineLevel = source.GetOutlineLevel();
	}

	public void ResetRowFormat()
	{
		this.flags2 = RowRecord.RecordFlags.Default;
	}

	public void UpdateRowRange(int first, int last)
	{
		if (this.dataEnd != 0)
		{
			// A negative minRow counts as unset and takes first outright; for example minRow 5
			// with first 3 gives 3, while minRow -1 with first 3 also gives 3.
			this.minRow = ((this.minRow >= 0) ? (this.minRow = Math.Min(this.minRow, first)) : first);
		}
		else
		{
			this.minRow = first;
		}
		this.maxRow = Math.Max(last, this.maxRow);
	}

	public void InitializeBlock(int blockType, int size, ExcelVersion version)
	{
		// When the block type already matches, nothing changes, not even the stored version. Type
		// 4 rewrites the record stream, type 8 rebuilds the buffer at the given size, and any
		// other type throws.
		if (this.GetBlockType() == blockType)
		{
			return;
		}
		if (blockType == 4)
		{
			this.RewriteRecordStream();
		}
		else if (blockType == 8)
		{
			this.RebuildBuffer(size);
		}
		else
		{
			throw new NotSupportedException();
		}
		this.excelVersion = version;
	}

	public int FindCellOffset(int column)
	{
		bool found;
		bool isMulti;
		int offset = this.SeekRecord(column, out found, out isMulti, true);
		if (!found)
		{
			// int.MinValue is the not-found value, kept apart from any real result of
			// ReadCellStyle.
			return int.MinValue;
		}
		return this.ReadCellStyle(offset, isMulti);
	}

	public void CollectSharedStrings(SSTDictionary sst)
	{
		int offset = 0;
		int labelSstCode = 253;
		while (offset < this.dataEnd)
		{
			int recordCode = this.dataProvider.ReadInt16(offset);
			int size = this.dataProvider.ReadInt16(offset + 2);
			// 253 is the LabelSST record code, so each string the row uses has its shared-string
			// count raised once per occurrence.
			if (recordCode == labelSstCode)
			{
				int index = LabelSstRecord.ReadSstIndex(this.dataProvider, offset, this.GetExcelVersion());
				sst.AddIncrease(index);
			}
			offset += size + 4;
		}
	}

	public void SetExcelVersion(ExcelVersion version, int size)
	{
		if (this.GetExcelVersion() == version)
		{
			return;
		}
		// The 97-2003 format rewrites the record stream, the listed newer formats rebuild the
		// buffer at size, and any other version throws before excelVersion is changed.
		switch (version)
		{
		case ExcelVersion.Version97to2003:
			this.RewriteRecordStream();
			break;
		case ExcelVersion.Version2007:
		case ExcelVersion.Version2010:
		case ExcelVersion.Version2013:
		case ExcelVersion.Version2016:
			this.RebuildBuffer(size);
			break;
		default:
			throw new ArgumentOutOfRangeException();
		}
		this.excelVersion = version;
	}

	private void ScanRecords()
	{
		// Bounds restart at -1 so the first column seen sets them.
		this.minRow = -1;
		this.maxRow = -1;
		int offset = 0;
		while (offset < this.dataEnd)
		{
			TBIFFRecord recordType = (TBIFFRecord)this.dataProvider.ReadInt16(offset);
			int size = this.dataProvider.ReadInt16(offset + 2);
			int column = this.ReadColumnIndex(offset);
			// Array and String records leave the bounds alone.
			if (recordType != TBIFFRecord.Array && recordType != TBIFFRecord.String)
			{
				this.UpdateRowBounds(column);
				if (recordType == TBIFFRecord.MulRK || recordType == TBIFFRecord.MulBlank)
				{
					// A multi-cell record ends with its last column in its final two bytes; a
					// record at 100 with size 20 spans 100 to 123, so the column is read at 122.
					int lastColumn = this.dataProvider.ReadInt16(offset + size + 4 - 2);
					this.UpdateRowBounds(lastColumn);
				}
			}
			offset += size + 4;
		}
	}

	public void ForEachRecord(RecordVisitor visitor, object state)
	{
		int offset = 0;
		while (offset < this.dataEnd)
		{
			TBIFFRecord recordType = (TBIFFRecord)this.dataProvider.ReadInt16(offset);
			int size = this.dataProvider.ReadInt16(offset + 2);
			// The visitor gets each record's type and start offset plus the caller's state object,
			// in buffer order.
			visitor(recordType, offset, state);
			offset += size + 4;
		}
	}

	public void ApplyFormulaFlags(TBIFFRecord recordType, int offset, object state)
	{
		if (recordType != TBIFFRecord.Formula && recordType != TBIFFRecord.Array)
		{
			return;
		}
		FormulaRecord2 formula = BiffRecordFactory.ParseRecord(this.dataProvider, offset, this.GetExcelVersion()) as FormulaRecord2;
		// The state must be the bool[] passed by VisitBoolFormulas.
		FormulaUtil.ProcessNameTokens(formula.GetTokens(), (bool[])state);
	}

	public void ApplyFormulaRecord(TBIFFRecord recordType, int offset, object state)
	{
		if (recordType != TBIFFRecord.Formula && recordType != TBIFFRecord.Array)
		{
			return;
		}
		FormulaRecord2 formula = BiffRecordFactory.ParseRecord(this.dataProvider, offset, this.GetExcelVersion()) as FormulaRecord2;
		Ptg[] tokens = formula.GetTokens();
		// The state must be the int[] passed by VisitIntFormulas.
		FormulaUtil.ProcessNameTokens(tokens, (int[])state);
	}

	internal void SetDataProvider(nint handle)
	{
		// Only the first call creates a provider; later handles are ignored.
		if (this.dataProvider != null)
		{
			return;
		}
		this.dataProvider = UnitConverter.CreateDataProvider(handle);
	}

	public void VisitBoolFormulas(bool[] names)
	{
		this.ForEachRecord(new RecordVisitor(this.ApplyFormulaFlags), names);
	}

	public void VisitIntFormulas(int[] names)
	{
		this.ForEachRecord(new RecordVisitor(this.ApplyFormulaRecord), names);
	}

	public int FindRecordEnd(TBIFFRecord recordType, int firstColumn, int lastColumn)
	{
		// Returns the column of the first record of recordType between firstColumn and lastColumn,
		// or lastColumn + 1 when none is there, for example at once when either column exceeds
		// maxRow.
		if (firstColumn > this.maxRow || lastColumn > this.maxRow)
		{
			return lastColumn + 1;
		}
		bool found;
		int offset = this.ReadNextOffset(firstColumn, out found);
		if (!found && offset >= this.dataEnd)
		{
			return lastColumn + 1;
		}
		int column = found ? firstColumn : this.ReadColumnIndex(offset);
		if (offset >= this.dataEnd)
		{
			column = lastColumn + 1;
		}
		TBIFFRecord currentType = (TBIFFRecord)this.dataProvider.ReadInt16(offset);
		while (column <= lastColumn && currentType != recordType)
		{
			offset = this.GetNextRecordOffset(offset);
			if (offset >= this.dataEnd)
			{
				column = lastColumn + 1;
				break;
			}
			currentType = (TBIFFRecord)this.dataProvider.ReadInt16(offset);
			// String and Array records keep the column of the record before them.
			if (currentType != TBIFFRecord.String && currentType != TBIFFRecord.Array)
			{
				column = this.ReadColumnIndex(offset);
			}
		}
		if (column <= lastColumn && offset < this.dataEnd)
		{
			// A hit caches the column in cachedIndex and its offset in cachedColumn for later
			// lookups.
			this.cachedIndex = column;
			this.cachedColumn = offset;
		}
		return column;
	}

	public int ComputeNextOffset(int column, int defaultColumn)
	{
		bool found;
		int offset = this.ReadNextOffset(column, out found);
		// Gives the column of the next record from column onward, or defaultColumn + 1 when the
		// offset lies beyond the data.
		int result = (offset < this.GetDataSize()) ? this.ReadColumnIndex(offset) : (defaultColumn + 1);
		return result;
	}

	internal void ReleaseFormulas(Dictionary<int, object> names)
	{
		if (names == null)
		{
			throw new ArgumentNullException("record");
		}
		int offset = 0;
		while (offset < this.dataEnd)
		{
			TBIFFRecord recordType = (TBIFFRecord)this.dataProvider.ReadInt16(offset);
			if (recordType == TBIFFRecord.Formula || recordType == TBIFFRecord.Array)
			{
				// Formula and Array records are parsed so that their name tokens can be cleared.
				FormulaRecord2 formula = (FormulaRecord2)BiffRecordFactory.ParseRecord(this.dataProvider, offset, this.GetExcelVersion());
				Ptg[] tokens = formula.GetTokens();
				this.ClearFormulaTokens(names, tokens);
			}
			offset = this.GetNextRecordOffset(offset);
		}
	}

	private void ClearFormulaTokens(Dictionary<int, object> names, Ptg[] tokens)
	{
		if (names == null)
		{
			throw new ArgumentNullException("record");
		}
		if (tokens == null)
		{
			return;
		}
		for (int i = tokens.Length - 1; i >= 0; i--)
		{
			Ptg ptg = tokens[i];
			NamePtg namePtg = ptg as NamePtg;
			if (namePtg != null)
			{
				// Name indexes are one-based while keys are zero-based, so NameIndex 3 sets key 2
				// to null, adding the key if it is missing.
				names[namePtg.NameIndex - 1] = null;
			}
		}
	}

	private void WriteRecords(int offset, BiffRecordRaw[] records)
	{
		int count = records.Length;
		for (int i = 0; i < count; i++)
		{
			BiffRecordRaw biffRecordRaw = records[i];
			this.dataProvider.WriteInt16(offset, (short)biffRecordRaw.RecordCode);
			offset += 2;
			int storeSize = biffRecordRaw.GetStoreSize(this.GetExcelVersion());
			this.dataProvider.WriteInt16(offset, (short)storeSize);
			offset += 2;
			biffRecordRaw.InfillInternalData(this.dataProvider, offset, this.GetExcelVersion());
			offset += storeSize;
		}
	}
}
