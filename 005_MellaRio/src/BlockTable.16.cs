/*
 * Searching, range lookup and range shifting for one sheet's table of rows and cells. The find
 * methods walk the row list in stored order and resume just after a given cell, so repeated calls
 * step through matches one by one. The range lookups walk the same list backwards to reach the
 * lowest row first. PrepareRange and WriteRange move cells through the row list and then call
 * NotifyRangeChanged. That call carries the same shift to merged cells, validations, names,
 * charts, hyperlinks and comments, so all of them keep the same coordinates.
 */
using System;
using System.Collections;

internal partial class BlockTable : IEnumerable
{
	#region Methods

	/// <summary>
	/// Returns the first cell after lastCell whose text contains findValue as a substring. When
	/// matchCase is false, both the search text and each cell's text are upper-cased before
	/// comparing.
	/// </summary>
	public Cell2 FindByText(string findValue, Cell2 lastCell, bool matchCase)
	{
		if (!matchCase)
			findValue = findValue.ToUpper();

		// With no lastCell, colIndex starts at -1, so the first row's scan begins at column
		// position 0. Otherwise Locate gives lastCell's position and the scan starts one past it,
		// so lastCell itself is never returned again.
		int rowIndex = 0, colIndex = -1;
		if (lastCell != null)
		{
			nodes.Locate(lastCell.GetRow(), lastCell.GetColumn(), out rowIndex, out colIndex);
		}

		for (int i = rowIndex; i < nodes.Count; i ++)
		{
			Row2 row = nodes.GetAt(i);

			for (int j = (i == rowIndex) ? colIndex + 1 : 0; j < row.GetCount(); j ++)
			{
				Cell2 cell = row.GetAt(j);
				string text = matchCase ? cell.GetText() : cell.GetText().ToUpper();
				if (text.IndexOf(findValue) == -1)
					continue;
				else
					return cell;
			}
		}

		return null;
	}

	/// <summary>
	/// Matches Formula cells by their computed number and Number cells by their stored number;
	/// cells of any other kind are skipped. It resumes after lastCell in the same way as
	/// FindByText.
	/// </summary>
	public Cell2 FindByValue(int fPref, Cell2 lastCell)
	{
		int rowIndex = 0, colIndex = -1;
		if (lastCell != null)
		{
			nodes.Locate(lastCell.GetRow(), lastCell.GetColumn(), out rowIndex, out colIndex);
		}

		for (int i = rowIndex; i < nodes.Count; i ++)
		{
			Row2 row = nodes.GetAt(i);

			for (int j = (i == rowIndex) ? colIndex + 1 : 0; j < row.GetCount(); j ++)
			{
				Cell2 cell = row.GetAt(j);
				AxisKind2 kind = cell.GetKind();
				if (kind == AxisKind2.Formula)
				{
					if (Math.Abs(cell.GetFormulaNumber() - fPref) <= double.Epsilon)
						return cell;
				}
				else if (kind == AxisKind2.Number)
				{
					if (Math.Abs(cell.GetNumber() - fPref) <= double.Epsilon)
						return cell;
				}
			}
		}
		return null;
	}

	public Cell2 FindByValue(double fPref, Cell2 lastCell)
	{
		int rowIndex = 0, colIndex = -1;
		if (lastCell != null)
		{
			nodes.Locate(lastCell.GetRow(), lastCell.GetColumn(), out rowIndex, out colIndex);
		}

		for (int i = rowIndex; i < nodes.Count; i++)
		{
			Row2 row = nodes.GetAt(i);

			for (int j = (i == rowIndex) ? colIndex + 1 : 0; j < row.GetCount(); j++)
			{
				Cell2 cell = row.GetAt(j);
				AxisKind2 kind = cell.GetKind();
				if (kind == AxisKind2.Formula)
				{
					if (Math.Abs(cell.GetFormulaNumber() - fPref) <= double.Epsilon)
						return cell;
				}
				else if (kind == AxisKind2.Number)
				{
					if (Math.Abs(cell.GetNumber() - fPref) <= double.Epsilon)
						return cell;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Hands the search to CellSearch with the given options. Any exception it raises is rethrown
	/// as a general SpreadsheetException2, so the caller never sees the inner exception type.
	/// </summary>
	public Cell2 Search(object findValue, Cell2 lastCell, SearchOptions options)
	{
		try
		{
			CellSearch finder = new CellSearch(this, options);
			return finder.Find(findValue, lastCell);
		}
		catch
		{
			throw new SpreadsheetException2(ErrorCode2.General, "");
		}
	}

	public Cell2 FindLastAtRow(int row)
	{
		RangeHelper.CheckRow(row);
		Row2 record = nodes.GetRow(row, true, false);
		if (record == null)
			return null;

		// Scans the row from its last stored cell backwards, so the first non-blank cell found is
		// the rightmost one in the row.
		for (int end = record.GetCount() - 1; end >= 0; end --)
		{
			Cell2 cell = record.GetAt(end);
			if (cell.GetKind() == AxisKind2.Blank)
				continue;
			else
				return cell;
		}

		return null;
	}

	public Cell2 FindLastCell(short column)
	{
		int last = nodes.Count - 1;

		// Walks rows from the last one back; the first row holding a non-blank cell in the column
		// decides the result.
		for (; last >= 0; last --)
		{
			Row2 row = nodes.GetAt(last);
			Cell2 cell = row.FindByColumn(column);

			if (cell == null || cell.GetKind() == AxisKind2.Blank)
				continue;
			else
				return cell;
		}

		return null;
	}

	/// <summary>
	/// Returns the non-blank cell with the greatest column inside the rectangle. On equal columns,
	/// the cell from the lower row wins, because rows are visited last-first and only a strictly
	/// greater column replaces found.
	/// </summary>
	public Cell2 FindInRange(int firstRow, int lastRow, short firstColumn, short lastColumn)
	{
		RangeHelper.CheckRange(firstRow, firstColumn, lastRow, lastColumn);
		Cell2 found = null;

		for (int last = nodes.Count - 1; last >= 0; last--)
		{
			Row2 row = nodes.GetAt(last);
			// The early return below relies on rows being held in ascending RowIndex order.
			if (row.RowIndex > lastRow)
				continue;
			if (row.RowIndex < firstRow)
				return found;

			// Only the rightmost in-range non-blank cell of each row matters, hence the break. If
			// that cell sits on lastColumn, nothing can beat it. Example: columns 2..5, row 10 has
			// col 3, row 8 has col 4: result is row 8 col 4.
			for (int end = row.GetCount() - 1; end >= 0; end--)
			{
				Cell2 cell = row.GetAt(end);
				if (cell.GetColumn() < firstColumn || cell.GetColumn() > lastColumn)
					continue;
				if (cell.GetKind() == AxisKind2.Blank)
					continue;

				if (cell.GetColumn() == lastColumn)
					return cell;

				if (found == null || found.GetColumn() < cell.GetColumn())
					found = cell;
				break;
			}
		}
		return found;
	}

	/// <summary>
	/// Returns the rightmost non-blank in-range cell of the lowest row that has one, without
	/// comparing columns across rows.
	/// </summary>
	public Cell2 FindInRangeReverse(int firstRow, int lastRow, int firstColumn, int lastColumn)
	{
		RangeHelper.CheckRange(firstRow, firstColumn, lastRow, lastColumn);

		for (int last = nodes.Count - 1; last >= 0; last--)
		{
			Row2 row = nodes.GetAt(last);
			if (row.RowIndex > lastRow)
				continue;
			if (row.RowIndex < firstRow)
				return null;

			for (int end = row.GetCount() - 1; end >= 0; end--)
			{
				Cell2 cell = row.GetAt(end);
				if (cell.GetColumn() < firstColumn || cell.GetColumn() > lastColumn)
					continue;
				if (cell.GetKind() == AxisKind2.Blank)
					continue;
				return cell;
			}
		}
		return null;
	}

	public void LayoutRange(Bounds2 range, int destRow, int destColumn)
	{
		Settings().GetGuard().Check();
		// Sizes are inclusive: rows 3..5 give a height of 3.
		Observer observer = new Observer(range.FirstRow, range.FirstColumn, range.LastRow - range.FirstRow + 1, range.LastColumn - range.FirstColumn + 1, this);
		observer.MoveTo(destRow, destColumn);
	}

	public void ApplyStyleToRange(Bounds2 range, int count, MergeMode mode, bool updateFormulas)
	{
		Settings().GetGuard().Check();
		PrepareRange(range, count, mode);
		if (!updateFormulas)
			return;

		// After the local shift, formulas on every other sheet are rewritten in place against the
		// moved range. Their cached results are then dropped so they are computed again.
		Settings().GetCalculator().Invalidate(Settings().GetActiveIndex(), bucket.GetIndex());
		for (int i = 0; i < Settings().Count; i++)
		{
			if (i == bucket.GetIndex())
				continue;

			BlockTable table = Settings().GetSheet(i).GetTable();
			for (int j = 0; j < table.nodes.Count; j++)
			{
				Row2 row = table.nodes.GetAt(j);
				for (int k = 0; k < row.GetCount(); k++)
				{
					Cell2 cell = row.GetAt(k);
					if (!cell.HasFormula())
						continue;

					byte[] formulaData = cell.GetFormulaData();
					Matcher.AdjustFormula(range, count, mode, bucket, false, formulaData, -1, -1, cell.GetRow(), cell.GetColumn(), cell.GetRow(), cell.GetColumn());
					cell.GetFormula().Cache = null;
				}
			}
		}
	}

	/// <summary>
	/// The count is the range width for column insertion and the range height otherwise. For
	/// example, rows 4..6 give 3.
	/// </summary>
	public void ApplyStyle(Bounds2 range, MergeMode mode)
	{
		Settings().GetGuard().Check();
		if (mode == MergeMode.InsertColumns)
		{
			PrepareRange(range, range.LastColumn - range.FirstColumn + 1, mode);
			return;
		}
		PrepareRange(range, range.LastRow - range.FirstRow + 1, mode);
	}

	public void PrepareRange(Bounds2 range, int count, MergeMode mode)
	{
		Settings().GetGuard().Check();
		// Delete and clear modes are refused here; WriteRange accepts them and refuses the insert
		// modes instead.
		if (mode == MergeMode.DeleteRows || mode == MergeMode.DeleteColumns || mode == MergeMode.ClearCells)
			throw new SpreadsheetException2(ErrorCode2.InvalidOperation, "");

		nodes.Shift(range, count, mode, bucket, true);
		NotifyRangeChanged(range, count, mode);
	}

	private void NotifyRangeChanged(Bounds2 range, int count, MergeMode mode)
	{
		switch (mode)
		{
			// For insertions, the new region is filled first and the notifier runs after that.
			case MergeMode.InsertRows:
				WriteRegionCells(range.FirstRow, count, range.FirstColumn, range.LastColumn);
				changeNotifier.OnRowsInserted(range, count);
				break;
			case MergeMode.DeleteRows:
				changeNotifier.OnRowsDeleted(range, count);
				break;
			case MergeMode.ClearCells:
				break;
			case MergeMode.InsertColumns:
				MergeRanges(range.FirstColumn, count, range.FirstRow, range.LastRow);
				changeNotifier.OnColumnsInserted(range, count);
				break;
			case MergeMode.DeleteColumns:
				changeNotifier.OnColumnsDeleted(range, count);
				break;
		}

		// Merged cells and validations are shifted only when the sheet already has them; names,
		// charts, hyperlinks and comments are always shifted.
		if (bucket.PeekMergedCells() != null)
			bucket.GetMergedCells().Shift(range, count, mode, bucket, true);

		if (bucket.Validations != null)
			bucket.GetValidations().Shift(range, count, mode, bucket, true);

		bucket.GetNames().Shift(range, count, mode, bucket, true);
		Settings().GetCharts().Shift(bucket, range, count, mode);
		changeListener.OnRangeChanged(range, count, mode);
		bucket.GetHyperlinks().Shift(range, count, mode);
		bucket.GetComments().Shift(range, count, mode);
	}

	public void WriteRange(int firstRow, int firstColumn, int lastRow, int lastColumn, MergeMode mode)
	{
		Settings().GetGuard().Check();
		if (mode == MergeMode.InsertColumns || mode == MergeMode.InsertRows)
			throw new SpreadsheetException2(ErrorCode2.InvalidOperation, "");

		RangeHelper.CheckRange(firstRow, firstColumn, lastRow, lastColumn);
		Bounds2 range = default(Bounds2);
		range.FirstRow = firstRow;
		range.FirstColumn = firstColumn;
		range.LastRow = lastRow;
		range.LastColumn = lastColumn;
		// The count used by the notifications is the value returned by the shift, not one taken
		// from the bounds.
		int count = nodes.Shift(firstRow, firstColumn, lastRow, lastColumn, mode, bucket, true);

		// For ClearCells, references held by cells on other sheets are left untouched. For other
		// modes, every cell outside this sheet adjusts its references to the changed range.
		if (mode != MergeMode.ClearCells)
		{
			for (int i = 0; i < Settings().Count; i++)
			{
				SheetModel sheet = Settings().GetSheet(i);
				if (ReferenceEquals(bucket, sheet))
					continue;

				RowList2 rows = sheet.GetTable().GetNodes();
				for (int j = 0; j < rows.Count; j++)
				{
					Row2 row = rows.GetAt(j);
					for (int k = 0; k < row.GetCount(); k++)
					{
						Cell2 cell = row.GetAt(k);
						cell.AdjustReferences(mode, range, count, bucket, false, 0, 0);
					}
				}
			}
		}

		NotifyRangeChanged(range, count, mode);
	}

	public object[,] ReadValues(int row, int column, int rowCount, int columnCount)
	{
		// A zero row or column count returns null rather than an empty array.
		if (rowCount == 0)
			return null;
		if (columnCount == 0)
			return null;

		// The end is inclusive: a row of 2 with rowCount 3 checks rows 2..4.
		RangeHelper.CheckRange(row, column, row + rowCount - 1, column + columnCount - 1);

		object[,] values = new object[rowCount, columnCount];

		for (int i = 0; i < rowCount; i++)
		{
			Row2 listRecord = nodes.GetRow(row + i, true, false);
			if (listRecord == null || listRecord.GetCount() == 0)
				continue;

			for (int j = 0; j < columnCount; j++)
			{
				Cell2 record = listRecord.FindByColumn(column + j);
				if (record == null)
					continue;

				// Numeric cells go through GetNumericValue; all others use GetValue. Missing rows
				// and cells leave null entries in the array.
				if (record.GetValueType() != CellValueType2.Number)
					values[i, j] = record.GetValue();
				else
					values[i, j] = record.GetNumericValue();
			}
		}
		return values;
	}

	#endregion
}
