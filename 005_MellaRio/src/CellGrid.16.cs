/*
 * Searches a sheet's row blocks for cells by text or numeric value, resumes a search after a given
 * cell, and finds the last non-blank cell in a row, column or rectangle. It also shifts ranges,
 * clears areas and propagates the change to other sheets and helpers. Searches walk blocks by
 * index and cells by index within each block. The backward scans rely on blocks being ordered by
 * ascending akce (row) and on cells within a block being ordered by column. Each mutating method
 * calls agqu().tcn().afnt() before it touches any cell.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class CellGrid
{
	/// <summary>
	/// Case-insensitive matching uppercases the needle once and each cell's formatted text per
	/// comparison. The search starts at the first block when after is null, and otherwise at the
	/// cell following after.
	/// </summary>
	public CellValue8 SearchCells(string text, CellValue8 after, bool matchCase)
	{
		if (!matchCase)
		{
			text = text.ToUpper();
		}
		int startBlock = 0;
		int startCell = -1;
		if (after != null)
		{
			agow.TryFindRange(after.uac(), after.Column(), out startBlock, out startCell);
		}
		for (int blockIndex = startBlock; blockIndex < agow.Count; blockIndex++)
		{
			CellInfo4 block = agow.GetBlock(blockIndex);
			// Only the starting block skips up to and including the after cell. For example, if
			// after is cell 5 of block 3, the scan resumes at cell 6 of block 3 and then at cell 0
			// of block 4.
			int cellIndex = (blockIndex == startBlock) ? startCell + 1 : 0;
			for (; cellIndex < block.akck(); cellIndex++)
			{
				CellValue8 cell = block.akco(cellIndex);
				if (matchCase)
				{
					if (cell.FormatText().IndexOf(text) != -1)
					{
						return cell;
					}
				}
				else if (cell.FormatText().ToUpper().IndexOf(text) != -1)
				{
					return cell;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Uses the same resume logic as SearchCells. Only Number and Integer cells are compared, and
	/// any other kind is skipped.
	/// </summary>
	public CellValue8 FindCellByIndex(int value, CellValue8 after)
	{
		int startBlock = 0;
		int startCell = -1;
		if (after != null)
		{
			agow.TryFindRange(after.uac(), after.Column(), out startBlock, out startCell);
		}
		for (int blockIndex = startBlock; blockIndex < agow.Count; blockIndex++)
		{
			CellInfo4 block = agow.GetBlock(blockIndex);
			int cellIndex = (blockIndex == startBlock) ? startCell + 1 : 0;
			for (; cellIndex < block.akck(); cellIndex++)
			{
				CellValue8 cell = block.akco(cellIndex);
				if (cell.GetValueKind2() == CellKind4.Number)
				{
					// double.Epsilon is the smallest positive double, so this test is in effect an
					// exact equality check.
					if (Math.Abs(cell.uba() - value) <= double.Epsilon)
					{
						return cell;
					}
				}
				else if (cell.GetValueKind2() == CellKind4.Integer)
				{
					// The difference is computed in int before it is compared, so only an exact
					// integer match is returned.
					if (Math.Abs(cell.ToInt32Checked() - value) <= double.Epsilon)
					{
						return cell;
					}
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Works like FindCellByIndex, but the target is a double, so an Integer cell matches only when
	/// value has no fractional part.
	/// </summary>
	public CellValue8 FindCellByValue(double value, CellValue8 after)
	{
		int startBlock = 0;
		int startCell = -1;
		if (after != null)
		{
			agow.TryFindRange(after.uac(), after.Column(), out startBlock, out startCell);
		}
		for (int blockIndex = startBlock; blockIndex < agow.Count; blockIndex++)
		{
			CellInfo4 block = agow.GetBlock(blockIndex);
			int cellIndex = (blockIndex == startBlock) ? startCell + 1 : 0;
			for (; cellIndex < block.akck(); cellIndex++)
			{
				CellValue8 cell = block.akco(cellIndex);
				if (cell.GetValueKind2() == CellKind4.Number)
				{
					if (Math.Abs(cell.uba() - value) <= double.Epsilon)
					{
						return cell;
					}
				}
				else if (cell.GetValueKind2() == CellKind4.Integer)
				{
					if (Math.Abs(cell.ToInt32Checked() - value) <= double.Epsilon)
					{
						return cell;
					}
				}
			}
		}
		return null;
	}

	public CellValue8 ResolveCell(object value, CellValue8 after, SearchOptions options)
	{
		// Any exception the finder throws is replaced by a SearchFailed RecordException, and the
		// inner exception is not kept.
		try
		{
			CellFinder finder = new CellFinder(this, options);
			return finder.iar(value, after);
		}
		catch
		{
			throw new RecordException(ErrorCode.SearchFailed, RecordTableEnumerator.b("", 2));
		}
	}

	public CellValue8 GetPreviousCell(int row)
	{
		NameValidator2.bbje(row);
		// When no block exists for the row, null is returned. Otherwise the loop below returns the
		// highest-index non-blank cell in that block.
		CellInfo4 block = agow.FindOrInsertBlock(row, true, false);
		if (block == null)
		{
			return null;
		}
		for (int cellIndex = block.akck() - 1; cellIndex >= 0; cellIndex--)
		{
			CellValue8 cell = block.akco(cellIndex);
			if (cell.GetValueKind2() != CellKind4.Blank)
			{
				return cell;
			}
		}
		return null;
	}

	/// <summary>
	/// Walks the blocks from last to first, so the first non-blank cell found in the column is the
	/// bottom-most one.
	/// </summary>
	public CellValue8 FindLastCell(short column)
	{
		for (int blockIndex = agow.Count - 1; blockIndex >= 0; blockIndex--)
		{
			CellInfo4 block = agow.GetBlock(blockIndex);
			CellValue8 cell = block.akct(column);
			if (cell != null && cell.GetValueKind2() != CellKind4.Blank)
			{
				return cell;
			}
		}
		return null;
	}

	/// <summary>
	/// Returns the non-blank cell with the greatest column inside the rectangle. Blocks below
	/// lastRow are skipped, and the walk stops at the first block above firstRow.
	/// </summary>
	public CellValue8 FindCellInRange(int firstRow, int lastRow, short firstColumn, short lastColumn)
	{
		NameValidator2.bbjf(firstRow, firstColumn, lastRow, lastColumn);
		CellValue8 result = null;
		for (int blockIndex = agow.Count - 1; blockIndex >= 0; blockIndex--)
		{
			CellInfo4 block = agow.GetBlock(blockIndex);
			if (block.akce > lastRow)
			{
				continue;
			}
			if (block.akce < firstRow)
			{
				return result;
			}
			// Scanning backwards, the first cell that qualifies is this block's rightmost cell in
			// range. The loop then breaks, because cells to its left cannot beat it.
			for (int cellIndex = block.akck() - 1; cellIndex >= 0; cellIndex--)
			{
				CellValue8 cell = block.akco(cellIndex);
				if (cell.Column() < firstColumn || cell.Column() > lastColumn || cell.GetValueKind2() == CellKind4.Blank)
				{
					continue;
				}
				// No other cell can have a greater column than lastColumn, so the method returns
				// at once. With columns 2..5, a cell at column 5 ends the search even if lower
				// rows held column 4.
				if (cell.Column() == lastColumn)
				{
					return cell;
				}
				// The strict comparison keeps the earlier-found, lower row on ties.
				if (result == null || result.Column() < cell.Column())
				{
					result = cell;
				}
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// Returns the first qualifying non-blank cell met scanning backwards from the bottom-most row
	/// in range, which is the last cell in row-major order.
	/// </summary>
	public CellValue8 FindPrecedingCell(int firstRow, int lastRow, int firstColumn, int lastColumn)
	{
		NameValidator2.bbjf(firstRow, firstColumn, lastRow, lastColumn);
		for (int blockIndex = agow.Count - 1; blockIndex >= 0; blockIndex--)
		{
			CellInfo4 block = agow.GetBlock(blockIndex);
			if (block.akce > lastRow)
			{
				continue;
			}
			if (block.akce < firstRow)
			{
				return null;
			}
			for (int cellIndex = block.akck() - 1; cellIndex >= 0; cellIndex--)
			{
				CellValue8 cell = block.akco(cellIndex);
				if (cell.Column() < firstColumn || cell.Column() > lastColumn || cell.GetValueKind2() == CellKind4.Blank)
				{
					continue;
				}
				return cell;
			}
		}
		return null;
	}

	public void SelectRange(CellRange4 range, int rowOffset, int columnOffset)
	{
		agqu().tcn().afnt();
		// Converts inclusive bounds to counts. For example, rows 3..7 become a row count of 5.
		CellRange3 a = new CellRange3(range.aedv, range.aedx, range.aedw - range.aedv + 1, range.aedy - range.aedx + 1, this);
		a.ShiftBy(rowOffset, columnOffset);
	}

	public void ApplyRangeAction(CellRange4 range, int count, Align action, bool updateFormulas)
	{
		agqu().tcn().afnt();
		ApplyRangeChange(range, count, action);
		if (!updateFormulas)
		{
			return;
		}
		// With updateFormulas set, every formula cell on every other sheet has its raw bytes
		// passed to WritePhased with the same range, count and action. The current sheet, at index
		// agox.lov(), is skipped.
		agqu().tcx().mef(agqu().tdb(), agox.lov());
		for (int sheetIndex = 0; sheetIndex < agqu().Count; sheetIndex++)
		{
			if (sheetIndex == agox.lov())
			{
				continue;
			}
			CellGrid grid = agqu().tco(sheetIndex).lnm();
			for (int blockIndex = 0; blockIndex < grid.agow.Count; blockIndex++)
			{
				CellInfo4 block = grid.agow.GetBlock(blockIndex);
				for (int cellIndex = 0; cellIndex < block.akck(); cellIndex++)
				{
					CellValue8 cell = block.akco(cellIndex);
					if (cell.HasFormula())
					{
						byte[] data = cell.GetRawBytes();
						MessageRouter.WritePhased(range, count, action, agox, false, data, -1, -1, cell.uac(), cell.Column(), cell.uac(), cell.Column());
						cell.Formula().agai = null;
					}
				}
			}
		}
	}

	public void ApplyActionToRange(CellRange4 range, Align action)
	{
		agqu().tcn().afnt();
		// A right shift moves by the range's column count, and any other action moves by its row
		// count. For example, columns 2..4 give a count of 3.
		if (action == Align.ShiftRight)
		{
			ApplyRangeChange(range, range.aedy - range.aedx + 1, action);
			return;
		}
		ApplyRangeChange(range, range.aedw - range.aedv + 1, action);
	}

	public void ApplyRangeChange(CellRange4 range, int count, Align action)
	{
		agqu().tcn().afnt();
		// Only actions other than ShiftUp, ShiftLeft and None are accepted here. ApplyActionToArea
		// handles those three.
		if (action == Align.ShiftUp || action == Align.ShiftLeft || action == Align.None)
		{
			throw new RecordException(ErrorCode.InvalidOperation, RecordTableEnumerator.b("", 19));
		}
		agow.WriteRange(range, count, action, agox, true);
		NotifyRangeChanged(range, count, action);
	}

	private void NotifyRangeChanged(CellRange4 range, int count, Align action)
	{
		// None matches no case, so only the notifications below run for it.
		switch (action)
		{
		case Align.ShiftDown:
			agqb(range.aedv, count, range.aedx, range.aedy);
			agou.ShiftColumnsRight(range, count);
			break;
		case Align.ShiftUp:
			agou.ShiftRowsUp(range, count);
			break;
		case Align.ShiftRight:
			RebuildMap(range.aedx, count, range.aedv, range.aedw);
			agou.ShiftRowsDown(range, count);
			break;
		case Align.ShiftLeft:
			agou.ShiftColumnsLeft(range, count);
			break;
		}
		// These two notifications are skipped when their checked member is null. The ones that
		// follow run for every action.
		if (agox.lpv() != null)
		{
			agox.lpu().vyd(range, count, action, agox, true);
		}
		if (agox.lmz != null)
		{
			agox.lqq().apgv(range, count, action, agox, true);
		}
		agox.lpz().bbcy(range, count, action, agox, true);
		agqu().tbx().qpn(agox, range, count, action);
		boundsTracker.attt(range, count, action);
		agox.lop().tle(range, count, action);
		agox.lno().tkf(range, count, action);
	}

	public void ApplyActionToArea(int firstRow, int firstColumn, int lastRow, int lastColumn, Align action)
	{
		agqu().tcn().afnt();
		// This method accepts ShiftUp, ShiftLeft and None, and rejects the two actions that
		// ApplyRangeChange handles.
		if (action == Align.ShiftRight || action == Align.ShiftDown)
		{
			throw new RecordException(ErrorCode.InvalidOperation, RecordTableEnumerator.b("", 7));
		}
		NameValidator2.bbjf(firstRow, firstColumn, lastRow, lastColumn);
		CellRange4 range = default(CellRange4);
		range.aedv = firstRow;
		range.aedx = firstColumn;
		range.aedw = lastRow;
		range.aedy = lastColumn;
		// The count passed on to relocation and notification comes from FillRange, not from the
		// range size.
		int count = agow.FillRange(firstRow, firstColumn, lastRow, lastColumn, action, agox, true);
		if (action != Align.None)
		{
			for (int sheetIndex = 0; sheetIndex < agqu().Count; sheetIndex++)
			{
				WorkbookContext sheet = agqu().tco(sheetIndex);
				if (sheet == agox)
				{
					continue;
				}
				CellBlockCollection blocks = sheet.lnm().agpo();
				for (int blockIndex = 0; blockIndex < blocks.Count; blockIndex++)
				{
					CellInfo4 block = blocks.GetBlock(blockIndex);
					for (int cellIndex = 0; cellIndex < block.akck(); cellIndex++)
					{
						CellValue8 cell = block.akco(cellIndex);
						// For actions other than None, every cell on every other sheet is
						// relocated, not only formula cells.
						cell.Relocate(action, range, count, agox, false, 0, 0);
					}
				}
			}
		}
		NotifyRangeChanged(range, count, action);
	}

	public object[,] ReadValues(int firstRow, int firstColumn, int rowCount, int columnCount)
	{
		// Either count being zero returns null instead of an empty array.
		if (rowCount == 0)
		{
			return null;
		}
		if (columnCount == 0)
		{
			return null;
		}
		// The array is indexed relative to the origin. With firstRow 4 and rowCount 3, rows 4..6
		// fill values[0..2, *], and the check uses last row 6.
		NameValidator2.bbjf(firstRow, firstColumn, firstRow + rowCount - 1, firstColumn + columnCount - 1);
		object[,] values = new object[rowCount, columnCount];
		for (int row = 0; row < rowCount; row++)
		{
			CellInfo4 block = agow.FindOrInsertBlock(firstRow + row, true, false);
			// Missing or empty rows, and absent cells, leave null entries.
			if (block == null || block.akck() == 0)
			{
				continue;
			}
			for (int column = 0; column < columnCount; column++)
			{
				CellValue8 cell = block.akct(firstColumn + column);
				if (cell == null)
				{
					continue;
				}
				CellKind5 kind = cell.ValueKind();
				if (kind != CellKind5.Error)
				{
					values[row, column] = cell.ReadValue();
				}
				else
				{
					// Error cells are stored as uai() rather than ReadValue().
					values[row, column] = cell.uai();
				}
			}
		}
		return values;
	}
}
