/*
 * Draws styled borders for merged label cells in two directions. BuildBlocks reads columnLabels,
 * whose entries hold RecordCodeValue.MergedStringHeader followed by a level number. It writes a
 * vertical run down each labelled column, then a horizontal run for each level that breaks at
 * labelled columns of that level or lower. BuildColumns does the same for rowKeys: first one
 * vertical run per footer field, then horizontal runs for keys that list '+'-separated levels.
 * Each cell gets a fresh BorderStyle5 with edge flags from SetFlagsForRange or SetFlagsForMerge,
 * and is written through CellWriter4.CopyRecordToTableByIndex with a style chosen by ResolveSpan
 * or BuildCellArgs.
 */
using System;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;

using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetExporter
{
	private void BuildBlocks(CellStyle5 first, CellStyle5 second, CellStyle5 third)
	{
		if (!workbook.GetFlagBit2())
			return;
		if (workbook.Headers().aqsv() <= 0)
			return;
		string prefix = RecordCodeValue.MergedStringHeader;
		// start is the first column scanned, and columnLabels is indexed from zero at start, which
		// is why every lookup subtracts start.
		int start = workbook.BottomOffset - workbook.EndRow;
		CellStyle5 style = null;
		int styleIndex = 0;
		for (int column = start; column < columnCount2; column++)
		{
			styleIndex = 0;
			string label = (string)columnLabels[column - start];
			if (label == null || !label.StartsWith(prefix))
				continue;
			// The text after the prefix must be a plain integer, because int.Parse throws on
			// anything else.
			int level = int.Parse(label.Substring(prefix.Length));
			object[] resolved = ResolveSpan(level, new CellStyle5[] { first, second, third });
			if (resolved != null)
			{
				style = (CellStyle5)resolved[0];
				styleIndex = (int)resolved[1];
			}
			if (style == null)
				continue;
			int spanFirst = level;
			// A labelled column is filled from the row equal to its level down to the last row
			// before CaretRow, counted relative to StartRow.
			int spanLast = workbook.CaretRow - 1 - workbook.StartRow;
			for (int row = spanFirst; row <= spanLast; row++)
			{
				BorderStyle5 border = new BorderStyle5();
				SetFlagsForRange(border, row, spanFirst, spanLast);
				border.tlk = true;
				border.tll = true;
				CellWriter4.CopyRecordToTableByIndex(workbook.Cells[row, column], style, border, styleIndex, CellFlagTables[row, column]);
			}
		}

		int firstLevel = 1;
		int lastLevel = workbook.CaretRow - 1 - workbook.StartRow;
		style = null;
		styleIndex = 0;
		int lastColumn = columnCount2 - 1;
		// When gcj() is true, the horizontal runs stop short of the right edge: one column is
		// dropped outside Columns mode, or, in Columns mode with several headers, as many columns
		// as there are data records.
		if (workbook.gcj())
		{
			if (mode != LayoutMode.Columns)
				lastColumn--;
			else if (workbook.Headers().aqsv() > 1)
				lastColumn -= workbook.DataRecords().aqsv();
		}
		for (int level = firstLevel; level <= lastLevel; level++)
		{
			object[] resolved = ResolveSpan(level, new CellStyle5[] { first, second, third });
			if (resolved != null)
			{
				style = (CellStyle5)resolved[0];
				styleIndex = (int)resolved[1];
			}
			if (style == null)
				continue;
			int next = -1;
			int spanStart = start;
			int spanEnd = lastColumn;
			bool skip = false;
			// Example: with start 2, lastColumn 5 and a level-1 label at column 3, at level 1
			// column 2 sees the label ahead and is written as span 2..2, column 3 is skipped, and
			// columns 4 and 5 are written as span 4..5.
			for (int column = start; column <= lastColumn; column++)
			{
				if (skip)
				{
					skip = false;
					continue;
				}
				if (next != -1)
				{
					spanStart = next;
					spanEnd = lastColumn;
					next = -1;
				}
				string label = (string)columnLabels[column - start];
				// A label at this level or shallower breaks the run; the label column itself gets
				// no horizontal border, and the next run starts after it.
				if (label != null && label.StartsWith(prefix)
					&& int.Parse(label.Substring(prefix.Length)) <= level)
				{
					next = column + 1;
					continue;
				}
				if (column < lastColumn)
				{
					string nextLabel = (string)columnLabels[column + 1 - start];
					if (nextLabel != null && nextLabel.StartsWith(prefix)
						&& int.Parse(nextLabel.Substring(prefix.Length)) <= level)
					{
						skip = true;
						next = column + 2;
						spanEnd = column;
					}
				}
				BorderStyle5 border = new BorderStyle5();
				SetFlagsForMerge(border, column, spanStart, spanEnd);
				border.tli = true;
				border.tlj = true;
				CellWriter4.CopyRecordToTableByIndex(workbook.Cells[level, column], style, border, styleIndex, CellFlagTables[level, column]);
			}
		}
	}

	/// <summary>
	/// Levels 1, 2 and 3 pick parts[0], parts[1] and parts[2] with indices 22, 23 and 24. Deeper
	/// levels alternate, so level 4 gives parts[1] with 23 and level 5 gives parts[2] with 24. A
	/// level of zero or less yields a null style and index 0, and callers skip it. The returned
	/// array itself is never null.
	/// </summary>
	private object[] ResolveSpan(int level, CellStyle5[] parts)
	{
		CellStyle5 style = null;
		int styleIndex = 0;
		if (level == 1)
		{
			style = parts[0];
			styleIndex = 22;
		}
		else if (level == 2)
		{
			style = parts[1];
			styleIndex = 23;
		}
		else if (level == 3)
		{
			style = parts[2];
			styleIndex = 24;
		}
		else if (level > 0)
		{
			if (level % 2 == 0)
			{
				style = parts[1];
				styleIndex = 23;
			}
			else
			{
				style = parts[2];
				styleIndex = 24;
			}
		}
		object[] tResult = new object[2];
		tResult[0] = style;
		tResult[1] = styleIndex;
		return tResult;
	}

	private void BuildColumns(CellStyle5 first, CellStyle5 second, CellStyle5 third)
	{
		if (!workbook.GetFlagBit1())
			return;
		if (workbook.Footers().aqsv() <= 1)
			return;
		string prefix = RecordCodeValue.MergedStringHeader;
		int start = workbook.CaretRow - workbook.StartRow;
		int lastRow = columnCount - 1;
		if (workbook.gch())
		{
			if (mode != LayoutMode.Rows)
				lastRow--;
			else if (workbook.Footers().aqsv() > 1)
				lastRow -= workbook.DataRecords().aqsv();
		}
		int column = 0;
		int firstRow = start;
		// Every footer field except the last is visited; column is the output column for the
		// current field, and firstRow is where its vertical run begins.
		for (int level = 0; level < workbook.Footers().aqsv() - 1; level++)
		{
			PivotField2 item = workbook.Footers().aqsu(level);
			// A field whose qnk() is true gets no vertical run here. It moves firstRow down one
			// row for every later field and takes an output column unless qov() is true; the
			// second loop draws it.
			if (item.qnk())
			{
				firstRow++;
				if (!item.qov())
					column++;
				continue;
			}
			CellStyle5 style = null;
			int styleIndex = 0;
			object[] resolved = BuildCellArgs(level, new CellStyle5[] { first, second, third });
			if (resolved != null)
			{
				style = (CellStyle5)resolved[0];
				styleIndex = (int)resolved[1];
			}
			if (style == null)
				continue;
			int next = -1;
			bool skip = false;
			int spanStart = firstRow;
			int spanEnd = lastRow;
			for (int row = firstRow; row <= lastRow; row++)
			{
				if (skip)
				{
					skip = false;
					continue;
				}
				if (next != -1)
				{
					spanStart = next;
					spanEnd = lastRow;
					next = -1;
				}
				string key = (string)rowKeys[row - start];
				if (key != null)
				{
					if (key.StartsWith(prefix))
					{
						int depth = int.Parse(key.Substring(prefix.Length));
						// Footer levels here are zero-based while key levels are one-based (see
						// levels[index] - 1 below), so a key at depth level + 1 or less ends the
						// run and is not drawn itself.
						if (depth <= level + 1)
						{
							next = row + 1;
							continue;
						}
					}
					else if (key.StartsWith(prefix))
					{
						next = row + 1;
						continue;
					}
				}
				// Looking one row ahead lets the current row close its run; the breaking row is
				// then skipped, and the next run starts two rows on.
				if (row < lastRow)
				{
					string nextKey = (string)rowKeys[row + 1 - start];
					if (nextKey != null)
					{
						if (nextKey.StartsWith(prefix))
						{
							int depth = int.Parse(nextKey.Substring(prefix.Length));
							if (depth <= level + 1)
							{
								skip = true;
								next = row + 2;
								spanEnd = row;
							}
						}
						else if (nextKey.StartsWith(prefix))
						{
							skip = true;
							next = row + 2;
							spanEnd = row;
						}
						else if (nextKey.StartsWith(prefix))
						{
							int[] levels = ParseIntegers(nextKey.Substring(prefix.Length).Split(new char[] { '+' }));
							if (levels != null)
							{
								for (int index = 0; index < levels.Length; index++)
								{
									if (levels[index] <= level + 1)
									{
										next = row + 1;
										spanEnd = row;
										break;
									}
								}
							}
						}
					}
				}
				BorderStyle5 border = new BorderStyle5();
				SetFlagsForRange(border, row, spanStart, spanEnd);
				border.tlk = true;
				border.tll = true;
				CellWriter4.CopyRecordToTableByIndex(workbook.Cells[row, column], style, border, styleIndex, CellFlagTables[row, column]);
			}
			column++;
		}

		// Each prefixed row key is read again to draw horizontal runs for the fields with qnk()
		// true that the first loop passed over. A key naming only the final footer field is
		// skipped.
		for (int row = start; row <= lastRow; row++)
		{
			string key = (string)rowKeys[row - start];
			if (key == null || !key.StartsWith(prefix))
				continue;
			int[] levels = ParseIntegers(key.Substring(prefix.Length).Split(new char[] { '+' }));
			if (levels == null)
				continue;
			if (levels.Length == 1 && levels[levels.Length - 1] == workbook.Footers().aqsv())
				continue;
			for (int index = 0; index < levels.Length; index++)
			{
				PivotField2 item = workbook.Footers().aqsu(levels[index] - 1);
				if (!item.qnk())
					continue;
				CellStyle5 style = null;
				int styleIndex = 0;
				object[] resolved = BuildCellArgs(levels[index] - 1, new CellStyle5[] { first, second, third });
				if (resolved != null)
				{
					style = (CellStyle5)resolved[0];
					styleIndex = (int)resolved[1];
				}
				if (style == null)
					continue;
				// CountSpan supplies the first output column for that field.
				int firstColumn = CountSpan(levels[index] - 1);
				// Only the last level in a key spans to the right, ending at columnCount2 - 1, or
				// at BottomOffset - 1 - EndRow when HasSpanAfter is true. Earlier levels each get
				// a single cell with all four edge flags set.
				if (index == levels.Length - 1)
				{
					if (levels[index] == workbook.Footers().aqsv())
						continue;
					int lastColumn = columnCount2 - 1;
					if (HasSpanAfter(levels[index] - 1))
						lastColumn = workbook.BottomOffset - 1 - workbook.EndRow;
					for (int col = firstColumn; col <= lastColumn; col++)
					{
						BorderStyle5 border = new BorderStyle5();
						SetFlagsForMerge(border, col, firstColumn, lastColumn);
						border.tli = true;
						border.tlj = true;
						CellWriter4.CopyRecordToTableByIndex(workbook.Cells[row, col], style, border, styleIndex, CellFlagTables[row, col]);
					}
				}
				else
				{
					BorderStyle5 border = new BorderStyle5();
					border.tli = true;
					border.tlj = true;
					border.tlk = true;
					border.tll = true;
					CellWriter4.CopyRecordToTableByIndex(workbook.Cells[row, firstColumn], style, border, styleIndex, CellFlagTables[row, firstColumn]);
				}
			}
		}
	}
}
