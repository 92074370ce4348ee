/*
 * Applies border styles to the workbook's cell grid for header, footer and data-record layouts.
 * Each method returns early unless workbook flags and header or footer counts call for borders. It
 * then derives row and column bounds from columnCount, columnCount2, mode and those counts, builds
 * a BorderStyle5 per cell, and passes it to CellWriter4.CopyRecordToTableByIndex with a
 * CellStyle5, a style index and the matching CellFlagTables entry. WriteBorders makes two passes
 * over the rows that rowKeys marks, and uses CountSpan and HasSpanAfter to place footer-level
 * spans.
 */
using System;

internal partial class SheetExporter {
	/// <summary>
	/// Each start, span and end style set goes to BuildCellArgs as a three-element array, which
	/// picks one style per footer; rows whose level equals the footer count use the two total
	/// styles instead.
	/// </summary>
	private void WriteBorders(CellStyle5 startStyle, CellStyle5 spanStyle, CellStyle5 endStyle, CellStyle5 startStyle2, CellStyle5 spanStyle2, CellStyle5 endStyle2, CellStyle5 startStyle3, CellStyle5 spanStyle3, CellStyle5 endStyle3, CellStyle5 totalStartStyle, CellStyle5 totalEndStyle) {
		int prefixKey = 6;
		if (!workbook.GetFlagBit1()) {
			return;
		}
		if (workbook.Footers().aqsv() <= 1) {
			return;
		}
		// rowKeys is indexed from the caret row, so every lookup subtracts rowOffset; with
		// CaretRow 4 and StartRow 1, grid row 5 reads rowKeys[2].
		int rowOffset = workbook.CaretRow - workbook.StartRow;
		int lastRow = columnCount - 1;
		if (workbook.gch()) {
			if (mode != LayoutMode.Rows) {
				lastRow--;
			} else if (workbook.Footers().aqsv() > 1) {
				lastRow -= workbook.DataRecords().aqsv();
			}
		}
		int column = 0;
		int firstRow = rowOffset;
		// The last footer gets no column pass. A footer with qnk set only moves firstRow down one,
		// and it still uses up a column unless qov is also set.
		for (int footerIndex = 0; footerIndex < workbook.Footers().aqsv() - 1; footerIndex++) {
			PivotField2 footer = workbook.Footers().aqsu(footerIndex);
			if (footer.qnk()) {
				firstRow++;
				if (!footer.qov()) {
					column++;
				}
				continue;
			}
			CellStyle5 style = null;
			int styleIndex = 0;
			// BuildCellArgs yields null or a pair of style and index. A null style skips the
			// footer without advancing column.
			object[] args = BuildCellArgs(footerIndex, new CellStyle5[] { startStyle, startStyle2, startStyle3 });
			if (args != null) {
				style = (CellStyle5)args[0];
				styleIndex = (int)args[1];
			}
			if (style == null) {
				continue;
			}
			int pendingStart = -1;
			bool skipNext = false;
			int rangeStart = firstRow;
			int rangeEnd = lastRow;
			// Rows are split into ranges at key rows whose level is at most footerIndex + 1. For
			// example, take rows 3 to 8, footerIndex 0 and a level-1 key on row 5. Row 4 sees that
			// key ahead, ends its range at 4 and sets skipNext. Row 5 is skipped, and row 6 opens
			// a new range from 6 to 8.
			for (int row = firstRow; row <= lastRow; row++) {
				if (skipNext) {
					skipNext = false;
					continue;
				}
				if (pendingStart != -1) {
					rangeStart = pendingStart;
					rangeEnd = lastRow;
					pendingStart = -1;
				}
				string key = (string)rowKeys[row - rowOffset];
				if (key != null && key.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", prefixKey))) {
					int level = int.Parse(key.Substring(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", prefixKey).Length));
					// A key row reached directly, such as the first row of the pass, gets no
					// border, and the next range starts on the row after it.
					if (level <= footerIndex + 1) {
						pendingStart = row + 1;
						continue;
					}
				}
				if (row < lastRow) {
					key = (string)rowKeys[row + 1 - rowOffset];
					if (key != null && key.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", prefixKey))) {
						int nextLevel = int.Parse(key.Substring(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", prefixKey).Length));
						if (nextLevel <= footerIndex + 1) {
							skipNext = true;
							pendingStart = row + 2;
							rangeEnd = row;
						}
					}
				}
				BorderStyle5 border = new BorderStyle5();
				// The row and the current range bounds go to SetFlagsForRange, then tlk and tll
				// are set on every cell of this column.
				SetFlagsForRange(border, row, rangeStart, rangeEnd);
				border.tlk = true;
				border.tll = true;
				CellWriter4.CopyRecordToTableByIndex(workbook.Cells[row, column], style, border, styleIndex, CellFlagTables[row, column]);
			}
			column++;
		}
		// In the second pass, the suffix of a key row after the RecordTableEnumerator.b value is
		// split on '+'. A suffix of 2+3 gives levels 2 and 3, which are handled in turn.
		for (int currentRow = rowOffset; currentRow <= lastRow; currentRow++) {
			string entry = (string)rowKeys[currentRow - rowOffset];
			if (entry == null || !entry.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", prefixKey))) {
				continue;
			}
			string levelText = entry.Substring(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", prefixKey).Length);
			char[] separators = new char[] { '+' };
			int[] levels = ParseIntegers(levelText.Split(separators));
			for (int levelIndex = 0; levelIndex < levels.Length; levelIndex++) {
				int footerPos = levels[levelIndex] - 1;
				// CountSpan gives the column where this level's span starts.
				int startColumn = CountSpan(footerPos);
				// A level equal to the footer count marks a total row. Only its start cell and the
				// grid's last column are styled, both with all four flags and index 27.
				if (levels[levelIndex] == workbook.Footers().aqsv()) {
					if (totalStartStyle != null) {
						BorderStyle5 totalStart = new BorderStyle5();
						totalStart.tli = true;
						totalStart.tlj = true;
						totalStart.tlk = true;
						totalStart.tll = true;
						CellWriter4.CopyRecordToTableByIndex(workbook.Cells[currentRow, startColumn], totalStartStyle, totalStart, 27, CellFlagTables[currentRow, startColumn]);
					}
					if (totalEndStyle != null) {
						BorderStyle5 totalEnd = new BorderStyle5();
						totalEnd.tli = true;
						totalEnd.tlj = true;
						totalEnd.tlk = true;
						totalEnd.tll = true;
						CellWriter4.CopyRecordToTableByIndex(workbook.Cells[currentRow, columnCount2 - 1], totalEndStyle, totalEnd, 27, CellFlagTables[currentRow, columnCount2 - 1]);
					}
					continue;
				}
				PivotField2 levelFooter = workbook.Footers().aqsu(footerPos);
				// Footers without qnk get no border in this pass.
				if (!levelFooter.qnk()) {
					continue;
				}
				CellStyle5 edgeStyle = null;
				int edgeIndex = 0;
				object[] parts;
				// Every level but the last on a row styles only its start cell; the last level
				// also draws the span and the end cell.
				if (levelIndex != levels.Length - 1) {
					parts = BuildCellArgs(footerPos, new CellStyle5[] { startStyle, startStyle2, startStyle3 });
					if (parts != null) {
						edgeStyle = (CellStyle5)parts[0];
						edgeIndex = (int)parts[1];
					}
					if (edgeStyle != null) {
						BorderStyle5 startBorder = new BorderStyle5();
						startBorder.tli = true;
						startBorder.tlj = true;
						startBorder.tlk = true;
						startBorder.tll = true;
						CellWriter4.CopyRecordToTableByIndex(workbook.Cells[currentRow, startColumn], edgeStyle, startBorder, edgeIndex, CellFlagTables[currentRow, startColumn]);
					}
					continue;
				}
				parts = BuildCellArgs(footerPos, new CellStyle5[] { spanStyle, spanStyle2, spanStyle3 });
				if (parts != null) {
					edgeStyle = (CellStyle5)parts[0];
					edgeIndex = (int)parts[1];
				}
				if (edgeStyle != null) {
					int endColumn = columnCount2 - 1;
					// When HasSpanAfter returns true, the span end comes from BottomOffset and
					// EndRow; otherwise the span runs to the final column.
					if (HasSpanAfter(footerPos)) {
						endColumn = workbook.BottomOffset - 1 - workbook.EndRow;
					}
					for (int columnIndex = startColumn; columnIndex <= endColumn; columnIndex++) {
						BorderStyle5 spanBorder = new BorderStyle5();
						SetFlagsForMerge(spanBorder, columnIndex, startColumn, endColumn);
						spanBorder.tli = true;
						spanBorder.tlj = true;
						CellWriter4.CopyRecordToTableByIndex(workbook.Cells[currentRow, columnIndex], edgeStyle, spanBorder, edgeIndex, CellFlagTables[currentRow, columnIndex]);
					}
					edgeStyle = null;
				}
				// The start cell is written after the span loop, so this is the later call for
				// startColumn.
				parts = BuildCellArgs(footerPos, new CellStyle5[] { startStyle, startStyle2, startStyle3 });
				if (parts != null) {
					edgeStyle = (CellStyle5)parts[0];
					edgeIndex = (int)parts[1];
				}
				if (edgeStyle != null) {
					BorderStyle5 firstBorder = new BorderStyle5();
					firstBorder.tli = true;
					firstBorder.tlj = true;
					firstBorder.tlk = true;
					firstBorder.tll = true;
					CellWriter4.CopyRecordToTableByIndex(workbook.Cells[currentRow, startColumn], edgeStyle, firstBorder, edgeIndex, CellFlagTables[currentRow, startColumn]);
				}
				edgeStyle = null;
				// The end cell at columnCount2 - 1 is written last, with the end style set.
				parts = BuildCellArgs(footerPos, new CellStyle5[] { endStyle, endStyle2, endStyle3 });
				if (parts != null) {
					edgeStyle = (CellStyle5)parts[0];
					edgeIndex = (int)parts[1];
				}
				if (edgeStyle != null) {
					BorderStyle5 lastBorder = new BorderStyle5();
					lastBorder.tli = true;
					lastBorder.tlj = true;
					lastBorder.tlk = true;
					lastBorder.tll = true;
					CellWriter4.CopyRecordToTableByIndex(workbook.Cells[currentRow, columnCount2 - 1], edgeStyle, lastBorder, edgeIndex, CellFlagTables[currentRow, columnCount2 - 1]);
				}
			}
		}
	}

	private void WriteLeftEdge(CellStyle5 style) {
		if (!workbook.gcj()) {
			return;
		}
		// A single header with qni set leaves nothing to draw.
		if (workbook.Headers().aqsv() == 1 && workbook.Headers().aqsu(0).qni()) {
			return;
		}
		// When headers exist, row 0 is left out and the block starts at row 1.
		int firstRow = 1;
		if (workbook.Headers().aqsv() == 0) {
			firstRow = 0;
		}
		int lastRow = columnCount - 1;
		int lastColumn = columnCount2 - 1;
		int firstColumn = lastColumn;
		// With several headers in Columns mode, the block widens leftwards by the DataRecords
		// count: columnCount2 10 with 3 data records gives columns 7 to 9.
		if (mode == LayoutMode.Columns && workbook.Headers().aqsv() > 1) {
			firstColumn = firstColumn - workbook.DataRecords().aqsv() + 1;
		}
		for (int row = firstRow; row <= lastRow; row++) {
			for (int column = firstColumn; column <= lastColumn; column++) {
				BorderStyle5 border = new BorderStyle5();
				SetFlagsForRange(border, row, firstRow, lastRow);
				SetFlagsForMerge(border, column, firstColumn, lastColumn);
				// Both the row and the column position feed the border flags; index 28 is used for
				// every cell.
				CellWriter4.CopyRecordToTableByIndex(workbook.Cells[row, column], style, border, 28, CellFlagTables[row, column]);
			}
		}
	}

	private void WriteBottomEdge(CellStyle5 style) {
		if (!workbook.gcj()) {
			return;
		}
		if (workbook.Headers().aqsv() == 1 && workbook.Headers().aqsu(0).qni()) {
			return;
		}
		// Writes one row, the row WriteLeftEdge starts at, across the same columns, with tli and
		// tlj set.
		int row = 1;
		if (workbook.Headers().aqsv() == 0) {
			row = 0;
		}
		int lastColumn = columnCount2 - 1;
		int firstColumn = lastColumn;
		if (mode == LayoutMode.Columns && workbook.Headers().aqsv() > 1) {
			firstColumn = firstColumn - workbook.DataRecords().aqsv() + 1;
		}
		for (int column = firstColumn; column <= lastColumn; column++) {
			BorderStyle5 border = new BorderStyle5();
			SetFlagsForMerge(border, column, firstColumn, lastColumn);
			border.tli = true;
			border.tlj = true;
			CellWriter4.CopyRecordToTableByIndex(workbook.Cells[row, column], style, border, 28, CellFlagTables[row, column]);
		}
	}

	private void WriteRightEdge(CellStyle5 style) {
		if (!workbook.gch()) {
			return;
		}
		if (workbook.Footers().aqsv() == 1 && workbook.Footers().aqsu(0).qni()) {
			return;
		}
		// With no footers and more than one data record, no border is drawn.
		if (workbook.Footers().aqsv() == 0 && workbook.DataRecords().aqsv() > 1) {
			return;
		}
		// Writes column 0 over the last rows. In Rows mode with several headers, it covers
		// DataRecords-count rows ending at columnCount - 1.
		int lastRow = columnCount - 1;
		int firstRow = lastRow;
		if (mode == LayoutMode.Rows && workbook.Headers().aqsv() > 1) {
			firstRow = firstRow - workbook.DataRecords().aqsv() + 1;
		}
		for (int row = firstRow; row <= lastRow; row++) {
			BorderStyle5 border = new BorderStyle5();
			SetFlagsForRange(border, row, firstRow, lastRow);
			border.tlk = true;
			border.tll = true;
			CellWriter4.CopyRecordToTableByIndex(workbook.Cells[row, 0], style, border, 29, CellFlagTables[row, 0]);
		}
	}

	private void WriteTopEdge(CellStyle5 style) {
		if (!workbook.gch()) {
			return;
		}
		if (workbook.Footers().aqsv() == 1 && workbook.Footers().aqsu(0).qni()) {
			return;
		}
		if (workbook.Footers().aqsv() == 0 && workbook.DataRecords().aqsv() > 1) {
			return;
		}
		// Covers the full grid width over the same bottom rows as WriteRightEdge.
		int firstColumn = 0;
		int lastColumn = columnCount2 - 1;
		int lastRow = columnCount - 1;
		int firstRow = lastRow;
		if (mode == LayoutMode.Rows && workbook.Headers().aqsv() > 1) {
			firstRow = firstRow - workbook.DataRecords().aqsv() + 1;
		}
		for (int column = firstColumn; column <= lastColumn; column++) {
			for (int row = firstRow; row <= lastRow; row++) {
				BorderStyle5 border = new BorderStyle5();
				SetFlagsForMerge(border, column, firstColumn, lastColumn);
				SetFlagsForRange(border, row, firstRow, lastRow);
				CellWriter4.CopyRecordToTableByIndex(workbook.Cells[row, column], style, border, 29, CellFlagTables[row, column]);
			}
		}
	}

	/// <summary>
	/// Scans footers from index up to, but not including, the last one. It returns false at the
	/// first qnk footer and true if there is none, including when index is already at or past the
	/// last footer.
	/// </summary>
	private bool HasSpanAfter(int index) {
		for (int i = index; i < workbook.Footers().aqsv() - 1; i++) {
			PivotField2 footer = workbook.Footers().aqsu(i);
			if (footer.qnk()) {
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Counts footers before index, with index clamped to the last footer, that do not have both
	/// qnk and qov set. Example: footer 0 plain, footer 1 with qnk and qov, index 2 gives 1.
	/// </summary>
	private int CountSpan(int index) {
		int count = 0;
		if (index >= workbook.Footers().aqsv()) {
			index = workbook.Footers().aqsv() - 1;
		}
		for (int i = 0; i < index; i++) {
			PivotField2 footer = workbook.Footers().aqsu(i);
			if (!footer.qnk() || !footer.qov()) {
				count++;
			}
		}
		return count;
	}
}
