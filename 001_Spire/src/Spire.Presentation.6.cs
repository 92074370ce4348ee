/*
 * Merges a rectangular block of table cells into one cell. The bounds come from the smallest first
 * indices of the two cells and the largest first indices of the cells that follow them in row and
 * column. Cells on the edge that reach outside the block are cut back to its edge, or
 * DocumentEditException is thrown when splitting is not allowed. Each other grid position is then
 * passed to aeti with the top-left cell, which gets the block's full spans.
 */
using System;
using Spire.Presentation;
using Spire.Presentation.Collections;

internal sealed partial class DefaultTable : ChartElementBase, ITable {
	public void MergeCells(Cell firstCell, Cell secondCell, bool allowSplitting) {
		int firstColumn;
		int firstRow;
		int endColumn;
		int endRow;
		Cell cell;
		int columnIndex;
		TableColumn column;
		int cellFirstRow;
		int lastCellFirstRow;
		int rowIndex;
		TableRow row;
		int cellFirstColumn;
		int lastCellFirstColumn;
		int mergeColumn;
		int mergeRow;
		TableRow mergedRow;
		int mergedRowColumn;
		// The same reference has nothing to merge, so the method returns before any span changes.
		if ((object)firstCell == (object)secondCell) {
			return;
		}
		firstColumn = Math.Min(firstCell.FirstColumnIndex, secondCell.FirstColumnIndex);
		firstRow = Math.Min(firstCell.FirstRowIndex, secondCell.FirstRowIndex);
		// The end bounds are exclusive. For example, a cell at column 1 spanning 2 columns has
		// NextInRow at column 3, so endColumn becomes 3.
		endColumn = Math.Max(firstCell.NextInRow.FirstColumnIndex, secondCell.NextInRow.FirstColumnIndex);
		endRow = Math.Max(firstCell.NextInColumn.FirstRowIndex, secondCell.NextInColumn.FirstRowIndex);
		for (columnIndex = firstColumn; columnIndex < endColumn;) {
			column = aesy[columnIndex];
			cell = column[firstRow];
			cellFirstRow = cell.FirstRowIndex;
			// This cell starts above the block. With firstRow 3 and cellFirstRow 1,
			// ApplyRowSpan(2) cuts it at the top edge.
			if (cellFirstRow < firstRow) {
				if (!allowSplitting) {
					throw new DocumentEditException(TextLineFormatCollection.b("", 11));
				}
				cell.ApplyRowSpan(firstRow - cellFirstRow);
			}
			cell = column[endRow - 1];
			lastCellFirstRow = cell.FirstRowIndex;
			// This cell runs past the bottom edge and is cut so it ends exactly at endRow.
			if (lastCellFirstRow + cell.RowSpan > endRow) {
				if (!allowSplitting) {
					throw new DocumentEditException(TextLineFormatCollection.b("", 11));
				}
				cell.ApplyRowSpan(endRow - lastCellFirstRow);
			}
			// The loop steps by the bottom cell's ColSpan so columns that the cell already covers
			// are skipped.
			columnIndex += cell.ColSpan;
		}
		for (rowIndex = firstRow; rowIndex < endRow;) {
			row = Rows[rowIndex];
			cell = row[firstColumn];
			cellFirstColumn = cell.FirstColumnIndex;
			if (cellFirstColumn < firstColumn) {
				if (!allowSplitting) {
					throw new DocumentEditException(TextLineFormatCollection.b("", 11));
				}
				cell.ApplyColSpan(firstColumn - cellFirstColumn);
			}
			cell = row[endColumn - 1];
			lastCellFirstColumn = cell.FirstColumnIndex;
			if (lastCellFirstColumn + cell.ColSpan > endColumn) {
				if (!allowSplitting) {
					throw new DocumentEditException(TextLineFormatCollection.b("", 11));
				}
				cell.ApplyColSpan(endColumn - lastCellFirstColumn);
			}
			rowIndex += cell.RowSpan;
		}
		cell = aetn(firstColumn, firstRow);
		mergeColumn = firstColumn + 1;
		while (mergeColumn < endColumn) {
			// In the first row the loop starts one column right, because column firstColumn holds
			// the target cell itself.
			aeti(Rows[firstRow].bxi(mergeColumn), cell);
			mergeColumn++;
		}
		mergeRow = firstRow + 1;
		while (mergeRow < endRow) {
			mergedRow = Rows[mergeRow];
			mergedRowColumn = firstColumn;
			while (mergedRowColumn < endColumn) {
				aeti(mergedRow.bxi(mergedRowColumn), cell);
				mergedRowColumn++;
			}
			mergeRow++;
		}
		cell.mergedInto = null;
		// For a block of 2 columns by 3 rows, the spans become 2 and 3.
		cell.colSpanCount = endColumn - firstColumn;
		cell.rowSpanCount = endRow - firstRow;
		aetk(firstColumn, endColumn);
		aeti(firstRow, endRow);
		aetp();
	}
}
