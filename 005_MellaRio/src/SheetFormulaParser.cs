/*
 * Turns a reference, defined-name, union or brace-array text into either a byte token buffer or a
 * list of constants, and then reads cell values, counts and validity back out of that buffer
 * against a sheet context. Construction with text runs ParseText, which fills m_const for brace
 * arrays or m_data through BuildTokens, BuildExternalTokens or BuildUnion, and sets m_type. Each
 * token reader walks m_data from offset 4 to four bytes before its end and steps over every token
 * by a fixed length, so those lengths must match what the builders write. CollectValues and
 * ExpandValues turn resolved ranges into CellRecord2 items through CreateValue and fall back to
 * m_const when a reference cannot be resolved. CopyFrom and CreateWriter move the state to other
 * instances.
 */
using System;
using System.Collections;
using System.Text.RegularExpressions;
using MellaRio.Core.Spreadsheet.Collections;

internal class SheetFormulaParser : BinaryStream
{
	/// <summary>
	/// The sheet collection every token is resolved against; it supplies the book index, the sheet
	/// count, the reference table, the name table and the formatter.
	/// </summary>
	private SheetContext3 m_context;
	/// <summary>
	/// Source of the current sheet index (SheetIndex) and of the name scope that BuildTokens
	/// searches first for unqualified names.
	/// </summary>
	private WorkbookContext m_reference;
	/// <summary>
	/// Token buffer: a four-byte length at offset 0, the token bytes from offset 4, and four
	/// trailing bytes. For example, the 23-byte area buffer stores 15 there, which is 23 minus 8.
	/// It is null when the content is held only as constants.
	/// </summary>
	private byte[] m_data;
	/// <summary>
	/// Constant values from a brace array, or values cached for a reference; several readers fall
	/// back to this list when the tokens cannot be resolved.
	/// </summary>
	private ArrayList m_const;
	/// <summary>
	/// Classification set while parsing (Reference, Area, Name, Union, Array or TextArray); it
	/// decides how display, counting and value reading treat the buffers.
	/// </summary>
	private CellType m_type;

	/// <summary>
	/// The sheet index reported by the workbook context, used as the default sheet for unqualified
	/// references.
	/// </summary>
	private int SheetIndex
	{
		get
		{
			return m_reference.GetSheetIndex();
		}
	}

	internal WorkbookContext Reference()
	{
		return m_reference;
	}

	internal void SetReference(WorkbookContext reference)
	{
		m_reference = reference;
	}

	/// <summary>
	/// Parses the text at once. ParseText stores its result in m_const as well, so m_const ends as
	/// the returned list, or null when the text is empty or became tokens.
	/// </summary>
	internal SheetFormulaParser(SheetContext3 context, WorkbookContext reference, string text)
	{
		m_context = context;
		m_reference = reference;
		m_const = ParseText(text);
	}

	/// <summary>
	/// Leaves tokens and constants null; callers fill them through SetTokenBytes and SetItems.
	/// </summary>
	internal SheetFormulaParser(SheetContext3 context, WorkbookContext reference)
	{
		m_context = context;
		m_reference = reference;
	}

	/// <summary>
	/// True only when the address belongs to this book and both its first and last sheet indices
	/// fall within 0 to Count minus 1.
	/// </summary>
	private bool IsLocalAddress(CellAddress address)
	{
		if (address.BookIndex != m_context.GetBookIndex())
			return false;
		if (address.FirstSheet < 0 || address.FirstSheet >= m_context.Count)
			return false;
		if (address.LastSheet < 0 || address.LastSheet >= m_context.Count)
			return false;
		return true;
	}

	/// <summary>
	/// Returns false for a null buffer. Otherwise it walks the tokens and rejects three cases: a
	/// name token whose reference lies in another book or whose name has no range, a cell or area
	/// token whose address is not local, and any token of the 60/61 families. Tokens are stepped
	/// over by 3, 7, 9 or 15 bytes; any other byte advances the scan by one.
	/// </summary>
	public bool IsValid()
	{
		if (m_data == null)
			return false;
		int pos = 4;
		while (pos < m_data.Length - 4)
		{
			byte token = m_data[pos];
			switch (token)
			{
				case 41:
				case 73:
				case 105:
					pos += 3;
					break;
				case 57:
				case 89:
				case 121:
				{
					CellAddress address = m_context.GetReferences().GetReference(BitConverter.ToInt16(m_data, pos + 1));
					if (address.BookIndex != m_context.GetBookIndex())
						return false;
					// Name indexes are stored one-based in the token, hence the minus 1. A null
					// result from GetFormula is accepted; only a found name without a range fails.
					Formula3 name = m_context.GetNames().GetFormula(BitConverter.ToInt16(m_data, pos + 3) - 1);
					if (name != null && name.GetRange() == null)
						return false;
					pos += 7;
					break;
				}
				case 58:
				case 90:
				case 122:
				{
					CellAddress address = m_context.GetReferences().GetReference(BitConverter.ToUInt16(m_data, pos + 1));
					if (!IsLocalAddress(address))
						return false;
					pos += 9;
					break;
				}
				case 59:
				case 91:
				case 123:
				{
					CellAddress address = m_context.GetReferences().GetReference(BitConverter.ToUInt16(m_data, pos + 1));
					if (!IsLocalAddress(address))
						return false;
					pos += 15;
					break;
				}
				case 60:
				case 61:
				case 92:
				case 93:
				case 124:
				case 125:
					return false;
				default:
					pos++;
					break;
			}
		}
		return true;
	}

	/// <summary>
	/// Answers whether the tokens point at anything visible. It returns true as soon as a token
	/// refers to another book, a name has no range, or a referenced cell has both a non-zero row
	/// height and a non-zero column width. It returns false when the scan ends without such a hit,
	/// and a null buffer counts as visible.
	/// </summary>
	public bool ValidateRangeTokens()
	{
		if (m_data == null)
			return true;
		int pos = 4;
		while (pos < m_data.Length - 4)
		{
			byte token = m_data[pos];
			switch (token)
			{
				case 41:
				case 73:
				case 105:
					pos += 3;
					break;
				case 57:
				case 89:
				case 121:
				{
					int refIndex = BitConverter.ToInt16(m_data, pos + 1);
					int bookIndex = m_context.GetReferences().GetBookIndex(refIndex);
					if (bookIndex != m_context.GetBookIndex())
						return true;
					Formula3 name = m_context.GetNames().GetFormula(BitConverter.ToInt16(m_data, pos + 3) - 1);
					if (name != null)
					{
						CellRange3 range = name.GetRange();
						if (range == null)
							return true;
						CellGrid cells = range.Sheet.GetCells();
						CellRange4 bounds = range.Bounds;
						int firstRow = bounds.FirstRow;
						int firstColumn = bounds.FirstColumn;
						int lastRow = bounds.LastRow;
						int lastColumn = bounds.LastColumn;
						// Bounds may be stored in either order, so they are swapped to run from
						// low to high before the loops.
						if (firstRow > lastRow)
						{
							int temp = firstRow;
							firstRow = lastRow;
							lastRow = temp;
						}
						if (firstColumn > lastColumn)
						{
							int temp = firstColumn;
							firstColumn = lastColumn;
							lastColumn = temp;
						}
						// A range spanning several rows is checked down its first column only: the
						// column width once, then each row height. A single-row range checks its
						// row height first, then each column width across it.
						if (firstRow != lastRow)
						{
							if (cells.GetColumnWidth(firstColumn) != 0d)
							{
								for (int row = firstRow; row <= lastRow; row++)
								{
									if (cells.GetRowHeight(row) != 0d)
										return true;
								}
							}
						}
						else if (cells.GetRowHeight(firstRow) != 0d)
						{
							for (int column = firstColumn; column <= lastColumn; column++)
							{
								if (cells.GetColumnWidth(column) != 0d)
									return true;
							}
						}
					}
					pos += 7;
					break;
				}
				case 58:
				case 90:
				case 122:
				{
					int refIndex = BitConverter.ToUInt16(m_data, pos + 1);
					int bookIndex = m_context.GetReferences().GetBookIndex(refIndex);
					if (bookIndex != m_context.GetBookIndex())
						return true;
					int sheetIndex = m_context.GetReferences().GetSheetIndex(refIndex);
					// A sheet index outside the context gives no result, and the scan moves on to
					// the next token.
					if (sheetIndex >= 0 && sheetIndex < m_context.Count)
					{
						// Cell token layout: reference index at +1, row as a 32-bit value at +3,
						// column read by ReadUInt14 at +7; 9 bytes in all.
						int row = BitConverter.ToInt32(m_data, pos + 3);
						int column = ExternalReferenceFormatter.ReadUInt14(m_data, pos + 7);
						CellGrid cells = m_context.GetSheet(sheetIndex).GetCells();
						if (cells.GetRowHeight(row) != 0d && cells.GetColumnWidth(column) != 0d)
							return true;
					}
					pos += 9;
					break;
				}
				case 59:
				case 91:
				case 123:
				{
					int refIndex = BitConverter.ToUInt16(m_data, pos + 1);
					int bookIndex = m_context.GetReferences().GetBookIndex(refIndex);
					if (bookIndex != m_context.GetBookIndex())
						return true;
					int sheetIndex = m_context.GetReferences().GetSheetIndex(refIndex);
					if (sheetIndex >= 0 && sheetIndex < m_context.Count)
					{
						// Area token layout: reference index at +1, first and last rows at +3 and
						// +7, first and last columns at +11 and +13; 15 bytes in all.
						int firstRow = BitConverter.ToInt32(m_data, pos + 3);
						int lastRow = BitConverter.ToInt32(m_data, pos + 7);
						int firstColumn = ExternalReferenceFormatter.ReadUInt14(m_data, pos + 11);
						int lastColumn = ExternalReferenceFormatter.ReadUInt14(m_data, pos + 13);
						if (firstRow > lastRow)
						{
							int temp = firstRow;
							firstRow = lastRow;
							lastRow = temp;
						}
						if (firstColumn > lastColumn)
						{
							int temp = firstColumn;
							firstColumn = lastColumn;
							lastColumn = temp;
						}
						CellGrid cells = m_context.GetSheet(sheetIndex).GetCells();
						if (firstRow != lastRow)
						{
							if (cells.GetColumnWidth(firstColumn) != 0d)
							{
								for (int row = firstRow; row <= lastRow; row++)
								{
									if (cells.GetRowHeight(row) != 0d)
										return true;
								}
							}
						}
						else if (cells.GetRowHeight(firstRow) != 0d)
						{
							for (int column = firstColumn; column <= lastColumn; column++)
							{
								if (cells.GetColumnWidth(column) != 0d)
									return true;
							}
						}
					}
					pos += 15;
					break;
				}
				default:
					pos++;
					break;
			}
		}
		return false;
	}

	public ArrayList GetItems()
	{
		return m_const;
	}

	public void SetItems(ArrayList items)
	{
		m_const = items;
	}

	public byte[] TokenBytes()
	{
		return m_data;
	}

	public void SetTokenBytes(byte[] data)
	{
		m_data = data;
	}

	/// <summary>
	/// Looks only at the first token at offset 4 and returns true when it is one of the twelve
	/// listed codes; later tokens are not examined.
	/// </summary>
	public bool HasReferenceError()
	{
		if (m_data == null)
			return false;
		switch (m_data[4])
		{
			case 42:
			case 43:
			case 60:
			case 61:
			case 74:
			case 75:
			case 92:
			case 93:
			case 106:
			case 107:
			case 124:
			case 125:
				return true;
		}
		return false;
	}

	/// <summary>
	/// Arrays are formatted from the constants and reference-like kinds from the tokens; any other
	/// kind yields an empty string.
	/// </summary>
	public string ToDisplayString()
	{
		switch (m_type)
		{
			case CellType.Array:
			case CellType.TextArray:
				return SheetValueConverter.FormatAsBraces(m_const);
			case CellType.Reference:
			case CellType.Area:
			case CellType.Name:
				return m_context.GetFormatter().FormatTokens(-1, -1, m_data, 0, 0, false);
			case CellType.Union:
			{
				string text = m_context.GetFormatter().FormatTokens(-1, -1, m_data, 0, 0, false);
				// The formatted union text loses its first character; Substring(1, Length - 1)
				// takes everything after it.
				return text.Substring(1, text.Length - 1);
			}
		}
		return "";
	}

	/// <summary>
	/// Finds the largest width (byColumns) or height among area tokens that span more than one row
	/// and more than one column; if there are none, the result stays 1. Example: rows 0 to 4 and
	/// columns 0 to 2 give 3 by columns and 5 by rows. m_data must be non-null.
	/// </summary>
	private int GetMaxSpan(bool byColumns)
	{
		int pos = 4;
		int max = 1;
		while (pos < m_data.Length - 4)
		{
			byte token = m_data[pos];
			switch (token)
			{
				case 41:
				case 73:
				case 105:
					pos += 3;
					break;
				case 57:
				case 89:
				case 121:
					pos += 7;
					break;
				case 58:
				case 90:
				case 122:
				case 60:
				case 92:
				case 124:
					pos += 9;
					break;
				case 61:
				case 93:
				case 125:
					pos += 15;
					break;
				case 59:
				case 91:
				case 123:
				{
					int firstRow = BitConverter.ToInt32(m_data, pos + 3);
					int lastRow = BitConverter.ToInt32(m_data, pos + 7);
					int firstColumn = ExternalReferenceFormatter.ReadUInt14(m_data, pos + 11);
					int lastColumn = ExternalReferenceFormatter.ReadUInt14(m_data, pos + 13);
					if (firstRow > lastRow)
					{
						int temp = firstRow;
						firstRow = lastRow;
						lastRow = temp;
					}
					if (firstColumn > lastColumn)
					{
						int temp = firstColumn;
						firstColumn = lastColumn;
						lastColumn = temp;
					}
					if (firstRow != lastRow && firstColumn != lastColumn)
					{
						int span;
						if (byColumns)
							span = lastColumn - firstColumn + 1;
						else
							span = lastRow - firstRow + 1;
						if (span > max)
							max = span;
					}
					pos += 15;
					break;
				}
				default:
					pos++;
					break;
			}
		}
		return max;
	}

	/// <summary>
	/// Splits a multi-row, multi-column area into count parallel series. By columns, series i
	/// collects column firstColumn + i down every row; by rows, series i collects row firstRow + i
	/// across every column. count comes in from GetMaxSpan and goes out as the number of series
	/// kept.
	/// </summary>
	internal ArrayList ExpandValues(bool byColumns, ref int count)
	{
		ArrayList series = new ArrayList();
		bool hasData = false;
		// used marks the series that received at least one non-blank cell; hasData says whether
		// any did.
		bool[] used = new bool[count];
		for (int i = 0; i < count; i++)
			series.Add(new ArrayList());
		int pos = 4;
		while (pos < m_data.Length - 4)
		{
			byte token = m_data[pos];
			switch (token)
			{
				case 41:
				case 73:
				case 105:
					pos += 3;
					break;
				case 57:
				case 89:
				case 121:
					pos += 7;
					break;
				case 58:
				case 90:
				case 122:
				case 60:
				case 92:
				case 124:
					pos += 9;
					break;
				case 61:
				case 93:
				case 125:
					pos += 15;
					break;
				case 59:
				case 91:
				case 123:
				{
					int refIndex = BitConverter.ToUInt16(m_data, pos + 1);
					int bookIndex = m_context.GetReferences().GetBookIndex(refIndex);
					int sheetIndex = m_context.GetReferences().GetSheetIndex(refIndex);
					int firstRow = BitConverter.ToInt32(m_data, pos + 3);
					int lastRow = BitConverter.ToInt32(m_data, pos + 7);
					int firstColumn = ExternalReferenceFormatter.ReadUInt14(m_data, pos + 11);
					int lastColumn = ExternalReferenceFormatter.ReadUInt14(m_data, pos + 13);
					if (firstRow > lastRow)
					{
						int temp = firstRow;
						firstRow = lastRow;
						lastRow = temp;
					}
					if (firstColumn > lastColumn)
					{
						int temp = firstColumn;
						firstColumn = lastColumn;
						lastColumn = temp;
					}
					// A reference into another book stops the scan: count becomes 1, and the
					// result is either the external book's values or the cached constants wrapped
					// as records.
					if (bookIndex != m_context.GetBookIndex())
					{
						count = 1;
						if (m_const == null || m_const.Count == 0)
						{
							ArrayList external = new ArrayList();
							AddExternalValues(external, false, firstRow, firstColumn, lastRow, lastColumn, bookIndex, sheetIndex);
							return external;
						}
						ArrayList cached = new ArrayList();
						foreach (object value in m_const)
							cached.Add(new CellRecord2(value, 0, null));
						return cached;
					}
					// A sheet outside this context also stops the scan with count 1; it returns
					// null when nothing is cached.
					if (sheetIndex < 0 || sheetIndex >= m_context.Count)
					{
						count = 1;
						if (m_const == null || m_const.Count == 0)
							return null;
						ArrayList cached = new ArrayList();
						foreach (object value in m_const)
							cached.Add(new CellRecord2(value, 0, null));
						return cached;
					}
					// Areas with a single row or a single column add nothing here.
					if (firstColumn != lastColumn && firstRow != lastRow)
					{
						CellGrid cells = m_context.GetSheet(sheetIndex).GetCells();
						// The last row is capped at the value GetRow(0) reports for the grid, so
						// reading stops there even when the area extends further.
						if (lastRow > cells.GetRow(0))
							lastRow = cells.GetRow(0);
						if (byColumns)
						{
							for (int row = firstRow; row <= lastRow; row++)
							{
								for (int i = 0; i < count; i++)
								{
									CellRecord2 cell = CreateValue((ArrayList)series[i], cells, row, firstColumn + i, false);
									if (!cell.IsBlank)
									{
										used[i] = true;
										hasData = true;
									}
								}
							}
						}
						else
						{
							for (int column = firstColumn; column <= lastColumn; column++)
							{
								for (int i = 0; i < count; i++)
								{
									CellRecord2 cell = CreateValue((ArrayList)series[i], cells, firstRow + i, column, false);
									if (!cell.IsBlank)
									{
										used[i] = true;
										hasData = true;
									}
								}
							}
						}
					}
					pos += 15;
					break;
				}
				default:
					pos++;
					break;
			}
		}
		// With no non-blank cell anywhere, only the first series is returned and count becomes 1.
		if (!hasData)
		{
			count = 1;
			return (ArrayList)series[0];
		}
		// Drops the series that stayed unused while keeping index aligned with the shrinking list.
		// For used = true, false, true: index goes from 0 to 1, the series at 1 is removed and
		// index stays at 1, then the third series is kept. That leaves two series and count 2.
		int index = 0;
		for (int i = 0; i < used.Length; i++)
		{
			if (!used[i])
			{
				series.RemoveAt(index--);
				count--;
			}
			index++;
		}
		// A single surviving series is returned unwrapped as a flat list, matching the no-data
		// case.
		if (series.Count != 1)
			return series;
		count = 1;
		return (ArrayList)series[0];
	}

	/// <summary>
	/// Uses the cached constants when useCache is set and some exist. Otherwise, a token buffer
	/// whose widest area gives more than one series goes to ExpandValues, and everything else is
	/// read as one flat list through CollectValues with count 1. The missing flag from
	/// CollectValues is not passed back.
	/// </summary>
	public ArrayList GetValues(bool byColumns, bool useCache, ref int count)
	{
		if (useCache && m_const != null && m_const.Count > 0)
			return SheetValueConverter.SplitIntoColumns(m_const, byColumns, useCache, ref count);
		bool hasMissing = false;
		if (m_data != null)
		{
			count = GetMaxSpan(byColumns);
			if (count > 1)
				return ExpandValues(byColumns, ref count);
		}
		count = 1;
		ArrayList values = CollectValues(false, useCache, ref hasMissing);
		return values;
	}

	/// <summary>
	/// Appends one record per cell of the external grid, or a single blank record when the sheet
	/// index is negative or the book has no segments. In numeric mode, blanks and non-double values
	/// become 0d; otherwise values become their ToString text and blanks become null.
	/// </summary>
	private void AddExternalValues(ArrayList values, bool numeric, int firstRow, int firstColumn, int lastRow, int lastColumn, int bookIndex, int sheetIndex)
	{
		PathValue book = m_context.GetExternalBooks().GetBook(bookIndex);
		if (sheetIndex < 0 || book.Segments() == null || sheetIndex > book.Segments().Length)
		{
			if (numeric)
				values.Add(new CellRecord2(0d, 0, null));
			else
				values.Add(new CellRecord2(null, 0, null));
			return;
		}
		EntryCollection2 entries = book.GetNode(sheetIndex);
		if (entries != null)
			entries.HasEntries();
		// AllocateObjectGrid supplies the rows and columns to walk; the loops follow its array
		// lengths, not the requested bounds.
		object[][] grid = RangeEvaluator.AllocateObjectGrid(entries, firstRow, firstColumn, lastRow, lastColumn);
		for (int row = 0; row < grid.Length; row++)
		{
			for (int column = 0; column < grid[row].Length; column++)
			{
				object value = grid[row][column];
				if (value == null)
				{
					if (numeric)
						values.Add(new CellRecord2(0d, 0, null));
					else
						values.Add(new CellRecord2(null, 0, null));
				}
				else if (!numeric)
					values.Add(new CellRecord2(value.ToString(), 0, null));
				else if (value is double)
					values.Add(new CellRecord2(value, 0, null));
				else
					values.Add(new CellRecord2(0d, 0, null));
			}
		}
	}

	/// <summary>
	/// Returns the text of the first value the tokens resolve to, read without the cache. It
	/// returns an empty string when any reference was missing or nothing was read.
	/// </summary>
	public string GetFirstValueText()
	{
		bool hasMissing = false;
		ArrayList values = CollectValues(false, false, ref hasMissing);
		if (hasMissing || values == null || values.Count == 0)
			return "";
		CellRecord2 first = (CellRecord2)values[0];
		return first.GetText();
	}

	/// <summary>
	/// Reads values as a flat list of CellRecord2 items. It uses the constants when cached or when
	/// the kind is an array; otherwise it walks the tokens and appends records in token order. It
	/// returns null when there are neither usable constants nor tokens. If any reference turns out
	/// missing, the collected records are discarded and the constants are parsed instead, giving an
	/// empty list when there are none.
	/// </summary>
	public ArrayList CollectValues(bool numeric, bool useCache, ref bool hasMissing)
	{
		hasMissing = false;
		ArrayList values = new ArrayList();
		if (useCache && m_const != null && m_const.Count != 0)
		{
			SheetValueConverter.ParseValuesInto(m_const, values, numeric);
			return values;
		}
		if ((m_type == CellType.Array || m_type == CellType.TextArray) && m_const != null)
		{
			SheetValueConverter.ParseValuesInto(m_const, values, numeric);
			return values;
		}
		if (m_data == null)
			return null;
		int pos = 4;
		while (pos < m_data.Length - 4)
		{
			byte token = m_data[pos];
			switch (token)
			{
				case 41:
				case 73:
				case 105:
					pos += 3;
					break;
				case 60:
				case 92:
				case 124:
					pos += 9;
					break;
				case 61:
				case 93:
				case 125:
					pos += 15;
					break;
				case 57:
				case 89:
				case 121:
				{
					// ResolveSheetIndex maps the reference index to a sheet. The result matters
					// only for the missing-sheet check further down, and it is replaced when the
					// name evaluates to a range reference.
					int sheetIndex = m_context.GetReferences().ResolveSheetIndex(m_context, BitConverter.ToInt16(m_data, pos + 1));
					Formula3 name = m_context.GetNames().GetFormula(BitConverter.ToInt16(m_data, pos + 3) - 1);
					if (name == null)
					{
						pos += 7;
						break;
					}
					// A name without a stored range is evaluated. An array result is flattened row
					// by row into records. A range reference on a known sheet becomes a range
					// whose width and height are last minus first plus 1.
					CellRange3 range = name.GetRange();
					if (range == null)
					{
						CalcEngine2 renderer = new CalcEngine2(m_context.GetWorkbook());
						FormulaNode node = m_context.GetFormulaParser().Parse(name, null);
						object result = renderer.Materialize(node, null);
						Array rows = result as Array;
						if (rows != null)
						{
							for (int i = 0; i < rows.Length; i++)
							{
								Array row = (Array)rows.GetValue(i);
								// Null rows of the evaluated array are skipped and add no records.
								if (row == null)
									continue;
								for (int j = 0; j < row.Length; j++)
									values.Add(new CellRecord2(row.GetValue(j), 0, null));
							}
							pos += 7;
							break;
						}
						RangeReference reference = result as RangeReference;
						if (reference != null)
						{
							sheetIndex = reference.SheetIndex;
							if (sheetIndex >= 0 && sheetIndex < m_context.Count)
							{
								CellRange4 area = reference.Bounds;
								range = new CellRange3(area.FirstRow, area.FirstColumn, area.LastRow - area.FirstRow + 1, area.LastColumn - area.FirstColumn + 1, m_context.GetSheet(reference.SheetIndex).GetCells());
							}
						}
					}
					if (range != null)
					{
						CellGrid cells = range.Sheet.GetCells();
						CellRange4 bounds = range.Bounds;
						int firstRow = bounds.FirstRow;
						int firstColumn = bounds.FirstColumn;
						int lastRow = bounds.LastRow;
						int lastColumn = bounds.LastColumn;
						if (firstRow > lastRow)
						{
							int temp = firstRow;
							firstRow = lastRow;
							lastRow = temp;
						}
						if (firstColumn > lastColumn)
						{
							int temp = firstColumn;
							firstColumn = lastColumn;
							lastColumn = temp;
						}
						// A multi-row range is read down its first column only; a single-row range
						// is read across all its columns.
						if (firstRow != lastRow)
						{
							for (int row = firstRow; row <= lastRow; row++)
								CreateValue(values, cells, row, firstColumn, numeric);
						}
						else
						{
							for (int column = firstColumn; column <= lastColumn; column++)
								CreateValue(values, cells, firstRow, column, numeric);
						}
					}
					else if (m_const != null)
					{
						// When the name yields no range, any constants replace all results
						// gathered so far and are returned at once, ending the scan.
						foreach (object value in m_const)
							values.Add(new CellRecord2(value, 0, null));
						return values;
					}
					else if (sheetIndex > m_context.Count)
					{
						// Only a sheet index beyond Count marks the reference missing here; the
						// placeholder 0d record is discarded at the end anyway.
						hasMissing = true;
						values.Add(new CellRecord2(0d, 0, null));
					}
					pos += 7;
					break;
				}
				case 58:
				case 90:
				case 122:
				{
					int refIndex = BitConverter.ToUInt16(m_data, pos + 1);
					int bookIndex = m_context.GetReferences().GetBookIndex(refIndex);
					int sheetIndex = m_context.GetReferences().GetSheetIndex(refIndex);
					int row = BitConverter.ToInt32(m_data, pos + 3);
					int column = ExternalReferenceFormatter.ReadUInt14(m_data, pos + 7);
					// A cell in another book is read from the external cache, and a cell on a
					// known sheet is read through CreateValue; anything else marks the result
					// missing.
					if (bookIndex != m_context.GetBookIndex())
					{
						AddExternalValues(values, numeric, row, column, row, column, bookIndex, sheetIndex);
					}
					else if (sheetIndex >= 0 && sheetIndex < m_context.Count)
					{
						CellGrid cells = m_context.GetSheet(sheetIndex).GetCells();
						CreateValue(values, cells, row, column, numeric);
					}
					else
					{
						hasMissing = true;
						values.Add(new CellRecord2(0d, 0, null));
					}
					pos += 9;
					break;
				}
				case 59:
				case 91:
				case 123:
				{
					int refIndex = BitConverter.ToUInt16(m_data, pos + 1);
					int bookIndex = m_context.GetReferences().GetBookIndex(refIndex);
					int sheetIndex = m_context.GetReferences().GetSheetIndex(refIndex);
					int firstRow = BitConverter.ToInt32(m_data, pos + 3);
					int lastRow = BitConverter.ToInt32(m_data, pos + 7);
					int firstColumn = ExternalReferenceFormatter.ReadUInt14(m_data, pos + 11);
					int lastColumn = ExternalReferenceFormatter.ReadUInt14(m_data, pos + 13);
					if (firstRow > lastRow)
					{
						int temp = firstRow;
						firstRow = lastRow;
						lastRow = temp;
					}
					if (firstColumn > lastColumn)
					{
						int temp = firstColumn;
						firstColumn = lastColumn;
						lastColumn = temp;
					}
					if (bookIndex != m_context.GetBookIndex())
					{
						AddExternalValues(values, numeric, firstRow, firstColumn, lastRow, lastColumn, bookIndex, sheetIndex);
					}
					else if (sheetIndex < 0 || sheetIndex >= m_context.Count)
					{
						hasMissing = true;
						values.Add(new CellRecord2(0d, 0, null));
					}
					else
					{
						CellGrid cells = m_context.GetSheet(sheetIndex).GetCells();
						if (firstRow != lastRow)
						{
							// Rows up to the value GetRow(0) reports are read from the grid. Each
							// row past it gets a blank record built here with the hidden flag, the
							// blank kind, a zero or empty value and the format from
							// FindLookupResult, so the list still has one entry per row in the
							// range.
							int usedRows = cells.GetRow(0);
							for (int row = firstRow; row <= lastRow; row++)
							{
								if (row <= usedRows)
								{
									CreateValue(values, cells, row, firstColumn, numeric);
									continue;
								}
								CellRecord2 blank = new CellRecord2();
								values.Add(blank);
								if (cells.GetRowHeight(row) == 0d || cells.GetColumnWidth(firstColumn) == 0d)
									blank.IsVisible = false;
								blank.IsBlank = true;
								blank.Kind = CellKind5.Blank;
								CellStyle5 style = SheetValueConverter.FindLookupResult(cells, row, firstColumn);
								if (numeric)
									blank.Value = 0d;
								else
									blank.Value = "";
								if (style != null)
								{
									blank.FormatIndex = style.GetFormatIndex();
									blank.FormatString = style.GetFormatString();
									blank.FormatInfo = style.GetFormatInfo();
								}
							}
						}
						else
						{
							for (int column = firstColumn; column <= lastColumn; column++)
								CreateValue(values, cells, firstRow, column, numeric);
						}
					}
					pos += 15;
					break;
				}
				default:
					pos++;
					break;
			}
		}
		if (!hasMissing)
			return values;
		values = new ArrayList();
		if (m_const == null)
			return values;
		SheetValueConverter.ParseValuesInto(m_const, values, numeric);
		return values;
	}

	/// <summary>
	/// Builds one record for the cell at row and column, appends it to values and also returns it,
	/// so callers can inspect IsBlank. A zero row height or column width marks the record not
	/// visible. Both a stored cell of blank kind and a cell absent from the grid become blank
	/// records holding 0d in numeric mode or an empty string otherwise.
	/// </summary>
	public CellRecord2 CreateValue(ArrayList values, CellGrid cells, int row, int column, bool numeric)
	{
		CellStyle5 style = null;
		CellValue8 cell = null;
		CellRecord2 record = new CellRecord2();
		if (cells.GetRowHeight(row) == 0d || cells.GetColumnWidth(column) == 0d)
			record.IsVisible = false;
		cell = cells.FindCell(row, column);
		if (cell != null)
		{
			record.IsBlank = false;
			record.Kind = cell.ValueKind();
			CellKind5 kind = cell.ValueKind();
			if (kind == CellKind5.Blank)
			{
				record.IsBlank = true;
				if (numeric)
					record.Value = 0d;
				else
					record.Value = "";
			}
			else if (numeric)
				record.Value = GetNumber(cell);
			else
				record.Value = GetValue(cell);
			// A stored cell takes its format from LoadFirstCell when it has a record; without a
			// style, the format string is empty and the index is 0. An absent cell looks up its
			// style through FindLookupResult instead.
			if (cell.HasRecord())
				style = cell.LoadFirstCell();
			if (style != null)
			{
				record.FormatString = style.GetFormatString();
				record.FormatIndex = style.GetFormatIndex();
				record.FormatInfo = style.GetFormatInfo();
			}
			else
			{
				record.FormatString = "";
				record.FormatIndex = 0;
			}
		}
		else
		{
			record.IsBlank = true;
			record.Kind = CellKind5.Blank;
			style = SheetValueConverter.FindLookupResult(cells, row, column);
			if (numeric)
				record.Value = 0d;
			else
				record.Value = "";
			if (style != null)
			{
				record.FormatIndex = style.GetFormatIndex();
				record.FormatString = style.GetFormatString();
				record.FormatInfo = style.GetFormatInfo();
			}
		}
		values.Add(record);
		return record;
	}

	/// <summary>
	/// Converts a cell to a double for numeric reads: booleans give 1 or 0, numbers and date-times
	/// give their stored value, and every other kind, as well as any exception, gives 0.
	/// </summary>
	private double GetNumber(CellValue8 cell)
	{
		double result;
		try
		{
			switch (cell.ValueKind())
			{
				case CellKind5.Boolean:
					result = cell.GetBoolean() ? 1 : 0;
					break;
				case CellKind5.Number:
				case CellKind5.DateTime:
					result = cell.GetNumber();
					break;
				default:
					result = 0d;
					break;
			}
		}
		catch
		{
			result = 0d;
		}
		return result;
	}

	/// <summary>
	/// Converts a cell for text reads: booleans keep what ReadValue returns, numbers and date-times
	/// give their double, and text, blank, error and formula cells give FormatText. Other kinds and
	/// exceptions give the int 0, not 0d.
	/// </summary>
	private object GetValue(CellValue8 cell)
	{
		object result;
		try
		{
			switch (cell.ValueKind())
			{
				case CellKind5.Boolean:
					result = cell.ReadValue();
					break;
				case CellKind5.Number:
				case CellKind5.DateTime:
					result = cell.GetNumber();
					break;
				case CellKind5.String:
				case CellKind5.Blank:
				case CellKind5.Error:
				case CellKind5.Formula:
					result = cell.FormatText();
					break;
				default:
					result = 0;
					break;
			}
		}
		catch
		{
			result = 0;
		}
		return result;
	}

	/// <summary>
	/// Reads the reference index from bytes 5 and 6, the operand of the first token, and maps it to
	/// a sheet and a book. With no tokens, it reports this book and the current sheet. The first
	/// token is assumed to carry a reference index at +1.
	/// </summary>
	public void GetCellPosition(out int bookIndex, out int sheetIndex)
	{
		if (m_data == null)
		{
			bookIndex = m_context.GetBookIndex();
			sheetIndex = SheetIndex;
			return;
		}
		int pos = 4;
		int refIndex = BitConverter.ToUInt16(m_data, pos + 1);
		sheetIndex = m_context.GetReferences().GetSheetIndex(refIndex);
		bookIndex = m_context.GetReferences().GetBookIndex(refIndex);
	}

	/// <summary>
	/// Returns a sheet index, not a row: the one mapped from the first token's reference index, or
	/// the current sheet when there are no tokens.
	/// </summary>
	public int GetRowIndex()
	{
		if (m_data == null)
			return SheetIndex;
		int pos = 4;
		int refIndex = BitConverter.ToUInt16(m_data, pos + 1);
		return m_context.GetReferences().GetSheetIndex(refIndex);
	}

	/// <summary>
	/// Builds one token buffer from several comma-separated parts. Each part is parsed by
	/// BuildTokens and its 4-byte header and 4-byte trailer are cut off. The bodies are then joined
	/// behind a leading 3-byte token 41 whose 16-bit operand is size minus 4.
	/// </summary>
	private void BuildUnion(string[] parts)
	{
		// Outer parentheses around the whole list are removed from the first and last parts before
		// trimming; both parts must be non-empty.
		if (parts[0][0] == '(')
		{
			parts[0] = parts[0].Substring(1);
			string last = parts[parts.Length - 1];
			parts[parts.Length - 1] = last.Substring(0, last.Length - 1);
		}
		for (int i = 0; i < parts.Length; i++)
			parts[i] = parts[i].Trim();
		if (parts.Length > 0 && parts[0][0] == '=')
			parts[0] = parts[0].Substring(1);
		ArrayList tokens = new ArrayList(parts.Length);
		// Size counts the 3-byte leading token, one byte 16 for each part after the first, the
		// closing byte 21, and the bodies. Two single-cell parts of 9 bytes each give 3 + 1 + 1 +
		// 18 = 23, a 31-byte buffer, with 19 stored in the leading token.
		int size = 3 + parts.Length - 1 + 1;
		for (int i = 0; i < parts.Length; i++)
		{
			byte[] data = BuildTokens(parts[i]);
			byte[] body = new byte[data.Length - 8];
			Array.Copy(data, 4, body, 0, body.Length);
			tokens.Add(body);
			size += body.Length;
		}
		byte[] result = new byte[size + 8];
		Array.Copy(BitConverter.GetBytes(size), 0, result, 0, 4);
		int pos = 4;
		result[pos] = 41;
		Array.Copy(BitConverter.GetBytes((ushort)(size - 4)), 0, result, pos + 1, 2);
		pos += 3;
		for (int i = 0; i < tokens.Count; i++)
		{
			byte[] body = (byte[])tokens[i];
			Array.Copy(body, 0, result, pos, body.Length);
			pos += body.Length;
			// The byte 16 is written after each body from the second on, so for three parts the
			// order is body1, body2, 16, body3, 16.
			if (i > 0)
			{
				result[pos] = 16;
				pos++;
			}
		}
		// The last four bytes of the buffer are left zero.
		result[pos++] = 21;
		m_data = result;
		m_type = CellType.Union;
	}

	/// <summary>
	/// Returns the index AddReference gives for this book and the given sheet.
	/// </summary>
	internal int MapIndex(int sheetIndex)
	{
		return m_context.GetReferences().AddReference(m_context.GetBookIndex(), sheetIndex);
	}

	/// <summary>
	/// Searches case-insensitively by comparing upper-cased names; returns the first matching sheet
	/// index, or -1.
	/// </summary>
	internal int FindSheetIndex(string name)
	{
		int result = -1;
		for (int i = 0; i < m_context.Count; i++)
		{
			if (name.ToUpper() == m_context.GetSheet(i).GetName().ToUpper())
			{
				result = i;
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// Null or empty text yields null without touching m_data; other text goes through
	/// ParseConstants.
	/// </summary>
	private ArrayList ParseText(string text)
	{
		if (text == null || text == "")
			return null;
		m_const = ParseConstants(text);
		return m_const;
	}

	/// <summary>
	/// Counts the values the content yields; constants take priority when the tokens fail IsValid.
	/// By kind: 0 for None, the constant count for arrays, 1 for a single cell, and rows (or else
	/// columns) for an area. A name range gives its height when it is one column wide, else its
	/// width. A union gives a per-token sum, and any other kind throws InvalidArray.
	/// </summary>
	public int CountItems()
	{
		if (m_const != null && !IsValid())
			return m_const.Count;
		switch (m_type)
		{
			case CellType.None:
				return 0;
			case CellType.Array:
			case CellType.TextArray:
				if (m_const == null)
					return 0;
				return m_const.Count;
			case CellType.Reference:
				return 1;
			case CellType.Area:
			{
				// For areas, GetFirstRow reads the row field at +7 and GetRowOffset the one at +3,
				// so this is the row span plus 1. A one-row area falls back to the column span.
				int rows = GetFirstRow() - GetRowOffset() + 1;
				if (rows != 1)
					return rows;
				return GetLastColumn() - GetFirstColumn() + 1;
			}
			case CellType.Name:
			{
				CellRange3 range = GetRange();
				if (range == null)
					return 0;
				if (range.Width == 1)
					return range.Height;
				return range.Width;
			}
			case CellType.Union:
			{
				if (m_data == null)
					return 0;
				// In a union, each cell token counts 1 and each area token counts its row span, or
				// its column span when it covers one row; other tokens add nothing themselves.
				int count = 0;
				int pos = 4;
				while (pos < m_data.Length - 4)
				{
					byte token = m_data[pos];
					switch (token)
					{
						case 41:
						case 73:
						case 105:
							pos += 3;
							break;
						case 58:
						case 90:
						case 122:
							count++;
							pos += 9;
							break;
						case 60:
						case 92:
						case 124:
							pos += 9;
							break;
						case 61:
						case 93:
						case 125:
							pos += 15;
							break;
						case 59:
						case 91:
						case 123:
						{
							int firstRow = BitConverter.ToInt32(m_data, pos + 3);
							int lastRow = BitConverter.ToInt32(m_data, pos + 7);
							int firstColumn = ExternalReferenceFormatter.ReadUInt14(m_data, pos + 11);
							int lastColumn = ExternalReferenceFormatter.ReadUInt14(m_data, pos + 13);
							if (firstRow > lastRow)
							{
								int temp = firstRow;
								firstRow = lastRow;
								lastRow = temp;
							}
							if (firstColumn > lastColumn)
							{
								int temp = firstColumn;
								firstColumn = lastColumn;
								lastColumn = temp;
							}
							if (firstRow != lastRow)
								count += lastRow - firstRow + 1;
							else
								count += lastColumn - firstColumn + 1;
							pos += 15;
							break;
						}
						default:
							pos++;
							break;
					}
				}
				return count;
			}
		}
		throw new RecordException(ErrorCode.InvalidArray, RecordTableEnumerator.b("", 4));
	}

	/// <summary>
	/// Brace text becomes a list of constants. Text with commas that splits into more than one CSV
	/// field becomes a union buffer. Anything else is parsed by BuildTokens into a single
	/// reference, area or name. Only the brace case returns a list; the others return null and
	/// leave their result in m_data.
	/// </summary>
	private ArrayList ParseConstants(string text)
	{
		// The braces must close the text and enclose something; otherwise InvalidArray is thrown.
		if (text[0] == '{')
		{
			if (text[text.Length - 1] != '}')
				throw new RecordException(ErrorCode.InvalidArray, RecordTableEnumerator.b("", 16));
			string body = text.Substring(1, text.Length - 2).Trim();
			if (body == "")
				throw new RecordException(ErrorCode.InvalidArray, RecordTableEnumerator.b("", 16));
			ArrayList values = new ArrayList();
			string[] items = ValueConverter.Split(body, ',');
			m_type = CellType.Array;
			for (int i = 0; i < items.Length; i++)
			{
				items[i] = items[i].Trim();
				try
				{
					// Each item is tried in turn as a number, as a valid name token, or as one of
					// the two looked-up texts mapped to 1d and 0d. Any exception from these checks
					// becomes an InvalidArray error.
					if (NameValidator2.IsNumber(items[i]))
					{
						double number = ValueFormatter.ParseNumber(items[i]);
						values.Add(number);
					}
					else if (RecordCodeLookup.IsValidNameToken(items[i]))
					{
						values.Add(items[i]);
					}
					else if (items[i].ToUpper() == RecordTableEnumerator.b("", 16))
					{
						values.Add(1d);
					}
					else if (items[i].ToUpper() == RecordTableEnumerator.b("", 16))
					{
						values.Add(0d);
					}
					else
					{
						// The first item that fits none of these switches the kind to TextArray
						// and stops the loop.
						m_type = CellType.TextArray;
						break;
					}
				}
				catch (Exception)
				{
					throw new RecordException(ErrorCode.InvalidArray, RecordTableEnumerator.b("", 16));
				}
			}
			if (m_type != CellType.TextArray)
				return values;
			// A text array is rebuilt from every item as a string, so numbers are kept as their
			// text too.
			values.Clear();
			for (int i = 0; i < items.Length; i++)
			{
				string item = items[i].Trim();
				// An item starting with a double quote drops its first and last characters and is
				// trimmed again; it is assumed to end with a quote as well.
				if (item != null && item != "" && item[0] == '"')
					item = item.Substring(1, item.Length - 2).Trim();
				values.Add(item);
			}
			return values;
		}
		if (text.IndexOf(',') != -1)
		{
			string[] parts = SheetValueConverter.SplitCsvLine(text);
			if (parts.Length > 1)
			{
				BuildUnion(parts);
				return null;
			}
		}
		// A single pair of enclosing parentheses is stripped before tokenizing.
		if (text[0] == '(' && text[text.Length - 1] == ')')
			text = text.Substring(1, text.Length - 2);
		m_data = BuildTokens(text);
		if (m_type == CellType.Name)
			return null;
		if (m_data == null)
			return null;
		// The kind follows the buffer size: 17 bytes means a single cell, and anything else counts
		// as an area, unless BuildTokens already marked a name. A local name whose own tokens were
		// copied is classified by their length.
		if (m_data.Length == 17)
			m_type = CellType.Reference;
		else
			m_type = CellType.Area;
		return null;
	}

	/// <summary>
	/// Encodes a reference into a book that is not among this context's sheets. The book text gives
	/// a reference index and a book index. The target is encoded as an area, a single cell, or a
	/// name found case-insensitively among the external book's entries. The reference index is then
	/// written into bytes 5 and 6 of whichever buffer was built.
	/// </summary>
	private byte[] BuildExternalTokens(string bookName, string target)
	{
		int[] location = ValueConverter.ParseBookReference(m_context, bookName);
		int refIndex = location[0];
		int bookIndex = location[1];
		// A colon makes the target an area. Its two ends are parsed with ParseCellReference in
		// area mode, and the resulting row and column are written whatever that call returns.
		int separator = target.IndexOf(':');
		int row = 0;
		int column = 0;
		byte[] data = null;
		int pos = 0;
		if (separator != -1)
		{
			m_type = CellType.Area;
			data = new byte[23];
			data[pos] = 15;
			pos = 4;
			data[pos] = 59;
			string first = target.Substring(0, separator).Trim();
			ParseCellReference(first, true, out row, out column);
			ExternalReferenceFormatter.WriteInt32Biased(data, pos + 3, row, 0, true, false);
			ExternalReferenceFormatter.WriteInt16Flagged(data, pos + 11, column, 0, true, false);
			string last = target.Substring(separator + 1).Trim();
			ParseCellReference(last, true, out row, out column);
			ExternalReferenceFormatter.WriteInt32Biased(data, pos + 7, row, 0, true, false);
			ExternalReferenceFormatter.WriteInt16Flagged(data, pos + 13, column, 0, true, false);
		}
		else if (ParseCellReference(target, false, out row, out column))
		{
			data = new byte[17];
			data[pos] = 9;
			pos = 4;
			data[pos] = 58;
			m_type = CellType.Reference;
			ExternalReferenceFormatter.WriteInt32Biased(data, pos + 3, row, 0, true, false);
			ExternalReferenceFormatter.WriteInt16Flagged(data, pos + 7, column, 0, true, false);
		}
		else
		{
			PathValue book = m_context.GetExternalBooks().GetBook(bookIndex);
			int nameIndex = -1;
			for (int i = 0; i < book.Entries().Count; i++)
			{
				DefinedName name = (DefinedName)book.Entries()[i];
				if (name.GetName().ToUpper() == target.ToUpper())
				{
					nameIndex = i;
					break;
				}
			}
			// No matching external name throws UnknownName.
			if (nameIndex == -1)
				throw new RecordException(ErrorCode.UnknownName, RecordTableEnumerator.b("", 10));
			data = new byte[15];
			data[0] = 7;
			pos = 4;
			data[pos] = 57;
			// The name index is stored one-based in the two bytes at +3.
			Array.Copy(BitConverter.GetBytes((ushort)nameIndex + 1), 0, data, pos + 3, 2);
			m_type = CellType.Name;
		}
		Array.Copy(BitConverter.GetBytes((ushort)refIndex), 0, data, 5, 2);
		return data;
	}

	/// <summary>
	/// Encodes one reference text into a token buffer and sets m_type. The text is upper-cased and
	/// stripped of a leading '='. A sheet prefix selects a local sheet, or hands over to
	/// BuildExternalTokens when no sheet has that name. The rest is tried as an area, a special
	/// literal, a single cell and finally a defined name.
	/// </summary>
	private byte[] BuildTokens(string formula)
	{
		if (formula[0] == '=')
			formula = formula.Substring(1).ToUpper();
		else
			formula = formula.ToUpper();
		Regex regex = new Regex(RecordTableEnumerator.b("", 14));
		Match sheetMatch = regex.Match(formula);
		int sheetIndex = SheetIndex;
		bool hasSheet = false;
		// The match index separates the sheet text before it from the reference after it; the
		// character at the match index itself is dropped.
		if (sheetMatch.Success)
		{
			hasSheet = true;
			m_type = CellType.Reference;
			string sheetName = formula.Substring(0, sheetMatch.Index).Trim();
			// A quoted sheet name loses its quotes and goes through a Replace; an empty result
			// throws InvalidSheetName.
			if (sheetName[0] == '\'' && sheetName[sheetName.Length - 1] == '\'')
			{
				sheetName = sheetName.Substring(1, sheetName.Length - 2);
				sheetName = sheetName.Replace(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14));
				if (sheetName == null || sheetName == "")
					throw new RecordException(ErrorCode.InvalidSheetName, RecordTableEnumerator.b("", 14));
			}
			sheetIndex = FindSheetIndex(sheetName);
			formula = formula.Substring(sheetMatch.Index + 1).Trim();
			if (sheetIndex == -1)
				return BuildExternalTokens(sheetName, formula);
		}
		regex = new Regex(RecordTableEnumerator.b("", 14));
		// The reference index for the chosen sheet is requested before the rest of the text is
		// examined, so every path that reaches here requests it.
		int refIndex = MapIndex(sheetIndex);
		Match areaMatch = regex.Match(formula);
		int row = 0;
		int column = 0;
		byte[] data = null;
		int pos = 0;
		// The match splits the two ends of the area; the character at the match index is skipped
		// and each end is parsed in area mode.
		if (areaMatch.Success)
		{
			m_type = CellType.Area;
			data = new byte[23];
			data[0] = 15;
			pos = 4;
			data[pos] = 59;
			string first = formula.Substring(0, areaMatch.Index).Trim();
			ParseCellReference(first, true, out row, out column);
			ExternalReferenceFormatter.WriteInt32Biased(data, pos + 3, row, 0, true, false);
			ExternalReferenceFormatter.WriteInt16Flagged(data, pos + 11, column, 0, true, false);
			string last = formula.Substring(areaMatch.Index + 1).Trim();
			ParseCellReference(last, true, out row, out column);
			ExternalReferenceFormatter.WriteInt32Biased(data, pos + 7, row, 0, true, false);
			ExternalReferenceFormatter.WriteInt16Flagged(data, pos + 13, column, 0, true, false);
		}
		else if (formula.ToUpper() == RecordTableEnumerator.b("", 14))
		{
			// The literal case writes a 17-byte buffer with token 60 and no row or column
			// operands.
			data = new byte[17];
			data[pos] = 9;
			pos = 4;
			data[pos] = 60;
		}
		else if (ParseCellReference(formula, false, out row, out column))
		{
			data = new byte[17];
			data[pos] = 9;
			pos = 4;
			data[pos] = 58;
			m_type = CellType.Reference;
			ExternalReferenceFormatter.WriteInt32Biased(data, pos + 3, row, 0, true, false);
			ExternalReferenceFormatter.WriteInt16Flagged(data, pos + 7, column, 0, true, false);
		}
		else
		{
			bool global = false;
			int nameIndex;
			// With a sheet prefix, only names scoped to that sheet are searched. Without one, the
			// reference's name scope is tried first, then global names with scope -1. A global hit
			// switches the reference to this book with sheet 65535.
			if (hasSheet)
			{
				nameIndex = m_context.GetNames().IndexOf(formula, sheetIndex);
			}
			else
			{
				nameIndex = m_context.GetNames().IndexOf(formula, m_reference.GetNameScope());
				if (nameIndex == -1)
				{
					nameIndex = m_context.GetNames().IndexOf(formula, -1);
					global = true;
					refIndex = m_context.GetReferences().AddReference(m_context.GetBookIndex(), 65535);
				}
			}
			// An unknown name is accepted only if the text matches the last pattern, in which case
			// null is returned; otherwise InvalidFormula is thrown.
			if (nameIndex == -1)
			{
				regex = new Regex(RecordTableEnumerator.b("", 14));
				Match match = regex.Match(formula);
				if (!match.Success)
					throw new RecordException(ErrorCode.InvalidFormula, RecordTableEnumerator.b("", 14));
				return null;
			}
			Formula3 name = m_context.GetNames().GetFormula(nameIndex);
			// A name found in the reference's own scope is not wrapped. A copy of its stored
			// tokens is returned as the buffer, or null when it has none, and no reference index
			// is written.
			if (!hasSheet && !global)
			{
				byte[] tokens = name.GetTokens();
				if (tokens == null)
					return null;
				data = new byte[tokens.Length];
				Array.Copy(tokens, data, tokens.Length);
				return data;
			}
			data = new byte[15];
			data[pos] = 7;
			pos = 4;
			data[pos] = 57;
			Array.Copy(BitConverter.GetBytes((ushort)nameIndex + 1), 0, data, pos + 3, 2);
			m_type = CellType.Name;
		}
		// Every other buffer gets the reference index in bytes 5 and 6, the operand of the first
		// token.
		Array.Copy(BitConverter.GetBytes((ushort)refIndex), 0, data, 5, 2);
		return data;
	}

	/// <summary>
	/// Wraps TryParseCellReference and discards the absolute and relative flags it reports.
	/// </summary>
	private bool ParseCellReference(string text, bool partOfArea, out int row, out int column)
	{
		bool rowAbsolute = false;
		bool columnAbsolute = false;
		bool rowRelative = false;
		bool columnRelative = false;
		return FormulaEncoder2.TryParseCellReference(text, out row, out column, partOfArea, ref rowAbsolute, ref columnAbsolute, ref rowRelative, ref columnRelative);
	}

	/// <summary>
	/// True only for a 23-byte buffer whose two row fields at +3 and +7 differ; any other size
	/// gives false.
	/// </summary>
	public bool IsEmptyData()
	{
		if (m_data == null || m_data.Length != 23)
			return false;
		int pos = 4;
		return BitConverter.ToInt32(m_data, pos + 3) != BitConverter.ToInt32(m_data, pos + 7);
	}

	/// <summary>
	/// Resolves the name behind the first token when the kind is Name, and returns null otherwise.
	/// Tokens carrying a reference at +1 and a one-based name index at +3 need a resolvable sheet.
	/// The 35/67/99 tokens hold the one-based index at +1.
	/// </summary>
	public CellRange3 GetRange()
	{
		if (m_type != CellType.Name)
			return null;
		Formula3 name = null;
		int pos = 4;
		byte token = m_data[pos];
		switch (token)
		{
			case 57:
			case 89:
			case 105:
			{
				int sheetIndex = m_context.GetReferences().ResolveSheetIndex(m_context, BitConverter.ToInt16(m_data, pos + 1));
				if (sheetIndex != -1)
					name = m_context.GetNames().GetFormula(BitConverter.ToInt16(m_data, pos + 3) - 1);
				break;
			}
			case 35:
			case 67:
			case 99:
				name = m_context.GetNames().GetFormula(BitConverter.ToInt16(m_data, pos + 1) - 1);
				break;
		}
		if (name != null)
			return name.GetRange();
		return null;
	}

	/// <summary>
	/// Reads the row field at +3 of the first token, or 0 when there are no tokens.
	/// </summary>
	public int GetRowOffset()
	{
		if (m_data == null)
			return 0;
		int pos = 4;
		return BitConverter.ToInt32(m_data, pos + 3);
	}

	/// <summary>
	/// Gives the column at +7 for a cell and the first column at +11 for an area; other kinds give
	/// 0.
	/// </summary>
	public int GetFirstColumn()
	{
		if (m_data == null)
			return 0;
		int pos = 4;
		switch (m_type)
		{
			case CellType.Reference:
				return ExternalReferenceFormatter.ReadUInt14(m_data, pos + 7);
			case CellType.Area:
				return ExternalReferenceFormatter.ReadUInt14(m_data, pos + 11);
		}
		return 0;
	}

	/// <summary>
	/// Gives the row at +3 for a cell; for an area it reads the field at +7, the area's second row
	/// field.
	/// </summary>
	public int GetFirstRow()
	{
		if (m_data == null)
			return 0;
		int pos = 4;
		switch (m_type)
		{
			case CellType.Reference:
				return BitConverter.ToInt32(m_data, pos + 3);
			case CellType.Area:
				return BitConverter.ToInt32(m_data, pos + 7);
		}
		return 0;
	}

	/// <summary>
	/// Gives the single column at +7 for a cell and the last column at +13 for an area.
	/// </summary>
	public int GetLastColumn()
	{
		if (m_data == null)
			return 0;
		int pos = 4;
		switch (m_type)
		{
			case CellType.Reference:
				return ExternalReferenceFormatter.ReadUInt14(m_data, pos + 7);
			case CellType.Area:
				return ExternalReferenceFormatter.ReadUInt14(m_data, pos + 13);
		}
		return 0;
	}

	public CellType Kind()
	{
		return m_type;
	}

	public void SetKind(CellType type)
	{
		m_type = type;
	}

	/// <summary>
	/// Copies the kind, constants and tokens from another parser, or from the parser a
	/// FormulaWriter creates, then rewrites reference and name indices for this context. The
	/// constant list is new but holds the same items. Rewriting is skipped when options.KeepTokens
	/// is set, or when mapping within the same workbook with both sharing one context.
	/// </summary>
	public void CopyFrom(BinaryStream source, int index, CopyOptions options)
	{
		SheetFormulaParser parser = null;
		if (source is SheetFormulaParser)
			parser = (SheetFormulaParser)source;
		else
			parser = ((FormulaWriter)source).CreateParser();
		m_type = parser.m_type;
		if (parser.m_const != null)
		{
			m_const = new ArrayList(parser.m_const.Count);
			m_const.AddRange(parser.m_const);
		}
		if (parser.m_data == null)
		{
			m_data = null;
			return;
		}
		m_data = new byte[parser.m_data.Length];
		Array.Copy(parser.m_data, m_data, m_data.Length);
		if (options.KeepTokens)
			return;
		bool sameContext = ReferenceEquals(parser.m_context, m_context);
		if (options.Mode == MapMode.SameWorkbook && sameContext)
			return;
		// Reference indices that cannot be mapped fall back to one for this book with both sheet
		// fields set to 65535, created when absent.
		int defaultReference = m_context.GetReferences().FindReference(m_context.GetBookIndex(), 65535, 65535);
		if (defaultReference == -1)
			defaultReference = m_context.GetReferences().AddReference((ushort)m_context.GetBookIndex(), (ushort)65535, (ushort)65535);
		// data and m_data are the same array, so reading from m_data and writing into data both
		// act on the copy.
		byte[] data = m_data;
		int pos = 4;
		while (pos < data.Length - 4)
		{
			byte token = data[pos];
			switch (token)
			{
				case 41:
				case 73:
				case 105:
					pos += 3;
					break;
				case 35:
				case 67:
				case 99:
				{
					// Name indices are one-based in the token. A mapped entry replaces the index,
					// and the new value plus 1 is written back into the same two bytes.
					int nameIndex = BitConverter.ToUInt16(m_data, pos + 1) - 1;
					if (options.NameMap[nameIndex] != null)
					{
						nameIndex = (int)options.NameMap[nameIndex];
						Array.Copy(BitConverter.GetBytes(nameIndex + 1), 0, data, pos + 1, 2);
					}
					pos += 5;
					break;
				}
				case 57:
				case 89:
				case 121:
				{
					int refIndex = BitConverter.ToUInt16(m_data, pos + 1);
					CellAddress address = parser.m_context.GetReferences().GetReference(refIndex);
					if (options.ReferenceMap[refIndex] != null)
					{
						refIndex = (int)options.ReferenceMap[refIndex];
						Array.Copy(BitConverter.GetBytes((ushort)refIndex), 0, data, pos + 1, 2);
					}
					// The name index is remapped only when the reference address lies in the
					// source's own book.
					if (address.BookIndex == parser.m_context.GetBookIndex())
					{
						int nameIndex = BitConverter.ToUInt16(m_data, pos + 3) - 1;
						if (options.NameMap[nameIndex] != null)
						{
							nameIndex = (int)options.NameMap[nameIndex];
							Array.Copy(BitConverter.GetBytes(nameIndex + 1), 0, data, pos + 3, 2);
						}
					}
					pos += 7;
					break;
				}
				case 58:
				case 59:
				case 90:
				case 91:
				case 122:
				case 123:
				{
					int refIndex = BitConverter.ToUInt16(m_data, pos + 1);
					// A mapped reference index is written as is. Without a mapping, and only
					// across different contexts, RangeEvaluator.LookupReference finds one, and a
					// result of -1 falls back to the default reference.
					if (options.ReferenceMap[refIndex] != null)
					{
						refIndex = (int)options.ReferenceMap[refIndex];
						Array.Copy(BitConverter.GetBytes((ushort)refIndex), 0, data, pos + 1, 2);
					}
					else if (!sameContext)
					{
						refIndex = RangeEvaluator.LookupReference(refIndex, parser.m_context, m_context, options.ReferenceMap, options.SheetMap);
						if (refIndex == -1)
							refIndex = defaultReference;
						Array.Copy(BitConverter.GetBytes((ushort)refIndex), 0, data, pos + 1, 2);
					}
					// The token byte decides how far to skip: 9 bytes for the cell family, 15 for
					// the area family.
					byte kind = data[pos];
					if (kind == 58 || kind == 90 || kind == 122)
						pos += 9;
					else
						pos += 15;
					break;
				}
				case 60:
				case 92:
				case 124:
					pos += 9;
					break;
				case 61:
				case 93:
				case 125:
					pos += 15;
					break;
				default:
					pos++;
					break;
			}
		}
	}

	/// <summary>
	/// When HasTrailingMarker reports true for the tokens, drops them and keeps only constants.
	/// With no constants, the content becomes a single-value 0d array. Otherwise, reference-like
	/// kinds become TextArray when any constant is a string or bool, else Array; array kinds stay
	/// unchanged.
	/// </summary>
	public void Load()
	{
		if (m_data == null)
			return;
		if (!MessageRouter.HasTrailingMarker(m_data, -1, -1, m_context))
			return;
		m_data = null;
		if (m_const == null)
		{
			m_const = new ArrayList();
			m_const.Add(0d);
			m_type = CellType.Array;
			return;
		}
		switch (m_type)
		{
			case CellType.None:
			case CellType.Reference:
			case CellType.Area:
			case CellType.Name:
			case CellType.Union:
				foreach (object value in m_const)
				{
					if (value != null && (value is string || value is bool))
					{
						m_type = CellType.TextArray;
						return;
					}
				}
				m_type = CellType.Array;
				break;
		}
	}

	/// <summary>
	/// Produces a FormulaWriter with the same context, reference and kind, a new constant list
	/// holding the same items, and a copy of the tokens made by PacketTransformer.Copy.
	/// </summary>
	internal FormulaWriter CreateWriter()
	{
		FormulaWriter writer = new FormulaWriter(m_context, m_reference);
		if (m_const != null)
		{
			writer.SetItems(new ArrayList());
			writer.GetItems().AddRange(m_const);
		}
		if (m_data != null)
			writer.SetTokenBytes(PacketTransformer.Copy(m_data, -1));
		writer.SetKind(m_type);
		return writer;
	}
}
