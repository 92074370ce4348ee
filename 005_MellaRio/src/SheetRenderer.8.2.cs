/*
 * Paints styled cells for three layouts: a grid, a summary and a header. Each layout gets its
 * session through the host tab's owner, asks RangeFactory for one range per pass, and runs a fixed
 * sequence of passes. Every pass styles cells of asie.Grid through CellPainter.Paint, passing the
 * matching cellFormats entry. Body rows start at asie.Center minus asie.Top and body columns at
 * asie.BaseRow minus asie.Left. Row names in rowNames and column names in asiy choose the subtotal
 * or header cells: a name is matched against a decoded prefix, and the rest of it is parsed as
 * '+'-separated integers. LinkCellNeighbors separately reconciles the borders that adjacent cells
 * share.
 */
using System;
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;

partial class SheetRenderer
{
	private void RenderGrid()
	{
		// Every range below is created for this one session.
		Session session = asie.Host.tab.GetOwner().GetSession();
		CellRange frozenRange = RangeFactory.CreateGridFrozenRange(session);
		RenderFrozenColumns(frozenRange);
		RenderFrozenRows(frozenRange);
		CellRange bodyRange = RangeFactory.CreateGridBodyRange(session);
		WriteGrid(bodyRange);
		CellRange leftBandRange = RangeFactory.CreateGridLeftBandRange(session);
		RenderLeftBand(leftBandRange);
		CellRange rightBandRange = RangeFactory.CreateGridRightBandRange(session);
		RenderRightBand(rightBandRange);
		CellRange firstColumnRange = RangeFactory.CreateGridFirstColumnRange(session);
		// This is the first body row in grid coordinates; for example, Center 5 and Top 2 start
		// the loop at grid row 3.
		int firstRow = this.asie.Center - this.asie.Top;
		// The label column is column 1 when Primary has any items, otherwise column 0.
		int labelColumn = asie.Primary().GetCount() > 0 ? 1 : 0;
		for (int row = firstRow; row < rowCount; row++)
		{
			CellStyle2 style = new CellStyle2();
			CellPainter.Paint(asie.Grid[labelColumn, row], firstColumnRange, style, 22, cellFormats[labelColumn, row]);
		}

		CellRange frameRange = RangeFactory.CreateGridFrameRange(session);
		ApplyFrameMarkers(frameRange, frameRange, frameRange);
		CellRange transposedRange = RangeFactory.CreateGridTransposedRange(session);
		WriteTransposedGrid(transposedRange);
		CellRange bottomRange = RangeFactory.CreateGridBottomRange(session);
		RenderBottomCells(bottomRange);
		CellRange rowMarkerRange = RangeFactory.CreateGridRowMarkerRange(session);
		ApplyRowMarkers(rowMarkerRange, rowMarkerRange, rowMarkerRange);
		int firstColumn = asie.BaseRow - asie.Left;
		firstRow = asie.Center - asie.Top;
		CellRange spanRange = RangeFactory.CreateGridSpanRange(session);
		// Both calls pass includeAll true, so each span reaches the last grid column: once on the
		// first body row and once on row 0.
		SetCellRange(spanRange, firstColumn, firstRow, true);
		SetCellRange(spanRange, firstColumn, 0, true);
		CellRange columnMarkerRange = RangeFactory.CreateGridColumnMarkerRange(session);
		CellRange columnEdgeRange = RangeFactory.CreateGridColumnEdgeRange(session);
		ApplyColumnMarkers(columnMarkerRange, columnEdgeRange, columnEdgeRange);
		// Computed once, this flag picks the body marker range variant and decides whether
		// formulas are written.
		bool secondaryEmpty = AllCellsEmpty(asie.Secondary());
		CellRange bodyMarkerRange = RangeFactory.CreateGridBodyMarkerRange(session, secondaryEmpty);
		ApplyBodyMarkers(bodyMarkerRange, bodyMarkerRange, bodyMarkerRange);
		if (secondaryEmpty)
		{
			CellRange formulaRange = RangeFactory.CreateFormulaRange(session);
			WriteCellFormulas(formulaRange);
		}
		CellRange rowTotalRange = RangeFactory.CreateGridRowTotalRange(session);
		RenderRowTotals(rowTotalRange);
		CellRange renderSpanRange = RangeFactory.CreateGridRenderSpanRange(session);
		RenderSpan(renderSpanRange);
		CellRange rowRange = RangeFactory.CreateGridRowRange(session);
		RenderRow(rowRange);
		// The subtotal pass below needs at least two primary items.
		if (asie.Primary().GetCount() <= 1)
			return;

		// The span range and both offsets are built again here, so this pass does not depend on
		// what the earlier passes left behind.
		spanRange = RangeFactory.CreateGridSpanRange(session);
		CellRange secondLevelRange = RangeFactory.CreateGridSecondLevelRange(session);
		CellRange thirdLevelRange = RangeFactory.CreateGridThirdLevelRange(session);
		firstColumn = asie.BaseRow - asie.Left;
		firstRow = asie.Center - asie.Top;
		for (int row = firstRow; row < rowCount; row++)
		{
			// rowNames is indexed relative to the first body row, so index 0 belongs to grid row
			// firstRow.
			string name = (string)rowNames[row - firstRow];
			if (name == null)
				continue;
			string prefix = RecordTableEnumerator.DecodeString("", 4);
			if (name.StartsWith(prefix))
			{
				// The text after the prefix is split on '+' and parsed, so a suffix of 1+2 gives
				// {1, 2}; levels[1] is read only when Primary has at least three items, and
				// levels[2] only when it has at least four.
				int[] levels = ParseIntArray(name.Substring(prefix.Length).Split(new char[] { '+' }));
				// A first level of 1 marks the whole row as a subtotal, from column 1 to the last
				// column.
				if (levels[0] == 1)
					SetCellRange(spanRange, 1, row, true);
				if (asie.Primary().GetCount() >= 3 && levels[1] == 2)
				{
					CellStyle2 style = new CellStyle2();
					style.IsSubtotal = true;
					CellPainter.Paint(asie.Grid[2, row], secondLevelRange, style, DefaultLimit, cellFormats[2, row]);
				}
				if (asie.Primary().GetCount() >= 4 && (levels[2] == 3 || levels[1] == 3))
				{
					CellStyle2 style = new CellStyle2();
					style.IsSubtotal = true;
					CellPainter.Paint(asie.Grid[3, row], thirdLevelRange, style, DefaultLimit, cellFormats[3, row]);
				}
				// When the first level is 2, the column 2 cell is painted and the row is also
				// filled as a subtotal from the first body column onward.
				if (asie.Primary().GetCount() >= 3 && levels[0] == 2)
				{
					CellStyle2 style = new CellStyle2();
					style.IsSubtotal = true;
					CellPainter.Paint(asie.Grid[2, row], secondLevelRange, style, DefaultLimit, cellFormats[2, row]);
					SetCellRange(secondLevelRange, firstColumn, row, true);
				}
				// This is the same as the level 2 case, one level deeper, using column 3 and the
				// third-level range.
				if (asie.Primary().GetCount() >= 4 && levels[0] == 3)
				{
					CellStyle2 style = new CellStyle2();
					style.IsSubtotal = true;
					CellPainter.Paint(asie.Grid[3, row], thirdLevelRange, style, DefaultLimit, cellFormats[3, row]);
					SetCellRange(thirdLevelRange, firstColumn, row, true);
				}
			}
			else if (name == RecordTableEnumerator.DecodeString("", 4))
			{
				SetCellRange(spanRange, 1, row, true);
			}
		}
	}

	/// <summary>
	/// Follows the grid sequence, but uses summary ranges, adds the all-cells, left, top and label
	/// passes, and has no per-row label or subtotal loop.
	/// </summary>
	private void RenderSummary()
	{
		Session session = asie.Host.tab.GetOwner().GetSession();
		CellRange allCellsRange = RangeFactory.CreateSummaryAllCellsRange(session);
		RenderAllCells(allCellsRange);
		CellRange frozenColumnsRange = RangeFactory.CreateSummaryFrozenColumnsRange(session);
		RenderFrozenColumns(frozenColumnsRange);
		CellRange gridRange = RangeFactory.CreateSummaryGridRange(session);
		WriteGrid(gridRange);
		CellRange leftCellsRange = RangeFactory.CreateSummaryLeftCellsRange(session);
		RenderLeftCells(leftCellsRange);
		CellRange topCellsRange = RangeFactory.CreateSummaryTopCellsRange(session);
		RenderTopCells(topCellsRange);
		CellRange leftBandRange = RangeFactory.CreateSummaryLeftBandRange(session);
		RenderLeftBand(leftBandRange);
		CellRange rightBandRange = RangeFactory.CreateSummaryRightBandRange(session);
		RenderRightBand(rightBandRange);
		CellRange frameRange = RangeFactory.CreateSummaryFrameRange(session);
		ApplyFrameMarkers(frameRange, frameRange, frameRange);
		CellRange transposedRange = RangeFactory.CreateSummaryTransposedRange(session);
		WriteTransposedGrid(transposedRange);
		CellRange rowMarkerRange = RangeFactory.CreateSummaryRowMarkerRange(session);
		ApplyRowMarkers(rowMarkerRange, rowMarkerRange, rowMarkerRange);
		CellRange columnMarkerRange = RangeFactory.CreateSummaryColumnMarkerRange(session);
		ApplyColumnMarkers(columnMarkerRange, columnMarkerRange, columnMarkerRange);
		bool secondaryEmpty = AllCellsEmpty(asie.Secondary());
		CellRange bodyMarkerRange = RangeFactory.CreateSummaryBodyMarkerRange(session, secondaryEmpty);
		ApplyBodyMarkers(bodyMarkerRange, bodyMarkerRange, bodyMarkerRange);
		if (secondaryEmpty)
		{
			CellRange formulaRange = RangeFactory.CreateFormulaRange(session);
			WriteCellFormulas(formulaRange);
		}
		CellRange spanRange = RangeFactory.CreateSummarySpanRange(session);
		RenderSpan(spanRange);
		CellRange rowRange = RangeFactory.CreateSummaryRowRange(session);
		RenderRow(rowRange);
		CellRange labelRange = RangeFactory.CreateSummaryLabelRange(session);
		RenderLabelCells(labelRange);
	}

	/// <summary>
	/// The same header range drives both the frozen column pass and the frozen row pass.
	/// </summary>
	private void RenderHeader()
	{
		Session session = asie.Host.tab.GetOwner().GetSession();
		CellRange headerRange = RangeFactory.CreateHeaderRange(session);
		RenderFrozenColumns(headerRange);
		RenderFrozenRows(headerRange);
	}

	/// <summary>
	/// Only rows whose name starts with the decoded prefix and whose first level is 1 get subtotal
	/// styling, from column 1 through the last column; the method returns at once when Primary has
	/// at most one item.
	/// </summary>
	private void RenderLabelCells(CellRange range)
	{
		if (asie.Primary().GetCount() <= 1)
			return;
		int firstRow = this.asie.Center - this.asie.Top;
		for (int row = firstRow; row < rowCount; row++)
		{
			string name = (string)rowNames[row - firstRow];
			if (name == null)
				continue;
			string prefix = RecordTableEnumerator.DecodeString("", 18);
			if (!name.StartsWith(prefix))
				continue;
			int[] levels = ParseIntArray(name.Substring(prefix.Length).Split(new char[] { '+' }));
			if (levels[0] == 1)
				SetCellRange(range, 1, row, true);
		}
	}

	/// <summary>
	/// Styles column 0 of every row as a header and group start; SetBorderSides receives each row
	/// index together with the bounds 0 and rowCount - 1.
	/// </summary>
	private void RenderFirstRow(CellRange range)
	{
		for (int row = 0; row < rowCount; row++)
		{
			CellStyle2 style = new CellStyle2();
			SetBorderSides(style, row, 0, rowCount - 1);
			style.IsHeader = true;
			style.IsGroupStart = true;
			CellPainter.Paint(asie.Grid[0, row], range, style, DefaultLimit, cellFormats[0, row]);
		}
	}

	/// <summary>
	/// Only the cell in column 0 of the last row is painted, with header, group start, subtotal and
	/// group end all set.
	/// </summary>
	private void RenderLastCell(CellRange range)
	{
		CellStyle2 style = new CellStyle2();
		style.IsHeader = true;
		style.IsGroupStart = true;
		style.IsSubtotal = true;
		style.IsGroupEnd = true;
		CellPainter.Paint(asie.Grid[0, rowCount - 1], range, style, DefaultLimit, cellFormats[0, rowCount - 1]);
	}

	/// <summary>
	/// Paints the cells of the row just above the first body row, keeping only columns whose last
	/// parsed level equals the Secondary count; with a count of 2, a suffix of 1+2 is painted and a
	/// suffix of 1 is skipped.
	/// </summary>
	private void RenderColumnGroups(CellRange range)
	{
		if (asie.Secondary().GetCount() <= 0)
			return;
		int row = this.asie.Center - 1 - this.asie.Top;
		int firstColumn = asie.BaseRow - asie.Left;
		for (int column = firstColumn; column < rowCount; column++)
		{
			string name = (string)asiy[column - firstColumn];
			if (name == null)
				continue;
			string prefix = RecordTableEnumerator.DecodeString("", 12);
			if (!name.StartsWith(prefix))
				continue;
			int[] levels = ParseIntArray(name.Substring(prefix.Length).Split(new char[] { '+' }));
			if (levels[levels.Length - 1] != asie.Secondary().GetCount())
				continue;
			CellStyle2 style = new CellStyle2();
			CellPainter.Paint(asie.Grid[column, row], range, style, DefaultLimit, cellFormats[column, row]);
		}
	}

	/// <summary>
	/// For each column whose name carries the prefix and whose first level is 1, every row of that
	/// column is painted with header styling; this needs more than one secondary item.
	/// </summary>
	private void RenderColumnLabels(CellRange range)
	{
		if (asie.Secondary().GetCount() <= 1)
			return;
		int firstColumn = asie.BaseRow - asie.Left;
		for (int column = firstColumn; column < columnCount; column++)
		{
			string name = (string)asiy[column - firstColumn];
			if (name == null)
				continue;
			string prefix = RecordTableEnumerator.DecodeString("", 2);
			if (!name.StartsWith(prefix))
				continue;
			int[] levels = ParseIntArray(name.Substring(prefix.Length).Split(new char[] { '+' }));
			if (levels[0] != 1)
				continue;
			for (int row = 0; row < rowCount; row++)
			{
				CellStyle2 style = new CellStyle2();
				style.IsHeader = true;
				CellPainter.Paint(asie.Grid[column, row], range, style, DefaultLimit, cellFormats[column, row]);
			}
		}
	}

	/// <summary>
	/// Each body row whose name starts with the decoded prefix is painted with a default style in
	/// every column from the first body column onward.
	/// </summary>
	private void RenderRowTotals(CellRange range)
	{
		int firstRow = this.asie.Center - this.asie.Top;
		int firstColumn = asie.BaseRow - asie.Left;
		for (int row = firstRow; row < rowCount; row++)
		{
			string name = (string)rowNames[row - firstRow];
			if (name == null)
				continue;
			string prefix = RecordTableEnumerator.DecodeString("", 10);
			if (!name.StartsWith(prefix))
				continue;
			for (int column = firstColumn; column < columnCount; column++)
			{
				CellStyle2 style = new CellStyle2();
				CellPainter.Paint(asie.Grid[column, row], range, style, DefaultLimit, cellFormats[column, row]);
			}
		}
	}

	/// <summary>
	/// Paints each body cell whose column name is null or does not carry the decoded prefix,
	/// leaving prefixed columns to other passes.
	/// </summary>
	private void RenderRowLabels(CellRange range)
	{
		int firstRow = this.asie.Center - this.asie.Top;
		int firstColumn = asie.BaseRow - asie.Left;
		for (int row = firstRow; row < rowCount; row++)
		{
			for (int column = firstColumn; column < columnCount; column++)
			{
				string name = (string)asiy[column - firstColumn];
				if (name == null
					|| (!name.StartsWith(RecordTableEnumerator.DecodeString("", 1)) && name != RecordTableEnumerator.DecodeString("", 1)))
				{
					CellStyle2 style = new CellStyle2();
					CellPainter.Paint(asie.Grid[column, row], range, style, DefaultLimit, cellFormats[column, row]);
				}
			}
		}
	}

	/// <summary>
	/// The span normally ends at columnCount - 1. When includeAll is false and asie is fixed, it is
	/// trimmed: by one column outside Compact mode, or, in Compact mode with more than one
	/// secondary item, by the Fallback count. For example, 10 columns in Compact mode with a
	/// Fallback count of 3 end at column 6.
	/// </summary>
	private void SetCellRange(CellRange range, int firstColumn, int row, bool includeAll)
	{
		int lastColumn = columnCount - 1;
		if (!includeAll && asie.IsFixed())
		{
			if (asil != LayoutMode.Compact)
				lastColumn--;
			else if (asie.Secondary().GetCount() > 1)
				lastColumn -= asie.Fallback().GetCount();
		}
		for (int column = firstColumn; column <= lastColumn; column++)
		{
			CellStyle2 style = new CellStyle2();
			style.IsSubtotal = true;
			CellPainter.Paint(asie.Grid[column, row], range, style, DefaultLimit, cellFormats[column, row]);
		}
	}

	/// <summary>
	/// Returns true for an empty list and stops at the first cell that is not empty.
	/// </summary>
	private bool AllCellsEmpty(CellList cells)
	{
		for (int index = 0; index < cells.GetCount(); index++)
		{
			if (!cells.GetItem(index).IsEmpty())
				return false;
		}
		return true;
	}

	/// <summary>
	/// For each pair of neighbors, the side whose format value is strictly larger wins; its border
	/// is copied onto the neighbor's facing side, and that edge is marked. When the values are
	/// equal, nothing changes. For example, a left value of 2 against a neighbor's right value of 1
	/// copies the left border. The format entries are cast to int, so a non-integer entry throws
	/// InvalidCastException.
	/// </summary>
	private void LinkCellNeighbors(CellRange[,] cells, Hashtable[,] formats, int columns, int rows)
	{
		// Starting at column 1 keeps column - 1 in range for the horizontal pass.
		for (int column = 1; column < columns; column++)
		{
			for (int row = 0; row < rows; row++)
			{
				CellRange current = cells[column, row];
				CellRange previous = cells[column - 1, row];
				if (current.HasEdge(BorderEdge.Left)
					&& (int)formats[column, row][AttributeIndex.BorderLeft] > (int)formats[column - 1, row][AttributeIndex.BorderRight])
				{
					// Only the border object is copied and the format values stay the same;
					// because both tests use strict greater-than, at most one direction fires per
					// pair.
					previous.GetBorder(AttributeIndex.BorderRight).CopyFrom(current.GetBorder(AttributeIndex.BorderLeft));
					previous.MarkEdge(BorderEdge.Right);
				}
				if (previous.HasEdge(BorderEdge.Right)
					&& (int)formats[column - 1, row][AttributeIndex.BorderRight] > (int)formats[column, row][AttributeIndex.BorderLeft])
				{
					current.GetBorder(AttributeIndex.BorderLeft).CopyFrom(previous.GetBorder(AttributeIndex.BorderRight));
					current.MarkEdge(BorderEdge.Left);
				}
			}
		}

		// The vertical pass starts at row 1 so that row - 1 stays valid, and it compares each top
		// border with the bottom border of the row above.
		for (int column = 0; column < columns; column++)
		{
			for (int row = 1; row < rows; row++)
			{
				CellRange current = cells[column, row];
				CellRange above = cells[column, row - 1];
				if (current.HasEdge(BorderEdge.Top)
					&& (int)formats[column, row][AttributeIndex.BorderTop] > (int)formats[column, row - 1][AttributeIndex.BorderBottom])
				{
					above.GetBorder(AttributeIndex.BorderBottom).CopyFrom(current.GetBorder(AttributeIndex.BorderTop));
					above.MarkEdge(BorderEdge.Bottom);
				}
				if (above.HasEdge(BorderEdge.Bottom)
					&& (int)formats[column, row - 1][AttributeIndex.BorderBottom] > (int)formats[column, row][AttributeIndex.BorderTop])
				{
					current.GetBorder(AttributeIndex.BorderTop).CopyFrom(above.GetBorder(AttributeIndex.BorderBottom));
					current.MarkEdge(BorderEdge.Top);
				}
			}
		}
	}
}
