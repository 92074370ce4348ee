/*
 * Holds one formula operand of a spreadsheet cell, either as a literal list of values or as a
 * byte-encoded reference token stream, and turns it into cell values, counts and text. Text given
 * to the constructor passes through ParseValues, ParseText and ParseReference, which set tokens,
 * values and resultKind together, and every later reader depends on those three fields agreeing.
 * The token buffer keeps its body length in bytes 0 to 3, starts tokens at offset 4 and ends with
 * four bytes that the walking loops never read. Each walker switches on a token code, reads the
 * fields after it and jumps by that code's fixed length. The skip lengths must therefore stay
 * identical across AreReferencesValid, IsValidRange, GetMaxExtent, CollectValues,
 * ExpandValuesChecked, CountValues and CopyFrom.
 */
using System;
using System.Collections;
using System.Text.RegularExpressions;
using MellaRio.Core.Spreadsheet.Collections;

internal class FormulaExpression : FormulaBase
{
	/// <summary>
	/// Gives the sheet count, the current book index through qxp() and the lookup tables that every
	/// token index is resolved through; CopyFrom compares it by reference to decide whether indices
	/// must be remapped.
	/// </summary>
	private Session session;
	/// <summary>
	/// Owning cell; CellReferenceIndex and the local name scope in ParseReference come from it, so
	/// it must be set before any text is parsed.
	/// </summary>
	private FormulaCell cell;
	/// <summary>
	/// Encoded reference, or null for literal-only operands. For an area, byte 0 holds 15, byte 4
	/// the code, bytes 5-6 the entry index, 7-10 and 11-14 the two rows, 15-16 and 17-18 the two
	/// columns, and four trailing bytes bring the length to 23; in every buffer built here byte 0
	/// equals the total length minus 8.
	/// </summary>
	private byte[] tokens;
	/// <summary>
	/// Literal values from an array constant, or values cached alongside a reference; several
	/// readers use them instead of tokens when the references cannot be resolved.
	/// </summary>
	private ArrayList values;
	/// <summary>
	/// Tells readers whether to use values (Values, Text) or tokens (Cell, Area, Name, Union); set
	/// by the parsers and by Serialize.
	/// </summary>
	private ResultKind resultKind;

	/// <summary>
	/// Fallback index used when there are no tokens, and the starting sheet index before a sheet
	/// prefix is parsed.
	/// </summary>
	private int CellReferenceIndex
	{
		get
		{
			return cell.jop();
		}
	}

	internal FormulaCell GetCell()
	{
		return cell;
	}

	internal void SetCell(FormulaCell value)
	{
		cell = value;
	}

	/// <summary>
	/// Parsing runs here, after session and cell are stored, because ParseReference reads both
	/// through CellReferenceIndex, cell.jpr() and the session lookups.
	/// </summary>
	internal FormulaExpression(Session session, FormulaCell cell, string text)
	{
		this.session = session;
		this.cell = cell;
		// ParseValues also writes values itself; this assignment stores the same list, or null for
		// empty text.
		values = ParseValues(text);
	}

	/// <summary>
	/// Leaves tokens, values and resultKind at their defaults so the caller can fill them through
	/// the setters or CopyFrom.
	/// </summary>
	internal FormulaExpression(Session session, FormulaCell cell)
	{
		this.session = session;
		this.cell = cell;
	}

	/// <summary>
	/// True only when the first token byte is the header code that BuildUnion writes at offset 4.
	/// </summary>
	private bool IsUnion
	{
		get
		{
			if (tokens != null)
			{
				int offset = 4;
				return tokens[offset] == 41;
			}
			return false;
		}
	}

	/// <summary>
	/// Walks every token and fails on the first reference it cannot resolve: a name or cell entry
	/// whose idc differs from session.qxp(), a name whose range list gives no range, a cell or area
	/// entry with idd or ide outside 0 to session.Count - 1, or one of the six codes
	/// IsErrorReference also reports. Null tokens count as invalid, which lets CountValues fall
	/// back to cached values.
	/// </summary>
	public bool AreReferencesValid()
	{
		if (tokens == null)
			return false;
		int offset = 4;
		// The bound keeps the four trailing bytes out of the walk; each case must advance by its
		// token's full length or the next read lands inside a token.
		while (offset < tokens.Length - 4)
		{
			byte token = tokens[offset];
			switch (token)
			{
				case 41:
				case 73:
				case 105:
					// Three-byte tokens: a code plus a two-byte value, the shape BuildUnion writes
					// for its header.
					offset += 3;
					break;
				case 57:
				case 89:
				case 121:
				{
					// Name token of 7 bytes: signed two-byte entry index at +1 and a one-based
					// name index at +3, so 1 is subtracted before omg.
					int index = BitConverter.ToInt16(tokens, offset + 1);
					CellEntry entry = session.qxj().kdz(index);
					if (entry.idc != session.qxp())
						return false;
					RangeList names = session.qwo().omg(BitConverter.ToInt16(tokens, offset + 3) - 1);
					if (names != null && names.xni() == null)
						return false;
					offset += 7;
					break;
				}
				case 58:
				case 90:
				case 122:
				{
					// Cell token of 9 bytes here, area token of 15 bytes below; both carry an
					// unsigned entry index at +1 and are checked against idc, idd and ide alike.
					int index = BitConverter.ToUInt16(tokens, offset + 1);
					CellEntry entry = session.qxj().kdz(index);
					if (entry.idc != session.qxp() || entry.idd < 0 || entry.idd >= session.Count || entry.ide < 0 || entry.ide >= session.Count)
						return false;
					offset += 9;
					break;
				}
				case 59:
				case 91:
				case 123:
				{
					int index = BitConverter.ToUInt16(tokens, offset + 1);
					CellEntry entry = session.qxj().kdz(index);
					if (entry.idc != session.qxp() || entry.idd < 0 || entry.idd >= session.Count || entry.ide < 0 || entry.ide >= session.Count)
						return false;
					offset += 15;
					break;
				}
				case 60:
				case 61:
				case 92:
				case 93:
				case 124:
				case 125:
					// These codes make the whole operand invalid at once.
					return false;
				default:
					offset++;
					break;
			}
		}
		return true;
	}

	/// <summary>
	/// Returns true as soon as one referenced cell has a non-zero adte value for its row and a
	/// non-zero adta value for its column, and also returns true early for a reference outside the
	/// book session.qxp() gives, or for a name without a range. False comes only when every token
	/// was checked and none qualified; null tokens count as true.
	/// </summary>
	public bool IsValidRange()
	{
		if (tokens == null)
			return true;
		int offset = 4;
		int sheetIndex = -1;
		int bookIndex = -1;
		int index = -1;
		DataSource data = null;
		while (offset < tokens.Length - 4)
		{
			byte token = tokens[offset];
			switch (token)
			{
				case 41:
				case 73:
				case 105:
					offset += 3;
					break;
				case 57:
				case 89:
				case 121:
				{
					index = BitConverter.ToInt16(tokens, offset + 1);
					// bookIndex here still holds the value an earlier cell or area token set, or
					// -1 before any.
					if (bookIndex != session.qxp())
						return true;
					sheetIndex = session.qxj().kea(index);
					RangeList names = session.qwo().omg(BitConverter.ToInt16(tokens, offset + 3) - 1);
					if (names != null)
					{
						CellRange range = names.xni();
						if (range == null)
							return true;
						data = range.jug().jnl();
						AreaBounds bounds = range.juf();
						int firstRow = bounds.abfu;
						int firstColumn = bounds.abfw;
						int lastRow = bounds.abfv;
						int lastColumn = bounds.abfx;
						// Bounds are normalised so the loops below run forward even when the
						// stored corners are reversed.
						if (firstRow > lastRow)
						{
							int swap = firstRow;
							firstRow = lastRow;
							lastRow = swap;
						}
						if (firstColumn > lastColumn)
						{
							int swap = firstColumn;
							firstColumn = lastColumn;
							lastColumn = swap;
						}
						// A single-row range needs the row value and then any column value;
						// otherwise only the first column's value is tested, then each row.
						// Example: rows 2 to 4 in one column, with that column's adta non-zero and
						// row 3's adte non-zero, return true at row 3.
						if (firstRow == lastRow)
						{
							if (data.adte(firstRow) != 0d)
							{
								for (int column = firstColumn; column <= lastColumn; column++)
								{
									if (data.adta(column) != 0d)
										return true;
								}
							}
						}
						else if (data.adta(firstColumn) != 0d)
						{
							for (int row = firstRow; row <= lastRow; row++)
							{
								if (data.adte(row) != 0d)
									return true;
							}
						}
					}
					offset += 7;
					break;
				}
				case 58:
				case 90:
				case 122:
				{
					index = BitConverter.ToUInt16(tokens, offset + 1);
					bookIndex = session.qxj().keb(index);
					if (bookIndex != session.qxp())
						return true;
					sheetIndex = session.qxj().kea(index);
					// A sheet outside 0 to session.Count - 1 is skipped instead of ending the
					// walk.
					if (sheetIndex >= 0 && sheetIndex < session.Count)
					{
						int row = BitConverter.ToInt32(tokens, offset + 3);
						int column = BinaryHelper.altv(tokens, offset + 7);
						data = session.qxe(sheetIndex).jnl();
						if (data.adte(row) != 0d && data.adta(column) != 0d)
							return true;
					}
					offset += 9;
					break;
				}
				case 59:
				case 91:
				case 123:
				{
					index = BitConverter.ToUInt16(tokens, offset + 1);
					bookIndex = session.qxj().keb(index);
					if (bookIndex != session.qxp())
						return true;
					sheetIndex = session.qxj().kea(index);
					if (sheetIndex >= 0 && sheetIndex < session.Count)
					{
						int firstRow = BitConverter.ToInt32(tokens, offset + 3);
						int lastRow = BitConverter.ToInt32(tokens, offset + 7);
						int firstColumn = BinaryHelper.altv(tokens, offset + 11);
						int lastColumn = BinaryHelper.altv(tokens, offset + 13);
						if (firstRow > lastRow)
						{
							int swap = firstRow;
							firstRow = lastRow;
							lastRow = swap;
						}
						if (firstColumn > lastColumn)
						{
							int swap = firstColumn;
							firstColumn = lastColumn;
							lastColumn = swap;
						}
						data = session.qxe(sheetIndex).jnl();
						if (firstRow == lastRow)
						{
							if (data.adte(firstRow) != 0d)
							{
								for (int column = firstColumn; column <= lastColumn; column++)
								{
									if (data.adta(column) != 0d)
										return true;
								}
							}
						}
						else if (data.adta(firstColumn) != 0d)
						{
							for (int row = firstRow; row <= lastRow; row++)
							{
								if (data.adte(row) != 0d)
									return true;
							}
						}
					}
					offset += 15;
					break;
				}
				default:
					offset++;
					break;
			}
		}
		return false;
	}

	public ArrayList GetValues()
	{
		return values;
	}

	public void SetValues(ArrayList value)
	{
		values = value;
	}

	public byte[] GetTokens()
	{
		return tokens;
	}

	/// <summary>
	/// No checks: the caller must keep resultKind consistent with the new buffer.
	/// </summary>
	public void SetTokens(byte[] value)
	{
		tokens = value;
	}

	/// <summary>
	/// Looks only at the first token code and is true for twelve codes, among them every code
	/// AreReferencesValid rejects.
	/// </summary>
	public bool IsErrorReference()
	{
		if (tokens == null)
			return false;
		int offset = 4;
		switch (tokens[offset])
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
	/// Literal kinds are joined by ListUtil.aobq; reference kinds are rendered from tokens by
	/// session.qwk().aluo with -1, -1 as anchor. For a union the first character of the rendered
	/// text is dropped, and any other kind gives an empty string.
	/// </summary>
	public string GetText()
	{
		string text;
		switch (resultKind)
		{
			case ResultKind.Values:
			case ResultKind.Text:
				return ListUtil.aobq(values);
			case ResultKind.Cell:
			case ResultKind.Area:
			case ResultKind.Name:
				return session.qwk().aluo(-1, -1, tokens, 0, 0, false);
			case ResultKind.Union:
				text = session.qwk().aluo(-1, -1, tokens, 0, 0, false);
				return text.Substring(1, text.Length - 1);
		}
		return "";
	}

	/// <summary>
	/// Largest width (byColumns) or height of any area spanning more than one row and more than one
	/// column, never below 1. Example: a 3-row by 4-column area and a 5-by-2 area give 4 by columns
	/// and 5 by rows.
	/// </summary>
	private int GetMaxExtent(bool byColumns)
	{
		int offset = 4;
		int max = 1;
		while (offset < tokens.Length - 4)
		{
			byte token = tokens[offset];
			switch (token)
			{
				case 41:
				case 73:
				case 105:
					offset += 3;
					break;
				case 57:
				case 89:
				case 121:
					offset += 7;
					break;
				case 58:
				case 90:
				case 122:
				// These codes share the cell and area lengths, so they are skipped by 9 and 15
				// bytes without reading their fields.
				case 60:
				case 92:
				case 124:
					offset += 9;
					break;
				case 59:
				case 91:
				case 123:
				{
					int firstRow = BitConverter.ToInt32(tokens, offset + 3);
					int lastRow = BitConverter.ToInt32(tokens, offset + 7);
					int firstColumn = BinaryHelper.altv(tokens, offset + 11);
					int lastColumn = BinaryHelper.altv(tokens, offset + 13);
					if (firstRow > lastRow)
					{
						int swap = firstRow;
						firstRow = lastRow;
						lastRow = swap;
					}
					if (firstColumn > lastColumn)
					{
						int swap = firstColumn;
						firstColumn = lastColumn;
						lastColumn = swap;
					}
					if (firstRow != lastRow && firstColumn != lastColumn)
					{
						int count = byColumns ? lastColumn - firstColumn + 1 : lastRow - firstRow + 1;
						if (count > max)
							max = count;
					}
					offset += 15;
					break;
				}
				case 61:
				case 93:
				case 125:
					offset += 15;
					break;
				default:
					offset++;
					break;
			}
		}
		return max;
	}

	/// <summary>
	/// Splits multi-row, multi-column areas of the current book into count parallel lists, one per
	/// column when byColumns or one per row otherwise, filled through AddValueCell. count comes in
	/// as GetMaxExtent's result and goes out as the number of lists kept, or 1 when a flat list is
	/// returned.
	/// </summary>
	internal ArrayList CollectValues(bool byColumns, ref int count)
	{
		ArrayList lists = new ArrayList();
		int bookIndex = 0;
		int index = 0;
		int sheetIndex = 0;
		int offset = 4;
		bool found = false;
		// used[i] marks lists that received at least one cell AddValueCell did not flag as blank
		// through fmf.
		bool[] used = new bool[count];
		for (int i = 0; i < count; i++)
			lists.Add(new ArrayList());
		while (offset < tokens.Length - 4)
		{
			byte token = tokens[offset];
			switch (token)
			{
				case 41:
				case 73:
				case 105:
					offset += 3;
					break;
				case 57:
				case 89:
				case 121:
					offset += 7;
					break;
				case 58:
				case 90:
				case 122:
				case 60:
				case 92:
				case 124:
					offset += 9;
					break;
				case 61:
				case 93:
				case 125:
					offset += 15;
					break;
				case 59:
				case 91:
				case 123:
				{
					index = BitConverter.ToUInt16(tokens, offset + 1);
					bookIndex = session.qxj().keb(index);
					sheetIndex = session.qxj().kea(index);
					int firstRow = BitConverter.ToInt32(tokens, offset + 3);
					int lastRow = BitConverter.ToInt32(tokens, offset + 7);
					int firstColumn = BinaryHelper.altv(tokens, offset + 11);
					int lastColumn = BinaryHelper.altv(tokens, offset + 13);
					if (firstRow > lastRow)
					{
						int swap = firstRow;
						firstRow = lastRow;
						lastRow = swap;
					}
					if (firstColumn > lastColumn)
					{
						int swap = firstColumn;
						firstColumn = lastColumn;
						lastColumn = swap;
					}
					// A reference to another book ends the walk at once: cached values are
					// returned wrapped in CellValue2, or without them the area is read through
					// AddRangeValues into one flat list.
					if (bookIndex != session.qxp())
					{
						count = 1;
						if (values == null || values.Count == 0)
						{
							ArrayList external = new ArrayList();
							AddRangeValues(external, false, firstRow, firstColumn, lastRow, lastColumn, bookIndex, sheetIndex);
							return external;
						}
						ArrayList wrapped = new ArrayList();
						foreach (object value in values)
							wrapped.Add(new CellValue2(value, 0, null));
						return wrapped;
					}
					// An unknown sheet also ends the walk; with no cached values the result is
					// null.
					if (sheetIndex < 0 || sheetIndex >= session.Count)
					{
						count = 1;
						if (values == null || values.Count == 0)
							return null;
						ArrayList wrapped = new ArrayList();
						foreach (object value in values)
							wrapped.Add(new CellValue2(value, 0, null));
						return wrapped;
					}
					if (firstColumn != lastColumn && firstRow != lastRow)
					{
						DataSource data = session.qxe(sheetIndex).jnl();
						// Rows past data.adsn(0) are cut off before reading.
						if (lastRow > data.adsn(0))
							lastRow = data.adsn(0);
						CellValue2 cellValue = null;
						if (byColumns)
						{
							// byColumns fills list i from column firstColumn + i of each row; the
							// else branch fills list i from row firstRow + i of each column.
							for (int row = firstRow; row <= lastRow; row++)
							{
								for (int i = 0; i < count; i++)
								{
									cellValue = AddValueCell((ArrayList)lists[i], data, row, firstColumn + i, false);
									if (!cellValue.fmf)
									{
										used[i] = true;
										found = true;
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
									cellValue = AddValueCell((ArrayList)lists[i], data, firstRow + i, column, false);
									if (!cellValue.fmf)
									{
										used[i] = true;
										found = true;
									}
								}
							}
						}
					}
					offset += 15;
					break;
				}
				default:
					offset++;
					break;
			}
		}
		// When no list got a value, only the first list is returned, possibly empty, with count 1.
		if (!found)
		{
			count = 1;
			return (ArrayList)lists[0];
		}
		// position follows the list's current slot as unused lists are removed. Example: used
		// {true, false, true} removes slot 1 at i = 1, the third list moves into it, and 2 lists
		// remain with count 2.
		int position = 0;
		for (int i = 0; i < used.Length; i++)
		{
			if (!used[i])
			{
				lists.RemoveAt(position--);
				count--;
			}
			position++;
		}
		// A single remaining list is unwrapped so callers get a flat list.
		if (lists.Count != 1)
			return lists;
		count = 1;
		return (ArrayList)lists[0];
	}

	/// <summary>
	/// Chooses the result's shape: cached values when useValues is set and values is non-empty,
	/// parallel lists from CollectValues when some area is wider or taller than 1, and otherwise a
	/// flat list from ExpandValuesChecked with count 1; the failed flag from that call is not
	/// passed on.
	/// </summary>
	public ArrayList ExpandValues(bool byColumns, bool useValues, ref int count)
	{
		if (useValues && values != null && values.Count > 0)
			return ListUtil.aobq(values, byColumns, useValues, ref count);
		bool failed = false;
		if (tokens != null)
		{
			count = GetMaxExtent(byColumns);
			if (count > 1)
				return CollectValues(byColumns, ref count);
		}
		count = 1;
		return ExpandValuesChecked(false, useValues, ref failed);
	}

	/// <summary>
	/// Reads an area from another book through session.qwv().agxp(bookIndex) and IndexResolver.icr,
	/// appending one CellValue2 per cell in the order of the returned jagged array. A null sheet
	/// list or an out-of-range sheetIndex adds one placeholder instead of one per cell. With
	/// asNumbers false each value becomes its ToString text and empty cells null; with asNumbers
	/// true doubles are kept and everything else becomes 0.0.
	/// </summary>
	private void AddRangeValues(ArrayList list, bool asNumbers, int firstRow, int firstColumn, int lastRow, int lastColumn, int bookIndex, int sheetIndex)
	{
		DataArray book = session.qwv().agxp(bookIndex);
		if (sheetIndex < 0 || book.alez() == null || sheetIndex > book.alez().Length)
		{
			if (!asNumbers)
				list.Add(new CellValue2((object)null, 0, null));
			else
				list.Add(new CellValue2((object)0d, 0, null));
			return;
		}
		var sheet = book.alew(sheetIndex);
		// sheet.aawd() runs before the read whenever the sheet exists.
		if (sheet != null)
			sheet.aawd();
		object[][] cells = IndexResolver.icr(sheet, firstRow, firstColumn, lastRow, lastColumn);
		for (int i = 0; i < cells.Length; i++)
		{
			for (int j = 0; j < cells[i].Length; j++)
			{
				object item = cells[i][j];
				if (item == null)
				{
					if (!asNumbers)
						list.Add(new CellValue2((object)null, 0, null));
					else
						list.Add(new CellValue2((object)0d, 0, null));
				}
				else if (!asNumbers)
				{
					list.Add(new CellValue2((object)item.ToString(), 0, null));
				}
				else if (item is double)
				{
					list.Add(new CellValue2(item, 0, null));
				}
				else
				{
					list.Add(new CellValue2((object)0d, 0, null));
				}
			}
		}
	}

	/// <summary>
	/// Text of the first expanded value through fmi(), or an empty string when expansion failed or
	/// gave nothing; useValues is passed as false, so cached values count only for the literal
	/// kinds.
	/// </summary>
	public string GetFirstValueText()
	{
		bool failed = false;
		ArrayList list = ExpandValuesChecked(false, false, ref failed);
		if (failed || list == null || list.Count == 0)
			return "";
		CellValue2 first = (CellValue2)list[0];
		return first.fmi();
	}

	/// <summary>
	/// Flattens the operand into CellValue2 items. Cached values win when useValues is set and are
	/// always used for the literal kinds; otherwise null tokens give null. Each reference token
	/// appends its cells in order, and failed is raised for a sheet outside the session. Once
	/// failed, the whole result is replaced by the cached values, or by an empty list when there
	/// are none.
	/// </summary>
	public ArrayList ExpandValuesChecked(bool asNumbers, bool useValues, ref bool failed)
	{
		failed = false;
		ArrayList result = new ArrayList();
		if (useValues && values != null && values.Count != 0)
		{
			ListUtil.aobq(values, result, asNumbers);
			return result;
		}
		if ((resultKind == ResultKind.Values || resultKind == ResultKind.Text) && values != null)
		{
			ListUtil.aobq(values, result, asNumbers);
			return result;
		}
		if (tokens == null)
			return null;
		int offset = 4;
		int index = 0;
		int bookIndex = 0;
		int sheetIndex = 0;
		DataSource data = null;
		while (offset < tokens.Length - 4)
		{
			byte token = tokens[offset];
			switch (token)
			{
				case 41:
				case 73:
				case 105:
					offset += 3;
					break;
				case 60:
				case 92:
				case 124:
					offset += 9;
					break;
				case 61:
				case 93:
				case 125:
					offset += 15;
					break;
				case 57:
				case 89:
				case 121:
				{
					index = BitConverter.ToInt16(tokens, offset + 1);
					// kdz(session, index) turns the name token's entry index into the sheet index
					// tested below.
					sheetIndex = session.qxj().kdz(session, index);
					RangeList names = session.qwo().omg(BitConverter.ToInt16(tokens, offset + 3) - 1);
					if (names == null)
					{
						offset += 7;
						break;
					}
					CellRange range = names.xni();
					// A name with no direct range is evaluated: an array result is flattened row
					// by row, skipping null rows, and a TableRange result becomes a CellRange on
					// its sheet when that sheet exists.
					if (range == null)
					{
						ResultWriter writer = new ResultWriter(session.qxd());
						ResultHandle handle = session.qyh().kck(names, (FieldValue)null);
						object evaluated = writer.ahon(handle, (FieldValue)null);
						if (evaluated is Array)
						{
							Array rows = (Array)evaluated;
							for (int i = 0; i < rows.Length; i++)
							{
								Array row = (Array)rows.GetValue(i);
								if (row == null)
									continue;
								for (int j = 0; j < row.Length; j++)
									result.Add(new CellValue2(row.GetValue(j), 0, null));
							}
							offset += 7;
							break;
						}
						if (evaluated is TableRange)
						{
							TableRange table = (TableRange)evaluated;
							sheetIndex = table.axts;
							if (sheetIndex >= 0 && sheetIndex < session.Count)
								range = new CellRange(table.axtu.abfu, table.axtu.abfw, table.axtu.abfv - table.axtu.abfu + 1, table.axtu.abfx - table.axtu.abfw + 1, session.qxe(table.axts).jnl());
						}
					}
					// Still unresolved: cached values are appended to what result already holds
					// and returned at once, skipping the remaining tokens.
					if (range == null)
					{
						if (values != null)
						{
							foreach (object value in values)
								result.Add(new CellValue2(value, 0, null));
							return result;
						}
						if (sheetIndex > session.Count)
						{
							failed = true;
							result.Add(new CellValue2((object)0d, 0, null));
						}
						offset += 7;
						break;
					}
					data = range.jug().jnl();
					AreaBounds bounds = range.juf();
					int firstRow = bounds.abfu;
					int firstColumn = bounds.abfw;
					int lastRow = bounds.abfv;
					int lastColumn = bounds.abfx;
					if (firstRow > lastRow)
					{
						int swap = firstRow;
						firstRow = lastRow;
						lastRow = swap;
					}
					if (firstColumn > lastColumn)
					{
						int swap = firstColumn;
						firstColumn = lastColumn;
						lastColumn = swap;
					}
					// For a name, a multi-row range yields only its first column; a 3-row by
					// 2-column range gives 3 values.
					if (firstRow == lastRow)
					{
						for (int column = firstColumn; column <= lastColumn; column++)
							AddValueCell(result, data, firstRow, column, asNumbers);
					}
					else
					{
						for (int row = firstRow; row <= lastRow; row++)
							AddValueCell(result, data, row, firstColumn, asNumbers);
					}
					offset += 7;
					break;
				}
				case 58:
				case 90:
				case 122:
				{
					index = BitConverter.ToUInt16(tokens, offset + 1);
					bookIndex = session.qxj().keb(index);
					sheetIndex = session.qxj().kea(index);
					int row = BitConverter.ToInt32(tokens, offset + 3);
					int column = BinaryHelper.altv(tokens, offset + 7);
					// Other books go through AddRangeValues; an unknown sheet adds 0.0 and sets
					// failed.
					if (bookIndex != session.qxp())
					{
						AddRangeValues(result, asNumbers, row, column, row, column, bookIndex, sheetIndex);
					}
					else if (sheetIndex < 0 || sheetIndex >= session.Count)
					{
						failed = true;
						result.Add(new CellValue2((object)0d, 0, null));
					}
					else
					{
						data = session.qxe(sheetIndex).jnl();
						AddValueCell(result, data, row, column, asNumbers);
					}
					offset += 9;
					break;
				}
				case 59:
				case 91:
				case 123:
				{
					index = BitConverter.ToUInt16(tokens, offset + 1);
					bookIndex = session.qxj().keb(index);
					sheetIndex = session.qxj().kea(index);
					int firstRow = BitConverter.ToInt32(tokens, offset + 3);
					int lastRow = BitConverter.ToInt32(tokens, offset + 7);
					int firstColumn = BinaryHelper.altv(tokens, offset + 11);
					int lastColumn = BinaryHelper.altv(tokens, offset + 13);
					if (firstRow > lastRow)
					{
						int swap = firstRow;
						firstRow = lastRow;
						lastRow = swap;
					}
					if (firstColumn > lastColumn)
					{
						int swap = firstColumn;
						firstColumn = lastColumn;
						lastColumn = swap;
					}
					if (bookIndex != session.qxp())
					{
						AddRangeValues(result, asNumbers, firstRow, firstColumn, lastRow, lastColumn, bookIndex, sheetIndex);
					}
					else if (sheetIndex < 0 || sheetIndex >= session.Count)
					{
						failed = true;
						result.Add(new CellValue2((object)0d, 0, null));
					}
					else
					{
						data = session.qxe(sheetIndex).jnl();
						if (firstRow == lastRow)
						{
							for (int column = firstColumn; column <= lastColumn; column++)
								AddValueCell(result, data, firstRow, column, asNumbers);
						}
						else
						{
							// Rows beyond data.adsn(0) get a blank CellValue2 built here,
							// following AddValueCell's empty-cell branch without calling adrv.
							int lastUsedRow = data.adsn(0);
							for (int row = firstRow; row <= lastRow; row++)
							{
								if (row <= lastUsedRow)
								{
									AddValueCell(result, data, row, firstColumn, asNumbers);
									continue;
								}
								SheetData info = null;
								CellValue2 placeholder = new CellValue2();
								result.Add(placeholder);
								if (data.adte(row) == 0d || data.adta(firstColumn) == 0d)
									placeholder.fme = false;
								placeholder.fmf = true;
								placeholder.fmh = DataType.Blank;
								info = ListUtil.aobq(data, row, firstColumn);
								if (!asNumbers)
									placeholder.fmb = "";
								else
									placeholder.fmb = 0d;
								if (info != null)
								{
									placeholder.fmc = info.alyo();
									placeholder.fmd = info.alyq();
									placeholder.fmg = info.alza();
								}
							}
						}
					}
					offset += 15;
					break;
				}
				default:
					offset++;
					break;
			}
		}
		if (failed)
		{
			result = new ArrayList();
			if (values != null)
				ListUtil.aobq(values, result, asNumbers);
		}
		return result;
	}

	/// <summary>
	/// Builds one CellValue2 for a cell, appends it to list and returns it so CollectValues can
	/// test fmf. fme is only ever cleared here, when adte for the row or adta for the column is
	/// zero; fmf is true for an absent or Blank field. Blank values become an empty string or 0.0
	/// by asNumbers, while other values come from GetFieldObject whatever asNumbers is.
	/// </summary>
	public CellValue2 AddValueCell(ArrayList list, DataSource data, int row, int column, bool asNumbers)
	{
		SheetData info = null;
		FieldValue field = null;
		CellValue2 value = new CellValue2();
		if (data.adte(row) == 0d || data.adta(column) == 0d)
			value.fme = false;
		field = data.adrv(row, column);
		if (field == null)
		{
			value.fmf = true;
			value.fmh = DataType.Blank;
			// An empty cell still takes fmc, fmd and fmg from ListUtil.aobq(data, row, column)
			// when that returns info.
			info = ListUtil.aobq(data, row, column);
			if (!asNumbers)
				value.fmb = "";
			else
				value.fmb = 0d;
			if (info != null)
			{
				value.fmc = info.alyo();
				value.fmd = info.alyq();
				value.fmg = info.alza();
			}
		}
		else
		{
			value.fmf = false;
			value.fmh = field.rvl();
			DataType type = field.rvl();
			if (type == DataType.Blank)
			{
				value.fmf = true;
				if (!asNumbers)
					value.fmb = "";
				else
					value.fmb = 0d;
			}
			else
			{
				value.fmb = GetFieldObject(field);
			}
			if (field.rwd())
				info = field.rwc();
			// Without info, fmd and fmc get defaults while fmg keeps the constructor's value.
			if (info == null)
			{
				value.fmd = "";
				value.fmc = 0;
			}
			else
			{
				value.fmd = info.alyq();
				value.fmc = info.alyo();
				value.fmg = info.alza();
			}
		}
		list.Add(value);
		return value;
	}

	/// <summary>
	/// Booleans give 1 or 0, numbers and date-times their rvx value, anything else or any exception
	/// 0.0.
	/// </summary>
	private double GetFieldNumber(FieldValue field)
	{
		double result = 0d;
		try
		{
			switch (field.rvl())
			{
				case DataType.Boolean:
					result = field.rvz() ? 1 : 0;
					break;
				case DataType.Number:
				case DataType.DateTime:
					result = field.rvx();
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
	/// Boxed value by the field's rvl type; unknown types and exceptions give a boxed int 0, not a
	/// double, so an is-double test on that result is false.
	/// </summary>
	private object GetFieldObject(FieldValue field)
	{
		object result = null;
		try
		{
			switch (field.rvl())
			{
				case DataType.Boolean:
					result = field.rxc();
					break;
				case DataType.Number:
				case DataType.DateTime:
					result = field.rvx();
					break;
				case DataType.String:
				case DataType.Blank:
				case DataType.Error:
				case DataType.Formula:
					result = field.rvq();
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
	/// Without tokens, the current book and CellReferenceIndex are returned; otherwise both indices
	/// are resolved from the unsigned 16-bit value that follows the first token code.
	/// </summary>
	public void GetPosition(out int bookIndex, out int sheetIndex)
	{
		if (tokens == null)
		{
			bookIndex = session.qxp();
			sheetIndex = CellReferenceIndex;
			return;
		}
		int offset = 4;
		int index = BitConverter.ToUInt16(tokens, offset + 1);
		sheetIndex = session.qxj().kea(index);
		bookIndex = session.qxj().keb(index);
	}

	/// <summary>
	/// Sheet-side counterpart of GetPosition, reading the same first-token entry index.
	/// </summary>
	public int GetReferenceIndex()
	{
		if (tokens == null)
			return CellReferenceIndex;
		int offset = 4;
		int index = BitConverter.ToUInt16(tokens, offset + 1);
		return session.qxj().kea(index);
	}

	/// <summary>
	/// Encodes a comma-separated list of references as one buffer: each part is parsed alone with
	/// ParseReference, its 4-byte head and 4-byte tail are removed, and the bodies are joined
	/// behind a 3-byte header, with separator byte 16 after every part from the second on and
	/// closing byte 21. The two bytes after the header code hold size - 4.
	/// </summary>
	private void BuildUnion(string[] parts)
	{
		// Only outer parentheses are removed: the first character of the first part and the last
		// character of the last part.
		if (parts[0][0] == '(')
		{
			parts[0] = parts[0].Substring(1);
			string last = parts[parts.Length - 1];
			parts[parts.Length - 1] = last.Substring(0, last.Length - 1);
		}
		session.qxp();
		for (int i = 0; i < parts.Length; i++)
			parts[i] = parts[i].Trim();
		if (parts.Length > 0 && parts[0][0] == '=')
			parts[0] = parts[0].Substring(1);
		ArrayList items = new ArrayList(parts.Length);
		// size counts the header, one separator per part after the first and the closing byte.
		// Example: two area parts give 5 + 15 + 15 = 35, a 43-byte buffer with 35 in bytes 0 to 3,
		// 31 in bytes 5 and 6, and bytes 39 to 42 left zero.
		int size = 3 + parts.Length - 1 + 1;
		for (int i = 0; i < parts.Length; i++)
		{
			string part = parts[i];
			byte[] encoded = ParseReference(part);
			// A part that ParseReference answers with null makes encoded.Length throw
			// NullReferenceException.
			byte[] item = new byte[encoded.Length - 8];
			Array.Copy(encoded, 4, item, 0, item.Length);
			items.Add(item);
			size += item.Length;
		}
		byte[] result = new byte[size + 8];
		Array.Copy(BitConverter.GetBytes(size), 0, result, 0, 4);
		int offset = 4;
		result[offset] = 41;
		Array.Copy(BitConverter.GetBytes((ushort)(size - 4)), 0, result, offset + 1, 2);
		offset += 3;
		for (int i = 0; i < items.Count; i++)
		{
			byte[] item = (byte[])items[i];
			Array.Copy(item, 0, result, offset, item.Length);
			offset += item.Length;
			if (i > 0)
			{
				result[offset] = 16;
				offset++;
			}
		}
		result[offset++] = 21;
		tokens = result;
		// The union kind is set after tokens, so ParseText returns null without classifying by
		// length.
		resultKind = ResultKind.Union;
	}

	/// <summary>
	/// Maps a sheet of the current book to the entry index stored in tokens, through
	/// session.qxj().kdy.
	/// </summary>
	internal int ConvertIndex(int sheetIndex)
	{
		return session.qxj().kdy(session.qxp(), sheetIndex);
	}

	/// <summary>
	/// Case-insensitive by upper-casing both sides; the first match wins, and -1 means no sheet has
	/// the name.
	/// </summary>
	internal int FindSheetIndex(string name)
	{
		int result = -1;
		for (int i = 0; i < session.Count; i++)
		{
			if (name.ToUpper() == session.qxe(i).jns().ToUpper())
			{
				result = i;
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// Null or empty text leaves the operand without values or tokens; other text goes to
	/// ParseText, which sets tokens and resultKind as side effects.
	/// </summary>
	private ArrayList ParseValues(string text)
	{
		if (text == null || text == "")
			return null;
		values = ParseText(text);
		return values;
	}

	/// <summary>
	/// Cached values decide when the references fail AreReferencesValid, null tokens included.
	/// Areas count rows, or columns for a single row: A1:C1 gives 3, A1:C5 gives 5. Names use the
	/// range's juh(), or jui() when juh() is 1. Unions sum per token, 1 per cell and rows or else
	/// columns per area, so a 2-row by 3-column area adds 2. Any other kind throws
	/// FormulaException.
	/// </summary>
	public int CountValues()
	{
		if (values != null && !AreReferencesValid())
			return values.Count;
		switch (resultKind)
		{
			case ResultKind.None:
				return 0;
			case ResultKind.Values:
			case ResultKind.Text:
				if (values == null)
					return 0;
				return values.Count;
			case ResultKind.Cell:
				return 1;
			case ResultKind.Area:
			{
				int rows = GetRowIndex() - GetFirstRow() + 1;
				if (rows != 1)
					return rows;
				return GetColumnEnd() - GetColumnStart() + 1;
			}
			case ResultKind.Name:
			{
				CellRange range = GetRange();
				if (range == null)
					return 0;
				if (range.juh() == 1)
					return range.jui();
				return range.juh();
			}
			case ResultKind.Union:
			{
				if (tokens == null)
					return 0;
				int count = 0;
				int offset = 4;
				while (offset < tokens.Length - 4)
				{
					byte token = tokens[offset];
					switch (token)
					{
						case 41:
						case 73:
						case 105:
							offset += 3;
							break;
						case 58:
						case 90:
						case 122:
							count++;
							offset += 9;
							break;
						case 59:
						case 91:
						case 123:
						{
							int firstRow = BitConverter.ToInt32(tokens, offset + 3);
							int lastRow = BitConverter.ToInt32(tokens, offset + 7);
							int firstColumn = BinaryHelper.altv(tokens, offset + 11);
							int lastColumn = BinaryHelper.altv(tokens, offset + 13);
							if (firstRow > lastRow)
							{
								int swap = firstRow;
								firstRow = lastRow;
								lastRow = swap;
							}
							if (firstColumn > lastColumn)
							{
								int swap = firstColumn;
								firstColumn = lastColumn;
								lastColumn = swap;
							}
							if (firstRow != lastRow)
								count += lastRow - firstRow + 1;
							else
								count += lastColumn - firstColumn + 1;
							offset += 15;
							break;
						}
						case 60:
						case 92:
						case 124:
							offset += 9;
							break;
						case 61:
						case 93:
						case 125:
							offset += 15;
							break;
						default:
							offset++;
							break;
					}
				}
				return count;
			}
			default:
				throw new FormulaException(ErrorCode.InvalidValue, RecordTableEnumerator.b(string.Empty, 18));
		}
	}

	/// <summary>
	/// Requires non-empty text, as ParseValues ensures. Braced text is an array constant returned
	/// as values; otherwise a comma list of several parts becomes a union, and a single reference
	/// is parsed into tokens with null returned.
	/// </summary>
	private ArrayList ParseText(string text)
	{
		if (text[0] == '{')
		{
			if (text[text.Length - 1] != '}')
				throw new FormulaException(ErrorCode.InvalidValue, RecordTableEnumerator.b(string.Empty, 18));
			string inner = text.Substring(1, text.Length - 2).Trim();
			if (inner == "")
				throw new FormulaException(ErrorCode.InvalidValue, RecordTableEnumerator.b(string.Empty, 18));
			ArrayList list = new ArrayList();
			// Items are split on commas by StringHelper.ajhj and checked in order; the first item
			// that no branch accepts switches the whole array to Text.
			string[] items = StringHelper.ajhj(inner, ',');
			resultKind = ResultKind.Values;
			for (int i = 0; i < items.Length; i++)
			{
				items[i] = items[i].Trim();
				try
				{
					if (BoolParser.axxw(items[i]))
					{
						double number = DoubleParser.akgd(items[i]);
						list.Add(number);
					}
					else if (NumberChecker.vrr(items[i]))
					{
						list.Add(items[i]);
					}
					else if (items[i].ToUpper() == RecordTableEnumerator.b(string.Empty, 18))
					{
						list.Add(1d);
					}
					else if (items[i].ToUpper() == RecordTableEnumerator.b(string.Empty, 18))
					{
						list.Add(0d);
					}
					else
					{
						resultKind = ResultKind.Text;
						break;
					}
				}
				catch (Exception)
				{
					// Any parse error inside an item becomes a FormulaException with InvalidValue.
					throw new FormulaException(ErrorCode.InvalidValue, RecordTableEnumerator.b(string.Empty, 18));
				}
			}
			if (resultKind != ResultKind.Text)
				return list;
			// In Text mode every item is kept as a string, with one enclosing quote removed from
			// each side and the rest trimmed. Example: {1, "a"} gives the strings 1 and a.
			list.Clear();
			for (int i = 0; i < items.Length; i++)
			{
				string item = items[i].Trim();
				if (item != null && item != "" && item[0] == '"')
					item = item.Substring(1, item.Length - 2).Trim();
				list.Add(item);
			}
			return list;
		}
		// The comma alone does not decide: a union is built only when ListUtil.aobq splits the
		// text into more than one part.
		if (text.IndexOf(',') != -1)
		{
			string[] parts = ListUtil.aobq(text);
			if (parts.Length > 1)
			{
				BuildUnion(parts);
				return null;
			}
		}
		// Parentheses around a single reference are removed before parsing.
		if (text[0] == '(' && text[text.Length - 1] == ')')
			text = text.Substring(1, text.Length - 2);
		tokens = ParseReference(text);
		if (resultKind == ResultKind.Name || tokens == null)
			return null;
		// A 17-byte buffer is a cell; any other non-name buffer, including a copied name body, is
		// classed as an area.
		if (tokens.Length == 17)
			resultKind = ResultKind.Cell;
		else
			resultKind = ResultKind.Area;
		return null;
	}

	/// <summary>
	/// Encodes a reference to a sheet not found in the session; StringHelper.ajhm gives the entry
	/// index first and the book index second. A colon makes a 23-byte area, a parseable address a
	/// 17-byte cell, and anything else is looked up case-insensitively among the book's names,
	/// throwing NameNotFound when absent. The entry index is written into bytes 5 and 6 last, for
	/// all three shapes.
	/// </summary>
	private byte[] ParseExternalReference(string sheetName, string reference)
	{
		int bookIndex = 0;
		int referenceIndex = 0;
		int[] info = StringHelper.ajhm(session, sheetName);
		referenceIndex = info[0];
		bookIndex = info[1];
		int colon = reference.IndexOf(':');
		int row = 0;
		int column = 0;
		byte[] result = null;
		int offset = 0;
		if (colon != -1)
		{
			resultKind = ResultKind.Area;
			result = new byte[23];
			result[offset] = 15;
			offset = 4;
			result[offset] = 59;
			string first = reference.Substring(0, colon).Trim();
			// The first corner fills the first-row field at +3 and first-column field at +11; the
			// second corner fills +7 and +13.
			ParseCellAddress(first, true, out row, out column);
			BinaryHelper.altw(result, offset + 3, row, 0, true, false);
			BinaryHelper.altu(result, offset + 11, column, 0, true, false);
			string second = reference.Substring(colon + 1).Trim();
			ParseCellAddress(second, true, out row, out column);
			BinaryHelper.altw(result, offset + 7, row, 0, true, false);
			BinaryHelper.altu(result, offset + 13, column, 0, true, false);
		}
		else if (ParseCellAddress(reference, false, out row, out column))
		{
			result = new byte[17];
			result[offset] = 9;
			offset = 4;
			result[offset] = 58;
			resultKind = ResultKind.Cell;
			BinaryHelper.altw(result, offset + 3, row, 0, true, false);
			BinaryHelper.altu(result, offset + 7, column, 0, true, false);
		}
		else
		{
			DataArray book = session.qwv().agxp(bookIndex);
			int nameIndex = -1;
			for (int i = 0; i < book.alex().Count; i++)
			{
				NameEntry entry = (NameEntry)book.alex()[i];
				if (entry.auln().ToUpper() == reference.ToUpper())
				{
					nameIndex = i;
					break;
				}
			}
			if (nameIndex == -1)
				throw new FormulaException(ErrorCode.NameNotFound, RecordTableEnumerator.b(string.Empty, 14));
			result = new byte[15];
			result[0] = 7;
			offset = 4;
			result[offset] = 57;
			// The name is stored one-based; readers subtract 1 before calling omg.
			Array.Copy(BitConverter.GetBytes((ushort)nameIndex + 1), 0, result, offset + 3, 2);
			resultKind = ResultKind.Name;
		}
		Array.Copy(BitConverter.GetBytes((ushort)referenceIndex), 0, result, 5, 2);
		return result;
	}

	/// <summary>
	/// Turns one reference text into a token buffer and sets resultKind. The text is upper-cased
	/// and a leading '=' dropped; a sheet prefix found by the first pattern selects the sheet, and
	/// a sheet name not in the session sends the rest to ParseExternalReference. What remains is
	/// tried as an area, then a fixed special text, then a cell address, and last as a defined
	/// name.
	/// </summary>
	private byte[] ParseReference(string text)
	{
		if (text[0] != '=')
			text = text.ToUpper();
		else
			text = text.Substring(1).ToUpper();
		Regex regex = new Regex(RecordTableEnumerator.b(string.Empty, 12));
		Match sheetMatch = regex.Match(text);
		int sheetIndex = CellReferenceIndex;
		bool hasSheet = false;
		string sheetName = null;
		if (sheetMatch.Success)
		{
			hasSheet = true;
			resultKind = ResultKind.Cell;
			sheetName = text.Substring(0, sheetMatch.Index).Trim();
			// Only names wrapped in single quotes on both ends are unquoted; an empty name after
			// unquoting throws InvalidSheetName.
			if (sheetName[0] == '\'' && sheetName[sheetName.Length - 1] == '\'')
			{
				sheetName = sheetName.Substring(1, sheetName.Length - 2);
				sheetName = sheetName.Replace(RecordTableEnumerator.b(string.Empty, 12), RecordTableEnumerator.b(string.Empty, 12));
				if (sheetName == null || sheetName == "")
					throw new FormulaException(ErrorCode.InvalidSheetName, RecordTableEnumerator.b(string.Empty, 12));
			}
			sheetIndex = FindSheetIndex(sheetName);
			text = text.Substring(sheetMatch.Index + 1).Trim();
			if (sheetIndex == -1)
				return ParseExternalReference(sheetName, text);
		}
		regex = new Regex(RecordTableEnumerator.b(string.Empty, 12));
		// The entry index is taken from the chosen sheet before the shape is known and written
		// into bytes 5 and 6 at the end, except on the early returns.
		int referenceIndex = ConvertIndex(sheetIndex);
		Match areaMatch = regex.Match(text);
		int row = 0;
		int column = 0;
		byte[] result = null;
		int offset = 0;
		if (areaMatch.Success)
		{
			resultKind = ResultKind.Area;
			result = new byte[23];
			result[0] = 15;
			offset = 4;
			result[offset] = 59;
			string first = text.Substring(0, areaMatch.Index).Trim();
			ParseCellAddress(first, true, out row, out column);
			BinaryHelper.altw(result, offset + 3, row, 0, true, false);
			BinaryHelper.altu(result, offset + 11, column, 0, true, false);
			string second = text.Substring(areaMatch.Index + 1).Trim();
			ParseCellAddress(second, true, out row, out column);
			BinaryHelper.altw(result, offset + 7, row, 0, true, false);
			BinaryHelper.altu(result, offset + 13, column, 0, true, false);
		}
		else if (text.ToUpper() == RecordTableEnumerator.b(string.Empty, 12))
		{
			// This special text gets a 17-byte buffer with code 60 and no row or column, a code
			// AreReferencesValid rejects and IsErrorReference reports.
			result = new byte[17];
			result[offset] = 9;
			offset = 4;
			result[offset] = 60;
		}
		else if (ParseCellAddress(text, false, out row, out column))
		{
			result = new byte[17];
			result[offset] = 9;
			offset = 4;
			result[offset] = 58;
			resultKind = ResultKind.Cell;
			BinaryHelper.altw(result, offset + 3, row, 0, true, false);
			BinaryHelper.altu(result, offset + 7, column, 0, true, false);
		}
		else
		{
			// With a sheet prefix only that sheet's scope is searched; without one the cell's
			// scope from cell.jpr() comes first and then the global scope, which also switches the
			// entry index to the one kdy gives for 65535.
			sheetIndex = hasSheet ? sheetIndex : -1;
			bool global = false;
			int nameIndex = -1;
			if (hasSheet)
			{
				nameIndex = session.qwo().omg(text, sheetIndex);
			}
			else
			{
				nameIndex = session.qwo().omg(text, cell.jpr());
				if (nameIndex == -1)
				{
					nameIndex = session.qwo().omg(text, -1);
					global = true;
					referenceIndex = session.qxj().kdy(session.qxp(), 65535);
				}
			}
			// Text that is no name must match the last pattern to give null, which leaves tokens
			// null; otherwise InvalidReference is thrown.
			if (nameIndex == -1)
			{
				regex = new Regex(RecordTableEnumerator.b(string.Empty, 12));
				Match match = regex.Match(text);
				if (!match.Success)
					throw new FormulaException(ErrorCode.InvalidReference, RecordTableEnumerator.b(string.Empty, 12));
				return null;
			}
			RangeList names = session.qwo().omg(nameIndex);
			// A name found in the cell's own scope is inlined: a copy of its token bytes from
			// xmh() is returned, or null when it has none, and resultKind is left for ParseText to
			// set.
			if (!hasSheet && !global)
			{
				byte[] nameTokens = names.xmh();
				result = nameTokens;
				if (nameTokens != null)
				{
					result = new byte[nameTokens.Length];
					Array.Copy(nameTokens, result, nameTokens.Length);
				}
				return result;
			}
			// Sheet-qualified and global names get a 15-byte name token with the one-based index
			// at +3.
			result = new byte[15];
			result[offset] = 7;
			offset = 4;
			result[offset] = 57;
			Array.Copy(BitConverter.GetBytes((ushort)nameIndex + 1), 0, result, offset + 3, 2);
			resultKind = ResultKind.Name;
		}
		Array.Copy(BitConverter.GetBytes((ushort)referenceIndex), 0, result, 5, 2);
		return result;
	}

	/// <summary>
	/// Wraps AddressParser.kaq, discarding its four extra flags and returning whether the address
	/// parsed.
	/// </summary>
	private bool ParseCellAddress(string address, bool relaxed, out int row, out int column)
	{
		bool option1 = false;
		bool option2 = false;
		bool option3 = false;
		bool option4 = false;
		bool parsed = AddressParser.kaq(address, out row, out column, relaxed, ref option1, ref option2, ref option3, ref option4);
		return parsed;
	}

	/// <summary>
	/// True only for a 23-byte single-area buffer whose two row fields differ; a one-row area
	/// across several columns returns false.
	/// </summary>
	public bool IsMultiCellRange()
	{
		if (tokens == null)
			return false;
		if (tokens.Length != 23)
			return false;
		int offset = 4;
		return BitConverter.ToInt32(tokens, offset + 3) != BitConverter.ToInt32(tokens, offset + 7);
	}

	/// <summary>
	/// Null for any kind but Name or when the name has no range list. Codes 35, 67 and 99 carry the
	/// one-based name index right after the code; the other handled codes carry it at +3 and are
	/// used only when kdz(session, index) is not -1.
	/// </summary>
	public CellRange GetRange()
	{
		if (resultKind != ResultKind.Name)
			return null;
		RangeList names = null;
		int offset = 4;
		byte token = tokens[offset];
		switch (token)
		{
			case 35:
			case 67:
			case 99:
				names = session.qwo().omg(BitConverter.ToInt16(tokens, offset + 1) - 1);
				break;
			case 57:
			case 89:
			case 105:
			{
				int index = BitConverter.ToInt16(tokens, offset + 1);
				int sheetIndex = session.qxj().kdz(session, index);
				if (sheetIndex != -1)
					names = session.qwo().omg(BitConverter.ToInt16(tokens, offset + 3) - 1);
				break;
			}
		}
		if (names != null)
			return names.xni();
		return null;
	}

	/// <summary>
	/// Reads the int at +3 of the first token for any kind, which is a cell's row or an area's
	/// first row.
	/// </summary>
	public int GetFirstRow()
	{
		if (tokens != null)
		{
			int offset = 4;
			return BitConverter.ToInt32(tokens, offset + 3);
		}
		return 0;
	}

	/// <summary>
	/// First column: +7 for a cell, +11 for an area, 0 for other kinds or no tokens.
	/// </summary>
	public int GetColumnStart()
	{
		if (tokens == null)
			return 0;
		int offset = 4;
		switch (resultKind)
		{
			case ResultKind.Cell:
				return BinaryHelper.altv(tokens, offset + 7);
			case ResultKind.Area:
				return BinaryHelper.altv(tokens, offset + 11);
		}
		return 0;
	}

	/// <summary>
	/// A cell's row, or an area's second row field, so CountValues can subtract GetFirstRow.
	/// </summary>
	public int GetRowIndex()
	{
		if (tokens == null)
			return 0;
		int offset = 4;
		switch (resultKind)
		{
			case ResultKind.Cell:
				return BitConverter.ToInt32(tokens, offset + 3);
			case ResultKind.Area:
				return BitConverter.ToInt32(tokens, offset + 7);
		}
		return 0;
	}

	/// <summary>
	/// Last column: the cell's own column, or the area field at +13.
	/// </summary>
	public int GetColumnEnd()
	{
		if (tokens == null)
			return 0;
		int offset = 4;
		switch (resultKind)
		{
			case ResultKind.Cell:
				return BinaryHelper.altv(tokens, offset + 7);
			case ResultKind.Area:
				return BinaryHelper.altv(tokens, offset + 13);
		}
		return 0;
	}

	public ResultKind GetResultKind()
	{
		return resultKind;
	}

	public void SetResultKind(ResultKind value)
	{
		resultKind = value;
	}

	/// <summary>
	/// Copies another operand, taken directly or from a FormulaWrapper through pdg(), then rewrites
	/// the indices in the copied tokens for their new place; any other FormulaBase type makes the
	/// cast throw InvalidCastException. The values list is new but holds the same items, while the
	/// token bytes are fully copied, so rewriting never touches the source.
	/// </summary>
	public void CopyFrom(FormulaBase source, int position, EvalContext context)
	{
		FormulaExpression other = null;
		if (source is FormulaExpression)
			other = (FormulaExpression)source;
		else
			other = ((FormulaWrapper)source).pdg();
		resultKind = other.resultKind;
		if (other.values != null)
		{
			values = new ArrayList(other.values.Count);
			values.AddRange(other.values);
		}
		if (other.tokens == null)
		{
			tokens = null;
			return;
		}
		tokens = new byte[other.tokens.Length];
		Array.Copy(other.tokens, tokens, tokens.Length);
		// Rewriting is skipped when context.zhk is set, or when zhm is SameWorkbook and both
		// operands share one session.
		if (context.zhk)
			return;
		bool sameSession = ReferenceEquals(other.session, session);
		if (context.zhm == ErrorLevel.SameWorkbook && sameSession)
			return;
		// Fallback entry index for references IndexResolver.icr cannot map, looked up for 65535,
		// 65535 and created through kdy when the lookup gives -1.
		int defaultIndex = session.qxj().kdz(session.qxp(), 65535, 65535);
		if (defaultIndex == -1)
			defaultIndex = session.qxj().kdy((ushort)session.qxp(), (ushort)65535, (ushort)65535);
		byte[] data = tokens;
		int offset = 4;
		// data and tokens are the same array, so each write is seen by later reads of tokens.
		while (offset < data.Length - 4)
		{
			byte token = data[offset];
			switch (token)
			{
				case 41:
				case 73:
				case 105:
					offset += 3;
					break;
				case 57:
				case 89:
				case 121:
				{
					int index = BitConverter.ToUInt16(tokens, offset + 1);
					CellEntry entry = other.session.qxj().kdz(index);
					// zht maps old entry indices to new ones and zhn old zero-based name indices
					// to new ones, with a null entry meaning no mapping; the name index is
					// remapped only when the entry belongs to the source's own book.
					if (context.zht[index] != null)
					{
						index = (int)context.zht[index];
						Array.Copy(BitConverter.GetBytes((ushort)index), 0, data, offset + 1, 2);
					}
					if (entry.idc == other.session.qxp())
					{
						int nameIndex = BitConverter.ToUInt16(tokens, offset + 3) - 1;
						if (context.zhn[nameIndex] != null)
						{
							nameIndex = (int)context.zhn[nameIndex];
							Array.Copy(BitConverter.GetBytes(nameIndex + 1), 0, data, offset + 3, 2);
						}
					}
					offset += 7;
					break;
				}
				case 58:
				case 59:
				case 90:
				case 91:
				case 122:
				case 123:
				{
					int index = BitConverter.ToUInt16(tokens, offset + 1);
					if (context.zht[index] != null)
					{
						index = (int)context.zht[index];
						Array.Copy(BitConverter.GetBytes((ushort)index), 0, data, offset + 1, 2);
					}
					else if (!sameSession)
					{
						// Without a mapping, a reference from another session is resolved by
						// IndexResolver.icr with both maps passed in, and -1 falls back to
						// defaultIndex.
						index = IndexResolver.icr(index, other.session, session, context.zht, context.zhu);
						if (index == -1)
							index = defaultIndex;
						Array.Copy(BitConverter.GetBytes((ushort)index), 0, data, offset + 1, 2);
					}
					// The code byte is read again to pick the 9-byte cell length or the 15-byte
					// area length, since both share this branch.
					byte kind = data[offset];
					if (kind == 58 || kind == 90 || kind == 122)
						offset += 9;
					else
						offset += 15;
					break;
				}
				case 60:
				case 92:
				case 124:
					offset += 9;
					break;
				case 61:
				case 93:
				case 125:
					offset += 15;
					break;
				case 35:
				case 67:
				case 99:
				{
					// This name token holds its one-based index right after the code and is 5
					// bytes long.
					int nameIndex = BitConverter.ToUInt16(tokens, offset + 1) - 1;
					if (context.zhn[nameIndex] != null)
					{
						nameIndex = (int)context.zhn[nameIndex];
						Array.Copy(BitConverter.GetBytes(nameIndex + 1), 0, data, offset + 1, 2);
					}
					offset += 5;
					break;
				}
				default:
					offset++;
					break;
			}
		}
	}

	/// <summary>
	/// When TokenValidator.aluj returns true, the tokens are dropped and the operand becomes
	/// literal: without cached values it becomes the single value 0.0 with kind Values, and with
	/// them a reference kind becomes Text if any value is a string or bool, otherwise Values. Null
	/// tokens or a false result leave everything unchanged, and Values or Text keep their kind.
	/// </summary>
	public void Serialize()
	{
		if (tokens == null)
			return;
		if (!TokenValidator.aluj(tokens, -1, -1, session))
			return;
		tokens = null;
		if (values == null)
		{
			values = new ArrayList();
			values.Add(0d);
			resultKind = ResultKind.Values;
			return;
		}
		switch (resultKind)
		{
			case ResultKind.None:
			case ResultKind.Cell:
			case ResultKind.Area:
			case ResultKind.Name:
			case ResultKind.Union:
				foreach (object value in values)
				{
					if (value != null && (value is string || value is bool))
					{
						resultKind = ResultKind.Text;
						return;
					}
				}
				resultKind = ResultKind.Values;
				return;
			default:
				return;
		}
	}

	/// <summary>
	/// Builds a FormulaWrapper on the same session and cell, giving it a new list holding the same
	/// values, the buffer TokenReader.ajjc returns and the current kind through the pdf overloads.
	/// </summary>
	internal FormulaWrapper Copy()
	{
		FormulaWrapper copy = new FormulaWrapper(session, cell);
		if (values != null)
		{
			copy.pdf(new ArrayList());
			copy.__n4e07408562bedb8b60ce05c1().AddRange(values);
		}
		if (tokens != null)
			copy.pdf(TokenReader.ajjc(tokens, -1));
		copy.pdf(resultKind);
		return copy;
	}
}
