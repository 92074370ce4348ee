/*
 * Keeps a worksheet's cells as one CellEntry per zero-based row in a CellTable, and tracks the
 * lowest and highest row that may be occupied in m_firstIndex and m_lastIndex, both -1 when the
 * block is empty. Rows are filled from a BIFF stream in one of two ways: ParseCells reads records
 * in sequence, and ParseFromIndex follows DBCell offsets through ParseDBCell, ReadRowRecord and
 * ParseRowCells. Both paths create rows through GetOrCreateRow, which also widens the tracked
 * range. Formulas gathered while parsing go into a lazily created dictionary keyed by packed cell
 * index; ApplyFormulas consumes it and then drops it. Most bulk operations loop over the tracked
 * range and hand the per-row work to CellEntry.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Security;

internal partial class CellBlock2 : ICloneable, IDisposable
{
	/// <summary>
	/// Upper bound, exclusive, for the row indexes that GetCellValue, SetCellValue and HasCell
	/// accept. Dispose sets it to -1.
	/// </summary>
	private int m_rowCount;
	private bool m_disposed;
	/// <summary>
	/// Starts out null. Formulas(), AddFormula or ParseRowCells (which receives it by ref) can
	/// create it, and ApplyFormulas sets it back to null.
	/// </summary>
	private Dictionary<long, FormulaRecord3> m_formulas;
	private XlsWorkbook m_workbook;
	private IInternalWorksheet m_worksheet;
	private CellTable m_cells = new CellTable();
	/// <summary>
	/// Inclusive bounds of the rows that loops visit, both -1 when there are none. A row stored
	/// outside these bounds is skipped by every loop that iterates from m_firstIndex to
	/// m_lastIndex.
	/// </summary>
	private int m_firstIndex = -1;
	private int m_lastIndex = -1;

	/// <summary>
	/// Builds an empty block; the workbook always comes from the worksheet passed in.
	/// </summary>
	internal CellBlock2(int rowCount, IInternalWorksheet worksheet)
	{
		m_worksheet = worksheet;
		m_workbook = worksheet.ParentWorkbook;
		m_rowCount = rowCount;
	}

	/// <summary>
	/// With copyRows false, only the row count carries over and the new block is empty. With true,
	/// the source bounds are copied, and each non-null row from 0 to m_rowCount - 1 is stored as
	/// the result of row.luq called with this workbook's HeapHandle.
	/// </summary>
	internal CellBlock2(CellBlock2 source, bool copyRows, IInternalWorksheet worksheet)
	{
		m_rowCount = source.m_rowCount;
		m_worksheet = worksheet;
		m_workbook = worksheet.ParentWorkbook;
		if (copyRows)
		{
			m_firstIndex = source.m_firstIndex;
			m_lastIndex = source.m_lastIndex;
			for (int i = 0; i < m_rowCount; i++)
			{
				CellEntry row = source.Cells().awyu(i);
				if (row == null)
				{
					continue;
				}
				m_cells.awyv(i, (CellEntry)row.luq(m_workbook.HeapHandle));
			}
		}
	}

	/// <summary>
	/// Guarded by m_disposed, so a second call, including the one from the finalizer, does nothing.
	/// After this call m_cells is null, and methods that check it return early.
	/// </summary>
	public void Dispose()
	{
		if (m_disposed)
		{
			return;
		}
		// An empty block has m_firstIndex at -1, so the loop is skipped.
		if (m_firstIndex >= 0)
		{
			for (int i = m_firstIndex; i <= m_lastIndex; i++)
			{
				CellEntry row = m_cells.awyu(i);
				if (row != null)
				{
					row.Dispose();
				}
			}
		}
		m_firstIndex = -1;
		m_lastIndex = -1;
		m_rowCount = -1;
		m_cells = null;
		m_disposed = true;
		m_workbook = null;
		if (m_formulas != null)
		{
			m_formulas.Clear();
			m_formulas = null;
		}
		// The finalizer would otherwise run Dispose again for an object that has already been
		// cleaned up.
		GC.SuppressFinalize(this);
	}

	~CellBlock2()
	{
		Dispose();
	}

	/// <summary>
	/// Copies every row into a block bound to this block's worksheet; the overload below binds the
	/// copy to another worksheet and takes that worksheet's workbook.
	/// </summary>
	public virtual object Clone()
	{
		return new CellBlock2(this, true, m_worksheet);
	}

	public virtual object Clone(IInternalWorksheet worksheet)
	{
		return new CellBlock2(this, true, worksheet);
	}

	internal CollectionOwner Application()
	{
		return m_workbook.AppImplementation;
	}

	public CellTable Cells()
	{
		return m_cells;
	}

	public int RowCount()
	{
		return m_rowCount;
	}

	/// <summary>
	/// Clamps both bounds so neither exceeds value. Example: bounds 2..50 with value 10 become
	/// 2..10. An empty block stays at -1..-1, because Math.Min keeps the -1.
	/// </summary>
	public void SetRowCount(int value)
	{
		m_rowCount = value;
		m_cells.awyv(value);
		m_lastIndex = Math.Min(m_lastIndex, value);
		m_firstIndex = Math.Min(m_firstIndex, value);
	}

	public int FirstIndex()
	{
		return m_firstIndex;
	}

	public int LastIndex()
	{
		return m_lastIndex;
	}

	/// <summary>
	/// Takes a zero-based row. A row outside [0, m_rowCount) or an absent row gives null instead of
	/// an exception, unlike SetCellValue.
	/// </summary>
	public object GetCellValue(int row, int column)
	{
		if (row >= m_rowCount || row < 0)
		{
			return null;
		}
		CellEntry entry = Cells().awyu(row);
		if (entry == null)
		{
			return null;
		}
		return entry.lun(column, Application().__n35135aaa6cc23891b40cb3f3());
	}

	/// <summary>
	/// Takes a zero-based row and throws ArgumentOutOfRangeException outside [0, m_rowCount). A
	/// missing row is created only when value is non-null, so setting null on a row that does not
	/// exist returns without doing anything. A non-null value that is not a RecordData fails at the
	/// cast.
	/// </summary>
	public void SetCellValue(int row, int column, object value)
	{
		if (row >= m_rowCount || row < 0)
		{
			throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 17));
		}
		CellEntry entry = GetOrCreateRow(row, m_worksheet.DefaultPrintRowHeight, value != null, m_workbook.Version);
		if (entry == null)
		{
			return;
		}
		// Binds the entry to the workbook, the row and the worksheet before the value is stored.
		entry.luq(m_workbook, row);
		entry.luq(m_worksheet);
		entry.luv(column, (RecordData)value, Application().__n35135aaa6cc23891b40cb3f3());
	}

	/// <summary>
	/// Creates the dictionary on first use, so a call to this method always leaves m_formulas
	/// non-null.
	/// </summary>
	public Dictionary<long, FormulaRecord3> Formulas()
	{
		if (m_formulas == null)
		{
			m_formulas = new Dictionary<long, FormulaRecord3>();
		}
		return m_formulas;
	}

	/// <summary>
	/// Reads the count without creating the dictionary, unlike Formulas().
	/// </summary>
	private int FormulaCount()
	{
		if (m_formulas == null)
		{
			return 0;
		}
		return m_formulas.Count;
	}

	public XlsWorkbook Workbook()
	{
		return m_workbook;
	}

	/// <summary>
	/// Disposes each row in the range and empties its slot, but leaves m_firstIndex and m_lastIndex
	/// as they were. ParseFromIndex calls it to discard rows from a parse that failed.
	/// </summary>
	public void ReleaseCells()
	{
		if (m_firstIndex == -1)
		{
			return;
		}
		for (int i = m_firstIndex; i <= m_lastIndex; i++)
		{
			CellEntry row = m_cells.awyu(i);
			m_cells.awyv(i, (CellEntry)null);
			if (row != null)
			{
				row.Dispose();
			}
		}
	}

	/// <summary>
	/// The new entry starts with the workbook's default XF index. It then receives luq with 4 for
	/// the 97-2003 format and 8 for the 2007, 2010 and 2013 formats; any other version throws
	/// ArgumentOutOfRangeException.
	/// </summary>
	public virtual CellEntry CreateRow(int rowIndex, int height, ExcelVersion version)
	{
		CellEntry row = new CellEntry(rowIndex, height, m_workbook.DefaultXFIndex);
		switch (version)
		{
			case ExcelVersion.Version97to2003:
				row.luq(4, Application().__n35135aaa6cc23891b40cb3f3(), version);
				break;
			case ExcelVersion.Version2007:
			case ExcelVersion.Version2010:
			case ExcelVersion.Version2013:
				row.luq(8, Application().__n35135aaa6cc23891b40cb3f3(), version);
				break;
			default:
				throw new ArgumentOutOfRangeException();
		}
		return row;
	}

	/// <summary>
	/// Returns false for an out-of-range row, for a disposed block or for an absent row.
	/// </summary>
	public bool HasCell(int row, int column)
	{
		if (row < 0 || row >= m_rowCount || m_cells == null)
		{
			return false;
		}
		CellEntry entry = m_cells.awyu(row);
		if (entry == null)
		{
			return false;
		}
		return entry.luz(column);
	}

	/// <summary>
	/// A non-null result comes only from a Formula record whose token array holds exactly one
	/// ExpressionToken. The row and column read from that token locate an entry, and
	/// entry.luy(column) is returned. Any other shape of record gives null, and a null record
	/// throws.
	/// </summary>
	[CLSCompliant(false)]
	internal FormulaSourceRecord GetFormulaSource(RecordData record)
	{
		if (record == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 9));
		}
		if (record.TypeCode != TBIFFRecord.Formula)
		{
			return null;
		}
		ParsedFormulaRecord formulaRecord = (ParsedFormulaRecord)record;
		Ptg[] tokens = formulaRecord.tns();
		if (tokens == null || tokens.Length != 1)
		{
			return null;
		}
		ExpressionToken token = tokens[0] as ExpressionToken;
		if (token == null)
		{
			return null;
		}
		int rowIndex = token.__n19581e27de7ced00ff1ce50b();
		int column = token.__n2c624232cdd221771294dfbb();
		CellEntry row = Cells().awyu(rowIndex);
		if (row == null)
		{
			return null;
		}
		return row.luy(column);
	}

	/// <summary>
	/// Only ever widens the range. On an empty block the first index sets both bounds. Example:
	/// bounds 5..9 with index 2 become 2..9, and with index 12 they become 5..12.
	/// </summary>
	public void ExtendRange(int index)
	{
		if (m_firstIndex < 0)
		{
			m_firstIndex = index;
			m_lastIndex = index;
			return;
		}
		m_firstIndex = Math.Min(m_firstIndex, index);
		m_lastIndex = Math.Max(m_lastIndex, index);
	}

	/// <summary>
	/// Widens the range even when row is null; ClearCell depends on its own rescan to shrink the
	/// range back afterwards.
	/// </summary>
	public void SetRow(int index, CellEntry row)
	{
		Cells().awyv(index, row);
		ExtendRange(index);
	}

	public void UpdateReferences(int sourceSheetIndex, int sourceBookIndex, Rectangle sourceRect, int destSheetIndex, Rectangle destRect)
	{
		if (m_firstIndex < 0 || m_cells == null)
		{
			return;
		}
		// The heap handle is fetched once here and shared by every row.
		int heap = Application().__n35135aaa6cc23891b40cb3f3();
		for (int i = m_firstIndex; i <= m_lastIndex; i++)
		{
			CellEntry row = m_cells.awyu(i);
			if (row != null)
			{
				row.luq(sourceSheetIndex, sourceBookIndex, sourceRect, destSheetIndex, destRect, heap, m_workbook);
			}
		}
	}

	/// <summary>
	/// Calls luv(index, index + 1, heap) on every row in the range.
	/// </summary>
	public void ShiftCells(int index)
	{
		if (m_cells == null)
		{
			return;
		}
		int heap = m_workbook.AppImplementation.__n35135aaa6cc23891b40cb3f3();
		for (int i = m_firstIndex; i <= m_lastIndex; i++)
		{
			CellEntry row = m_cells.awyu(i);
			if (row != null)
			{
				row.luv(index, index + 1, heap);
			}
		}
	}

	/// <summary>
	/// Disposes the row and empties its slot. It then rescans forward from the old first index for
	/// a new first, and backward from the last index down to that new first. Example: with rows at
	/// 3 and 7, clearing 3 gives bounds 7..7, and clearing 7 after that finds nothing, so both
	/// bounds reset to -1.
	/// </summary>
	public void ClearCell(int index)
	{
		if (m_cells == null)
		{
			return;
		}
		CellEntry row = m_cells.awyu(index);
		if (row != null)
		{
			row.Dispose();
		}
		SetRow(index, null);
		bool found = false;
		for (int first = m_firstIndex; first <= m_lastIndex; first++)
		{
			if (m_cells.awyu(first) != null)
			{
				found = true;
				m_firstIndex = first;
				break;
			}
		}
		for (int last = m_lastIndex; last >= m_firstIndex; last--)
		{
			if (m_cells.awyu(last) != null)
			{
				found = true;
				m_lastIndex = last;
				break;
			}
		}
		if (!found)
		{
			m_firstIndex = -1;
			m_lastIndex = -1;
		}
	}

	/// <summary>
	/// A null map throws even when the block is empty; only after that check does an empty block
	/// return.
	/// </summary>
	public void UpdateIndexes(XlsWorkbook workbook, int[] map)
	{
		if (map == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 16));
		}
		if (m_firstIndex < 0)
		{
			return;
		}
		int heap = Application().__n35135aaa6cc23891b40cb3f3();
		for (int i = m_firstIndex; i <= m_lastIndex; i++)
		{
			CellEntry row = m_cells.awyu(i);
			if (row != null)
			{
				row.luq(workbook, map, heap);
			}
		}
	}

	public void UpdateIndexes(XlsWorkbook workbook, IDictionary<int, int> map)
	{
		if (map == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 14));
		}
		if (m_firstIndex < 0)
		{
			return;
		}
		int heap = Application().__n35135aaa6cc23891b40cb3f3();
		for (int i = m_firstIndex; i <= m_lastIndex; i++)
		{
			CellEntry row = m_cells.awyu(i);
			if (row != null)
			{
				row.luq(workbook, map, heap);
			}
		}
	}

	/// <summary>
	/// Each key is split back into a row and a column by PackedCellIndex.iw and ix, which reverses
	/// the packing done in AddFormula. The dictionary is dropped afterwards, even when it was
	/// empty, so a second call applies nothing.
	/// </summary>
	public void ApplyFormulas(XlsWorkbook workbook)
	{
		if (FormulaCount() > 0)
		{
			foreach (KeyValuePair<long, FormulaRecord3> pair in Formulas())
			{
				int row = PackedCellIndex.iw(pair.Key);
				int column = PackedCellIndex.ix(pair.Key);
				ApplyFormula(workbook, row, column, pair.Value);
			}
		}
		m_formulas = null;
	}

	/// <summary>
	/// Visits the rows between the two bounds read from the formula, and hands each existing entry
	/// the formula together with its anchor row and column.
	/// </summary>
	[CLSCompliant(false)]
	internal void ApplyFormula(XlsWorkbook workbook, int row, int column, FormulaRecord3 formula)
	{
		int first = formula.__n5feceb66ffc86f38d952786c();
		int last = formula.__n6b86b273ff34fce19d6b804e();
		for (int i = first; i <= last; i++)
		{
			CellEntry entry = m_cells.awyu(i);
			if (entry != null)
			{
				entry.luq(workbook, row, column, formula);
			}
		}
	}

	public void UpdateIndexes(List<int> indexes)
	{
		if (indexes == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 10));
		}
		if (m_firstIndex < 0)
		{
			return;
		}
		for (int i = m_firstIndex; i <= m_lastIndex; i++)
		{
			CellEntry row = m_cells.awyu(i);
			if (row != null)
			{
				row.luq(indexes);
			}
		}
	}

	/// <summary>
	/// Replaces the cell table with a fresh one and takes the source bounds. Each source row is
	/// converted through luv, using the two string tables and the remap dictionaries, and stored
	/// with SetRow. Calling source.Formulas() creates the source dictionary if it is missing.
	/// Dictionary.Add throws when a key already exists in this block's formulas.
	/// </summary>
	public void CopyFrom(CellBlock2 source, SSTDictionary sourceStrings, SSTDictionary destinationStrings, Dictionary<int, int> styleMap, Dictionary<string, string> sheetNameMap, Dictionary<int, int> fontMap, Dictionary<int, int> externSheetMap, Dictionary<int, int> nameMap)
	{
		m_firstIndex = source.m_firstIndex;
		m_lastIndex = source.m_lastIndex;
		m_cells = new CellTable();
		if (source.m_firstIndex < 0)
		{
			return;
		}
		for (int i = m_firstIndex; i <= m_lastIndex; i++)
		{
			CellEntry row = source.m_cells.awyu(i);
			if (row != null)
			{
				CellEntry copy = row.luv(sourceStrings, destinationStrings, styleMap, sheetNameMap, fontMap, externSheetMap, nameMap);
				SetRow(i, copy);
			}
		}
		if (source.Formulas().Count <= 0)
		{
			return;
		}
		foreach (KeyValuePair<long, FormulaRecord3> pair in source.Formulas())
		{
			Formulas().Add(pair.Key, pair.Value);
		}
	}

	/// <summary>
	/// Same as the overload below with ExcelFindOptions.None.
	/// </summary>
	public List<long> Find(IXLSRange range, string value, FindType findType, bool findFirst, XlsWorkbook workbook)
	{
		return Find(range, value, findType, ExcelFindOptions.None, findFirst, workbook);
	}

	/// <summary>
	/// The range is one-based and is converted to zero-based indexes. Example: B2:D5 scans rows
	/// 1..4 and columns 1..3. A null or empty value returns null, not an empty list.
	/// </summary>
	public List<long> Find(IXLSRange range, string value, FindType findType, ExcelFindOptions options, bool findFirst, XlsWorkbook workbook)
	{
		if (range == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 12));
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
		// At least one of the Text, Error, Formula or FormulaStringValue flags must be set.
		if (!findText && !findFormula && !findError && !findFormulaString)
		{
			throw new ArgumentException(RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12));
		}
		int errorCode = 0;
		// An error search runs only when value is a known error name, and its code is then looked
		// up.
		findError = findError && isErrorName;
		List<long> result = new List<long>();
		if (findError)
		{
			errorCode = FormulaUtil.ErrorNameToCode[value];
		}
		int firstColumn = range.Column - 1;
		int lastColumn = range.LastColumn - 1;
		if (m_cells != null)
		{
			int lastRow = range.LastRow - 1;
			for (int i = range.Row - 1; i <= lastRow; i++)
			{
				CellEntry row = m_cells.awyu(i);
				if (row != null)
				{
					// findFirst is passed to each row, but the scan here does not stop after the
					// first match.
					result.AddRange(row.luq(firstColumn, lastColumn, value, findType, options, errorCode, findFirst, workbook));
				}
			}
		}
		// Cleared after every search, whether or not anything matched.
		workbook.IsStartsOrEndsWith = null;
		return result;
	}

	/// <summary>
	/// Requires the FormulaValue or Number flag. With findFirst, it returns as soon as any row adds
	/// a match.
	/// </summary>
	public List<long> Find(IXLSRange range, double value, FindType findType, bool findFirst, XlsWorkbook workbook)
	{
		if (range == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 6));
		}
		bool findFormulaValue = (findType & FindType.FormulaValue) != 0;
		bool findNumber = (findType & FindType.Number) != 0;
		if (!findFormulaValue && !findNumber)
		{
			throw new ArgumentException(RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6));
		}
		List<long> result = new List<long>();
		int firstColumn = range.Column - 1;
		int lastColumn = range.LastColumn - 1;
		if (m_cells == null)
		{
			return result;
		}
		int lastRow = range.LastRow - 1;
		for (int i = range.Row - 1; i <= lastRow; i++)
		{
			CellEntry row = m_cells.awyu(i);
			if (row == null)
			{
				continue;
			}
			result.AddRange(row.luq(firstColumn, lastColumn, value, findType, findFirst, workbook));
			if (findFirst && result.Count > 0)
			{
				return result;
			}
		}
		return result;
	}

	/// <summary>
	/// Has no flag check and collects matches from every row in the range.
	/// </summary>
	public List<long> Find(IXLSRange range, byte value, bool isError, bool findFirst, XlsWorkbook workbook)
	{
		if (range == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 18));
		}
		List<long> result = new List<long>();
		int firstColumn = range.Column - 1;
		int lastColumn = range.LastColumn - 1;
		if (m_cells == null)
		{
			return result;
		}
		int lastRow = range.LastRow - 1;
		for (int i = range.Row - 1; i <= lastRow; i++)
		{
			CellEntry row = m_cells.awyu(i);
			if (row != null)
			{
				result.AddRange(row.luq(firstColumn, lastColumn, value, isError, findFirst, workbook));
			}
		}
		return result;
	}

	/// <summary>
	/// Skips null rows and rows whose luk() is 0 or less, and takes the smallest lug() among the
	/// rest. Example: rows giving 4 and 2 return 2. Returns -1 when no row qualifies or the block
	/// is disposed.
	/// </summary>
	public int GetFirstColumn(int firstRow, int lastRow)
	{
		bool found = false;
		int result = int.MaxValue;
		if (m_cells == null)
		{
			return -1;
		}
		for (int i = firstRow; i <= lastRow; i++)
		{
			CellEntry row = m_cells.awyu(i);
			if (row == null || row.luk() <= 0)
			{
				continue;
			}
			result = Math.Min(result, row.lug());
			found = true;
		}
		if (found)
		{
			return result;
		}
		return -1;
	}

	/// <summary>
	/// The mirror of GetFirstColumn: it returns the largest lui() among rows whose luk() is above
	/// 0, or -1.
	/// </summary>
	public int GetLastColumn(int firstRow, int lastRow)
	{
		bool found = false;
		int result = int.MinValue;
		if (m_cells == null)
		{
			return -1;
		}
		for (int i = firstRow; i <= lastRow; i++)
		{
			CellEntry row = m_cells.awyu(i);
			if (row == null || row.luk() <= 0)
			{
				continue;
			}
			result = Math.Max(result, row.lui());
			found = true;
		}
		if (found)
		{
			return result;
		}
		return -1;
	}

	/// <summary>
	/// An index outside the tracked bounds returns false without looking up the table.
	/// </summary>
	public bool HasCellAt(int index)
	{
		if (m_cells == null || index < m_firstIndex || index > m_lastIndex)
		{
			return false;
		}
		return m_cells.awyu(index) != null;
	}

	/// <summary>
	/// Every row appends its matches to the same result list.
	/// </summary>
	public List<long> FindValues(Dictionary<int, object> values)
	{
		List<long> result = new List<long>();
		if (values == null || values.Count == 0 || m_cells == null)
		{
			return result;
		}
		for (int i = m_firstIndex; i <= m_lastIndex; i++)
		{
			CellEntry row = m_cells.awyu(i);
			if (row != null)
			{
				row.luq(values, result);
			}
		}
		return result;
	}

	/// <summary>
	/// Builds a block with the same row count and worksheet. Rows are limited to where the
	/// rectangle's span from Y to Bottom overlaps the tracked bounds. Rectangle.Bottom is Y +
	/// Height, so with Y = 2 and Height = 3, rows 2..5 are visited inclusively.
	/// </summary>
	public CellBlock2 ExtractRange(Rectangle rect, int rowOffset, int columnOffset, ref int maxRow, ref int maxColumn)
	{
		CellBlock2 result = new CellBlock2(m_rowCount, m_worksheet);
		int firstRow = Math.Max(rect.Y, m_firstIndex);
		int lastRow = Math.Min(rect.Bottom, m_lastIndex);
		int firstColumn = rect.X;
		int lastColumn = rect.Right;
		int heap = Application().__n35135aaa6cc23891b40cb3f3();
		for (int i = firstRow; i <= lastRow; i++)
		{
			CellEntry source = m_cells.awyu(i);
			if (source == null)
			{
				continue;
			}
			// For each source row, the columns from X to Right are taken out with luu.
			CellEntry extracted = source.luu(firstColumn, lastColumn, Application().__n35135aaa6cc23891b40cb3f3());
			if (extracted != null)
			{
				// The extracted part is shifted by the offsets through lva, and luv is then called
				// on the source row over the same columns. maxRow and maxColumn are raised to the
				// highest row and column that were placed.
				extracted.lva(rowOffset, columnOffset, heap);
				source.luv(firstColumn, lastColumn, heap);
				maxRow = Math.Max(maxRow, i + rowOffset);
				maxColumn = Math.Max(maxColumn, extracted.lui());
			}
			// Stored at the shifted index even when extracted is null, which widens the result's
			// range.
			result.SetRow(i + rowOffset, extracted);
		}
		// The result bounds come from the rectangle and not from the rows found. Example: rows
		// 2..5 with rowOffset 10 give bounds 12..15.
		result.m_firstIndex = rect.Y + rowOffset;
		result.m_lastIndex = rect.Bottom + rowOffset;
		return result;
	}

	public void UpdateIndexes(Dictionary<int, int> map)
	{
		if (m_cells == null || m_firstIndex < 0)
		{
			return;
		}
		for (int i = m_firstIndex; i <= m_lastIndex; i++)
		{
			CellEntry row = m_cells.awyu(i);
			if (row != null)
			{
				row.luq(map, Application().__n35135aaa6cc23891b40cb3f3());
			}
		}
	}

	public void UpdateIndexes(int[] map)
	{
		if (m_cells == null || m_firstIndex < 0)
		{
			return;
		}
		for (int i = m_firstIndex; i <= m_lastIndex; i++)
		{
			CellEntry row = m_cells.awyu(i);
			if (row != null)
			{
				row.luq(map, Application().__n35135aaa6cc23891b40cb3f3());
			}
		}
	}

	/// <summary>
	/// Passes formatIndex and the workbook's default XF index to every row.
	/// </summary>
	public void ResetFormatIndex(int formatIndex)
	{
		if (m_cells == null || m_firstIndex < 0)
		{
			return;
		}
		int defaultIndex = m_workbook.DefaultXFIndex;
		for (int i = m_firstIndex; i <= m_lastIndex; i++)
		{
			CellEntry row = m_cells.awyu(i);
			if (row != null)
			{
				row.luk(formatIndex, defaultIndex);
			}
		}
	}

	internal void UpdateIndexes(Dictionary<int, int> map, IndexUpdateContext context)
	{
		if (m_cells == null)
		{
			return;
		}
		for (int i = m_firstIndex; i <= m_lastIndex; i++)
		{
			CellEntry row = m_cells.awyu(i);
			if (row != null)
			{
				row.luq(map, context);
			}
		}
	}

	/// <summary>
	/// Reads cell records one after another from the current stream position into the reader's
	/// shared buffer. It stops at the first record type it does not handle and rewinds to that
	/// record's header, so the caller can read it next. Each header is 4 bytes: a 16-bit type
	/// followed by a 16-bit payload length.
	/// </summary>
	[CLSCompliant(false)]
	internal void ParseCells(BiffStreamReader reader, bool ignoreStyles, SSTDictionary sst, XlsWorksheet sheet, IDecryptor decryptor)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 4));
		}
		BinaryReader binaryReader = reader.qtc();
		Stream stream = binaryReader.BaseStream;
		byte[] buffer = reader.qtf();
		CellEntry row = null;
		int currentRow = -1;
		int rowIndex = 0;
		int column = 0;
		RecordPayloadSource payload = new RecordPayloadSource(buffer);
		while (true)
		{
			long position = stream.Position;
			stream.Read(buffer, 0, 4);
			short code = BitConverter.ToInt16(buffer, 0);
			TBIFFRecord recordType = (TBIFFRecord)code;
			short length = BitConverter.ToInt16(buffer, 2);
			// A type of 0 throws.
			if (recordType == 0)
			{
				throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 4));
			}
			switch (recordType)
			{
				case TBIFFRecord.Blank:
				case TBIFFRecord.Number:
				case TBIFFRecord.Label:
				case TBIFFRecord.BoolErr:
				case TBIFFRecord.RString:
				case TBIFFRecord.LabelSST:
				case TBIFFRecord.Formula:
				case TBIFFRecord.RK:
					// Ensures the payload fits in the buffer after the 4-byte header before it is
					// read.
					CheckRecordLength(buffer, 4, length);
					stream.Read(buffer, 4, length);
					// From here on, length includes the header, because the row's luq overloads
					// take the whole record.
					length += 4;
					if (decryptor != null)
					{
						// Decryption is given the payload's stream position, which is the header
						// position plus 4.
						decryptor.Decrypt((DataProvider)payload, 4, length, position + 4L);
					}
					rowIndex = BitConverter.ToUInt16(buffer, 4);
					column = BitConverter.ToUInt16(buffer, 6);
					WorksheetCellHelpers.SetColumnBounds(m_worksheet, column + 1);
					// The row is looked up again only when the row index changes, so consecutive
					// cells on the same row reuse the cached entry.
					if (currentRow != rowIndex)
					{
						int height = m_workbook.AppImplementation.tez();
						row = GetOrCreateRow(rowIndex, height, true, ExcelVersion.Version97to2003);
						currentRow = rowIndex;
					}
					if (recordType == TBIFFRecord.LabelSST)
					{
						// The 32-bit index at byte 10 is counted in the SST dictionary.
						int sstIndex = BitConverter.ToInt32(buffer, 10);
						sst.AddIncrease(sstIndex);
					}
					// When lui() is at or beyond this column, the column-aware luq overload is
					// used; otherwise the record goes through the overload that takes no column.
					if (row.lui() >= column)
					{
						row.luq(column, length, buffer, Application().__n35135aaa6cc23891b40cb3f3());
					}
					else
					{
						row.luq(length, buffer, Application().__n35135aaa6cc23891b40cb3f3());
					}
					row.lve(column, column);
					break;
				// These records belong to the preceding cell record, so they need a current row;
				// without one they throw.
				case TBIFFRecord.String:
				case TBIFFRecord.Array:
					if (row == null)
					{
						throw new ArgumentNullException(RecordTableEnumerator.b("", 4));
					}
					CheckRecordLength(buffer, 4, length);
					stream.Read(buffer, 4, length);
					length += 4;
					if (decryptor != null)
					{
						decryptor.Decrypt((DataProvider)payload, 4, length, position + 4L);
					}
					row.luq(length, buffer, Application().__n35135aaa6cc23891b40cb3f3());
					break;
				case TBIFFRecord.Row:
					CheckRecordLength(buffer, 4, length);
					stream.Read(buffer, 4, length);
					if (decryptor != null)
					{
						decryptor.Decrypt((DataProvider)payload, 4, length, position + 4L);
					}
					// The row record is parsed into a new RowInfoRecord and handed to the sheet,
					// and it creates no cell entry.
					RowInfoRecord rowRecord = (RowInfoRecord)BiffRecordFactory.lwf(TBIFFRecord.Row);
					rowRecord.ParseStructure(payload, 4, 0, ExcelVersion.Version97to2003);
					sheet.xl(rowRecord, ignoreStyles);
					break;
				case TBIFFRecord.DBCell:
					if (length < 0)
					{
						throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 4));
					}
					// The record's contents are skipped.
					stream.Position += length;
					break;
				case TBIFFRecord.MulRK:
				case TBIFFRecord.MulBlank:
					CheckRecordLength(buffer, 4, length);
					stream.Read(buffer, 4, length);
					if (decryptor != null)
					{
						decryptor.Decrypt((DataProvider)payload, 4, length, position + 4L);
					}
					rowIndex = BitConverter.ToUInt16(buffer, 4);
					column = BitConverter.ToUInt16(buffer, 6);
					length += 4;
					// The last column sits in the final two bytes of the record. Example: payload
					// length 10 becomes 14, so the last column is read from bytes 12 and 13.
					int lastColumn = BitConverter.ToUInt16(buffer, length - 2);
					WorksheetCellHelpers.SetColumnBounds(m_worksheet, lastColumn + 1);
					if (currentRow != rowIndex)
					{
						// Unlike single-cell records, a row created here gets height 0.
						row = GetOrCreateRow(rowIndex, 0, true, ExcelVersion.Version97to2003);
						currentRow = rowIndex;
					}
					row.luk(true);
					// Style data cannot be ignored for these records, so this case throws.
					if (ignoreStyles)
					{
						throw new NotSupportedException();
					}
					if (row.lui() >= column)
					{
						row.luq(column, length, buffer, Application().__n35135aaa6cc23891b40cb3f3());
					}
					else
					{
						row.luq(length, buffer, Application().__n35135aaa6cc23891b40cb3f3());
					}
					row.lve(column, lastColumn);
					break;
				case TBIFFRecord.SharedFormula2:
					// Rewinds to the header so the reader can read the whole record. The formula
					// is stored under the row and column of the previous cell record.
					stream.Position = position;
					FormulaRecord3 formula = (FormulaRecord3)reader.qte(decryptor);
					AddFormula(rowIndex, column, formula);
					break;
				default:
					stream.Position = position;
					return;
			}
		}
	}

	/// <summary>
	/// Rejects negative lengths, which ToInt16 produces for values above 32767, and lengths that do
	/// not fit after offset. Example: with a 100-byte buffer and offset 4, lengths 0 to 96 pass.
	/// </summary>
	private static void CheckRecordLength(byte[] buffer, int offset, int length)
	{
		if (length < 0 || length > buffer.Length - offset)
		{
			throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 4));
		}
	}

	/// <summary>
	/// The key is packed by PackedCellIndex.ix from column and row. A second formula at the same
	/// cell makes Dictionary.Add throw.
	/// </summary>
	internal void AddFormula(int row, int column, FormulaRecord3 formula)
	{
		long key = PackedCellIndex.ix(column, row);
		Formulas().Add(key, formula);
	}

	/// <summary>
	/// A null index returns false. Each offset must point to a record whose header code is 215 and
	/// whose length fits in the buffer. A single dbCell instance is reused for every offset, with
	/// StreamPos set to that offset. The first failure stops the loop, rewinds the stream to where
	/// it started and releases all rows. An index with no offsets returns true.
	/// </summary>
	[CLSCompliant(false)]
	internal bool ParseFromIndex(CellIndexRecord index, BiffStreamReader reader, bool ignoreStyles, SSTDictionary sst, XlsWorksheet sheet)
	{
		if (index == null)
		{
			return false;
		}
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 3));
		}
		Stream stream = reader.qtb();
		long startPosition = stream.Position;
		reader.qtc();
		DataProvider provider = reader.qtg();
		byte[] buffer = reader.qtf();
		CellOffsetsRecord dbCell = (CellOffsetsRecord)BiffRecordFactory.lwf(TBIFFRecord.DBCell);
		bool result = true;
		int[] offsets = index.ajcn();
		for (int i = 0; i < offsets.Length && result; i++)
		{
			int offset = offsets[i];
			stream.Position = offset;
			stream.Read(buffer, 0, 4);
			int code = BitConverter.ToInt16(buffer, 0);
			int length = BitConverter.ToInt16(buffer, 2);
			if (code != 215 || length < 0 || length > buffer.Length - 4)
			{
				result = false;
				break;
			}
			stream.Read(buffer, 4, length);
			dbCell.Length = length;
			dbCell.ParseStructure(provider, 4, length, ExcelVersion.Version97to2003);
			dbCell.StreamPos = offset;
			result = ParseDBCell(dbCell, reader, ignoreStyles, sst, sheet);
		}
		if (!result)
		{
			stream.Position = startPosition;
			ReleaseCells();
		}
		return result;
	}

	/// <summary>
	/// With create false, this only looks the row up and changes nothing. When a row is created,
	/// the range is widened and the worksheet's row bound is raised to rowIndex + 1. A row whose
	/// lur() is null also receives luv with the heap handle, but only when create is true.
	/// </summary>
	public CellEntry GetOrCreateRow(int rowIndex, int height, bool create, ExcelVersion version)
	{
		CellEntry row = Cells().awyu(rowIndex);
		if (row == null && create)
		{
			m_cells.awyv(rowIndex, row = CreateRow(rowIndex, height, version));
			ExtendRange(rowIndex);
			WorksheetCellHelpers.SetRowBounds(m_worksheet, rowIndex + 1);
		}
		if (row != null && create && row.lur() == null)
		{
			row.luv(m_workbook.HeapHandle);
		}
		return row;
	}

	public void RemoveCell(int index)
	{
		m_cells.awyw(index);
	}

	/// <summary>
	/// Does nothing when index lies beyond the last row. Example: with last 9, index 4 and count 2,
	/// slot 12 is removed, awyv receives (4, 2, 6) and last becomes 11. m_firstIndex is not
	/// adjusted.
	/// </summary>
	public void InsertRows(int index, int count)
	{
		if (index > m_lastIndex)
		{
			return;
		}
		RemoveCell(m_lastIndex + count + 1);
		m_cells.awyv(index, count, m_lastIndex - index + 1);
		m_lastIndex += count;
	}

	/// <summary>
	/// The first row record lies jpq() bytes before the DBCell record. The first cell record sits
	/// 20 bytes, a 4-byte header plus 16, past rowPosition + offsets[0].
	/// </summary>
	private bool ParseDBCell(CellOffsetsRecord dbCell, BiffStreamReader reader, bool ignoreStyles, SSTDictionary sst, XlsWorksheet sheet)
	{
		if (dbCell == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 3));
		}
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 3));
		}
		RowInfoRecord rowRecord = (RowInfoRecord)BiffRecordFactory.lwf(TBIFFRecord.Row);
		ushort[] offsets = dbCell.jps();
		int count = offsets.Length;
		if (count == 0)
		{
			return true;
		}
		long rowPosition = dbCell.StreamPos - dbCell.jpq();
		byte[] buffer = reader.qtf();
		DataProvider provider = reader.qtg();
		Stream stream = reader.qtb();
		long cellPosition = rowPosition + offsets[0] + 16L + 4L;
		bool result = true;
		int size;
		int rowSize;
		// For i from 1, the row record is read at rowPosition, which then advances past it. Then
		// offsets[i] bytes of cells are parsed from cellPosition, which advances by the same
		// amount. Example: with 3 offsets, the loop handles two rows, and the third is handled
		// below.
		for (int i = 1; i < count && result; i++)
		{
			stream.Position = rowPosition;
			rowSize = ReadRowRecord(rowRecord, stream, buffer, provider);
			if (rowSize < 0)
			{
				return false;
			}
			rowPosition += rowSize + 4;
			sheet.xl(rowRecord, ignoreStyles);
			stream.Position = cellPosition;
			size = offsets[i];
			cellPosition += size;
			result = ParseRowCells(rowRecord, stream, size, buffer, sst);
		}
		if (!result)
		{
			return result;
		}
		// The last row's cell bytes run from the end of the previous parse up to the DBCell
		// record. With a single offset, that start is taken as the first row record's position
		// plus 20 instead.
		long end = count > 1 ? stream.Position : rowPosition + 16L + 4L;
		size = (int)(dbCell.StreamPos - end);
		stream.Position = rowPosition;
		rowSize = ReadRowRecord(rowRecord, stream, buffer, provider);
		result &= rowSize > 0;
		if (!result)
		{
			return result;
		}
		sheet.xl(rowRecord, ignoreStyles);
		stream.Position = cellPosition;
		result &= ParseRowCells(rowRecord, stream, size, buffer, sst);
		return result;
	}

	/// <summary>
	/// Reads the 4-byte header and 16 payload bytes together, requires code 520 and a length that
	/// fits the buffer, and reads any payload beyond 16 bytes at offset 20. Example: length 20
	/// reads 4 more bytes. Returns the payload length, or -1.
	/// </summary>
	private int ReadRowRecord(RowInfoRecord rowRecord, Stream stream, byte[] buffer, DataProvider provider)
	{
		stream.Read(buffer, 0, 20);
		int code = BitConverter.ToInt16(buffer, 0);
		int length = BitConverter.ToInt16(buffer, 2);
		if (code != 520 || length < 0 || length > buffer.Length - 4)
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
	/// A size of 0 or less returns true without creating the row.
	/// </summary>
	private bool ParseRowCells(RowInfoRecord rowRecord, Stream stream, int size, byte[] buffer, SSTDictionary sst)
	{
		bool result = true;
		if (size <= 0)
		{
			return result;
		}
		CellEntry row = GetOrCreateRow((int)rowRecord.hca(), 0, true, ExcelVersion.Version97to2003);
		row.luq(rowRecord, Application().__n59e19706d51d39f66711c265());
		int bufferLength = buffer.Length;
		// Reads in chunks no larger than the buffer. Example: 10000 bytes with a 4096-byte buffer
		// are read as 4096, 4096 and 1808.
		while (size > 0)
		{
			int chunk = Math.Min(size, bufferLength);
			stream.Read(buffer, 0, chunk);
			row.luq(chunk, buffer, Application().__n35135aaa6cc23891b40cb3f3());
			size -= chunk;
		}
		// m_formulas is passed by ref, so this call can create or replace the dictionary.
		result = row.luq(sst, ref m_formulas);
		return result;
	}

	internal void TrimCells()
	{
		for (int i = m_firstIndex; i <= m_lastIndex; i++)
		{
			CellEntry row = m_cells.awyu(i);
			if (row != null)
			{
				row.luj();
			}
		}
	}

	/// <summary>
	/// This and the getters below take a one-based row and column and subtract 1 before calling the
	/// entry; an absent row gives 0, NaN, false, null or Blank.
	/// </summary>
	public int GetRowHeight(int row, int column)
	{
		CellEntry entry = m_cells.awyu(row - 1);
		if (entry != null)
		{
			return entry.lvi(column - 1);
		}
		return 0;
	}

	public int GetColumnWidth(int row, int column)
	{
		CellEntry entry = m_cells.awyu(row - 1);
		if (entry == null)
		{
			return 0;
		}
		return entry.luo(column - 1);
	}

	public string GetStringByIndex(int row, int column)
	{
		CellEntry entry = Cells().awyu(row - 1);
		if (entry != null)
		{
			return entry.__n3fdba35f04dc8c462986c992(column - 1);
		}
		return null;
	}

	/// <summary>
	/// The row is decremented but the column is not, and masking a byte with 255 leaves its value
	/// unchanged.
	/// </summary>
	internal string GetDisplayText(byte column, int row)
	{
		CellEntry entry = Cells().awyu(row - 1);
		if (entry != null)
		{
			return entry.lvc(column & 255);
		}
		return null;
	}

	public string GetText(int row, int column)
	{
		CellEntry entry = Cells().awyu(row - 1);
		if (entry != null)
		{
			return entry.__n4fc82b26aecb47d2868c4efb(column - 1);
		}
		return null;
	}

	/// <summary>
	/// The entry is bound to the workbook and worksheet before its number is read, as in
	/// SetCellValue.
	/// </summary>
	public double GetNumber(int row, int column)
	{
		CellEntry entry = m_cells.awyu(row - 1);
		if (entry == null)
		{
			return double.NaN;
		}
		entry.luq(m_workbook, row);
		entry.luq(m_worksheet);
		return entry.lur(column - 1);
	}

	public double GetDouble(int row, int column)
	{
		CellEntry entry = m_cells.awyu(row - 1);
		if (entry != null)
		{
			return entry.lvj(column - 1);
		}
		return double.NaN;
	}

	public bool GetBoolean(int row, int column)
	{
		CellEntry entry = Cells().awyu(row - 1);
		if (entry != null)
		{
			return entry.luw(column - 1);
		}
		return false;
	}

	public string GetString(int row, int column, SSTDictionary sst)
	{
		CellEntry entry = m_cells.awyu(row - 1);
		if (entry != null)
		{
			return entry.luq(column - 1, sst);
		}
		return null;
	}

	public string GetStringValue(int row, int column, SSTDictionary sst)
	{
		CellEntry entry = m_cells.awyu(row - 1);
		if (entry != null)
		{
			return entry.lut(column - 1);
		}
		return null;
	}

	public Ptg[] GetFormulaTokens(int row, int column)
	{
		CellEntry entry = m_cells.awyu(row - 1);
		if (entry != null)
		{
			return entry.lus(column - 1);
		}
		return null;
	}

	/// <summary>
	/// Unlike its neighbours, this takes a zero-based row and column.
	/// </summary>
	public bool ContainsValue(int row, int column)
	{
		CellEntry entry = Cells().awyu(row);
		if (entry != null)
		{
			return entry.__n4a44dc15364204a80fe80e90(column);
		}
		return false;
	}

	public XlsWorksheet.TRangeValueType GetCellType(int row, int column, bool includeFormula)
	{
		CellEntry entry = Cells().awyu(row - 1);
		if (entry != null)
		{
			return entry.luv(column - 1, includeFormula);
		}
		return XlsWorksheet.TRangeValueType.Blank;
	}

	/// <summary>
	/// Never creates a row; when the one-based row is missing it throws ApplicationException.
	/// </summary>
	[CLSCompliant(false)]
	internal void SetNumber(int row, int column, double value, CellFormatRecord format)
	{
		CellEntry entry = m_cells.awyu(row - 1);
		if (entry == null)
		{
			throw new ApplicationException(RecordTableEnumerator.b("", 10));
		}
		entry.luq(column - 1, value, format, Application().__n35135aaa6cc23891b40cb3f3());
	}

	internal void ApplyFlags(bool[] flags)
	{
		for (int i = m_firstIndex; i <= m_lastIndex; i++)
		{
			CellEntry row = m_cells.awyu(i);
			if (row != null)
			{
				row.luq(flags);
			}
		}
	}

	internal void RemapIndexes(int[] map)
	{
		for (int i = m_firstIndex; i <= m_lastIndex; i++)
		{
			CellEntry row = m_cells.awyu(i);
			if (row != null)
			{
				row.luq(map);
			}
		}
	}
}
