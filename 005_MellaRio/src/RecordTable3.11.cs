/*
 * Holds worksheet cell-table operations: reading a rectangle of cell kinds, handing range writes
 * to one of two writers chosen by a book setting, rewriting cell text, removing repeated rows
 * inside a region, passing formula text back to its cells, collecting cells that match a given
 * column and row, and building a cell style. Most methods walk the rows from agqj() and reach
 * cells either by position within a row (akdj) or by absolute column (akdo). Duplicate removal
 * first marks every repeated row and only then deletes, so the row comparison never sees shifted
 * data.
 */
using System.Collections;

internal partial class RecordTable3
	: System.Collections.IEnumerable
{
	public CellKind6[,] ReadRegion(int firstRow, int firstColumn, int rowCount, int columnCount)
	{
		// An empty dimension returns null, not a zero-sized array, so callers must check for null.
		if (rowCount == 0 || columnCount == 0)
		{
			return null;
		}
		// The bounds are passed as inclusive last positions, e.g. firstRow 2 with rowCount 3 gives
		// last row 4.
		NameValidator.bbka(firstRow, firstColumn, firstRow + rowCount - 1, firstColumn + columnCount - 1);
		CellKind6[,] kinds = new CellKind6[rowCount, columnCount];
		for (int row = 0; row < rowCount; row++)
		{
			// A row that is absent or holds no cells fills its whole output row with Blank.
			CellRow cellRow = agpr.wdc(firstRow + row, true, false);
			if (cellRow == null || cellRow.akdf() == 0)
			{
				for (int column = 0; column < columnCount; column++)
				{
					kinds[row, column] = CellKind6.Blank;
				}
			}
			else
			{
				for (int column = 0; column < columnCount; column++)
				{
					// akdo takes an absolute column, so the array offset is shifted by
					// firstColumn.
					Cell4 cell = cellRow.akdo(column + firstColumn);
					if (cell == null)
					{
						kinds[row, column] = CellKind6.Blank;
					}
					else
					{
						kinds[row, column] = cell.GetKind();
					}
				}
			}
		}
		return kinds;
	}

	public void ApplyRange(CellBounds bounds, int index, AggregateKind kind, int[] columns)
	{
		checked
		{
			// Always forwards with the fixed flags true, false, true.
			this.ApplyRangeDetailed(bounds, index, kind, columns, true, false, true);
		}
	}

	public void ApplyRangeDetailed(CellBounds bounds, int index, AggregateKind kind, int[] columns, bool option1, bool option2, bool option3)
	{
		// A null column list makes the call do nothing.
		if (columns != null)
		{
			// Both writers get identical arguments; only the afpr() result decides which one runs.
			if (!this.Book().tdi().afpr())
			{
				new FallbackWriter(this).avgf(bounds, index, kind, columns, option1, option2, option3);
			}
			else
			{
				new RangeWriter(this).hpd(bounds, index, kind, columns, option1, option2, option3);
			}
		}
	}

	/// <summary>
	/// Overwrites the raw text of every cell that has a value with its display value.
	/// </summary>
	public void ProcessRows()
	{
		for (int index = 0; index < this.agqj().Count; index++)
		{
			CellRow row = this.agqj().wdd(index);
			int count = row.akdf();
			for (int position = 0; position < count; position++)
			{
				Cell4 currCell = row.akdj(position);
				if (currCell.HasCellValue())
				{
					currCell.SetRawText(currCell.GetDisplayValue());
				}
			}
		}
	}

	public void WalkRegion(int firstRow, int firstColumn, int lastRow, int lastColumn)
	{
		// lastRow is capped at GetCount(0); a result of -1, or a range that ends before it starts,
		// exits with nothing removed.
		if (lastRow > this.GetCount(0))
		{
			lastRow = this.GetCount(0);
		}
		if (lastRow == -1 || lastRow < firstRow)
		{
			return;
		}
		// One flag per row in the range, indexed relative to firstRow, marking rows that repeat an
		// earlier kept row.
		bool[] duplicates = new bool[lastRow - firstRow + 1];
		for (int row = firstRow; row <= lastRow; row++)
		{
			if (duplicates[row - firstRow])
			{
				continue;
			}
			CellRow current = this.agqu(row);
			for (int other = row + 1; other <= lastRow; other++)
			{
				if (duplicates[other - firstRow])
				{
					continue;
				}
				bool same = true;
				CellRow candidate = this.agqu(other);
				// When both rows are absent the column loop is skipped and same stays true, so the
				// later row is marked.
				if (current != null || candidate != null)
				{
					for (int column = firstColumn; column <= lastColumn; column++)
					{
						Cell4 left = current == null ? null : current.akdo(column);
						Cell4 right = candidate == null ? null : candidate.akdo(column);
						// A missing cell and a Blank cell count as equal to each other.
						if (left == null || left.GetKind() == CellKind6.Blank)
						{
							if (right == null || right.GetKind() == CellKind6.Blank)
							{
								continue;
							}
							same = false;
							break;
						}
						if (right == null)
						{
							same = false;
							break;
						}
						CellKind6 kind = left.GetKind();
						if (kind != right.GetKind())
						{
							same = false;
							break;
						}
						// Matching display values settle equality; otherwise the comparison falls
						// back to the typed value for the kind.
						if (left.GetDisplayValue() == right.GetDisplayValue())
						{
							continue;
						}
						bool equal;
						switch (kind)
						{
							case CellKind6.Boolean:
								equal = left.ToBoolean() == right.ToBoolean();
								break;
							case CellKind6.Error:
								equal = left.ubd() == right.ubd();
								break;
							case CellKind6.String:
								equal = left.Text() == right.Text();
								break;
							case CellKind6.Blank:
								equal = true;
								break;
							case CellKind6.Number:
								equal = left.ToDouble() == right.ToDouble();
								break;
							case CellKind6.Formula:
								equal = left.Text() == right.Text();
								break;
							default:
								equal = false;
								break;
						}
						if (!equal)
						{
							same = false;
							break;
						}
					}
				}
				if (same)
				{
					duplicates[other - firstRow] = true;
				}
			}
		}
		// removed counts rows already deleted, because each deletion shifts the later rows up.
		int removed = 0;
		int index = 0;
		while (index < duplicates.Length)
		{
			if (!duplicates[index])
			{
				index++;
				continue;
			}
			int start = index;
			int count = 1;
			index++;
			while (index < duplicates.Length && duplicates[index])
			{
				count++;
				index++;
			}
			// E.g. firstRow 10 with flags at offsets 2, 3 and 6: the first block is rows 12 to 13,
			// and then removed is 2, so the next block starts at 10 + 6 - 2 = 14.
			int top = firstRow + start - removed;
			this.WriteCellBlock(top, firstColumn, top + count - 1, lastColumn, ItemKind.ShiftUp);
			removed = removed + count;
		}
	}

	/// <summary>
	/// Calls uaw with each formula-tagged cell's own text; null and empty text are skipped.
	/// </summary>
	public void ExtractNames()
	{
		CellRow structXRow;
		int count;
		int loc44;
		Cell4 cell;
		string text;
		for (count = 0; count < this.agqj().Count; count++)
		{
			structXRow = this.agqj().wdd(count);
			for (loc44 = 0; loc44 < structXRow.akdf(); loc44++)
			{
				cell = structXRow.akdj(loc44);
				if (cell.GetTypeTag() != CellKind5.Formula)
				{
					continue;
				}
				text = cell.Text();
				if (text == null)
				{
					continue;
				}

				if (text != "")
				{
					cell.uaw(text, true);
				}
			}
		}
	}

	public Cell4[] CollectMatches(bool allSheets, int column, int row)
	{
		// Looked up once and passed to every ReadHeaderTable call in both passes.
		int sheetIndex = this.Book().tds().mez(this.Book().tdw(), agps.lqs(), agps.lqs());
		// Keys are indexes into the tcs() collection; this table is filled here and is also passed
		// to the cell pass below.
		Hashtable matched = new Hashtable();
		for (int index = 0; index < this.Book().tcs().Count; index++)
		{
			CellReference4 reference = this.Book().tcs().qqj(index);
			if (reference.aaew() == null)
			{
				continue;
			}
			CellRange3 range = reference.aafo();
			// An entry matches directly when its range is on this workbook and contains (column,
			// row); otherwise ReadHeaderTable decides.
			if (range != null
				&& range.Workbook().lqs() == agps.lqs()
				&& range.Left() <= column
				&& range.Left() + range.Width() - 1 >= column
				&& range.Top() <= row
				&& range.Top() + range.Height() - 1 >= row)
			{
				matched[index] = true;
			}
			else if (BinaryCodecHelper.ReadHeaderTable(0, 0, reference.aaew(), -1, -1, column, row, sheetIndex, this, false, matched))
			{
				matched[index] = true;
			}
		}
		ArrayList cells = new ArrayList();
		for (int sheet = 0; sheet < this.Book().Count; sheet++)
		{
			RecordTable3 table = this.Book().tdj(sheet).loi();
			// Reference equality picks out this table; other sheets are scanned only when
			// allSheets is set.
			bool isCurrent = (object)table == (object)this;
			if (!isCurrent && !allSheets)
			{
				continue;
			}
			for (int rowIndex = 0; rowIndex < table.agqj().Count; rowIndex++)
			{
				CellRow cellRow = table.agqj().wdg(rowIndex);
				ArrayList rowCells = cellRow.akdg();
				for (int position = 0; position < rowCells.Count; position++)
				{
					Cell4 cell = (Cell4)rowCells[position];
					// Only cells with a value are tested, each with its own record bytes and its
					// table's current-sheet flag.
					if (cell.HasCellValue()
						&& BinaryCodecHelper.ReadHeaderTable(cell.uax(), cell.ube(), cell.GetRecordBytes(), -1, -1, column, row, sheetIndex, table, isCurrent, matched))
					{
						cells.Add(cell);
					}
				}
			}
		}
		// Copies the matches into a typed array in sheet, row and cell order.
		Cell4[] result = new Cell4[cells.Count];
		for (int index = 0; index < cells.Count; index++)
		{
			result[index] = (Cell4)cells[index];
		}
		cells.Clear();
		cells = null;
		return result;
	}

	/// <summary>
	/// For each side where the style has no border (apck() null or bbce() zero), copies bbce() and
	/// bbca from the facing side of the adjacent cell. Top and bottom are skipped when agql reports
	/// true for the neighbouring row; left and right have no such check.
	/// </summary>
	private void ApplyNode(CellStyle2 style, int row, int column)
	{
		if (style.apck() == null || style.apcl().abai(BorderSide.Top).bbce() == 0)
		{
			if (!this.agql(row - 1))
			{
				Cell4 above = this.agqt(row - 1, column);
				if (above != null)
				{
					CellStyle2 aboveStyle = above.NewEmptyNode();
					if (aboveStyle.apck() != null && aboveStyle.apcl().abai(BorderSide.Bottom).bbce() != 0)
					{
						style.apcl().abai(BorderSide.Top).bbcf(aboveStyle.apcl().abai(BorderSide.Bottom).bbce());
						style.apcl().abai(BorderSide.Top).bbca.hah(aboveStyle.apcl().abai(BorderSide.Bottom).bbca);
					}
				}
			}
		}
		if (style.apck() == null || style.apcl().abai(BorderSide.Bottom).bbce() == 0)
		{
			if (!this.agql(row + 1))
			{
				Cell4 below = this.agqt(row + 1, column);
				if (below != null)
				{
					CellStyle2 belowStyle = below.NewEmptyNode();
					if (belowStyle.apck() != null && belowStyle.apcl().abai(BorderSide.Top).bbce() != 0)
					{
						style.apcl().abai(BorderSide.Bottom).bbcf(belowStyle.apcl().abai(BorderSide.Top).bbce());
						style.apcl().abai(BorderSide.Bottom).bbca.hah(belowStyle.apcl().abai(BorderSide.Top).bbca);
					}
				}
			}
		}
		if (style.apck() == null || style.apcl().abai(BorderSide.Left).bbce() == 0)
		{
			Cell4 before = this.agqt(row, column - 1);
			if (before != null)
			{
				CellStyle2 beforeStyle = before.NewEmptyNode();
				if (beforeStyle.apck() != null && beforeStyle.apcl().abai(BorderSide.Right).bbce() != 0)
				{
					style.apcl().abai(BorderSide.Left).bbcf(beforeStyle.apcl().abai(BorderSide.Right).bbce());
					style.apcl().abai(BorderSide.Left).bbca.hah(beforeStyle.apcl().abai(BorderSide.Right).bbca);
				}
			}
		}
		if (style.apck() == null || style.apcl().abai(BorderSide.Right).bbce() == 0)
		{
			Cell4 after = this.agqt(row, column + 1);
			if (after != null)
			{
				CellStyle2 afterStyle = after.NewEmptyNode();
				if (afterStyle.apck() != null && afterStyle.apcl().abai(BorderSide.Left).bbce() != 0)
				{
					style.apcl().abai(BorderSide.Right).bbcf(afterStyle.apcl().abai(BorderSide.Left).bbce());
					style.apcl().abai(BorderSide.Right).bbca.hah(afterStyle.apcl().abai(BorderSide.Left).bbca);
				}
			}
		}
	}

	public CellStyle2 BuildNode(int row, int column)
	{
		int index = this.ResolveValue(row, column);
		// When ResolveValue returns -1 the index falls back to 15.
		if (index == -1)
		{
			index = 15;
		}
		CellStyle2 style = new CellStyle2(this.Book());
		style.apce(this.Book(), index);
		// Must run after apce so that only the sides still empty after loading the index borrow
		// neighbour borders.
		this.ApplyNode(style, row, column);
		return style;
	}

	internal int ResolveValue(int row, int column)
	{
		// The cell may be null here; FindIndex receives it together with the position.
		Cell4 cell = this.agpr.wdc(row, column, true, false, false);
		return this.FindIndex(cell, row, column);
	}
}
