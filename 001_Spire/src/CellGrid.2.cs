/*
 * Keeps a table's cell grid, where a merged region is an anchor cell holding column and row span
 * counts and covered cells point to it through MergeTarget. MergeCells and BuildCellGrid fold
 * covered cells' text into anchors through MoveContentAndLink, then CollapseColumnRange and
 * CollapseRowRange remove each column or row in their range whose cells all report a MergedTo.
 * FindRowIndexAt and FindColumnIndexAt split the grid at an offset by inserting a line and
 * extending spans so existing merges stay whole. BuildTableGrid rebuilds lines and cells from size
 * arrays, InitializeCells re-derives covered cells from anchor spans, and the ITable members
 * expose the style preset and bit flags.
 */
using System;
using Spire.Presentation;
using Spire.Presentation.Collections;

internal sealed partial class CellGrid : ShapeBase, ITable
{
	/// <summary>
	/// Merges the rectangle bounded by both cells, with columns num to num3 and rows num2 to num4
	/// as exclusive ends taken from the start of the cell after each one. Example: cells at column
	/// 1 and column 3, where the cell after the second starts at column 4, give columns 1 to 4 and
	/// a column span of 3.
	/// </summary>
	public void MergeCells(Cell first, Cell last, bool enableUnmerge)
	{
		if (first == last)
		{
			return;
		}
		int num = Math.Min(first.FirstColumnIndex, last.FirstColumnIndex);
		int num2 = Math.Min(first.FirstRowIndex, last.FirstRowIndex);
		int num3 = Math.Max(first.NextInRow.FirstColumnIndex, last.NextInRow.FirstColumnIndex);
		int num4 = Math.Max(first.NextInColumn.FirstRowIndex, last.NextInColumn.FirstRowIndex);
		int num5 = num;
		// Checks the top and bottom edges one column at a time, stepping by the bottom cell's
		// ColSpan. A cell crossing an edge is shortened to end at it, or the call throws when
		// unmerging is off.
		while (num5 < num3)
		{
			TableColumn tableColumn = this.columns[num5];
			Cell cell = tableColumn[num2];
			int firstRowIndex = cell.FirstRowIndex;
			if (firstRowIndex < num2)
			{
				if (!enableUnmerge)
				{
					throw new DocumentEditException(AnimationEffectCollection.DecodeString("獙㵛⢝", 14));
				}
				// Example: the cell starts at row 1 and the top edge is row 3, so its row span
				// becomes 2 and it stops just above the rectangle.
				cell.SetRowSpan(num2 - firstRowIndex);
			}
			cell = tableColumn[num4 - 1];
			int lastFirstRowIndex = cell.FirstRowIndex;
			if (lastFirstRowIndex + cell.RowSpan > num4)
			{
				if (!enableUnmerge)
				{
					throw new DocumentEditException(AnimationEffectCollection.DecodeString("獙㵛⢝", 14));
				}
				cell.SetRowSpan(num4 - lastFirstRowIndex);
			}
			num5 += cell.ColSpan;
		}
		int j = num2;
		// Same check for the left and right edges, one row at a time.
		while (j < num4)
		{
			TableRow tableRow = this.rows[j];
			Cell cell = tableRow[num];
			int firstColumnIndex = cell.FirstColumnIndex;
			if (firstColumnIndex < num)
			{
				if (!enableUnmerge)
				{
					throw new DocumentEditException(AnimationEffectCollection.DecodeString("獙㵛⢝", 14));
				}
				cell.SetColumnSpan(num - firstColumnIndex);
			}
			cell = tableRow[num3 - 1];
			int lastFirstColumnIndex = cell.FirstColumnIndex;
			if (lastFirstColumnIndex + cell.ColSpan > num3)
			{
				if (!enableUnmerge)
				{
					throw new DocumentEditException(AnimationEffectCollection.DecodeString("獙㵛⢝", 14));
				}
				cell.SetColumnSpan(num3 - lastFirstColumnIndex);
			}
			j += cell.RowSpan;
		}
		// The top-left cell becomes the anchor. The first loop covers the rest of the top row, and
		// the nested loop covers every lower row.
		Cell cell2 = this.GetCell(num, num2);
		for (int k = num + 1; k < num3; k++)
		{
			this.MoveContentAndLink(this.rows[num2].GetCellAt(k), cell2);
		}
		for (int l = num2 + 1; l < num4; l++)
		{
			TableRow tableRow2 = this.rows[l];
			for (int m = num; m < num3; m++)
			{
				this.MoveContentAndLink(tableRow2.GetCellAt(m), cell2);
			}
		}
		// The anchor must not point elsewhere, and its spans now cover the whole rectangle.
		cell2.MergeTarget = null;
		cell2.ColumnSpanCount = num3 - num;
		cell2.RowSpanCount = num4 - num2;
		// Removes the columns, then the rows, that are now wholly covered.
		this.CollapseColumnRange(num, num3);
		this.CollapseRowRange(num2, num4);
	}

	/// <summary>
	/// Appends the source paragraphs to the target, empties the source text and links the source to
	/// the target, so the anchor gathers text in visit order.
	/// </summary>
	private void MoveContentAndLink(Cell from, Cell to)
	{
		to.TextFrame.Paragraphs.Append(from.TextFrame.Paragraphs);
		((object)from.TextFrame as TextFrame2).SetText("");
		from.MergeTarget = to;
	}

	/// <summary>
	/// w and h hold grid line indices, and each neighbouring pair between x and x+span-1, and
	/// between y and y+length-1, bounds one block. Example: w = {0,2,3}, x = 0, span = 3 gives
	/// column blocks 0–2 and 2–3. Each block is anchored at its top-left cell.
	/// </summary>
	internal void BuildCellGrid(int[] w, int x, int span, int[] h, int y, int length)
	{
		int num = x + span;
		int num2 = y + length;
		int num3 = w[x];
		int num4 = x + 1;
		while (num4 < num)
		{
			int num5 = w[num4];
			int num6 = h[y];
			int num7 = y + 1;
			while (num7 < num2)
			{
				int num8 = h[num7];
				Cell cell = this.GetCell(num3, num6);
				cell.ColumnSpanCount = num5 - num3;
				cell.RowSpanCount = num8 - num6;
				for (int i = num3 + 1; i < num5; i++)
				{
					this.MoveContentAndLink(this.GetCell(i, num6), cell);
				}
				for (int j = num6 + 1; j < num8; j++)
				{
					for (int k = num3; k < num5; k++)
					{
						// For rows below the block's first row, the cell passed on is the grid
						// cell's MergeTarget, not the grid cell itself.
						this.MoveContentAndLink(this.GetCell(k, j).MergeTarget, cell);
					}
				}
				num6 = num8;
				num7++;
			}
			num3 = num5;
			num4++;
		}
		// Collapsing runs from the first boundary to the last one used.
		this.CollapseColumnRange(w[x], w[num - 1]);
		this.CollapseRowRange(h[y], h[num2 - 1]);
	}

	/// <summary>
	/// Captures the format of cell 0,0 before clearing, then copies it into every new cell. A
	/// trailing column and a zero-height row are added, so widths {10,20} give column offsets 0, 10
	/// and 30, and each of the widths.Length+1 by heights.Length+1 positions gets a cell.
	/// </summary>
	internal void BuildTableGrid(double[] widths, double[] heights)
	{
		Cell template = ((ITable)this)[0, 0];
		this.columns.InnerList.Clear();
		this.rows.InnerList.Clear();
		double num = 0.0;
		for (int i = 0; i < widths.Length; i++)
		{
			this.columns.InnerList.Add(new TableColumn(this, num));
			num += widths[i];
		}
		this.columns.InnerList.Add(new TableColumn(this, num));
		num = 0.0;
		for (int j = 0; j < heights.Length; j++)
		{
			this.rows.InnerList.Add(new TableRow(this, num, heights[j]));
			num += heights[j];
		}
		this.rows.InnerList.Add(new TableRow(this, num, 0.0));
		for (int k = 0; k <= widths.Length; k++)
		{
			TableColumn tableColumn = this.columns.GetColumn(k);
			for (int l = 0; l <= heights.Length; l++)
			{
				TableRow tableRow = this.rows.GetRow(l);
				Cell cell = new Cell(tableRow, tableColumn);
				cell.CopyFormatFrom(template);
				tableRow.Cells.Add(cell);
				tableColumn.Cells.Add(cell);
			}
		}
	}

	/// <summary>
	/// After a removal, i and end are both decremented, so the column shifted into index i is still
	/// checked and the bound follows the shorter list.
	/// </summary>
	private void CollapseColumnRange(int begin, int end)
	{
		for (int i = begin; i < end; i++)
		{
			TableColumn tableColumn = this.columns[i];
			bool allMerged = true;
			for (int j = 0; j < tableColumn.Count; j++)
			{
				if (tableColumn.GetCellAt(j).MergedTo == null)
				{
					allMerged = false;
					break;
				}
			}
			if (allMerged)
			{
				this.RemoveColumn(i);
				end--;
				i--;
			}
		}
	}

	/// <summary>
	/// Runs the row collapse over every row in the table.
	/// </summary>
	internal void RefreshRowLayout()
	{
		this.CollapseRowRange(0, this.rows.Count);
	}

	private void CollapseRowRange(int begin, int end)
	{
		for (int i = begin; i < end; i++)
		{
			TableRow tableRow = this.rows[i];
			bool allMerged = true;
			for (int j = 0; j < tableRow.Count; j++)
			{
				if (tableRow.GetCellAt(j).MergedTo == null)
				{
					allMerged = false;
					break;
				}
			}
			if (allMerged)
			{
				this.RemoveRow(i);
				end--;
				i--;
			}
		}
	}

	/// <summary>
	/// Rounds the offset to a multiple of 1/12700 and looks it up through the first row, throwing
	/// if nothing is found. An offset within tolerance of an existing line returns that line's
	/// index unchanged.
	/// </summary>
	internal int FindRowIndexAt(double offset)
	{
		offset = Math.Round(offset * 12700.0) / 12700.0;
		TableRow tableRow = this.rows[0];
		int num = tableRow.FindByOffset(offset);
		if (num < 0)
		{
			throw new DocumentEditException(AnimationEffectCollection.DecodeString("", 19));
		}
		if (Math.Abs(tableRow.GetCellOffset(num) - offset) < 3.937007874015748E-05)
		{
			return num;
		}
		// Steps back so the new column goes directly after the last line before the offset.
		if (tableRow.GetCellOffset(num) > offset)
		{
			num--;
		}
		TableColumn tableColumn = this.columns[num];
		this.InsertColumn(num + 1, 0.0);
		TableColumn newColumn = this.columns[num + 1];
		newColumn.Offset = offset;
		// Each new cell links to the anchor covering its neighbour in the previous column. That
		// anchor widens only when it is the neighbour itself or lies in the neighbour's row, so a
		// multi-row anchor grows once.
		for (int i = 0; i < tableColumn.Count; i++)
		{
			Cell cell = tableColumn.GetCellAt(i);
			Cell target;
			if (cell.MergedTo != null)
			{
				target = cell.MergedTo;
				if (target.FirstTableRow == cell.FirstTableRow)
				{
					target.ColumnSpanCount++;
				}
			}
			else
			{
				target = cell;
				target.ColumnSpanCount++;
			}
			newColumn.GetCellAt(i).MergeTarget = target;
		}
		return num + 1;
	}

	/// <summary>
	/// Same split along the other axis, through the first column. The inserted row copies the
	/// MinimalHeight of the row before it.
	/// </summary>
	internal int FindColumnIndexAt(double offset)
	{
		offset = Math.Round(offset * 12700.0) / 12700.0;
		TableColumn tableColumn = this.columns[0];
		int num = tableColumn.FindByOffset(offset);
		if (num < 0)
		{
			throw new DocumentEditException(AnimationEffectCollection.DecodeString("", 14));
		}
		if (Math.Abs(tableColumn.GetCellOffset(num) - offset) < 3.937007874015748E-05)
		{
			return num;
		}
		if (tableColumn.GetCellOffset(num) > offset)
		{
			num--;
		}
		TableRow tableRow = this.rows[num];
		this.InsertRow(num + 1, 0.0);
		TableRow newRow = this.rows[num + 1];
		newRow.MinimalHeight = tableRow.MinimalHeight;
		newRow.Offset = offset;
		for (int i = 0; i < tableRow.Count; i++)
		{
			Cell cell = tableRow.GetCellAt(i);
			Cell target;
			if (cell.MergedTo != null)
			{
				target = cell.MergedTo;
				if (target.FirstTableColumn == cell.FirstTableColumn)
				{
					target.RowSpanCount++;
				}
			}
			else
			{
				target = cell;
				target.RowSpanCount++;
			}
			newRow.GetCellAt(i).MergeTarget = target;
		}
		return num + 1;
	}

	/// <summary>
	/// For each cell, links the cells under its spans to it and resets their spans to 1. Example: a
	/// 2-by-2 cell at 0,0 links cells 1,0, 0,1 and 1,1.
	/// </summary>
	internal void InitializeCells()
	{
		for (int i = 0; i < this.rows.Count; i++)
		{
			for (int j = 0; j < this.columns.Count; j++)
			{
				Cell cell = this.rows[i].GetCellAt(j);
				int columnEnd = j + cell.ColumnSpanCount;
				int rowEnd = i + cell.RowSpanCount;
				for (int k = i + 1; k < rowEnd; k++)
				{
					Cell covered = this.rows[k].GetCellAt(j);
					covered.MergeTarget = cell;
					covered.ColumnSpanCount = 1;
					covered.RowSpanCount = 1;
				}
				for (int l = i; l < rowEnd; l++)
				{
					for (int m = j + 1; m < columnEnd; m++)
					{
						Cell covered2 = this.rows[l].GetCellAt(m);
						covered2.MergeTarget = cell;
						covered2.ColumnSpanCount = 1;
						covered2.RowSpanCount = 1;
					}
				}
			}
		}
	}

	/// <summary>
	/// A stored preset id wins, a style object alone reads as Custom, and None clears both. A
	/// preset whose looked-up id equals Guid.Empty leaves the table as it was.
	/// </summary>
	TableStylePreset ITable.StylePreset
	{
		get
		{
			if (this.tableId != Guid.Empty)
			{
				return TableStyleCollection.GetPreset(this.tableId);
			}
			if (this.Document != null)
			{
				return TableStylePreset.Custom;
			}
			return TableStylePreset.None;
		}
		set
		{
			if (value == TableStylePreset.None)
			{
				this.Document = null;
				this.tableId = Guid.Empty;
				return;
			}
			Guid presetId = TableStyleCollection.GetPresetId(value);
			if (presetId == Guid.Empty)
			{
				return;
			}
			this.tableId = presetId;
			this.Document = StyleRegistry.GetStyle(presetId);
		}
	}

	/// <summary>
	/// The indexer is column-first, then row, which matches GetCell.
	/// </summary>
	Cell ITable.this[int columnIndex, int rowIndex]
	{
		get
		{
			return this.columns[columnIndex][rowIndex];
		}
	}

	internal Cell GetCell(int columnIndex, int rowIndex)
	{
		return this.columns.GetColumn(columnIndex).GetCellAt(rowIndex);
	}

	TableRowCollection ITable.TableRows
	{
		get
		{
			return this.rows;
		}
	}

	ColumnCollection ITable.ColumnsList
	{
		get
		{
			return this.columns;
		}
	}

	/// <summary>
	/// cellFlags bits are 1 for right-to-left, 2 for the first row and 4 for the first column. Each
	/// setter clears only its own bit among the low eight.
	/// </summary>
	bool ITable.RightToLeft
	{
		get
		{
			return (this.cellFlags & 1) != 0;
		}
		set
		{
			if (value)
			{
				this.cellFlags |= 1;
				return;
			}
			this.cellFlags &= 254;
		}
	}

	bool ITable.FirstRow
	{
		get
		{
			return (this.cellFlags & 2) != 0;
		}
		set
		{
			if (value)
			{
				this.cellFlags |= 2;
				return;
			}
			this.cellFlags &= 253;
		}
	}

	bool ITable.FirstCol
	{
		get
		{
			return (this.cellFlags & 4) != 0;
		}
		set
		{
			if (value)
			{
				this.cellFlags |= 4;
				return;
			}
			this.cellFlags &= 251;
		}
	}
}
