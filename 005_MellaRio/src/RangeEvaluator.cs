/*
 * Resolves references into external workbooks and evaluates ranges and defined names against the
 * row data cached for those books. LookupReference maps an extern-sheet entry from a source
 * context into a target context, memoizing book indices in caller-owned hashtables. EvaluateRange
 * turns a defined name into an area, then passes a single cell to ExtractBlock and a larger area
 * to EvaluateArea. EvaluateArea either computes the enclosing function's result directly from the
 * stored rows or returns a value grid cached per name and book. The grid helpers fill rows that
 * are not stored with default values.
 */
using System;
using System.Collections;
using System.Collections.Generic;

    internal partial class RangeEvaluator {
		/// <summary>
		/// Finds the source reference's book first, through bookMap. If the book is not there, an
		/// absolute book is matched with IndexOf and a relative one is matched by name. When
		/// neither finds it, AddBook appends it. Only after that is the extern-sheet entry mapped.
		/// </summary>
		internal static int LookupReference(int referenceIndex, SheetContext3 source, SheetContext3 target, Hashtable referenceMap, Hashtable bookMap) { 
			PathValue book = null;
			string bookName = null;
			int result = -1;
			int bookIndex = source.ExternSheets().GetBookIndex(referenceIndex);
			int targetBook = -1;
			if (bookMap[bookIndex] != null)
				targetBook = (int)bookMap[bookIndex];
			else {
				book = source.Books().GetBook(bookIndex);
				// Relative books are matched by the source workbook's full name. When that name is
				// empty, a fallback name is built whose suffix depends on HasPath.
				if (!book.IsRelative())
					targetBook = target.Books().IndexOf(book);
				else {
					bookName = source.Workbook().FullName();
					if (bookName == null || bookName == "") {
						string prefix = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4);
						string suffix;
						if (source.Workbook().HasPath())
							suffix = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4);
						else
							suffix = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4);
						bookName = prefix + suffix;
					}
					targetBook = target.Books().FindByName(bookName);
				}
				// A result of -1 means the target has no matching book, so AddBook adds one and
				// its returned index is used.
				if (targetBook == -1)
					targetBook = target.Books().AddBook(target, source, bookIndex, referenceMap);
				// Hashtable.Add throws on a duplicate key. This branch runs only when bookIndex
				// was absent, so later references to the same source book skip the lookup.
				bookMap.Add(bookIndex, targetBook);
			}
			// On a miss, a new target extern-sheet entry is added with the mapped book and the
			// source entry's first and last sheet.
			if (referenceMap[referenceIndex] != null)
				result = (int)referenceMap[referenceIndex];
			else
			{
				CellAddress address = source.ExternSheets().GetEntry(referenceIndex);
				// The target book index is narrowed to ushort, so it must fit in 16 bits.
				result = target.ExternSheets().AddEntry((ushort)targetBook, address.FirstSheet, address.LastSheet);
			}
			return result;
		}

		/// <summary>
		/// Gives Ref when the book kind is not Default, the name index is out of range, parsing
		/// fails or the sheet is missing. Gives Name when the name has no formula or a formula of
		/// length four or less. The sheetIndex argument is always overwritten.
		/// </summary>
		internal static object EvaluateRange(FormulaNode node, SheetContext3 context, int bookIndex, int sheetIndex, int nameIndex, bool relative, Hashtable cache) { 
			PathValue book = context.Books().GetBook(bookIndex);
			ReferenceKind3 kind = book.Kind();
			if (kind != ReferenceKind3.Default)
				return ErrorValue.Ref;
			if (book.Entries() == null || nameIndex < 0 || nameIndex >= book.Entries().Count)
				return ErrorValue.Ref;
			DefinedName name = (DefinedName)book.Entries()[nameIndex];
			int firstRow = 0;
			int lastRow = 0;
			int firstColumn = 0;
			int lastColumn = 0;
			int firstSheet = 0;
			int lastSheet = 0;
			if (name.Formula() == null || name.Formula().Length <= 4)
				return ErrorValue.Name;
			if (!name.TryParseArea(relative, ref firstSheet, ref lastSheet, ref firstRow, ref lastRow, ref firstColumn, ref lastColumn))
				return ErrorValue.Ref;
			// Only the first sheet of a parsed sheet span is used.
			sheetIndex = firstSheet;
			if (book.Segments() == null || sheetIndex < 0 || sheetIndex >= book.Segments().Length)
				return ErrorValue.Ref;
			// For example, rows 2..2 and columns 3..3 read one cell. Rows 2..5 go to EvaluateArea
			// with the upper-cased name, so the cache key ignores the name's letter case.
			if (firstRow != lastRow || firstColumn != lastColumn)
				return EvaluateArea(node, bookIndex, context, sheetIndex, firstRow, firstColumn, lastRow, lastColumn, cache, name.Name().ToUpper());
			return ExtractBlock(context, bookIndex, sheetIndex, firstRow, firstColumn);
		}

		/// <summary>
		/// Checks the sheet bounds first. Known function names are then answered without building a
		/// grid. Any other case returns an object grid, or null when the sheet has no rows.
		/// </summary>
		internal static object EvaluateArea(FormulaNode node, int bookIndex, SheetContext3 context, int sheetIndex, int firstRow, int firstColumn, int lastRow, int lastColumn, Hashtable cache, string cacheName) { 
			PathValue book = context.Books().GetBook(bookIndex);
			if (sheetIndex < 0 || book.Segments() == null || sheetIndex >= book.Segments().Length)
				return ErrorValue.Ref;
			EntryCollection2 rows = book.GetNode(sheetIndex);
			bool hasData = rows != null && rows.HasEntries();
			string functionName;
			int functionId;
			if (node.Function() != null && (functionName = node.Function().Name()) != null) {
				// The id table is built on first use and kept in LookupTables2.FunctionIds.
				// Dictionary.Add would throw if two of the names were equal.
				if (LookupTables2.FunctionIds == null) {
					Dictionary<string, int> dictionary = new Dictionary<string, int>(18);
					dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), 0);
					dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), 1);
					dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), 2);
					dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), 3);
					dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), 4);
					dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), 5);
					dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), 6);
					dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), 7);
					dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), 8);
					dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), 9);
					dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), 10);
					dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), 11);
					dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), 12);
					dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), 13);
					dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), 14);
					dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), 15);
					dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), 16);
					dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), 17);
					LookupTables2.FunctionIds = dictionary;
				}
				// Names missing from the table fall through to the generic grid path below.
				if (LookupTables2.FunctionIds.TryGetValue(functionName, out functionId)) {
					switch (functionId) {
					// Sums only double and int cells and clamps the last row to the last stored
					// key. For example, cells 1.5, 2 and a text value give 3.5. An empty sheet
					// gives 0.
					case 0: {
						double sum = 0d;
						if (!hasData)
							return sum;
						int last = lastRow > rows.LastKey() ? rows.LastKey() : lastRow;
						for (int row = firstRow; row <= last; row++) {
							ValueRow valueRow = rows.FindEntry(row);
							if (valueRow == null)
								continue;
							for (int column = firstColumn; column <= lastColumn; column++) {
								object value = valueRow.GetValue(column);
								if (value is double)
									sum += (double)value;
								else if (value is int)
									sum += (int)value;
							}
						}
						return sum;
					}
					// The result is 1-based, so firstColumn 0 yields 1.
					case 1:
						return (double)(firstColumn + 1);
					// For example, columns 2..4 give 3.
					case 2:
						return (double)(lastColumn - firstColumn + 1);
					// Skips null cells. When the function name equals one particular table name,
					// every non-null value counts; otherwise only double and int cells count.
					case 3:
					case 4: {
						double count = 0d;
						bool countAll = node.Function().Name() == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17);
						for (int row = firstRow; row <= lastRow; row++) {
							ValueRow valueRow = rows.FindEntry(row);
							if (valueRow == null)
								continue;
							for (int column = firstColumn; column <= lastColumn; column++) {
								object value = valueRow.GetValue(column);
								if (value == null)
									continue;
								if (countAll || value is double || value is int)
									count++;
							}
						}
						return count;
					}
					// Returns the area itself as a reference value instead of its contents.
					case 5: {
						RangeReference reference = default(RangeReference);
						reference.Area.FirstRow = firstRow;
						reference.Area.LastRow = lastRow;
						reference.Area.FirstColumn = firstColumn;
						reference.Area.LastColumn = lastColumn;
						reference.SheetIndex = sheetIndex;
						reference.BookIndex = bookIndex;
						return reference;
					}
					// This is the 1-based first row, the row counterpart of case 1.
					case 6:
						return (double)(firstRow + 1);
					// For example, rows 5..9 give 5.
					case 7:
						return (double)(lastRow - firstRow + 1);
					// These ids receive a numeric grid, with rows that are not stored filled with
					// zeros.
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
						return AllocateDoubleGrid(rows, firstRow, firstColumn, lastRow, lastColumn);
					default:
						break;
					}
				}
			}
			if (rows == null || !rows.HasEntries())
				return null;
			string cacheKey = null;
			// The cache key combines the name, a separator and the book index. A cache hit returns
			// the same array instance that an earlier caller received.
			if (cacheName != null) {
				cacheKey = string.Concat(cacheName, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), bookIndex);
				if (cache[cacheKey] != null)
					return cache[cacheKey];
			}
			// Clamps the request to the stored rows. For example, asking for rows 0..100 when rows
			// 5..20 are stored yields 16 grid rows.
			if (firstRow < rows.FirstKey())
				firstRow = rows.FirstKey();
			if (lastRow > rows.LastKey())
				lastRow = rows.LastKey();
			object[][] values = new object[lastRow - firstRow + 1][];
			// Starts at the first stored row inside the range and walks forward until a row index
			// passes lastRow. Each stored row lands at its offset from firstRow.
			int index = rows.IndexOfRange(firstRow, lastRow);
			if (index != -1) {
				while (index < rows.Rows.Count) {
					ValueRow valueRow = (ValueRow)rows.Rows[index];
					if (valueRow.RowIndex() > lastRow)
						break;
					values[valueRow.RowIndex() - firstRow] = valueRow.GetValues(firstColumn, lastColumn);
					index++;
				}
			}
			// Rows with no stored data become empty arrays of the area's width, so every grid slot
			// is non-null.
			for (int i = 0; i < values.Length; i++) {
				if (values[i] == null)
					values[i] = new object[lastColumn - firstColumn + 1];
			}
			if (cacheName != null)
				cache.Add(cacheKey, values);
			return values;
		}

		/// <summary>
		/// Returns a single cell value, or Ref when the sheet index is out of bounds, or null when
		/// the sheet has no row collection.
		/// </summary>
		internal static object ExtractBlock(SheetContext3 context, int bookIndex, int sheetIndex, int row, int column) { 
			PathValue book = context.Books().GetBook(bookIndex);
			if (sheetIndex < 0 || book.Segments() == null || sheetIndex >= book.Segments().Length)
				return ErrorValue.Ref;
			EntryCollection2 rows = book.GetNode(sheetIndex);
			if (rows != null)
				return rows.GetValue(row, column);
			else
				return null;
		}

		/// <summary>
		/// Builds a numeric grid of the area's size from stored rows. For example, a 3x2 area with
		/// only the middle row stored gives zero rows at offsets 0 and 2.
		/// </summary>
		internal static object AllocateDoubleGrid(EntryCollection2 rows, int firstRow, int firstColumn, int lastRow, int lastColumn) { 
			double[][] grid = new double[lastRow - firstRow + 1][];
			if (rows == null || !rows.HasEntries()) {
				for (int i = 0; i <= lastRow - firstRow; i++)
					grid[i] = new double[lastColumn - firstColumn + 1];
				return grid;
			}
			for (int row = firstRow; row <= lastRow; row++) {
				ValueRow valueRow = rows.FindEntry(row);
				if (valueRow != null)
					grid[row - firstRow] = valueRow.GetDoubles(firstColumn, lastColumn);
			}
			for (int i = 0; i <= lastRow - firstRow; i++) {
				if (grid[i] == null)
					grid[i] = new double[lastColumn - firstColumn + 1];
			}
			return grid;
		}

		/// <summary>
		/// Works like AllocateDoubleGrid but keeps raw cell values, so rows that are not stored
		/// hold nulls.
		/// </summary>
		internal static object[][] AllocateObjectGrid(EntryCollection2 rows, int firstRow, int firstColumn, int lastRow, int lastColumn) { 
			object[][] grid = new object[lastRow - firstRow + 1][];
			if (rows == null || !rows.HasEntries()) {
				for (int i = 0; i <= lastRow - firstRow; i++)
					grid[i] = new object[lastColumn - firstColumn + 1];
				return grid;
			}
			for (int row = firstRow; row <= lastRow; row++) {
				ValueRow valueRow = rows.FindEntry(row);
				if (valueRow != null)
					grid[row - firstRow] = valueRow.GetValues(firstColumn, lastColumn);
			}
			for (int i = 0; i <= lastRow - firstRow; i++) {
				if (grid[i] == null)
					grid[i] = new object[lastColumn - firstColumn + 1];
			}
			return grid;
		}
	}
