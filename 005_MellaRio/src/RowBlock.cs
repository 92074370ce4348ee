/*
 * Stores a worksheet's cell data as one BiffRecordTable per row inside a CellStore. The occupied
 * row span is tracked in firstRow/lastRow, and shared-formula blocks are kept in a dictionary
 * keyed by packed cell index. Rows are filled either by ReadRows, which walks BIFF cell records in
 * sequence, or by ReadRowBlocks, which follows DBCell offsets from an index record and rewinds
 * when those offsets do not check out. Most other operations loop from firstRow to lastRow, skip
 * absent rows and pass the work to the row table together with the application's row storage block
 * size. Dispose releases every row in the span and nulls the store, after which methods that check
 * cells for null do nothing.
 */
using System;
using System.IO;
using System.Drawing;
using System.Collections.Generic;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Security;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;

/// <summary>
/// Owns the per-row tables of one worksheet. GetNumber through GetValueType and WriteNumber take
/// one-based row and column numbers and subtract one. GetCellValue, SetCellValue, ContainsCell and
/// IsRowEmpty use zero-based indexes.
/// </summary>
[System.Reflection.DefaultMemberAttribute("Item")]
internal class RowBlock : ICloneable, IDisposable
{
	/// <summary>
	/// Upper bound (exclusive) for the row indexes accepted by GetCellValue, SetCellValue and
	/// ContainsCell, and the number of rows the copy constructor scans. Dispose sets it to -1.
	/// </summary>
	private int rowCount;

	private bool isDisposed;

	/// <summary>
	/// Created lazily by the CellBlocks getter. ReadRowCells may also fill it through the ref
	/// argument to ReadCells. CopyCellBlocks drops it after use.
	/// </summary>
	private Dictionary<long, CellBlock2> cellBlocks;

	private XlsWorkbook book;

	private IInternalWorksheet worksheet;

	/// <summary>
	/// Sparse row store: GetRow returns null for rows that were never created or have been cleared.
	/// </summary>
	private CellStore cells = new CellStore();

	/// <summary>
	/// firstRow and lastRow bound the occupied rows inclusively; -1 in both means no row has been
	/// included yet. Loops over the span rely on this: with both at -1, a loop from firstRow to
	/// lastRow runs only for index -1.
	/// </summary>
	private int firstRow = -1;

	private int lastRow = -1;

	internal RowBlock(int recordsCount, IInternalWorksheet sheet)
	{
		worksheet = sheet;
		book = sheet.ParentWorkbook;
		rowCount = recordsCount;
	}

	/// <summary>
	/// With copyCells false the result is an empty block that keeps only rowCount. With copyCells
	/// true every row from 0 to rowCount-1 is cloned into the target workbook's heap. Cell blocks
	/// are not carried over by this constructor.
	/// </summary>
	internal RowBlock(RowBlock table, bool copyCells, IInternalWorksheet sheet)
	{
		rowCount = table.rowCount;
		worksheet = sheet;
		book = sheet.ParentWorkbook;
		if (copyCells)
		{
			firstRow = table.firstRow;
			lastRow = table.lastRow;
			for (int i = 0; i < rowCount; i++)
			{
				BiffRecordTable record = table.Cells.GetRow(i);
				if (record == null)
				{
					continue;
				}
				cells.SetRow(i, (BiffRecordTable)record.Clone(book.HeapHandle));
			}
		}
	}

	/// <summary>
	/// Disposes each row inside the tracked span, then resets the counters and drops the store,
	/// book and cell-block map. The isDisposed flag makes repeated calls, including the one from
	/// the finalizer, return at once.
	/// </summary>
	public void Dispose()
	{
		if (isDisposed)
		{
			return;
		}
		if (firstRow >= 0)
		{
			for (int i = firstRow; i <= lastRow; i++)
			{
				BiffRecordTable record = cells.GetRow(i);
				if (record != null)
				{
					record.Dispose();
				}
			}
		}
		firstRow = -1;
		lastRow = -1;
		rowCount = -1;
		cells = null;
		isDisposed = true;
		book = null;
		if (cellBlocks != null)
		{
			cellBlocks.Clear();
			cellBlocks = null;
		}
		GC.SuppressFinalize(this);
	}

	~RowBlock()
	{
		Dispose();
	}

	public virtual object Clone()
	{
		return new RowBlock(this, copyCells: true, worksheet);
	}

	public virtual object Clone(IInternalWorksheet sheet)
	{
		return new RowBlock(this, copyCells: true, sheet);
	}

	internal IWorkbookApplication Application
	{
		get
		{
			return book.AppImplementation;
		}
	}

	public CellStore Cells
	{
		get
		{
			return cells;
		}
	}

	public int RowCount
	{
		get
		{
			return rowCount;
		}
	}

	/// <summary>
	/// Resizes the store and clamps both bounds to the new count. For example, lastRow 50 and value
	/// 20 give lastRow 20.
	/// </summary>
	public void ResizeRows(int value)
	{
		rowCount = value;
		cells.Resize(value);
		lastRow = Math.Min(lastRow, value);
		firstRow = Math.Min(firstRow, value);
	}

	public int FirstRow
	{
		get
		{
			return firstRow;
		}
	}

	public int LastRow
	{
		get
		{
			return lastRow;
		}
	}

	/// <summary>
	/// Returns null both for an out-of-range row and for a row that has no table yet.
	/// </summary>
	public object GetCellValue(int row, int column)
	{
		if (row >= 0 && row < rowCount)
		{
			BiffRecordTable record = Cells.GetRow(row);
			if (record != null)
			{
				return record.GetCell(column, Application.RowStorageAllocationBlockSize);
			}
		}
		return null;
	}

	/// <summary>
	/// A null value does not create a row, so clearing a cell in a missing row does nothing. A
	/// non-null value that is not a CellRecord10 fails at the cast. A row outside 0..rowCount-1
	/// throws, with the row number as the parameter name.
	/// </summary>
	public void SetCellValue(int row, int column, object value)
	{
		if (row >= 0 && row < rowCount)
		{
			BiffRecordTable record = GetOrCreateRow(row, worksheet.DefaultPrintRowHeight, value != null, book.Version);
			if (record != null)
			{
				record.AttachWorkbook(book, row);
				record.AttachWorksheet(worksheet);
				record.SetCell(column, (CellRecord10)value, Application.RowStorageAllocationBlockSize);
			}
			return;
		}
		throw new ArgumentOutOfRangeException(row.ToString());
	}

	public Dictionary<long, CellBlock2> CellBlocks
	{
		get
		{
			if (cellBlocks == null)
			{
				cellBlocks = new Dictionary<long, CellBlock2>();
			}
			return cellBlocks;
		}
	}

	private int CellBlockCount
	{
		get
		{
			if (cellBlocks == null)
			{
				return 0;
			}
			return cellBlocks.Count;
		}
	}

	public XlsWorkbook Book
	{
		get
		{
			return book;
		}
	}

	/// <summary>
	/// Disposes every row table in the span and empties its slot. firstRow and lastRow are left
	/// unchanged, so HasRow and the loops still cover the old span but find null entries.
	/// </summary>
	public void CompactRows()
	{
		if (firstRow == -1)
		{
			return;
		}
		for (int i = firstRow; i <= lastRow; i++)
		{
			BiffRecordTable record = cells.GetRow(i);
			cells.SetRow(i, null);
			if (record != null)
			{
				record.Dispose();
			}
		}
	}

	/// <summary>
	/// Every new row starts with the workbook's default XF index. The first argument to
	/// InitializeBlock is 4 for the 97–2003 format and 8 for 2007 through 2016; any other version
	/// throws.
	/// </summary>
	public virtual BiffRecordTable CreateRow(int row, int height, ExcelVersion version)
	{
		BiffRecordTable record = new BiffRecordTable(row, height, book.DefaultXFIndex);
		switch (version)
		{
		case ExcelVersion.Version97to2003:
			record.InitializeBlock(4, Application.RowStorageAllocationBlockSize, version);
			break;
		case ExcelVersion.Version2007:
		case ExcelVersion.Version2010:
		case ExcelVersion.Version2013:
		case ExcelVersion.Version2016:
			record.InitializeBlock(8, Application.RowStorageAllocationBlockSize, version);
			break;
		default:
			throw new ArgumentOutOfRangeException();
		}
		return record;
	}

	/// <summary>
	/// Negative rows, rows at or beyond rowCount, a disposed store and missing rows all give false.
	/// Otherwise the row's record flag for the column decides.
	/// </summary>
	public bool ContainsCell(int row, int column)
	{
		if (row < 0)
		{
			return false;
		}
		if (cells != null && row < rowCount)
		{
			BiffRecordTable record = cells.GetRow(row);
			if (record != null)
			{
				return record.CheckRecordFlag(column);
			}
			return false;
		}
		return false;
	}

	/// <summary>
	/// Resolves the array formula that owns a cell. Only a formula cell whose token list is exactly
	/// one ReferencePtg qualifies. The row and column taken from that reference are looked up here,
	/// so the array record is read from the referenced cell, not from the given one.
	/// </summary>
	[CLSCompliant(false)]
	internal ArrayFormulaRecord GetArrayRecord(CellRecord10 cell)
	{
		if (cell == null)
		{
			throw new ArgumentNullException("row");
		}
		if (cell.TypeCode != TBIFFRecord.Formula)
		{
			return null;
		}
		FormulaRecord3 formulaRecord = (FormulaRecord3)(object)cell;
		Ptg[] tokens = formulaRecord.GetTokens();
		if (tokens == null)
		{
			return null;
		}
		if (tokens.Length != 1)
		{
			return null;
		}
		ReferencePtg ptg = tokens[0] as ReferencePtg;
		if (ptg == null)
		{
			return null;
		}
		int row = ptg.GetRowIndex();
		int column = ptg.GetColumnIndex();
		BiffRecordTable record = Cells.GetRow(row);
		if (record == null)
		{
			return null;
		}
		return record.GetArrayRecord(column);
	}

	/// <summary>
	/// Widens the span to cover value. For example, span 5..9 with value 2 becomes 2..9, and an
	/// empty span (-1) with value 7 becomes 7..7.
	/// </summary>
	public void IncludeRow(int value)
	{
		if (firstRow < 0)
		{
			firstRow = value;
			lastRow = value;
		}
		else
		{
			firstRow = Math.Min(firstRow, value);
			lastRow = Math.Max(lastRow, value);
		}
	}

	/// <summary>
	/// Also widens the span when row is null, so a null here never shrinks the bounds.
	/// </summary>
	public void SetRow(int index, BiffRecordTable row)
	{
		Cells.SetRow(index, row);
		IncludeRow(index);
	}

	/// <summary>
	/// Hands all five shift arguments unchanged to each row, together with the block size and the
	/// workbook.
	/// </summary>
	public void ShiftFormulaReferences(int A_0, int A_1, Rectangle A_2, int A_3, Rectangle A_4)
	{
		if (firstRow < 0)
		{
			return;
		}
		if (cells == null)
		{
			return;
		}
		int blockSize = Application.RowStorageAllocationBlockSize;
		for (int i = firstRow; i <= lastRow; i++)
		{
			BiffRecordTable record = cells.GetRow(i);
			if (record != null)
			{
				record.ShiftFormulaReferences(A_0, A_1, A_2, A_3, A_4, blockSize, book);
			}
		}
	}

	/// <summary>
	/// Clears the half-open column range [column, column+1) in every existing row, which is exactly
	/// the one column.
	/// </summary>
	public void ClearColumn(int column)
	{
		if (cells != null)
		{
			int blockSize = book.AppImplementation.RowStorageAllocationBlockSize;
			for (int i = firstRow; i <= lastRow; i++)
			{
				BiffRecordTable record = cells.GetRow(i);
				if (record != null)
				{
					record.ClearColumns(column, column + 1, blockSize);
				}
			}
		}
	}

	/// <summary>
	/// Disposes the row and stores null, then recomputes the bounds. SetRow first includes index in
	/// the span, then a forward scan finds the new firstRow and a backward scan finds the new
	/// lastRow. For example, with rows 3, 5 and 8 present, clearing row 3 gives bounds 5..8. If no
	/// row remains, both bounds become -1.
	/// </summary>
	public void ClearRow(int index)
	{
		if (cells == null)
		{
			return;
		}
		BiffRecordTable record = cells.GetRow(index);
		if (record != null)
		{
			record.Dispose();
		}
		SetRow(index, null);
		bool found = false;
		for (int i = firstRow; i <= lastRow; i++)
		{
			if (cells.GetRow(i) != null)
			{
				found = true;
				firstRow = i;
				break;
			}
		}
		for (int i = lastRow; i >= firstRow; i--)
		{
			if (cells.GetRow(i) != null)
			{
				found = true;
				lastRow = i;
				break;
			}
		}
		if (!found)
		{
			firstRow = -1;
			lastRow = -1;
		}
	}

	/// <summary>
	/// Each row rewrites its sheet references through the indexes array. RemapSheetIndexesByMap
	/// below does the same with a dictionary.
	/// </summary>
	public void RemapSheetIndexes(XlsWorkbook workbook, int[] indexes)
	{
		if (indexes == null)
		{
			throw new ArgumentNullException("formats");
		}
		if (firstRow < 0)
		{
			return;
		}
		int blockSize = Application.RowStorageAllocationBlockSize;
		for (int i = firstRow; i <= lastRow; i++)
		{
			BiffRecordTable record = cells.GetRow(i);
			if (record != null)
			{
				record.RemapSheetIndexes(workbook, indexes, blockSize);
			}
		}
	}

	public void RemapSheetIndexesByMap(XlsWorkbook workbook, IDictionary<int, int> map)
	{
		if (map == null)
		{
			throw new ArgumentNullException("formats");
		}
		if (firstRow < 0)
		{
			return;
		}
		int blockSize = Application.RowStorageAllocationBlockSize;
		for (int i = firstRow; i <= lastRow; i++)
		{
			BiffRecordTable record = cells.GetRow(i);
			if (record != null)
			{
				record.RemapSheetIndexesByMap(workbook, map, blockSize);
			}
		}
	}

	/// <summary>
	/// Decodes each key back into the anchor row and column, then copies the block's formula
	/// records into the rows it covers. The dictionary is then set to null, so a later CellBlocks
	/// access starts an empty map.
	/// </summary>
	public void CopyCellBlocks(XlsWorkbook workbook)
	{
		if (CellBlockCount > 0)
		{
			foreach (KeyValuePair<long, CellBlock2> item in CellBlocks)
			{
				long key = item.Key;
				CellBlock2 value = item.Value;
				int row = CellReference.GetRowFromCellIndex(key);
				int column = CellReference.GetColumnFromCellIndex(key);
				CopyFormulaRecords(workbook, row, column, value);
			}
		}
		cellBlocks = null;
	}

	[CLSCompliant(false)]
	internal void CopyFormulaRecords(XlsWorkbook workbook, int row, int column, CellBlock2 block)
	{
		// Only rows inside the block's own first..last range are visited, not the whole span of
		// this RowBlock.
		int last = block.GetLastRow();
		for (int i = block.GetFirstRow(); i <= last; i++)
		{
			BiffRecordTable record = cells.GetRow(i);
			if (record != null)
			{
				record.CopyFormulaRecords(workbook, row, column, block);
			}
		}
	}

	public void CollectIndexes(List<int> indexes)
	{
		if (indexes == null)
		{
			throw new ArgumentNullException("formats");
		}
		if (firstRow < 0)
		{
			return;
		}
		for (int i = firstRow; i <= lastRow; i++)
		{
			BiffRecordTable record = cells.GetRow(i);
			if (record != null)
			{
				record.CollectIndexes(indexes);
			}
		}
	}

	/// <summary>
	/// Replaces the store with a new one, without disposing the rows it held, and takes the
	/// source's bounds. Each source row is cloned with the SST pair and the remap dictionaries. The
	/// source's cell blocks are added as the same CellBlock2 instances, not copies; a key already
	/// present here makes Add throw.
	/// </summary>
	public void CopyFrom(RowBlock table, SSTDictionary originalSST, SSTDictionary cloneSST, Dictionary<int, int> A_3, Dictionary<string, string> A_4, Dictionary<int, int> A_5, Dictionary<int, int> A_6, Dictionary<int, int> A_7)
	{
		firstRow = table.firstRow;
		lastRow = table.lastRow;
		cells = new CellStore();
		if (table.firstRow < 0)
		{
			return;
		}
		for (int i = firstRow; i <= lastRow; i++)
		{
			BiffRecordTable record = table.cells.GetRow(i);
			if (record == null)
			{
				continue;
			}
			BiffRecordTable copy = record.Clone(originalSST, cloneSST, A_3, A_4, A_5, A_6, A_7);
			SetRow(i, copy);
		}
		if (table.CellBlocks.Count <= 0)
		{
			return;
		}
		foreach (KeyValuePair<long, CellBlock2> current in table.CellBlocks)
		{
			CellBlocks.Add(current.Key, current.Value);
		}
	}

	public List<long> Find(IXLSRange range, string text, FindType findType, bool findFirst, XlsWorkbook workbook)
	{
		return Find(range, text, findType, ExcelFindOptions.None, findFirst, workbook);
	}

	/// <summary>
	/// Null or empty text returns null rather than an empty list. At least one of the text, error,
	/// formula or formula-string flags must be set. Error matching stays on only when text is a
	/// known error name, whose code is then passed down. The range is one-based and is converted to
	/// zero-based rows and columns. Every row in the range is searched; findFirst is only forwarded
	/// to FindCells. IsStartsOrEndsWith on the workbook is reset to null before returning.
	/// </summary>
	public List<long> Find(IXLSRange range, string text, FindType findType, ExcelFindOptions options, bool findFirst, XlsWorkbook workbook)
	{
		if (range == null)
		{
			throw new ArgumentNullException("range");
		}
		if (text == null)
		{
			return null;
		}
		if (text.Length == 0)
		{
			return null;
		}
		bool isErrorName = FormulaUtil.ErrorNameToCode.ContainsKey(text);
		bool findText = (findType & FindType.Text) == FindType.Text;
		bool findError = (findType & FindType.Error) == FindType.Error;
		bool findFormula = (findType & FindType.Formula) == FindType.Formula;
		bool findFormulaString = (findType & FindType.FormulaStringValue) == FindType.FormulaStringValue;
		if (!findText && !findFormula && !findError && !findFormulaString)
		{
			throw new ArgumentException("As long as Find is formula,text must not be empty.", "text");
		}
		int errorCode = 0;
		findError = findError && isErrorName;
		List<long> list = new List<long>();
		if (findError)
		{
			errorCode = FormulaUtil.ErrorNameToCode[text];
		}
		int column = range.Column - 1;
		int lastColumn = range.LastColumn - 1;
		if (cells != null)
		{
			int lastRowIndex = range.LastRow - 1;
			for (int i = range.Row - 1; i <= lastRowIndex; i++)
			{
				BiffRecordTable record = cells.GetRow(i);
				if (record != null)
				{
					list.AddRange(record.FindCells(column, lastColumn, text, findType, options, errorCode, findFirst, workbook));
				}
			}
		}
		workbook.IsStartsOrEndsWith = null;
		return list;
	}

	/// <summary>
	/// Unlike the text search, this search stops as soon as one row returns a match when findFirst
	/// is set. For example, with matches in rows 4 and 9, only row 4's results come back.
	/// </summary>
	public List<long> Find(IXLSRange range, double value, FindType findType, bool findFirst, XlsWorkbook workbook)
	{
		if (range == null)
		{
			throw new ArgumentNullException("range");
		}
		bool findFormulaValue = (findType & FindType.FormulaValue) != 0;
		bool findNumber = (findType & FindType.Number) != 0;
		if (!findFormulaValue && !findNumber)
		{
			throw new ArgumentException("Find type must include numbers or formula values.", "findType");
		}
		List<long> list = new List<long>();
		int column = range.Column - 1;
		int lastColumn = range.LastColumn - 1;
		if (cells == null)
		{
			return list;
		}
		int lastRowIndex = range.LastRow - 1;
		for (int i = range.Row - 1; i <= lastRowIndex; i++)
		{
			BiffRecordTable record = cells.GetRow(i);
			if (record == null)
			{
				continue;
			}
			list.AddRange(record.FindMatchingCells(column, lastColumn, value, findType, findFirst, workbook));
			if (findFirst && list.Count > 0)
			{
				return list;
			}
		}
		return list;
	}

	/// <summary>
	/// A_2 and A_3 are passed to each row's boolean search without being read here.
	/// </summary>
	public List<long> Find(IXLSRange range, byte value, bool A_2, bool A_3, XlsWorkbook workbook)
	{
		if (range == null)
		{
			throw new ArgumentNullException("range");
		}
		List<long> list = new List<long>();
		int column = range.Column - 1;
		int lastColumn = range.LastColumn - 1;
		if (cells == null)
		{
			return list;
		}
		int lastRowIndex = range.LastRow - 1;
		for (int i = range.Row - 1; i <= lastRowIndex; i++)
		{
			BiffRecordTable record = cells.GetRow(i);
			if (record != null)
			{
				list.AddRange(record.FindMatchingBoolCells(column, lastColumn, value, A_2, A_3, workbook));
			}
		}
		return list;
	}

	/// <summary>
	/// Returns the smallest first column among the non-empty rows from startRow to endRow
	/// inclusive, not a row index. For example, rows whose first columns are 6 and 2 give 2.
	/// Returns -1 when no row in the range has cells or the store is gone.
	/// </summary>
	public int FindFirstRowWith(int startRow, int endRow)
	{
		bool found = false;
		int result = int.MaxValue;
		if (cells == null)
		{
			return -1;
		}
		for (int i = startRow; i <= endRow; i++)
		{
			BiffRecordTable record = cells.GetRow(i);
			if (record == null || record.GetCellCount() <= 0)
			{
				continue;
			}
			result = Math.Min(result, record.GetFirstColumn());
			found = true;
		}
		if (!found)
		{
			return -1;
		}
		return result;
	}

	/// <summary>
	/// Mirror of FindFirstRowWith: returns the largest last column across the non-empty rows in the
	/// range, or -1.
	/// </summary>
	public int FindLastRowWith(int startRow, int endRow)
	{
		bool found = false;
		int result = int.MinValue;
		if (cells == null)
		{
			return -1;
		}
		for (int i = startRow; i <= endRow; i++)
		{
			BiffRecordTable record = cells.GetRow(i);
			if (record == null || record.GetCellCount() <= 0)
			{
				continue;
			}
			result = Math.Max(result, record.GetLastColumn());
			found = true;
		}
		if (!found)
		{
			return -1;
		}
		return result;
	}

	/// <summary>
	/// The span check comes first, so an index outside firstRow..lastRow is false without touching
	/// the store.
	/// </summary>
	public bool HasRow(int index)
	{
		if (cells == null)
		{
			return false;
		}
		if (index < firstRow || index > lastRow)
		{
			return false;
		}
		return cells.GetRow(index) != null;
	}

	public List<long> CollectRowRanges(Dictionary<int, object> ranges)
	{
		List<long> list = new List<long>();
		if (ranges == null || ranges.Count == 0 || cells == null)
		{
			return list;
		}
		for (int i = firstRow; i <= lastRow; i++)
		{
			BiffRecordTable record = cells.GetRow(i);
			if (record != null)
			{
				record.CollectRowRanges(ranges, list);
			}
		}
		return list;
	}

	/// <summary>
	/// Moves a rectangle of cells into a new RowBlock. The visited rows are the overlap of
	/// rect.Y..rect.Bottom, with Bottom included, and the occupied span. The columns X..Right are
	/// copied, the copy is shifted by the offsets and the source columns are cleared. maxRow and
	/// maxColumn only grow, and only for rows whose copy is not null. The result's bounds are
	/// finally set to the whole shifted rectangle. For example, Y 2, Height 3 and rowOffset 10 give
	/// 12..15, whatever rows held data.
	/// </summary>
	public RowBlock ExtractRange(Rectangle rect, int rowOffset, int columnOffset, ref int maxRow, ref int maxColumn)
	{
		RowBlock result = new RowBlock(rowCount, worksheet);
		int start = Math.Max(rect.Y, firstRow);
		int end = Math.Min(rect.Bottom, lastRow);
		int left = rect.X;
		int right = rect.Right;
		int blockSize = Application.RowStorageAllocationBlockSize;
		for (int i = start; i <= end; i++)
		{
			BiffRecordTable source = cells.GetRow(i);
			if (source == null)
			{
				continue;
			}
			BiffRecordTable copy = source.CopyColumns(left, right, blockSize);
			if (copy != null)
			{
				copy.ShiftRowsAndColumns(rowOffset, columnOffset, blockSize);
				source.ClearColumns(left, right, blockSize);
				maxRow = Math.Max(maxRow, i + rowOffset);
				maxColumn = Math.Max(maxColumn, copy.GetLastColumn());
			}
			// Runs even when copy is null, so the target slot is stored as null and the index is
			// still included.
			result.SetRow(i + rowOffset, copy);
		}
		result.firstRow = rect.Y + rowOffset;
		result.lastRow = rect.Bottom + rowOffset;
		return result;
	}

	/// <summary>
	/// ReadSharedIndex fills the map from each row. ApplySharedIndexes then writes the indexes
	/// array back through the rows.
	/// </summary>
	public void ReadSharedIndex(Dictionary<int, int> map)
	{
		if (cells == null)
		{
			return;
		}
		if (firstRow < 0)
		{
			return;
		}
		for (int i = firstRow; i <= lastRow; i++)
		{
			BiffRecordTable record = cells.GetRow(i);
			if (record != null)
			{
				record.ReadSharedIndex(map, Application.RowStorageAllocationBlockSize);
			}
		}
	}

	public void ApplySharedIndexes(int[] indexes)
	{
		if (cells == null)
		{
			return;
		}
		if (firstRow < 0)
		{
			return;
		}
		for (int i = firstRow; i <= lastRow; i++)
		{
			BiffRecordTable record = cells.GetRow(i);
			if (record != null)
			{
				record.ApplySharedIndexes(indexes, Application.RowStorageAllocationBlockSize);
			}
		}
	}

	/// <summary>
	/// Calls AdvanceRecords on every row with the column and the workbook's default XF index.
	/// </summary>
	public void ClearRange(int column)
	{
		if (cells == null)
		{
			return;
		}
		if (firstRow < 0)
		{
			return;
		}
		int defaultXFIndex = book.DefaultXFIndex;
		for (int i = firstRow; i <= lastRow; i++)
		{
			BiffRecordTable record = cells.GetRow(i);
			if (record != null)
			{
				record.AdvanceRecords(column, defaultXFIndex);
			}
		}
	}

	/// <summary>
	/// This loop has no check on firstRow, unlike most span loops here.
	/// </summary>
	internal void InvokeForEachRecord(Dictionary<int, int> map, RowVisitHandler handler)
	{
		if (cells == null)
		{
			return;
		}
		for (int i = firstRow; i <= lastRow; i++)
		{
			BiffRecordTable record = cells.GetRow(i);
			if (record != null)
			{
				record.InvokeForEachRecord(map, handler);
			}
		}
	}

	/// <summary>
	/// Reads BIFF records one at a time, each starting with a 4-byte header: a 16-bit type at
	/// offset 0 and a 16-bit size at offset 2. Cell records carry the row at byte 4 and the column
	/// at byte 6. Rows are fetched or created only when the row number changes. The first record of
	/// any type not listed rewinds the stream to its own start and ends the method, so the caller
	/// can parse it.
	/// </summary>
	[CLSCompliant(false)]
	internal void ReadRows(BiffStreamReader reader, bool ignoreStyles, SSTDictionary sst, XlsWorksheet sheet, IDecryptor decryptor)
	{
		if (reader == null)
		{
			throw new ArgumentNullException("reader");
		}
		BinaryReader binaryReader = reader.Reader;
		Stream stream = binaryReader.BaseStream;
		byte[] buffer = reader.Buffer;
		BiffRecordTable row = null;
		int currentRow = -1;
		int rowIndex = 0;
		int column = 0;
		int lastColumn = 0;
		BiffDataBuffer dataBuffer = new BiffDataBuffer(buffer);
		while (true)
		{
			long position = stream.Position;
			stream.Read(buffer, 0, 4);
			TBIFFRecord type = (TBIFFRecord)BitConverter.ToInt16(buffer, 0);
			short size = BitConverter.ToInt16(buffer, 2);
			if (type == 0)
			{
				throw new ArgumentOutOfRangeException("type");
			}
			// The body must fit in the shared buffer after the 4-byte header.
			if (size < 0 || size > buffer.Length - 4)
			{
				throw new ArgumentOutOfRangeException("size");
			}
			switch (type)
			{
			case TBIFFRecord.Blank:
			case TBIFFRecord.Number:
			case TBIFFRecord.Label:
			case TBIFFRecord.BoolErr:
			case TBIFFRecord.RK:
			case TBIFFRecord.RString:
			case TBIFFRecord.LabelSST:
			case TBIFFRecord.Formula:
				stream.Read(buffer, 4, size);
				// From here size counts the header too, so the bytes stored in the row are the
				// whole record.
				size += 4;
				if (decryptor != null)
				{
					decryptor.Decrypt(dataBuffer, 4, size, position + 4);
				}
				rowIndex = BitConverter.ToUInt16(buffer, 4);
				column = BitConverter.ToUInt16(buffer, 6);
				WorksheetHelper.SetColumnBounds(worksheet, column + 1);
				if (currentRow != rowIndex)
				{
					int height = book.AppImplementation.DefaultRowHeight;
					row = GetOrCreateRow(rowIndex, height, true, ExcelVersion.Version97to2003);
					currentRow = rowIndex;
				}
				// The string-table index sits at byte 10, after row, column and XF; reading a
				// LabelSST raises that entry's count in the SST.
				if (type == TBIFFRecord.LabelSST)
				{
					int sstIndex = BitConverter.ToInt32(buffer, 10);
					sst.AddIncrease(sstIndex);
				}
				// A column at or before the row's current last column is inserted in place; one
				// past it is appended.
				if (row.GetLastColumn() >= column)
				{
					row.InsertBytes(column, size, buffer, Application.RowStorageAllocationBlockSize);
				}
				else
				{
					row.AppendBytes(size, buffer, Application.RowStorageAllocationBlockSize);
				}
				row.UpdateRowRange(column, column);
				break;
			// String and Array records follow the cell they belong to, so they are appended to the
			// current row and need a preceding cell record.
			case TBIFFRecord.String:
			case TBIFFRecord.Array:
				if (row == null)
				{
					throw new ArgumentNullException("row");
				}
				stream.Read(buffer, 4, size);
				size += 4;
				if (decryptor != null)
				{
					decryptor.Decrypt(dataBuffer, 4, size, position + 4);
				}
				row.AppendBytes(size, buffer, Application.RowStorageAllocationBlockSize);
				break;
			case TBIFFRecord.Row:
			{
				stream.Read(buffer, 4, size);
				if (decryptor != null)
				{
					decryptor.Decrypt(dataBuffer, 4, size, position + 4);
				}
				RowRecord rowRecord = (RowRecord)BiffRecordFactory.CreateRecord(TBIFFRecord.Row);
				rowRecord.ParseStructure(dataBuffer, 4, 0, ExcelVersion.Version97to2003);
				sheet.ParseRowRecord(rowRecord, ignoreStyles);
				break;
			}
			// DBCell records are skipped here; ReadRowBlocks reads them instead.
			case TBIFFRecord.DBCell:
				stream.Position += size;
				break;
			case TBIFFRecord.MulRK:
			case TBIFFRecord.MulBlank:
				stream.Read(buffer, 4, size);
				if (decryptor != null)
				{
					decryptor.Decrypt(dataBuffer, 4, size, position + 4);
				}
				rowIndex = BitConverter.ToUInt16(buffer, 4);
				column = BitConverter.ToUInt16(buffer, 6);
				size += 4;
				// The last column of a MulRK or MulBlank record is its final two bytes. For
				// example, a 10-byte body gives size 14 and reads bytes 12–13.
				lastColumn = BitConverter.ToUInt16(buffer, size - 2);
				WorksheetHelper.SetColumnBounds(worksheet, lastColumn + 1);
				if (currentRow != rowIndex)
				{
					row = GetOrCreateRow(rowIndex, 0, true, ExcelVersion.Version97to2003);
					currentRow = rowIndex;
				}
				row.SetMultiRecord(true);
				if (ignoreStyles)
				{
					throw new NotSupportedException();
				}
				if (row.GetLastColumn() >= column)
				{
					row.InsertBytes(column, size, buffer, Application.RowStorageAllocationBlockSize);
				}
				else
				{
					row.AppendBytes(size, buffer, Application.RowStorageAllocationBlockSize);
				}
				row.UpdateRowRange(column, lastColumn);
				break;
			// The stream is rewound so the reader can re-read the whole record with decryption.
			// The block is keyed by the row and column of the last cell record read.
			case TBIFFRecord.SharedFormula2:
			{
				stream.Position = position;
				CellBlock2 block = (CellBlock2)reader.ReadDecryptedRecord(decryptor);
				AddCellBlock(rowIndex, column, block);
				break;
			}
			default:
				stream.Position = position;
				return;
			}
		}
	}

	/// <summary>
	/// Dictionary.Add throws if a block is already registered for the same cell.
	/// </summary>
	internal void AddCellBlock(int row, int column, CellBlock2 block)
	{
		long key = CellReference.GetCellIndex(column, row);
		CellBlocks.Add(key, block);
	}

	/// <summary>
	/// Returns false straight away when there is no index record. For each DBCell position the
	/// header must name a DBCell with a body that fits the buffer. Any failure stops the loop,
	/// rewinds the stream to where it began and disposes the rows read so far. The caller then gets
	/// false and the stream at its starting point.
	/// </summary>
	[CLSCompliant(false)]
	internal bool ReadRowBlocks(IndexRecord index, BiffStreamReader reader, bool ignoreStyles, SSTDictionary sst, XlsWorksheet sheet)
	{
		if (index == null)
		{
			return false;
		}
		if (reader == null)
		{
			throw new ArgumentNullException("reader");
		}
		Stream stream = reader.BaseStream;
		long startPosition = stream.Position;
		DataProvider provider = reader.DataProvider;
		byte[] buffer = reader.Buffer;
		DbCellRecord dbCell = (DbCellRecord)BiffRecordFactory.CreateRecord(TBIFFRecord.DBCell);
		bool result = true;
		int[] positions = index.GetDbCellPositions();
		for (int i = 0; i < positions.Length && result; i++)
		{
			int position = positions[i];
			stream.Position = position;
			stream.Read(buffer, 0, 4);
			int type = BitConverter.ToInt16(buffer, 0);
			int length = BitConverter.ToInt16(buffer, 2);
			if ((TBIFFRecord)type != TBIFFRecord.DBCell || length < 0 || length > buffer.Length - 4)
			{
				result = false;
				break;
			}
			stream.Read(buffer, 4, length);
			dbCell.Length = length;
			dbCell.ParseStructure(provider, 4, length, ExcelVersion.Version97to2003);
			dbCell.StreamPos = position;
			result = ReadDbCell(dbCell, reader, ignoreStyles, sst, sheet);
		}
		if (!result)
		{
			stream.Position = startPosition;
			CompactRows();
		}
		return result;
	}

	/// <summary>
	/// Creates a missing row only when create is true, and then also widens the span and tells the
	/// worksheet the one-based row count (index + 1). With create false, a missing row returns
	/// null. An existing row with no data provider gets the workbook heap attached, but only when
	/// create is set.
	/// </summary>
	public BiffRecordTable GetOrCreateRow(int index, int height, bool create, ExcelVersion version)
	{
		BiffRecordTable row = Cells.GetRow(index);
		if (row == null && create)
		{
			row = CreateRow(index, height, version);
			cells.SetRow(index, row);
			IncludeRow(index);
			WorksheetHelper.SetRowBounds(worksheet, index + 1);
		}
		if (row != null && create && row.GetDataProvider() == null)
		{
			row.SetDataProvider(book.HeapHandle);
		}
		return row;
	}

	public void RemoveRow(int index)
	{
		cells.EnsureSize(index);
	}

	/// <summary>
	/// Shifts the rows from index to lastRow down by count. For example, lastRow 10, index 4 and
	/// count 3 call EnsureSize(14) and Insert(4, 3, 7), and lastRow becomes 13. An index past
	/// lastRow changes nothing, and firstRow is never moved.
	/// </summary>
	public void InsertRows(int index, int count)
	{
		if (index > lastRow)
		{
			return;
		}
		RemoveRow(lastRow + count + 1);
		cells.Insert(index, count, lastRow - index + 1);
		lastRow += count;
	}

	/// <summary>
	/// Starts at the first ROW record, found at StreamPos minus the DBCell's row offset. The first
	/// cell data begins offsets[0] bytes after the end of that 20-byte ROW record. The loop reads
	/// ROW records in sequence and pairs row k with a cell run of offsets[k+1] bytes. The offsets
	/// hold no length for the last row's cells, so it is taken as the distance from where reading
	/// stopped to the DBCell itself. For example, three offsets read rows 0 and 1 in the loop and
	/// row 2 after it.
	/// </summary>
	private bool ReadDbCell(DbCellRecord dbCell, BiffStreamReader reader, bool ignoreStyles, SSTDictionary sst, XlsWorksheet sheet)
	{
		if (dbCell == null)
		{
			throw new ArgumentNullException("dbCell");
		}
		if (reader == null)
		{
			throw new ArgumentNullException("reader");
		}
		RowRecord rowRecord = (RowRecord)BiffRecordFactory.CreateRecord(TBIFFRecord.Row);
		ushort[] offsets = dbCell.GetCellOffsets();
		int count = offsets.Length;
		if (count == 0)
		{
			return true;
		}
		long rowPosition = dbCell.StreamPos - dbCell.GetRowOffset();
		byte[] buffer = reader.Buffer;
		DataProvider provider = reader.DataProvider;
		Stream stream = reader.BaseStream;
		long cellPosition = rowPosition + offsets[0] + 16 + 4;
		bool result = true;
		int length;
		for (int i = 1; i < count && result; i++)
		{
			stream.Position = rowPosition;
			int rowLength = ReadRowRecord(rowRecord, stream, buffer, provider);
			if (rowLength < 0)
			{
				return false;
			}
			rowPosition += rowLength + 4;
			sheet.ParseRowRecord(rowRecord, ignoreStyles);
			stream.Position = cellPosition;
			length = offsets[i];
			cellPosition += length;
			result = ReadRowCells(rowRecord, stream, length, buffer, sst);
		}
		if (!result)
		{
			return result;
		}
		long end = count > 1 ? stream.Position : rowPosition + 16 + 4;
		length = (int)(dbCell.StreamPos - end);
		stream.Position = rowPosition;
		int lastRowLength = ReadRowRecord(rowRecord, stream, buffer, provider);
		result &= lastRowLength > 0;
		if (!result)
		{
			return result;
		}
		sheet.ParseRowRecord(rowRecord, ignoreStyles);
		stream.Position = cellPosition;
		result &= ReadRowCells(rowRecord, stream, length, buffer, sst);
		return result;
	}

	/// <summary>
	/// Reads the header and a 16-byte body in one call, then reads any longer body from offset 20
	/// onward. Returns the body length, or -1 when the record is not a ROW or does not fit the
	/// buffer.
	/// </summary>
	private int ReadRowRecord(RowRecord rowRecord, Stream stream, byte[] buffer, DataProvider provider)
	{
		stream.Read(buffer, 0, 20);
		int type = BitConverter.ToInt16(buffer, 0);
		int length = BitConverter.ToInt16(buffer, 2);
		if ((TBIFFRecord)type != TBIFFRecord.Row || length < 0 || length > buffer.Length - 4)
		{
			return -1;
		}
		if (16 < length)
		{
			stream.Read(buffer, 20, length - 16);
		}
		rowRecord.ParseStructure(provider, 4, length, ExcelVersion.Version97to2003);
		return length;
	}

	/// <summary>
	/// Loads the row attributes, then copies the raw cell bytes in buffer-sized chunks. For
	/// example, with a 4096-byte buffer, 10000 bytes arrive as 4096, 4096 and 1808. ReadCells then
	/// parses them and may add shared-formula blocks to cellBlocks.
	/// </summary>
	private bool ReadRowCells(RowRecord rowRecord, Stream stream, int length, byte[] buffer, SSTDictionary sst)
	{
		bool result = true;
		if (length <= 0)
		{
			return result;
		}
		BiffRecordTable row = GetOrCreateRow(rowRecord.GetRowIndex(), 0, true, ExcelVersion.Version97to2003);
		row.LoadRow(rowRecord, Application.OptimizeImport);
		int bufferSize = buffer.Length;
		while (length > 0)
		{
			int count = Math.Min(length, bufferSize);
			stream.Read(buffer, 0, count);
			row.AppendBytes(count, buffer, Application.RowStorageAllocationBlockSize);
			length -= count;
		}
		result = row.ReadCells(sst, ref cellBlocks);
		return result;
	}

	/// <summary>
	/// Calls ProcessRecords on every existing row in the span.
	/// </summary>
	internal void Normalize()
	{
		for (int i = firstRow; i <= lastRow; i++)
		{
			BiffRecordTable record = cells.GetRow(i);
			if (record != null)
			{
				record.ProcessRecords();
			}
		}
	}

	public int GetNumber(int row, int column)
	{
		BiffRecordTable record = cells.GetRow(row - 1);
		if (record != null)
		{
			return record.ReadFormulaInt(column - 1);
		}
		return 0;
	}

	public int GetFormulaIndex(int row, int column)
	{
		BiffRecordTable record = cells.GetRow(row - 1);
		if (record != null)
		{
			return record.GetFormulaIndex(column - 1);
		}
		return 0;
	}

	public string GetText(int row, int column)
	{
		BiffRecordTable record = Cells.GetRow(row - 1);
		if (record != null)
		{
			return record.GetErrorString(column - 1);
		}
		return null;
	}

	/// <summary>
	/// Masks the code to an int in 0–255 before the row looks it up.
	/// </summary>
	internal string LookupErrorName(byte code, int row)
	{
		BiffRecordTable record = Cells.GetRow(row - 1);
		if (record != null)
		{
			return record.LookupErrorName(code & 0xFF);
		}
		return null;
	}

	public string GetErrorStringFromResult(int row, int column)
	{
		BiffRecordTable record = Cells.GetRow(row - 1);
		if (record != null)
		{
			return record.GetErrorStringFromResult(column - 1);
		}
		return null;
	}

	/// <summary>
	/// Returns NaN for a missing row. Otherwise the row is attached to the workbook and worksheet
	/// before its formula value is read.
	/// </summary>
	public double GetFormulaValue(int row, int column)
	{
		BiffRecordTable record = cells.GetRow(row - 1);
		if (record == null)
		{
			return double.NaN;
		}
		record.AttachWorkbook(book, row);
		record.AttachWorksheet(worksheet);
		return record.ReadFormulaValue(column - 1);
	}

	/// <summary>
	/// NaN, not zero, marks a missing row here, while GetNumber and GetFormulaIndex return 0.
	/// </summary>
	public double GetDouble(int row, int column)
	{
		BiffRecordTable record = cells.GetRow(row - 1);
		if (record != null)
		{
			return record.ReadNumericValue(column - 1);
		}
		return double.NaN;
	}

	public bool HasValue(int row, int column)
	{
		BiffRecordTable record = Cells.GetRow(row - 1);
		if (record != null)
		{
			return record.IsFormulaCell(column - 1);
		}
		return false;
	}

	public string GetString(int row, int column, SSTDictionary sst)
	{
		BiffRecordTable record = cells.GetRow(row - 1);
		if (record != null)
		{
			return record.ReadString(column - 1, sst);
		}
		return null;
	}

	public string GetStringValue(int row, int column, SSTDictionary sst)
	{
		BiffRecordTable record = cells.GetRow(row - 1);
		if (record != null)
		{
			return record.ReadStringValue(column - 1);
		}
		return null;
	}

	public Ptg[] GetFormula(int row, int column)
	{
		BiffRecordTable record = cells.GetRow(row - 1);
		if (record != null)
		{
			return record.ReadFormulaTokens(column - 1);
		}
		return null;
	}

	/// <summary>
	/// Zero-based, unlike the neighbouring accessors, and returns the row's IsArrayFormula result
	/// for the column.
	/// </summary>
	public bool IsRowEmpty(int row, int column)
	{
		BiffRecordTable record = Cells.GetRow(row);
		if (record != null)
		{
			return record.IsArrayFormula(column);
		}
		return false;
	}

	/// <summary>
	/// A missing row reports Blank.
	/// </summary>
	public XlsWorksheet.TRangeValueType GetValueType(int row, int column, bool A_2)
	{
		BiffRecordTable record = Cells.GetRow(row - 1);
		if (record != null)
		{
			return record.GetValueType(column - 1, A_2);
		}
		return XlsWorksheet.TRangeValueType.Blank;
	}

	/// <summary>
	/// Unlike the getters, writing to a row that does not exist throws instead of returning a
	/// default.
	/// </summary>
	[CLSCompliant(false)]
	internal void WriteNumber(int row, int column, double value, StringRecord4 format)
	{
		BiffRecordTable record = cells.GetRow(row - 1);
		if (record == null)
		{
			throw new ApplicationException("Row does not exist.");
		}
		record.WriteRecord(column - 1, value, format, Application.RowStorageAllocationBlockSize);
	}

	/// <summary>
	/// Passes the same flags array to every existing row in the span; VisitIntFormulas does the
	/// same with an int array.
	/// </summary>
	internal void VisitBoolFormulas(bool[] flags)
	{
		for (int i = firstRow; i <= lastRow; i++)
		{
			BiffRecordTable record = cells.GetRow(i);
			if (record != null)
			{
				record.VisitBoolFormulas(flags);
			}
		}
	}

	internal void VisitIntFormulas(int[] values)
	{
		for (int i = firstRow; i <= lastRow; i++)
		{
			BiffRecordTable record = cells.GetRow(i);
			if (record != null)
			{
				record.VisitIntFormulas(values);
			}
		}
	}
}
