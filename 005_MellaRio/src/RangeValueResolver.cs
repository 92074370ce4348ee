/*
 * Copies external-workbook references from one workbook into another, and evaluates references
 * into external workbooks' cached cell data. ResolveCellIndex translates a source reference index
 * into a target one and records each translated book in bookMap. EvaluateRangeValue checks an
 * external name and reads its area. It sends multi-cell areas to EvaluateNamedRange and single
 * cells to ResolveDataRange. EvaluateNamedRange answers some parent functions straight from the
 * area, such as a sum, counts, positions, sizes, a reference or numeric arrays. Otherwise it
 * returns a jagged object array of cached rows, stored in the caller's cache. Failures come back
 * as ErrorValue results rather than exceptions.
 */
using System;
using System.Collections;
using System.Collections.Generic;

internal class RangeValueResolver
{
	#region sf1
	/// <summary>
	/// Translates the book first: a bookMap hit is used directly. Otherwise an absolute path is
	/// matched by FilePath and a relative one by a path string, and if neither is found the book is
	/// imported into targetBook. A referenceMap hit returns the stored index; otherwise a new
	/// reference is added with the translated book and the source's sheet span.
	/// </summary>
	internal static int ResolveCellIndex(int referenceIndex, Workbook2 sourceBook, Workbook2 targetBook, Hashtable referenceMap, Hashtable bookMap)
	{
		int stringKey = 8;
		int bookIndex = sourceBook.References().GetBookIndex(referenceIndex);
		int newBookIndex = -1;
		
		// Hashtable returns null for a missing key, so null means this source book has not been
		// translated yet.
		if (bookMap[bookIndex] != null)
		{
			newBookIndex = (int)bookMap[bookIndex];
		}
		else
		{
			FilePath book = sourceBook.ExternalBooks().GetBook(bookIndex);
			string path = null;
			
			if (!book.IsRelative())
			{
				newBookIndex = targetBook.ExternalBooks().IndexOf(book);
			}
			else
			{
				path = sourceBook.Document().FullName();
				
				// With no full name, a path is assembled from a prefix and a suffix, with the
				// suffix picked by whether the document has a path.
				if (path == null || path == "")
				{
					string prefix = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", stringKey);
					string suffix;
					
					if (sourceBook.Document().HasPath())
					{
						suffix = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", stringKey);
					}
					else
					{
						suffix = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", stringKey);
					}
					
					path = prefix + suffix;
				}
				
				newBookIndex = targetBook.ExternalBooks().IndexOf(path);
			}
			
			// -1 means the target has no matching external book, so one is imported, with
			// referenceMap passed along.
			if (newBookIndex == -1)
			{
				newBookIndex = targetBook.ExternalBooks().Import(targetBook, sourceBook, bookIndex, referenceMap);
			}
			
			// Reached only when the key was absent, so Add cannot hit a duplicate, and later calls
			// for this bookIndex take the cached branch.
			bookMap.Add(bookIndex, newBookIndex);
		}
		
		int result;
		
		if (referenceMap[referenceIndex] != null)
		{
			result = (int)referenceMap[referenceIndex];
		}
		else
		{
			AddressInfo reference = sourceBook.References().GetReference(referenceIndex);
			// The translated book index is narrowed to ushort for AddReference.
			result = targetBook.References().AddReference((ushort)newBookIndex, reference.FirstSheet, reference.LastSheet);
		}
		
		return result;
	}
	/// <summary>
	/// A non-default book mode, missing entries, or a nameIndex outside [0, Count) gives a
	/// reference error. Missing tokens or a token array of length 4 or less gives a name error. The
	/// sheetIndex argument is overwritten by the area's first sheet.
	/// </summary>
	internal static object EvaluateRangeValue(RecordNode node, Workbook2 workbook, int bookIndex, int sheetIndex, int nameIndex, bool relative, Hashtable cache)
	{
		FilePath book = workbook.ExternalBooks().GetBook(bookIndex);
		ValueKind6 mode = book.Mode();
		
		if (mode != ValueKind6.Default)
		{
			return ErrorValue.Reference;
		}
		
		if (book.Entries() == null)
		{
			return ErrorValue.Reference;
		}
		
		if (nameIndex < 0)
		{
			return ErrorValue.Reference;
		}
		
		if (nameIndex >= book.Entries().Count)
		{
			return ErrorValue.Reference;
		}
		
		ExternalName name = (ExternalName)book.Entries()[nameIndex];
		
		int firstRow = 0;
		int lastRow = 0;
		int firstColumn = 0;
		int lastColumn = 0;
		int firstSheet = 0;
		int lastSheet = 0;
		
		if (name.Tokens() == null)
		{
			return ErrorValue.Name;
		}
		
		if (name.Tokens().Length <= 4)
		{
			return ErrorValue.Name;
		}
		
		// TryGetArea fills all six bounds through ref parameters; false means the name yields no
		// area.
		if (!name.TryGetArea(relative, ref firstSheet, ref lastSheet, ref firstRow,
			ref lastRow, ref firstColumn, ref lastColumn))
		{
			return ErrorValue.Reference;
		}
		
		sheetIndex = firstSheet;
		
		if (book.Segments() == null || sheetIndex < 0 || sheetIndex > book.Segments().Length)
		{
			return ErrorValue.Reference;
		}
		
		// Example: rows 2..2 with columns 3..5 differ in columns, so the multi-cell path runs with
		// the upper-cased name; only a 1x1 area reads a single cell.
		if (firstRow != lastRow || firstColumn != lastColumn)
		{
			return EvaluateNamedRange(node,
				bookIndex, workbook, sheetIndex, firstRow, firstColumn, lastRow,
				lastColumn, cache, name.GetName().ToUpper());
		}
		
		return ResolveDataRange(workbook, bookIndex, sheetIndex, firstRow, firstColumn);
	}
	internal static object EvaluateNamedRange(RecordNode node, int bookIndex,
		Workbook2 workbook, int sheetIndex, int firstRow, int firstColumn,
		int lastRow, int lastColumn, Hashtable cache, string name)
	{
		int stringKey = 2;
		FilePath book = workbook.ExternalBooks().GetBook(bookIndex);
		
		if (sheetIndex < 0)
		{
			return ErrorValue.Reference;
		}
		
		if (book.Segments() == null || sheetIndex > book.Segments().Length)
		{
			return ErrorValue.Reference;
		}
		
		// rows holds the sheet's cached cells keyed by row; hasItems guards the sum case.
		OrderedEntryList rows = book.GetNode(sheetIndex);
		bool hasItems = rows != null && rows.HasItems();
		string functionName;
		int functionIndex;
		
		if (node.Parent != null && (functionName = node.Parent.Name) != null)
		{
			// Built once and kept in the shared LookupTables.FunctionIndexes for later calls; the
			// dictionary uses its default case-sensitive comparer on the parent name.
			if (LookupTables.FunctionIndexes == null)
			{
				Dictionary<string, int> indexes =
					new Dictionary<string, int>(18);
				indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("229FB9AF9F", stringKey), 0);
				indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("5C109F8E11B4DFA2B8", stringKey), 1);
				indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("2BBA919C98BC8995BD", stringKey), 2);
				indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("B95B8EA5999A", stringKey), 3);
				indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("438B9688919792", stringKey), 4);
				indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("31959798939A949FB3B080B488B980", stringKey), 5);
				indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("51859D9D9DA9999E9E988BBB879BB30497B1AA", stringKey), 6);
				indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("7E019F85839C808B80", stringKey), 7);
				indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("22B29EA39DA39DAC", stringKey), 8);
				indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("2D83B281AC80839686", stringKey), 9);
				indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("7108929F9F929D9B3BB1029293B9C21BB7328EC8338FCD43048B9F9E", stringKey), 10);
				indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("630E9C879C97A7", stringKey), 11);
				indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("666D8DAFA000CA97211C8E60458150B611854EAA02", stringKey), 12);
				indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("A2E0B75AA89F53", stringKey), 13);
				indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("4A9FC00A8A098F858E", stringKey), 14);
				indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("7311171A05158B1E828C9F8890942C51A2AF299FBC8232", stringKey), 15);
				indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("4B112134282F40B3C6153C4D2D87835FDC1FA5A29E2381F029A4B3", stringKey), 16);
				indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("23", stringKey), 17);
				LookupTables.FunctionIndexes = indexes;
			}
			
			if (LookupTables.FunctionIndexes.TryGetValue(functionName, out functionIndex))
			{
				switch (functionIndex)
				{
					// Adds double and int cells, skipping missing rows and null cells; other types
					// are ignored. Example: 1.5, 2 (int) and a string give 3.5. lastRow is clamped
					// to the last stored row first.
					case 0:
					{
						double sum = 0d;
						
						if (!hasItems)
						{
							return sum;
						}
						
						if (lastRow > rows.LastKey())
						{
							lastRow = rows.LastKey();
						}
						
						for (int row = firstRow; row <= lastRow; row++)
						{
							CellRange4 range = rows.FindByKey(row);
							
							if (range == null)
							{
								continue;
							}
							
							for (int column = firstColumn; column <= lastColumn; column++)
							{
								object value = range.GetValue(column);
								
								if (value == null)
								{
									continue;
								}
								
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
					
					// 1-based number of the area's first column: firstColumn 0 gives 1.
					case 1:
						return (double)(firstColumn + 1);
					
					// Area width: columns 2..4 give 3.
					case 2:
						return (double)(lastColumn - firstColumn + 1);
					
					// Counts non-null cells. When the parent name equals the decoded value, any
					// non-null value counts; otherwise only doubles and ints do. Example: 1.0,
					// "a", 2 give 2, or 3 when all count.
					case 3:
					case 4:
					{
						double count = 0d;
						bool countAll = node.Parent.Name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("2ABD209DD8B80B2D", stringKey);
						
						for (int row = firstRow; row <= lastRow; row++)
						{
							CellRange4 range = rows.FindByKey(row);
							
							if (range == null)
							{
								continue;
							}
							
							for (int column = firstColumn; column <= lastColumn; column++)
							{
								object value = range.GetValue(column);
								
								if (value == null)
								{
									continue;
								}
								
								if (countAll)
								{
									count++;
								}
								else if (value is double)
								{
									count++;
								}
								else if (value is int)
								{
									count++;
								}
							}
						}
						
						return count;
					}
					
					// Returns the area itself, with its sheet and book, instead of its values.
					case 5:
					{
						RangeReference reference = default(RangeReference);
						reference.Area.FirstRow = firstRow;
						reference.Area.LastRow = lastRow;
						reference.Area.FirstColumn = firstColumn;
						reference.Area.LastColumn = lastColumn;
						reference.SheetIndex = sheetIndex;
						reference.BookIndex = bookIndex;
						return reference;
					}
					
					// 1-based number of the first row: firstRow 4 gives 5.
					case 6:
						return (double)(firstRow + 1);
					
					// Area height: rows 5..9 give 5.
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
						// These entries get the area as a zero-filled numeric array.
						return BuildNumericArray(rows, firstRow, firstColumn, lastRow, lastColumn);
				}
			}
		}
		
		// Reached when there is no parent name or it is not in the table.
		if (rows == null || !rows.HasItems())
		{
			return null;
		}
		
		// The key joins the name, a decoded string and bookIndex, so one name in two books caches
		// separately; a hit returns the same array instance to every caller.
		string cacheKey = null;
		
		if (name != null)
		{
			cacheKey = name + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", stringKey) + bookIndex;
			
			if (cache[cacheKey] != null)
			{
				return cache[cacheKey];
			}
		}
		
		// Clamped to stored rows: a requested 0..100 with rows stored 3..7 becomes 3..7, so the
		// result has 5 rows, not 101.
		if (firstRow < rows.FirstKey())
		{
			firstRow = rows.FirstKey();
		}
		
		if (lastRow > rows.LastKey())
		{
			lastRow = rows.LastKey();
		}
		
		object[][] values = new object[lastRow - firstRow + 1][];
		// A result of -1 skips the walk. The walk stops at the first item past lastRow, so it
		// depends on items being ordered by row.
		int index = rows.FindIndexInRange(firstRow, lastRow);
		
		if (index != -1)
		{
			while (index < rows.items.Count)
			{
				CellRange4 range = (CellRange4)rows.items[index];
				
				if (range.Row() > lastRow)
				{
					break;
				}
				
				values[range.Row() - firstRow] = range.GetValues(firstColumn, lastColumn);
				index++;
			}
		}
		
		// Rows with no stored data become all-null rows, so every row has width lastColumn -
		// firstColumn + 1.
		for (int i = 0; i < values.Length; i++)
		{
			if (values[i] == null)
			{
				values[i] = new object[lastColumn - firstColumn + 1];
			}
		}
		
		if (name != null)
		{
			cache.Add(cacheKey, values);
		}
		
		return values;
	}
	#endregion
	#region sf1r
	/// <summary>
	/// Reads one cached cell. A negative sheet or no segments gives a reference error, while a
	/// sheet with no data gives null.
	/// </summary>
	internal static object ResolveDataRange(Workbook2 workbook, int bookIndex,
		int sheetIndex, int row, int column)
	{
		FilePath book = workbook.ExternalBooks().GetBook(bookIndex);
		
		if (sheetIndex < 0)
		{
			return ErrorValue.Reference;
		}
		
		if (book.Segments() == null || sheetIndex > book.Segments().Length)
		{
			return ErrorValue.Reference;
		}
		
		OrderedEntryList rows = book.GetNode(sheetIndex);
		
		if (rows == null)
		{
			return null;
		}
		
		return rows.GetValue(row, column);
	}
	#endregion
	#region sf2
	/// <summary>
	/// Unlike the object path above, bounds are not clamped, so the array spans the whole requested
	/// area. Missing rows are zero-filled. Example: rows 1..3, columns 0..1 with only row 2 stored
	/// give [[0,0],[a,b],[0,0]].
	/// </summary>
	internal static object BuildNumericArray(OrderedEntryList rows, int firstRow, int firstColumn, int lastRow, int lastColumn)
	{
		double[][] values = new double[lastRow - firstRow + 1][];
		
		if (rows != null && rows.HasItems())
		{
			for (int row = firstRow; row <= lastRow; row++)
			{
				CellRange4 range = rows.FindByKey(row);
				
				if (range != null)
				{
					values[row - firstRow] = range.GetNumbers(firstColumn, lastColumn);
				}
			}
			
			for (int i = 0; i <= lastRow - firstRow; i++)
			{
				if (values[i] == null)
				{
					values[i] = new double[lastColumn - firstColumn + 1];
				}
			}
			
			return values;
		}
		
		for (int i = 0; i <= lastRow - firstRow; i++)
		{
			values[i] = new double[lastColumn - firstColumn + 1];
		}
		
		return values;
	}
	/// <summary>
	/// Same shape and filling as BuildNumericArray, but it keeps the raw cell objects, so missing
	/// cells stay null rather than zero.
	/// </summary>
	internal static object[][] BuildValueArray(OrderedEntryList rows, int firstRow, int firstColumn, int lastRow, int lastColumn)
	{
		object[][] values = new object[lastRow - firstRow + 1][];
		
		if (rows != null && rows.HasItems())
		{
			for (int row = firstRow; row <= lastRow; row++)
			{
				CellRange4 range = rows.FindByKey(row);
				
				if (range != null)
				{
					values[row - firstRow] = range.GetValues(firstColumn, lastColumn);
				}
			}
			
			for (int i = 0; i <= lastRow - firstRow; i++)
			{
				if (values[i] == null)
				{
					values[i] = new object[lastColumn - firstColumn + 1];
				}
			}
			
			return values;
		}
		
		for (int i = 0; i <= lastRow - firstRow; i++)
		{
			values[i] = new object[lastColumn - firstColumn + 1];
		}
		
		return values;
	}
	#endregion
}
