using System;
using System.Collections;
using System.Data;

internal partial class BlockTable : IEnumerable
{
	/// <summary>
	/// Copies formats from the row just above onto count new rows, for columns
	/// firstColumn..lastColumn. Row 0 has no row above, so nothing is done.
	/// </summary>
	private void WriteRegionCells(int row, int count, int firstColumn, int lastColumn)
	{
		Cell2[]							templates;
		Row2							sourceRow;
		bool							sourceFormatted;
		int								i;
		Cell2							cell;
		int								j;
		Row2							targetRow;
		bool							targetFormatted;
		int								k;
		Cell2							template;
		int								column;
		if (row <= 0)
		{
			return;
		}
		// One slot per column in the region, indexed by column - firstColumn; slots stay null
		// where the row above has no cell.
		templates = new Cell2[lastColumn - firstColumn + 1];
		sourceRow = Rows().GetRow(row - 1, true, false);
		sourceFormatted = false;
		if (sourceRow != null)
		{
			sourceFormatted = sourceRow.IsFormatted();
			for (i = 0; i < sourceRow.CellCount(); i++)
			{
				cell = sourceRow.CellAt(i);
				if (cell.Column() < firstColumn || cell.Column() > lastColumn)
				{
					continue;
				}
				templates[cell.Column() - firstColumn] = cell;
			}
		}
		for (j = 0; j < count; j++)
		{
			targetRow = Rows().GetRow(row + j, true, false);
			targetFormatted = targetRow != null && targetRow.IsFormatted();
			for (k = 0; k < templates.Length; k++)
			{
				column = firstColumn + k;
				template = templates[k];
				// A cell above with its own format other than -1 or 15 wins over any row format,
				// and its index is copied as is.
				if (template != null && template.FormatIndex() != -1 && template.FormatIndex() != 15)
				{
					cell = GetCell(row + j, column, false);
					cell.SetFormatIndex(template.FormatIndex());
					continue;
				}
				// With no row format on either side, plain columns are left without a cell rather
				// than creating empty ones.
				if (!sourceFormatted && !targetFormatted)
				{
					continue;
				}
				cell = GetCell(row + j, column, false);
				// The format of the row above beats the target row's own; a formatted target row
				// under an unformatted one gets 15 instead.
				if (sourceFormatted)
				{
					cell.SetFormatIndex(sourceRow.FormatIndex());
				}
				else
				{
					cell.SetFormatIndex(15);
				}
			}
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal ObserverList Segments()
	{
		return observers;
	}

	/// <summary>
	/// Clean cells.
	/// </summary>
	public void WriteRegion(Bounds2 area)
	{
		ClearRegion(area.FirstRow, area.FirstColumn, area.LastRow, area.LastColumn);
	}

	/// <summary>
	/// Clean cells.
	/// </summary>
	/// <param name="firstRow">Row index of range (zero based).</param>
	/// <param name="firstColumn">Column index of range (zero based).</param>
	/// <param name="lastRow">Last row index of range (zero based).</param>
	/// <param name="lastColumn">Last column index of range (zero based).</param>
	public void ClearRegion(int firstRow, int firstColumn, int lastRow, int lastColumn)
	{
		Settings().Workbook().EnsureEditable();
		RangeHelper.ValidateRange(firstRow, firstColumn, lastRow, lastColumn);
		Rows().ClearCells(firstRow, firstColumn, lastRow, lastColumn);
	}

	public void ClearRange(Bounds2 area)
	{
		ClearRangeCells(area.FirstRow, area.FirstColumn, area.LastRow, area.LastColumn);
	}

	/// <param name="firstRow">First row index of range (zero based).</param>
	/// <param name="firstColumn">First column index of range (zero based).</param>
	/// <param name="lastRow">Last row index of range (zero based).</param>
	/// <param name="lastColumn">Last column index of range (zero based).</param>
	public void ClearRangeCells(int firstRow, int firstColumn, int lastRow, int lastColumn)
	{
		int								start;
		Row2							row;
		int								i;
		Cell2							cell;
		RowCellList						links;
		int								j;
		RecordGroup						link;
		int								k;
		BoundedRange					range;
		Settings().Workbook().EnsureEditable();
		RangeHelper.ValidateRange(firstRow, firstColumn, lastRow, lastColumn);
		start = -1;
		// FindRowIndex gives where the scan starts; the loop still checks each row index, since
		// the start may lie before firstRow.
		Rows().FindRowIndex(firstRow, out start);
		for (int num = start; num < Rows().Count; num++)
		{
			row = Rows().RowAt(num);
			if (row.RowIndex > lastRow)
			{
				break;
			}
			if (row.RowIndex < firstRow)
			{
				continue;
			}
			for (i = 0; i < row.CellCount(); i++)
			{
				cell = row.CellAt(i);
				if (cell.Column() < firstColumn || cell.Column() > lastColumn)
				{
					continue;
				}
				// Only cells inside the column range lose their hyperlink; the row scan stops at
				// the first row past lastRow.
				cell.SetHyperlink(null);
			}
		}
		links = bucket.Links();
		for (j = 0; j < links.Count; j++)
		{
			link = links.ItemAt(j);
			// Only links wholly inside the region are removed; a link that crosses its edge is
			// kept.
			if (link.FirstRow() < firstRow || link.LastRow() > lastRow || link.FirstColumn() < firstColumn || link.LastColumn() > lastColumn)
			{
				continue;
			}
			// j is stepped back so the item that moves into this slot after removal is not
			// skipped.
			links.RemoveAt(j--);
		}
		// LinkRanges may be null, and then only the cell links and the links list are cleared.
		if (bucket.LinkRanges() == null)
		{
			return;
		}
		for (k = 0; k < bucket.LinkRanges().Count; k++)
		{
			range = bucket.LinkRanges().ItemAt(k);
			if (range.Bounds().FirstRow < firstRow || range.Bounds().FirstColumn < firstColumn || range.Bounds().LastRow > lastRow || range.Bounds().LastColumn > lastColumn)
			{
				continue;
			}
			// Same step back as for links, so consecutive ranges inside the region are all
			// removed.
			bucket.LinkRanges().RemoveAt(k--);
		}
	}

	public void ApplyStyle(Bounds2 area)
	{
		ApplyStyleCells(area.FirstRow, area.FirstColumn, area.LastRow, area.LastColumn);
	}

	/// <param name="firstRow">First row index (zero based).</param>
	/// <param name="firstColumn">First column index (zero based).</param>
	/// <param name="lastRow">Last row index (zero based).</param>
	/// <param name="lastColumn">Last column index (zero based).</param>
	public void ApplyStyleCells(int firstRow, int firstColumn, int lastRow, int lastColumn)
	{
		Row2							row;
		int								column;
		Cell2							cell;
		int								index;
		Cursor							cursor;
		Settings().Workbook().EnsureEditable();
		RangeHelper.ValidateRange(firstRow, firstColumn, lastRow, lastColumn);
		// -1 means no stored row falls in firstRow..lastRow, so there is nothing to restyle.
		int num = nodes.FindRowRange(firstRow, lastRow);
		if (num == -1)
		{
			return;
		}
		nodes.Prepare();
		for (; num < nodes.Count; num++)
		{
			row = nodes.RowAt(num);
			if (row.RowIndex > lastRow)
			{
				return;
			}
			// Existing cells and columns in a formatted row always get format 15. In an
			// unformatted row a cell is made only where the column format found by
			// blocks.FindIndex is neither 15 nor -1.
			for (column = firstColumn; column <= lastColumn; column++)
			{
				cell = row.FindCell(column);
				if (cell != null)
				{
					cell.SetFormatIndex(15);
					continue;
				}
				if (row.IsFormatted())
				{
					row.GetOrCreateCell(column).SetFormatIndex(15);
					continue;
				}
				index = blocks.FindIndex(column);
				if (index == -1)
				{
					continue;
				}
				cursor = blocks.ItemAt(index);
				if (cursor.FormatIndex() == 15 || cursor.FormatIndex() == -1)
				{
					continue;
				}
				row.GetOrCreateCell(column).SetFormatIndex(15);
			}
		}
	}

	/// <summary>
	/// Get last cell.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public Cell2 LastCell()
	{
		return FindLastCell();
	}

	/// <summary>
	/// Get last cell.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public Cell2 FindLastCell()
	{
		Cell2 cell = null;
		// Walks rows and cells from the end, so the result is the last non-blank cell in storage
		// order, or null when every cell is blank.
		for (int num = nodes.Count - 1; num >= 0; num--)
		{
			Row2 row = nodes.RowAt(num);
			for (int num2 = row.CellCount() - 1; num2 >= 0; num2--)
			{
				cell = row.CellAt(num2);
				if (cell.ValueType() != AxisKind2.Blank)
				{
					return cell;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Gets all used cells.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public Observer Extent()
	{
		// Starts from the cell store size, then grows to cover every area from changeNotifier and
		// every shape.
		int val = Count();
		int val2 = DefaultWidth();
		Bounds2 area;
		for (int num = 0; num < changeNotifier.Count; num++)
		{
			area = changeNotifier.BoundsAt(num);
			if (area.LastRow > val)
			{
				val = area.LastRow;
			}
			if (area.LastColumn > val2)
			{
				val2 = area.LastColumn;
			}
		}
		for (int num2 = 0; num2 < bucket.Shapes().Count; num2++)
		{
			IShapeNode shape = bucket.Shapes().ItemAt(num2);
			int num3 = shape.LastRow();
			int num4 = shape.LastColumn();
			if (num3 > val)
			{
				val = num3;
			}
			if (num4 > val2)
			{
				val2 = num4;
			}
		}
		// A negative maximum falls back to a 1 by 1 extent. Otherwise the last indexes turn into
		// sizes, e.g. last row 9 and last column 3 give 10 by 4.
		if (val < 0 || val2 < 0)
		{
			return CreateExtent(0, 0, 1, 1);
		}
		return CreateExtent(0, 0, val + 1, val2 + 1);
	}

	/// <summary>
	/// Get first non-empty cell.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public Cell2 FirstCell()
	{
		return FindFirstCell();
	}

	/// <summary>
	/// Get first non-empty cell.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public Cell2 FindFirstCell()
	{
		Cell2 cell = null;
		int num = 0;
		while (num < nodes.Count)
		{
			Row2 row = nodes.RowAt(num);
			for (int i = 0; i < row.CellCount(); i++)
			{
				cell = row.CellAt(i);
				if (cell.ValueType() != AxisKind2.Blank)
				{
					return cell;
				}
			}
			num++;
		}
		return null;
	}

	/// <summary>
	/// Import data.
	/// </summary>
	/// <param name="source">Data source.</param>
	/// <param name="row">Start row (zero based).</param>
	/// <param name="column">Start column (zero based).</param>
	/// <returns>Records count.</returns>
	public int WriteTable(DataView source, int row, int column)
	{
		// Row limit 1048575 and column limit 255; rows are inserted.
		return WriteTableAt(source, row, column, 1048575, 255);
	}

	/// <summary>
	/// Imports data.
	/// </summary>
	/// <param name="source">Data source.</param>
	/// <param name="row">Start row (zero based).</param>
	/// <param name="column">Start column (zero based).</param>
	/// <returns>Records count.</returns>
	public int WriteTableWithHeader(DataView source, int row, int column, bool insertRows)
	{
		// Uses the row limit 1048575; unlike WriteTableAt, whether rows are inserted is left to
		// the caller.
		return WriteTableSection(source, row, column, 1048575, 255, insertRows);
	}

	/// <summary>
	/// Import data.
	/// </summary>
	/// <param name="source">Data source.</param>
	/// <param name="row">Start row (zero based).</param>
	/// <param name="column">Start column (zero based).</param>
	/// <param name="maxRows">Max number of rows.</param>
	/// <param name="maxColumns">Max number of columns.</param>
	/// <returns>Records count.</returns>
	public int WriteTableAt(DataView source, int row, int column, int maxRows, int maxColumns)
	{
		return WriteTableSection(source, row, column, maxRows, maxColumns, insertRows: true);
	}

	/// <summary>
	/// Imports data.
	/// </summary>
	/// <param name="source">Data source.</param>
	/// <param name="row">Start row (zero based).</param>
	/// <param name="column">Start column (zero based).</param>
	/// <param name="maxRows">Max number of rows.</param>
	/// <param name="maxColumns">Max number of columns.</param>
	/// <returns>Records count.</returns>
	public int WriteTableSection(DataView source, int row, int column, int maxRows, int maxColumns, bool insertRows)
	{
		return WriteTableRows(source, includeHeader: false, row, column, maxRows, maxColumns, insertRows);
	}

	/// <summary>
	/// Imports data.
	/// </summary>
	/// <param name="source">Data source.</param>
	/// <param name="row">Start row (zero based).</param>
	/// <param name="column">Start column (zero based).</param>
	/// <param name="maxRows">Max number of rows.</param>
	/// <param name="maxColumns">Max number of columns.</param>
	/// <returns>Records count.</returns>
	public int WriteTableRows(DataView source, bool includeHeader, int row, int column, int maxRows, int maxColumns, bool insertRows)
	{
		return WriteTableRowsNamed(source, includeHeader, row, column, maxRows, maxColumns, insertRows, null);
	}

	/// <summary>
	/// Imports data.
	/// </summary>
	/// <param name="source">Data source.</param>
	/// <param name="row">Start row (zero based).</param>
	/// <param name="column">Start column (zero based).</param>
	/// <param name="maxRows">Max number of rows.</param>
	/// <param name="maxColumns">Max number of columns.</param>
	/// <returns>Records count.</returns>
	public int WriteTableRowsNamed(DataView source, bool includeHeader, int row, int column, int maxRows, int maxColumns, bool insertRows, string format)
	{
		Row2							sourceRow;
		int								targetRow;
		int								index;
		int								record;
		int								field;
		Cell2							cell;
		Settings().Workbook().EnsureEditable();
		RangeHelper.ValidateCell(row, column);
		// A table with no columns, or maxColumns of 0, writes nothing and returns 0.
		if (source.Table.Columns.Count == 0)
		{
			return 0;
		}
		if (maxColumns == 0)
		{
			return 0;
		}
		// maxRows is cut to the data rows, then raised by one for the header, so e.g. 10 records
		// with a header give 11 rows.
		if (source.Count < maxRows)
		{
			maxRows = source.Count;
		}
		if (includeHeader)
		{
			maxRows++;
		}
		if (source.Table.Columns.Count < maxColumns)
		{
			maxColumns = source.Table.Columns.Count;
		}
		// Keeps the block inside row 1048575 and column 16383: starting at row 1048570 with 20
		// rows leaves 6.
		if (row + maxRows > 1048575)
		{
			maxRows = 1048575 - row + 1;
		}
		if (column + maxColumns > 16383)
		{
			maxColumns = 16383 - column + 1;
		}
		// Makes room for maxRows rows under the start row, then copies the start row's values onto
		// row row + maxRows.
		if (insertRows && row < 1048575)
		{
			RemoveEntries(row + 1, maxRows);
			sourceRow = Rows().GetRow(row, true, false);
			targetRow = row + maxRows;
			if (sourceRow != null)
			{
				for (index = 0; index < sourceRow.CellCount(); index++)
				{
					cell = sourceRow.CellAt(index);
					GetCell(targetRow, cell.Column(), false).SetValue(cell.Value());
				}
			}
		}
		if (includeHeader)
		{
			// The header takes the first row, so data begins one row lower and the header is taken
			// out of the row count again.
			WriteColumnCaptions(source.Table, row, column, maxColumns);
			row++;
			maxRows--;
		}
		for (record = 0; record < maxRows; record++)
		{
			DataRowView dataRowView = source[record];
			for (field = 0; field < maxColumns; field++)
			{
				cell = GetCell(row + record, column + field, false);
				cell.SetValue(dataRowView[field]);
				// With a format given, each written cell also gets that number format; null or
				// empty leaves styles unchanged.
				if (!string.IsNullOrEmpty(format))
				{
					CellComment style = cell.GetStyle();
					style.SetFormat(format);
					cell.SetStyle(style);
				}
			}
		}
		// The header row is counted back in, so the result is every sheet row written.
		if (includeHeader)
		{
			maxRows++;
		}
		return maxRows;
	}

	/// <summary>
	/// Imports data.
	/// </summary>
	/// <param name="source">Data source.</param>
	/// <param name="includeHeader">If column captions are written first.</param>
	/// <param name="row">Start row (zero based).</param>
	/// <param name="column">Start column (zero based).</param>
	/// <returns>Records count.</returns>
	public int WriteTableAll(DataView source, bool includeHeader, int row, int column, bool insertRows)
	{
		// Passes the full record and column counts, so only the sheet bounds can shorten the
		// block.
		return WriteTableRows(source, includeHeader, row, column, source.Count, source.Table.Columns.Count, insertRows);
	}
}
