using System;
using System.Collections;
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Resolves references of defined names and evaluates the values of the ranges they point to.
/// </summary>
internal partial class FormulaEvaluator
{
	#region Fields

	/// <summary>
	/// Maps the known function names to their evaluation kind.
	/// </summary>
	private static Dictionary<string, int> functionIds;

	#endregion

	#region Methods

	/// <summary>
	/// Resolves the sheet index of a reference in the target workbook.
	/// </summary>
	/// <param name="refIndex">The reference index in the source workbook.</param>
	/// <param name="source">The source workbook.</param>
	/// <param name="target">The target workbook.</param>
	/// <param name="refCache">Resolved sheet indexes keyed by reference index.</param>
	/// <param name="bookCache">Resolved book indexes keyed by source book index.</param>
	/// <returns>The sheet index in the target workbook.</returns>
	internal static int ResolveIndex(int refIndex, WorkbookContext source, WorkbookContext target,
	                                 Hashtable refCache, Hashtable bookCache)
	{
		int bookIndex = source.sft().lkz(refIndex);
		int targetBook = -1;

		if (bookCache[bookIndex] != null)
		{
			targetBook = (int)bookCache[bookIndex];
		}
		else
		{
			ElementBuilder book = source.sgm().aigs(bookIndex);
			string bookName = null;
			if (book.amon())
			{
				bookName = source.sfj().adzs();
				if (bookName == null || bookName == "")
				{
					string prefix = RecordTableEnumerator.b("", 14);
					string suffix;
					if (source.sfj().aeag())
						suffix = RecordTableEnumerator.b("", 14);
					else
						suffix = RecordTableEnumerator.b("", 14);
					bookName = prefix + suffix;
				}
				targetBook = target.sgm().aigs(bookName);
			}
			else
			{
				targetBook = target.sgm().aigt(book);
			}

			if (targetBook == -1)
				targetBook = target.sgm().aigs(target, source, bookIndex, refCache);

			bookCache.Add(bookIndex, targetBook);
		}

		int sheetIndex = -1;
		if (refCache[refIndex] != null)
		{
			sheetIndex = (int)refCache[refIndex];
		}
		else
		{
			CellAddress address = source.sft().lla(refIndex);
			sheetIndex = target.sft().lla((ushort)targetBook, address.jka, address.jkb);
		}

		return sheetIndex;
	}

	/// <summary>
	/// Resolves a defined name of a workbook to its value.
	/// </summary>
	/// <param name="record">The record that holds the formula.</param>
	/// <param name="context">The workbook context.</param>
	/// <param name="bookIndex">The book index.</param>
	/// <param name="sheetIndex">The sheet index.</param>
	/// <param name="nameIndex">The index of the defined name.</param>
	/// <param name="flag">Passed on when the range of the name is read.</param>
	/// <param name="cache">The cache of computed value grids.</param>
	/// <returns>The value, or an error code.</returns>
	internal static object ResolveReference(BiffRecord2 record, WorkbookContext context, int bookIndex,
	                                        int sheetIndex, int nameIndex, bool flag, Hashtable cache)
	{
		ElementBuilder book = context.sgm().aigs(bookIndex);
		ValueKind5 kind = book.amog();
		if (kind != ValueKind5.Internal) return ErrorCode.NA;
		if (book.amoi() == null) return ErrorCode.NA;
		if (nameIndex < 0) return ErrorCode.NA;
		if (nameIndex >= book.amoi().Count) return ErrorCode.NA;

		CellRange4 range = (CellRange4)book.amoi()[nameIndex];
		int firstRow = 0, lastRow = 0, firstColumn = 0, lastColumn = 0, refSheet = 0, lastSheet = 0;

		if (range.avvx() == null) return ErrorCode.Ref;
		if (range.avvx().Length <= 4) return ErrorCode.Ref;
		if (!range.avvs(flag, ref refSheet, ref lastSheet, ref firstRow, ref lastRow, ref firstColumn, ref lastColumn))
			return ErrorCode.NA;

		sheetIndex = refSheet;
		if (book.amoj() == null) return ErrorCode.NA;
		if (sheetIndex < 0) return ErrorCode.NA;
		if (sheetIndex > book.amoj().Length) return ErrorCode.NA;

		if (firstRow == lastRow && firstColumn == lastColumn)
			return FetchCellValue(context, bookIndex, sheetIndex, firstRow, firstColumn);

		return ComputeArrayValue(record, bookIndex, context, sheetIndex, firstRow, firstColumn, lastRow, lastColumn,
			cache, range.avvw().ToUpper());
	}

	/// <summary>
	/// Computes the value of a range for the function of the record.
	/// </summary>
	/// <param name="record">The record that holds the formula.</param>
	/// <param name="bookIndex">The book index.</param>
	/// <param name="context">The workbook context.</param>
	/// <param name="sheetIndex">The sheet index.</param>
	/// <param name="firstRow">The first row.</param>
	/// <param name="firstColumn">The first column.</param>
	/// <param name="lastRow">The last row.</param>
	/// <param name="lastColumn">The last column.</param>
	/// <param name="cache">The cache of computed value grids.</param>
	/// <param name="name">The key of the range in the cache.</param>
	/// <returns>The computed value.</returns>
	internal static object ComputeArrayValue(BiffRecord2 record, int bookIndex, WorkbookContext context, int sheetIndex,
	                                         int firstRow, int firstColumn, int lastRow, int lastColumn,
	                                         Hashtable cache, string name)
	{
		ElementBuilder book = context.sgm().aigs(bookIndex);
		if (sheetIndex < 0) return ErrorCode.NA;
		if (book.amoj() == null) return ErrorCode.NA;
		if (sheetIndex > book.amoj().Length) return ErrorCode.NA;

		CellWriter sheet = book.amoh(sheetIndex);
		bool hasCells = sheet != null && sheet.acfu();

		string functionName;
		int functionId;
		if (record.qfc() != null && (functionName = record.qfc().qfe()) != null)
		{
			if (functionIds == null)
			{
				Dictionary<string, int> ids = new Dictionary<string, int>(18);
				ids.Add(RecordTableEnumerator.b("", 18), 0);
				ids.Add(RecordTableEnumerator.b("", 18), 1);
				ids.Add(RecordTableEnumerator.b("", 18), 2);
				ids.Add(RecordTableEnumerator.b("", 18), 3);
				ids.Add(RecordTableEnumerator.b("", 18), 4);
				ids.Add(RecordTableEnumerator.b("", 18), 5);
				ids.Add(RecordTableEnumerator.b("", 18), 6);
				ids.Add(RecordTableEnumerator.b("", 18), 7);
				ids.Add(RecordTableEnumerator.b("", 18), 8);
				ids.Add(RecordTableEnumerator.b("", 18), 9);
				ids.Add(RecordTableEnumerator.b("", 18), 10);
				ids.Add(RecordTableEnumerator.b("", 18), 11);
				ids.Add(RecordTableEnumerator.b("", 18), 12);
				ids.Add(RecordTableEnumerator.b("", 18), 13);
				ids.Add(RecordTableEnumerator.b("", 18), 14);
				ids.Add(RecordTableEnumerator.b("", 18), 15);
				ids.Add(RecordTableEnumerator.b("", 18), 16);
				ids.Add(RecordTableEnumerator.b("", 18), 17);
				functionIds = ids;
			}

			if (functionIds.TryGetValue(functionName, out functionId))
			{
				switch (functionId)
				{
					case 0:
					{
						// Sum of the numeric cell values.
						double sum = 0d;
						if (!hasCells) return sum;
						if (lastRow > sheet.acft()) lastRow = sheet.acft();
						for (int row = firstRow; row <= lastRow; row++)
						{
							CellSlot slot = sheet.acfs(row);
							if (slot == null) continue;
							for (int column = firstColumn; column <= lastColumn; column++)
							{
								object value = slot.svd(column);
								if (value == null) continue;
								if (value is double)
									sum += (double)value;
								else if (value is int)
									sum += (int)value;
							}
						}
						return sum;
					}
					case 1:
						return (double)(firstColumn + 1);
					case 2:
						return (double)(lastColumn - firstColumn + 1);
					case 3:
					case 4:
					{
						// Count of the cells, either all non-empty ones or only the numeric ones.
						double count = 0d;
						bool countAll = record.qfc().qfe() == RecordTableEnumerator.b("", 18);
						for (int row = firstRow; row <= lastRow; row++)
						{
							CellSlot slot = sheet.acfs(row);
							if (slot == null) continue;
							for (int column = firstColumn; column <= lastColumn; column++)
							{
								object value = slot.svd(column);
								if (value == null) continue;
								if (countAll)
									count++;
								else if (value is double)
									count++;
								else if (value is int)
									count++;
							}
						}
						return count;
					}
					case 5:
					{
						AreaReference area = default(AreaReference);
						area.azft.acpk = firstRow;
						area.azft.acpl = lastRow;
						area.azft.acpm = firstColumn;
						area.azft.acpn = lastColumn;
						area.azfr = sheetIndex;
						area.azfq = bookIndex;
						return area;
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
						return CreateDoubleGrid(sheet, firstRow, firstColumn, lastRow, lastColumn);
				}
			}
		}

		if (sheet == null) return null;
		if (!sheet.acfu()) return null;

		string cacheKey = null;
		if (name != null)
		{
			cacheKey = string.Concat(name, RecordTableEnumerator.b("", 18), bookIndex);
			if (cache[cacheKey] != null) return cache[cacheKey];
		}

		if (firstRow < sheet.acfs()) firstRow = sheet.acfs();
		if (lastRow > sheet.acft()) lastRow = sheet.acft();

		object[][] rows = new object[lastRow - firstRow + 1][];
		int slotIndex = sheet.acft(firstRow, lastRow);
		if (slotIndex != -1)
		{
			for (; slotIndex < sheet.acfp.Count; slotIndex++)
			{
				CellSlot slot = (CellSlot)sheet.acfp[slotIndex];
				if (slot.suz() > lastRow) break;
				rows[slot.suz() - firstRow] = slot.svc(firstColumn, lastColumn);
			}
		}

		for (int index = 0; index < rows.Length; index++)
		{
			if (rows[index] == null)
				rows[index] = new object[lastColumn - firstColumn + 1];
		}

		if (name != null)
			cache.Add(cacheKey, rows);

		return rows;
	}

	/// <summary>
	/// Gets the value of a single cell.
	/// </summary>
	/// <param name="context">The workbook context.</param>
	/// <param name="bookIndex">The book index.</param>
	/// <param name="sheetIndex">The sheet index.</param>
	/// <param name="rowIndex">Index of the row.</param>
	/// <param name="colIndex">Index of the column.</param>
	/// <returns>The cell value, or an error code.</returns>
	internal static object FetchCellValue(WorkbookContext context, int bookIndex, int sheetIndex, int rowIndex, int colIndex)
	{
		ElementBuilder book = context.sgm().aigs(bookIndex);
		if (sheetIndex < 0) return ErrorCode.NA;
		if (book.amoj() == null) return ErrorCode.NA;
		if (sheetIndex > book.amoj().Length) return ErrorCode.NA;

		CellWriter sheet = book.amoh(sheetIndex);
		if (sheet == null) return null;
		return sheet.acfs(rowIndex, colIndex);
	}

	/// <summary>
	/// Builds a grid of numeric values for a range.
	/// </summary>
	/// <param name="writer">The cells of the sheet.</param>
	/// <param name="firstRow">The first row.</param>
	/// <param name="firstColumn">The first column.</param>
	/// <param name="lastRow">The last row.</param>
	/// <param name="lastColumn">The last column.</param>
	/// <returns>The rows of numeric values.</returns>
	internal static object CreateDoubleGrid(CellWriter writer, int firstRow, int firstColumn, int lastRow, int lastColumn)
	{
		double[][] array = new double[lastRow - firstRow + 1][];
		if (writer != null && writer.acfu())
		{
			for (int currentRow = firstRow; currentRow <= lastRow; currentRow++)
			{
				CellSlot slot = writer.acfs(currentRow);
				if (slot != null)
					array[currentRow - firstRow] = slot.suz(firstColumn, lastColumn);
			}
			for (int index = 0; index <= lastRow - firstRow; index++)
			{
				if (array[index] == null)
					array[index] = new double[lastColumn - firstColumn + 1];
			}
			return array;
		}

		for (int index = 0; index <= lastRow - firstRow; index++)
		{
			array[index] = new double[lastColumn - firstColumn + 1];
		}
		return array;
	}

	/// <summary>
	/// Builds a grid of cell values for a range.
	/// </summary>
	/// <param name="writer">The cells of the sheet.</param>
	/// <param name="firstRow">The first row.</param>
	/// <param name="firstColumn">The first column.</param>
	/// <param name="lastRow">The last row.</param>
	/// <param name="lastColumn">The last column.</param>
	/// <returns>The rows of cell values.</returns>
	internal static object[][] CreateObjectGrid(CellWriter writer, int firstRow, int firstColumn, int lastRow, int lastColumn)
	{
		object[][] array = new object[lastRow - firstRow + 1][];
		if (writer != null && writer.acfu())
		{
			for (int rowCurrent = firstRow; rowCurrent <= lastRow; rowCurrent++)
			{
				CellSlot current = writer.acfs(rowCurrent);
				if (current != null)
					array[rowCurrent - firstRow] = current.svc(firstColumn, lastColumn);
			}
			for (int index = 0; index <= lastRow - firstRow; index++)
			{
				if (array[index] == null)
					array[index] = new object[lastColumn - firstColumn + 1];
			}
			return array;
		}

		for (int index = 0; index <= lastRow - firstRow; index++)
		{
			array[index] = new object[lastColumn - firstColumn + 1];
		}
		return array;
	}

	#endregion
}
