using System;
using System.Collections.Generic;
using System.Drawing;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;

internal partial class BiffRecordTable : IDisposable, IRecordStorage, CellBase
{
	/// <summary>
	/// This method is used to update the first reference of the formula record found for the specified index.
	/// </summary>
	/// <param name="index">The index used to locate the formula record.</param>
	/// <param name="row">The new row of the reference.</param>
	/// <param name="column">The new column of the reference.</param>
	/// <param name="blockSize">The block size used when the record is written back.</param>
	public void UpdateFormulaRecord(int index, int row, int column, int blockSize)
	{
		int offset = ReadNextOffset(index, out bool found);
		if (found)
		{
			TBIFFRecord recordType = (TBIFFRecord)dataProvider.ReadInt16(offset);
			if (recordType == TBIFFRecord.Formula)
			{
				FormulaRecord3 formula = BiffRecordFactory.ParseRecord(dataProvider, offset, GetVersion()) as FormulaRecord3;
				Ptg[] tokens = formula.GetFormulaTokens();
				if (tokens != null && tokens.Length != 0)
				{
					ReferencePtg reference = tokens[0] as ReferencePtg;
					if (reference != null)
					{
						reference.SetRow(row);
						reference.SetColumn(column);
						formula.SetFormulaTokens(tokens);
						int storeSize = formula.GetStoreSize(GetVersion()) + 4;
						InsertRecord(offset, storeSize, storeSize, formula, blockSize);
					}
				}
			}
		}
	}

	/// <summary>
	/// This method returns the flag reported when locating the specified index.
	/// </summary>
	/// <param name="index">The index to locate.</param>
	/// <returns>The flag reported by the lookup.</returns>
	public bool CheckRecordFlag(int index)
	{
		ReadNextOffset(index, out bool found);
		return found;
	}

	/// <summary>
	/// This method appends the records of another storage to this storage.
	/// </summary>
	/// <param name="storage">The storage whose records are appended.</param>
	/// <param name="blockSize">The block size used to grow the data.</param>
	/// <param name="provider">The data provider handle used when this storage holds no data yet.</param>
	public void AppendStorage(BiffRecordTable storage, int blockSize, nint provider)
	{
		if (storage == null)
		{
			throw new ArgumentNullException("storage");
		}
		if (storage.dataEnd <= 0)
		{
			return;
		}
		excelVersion = storage.excelVersion;
		worksheet = storage.worksheet;
		workbook = storage.workbook;
		int firstRow = storage.GetFirstRow();
		int lastRow = storage.GetLastRow();
		if (dataProvider == null || dataEnd <= 0)
		{
			dataEnd = storage.dataEnd;
			SetDataProvider(provider);
			EnsureCapacity(dataEnd, blockSize);
			storage.dataProvider.CopyTo(0, dataProvider, 0, dataEnd);
		}
		else
		{
			PrepareRowRange(firstRow, lastRow, blockSize);
			int offset = ReadNextOffset(firstRow, out bool found);
			int tailSize = dataEnd - offset;
			int appendedSize = storage.dataEnd;
			EnsureCapacity(dataEnd + appendedSize, blockSize);
			if (tailSize > 0)
			{
				dataProvider.MoveMemory(offset + appendedSize, offset, tailSize);
			}
			storage.dataProvider.CopyTo(0, dataProvider, offset, appendedSize);
			dataEnd += appendedSize;
		}
		if (minRow < 0)
		{
			minRow = firstRow;
			maxRow = lastRow;
		}
		else
		{
			minRow = Math.Min(minRow, firstRow);
			maxRow = Math.Max(maxRow, lastRow);
		}
		cachedColumn = -1;
		cachedIndex = -1;
	}

	/// <summary>
	/// This method moves the references of all formula and array records from the source range to the destination range.
	/// </summary>
	public void ShiftFormulaReferences(int sourceSheet, int destinationSheet, Rectangle sourceRect, int sheetIndex, Rectangle destinationRect, int blockSize, XlsWorkbook book)
	{
		if (dataProvider == null || dataEnd <= 0)
		{
			return;
		}
		if (minRow < 0)
		{
			return;
		}
		int offset = 0;
		while (offset < dataEnd)
		{
			TBIFFRecord recordType = (TBIFFRecord)dataProvider.ReadInt16(offset);
			int recordSize = (int)dataProvider.ReadInt16(offset + 2);
			if (recordType == TBIFFRecord.Formula)
			{
				FormulaRecord3 formula = BiffRecordFactory.ParseRecord(dataProvider, offset, GetVersion()) as FormulaRecord3;
				Ptg[] tokens = formula.GetFormulaTokens();
				formula.SetFormulaTokens(book.FormulaUtil.MoveReferences(tokens, sourceSheet, destinationSheet, sourceRect, sheetIndex, destinationRect, formula.GetRow() + 1, formula.GetColumn() + 1));
				if (sourceSheet == destinationSheet && formula.FormulaType == 1 && worksheet.CellRecords.Table.GetArrayBlocks().ContainsKey((long)formula.ArrayKey))
				{
					CellBlock2 block = worksheet.CellRecords.Table.GetArrayBlocks()[(long)formula.ArrayKey];
					block.SetFormula(tokens);
					int rowOffset = destinationRect.Top - sourceRect.Top;
					int columnOffset = destinationRect.Left - sourceRect.Left;
					block.SetEndRow((block.GetStartRow() > sourceRect.Top) ? (block.GetStartRow() + rowOffset) : block.GetStartRow());
					block.SetEndColumn((block.GetEndColumn() > sourceRect.Top) ? (block.GetEndColumn() + rowOffset) : block.GetEndColumn());
					block.SetStartColumn((block.GetStartRow() > sourceRect.Left) ? (block.GetStartRow() + columnOffset) : block.GetStartRow());
					block.SetEndRow((block.GetEndRow() > sourceRect.Left) ? (block.GetEndRow() + columnOffset) : block.GetEndRow());
				}
				InsertRecord(offset, recordSize + 4, formula.GetStoreSize(GetVersion()) + 4, formula, blockSize);
				recordSize = formula.GetStoreSize(GetVersion());
			}
			else if (recordType == TBIFFRecord.Array)
			{
				ArrayFormulaRecord arrayRecord = BiffRecordFactory.ParseRecord(dataProvider, offset, GetVersion()) as ArrayFormulaRecord;
				Ptg[] arrayTokens = arrayRecord.GetFormulaTokens();
				arrayRecord.SetFormulaTokens(book.FormulaUtil.MoveReferences(arrayTokens, sourceSheet, destinationSheet, sourceRect, sheetIndex, destinationRect, arrayRecord.GetFirstRow() + 1, arrayRecord.GetFirstColumn() + 1));
				int oldSize = recordSize + 4;
				InsertRecord(offset, oldSize, arrayRecord.GetStoreSize(GetVersion()) + 4, arrayRecord, blockSize);
				recordSize = arrayRecord.GetStoreSize(GetVersion());
			}
			offset += recordSize + 4;
		}
	}

	/// <summary>
	/// The scope of this method is to update the formulas of all formula and array records by the specified index mapping and write them back.
	/// </summary>
	/// <param name="book">The parent workbook of the storage.</param>
	/// <param name="indexMapping">The index mapping.</param>
	/// <param name="blockSize">The block size used when the records are written back.</param>
	public void RemapSheetIndexes(XlsWorkbook book, int[] indexMapping, int blockSize)
	{
		if (indexMapping == null)
		{
			throw new ArgumentNullException("xf_indexMapping");
		}
		int offset = 0;
		while (offset < dataEnd)
		{
			TBIFFRecord recordType = (TBIFFRecord)dataProvider.ReadInt16(offset);
			int recordSize = (int)dataProvider.ReadInt16(offset + 2);
			if (recordType == TBIFFRecord.Formula || recordType == TBIFFRecord.Array)
			{
				FormulaRecord2 formula = (FormulaRecord2)BiffRecordFactory.ParseRecord(dataProvider, offset, GetVersion());
				Ptg[] ptgs = formula.GetFormulaTokens();
				if (book.FormulaUtil.UpdateSheetIndexes(ptgs, indexMapping))
				{
					formula.SetFormulaTokens(ptgs);
				}
				BiffRecordRaw record = formula;
				InsertRecord(offset, recordSize + 4, record.GetStoreSize(GetVersion()) + 4, record, blockSize);
				recordSize = record.GetStoreSize(GetVersion());
			}
			offset += recordSize + 4;
		}
	}

	/// <summary>
	/// The scope of this method is to update the formulas of all formula and array records by the specified index map and write them back.
	/// </summary>
	/// <param name="book">The parent workbook of the storage.</param>
	/// <param name="defXFsMap">The index map.</param>
	/// <param name="blockSize">The block size used when the records are written back.</param>
	public void RemapSheetIndexesByMap(XlsWorkbook book, IDictionary<int, int> defXFsMap, int blockSize)
	{
		if (defXFsMap == null)
		{
			throw new ArgumentNullException("defXFsMap");
		}
		int offset = 0;
		while (offset < dataEnd)
		{
			TBIFFRecord recordType = (TBIFFRecord)dataProvider.ReadInt16(offset);
			int recordSize = (int)dataProvider.ReadInt16(offset + 2);
			if (recordType == TBIFFRecord.Formula || recordType == TBIFFRecord.Array)
			{
				FormulaRecord2 formula = (FormulaRecord2)BiffRecordFactory.ParseRecord(dataProvider, offset, GetVersion());
				Ptg[] ptgs = formula.GetFormulaTokens();
				if (book.FormulaUtil.UpdateSheetIndexes(ptgs, defXFsMap))
				{
					formula.SetFormulaTokens(ptgs);
				}
				BiffRecordRaw record = formula;
				InsertRecord(offset, recordSize + 4, record.GetStoreSize(GetVersion()) + 4, record, blockSize);
				recordSize = record.GetStoreSize(GetVersion());
			}
			offset += recordSize + 4;
		}
	}

	[CLSCompliant(false)]
	internal void CopyFormulaRecords(XlsWorkbook book, int row, int column, CellBlock2 block)
	{
		int handle = book.ReservedHandle.Reserve();
		if (HasPendingRecords())
		{
			FlushPendingRecords(false, handle);
		}
		if (minRow > block.GetEndRow())
		{
			return;
		}
		if (maxRow < block.GetStartRow())
		{
			return;
		}
		int offset = ReadNextOffset(block.GetStartRow(), out bool found);
		int cellIndex = -1;
		while (offset < dataEnd)
		{
			TBIFFRecord recordType = (TBIFFRecord)dataProvider.ReadInt16(offset);
			int recordSize = (int)dataProvider.ReadInt16(offset + 2);
			if (recordType != TBIFFRecord.Array && recordType != TBIFFRecord.String)
			{
				cellIndex = ReadColumnIndex(offset);
				if (cellIndex > block.GetEndRow())
				{
					return;
				}
				if (cellIndex >= block.GetStartRow() && recordType == TBIFFRecord.Formula)
				{
					FormulaRecord3 formula = (FormulaRecord3)BiffRecordFactory.ParseRecord(dataProvider, offset, GetVersion());
					formula.SetCalculateOnLoad(true);
					formula.SetAlwaysCalculate(true);
					formula.SetPartOfShared(false);
					Ptg[] tokens = formula.GetFormulaTokens();
					if (tokens != null && tokens.Length == 1 && tokens[0].TokenCode == FormulaToken.tExp)
					{
						ReferencePtg reference = (ReferencePtg)tokens[0];
						if (reference.GetRow() == row && reference.GetColumn() == column)
						{
							tokens = FormulaUtil.CreateBlockFormula(block, book, formula.GetRow(), cellIndex);
							formula.SetFormulaTokens(tokens);
							int storeSize = formula.GetStoreSize(GetVersion());
							InsertRecord(offset, recordSize + 4, storeSize + 4, formula, handle);
							recordSize = storeSize;
						}
					}
				}
			}
			offset += recordSize + 4;
		}
	}

	/// <summary>
	/// This method is used to shift the positions of all value records by the specified offsets.
	/// </summary>
	/// <param name="rowOffset">The offset added to the row index of the records.</param>
	/// <param name="columnOffset">The offset added to the column index of the records.</param>
	/// <param name="blockSize">The block size used when records are written back.</param>
	public void ShiftRowsAndColumns(int rowOffset, int columnOffset, int blockSize)
	{
		int offset = 0;
		minRow += columnOffset;
		maxRow += columnOffset;
		while (offset < dataEnd)
		{
			TBIFFRecord recordType = (TBIFFRecord)dataProvider.ReadInt16(offset);
			int recordSize = (int)dataProvider.ReadInt16(offset + 2);
			if (recordType == TBIFFRecord.Array)
			{
				ArrayFormulaRecord arrayRecord = (ArrayFormulaRecord)BiffRecordFactory.ParseRecord(dataProvider, offset, GetVersion());
				arrayRecord.SetFirstColumn(arrayRecord.GetFirstColumn() + columnOffset);
				arrayRecord.SetFirstRow(arrayRecord.GetLastColumn() + columnOffset);
				arrayRecord.SetFirstRow(arrayRecord.GetFirstRow() + rowOffset);
				arrayRecord.SetLastRow(arrayRecord.GetLastRow() + rowOffset);
				int fullSize = recordSize + 4;
				InsertRecord(offset, fullSize, fullSize, arrayRecord, blockSize);
			}
			else if (recordType != TBIFFRecord.String)
			{
				int rowIndex = ReadRowIndex(offset);
				WriteRowIndex(offset, rowIndex + rowOffset);
				int columnIndex = ReadColumnIndex(offset);
				WriteColumnIndex(offset, columnIndex + columnOffset);
				if (recordType == TBIFFRecord.MulBlank || recordType == TBIFFRecord.MulRK)
				{
					MulBlankRecord.ShiftCells(dataProvider, offset, recordSize, GetVersion(), columnOffset);
				}
			}
			offset += recordSize + 4;
		}
	}

	/// <summary>
	/// This method is used to replace the SST index of every LabelSST record with the index given by the mapping.
	/// </summary>
	/// <param name="defSSTsMap">The SST index mapping; the old index is the position in the list.</param>
	public void MeasureRecordsSize(List<int> defSSTsMap)
	{
		if (defSSTsMap == null)
		{
			throw new ArgumentNullException("defSSTsMap");
		}
		int offset = 0;
		while (offset < dataEnd)
		{
			TBIFFRecord recordType = (TBIFFRecord)dataProvider.ReadInt16(offset);
			int recordSize = (int)dataProvider.ReadInt16(offset + 2);
			if (recordType == TBIFFRecord.LabelSST)
			{
				int sstIndex = LabelSstRecord.ReadSstIndex(dataProvider, offset, GetVersion());
				if (sstIndex < defSSTsMap.Count)
				{
					int newIndex = defSSTsMap[sstIndex];
					LabelSstRecord.WriteSstIndex(dataProvider, offset, newIndex, GetVersion());
				}
			}
			offset += recordSize + 4;
		}
	}

	public List<long> FindCells(int firstIndex, int lastIndex, string findValue, FindType findType, int index, bool option, XlsWorkbook book)
	{
		return FindCells(firstIndex, lastIndex, findValue, findType, ExcelFindOptions.None, index, option, book);
	}

	/// <summary>
	/// This method is used to determine whether the currently looked at cell's contents match the string to find
	/// </summary>
	/// <param name="cellText">The string value of the current cell</param>
	/// <param name="findText">String to look for</param>
	/// <param name="options">The options specified for the search</param>
	/// <param name="book">Workbook</param>
	/// <returns>true if the contents match, false otherwise</returns>
	private bool MatchesText(string cellText, string findText, ExcelFindOptions options, XlsWorkbook book)
	{
		StringComparison stringComparison = StringComparison.CurrentCulture;
		if ((options & ExcelFindOptions.MatchCase) == ExcelFindOptions.None)
		{
			stringComparison = StringComparison.CurrentCultureIgnoreCase;
		}
		bool matchEntire = (options & ExcelFindOptions.MatchEntireCellContent) != ExcelFindOptions.None;
		bool? isStartsOrEndsWith = book.IsStartsOrEndsWith;
		if (isStartsOrEndsWith == null || matchEntire)
		{
			return cellText.IndexOf(findText, 0, stringComparison) == 0;
		}
		bool? startsWith = book.IsStartsOrEndsWith;
		if (startsWith.GetValueOrDefault())
		{
			return cellText.StartsWith(findText, stringComparison);
		}
		return cellText.EndsWith(findText, stringComparison);
	}
}
