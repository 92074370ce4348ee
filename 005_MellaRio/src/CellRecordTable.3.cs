/*
 * Stores a worksheet's cells as one BiffRecordBlock per zero-based row in a CellTable, and tracks
 * the inclusive span firstRow..lastRow of rows that have been set, so that most bulk operations
 * walk only that span and skip null rows. Rows are created on demand by GetOrCreateRow and are
 * filled either through SetValue or by ReadIndexedRows. ReadIndexedRows seeks each indexed
 * position in a BiffStream, reads the row records there and appends the cell bytes that follow
 * them to each row's block. Block ranges found while parsing collect in a lazily created map keyed
 * through CellKeyFactory, and ApplyBlockFormulas applies them once and then drops the map. Dispose
 * releases the blocks in the tracked span and sets the cell table to null.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

[DefaultMember("Item")]
internal partial class CellRecordTable : ICloneable, IDisposable
{
	/// <summary>
	/// Number of rows the table can address; GetValue and SetValue reject rows at or beyond it, and
	/// the copy constructor duplicates rows 0 through rowCount-1.
	/// </summary>
	private int rowCount;

	private bool disposed;

	/// <summary>
	/// Block ranges recorded while parsing, keyed by a CellKeyFactory key built from column and
	/// row; created lazily by GetBlockMap, possibly assigned by ProcessRecords through
	/// ReadCellRecords, and set to null by ApplyBlockFormulas.
	/// </summary>
	private Dictionary<long, CellRange2> blockMap;

	private XlsWorkbook workbook;

	private IInternalWorksheet worksheet;

	private CellTable cells = new CellTable();

	/// <summary>
	/// Inclusive bounds of rows that have been set; -1 in firstRow means no row has been set.
	/// ExpandRange widens them and RemoveRows shrinks them.
	/// </summary>
	private int firstRow = -1;

	private int lastRow = -1;

	/// <summary>
	/// Starts empty, with both bounds at -1 and no blocks.
	/// </summary>
	internal CellRecordTable(int rowCount, IInternalWorksheet worksheet)
	{
		this.worksheet = worksheet;
		workbook = worksheet.ParentWorkbook;
		this.rowCount = rowCount;
	}

	/// <summary>
	/// When copyRows is false only the row count is taken, so the new table is empty.
	/// </summary>
	internal CellRecordTable(CellRecordTable source, bool copyRows, IInternalWorksheet worksheet)
	{
		rowCount = source.rowCount;
		this.worksheet = worksheet;
		workbook = worksheet.ParentWorkbook;
		if (copyRows)
		{
			firstRow = source.firstRow;
			lastRow = source.lastRow;
			// Walks every addressable row, not just the tracked bounds, and duplicates each block
			// into the target workbook's heap; cells.SetRow is used directly because the bounds
			// were already copied above. The block map is not copied.
			for (int i = 0; i < rowCount; i++)
			{
				BiffRecordBlock block = source.GetCellTable().GetRow(i);
				if (block == null)
				{
					continue;
				}
				cells.SetRow(i, (BiffRecordBlock)block.Duplicate(workbook.HeapHandle));
			}
		}
	}

	public void Dispose()
	{
		// A second call returns at once because of the disposed flag.
		if (disposed)
		{
			return;
		}
		// Only rows within the tracked bounds are visited; with firstRow at -1 no block is
		// disposed.
		if (firstRow >= 0)
		{
			for (int row = firstRow; row <= lastRow; row++)
			{
				BiffRecordBlock block = cells.GetRow(row);
				if (block != null)
				{
					block.Dispose();
				}
			}
		}
		firstRow = -1;
		lastRow = -1;
		rowCount = -1;
		cells = null;
		disposed = true;
		workbook = null;
		if (blockMap != null)
		{
			blockMap.Clear();
			blockMap = null;
		}
		// The finalizer also calls Dispose; suppressing it here stops that second pass.
		GC.SuppressFinalize(this);
	}

	~CellRecordTable()
	{
		Dispose();
	}

	/// <summary>
	/// Keeps the same worksheet; the overload below attaches the copy to another sheet. Both
	/// duplicate all rows.
	/// </summary>
	public virtual object Clone()
	{
		return new CellRecordTable(this, true, worksheet);
	}

	public virtual object Clone(IInternalWorksheet worksheet)
	{
		return new CellRecordTable(this, true, worksheet);
	}

	internal AppContext GetAppImplementation()
	{
		return workbook.AppImplementation;
	}

	public CellTable GetCellTable()
	{
		return cells;
	}

	public int GetRowIndex()
	{
		return rowCount;
	}

	/// <summary>
	/// Resizes the cell table and clamps both bounds down to the new count; for example lastRow 50
	/// with value 20 becomes 20, while firstRow -1 stays -1.
	/// </summary>
	public void SetRowIndex(int value)
	{
		rowCount = value;
		cells.Resize(value);
		lastRow = Math.Min(lastRow, value);
		firstRow = Math.Min(firstRow, value);
	}

	public int GetMinIndex()
	{
		return firstRow;
	}

	public int GetMaxIndex()
	{
		return lastRow;
	}

	/// <summary>
	/// Zero-based indexes; an out-of-range row or a row without a block gives null rather than an
	/// exception.
	/// </summary>
	public object GetValue(int row, int column)
	{
		if (row >= rowCount || row < 0)
		{
			return null;
		}
		BiffRecordBlock block = GetCellTable().GetRow(row);
		if (block == null)
		{
			return null;
		}
		return block.ReadCellRecord(column, GetAppImplementation().GetRecordVersion());
	}

	/// <summary>
	/// Zero-based indexes. A null value does not create a row, so clearing a cell in a row that has
	/// no block does nothing; a non-null value that is not a BiffRecord2 makes the cast throw
	/// InvalidCastException.
	/// </summary>
	public void SetValue(int row, int column, object value)
	{
		if (row >= rowCount || row < 0)
		{
			throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 6));
		}
		BiffRecordBlock block = GetOrCreateRow(row, worksheet.DefaultPrintRowHeight, value != null, workbook.Version);
		if (block == null)
		{
			return;
		}
		block.SetWorkbook(workbook, row);
		block.SetWorksheet(worksheet);
		block.WriteRecord(column, (BiffRecord2)value, GetAppImplementation().GetRecordVersion());
	}

	/// <summary>
	/// Creates the map on first access, so calling this on a table that has none allocates one;
	/// GetBlockMapCount reads the count without that side effect.
	/// </summary>
	public Dictionary<long, CellRange2> GetBlockMap()
	{
		if (blockMap == null)
		{
			blockMap = new Dictionary<long, CellRange2>();
		}
		return blockMap;
	}

	private int GetBlockMapCount()
	{
		if (blockMap == null)
		{
			return 0;
		}
		return blockMap.Count;
	}

	public XlsWorkbook GetWorkbook()
	{
		return workbook;
	}

	/// <summary>
	/// Clears and disposes every block in the tracked range but leaves firstRow and lastRow
	/// unchanged. ReadIndexedRows uses it to drop rows read before a failure.
	/// </summary>
	public void ReleaseCells()
	{
		if (firstRow == -1)
		{
			return;
		}
		for (int row = firstRow; row <= lastRow; row++)
		{
			BiffRecordBlock block = cells.GetRow(row);
			cells.SetRow(row, null);
			if (block != null)
			{
				block.Dispose();
			}
		}
	}

	/// <summary>
	/// The block starts with the workbook's default XF index; only the listed Excel versions are
	/// accepted and any other throws ArgumentOutOfRangeException. The first argument to Initialize
	/// is 4 for 97-2003 and 8 for the 2007 to 2016 versions.
	/// </summary>
	public virtual BiffRecordBlock CreateRowBlock(int row, int height, ExcelVersion version)
	{
		BiffRecordBlock block = new BiffRecordBlock(row, height, workbook.DefaultXFIndex);
		switch (version)
		{
		case ExcelVersion.Version97to2003:
			block.Initialize(4, ((UnitConverter)(object)GetAppImplementation()).GetRecordVersion(), version);
			break;
		case ExcelVersion.Version2007:
		case ExcelVersion.Version2010:
		case ExcelVersion.Version2013:
		case ExcelVersion.Version2016:
			block.Initialize(8, ((UnitConverter)(object)GetAppImplementation()).GetRecordVersion(), version);
			break;
		default:
			throw new ArgumentOutOfRangeException();
		}
		return block;
	}

	public bool HasCellFlag(int row, int column)
	{
		if (row < 0 || row >= rowCount || cells == null)
		{
			return false;
		}
		BiffRecordBlock block = cells.GetRow(row);
		if (block != null)
		{
			return block.ContainsRecord(column);
		}
		return false;
	}

	/// <summary>
	/// Returns a record only for a formula whose token list is exactly one SharedFormulaRef,
	/// reading the record stored at that token's row and column. Non-formula records, other token
	/// lists and rows without a block give null; a null record throws.
	/// </summary>
	[CLSCompliant(false)]
	internal ArrayFormulaRecord2 GetArrayRecord(BiffRecord2 record)
	{
		if (record == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 1));
		}
		if (record.TypeCode != TBIFFRecord.Formula)
		{
			return null;
		}
		FormulaRecord formula = (FormulaRecord)record;
		Ptg[] tokens = formula.GetTokens();
		if (tokens == null || tokens.Length != 1)
		{
			return null;
		}
		SharedFormulaRef sharedRef = tokens[0] as SharedFormulaRef;
		if (sharedRef == null)
		{
			return null;
		}
		int row = sharedRef.GetRow();
		int column = sharedRef.GetColumn();
		BiffRecordBlock block = GetCellTable().GetRow(row);
		if (block == null)
		{
			return null;
		}
		return block.ReadRecordChecked(column);
	}

	/// <summary>
	/// Sets both bounds to row on the first call, then only widens them; with bounds 5..9, row 2
	/// gives 2..9 and row 12 gives 5..12.
	/// </summary>
	public void ExpandRange(int row)
	{
		if (firstRow < 0)
		{
			firstRow = row;
			lastRow = row;
		}
		else
		{
			firstRow = Math.Min(firstRow, row);
			lastRow = Math.Max(lastRow, row);
		}
	}

	/// <summary>
	/// Also called with a null block, which still widens the bounds.
	/// </summary>
	public void SetRow(int row, BiffRecordBlock block)
	{
		GetCellTable().SetRow(row, block);
		ExpandRange(row);
	}

	/// <summary>
	/// Hands every block in the tracked range the same record version and workbook; an empty table
	/// does nothing.
	/// </summary>
	public void MoveRange(int sourceSheet, int destinationSheet, Rectangle source, int offset, Rectangle destination)
	{
		if (firstRow < 0 || cells == null)
		{
			return;
		}
		int version = GetAppImplementation().GetRecordVersion();
		for (int row = firstRow; row <= lastRow; row++)
		{
			BiffRecordBlock block = cells.GetRow(row);
			if (block != null)
			{
				block.MoveCellRange(sourceSheet, destinationSheet, source, offset, destination, version, workbook);
			}
		}
	}

	public void CopyCellRange(int column)
	{
		if (cells == null)
		{
			return;
		}
		int version = workbook.AppImplementation.GetRecordVersion();
		for (int row = firstRow; row <= lastRow; row++)
		{
			BiffRecordBlock block = cells.GetRow(row);
			if (block != null)
			{
				block.MoveRows(column, column + 1, version);
			}
		}
	}

	/// <summary>
	/// Disposes the row's block, then rescans the bounds forward from firstRow for the first
	/// occupied row and backward from lastRow for the last. With rows 3 and 7 set, removing 3
	/// leaves bounds 7..7; removing the only occupied row resets both to -1.
	/// </summary>
	public void RemoveRows(int row)
	{
		if (cells == null)
		{
			return;
		}
		BiffRecordBlock block = cells.GetRow(row);
		if (block != null)
		{
			block.Dispose();
		}
		SetRow(row, null);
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
	/// This array overload passes sheetIndexes to RemapArrayFormulas, while the dictionary overload
	/// below uses RemapFormulaReferences; both throw on a null map and skip an empty table.
	/// </summary>
	public void RemapFormulas(XlsWorkbook book, int[] sheetIndexes)
	{
		if (sheetIndexes == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 8));
		}
		if (firstRow < 0)
		{
			return;
		}
		int version = GetAppImplementation().GetRecordVersion();
		for (int row = firstRow; row <= lastRow; row++)
		{
			BiffRecordBlock block = cells.GetRow(row);
			if (block != null)
			{
				block.RemapArrayFormulas(book, sheetIndexes, version);
			}
		}
	}

	public void RemapFormulas(XlsWorkbook book, IDictionary<int, int> sheetIndexes)
	{
		if (sheetIndexes == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 16));
		}
		if (firstRow < 0)
		{
			return;
		}
		int version = GetAppImplementation().GetRecordVersion();
		for (int row = firstRow; row <= lastRow; row++)
		{
			BiffRecordBlock block = cells.GetRow(row);
			if (block != null)
			{
				block.RemapFormulaReferences(book, sheetIndexes, version);
			}
		}
	}

	/// <summary>
	/// Each key is split back into row and column with CellKeyFactory, and the range is applied to
	/// the blocks of the rows it spans. The map is then dropped, so a second call does nothing
	/// until new ranges are added.
	/// </summary>
	public void ApplyBlockFormulas(XlsWorkbook book)
	{
		if (GetBlockMapCount() > 0)
		{
			foreach (KeyValuePair<long, CellRange2> entry in GetBlockMap())
			{
				long key = entry.Key;
				CellRange2 range = entry.Value;
				int row = CellKeyFactory.GetRow(key);
				int column = CellKeyFactory.GetColumn(key);
				ApplyRangeFormulas(book, row, column, range);
			}
		}
		blockMap = null;
	}

	[CLSCompliant(false)]
	internal void ApplyRangeFormulas(XlsWorkbook book, int row, int column, CellRange2 range)
	{
		// Uses the range's own rows, not the tracked bounds; rows of the range that have no block
		// are skipped.
		int first = range.GetFirstRow();
		int last = range.GetLastRow();
		for (int i = first; i <= last; i++)
		{
			BiffRecordBlock block = cells.GetRow(i);
			if (block != null)
			{
				block.ApplyRangeFormulas(book, row, column, range);
			}
		}
	}

	/// <summary>
	/// Every block in the tracked range receives the same list, in row order.
	/// </summary>
	public void MeasureRows(List<int> sizes)
	{
		if (sizes == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 19));
		}
		if (firstRow < 0)
		{
			return;
		}
		for (int row = firstRow; row <= lastRow; row++)
		{
			BiffRecordBlock block = cells.GetRow(row);
			if (block != null)
			{
				block.MeasureRecords(sizes);
			}
		}
	}

	/// <summary>
	/// Replaces this table's rows and bounds with copies of the source rows made by
	/// CloneWithTables, which gets the string, style, sheet name, font, extern sheet and name maps.
	/// Block ranges are then added to this table's map, where Dictionary.Add throws on a key
	/// already present.
	/// </summary>
	public void CopyFrom(CellRecordTable source, SSTDictionary sourceStrings, SSTDictionary destinationStrings, Dictionary<int, int> styleIndexes, Dictionary<string, string> sheetNames, Dictionary<int, int> fontIndexes, Dictionary<int, int> externSheets, Dictionary<int, int> nameIndexes)
	{
		firstRow = source.firstRow;
		lastRow = source.lastRow;
		cells = new CellTable();
		if (source.firstRow < 0)
		{
			return;
		}
		for (int row = firstRow; row <= lastRow; row++)
		{
			BiffRecordBlock block = source.cells.GetRow(row);
			if (block != null)
			{
				BiffRecordBlock copy = block.CloneWithTables(sourceStrings, destinationStrings, styleIndexes, sheetNames, fontIndexes, externSheets, nameIndexes);
				SetRow(row, copy);
			}
		}
		// source.GetBlockMap() allocates an empty map on the source if it had none.
		if (source.GetBlockMap().Count <= 0)
		{
			return;
		}
		foreach (KeyValuePair<long, CellRange2> entry in source.GetBlockMap())
		{
			GetBlockMap().Add(entry.Key, entry.Value);
		}
	}

	public List<long> Find(IXLSRange range, string value, FindType findType, bool findFirst, XlsWorkbook book)
	{
		return Find(range, value, findType, ExcelFindOptions.None, findFirst, book);
	}

	/// <summary>
	/// Range coordinates are one-based and converted to zero-based rows and columns. A null or
	/// empty value gives null, not an empty list, and at least one of Text, Error, Formula or
	/// FormulaStringValue must be set.
	/// </summary>
	public List<long> Find(IXLSRange range, string value, FindType findType, ExcelFindOptions options, bool findFirst, XlsWorkbook book)
	{
		if (range == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 18));
		}
		if (value == null || value.Length == 0)
		{
			return null;
		}
		bool isErrorName = FormulaUtil.ErrorNameToCode.ContainsKey(value);
		bool findText = (findType & FindType.Text) == FindType.Text;
		bool findError = (findType & FindType.Error) == FindType.Error;
		bool findFormula = (findType & FindType.Formula) == FindType.Formula;
		bool findFormulaString = (findType & FindType.FormulaStringValue) == FindType.FormulaStringValue;
		if (!findText && !findFormula && !findError && !findFormulaString)
		{
			throw new ArgumentException(RecordTableEnumerator.b("", 18), RecordTableEnumerator.b("", 18));
		}
		// Stays 0 unless Error is searched and the value is a known error name; a text-only search
		// therefore passes 0 down to the blocks.
		int errorCode = 0;
		List<long> result = new List<long>();
		if (findError && isErrorName)
		{
			errorCode = FormulaUtil.ErrorNameToCode[value];
		}
		int firstColumn = range.Column - 1;
		int lastColumn = range.LastColumn - 1;
		if (cells != null)
		{
			int lastRowIndex = range.LastRow - 1;
			for (int row = range.Row - 1; row <= lastRowIndex; row++)
			{
				BiffRecordBlock block = cells.GetRow(row);
				if (block != null)
				{
					// findFirst is passed to each block, but this loop still scans every row of
					// the range.
					result.AddRange(block.FindMatchingRecords(firstColumn, lastColumn, value, findType, options, errorCode, findFirst, book));
				}
			}
		}
		// Reset after every search that gets this far; the early return and exceptions above leave
		// it unchanged.
		book.IsStartsOrEndsWith = null;
		return result;
	}

	/// <summary>
	/// Needs FormulaValue or Number in findType. Unlike the string overload, with findFirst it
	/// returns as soon as one row yields any match.
	/// </summary>
	public List<long> Find(IXLSRange range, double value, FindType findType, bool findFirst, XlsWorkbook book)
	{
		if (range == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 9));
		}
		if ((findType & FindType.FormulaValue) == 0 && (findType & FindType.Number) == 0)
		{
			throw new ArgumentException(RecordTableEnumerator.b("", 9), RecordTableEnumerator.b("", 9));
		}
		List<long> result = new List<long>();
		int firstColumn = range.Column - 1;
		int lastColumn = range.LastColumn - 1;
		if (cells == null)
		{
			return result;
		}
		int lastRowIndex = range.LastRow - 1;
		for (int row = range.Row - 1; row <= lastRowIndex; row++)
		{
			BiffRecordBlock block = cells.GetRow(row);
			if (block == null)
			{
				continue;
			}
			result.AddRange(block.FindNumericRecords(firstColumn, lastColumn, value, findType, findFirst, book));
			if (findFirst && result.Count > 0)
			{
				return result;
			}
		}
		return result;
	}

	/// <summary>
	/// Scans every row of the one-based range and gathers matches from each block, with no check of
	/// flags and no early stop.
	/// </summary>
	public List<long> Find(IXLSRange range, byte value, bool isError, bool findFirst, XlsWorkbook book)
	{
		if (range == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 5));
		}
		List<long> result = new List<long>();
		int firstColumn = range.Column - 1;
		int lastColumn = range.LastColumn - 1;
		if (cells == null)
		{
			return result;
		}
		int lastRowIndex = range.LastRow - 1;
		for (int row = range.Row - 1; row <= lastRowIndex; row++)
		{
			BiffRecordBlock block = cells.GetRow(row);
			if (block != null)
			{
				result.AddRange(block.FindFlaggedRecords(firstColumn, lastColumn, value, isError, findFirst, book));
			}
		}
		return result;
	}

	/// <summary>
	/// Returns the smallest StartIndex among non-empty blocks in startRow..endRow inclusive, or -1
	/// if there are none or no table; for blocks with StartIndex 5 and 2 the result is 2.
	/// </summary>
	public int FindFirstRow(int startRow, int endRow)
	{
		bool found = false;
		int result = int.MaxValue;
		if (cells == null)
		{
			return -1;
		}
		for (int row = startRow; row <= endRow; row++)
		{
			BiffRecordBlock block = cells.GetRow(row);
			if (block != null && block.Length() > 0)
			{
				result = Math.Min(result, block.StartIndex());
				found = true;
			}
		}
		if (found)
		{
			return result;
		}
		return -1;
	}

	/// <summary>
	/// Mirror of FindFirstRow: the largest EndIndex among non-empty blocks, or -1.
	/// </summary>
	public int FindLastRow(int startRow, int endRow)
	{
		bool found = false;
		int result = int.MinValue;
		if (cells == null)
		{
			return -1;
		}
		for (int row = startRow; row <= endRow; row++)
		{
			BiffRecordBlock block = cells.GetRow(row);
			if (block != null && block.Length() > 0)
			{
				result = Math.Max(result, block.EndIndex());
				found = true;
			}
		}
		if (found)
		{
			return result;
		}
		return -1;
	}

	/// <summary>
	/// The bounds tests come first, so rows outside firstRow..lastRow answer false without a
	/// lookup.
	/// </summary>
	public bool ContainsRow(int row)
	{
		if (cells == null)
		{
			return false;
		}
		if (row < firstRow)
		{
			return false;
		}
		if (row > lastRow)
		{
			return false;
		}
		return cells.GetRow(row) != null;
	}

	/// <summary>
	/// Null or empty records, or no cell table, give an empty list; otherwise each block appends
	/// into the one list.
	/// </summary>
	public List<long> CollectRecordOffsets(Dictionary<int, object> records)
	{
		List<long> list = new List<long>();
		if (records == null)
		{
			return list;
		}
		if (records.Count == 0)
		{
			return list;
		}
		if (cells == null)
		{
			return list;
		}
		for (int i = firstRow; i <= lastRow; i++)
		{
			BiffRecordBlock block = cells.GetRow(i);
			if (block != null)
			{
				block.CollectRecordOffsets(records, list);
			}
		}
		return list;
	}

	/// <summary>
	/// Builds a table of the same size from slices of columns range.X..range.Right taken from rows
	/// range.Y..range.Bottom, clipped to the tracked bounds and moved down by rowOffset. For Y 2,
	/// Height 3 and rowOffset 10, source rows 2..5 land on 12..15. maxRow and maxColumn are only
	/// ever raised.
	/// </summary>
	public CellRecordTable ExtractRange(Rectangle range, int rowOffset, int columnOffset, ref int maxRow, ref int maxColumn)
	{
		CellRecordTable result = new CellRecordTable(rowCount, worksheet);
		int startRow = Math.Max(range.Y, firstRow);
		int endRow = Math.Min(range.Bottom, lastRow);
		int startColumn = range.X;
		int right = range.Right;
		int version = ((UnitConverter)(object)GetAppImplementation()).GetRecordVersion();
		for (int i = startRow; i <= endRow; i++)
		{
			BiffRecordBlock block = cells.GetRow(i);
			if (block == null)
			{
				continue;
			}
			BiffRecordBlock slice = block.Slice(startColumn, right, GetAppImplementation().GetRecordVersion());
			if (slice != null)
			{
				slice.ShiftRows(rowOffset, columnOffset, version);
				// After slicing, MoveRows is called on the source block over the same columns.
				block.MoveRows(startColumn, right, version);
				maxRow = Math.Max(maxRow, i + rowOffset);
				maxColumn = Math.Max(maxColumn, slice.EndIndex());
			}
			// Called even when the slice is null, so the target row is cleared and its bounds
			// still widen.
			result.SetRow(i + rowOffset, slice);
		}
		// The result's bounds are then set to the whole shifted range, whether or not those rows
		// got a block.
		result.firstRow = range.Y + rowOffset;
		result.lastRow = range.Bottom + rowOffset;
		return result;
	}

	public void RemapXfIndexes(Dictionary<int, int> xfIndexes)
	{
		if (cells == null || firstRow < 0)
		{
			return;
		}
		for (int row = firstRow; row <= lastRow; row++)
		{
			BiffRecordBlock block = cells.GetRow(row);
			if (block != null)
			{
				block.RemapXfIndexes(xfIndexes, GetAppImplementation().GetRecordVersion());
			}
		}
	}

	public void RemapXfIndexes(int[] xfIndexes)
	{
		if (cells == null || firstRow < 0)
		{
			return;
		}
		for (int row = firstRow; row <= lastRow; row++)
		{
			BiffRecordBlock block = cells.GetRow(row);
			if (block != null)
			{
				block.RemapXfIndexes(xfIndexes, GetAppImplementation().GetRecordVersion());
			}
		}
	}

	/// <summary>
	/// Passes the workbook's default XF index along with xfIndex to every block in range.
	/// </summary>
	public void ReplaceXfIndex(int xfIndex)
	{
		if (cells == null || firstRow < 0)
		{
			return;
		}
		int defaultXfIndex = workbook.DefaultXFIndex;
		for (int row = firstRow; row <= lastRow; row++)
		{
			BiffRecordBlock block = cells.GetRow(row);
			if (block != null)
			{
				block.ReplaceXfIndex(xfIndex, defaultXfIndex);
			}
		}
	}

	internal void UpdateStringIndexes(Dictionary<int, int> stringIndexes, AddIncreaseHandler handler)
	{
		if (cells == null)
		{
			return;
		}
		for (int row = firstRow; row <= lastRow; row++)
		{
			BiffRecordBlock block = cells.GetRow(row);
			if (block != null)
			{
				block.UpdateStringIndexes(stringIndexes, handler);
			}
		}
	}

	/// <summary>
	/// The key is built from column then row; Dictionary.Add throws ArgumentException if a range is
	/// already recorded for that cell.
	/// </summary>
	internal void AddBlockRange(int row, int column, CellRange2 range)
	{
		long key = CellKeyFactory.GetKey(column, row);
		GetBlockMap().Add(key, range);
	}

	/// <summary>
	/// Returns false for a null index and true only if every position in DbCellOffsets was read. On
	/// failure the stream is put back where it started and all cells are released, so no rows from
	/// a partial read stay in the table.
	/// </summary>
	[CLSCompliant(false)]
	internal bool ReadIndexedRows(IndexRecord index, BiffStream biffStream, bool ignoreStyles, SSTDictionary sharedStrings, XlsWorksheet sheet)
	{
		if (index == null)
		{
			return false;
		}
		if (biffStream == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 1));
		}
		Stream stream = biffStream.GetStream();
		long startPosition = stream.Position;
		biffStream.GetReader();
		DataProvider provider = biffStream.GetDataProvider();
		byte[] buffer = biffStream.GetBuffer();
		StreamEntry dbCell = (StreamEntry)RecordFactory.CreateRecord(TBIFFRecord.DBCell);
		bool success = true;
		int[] offsets = index.DbCellOffsets;
		for (int i = 0; i < offsets.Length && success; i++)
		{
			int offset = offsets[i];
			if (offset < 0)
			{
				success = false;
				break;
			}
			stream.Position = offset;
			// Each record starts with a four-byte header, a 16-bit code at offset 0 and a 16-bit
			// size at offset 2. The code must be 215 and the body must fit in the shared buffer
			// after the header, or reading stops.
			stream.Read(buffer, 0, 4);
			int code = BitConverter.ToInt16(buffer, 0);
			int size = BitConverter.ToInt16(buffer, 2);
			if (code != 215 || size < 0 || size > buffer.Length - 4)
			{
				success = false;
				break;
			}
			// The body goes after the header at buffer[4], which is the offset ParseStructure is
			// told to start from.
			stream.Read(buffer, 4, size);
			dbCell.Length = size;
			dbCell.ParseStructure(provider, 4, size, ExcelVersion.Version97to2003);
			// The record's own stream position is kept because ReadRowBlock derives the row
			// positions from it.
			dbCell.StreamPos = offset;
			success = ReadRowBlock(dbCell, biffStream, ignoreStyles, sharedStrings, sheet);
		}
		if (!success)
		{
			stream.Position = startPosition;
			ReleaseCells();
		}
		return success;
	}

	/// <summary>
	/// Creates a block only when create is true; a new block is stored, widens the bounds and has
	/// the worksheet's rows clamped with row + 1. An existing block without data gets a buffer from
	/// the workbook heap, also only when create is true.
	/// </summary>
	public BiffRecordBlock GetOrCreateRow(int row, int height, bool create, ExcelVersion version)
	{
		BiffRecordBlock block = GetCellTable().GetRow(row);
		if (block == null && create)
		{
			cells.SetRow(row, block = CreateRowBlock(row, height, version));
			ExpandRange(row);
			WorksheetCellHelper.ClampRows(worksheet, row + 1);
		}
		if (block != null && create && block.Data() == null)
		{
			block.AttachBuffer(workbook.HeapHandle);
		}
		return block;
	}

	/// <summary>
	/// Only ensures the cell table can hold row; no block is removed.
	/// </summary>
	public void RemoveRowBlock(int row)
	{
		cells.EnsureCapacity(row);
	}

	/// <summary>
	/// Rows from row to lastRow move down by count; for lastRow 9, row 4 and count 2 the table is
	/// grown for row 12, six rows (4..9) move and lastRow becomes 11. A row past lastRow needs no
	/// move. firstRow is not changed.
	/// </summary>
	public void ShiftRows(int row, int count)
	{
		if (row <= lastRow)
		{
			RemoveRowBlock(lastRow + count + 1);
			cells.InsertRows(row, count, lastRow - row + 1);
			lastRow += count;
		}
	}

	/// <summary>
	/// The first row record lies GetRowOffset bytes before the dbCell record, and row records
	/// follow one another, each a four-byte header plus its body. Cell data starts offsets[0] plus
	/// 20 bytes after the first row record, and offsets[i] is used as the length of the cell data
	/// read after row record i-1.
	/// </summary>
	private bool ReadRowBlock(StreamEntry dbCell, BiffStream biffStream, bool ignoreStyles, SSTDictionary sharedStrings, XlsWorksheet sheet)
	{
		if (dbCell == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 11));
		}
		if (biffStream == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 11));
		}
		RowOptionFlags rowRecord = (RowOptionFlags)RecordFactory.CreateRecord(TBIFFRecord.Row);
		ushort[] offsets = dbCell.GetCellOffsets();
		int count = offsets.Length;
		if (count == 0)
		{
			return true;
		}
		long rowPosition = dbCell.StreamPos - dbCell.GetRowOffset();
		byte[] buffer = biffStream.GetBuffer();
		DataProvider provider = biffStream.GetDataProvider();
		Stream stream = biffStream.GetStream();
		// 20 is the four-byte header plus the 16 body bytes that ReadRowRecord reads in its first
		// read.
		long cellPosition = rowPosition + offsets[0] + 16L + 4L;
		bool success = true;
		for (int i = 1; i < count && success; i++)
		{
			stream.Position = rowPosition;
			int rowSize = ReadRowRecord(rowRecord, stream, buffer, provider);
			if (rowSize < 0)
			{
				return false;
			}
			// Steps past this row record's header and body to the next row record.
			rowPosition += rowSize + 4;
			sheet.AddRowRecord(rowRecord, ignoreStyles);
			stream.Position = cellPosition;
			int length = offsets[i];
			cellPosition += length;
			success = ReadCellRecords(rowRecord, stream, length, buffer, sharedStrings);
		}
		if (!success)
		{
			return success;
		}
		// The last row's cell data runs up to the dbCell record itself, so its length is StreamPos
		// minus the end of what was read before; with a single offset that end is taken as just
		// past the first row record.
		long endPosition = (count > 1) ? stream.Position : (rowPosition + 16L + 4L);
		int lastLength = (int)(dbCell.StreamPos - endPosition);
		stream.Position = rowPosition;
		int lastRowSize = ReadRowRecord(rowRecord, stream, buffer, provider);
		// Here a zero size also counts as failure, whereas the loop above rejects only negative
		// sizes.
		success &= lastRowSize > 0;
		if (!success)
		{
			return success;
		}
		sheet.AddRowRecord(rowRecord, ignoreStyles);
		stream.Position = cellPosition;
		success &= ReadCellRecords(rowRecord, stream, lastLength, buffer, sharedStrings);
		return success;
	}

	/// <summary>
	/// Reads 20 bytes at once, header plus the first 16 body bytes, then any longer body after
	/// them. Returns the body size, or -1 when the code is not 520 or the size does not fit the
	/// buffer.
	/// </summary>
	private int ReadRowRecord(RowOptionFlags rowRecord, Stream stream, byte[] buffer, DataProvider provider)
	{
		stream.Read(buffer, 0, 20);
		int code = BitConverter.ToInt16(buffer, 0);
		int size = BitConverter.ToInt16(buffer, 2);
		if (code != 520 || size < 0 || size > buffer.Length - 4)
		{
			return -1;
		}
		if (16 < size)
		{
			stream.Read(buffer, 20, size - 16);
		}
		rowRecord.ParseStructure(provider, 4, size, ExcelVersion.Version97to2003);
		return size;
	}

	/// <summary>
	/// A length of zero or less reads nothing and succeeds. Otherwise the row's block is created if
	/// needed with height 0, takes the row record's options, and receives the bytes in chunks no
	/// larger than the buffer: with an 8,000-byte buffer, 10,000 bytes arrive as 8,000 then 2,000.
	/// </summary>
	private bool ReadCellRecords(RowOptionFlags rowRecord, Stream stream, int length, byte[] buffer, SSTDictionary sharedStrings)
	{
		bool result = true;
		if (length <= 0)
		{
			return result;
		}
		BiffRecordBlock block = GetOrCreateRow((int)rowRecord.GetRowNumber(), 0, true, ExcelVersion.Version97to2003);
		block.ApplyRowRecord(rowRecord, GetAppImplementation().GetDefaultRowOptions());
		int bufferSize = buffer.Length;
		while (length > 0)
		{
			int size = Math.Min(length, bufferSize);
			stream.Read(buffer, 0, size);
			block.AppendRecordBytes(size, buffer, GetAppImplementation().GetRecordVersion());
			length -= size;
		}
		// ProcessRecords gets the block map by reference and can assign it, which is how ranges
		// found here reach ApplyBlockFormulas.
		result = block.ProcessRecords(sharedStrings, ref blockMap);
		return result;
	}

	internal void RecalcBounds()
	{
		for (int row = firstRow; row <= lastRow; row++)
		{
			BiffRecordBlock block = cells.GetRow(row);
			if (block != null)
			{
				block.ReadAllRecords();
			}
		}
	}

	/// <summary>
	/// This and the accessors below, apart from TestFlag, take a one-based row and column and
	/// subtract one; a row without a block gives 0, null, NaN, false or Blank.
	/// </summary>
	public int GetCellLevel(int row, int column)
	{
		BiffRecordBlock block = cells.GetRow(row - 1);
		if (block != null)
		{
			return block.ReadCellFlags(column - 1);
		}
		return 0;
	}

	public int GetColumnLevel(int row, int column)
	{
		BiffRecordBlock block = cells.GetRow(row - 1);
		if (block != null)
		{
			return block.ReadFormulaTypeCode(column - 1);
		}
		return 0;
	}

	public string GetStringValue(int row, int column)
	{
		BiffRecordBlock block = GetCellTable().GetRow(row - 1);
		if (block != null)
		{
			return block.ReadShortStringValue(column - 1);
		}
		return null;
	}

	internal string GetErrorName(byte code, int row)
	{
		BiffRecordBlock block = GetCellTable().GetRow(row - 1);
		if (block != null)
		{
			return block.GetErrorName(code & 255);
		}
		return null;
	}

	public string GetFormulaString(int row, int column)
	{
		BiffRecordBlock block = GetCellTable().GetRow(row - 1);
		if (block != null)
		{
			return block.ReadLongStringValue(column - 1);
		}
		return null;
	}

	/// <summary>
	/// Unlike GetNumberOrNaN, binds the block to the workbook and worksheet before reading, passing
	/// the one-based row.
	/// </summary>
	public double GetNumber(int row, int column)
	{
		BiffRecordBlock block = cells.GetRow(row - 1);
		if (block == null)
		{
			return double.NaN;
		}
		block.SetWorkbook(workbook, row);
		block.SetWorksheet(worksheet);
		return block.ReadCellNumericValue(column - 1);
	}

	public double GetNumberOrNaN(int row, int column)
	{
		BiffRecordBlock block = cells.GetRow(row - 1);
		if (block != null)
		{
			return block.ReadDoubleValue(column - 1);
		}
		return double.NaN;
	}

	public bool GetBoolean(int row, int column)
	{
		BiffRecordBlock block = GetCellTable().GetRow(row - 1);
		if (block != null)
		{
			return block.IsFormulaCell(column - 1);
		}
		return false;
	}

	public string GetSharedString(int row, int column, SSTDictionary sharedStrings)
	{
		BiffRecordBlock block = cells.GetRow(row - 1);
		if (block != null)
		{
			return block.ReadSharedString(column - 1, sharedStrings);
		}
		return null;
	}

	public string GetCellString(int row, int column, SSTDictionary sharedStrings)
	{
		BiffRecordBlock block = cells.GetRow(row - 1);
		if (block != null)
		{
			return block.ReadStringValue(column - 1);
		}
		return null;
	}

	public Ptg[] GetFormulaTokens(int row, int column)
	{
		BiffRecordBlock block = cells.GetRow(row - 1);
		if (block != null)
		{
			return block.ReadFormulaTokens(column - 1);
		}
		return null;
	}

	/// <summary>
	/// Zero-based row and column, unlike its neighbours.
	/// </summary>
	public bool TestFlag(int row, int column)
	{
		BiffRecordBlock block = GetCellTable().GetRow(row);
		if (block != null)
		{
			return block.IsArrayFormulaCell(column);
		}
		return false;
	}

	public XlsWorksheet.TRangeValueType GetCellType(int row, int column, bool includeFormula)
	{
		BiffRecordBlock block = GetCellTable().GetRow(row - 1);
		if (block != null)
		{
			return block.ReadCellValueType(column - 1, includeFormula);
		}
		return XlsWorksheet.TRangeValueType.Blank;
	}

	/// <summary>
	/// Does not create a row: a missing block throws ApplicationException.
	/// </summary>
	[CLSCompliant(false)]
	internal void SetNumber(int row, int column, double value, StorageRecord record)
	{
		BiffRecordBlock block = cells.GetRow(row - 1);
		if (block == null)
		{
			throw new ApplicationException(RecordTableEnumerator.b("", 17));
		}
		block.WriteStorageRecord(column - 1, value, record, GetAppImplementation().GetRecordVersion());
	}

	/// <summary>
	/// The same array goes to every block in the tracked range; WriteRowIndexes below does the same
	/// with indexes.
	/// </summary>
	internal void WriteRowFlags(bool[] flags)
	{
		for (int row = firstRow; row <= lastRow; row++)
		{
			BiffRecordBlock block = cells.GetRow(row);
			if (block != null)
			{
				block.SetBoolValues(flags);
			}
		}
	}

	internal void WriteRowIndexes(int[] indexes)
	{
		for (int row = firstRow; row <= lastRow; row++)
		{
			BiffRecordBlock block = cells.GetRow(row);
			if (block != null)
			{
				block.SetIntValues(indexes);
			}
		}
	}
}
