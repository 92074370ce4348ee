/*
 * Translates external-sheet references from one workbook context into another and evaluates
 * references into external books from their cached sheet values. ComputeRecordIndex maps a source
 * extern-sheet index to a target one, using two caller-owned Hashtables as lookup caches.
 * ResolveCellValue checks a defined name in an external book and gets its area, then hands single
 * cells to FetchRangeElement and multi-cell areas to BuildRangeValues. BuildRangeValues either
 * answers directly for a recognised enclosing function or returns a padded jagged grid, optionally
 * memoised in a caller cache.
 */
using System.Collections;
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class RangeEvaluator
{
	/// <summary>
	/// Lazily built map from the enclosing function's name to a case number of the switch in
	/// BuildRangeValues, shared by all calls and never cleared.
	/// </summary>
	private static Dictionary<string, int> functionIndexes;

	/// <summary>
	/// Returns the target's extern-sheet index for the source's sheetIndex. bookMap maps source
	/// book index to target book index and gains an entry on each miss, while sheetMap is only read
	/// here and passed on to Import.
	/// </summary>
	internal static int ComputeRecordIndex(int sheetIndex, WorkbookContext4 source, WorkbookContext4 target, Hashtable sheetMap, Hashtable bookMap)
	{
		int bookIndex = source.GetExternSheets().GetBookIndex(sheetIndex);
		int targetBook = -1;
		// Hashtable returns null for a missing key, so this test separates a cached book mapping,
		// which skips all lookup and import work, from a miss.
		if (bookMap[bookIndex] != null)
		{
			targetBook = (int)bookMap[bookIndex];
		}
		else
		{
			ExternalBook book = source.GetExternalBooks().GetBook(bookIndex);
			string path = null;
			// Non-local books are added to the target's list directly, while local ones are
			// matched by the source workbook's full path.
			if (!book.IsLocal)
			{
				targetBook = target.GetExternalBooks().Add(book);
			}
			else
			{
				path = source.GetWorkbook().GetFullName();
				// With no full path, a name is built from two pieces, the second chosen by whether
				// the workbook has a file name.
				if (path == null || path == "")
				{
					string prefix = RecordTableEnumerator.b("", 7);
					string suffix;
					if (source.GetWorkbook().HasFileName())
					{
						suffix = RecordTableEnumerator.b("", 7);
					}
					else
					{
						suffix = RecordTableEnumerator.b("", 7);
					}
					path = prefix + suffix;
				}
				targetBook = target.GetExternalBooks().FindOrAdd(path);
			}
			// When the add or lookup yields -1, the book is imported from the source instead.
			if (targetBook == -1)
			{
				targetBook = target.GetExternalBooks().Import(target, source, bookIndex, sheetMap);
			}
			// Hashtable.Add throws on a duplicate key, but this branch only runs after a cache
			// miss for bookIndex.
			bookMap.Add(bookIndex, targetBook);
		}
		// A sheetMap hit returns at once; otherwise the source sheet span is found or added in the
		// target under the translated book.
		if (sheetMap[sheetIndex] != null)
		{
			return (int)sheetMap[sheetIndex];
		}
		CellRange4 range = source.GetExternSheets().GetRange(sheetIndex);
		return target.GetExternSheets().FindOrAdd((ushort)targetBook, range.FirstSheet, range.LastSheet);
	}

	/// <summary>
	/// Evaluates the name at nameIndex in book bookIndex. Every failed check returns RefError,
	/// except a missing or short definition, which returns NameError. The sheetIndex argument is
	/// overwritten with the area's sheet before use.
	/// </summary>
	internal static object ResolveCellValue(FormulaNode node, WorkbookContext4 context, int bookIndex, int sheetIndex, int nameIndex, bool relative, Hashtable cache)
	{
		ExternalBook book = context.GetExternalBooks().GetBook(bookIndex);
		if (book.Kind != TokenKind2.External)
		{
			return ErrorValue.RefError;
		}
		if (book.Children == null)
		{
			return ErrorValue.RefError;
		}
		if (nameIndex < 0)
		{
			return ErrorValue.RefError;
		}
		if (nameIndex >= book.Children.Count)
		{
			return ErrorValue.RefError;
		}
		SheetReference reference = (SheetReference)book.Children[nameIndex];
		int sheet = 0;
		int lastSheet = 0;
		int firstRow = 0;
		int lastRow = 0;
		int firstColumn = 0;
		int lastColumn = 0;
		// A definition of four or fewer elements is treated as having no usable area.
		if (reference.GetDefinition() == null || reference.GetDefinition().Length <= 4)
		{
			return ErrorValue.NameError;
		}
		if (!reference.TryGetArea(relative, ref sheet, ref lastSheet, ref firstRow, ref lastRow, ref firstColumn, ref lastColumn))
		{
			return ErrorValue.RefError;
		}
		sheetIndex = sheet;
		if (book.Parts == null)
		{
			return ErrorValue.RefError;
		}
		if (sheetIndex < 0)
		{
			return ErrorValue.RefError;
		}
		if (sheetIndex >= book.Parts.Length)
		{
			return ErrorValue.RefError;
		}
		// Example: rows 2..2 and columns 3..3 is one cell and goes to FetchRangeElement; rows 2..5
		// goes to BuildRangeValues with the upper-cased name, which forms part of the cache key.
		if (firstRow != lastRow || firstColumn != lastColumn)
		{
			return BuildRangeValues(node, bookIndex, context, sheetIndex, firstRow, firstColumn, lastRow, lastColumn, cache, reference.GetName().ToUpper());
		}
		return FetchRangeElement(context, bookIndex, sheetIndex, firstRow, firstColumn);
	}

	/// <summary>
	/// Evaluates a multi-cell area of an external sheet. If the node's function name is in
	/// functionIndexes, the switch returns a scalar, a LayoutEntry or a double grid; otherwise the
	/// cached values are copied into a jagged object array clipped to the cache's row span.
	/// </summary>
	internal static object BuildRangeValues(FormulaNode node, int bookIndex, WorkbookContext4 context, int sheetIndex, int firstRow, int firstColumn, int lastRow, int lastColumn, Hashtable cache, string name)
	{
		ExternalBook book = context.GetExternalBooks().GetBook(bookIndex);
		if (sheetIndex < 0)
		{
			return ErrorValue.RefError;
		}
		if (book.Parts == null)
		{
			return ErrorValue.RefError;
		}
		if (sheetIndex >= book.Parts.Length)
		{
			return ErrorValue.RefError;
		}
		BlockCache values = book.GetCell(sheetIndex);
		bool hasRows = values != null && values.HasRows();
		string functionName;
		int functionIndex;
		if (node.GetFunction() != null && (functionName = node.GetFunction().GetName()) != null)
		{
			// Dictionary.Add throws on a repeated key, so the eighteen names must be distinct.
			if (functionIndexes == null)
			{
				Dictionary<string, int> indexes = new Dictionary<string, int>(18);
				indexes.Add(RecordTableEnumerator.b("", 13), 0);
				indexes.Add(RecordTableEnumerator.b("", 13), 1);
				indexes.Add(RecordTableEnumerator.b("", 13), 2);
				indexes.Add(RecordTableEnumerator.b("", 13), 3);
				indexes.Add(RecordTableEnumerator.b("", 13), 4);
				indexes.Add(RecordTableEnumerator.b("", 13), 5);
				indexes.Add(RecordTableEnumerator.b("", 13), 6);
				indexes.Add(RecordTableEnumerator.b("", 13), 7);
				indexes.Add(RecordTableEnumerator.b("", 13), 8);
				indexes.Add(RecordTableEnumerator.b("", 13), 9);
				indexes.Add(RecordTableEnumerator.b("", 13), 10);
				indexes.Add(RecordTableEnumerator.b("", 13), 11);
				indexes.Add(RecordTableEnumerator.b("", 13), 12);
				indexes.Add(RecordTableEnumerator.b("", 13), 13);
				indexes.Add(RecordTableEnumerator.b("", 13), 14);
				indexes.Add(RecordTableEnumerator.b("", 13), 15);
				indexes.Add(RecordTableEnumerator.b("", 13), 16);
				indexes.Add(RecordTableEnumerator.b("", 13), 17);
				functionIndexes = indexes;
			}
			if (functionIndexes.TryGetValue(functionName, out functionIndex))
			{
				switch (functionIndex)
				{
				// Sums only double and int cells, skipping other values and rows absent from the
				// cache; lastRow is first clipped to the cache's last row. Example: cells 1.5, 2
				// and a string give 3.5.
				case 0:
				{
					double sum = 0.0;
					if (!hasRows)
					{
						return sum;
					}
					if (lastRow > values.GetLastRow())
					{
						lastRow = values.GetLastRow();
					}
					for (int row = firstRow; row <= lastRow; row++)
					{
						PageCell cells = values.GetRow(row);
						if (cells == null)
						{
							continue;
						}
						for (int column = firstColumn; column <= lastColumn; column++)
						{
							object value = cells.ReadObjectAt(column);
							if (value is double)
							{
								sum += (double)value;
							}
							else if (value is int)
							{
								sum += (int)value;
							}
						}
					}
					return sum;
				}
				// Cases 1, 2, 6 and 7 use only the bounds: 1-based first column, column count,
				// 1-based first row and row count, as doubles. Example: columns 2..4 give 3 and 3.
				case 1:
					return (double)(firstColumn + 1);
				case 2:
					return (double)(lastColumn - firstColumn + 1);
				case 3:
				case 4:
				{
					double count = 0.0;
					// Cases 3 and 4 share this loop; when the name equals one literal, countAll
					// counts every non-null cell, otherwise only double and int cells.
					bool countAll = node.GetFunction().GetName() == RecordTableEnumerator.b("", 13);
					for (int row = firstRow; row <= lastRow; row++)
					{
						PageCell cells = values.GetRow(row);
						if (cells == null)
						{
							continue;
						}
						for (int column = firstColumn; column <= lastColumn; column++)
						{
							object value = cells.ReadObjectAt(column);
							if (value == null)
							{
								continue;
							}
							if (countAll || value is double || value is int)
							{
								count++;
							}
						}
					}
					return count;
				}
				case 5:
				{
					// Returns the area itself with its sheet and book rather than any cell values.
					LayoutEntry entry = default(LayoutEntry);
					entry.Area.FirstRow = firstRow;
					entry.Area.LastRow = lastRow;
					entry.Area.FirstColumn = firstColumn;
					entry.Area.LastColumn = lastColumn;
					entry.Sheet = sheetIndex;
					entry.Book = bookIndex;
					return entry;
				}
				case 6:
					return (double)(firstRow + 1);
				case 7:
					return (double)(lastRow - firstRow + 1);
				case 8:
				case 9:
				case 10:
				case 11:
				case 12:
				case 13:
				case 14:
				case 15:
				case 16:
				case 17:
					// Cases 8 to 17 all get a numeric grid of the whole requested area, unclipped.
					return CreateDoubleGrid(values, firstRow, firstColumn, lastRow, lastColumn);
				default:
					break;
				}
			}
		}
		// Unrecognised or absent functions fall through to here, and with no cached rows the
		// result is null rather than an error value.
		if (values == null || !values.HasRows())
		{
			return null;
		}
		string key = null;
		if (name != null)
		{
			// The key joins the name and the book index, so one name in different books is cached
			// separately; a hit returns the same array instance.
			key = name + RecordTableEnumerator.b("", 13) + bookIndex;
			if (cache[key] != null)
			{
				return cache[key];
			}
		}
		// Clipping sizes the array to rows the cache can hold. Example: requested rows 0..100 with
		// data in 5..20 give 16 rows, each stored at RowId minus 5.
		if (firstRow < values.GetFirstRow())
		{
			firstRow = values.GetFirstRow();
		}
		if (lastRow > values.GetLastRow())
		{
			lastRow = values.GetLastRow();
		}
		object[][] rows = new object[lastRow - firstRow + 1][];
		// The walk starts at the position FindRowIndex gives and stops at the first stored row
		// whose RowId exceeds lastRow.
		int index = values.FindRowIndex(firstRow, lastRow);
		if (index != -1)
		{
			for (; index < values.RowList.Count; index++)
			{
				PageCell cells = (PageCell)values.RowList[index];
				if (cells.RowId > lastRow)
				{
					break;
				}
				rows[cells.RowId - firstRow] = cells.ReadObjects(firstColumn, lastColumn);
			}
		}
		// Rows with no stored data become null-filled arrays, so callers never meet a null row.
		for (int i = 0; i < rows.Length; i++)
		{
			if (rows[i] == null)
			{
				rows[i] = new object[lastColumn - firstColumn + 1];
			}
		}
		if (name != null)
		{
			cache.Add(key, rows);
		}
		return rows;
	}

	/// <summary>
	/// Single-cell lookup: an out-of-range sheet gives RefError and a sheet with no value cache
	/// gives null.
	/// </summary>
	internal static object FetchRangeElement(WorkbookContext4 context, int bookIndex, int sheetIndex, int row, int column)
	{
		ExternalBook book = context.GetExternalBooks().GetBook(bookIndex);
		if (sheetIndex < 0)
		{
			return ErrorValue.RefError;
		}
		if (book.Parts == null)
		{
			return ErrorValue.RefError;
		}
		if (sheetIndex >= book.Parts.Length)
		{
			return ErrorValue.RefError;
		}
		BlockCache values = book.GetCell(sheetIndex);
		if (values != null)
		{
			return values.GetValue(row, column);
		}
		return null;
	}

	/// <summary>
	/// Builds a rectangular double grid where rows absent from the cache become zero-filled; with
	/// no cached rows at all every row is zeros. Example: rows 4..6 with only row 5 stored give
	/// zeros, row 5's values, zeros.
	/// </summary>
	internal static object CreateDoubleGrid(BlockCache values, int firstRow, int firstColumn, int lastRow, int lastColumn)
	{
		double[][] array = new double[lastRow - firstRow + 1][];
		if (values == null || !values.HasRows())
		{
			for (int i = 0; i <= lastRow - firstRow; i++)
			{
				array[i] = new double[lastColumn - firstColumn + 1];
			}
			return array;
		}
		for (int row = firstRow; row <= lastRow; row++)
		{
			PageCell cells = values.GetRow(row);
			if (cells != null)
			{
				array[row - firstRow] = cells.ReadDoubles(firstColumn, lastColumn);
			}
		}
		for (int j = 0; j <= lastRow - firstRow; j++)
		{
			if (array[j] == null)
			{
				array[j] = new double[lastColumn - firstColumn + 1];
			}
		}
		return array;
	}

	/// <summary>
	/// Follows the same shape rules as CreateDoubleGrid, but holds raw cell objects, and rows
	/// absent from the cache are null-filled.
	/// </summary>
	internal static object[][] CreateObjectGrid(BlockCache values, int firstRow, int firstColumn, int lastRow, int lastColumn)
	{
		object[][] array = new object[lastRow - firstRow + 1][];
		if (values == null || !values.HasRows())
		{
			for (int i = 0; i <= lastRow - firstRow; i++)
			{
				array[i] = new object[lastColumn - firstColumn + 1];
			}
			return array;
		}
		for (int row = firstRow; row <= lastRow; row++)
		{
			PageCell cells = values.GetRow(row);
			if (cells != null)
			{
				array[row - firstRow] = cells.ReadObjects(firstColumn, lastColumn);
			}
		}
		for (int j = 0; j <= lastRow - firstRow; j++)
		{
			if (array[j] == null)
			{
				array[j] = new object[lastColumn - firstColumn + 1];
			}
		}
		return array;
	}
}
